/*
 * Serializable pairing of an UnlockRewards value with a rank number.
 */
using UnityEngine;

[System.Serializable]
public class RankPayout
{	
	public UnlockRewards reward;
	public int rankNumber;
}
