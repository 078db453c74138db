/*
 * Builds and runs the stage detail popup. Create instantiates the prefab, stores the stage index
 * and repeat flag, then calls ShowPopup, which fills in stars, objective, best score, play item
 * slots, menu icons and rewards from the stage table and saved play data. While the popup is open,
 * SetItemUse, SetItemUnused and RecalculateItemCost move only a temporary ruby and coin balance,
 * which CheckTempCostEnough tests against. Real payment and saving happen only in OnStart, just
 * before the play scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using YATAI;

public class StagePopup : BasePopup
{
	public GameObject popupPanel;

	public Text stageNumberText;

	public Image[] starImage;

	public Text objectiveText;

	public Image bestScorePanel;

	public Text bestScoreText;

	/// <summary>
	/// Indexed by a running count of shown items, skipping table entries with index 0, so it needs
	/// at least as many entries as there are non-zero items.
	/// </summary>
	public Image[] itemPos;

	public Image[] itemDisable;

	public Text itemDescText;

	public Button startButton;

	public Text startButtonText;

	public Button closeButton;

	public GameObject menuListGO;

	public GridLayoutGroup menuGridGroup;

	/// <summary>
	/// One slot per distinct menu index, filled from the front; surplus slots stay as the prefab
	/// left them.
	/// </summary>
	public Image[] menuListPos;
	
	public GameObject rewardListGO;

	public Image[] rewardListPos;

	/// <summary>
	/// Kept in stage table order; SetItemUnused picks the first ticked slot in this order for the
	/// description.
	/// </summary>
	private List<PlayItemSlot> itemSlotList = new List<PlayItemSlot>();

	private int stageIndex;
	//since it is not saved until player start stage, it acts as temporary value between player turns on/off play item.
	private int tempRuby;
	private int tempCoin;

	/// <summary>
	/// Picks the repeat reward list over the first-clear list, and is copied into the data layer
	/// when the popup shows.
	/// </summary>
	private bool repeatPlay;

	/// <summary>
	/// Attached in ShowPopup and released in ClosePopup, so ClosePopup needs ShowPopup to have run
	/// first.
	/// </summary>
	CoinDisplay coinDisplay;

	private StagePopup()
	{
	}

	public int GetStageIndex()
	{
		return stageIndex;
	}

	/// <summary>
	/// Fields are set before ShowPopup because ShowPopup reads stageIndex and repeatPlay at once.
	/// </summary>
	public static StagePopup Create(int _stageIndex, bool _repeatPlay)
	{
		GameObject resourceObject = Instantiate(Resources.Load("Prefab/StageSelectScene/StagePopup")) as GameObject;
		StagePopup component = resourceObject.GetComponent<StagePopup>();

		component.stageIndex = _stageIndex;
		component.repeatPlay = _repeatPlay;

		component.ShowPopup();

		return component;
	}

	public override void ShowPopup()
	{
		var canvas = gameObject.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = Camera.main;

		// Snapshot of the saved balance; toggling items changes only these copies until OnStart
		// pays for real.
		tempRuby = YATAI.GET.DATA().GetRuby();
		tempCoin = YATAI.GET.DATA().GetCoin();

		YATAI.GET.DATA().repeatPlay = repeatPlay;

		// Starting from zero scale, the panel grows to 1 over 0.25 s with an OutBack overshoot,
		// and the tutorial checks run only once that grow ends.
		popupPanel.transform.localScale = Vector3.zero;
		var s = DOTween.Sequence();
		s.Append(popupPanel.transform.DOScale(1f, 0.25f)
				.OnComplete(() =>
				{
					YATAI.GET.DATA().AdjustTutorialStep(true);

					//to show tutorial step about menu list
					if (TutorialManager.GetInstance().CurrentStep == 1)
					{
						TutorialManager.GetInstance().NextStepAfterPlayerAction();
					}
					else if (TutorialManager.GetInstance().CurrentStep == 10)
					{
						if (stageIndex == 8)
						{
							TutorialManager.GetInstance().StartTutorial();
						}
					}
				})
				.SetEase(Ease.OutBack, 1.15f));

		//basic stage info
		stageNumberText.text = string.Format(YATAI.GET.TABLE().GetText("UIText_STAGE"), stageIndex);

		foreach (Image star in starImage)
		{
			star.color = new Color(1f, 1f, 1f, 0f);
		}
		SpotPlayData playData = DataManager.GetInstance().GetSpotPlayData(stageIndex);

		//gained star of clear case
		if (playData != null)
		{
			// The gained star count indexes starImage directly, so a count above the array length
			// would throw.
			for (int i = 0; i < playData.GetGainedStar(); i++)
			{
				starImage[i].color = new Color(1f, 1f, 1f, 1f);
			}
		}
		StageTableData tableData = (StageTableData)TableManager.GetInstance().GetSpotTableData(stageIndex);
		YATAI.Common.SetLanguageText(objectiveText, YATAI.Common.MakeClearTargetString(tableData.GetClearCondition(), 1), false);

		bestScoreText.gameObject.SetActive(false);

		//best score of clear case
		int bestscore = (playData == null) ? 0 : playData.GetScore();
		// Without play data the score counts as 0, which keeps the best score text hidden.
		if (bestscore != 0)
		{
			bestScoreText.gameObject.SetActive(true);
			YATAI.Common.SetLanguageText(bestScoreText, string.Format(YATAI.GET.TABLE().GetText("UIText_BESTSCORE"), bestscore), false);
		}
		//play item icons
		int itemCount = 0;
		foreach (PlayItemInfo itemUse in tableData.GetPlayItemUse())
		{
			// Entries with index 0 are skipped and take no position slot.
			if (itemUse.index == 0)
			{
				continue;
			}

			PlayItemSlot itemSlot = PlayItemSlot.Create(itemUse, this);
			// A DISABLE item still gets a slot, but its disable overlay at the same position stays
			// visible.
			if (itemUse.use != enPlayItemUseFlag.DISABLE)
			{
				itemDisable[itemCount].gameObject.SetActive(false);
			}
			
			itemSlot.transform.SetParent(popupPanel.transform);
			itemSlot.transform.localScale = Vector3.one;
			itemSlot.transform.localPosition = itemPos[itemCount].transform.localPosition;
			itemSlotList.Add(itemSlot);
			itemCount++;
		}

		//item text
		itemDescText.gameObject.SetActive(false);

		//gimmick icons

		List<int> gimmickList = tableData.GetMenuList();
		List<int> shownMenuList = new List<int>();
		int listCount = 0;
		foreach (int menuIndex in gimmickList)
		{
			//add same gimmick only once
			if (shownMenuList.Contains(menuIndex))
			{
				continue;
			}

			// A skipped duplicate does not advance listCount, so distinct menus fill menuListPos
			// without gaps.
			GameObject iconGO = new GameObject("MenuIcon");
			menuListPos[listCount].gameObject.SetActive(true);

			iconGO.transform.SetParent(menuListPos[listCount].transform);

			Image gimmickImage = iconGO.AddComponent<Image>();
			gimmickImage.sprite = Resources.Load<Sprite>(string.Format("Sprite/CoreGame/Menu/Menu{0:0000}", menuIndex));
			gimmickImage.SetNativeSize();

			iconGO.transform.localPosition = Vector3.zero;
			iconGO.transform.localScale = new Vector3(0.45f, 0.45f, 1f);
			shownMenuList.Add(menuIndex);
			listCount++;
		}

		//no scroll, adjust grid alignment
		if (listCount > 4)
		{
			// For example, 7 icons give CeilToInt(3.5) = 4; with 4 or fewer the prefab's
			// constraint count is kept.
			menuGridGroup.constraintCount = Mathf.CeilToInt(listCount / 2f);
		}

		menuListGO.SetActive(false);


		//reward icons in stage
		List<Reward> rewardList = repeatPlay ? tableData.GetRepeatRewardList() : tableData.GetFirstRewardList();

		int rewardIndex = 0;
		foreach(Reward reward in rewardList)
		{
			RewardIcon icon = RewardIcon.Create(reward);
			rewardListPos[rewardIndex].gameObject.SetActive(true);
			icon.transform.SetParent(rewardListPos[rewardIndex].transform);

			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
			rewardIndex++;
		}

		rewardListGO.SetActive(true);

		startButtonText.text = YATAI.GET.TABLE().GetText("UIText_START");

		coinDisplay = StageSelectScene.GetInstance().mainMenu.coinDisplay;
		coinDisplay.AttachStagePopup(this);

		// The base show runs only after all content is built.
		base.ShowPopup();
		this.GetComponent<SwitchingDisplayAnimation>().StartAnimation();
	}

	public override void ClosePopup()
	{
		coinDisplay.ReleaseFromStagePopup();

		StageSelectScene.GetInstance().mainMenu.UpdateResourcesAndBadges();
		SoundManager.GetInstance().PlaySE(UISEIndex.Button);

		var s = DOTween.Sequence();
		s.Append(popupPanel.transform.DOScale(0f, 0.25f)
				.SetEase(Ease.InBack, 1.15f));
		// The base close waits until the shrink tween has finished.
		s.AppendCallback(() =>
		{
			base.ClosePopup();
		});
	}

	/*transitioning to play scene and there apply stage play option. 
	 * this is last chance to read play item options, deduct rubies and save before just prior to stage play
	 */
	public void OnStart()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button);

		var useItemList = YATAI.GET.DATA().GetCurUseItems();
		// The shared list is reused, so it is cleared to drop choices from an earlier start.
		useItemList.Clear();

		string usedItemLog = string.Empty;
		foreach (PlayItemSlot itemSlot in itemSlotList)
		{
			if (!itemSlot.GetComponent<Toggle>().isOn)
			{
				continue;
			}

			// Two ticked slots with the same item index are recorded and paid once.
			if (useItemList.Contains(itemSlot.GetItemIndex()))
			{
				continue;
			}

			useItemList.Add(itemSlot.GetItemIndex());
			// Indices are joined with no separator, so items 3 and 12 log as "312".
			usedItemLog += itemSlot.GetItemIndex();

			PlayItemTableData tableData = YATAI.GET.TABLE().GetPlayItemTableData(itemSlot.GetItemIndex());
			YATAI.Cost cost = tableData.GetCost();

			// The real charge comes from GetPlayItemCost, so an item flagged FREE pays 0 even
			// though its table cost is nonzero.
			YATAI.GET.DATA().PayCost(cost,GetPlayItemCost(itemSlot.GetItemIndex()), false);
		}

		// The spot index is set and the save written after all payments, so the play scene reads
		// the final state.
		YATAI.GET.DATA().SetCurPlaySpotIndex(stageIndex);
		YATAI.GET.DATA().SaveSaveData();

		if (TutorialManager.GetInstance().CurrentStep == 1)
		{
			TutorialManager.GetInstance().ResetForcusObject();
			TutorialManager.GetInstance().NextStepAfterPlayerAction();
		}

		LogSender.GALogItemUsed(stageIndex, usedItemLog);
		TreasureHuntManager.GetInstance().ExitShowingScene();

		StageSelectScene.GetInstance().ChangeScene("StagePlayScene");
		
	}

	/// <summary>
	/// Only RUBY and COIN change the temporary balances; any other resource type leaves both
	/// unchanged. Only coin changes are pushed to the main menu display.
	/// </summary>
	public void SetItemUse(int itemIndex, int amount, bool resetText = true)
	{
		PlayItemTableData tableData = YATAI.GET.TABLE().GetPlayItemTableData(itemIndex);
		YATAI.Cost cost = tableData.GetCost();

		//deduct tempRuby, tempCoin amount to pay for play option
		switch (cost.type)
		{
			case YATAI.enResourceType.RUBY:
				tempRuby -= amount;
				break;
			case YATAI.enResourceType.COIN:
				tempCoin -= amount;

				//update text about coin cost
				StageSelectScene.GetInstance().mainMenu.UpdateCoinAmount(true, tempCoin);
				break;
		}

		//playitemdescription of latest activated item toggle takes windows ( last ticked toggle gets priority )
		if (resetText)
		{
			YATAI.Common.SetLanguageText(itemDescText, tableData.GetPlayItemDescString());
			itemDescText.gameObject.SetActive(true);
		}
	}

	public void SetItemUnused(int itemIndex, int amount)
	{
		PlayItemTableData tableData = YATAI.GET.TABLE().GetPlayItemTableData(itemIndex);
		YATAI.Cost cost = tableData.GetCost();

		switch (cost.type)
		{
			case YATAI.enResourceType.RUBY:
				tempRuby += amount;
				break;
			case YATAI.enResourceType.COIN:
				tempCoin += amount;
				StageSelectScene.GetInstance().mainMenu.UpdateCoinAmount(true, tempCoin);
				break;
		}

		//new playitemdesc is checked item above following list order
		bool itemOn = false;
		// The fallback description is the first still-ticked slot; with none ticked the text hides
		// and -1 is never looked up.
		int tickedItemIndex = -1;
		foreach (PlayItemSlot itemSlot in itemSlotList)
		{
			if (itemSlot.GetComponent<Toggle>().isOn)
			{
				itemOn = true;
				tickedItemIndex = itemSlot.GetItemIndex();
				break;
			}
		}

		itemDescText.gameObject.SetActive(itemOn);

		if (itemOn)
		{
			PlayItemTableData tickedTableData = YATAI.GET.TABLE().GetPlayItemTableData(tickedItemIndex);
			YATAI.Common.SetLanguageText(itemDescText, tickedTableData.GetPlayItemDescString());
		}
	}

	//return playitem cost if necessary, else return 0
	private int GetPlayItemCost(int itemIndex)
	{
		StageTableData tableData = (StageTableData)TableManager.GetInstance().GetSpotTableData(stageIndex);
		// An item missing from this stage's list defaults to ENABLE and so pays its full cost;
		// only FREE returns 0, while DISABLE also returns the full cost.
		enPlayItemUseFlag useFlag = enPlayItemUseFlag.ENABLE;

		foreach (PlayItemInfo itemUse in tableData.GetPlayItemUse())
		{
			if (itemUse.index != itemIndex)
			{
				continue;
			}

			useFlag = itemUse.use;
			break;
		}

		if (useFlag == enPlayItemUseFlag.FREE)
		{
			return 0;
		}

		PlayItemTableData itemTableData = YATAI.GET.TABLE().GetPlayItemTableData(itemIndex);
		YATAI.Cost cost = itemTableData.GetCost();

		return cost.amount;
	}

	public bool CheckTempCostEnough(YATAI.Cost cost, int amount)
	{
		// Types other than COIN and RUBY leave -1, so any amount of 0 or more fails the check.
		int curAmount = -1;

		if (cost.type == YATAI.enResourceType.COIN)
		{
			curAmount = this.tempCoin;
		}
		else if (cost.type == YATAI.enResourceType.RUBY)
		{
			curAmount = this.tempRuby;
		}

		// Equal counts pass: a tempCoin of 500 against an amount of 500 returns true.
		if (curAmount >= amount)
		{
			return true;
		}

		return false;
	}

	public void RecalculateItemCost()
	{
		// Coins and gems are rebuilt from the saved balance, then each ticked item's reservation is
		// reapplied.
		this.tempCoin = YATAI.GET.DATA().GetCoin();
		this.tempRuby = YATAI.GET.DATA().GetRuby();

		// Reapplies each ticked item's cost through SetItemUse, with resetText set to false.
		foreach(PlayItemSlot slot in itemSlotList)
		{
			if (slot.GetComponent<Toggle>().isOn)
			{
				SetItemUse(slot.GetItemIndex(), GetPlayItemCost(slot.GetItemIndex()), false);
			}
		}
		// Refreshes the coin display even when no ticked item costs coins, so it shows the rebuilt
		// balance.
		StageSelectScene.GetInstance().mainMenu.UpdateCoinAmount(true, this.tempCoin);
	}
}
