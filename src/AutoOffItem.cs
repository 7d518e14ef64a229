/*
 * Turns its GameObject off once the current animation state has played, using the Animator on the
 * object itself or else one in its children. On the first activation OnEnable runs before Start,
 * when animator is still null, so only Start schedules the switch-off; each later re-enable
 * schedules it again.
 */
using UnityEngine;

public class AutoOffItem : MonoBehaviour {

    private float timeToAutoOff;

    private Animator animator;

    // Use this for initialization
    void Start () {
        animator = GetComponent<Animator>();
        if(animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
    
        if (animator)
        {
            timeToAutoOff = animator.GetCurrentAnimatorStateInfo(0).length;
            Invoke("AutoOff", timeToAutoOff);
        }
    }

    private void OnEnable()
    {
        if (animator)
        {
            timeToAutoOff = animator.GetCurrentAnimatorStateInfo(0).length;
            Invoke("AutoOff", timeToAutoOff);
        }
    }

    private void AutoOff()
    {
        gameObject.SetActive(false);
    }
}
