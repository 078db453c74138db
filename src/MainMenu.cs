/*
 * Drives the main menu header: coin and egg counters, pulsing badges on the egg and upgrade
 * buttons, the current chef's animated portrait, a recommended-game button that slides in, and
 * buttons that open submenus. Start records the chef button's base size before UpdateChefPortrait
 * rescales it, then refreshes counters, badges and portrait. UpdateResourcesAndBadges is the
 * shared refresh that the resource popups here and the mission popup call after balances change.
 * Each badge's pulse tween is kept in a field so that repeated checks don't stack tweens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using YATAI;

public class MainMenu : MonoBehaviour {
	public Text coinAmount, eggAmount;
	public Image chefIcon, chefPos;
	public Button chefButton;
	public Image eggBadge, upgradeBadge;
	public Transform chefParent;
	public Button upgradeMenuButton;

	public Transform recommendGameButton;
	public RawImage recommendGameIcon;

	public GameObject premiumPackageButton;

	public CoinDisplay coinDisplay;

	public GameObject eggCoinDisplayGO;

	private Chef chef;
	private Vector2 chefButtonBaseSize;

	private bool recommendGameAppear = false;

	private bool isOnlineData = false;

	private Tweener eggBadgeAni, upgradeBadgeAni;

	public void Start()
	{
		// Captured once so each portrait change scales from the original size. With a base height
		// of 200, a chef height of 1.2 gives 240, and a later 0.9 gives 180 rather than 216.
		chefButtonBaseSize = chefButton.GetComponent<Image>().rectTransform.sizeDelta;

		UpdateResourcesAndBadges();

		UpdateChefPortrait();

		premiumPackageButton.SetActive(!GET.DATA().IsChefUnlocked(101) && !GET.DATA().IsChefUnlocked(102));
	}

	public void UpdateResourcesAndBadges()
	{

		// While the coin display has a stage popup, that popup recalculates its item cost and the
		// coin text is left alone.
		if (coinDisplay.GetStagePopup() == null) {
			UpdateCoinAmount ();
		} else {
			coinDisplay.GetStagePopup().RecalculateItemCost();
		}
		UpdateEggAmount();

		CheckEggButtonBadge();
		CheckUpgradeButtonBadge();
	}

	public void UpdateChefPortrait()
	{
		// Detaching before Destroy takes the old chef out of chefParent at once, because Destroy
		// only takes effect at the end of the frame. This keeps a single portrait under the
		// parent.
		if (chef != null)
		{
			chef.transform.SetParent(null);
			Destroy(chef.gameObject);
		}

		chef = Chef.Create(GET.DATA().GetCurChef());
		chef.transform.SetParent(chefParent.transform);
		chef.transform.localScale = new Vector3(100, 100, 1);
		chef.transform.localPosition = chefPos.transform.localPosition;
		chef.StartAnimation(ChefAniName.IDLE[0]);
		chef.SetSortingOrder(10, "OverlayUI");

		float chefHeight = GET.TABLE().GetChefTableData(GET.DATA().GetCurChef()).GetHeight();

		// Only the height follows the chef table: a base of (150, 200) with height 1.5 becomes
		// (150, 300).
		chefButton.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(chefButtonBaseSize.x, chefButtonBaseSize.y * chefHeight);
	}

	private void ShowRecommendGameButton(bool showFlag)
	{
		// A call with the current state is a no-op, so the slide is not restarted and the button
		// does not snap back to its start position.
		if (recommendGameAppear == showFlag)
			return;

		Vector3 pos = recommendGameButton.localPosition;

		// To show, the button starts 138 units right of 270, at 408, and slides to 270 in 0.5 s.
		// Hiding runs the same path in reverse.
		float startPos = showFlag ? 270f + 138f : 270f;
		recommendGameButton.localPosition = new Vector3(startPos, pos.y, pos.z);

		float targetPos = showFlag ? 270f : 270f + 138f;
		recommendGameButton.DOLocalMoveX(targetPos, 0.5f);

		recommendGameAppear = showFlag;
	}

	public void OnClickMenuButton(int buttonIndex)
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button);
		// The button sound still plays, but the click is ignored while the stage scene is showing
		// a spot opening.
		if (StageSelectScene.GetInstance().IsShowingSpotOpen())
			return;

		switch (buttonIndex)
		{
		case 0:		//Chef
			ShowChefMenu();
			break;
		case 1:		//Egg
			ShowEggMenu();
			break;
		case 2:		//Upgrade
			ShowUpgradeMenu();
			break;
		case 3:		//Recipe
			ShowRecipeMenu();
			break;
		case 4:		//More Game - Menu
			StageSelectScene.GetInstance().OpenMoreGameMenu();
			break;
		case 5:		//More Game - Recommend
			ShowRecommendGamePopup();
			break;
		case 6:		//Premium package
			ShowPremiumPackage();
			break;
		default:
			break;
		}//switch
	}

	public void ShowChefMenu()
	{
		ChefMenu.Create(this);
	}

	public void ShowEggMenu()
	{
		EggMenu.Create(this);

	}

	public void ShowUpgradeMenu()
	{
		UpgradeMenu.Create(this);
	}

	public void ShowRecipeMenu()
	{
		RecipeMenu.Create();
	}


	private void ShowRecommendGamePopup()
	{
		//위에서 마작 앱 눌렀을 때 내려가는거 바로 해야해서..
		ShowRecommendGameButton (false);
		RecommendPopup.Create (MoreGameManager.GetInstance ().GetRecommendGameData ());
	}

	public void ShowPremiumPackage()
	{
		PremiumPackageMenu.Create();
	}

	public void CheckEggButtonBadge()
	{
		//가진 엣지가 13개 이상일때, 그리고 채용할 수 있는 쉐프가 남아있을 때만.
		if (GET.DATA().GetEggCoin() >= EggMenuDefine.EGGCOST && false == GET.DATA().CheckNoMoreChef())
		{
			eggBadge.gameObject.SetActive(true);
			// The tween is created only when none is stored. The else branch kills every tween on
			// the badge transform and clears the field, so the next positive check builds a fresh
			// one.
			if (eggBadgeAni == null)
			{
				eggBadgeAni = eggBadge.transform.DOScale(0.8f, 0.3f).SetLoops(-1, LoopType.Yoyo);
			}
		}
		else
		{
			DOTween.Kill(eggBadge.transform);
			eggBadgeAni = null;
			eggBadge.gameObject.SetActive(false);
		}

	}//CheckEggButton()

	public void CheckUpgradeButtonBadge()
	{
		//업그레이드 단 중 하나라도 열려서 올릴수 있는 것 있나만.
		bool existUpgradePossible = false;

		//우선 해금된 항목만 뽑음	
		foreach (KeyValuePair<int, UpgradeTableData> upgradeType in GET.TABLE().GetUpgradeTable())
		{
			UpgradeData upgradeData = GET.DATA().GetSaveData().GetUpgradeData(upgradeType.Key);
			// The level checked is the next one to buy. With no saved data it is level 1; with a
			// saved level of 3 it is level 4. Types already past UPGRADE_LEVEL_MAX are skipped.
			int curLevel = (upgradeData == null) ? 1 : upgradeData.level+1;

			if (curLevel > UpgradeDefines.UPGRADE_LEVEL_MAX)
				continue;

			// A level counts only when its needstage matches an opened spot in the save data. The
			// first upgrade passing both checks turns the badge on.
			if (GET.DATA().GetSaveData().GetOpenSpotData(upgradeType.Value.GetLevelData(curLevel).needstage) == null)
				continue;

			existUpgradePossible = true;
			break;
		}//foreach

		if (existUpgradePossible)
		{
			upgradeBadge.gameObject.SetActive(true);
			if (upgradeBadgeAni == null)
			{
				upgradeBadgeAni = upgradeBadge.transform.DOScale(0.8f, 0.3f).SetLoops(-1, LoopType.Yoyo);
			}
		}
		else
		{
			DOTween.Kill(upgradeBadge.transform);
			upgradeBadgeAni = null;
			upgradeBadge.gameObject.SetActive(false);
		}
	}

	public void ShowShopMenu()
	{
		ShopMenu.Create(enShopMenuState.COINBUY);
	}

	public void ShowShopMenu(int stateIndex)
	{
		ShopMenu.Create((enShopMenuState)stateIndex);
	}

	/// <summary>
	/// When setTempValue is true, tempValue is shown instead of the saved balance. "{0:n0}" groups
	/// thousands with no decimals, so 12345 shows as "12,345" in an English culture.
	/// </summary>
	public void UpdateCoinAmount(bool setTempValue=false, int tempValue=0)
	{
		int coinValue = DataManager.GetInstance().GetCoin();

		if (setTempValue)
			coinValue = tempValue;

		coinAmount.text = string.Format("{0:n0}", coinValue);
	}

	public void UpdateEggAmount(bool setTempValue = false, int tempValue = 0)
	{
		int eggValue = DataManager.GetInstance().GetEggCoin();

		if (setTempValue)
			eggValue = tempValue;

		eggAmount.text = string.Format("{0:n0}", eggValue);
	}

	public void OnClickCoin()
	{
		// The callback refreshes counters and badges once the lack popup reports back.
		ResourceLackPopup.Create(YATAI.enResourceType.COIN, delegate() {
			UpdateResourcesAndBadges();
		} ,enLackPopupEntrance.COINDISPLAY);
	}

	public void OnClickEgg()
	{
		ResourceLackPopup.Create(YATAI.enResourceType.EGGCOIN, delegate() {
			UpdateResourcesAndBadges();
		}, enLackPopupEntrance.EGGDISPLAY);
	}

	public void SetRecommendGameIcon()
	{
		// With no recommendation data the button stays in its current state.
		if (MoreGameManager.GetInstance().GetRecommendGameData() == null)
			return;


		MoreGameListData recommendGameData = MoreGameManager.GetInstance().GetRecommendGameData();

		// For online data whose icon isn't downloaded yet, a download starts and
		// OnImageDownloadDone shows the button later. Offline data loads a bundled icon named by
		// index, for example "RecommendIcon3".
		if (recommendGameData.IsOnlineData())
		{
			//이미지가 다운로드 되지 않았을 경우, 다운로드 후 표시한다.
			if (MoreGameManager.GetInstance().CheckMoreGameIconDownloaded(recommendGameData) == false)
			{
				StartDownloadRecommendedGameIcon();
				return;
			}
			else
			{
				//이미지가 다운로드되었을 경우
				recommendGameIcon.texture = MoreGameManager.GetInstance().GetMoreGameIcon(recommendGameData);
			}//inner else
		}
		else
		{
			recommendGameIcon.texture = Resources.Load<Texture>("Sprite/MainMenu/RecommendGame/RecommendIcon" + recommendGameData.GetIndex());
		}

		ShowRecommendGameButton(true);
	}

	private void StartDownloadRecommendedGameIcon()
	{
		MoreGameManager.GetInstance().DownloadMoreGameIcon(MoreGameManager.GetInstance().GetRecommendGameData(), OnImageDownloadDone);
	}

	/// <summary>
	/// Runs as the download callback. It reads the current recommendation again rather than the one
	/// used to start the download.
	/// </summary>
	private void OnImageDownloadDone()
	{
		recommendGameIcon.texture = MoreGameManager.GetInstance().GetMoreGameIcon(MoreGameManager.GetInstance().GetRecommendGameData());

		ShowRecommendGameButton(true);
	}
}
