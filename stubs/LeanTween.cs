// Stand-in for the LeanTween tween library: each tween moves its object's transform value evenly
// from where it is to the target over its time in scaled time, after its delay, then calls its
// onComplete. The engine's frames drive it as a coroutine on the tweened object.
using System;
using System.Collections;
using UnityEngine;

public class LTDescr
{
	internal float delay;
	internal Action onComplete;

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
}

public class LeanTween : MonoBehaviour
{
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
	{
		return Tween(go, time, () => go.transform.localPosition, v => go.transform.localPosition = v, from => to);
	}

	public static LTDescr moveLocalY(GameObject go, float y, float time)
	{
		return Tween(go, time, () => go.transform.localPosition, v => go.transform.localPosition = v, from => new Vector3(from.x, y, from.z));
	}

	public static LTDescr rotateY(GameObject go, float y, float time)
	{
		return Tween(go, time, () => go.transform.localEulerAngles, v => go.transform.localEulerAngles = v, from => new Vector3(from.x, y, from.z));
	}

	static LTDescr Tween(GameObject go, float time, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> target)
	{
		LTDescr tween = new LTDescr();
		(go.GetComponent<LeanTween>() ?? go.AddComponent<LeanTween>()).StartCoroutine(Run(tween, time, get, set, target));
		return tween;
	}

	static IEnumerator Run(LTDescr tween, float time, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> target)
	{
		// setDelay and setOnComplete are chained after the call that starts the tween.
		yield return null;
		yield return new WaitForSeconds(tween.delay);
		Vector3 from = get(), to = target(from);
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			float k = t / time;
			set(new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k));
			yield return null;
		}
		set(to);
		if (tween.onComplete != null) tween.onComplete();
	}
}
