using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The look of the player: the skin model with its animator and the anchor the weapon is held
/// by. The shop and the lottery show the same prefab without its gameplay parts.
/// </summary>
public class PlayerSkinController : GameEntity
{
	[SerializeField] protected Animator animator;
	[SerializeField] protected Transform weaponAnchorTransform;
	[SerializeField] protected List<AudioClip> dieAudioClips = new List<AudioClip>();
	[SerializeField] protected List<GameObject> gameplayGameObjects = new List<GameObject>();

	public Animator Animator { get { return animator; } }
	public Transform WeaponAnchorTransform { get { return weaponAnchorTransform; } }

	public void PlayRandomDieAudioClips() {
		if(dieAudioClips.Count > 0) {
			AudioManager.PlaySfxClip(dieAudioClips[Random.Range(0, dieAudioClips.Count)]);
		}
	}

	public void SetupShopState() {
		for(int i = 0; i < gameplayGameObjects.Count; ++i) {
			NGUITools.SetActive(gameplayGameObjects[i], false);
		}
	}
}
