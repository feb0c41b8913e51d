using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>The scenes and prefabs, built in code as a designer would lay them out in the editor.</summary>
	public static class HostScenes
	{
		public static void Register()
		{
			HostGameplayPrefabs.Register();
			GameScene.Register();
			SceneManager.RegisterScene("Start", () => new GameObject("StartManager").AddComponent<StartManager>());
			SceneManager.RegisterScene("Game", GameScene.Build);
			SceneManager.RegisterScene(UIController.ShopSkinsSceneName, ShopScene.Build);
			HostPrefabs.RegisterAlertViews();
		}
	}
}
