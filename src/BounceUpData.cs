/*
 * Plain data holder with no behaviour, only public fields.
 */
using UnityEngine;

public class BounceUpData
{
    public GameObject copyOfMal;
    public Shader blobShader;
    public Color transparency;
	public float scaleAdjustment;
	public float heightAdjustment;
}
