using System.Linq;
using System.Reflection;
using PmangPlus.Unity;
using UnityEngine;
using Xunit;

// J55-J58: the IAP price and retried purchases, the analytics and attribution logs, sound, the back key and the TapBlocker.
public class ServicesTests : GameTest
{
	static string PremiumId { get { return IAPManager.GetInstance().GetIapID(enIAPGoodsType.PREMIUM_PACKAGE); } }

	static int Popups { get { return AndroidBackKeyChecker.GetInstance().popupList.Count; } }

	// J55: on Android no price is asked for, so the premium menu shows the default price; a price answer from the store
	// (the other platforms) replaces it and sets the store region.
	[Fact]
	public void PremiumPriceIsTheDefaultUntilTheStoreAnswers()
	{
		var log = CaptureLog();
		StartPastTutorials();
		Click("PremiumPackageButton");
		Assert.Contains("$1.99", GameObject.Find("UIPremiumPackageMenu(Clone)").GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Aggregate((a, b) => a + b));
		Assert.DoesNotContain("GetPriceLocalization", log.ToString());
		IAPManager.GetInstance().OnSuccessPriceInfo("{\"value\":{\"store_nation\":\"kr\",\"price\":{\"" + PremiumId + "\":\"2,500\"}}}");
		Assert.Equal("2,500", IAPManager.GetInstance().GetPrice(enIAPGoodsType.PREMIUM_PACKAGE));
		Assert.Equal("KR", YATAI.GET.DATA().GetStoreRegionCode());
		NoErrors();
	}

	// J55: a purchase left over from an earlier run comes back through the retry callback set at login; its receipt is
	// checked with the server, which unlocks the package only for a receipt the store confirms (else the purchase-failed
	// popup); a receipt of the paid shape that was never paid is refused.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RetriedPurchaseIsCheckedWithTheServer(bool paid)
	{
		StartPastTutorials();
		if (paid) Paid();
		var retry = (System.Action<string>)typeof(PPPlugController).GetField("OnRetryPurchase", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PPPlugController.Instance);
		retry("{\"value\":{\"transaction_id\":\"t1\",\"pay_id\":\"p1\",\"store_product_id\":\"" + PremiumId + "\",\"developer_payload\":\"standin-receipt-" + PremiumId
			+ "\",\"purchase_token\":\"standin-token-" + PremiumId + "-1\"}}");
		Host.Run(2f);
		Assert.Equal(paid, YATAI.GET.DATA().GetSaveData().DidPremiumPackageBuy());
		Assert.Equal(paid, OnServer["premiumPackageBuy"] != null && (bool)OnServer["premiumPackageBuy"]);
		Assert.Equal(paid, Object.FindObjectOfType<CommonPopup>() != null);
		Assert.Equal(!paid, Object.FindObjectOfType<ErrorPopup>() != null);
		Assert.True(AndroidBackKeyChecker.GetInstance().GetBackKeyEnable());
		NoErrors();
	}

	// J56: the login reaches AppsFlyer with the game's values and GA with the relogin event and the screens; the more
	// games menu sends the PmangPlus tracking code.
	[Fact]
	public void LogsReachGaAppsFlyerAndPmangPlus()
	{
		var log = CaptureLog();
		StartPastTutorials();
		var login = AppsFlyer.Events.Last(e => e.Key == "Login").Value;
		Assert.Equal(PPLoginMemberInfo.GetPPMemberId(), login["user"]);
		Assert.Equal("1.6.1", login["version"]);
		Assert.Equal("0", login["finalStage"]);
		Assert.Equal("7", login["eggCoin"]);
		Assert.Contains("[GoogleAnalytics] LogScreen TitleScene", log.ToString());
		Assert.Contains("[GoogleAnalytics] LogEvent Retention_Coin / Coin_ReloginAt000", log.ToString());
		Click("MoreGameButton");
		Assert.Contains("[PmangPlus] LogTrackingEvent MOREGAME_C IMP", log.ToString());
		NoErrors();
	}

