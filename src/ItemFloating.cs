/*
 * Makes an item bob after a one-second delay by moving its rigidbody to y = sin(Time.time ×
 * floatingSpeed) × 0.25, keeping y between -0.25 and 0.25 and x unchanged; items with equal speed
 * move in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemFloating : MonoBehaviour {

    public float floatingSpeed = 2.5f;

    private Rigidbody2D myRigidbody;
    private bool timeToAnimate;

	// Use this for initialization
	void Start () {
        myRigidbody = GetComponent<Rigidbody2D>();

        StartCoroutine(StarItemAnimation(1f));
    }

    IEnumerator StarItemAnimation(float timeToWait) {
        yield return new WaitForSeconds(timeToWait);
        timeToAnimate = true;
    }

    // Update is called once per frame
    void Update () {
        if (timeToAnimate) {
            myRigidbody.MovePosition(new Vector2(transform.position.x, Mathf.Sin(Time.time * floatingSpeed) * 0.25f));
        }
    }
}
