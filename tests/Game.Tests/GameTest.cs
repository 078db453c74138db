using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine, a fresh save folder and its own game server stand-in.
public abstract class GameTest : IDisposable
{
	protected readonly GameServer.Server server = new GameServer.Server();
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "yatai-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset();
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Start(port);
		Host.ServerUrl = "http://127.0.0.1:" + port;
		Application.persistentDataPath = saveDir;
	}

	public void Dispose()
	{
		Host.Reset();
		server.Stop();
		Directory.Delete(saveDir, true);
	}

	// The title up to the start button, as the player sees it after the login and the data load.
	protected void Boot()
	{
		Host.LoadScene("TitleScene");
		Host.Run(3f);
		Assert.True(GameObject.Find("StartButton").activeInHierarchy);
	}

	// Boot, then tap to start: the stage select scene.
	protected void StartGame()
	{
		Boot();
		Click("StartButton");
		Host.Run(2f);
		Assert.Equal("StageSelectScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	protected void Click(string name)
	{
		Assert.True(Host.Click(name), "nothing to click named " + name);
		Host.Run(0.5f);
	}

	protected string Token { get { return PPLoginMemberInfo.GetPPAccessToken(); } }

	protected void NoErrors()
	{
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors.Select(e => e.ToString())));
	}
}
