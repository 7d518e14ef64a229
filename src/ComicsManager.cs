/*
 * Reacts to trigger colliders this object passes. Tagged ones can start their Animator, and
 * "Sound" ones switch their SoundPlayer on or off depending on the collider's CollisionType and on
 * how its position changed between enter and exit. The enter handler stores the collider's y
 * position and absolute bounds-center y in fields that the exit handler compares against. It also
 * shows and hides the stories panel and uses the per-chapter comic flag to choose which scene
 * loads next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComicsManager : MonoBehaviour
{
    [Header("PANELES")]
    public GameObject mainPanel;
    public GameObject panelStories;
    Animator panelStoriesAnimator;

    /// <summary>
    /// These are shared between the trigger handlers. Each Sound enter overwrites them, so an exit
    /// is compared with the most recently entered Sound collider.
    /// </summary>
    float enterCollisionPosition;
    float exitCollisionPosition;
    float enterValueOfCenter;
    float exitValueOfCenter;
    float valueOfScroll;

    // Start is called before the first frame update
    void Start()
    {
            if (panelStories)
            {
                panelStoriesAnimator = panelStories.GetComponent<Animator>();
            }


       
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Enables the collider's Animator, and nothing here turns it back off.
        if(collision.CompareTag("AnimOn")) {
            collision.gameObject.GetComponent<Animator>().enabled = true;
        }

        //Si el colisionable es un sonido...
        if (collision.CompareTag("Sound")) {
            enterCollisionPosition = collision.gameObject.transform.position.y;
            enterValueOfCenter = Mathf.Abs(collision.bounds.center.y);
            TypeOfCollisionAction actionCollision = collision.gameObject.GetComponent<CollisionType>().typeOfCollision;
            SoundPlayer soundPlayer = collision.gameObject.GetComponent<SoundPlayer>();

            // On enter, FirstSound colliders can only be silenced. Re-enabling happens on exit.
            if (actionCollision == TypeOfCollisionAction.FirstSound)
            {
                if (soundPlayer.enabled)
                {
                    soundPlayer.enabled = false;
                    SoundManager.Instance.StopFxSound(collision.gameObject.GetComponent<SoundPlayer>().sound);
                }
            }

            // On enter, EnableDisableSound and AbruptMove both toggle the player: they stop its
            // sound when it was enabled, and otherwise they just enable it.
            if (actionCollision == TypeOfCollisionAction.EnableDisableSound)
            {
                if (soundPlayer.enabled)
                {
                    soundPlayer.enabled = false;
                    SoundManager.Instance.StopFxSound(soundPlayer.sound);
                }
                else
                {
                    soundPlayer.enabled = true;
                }
            }

            if (actionCollision == TypeOfCollisionAction.AbruptMove)
            {
                if (soundPlayer.enabled)
                {
                    soundPlayer.enabled = false;
                    SoundManager.Instance.StopFxSound(soundPlayer.sound);
                }
                else
                {
                    soundPlayer.enabled = true;

                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        //Si el colisionable es un sonido...
        if (collision.CompareTag("Sound"))
        {
            TypeOfCollisionAction collisionAction = collision.gameObject.GetComponent<CollisionType>().typeOfCollision;
            SoundPlayer soundPlayer = collision.gameObject.GetComponent<SoundPlayer>();
            exitCollisionPosition = collision.gameObject.transform.position.y;
            exitValueOfCenter = Mathf.Abs(collision.bounds.center.y);
            
            //Si el tipo de movimiento de camara es de primer sonido...
            if (collisionAction == TypeOfCollisionAction.FirstSound)
            {
                //...y el colisionable esta abajo...
                if(exitCollisionPosition < enterCollisionPosition)
                {
                    soundPlayer.enabled = true;

                }
            }

            if (collisionAction == TypeOfCollisionAction.EnableDisableSound)
            {
                // Silenced only if the player is still enabled, the collider is lower than at
                // enter, and its absolute center y is larger at exit than at enter.
                if ((soundPlayer.enabled) && (exitCollisionPosition < enterCollisionPosition) && (enterValueOfCenter < exitValueOfCenter))
                {
                    soundPlayer.enabled = false;
                    SoundManager.Instance.StopFxSound(soundPlayer.sound);
                }
            }
        }
    }


    //CARGAR TEXTO DE HISTORIAS
    public void ShowStoriesPanel()
    {
        panelStories.SetActive(true);
        mainPanel.SetActive(false);
    }

    public void HideStoriesPanel()
    {
        // The panel stays active for 0.5 seconds so the HidePanel animation can play before the
        // coroutine deactivates it. panelStoriesAnimator is null if panelStories was unset at
        // Start.
        panelStoriesAnimator.SetTrigger("HidePanel");
        mainPanel.SetActive(true);
        StartCoroutine(DisableGameObjectCoroutine(panelStories, 0.5f));
    }

    IEnumerator DisableGameObjectCoroutine(GameObject go, float waitTime)
    {
        // WaitForSeconds counts scaled time, so a zero time scale postpones the deactivation.
        yield return new WaitForSeconds(waitTime);
        go.SetActive(false);
    }

    public void LoadLevelOrGoBackToMenu() 
    {
        // The flag for the current chapter decides the route. When it is already true, the level
        // menu loads. When it is false, it is set to true and saved before the chapter scene
        // loads, so the next call goes to the menu.
        if(PlayerStatsManager.Instance.comics.lockedComics[PlayerStatsManager.Instance.CurrentChapter])
        {
            GameSceneManager.Instance.LoadScene("LevelsMenu");
        }
        else
        {
            PlayerStatsManager.Instance.comics.lockedComics[PlayerStatsManager.Instance.CurrentChapter] = true;
            PlayerStatsManager.Instance.SaveComicsData();
            GameSceneManager.Instance.LoadScene("PlayChapter");
        } 

    }
}
