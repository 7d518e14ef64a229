using UnityEngine;

/// <summary>
/// This class is responsible for playing a specific background music on gameplay.
/// </summary>

public class GameplayMusicPlayer : MonoBehaviour {

    #region "==Fields==" 

    //Current Instance:
    public static GameplayMusicPlayer Instance;

    //Audio settings
    public Sound[] bossesSounds;

    #endregion


    
    // Set the current Instance of the class:
    void Awake() {
        Instance = this;        
    }


    #region "==Public Actions==" 

    //Plays the background music on gameplay:
    public void PlayBackgroundMusic() {
        
        //Plays the background music on gameplay:
        int randomIndex = Random.Range(0, bossesSounds.Length);
        // Picks a random track and resumes it from the time stored in PlayerPrefs, which is 0 when
        // no time is stored.
        SoundManager.Instance.PlayMusic(bossesSounds[randomIndex], PlayerPrefs.GetFloat("MusicTime"));
    }

    #endregion
}
