/*
 * Holds a level's name, two parameter dictionaries and a pop target, copying each dictionary on
 * assignment so later edits by the caller do not reach the stored description.
 */
using System.Collections.Generic;

public class LevelDescription
{
	public string Name { get; private set; }
	private string _prevLevelName;
	public string PrevLevelName 
	{ 
		get 
		{ 
			return _prevLevelName; 
		}
		set
		{
			_prevLevelName = value;
		}
		
	}	
	
	private Dictionary<string, object> _passedParams = new Dictionary<string, object>();
	public Dictionary<string, object> PassedParams
	{
		get
		{
			return _passedParams;
		}
		set
		{
			// A null assignment is ignored, so the previous dictionary stays; a constructor given
			// null keeps the initial empty one.
			if (value != null)
			{
				_passedParams = new Dictionary<string, object>( value );
			}
		}
	}
	private Dictionary<string, object> _popParams = new Dictionary<string, object>();
	public Dictionary<string, object> PopParams
	{
		get
		{
			return _popParams;
		}
		set
		{
			if (value != null)
			{
				_popParams = new Dictionary<string, object>(value);
			}
		}
	}
	
	public string PopTarget { get; private set; }
	
	public LevelDescription(string levelName, Dictionary<string, object> passedParams, Dictionary<string, object> popParams, string popTarget)
	{
		Name = levelName;
		PassedParams = passedParams;
		PopParams = popParams;
		PopTarget = popTarget;
	}
}
