using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clase que gestiona el movimiento de los paneles del menú principal.
/// </summary>
public class MainMenuAnimationsManager : MonoBehaviour
{
    [Header("GameObjects")]
    public GameObject mainMenu;
    public GameObject optionsMenu;
    public GameObject learningMenu;
    Animator mainMenuAnimator;
    Animator optionsMenuAnimator;
    Animator learningMenuAnimator;

    // Start is called before the first frame update
    void Start()
    {
        //Inicializamos la música del menú
        if (MenusMusicManager.Instance != null && !SoundManager.Instance.isGlobalSoundDisabled)
        {
            MenusMusicManager.Instance.PlayMusic();
        }

        mainMenuAnimator = mainMenu.GetComponent<Animator>();
        optionsMenuAnimator = optionsMenu.GetComponent<Animator>();
        learningMenuAnimator = learningMenu.GetComponent<Animator>();
    }

    //Debido a que los paneles no se pueden deshabilitar ya que sino no se reproduciría la animación de vuelta, son "apagados" por una
    //corrutina para no perder dichas animciones.

    public void ShowMenuOptions()
    {
        optionsMenu.SetActive(true);
        // The main menu stays active. Only its animator moves it out.
        mainMenuAnimator.SetTrigger("MenuOut");
    }

    public void HideMenuOptions()
    {
        // The panel is reactivated before its trigger is set, so the in-animation can play.
        mainMenu.SetActive(true);
        mainMenuAnimator.SetTrigger("MenuIn");
        optionsMenuAnimator.SetTrigger("MenuOut");
        // The 0.5 s delay lets the out-animation finish before the panel is switched off. Keep it
        // in step with the clip length.
        StartCoroutine(DisableGameObjectCoroutine(optionsMenu, 0.5f));
    }

    public void ShowLearningMenu()
    {
        // The learning panel is activated before its trigger is set, so its animator receives
        // "LearningIn".
        mainMenuAnimator.SetTrigger("LearningIn");
        learningMenu.SetActive(true);
        learningMenuAnimator.SetTrigger("LearningIn");
    }

    public void HideLearningMenu()
    {
        mainMenu.SetActive(true);
        mainMenuAnimator.SetTrigger("LearningOut");
        learningMenuAnimator.SetTrigger("LearningOut");
        StartCoroutine(DisableGameObjectCoroutine(learningMenu, 0.5f));
    }

    IEnumerator DisableGameObjectCoroutine(GameObject go, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        go.SetActive(false);
    }
}
