/*
 * Samples each UITweener on this object at a random progress when it starts.
 */
using UnityEngine;

public class RandomTweenSample : MonoBehaviour 
{	
	void Start () 
	{
		UITweener[] tweeners = GetComponents<UITweener>();
		
		for(int i=0; i<tweeners.Length; i++)
		{
			tweeners[i].Sample(UnityEngine.Random.Range(0.0f, 1.0f), false);
		}
	}	
}
