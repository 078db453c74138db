using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Volume slider for the BGM or the SE. It starts at the saved volume and a moved value is heard
/// at once; the popup that owns it saves the value, or puts the saved volume back.
/// </summary>
public class SliderController : MonoBehaviour
{
	public Slider slider;

	private enSliderType sliderType;

	public static SliderController Create(Transform parent, enSliderType type)
	{
		SliderController controller = (Instantiate(Resources.Load("Prefab/Common/UI/SliderController")) as GameObject).GetComponent<SliderController>();
		controller.transform.SetParent(parent);
		controller.transform.localPosition = Vector3.zero;
		controller.transform.localScale = Vector3.one;
		controller.sliderType = type;
		controller.ResetValue();
		return controller;
	}

	/// <summary>
	/// Puts the slider back to the saved volume (and so the sound too, through OnValueChanged).
	/// </summary>
	public void ResetValue()
	{
		slider.value = (sliderType == enSliderType.BGM) ? YATAI.GET.DATA().GetCurBGMVolume() : YATAI.GET.DATA().GetCurSEVolume();
	}

	/// <summary>
	/// Slider の onValueChanged: plays the sound at the new volume without saving it.
	/// </summary>
	public void OnValueChanged()
	{
		if (sliderType == enSliderType.BGM)
		{
			SoundManager.GetInstance().SetBGMVolume(slider.value);
		}
		else
		{
			SoundManager.GetInstance().SetSEVolume(slider.value);
		}
	}
}
