/*
 * Holds the level definition and the enemy objects, and activates every listed enemy on request.
 */
using UnityEngine;

public class EnemySpawnManager : MonoBehaviour
{
	public LevelDefinition def;
	public GameObject[] enemies;

	public void EnableEnemies()
	{
		foreach (GameObject enemy in enemies)
			enemy.SetActive(true);
	}
}
