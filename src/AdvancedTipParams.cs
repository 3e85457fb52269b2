/*
 * Holds a UILabel for a tip's description and a Renderer for its image.
 */
using UnityEngine;

public class AdvancedTipParams : MonoBehaviour
{
	public UILabel description;
	public Renderer image;
}
