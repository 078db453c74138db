/// <summary>
/// Holds Spine animation names as two-entry arrays. Waiter reads only index 1 of WALK and COOK, the
/// fl_ entries. EAT and EVENTJOY repeat one name in both slots.
/// </summary>
public class WaiterAniName {
    public WaiterAniName() {
    }

    public static string[] IDLE = { "fr_idle", "fl_idle" };
    public static string[] WALK = { "fr_walk", "fl_walk" };
    public static string[] EAT = { "ev_eat", "ev_eat" };
    public static string[] SIT = { "fr_sit", "fl_sit" };
    public static string[] CRY = { "fr_cry", "fl_cry" };
    public static string[] JOY = { "fr_joy", "fl_joy" };
    public static string[] JOYSMALL = { "fr_joysmall", "fl_joysmall" };
    public static string[] COOK = { "fr_cook", "fl_cook" };
    public static string[] COOKUP = { "rr_cook", "rl_cook" };
    public static string[] EVENTJOY = { "ev_joy", "ev_joy" };
}
