// Stand-in for the UniClipboard plugin (global namespace): the device's clipboard is a static string, cleared by Host.Reset.
public class UniClipboard
{
    static string text = "";

    static UniClipboard()
    {
        UnityEngine.Host.Resetting += () => text = "";
    }

    public static void SetText(string str)
    {
        UnityEngine.Debug.Log("[UniClipboard] SetText " + str);
        text = str;
    }

    public static string GetText()
    {
        return text;
    }
}
