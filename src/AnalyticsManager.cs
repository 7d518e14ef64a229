/*
 * Reports gameplay milestones to Unity Analytics as custom events, each built from an event name
 * and a one-entry parameter dictionary. Achievement numbers are turned into fixed string names
 * before sending, while the level is sent as its raw number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// The level number goes out as an integer under "CurrentLevel" and is not mapped to a name.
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
        Dictionary<string, object> eventParameters = new Dictionary<string, object>() {
            {"Name", GetAchievementName(achievementNumber)}
            };
        Analytics.CustomEvent(eventName, eventParameters);
    }

    /// <summary>
    /// Maps level indexes 0 through 4 to fixed names. Any other value, including a negative one,
    /// yields an empty string.
    /// </summary>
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
    /// The int is matched against AchievementsEnum constants. A number with no matching case gives
    /// an empty string, and that is still sent as the Name parameter.
    /// </summary>
    private string GetAchievementName(int achievementNumber)
    {
        switch (achievementNumber)
        {
            case AchievementsEnum.TD_1:
                return "A_Lomos";
            case AchievementsEnum.TD_2:
                return "Avido_Lector";
            case AchievementsEnum.TD_3:
                return "Rata_Biblioteca";
            case AchievementsEnum.LAUDANO_SMELLERS:
                return "Adicto_Laudano";
            case AchievementsEnum.LAUDANO_FREAKS:
                return "Laudanomaniac";
            case AchievementsEnum.FISHY_ONE:
                return "Voy_Pesca";
            case AchievementsEnum.FISHY_TEN:
                return "Big_Fish";
            case AchievementsEnum.INKFOLKS_ONE:
                return "On_Fire";
            case AchievementsEnum.INKFOLKS_TEN:
                return "Mas_Rapido";
            case AchievementsEnum.TELLTALE_HEART:
                return "Leyenda";
        }
        return string.Empty;
    }
}
