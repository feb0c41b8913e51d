/*
 * Perk pickup carrying the perk type and its tuning values. Only a PerkPickupController can
 * collect it, and that controller calls back into it for the pickup sound and effect.
 */
using UnityEngine;

public class PerkPickupableObjectController : BasePickupableObjectController
{
	[SerializeField] protected AudioClip perkPickupAudioClip;
	[SerializeField] protected GameObject perkPickupFXPrefab;
	
	[SerializeField] protected EPerkType perkType;
	[SerializeField] protected float value;
	[SerializeField] protected bool isContinius;
	[SerializeField] protected bool isStackable = false;
	[SerializeField] protected float duration = -1.0f;
	
	public EPerkType PerkType	=> perkType;
	public float Duration => duration;
	public float Value	=> value;
	public bool IsContinius			=> isContinius;
	public bool IsStackable			=> isStackable;
	
	protected override BasePickupController FindPickupController(GameObject gObject)
	{
		return gObject.GetComponent<PerkPickupController>();
	}
	
	public void PlayPerkPickupAudioClip()
	{
		AudioManager.PlaySfxClip(perkPickupAudioClip);
	}
	
	public virtual void ShowPerkPickupFX()
	{
		if (perkPickupFXPrefab)
		{
			// The copy briefly takes the source's parent so that its local position, rotation and
			// scale can be copied, then it is detached. Assigning transform.parent keeps the world
			// pose, so the effect stays where that copy placed it.
			GameObject newPerkPickupFX = Object.Instantiate(perkPickupFXPrefab);
			Transform newPerkPickupFXTransform = newPerkPickupFX.transform;
			Transform perkPickupFXPrefabTransform = perkPickupFXPrefab.transform;
			
			newPerkPickupFXTransform.parent = perkPickupFXPrefabTransform.parent;
			newPerkPickupFXTransform.localPosition = perkPickupFXPrefabTransform.localPosition;
			newPerkPickupFXTransform.localEulerAngles = perkPickupFXPrefabTransform.localEulerAngles;
			newPerkPickupFXTransform.localScale = perkPickupFXPrefabTransform.localScale;
			newPerkPickupFXTransform.parent = null;
			
			ParticleSystem particleSystem = newPerkPickupFX.GetComponent<ParticleSystem>();
			if (particleSystem)
			{
				particleSystem.Play();
			}
		}
	}
}
