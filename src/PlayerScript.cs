/*
 * Calling GameOver raises the static OnGameOver event, which is shared by every PlayerScript, and
 * does nothing if no one listens.
 */
using System;
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
	public static event Action OnGameOver;

	public void GameOver()
	{
		if (OnGameOver != null)
			OnGameOver();
	}
}
