using UnityEngine;

/// <summary>
/// Width is used to advance the spawn position of the next building, and also to choose the trap
/// type.
/// </summary>
public class BuildingSettings : MonoBehaviour {

    // Building width.
    public float width;

    // This height refers to the height where the trap will be.
    public float height;
    

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The Cleaner trigger hides the building. Hiding it, rather than destroying it, keeps it
        // available for reuse.
        if (collision.CompareTag("Cleaner"))
        {
            this.gameObject.SetActive(false);
        }
    }
}
