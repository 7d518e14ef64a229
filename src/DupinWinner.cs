/*
 * Shows the popup when a Dupin report is unlocked; AchievementsWinner.CheckForDupin calls WinDupin
 * with the first entry of its list. WinDupin plays the sound if a clip is set, sets the report's
 * flag in playerStats and saves, then shows the popup, the background, the matching image and the
 * localized title. HideDupinPanel plays the "Out" animation and hides the popup and background
 * after the current state's length.
 */
using UnityEngine;
using UnityEngine.UI;

public class DupinWinner : MonoBehaviour {

    public static DupinWinner Instance;

    public GameObject dupinBackground;
    public GameObject dupinPopOut;
    public GameObject[] dupinImages;
    private Animator dupinAnimator;

    public Text textDupinTitle;

    public Sound dupinWinSound;

    // Use this for initialization
    void Awake () {
        Instance = this;
	}

    private void Start()
    {
        if(dupinPopOut)
        {
            dupinAnimator = dupinPopOut.GetComponent<Animator>();
        }  
    }

    public void WinDupin (int dupinNumber) {
        if (dupinWinSound.clip)
        {
            SoundManager.Instance.PlayFxSound(dupinWinSound);
        }
        // The index must be inside dupinReports, which the default data creates with nine entries
        // (0 to 8).
        PlayerStatsManager.Instance.playerStats.dupinReports[dupinNumber] = true;
        PlayerStatsManager.Instance.SavePlayerData();
        dupinPopOut.SetActive(true);
        dupinBackground.SetActive(true);
        for (int i = 0; i < dupinImages.Length; ++i)
        {
            if (i == dupinNumber)
            {
                dupinImages[i].SetActive(true);
            }
            else
            {
                dupinImages[i].SetActive(false);
            }
        }
        textDupinTitle.text = I2.Loc.ScriptLocalization.Get("Dupin_Title_" + GetDupinName(dupinNumber));

    }

    public void HideDupinPanel()
    {
        dupinAnimator.SetBool("Out", true);
        Invoke("OffPopOut", dupinAnimator.GetCurrentAnimatorStateInfo(0).length);
    }

    private void OffPopOut()
    {
        dupinPopOut.SetActive(false);
        dupinBackground.SetActive(false);
    }

    /// <summary>
    /// Must give the same suffixes as DupinManager.GetDupinName so both screens use the same
    /// localization keys.
    /// </summary>
    string GetDupinName(int dupinIndex)
    {
        switch (dupinIndex)
        {
            case 0: return "reddeath";
            case 1: return "inmateria";
            case 2: return "london";
            case 3: return "fish";
            case 4: return "smoke";
            case 5: return "doctor";
            case 6: return "bomb";
            case 7: return "laudano";
            case 8: return "feather";
            default: return "";
        }
    }
}
