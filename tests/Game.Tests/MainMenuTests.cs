using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J28-J35: the main menu of the stage select scene (chefs, egg gacha, upgrades, recipes, shop, premium package, ads).
public class MainMenuTests : GameTest
{
	// The save file as the game wrote it.
	SaveData Saved()
	{
		using (FileStream file = File.OpenRead(Path.Combine(saveDir, SaveDataDefines.saveFileName)))
		{
#pragma warning disable SYSLIB0011
			return (SaveData)new BinaryFormatter().Deserialize(file);
#pragma warning restore SYSLIB0011
		}
	}

	static bool Shows(string text) { return Host.Look().Any(l => l.Contains(text)); }

	static bool Active(string name) { return GameObject.Find(name) != null; }

	// Taps one control among several of the same name (slots): it is named apart for the host's click.
	void Tap(Component control)
	{
		string name = control.gameObject.name;
		control.gameObject.name = "tapped-slot";
		Assert.True(Host.Click("tapped-slot"), "not tappable: " + name);
		control.gameObject.name = name;
		Host.Run(0.5f);
	}

	static T Menu<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	static ChefSlot ChefSlotOf(int chef) { return Menu<ChefMenu>().GetComponentsInChildren<ChefSlot>(true).Single(s => s.GetChefIndex() == chef); }

	static UpgradeSlot UpgradeSlotOf(int index) { return Menu<UpgradeMenu>().GetComponentsInChildren<UpgradeSlot>(true).Single(s => s.GetUpgradeIndex() == index); }

	// ---- J28 chef menu ----

	// J28: the owned chef picked in the chef menu is selected, saved, shown as the portrait and confirmed.
	[Fact]
	public void ChefMenuSelectsAnOwnedChef()
	{
		StartGame();
		Data.UnlockChef(2);
		Click("ChefMenuButton");
		Assert.Equal("No.0001", TextOf("ChefNumberText"));
		Assert.False(Active("Select"));
		Tap(ChefSlotOf(2));
		Assert.Equal("No.0002", TextOf("ChefNumberText"));
		Click("Select");
		Assert.Equal(2, Data.GetCurChef());
		Assert.Equal(2, Saved().GetSelectedChefIndex());
		Assert.Equal(2, StageSelectScene.GetInstance().mainMenu.chefParent.gameObject.GetComponentsInChildren<Chef>().Single().GetIndex());
		Assert.True(Shows("The chef has changed."));
		Assert.False(Active("Select"));
		NoErrors();
	}

	// J28: the menu opens on the page of the current chef (six chefs a page), that chef's slot on.
	[Fact]
	public void ChefMenuOpensOnTheCurrentChefsPage()
	{
		StartGame();
		Data.UnlockChef(8);
		Data.GetSaveData().SetSelectedChefIndex(8);
		Click("ChefMenuButton");
		Assert.Equal(1, Menu<ChefMenu>().scrollView.CurrentPage);
		Assert.True(ChefSlotOf(8).GetComponent<Toggle>().isOn);
		NoErrors();
	}

	// A locked chef shows neither its name nor the select button (an owned one: ChefMenuSelectsAnOwnedChef); the premium
	// panel shows only for a locked premium chef, and its purchase button leads to the premium package.
	[Theory]
	[InlineData(2, false)]
	[InlineData(101, true)]
	public void LockedChefSlotShowsThePremiumPanelOnlyForAPremiumChef(int chef, bool premium)
	{
		StartGame();
		Click("ChefMenuButton");
		Tap(ChefSlotOf(chef));
		Assert.False(Active("Select"));
		Assert.Equal(premium, Active("Purchase"));
		Assert.Equal("?????", TextOf("ChefNameText"));
		if (premium)
		{
			Click("Purchase");
			Host.Run(0.5f);
			Assert.Null(Menu<ChefMenu>());
			Assert.NotNull(Menu<PremiumPackageMenu>());
		}
		NoErrors();
	}

	// ---- J29 egg gacha ----

