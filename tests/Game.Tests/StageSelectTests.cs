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
	// Spots opened with that many stars, as earlier play left them.
	static void Open(int star, params int[] spots)
	{
		foreach (int spot in spots)
		{
			Data.AddOpenedSpotList(spot, false);
			Data.UpdatePlayData(new SpotPlayData(spot, star, star * 100), false);
		}
	}

	static SpotIcon Spot(int index) { return In<SpotIcon>("SpotPos" + index); }
	static T In<T>(string name) { return GameObject.Find(name).GetComponentsInChildren<T>().FirstOrDefault(); }
	static bool Shown<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>() != null; }
	bool ServerHasSpot(int spot) { return OnServer["openSpotList"].AsArray().Any(s => (int)s["spotIndex"] == spot); }

	// J11: the map: stage and gate states from the save, the linked spot of a cleared stage reached and saved, a
	// piggy bank on every spot, the star total.
	[Fact]
	public void MapIsBuiltFromTheSave()
	{
		StartPastTutorials(() => Open(3, 1));
		Assert.Equal(enSpotIconState.CLEARED, Spot(1).GetState());
		Assert.Equal(enSpotIconState.SELECTABLE, Spot(2).GetState());
		Assert.NotNull(Data.GetSpotPlayData(2));
		Assert.Equal(enSpotIconState.DISABLE, Spot(3).GetState());
		Assert.Equal(enSpotIconState.DISABLE, Spot(1000).GetState());
		Assert.All(Enumerable.Range(1, 5), i => Assert.NotNull(In<PiggyBank>("PiggyBankSpot" + i)));
		Assert.Equal("003", TextOf("GainedStarText"));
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
		StartPastTutorials(() =>
		{
			Open(starBefore, 1);
			egg0 = Data.GetEggCoin();
			LastRun(1, star, 250);
		});
		Assert.Equal(coins, Data.GetCoin());
		Assert.Equal(egg0 + eggs, Data.GetEggCoin());
		Assert.Equal(Math.Max(star, starBefore), Data.GetSpotPlayData(1).GetGainedStar());
		Assert.Equal(opensNext || starBefore > 0 ? enSpotIconState.SELECTABLE : enSpotIconState.DISABLE, Spot(2).GetState());
		Assert.Equal(star > 0, Data.GetSaveData().IsLastPlayDataApplied());
		Assert.Equal(opensNext, ServerHasSpot(2));
		NoErrors();
	}

	// J12 with the server: each return sends only the spots it changed, and a repeat sends its own run; the server keeps
	// the other spots and each spot's best, so every stage's stars reach the player's other devices.
	[Fact]
	public void ServerKeepsEverySpotAndItsBest()
	{
		StartPastTutorials(() => { Open(0, 1); LastRun(1, 2, 250); });
		foreach (SpotPlayData run in new[] { new SpotPlayData(2, 1, 200), new SpotPlayData(1, 1, 100) })
		{
			Host.Run(1f);
			LastRun(run.GetSpotIndex(), run.GetGainedStar(), run.GetScore());
			Host.LoadScene("StageSelectScene");
			Host.Run(2f);
		}
		var spots = OnServer["openSpotList"].AsArray().ToDictionary(s => (int)s["spotIndex"], s => ((int)s["gainedStar"], (int)s["score"]));
		Assert.Equal((2, 250), spots[1]);
		Assert.Equal((1, 200), spots[2]);
		Assert.Equal((0, 0), spots[3]);
		NoErrors();
	}

	static void LastRun(int spot, int star, int score)
	{
		Data.SetCurPlaySpotIndex(spot);
		Data.SetLastPlayData(new SpotPlayData(spot, star, score), false);
	}

	// J13, J14, J15: the stage popup, a coin item reserved (shown, not charged), a free item, then the start pays,
	// saves and loads the play scene.
	[Fact]
	public void StagePopupItemsAndStart()
	{
		StartPastTutorials(() => Data.AddCoin(500));
		Click("1");
		Assert.Equal("STAGE 1", TextOf("StageNumberText"));
		Click("100");
		Click("FREE");
		Assert.Equal("400", TextOf("CoinAmount"));
		Assert.Equal(500, Data.GetCoin());
		Click("Start");
		Assert.Equal(400, Data.GetCoin());
		Assert.Equal(new[] { 1, 2 }, Data.GetCurUseItems());
		Assert.Equal(1, Data.GetCurPlaySpotIndex());
		Host.Run(1f);
		Assert.Equal("StagePlayScene", Scene);
		NoErrors();
	}

	// J16: closing gives the reservation back on the counter (the back key calls the same ClosePopup).
	[Fact]
	public void ClosingStagePopupReleasesReservation()
	{
		StartPastTutorials(() => Data.AddCoin(500));
		Click("1");
		Click("100");
		Click("Close");
		Assert.Equal("500", TextOf("CoinAmount"));
		Assert.False(Shown<StagePopup>());
		NoErrors();
	}

	// J14 error path: an item the coins do not cover opens the lack popup and stays off until it closes; the closing
	// recount keeps a ticked gem item's reservation once (stage 1's gem item sold here for the 1 ruby held).
	[Fact]
	public void ItemWithoutCoinsOpensLackPopup()
	{
		StartPastTutorials(() => Data.AddRuby(1));
		((StageTableData)TableManager.GetInstance().GetSpotTableData(1)).GetPlayItemUse()[1].use = enPlayItemUseFlag.ENABLE;
		Click("1");
		Click("PlayItemSlot(Clone)#2");
		Click("100");
		Toggle[] items = UnityEngine.Object.FindObjectOfType<StagePopup>().GetComponentsInChildren<Toggle>();
		Toggle item = items[0], gemItem = items[1];
		Assert.True(Shown<ResourceLackPopup>());
		Assert.False(item.isOn);
		Assert.False(item.interactable);
		Click("Close");
		Assert.True(item.interactable);
		Assert.Equal("0", TextOf("CoinAmount"));
		Click("PlayItemSlot(Clone)#2");
		Click("PlayItemSlot(Clone)#2");
		Assert.True(gemItem.isOn);
		Assert.False(Shown<ResourceLackPopup>());
		NoErrors();
	}

	// J17: a gate opened with stars opens its linked stage, saved and sent to the server.
	[Fact]
	public void GateOpensWithStars()
	{
		StartPastTutorials(() => { Open(3, 1, 2); Open(2, 3); Open(1, 4); });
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
		StartPastTutorials(() => { Open(1, 1, 2, 3, 4); Data.AddCoin(coins); });
		Click("GateIcon(Clone)");
		Assert.False(GameObject.Find("OpenWithStar").GetComponent<Button>().interactable);
		Assert.Equal("1,000", TextOf("CoinCostText"));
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
		StartPastTutorials(() => { Open(1, 1, 2, 3, 4, 1000, 5, 6, 7, 8); Data.AddCoin(3000); });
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
			Assert.Equal(code, TextOf("CouponNumber"));
		}
		NoErrors();
	}

	// J20: after gate 1000 the in-house ad, a movie with its play mark: online from the server (download link), offline
	// the table's.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void InterstitialAfterGate(bool online)
	{
		StartPastTutorials(() =>
		{
			Open(2, 1, 2, 3, 4);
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
		Click("PlayMark");
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Host.Run(2.5f);
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Click("Close");
		Assert.False(Shown<InterstitialPopup>());
		NoErrors();
	}

	// J21: a non-buyer gets the sales popup; once its Buy has bought the premium package, the banks pay out within
	// their cool times: one collected 10 minutes ago and one just collected cannot be tapped; the time is saved and sent.
	[Fact]
	public void PiggyBankSalesPopupThenBuyerCollects()
	{
		StartPastTutorials(() => Data.SetLastTimeForPiggyBank(2, DateTime.Now.AddMinutes(-10), false));
		Click("PiggyBankButton");
		Assert.True(Shown<CommonPopup>());
		Assert.Equal(0, Data.GetCoin());
		Click("Button1");
		Paid();
		Click("Purchase");
		Click("Button1");
		Host.Run(2f);
		Assert.True(Data.GetSaveData().DidPremiumPackageBuy());
		Click("Close");
		Assert.False(In<Button>("PiggyBankSpot2").interactable);
		Assert.StartsWith("00:19:", TextOf("CoolTimeText"));
		Click("PiggyBankButton");
		Assert.InRange(Data.GetCoin(), 200, 300);
		Assert.False(In<Button>("PiggyBankSpot5").interactable);
		Host.Run(1f);
		long sent = (long)OnServer["lastTimePiggyBankGetList"].AsArray().First(e => (int)e["index"] == 5)["timestamp"];
		Assert.InRange(sent, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);
		NoErrors();
	}

	// J22: a cleared mission pays its egg coins, is recorded and sent, and the list refills to three.
	[Fact]
	public void MissionMenuClaimsAndRefills()
	{
		int egg0 = 0;
		StartPastTutorials(() => { Data.GetCurMissionList().First(m => m.index == 1).value = 100; egg0 = Data.GetEggCoin(); });
		Assert.True(GameObject.Find("MissionBadge") != null);
		Click("MissionButton");
		Host.Run(6f);
		Assert.Equal(egg0 + 3, Data.GetEggCoin());
		Assert.Equal(3, Data.GetCurMissionList().Count);
		Assert.DoesNotContain(Data.GetCurMissionList(), m => m.index == 1);
		Assert.Contains(1, OnServer["clearedMissionList"].AsArray().Select(n => (int)n));
		Click("Close");
		Host.Run(1f);
		Assert.Null(GameObject.Find("MissionBadge"));
		Assert.Equal((egg0 + 3).ToString(), TextOf("EggAmount"));
		NoErrors();
	}

	// J23: the BGM slider is saved with Save; closing unsaved asks, and Yes puts the saved volume back; the member id
	// shows and the customer centre opens.
	[Fact]
	public void OptionVolumes()
	{
		StartPastTutorials();
		float saved = Data.GetCurBGMVolume();
		Click("OptionButton");
		Assert.True(Host.Drag("Slider#1", 0.3f)); // the BGM slider
		Click("Close");
		Assert.True(Shown<CommonPopup>());
		Click("Button1");
		Assert.Equal(saved, Data.GetCurBGMVolume());
		Click("OptionButton");
		Assert.True(Host.Drag("Slider#1", 0.3f));
		Assert.Equal("Member ID : " + PPLoginMemberInfo.GetPPMemberId(), TextOf("MemberIDText"));
		var log = CaptureLog();
		Click("Support");
		Assert.Contains("[PmangPlus] OpenCustomerCenter", log.ToString());
		Click("Save");
		Assert.Equal(0.3f, Data.GetCurBGMVolume());
		NoErrors();
	}

	// J23: a new language is saved and the game restarts at the title, in that language (Arabic reshaped).
	[Fact]
	public void OptionLanguageRestartsTitle()
	{
		StartPastTutorials();
		Click("OptionButton");
		Click("ChangeLanguage");
		string arabic = EasyAlphabetArabic.EasyArabicCore.CorrectString("العربية", 0);
		Click(arabic);
		Assert.Equal(arabic, TextOf("CurLanguageText"));
		Click("Save");
		Click("Button1");
		Host.Run(3f);
		Assert.Equal(enLanguageType.AR_XA, Data.GetCurLanguageType());
		Assert.Equal("TitleScene", Scene);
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
		StartPastTutorials(() => { if (!due) MoreGameManager.GetInstance().ResetRecommendAppearCount(); });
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

	// J25: the more-games list comes from the server; offline the table's game rows stand in (not its in-house ad rows).
	[Theory]
	[InlineData(true, 2)]
	[InlineData(false, 2)]
	public void MoreGamesList(bool online, int games)
	{
		StartPastTutorials(() => Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
		Click("MoreGameButton");
		MoreGameMenu menu = UnityEngine.Object.FindObjectOfType<MoreGameMenu>();
		Assert.Equal(games, menu.contentParent.childCount);
		Assert.All(Enumerable.Range(0, games), i => Assert.Equal(online, menu.contentParent.GetChild(i).GetComponent<MoreGameSlot>().GetData().IsOnlineData()));
		Click("PublisherStore");
		Assert.Equal(online ? "https://play.google.com/store/apps/developer?id=samplepublisher" : null, Host.LastOpenedUrl);
		NoErrors();
	}

	// J26: the treasure cat drawn (by the seed) pays its reward: at once, or after its box ad (cat 3's coin box takes the
	// same path as cat 2's egg box); offline an ad cat gives the network error and stays.
	[Theory]
	[InlineData(1, true, 2, 100)]
	[InlineData(2, true, 3, 1)]
	[InlineData(2, false, 3, 0)]
	public void TreasureCatPays(int cat, bool online, int type, int amount)
	{
		StartPastTutorials();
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
		StartPastTutorials(() => { Data.AddCoin(12345); Data.AddEggCoin(eggs - Data.GetEggCoin()); });
		Assert.Equal("12,345", TextOf("CoinAmount"));
		Assert.Equal(eggs.ToString(), TextOf("EggAmount"));
		Assert.Equal(badge, GameObject.Find("EggBadge") != null);
		Assert.NotNull(GameObject.Find("UpgradeBadge"));
		NoErrors();
	}
}
