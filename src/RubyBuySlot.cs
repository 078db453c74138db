/*
 * Shows one ruby pack and forwards a purchase tap to ShopMenu. Initiate reads the amount, bonus
 * and price at slotIndex from the ShopMenuDefine arrays, and OnBuyButtonTapped passes that index
 * to ShopMenu.OnRubyBuy.
 */
using UnityEngine;
using UnityEngine.UI;

public class RubyBuySlot : MonoBehaviour
{
    // ルビーアイコン
    public Image icon;
    // ルビー個数表示
    public Text amountText;
    // ボーナス表示
    public Text bonusText;
    // コスト表示
    public Text costText;

    /// <summary>
    /// Index into the RUBY_AMOUNT, RUBY_BONUS and RUBY_PRICE arrays; it must be below their length.
    /// </summary>
    int slotIndex;
    ShopMenu menuPopup;

    private RubyBuySlot() { }

    /// <summary>
    /// インスタンス化
    /// </summary>
    /// <param name="_slotIndex">ストア位置</param>
    /// <param name="popup">ポップアップ本体</param>
    /// <returns>ルビー購入スロット</returns>
    public static RubyBuySlot Create(int _slotIndex, ShopMenu popup)
    {
        var prefab = Resources.Load("Prefab/MainMenu/RubyBuySlot") as GameObject;
        var go = GameObject.Instantiate(prefab);
        var ret = go.GetComponent<RubyBuySlot>();
        ret.Initiate(_slotIndex, popup);
        return ret;
    }

    /// <summary>
    /// スロットの初期化
    /// </summary>
    /// <param name="_slotIndex">ストア位置</param>
    /// <param name="popup">ポップアップ本体</param>
    public void Initiate(int _slotIndex, ShopMenu popup)
    {
        slotIndex = _slotIndex;
        menuPopup = popup;

        // The "n0" format adds group separators with no decimals, so 1200 shows as "1,200" under
        // an English culture.
        amountText.text = string.Format("{0:n0}", ShopMenuDefine.RUBY_AMOUNT[slotIndex]);
        bonusText.text = string.Format("Bonus {0}%", ShopMenuDefine.RUBY_BONUS[slotIndex]);

        // A zero bonus hides the label; slot 0 has bonus 0, so its label is hidden.
        if(ShopMenuDefine.RUBY_BONUS[slotIndex] == 0)
        {
            bonusText.gameObject.SetActive(false);
        }

        // Slot 1 shows "500 円".
        costText.text = string.Format("{0} 円", ShopMenuDefine.RUBY_PRICE[slotIndex]);
    }

    /// <summary>
    /// 購入する
    /// </summary>
    public void OnBuyButtonTapped()
    {
        // Passes the stored index to ShopMenu, which handles the purchase.
        menuPopup.OnRubyBuy(slotIndex);
    }
}
