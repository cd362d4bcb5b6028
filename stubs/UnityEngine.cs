// Stand-in for the Unity engine, which is not rebuilt: only the members this project calls, and
// Engine, the host's hook to run frames and unload the scene. Nothing is drawn or simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Transform
	{
		public Vector3 localPosition, localEulerAngles;
	}

	public class Component
	{
		public GameObject gameObject;
		public bool enabled = true;
		public Transform transform { get { return gameObject.transform; } }
	}

	public class GameObject
	{
		public string name, tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform = new Transform();
		readonly List<Component> components = new List<Component>();
		public GameObject gameObject { get { return this; } }

		public GameObject(string name) { this.name = name; Engine.objects.Add(this); }

		/// <summary>
		/// No Awake is called here, unlike Unity, which calls Awake and then OnEnable when a
		/// component is added to an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			if (activeSelf && component is MonoBehaviour) (component as MonoBehaviour).Call("OnEnable");
			return component;
		}

		public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public void SetActive(bool value)
		{
			if (value == activeSelf) return;
			activeSelf = value;
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) behaviour.Call(value ? "OnEnable" : "OnDisable");
		}

		/// <summary>
		/// Inactive objects are found too, unlike Unity, whose GameObject.Find returns only active
		/// ones.
		/// </summary>
		public static GameObject Find(string name) { return Engine.objects.Find(o => o.name == name); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(o => o.activeSelf && o.tag == tag).ToArray(); }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(string methodName) { StartCoroutine((IEnumerator)Call(methodName)); }
		public void StartCoroutine(IEnumerator routine) { Engine.Resume(routine); }
		public void Invoke(string methodName, float time) { StartCoroutine(After(time, methodName)); }

		IEnumerator After(float time, string methodName)
		{
			yield return new WaitForSeconds(time);
			Call(methodName);
		}

		internal object Call(string methodName)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(this, null);
		}
	}

	public class WaitForSeconds
	{
		public readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForFixedUpdate { }

	public static class Time
	{
		public static float timeScale = 1, deltaTime, time;
		public static int frameCount;
	}

	// The host's part: frames, coroutines, and unloading the scene.
	public static class Engine
	{
		class Waiting { public IEnumerator routine; public int frame; public float time; }

		static readonly List<Waiting> waiting = new List<Waiting>();
		internal static readonly List<GameObject> objects = new List<GameObject>();

		// Runs a routine up to its next yield; each yield waits a frame, WaitForSeconds its scaled time too.
		internal static void Resume(IEnumerator routine)
		{
			if (!routine.MoveNext()) return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			waiting.Add(new Waiting { routine = routine, frame = Time.frameCount + 1, time = Time.time + (wait == null ? 0 : wait.seconds) });
		}

		public static void Frame(float seconds)
		{
			Time.frameCount++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			// Start is called regardless of the behaviour's enabled flag, and no Update runs,
			// unlike Unity, which skips Start for disabled scripts and calls Update every frame.
			foreach (GameObject o in objects.ToArray())
				foreach (MonoBehaviour behaviour in o.GetComponents<MonoBehaviour>())
					if (o.activeSelf && !behaviour.started)
					{
						behaviour.started = true;
						behaviour.Call("Start");
					}
			foreach (Waiting w in waiting.ToArray())
				if (w.frame <= Time.frameCount && w.time <= Time.time)
				{
					waiting.Remove(w);
					Resume(w.routine);
				}
		}

		// Unloads the scene: its objects are disabled and dropped.
		public static void Reset()
		{
			foreach (GameObject o in objects) o.SetActive(false);
			objects.Clear();
			waiting.Clear();
			Time.timeScale = 1;
			Time.time = 0;
			Application.loadedLevelName = Application.openedURL = null;
		}
	}

	public static class Application
	{
		public static string loadedLevelName, openedURL;
		/// <summary>
		/// Only the name is recorded and no scene is loaded or unloaded, unlike Unity.
		/// </summary>
		public static void LoadLevel(string name) { loadedLevelName = name; }
		public static void OpenURL(string url) { openedURL = url; Debug.Log("OpenURL \"" + url + "\""); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live in memory only and are lost when the process ends, unlike Unity, which saves
		/// them to disk.
		/// </summary>
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue) { int value; return ints.TryGetValue(key, out value) ? value : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class AudioSource : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class CharacterController : Component { }
}
