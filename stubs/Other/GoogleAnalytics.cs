// Stand-in for the GoogleAnalytics component (an analytics plug-in): logs what it is sent, prefixed "GA: ".
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public string appVersion;

    public void LogScreen(string title) { Debug.Log("GA: screen " + title); }
    public void LogEvent(string eventName, string eventLabel) { Debug.Log("GA: event " + eventName + " " + eventLabel); }
    public void LogEventValue(string eventName, int value) { Debug.Log("GA: event " + eventName + " value " + value); }
}
