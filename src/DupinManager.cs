/*
 * Runs the Dupin report gallery. Start reads the report flags from playerStats, shows the unlocked
 * or locked icon for each report and sets its parent Button's enabled state to match. It also
 * caches the panel's Animator and starts the menu music unless global sound is off.
 * ShowDupinReportPanel opens one report with its localized title, text and image, and
 * HideDupinPanel animates the panel out before turning it off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class DupinManager : MonoBehaviour
{
    public GameObject[] dupinIcons;
    public GameObject[] lockedDupinIcons;
    public GameObject panelDupin;
    public GameObject[] dupinImages;
    public Text textTitleDupinReport;
    public Text textDupinReport;
    /// <summary>
    /// Holds the same array object as playerStats.dupinReports, so each icon array needs at least
    /// as many entries.
    /// </summary>
    public bool[] dupinReports;

    private Animator dupinPanelAnimator;

    // Use this for initialization
    void Start()
    {
        dupinReports = PlayerStatsManager.Instance.playerStats.dupinReports;
        SetUIElements();
        if(panelDupin)
        {
            dupinPanelAnimator = panelDupin.GetComponent<Animator>();
        }
        if (MenusMusicManager.Instance != null && !SoundManager.Instance.isGlobalSoundDisabled)
        {
            MenusMusicManager.Instance.PlayMusic();
        }
    }

    //Change icons if are locked or not
    void SetUIElements()
    {
        //Reset achievements with data
        for (int i = 0; i < dupinReports.Length; i++)
        {
            if (dupinReports[i] == true)
            {
                dupinIcons[i].SetActive(true);
                lockedDupinIcons[i].SetActive(false);
                dupinIcons[i].GetComponentInParent<Button>().enabled = true;
            }
            else
            {
                dupinIcons[i].SetActive(false);
                lockedDupinIcons[i].SetActive(true);
                dupinIcons[i].GetComponentInParent<Button>().enabled = false;
            }
        }
    }

    public void ShowDupinReportPanel(int dupinIndex)
    {
        panelDupin.SetActive(true);
        // Example: index 3 reads "Dupin_Title_fish" and "Dupin_Text_fish". An index outside 0 to 8
        // gives the bare prefix as the key.
        textTitleDupinReport.text = I2.Loc.ScriptLocalization.Get("Dupin_Title_" + GetDupinName(dupinIndex));
        textDupinReport.text = I2.Loc.ScriptLocalization.Get("Dupin_Text_" + GetDupinName(dupinIndex));

        for (int i = 0; i < dupinImages.Length; i++)
        {
            if (i == dupinIndex)
            {
                dupinImages[i].SetActive(true);
            }
            else
            {
                dupinImages[i].SetActive(false);
            }
        }

        // Sends the "DupinFeather" analytics event only the first time the feather report (index
        // 8) is opened. The PlayerPrefs flag then stays at 1 until PlayerPrefs are cleared, for
        // example by DefaultDataGenerator.DeleteAllDataAndCreateDefault.
        if (dupinIndex == 8 && PlayerPrefs.GetInt("DupinFeatherReaded") == 0)
        {
            string eventName = "DupinFeather";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Readed", "True");
            Analytics.CustomEvent(eventName, parameters);
            PlayerPrefs.SetInt("DupinFeatherReaded", 1);
            Debug.Log("Enviado evento de DupinFeather");
        }
    }

    public void HideDupinPanel()
    {
        dupinPanelAnimator.SetBool("Out", true);
        Invoke("PanelDupinOff", dupinPanelAnimator.GetCurrentAnimatorStateInfo(0).length);
    }

    private void PanelDupinOff()
    {
        panelDupin.SetActive(false);
    }

    /// <summary>
    /// Turns a report index into the suffix used in localization keys. DupinWinner has the same
    /// table, and the two must stay in step.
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
