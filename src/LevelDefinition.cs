/*
 * Serializable level data holding the cash reward for completing the level.
 */
using System;

[Serializable]
public class LevelDefinition
{
	public int CashReward;
}
