/*
 * Holds scene references for a reward gift display and has no behaviour of its own.
 */
using UnityEngine;

public class RewardGiftParams : MonoBehaviour
{
	public UISprite didntGetIcon;
	public GameObject turnOffIfDidntGet;
	public GameObject malWearSprites;
}
