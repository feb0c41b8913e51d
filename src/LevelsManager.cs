using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's levels (scenes) and keeps the description of the current one. Created on
/// first access and kept across scene loads.
/// </summary>
public class LevelsManager : MonoBehaviour
{
	private static LevelsManager mInstance = null;

	public static LevelsManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject singletonObject = new GameObject("_LevelsManager");
				mInstance = singletonObject.AddComponent<LevelsManager>();
				DontDestroyOnLoad(singletonObject);
			}
			return mInstance;
		}
	}

	public LevelDescription CurrentLevel { get; private set; }

	void OnDestroy()
	{
		mInstance = null;
	}

	/// <summary>
	/// The scene is loaded at the end of the frame; the level left behind is recorded as the
	/// previous one.
	/// </summary>
	public void LoadLevel(string levelName)
	{
		LevelDescription levelDescription = new LevelDescription(levelName, null, null, null);
		levelDescription.PrevLevelName = SceneManager.GetActiveScene().name;
		CurrentLevel = levelDescription;
		SceneManager.LoadScene(levelName);
	}
}
