/*
 * Fills the achievements screen from saved player stats. Start copies the laudano, fish and ink
 * counters and the achievement flags out of PlayerStatsManager's playerStats, then SetUIElements
 * switches each icon pair and writes the progress texts. Each counter feeds two goals, shown as
 * "count/goal" and capped at the goal.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsManager : MonoBehaviour {

    public Text textLaudanoCounter;
    public Text textLaudanoCounter2;
    public Text textFishCounter;
    public Text textFishCounter2;
    public Text textInkCounter;
    public Text textInkCounter2;

    public GameObject[] achievementsIcons;
    public GameObject[] lockedAchievementsIcons;

    /// <summary>
    /// Holds the same array object as playerStats.achievemenents, because arrays are assigned by
    /// reference. achievementsIcons and lockedAchievementsIcons need at least as many entries, or
    /// the loop below throws.
    /// </summary>
    public bool[] achievements;

    private int laudanoCounter;
    private int fishCounter;
    private int inkCounter;

    // Use this for initialization
    void Start()
    {
        laudanoCounter = PlayerStatsManager.Instance.playerStats.laudanoCounter;
        fishCounter = PlayerStatsManager.Instance.playerStats.fishesCounter;
        inkCounter = PlayerStatsManager.Instance.playerStats.inkCounter;
        achievements = PlayerStatsManager.Instance.playerStats.achievemenents;
        SetUIElements();
    }

    //Change icons if are locked or not
    void SetUIElements()
    {
        //Reset achievements with data
        for (int i=0; i<achievements.Length; i++)
        {
            // Exactly one of the two icons for index i stays active: the unlocked icon when the
            // flag is set, otherwise the locked one.
            if(achievements[i] == true)
            {
                achievementsIcons[i].SetActive(true);
                lockedAchievementsIcons[i].SetActive(false);
            }
            else
            {
                achievementsIcons[i].SetActive(false);
                lockedAchievementsIcons[i].SetActive(true);
            }
        }

        //Set achievements counters
        if (laudanoCounter >= 15)
        {
            // Example: with laudanoCounter at 20 this shows "15/15", and the second goal below
            // shows "20/35".
            textLaudanoCounter.text = "15/15";
        }
        else
        {
            textLaudanoCounter.text = laudanoCounter.ToString() + "/15";
        }

        if(laudanoCounter >= 35)
        {
            textLaudanoCounter2.text = "35/35";
        }
        else
        {
            textLaudanoCounter2.text = laudanoCounter.ToString() + "/35";
        }

        if (fishCounter >= 15)
        {
            textFishCounter.text = "15/15";
        }
        else
        {
            textFishCounter.text = fishCounter.ToString() + "/15";
        }

        if (fishCounter >= 50)
        {
            textFishCounter2.text = "50/50";
        }
        else
        {
            textFishCounter2.text = fishCounter.ToString() + "/50";
        }

        if (inkCounter >= 5)
        {
            textInkCounter.text = "5/5";
        }
        else
        {
            textInkCounter.text = inkCounter.ToString() + "/5";
        }

        if (inkCounter >= 15)
        {
            textInkCounter2.text = "15/15";
        }
        else
        {
            textInkCounter2.text = inkCounter.ToString() + "/15";
        }
    }
}
