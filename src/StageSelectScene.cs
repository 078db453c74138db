using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using YATAI;

public class StageSelectScene : SceneManager
{
	private enum OverlayButtonIndex
	{
		Option = 0,
		Mission = 1
	}

	public StageLayer stageLayer;

	public MainMenu mainMenu;

	public Text gainedStarText;

	public Image missionBadge;

	public Canvas uiOverlay;

	private Dictionary<int, SpotIcon> spotList;

	private Dictionary<int, GameObject> treasurePosList;

	private List<PiggyBank> piggyBankList;

	private bool isShowingSpotOpen;

	private static StageSelectScene __instance = null;

	public static StageSelectScene GetInstance()
	{
		if (__instance == null)
		{
			__instance = FindObjectOfType(typeof(StageSelectScene)) as StageSelectScene;
		}

		return __instance;
	}

	public Dictionary<int, GameObject> GetTreasurePosList()
	{
		return treasurePosList;
	}

	public GameObject GetTreasurePosObject(int index)
	{
		return treasurePosList[index];
	}

	public bool IsShowingSpotOpen()
	{
		return isShowingSpotOpen;
	}

	void Start()
	{
		// Single touch keeps a second finger from opening two spots or popups at once.
		Input.multiTouchEnabled = false;

		//make stage icon, gate icon and treasure box icon objects
		MakeSpotIcons();
		// Treasure and piggy-bank positions must exist before ApplyPremiumPackageBuy, which walks
		// piggyBankList.
		MakeTreasurePosList();
		MakePiggyBankPosList();

		//apply premium package purchase
		ApplyPremiumPackageBuy();

		UpdateGainedStar();

		YATAI.GET.DATA().AdjustTutorialStep(true);

		// Rewards from the last run are applied before the tutorial checks so star totals and
		// opened spots are current.
		DoStageClear();

		if (TutorialManager.GetInstance().CurrentStep == 1)
		{
			TutorialManager.GetInstance().StartTutorial();
		}
		else if (TutorialManager.GetInstance().CurrentStep == 5)
		{
			//open gate tutorial starts by lineking stage that has gate
			if (YATAI.GET.DATA().GetSaveData().GetOpenSpotData(4) != null)
			{
				TutorialManager.GetInstance().StartTutorial();
			}
		}
		else
		{
			// A second call returns early, since the first call sets the applied flag.
			DoStageClear();
		}

		SoundManager.GetInstance().PlayBGM(BGMIndex.Normal);
		StartFadeIn(null);

		CheckMissionBadge();

		TreasureHuntManager.GetInstance().EnterShowingScene();

		MoreGameManager.GetInstance().GetMoreGameListFromServer();
		MoreGameManager.GetInstance().GetInHouseAdsListFromServer();
		if (MoreGameManager.GetInstance().CheckAndMakeRecommendGameData())
		{
			mainMenu.SetRecommendGameIcon();
			MoreGameManager.GetInstance().ResetRecommendAppearCount();
		}
		MoreGameManager.GetInstance().SendInstallConfirm();
	}

