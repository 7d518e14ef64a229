/*
 * Moves its Rigidbody2D at a constant velocity each physics step, 4 units per second along +x by
 * default.
 */
using UnityEngine;

public class PuasAnnabel : MonoBehaviour
{
	[Header("Physics Configuration")]
	[Space(10)]
	public Vector2 puasHorizontalSpeed = new Vector2(4, 0);

	private Rigidbody2D myRigidBody;

	private void Awake()
	{
		myRigidBody = GetComponent<Rigidbody2D>();
	}

	private void FixedUpdate()
	{
		myRigidBody.MovePosition(myRigidBody.position + puasHorizontalSpeed * Time.fixedDeltaTime);
	}
}
