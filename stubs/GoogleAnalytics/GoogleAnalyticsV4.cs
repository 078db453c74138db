// Stand-in for the Google Analytics v4 plugin (global namespace): a MonoBehaviour placed in the first scene, as in Unity,
// that becomes `instance` and survives scene loads; it only logs the screens and events it is asked to send.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LogScreen(string title)
    {
        Debug.Log("[GoogleAnalytics] LogScreen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log(string.Format("[GoogleAnalytics] LogEvent {0} / {1} / {2} / {3}", eventCategory, eventAction, eventLabel, value));
    }
}
