using UnityEngine;
using UnityEngine.UI;
using YATAI;

/// <summary>
/// 強化購入ポップアップ for one level of an upgrade. A level is sold once, only after the stage
/// it needs is open, and only when the cost can be paid; a short balance opens the lack popup.
/// </summary>
public class UpgradeBuyPopup : BasePopup
{
    public GameObject iconPos;
    public Text nameText;
    public Image costIcon;
    public Text costText;
    public Button buyButton;
    public Text buyButtonText;
    public Text closeButtonText;
    public GameObject lockObject;   // shown while the needed stage is not open
    public Text needStageText;

    private UpgradeMenu menu;
    private int upgradeIndex;
    private int upgradeLevel;

    private UpgradeBuyPopup()
    {
    }

    public static UpgradeBuyPopup Create(UpgradeMenu menu, int upgradeIndex, int upgradeLevel)
    {
        UpgradeBuyPopup popup = (Instantiate(Resources.Load("Prefab/MainMenu/UpgradeBuyPopup")) as GameObject).GetComponent<UpgradeBuyPopup>();
        popup.menu = menu;
        popup.upgradeIndex = upgradeIndex;
        popup.upgradeLevel = upgradeLevel;
        popup.ShowPopup();
        return popup;
    }

    public override void ShowPopup()
    {
        Canvas canvas = this.gameObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = Camera.main;
        SetSortingOrder(20, "PopupUI");

        UpgradeTableData table = GET.TABLE().GetUpgradeTableData(upgradeIndex);
        UpgradeLevelData levelData = table.GetLevelData(upgradeLevel);

        UpgradeIcon.Create(iconPos, upgradeIndex, upgradeLevel);
        Common.SetLanguageText(nameText, table.GetNameKeyword());
        costIcon.sprite = Common.LoadResourceIcon(levelData.cost.type);
        costText.text = string.Format("{0:n0}", levelData.cost.amount);
        Common.SetLanguageText(buyButtonText, "Buy");
        Common.SetLanguageText(closeButtonText, "Close");

        UpgradeData data = GET.DATA().GetSaveData().GetUpgradeData(upgradeIndex);
        bool bought = (data != null && data.level >= upgradeLevel);
        bool locked = (GET.DATA().GetSaveData().GetOpenSpotData(levelData.needstage) == null);

        lockObject.SetActive(locked && !bought);
        needStageText.text = string.Format(GET.TABLE().GetText("UIText_STAGE"), levelData.needstage);
        buyButton.interactable = !bought && !locked;

        base.ShowPopup();
    }

    public override void ClosePopup()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
        base.ClosePopup();
    }

    /// <summary>
    /// 購入ボタン
    /// </summary>
    public void OnBuy()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        UpgradeLevelData levelData = GET.TABLE().GetUpgradeTableData(upgradeIndex).GetLevelData(upgradeLevel);
        if (!GET.DATA().CheckCostEnough(levelData.cost, levelData.cost.amount))
        {
            // The lack popup reports the upgrade index as its entrance index.
            ResourceLackPopup.Create(levelData.cost.type, null, enLackPopupEntrance.UPGRADE, upgradeIndex);
            return;
        }

        buyButton.interactable = false;

        // Logged before paying: the logs report the coins held before the purchase.
        LogSender.GALogBuyUpgrade(upgradeIndex, upgradeLevel);
        LogSender.AFLogUpgrade(upgradeIndex, upgradeLevel);

        GET.DATA().BuyUpgrade(upgradeIndex, upgradeLevel);
        GET.DATA().SendUpgradeInfo();

        menu.OnUpgradeBought(upgradeIndex);
        ClosePopup();
    }
}
