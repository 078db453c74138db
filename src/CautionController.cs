/*
 * Fills a caution panel's message and button label from language keys, and runs the stored
 * callback when the button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CautionController : MonoBehaviour
{
    public Text message;
    public Text buttonText;

    [HideInInspector]
    public System.Action callback = null;

    public void CreateCautionView(string messageKey, string buttonTextKey, System.Action callback) {
        YATAI.Common.SetLanguageText(message, messageKey);
        YATAI.Common.SetLanguageText(buttonText, buttonTextKey);

        this.callback = callback;
    }

    public void OnClick() {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button);
        // callback stays null until CreateCautionView has run.
        callback();
    }
}
