/*
 * Runs the mission popup as a state machine that starts once the popup's scale-in tween completes.
 * CHECKNEW fills empty rows with new missions. CHECKCLEAR pays out cleared missions and animates
 * them away. MOVESLOT shifts the remaining slots up into gaps and returns to CHECKNEW. A pass with
 * no clear ends in SHOW, the only state that enables the close button. Each state waits until no
 * slot reports IsMoving before changing. Slots write themselves into the slots array through
 * SetMissionSlot as they move or are destroyed, so the array is the shared record of which row
 * holds what.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using YATAI;

public enum enMissionMenuState { CHECKNEW, CHECKCLEAR, MOVESLOT, SHOW }

public class MissionMenu : BasePopup {
	public GameObject popupPanel;
	public Image[] slotPos;
	public Text eggCoinText;
	public Button closeButton;

	private StateMachine<enMissionMenuState> FSM = new StateMachine<enMissionMenuState>();

	private MainMenu mainMenu;
	private MissionSlot[] slots;

	private bool isPopupMoving;
	private bool noClearedMission;

	private StageSelectScene stageSelectScene;

	public enMissionMenuState GetCurState()
	{
		return FSM.GetCurState().GetState();
	}

	public void Update()
	{
		// ShowPopup raises this flag before the open tween and clears it on completion. Because of
		// that, the machine is not updated before SetInitState gives it a state.
		if (isPopupMoving)
			return;

		FSM.UpdateState();
	}

	public void SetMissionSlot(int slotIndex, MissionSlot slot)
	{
		slots[slotIndex] = slot;
	}

	public static MissionMenu Create(MainMenu _main, StageSelectScene scene)
	{
		MissionMenu menu = ((GameObject)Instantiate(Resources.Load("Prefab/MainMenu/UIMissionMenu"))).GetComponent<MissionMenu>();
		menu.mainMenu = _main;

		// stageSelectScene is assigned after ShowPopup, but it is only read in ClosePopup's
		// callback.
		menu.ShowPopup();
		menu.stageSelectScene = scene;

		return menu;
	}

	public override void ShowPopup()
	{
		Canvas canvas = gameObject.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = Camera.main;

		UpdateEggCoin();

		MakeSlots();

		closeButton.interactable = false;
		isPopupMoving = true;
		popupPanel.transform.localScale = Vector3.zero;

		Sequence showPopupSequence = DOTween.Sequence();
		// The panel scales from 0 to 1 in 0.25 s with an OutBack overshoot of 1.15. Completion
		// starts the machine in CHECKNEW.
		showPopupSequence.Append(popupPanel.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack, 1.15f)).
			OnComplete(()=> 
				{
					isPopupMoving = false;
					FSM.SetInitState(new CHECKNEWState(this));
				});

		base.ShowPopup();

		TutorialManager tutorialManager = TutorialManager.GetInstance();
		if (!tutorialManager.MissionMenuTutorial)
		{
			tutorialManager.StartMainMenuTutorial (enMainMenu_TutorialSectionName.MissionMenu);
		}
	}

	public void UpdateEggCoin()
	{
		eggCoinText.text = string.Format("{0}", DataManager.GetInstance().GetEggCoin());
	}

	public override void ClosePopup()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button);

		Sequence closePopupSequence = DOTween.Sequence();
		// The panel shrinks to 0 before base.ClosePopup runs in the appended callback.
		closePopupSequence.Append(popupPanel.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack, 1.15f));
		closePopupSequence.AppendCallback(()=>
			{
				// Counters and badges are rechecked after closing because cleared missions may have
				// changed the egg balance and the mission state.
				base.ClosePopup();
				stageSelectScene.CheckMissionBadge();
				mainMenu.UpdateResourcesAndBadges();
			});
	}

	public void MakeSlots()
	{
		// Rows without a mission stay null so CheckNewSlots can fill them. Saved missions take
		// rows in list order at slotPos[i], so slotPos needs an entry for each.
		slots = new MissionSlot[PlayDefine.CURRENT_MISSION_NUM];
		for (int i = 0; i < PlayDefine.CURRENT_MISSION_NUM; ++i)
			slots[i] = null;

		int index = 0;
		foreach (MissionPlayData playData in DataManager.GetInstance().GetCurMissionList())
		{
			slots[index] = MissionSlot.Create(playData, index);
			slots[index].transform.SetParent(popupPanel.transform);
			slots[index].transform.localScale = Vector3.one;
			slots[index].transform.localPosition = slotPos[index].transform.localPosition;
			++index;
		}
	}

	public void CheckNewSlots()
	{
		for (int i = 0; i < PlayDefine.CURRENT_MISSION_NUM; ++i)
		{
			if (slots[i] == null)
			{
				// When AddNewMission returns null, the row stays empty and the other rows are
				// still tried.
				MissionPlayData playData = DataManager.GetInstance().AddNewMission();
				if (playData == null)
					continue;

				slots[i] = MissionSlot.Create(playData, i);
				slots[i].StartMoveIn(this);
			}
		}

		// On the first pass the flag still holds its default false, so the info is sent then as
		// well.
		if (noClearedMission == false)
		{
			//NewMissionAppeared!
			GET.DATA().SendMissionInfo();
		}
	}

	public void CheckClearSlots()
	{
		//Assume no mission is cleared
		noClearedMission = true;

		//Check the value and clear slot
		foreach(MissionSlot slot in slots)
		{
			if (slot == null)
				continue;

			if (slot.GetPlayData().IsMissionCleared())
			{
				// The mission is cleared in data right away. The slot's exit animation grants the
				// reward later and empties its row, and the flag set here picks the next state.
				DataManager.GetInstance().ClearMission(slot.GetPlayData().index);
				slot.StartMoveOut(this);
				noClearedMission = false;

				LogSender.GALogMissionClear(slot.GetPlayData().index);
			}
		}//foreach
	}

	public void CheckMoveSlots()
	{
		// StartMoveUp rewrites the array at once, so later iterations see the new rows. With rows
		// [null, A, B], A moves to 0 and then B to 1. With [null, null, B], B jumps straight to 0.
		for (int i = 1; i < PlayDefine.CURRENT_MISSION_NUM; ++i)
		{
			if (slots[i] != null)
			{
				int targetRow = -1;

				//Move slot 2 up to slot 1, or slot 1 up to slot 0
				if (i == 2 && slots[0] == null)
				{
					targetRow = 0;
				}
				else if (slots[i-1] == null)
				{
					targetRow = i-1;
				}

				if (targetRow == -1)
					continue;

					slots[i].StartMoveUp(this, targetRow);
			}
		}
	}

	public class CHECKNEWState : BaseState<enMissionMenuState>
	{
		private MissionMenu owner;

		public CHECKNEWState(MissionMenu _owner)
		{
			owner = _owner;
			state = enMissionMenuState.CHECKNEW;
		}

		public override void EnterState()
		{
			owner.closeButton.interactable = false;
			owner.CheckNewSlots();
		}

		public override void ExitState()
		{
		}

		public override void UpdateState()
		{
			// Waits for the popup and every slot tween, including slots just sent in by
			// CheckNewSlots.
			if (!owner.isPopupMoving)
			{
				foreach (MissionSlot slot in owner.slots)
				{
					if (slot == null)
						continue;

					if (slot.IsMoving())
						return;
				}

				owner.FSM.ChangeState(new CHECKCLEARState(owner));
			}
		}
	}

	public class CHECKCLEARState : BaseState<enMissionMenuState>
	{
		private MissionMenu owner;

		public CHECKCLEARState(MissionMenu _owner)
		{
			owner = _owner;
			state = enMissionMenuState.CHECKCLEAR;
		}

		public override void EnterState()
		{
			owner.closeButton.interactable = false;
			owner.CheckClearSlots();
		}

		public override void ExitState()
		{
		}

		public override void UpdateState()
		{
			if (owner != null )
			{
				foreach (MissionSlot slot in owner.slots)
				{
					if (slot == null)
						continue;

					if (slot.IsMoving())
						return;
				}

				// With no clear the loop ends in SHOW. Otherwise the rows are compacted, and the
				// next CHECKNEW refills them and checks again, so new missions that are already
				// complete are cleared too.
				if (owner.noClearedMission)
					owner.FSM.ChangeState(new SHOWState(owner));
				else
					owner.FSM.ChangeState(new MOVESLOTState(owner));
			}
		}
	}

	public class MOVESLOTState : BaseState<enMissionMenuState>
	{
		private MissionMenu owner;

		public MOVESLOTState(MissionMenu _owner)
		{
			owner = _owner;
			state = enMissionMenuState.MOVESLOT;
		}

		public override void EnterState()
		{
			owner.closeButton.interactable = false;
			owner.CheckMoveSlots();
		}

		public override void ExitState()
		{
		}

		public override void UpdateState()
		{
			foreach (MissionSlot slot in owner.slots)
			{
				if (slot == null)
					continue;

				if (slot.IsMoving())
					return;
			}

			// Returns to CHECKNEW to refill the rows freed by cleared missions.
			owner.FSM.ChangeState(new CHECKNEWState(owner));
		}
	}	

	public class SHOWState : BaseState<enMissionMenuState>
	{
		private MissionMenu owner;

		public SHOWState(MissionMenu _owner)
		{
			owner = _owner;
			state = enMissionMenuState.SHOW;
		}

		public override void EnterState()
		{
			owner.closeButton.interactable = true;
		}

		public override void  ExitState()
		{
		}

		/// <summary>
		/// SHOW does nothing per frame, so the machine stays here until the popup closes.
		/// </summary>
		public override void  UpdateState()
		{
		}	
	}
}
