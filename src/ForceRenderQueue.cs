/*
 * Every frame, collects all renderers on this object and its children and sets each one's material
 * render queue to the chosen value, so renderers added later are covered too.
 */
using UnityEngine;

public class ForceRenderQueue : MonoBehaviour
{
    
    public RenderQueue queue;

    private void Update()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for(int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].material.renderQueue = (int)queue;
        }
    }

    /// <summary>
    /// Each member's value is cast straight to the integer render queue number in Update.
    /// </summary>
    public enum RenderQueue : int
    {
        First = 0,
        Background = 1000,
        Before_Geometry = 1999,
        Geometry = 2000,
        Before_Transparent = 2999,
        Transparent = 3000,
        Before_Overlay = 3999,
        Overlay = 4000,
        Last = 4001,
    }
}
