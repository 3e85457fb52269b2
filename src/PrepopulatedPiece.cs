/*
 * Serializable piece prefab placement by row and column, plus optional special.
 */
using UnityEngine;

[System.Serializable]
public class PrepopulatedPiece
{
	public GameObject piecePrefab;
	public int row;
	public int column;
	
	public GameObject specialToInject;
}
