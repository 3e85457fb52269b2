// Stand-in for the Mathfx easing helpers (Unity community script); only Hermite is called.
using UnityEngine;

public class Mathfx
{
    /// <summary>Eases from start to end: slow at both ends.</summary>
    public static float Hermite(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
    }
}
