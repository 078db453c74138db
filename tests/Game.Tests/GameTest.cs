using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using PmangPlus.Unity;
using UnityEngine;
using UnityEngine.UI;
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
		// Not reset with the engine: a test that changes the region must not leave it to the next.
		PPPlugController.StandInRegion = "JP";
		// The game's own statics live as long as the app: each test is a new start of it.
		IngredientDefines.forceXmulti = 1;
		IngredientDefines.forceXList.Clear();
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

	// Boot, the save changed by setup (as earlier play left it), then tap to start: the stage select scene.
	protected void StartGame(Action setup = null)
	{
		Boot();
		setup?.Invoke();
		Click("StartButton");
		Host.Run(2f);
		Assert.Equal("StageSelectScene", Scene);
	}

	// StartGame with the first-play and the main-menu tutorials behind.
	protected void StartPastTutorials(Action setup = null)
	{
		StartGame(() =>
		{
			TutorialManager.GetInstance().CurrentStep = TutorialManager.TUTORIAL_STEP_COMPLETE;
			TutorialManager.GetInstance().SaveAllMainMenuTutorial(true);
			setup?.Invoke();
		});
	}

	protected void Click(string name)
	{
		Assert.True(Host.Click(name), "nothing to click named " + name);
		Host.Run(0.5f);
	}

	// The store has been paid for that product: the test's own calls to the billing stand-in and to the server stand-in,
	// which then accepts that receipt.
	protected void Paid(enIAPGoodsType goods = enIAPGoodsType.PREMIUM_PACKAGE)
	{
		string id = IAPManager.GetInstance().GetIapID(goods);
		PPPlugController.StandInReportPurchase(id);
		server.PaidReceipts.Add("standin-receipt-" + id, goods == enIAPGoodsType.PREMIUM_PACKAGE);
	}

	protected string Token { get { return PPLoginMemberInfo.GetPPAccessToken(); } }

	// This player's data as the game server keeps it.
	protected JsonObject OnServer { get { return server.Players[Token]; } }

	protected static DataManager Data { get { return DataManager.GetInstance(); } }

	protected static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	// The text of the active object of that name, null when none is active.
	protected static string TextOf(string name)
	{
		GameObject go = GameObject.Find(name);
		return go == null ? null : go.GetComponent<Text>().text;
	}

	// The Android back key.
	protected static void Back()
	{
		Host.PressKey(KeyCode.Escape);
		Host.Run(0.5f);
	}

	// The finger down over a world object of the play field, moved over another, lifted.
	protected static void Press(string name)
	{
		Assert.True(Host.PointAt(name), "nothing to press named " + name);
		Host.PointerDown();
		Host.Step();
	}

	protected static void Move(string name)
	{
		Assert.True(Host.PointAt(name), "nothing to move over named " + name);
		Host.Run(0.05f);
	}

	protected static void Release()
	{
		Host.PointerUp();
		Host.Step();
	}

	// Captures the log lines (the GA, PmangPlus and other stand-ins only log) until the test's engine reset.
	protected StringWriter CaptureLog()
	{
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		Action restore = null;
		restore = () => { Console.SetOut(console); Host.Resetting -= restore; };
		Host.Resetting += restore;
		return log;
	}

	protected void NoErrors()
	{
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors.Select(e => e.ToString())));
	}
}
