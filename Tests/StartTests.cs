/*
 * Checks that the Start scene sets a 60 fps target on its first frame, then loads the Game scene
 * on the next frame, which removes StartManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTestBase
{
	[Fact]
	public void StartSceneCapsFrameRateAndLoadsGameOneFrameLater()
	{
		Host.HostScenes.Register();
		SceneManager.LoadScene("Start");
		Engine.Frame();
		Assert.Equal("Start", SceneManager.GetActiveScene().name);
		Assert.NotNull(Object.FindObjectOfType<StartManager>());
		Assert.Equal(60, Application.targetFrameRate);
		Engine.Frame();
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Null(Object.FindObjectOfType<StartManager>());
	}
}