	// J29: 13 egg coins break the egg and unlock a chef; saved, sent to the server, shown with OK; the main menu's counter follows.
	[Fact]
	public void EggGachaUnlocksAChef()
	{
		StartGame();
		Data.AddEggCoin(20 - Data.GetEggCoin());
		StageSelectScene.GetInstance().UpdateAllResources();
		Click("EggMenuButton");
		Click("EggButton");
		Host.Run(4f);
		int drawn = Data.GetUnlockedChefList().Single(c => c != 1);
		Assert.True(drawn >= 2 && drawn <= 9);
		Assert.Equal(7, Data.GetEggCoin());
		Assert.Equal(7, Saved().GetEggCoin());
		Assert.Contains(drawn, Saved().GetUnlockedChefList());
		Assert.Contains(drawn, OnServer["unlockedChefList"].AsArray().Select(n => (int)n));
		Assert.Equal(string.Format("No.{0:0000}", drawn), TextOf("ChefNumberText"));
		Click("OK");
		Assert.True(Active("EggButton"));
		Click("Close");
		Assert.Equal("7", TextOf("EggAmount"));
		NoErrors();
	}

	// Short of 13 egg coins the lack popup opens instead and nothing is spent; closing it makes the egg tappable again.
	[Fact]
	public void EggGachaShortOfEggCoinsOpensTheLackPopup()
	{
		StartGame();
		Click("EggMenuButton");
		Click("EggButton");
		Assert.True(Shows("Not enough egg coins."));
		Assert.Equal(7, Data.GetEggCoin());
		Assert.Single(Data.GetUnlockedChefList());
		Click("Close");
		Assert.True(GameObject.Find("EggButton").GetComponent<Button>().interactable);
		NoErrors();
	}

	// The draw never gives a premium chef: with one plain chef left it gives that one, then no chef is left.
	[Fact]
	public void EggGachaDrawsTheLastPlainChefThenNoneIsLeft()
	{
		StartGame();
		for (int chef = 2; chef <= 8; chef++)
		{
			Data.UnlockChef(chef);
		}
		Data.AddEggCoin(30);
		Click("EggMenuButton");
		Click("EggButton");
		Host.Run(4f);
		Assert.True(Data.IsChefUnlocked(9));
		Assert.False(Data.IsChefUnlocked(101) || Data.IsChefUnlocked(102));
		Click("OK");
		Assert.True(Shows("You have met every chef!"));
		Assert.False(Active("EggButton"));
		NoErrors();
	}

	// ---- J30 upgrades ----

	// J30: an upgrade slot opens the buy popup; buying pays the coins, saves the level, sends it and offers the next level.
	[Fact]
	public void UpgradeBuyPaysAndRaisesTheLevel()
	{
		StartGame();
		Data.AddCoin(250);
		Click("UpgradeMenuButton");
		Tap(UpgradeSlotOf(2));
		Click("Buy");
		Assert.Equal(150, Data.GetCoin());
		Assert.Equal(1, Saved().GetUpgradeData(2).level);
		Assert.Equal(150, Saved().GetCoin());
		Assert.Equal(1, Data.GetUpgradeEffect().cookingPlateNumber);
		Assert.Contains(OnServer["upgradeList"].AsArray(), u => (int)u["index"] == 2 && (int)u["level"] == 1);
		Assert.Equal(2, UpgradeSlotOf(2).GetUpgradeLevel());
		Assert.Equal("300", UpgradeSlotOf(2).costAmount.text);
		Assert.Null(Menu<UpgradeBuyPopup>());
		NoErrors();
	}

	// A level is not sold short of coins (lack popup), before its stage is open (locked), or past the cap of 3.
	[Theory]
	[InlineData(50, 0, 1, "Not enough coins.")]
	[InlineData(500, 1, 1, "STAGE 3")]
	[InlineData(5000, 3, 5, null)]
	public void UpgradeIsNotSold(int coins, int level, int openSpot, string shown)
	{
		StartGame();
		Data.AddCoin(coins);
		Data.AddOpenedSpotList(openSpot);
		if (level > 0)
		{
			Data.BuyUpgrade(1, level);
			Data.AddCoin(coins - Data.GetCoin());
		}
		Click("UpgradeMenuButton");
		Assert.Equal(Math.Min(level + 1, 3), UpgradeSlotOf(1).GetUpgradeLevel());
		Assert.Equal(level < 3, UpgradeSlotOf(1).costAmount.gameObject.activeSelf);
		Tap(UpgradeSlotOf(1));
		Host.Click("Buy");
		Host.Run(0.5f);
		Assert.Equal(coins, Data.GetCoin());
		Assert.Equal(level, Data.GetSaveData().GetUpgradeData(1)?.level ?? 0);
		if (shown != null)
		{
			Assert.True(Shows(shown));
		}
		NoErrors();
	}

