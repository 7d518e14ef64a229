using UnityEngine;

/// <summary>
/// Controls the musics played on the game.
/// </summary>
public class MenusMusicManager : MonoBehaviour
{
    //Singleton instance:
    public static MenusMusicManager Instance;

    //Audio Settings
    public AudioSource menusMusicAudioSource;
    public AudioSource menusButtonsAudioSource;

    //Used for controls one time intructions executions:
    public bool playOnAwake = true;

    //Called when object is initialized.
    private void Awake()
    {
        //Instance and DontDestroyOnLoad:

        MenusMusicManager[] controllers = FindObjectsOfType<MenusMusicManager>();
        // Another copy already exists, for example when the menu scene loads again, so this one is
        // removed and the first keeps playing.
        if (controllers.Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            //If the instance is not defined yet:
            if(Instance == null)
            {
                Instance = this;

                //Prevents the instance from being destroyed when reloading menu scene:
                DontDestroyOnLoad(gameObject);
            }            
        }        
    }

	//Initialize game behaviors:
	void Start () {

        //Checks the sound configuration through settings text.
        if (DataManager.Instance.LoadJSON("/PlayerSettings.json") != string.Empty)
        {
            _PlayerSettings playerSettings = new _PlayerSettings();
            // The file is read a second time here rather than reusing the result of the check
            // above.
            playerSettings = (_PlayerSettings)StringSerializationAPI.Deserialize(playerSettings.GetType(), DataManager.Instance.LoadJSON("/PlayerSettings.json"));

            if (playerSettings.systemSound)
            {
                // Scenes can turn this off to keep music from starting automatically.
                if (playOnAwake)
                {
                    menusMusicAudioSource.Play();
                }
            }
            else
            {
                SoundManager.Instance.DisableGlobalSound();
            }
        }        

        
	}

    //Stops the active music playing
    public void StopMusic()
    {
        if (menusMusicAudioSource.isPlaying == true)
        {
            menusMusicAudioSource.Stop();
        }
    }

    //Pauses the active music playing
    public void PauseMusic()
    {
        if (menusMusicAudioSource.isPlaying == true)
        {
            menusMusicAudioSource.Pause();
        }
    }

    //Resumes the active music from begining 
    public void PlayMusic()
    {
        if (menusMusicAudioSource.isPlaying == false)
        {
            menusMusicAudioSource.Play();
        }
    }    

    //Plays a button sound if the system sound is enabled:
    public void PlayButtonSound(Sound sound)
    {
        _PlayerSettings playerSettings = new _PlayerSettings();
        // The settings are read on every button press, so changes apply at once.
        playerSettings = (_PlayerSettings)StringSerializationAPI.Deserialize(playerSettings.GetType(), DataManager.Instance.LoadJSON("/PlayerSettings.json"));

        if (playerSettings.systemSound)
        {
            //Stops the music if is playing:
            if (menusButtonsAudioSource.isPlaying == true)
            {
                menusButtonsAudioSource.Stop();
            }

            //Plays the specific buton sound:
            menusButtonsAudioSource.volume = sound.volume;
            menusButtonsAudioSource.clip = sound.clip;
            menusButtonsAudioSource.Play();
        }  
    }

    //Plays a persistent sound:
    public void PlayPersistentSound(Sound sound)
    {
        //Stops the music if is playing:
        if (menusButtonsAudioSource.isPlaying == true)
        {
            menusButtonsAudioSource.Stop();
        }

        //Plays the specific buton sound:
        menusButtonsAudioSource.volume = sound.volume;
        menusButtonsAudioSource.clip = sound.clip;
        menusButtonsAudioSource.Play();
    }
}
