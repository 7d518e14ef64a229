/*
 * Slides the object horizontally by parallaxSpeed units per second, leftward by default, only
 * while the game is active.
 */
using UnityEngine;

public class ParallaxMovement : MonoBehaviour
{
    public float parallaxSpeed = -0.1f;

    void Update()
    {
        if (GameManager.Instance.IsGameActive)
        {
            transform.Translate(Vector2.right * parallaxSpeed * Time.deltaTime);
        }
    }


}
