/*
 * Plays a take animation through the Animator: Play sets a bool parameter true, and OnStateExit
 * sets the "take" bool back to false once the "Base Layer.Take" state ends.
 */
using UnityEngine;

public class GachaEffectController : MonoBehaviour {

	private const string ANIMATION_STATE_NAME_TAKE = "Base Layer.Take";
	public const string ANIMATION_TRIGGER_NAME_TAKE = "take";

	private Animator animator;

	void Start () {
		// Until Start runs, Play would throw and the state callbacks return early.
		this.animator = this.GetComponent<Animator>();
	}

	public void Play(string triggerName) {
		// This sets a bool, not a trigger, so it stays true until OnStateExit clears it.
		this.animator.SetBool(triggerName, true);
	}

	#region Animation StateMachine Event

	public void OnStateEnter(AnimatorStateInfo stateInfo) {
		if (this.animator == null) {
			return;
		}

	}

	public void OnStateUpdate(AnimatorStateInfo stateInfo) {
		if (this.animator == null) {
			return;
		}
	}

	public void OnStateExit(AnimatorStateInfo stateInfo) {
		if (this.animator == null) {
			return;
		}

		// If state "Base Layer.Take", then reset trigger "take".
		if (stateInfo.fullPathHash == Animator.StringToHash(GachaEffectController.ANIMATION_STATE_NAME_TAKE)) {
			// This clears the bool Play set, ready for the next Play.
			this.animator.SetBool(GachaEffectController.ANIMATION_TRIGGER_NAME_TAKE, false);
		}
	}

	#endregion Animation StateMachine Event
}
