/*
 * A named stat with a serialized base value and two lists of modifiers. Adding or removing a
 * modifier updates a running sum for each list, then UpdateValues recomputes AdditionalValue and
 * Value. For example, base 100 with a 0.25 multiplier and a summand of 5 gives AdditionalValue
 * (int)(100*0.25+5) = 30 and Value 130.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Parameter
{
	public Parameter()
	{
		Value = BaseValue;
        AdditionalValue = 0;
	}
		
	public string Name
	{
        get { return name; }
	}

	public float BaseValue
	{
        get { return baseValue; }
	}

	public float Value
	{
		get
		{ 
			return _value;
		}

		private set
		{
			_value = value;
		}
	}

    [HideInInspector]
    public float AdditionalValue
    {
        get;
        private set;
    }

    public List<StatModificatorMultiplier> GetAllPercentModificators()
    {
        // Returns a copy, so callers cannot change the internal list or its sum.
        return new List<StatModificatorMultiplier>(percentModificators);
    }

    public int GetCountModificators()
    {
        return integerModificators.Count + percentModificators.Count;
    }

    public List<StatModificatorSummand> GetAllIntegerModificators()
    {
        return new List<StatModificatorSummand>(integerModificators);
    }

    public void AddModificator(BaseStatModificator modificator)
    {
        if (modificator is StatModificatorMultiplier)
        {            
            StatModificatorMultiplier multiplierModifier = (StatModificatorMultiplier)modificator;            

            // A non-stackable modifier is skipped if the same instance is already in the list. The
            // modifier classes shown do not override Equals, so Contains compares references.
            if (multiplierModifier.IsStackable || !percentModificators.Contains(multiplierModifier))
            {
                percentModificators.Add(multiplierModifier);
                currPercentModificators += multiplierModifier.Value;
            }            
        }
        else
        {
            StatModificatorSummand integerModifier = (StatModificatorSummand)modificator;            

            if (integerModifier.IsStackable || !integerModificators.Contains(integerModifier))
            {
                integerModificators.Add(integerModifier);
                currIntegerModificators += integerModifier.Value;
            }
        }
        
        UpdateValues();
    }

    public void RemoveModificator(BaseStatModificator modificator)
    {
        if (modificator is StatModificatorMultiplier)
        {
            StatModificatorMultiplier multiplierModifier = (StatModificatorMultiplier)modificator;
            Debug.Assert(percentModificators.Contains(multiplierModifier));
            
            currPercentModificators -= multiplierModifier.Value;
            // List.Remove deletes one occurrence, so a stackable modifier that was added twice
            // needs two removals to clear both its entries and its sums.
            percentModificators.Remove(multiplierModifier);            
        }
        else
        {
            StatModificatorSummand integerModifier = (StatModificatorSummand)modificator;
            Debug.Assert(integerModificators.Contains(integerModifier));
            
            currIntegerModificators -= integerModifier.Value;
            integerModificators.Remove(integerModifier);
        }

        UpdateValues();
    }

    private void UpdateValues()
    {
        // The cast truncates toward zero: base 10 with a 0.15 multiplier gives 1.5, which becomes
        // 1.
        AdditionalValue = (int)(BaseValue * currPercentModificators + currIntegerModificators);
        Value = BaseValue + AdditionalValue;
    }

    [SerializeField]
    private float baseValue;
    [SerializeField]
    private float _value;

    [SerializeField]
    private string name = GameConstants.DEFAULT_NAME;

    private List<StatModificatorMultiplier> percentModificators = new List<StatModificatorMultiplier>();
    private List<StatModificatorSummand> integerModificators = new List<StatModificatorSummand>();

    private float currPercentModificators;
    private float currIntegerModificators;
}
