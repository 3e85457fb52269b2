/*
 * Applies the chain bonus bought through upgrades to the game rules. Start reads the upgrade level
 * from Statistics, picks the matching chainBonus1 to chainBonus5 value and writes it to
 * rules.ChainBonus. It also registers NewGame with the puzzle, so the same value is written again
 * when a new game starts.
 */
using UnityEngine;

public class ChainBoosterPowerup : MonoBehaviour
{
    long upgradeLevel;
    GameRules rules;
    public TransactionalNames stat;
    private float chainBonus;
    public float chainBonus1;
    public float chainBonus2;
    public float chainBonus3;
    public float chainBonus4;
    public float chainBonus5;
    Puzzle puzzle;
    Puzzle.NewGameCallback newGameCallback;
    void Start()
    {
        newGameCallback = new Puzzle.NewGameCallback(NewGame);
        Puzzle.GetPuzzle().RegisterNewGameCallback(newGameCallback);
        chainBonus = 0.0f;
        rules = Puzzle.GetPuzzle().Rules;
        upgradeLevel = Statistics.GetInstance().GetTransactional(stat);
        switch (upgradeLevel)
        {
            case 1:
                chainBonus = chainBonus1;
                break;
            case 2:
                chainBonus = chainBonus2;
                break;
            case 3:
                chainBonus = chainBonus3;
                break;
            case 4:
                chainBonus = chainBonus4;
                break;
            case 5:
                chainBonus = chainBonus5;
                break;
            // An unknown level, including 0, logs an error and leaves the bonus at 0.
            default:
                Logger.Error("upgrade level for chain booster does not exist!!");
                break;
        }

        rules.ChainBonus = chainBonus;
    }

    public void NewGame(Puzzle puzzle)
    {
        rules.ChainBonus = chainBonus;
    }
}
