using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J36-J51: playing a stage, driven with the pointer as a finger does (press, move, release over the play field's objects).
public class PlayTests : GameTest
{
	static CoreGame Game { get { return CoreGame.GetInstance(); } }

	static enStagePlayState State { get { return StagePlayScene.GetInstance().GetCurState(); } }

	// Stage select past the tutorials, `setup`, stage 1's popup with those item toggles, Start.
	void EnterStageOne(System.Action setup = null, params string[] itemToggles)
	{
		StartPastTutorials(setup);
		Click("1");
		foreach (string toggle in itemToggles)
		{
			Click(toggle);
		}
		Click("Start");
		Host.Run(2f);
		Assert.Equal("StagePlayScene", Scene);
	}

	// Another stage, set up as StagePopup.OnStart leaves it (used items, the spot, saved), then the intro; with `trick` the
	// stage's trick table row sends only that trick's guests.
	void EnterStage(int spot, int trick = 0, System.Action setup = null, params int[] items)
	{
		StartPastTutorials(setup);
		if (trick != 0)
		{
			List<TrickInfo> tricks = ((StageTableData)YATAI.GET.TABLE().GetSpotTableData(spot)).GetTrickList();
			tricks.Clear();
			tricks.Add(new TrickInfo(trick, 100));
		}
		YATAI.GET.DATA().GetCurUseItems().Clear();
		YATAI.GET.DATA().GetCurUseItems().AddRange(items);
		YATAI.GET.DATA().AddOpenedSpotList(spot, false);
		YATAI.GET.DATA().SetCurPlaySpotIndex(spot);
		YATAI.GET.DATA().SaveSaveData();
		Host.LoadScene("StagePlayScene");
		Play();
	}

	// After the intro, the one release that the hand waits for before it takes a press (Hand.cs:18).
	static void Play()
	{
		Host.Run(4.5f);
		Assert.Equal(enStagePlayState.PLAY, State);
		Release();
	}

	// Orders dish 1 (ingredients 1, 2) from its menu book and catches the ingredients in one hold per group, in that order,
	// once they have flown apart (a hand over both catches both).
	void Cook(params int[][] holds)
	{
		Click("MenuBook(Clone)");
		Host.Run(0.3f);
		foreach (int[] hold in holds)
		{
			Press(string.Format("Ingredient{0:000}(Clone)", hold[0]));
			foreach (int ing in hold.Skip(1))
			{
				Move(string.Format("Ingredient{0:000}(Clone)", ing));
			}
			Release();
			Host.Run(0.7f);
		}
	}

	static Dish Dish { get { return Object.FindObjectOfType<Dish>(); } }

	static void RunUntil(System.Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += 0.5f)
		{
			Host.Run(0.5f);
		}
		Assert.True(done(), "not reached in " + seconds + " s");
	}

	// J36 (with J45's score item): the intro shows the chosen item's icon, the chef walks in, then PLAY starts the clock.
	[Fact]
	public void StageIntroShowsItemsAndStartsPlay()
	{
		EnterStageOne(null, "FREE");
		Assert.Equal(enStagePlayState.START, State);
		Assert.NotNull(Object.FindObjectOfType<PlayItemIcon>());
		Play();
		Assert.Equal(Game.refChefPos.transform.position.x, Game.GetChef().transform.position.x, 2);
		Assert.Equal(60f, Game.GetRemainTime());
		Assert.True(Game.GetCurrentGuestNumber() > 0);
		NoErrors();
	}

	// J37, J38, J39, J41, J46, J49: stage 1 played through: a PERFECT dish served by dragging it to the balloon, the guest
	// pays (price + 20 % tip), time over sends the guests out and closes the door, the clear popup, a tap after 5 s goes
	// back to stage select, where the stars, score and first-clear reward are saved and stage 2 is open.
	[Fact]
	public void PlayStageOneThroughToResultAndBack()
	{
		EnterStageOne();
		Play();
		Host.Run(3f);
		Assert.Equal(60f, Game.GetRemainTime()); // novice protection: the clock waits for the first payment
		Cook(new[] { 1, 2 });
		Assert.Equal(50, Game.GetCurScore());
		Host.Run(3.2f);
		Assert.Equal(enDishState.READY, Dish.GetState());
		Press("Dish0001");
		Move("OrderBalloon#1");
		Release();
		Host.Run(2f);
		Assert.Equal(170, Game.GetCurScore());
		Assert.Equal(1, Game.GetCurClearStar());
		RunUntil(() => Game.GetRemainTime() == 0f, 60f);
		Assert.True(Game.timeOverImage.gameObject.activeSelf);
		RunUntil(() => State == enStagePlayState.RESULT, 10f);
		Assert.Equal(0, Game.GetCurrentGuestNumber());
		Assert.InRange(Game.door.transform.position.x, 1.09f, 1.2f); // closed (open is 2.45)
		Assert.NotNull(Object.FindObjectOfType<ResultPopupClear>());
		Release();
		Host.Run(1f);
		Assert.Equal("StagePlayScene", Scene); // no tap before 5 s
		Host.Run(4.5f);
		Assert.Equal(Vector3.one, Object.FindObjectOfType<ResultPopupClear>().nextScore.transform.localScale); // the next star's score shows
		Release();
		Host.Run(3f);
		Assert.Equal("StageSelectScene", Scene);
		Assert.Equal(1, YATAI.GET.DATA().GetSpotPlayData(1).GetGainedStar());
		Assert.Equal(170, YATAI.GET.DATA().GetSpotPlayData(1).GetScore());
		Assert.Equal(300, YATAI.GET.DATA().GetCoin());
		Assert.NotNull(YATAI.GET.DATA().GetSpotPlayData(2));
		NoErrors();
	}

	// J38: a menu book tap puts a gathering dish on the first plate and the waiter throws its ingredients.
	[Fact]
	public void MenuBookStartsGathering()
	{
		EnterStageOne();
		Play();
		Click("MenuBook(Clone)");
		Assert.True(Game.IsGatheringState());
		Assert.Equal(enDishState.GATHERING, Dish.GetState());
		Assert.NotNull(GameObject.Find("Ingredient001(Clone)"));
		Assert.NotNull(GameObject.Find("Ingredient002(Clone)"));
		NoErrors();
	}

	// J39 rules: the recipe's order in one hold is PERFECT (+50 %), all in another order GREAT (+25 %), the rest after a
	// first hold GOOD (0); a PERFECT recipe is learned; the dish cooks for its 3 s and is READY, which counts for the
	// MAKE_DISH mission of dish 1; gathering ends.
	[Theory]
	[InlineData("1 2", enCookRank.PERFECT, 50, 1)]
	[InlineData("2 1", enCookRank.GREAT, 25, 0)]
	[InlineData("2|1", enCookRank.GOOD, 0, 0)]
	public void CatchRankAndCook(string holds, enCookRank rank, int score, int perfects)
	{
		EnterStageOne();
		Play();
		Cook(holds.Split('|').Select(h => h.Split(' ').Select(int.Parse).ToArray()).ToArray());
		Assert.Equal(rank, Dish.GetCookRank());
		Assert.Equal(enDishState.COOKING, Dish.GetState());
		Assert.Equal(score, Game.GetCurScore());
		Assert.False(Game.IsGatheringState());
		Assert.Equal(perfects, YATAI.GET.DATA().GetSaveData().GetPerfectOrederList().Count);
		Host.Run(3.2f);
		Assert.Equal(enDishState.READY, Dish.GetState());
		Assert.Equal(1, YATAI.GET.DATA().GetCurMissionList().First(m => m.index == 3).value);
		NoErrors();
	}

	// J40: a tap on the drink server makes its drink, ready after its 2 s.
	[Fact]
	public void DrinkServerMakesDrink()
	{
		EnterStage(2);
		Press("DrinkServer0003(Clone)");
		Release();
		Assert.Equal(enDishState.COOKING, Dish.GetState());
		Assert.Equal(3, Dish.GetMenuIndex());
		Host.Run(2.2f);
		Assert.Equal(enDishState.READY, Dish.GetState());
		NoErrors();
	}

	// J41: the empty hand taps the balloon of a guest whose dish is ready: the dish flies there, the guest eats and pays
	// 100 + 20 % tip. (The drag to the balloon: PlayStageOneThroughToResultAndBack.)
	[Fact]
	public void ServeByTappingTheBalloon()
	{
		EnterStageOne();
		Play();
		Host.Run(3f);
		Cook(new[] { 1, 2 });
		Host.Run(3.2f);
		Press("OrderBalloon#1");
		Release();
		Host.Run(0.8f);
		Assert.Null(Dish);
		Assert.Equal(enGuestState.EATING, Object.FindObjectOfType<Guest>().GetCurState());
		Host.Run(1.2f);
		Assert.Equal(50 + 120, Game.GetCurScore());
		NoErrors();
	}

	// J42: a ready dish dragged to the recycle bin is thrown away and the plate takes a new order.
	[Fact]
	public void RecycleBinThrowsDishAway()
	{
		EnterStageOne();
		Play();
		Cook(new[] { 1, 2 });
		Host.Run(3.2f);
		Press("Dish0001");
		Move("RecycleBin(Clone)");
		Release();
		Host.Run(0.5f);
		Assert.Null(Dish);
		Click("MenuBook(Clone)");
		Assert.Equal(enDishState.GATHERING, Dish.GetState());
		NoErrors();
	}

	// J43: a trick guest throws its trick when gathering starts; the gathering hand touching it: the frypan blocks the hand,
	// ketchup splashes, the harisenbon (trick 3) stuns the hand, a bomb destroys the dishes and ends gathering.
	[Theory]
	[InlineData(1, "Frypan")]
	[InlineData(2, "Ketchup")]
	[InlineData(3, "Harisenbon")]
	[InlineData(4, "Bomb")]
	[InlineData(5, "RedBomb")]
	public void ThrownTrickTakesEffect(int trick, string prefab)
	{
		EnterStage(3, trick);
		Host.Run(3.5f);
		Click("MenuBook(Clone)#1");
		Trick thrown = Object.FindObjectOfType<Trick>();
		Assert.Equal(trick, thrown.GetTrickIndex());
		Press(prefab + "(Clone)");
		Host.Run(0.3f);
		Hand hand = Game.GetHand();
		switch (trick)
		{
			case 1: Assert.True(hand.IsBlocked()); break;
			case 2: Assert.NotNull(Object.FindObjectOfType<KetchupEffect>()); break;
			case 3: Assert.Equal(enHandState.STUN, hand.GetState()); break;
			default:
				Assert.False(Game.IsGatheringState());
				Assert.Equal(enDishState.DESTROY, Dish.GetState());
				break;
		}
		Release();
		NoErrors();
	}

	// J43, J45: with the trick shield item, the touched trick is destroyed and the hand goes on gathering; the charge is used.
	[Fact]
	public void TrickShieldStopsTrick()
	{
		EnterStage(3, 3, null, 3);
		Host.Run(3.5f);
		Click("MenuBook(Clone)#1");
		Press("Harisenbon(Clone)");
		Host.Run(0.3f);
		Assert.Equal(enHandState.GATHERING, Game.GetHand().GetState());
		Assert.Equal(0, Game.buffEffectManager.GetTrickProtectionCount());
		Host.Run(0.5f);
		Assert.Null(Object.FindObjectOfType<Trick>());
		Release();
		NoErrors();
	}

	// J43: a post-process trick guest changes every thrown ingredient 0.25 s after the throw: 101 pulses in size and red,
	// 102 fades, 103 turns small and red; a guest that leaves before then changes nothing (0).
	[Theory]
	[InlineData(101)]
	[InlineData(102)]
	[InlineData(103)]
	[InlineData(0)]
	public void PostProcessTrickChangesIngredients(int trick)
	{
		EnterStage(4, trick == 0 ? 101 : trick);
		Host.Run(3.5f);
		Assert.True(Host.Click("MenuBook(Clone)#1"));
		if (trick == 0)
		{
			for (Guest guest; (guest = Object.FindObjectOfType<Guest>()) != null; Host.Step()) guest.DestroyGuest();
		}
		Host.Run(0.5f);
		foreach (string name in new[] { "Ingredient001(Clone)", "Ingredient002(Clone)" })
		{
			GameObject ing = GameObject.Find(name);
			Color color = ing.GetComponent<SpriteRenderer>().color;
			Assert.True(trick == 0 ? color.g == 1f && color.a == 1f : trick == 102 ? color.a < 1f : color.g < 1f, name + " " + color);
			Assert.True(trick == 0 || trick == 102 || ing.transform.localScale.x < 1f, name + " " + ing.transform.localScale);
		}
		NoErrors();
	}

	// J44: chef 1's active skill from the button halves the cooking time (ready 1.5 s after the ingredients arrive).
	[Fact]
	public void ActiveSkillFromButton()
	{
		EnterStageOne();
		Play();
		Click("chefSkillButton");
		Assert.True(Game.IsActiveSkillUsed());
		Cook(new[] { 1, 2 });
		Host.Run(1.7f);
		Assert.Equal(enDishState.READY, Dish.GetState());
		NoErrors();
	}

	// J44: the active skill starts by itself once the time left is its duration (10 s).
	[Fact]
	public void ActiveSkillStartsNearTheEnd()
	{
		EnterStage(2);
		Game.AddTime(11f - Game.GetRemainTime());
		Host.Run(0.5f);
		Assert.False(Game.IsActiveSkillUsed());
		Host.Run(1f);
		Assert.True(Game.IsActiveSkillUsed());
		NoErrors();
	}

	// J44: chef 2's passive skill throws 3-5 bonus coins with the ingredients; a caught coin scores 10.
	[Fact]
	public void PassiveSkillThrowsBonusCoins()
	{
		EnterStage(1, 0, () =>
		{
			YATAI.GET.DATA().UnlockChef(2);
			YATAI.GET.DATA().GetSaveData().SetSelectedChefIndex(2);
		});
		Click("MenuBook(Clone)");
		Assert.NotNull(GameObject.Find("BonusCoin(Clone)"));
		Press("BonusCoin(Clone)");
		Host.Run(0.2f);
		Release();
		Assert.True(Game.GetCurScore() >= 10 && Game.GetCurScore() % 10 == 0);
		NoErrors();
	}

	// J45: the extra-time item (paid 100 coins in the stage popup) gives 70 s; the score item adds 10 % to a PERFECT dish.
	[Theory]
	[InlineData("100", 70f, 50)]
	[InlineData("FREE", 60f, 55)]
	public void PlayItemEffects(string toggle, float time, int perfectScore)
	{
		EnterStageOne(() => YATAI.GET.DATA().AddCoin(100), toggle);
		Play();
		Assert.Equal(time, Game.GetRemainTime());
		Assert.Equal(toggle == "100" ? 0 : 100, YATAI.GET.DATA().GetCoin());
		Cook(new[] { 1, 2 });
		Assert.Equal(perfectScore, Game.GetCurScore());
		NoErrors();
	}

	// J46 rules: the stars are the thresholds reached by the stage's measure (stage 1 score 100/200/400, stage 2 guests 2/4/6,
	// stage 3 GREAT-or-better dishes 1/2/3, stage 4 PERFECT dishes 1/2/3); the SCORE mission counts up to its target (100).
	[Theory]
	[InlineData(1, 99, 0)]
	[InlineData(1, 400, 3)]
	[InlineData(2, 3, 1)]
	[InlineData(3, 2, 2)]
	[InlineData(4, 3, 3)]
	public void ClearConditionGivesStars(int spot, int amount, int stars)
	{
		EnterStage(spot);
		switch (spot)
		{
			case 1: Game.AddScore(amount); break;
			case 2: Game.AddServedGuestNum(amount); break;
			case 3: Game.AddOverGreatRankNum(amount); break;
			case 4: Game.AddPerfectRankNum(amount); break;
		}
		Assert.Equal(stars, Game.GetCurClearStar());
		Assert.Equal(spot == 1 ? System.Math.Min(amount, 100) : 0, YATAI.GET.DATA().GetCurMissionList().First(m => m.index == 1).value);
		NoErrors();
	}

	// J37 rules: the tip, 20 % of the price while the guest is calm (ServeByTappingTheBalloon), is 10 % after a third of
	// the patience (13 s of waiting at a third of real time), none after two thirds.
	[Theory]
	[InlineData(14f, 110)]
	[InlineData(27f, 100)]
	public void TipByAngerStep(float wait, int payment)
	{
		EnterStageOne();
		Play();
		Game.SetProtectNoviceOff();
		Host.Run(3f);
		Cook(new[] { 1, 2 });
		Host.Run(3.2f + wait);
		Press("OrderBalloon#1");
		Release();
		Host.Run(2.5f);
		Assert.Equal(50 + payment, Game.GetCurScore());
		NoErrors();
	}

	// J47: pause stops the clock and shows the popup; the volume page saves the slider's volume, and its Cancel of a
	// changed volume asks first: Yes puts the saved volume back and closes the confirm; Resume goes on. (The back key's
	// pause: ServicesTests.BackKeyClosesTheNewestPopupElsePausesPlay.)
	[Fact]
	public void PausePopupResumesAndSavesVolume()
	{
		EnterStage(2);
		Click("PauseButton");
		Assert.Equal(0f, Time.timeScale);
		float time = Game.GetRemainTime();
		Host.Run(1f);
		Assert.Equal(time, Game.GetRemainTime());
		Click("OptionButton");
		Host.Run(1f);
		Object.FindObjectOfType<SliderController>().slider.value = 0.3f;
		Click("SaveButton");
		Host.Run(1f);
		Assert.Equal(0.3f, YATAI.GET.DATA().GetCurBGMVolume());
		Click("OptionButton");
		Host.Run(1f);
		Object.FindObjectOfType<SliderController>().slider.value = 0.2f;
		Click("CancelButton");
		Click("Yes");
		Host.Run(1f);
		Assert.Null(Object.FindObjectOfType<CommonPopup>());
		Assert.Equal(0.3f, SoundManager.GetInstance().bgmAudioSource.volume);
		Click("ResumeButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Object.FindObjectOfType<GamePausePopup>());
		Assert.True(Game.GetRemainTime() < time);
		NoErrors();
	}

	// J48: retire (confirmed) while a guest walks in goes back to stage select with nothing stored.
	[Fact]
	public void RetireGoesBackWithoutResult()
	{
		EnterStageOne();
		Play();
		Host.Run(0.5f);
		Click("PauseButton");
		Click("RetireButton");
		Click("Button1");
		Host.Run(4f);
		Assert.Equal("StageSelectScene", Scene);
		Assert.Null(YATAI.GET.DATA().GetSaveData().GetLastPlayData());
		Assert.Equal(0, YATAI.GET.DATA().GetSpotPlayData(1).GetGainedStar());
		NoErrors();
	}

	// J49: the result and its routing: no star -> failed popup, stage select; a first clear of stage 3 -> the in-house ad
	// over the play scene; a repeat play -> stage select; stage 100 -> the all-stages-clear scene. The last play is saved.
	[Theory]
	[InlineData(3, false, false, "StageSelectScene")]
	[InlineData(3, true, false, "InterstitialPopup")]
	[InlineData(3, true, true, "StageSelectScene")]
	[InlineData(100, true, false, "AllStagesClearScene")]
	public void ResultRouting(int spot, bool clear, bool repeat, string next)
	{
		EnterStage(spot);
		YATAI.GET.DATA().repeatPlay = repeat;
		if (clear)
		{
			if (spot == 3) Game.AddOverGreatRankNum(1); else Game.AddScore(300);
		}
		Game.AddTime(1f - Game.GetRemainTime());
		RunUntil(() => State == enStagePlayState.RESULT, 15f);
		Assert.Equal(clear, Object.FindObjectOfType<ResultPopupClear>() != null);
		Assert.Equal(!clear, Object.FindObjectOfType<ResultPopupFailed>() != null);
		Host.Run(5.5f);
		Release();
		Host.Run(2f);
		if (next == "InterstitialPopup")
		{
			Assert.NotNull(Object.FindObjectOfType<InterstitialPopup>());
			Assert.Equal("StagePlayScene", Scene);
		}
		else
		{
			Assert.Equal(next, Scene);
		}
		SpotPlayData last = YATAI.GET.DATA().GetSaveData().GetLastPlayData();
		Assert.Equal(spot, last.GetSpotIndex());
		Assert.Equal(clear ? 1 : 0, last.GetGainedStar());
		NoErrors();
	}

	// J51: the CheatClear button gives 6 666 666 points with 3 s left, only with the debug-build setting on.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CheatClearNeedsDebugBuild(bool debug)
	{
		EnterStage(5);
		Debug.isDebugBuild = debug;
		Click("CheatClearButton");
		Assert.Equal(debug ? 6666666 : 0, Game.GetCurScore());
		Assert.Equal(debug, Game.GetRemainTime() < 3f);
		NoErrors();
	}

	// J50: the all-stages-clear scene walks the chefs 1-9, 6 s each, and starts again at 1; its back button goes to stage
	// select.
	[Fact]
	public void AllStagesClearSceneLoopsChefsAndGoesBack()
	{
		StartGame();
		Host.LoadScene("AllStagesClearScene");
		Host.Run(7f);
		Chef chef = Object.FindObjectOfType<AllStagesClearScene>().chef;
		Assert.Equal(2, chef.GetIndex());
		Host.Run(49f);
		Assert.Equal(1, chef.GetIndex());
		Click("BackButton");
		Host.Run(2f);
		Assert.Equal("StageSelectScene", Scene);
		NoErrors();
	}
}
