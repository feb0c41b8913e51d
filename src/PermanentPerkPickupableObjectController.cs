/*
 * Perk pickup that floats up and fades when collected before it leaves the game; one that was
 * never picked up is removed at once.
 */
using System.Collections;
using UnityEngine;

public class PermanentPerkPickupableObjectController : PerkPickupableObjectController
{
	public override void RemoveFromGame()
	{
		// Stopping by name first means a repeated call restarts the exit rather than running two
		// at once.
		StopCoroutine("RemoveFromGameCoroutine");
		StartCoroutine("RemoveFromGameCoroutine");
	}
	
	private IEnumerator RemoveFromGameCoroutine()
	{
		if (isPickuped)
		{
			float duration = 0.1f;
			Vector3 finishPosition = Transfrom.localPosition + Vector3.up * 10.0f;
			float firstDistance = (finishPosition - Transfrom.localPosition).magnitude;
			
			while (Transfrom.localPosition != finishPosition)
			{
				// The step is 10 units per second, so the 10-unit rise takes about one second.
				// Alpha is the remaining fraction of the distance, 0.5 at halfway.
				Transfrom.localPosition = Vector3.MoveTowards(Transfrom.localPosition, finishPosition, Time.deltaTime / duration);
			
				if (renderer)
				{
					Color rendererColor = renderer.material.GetColor("_Color");
					renderer.material.SetColor("_Color", new Color(rendererColor.r, rendererColor.g, rendererColor.b, 
						(finishPosition - Transfrom.localPosition).magnitude / firstDistance));
				}
			
				yield return null;
			}
		}
		
		base.RemoveFromGame();
	}
}
