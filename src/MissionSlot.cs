/*
 * Shows one mission row in the mission popup. Initiate fills the description, reward icon, reward
 * amount and progress from the mission table. StartMoveIn, StartMoveOut and StartMoveUp animate
 * entering, leaving and moving to a higher row. Each sets moving true until its tween ends, which
 * the menu's states wait on. StartMoveOut and StartMoveUp also update the menu's slots array
 * through SetMissionSlot.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using YATAI;

public class MissionSlot : MonoBehaviour {
	public Text descText;
	public Text curValueText, rewardAmountText;
	public Image rewardIcon;
	public GameObject stampPos;

	private int slotIndex;
	private MissionPlayData playData;

	private bool moving = false;

	public MissionPlayData GetPlayData()
	{
		return playData;
	}

	public bool IsMoving()
	{
		return moving;
	}

	public static MissionSlot Create(MissionPlayData data, int _slotIndex)
	{
		MissionSlot slot = ((GameObject)Instantiate(Resources.Load("Prefab/MainMenu/MissionSlot"))).GetComponent<MissionSlot>();
		slot.Initiate(data, _slotIndex);
		return slot;
	}

	public void Initiate(MissionPlayData data, int _slotIndex)
	{
		slotIndex = _slotIndex;
		playData = data;

		MissionTableData missionData = TableManager.GetInstance().GetMissionTableData(data.index);
			
		Common.SetLanguageText(descText, Common.MakeMissionDescString(missionData), false);
		rewardIcon.sprite = Common.LoadRewardIcon(missionData.GetReward());
		rewardAmountText.text = string.Format("{0}", missionData.GetReward().amount);
		// Progress of 3 against a target of 10 shows as "(3/10)".
		curValueText.text = string.Format("({0}/{1})", data.value, missionData.GetValue());
	}

	public void StartMoveIn(MissionMenu menu)
	{
		moving = true;

		Vector3 position = menu.slotPos[slotIndex].transform.localPosition;

		transform.SetParent(menu.popupPanel.transform);
		transform.localScale = Vector3.one;
		// The slot enters from x 740 at its row's height and bounces to -6 over 1 s.
		transform.localPosition = new Vector3(740f, position.y, position.z);
		transform.DOLocalMoveX(-6f, 1f).SetEase(Ease.OutBounce).OnComplete(()=>{moving = false;});
	}

	public void StartMoveOut(MissionMenu menu)
	{
		moving = true;
		ClearStampEffect.CreateEffect(stampPos.transform.position, 100, gameObject);

		Sequence seq = DOTween.Sequence();
		// After one second the reward effect plays, the reward is granted and the menu's egg
		// counter is refreshed.
		seq.AppendInterval(1f);
		seq.AppendCallback(
						() => 
						{
							Reward rewardData = GET.TABLE().GetMissionTableData(playData.index).GetReward();
							ResourceGetEffect.CreateEffect(transform.position, rewardData, null, 0.45f)
										.SetSortingOrder(40, "PopupUI");

							GET.DATA().GetReward(rewardData);
							menu.UpdateEggCoin();

							//AF Log
							LogSender.AFLogMission(playData.index);
							
							Sequence seq2 = DOTween.Sequence();
							seq2.AppendInterval(0.5f);
							// The slot slides to -740 after a 0.5 s pause. Its row is emptied only
							// after that, so the menu treats it as moving the whole time.
							seq2.Append(transform.DOLocalMoveX(-740f, 1f).SetEase(Ease.OutBounce));
							seq2.AppendCallback(
										()=> 
										{
											menu.SetMissionSlot(slotIndex, null);
											transform.SetParent(null);
											Destroy(gameObject);
											moving = false;
										});
						});
	}

	public void StartMoveUp(MissionMenu menu, int targetRow)
	{
		moving = true;
		// Clears the old row before claiming the target row, then keeps the target row as the
		// slot's row for later moves.
		menu.SetMissionSlot(slotIndex, null);
		menu.SetMissionSlot(targetRow, this);
		slotIndex = targetRow;

		// Only world y changes: the slot moves to the target row's height in 0.15 s.
		transform.DOMoveY(menu.slotPos[targetRow].transform.position.y, 0.15f).OnComplete(()=>{moving = false;});
	}
}
