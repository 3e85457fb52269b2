using UnityEngine;

/// <summary>
/// Picks each falling piece at random, weighted by spawnLikelihood, and lets the rules adjust it.
/// </summary>
public class DefaultSpawner : FallingObjectSpawner
{
	[System.Serializable]
	public class SpecialObject
	{
		public GameObject objectToSpawn;
		public float spawnLikelihood;
	}

	public SpecialObject[] specialObjects;

	protected override GameObject PickPiece()
	{
		float total = 0.0f;
		for (int i = 0; i < specialObjects.Length; ++i)
		{
			total += specialObjects[i].spawnLikelihood;
		}

		// Entries with no likelihood are never chosen.
		float pick = Random.value * total;
		GameObject chosen = null;
		for (int i = 0; i < specialObjects.Length; ++i)
		{
			if (specialObjects[i].spawnLikelihood > 0.0f)
			{
				chosen = specialObjects[i].objectToSpawn;
				pick -= specialObjects[i].spawnLikelihood;
				if (pick < 0.0f)
				{
					break;
				}
			}
		}
		return chosen;
	}
}
