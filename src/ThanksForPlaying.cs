/*
 * Runs the final thanks screen. It starts menu music unless global sound is off and grants
 * TELLTALE_HEART on the first visit. On later visits it shows a localized rating box after 0.55
 * seconds. It sends the final-level analytics event when an AnalyticsManager is present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using PaperPlaneTools;

public class ThanksForPlaying : MonoBehaviour {
    public Sound buttonSound;

	// Use this for initialization
	void Start () {
        if (MenusMusicManager.Instance != null && !SoundManager.Instance.isGlobalSoundDisabled) {
            MenusMusicManager.Instance.PlayMusic();
        }

        // The rate box appears only when the achievement was already held, so the first visit
        // never shows it.
        if (!PlayerStatsManager.Instance.playerStats.achievemenents[AchievementsEnum.TELLTALE_HEART]) {
            AchievementsWinner.Instance.WinAchievement(AchievementsEnum.TELLTALE_HEART);
            AchievementsWinner.Instance.CheckForWonAchievements();
        } else {
            ShowRateBox();
        }

        if (FindObjectOfType<AnalyticsManager>()) {
            FindObjectOfType<AnalyticsManager>().SendFinalLevelCustomEvent(4);
        }
    }

    public void ShowRateBox() {
        StartCoroutine(ShowRateBoxCoroutine(0.55f));
    }

    IEnumerator ShowRateBoxCoroutine(float timeToWait) {
        yield return new WaitForSeconds(timeToWait);

        var title = ScriptLocalization.Get("Rate_game");
        var message = ScriptLocalization.Get("Rate_moment");
        var now = ScriptLocalization.Get("Rate");
        var later = ScriptLocalization.Get("Rate_later");

        RateBox.Instance.Show(title, message, now, later, null);
    }

    public void LoadMainMenu() {
        GameSceneManager.Instance.LoadSceneWithSound("MainMenu", buttonSound);
    }
}
