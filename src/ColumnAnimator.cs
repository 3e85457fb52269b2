/*
 * Bobs each puzzle lane up and down every frame by writing only its local y. The wave's phase is
 * offset by the lane index, so neighbouring lanes rise in sequence, and while the puzzle reports
 * MoveUpSoon a shared jiggle sine, the same for every lane, is added on top.
 */
using UnityEngine;

/**
 * Controls jiggling of the columns of bubbles in the main puzzle area
 * 
 */
public class ColumnAnimator : MonoBehaviour
{
    public Puzzle puzzle;
    public float jiggleFrequency;
    public float jiggleAmplitude;
    public float waveFrequency;
    public float waveAmplitude;

    void Update()
    {
        Transform[] lanes = puzzle.Lanes;

        // On low-quality devices the lanes are flattened to y = 0 once and the component removes
        // itself, so no later frames are spent animating.
        if (QualityControlManager.GetInstance().Quality == QualityControlManager.DeviceQuality.Low)
        {
            for (int i = 0; i < lanes.Length; ++i)
            {
                Vector3 pos = lanes[i].transform.localPosition;
                pos.y = 0;
                lanes[i].transform.localPosition = pos;
            }
            Destroy(this);
        }
        else
        {
            for (int i=0; i < lanes.Length; ++i)
            { 
                float wave = Mathf.Sin(Time.time*waveFrequency + i) * waveAmplitude;
    
                if (puzzle.MoveUpSoon)
                {
                    Vector3 pos = lanes[i].transform.localPosition;
                    pos.y = Mathf.Sin(Time.time*jiggleFrequency)*jiggleAmplitude + wave;
                    lanes[i].transform.localPosition = pos;
                }
                else
                {
                    Vector3 pos = lanes[i].transform.localPosition;
                    pos.y = wave;
                    lanes[i].transform.localPosition = pos;
                }
            }
        }
    }
}
