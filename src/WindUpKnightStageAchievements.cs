/*
 * While enabled, listens for the puzzle's game over and records the knight achievement as 1 when
 * level 25 ends and it is still 0.
 */
using UnityEngine;

public class WindUpKnightStageAchievements : MonoBehaviour
{
	void GameOver(Puzzle puzzle)
	{
		if (puzzle.Level == 25 && Statistics.GetInstance().GetLong(StatNames.AchievementWindupKnight) == 0)
		{
			Statistics.GetInstance().Record(StatNames.AchievementWindupKnight, 1);
		}
	}

	void OnEnable()
	{
		Puzzle.GetPuzzle().RegisterGameOverCallback(GameOver);
	}

	void OnDisable()
	{
		Puzzle.GetPuzzle().UnregisterGameOverCallback(GameOver);
	}
}
