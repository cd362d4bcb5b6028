/*
 * Moves its object to one of a list of local positions with a LeanTween tween, optionally after a
 * delay and with a callback when done. Instant moves use zero duration; other moves take time
 * seconds.
 */
using System;
using UnityEngine;

public class AnimateTweenUsingPositionArray : MonoBehaviour
{
	public Vector3[] positions;
	public float time = 0.5f;

	public void MoveToPostion(int index, bool instant, float delay)
	{
		MoveToPostion(index, instant, delay, null);
	}

	public void MoveToPostion(int index, bool instant, float delay, Action onComplete)
	{
		LeanTween.moveLocal(gameObject, positions[index], instant ? 0 : time).setDelay(delay).setOnComplete(onComplete);
	}
}
