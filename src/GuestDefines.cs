/*
 * Fixed guest timings in seconds, spacing, and the maximum number of angry steps.
 */
using UnityEngine;


public class GuestDefines
{
	public const float INIT_POSITION_GAP = 1.0f;
	public const float APPEAR_TIME = 1.0f;
	public const float MOVE_TO_COUNTER_TIME = 0.8f;
	public const float SIT_COUNTER_TIME = 0.5f;
	public const int ANGRY_STEP_MAX = 3;
	public const float BASE_WAITING_TIME = 13.0f;
	public const float EATING_TIME = 1.5f;
}
