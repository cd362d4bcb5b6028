/*
 * Holds a health value and a total, each 100 unless set otherwise.
 */
using UnityEngine;

public class HealthController : MonoBehaviour
{
	public float health = 100;
	public float TotalHealth = 100;
}
