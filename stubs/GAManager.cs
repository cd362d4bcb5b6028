// Stand-in for the analytics service, which can't be reached: design events go to the log.
using UnityEngine;

public class GAManager
{
	public static void LogDesignEvent(string eventName)
	{
		Debug.Log("Design event: " + eventName);
	}
}
