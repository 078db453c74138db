using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J52-J54: the first-play tutorial, the one-time main-menu tutorials and the tutorial animation loops.
public class TutorialTests : GameTest
{
	TutorialManager Tm { get { return TutorialManager.GetInstance(); } }
	int Page { get { return Tm.GetTutorialPageIndex(); } }
	int ServerStep { get { return (int)OnServer["tutorialCurrentStep"]; } }

	// A finger down and up anywhere: how a player turns a tutorial page.
	static void Tap()
	{
		Host.PointerDown();
		Host.Step();
		Release();
	}

	// The stage select scene at that tutorial step, every spot open.
	void StartAtStep(int step)
	{
		StartGame(() =>
		{
			YATAI.GET.DATA().AllSpotOpen();
			Tm.CurrentStep = step;
		});
	}

	// J52 steps 1-2 on a new save: the stage popup and Start move step 1 on, the play pages turn by taps (the grab
	// animation holds the tap until its loop ends), page 204 waits for the menu book, page 205 for the first dish
	// (it pauses the game), page 207 resumes it and ends step 2. Each step reaches the save and the server.
	[Fact]
	public void NewSavePlaysStepsOneAndTwo()
	{
		StartGame();
		Assert.Equal(101, Page);
		Assert.True(Tm.waitActionUIParts.activeSelf);
		Tap();
		Assert.Equal(101, Page);
		Click("1");
		Assert.Equal(102, Page);
		Click("Start");
		Host.Run(5f);
		Assert.Equal(2, ServerStep);
		Assert.Equal(201, Page);
		Tap();
		Assert.Equal(202, Page);
		Tap();
		Assert.Equal(202, Page);
		Host.Run(5f);
		Tap();
		Tap();
		Assert.Equal(204, Page);
		Tap();
		Assert.Equal(204, Page);
		Click("MenuBook(Clone)");
		Assert.False(Tm.GetUIPartsVisibility());
		Press("Ingredient001(Clone)");
		Move("Ingredient002(Clone)");
		Host.PointerUp();
		Host.Run(6f);
		Assert.True(Tm.GetUIPartsVisibility());
		Assert.Equal(205, Page);
		Assert.Equal(0f, Time.timeScale);
		Tap();
		Host.Run(5f);
		Tap();
		Host.Run(5f);
		Assert.Equal(207, Page);
		Tap();
		Assert.False(Tm.GetUIPartsVisibility());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(3, YATAI.GET.DATA().GetSaveData().GetTutorialStep());
		Host.Run(1f);
		Assert.Equal(3, ServerStep);
		NoErrors();
	}

	// J52 play steps (3, 4, 6-9 take the same path): the START state of the step's stage shows its pages, the drink
	// animation's page holds the tap until its loop ends; the last page enters PLAY (the clock runs) and the step moves on.
	[Fact]
	public void PlayStepShowsOnItsStageAndStartsPlay()
	{
		StartAtStep(3);
		Click("2");
		Click("Start");
		Host.Run(5f);
		float time = YATAI.GET.COREGAME().GetRemainTime();
		for (int i = 0; i < 3; i++)
		{
			Assert.True(Tm.GetUIPartsVisibility());
			Host.Run(5f);
			Tap();
		}
		Assert.False(Tm.GetUIPartsVisibility());
		Assert.Equal(4, Tm.CurrentStep);
		Host.Run(1f);
		Assert.True(YATAI.GET.COREGAME().GetRemainTime() < time);
		NoErrors();
	}

