/*
 * Places three star markers along a score bar and slides the bar to show progress. Initiate must
 * run first, since SetCurValue uses the maxValue and text it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarGuage : MonoBehaviour {

	public Image[] starImages;
	public Image[] emptyStarImages;
	public Text nextText;
	public Image bar;

	private ClearCondition clearCondition;
	private int maxValue;
	private Vector3 baseBarPos;
	private string nextString;

	public void Initiate(ClearCondition condition) {
		clearCondition = condition;
		baseBarPos = bar.gameObject.transform.localPosition;

		// The third threshold fills the whole bar.
		maxValue = clearCondition.value[2];
		var basePos = starImages [0].transform.localPosition;
		var barSpriteWidth = bar.sprite.rect.size.x;
		for (int i = 0; i < 3; ++i) {
			var proportion = (clearCondition.value [i] * 100f) / maxValue;
			// Maps the threshold onto a bar centred at 0, shifted left by half a star width: with
			// width 400 and thresholds 1000, 2000 and 3000, the first star sits at 133.3 - 200 -
			// half a star width.
			var xPos = proportion * 0.01f * barSpriteWidth - (barSpriteWidth * 0.5f) - (starImages[0].sprite.rect.size.x * 0.5f);
			starImages [i].transform.localPosition = new Vector3 (xPos, basePos.y, basePos.z);
			emptyStarImages [i].transform.localPosition = new Vector3 (xPos, basePos.y, basePos.z);
			starImages [i].gameObject.SetActive (false);
		}

		nextString = YATAI.GET.TABLE ().GetText ("UIText_Play_StarGuageNext");
		SetCurValue (0, 0);
	}

	public void SetCurValue(int newValue, int starNumber) {
		var barSpriteWidth = bar.sprite.rect.size.x;
		var proportion = (newValue * 100f) / maxValue;
		if (proportion > 100f) {
			proportion = 100f;
		}
		// Slides the bar left so the visible part matches progress: 0% gives -width and 100% gives
		// 0. Stars are only switched on here, never off.
		var xPos = proportion * 0.01f * barSpriteWidth - barSpriteWidth;
		bar.transform.localPosition = new Vector3 (xPos, baseBarPos.y, baseBarPos.z);

		for (int i = 0; i < starNumber; ++i) {
			starImages [i].gameObject.SetActive (true);
		}

		if (starNumber < 3) {
			nextText.text = string.Format (nextString, clearCondition.value [starNumber]);
		} else {
			nextText.gameObject.SetActive (false);
		}
	}
}
