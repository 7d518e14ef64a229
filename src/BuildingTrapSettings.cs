using UnityEngine;

public class BuildingTrapSettings : MonoBehaviour {

    // The parent go of the trap.
    // This is needed to return the parent to the pool when the trap is away from the camera.
    public GameObject parentGO;

    private void OnTriggerEnter2D(Collider2D collision) {

        if (collision.CompareTag("Cleaner"))
        {
            // Unparenting first means the parent object is no longer under the building that
            // carried it, so later reuse of that building does not bring it along.
            parentGO.transform.parent = null;
            parentGO.SetActive(false);
        }
    }
}