	/*connect spotIcon objects to pre designed spot positions
	 * spot icon container -> parent of stage icon, gate icon objects( monobehaviour )
	 * spot position -> placeholder meaningless to other than position holder
	 */
	private void MakeSpotIcons()
	{
		// Holds linked spots of cleared spots that have no play data yet; relies on the children
		// being iterated in an order where a cleared spot comes before its linked spot.
		List<int> linkedSpotsToOpen = new List<int>();

		spotList = new Dictionary<int, SpotIcon>();

		//stageLayer : GameObject component. contains all objects
		foreach (Transform child in stageLayer.spotPosList.transform)
		{
			if (!child.gameObject.activeInHierarchy)
			{
				continue;
			}

			string objName = child.gameObject.name;

			if (!objName.Contains("SpotPos"))
			{
				continue;
			}

			//placeholder no need to show
			child.gameObject.GetComponent<Image>().enabled = false;

			// Spot index comes from the object name, e.g. "SpotPos12" gives 12; any other suffix
			// makes int.Parse throw.
			int spotIndex = int.Parse(objName.Replace("SpotPos", string.Empty));

			//presence of playdata is ambiguous. create on clear stage. if stage is opened, then it's != null but has no star rating until cleared.
			SpotTableData tableData = TableManager.GetInstance().GetSpotTableData(spotIndex);
			SpotPlayData playData = DataManager.GetInstance().GetSpotPlayData(spotIndex);

			int gainedStar = ( playData == null ) ? 0 : playData.GetGainedStar();
			if (tableData.GetSpotType() == enSpotType.STAGE)
			{
				StageIcon stageIcon = StageIcon.Create(spotIndex, gainedStar);
				stageIcon.transform.SetParent(child.transform);
				stageIcon.transform.localPosition = Vector3.zero;
				stageIcon.transform.localScale = Vector3.one;

				spotList.Add(spotIndex, stageIcon);
			}
			else if (tableData.GetSpotType() == enSpotType.GATE)
			{
				GateIcon gateIcon = GateIcon.Create(spotIndex);
				gateIcon.transform.SetParent(child.transform);
				gateIcon.transform.localPosition = Vector3.zero;
				gateIcon.transform.localScale = Vector3.one;
				//no star
				spotList.Add(spotIndex, gateIcon);
			}

			// Throws if the table gives a type other than STAGE or GATE, because nothing was added
			// for this index.
			SpotIcon spot = spotList[spotIndex];
			if (playData == null)
			{
				//if all play data is nulled, first stage will be enabled
				if (linkedSpotsToOpen.Contains(spotIndex))
				{
					//spot reached for the first time
					spot.SetState(enSpotIconState.SELECTABLE);
					// Saving the newly reached spot lets it have play data on later loads.
					DataManager.GetInstance().AddOpenedSpotList(spotIndex, true);
					linkedSpotsToOpen.Remove(spotIndex);
				}
				else
				{
					spot.SetState(enSpotIconState.DISABLE);
				}
			}
			else
			{
				//if playdata exist. cleared once a star is gained.
				if (playData.GetGainedStar() == 0)
				{
					spot.SetState(enSpotIconState.SELECTABLE);
				}
				else
				{
					spot.SetState(enSpotIconState.CLEARED);
					// A cleared spot's linked spot becomes selectable when reached later in the
					// loop.
					linkedSpotsToOpen.Add(tableData.GetLinkedSpot());            
				}

				// A linked spot that already has play data needs no opening, so it is dropped from
				// the pending list.
				if (linkedSpotsToOpen.Contains(spotIndex))
				{
					linkedSpotsToOpen.Remove(spotIndex);
				}

				//move stage select to position where last stage is.
				SaveData saveData = YATAI.GET.DATA().GetSaveData();
				if (saveData != null)
				{
					var lastPlayData = saveData.GetLastPlayData();
					if (lastPlayData != null)
					{
						if (lastPlayData.GetSpotIndex() == playData.GetSpotIndex())
						{
							// Scrolls the layer down by the spot's height so the last-played spot
							// is in view; spots at or below zero need no scroll.
							if (child.localPosition.y > 0f)
							{
								Vector2 pos = new Vector2(stageLayer.transform.localPosition.x, stageLayer.transform.localPosition.y - child.localPosition.y);
								stageLayer.transform.localPosition = pos;
							}
						}
					}
				}
			}
		}
	}

	private void MakeTreasurePosList()
	{
		treasurePosList = new Dictionary<int, GameObject>();

		foreach (Transform child in stageLayer.treasureSpotList.transform)
		{
			string objName = child.gameObject.name;

			if (!objName.Contains("TreasureSpot"))
			{
				continue;
			}

			child.gameObject.GetComponent<SpriteRenderer>().enabled = false;
			int treasurePosIndex = int.Parse(objName.Replace("TreasureSpot", string.Empty));
			treasurePosList.Add(treasurePosIndex, child.gameObject);
		}
	}

