/*
 * Shows one play item choice inside the stage popup as a toggle. Create and Initiate load the item
 * icon and its table cost, then lay out the slot by use flag: hidden and locked when disabled,
 * priced when enabled, or with a pulsing free label. OnSelect asks the popup whether resources
 * still cover the cost, then registers the item as used or unused there. On a shortfall it turns
 * the toggle off, locks it and opens a resource-lack popup whose close callback unlocks it and has
 * the popup recompute costs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayItemSlot : MonoBehaviour
{
    public Image itemIcon;
    public Image costIcon;
    public Text costText;
    public Text freeText;

    private int itemIndex;
    private enPlayItemUseFlag useFlag = enPlayItemUseFlag.DISABLE;

    /// <summary>
    /// Marks that the toggle was switched off by code, so the next OnSelect call is skipped once
    /// and the flag is cleared.
    /// </summary>
    private bool forcedSet = false;

    private StagePopup popup;

    /// <summary>
    /// Looping tween for the free label; it is null when no animation runs, which StartFreeTextAni
    /// checks to avoid starting a second one.
    /// </summary>
    private Sequence freeTextAni;

    private Color freeOriginColor;

    private Color iconColor;
    private Color costIconColor;
    private Color costTextColor;

    private PlayItemSlot() { }
    public int GetItemIndex()
    {
        return this.itemIndex;
    }

    public enPlayItemUseFlag GetUseFlag()
    {
        return this.useFlag;
    }

    public static PlayItemSlot Create(PlayItemInfo itemInfo, StagePopup _popup)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("Prefab/StageSelectScene/PlayItemSlot")) as GameObject;
        PlayItemSlot slot = go.GetComponent<PlayItemSlot>();
        slot.Initiate(itemInfo, _popup);
        return slot;
    }

    public void Initiate(PlayItemInfo itemInfo, StagePopup _popup)
    {
        this.itemIndex  = itemInfo.index;
        this.useFlag    = itemInfo.use;
        this.popup = _popup;

        iconColor       = itemIcon.color;
        costIconColor   = costIcon.color;
        costTextColor   = costText.color;

        itemIcon.sprite = YATAI.Common.LoadPlayItemIcon(this.itemIndex);
        itemIcon.SetNativeSize();

        PlayItemTableData tableData = YATAI.GET.TABLE().GetPlayItemTableData(this.itemIndex);
        YATAI.Cost cost = tableData.GetCost();
        // Kept so StopFreeTextAni can restore the label colour after the red tween.
        freeOriginColor = freeText.color;

        switch (itemInfo.use)
        {
            case enPlayItemUseFlag.DISABLE:
                GetComponent<Toggle>().interactable = false;
                itemIcon.gameObject.SetActive(false);
                costIcon.gameObject.SetActive(false);
                costText.gameObject.SetActive(false);
                freeText.gameObject.SetActive(false);
                StopFreeTextAni();
                break;
            case enPlayItemUseFlag.ENABLE:
                
                costIcon.sprite = YATAI.Common.LoadResourceIcon(cost.type);
                costText.text = string.Format("{0}", cost.amount);
                costIcon.gameObject.SetActive(true);
                costText.gameObject.SetActive(true);
                freeText.gameObject.SetActive(false);
                StopFreeTextAni();
                break;
            case enPlayItemUseFlag.FREE:
                costIcon.gameObject.SetActive(false);
                costText.gameObject.SetActive(false);
                freeText.gameObject.SetActive(true);
                StartFreeTextAni();
                break;
        }
    }

    private void StartFreeTextAni()
    {
        if (freeTextAni != null)
            return;

        freeTextAni = DOTween.Sequence();

        freeTextAni.Append(freeText.transform.DOScale(1.2f, 0.6f).SetEase(Ease.Unset));
        freeTextAni.Insert(0.0f, freeText.DOColor(new Color(1.0f, 0.0f, 0.0f), 0.6f).SetEase(Ease.Unset));
        // -1 loops forever; Yoyo plays the 0.6-second grow to 1.2 and shift to red forward, then
        // backward.
        freeTextAni.SetLoops(-1, LoopType.Yoyo);
    }

    private void StopFreeTextAni()
    {
        if (freeTextAni != null)
            freeTextAni.Kill();

        freeTextAni = null;

        freeText.color = freeOriginColor;
    }

    public void OnSelect()
    {
        if (forcedSet == true)
        {
            forcedSet = false;
            return;
        }

        TutorialManager manager = TutorialManager.GetInstance();
        if (manager.CurrentStep == 10 && manager.GetTutorialPageIndex() == 1002)
        {
            manager.NextStepAfterPlayerAction();
        }

        PlayItemTableData tableData = YATAI.GET.TABLE().GetPlayItemTableData(this.itemIndex);
        YATAI.Cost cost = tableData.GetCost();

        int amount = cost.amount;

        if (useFlag == enPlayItemUseFlag.FREE)
        {
            // Free items still pass the table cost but with an amount of 0, so the popup is asked
            // about a zero charge.
            amount = 0;
        }

        if (this.GetComponent<Toggle>().isOn == true)
        {
            if (popup.CheckTempCostEnough(cost, amount) == false)
            {//사용 하려 했으나 재료가 부족하다.
                // Set before isOn is cleared so that, if this method is bound to the toggle's
                // value change, the call that change triggers returns early instead of being taken
                // as the player deselecting the item.
                forcedSet = true;
                this.GetComponent<Toggle>().isOn = false;
                this.GetComponent<Toggle>().interactable = false;
                ResourceLackPopup.Create(cost.type, OnResourceLackPopupClose, enLackPopupEntrance.PLAYITEM, popup.GetStageIndex());
            }
            else
            {
                popup.SetItemUse(this.itemIndex, amount);
            }
        }
        else
        {//클릭해서 사용하지 않게 됐다.
            popup.SetItemUnused(this.itemIndex, amount);
        }
    }

    public void OnResourceLackPopupClose()
    {
        this.GetComponent<Toggle>().interactable = true;
        // Unlocks the toggle once the lack popup closes and has the stage popup recompute the
        // total item cost.
        popup.RecalculateItemCost();
    }

}
