/*
 * Popup that offers an ad to refill a lacking resource. Create stores the resource, the entrance
 * and an optional close callback, puts the popup at sorting order 100 on PopupUI and shows it.
 * ShowPopup picks the coin or egg reward, lays out text by entrance, sets the ad button's cooldown
 * and scales the panel in. The close button shrinks the panel before closing and calling the
 * callback. ShowAds closes at once, then either shows a network error and calls the callback or
 * requests the ad and hands the callback on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using YATAI;

public class ResourceLackPopup : BasePopup {
	public GameObject popupPanel;
	public GameObject message1;
	public GameObject message2;
	
	public Text messageText1;
	public Text messageText2;
	public Text submessageText;
	
	public Text adButtonText;
	public Text closeButtonText;

	public ShowAdsCoolTimeButton adButton;
	
	private enResourceType resourceType;
	private System.Action closeCallback;
	private enLackPopupEntrance entrance;
	private int entranceIndex;
	
	public static ResourceLackPopup Create(enResourceType resource, System.Action closeCallback = null, enLackPopupEntrance _entrance = enLackPopupEntrance.UNKNOWN, int _entranceIndex = 0)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Common/Popup/ResourceLackPopup"));
		ResourceLackPopup popup = obj.GetComponent<ResourceLackPopup>();
		
		popup.resourceType 	= resource;
		popup.closeCallback = closeCallback;
		popup.entrance 		= _entrance;
		popup.entranceIndex = _entranceIndex;
		// Sorting is set before ShowPopup runs.
		popup.SetSortingOrder(100, "PopupUI");
		
		popup.ShowPopup();
		
		return popup;
	}

	public override void ShowPopup()
	{
		Canvas canvas = this.gameObject.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = UnityEngine.Camera.main;

		string message;
		string submessage;

		// Any resource other than COIN uses the egg reward.
		Reward reward = (resourceType == enResourceType.COIN) ? AdsManagerDefine.COINPOPUP_REWARD: AdsManagerDefine.EGGPOPUP_REWARD;
		
		// Display entrances show one line with the reward amount. Menu, item, upgrade and gate
		// entrances show a lack message with the ad offer beneath it. UNKNOWN matches no case, so
		// the message objects keep their prefab state.
		switch(this.entrance)
		{
		case enLackPopupEntrance.EGGDISPLAY:
			message1.gameObject.SetActive(true);
			message2.gameObject.SetActive(false);
			
			// The text looked up is a format string whose {0} receives reward.amount.
			message = string.Format(GET.TABLE().GetText("WatchAdsGetEgg"), reward.amount);
			Common.SetLanguageText(messageText1, message, false);
			break;
		case enLackPopupEntrance.COINDISPLAY:
			message1.gameObject.SetActive(true);
			message2.gameObject.SetActive(false);
			
			message = string.Format(GET.TABLE().GetText("WatchAdsGetCoin"), reward.amount);
			Common.SetLanguageText(messageText1, message, false);
			break;
		case enLackPopupEntrance.EGGMENU:
			message1.gameObject.SetActive(false);
			message2.gameObject.SetActive(true);
			// A text key is passed here with true, whereas the already formatted strings are
			// passed with false.
			Common.SetLanguageText(messageText2, "NotEnoughEgg", true);
			
			submessage = string.Format(GET.TABLE().GetText("WatchAdsGetEgg"), reward.amount);
			Common.SetLanguageText(submessageText, submessage, false);
			
			break;
		case enLackPopupEntrance.PLAYITEM:
		case enLackPopupEntrance.UPGRADE:
		case enLackPopupEntrance.GATE:
			message1.gameObject.SetActive(false);
			message2.gameObject.SetActive(true);
			Common.SetLanguageText(messageText2, "NotEnoughCoin", true);
			
			submessage = string.Format(GET.TABLE().GetText("WatchAdsGetCoin"), reward.amount);
			Common.SetLanguageText(submessageText, submessage, false);
			
			break;
		}
		
		Common.SetLanguageText(adButtonText, "WatchButton", true);
		
		// The cooldown shown on the button comes from AdsManager for this resource type.
		adButton.SetCoolTime(AdsManager.GetInstance().GetAdsCoolTime(resourceType));
		Common.SetLanguageText(closeButtonText, "PopupClose", true);
		
		popupPanel.transform.localScale = Vector3.zero;
		
		Sequence seq = DOTween.Sequence();
		// The panel opens in 0.15 s and shrinks over 0.25 s on close.
		seq.Append(popupPanel.transform.DOScale(1f, 0.15f).SetEase(Ease.OutBack, 1.15f));
		
		base.ShowPopup();
	}

	public override void ClosePopup()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		
		Sequence seq = DOTween.Sequence();
		seq.Append(popupPanel.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack, 1.15f));
		// The callback runs only after the shrink finishes and the base close has run.
		seq.AppendCallback(()=>{
			base.ClosePopup();
			if(closeCallback != null)
			{
				closeCallback();
			}
		});
	}

	public void ShowAds()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		
		// The base close is called directly, so the popup disappears without the shrink tween.
		base.ClosePopup();
		
		// When ads cannot be requested, the caller is still notified through closeCallback after
		// the error popup.
		if(!AdsManager.GetInstance().CanRequestAds())
		{
			Common.ShowNetworkErrorPopup();
			
			if(closeCallback != null)
			{
				closeCallback();
			}
			
			return;
		}
		
		// For resource types other than COIN and EGGCOIN, unit stays NONE and is still passed to
		// RequestAd.
		enAdsUnit unit = enAdsUnit.NONE;
		
		if(resourceType == enResourceType.COIN)
		{
			unit = enAdsUnit.COINPOPUP;
		}
		else if(resourceType == enResourceType.EGGCOIN)
		{
			unit = enAdsUnit.EGGPOPUP;
		}
		
		// closeCallback is handed to RequestAd instead of being called here.
		AdsManager.GetInstance().RequestAd(unit, closeCallback, 0, entrance, entranceIndex);
	}
}