	private void MakePiggyBankPosList()
	{
		Dictionary<int, GameObject> piggyBankPosList = new Dictionary<int, GameObject>();

		foreach (Transform child in stageLayer.piggyBankSpotList.transform)
		{
			string objName = child.gameObject.name;

			if (!objName.Contains("PiggyBankSpot"))
			{
				continue;
			}

			child.gameObject.GetComponent<SpriteRenderer>().enabled = false;
			int piggyBankPosIndex = int.Parse(objName.Replace("PiggyBankSpot", string.Empty));
			piggyBankPosList.Add(piggyBankPosIndex, child.gameObject);
		}

		if (piggyBankList != null)
		{
			piggyBankList.Clear();
		}

		piggyBankList = new List<PiggyBank>();

		foreach (KeyValuePair<int, PiggyBankTableData> keyValue in GET.TABLE().GetPiggyBankTable())
		{
			// Every piggy-bank table key needs a matching "PiggyBankSpot" object or the lookup
			// throws.
			PiggyBank piggyBank = PiggyBank.Create(keyValue.Key, piggyBankPosList[keyValue.Key]);
			piggyBankList.Add(piggyBank);
		}
	}

	public void ApplyPremiumPackageBuy()
	{
		
		if (YATAI.GET.DATA().GetSaveData().DidPremiumPackageBuy())
		{
			mainMenu.premiumPackageButton.gameObject.SetActive(false);

			foreach (PiggyBank bank in piggyBankList)
			{
				bank.SetEnable(true);
			}
		}
	}

	private void DoStageClear()
	{
		//last visited stage
		SpotPlayData newSpotPlayData = YATAI.GET.DATA().GetSaveData().GetLastPlayData();

		if (newSpotPlayData == null)
		{
			return;
		}
		
		//after applying all rewards , last play data flag becomes true. 
		if (YATAI.GET.DATA().GetSaveData().IsLastPlayDataApplied())
		{
			return;
		}

		SpotPlayData openSpotPlayData = null;//linked stage with unlocked following stage

		// Assumes the last played spot is a stage; a gate index here would make the cast throw.
		StageIcon stageIcon = (StageIcon)spotList[newSpotPlayData.GetSpotIndex()];

		// The icon state reflects data from before this run, so CLEARED means a replay.
		if (stageIcon.GetState() == enSpotIconState.CLEARED)
		{
			//stage replay
			YATAI.GET.DATA().UpdatePlayData(newSpotPlayData, true);

			if (newSpotPlayData.GetGainedStar() >= 1)
			{
				//clear on repeat play, gain repeat rewards
				StageTableData spotTableData = (StageTableData)YATAI.GET.TABLE().GetSpotTableData(newSpotPlayData.GetSpotIndex());

				float interval = 0f;
				Vector3 resourceObjPos = Vector3.zero;

				foreach (Reward reward in spotTableData.GetRepeatRewardList())
				{
					// Effects stack upward: offsets are 0, 53, 159, 318 for the first four
					// rewards, as the interval grows each time.
					resourceObjPos.y += interval;
					ResourceGetEffect.CreateEffect(resourceObjPos, reward, stageIcon.gameObject, 65f, true).SetSortingOrder(40, "GatheringScreen");
					YATAI.GET.DATA().GetReward(reward);
					interval += 53f;
				}

				mainMenu.UpdateResourcesAndBadges();

				stageIcon.SetGainedStar(YATAI.GET.DATA().GetSpotPlayData(newSpotPlayData.GetSpotIndex()).GetGainedStar());
				UpdateGainedStar();

			}
		}
		else
		{
			//first play of a stage not cleared yet
			YATAI.GET.DATA().UpdatePlayData(newSpotPlayData, false);

			//failed case : zero star
			if (newSpotPlayData.GetGainedStar() == 0)
			{
				// A failed first play returns before the applied flag is set or saved.
				return;
			}

			//lock other spot to require user input (tap) or wait for spot show finished
			isShowingSpotOpen = true;

			//close door with smoke before showing star gained - closed, door opening
			SpineEffect.CreateSmokeEffect(new Vector3(stageIcon.transform.position.x, stageIcon.transform.position.y - 0.25f, 0f), 1f, 0.5f);

			stageIcon.SetGainedStar(YATAI.GET.DATA().GetSpotPlayData(newSpotPlayData.GetSpotIndex()).GetGainedStar());
			
			stageIcon.SetState(enSpotIconState.CLEARED);

			//stage clear rewards
			StageTableData spotTableData = (StageTableData)YATAI.GET.TABLE().GetSpotTableData(newSpotPlayData.GetSpotIndex());

			float interval = 0f;
			Vector3 resourceObjPos = Vector3.zero;

			foreach (Reward reward in spotTableData.GetFirstRewardList())
			{
				resourceObjPos.y += interval;
				ResourceGetEffect.CreateEffect(resourceObjPos, reward, stageIcon.gameObject, 65f, true).SetSortingOrder(40, "GatheringScreen");
				YATAI.GET.DATA().GetReward(reward);
				interval += 53f;
			}

			mainMenu.UpdateResourcesAndBadges();

			//open linked spot
			int linkedSpot = spotTableData.GetLinkedSpot();
			// Linked spot 0 means there is nothing further to open.
			if (linkedSpot != 0)
			{
				YATAI.GET.DATA().AddOpenedSpotList(linkedSpot, false);
				spotList[linkedSpot].SetState(enSpotIconState.SELECTABLE);

				openSpotPlayData = new SpotPlayData(linkedSpot, 0, 0);
			}

			UpdateGainedStar();

			//update highest cleared stage
			if (YATAI.GET.DATA().GetSaveData().GetHighestClearStageIndex() < YATAI.GET.DATA().GetCurPlaySpotIndex())
			{
				YATAI.GET.DATA().GetSaveData().SetHighestClearStageIndex(YATAI.GET.DATA().GetCurPlaySpotIndex());
			}

			//unlock again - spot animation over (the smoke plays 2 s at speed 0.5)
			DOTween.Sequence().AppendInterval(2f).AppendCallback(() => { isShowingSpotOpen = false; });
		}

		//after the last play data is applied, change the flag status
		YATAI.GET.DATA().GetSaveData().SetLastPlayDataApplyFlag(true);
		YATAI.GET.DATA().SaveSaveData();

		List<SpotPlayData> list = new List<SpotPlayData>();
		list.Add(newSpotPlayData);
		if ( openSpotPlayData != null )
		{
			list.Add(openSpotPlayData);
		}
		YATAI.GET.DATA().SendStageClear(list);
		mainMenu.UpdateResourcesAndBadges();
	}

