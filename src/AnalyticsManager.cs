using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Sends custom analytics events; the event and parameter names are the keys the data is grouped
/// by.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// The level goes out as its raw number under "CurrentLevel".
    /// </summary>
    public void SendFinalLevelCustomEvent(int currentLevel)
    {
        string eventName = "LevelPassed";
        Dictionary<string, object> eventParameters = new Dictionary<string, object>() {
            {"CurrentLevel", currentLevel}
            };
        Analytics.CustomEvent(eventName, eventParameters);
    }

    public void SendAchievementCustomEvent(int achievementNumber)
    {
        string eventName = "AchievementWin";
        // The achievement is reported by name, not by number.
        Dictionary<string, object> eventParameters = new Dictionary<string, object>() {
            {"Name", GetAchievementName(achievementNumber)}
            };
        Analytics.CustomEvent(eventName, eventParameters);
    }

    private string GetLevelName(int currentLevel) 
    {
        switch (currentLevel)
        {
            case 0:
                return "Paris";
            case 1:
                return "London";
            case 2:
                return "Sea";
            case 3:
                return "Maelstrom";
            case 4:
                return "Castle";
        }
        return string.Empty;
    }

    /// <summary>
    /// Maps achievement numbers 0 to 9 to the identifiers sent as "Name". Any other number yields
    /// an empty string. Changing a string changes the value reported for that achievement.
    /// </summary>
    private string GetAchievementName(int achievementNumber)
    {
        switch (achievementNumber)
        {
            case 0:
                return "A_Lomos";
            case 1:
                return "Avido_Lector";
            case 2:
                return "Rata_Biblioteca";
            case 3:
                return "Adicto_Laudano";
            case 4:
                return "Laudanomaniac";
            case 5:
                return "Voy_Pesca";
            case 6:
                return "Big_Fish";
            case 7:
                return "On_Fire";
            case 8:
                return "Mas_Rapido";
            case 9:
                return "Leyenda";
        }
        return string.Empty;
    }
}
