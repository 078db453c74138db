/// <summary>
/// Animation name pairs for guests; each array has an fr and an fl variant.
/// </summary>
public class GuestAniName
{
    public static string[] IDLE = {"fr_idle", "fl_idle"};
    public static string[] WALK = { "fr_walk", "fl_walk" };
    public static string[] EAT = { "fr_eat" , "fl_eat" };
    public static string[] SIT = { "fr_sit", "fl_sit" };
}
