using UnityEngine;

public class FishPositioner : MonoBehaviour {

    /// <summary>
    /// Anything except the player moves the fish to a random height between 3.5 and 5.5.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision) {
        if (!collision.gameObject.CompareTag("Player")) {
            // generate a random position on y axis for the fish 
            transform.position = new Vector3(transform.position.x, Random.Range(3.5f, 5.5f));
        }
    }
}