	// J52 steps 5, 10, 11 outside play: step 5 on the map once spot 4 is open; step 10 in stage 8's popup, where
	// page 1002 ignores taps and waits for a play item; step 11 in a gate popup.
	[Fact]
	public void MapStepsFiveTenAndEleven()
	{
		StartAtStep(5);
		Assert.Equal(501, Page);
		Tap();
		Tap();
		Assert.Equal(6, Tm.CurrentStep);
		Tm.CurrentStep = 10;
		Click("8");
		Assert.Equal(1001, Page);
		Tap();
		Assert.Equal(1002, Page);
		Tap();
		Assert.Equal(1002, Page);
		Click("PlayItemSlot(Clone)");
		Assert.Equal(11, Tm.CurrentStep);
		Assert.False(Tm.GetUIPartsVisibility());
		Click("Close");
		Click("GateIcon(Clone)");
		Assert.Equal(1101, Page);
		Tap();
		Assert.Equal(12, Tm.CurrentStep);
		NoErrors();
	}

	// The stage popup of another stage at step 10 shows nothing, and with no page loaded its paid item is reserved as
	// without the tutorial; a finished tutorial shows nothing.
	[Fact]
	public void NoPagesOffTheirSpotOrWhenComplete()
	{
		StartAtStep(10);
		Data.AddCoin(500);
		Click("7");
		Assert.False(Tm.GetUIPartsVisibility());
		Click("100");
		Assert.Equal("400", TextOf("CoinAmount"));
		Tm.CurrentStep = TutorialManager.TUTORIAL_STEP_COMPLETE;
		Tm.StartTutorial();
		Assert.False(Tm.GetUIPartsVisibility());
		NoErrors();
	}

	// J53: each menu shows its guide the first time; the tap past its page saves the flag (save and server), and the
	// menu opened again shows nothing.
	[Theory]
	[InlineData("RecipeMenuButton", 5101, "tutorialRecipe")]
	[InlineData("MissionButton", 5201, "tutorialMission")]
	[InlineData("EggMenuButton", 5301, "tutorialEgg")]
	[InlineData("ChefMenuButton", 5401, "tutorialChef")]
	public void MainMenuGuideShowsOnce(string button, int page, string flag)
	{
		StartGame(() => Tm.CurrentStep = TutorialManager.TUTORIAL_STEP_COMPLETE);
		Click(button);
		Assert.True(Tm.GetUIPartsVisibility());
		Assert.Equal(page, Page);
		Tap();
		Assert.False(Tm.GetUIPartsVisibility());
		Host.Run(1f);
		Assert.True((bool)OnServer[flag]);
		Click("Close");
		Click(button);
		Assert.False(Tm.GetUIPartsVisibility());
		NoErrors();
	}

	// J54: a page's animation plays while the game's time stands still, holds the tap until its first loop ends, and
	// gives DOTween back its scaled time when the page goes. (GrabTutorial's hold: NewSavePlaysStepsOneAndTwo.)
	[Theory]
	[InlineData(2, 206, typeof(ServeTutorial))]
	[InlineData(2, 207, typeof(TapServeTutorial))]
	[InlineData(3, 302, typeof(DrinkTutorial))]
	public void AnimationHoldsTheTapUntilItsLoopEnds(int step, int pageIndex, System.Type type)
	{
		StartGame(() => Tm.CurrentStep = TutorialManager.TUTORIAL_STEP_COMPLETE);
		Time.timeScale = 0f;
		TutorialPageData page = YATAI.GET.TABLE().GetTutorialTableData(step).GetTutorialPageData().Find(p => p.pageIndex == pageIndex);
		Tm.mainMenuTutorialMode = true;
		Tm.tutorialPageData = new List<TutorialPageData> { page };
		Tm.currentPage = 0;
		Tm.InitTutorialVisibility();
		Tm.ShowTutorial(page);
		Host.Step();
		var animation = (TutorialAnimation)Object.FindObjectOfType(type);
		Assert.NotNull(animation);
		Assert.True(DG.Tweening.DOTween.defaultTimeScaleIndependent);
		Tap();
		Assert.True(Tm.GetUIPartsVisibility());
		Host.Run(5f);
		Tap();
		Host.Step();
		Assert.False(Tm.GetUIPartsVisibility());
		Assert.Null(Object.FindObjectOfType(type));
		Assert.False(DG.Tweening.DOTween.defaultTimeScaleIndependent);
		NoErrors();
	}
}
