/*
 * Adds incrementAmount to one statistic when the object starts, then removes this component so it
 * counts only once.
 */
using UnityEngine;

public class IncrementStatOnSpawn : MonoBehaviour
{
    public StatNames stat;
    public int incrementAmount;

    void Start()
    {
        Statistics.GetInstance().RecordAdditive(stat, incrementAmount);
        Destroy(this);
    }
}
