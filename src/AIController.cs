/*
 * Keeps an enemy's attack and override flags and the local position it had at Start, so the enemy
 * can be put back there later.
 */
using UnityEngine;

public class AIController : MonoBehaviour
{
	public bool hudOverride;
	public bool isAttacking;

	Vector3 defaultLocation;

	void Start()
	{
		defaultLocation = transform.localPosition;
	}

	public void MoveToDefaultLocation()
	{
		transform.localPosition = defaultLocation;
	}

	public void OnAttackEnd()
	{
		isAttacking = false;
	}
}
