using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 強化メニュー: one UpgradeSlot per upgrade-table row, each offering the upgrade's next level.
/// A finished upgrade shows its last level without a price.
/// </summary>
public class UpgradeMenu : BasePopup
{
    public GameObject[] slotPos;    // スロット位置, one per upgrade in table order
    public Text coinText;
    public Text closeButtonText;

    private MainMenu mainMenu;
    private Dictionary<int, UpgradeSlot> slotList = new Dictionary<int, UpgradeSlot>();

    private UpgradeMenu()
    {
    }

    public static UpgradeMenu Create(MainMenu _mainMenu)
    {
        UpgradeMenu popup = (Instantiate(Resources.Load("Prefab/MainMenu/UIUpgradeMenu")) as GameObject).GetComponent<UpgradeMenu>();
        popup.mainMenu = _mainMenu;
        popup.ShowPopup();
        return popup;
    }

    public override void ShowPopup()
    {
        Canvas canvas = this.gameObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = Camera.main;

        int slotIndex = 0;
        foreach (KeyValuePair<int, UpgradeTableData> upgrade in YATAI.GET.TABLE().GetUpgradeTable())
        {
            MakeSlot(upgrade.Key, slotPos[slotIndex], slotIndex);
            slotIndex++;
        }

        UpdateCoin();
        YATAI.Common.SetLanguageText(closeButtonText, "Close");

        base.ShowPopup();
    }

    public override void ClosePopup()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
        mainMenu.UpdateResourcesAndBadges();
        base.ClosePopup();
    }

    /// <summary>
    /// Called by UpgradeBuyPopup after a purchase: the slot is made again for the next level.
    /// </summary>
    public void OnUpgradeBought(int upgradeIndex)
    {
        UpgradeSlot oldSlot = slotList[upgradeIndex];
        GameObject pos = oldSlot.transform.parent.gameObject;
        int slotIndex = System.Array.IndexOf(slotPos, pos);
        Destroy(oldSlot.gameObject);

        MakeSlot(upgradeIndex, pos, slotIndex);
        UpdateCoin();
        mainMenu.UpdateResourcesAndBadges();
    }

    private void MakeSlot(int upgradeIndex, GameObject pos, int slotIndex)
    {
        // A missing save entry means nothing is bought yet, so level 1 is offered.
        UpgradeData data = YATAI.GET.DATA().GetSaveData().GetUpgradeData(upgradeIndex);
        int level = (data == null) ? 1 : data.level + 1;
        bool finished = level > UpgradeDefines.UPGRADE_LEVEL_MAX;

        UpgradeSlot slot = UpgradeSlot.Create(this, upgradeIndex, finished ? UpgradeDefines.UPGRADE_LEVEL_MAX : level, pos, slotIndex);
        if (finished)
        {
            slot.costIcon.gameObject.SetActive(false);
            slot.costAmount.gameObject.SetActive(false);
        }
        slotList[upgradeIndex] = slot;
    }

    private void UpdateCoin()
    {
        coinText.text = string.Format("{0:n0}", YATAI.GET.DATA().GetCoin());
    }
}
