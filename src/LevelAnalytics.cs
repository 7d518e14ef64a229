/*
 * Sends level start and level completion events to Unity Analytics, both carrying the current
 * chapter from PlayerStatsManager. Only the event name differs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class LevelAnalytics : MonoBehaviour
{
    public void SendLevelStartAnalytics()
    {
        string eventName = "level_start";
        
        // The chapter is read at send time, so it must already be set for the level being
        // reported.
        Dictionary<string,object> eventParameters = new Dictionary<string, object> {
            { "current_chapter", PlayerStatsManager.Instance.CurrentChapter }
        };

        Analytics.CustomEvent(eventName, eventParameters);
    }

    public void SendLevelEndAnalytics()
    {
        string eventName = "level_complete";
        
        Dictionary<string, object> eventParameters = new Dictionary<string, object> {
            { "current_chapter", PlayerStatsManager.Instance.CurrentChapter }
        };

        Analytics.CustomEvent(eventName, eventParameters);
    }
}
