/*
 * Queues the achievement numbers won during play and shows them as popups one at a time.
 * WinAchievement appends to achievementsWon. CheckForWonAchievements takes the head of the queue,
 * marks it in the saved stats, saves, shows the matching image and localized texts, sends
 * analytics and then dequeues it. The close button animates the popup out and, after the animator
 * state's length, shows the next achievement or, once the queue is empty, hands over to the Dupin
 * report popup. Instance is set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsWinner : MonoBehaviour {

    public static AchievementsWinner Instance;

    /// <summary>
    /// Used as a first-in, first-out queue. Each value indexes both playerStats.achievemenents and
    /// achievementImages, so it must be valid for both.
    /// </summary>
    public List<int> achievementsWon = new List<int>();

    public GameObject achievementPopOut;
    public GameObject achievementBackground;
    public GameObject[] achievementImages;
    public Text textAchievementTitle;
    public Text textAchievementDescription;

    private Animator popOutAnimator;

    public Sound achievementWinSound;

    /// <summary>
    /// Only the head entry is read, and nothing in this class removes entries from the list.
    /// </summary>
    public List<int> dupinWinnerList = new List<int>();
    private DupinWinner dupinWinner;

    private AnalyticsManager analyticsManager;

    // Use this for initialization
    void Awake () {
        Instance = this;
        analyticsManager = FindObjectOfType<AnalyticsManager>();
    }

    private void Start()
    {
        if(achievementPopOut)
        {
            popOutAnimator = achievementPopOut.GetComponent<Animator>();
        }
    }

    public void WinAchievement(int achievementNumber)
    {
        achievementsWon.Add(achievementNumber);
    }

    public void CheckForWonAchievements()
    {
        if (achievementsWon.Count > 0)
        {
            if (achievementWinSound.clip)
            {
                SoundManager.Instance.PlayFxSound(achievementWinSound);
            }

            PlayerStatsManager.Instance.playerStats.achievemenents[achievementsWon[0]] = true;
            PlayerStatsManager.Instance.SavePlayerData();
            achievementPopOut.SetActive(true);
            achievementBackground.SetActive(true);
            for (int i = 0; i < achievementImages.Length; ++i)
            {
                if (i == achievementsWon[0])
                {
                    achievementImages[i].SetActive(true);
                }
                else
                {
                    achievementImages[i].SetActive(false);
                }
            }
            // The localization keys end with the achievement number, so achievement 3 reads
            // "Title_achievement3" and "Text_achievement3".
            textAchievementTitle.text = I2.Loc.ScriptLocalization.Get("Title_achievement" + achievementsWon[0]);
            textAchievementDescription.text = I2.Loc.ScriptLocalization.Get("Text_achievement" + achievementsWon[0]);
            SendAchievementAnalytics(achievementsWon[0]);

            // Dequeues last, because every line above still reads achievementsWon[0].
            achievementsWon.RemoveAt(0);
        }
        else
        {
            CheckForDupin();
        }
    }

    public void CheckFromCloseButton()
    {
        popOutAnimator.SetBool("Out", true);
        // Each delay is the length of the animator's current state on layer 0 at the moment of the
        // click.
        Invoke("OffPopOut", popOutAnimator.GetCurrentAnimatorStateInfo(0).length);
        // The queue is checked at click time, so anything won while the popup was open is still
        // shown next.
        if(achievementsWon.Count != 0)
        {
            Invoke("CheckForWonAchievements", popOutAnimator.GetCurrentAnimatorStateInfo(0).length);
        }
        else
        {
            Invoke("CheckForDupin", popOutAnimator.GetCurrentAnimatorStateInfo(0).length);
        }
    }

    private void OffPopOut()
    {
        achievementPopOut.SetActive(false);
        achievementBackground.SetActive(false);
    }

    private void CheckForDupin()
    {
        dupinWinner = FindObjectOfType<DupinWinner>();
        // Looks up the DupinWinner on every call, and does nothing when the scene has none or the
        // list is empty.
        if (dupinWinner != null && dupinWinnerList.Count > 0)
        {
            dupinWinner.WinDupin(dupinWinnerList[0]);
        }
    }

    private void SendAchievementAnalytics(int achievementNumber)
    {
        if (analyticsManager != null)
        {
            analyticsManager.SendAchievementCustomEvent(achievementNumber);
        }
    }
}
