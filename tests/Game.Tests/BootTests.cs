using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// J02-J04, J06-J10, J59: the version check, the login and its failed path, the server load and merge, the debug tutorial
// choice and title buttons, the save file, the tutorial-step adjustment on load, the uploads, and the generic popups.
public class BootTests : GameTest
{
	const string DeviceId = "0123456789abcdef0123456789abcdef";
	const string DeviceToken = "standin-token-" + DeviceId;

	static SaveData Save { get { return Data.GetSaveData(); } }

	// The device signs in as a known player (its sign-in id file), whose data the server already keeps.
	void KnownPlayer(string json, string dir = null)
	{
		Directory.CreateDirectory(dir ?? saveDir);
		File.WriteAllText(Path.Combine(dir ?? saveDir, "pmangplus-guest-id.txt"), DeviceId);
		if (json != null)
		{
			server.Players[DeviceToken] = JsonNode.Parse(json).AsObject();
		}
	}

	// The app is closed and started again on the device whose data is in dir (this device unless given).
	void Restart(string dir = null, bool offline = false)
	{
		string url = Host.ServerUrl;
		bool debug = Debug.isDebugBuild;
		Host.Reset();
		Host.ServerUrl = url;
		Debug.isDebugBuild = debug;
		Application.persistentDataPath = dir ?? saveDir;
		if (offline)
		{
			Application.internetReachability = NetworkReachability.NotReachable;
		}
	}

	// J02: a version below the server's lowest playable one leaves the player at a popup that only leads to the store (the
	// back key does not close it), and nothing is loaded.
	[Fact]
	public void RefusedVersionLeadsOnlyToTheStore()
	{
		server.MinVersion = "1.6.2";
		Host.LoadScene("TitleScene");
		Host.Run(3f);
		Back();
		Assert.Equal("Please update the game to keep playing.", TextOf("commonMessageText"));
		Click("OK");
		Assert.StartsWith("https://play.google.com/store/apps/details?id=", Host.LastOpenedUrl);
		Host.Run(1f);
		Back();
		Assert.Equal("Please update the game to keep playing.", TextOf("commonMessageText"));
		Assert.Null(GameObject.Find("StartButton"));
		Assert.Empty(server.Players);
		NoErrors();
	}

	// J02: a newer version is offered and only its buttons answer it (not the back key); Yes opens the store, No remembers
	// the version so it is not offered again; both go on to the login, where the back key works again.
	[Theory]
	[InlineData("Yes", true, "")]
	[InlineData("No", false, "1.7.0")]
	public void NewerVersionIsOffered(string answer, bool storeOpened, string skipped)
	{
		server.MinVersion = "1.6.1";   // the game's own version: still playable
		server.LatestVersion = "1.7.0";
		Host.LoadScene("TitleScene");
		Host.Run(3f);
		Back();
		Assert.Equal("A new version is out. Update now?", TextOf("commonMessageText"));
		Click(answer);
		Host.Run(2f);
		Assert.Equal(storeOpened, Host.LastOpenedUrl != null);
		Assert.True(GameObject.Find("StartButton").activeInHierarchy);
		Assert.True(server.Players.ContainsKey(Token));
		Assert.Equal(skipped, Save.GetSkipAppVersion());
		Assert.True(AndroidBackKeyChecker.GetInstance().GetBackKeyEnable());
		Restart();
		Host.LoadScene("TitleScene");
		Host.Run(3f);
		Assert.Equal(answer == "Yes", TextOf("commonMessageText") != null);
		NoErrors();
	}

