/*
 * Keeps play energy in player prefs, reading 5 when none is stored. Playing needs at least one
 * unit, each use spends one, and a refill restores 5.
 */
using UnityEngine;

public class EnergyManager
{
	public const int MaxEnergy = 5;

	public static int Energy
	{
		get { return PlayerPrefs.GetInt("Energy", MaxEnergy); }
		private set { PlayerPrefs.SetInt("Energy", value); }
	}

	public static bool HasEnoughEnergyToPlay()
	{
		return Energy >= 1;
	}

	public static void UseEnergy()
	{
		Energy--;
	}

	public static void FillEnergy()
	{
		Energy = MaxEnergy;
	}
}
