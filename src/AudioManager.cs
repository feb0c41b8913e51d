using UnityEngine;

/// <summary>
/// Plays interface and game sounds through one AudioSource that is made on first use and kept
/// across scenes. The volumes are 0..1; PlayerData saves and restores them.
/// </summary>
public static class AudioManager
{
	private static AudioSource sfxAudioSource;
	private static AudioClip uiButtonClick;

	public static float MusicVolume { get; set; } = 1f;
	public static float SfxVolume { get; set; } = 1f;

	public static AudioClip ui_button_click
	{
		get
		{
			if (uiButtonClick == null)
			{
				uiButtonClick = Resources.Load("Sounds/ui_button_click") as AudioClip;
			}
			return uiButtonClick;
		}
	}

	private static AudioSource SfxAudioSource
	{
		get
		{
			if (sfxAudioSource == null)
			{
				GameObject go = new GameObject("AudioManager");
				Object.DontDestroyOnLoad(go);
				sfxAudioSource = go.AddComponent<AudioSource>();
			}
			return sfxAudioSource;
		}
	}

	/// <summary>
	/// A one-shot clip plays over whatever sounds; otherwise the clip replaces the one playing.
	/// </summary>
	public static void PlaySfxClip(AudioClip clip, bool oneShot = false, int priority = 128)
	{
		if (clip == null)
		{
			return;
		}

		AudioSource source = SfxAudioSource;
		source.priority = priority;
		if (oneShot)
		{
			source.volume = 1f;
			source.PlayOneShot(clip, SfxVolume);
		}
		else
		{
			source.clip = clip;
			source.volume = SfxVolume;
			source.Play();
		}
	}
}
