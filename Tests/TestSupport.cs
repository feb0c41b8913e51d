using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts with a fresh engine and an empty GAME_DATA_DIR.</summary>
public abstract class GameTestBase : IDisposable
{
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTestBase()
	{
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		// No test reaches outside this machine: requests go to a closed local port unless a test sets a server.
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:9");
		Engine.Reset();
		UnityEngine.Random.InitState(1);
	}

	/// <summary>A small HTTP server on 127.0.0.1 that answers each request with "ok": the internet, as the game sees it through HTTP_PROXY.</summary>
	protected static TcpListener StartLocalServer()
	{
		var server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		Task.Run(() =>
		{
			try
			{
				while (true)
					using (TcpClient client = server.AcceptTcpClient())
					{
						NetworkStream stream = client.GetStream();
						var reader = new StreamReader(stream);
						while (!string.IsNullOrEmpty(reader.ReadLine())) { }
						byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
						stream.Write(response, 0, response.Length);
					}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		});
		return server;
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}

/// <summary>Tests that play the game through Host's scenes and typed commands, as a player would.</summary>
public abstract class HostTestBase : GameTestBase
{
	protected readonly Host.HostCommands host = new Host.HostCommands(TextWriter.Null);

	/// <summary>Starts the game as `dotnet run --project Host` does, up to the Game scene's first frames.</summary>
	protected void StartGame()
	{
		Engine.Reset();
		Host.HostScenes.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
		Engine.Frames(5);
	}

	/// <summary>Starts the game, passes the tutorial, and starts again: the lobby shows (the free gift is not due for an hour).</summary>
	protected void StartGameInLobby()
	{
		StartGame();
		Run("click TutorialEndButton", "frames 2");
		PlayerPrefsManager.SetInt("freeGift_seconds_key", 3600);
		PlayerPrefsManager.SetString("freeGift_date_key", StringTools.GetStringFromDate(DateTime.Now));
		StartGame();
	}

	protected void Run(params string[] commands)
	{
		foreach (var command in commands) host.Run(command);
	}

	protected string Screen()
	{
		var text = new StringWriter();
		Host.HostScreen.Print(text);
		return text.ToString();
	}

	protected static GameObject Find(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
	protected static PlayerCharacterController Player => BaseGameLogic.Instance.PlayerCharacterController;
}