	// ---- J31 recipes ----

	// J31: the recipe menu shows the first dish with its perfect order once learned, unknown icons otherwise, and sends it.
	[Fact]
	public void RecipeMenuShowsLearnedPerfectOrders()
	{
		StartGame();
		Data.AddPerfectOrderKnownList(1);
		Data.AddOpenedSpotList(2);
		Click("RecipeMenuButton");
		RecipeMenu menu = Menu<RecipeMenu>();
		Func<string[]> icons = () => menu.orderPanel.GetComponentsInChildren<Image>().Skip(1).Select(i => i.sprite.name).ToArray();
		Assert.Equal("Egg Noodles", menu.nameText.text);
		Assert.True(menu.orderArrow.gameObject.activeSelf);
		Assert.Equal(new[] { "Ingredient001", "Ingredient002" }, icons());
		Tap(menu.GetComponentsInChildren<RecipeSlot>().Single(s => s.GetMenuIndex() == 2));
		Assert.False(menu.orderArrow.gameObject.activeSelf);
		Assert.Equal(new[] { "UnknownedIcon", "UnknownedIcon", "UnknownedIcon" }, icons());
		Assert.Equal(new[] { 1 }, OnServer["perfectOrderList"].AsArray().Select(n => (int)n));
		NoErrors();
	}

	// ---- J32 shop ----

	// J32: coins are bought with rubies (1,000 a ruby, 10 % bonus from 10,000); the choice is capped by the rubies held.
	[Fact]
	public void ShopChangesRubiesToCoins()
	{
		StartGame();
		Data.AddRuby(15);
		Click("CoinShopButton");
		Click("+10,000");
		Click("+10,000");
		Assert.Equal("15", TextOf("ChangeRubyText"));
		Click("-1,000");
		Assert.Equal("15,400", TextOf("ChangeCoinText"));
		Click("Change");
		Assert.Equal(15400, Data.GetCoin());
		Assert.Equal(1, Data.GetRuby());
		Assert.Equal(15400, Saved().GetCoin());
		Assert.Equal("15,400", TextOf("CoinAmount"));
		Assert.False(GameObject.Find("Change").GetComponent<Button>().interactable);
		NoErrors();
	}

	// J32: a ruby slot buys that slot's product from the store: offline, the network error shows; unpaid, the purchase-failed
	// popup shows the store's message and no ruby is added; paid (the test's own calls), the slot's rubies are added and
	// saved, the shop closes, and the premium package stays unbought.
	[Fact]
	public void ShopRubyBuyAsksTheStore()
	{
		StartGame();
		var log = CaptureLog();
		Click("RubyShopButton");
		Application.internetReachability = NetworkReachability.NotReachable;
		Click("BuyButton#2");
		Assert.True(Shows(TableManager.GetInstance().GetText("CheckNetwork")));
		Assert.DoesNotContain("[PmangPlus] Purchase", log.ToString());
		Click("OK");
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Click("BuyButton#2");
		Host.Run(2f);
		Assert.Contains("[PmangPlus] Purchase " + IAPManager.GetInstance().GetIapID(enIAPGoodsType.RUBY_55), log.ToString());
		Assert.Equal("The purchase failed.", TextOf("messageText2"));
		Assert.Equal("purchase not completed (stand-in)", TextOf("submessageText"));
		Assert.Equal(0, Data.GetRuby());
		Click("OK");
		Paid(enIAPGoodsType.RUBY_55);
		Click("BuyButton#2");
		Host.Run(2f);
		Assert.Equal(55, Saved().GetRuby());
		Assert.Null(Menu<ShopMenu>());
		Assert.False(Data.GetSaveData().DidPremiumPackageBuy());
		Assert.NotEqual(true, (bool?)OnServer["premiumPackageBuy"]);
		NoErrors();
	}

	// ---- J33 / J34 premium package ----

