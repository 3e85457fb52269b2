using UnityEngine;

// This class is used to dynamically reduce the render texture quality of RenderCamera
// based on the quality setting and screen resolution
public class AdjustRenderTextureQuality : MonoBehaviour
{
	public Camera textureCamera;
	public int minimumWidth;

	void Awake()
	{
		RenderTexture texture = textureCamera.targetTexture;
		int width = texture.width;
		int height = texture.height;

		QualityControlManager.DeviceQuality quality = QualityControlManager.GetInstance().Quality;

		// Low quality has half the textures
		if (quality == QualityControlManager.DeviceQuality.Low)
        {
			width /= 2;
		}
		// Very low quality has 1/4 of the textures
		else if (quality == QualityControlManager.DeviceQuality.VeryLow)
        {
			width /= 4;
		}

		// If the calculated width is greater than the device width, find the nearest power of 2
		// greater than the screen resolution, division by two is to force an increase in blurriness

		if (width > Screen.width)
        {
			// E.g. for a 720-wide screen, NextPowerOfTwo gives 1024 and halving gives 512, which
			// can land below the screen width.
			width = Mathf.NextPowerOfTwo(Screen.width) / 2;
		}

		// Enforce a minimum size
		width = Mathf.Max(width, minimumWidth);
		// Height is copied from width, so the texture always ends up square whatever its original
		// aspect. minimumWidth overrides both reductions.
		height = width;

		// Update the texture if needed
		if (width != texture.width || height != texture.height)
		{
			Logger.Log("Reducing " + texture.name + " from " + texture.width + "x" + texture.height + " to " + width + "x" + height);
			texture.width = width;
			texture.height = height;
		}
    }
}
