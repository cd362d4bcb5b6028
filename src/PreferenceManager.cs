using System;
using UnityEngine;

public class PreferenceManager
{
	public static int getPlayerCash()
	{
		return PlayerPrefs.GetInt("PlayerCash", 0);
	}

	public static void setPlayerCash(int cash)
	{
		PlayerPrefs.SetInt("PlayerCash", cash);
	}

	public static int getXP()
	{
		return PlayerPrefs.GetInt("XP", 0);
	}

	public static void setXP(int xp)
	{
		PlayerPrefs.SetInt("XP", xp);
	}

	public static int getXP_LEVEL()
	{
		return 1 + getXP() / 100;
	}

	// Levels up to the highest one unlocked are open, so unlocking a lower level locks nothing.
	public static void setLevelUnlocked(int level)
	{
		PlayerPrefs.SetInt("LevelUnlocked", Math.Max(level, PlayerPrefs.GetInt("LevelUnlocked", 1)));
	}

	public static bool HasRatedUs
	{
		get { return PlayerPrefs.GetInt("HasRatedUs", 0) == 1; }
		set { PlayerPrefs.SetInt("HasRatedUs", value ? 1 : 0); }
	}
}
