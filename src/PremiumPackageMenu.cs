/*
 * Presents the premium package offer: two featured chefs, the piggy bank description, and purchase
 * and restore buttons. Create instantiates the prefab and calls ShowPopup. ShowPopup scales the
 * panel in, builds chefs 101 and 102 into their slots with localized names and skill texts, and
 * lays out the buttons by platform. Purchase and restore first check IAPManager.CanPurchase, then
 * ask for confirmation in a common popup before handing the request to IAPManager with this menu.
 * ClosePopup scales the panel out and asks the stage select scene to apply the purchase state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PremiumPackageMenu : BasePopup
{
    public GameObject popupPanel;
    public GameObject chefPos1;
    public GameObject chefPos2;
    public Text chefName1;
    public Text chefSkill1;
    public Text chefName2;
    public Text chefSkill2;
    public Text pigName;
    public Text pigExplain;
    public Text premiumPackageExplainText;

    public Button purchaseButton;
    public Button restoreButton;

    public Text purchaseButtonText;
    public Text restoreButtonText;

    public GameObject testButtons;

    /// <summary>
    /// True while the opening tween runs; ClosePopup ignores calls until the tween's OnComplete
    /// clears it.
    /// </summary>
    private bool isPopupMoving = false;

    public static PremiumPackageMenu Create()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("Prefab/MainMenu/UIPremiumPackageMenu")) as GameObject;
        PremiumPackageMenu ui = go.GetComponent<PremiumPackageMenu>();
        ui.ShowPopup();
        return ui;
    }

    public override void ShowPopup()
    {
        Canvas canvas = gameObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        // Renders the canvas through the main camera rather than as a screen overlay.
        canvas.worldCamera = Camera.main;

        isPopupMoving = true;
        this.popupPanel.transform.localScale = Vector3.zero;
        Sequence ani = DOTween.Sequence();
        // Grows the panel from zero to full size in 0.25 seconds with an overshoot of 1.15.
        ani.Append(this.popupPanel.transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack, 1.15f));
        ani.OnComplete(()=>
        {
            this.isPopupMoving = false;
        });

        base.ShowPopup();

        // Runs for i = 1 and 2, giving chef ids 101 and 102 for both Chef.Create and the table
        // lookups below.
        for (int i = 1; i <= 2; ++i)
        {
            Chef chef = Chef.Create(100 + i);
            Text name = null;
            Text skill = null;

            switch (i)
            {
                case 1:
                    chef.transform.SetParent(chefPos1.transform);
                    // The negative x scale mirrors the first chef so it faces the other way; both
                    // chefs are scaled by 80.
                    chef.transform.localScale = new Vector2(-80.0f, 80);
                    name = chefName1;
                    skill = chefSkill1;
                    break;
                case 2:
                    chef.transform.SetParent(chefPos2.transform);
                    chef.transform.localScale = Vector2.one * 80.0f;
                    name = chefName2;
                    skill = chefSkill2;
                    break;
            }
            chef.transform.localPosition = Vector3.zero;
            chef.SetSortingOrder(10, "PopupUI");
            YATAI.Common.SetLanguageText(name, YATAI.GET.TABLE().GetText(YATAI.GET.TABLE().GetChefTableData(100 + i).GetName()), false, false);
            YATAI.Common.SetLanguageText(skill, YATAI.GET.TABLE().GetChefSkillDescText(YATAI.GET.TABLE().GetChefTableData(100 + i).GetActiveSkillIndex()), false, false);
        }

        YATAI.Common.SetLanguageText(pigName, "PigBankName", true, false);
        YATAI.Common.SetLanguageText(pigExplain, "PigBankExplain", true, false);
        YATAI.Common.SetLanguageText(premiumPackageExplainText, "PremiumPackageExplain", true, false);
        // Joins the localized purchase label with the price string from IAPManager, so the
        // finished text is passed with its key flag false.
        YATAI.Common.SetLanguageText(this.purchaseButtonText, YATAI.GET.TABLE().GetText("PremiumPackagePurchase") + " " + IAPManager.GetInstance().GetPrice(enIAPGoodsType.PREMIUM_PACKAGE), false, false);
        if (YATAI.Common.GetOSType() == YATAI.enOSType.IOS)
        {
            restoreButton.gameObject.SetActive(true);
            YATAI.Common.SetLanguageText(restoreButtonText, "PremiumPackageRestore", true, false);
        }
        else
        {
            // With the restore button hidden, the purchase button moves to x = 0 and keeps its
            // height and depth.
            Vector3 purchaseButtonPos = this.purchaseButton.transform.localPosition;
            this.purchaseButton.transform.localPosition = new Vector3(0.0f, purchaseButtonPos.y, purchaseButtonPos.z);
            restoreButton.gameObject.SetActive(false);
        }
        
        // Test buttons stay visible only in debug builds.
        if (YATAI.Common.IS_DEBUG_BUILD == false)
        {
            testButtons.SetActive(false);
        }
        

        LogSender.GALogPPMenuOpen();
    }

    public override void ClosePopup()
    {
        if (isPopupMoving == true)
            return;
        SoundManager.GetInstance().PlaySE(UISEIndex.Button);

        Sequence ani = DOTween.Sequence();
        // Shrinks the panel with a matching back ease and calls the base close only after the
        // tween ends.
        ani.Append(this.popupPanel.transform.DOScale(0.0f, 0.25f).SetEase(Ease.InBack, 1.15f));
        ani.AppendCallback(()=>
        {
            base.ClosePopup();
        });

        // Runs as soon as closing starts, before the shrink animation finishes, so
        // ApplyPremiumPackageBuy is called while the popup is still on screen.
        StageSelectScene.GetInstance().ApplyPremiumPackageBuy();
    }

    public void OnClickPurchase()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button);
        if (IAPManager.GetInstance().CanPurchase() == false)
        {
            YATAI.Common.ShowNetworkErrorPopup();
            return;
        }

        string text = YATAI.GET.TABLE().GetText("PremiumPackageBuyConfirm");
        string[] buttonText = new string[] { YATAI.GET.TABLE().GetText("Buy"), YATAI.GET.TABLE().GetText("CommonCancel") };
        // The first action starts the purchase; the cancel button's entry is null, so it has no
        // action.
        System.Action[] buttonAction = new System.Action[2]
        {
            delegate ()
            {
                IAPManager.GetInstance().DoPurchase(enIAPGoodsType.PREMIUM_PACKAGE, this);
            },
            null
        };
        CommonPopup.Create(text, buttonText, buttonAction);
    }

    public void OnClickRestore()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button);
        if (IAPManager.GetInstance().CanPurchase() == false)
        {
            YATAI.Common.ShowNetworkErrorPopup();
            return;
        }

        string text = YATAI.GET.TABLE().GetText("RestoreConfirm");
        string[] buttonText = new string[] { YATAI.GET.TABLE().GetText("PremiumPackageRestore"), YATAI.GET.TABLE().GetText("CommonCancel") };
        // Same confirmation layout as the purchase flow, with the restore request as the first
        // action.
        System.Action[] buttonAction = new System.Action[2]
        {
            delegate ()
            {
                IAPManager.GetInstance().DoRestore(this);
            },
            null
        };
        CommonPopup.Create(text, buttonText, buttonAction);
    }

    public void OnTestButtonTap(int buttonIndex)
    {
    }
}
