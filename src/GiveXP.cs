/*
 * Grants 10000 rank XP when clicked, if the click focus manager accepts this object's collider.
 */
using UnityEngine;

public class GiveXP : MonoBehaviour
{
    public void OnClick()
    {
        if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
        {
            return;
        }

        RankManager.GetInstance().AddXp(10000, true);
	}
}
