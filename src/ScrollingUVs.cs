/*
 * Scrolls a texture across one material of the renderer by adding uvAnimationRate times the
 * elapsed time to the offset each frame. The scale is applied once at Start.
 */
using UnityEngine;
public class ScrollingUVs : MonoBehaviour {
  public int materialIndex = 0;
  public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
  public Vector2 uvOffset = new Vector2(0.0f, 0.0f);
  public Vector2 uvScale = new Vector2(1.0f, 1.0f);
  public string textureName = "_MainTex";
  public bool useRealTime;
  
  private Vector2 currentOffset = Vector2.zero;
  private float lastTime;
  
  void Start ()
  {
    currentOffset = uvOffset;
    renderer.materials[materialIndex].SetTextureScale(textureName, uvScale);
    lastTime = Time.realtimeSinceStartup;
  }
  void LateUpdate ()
  {
    float delta = Time.deltaTime;
    // Real-time mode measures the gap between frames itself, so the scroll keeps moving when
    // Time.timeScale is zero.
    if (useRealTime) {
      delta = Time.realtimeSinceStartup - lastTime;
      lastTime = Time.realtimeSinceStartup;
    }
    currentOffset += uvAnimationRate * delta;
    // The offset keeps accumulating while the renderer is hidden and is only written to the
    // material when it is visible.
    if (renderer.enabled)
    {
      renderer.materials[materialIndex].SetTextureOffset (textureName, currentOffset);
    }
  }
}
