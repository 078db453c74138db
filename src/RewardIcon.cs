/*
 * Instantiates a reward icon prefab; Initiate sets its sprite from the reward and its label to the
 * reward amount, and the caller positions it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardIcon : MonoBehaviour {

	public Text amountText;

	private RewardIcon() {
	}

	private Image iconImage;

	public static RewardIcon Create(YATAI.Reward reward) {
		var go = GameObject.Instantiate(Resources.Load("Prefab/CoreGame/PlayUI/RewardIcon")) as GameObject;
		RewardIcon rewardIcon = go.GetComponent<RewardIcon> ();
		rewardIcon.Initiate (reward);
		return rewardIcon;
	}

	public void Initiate(YATAI.Reward reward) {
		iconImage = gameObject.GetComponent<Image> ();
		iconImage.sprite = YATAI.Common.LoadRewardIcon(reward);
		amountText.text = string.Format ("{0}", reward.amount);
	}
}
