/*
 * After two frames, sets button heights, grid cell height and panel position for a five-perk
 * layout when the current mode is in invalidModes, or for the four-perk layout otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FilterPerks : MonoBehaviour 
{
	public GameFlowController.GameModeType[] invalidModes;
	
	public Vector3 fourPerksScale;
	public Vector3 fivePerksScale;
	public float buttonHeight4;
	public int cellHeight4;
	public Vector3 fourPerksPosition;
	public Vector3 fivePerksPosition;
	
	public int buttonHeight5;
	public int cellHeight5;
	public UIGrid grid;
	public UISlicedSprite[] buttonSprites;
	private bool foundInvalid;
	void OnEnable()
	{
		// Reset on each enable so the layout choice is made again from the current mode.
		foundInvalid = false;
		StartCoroutine("Filter");
	}
	
	private IEnumerator Filter()
	{				
		yield return null;
		yield return null;
		// The loop stops at the first matching mode.
		for (int x = 0; x < invalidModes.Length && !foundInvalid; x++)
		{
			if (GameFlowController.GetInstance().GetGameMode == invalidModes[x])
			{
				foreach(UISlicedSprite button in buttonSprites)
				{
					// Only the y scale of each button sprite changes; x and z are kept.
					button.transform.localScale = new Vector3(button.transform.localScale.x, buttonHeight5, button.transform.localScale.z);
				}
				grid.cellHeight = cellHeight5;
				grid.Reposition();
				gameObject.transform.localPosition = fivePerksPosition;
				foundInvalid = true;
			}
		}
		// No listed mode matched, so the four-perk values apply.
		if (!foundInvalid)
			{
			foreach(UISlicedSprite button in buttonSprites)
			{
				button.transform.localScale = new Vector3(button.transform.localScale.x, buttonHeight4, button.transform.localScale.z);
			}
			grid.cellHeight = cellHeight4;
			grid.Reposition();
			gameObject.transform.localPosition = fourPerksPosition;
		}
	}
}