	void BuyPremiumPackage()
	{
		Click("PremiumPackageButton");
		Assert.True(Shows("Kohaku") && Shows("Ginga") && Shows("$1.99"));
		Assert.False(Active("Restore"));   // J34: restore is offered on iOS only
		Click("Purchase");
		Click("Buy");
		Host.Run(2f);
	}

	// J33, J59: the billing stand-in answers unpaid: the two-line ErrorPopup shows the failure with the SDK's reason, OK
	// closes it, and no chef is unlocked.
	[Fact]
	public void PremiumPackageUnpaidPurchaseFails()
	{
		StartGame();
		BuyPremiumPackage();
		Assert.Equal("The purchase failed.", TextOf("messageText2"));
		Assert.Equal("purchase not completed (stand-in)", TextOf("submessageText"));
		Assert.False(Data.GetSaveData().DidPremiumPackageBuy());
		Assert.False(Data.IsChefUnlocked(101) || Data.IsChefUnlocked(102));
		Assert.NotEqual(true, (bool?)OnServer["premiumPackageBuy"]);
		Click("OK");
		Assert.Null(TextOf("messageText2"));
		Click("Close");
		Host.Run(1f);
		Assert.True(Active("PremiumPackageButton"));
		NoErrors();
	}

	// J33: paid (the test's own call to the billing stand-in), the server's receipt check lets the game unlock 101 and 102.
	[Fact]
	public void PremiumPackagePaidPurchaseUnlocksThePremiumChefs()
	{
		StartGame();
		Paid();
		BuyPremiumPackage();
		Assert.True(Shows("Thank you for buying the premium package!"));
		Assert.True(Data.IsChefUnlocked(101) && Data.IsChefUnlocked(102));
		Assert.True(Saved().DidPremiumPackageBuy());
		Assert.True(OnServer["premiumPackageBuy"].GetValue<bool>());
		Click("Button1");
		Host.Run(1f);
		Assert.Null(Menu<PremiumPackageMenu>());
		Assert.False(Active("PremiumPackageButton"));
		NoErrors();
	}

	// ---- J35 rewarded video ----

	// J35: the ad from the coin or egg display pays its reward, saves it and starts a 2-hour cool time, stamped, saved and
	// sent; the popup opened again offers no ad until the cool time is over.
	[Theory]
	[InlineData("CoinButton", "You got 500 coins!", 500, 0, "lastTimeAdsRewardCoin")]
	[InlineData("EggCoinButton", "You got 5 egg coins!", 0, 5, "lastTimeAdsRewardEgg")]
	public void AdFromTheDisplaysRewardsAndCoolsDown(string display, string message, int coins, int eggs, string stamp)
	{
		StartGame();
		Click(display);
		Click("AdButton");
		Host.Run(2f);
		Assert.True(Shows(message));
		Assert.Equal(coins, Saved().GetCoin());
		Assert.Equal(7 + eggs, Saved().GetEggCoin());
		long sent = (long)OnServer[stamp];
		Assert.InRange(DateTimeOffset.FromUnixTimeSeconds(sent).UtcDateTime, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
		Click("Button1");
		Click(display);
		Assert.False(GameObject.Find("AdButton").GetComponent<Button>().interactable);
		Assert.True(Shows("01:59:"));
		NoErrors();
	}

	// The ad is offered again once 2 hours have passed since the last reward.
	[Fact]
	public void AdIsOfferedAgainAfterTwoHours()
	{
		StartGame();
		Data.SetLastTimeForAds(YATAI.enResourceType.COIN, DateTime.Now.AddSeconds(-7201));
		Click("CoinButton");
		Assert.True(GameObject.Find("AdButton").GetComponent<Button>().interactable);
		NoErrors();
	}

	// Without a network no ad is requested: the network error shows and nothing is paid or stamped.
	[Fact]
	public void AdOfflineShowsTheNetworkError()
	{
		StartGame();
		Click("CoinButton");
		Application.internetReachability = NetworkReachability.NotReachable;
		Click("AdButton");
		Host.Run(2f);
		Assert.True(Shows(TableManager.GetInstance().GetText("CheckNetwork")));
		Assert.Equal(0, Data.GetCoin());
		Assert.Equal(0, AdsManager.GetInstance().GetAdsCoolTime(YATAI.enResourceType.COIN));
		NoErrors();
	}
}
