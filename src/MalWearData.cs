using UnityEngine;

/// <summary>
/// Holds a wear's own attach points for further pieces, and which face features it hides when
/// equipped.
/// </summary>
public class MalWearData : MonoBehaviour
{
    /// <summary>
    /// Where to pivot the pieces that are attached to this piece of wear.
    /// </summary>
    public Transform[] attachToLeftEye;
    public Transform[] attachToRightEye;
    public Transform[] attachToLeftBrow;
    public Transform[] attachToRightBrow;
    public Transform[] attachToMouth;

    /// <summary>
    /// If true, when this wear is equipped, we hide whatever we
    /// cover up
    /// </summary>
    public bool browLeft = true;
    public bool browRight = true;
    public bool eyeLeft = true;
    public bool eyeRight = true;
    public bool mouth = true;
}
