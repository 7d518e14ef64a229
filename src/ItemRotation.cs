using UnityEngine;

public class ItemRotation : MonoBehaviour {

    public float rotationSpeed = 120f;

	// Update is called once per frame
	void Update () {
        // Spins 120 degrees per second around z, so a full turn takes 3 seconds at any frame rate.
        gameObject.GetComponent<Transform>().Rotate(0f, 0f, rotationSpeed * Time.deltaTime);
	}
}
