/*
 * On start, sets the playback speed of one named clip on the first Animation found in this object
 * or its children.
 */
using UnityEngine;

public class ChangeAnimationSpeed : MonoBehaviour
{
    private Animation animator;
    public string animationName;
    public float speed;

    private void Start ()
    {
        animator = GetComponentInChildren<Animation>();
        if (animator)
        {
            animator[animationName].speed = speed;
        }
    }
}
