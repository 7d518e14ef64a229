/*
 * Holds the language and sound options of the settings menu, kept in PlayerSettings.json. The file
 * is read whenever the component is enabled. Each change updates the stored record, recolors the
 * option labels to mark the active choice and writes the file back.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSettingsManager : MonoBehaviour
{
    public Text textEnglish, textSpanish, textSoundOn, textSoundOff;
    public Color selectedColor, unselectedColor;

    private _PlayerSettings _playerSettings;

    private void OnEnable()
    {
        _playerSettings = new _PlayerSettings();
        // Settings are reread from disk on every enable, so the labels follow the saved file
        // rather than values left from an earlier visit.
        _playerSettings = (_PlayerSettings)StringSerializationAPI.Deserialize(_playerSettings.GetType(), DataManager.Instance.LoadJSON("/PlayerSettings.json"));
        SetUIData();
    }
    public void ChangeLanguage(string language)
    {
        _playerSettings.systemLanguage = language;
        SetUIData();
        SavePlayerSettings();
        // Any language name is stored and passed to the localization manager, but only Spanish
        // changes which label is highlighted.
        I2.Loc.LocalizationManager.CurrentLanguage = language;
    }
    public void ChangeSound(bool soundEnable)
    {
        // Turning sound on resumes the menu music, if a menu music player exists, and enables
        // global sound; turning it off pauses that music and disables global sound.
        if (soundEnable)
        {
            if(MenusMusicManager.Instance != null)
            {
                MenusMusicManager.Instance.PlayMusic();
            }
            SoundManager.Instance.EnableGlobalSound();
        }
        else
        {
            if (MenusMusicManager.Instance != null)
            {
                MenusMusicManager.Instance.PauseMusic();
            }
            SoundManager.Instance.DisableGlobalSound();
        }

        _playerSettings.systemSound = soundEnable;
        SetUIData();
        SavePlayerSettings();
    }
    private void SavePlayerSettings()
    {
        DataManager.Instance.SaveJSON("/PlayerSettings.json", StringSerializationAPI.Serialize(_playerSettings.GetType(), _playerSettings));
    }
    private void SetUIData()
    {
        if (_playerSettings.systemSound == false)
        {
            textSoundOn.color = unselectedColor;
            textSoundOff.color = selectedColor;
        }
        else
        {
            textSoundOn.color = selectedColor;
            textSoundOff.color = unselectedColor;
        }

        if (_playerSettings.systemLanguage == "Spanish")
        {
            textEnglish.color = unselectedColor;
            textSpanish.color = selectedColor;
        }
        else
        {
            textEnglish.color = selectedColor;
            textSpanish.color = unselectedColor;
        }
    }

    public void DeleteAllPlayerData()
    {
        FindObjectOfType<DefaultDataGenerator>().DeleteAllDataAndCreateDefault();
        // The settings and UI are reloaded from the regenerated defaults on disk, as when the menu
        // opens.
        OnEnable();
    }
}