	// J03 (failed path): without the internet the version check and the login fail, the start button still shows and the
	// player starts on the local data.
	[Fact]
	public void FailedLoginStillStarts()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		StartGame();
		Assert.False(PPLoginMemberInfo.GetPPIsLogin());
		Assert.Empty(server.Players);
		Assert.Equal(7, Data.GetEggCoin());
		NoErrors();
	}

	// J04: the server's data is merged into the device's: coins only with a higher save count, the longer chef list, the
	// higher stars and upgrade levels; the merged data goes back up to the server.
	[Theory]
	[InlineData(1, 500)]
	[InlineData(0, 0)]
	public void ServerDataIsMergedAndSentBack(int serverSaveCount, int coin)
	{
		KnownPlayer(null);
		Boot();
		server.Players[DeviceToken] = JsonNode.Parse("{\"saveCount\":" + serverSaveCount + ",\"coin\":500,\"eggCoin\":20,"
			+ "\"unlockedChefList\":[1,2,3],\"openSpotList\":[{\"spotIndex\":1,\"gainedStar\":2,\"score\":900},"
			+ "{\"spotIndex\":2,\"gainedStar\":1,\"score\":300}],\"upgradeList\":[{\"index\":1,\"level\":2}]}").AsObject();
		Restart();
		Boot();
		Assert.Equal(coin, Save.GetCoin());
		Assert.Equal(new[] { 1, 2, 3 }, Save.GetUnlockedChefList());
		Assert.Equal(2, Save.GetOpenSpotData(1).GetGainedStar());
		Assert.Equal(1, Save.GetOpenSpotData(2).GetGainedStar());
		Assert.Equal(2, Save.GetUpgradeData(1).level);
		Host.Run(1f);
		JsonObject sent = server.Players[DeviceToken];
		Assert.Equal(coin, (int)sent["coin"]);
		Assert.Equal(2, sent["openSpotList"].AsArray().Count);
		NoErrors();
	}

	// J06: the debug build asks how to treat the tutorial; each answer sets the step (saved and sent) and opens stage select.
	[Theory]
	[InlineData("Test", 1, false)]
	[InlineData("Continue", 3, false)]
	[InlineData("Skip", 999, true)]
	public void DebugTutorialChoice(string answer, int step, bool menusSeen)
	{
		Debug.isDebugBuild = true;
		KnownPlayer("{\"tutorialCurrentStep\":3}");
		Boot();
		Click("StartButton");
		Assert.Equal("Restart Tutorial?", TextOf("commonMessageText"));
		Click(answer);
		Host.Run(2f);
		Assert.Equal("StageSelectScene", Scene);
		Assert.Equal(step, Save.GetTutorialStep());
		Assert.Equal(menusSeen, Save.IsTutorialChef() && Save.IsTutorialRecipe());
		Assert.Equal(step, (int)server.Players[DeviceToken]["tutorialCurrentStep"]);
		NoErrors();
	}

	// J07: the debug title buttons change the data in memory; a GUI tap blocks the start button for that moment; Save Reset
	// writes a new save and shows its message for 3 s.
	[Fact]
	public void DebugTitleButtons()
	{
		Debug.isDebugBuild = true;
		Boot();
		Assert.True(Host.Click("All OPEN"));
		Assert.True(Host.Click("StartButton"));
		Host.Run(0.5f);
		Assert.Null(TextOf("commonMessageText"));
		Assert.Equal(TableManager.GetInstance().GetSpotTable().Count, Save.GetOpenSpotList().Count);
		Click("All CHEF");
		Assert.Equal(TableManager.GetInstance().GetChefTable().Count, Save.GetUnlockedChefList().Count);
		Click("All Clear");
		Assert.Equal(66666666, Save.GetCoin());
		Assert.All(Save.GetOpenSpotList().Values, s => Assert.Equal(s.GetSpotIndex() == (int)enSpot.VIP ? 0 : 3, s.GetGainedStar()));
		Assert.All(Save.GetUpgradeList().Values, u => Assert.Equal((int)enLevelUpgrade.MAX_LEVEL, u.level));
		Click("Save Reset");
		Assert.Equal("Save Data Reset..", TextOf("messageText"));
		Assert.Equal(0, Save.GetCoin());
		Assert.Single(Save.GetOpenSpotList());
		Host.Run(3f);
		Assert.Null(TextOf("messageText"));
		NoErrors();
	}

	// J07 with J04: premium chefs from All CHEF do not outlive the next server load, which holds no premium purchase.
	[Fact]
	public void DebugPremiumChefsGoAtTheNextLoad()
	{
		Debug.isDebugBuild = true;
		Boot();
		Click("All CHEF");
		DataManager.GetInstance().SaveSaveData();
		Restart();
		Boot();
		Assert.DoesNotContain(Save.GetUnlockedChefList(), c => TableManager.GetInstance().GetChefTableData(c).GetChefType() == enChefType.PREMIUM);
		NoErrors();
	}

	// J08: the first start writes system.inn; what the player changes is written to it and read back on the next start,
	// even offline; a file that can't be read starts a new save.
	[Fact]
	public void SaveFileIsWrittenAndReadBack()
	{
		Debug.isDebugBuild = true;
		Boot();
		Assert.True(File.Exists(Path.Combine(saveDir, "system.inn")));
		Click("All Clear");
		Click("StartButton");
		Click("Continue");
		Host.Run(1f);
		Restart(offline: true);
		Boot();
		Assert.Equal(66666666, Save.GetCoin());
		Assert.Equal(3, Save.GetOpenSpotData(8).GetGainedStar());
		Restart(offline: true);
		File.WriteAllText(Path.Combine(saveDir, "system.inn"), "not a save");
		Boot();
		Assert.Equal(0, Save.GetCoin());
		NoErrors();
	}

	// J09: on load the tutorial step moves on past every step already met (a spot with a star, the upgrade for step 5),
	// stops at the first one not met, leaves steps outside 1-10 alone; the step is saved and uploaded.
	[Theory]
	[InlineData(1, "[1,2,3]", false, 5)]
	[InlineData(1, "[1,2,3,4]", true, 7)]
	[InlineData(999, "[1,2,3]", false, 999)]
	public void TutorialStepAdjustsOnLoad(int step, string starred, bool upgrade, int expected)
	{
		string spots = string.Join(",", JsonNode.Parse(starred).AsArray().Select(s => "{\"spotIndex\":" + s + ",\"gainedStar\":1,\"score\":100}"));
		KnownPlayer("{\"tutorialCurrentStep\":" + step + ",\"openSpotList\":[" + spots + "],\"upgradeList\":["
			+ (upgrade ? "{\"index\":1,\"level\":1}" : "") + "]}");
		Boot();
		Host.Run(1f);
		Assert.Equal(expected, Save.GetTutorialStep());
		Assert.Equal(expected, (int)server.Players[DeviceToken]["tutorialCurrentStep"]);
		NoErrors();
	}

	// J10: progress reaches the server (the tutorial upload at once, the rest with the upload after the next load), and a
	// new device that signs in as the same player gets it back.
	[Fact]
	public void ProgressReachesANewDevice()
	{
		Debug.isDebugBuild = true;
		KnownPlayer(null);
		Boot();
		Click("All Clear");
		Click("StartButton");
		Click("Skip");
		Host.Run(1f);
		Assert.Equal(999, (int)server.Players[DeviceToken]["tutorialCurrentStep"]);
		Restart();
		Boot();
		Host.Run(1f);
		string device2 = Path.Combine(saveDir, "device2");
		KnownPlayer(null, device2);
		Restart(device2);
		Debug.isDebugBuild = false;
		StartGame();
		Assert.Equal(999, Save.GetTutorialStep());
		Assert.True(Save.IsTutorialEgg());
		Assert.Equal(3, Save.GetOpenSpotData(8).GetGainedStar());
		Assert.Equal((int)enLevelUpgrade.MAX_LEVEL, Save.GetUpgradeData(1).level);
		Assert.True(File.Exists(Path.Combine(device2, "system.inn")));
		NoErrors();
	}

	// J59: the network-error popup (no internet, here at the premium package's purchase) shows its text on the first line
	// alone, and OK closes it. The two-line ErrorPopup: MainMenuTests.PremiumPackageUnpaidPurchaseFails.
	[Fact]
	public void NetworkErrorPopup()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		StartGame();
		Click("PremiumPackageButton");
		Click("Purchase");
		Assert.Equal("Please check your network connection.", TextOf("messageText1"));
		Assert.Null(TextOf("submessageText"));
		Click("OK");
		Assert.Null(TextOf("messageText1"));
		NoErrors();
	}
}
