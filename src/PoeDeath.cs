using UnityEngine;

/// <summary>
/// Performs the end game actions for PoeController.
/// </summary>
public class PoeDeath : MonoBehaviour {
    				
	private float timeToAutoOff;    
    private Animator animator;
	
	void Start () {
        
        animator = GetComponent<Animator>();
        if (animator == null) {
            animator = GetComponentInChildren<Animator>();
        }

        if (animator) {
            // Waits for the length of the current animator state in layer 0 before ending the
            // game.
            timeToAutoOff = animator.GetCurrentAnimatorStateInfo(0).length;
            Invoke("GameOverManagement", timeToAutoOff);
        }
	}

    //On enable perform animation turnoff effect:
    void OnEnable() {
        
        // On the first enable Start has not yet run, so animator is still null here; only
        // re-enabled pooled objects are scheduled here.
        if (animator) {
            timeToAutoOff = animator.GetCurrentAnimatorStateInfo(0).length;
            Invoke("GameOverManagement", timeToAutoOff);
        }       
    }

    //Performs the game over management:
    private void GameOverManagement() {
        
        //Performs the game over management in Game Manager:
        GameManager.Instance.GameOver();

        //Sets POE as death:
        gameObject.SetActive(false);
    }
}
