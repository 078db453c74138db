/*
 * Builds one toggle in the options menu's language list. Create loads the prefab and stores the
 * menu, then Initiate attaches it to the parent, sets its label from the text table and joins the
 * shared toggle group. Selecting it passes its language back to the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using YATAI;

public class LanguageButton : MonoBehaviour {
	public Text labelText;
	private enLanguageType languageType;
	private OptionMenu menu;

	public static LanguageButton Create(enLanguageType lang, GameObject parent, ToggleGroup toggleGroup, OptionMenu _menu) {
		LanguageButton result = ((GameObject)Instantiate(Resources.Load("Prefab/MainMenu/LanguageButton"))).GetComponent<LanguageButton>();
		result.menu = _menu;
		result.Initiate(lang, parent, toggleGroup);

		return result;
	}

	void Initiate(enLanguageType lang, GameObject _parent, ToggleGroup _toggleGroup) {
		transform.SetParent(_parent.transform);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		languageType = lang;
		// The key pads the enum's integer value to three digits, so a value of 7 looks up
		// "LangName007".
		labelText.text = GET.TABLE().GetText(string.Format("LangName{0:000}", (int)languageType));

		if( languageType == enLanguageType.AR_XA ) {
			labelText.text = EasyAlphabetArabic.EasyArabicCore.CorrectString(labelText.text);
		}

		GetComponent<Toggle>().group = _toggleGroup;
	}

	public void OnSelectLanguage() {
		menu.OnClickLanguageButton(languageType);
	}
}