	public void AutoOpenStagePopup()
	{
		SpotPlayData lastPlayData = YATAI.GET.DATA().GetSaveData().GetLastPlayData();
		StageTableData spotTableData = (StageTableData)YATAI.GET.TABLE().GetSpotTableData(lastPlayData.GetSpotIndex());
		int linkedIndex = spotTableData.GetLinkedSpot();

		isShowingSpotOpen = false;

		//open linked spot detail popup, if any
		if (linkedIndex != 0)
		{
			OpenStagePopup(linkedIndex);
		}
	}

	public void OpenStagePopup(int stageIndex)
	{
		// While a spot-opening sequence is running, spot taps are ignored.
		if (IsShowingSpotOpen())
		{
			return;
		}

		StagePopup.Create(stageIndex, spotList[stageIndex].GetState() == enSpotIconState.CLEARED);
	}

	public void OpenGatePopup(int gateIndex)
	{
		if (IsShowingSpotOpen())
		{
			return;
		}

		GatePopup.Create(gateIndex);
	}

	public void OpenGate(int gateIndex, int rubyCostPaid, int coinCostPaid, bool starOpen = false)
	{
		//pay coins
		if (coinCostPaid != 0)
		{
			// Coins are paid here but rubyCostPaid is not deducted in this method.
			YATAI.GET.DATA().AddCoin(coinCostPaid * -1, false);
			mainMenu.UpdateCoinAmount(false, 0);
		}

		//modify gate data first
		SpotPlayData openSpotPlayData = new SpotPlayData(gateIndex, 1, 0);

		// Gate play data gets 1 star so it counts as cleared and its linked spot opens on later
		// loads.
		YATAI.GET.DATA().UpdatePlayData(openSpotPlayData, true);
		spotList[gateIndex].SetState(enSpotIconState.CLEARED);

		//close door with smoke before showing star gained - closed, door opening
		SpineEffect.CreateSmokeEffect(new Vector3(spotList[gateIndex].transform.position.x, spotList[gateIndex].transform.position.y - 0.5f, 0f), 1f, 0.5f);

		SpotTableData spotTableData = TableManager.GetInstance().GetSpotTableData(gateIndex);

		SpotPlayData linkedSpotPlayData = null;
		int linkedSpot = spotTableData.GetLinkedSpot();
		if (linkedSpot != 0)
		{
			YATAI.GET.DATA().AddOpenedSpotList(linkedSpot, true);
			spotList[linkedSpot].SetState(enSpotIconState.SELECTABLE);

			linkedSpotPlayData = new SpotPlayData(linkedSpot, 0, 0);
		}

		// Only star-opened gates report the gate opening to the server.
		if (starOpen)
		{
			List<SpotPlayData> list = new List<SpotPlayData>();
			list.Add(openSpotPlayData);
			if (linkedSpotPlayData != null)
			{
				list.Add(linkedSpotPlayData);
			}
			YATAI.GET.DATA().SendGateOpen(list);
		}

		if ( CheckCouponPopup(gateIndex) )
		{
			CouponPopup.Create(CheckAndShowInHouseAds, gateIndex, 0.75f);
			spotList[gateIndex].SetState(enSpotIconState.CLEARED);
		}
		else
		{
			//in-house ad
			CheckAndShowInHouseAds(gateIndex);
		}
	}

