/*
 * Builds a modal popup from a prefab with either one message or a message plus a submessage, and
 * one to three buttons. The two Create overloads store either plain callbacks or argument
 * callbacks with a parallel argument array. ShowPopup scales the panel in, applies sorting, picks
 * the message layout and fills the button labels. OnClick runs the callback at the button's index,
 * then shrinks the panel over 0.25 s before calling the base close.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using YATAI;

public class ErrorPopup : BasePopup {
	public GameObject popupPanel;
	public GameObject message1;
	public GameObject message2;
	public Text messageText1;
	public Text messageText2;
	public Text submessageText;
	public GameObject buttonGroup1;
	public GameObject buttonGroup2;
	public GameObject buttonGroup3;
	public Text[] buttonTextObjects;
	
	private string message;
	private string submessage;
	private string[] buttonText;
	private System.Action[] callbacks;
	private string layerName;
	private int layerOrder;
	
	/// <summary>
	/// Set only by the second Create. argList[i] is handed to argCallBacks[i], so both arrays must
	/// cover every button index.
	/// </summary>
	private System.Action<object>[] argCallBacks;
	private object[] argList;

	private ErrorPopup() {}

	public static ErrorPopup Create(string message, string submessage, string[] buttonText, System.Action[] callbacks, string layerName = "PopupUI", int layerOrder = 10)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Common/Popup/ErrorPopup"));
		ErrorPopup popup = obj.GetComponent<ErrorPopup>();
		
		popup.message		= message;
		popup.submessage	= submessage;
		popup.buttonText	= buttonText;
		popup.callbacks		= callbacks;
		popup.layerName		= layerName;
		popup.layerOrder	= layerOrder;
		
		popup.ShowPopup();
		
		return popup;
	}

	public static ErrorPopup Create(string message, string submessage, string[] buttonText, System.Action<object>[] argCallBacks, object[] args, string layerName = "PopupUI", int layerOrder = 10)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Common/Popup/ErrorPopup"));
		ErrorPopup popup = obj.GetComponent<ErrorPopup>();
		
		popup.message		= message;
		popup.submessage	= submessage;
		popup.buttonText	= buttonText;
		popup.argCallBacks	= argCallBacks;
		popup.argList 		= args;
		popup.layerName		= layerName;
		popup.layerOrder	= layerOrder;
		
		popup.ShowPopup();
		
		return popup;
	}

	public override void ShowPopup()
	{
		Canvas canvas = this.gameObject.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = UnityEngine.Camera.main;
		
		// Starting from zero lets the OutBack tween grow the panel to full size with a 1.15
		// overshoot.
		popupPanel.transform.localScale = Vector3.zero;
		
		Sequence seq = DOTween.Sequence();
		seq.Append(popupPanel.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack, 1.15f));
		
		base.ShowPopup();
		
		// Uses the layer values stored by Create; they default to PopupUI and 10.
		SetSortingOrder(layerOrder, layerName);

		// Only null selects the one-line layout; an empty submessage still picks the two-line
		// layout.
		if (submessage == null)
		{
			message1.gameObject.SetActive(true);
			message2.gameObject.SetActive(false);
			
			Common.SetLanguageText(messageText1, message, false);
		}
		else
		{
			message1.gameObject.SetActive(false);
			message2.gameObject.SetActive(true);
						
			Common.SetLanguageText(messageText2, message, false);	
			Common.SetLanguageText(submessageText, submessage, false);
		}
		
		SetButtonText();
	}

	public override void ClosePopup()
	{
		Sequence seq = DOTween.Sequence();
		seq.Append(popupPanel.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack, 1.15f));
		seq.AppendCallback(()=>{
			base.ClosePopup();
		});
	}

	void SetButtonText()
	{
		bool isError = false;

		// The label count chooses the button group. Any other count, including 0, hides all groups
		// and skips labelling, so the popup shows no buttons.
		switch(buttonText.Length)
		{
		case 1:
			buttonGroup1.SetActive(true);
			buttonGroup2.SetActive(false);
			buttonGroup3.SetActive(false);
			break;
		case 2:
			buttonGroup1.SetActive(false);
			buttonGroup2.SetActive(true);
			buttonGroup3.SetActive(false);
			break;
		case 3:
			buttonGroup1.SetActive(false);
			buttonGroup2.SetActive(false);
			buttonGroup3.SetActive(true);
			break;
		default:
			buttonGroup1.SetActive(false);
			buttonGroup2.SetActive(false);
			buttonGroup3.SetActive(false);
			isError = true;
			break;
		}
		
		if(!isError)
		{
			// Labels go in order to the text objects that are active in the hierarchy, so only the
			// shown group takes them. For example, with 2 labels, group 2's two texts receive
			// labels 0 and 1.
			int j = 0;
			for(int i = 0; i < buttonTextObjects.Length; i++)
			{
				if(buttonTextObjects[i].gameObject.activeInHierarchy)
				{
					Common.SetLanguageText(buttonTextObjects[i], buttonText[j], false);
					j++;
				}
			}
		}
	}

	/// <summary>
	/// buttonId indexes the callback arrays, so it must match label order. A null entry is skipped,
	/// but the popup still closes.
	/// </summary>
	public void OnClick(int buttonId)
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		
		if(callbacks != null)
		{
			var callback = callbacks[buttonId];
			
			if(callback != null)
			{
				callback();
			}				
		}
		else if(argCallBacks != null)
		{
			var argCallBack = argCallBacks[buttonId];
			
			if(argCallBack != null)
			{
				argCallBack(argList[buttonId]);
			}				
		}
		
		// Closing starts after the callback returns, so the callback runs while the popup is still
		// visible.
		ClosePopup();
	}
}
