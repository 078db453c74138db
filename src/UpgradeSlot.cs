/*
 * Shows one card in the upgrade menu. Create loads the prefab and stores the menu, then Initiate
 * places the card on its page. Initiate picks the background sprite from the upgrade type, builds
 * and animates the icon, and shows the cost for the current level. Tapping the card plays a sound
 * and opens the buy popup for the same index and level.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 強化スロットクラス
/// </summary>
public class UpgradeSlot : MonoBehaviour
{
    public GameObject icon;
    public Image costIcon;
    public Text costAmount;

    UpgradeMenu menu;
	UpgradeIcon upgradeIcon;

    /// <summary>
    /// Both values are set in Initiate and passed unchanged to UpgradeBuyPopup when the card is
    /// tapped.
    /// </summary>
    int upgradeIndex;
    int upgradeLevel;



    /// <summary>
    /// The constructor is private; cards come from the prefab through Create.
    /// </summary>
    private UpgradeSlot()
    {
    }



    /*---------------------------------------------------------------------------------------------
     *      Getter
     *------------------------------------------------------------------------------------------ */
    /// <summary>
    /// 強化アイテムの管理番号の取得
    /// </summary>
    public int GetUpgradeIndex()
    {
        return this.upgradeIndex;
    }

    /// <summary>
    /// 強化アイテムの現在のレベルを取得
    /// </summary>
    public int GetUpgradeLevel()
    {
        return this.upgradeLevel;
    }


    public static UpgradeSlot Create(UpgradeMenu menu, int _upgradeIndex, int _upgradeLevel, GameObject page, int slotIndex)
    {
        UpgradeSlot slot = (Instantiate(Resources.Load("Prefab/MainMenu/UpgradeSlot")) as GameObject).GetComponent<UpgradeSlot>();
        slot.menu = menu;
        // menu is set before Initiate, so OnSelected can later pass it to the buy popup.
        slot.Initiate(_upgradeIndex, _upgradeLevel, page, slotIndex);
        return slot;
    }

    /// <summary>
    /// 強化カードの生成・初期化
    /// </summary>
    /// <param name="_upgradeIndex">Upgrade index.</param>
    /// <param name="_upgradeLevel">Upgrade level.</param>
    /// <param name="page">Page.</param>
    /// <param name="slotIndex">Slot index.</param>
    private void Initiate(int _upgradeIndex, int _upgradeLevel, GameObject page, int slotIndex)
    {
        // After parenting, the local position and scale are reset, so the card sits at the page's
        // origin at unit scale.
        gameObject.transform.SetParent(page.transform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;

        upgradeIndex = _upgradeIndex;
        upgradeLevel = _upgradeLevel;
        UpgradeTableData table = YATAI.GET.TABLE().GetUpgradeTableData(this.upgradeIndex);
        
        // The sprite name uses the upgrade type as a two-digit number, e.g. type 3 gives "Slot03".
        this.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(string.Format("Sprite/MainMenu/UpgradeMenu/Slot{0:00}", (int)table.GetUpgradeType()));

        // Any old icon is destroyed first, so running Initiate again doesn't leave two icons on
        // the card.
        if(this.upgradeIcon != null)
        {
			Destroy(this.upgradeIcon.gameObject);
        }

        upgradeIcon = UpgradeIcon.Create(this.gameObject, upgradeIndex, upgradeLevel );
		upgradeIcon.GetComponent<ScaleAnimation>().Play();
		// The new icon is moved to the placeholder icon's local position.
		upgradeIcon.transform.localPosition = icon.transform.localPosition;

        costIcon.gameObject.SetActive(true);
        costAmount.gameObject.SetActive(true);

        // The cost shown is the one for the current level, taken from the upgrade's table data.
        UpgradeLevelData levelTable = table.GetLevelData(this.upgradeLevel);

        costIcon.sprite = YATAI.Common.LoadResourceIcon(levelTable.cost.type);
        costAmount.text = string.Format("{0}", levelTable.cost.amount);
    }

    /// <summary>
    /// カードが選択されたとき、購入ポップアップを表示
    /// </summary>
    public void OnSelected()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
        // The menu, index and level are passed so the popup knows which upgrade and level it is
        // buying.
        UpgradeBuyPopup.Create(this.menu, upgradeIndex, upgradeLevel);
    }
}