	private bool CheckCouponPopup(int gateIndex)
	{
		//request popup about coupon code : japan / gate 1001 / don't have coupon from coupon class
		if (!YATAI.GET.DATA().IsJapanStore())
		{
			return false;
		}

		if (gateIndex != 1001)
		{
			return false;
		}

		if (YATAI.GET.DATA().GetSaveData().GetCoupon(CouponPopup.COUPON_CK2GATE1001) == null)
		{
			return true;
		}

		return false;
	}

	private void CheckAndShowInHouseAds(int gateIndex)
	{
		MoreGameListData data = MoreGameManager.GetInstance().CheckInHouseAds("gateopen", gateIndex);
		if (data != null)
		{
			InterstitialPopup.Create(data, null, 0f);
		}
	}

	private void UpdateGainedStar()
	{
		// Pads to three digits, e.g. 7 shows as "007".
		gainedStarText.text = string.Format("{0:000}", YATAI.GET.DATA().GetGainedStar());
	}

	public void UpdateAllResources()
	{
		UpdateGainedStar();
		mainMenu.UpdateResourcesAndBadges();
	}

	//differs to bottom menu button - stage select menu
	public void OnClickOverlayButton(int buttonIndex)
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button);

		if (IsShowingSpotOpen())
		{
			return;
		}

		switch (buttonIndex)
		{
			case (int)OverlayButtonIndex.Option:
				OnOption();
				break;
			case (int)OverlayButtonIndex.Mission:
				OpenMission();
				break;
		}
	}

	public void OpenMoreGameMenu()
	{
		MoreGameMenu.Create();
	}

	public void OpenMission()
	{
		MissionMenu.Create(mainMenu, this);
	}

	public void OnOption()
	{
		OptionMenu.Create();
	}

	public void CheckMissionBadge()
	{
		//clearCondition.allClear, having something to receive
		DOTween.Kill(missionBadge.transform);

		if (YATAI.GET.DATA().IsClearedMission())
		{
			missionBadge.gameObject.SetActive(true);
			//can receive : pulsating animation
			missionBadge.transform.DOScale(0.8f, 0.3f).SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			DOTween.Kill(missionBadge.transform);
			missionBadge.gameObject.SetActive(false);
		}
	}

}
