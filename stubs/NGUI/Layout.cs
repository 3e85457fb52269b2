// Stand-in for NGUI's layout and helper code (UIGrid, UITable, UIDraggablePanel, UIButtonMessage,
// NGUIMath, NGUITools). Layout places the active children by their widget bounds, where a widget
// is the unit square scaled by its transform.
using System.Collections.Generic;
using UnityEngine;

public static class NGUIMath
{
    // Bounds of the active widgets under content, in relativeTo's space.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        bool first = true;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            for (int i = 0; i < 4; i++)
            {
                Vector3 corner = new Vector3(i % 2 == 0 ? -0.5f : 0.5f, i < 2 ? -0.5f : 0.5f, 0.0f);
                Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
                if (first) b = new Bounds(p, Vector3.zero);
                else b.Encapsulate(p);
                first = false;
            }
        }
        return b;
    }

    // The active children of t.
    internal static List<Transform> ActiveChildren(Transform t)
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) list.Add(child);
        return list;
    }
}

public static class NGUITools
{
    // Instantiates the prefab under parent with a reset local transform and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // An active camera on the given layer (cameras here have no culling masks).
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera)))
            if (cam.enabled && cam.gameObject.layer == layer) return cam;
        return null;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? go.GetComponentInParent<T>() : null;
    }
}

// Lays the children out in cells, row by row, maxPerLine to a row (all in one when it is 0).
public class UIGrid : MonoBehaviour
{
    public int maxPerLine;
    public float cellWidth = 200.0f;
    public float cellHeight = 200.0f;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        int x = 0, y = 0;
        foreach (Transform t in NGUIMath.ActiveChildren(transform))
        {
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

// Lays the children out in columns (all in one row when columns is 0), each cell as big as the
// largest widget bounds of its column and row, plus padding on each side; rows go down.
public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    void Start() { Reposition(); }

    void LateUpdate()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        List<Transform> list = NGUIMath.ActiveChildren(transform);
        int n = list.Count, cols = columns > 0 ? columns : Mathf.Max(n, 1);
        Bounds[] bounds = new Bounds[n];
        float[] widths = new float[cols], heights = new float[n / cols + 1];
        for (int i = 0; i < n; i++)
        {
            bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(transform, list[i]);
            bounds[i].center -= list[i].localPosition;
            widths[i % cols] = Mathf.Max(widths[i % cols], bounds[i].size.x);
            heights[i / cols] = Mathf.Max(heights[i / cols], bounds[i].size.y);
        }
        for (int i = 0; i < n; i++)
        {
            float x = padding.x, y = padding.y;
            for (int c = 0; c < i % cols; c++) x += widths[c] + 2 * padding.x;
            for (int r = 0; r < i / cols; r++) y += heights[r] + 2 * padding.y;
            list[i].localPosition = new Vector3(x - bounds[i].min.x, -y - bounds[i].max.y, list[i].localPosition.z);
        }
    }
}

// A scrolled panel: moving it shifts the transform one way and the UIPanel's clip range the other,
// so the clip area stays put while the content moves. scale says which axes scroll.
public class UIDraggablePanel : MonoBehaviour
{
    public Vector3 scale = Vector3.up;

    private Vector4 Clip
    {
        get { UIPanel panel = GetComponent<UIPanel>(); return panel != null ? panel.clipRange : Vector4.zero; }
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null) return;
        Vector4 cr = panel.clipRange;
        cr.x -= relative.x;
        cr.y -= relative.y;
        panel.clipRange = cr;
    }

    // Scrolls back to the start: the content's top-left corner at the clip area's top-left.
    public void ResetPosition()
    {
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
        Vector4 cr = Clip;
        MoveRelative(new Vector3(scale.x != 0 ? cr.x - cr.z * 0.5f - b.min.x : 0.0f, scale.y != 0 ? cr.y + cr.w * 0.5f - b.max.y : 0.0f, 0.0f));
    }

    // Moves the content so it covers the clip area (or stays inside it when smaller); true if moved.
    public bool RestrictWithinBounds(bool instant)
    {
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
        Vector4 cr = Clip;
        Vector3 offset = new Vector3(scale.x != 0 ? Constrain(b.min.x, b.max.x, cr.x, cr.z) : 0.0f, scale.y != 0 ? Constrain(b.min.y, b.max.y, cr.y, cr.w) : 0.0f, 0.0f);
        if (offset == Vector3.zero) return false;
        MoveRelative(offset);
        return true;
    }

    private static float Constrain(float min, float max, float center, float size)
    {
        float cmin = center - size * 0.5f, cmax = center + size * 0.5f;
        bool larger = max - min >= size;
        if (larger ? min > cmin : min < cmin) return cmin - min;
        if (larger ? max < cmax : max > cmax) return cmax - max;
        return 0.0f;
    }
}

// Sends functionName to the target (or this object) with this object as the argument when this
// object is clicked while the component is enabled.
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (enabled && !string.IsNullOrEmpty(functionName))
            (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
