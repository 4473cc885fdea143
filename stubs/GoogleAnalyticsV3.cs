// Stand-in for the analytics plug-in's GoogleAnalyticsV3 component (nothing is sent): each hit is logged.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public void LogScreen(string title) {
		Debug.Log("Analytics: screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
		Debug.Log("Analytics: event " + eventCategory + "/" + eventAction + " label \"" + eventLabel + "\" value " + value);
	}

	public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel) {
		Debug.Log("Analytics: timing " + timingCategory + "/" + timingName + " label \"" + timingLabel + "\" " + timingInterval);
	}
}