	// J57: each scene plays its music at the saved volume; the option sliders change the volumes at once and Save keeps
	// them.
	[Fact]
	public void MusicFollowsTheSceneAndTheOptionVolumes()
	{
		Boot();
		SoundManager sound = SoundManager.GetInstance();
		Assert.True(sound.bgmAudioSource.isPlaying);
		Assert.Equal(sound.bgmList[(int)BGMIndex.Title], sound.bgmAudioSource.clip);
		Assert.Equal(YATAI.GET.DATA().GetCurBGMVolume(), sound.bgmAudioSource.volume);
		Click("StartButton");
		Host.Run(2f);
		Assert.Equal(sound.bgmList[(int)BGMIndex.Normal], sound.bgmAudioSource.clip);
		Click("OptionButton");
		SliderController[] sliders = GameObject.Find("OptionMenu(Clone)").GetComponentsInChildren<SliderController>();
		Assert.Equal(2, sliders.Length);
		foreach (SliderController s in sliders) s.slider.value = 0.2f;
		Assert.Equal(0.2f, sound.bgmAudioSource.volume);
		Assert.All(sound.seAudioSources, s => Assert.Equal(0.2f, s.volume));
		Click("Save");
		Assert.Equal(0.2f, YATAI.GET.DATA().GetCurBGMVolume());
		Assert.Equal(0.2f, YATAI.GET.DATA().GetCurSEVolume());
		NoErrors();
	}

	// J57: what a UI effect does to the music, and the looping effect.
	[Theory]
	[InlineData(BGMMode.KeepPlaying, true, true)]
	[InlineData(BGMMode.PauseThenRestart, false, true)]
	[InlineData(BGMMode.Stop, false, false)]
	public void UiEffectsAndTheMusic(BGMMode mode, bool playingDuring, bool playingAfter)
	{
		Boot();
		SoundManager sound = SoundManager.GetInstance();
		sound.PlaySE(UISEIndex.StageClear, mode);
		Assert.True(sound.uiSEAudioSource.isPlaying);
		Assert.Equal(playingDuring, sound.bgmAudioSource.isPlaying);
		Host.Run(1.2f);
		Assert.Equal(playingAfter, sound.bgmAudioSource.isPlaying);
		sound.PlayLoopSE(LoopSEIndex.Heartbeat);
		Assert.True(sound.loopSEAudioSource.isPlaying);
		sound.StopLoopSE();
		Assert.False(sound.loopSEAudioSource.isPlaying);
		NoErrors();
	}

	// J58: the back key closes the newest popup; with none it goes to the scene, and in play it pauses (the next press
	// closes the pause popup and play goes on).
	[Fact]
	public void BackKeyClosesTheNewestPopupElsePausesPlay()
	{
		StartPastTutorials();
		Click("MissionButton");
		Assert.Equal(1, Popups);
		Back();
		Assert.Equal(0, Popups);
		Assert.Null(Object.FindObjectOfType<MissionMenu>());
		Click("1");
		Click("Start");
		Host.Run(5f);
		Back();
		Assert.NotNull(Object.FindObjectOfType<GamePausePopup>());
		Assert.Equal(0f, Time.timeScale);
		Assert.True(YATAI.GET.COREGAME().IsPlayPaused());
		Back();
		Assert.Null(Object.FindObjectOfType<GamePausePopup>());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(YATAI.GET.COREGAME().IsPlayPaused());
		NoErrors();
	}

	// J58: the key does nothing while a tutorial page shows or while a TapBlocker stands (as the purchase makes one
	// until billing answers); it works again once the blocker is gone.
	[Fact]
	public void BackKeyIsOffUnderTheTutorialAndTheTapBlocker()
	{
		StartGame();
		Click("1");
		Assert.True(TutorialManager.GetInstance().GetUIPartsVisibility());
		Back();
		Assert.Equal(1, Popups);
		Click("Close");
		TutorialManager.GetInstance().SaveAllMainMenuTutorial(true);
		TutorialManager.GetInstance().HideAll();
		Click("PremiumPackageButton");
		Click("Purchase");
		Host.Click("Button1");
		Host.Step();
		Assert.False(AndroidBackKeyChecker.GetInstance().GetBackKeyEnable());
		Host.Run(1f);
		Assert.True(AndroidBackKeyChecker.GetInstance().GetBackKeyEnable());
		Assert.NotNull(Object.FindObjectOfType<ErrorPopup>());
		var blocker = (Object.Instantiate(Resources.Load("Prefab/Common/UI/TapBlocker")) as GameObject).GetComponent<TapBlocker>();
		Back();
		Assert.NotNull(Object.FindObjectOfType<ErrorPopup>());
		blocker.SetKill();
		Host.Step();
		Back();
		Assert.Null(Object.FindObjectOfType<ErrorPopup>());
		Assert.Equal(1, Popups);
		NoErrors();
	}
}
