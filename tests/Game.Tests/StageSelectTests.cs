using System;
using System.Linq;
using System.Text.Json.Nodes;
using PmangPlus.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J11-J27: the stage select scene, as the player reaches it from the title.
public class StageSelectTests : GameTest
{
	DataManager Data { get { return DataManager.GetInstance(); } }

	// Boot, leave the first-play and main-menu tutorials behind, let the setup change the save (as earlier play left
	// it), then tap to start.
	void Enter(Action<DataManager> setup = null)
	{
		Boot();
		TutorialManager.GetInstance().CurrentStep = 999;
		TutorialManager.GetInstance().SaveAllMainMenuTutorial(true);
		setup?.Invoke(Data);
		Data.SaveSaveData();
		Click("StartButton");
		Host.Run(2f);
		Assert.NotNull(StageSelectScene.GetInstance());
	}

	static void Open(DataManager d, int star, params int[] spots)
	{
		foreach (int spot in spots)
		{
			d.AddOpenedSpotList(spot, false);
			d.UpdatePlayData(new SpotPlayData(spot, star, star * 100), false);
		}
	}

	static SpotIcon Spot(int index) { return In<SpotIcon>("SpotPos" + index); }
	static T In<T>(string name) { return GameObject.Find(name).GetComponentsInChildren<T>().FirstOrDefault(); }
	static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
	static bool Shown<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>() != null; }
	JsonArray ServerList(string key) { return server.Players[Token][key].AsArray(); }
	bool ServerHasSpot(int spot) { return ServerList("openSpotList").Any(s => (int)s["spotIndex"] == spot); }

	// J11: the map: stage and gate states from the save, the linked spot of a cleared stage reached and saved, a
	// piggy bank on every spot, the star total.
	[Fact]
	public void MapIsBuiltFromTheSave()
	{
		Enter(d => Open(d, 3, 1));
		Assert.Equal(enSpotIconState.CLEARED, Spot(1).GetState());
		Assert.Equal(enSpotIconState.SELECTABLE, Spot(2).GetState());
		Assert.NotNull(Data.GetSpotPlayData(2));
		Assert.Equal(enSpotIconState.DISABLE, Spot(3).GetState());
		Assert.Equal(enSpotIconState.DISABLE, Spot(1000).GetState());
		Assert.All(Enumerable.Range(1, 5), i => Assert.NotNull(In<PiggyBank>("PiggyBankSpot" + i)));
		Assert.Equal("003", Text("GainedStarText"));
		NoErrors();
	}

	// J12: the last run's result as StagePlayScene.ExitPlayScene leaves it: a first clear pays the first rewards and
	// opens the linked spot, a replay pays the repeat rewards, a failed first play changes nothing and stays unapplied.
	[Theory]
	[InlineData(0, 2, 300, 3, true)]
	[InlineData(1, 3, 50, 0, false)]
	[InlineData(0, 0, 0, 0, false)]
	public void LastRunIsAppliedOnReturn(int starBefore, int star, int coins, int eggs, bool opensNext)
	{
		int egg0 = 0;
		Enter(d =>
		{
			Open(d, starBefore, 1);
			egg0 = d.GetEggCoin();
			d.SetCurPlaySpotIndex(1);
			d.SetLastPlayData(new SpotPlayData(1, star, 250), false);
		});
		Assert.Equal(coins, Data.GetCoin());
		Assert.Equal(egg0 + eggs, Data.GetEggCoin());
		Assert.Equal(Math.Max(star, starBefore), Data.GetSpotPlayData(1).GetGainedStar());
		Assert.Equal(opensNext || starBefore > 0 ? enSpotIconState.SELECTABLE : enSpotIconState.DISABLE, Spot(2).GetState());
		Assert.Equal(star > 0, Data.GetSaveData().IsLastPlayDataApplied());
		Assert.Equal(opensNext, ServerHasSpot(2));
		NoErrors();
	}

	// J13, J14, J15: the stage popup, a coin item reserved (shown, not charged), a free item, then the start pays,
	// saves and loads the play scene.
	[Fact]
	public void StagePopupItemsAndStart()
	{
		Enter(d => d.AddCoin(500));
		Click("1");
		Assert.Equal("STAGE 1", Text("StageNumberText"));
		Click("100");
		Click("FREE");
		Assert.Equal("400", Text("CoinAmount"));
		Assert.Equal(500, Data.GetCoin());
		Click("Start");
		Assert.Equal(400, Data.GetCoin());
		Assert.Equal(new[] { 1, 2 }, Data.GetCurUseItems());
		Assert.Equal(1, Data.GetCurPlaySpotIndex());
		Host.Run(1f);
		Assert.Equal("StagePlayScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		NoErrors();
	}

	// J16: closing (the close button or the back key) gives the reservation back on the counter.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ClosingStagePopupReleasesReservation(bool backKey)
	{
		Enter(d => d.AddCoin(500));
		Click("1");
		Click("100");
		if (backKey)
		{
			Host.PressKey(KeyCode.Escape);
			Host.Run(1f);
		}
		else
		{
			Click("Close");
		}
		Assert.Equal("500", Text("CoinAmount"));
		Assert.False(Shown<StagePopup>());
		NoErrors();
	}

	// J14 error path: an item the coins do not cover opens the lack popup and stays off until it closes.
	[Fact]
	public void ItemWithoutCoinsOpensLackPopup()
	{
		Enter();
		Click("1");
		Click("100");
		Toggle item = GameObject.Find("CostText").transform.parent.GetComponent<Toggle>();
		Assert.True(Shown<ResourceLackPopup>());
		Assert.False(item.isOn);
		Assert.False(item.interactable);
		Click("Close");
		Assert.True(item.interactable);
		Assert.Equal("0", Text("CoinAmount"));
		NoErrors();
	}

	// J17: a gate opened with stars opens its linked stage, saved and sent to the server.
	[Fact]
	public void GateOpensWithStars()
	{
		Enter(d => { Open(d, 3, 1, 2); Open(d, 2, 3); Open(d, 1, 4); });
		Click("GateIcon(Clone)");
		Click("OpenWithStar");
		Assert.Equal(enSpotIconState.CLEARED, Spot(1000).GetState());
		Assert.Equal(enSpotIconState.SELECTABLE, Spot(5).GetState());
		Assert.NotNull(Data.GetSpotPlayData(5));
		Assert.Equal(9, Data.GetGainedStar());
		Host.Run(1f);
		Assert.True(ServerHasSpot(1000) && ServerHasSpot(5));
		NoErrors();
	}

	// J18: short of stars the gate costs 1,000 coins a missing star; without the coins the lack popup opens instead.
	[Theory]
	[InlineData(1500, true)]
	[InlineData(999, false)]
	public void GateOpensWithCoins(int coins, bool opens)
	{
		Enter(d => { Open(d, 1, 1, 2, 3, 4); d.AddCoin(coins); });
		Click("GateIcon(Clone)");
		Assert.False(GameObject.Find("OpenWithStar").GetComponent<Button>().interactable);
		Assert.Equal("1,000", Text("CoinCostText"));
		Click("OpenWithCoin");
		Assert.Equal(!opens, Shown<ResourceLackPopup>());
		if (opens)
		{
			Click("Button1");
		}
		Assert.Equal(opens ? coins - 1000 : coins, Data.GetCoin());
		Assert.Equal(opens ? enSpotIconState.CLEARED : enSpotIconState.SELECTABLE, Spot(1000).GetState());
		NoErrors();
	}

	// J19: opening gate 1001 in the Japan store gives a saved coupon code; copy puts it on the clipboard, the links
	// open (not while offline). Other regions get no coupon.
	[Theory]
	[InlineData("JP")]
	[InlineData("US")]
	public void CouponAtGate1001(string region)
	{
		PPPlugController.StandInRegion = region;
		Enter(d => { Open(d, 1, 1, 2, 3, 4, 1000, 5, 6, 7, 8); d.AddCoin(3000); });
		Click("GateIcon(Clone)");
		Click("OpenWithCoin");
		Click("Button1");
		Host.Run(1f);
		Assert.Equal(enSpotIconState.SELECTABLE, Spot(100).GetState());
		string code = Data.GetSaveData().GetCoupon(CouponPopup.COUPON_CK2GATE1001);
		Assert.Equal(region == "JP", Shown<CouponPopup>());
		Assert.Equal(region == "JP", code != null);
		if (code != null)
		{
			Click("Copy");
			Assert.Equal(code, UniClipboard.GetText());
			Click("InputCoupon");
			Assert.Equal("https://apps.serialportal.example/cook/serialcodes", Host.LastOpenedUrl);
			Application.internetReachability = NetworkReachability.NotReachable;
			Click("Download");
			Assert.Equal("https://apps.serialportal.example/cook/serialcodes", Host.LastOpenedUrl);
			Click("Close");
			Assert.False(Shown<CouponPopup>());
			Click("Coupon");
			Assert.Equal(code, Text("CouponNumber"));
		}
		NoErrors();
	}

	// J20: after gate 1000 the in-house ad: online from the server (download link), offline the table's movie with
	// its play mark.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void InterstitialAfterGate(bool online)
	{
		Enter(d =>
		{
			Open(d, 2, 1, 2, 3, 4);
			if (!online)
			{
				Application.internetReachability = NetworkReachability.NotReachable;
			}
		});
		Click("GateIcon(Clone)");
		Click("OpenWithStar");
		Assert.True(Shown<InterstitialPopup>());
		if (online)
		{
			Click("Download");
			Assert.Equal("https://play.google.com/store/apps/details?id=example.standin.runner", Host.LastOpenedUrl);
		}
		else
		{
			Click("PlayMark");
			Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
			Host.Run(2.5f);
			Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		}
		Click("Close");
		Assert.False(Shown<InterstitialPopup>());
		NoErrors();
	}

	// J21: a non-buyer gets the sales popup; once its Buy has bought the premium package, the banks pay out within
	// their cool times: one collected 10 minutes ago and one just collected cannot be tapped; the time is saved and sent.
	[Fact]
	public void PiggyBankSalesPopupThenBuyerCollects()
	{
		Enter(d => d.SetLastTimeForPiggyBank(2, DateTime.Now.AddMinutes(-10), false));
		Click("PiggyBankButton");
		Assert.True(Shown<CommonPopup>());
		Assert.Equal(0, Data.GetCoin());
		Click("Button1");
		PPPlugController.StandInReportPurchase(IAPManager.GetInstance().GetIapID(enIAPGoodsType.PREMIUM_PACKAGE));
		Click("Purchase");
		Click("Button1");
		Host.Run(2f);
		Assert.True(Data.GetSaveData().DidPremiumPackageBuy());
		Click("Close");
		Assert.False(In<Button>("PiggyBankSpot2").interactable);
		Assert.StartsWith("00:19:", Text("CoolTimeText"));
		Click("PiggyBankButton");
		Assert.InRange(Data.GetCoin(), 200, 300);
		Assert.False(In<Button>("PiggyBankSpot5").interactable);
		Host.Run(1f);
		long sent = (long)ServerList("lastTimePiggyBankGetList").First(e => (int)e["index"] == 5)["timestamp"];
		Assert.InRange(sent, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);
		NoErrors();
	}

	// J22: a cleared mission pays its egg coins, is recorded and sent, and the list refills to three.
	[Fact]
	public void MissionMenuClaimsAndRefills()
	{
		int egg0 = 0;
		Enter(d => { d.GetCurMissionList().First(m => m.index == 1).value = 100; egg0 = d.GetEggCoin(); });
		Assert.True(GameObject.Find("MissionBadge") != null);
		Click("MissionButton");
		Host.Run(6f);
		Assert.Equal(egg0 + 3, Data.GetEggCoin());
		Assert.Equal(3, Data.GetCurMissionList().Count);
		Assert.DoesNotContain(Data.GetCurMissionList(), m => m.index == 1);
		Assert.Contains(1, ServerList("clearedMissionList").Select(n => (int)n));
		Click("Close");
		Host.Run(1f);
		Assert.Null(GameObject.Find("MissionBadge"));
		Assert.Equal((egg0 + 3).ToString(), Text("EggAmount"));
		NoErrors();
	}

	// J23: the BGM slider is saved with Save; closing unsaved asks, and Yes puts the saved volume back; the member id
	// shows and the customer centre opens.
	[Fact]
	public void OptionVolumes()
	{
		Enter();
		float saved = Data.GetCurBGMVolume();
		Click("OptionButton");
		Slider bgm = In<Slider>("BGMSliderPos");
		bgm.value = 0.3f;
		Click("Close");
		Assert.True(Shown<CommonPopup>());
		Click("Button1");
		Assert.Equal(saved, Data.GetCurBGMVolume());
		Click("OptionButton");
		In<Slider>("BGMSliderPos").value = 0.3f;
		Assert.Equal("Member ID : " + PPLoginMemberInfo.GetPPMemberId(), Text("MemberIDText"));
		var log = new System.IO.StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		Click("Support");
		Console.SetOut(console);
		Assert.Contains("[PmangPlus] OpenCustomerCenter", log.ToString());
		Click("Save");
		Assert.Equal(0.3f, Data.GetCurBGMVolume());
		NoErrors();
	}

	// J23: a new language is saved and the game restarts at the title, in that language (Arabic reshaped).
	[Fact]
	public void OptionLanguageRestartsTitle()
	{
		Enter();
		Click("OptionButton");
		Click("ChangeLanguage");
		string arabic = EasyAlphabetArabic.EasyArabicCore.CorrectString("العربية", 0);
		Click(arabic);
		Assert.Equal(arabic, Text("CurLanguageText"));
		Click("Save");
		Click("Button1");
		Host.Run(3f);
		Assert.Equal(enLanguageType.AR_XA, Data.GetCurLanguageType());
		Assert.Equal("TitleScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(EasyAlphabetArabic.EasyArabicCore.CorrectString("اضغط للبدء", 0), In<Text>("StartButton").text);
		NoErrors();
	}

	// J24: the recommend button slides in with a game of the list; its popup shows that game. While the count of
	// plays has not run out it stays off screen.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RecommendButtonAndPopup(bool due)
	{
		Enter(d => { if (!due) MoreGameManager.GetInstance().ResetRecommendAppearCount(); });
		Assert.Equal(due ? 270f : 408f, GameObject.Find("RecommendGameButton").transform.localPosition.x, 1);
		if (!due)
		{
			NoErrors();
			return;
		}
		Click("RecommendGameButton");
		MoreGameSlot slot = UnityEngine.Object.FindObjectOfType<MoreGameSlot>();
		Assert.Same(MoreGameManager.GetInstance().GetRecommendGameData(), slot.GetData());
		Click("Download");
		Assert.Equal(slot.GetData().GetLinkUrlAos(), Host.LastOpenedUrl);
		NoErrors();
	}

	// J25: the more-games list comes from the server; offline the table stands in.
	[Theory]
	[InlineData(true, 2)]
	[InlineData(false, 3)]
	public void MoreGamesList(bool online, int games)
	{
		Enter(d => Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
		Click("MoreGameButton");
		MoreGameMenu menu = UnityEngine.Object.FindObjectOfType<MoreGameMenu>();
		Assert.Equal(games, menu.contentParent.childCount);
		Assert.All(Enumerable.Range(0, games), i => Assert.Equal(online, menu.contentParent.GetChild(i).GetComponent<MoreGameSlot>().GetData().IsOnlineData()));
		Click("PublisherStore");
		Assert.Equal(online ? "https://play.google.com/store/apps/developer?id=samplepublisher" : null, Host.LastOpenedUrl);
		NoErrors();
	}

	// J26: the treasure cat drawn (by the seed) pays its reward: at once, or after its box ad; offline an ad cat
	// gives the network error and stays.
	[Theory]
	[InlineData(1, true, 2, 100)]
	[InlineData(2, true, 3, 1)]
	[InlineData(3, true, 2, 300)]
	[InlineData(2, false, 3, 0)]
	public void TreasureCatPays(int cat, bool online, int type, int amount)
	{
		Enter();
		int coins0 = Data.GetCoin(), eggs0 = Data.GetEggCoin();
		TreasureHuntManager.GetInstance().ExitShowingScene();
		UnityEngine.Random.InitState(new[] { 0, 1, 105, 0 }[cat]);
		TreasureHuntManager.GetInstance().EnterShowingScene();
		Assert.EndsWith("TreasureCat0" + cat, GameObject.Find("TreasureCat(Clone)").GetComponent<Image>().sprite.name);
		Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		Click("TreasureCat(Clone)");
		Host.Run(3f);
		Assert.Equal(type == 2 ? coins0 + amount : coins0, Data.GetCoin());
		Assert.Equal(type == 3 ? eggs0 + amount : eggs0, Data.GetEggCoin());
		Assert.Equal(online, GameObject.Find("TreasureCat(Clone)") == null);
		Assert.Equal(!online, Shown<ErrorPopup>());
		NoErrors();
	}

	// J27: counters and the egg badge (13 egg coins and a chef left to hire).
	[Theory]
	[InlineData(13, true)]
	[InlineData(12, false)]
	public void CountersAndEggBadge(int eggs, bool badge)
	{
		Enter(d => { d.AddCoin(12345); d.AddEggCoin(eggs - d.GetEggCoin()); });
		Assert.Equal("12,345", Text("CoinAmount"));
		Assert.Equal(eggs.ToString(), Text("EggAmount"));
		Assert.Equal(badge, GameObject.Find("EggBadge") != null);
		Assert.NotNull(GameObject.Find("UpgradeBadge"));
		NoErrors();
	}
}
