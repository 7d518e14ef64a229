/*
 * Deactivates this object, or its parent when colliderWithParent is set, on touching a
 * "Cleaner"-tagged trigger.
 */
using UnityEngine;

public class BossItemSkill : MonoBehaviour
{
	public bool colliderWithParent;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Cleaner"))
		{
			if (colliderWithParent)
			{
				transform.parent.gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
