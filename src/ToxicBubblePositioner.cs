using UnityEngine;

public class ToxicBubblePositioner : MonoBehaviour
{
    public GameObject smoke;
    public Animator colliderAnimator;
    PoeController poeController;
    public bool isVisible;
    /// <summary>
    /// This resets on every reuse from the pool so the smoke and collider are hidden until the
    /// player comes near again.
    /// </summary>
    private void OnEnable()
    {
        isVisible = false;
        smoke.SetActive(false);
        colliderAnimator.enabled = false;
    }
    void Start()
    {
        poeController = FindObjectOfType<PoeController>();
    }
    // Update is called once per frame
    void Update()
    {
        // The smoke and collider are switched on only once the player is within 5 units
        // horizontally, for example player at x=10 and bubble at x=14.
        if(isVisible == false && poeController != null)
        {
            if (Mathf.Abs(poeController.transform.position.x - transform.parent.position.x) < 5f )
            {
                isVisible = true;
                smoke.SetActive(true);
                colliderAnimator.enabled = true;
            }
        }
        if (poeController != null)
        {
            // The whole bubble is recycled once it is more than 3 units behind the player.
            if ( transform.parent.position.x < poeController.transform.position.x -3 )
            {
                transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
