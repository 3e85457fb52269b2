// Stand-in for NGUI's widgets and panels (UIWidget, UILabel, UISprite, UISlicedSprite, UITexture,
// UIFont, UIPanel, UIRoot, UISlider). They keep their data only: nothing is drawn. A widget's size
// is its transform's localScale, as in this NGUI version.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color { get; set; } = Color.white;

    // Snaps position and size (the scale) to whole pixels.
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition, s = transform.localScale;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
        transform.localScale = new Vector3(Mathf.Round(s.x), Mathf.Round(s.y), s.z);
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
    public UIFont font { get; set; }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

public class UISlicedSprite : UISprite { }

public class UITexture : UIWidget
{
    public Material material { get; set; }
    public Texture mainTexture { get; set; }
}

public class UIFont : MonoBehaviour
{
    // Labels using this font draw with the replacement when one is set.
    public UIFont replacement;
    // The game's own addition: a baseline shift for this font.
    public int HackVerticalOffset;
}

public class UIPanel : MonoBehaviour
{
    // Clip area in the panel's space: center x, y and size z (width), w (height).
    public Vector4 clipRange { get; set; }
}

// Scales the UI so one unit is one pixel of the screen height (or of manualHeight).
public class UIRoot : MonoBehaviour
{
    public bool automatic = true;
    public int manualHeight = 720;

    void Update()
    {
        float s = 2.0f / (automatic ? Screen.height : manualHeight);
        transform.localScale = new Vector3(s, s, s);
    }
}

// A progress bar's value (0 to 1) and full size; nothing is drawn.
public class UISlider : MonoBehaviour
{
    public Vector2 fullSize = Vector2.zero;
    [SerializeField] private float rawValue = 1.0f;

    public float sliderValue
    {
        get { return rawValue; }
        set { rawValue = Mathf.Clamp01(value); }
    }
}
