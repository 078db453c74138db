/*
 * Builds and runs main-menu popups in Unity UI. ChefMenu lays every chef-table entry out as
 * ChefSlot toggles, six to a page, and shows details for the one picked; slot taps call back into
 * the menu. EggMenu spends egg coins to unlock a random locked non-premium chef, plays a DOTween
 * egg-break sequence, then moves through a small state machine (NORMAL, RESULT, NOMORECHEF) whose
 * Exit/Enter pairs show and tear down the result display. CoinChangeButton shows a signed amount
 * from ShopMenuDefine and passes taps to ShopMenu. CoinDisplay moves its transform between a
 * StagePopup and the scene's main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

#region ChefMenu

/// <summary>
/// Popup listing all chefs in a paged grid with a preview of the picked chef; the change button
/// appears only for an unlocked chef other than the one already saved.
/// </summary>
public class ChefMenu : BasePopup
{
	public GameObject		chefPos;
	public ToggleGroup		toggleGroup;
	public GameObject		pageContainer;
	public GameObject		indicator;
	public ScrollSnapRect	scrollView;
	public Text				chefNumberText;
	public Text				chefNameText;
	public Text				skillText;
	public Text				skillTypeText;
	public Text				skillDescText;
	public Text				noSkillDescText;
	public Button			selectButton;
	public Text				selectButtonText;

	public Text				closeButtonText;       // "Close"
	
	public GameObject		premiumObject;		// プレミアム職人オブジェクト
	public GameObject		premiumIconObject;	// プレミアム職人アイコンオブジェクト
	public Text				premiumPurchaseText;// プレミアム購入ボタンテキスト
	public Text				premiumExplainText;	// プレミアム説明テキスト
	
	// Data
	private MainMenu mainMenu;
	/// <summary>
	/// Preview instance under chefPos, replaced on each UpdateSelectedChef; its GetIndex is the
	/// index OnClickSelectButton saves.
	/// </summary>
	private Chef selectedChef;
	/// <summary>
	/// Makes MakePages run once per instance, so slots and indicator dots are not duplicated if
	/// ShowPopup runs again.
	/// </summary>
	private bool pageCreated;
	
	// Deco
	private Dictionary<int, ChefSlot>	chefSlotList;

	public ChefMenu () {}

	/// <summary>
	/// mainMenu is assigned after ShowPopup returns, so ShowPopup must not use it; only
	/// OnClickSelectButton and OnClickPurchase read it.
	/// </summary>
	public static ChefMenu Create (MainMenu _mainMenu)
	{
		ChefMenu popup = (Instantiate(Resources.Load("Prefab/MainMenu/UIChefMenu")) as GameObject).GetComponent<ChefMenu>();
		popup.ShowPopup();
		popup.mainMenu = _mainMenu;
		return popup;
	}

	public override void ShowPopup ()
	{
		// Renders the canvas through the main camera, so the popup draws in camera space rather
		// than as an overlay.
		Canvas canvas = this.gameObject.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = Camera.main;

		// テーブルのセットアップ
		YATAI.GET.TABLE().LoadAllTables();

		// Tables must be loaded before MakePages iterates the chef table, and MakePages must fill
		// chefSlotList before the unlock pass and forced toggle below index it; the current chef's
		// index must be a key of that table for the forced toggle to find a slot.
		MakePages();
		UpdateSelectedChef(YATAI.GET.DATA().GetCurChef());

		// 開放されたスロットを表示する
		UpdateUnlockChefSlot();

		// 現在選択中の料理長を選択状態にしておく
		chefSlotList[YATAI.GET.DATA().GetCurChef()].SetForcedToggle(true);

		// 選択ボタンを最初から非表示にする
		selectButton.gameObject.SetActive(false);

		YATAI.Common.SetLanguageText(selectButtonText, "UIText_ChangeChef");
		YATAI.Common.SetLanguageText(closeButtonText, "Close");
		YATAI.Common.SetLanguageText(premiumPurchaseText, "Buy");
		YATAI.Common.SetLanguageText(premiumExplainText, "PremiumChefExplain");

		base.ShowPopup();

		// チュートリアル開始
		TutorialManager tm = TutorialManager.GetInstance();
		// Runs the tutorial only while its completion flag is unset.
		if (!tm.ChefMenuTutorial) tm.StartMainMenuTutorial(54);
	}

	public override void ClosePopup ()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		base.ClosePopup();
	}

	/// <summary>
	/// Rebuilds the preview from scratch: the old chef object is destroyed, a new one is parented
	/// at chefPos's origin, and every text and premium widget is reset from the table row, so it
	/// can be called repeatedly with any index.
	/// </summary>
	public void UpdateSelectedChef (int chefIndex)
	{
		if (selectedChef != null)
		{
			Destroy(selectedChef.gameObject);
		}
		selectedChef = null;

		selectedChef = Chef.Create(chefIndex);
		selectedChef.transform.SetParent(this.chefPos.transform);
		selectedChef.transform.localPosition = Vector3.zero;
		selectedChef.transform.localScale = Vector3.one;
		selectedChef.SetSortingOrder (10, "PopupUI");

		// 染色
		bool hasChef = DataManager.GetInstance().IsChefUnlocked(chefIndex);
		// Opaque white keeps the sprite's own colours; opaque black turns a locked chef into a
		// silhouette.
		Color chefColor = hasChef ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 1f);
		selectedChef.SetColor(chefColor);

		ChefTableData selectedChefData = YATAI.GET.TABLE().GetChefTableData(chefIndex);

		// 料理長の番号
		this.chefNumberText.text = string.Format("No.{0:0000}", chefIndex);

		// 名前
		string chefName = (hasChef) ? YATAI.GET.TABLE().GetText(selectedChefData.GetName()) : this.chefNameText.text = "?????";
		// For a locked chef the conditional also writes "?????" into chefNameText.text as a side
		// effect before the same string is passed here.
		YATAI.Common.SetLanguageText(this.chefNameText, chefName, false);

		// スキル
		int skillIndex = (selectedChefData.GetPassiveSkillIndex() == 0) ? selectedChefData.GetActiveSkillIndex() : selectedChefData.GetPassiveSkillIndex();
		// The passive skill wins when nonzero, otherwise the active one is used, e.g. passive 0
		// and active 12 gives 12, passive 5 gives 5 whatever the active one is; 0 after both means
		// no skill.
		if (skillIndex == 0)
		{
			this.skillText.gameObject.SetActive(false);
			this.noSkillDescText.gameObject.SetActive(true);
			this.skillDescText.gameObject.SetActive(false);
			// The description lookup is still made with index 0; its text fills the no-skill
			// label.
			YATAI.Common.SetLanguageText(this.noSkillDescText, YATAI.GET.TABLE().GetChefSkillDescText(skillIndex, false), false);
			this.skillTypeText.gameObject.SetActive(false);
		}
		else
		{
			this.skillText.gameObject.SetActive(true);
			YATAI.Common.SetLanguageText(this.skillText, YATAI.GET.TABLE().GetChefSkillTableData(skillIndex).GetChefSkillName());
			// The type key is "ChefSkillType" plus the enum value in three digits, e.g. 2 becomes
			// "ChefSkillType002".
			YATAI.Common.SetLanguageText(this.skillTypeText, string.Format("ChefSkillType{0:000}", (int)YATAI.GET.TABLE().GetChefSkillTableData(skillIndex).GetChefSkillType()));
			this.noSkillDescText.gameObject.SetActive(false);
			this.skillDescText.gameObject.SetActive(true);
			YATAI.Common.SetLanguageText(this.skillDescText, YATAI.GET.TABLE().GetChefSkillDescText(skillIndex, false), false);
			this.skillTypeText.gameObject.SetActive(true);
		}

		// プレミアム
		if(selectedChefData.GetChefType() == enChefType.PREMIUM)
		{
			// The purchase panel shows only while a premium chef is unowned; the premium icon
			// stays for any premium chef.
			premiumObject.SetActive(!hasChef);
			premiumIconObject.SetActive(true);
		}
		else
		{
			premiumObject.SetActive(false);
			premiumIconObject.SetActive(false);
		}
	}

	/// <summary>
	/// Places slots in table iteration order, three columns by two rows per page, starting a new
	/// page object on every sixth entry; e.g. entry 7 (zero-based) lands on page 2 at column 1, row
	/// 0, position (0, 78).
	/// </summary>
	private void MakePages ()
	{
		if (this.pageCreated)
		{
			return;
		}

		this.chefSlotList = new Dictionary<int, ChefSlot>();
		float[] xArray = new float[]{-208f, 0f, 208f};
		float[] yArray = new float[]{78f, -78f};
		int num = 0;
		GameObject pageObject = null;
		int pageNum = 0;
		int xIndex = 0;
		int yIndex = 0;
		// Zero-based page of the current chef; stays 0 if the current chef is not in the table.
		int curChefPage = 0;

		int maxSlot_Page = 6;

		foreach (KeyValuePair<int, ChefTableData> data in TableManager.GetInstance().GetChefTable())
		{
			// page 生成
			if (num % maxSlot_Page == 0)
			{
				pageNum++;
				pageObject = new GameObject(string.Format("Page{0:00}", pageNum));
				pageObject.AddComponent<RectTransform>();
				pageObject.transform.SetParent(this.pageContainer.transform);
				pageObject.transform.localPosition = new Vector2(78f, 0f);
				pageObject.transform.localScale = Vector3.one;
				xIndex = 0;
				yIndex = 0;
			}

			// 料理長アイコン
			ChefSlot chefSlot = ChefSlot.Create(data.Value, this);
			this.chefSlotList.Add(chefSlot.GetChefIndex(), chefSlot);

			// 最初に表示するスロット.
			if (data.Key == DataManager.GetInstance().GetCurChef())
			{
				// pageNum was already incremented for this page, so subtracting one gives the
				// zero-based page that ScrollSnapRect expects.
				curChefPage = pageNum - 1;
			}

			chefSlot.transform.SetParent(pageObject.transform);
			chefSlot.transform.localPosition = new Vector3(xArray[xIndex], yArray[yIndex], 0f);
			chefSlot.transform.localScale = Vector3.one;

			++xIndex;
			// maxSlot_Page / 2 is 3 columns; after the third slot the row advances, and the page
			// reset above keeps yIndex at 0 or 1.
			if (xIndex >= maxSlot_Page/2)
			{
				xIndex = 0;
				++yIndex;
			}

			num++;
		}

		//インジケーターを配置
		float listSpace = 64f;
		// Dots are centred on the indicator: x = i * 64 - (pageNum - 1) * 32, so three pages give
		// -64, 0 and 64.
		for (int i = 0; i < pageNum; i++)
		{
			GameObject obj = new GameObject(string.Format("Page{0:00}", i+1));
			Image objImage = obj.AddComponent<Image>();
			objImage.sprite = Resources.Load<Sprite>("Sprite/Common/UI/PagerDot/OtherPage");
			objImage.SetNativeSize();
			// Every dot is built with the other-page sprite at 30% alpha.
			objImage.color = new Color(objImage.color.r, objImage.color.g, objImage.color.b, 0.3f);
			obj.transform.SetParent(this.indicator.transform);

			float x = i * listSpace - (pageNum - 1f) * listSpace * 0.5f;
			obj.transform.localPosition = new Vector3(x, 0f, 0f);
			obj.transform.localScale = Vector3.one;
		}
		//現在のページを表示する
		scrollView.startingPage = curChefPage;
		// startingPage has to be set before Initiate so the scroll view opens on the current
		// chef's page.
		scrollView.Initiate();

		this.pageCreated = true;
	}

	// アンロックされているスロットを表示する
	private void UpdateUnlockChefSlot ()
	{
		// Swaps in real icons for unlocked chefs; unlocked indices with no slot are skipped
		// instead of throwing from the indexer.
		foreach (int chefIndex in DataManager.GetInstance().GetUnlockedChefList())
		{
			if (!chefSlotList.ContainsKey(chefIndex))
			{
				continue;
			}
			chefSlotList[chefIndex].SetUnlock();
		}
	}

	/// <summary>
	/// Called by ChefSlot.OnSelected; refreshes the preview, then shows the change button only when
	/// the chef is unlocked and differs from the saved selection.
	/// </summary>
	public void OnChefSelect (int chefIndex)
	{
		UpdateSelectedChef(chefIndex);

		bool isActive = ((YATAI.GET.DATA().IsChefUnlocked(chefIndex)) && !(YATAI.GET.DATA().GetSaveData().GetSelectedChefIndex() == chefIndex));
		this.selectButton.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Hides the button at once, saves only if the chef is still unlocked, then refreshes the main
	/// menu portrait and shows the confirmation popup in either case.
	/// </summary>
	public void OnClickSelectButton ()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

		//Buttonをおしたら非表示にする。
		selectButton.gameObject.SetActive(false);

		int chefIndex = this.selectedChef.GetIndex();

		if(YATAI.GET.DATA().IsChefUnlocked(chefIndex))
		{
			YATAI.GET.DATA().GetSaveData().SetSelectedChefIndex(chefIndex);
			YATAI.GET.DATA().SaveSaveData();
		}

		mainMenu.UpdateChefPortrait();

		//料理長変更の確認ポップアップを表示する
		string messageStr = YATAI.GET.TABLE().GetText("Confirm_ChangeChef");

		CommonPopup.Create(messageStr, new string[]{YATAI.GET.TABLE().GetText("CommonConfirm")}, null);
	}

	/// <summary>
	/// Closes this popup before asking mainMenu to show the premium package.
	/// </summary>
	public void OnClickPurchase()
	{
		ClosePopup();
		mainMenu.ShowPremiumPackage();

	}

}

#endregion


#region ChefSlot

/// <summary>
/// One grid cell in ChefMenu: a Toggle in the menu's group, premium artwork for premium chefs, and
/// a locked icon until SetUnlock swaps in the chef's own icon.
/// </summary>
public class ChefSlot : MonoBehaviour
{
	public Image		icon;
	public Image		background;
	public Image		frame;

	// Data
	private int			chefIndex;
	private enChefType	chefType;
	/// <summary>
	/// Set by SetUnlock so later calls return without reloading the sprite.
	/// </summary>
	private bool		unlocked;
	
	// Deco
	private Toggle	toggle;

	//Reference
	private ChefMenu menuPopup;

	private ChefSlot (){}

	public int	GetChefIndex ()
	{
		return this.chefIndex;
	}

	/// <summary>
	/// reverse mirrors the icon by negating its x scale; ChefMenu never passes it, so there it
	/// stays false.
	/// </summary>
	public static ChefSlot Create (ChefTableData chefData, ChefMenu _menuPopup, bool reverse = false)
	{
		ChefSlot chefSlot = (Instantiate(Resources.Load("Prefab/MainMenu/ChefSlot")) as GameObject).GetComponent<ChefSlot>();
		chefSlot.Initiate(chefData, _menuPopup, reverse);
		return	chefSlot;
	}

	private void Initiate (ChefTableData chefData, ChefMenu _menuPopup, bool reverse)
	{
		this.chefIndex = chefData.GetIndex();
		this.chefType = chefData.GetChefType();

		this.menuPopup = _menuPopup;
		this.toggle = this.gameObject.GetComponent<Toggle>();
		// With no menu the toggle keeps whatever group the prefab gave it.
		if (this.menuPopup != null)
		{
			this.toggle.group = this.menuPopup.toggleGroup;
		}

		if(this.chefType == enChefType.PREMIUM)
		{
			this.background.sprite = Resources.Load<Sprite>("Sprite/MainMenu/ChefMenu/SlotPanelPremium");
			this.background.color = Color.white;

			this.frame.sprite = Resources.Load<Sprite>("Sprite/MainMenu/ChefMenu/NormalFramePremium");

			// A locked premium chef gets the premium closed icon; a locked normal chef keeps the
			// prefab's icon.
			if(!YATAI.GET.DATA().IsChefUnlocked(chefIndex))
			{
				this.icon.sprite = Resources.Load<Sprite>("Sprite/MainMenu/ChefMenu/ClosedIconPremium");
			}
		}

		// 左右反転
		if (reverse)
		{
			Vector3 iconScale = this.icon.transform.localScale;
			this.icon.transform.localScale = new Vector3(iconScale.x * -1f, iconScale.y, iconScale.z);
		}
	}

	public void SetUnlock ()
	{
		if (this.unlocked) return;
		
		// The icon path uses the index in four digits, e.g. chef 7 loads ChefIcon0007;
		// SetNativeSize then sizes the image to that sprite.
		this.icon.sprite = Resources.Load<Sprite>(string.Format("Sprite/MainMenu/ChefMenu/ChefIcon/ChefIcon{0:0000}", this.chefIndex));
		this.icon.SetNativeSize();

		this.unlocked = true;
	}

	public void SetForcedToggle (bool flag)
	{
		// Returns early when the toggle already has the requested state.
		if(this.toggle.isOn == flag)
		{
			return;
		}

		this.toggle.isOn = flag;
	}


	/// <summary>
	/// Plays the button sound and hands this slot's chef index to ChefMenu.OnChefSelect.
	/// </summary>
	public void OnSelected ()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		this.menuPopup.OnChefSelect(this.chefIndex);
	}
}

#endregion


#region CoinChangeButton

/// <summary>
/// Shop button for one COIN_CHANGE entry; positive amounts get a plus sign and group separators,
/// e.g. 1500 shows "+1,500", while -300 shows "-300" and 0 shows "0".
/// </summary>
public class CoinChangeButton : MonoBehaviour
{
	public Text amountText;

	private int slotIndex;
	
	private ShopMenu menuPopup;
	
	private CoinChangeButton () { }
	
	public static CoinChangeButton Create (int slotIndex, ShopMenu popup)
	{
		CoinChangeButton button = (Instantiate(Resources.Load("Prefab/MainMenu/CoinChangeButton")) as GameObject).GetComponent<CoinChangeButton>();
		button.Initiate(slotIndex, popup);
		return button;
	}
	
	public void Initiate (int _slotIndex, ShopMenu popup)
	{
		this.slotIndex = _slotIndex;
		
		this.menuPopup = popup;

		string amountFormat = (ShopMenuDefine.COIN_CHANGE[slotIndex] > 0) ? "+{0:n0}" : "{0:n0}";
		this.amountText.text = string.Format(amountFormat, ShopMenuDefine.COIN_CHANGE[slotIndex]);
	}
	
	public void OnChangeButtonTapped ()
	{
		// Forwards only the slot index; ShopMenu decides what the change does.
		this.menuPopup.OnChangeCoinButton(slotIndex);
	}
}

#endregion


#region CoinDisplay

/// <summary>
/// Holds a link to the StagePopup it is parented to; stagePopup is non-null only between
/// AttachStagePopup and ReleaseFromStagePopup.
/// </summary>
public class CoinDisplay : MonoBehaviour
{
	// Data Members
	private StagePopup		stagePopup;

	public StagePopup		GetStagePopup () { return this.stagePopup; }

	public void AttachStagePopup (StagePopup _stagePopup)
	{
		this.stagePopup = _stagePopup;
		this.transform.SetParent(_stagePopup.transform);
	}

	public void	ReleaseFromStagePopup ()
	{
		// Reparents to the stage select scene's main menu so the display outlives the popup.
		this.transform.SetParent(StageSelectScene.GetInstance().mainMenu.transform);
		this.stagePopup = null;
	}
}

#endregion


#region EggMenu

/// <summary>
/// Cost of one draw, used for the coin check, the deduction and the cost and tap texts.
/// </summary>
public class EggMenuDefine
{
	public const int		EGGCOST = 13;	// 卵消費コイン
}



// スペシャル職人ガチャメニュー
public class EggMenu : BasePopup
{
	public Text			eggCoinAmount;			// 所持卵コイン
	
	public GameObject	egg;					// 卵オブジェクト
	public Image		eggImage;				// 卵Image
	public Image		eggLight;				// 卵光
	public Button		eggImageButton;			// 卵ボタン
	
	public Text			costText;				// 表示調整用

	// 抽選演出用	
	public GameObject	resultChefPos;	
	public Text			chefNumberText;			// 当選料理長の番号
	public Text			chefNameText;			// 当選料理長の名前
	public GameObject	effectPos;
	
	public Button		okButton;				// 閉じるボタン
	public Text			okButtonText;			// 閉じるボタンテキスト
	
	public Button		chefMenuButton;
	public Text			chefMenuButtonText;
	
	// 引き尽くし演出用
	public Text			noMoreText;				// 引き尽くしテキスト
	
	// その他
	public Text			tapDescText;			// 卵ボタンテキスト
	public Button		closeButton;			// ポップアップを閉じるボタン
	public Text			closeButtonText;		// 閉じるボタンテキスト
	
	private MainMenu	mainMenu;
	// ステート
	private enEggMenuState	curState;
	// 抽選された料理長
	private Chef		resultChef;
	/// <summary>
	/// World position captured in ShowPopup before any tween runs; each reset of the egg returns to
	/// it.
	/// </summary>
	private Vector3		eggPosOrigin;
	
	// エフェクト
	private SpineEffect		gachaEffect;

	/// <summary>
	/// Bounce and blink tweens; null means not running, which lets SetEggButton start each loop at
	/// most once and kill it cleanly.
	/// </summary>
	private Tweener	tweenerMove;
	private Tweener	tweenerBlink;

	private EggMenu () {}

	public static EggMenu Create (MainMenu _main)
	{
		EggMenu popup = (Instantiate(Resources.Load("Prefab/MainMenu/UIEggMenu")) as GameObject).GetComponent<EggMenu>();

		// mainMenu is set before ShowPopup here; ClosePopup refreshes its counters and badges.
		popup.mainMenu = _main;
		popup.ShowPopup();

		return popup;
	}
	
	/// <summary>
	/// Debug builds only: flips GachaDebug, which skips the coin check and deduction, and re-enters
	/// NORMAL directly, leaving curState unchanged.
	/// </summary>
	private void OnGUI ()
	{
		if(Debug.isDebugBuild && GUI.Button(new Rect(270f, 10f, 200f, 200f), "Cacha Debug"))
		{
			YATAI.Common.GachaDebug = !YATAI.Common.GachaDebug;
			this.EnterStateNORMAL();
		}	
	}

	public override void ShowPopup()
	{
		Canvas canvas = this.gameObject.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = Camera.main;

		// 非表示
		this.egg.gameObject.SetActive(false);
		// Captured while the egg is hidden and before the bounce starts, so it is the resting
		// position.
		this.eggPosOrigin = this.egg.transform.position;
		this.chefNumberText.gameObject.SetActive(false);
		this.chefNameText.gameObject.SetActive(false);

		YATAI.Common.SetLanguageText(this.okButtonText, "CommonConfirm");
		this.okButton.gameObject.SetActive(false);
		
		YATAI.Common.SetLanguageText(this.chefMenuButtonText, "UIText_ChefMenu");
		this.chefMenuButton.gameObject.SetActive(false);
		
		YATAI.Common.SetLanguageText(this.noMoreText, "UIText_NoMoreChef");
		this.noMoreText.gameObject.SetActive(false);
		
		YATAI.Common.SetLanguageText(closeButtonText, "Close");

		// 卵のコイン数をセット
		this.SetEggCoin();
		
		// テーブルのセットアップ
		TableManager.GetInstance().LoadAllTables();
		
		// 引き尽くしていたら
		if (YATAI.GET.DATA().CheckNoMoreChef())
		{
			// The Enter methods here are called directly rather than through ChangeState, so
			// curState keeps its initial value.
			this.EnterStateNOMORECHEF();
		}
		else
		{
			this.EnterStateNORMAL();
		}
		
		base.ShowPopup();

		// チュートリアル開始
		TutorialManager tm = TutorialManager.GetInstance();
		if (!tm.EggMenuTutorial) tm.StartMainMenuTutorial(53);
	}

	/// <summary>
	/// setButton false only refreshes the count; DoGacha uses that after deducting so the egg stays
	/// disabled during the animation.
	/// </summary>
	public void SetEggCoin (bool setButton = true)
	{
		int eggCoin = DataManager.GetInstance().GetEggCoin();
		this.eggCoinAmount.text = string.Format("{0}", eggCoin);

		if (!setButton) return;

		// The localized format receives EGGCOST as its first argument.
		YATAI.Common.SetLanguageText(tapDescText, string.Format(YATAI.GET.TABLE().GetText("UIText_TapToGacha"),EggMenuDefine.EGGCOST), false);
		this.tapDescText.gameObject.SetActive(true);
		this.SetEggButton(true);
	}

	/// <summary>
	/// enable starts the bounce and blink loops if they are not running; disable kills both and
	/// nulls the fields so the next enable creates fresh tweens. reposition false leaves the egg
	/// wherever the bounce left it.
	/// </summary>
	private void SetEggButton (bool enable, bool reposition = true)
	{
		if (enable)
		{
			this.eggImageButton.interactable = true;

			//DotweenがNULLならば、エッグ移動とエッグボタンのブリンクを開始
			if (tweenerMove == null) 
			{
				// The bounce moves between the reset position and local y 50, one second each way,
				// looping forever.
				if (reposition) this.egg.transform.position = this.eggPosOrigin;
				//エッグを跳ねさせる。
				tweenerMove	= this.egg.transform.DOLocalMoveY(50f, 1f)
					.SetLoops(-1, LoopType.Yoyo)
					.SetEase(Ease.Unset);
			}
			
			//エッグライト光をスタートさせる
			this.eggLight.gameObject.SetActive(true);
			// Alpha goes back to 0.9 on each enable; the blink then fades to 0 and back every half
			// second.
			this.eggLight.color = new Color(1f, 1f, 1f, 0.9f);
			if (tweenerBlink == null)
			{
				tweenerBlink	= this.eggLight.DOFade(0f, 0.5f)
					.SetLoops(-1, LoopType.Yoyo);
			}
		}
		else
		{
			this.eggImageButton.interactable = false;	

			//エッグイメージボタンを動かせない！
			if (reposition) this.egg.transform.position = this.eggPosOrigin;
			if (tweenerMove != null)	tweenerMove.Kill();	//Dotweenが自然消滅しないようにKillしておく。
			tweenerMove = null;

			this.eggLight.gameObject.SetActive(false);
			if (tweenerBlink != null)	tweenerBlink.Kill();	//Dotweenが自然消滅しないようにKillしておく。

			tweenerBlink = null;
		}
	}

	//表示物を破棄してポップアップを閉じる
	public override void ClosePopup()
	{
		// Object
		if (this.resultChef != null)
		{
			this.resultChef.StopCurrentAnimation();
			GameObject.Destroy(this.resultChef.gameObject);
		}
		this.resultChef = null;
		if (this.gachaEffect != null)
		{
			GameObject.Destroy(this.gachaEffect.gameObject);
			this.gachaEffect = null;
		}
		
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		
		// Refreshes the main menu so spent coins and newly unlocked chefs show up after closing.
		mainMenu.UpdateResourcesAndBadges();
		
		base.ClosePopup();
	}
	
	/// <summary>
	/// Disables the egg first so repeated taps cannot start a second draw; when coins are short the
	/// lack popup's callback re-enables it through SetEggCoin.
	/// </summary>
	public void OnBuyButton ()
	{
		// ガチャボタンを使用不可にする
		this.SetEggButton(false, false);

		if (YATAI.Common.GachaDebug || YATAI.GET.DATA().GetEggCoin() >= EggMenuDefine.EGGCOST)
		{
			this.DoGacha();
		}
		else
		{
			// ガチャボタンを使用可能に戻す
			ResourceLackPopup.Create(YATAI.enResourceType.EGGCOIN, () => { this.SetEggCoin(); }, enLackPopupEntrance.EGGMENU);
		}
	}
	
	/// <summary>
	/// Order matters: coins are checked again, logged, deducted and saved; candidates are built;
	/// the chef is unlocked before any animation; and the state only changes in the sequence's
	/// final callback.
	/// </summary>
	private void DoGacha ()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		
		// コインを使用
		if (!YATAI.Common.GachaDebug)
		{
			if (DataManager.GetInstance().GetEggCoin() < EggMenuDefine.EGGCOST)
			{
				return;
			}

			LogSender.GALogBuyGacha();

			// コイン処理 保存
			DataManager.GetInstance().AddEggCoin(- EggMenuDefine.EGGCOST, true);
			this.SetEggCoin(false);
		}

		//ガチャでゲット可能なShop専用職人を除いたリストを作る
		List<int> gachaChefList = new List<int>();
		foreach (KeyValuePair<int, ChefTableData> chef in TableManager.GetInstance().GetChefTable())
		{
			// Candidates exclude chefs already owned and premium chefs, so a draw never repeats an
			// unlocked chef.
			if (DataManager.GetInstance().IsChefUnlocked(chef.Key) || chef.Value.GetChefType() == enChefType.PREMIUM)
			{
				continue;
			}
			gachaChefList.Add(chef.Key);
		}
		
		// Random.Range with ints excludes the upper bound, so every candidate is equally likely;
		// e.g. four candidates give an index from 0 to 3. With an empty list the range returns 0
		// and the indexer throws.
		int drawResult = gachaChefList[Random.Range(0, gachaChefList.Count)];
		
		DataManager.GetInstance().UnlockChef(drawResult);
		
		this.eggLight.color = new Color(1f, 1f, 1f, 0f);
		this.tapDescText.gameObject.SetActive(false);
		this.closeButton.gameObject.SetActive(false);
		
		//卵が割れるアニメーション
		Sequence seq = DOTween.Sequence();
		// Timeline: a 1 s move back to origin, six 0.2 s yo-yo pulses (1.2 s, ending at the
		// starting scale), then a 0.15 s grow to 5x; the fade inserted at 2.2 s begins exactly as
		// the pulses end.
		seq.Append(this.egg.transform
			.DOMove(this.eggPosOrigin, 1f));
		seq.Append(this.egg.transform
			.DOScale(0.9f, 0.2f)
			.SetLoops(6, LoopType.Yoyo));
		seq.Append(this.egg.transform
			.DOScale(5f, 0.15f));
		seq.Insert(2.2f, this.eggImage
			.DOFade(0f, 0.1f));
		
		// Runs about 2.35 s in; the egg image is fully faded by then, so it stays invisible until
		// EnterStateNORMAL restores its colour.
		seq.AppendCallback (() =>
		{
			// 卵の割れるアニメーションが終わったら↓の処理を行う

			this.eggLight.color = UnityEngine.Color.white;
			// Storing the restarted blink in tweenerBlink lets a later SetEggButton(false) kill
			// it.
			this.egg.transform.DOScale(1f, 0.8f)
				.SetEase(Ease.OutBounce)
				.OnComplete(() => { this.tweenerBlink = this.eggLight.DOFade(0f, 0.5f).SetLoops(-1, LoopType.Yoyo); });
			
			// エフェクト
			this.gachaEffect = SpineEffect.CreateGachaEffect(effectPos.transform.position);
			this.gachaEffect.SetSortingOrder (1, "PopupUI");
			
			// ステート変更
			this.ChangeState(enEggMenuState.RESULT, drawResult);
		});
	}

	/// <summary>
	/// Returns to NOMORECHEF when every eligible chef is owned, otherwise to NORMAL for another
	/// draw.
	/// </summary>
	public void OnOKButton ()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		
		if (YATAI.GET.DATA().CheckNoMoreChef())
		{
			this.ChangeState(enEggMenuState.NOMORECHEF);
		}
		else
		{
			this.ChangeState(enEggMenuState.NORMAL);
		}
	}
	
	/// <summary>
	/// Asks the scene's main menu to open menu 0, then closes this popup.
	/// </summary>
	public void OnChefMenuButton ()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		
		StageSelectScene scene = GameObject.Find("SceneManager").GetComponent<StageSelectScene>();
		scene.mainMenu.OnClickMenuButton(0);
		
		this.ClosePopup();
	}

	
	//ステートマネージャー
	public void ChangeState (enEggMenuState newState, int value = 0)
	{
		// A change to the current state does nothing, so neither Exit nor Enter runs twice.
		if (this.curState == newState) return;

		//ステートの抜け処理
		switch (this.curState)
		{
		case enEggMenuState.NORMAL :
			this.ExitStateNORMAL();
			break;
		case enEggMenuState.RESULT :
			this.ExitStateRESULT();
			break;
		case enEggMenuState.NOMORECHEF :
			this.ExitStateNOMORECHEF();
			break;
		}

		//ステートの切り替え
		this.curState = newState;

		//ステートの入り処理
		switch (newState)
		{
		case enEggMenuState.NORMAL :
			this.EnterStateNORMAL();
			break;
		case enEggMenuState.RESULT :
			this.EnterStateRESULT(value);
			break;
		case enEggMenuState.NOMORECHEF :
			this.EnterStateNOMORECHEF();
			break;
		}
	}

	//NORMAL========================================================
	public void EnterStateNORMAL ()
	{
		// TextUIの更新
		this.costText.text = string.Format("{0}", EggMenuDefine.EGGCOST);
		// Undoes DoGacha's fade and scale changes before the egg is shown again.
		this.eggImage.color = UnityEngine.Color.white;
		this.egg.transform.localScale = Vector3.one;
		this.egg.transform.position = this.eggPosOrigin;
		this.egg.gameObject.SetActive(true);
		
		// Also re-enables the egg button and restarts its bounce and blink.
		this.SetEggCoin();
		
		this.closeButton.gameObject.SetActive(true);
	}
	
	public void ExitStateNORMAL ()
	{
		// クローズ処理はない
	}
	
	//RESULT========================================================
	public void EnterStateRESULT (int drawResult)
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Gacha, BGMMode.Pause);
		
		if (this.resultChef != null)
		{
			GameObject.Destroy(this.resultChef.gameObject);
		}
		this.resultChef = null;

		//抽選結果の職人InstantiatePrefab一回消えないと、追加でInstantiateしてるから、抽選結果のポップアップが重なる。
		this.resultChef = Chef.Create(drawResult);
		// The previous result chef is destroyed first so two results never overlap.
		this.resultChef.SetSortingOrder (10, "PopupUI");
		
		this.resultChef.transform.SetParent(this.resultChefPos.transform);
		this.resultChef.transform.localPosition = Vector3.zero;
		this.resultChef.transform.localScale = new Vector3 (100f, 100f,1f);
		
		// ガチャ出現時アニメーション再生
		this.resultChef.DoGreetingAction(enChefDir.CURRENT);
		
		//料理長の名前を設定する
		ChefTableData chefData = TableManager.GetInstance().GetChefTableData(drawResult);
		YATAI.Common.SetLanguageText(chefNameText, chefData.GetName());
		this.chefNameText.gameObject.SetActive(true);
		
		//料理長のIDを設定する
		this.chefNumberText.text = string.Format("No.{0:0000}", drawResult);
		this.chefNumberText.gameObject.SetActive(true);
		
		Sequence seq = DOTween.Sequence();
		// The OK and chef menu buttons appear one second after the result is shown.
		seq.AppendInterval(1f);
		seq.AppendCallback(() =>
		{
			this.okButton.gameObject.SetActive(true);
			this.chefMenuButton.gameObject.SetActive(true);
		});
		
		LogSender.AFLogEggGacha (this.resultChef.GetIndex());
		YATAI.GET.DATA().SendNewChef();
	}
	
	/// <summary>
	/// Removes the result chef and effect and hides the result texts and buttons, so the next Enter
	/// starts from a blank display.
	/// </summary>
	public void ExitStateRESULT ()
	{
		if (this.resultChef != null)
		{
			this.resultChef.StopCurrentAnimation();
			GameObject.Destroy(this.resultChef.gameObject);
		}
		this.resultChef = null;
		if (this.gachaEffect != null)
		{
			GameObject.Destroy(this.gachaEffect.gameObject);
			this.gachaEffect = null;
		}
		
		this.chefNameText.gameObject.SetActive(false);
		this.chefNumberText.gameObject.SetActive(false);
		this.okButton.gameObject.SetActive(false);
		this.chefMenuButton.gameObject.SetActive(false);
	}
	
	//NOMORECHEF========================================================
	public void EnterStateNOMORECHEF (){
		this.egg.gameObject.SetActive(false);
		this.tapDescText.gameObject.SetActive(false);
		
		this.noMoreText.gameObject.SetActive(true);
		// Pulses the no-more text to 1.1x scale and back, looping forever.
		this.noMoreText.transform.DOScale(1.1f, 1f)
			.SetLoops(-1, LoopType.Yoyo);
		
		this.closeButton.gameObject.SetActive(true);
	}
	
	public void ExitStateNOMORECHEF ()
	{
		DOTween.Kill(this.noMoreText.gameObject);
		this.noMoreText.gameObject.SetActive(false);
	}
}

#endregion
