/*
 * Cycles the equipped wear to the next available one on each accepted click, or plays the removal
 * animation when no further wear is found. It then hides and disables the button for a short
 * cooldown.
 */
using UnityEngine;
using System.Collections;

public class MalwearCycleHotkey : MonoBehaviour
{
    private MalWearManager.MalWearNames wearName;
    private MalWearManager malWearManager;
    private int index;

    private void Start()
    {
        malWearManager = MalWearManager.GetInstance();
        // -1 is also the value stored after a removal, so the next search from the unequipped
        // state starts from it.
        index = -1;
    }

    private void OnClick()
    {
        if (!ClickFocusManager.GetInstance ().ProposeClick (this.gameObject.collider)){return;}
        
        int dex;
        
        MalWearManager.MalWearNames malWearName;
        
        if(MalWearManager.GetInstance().GetEquippedMalWear(out malWearName)){
            dex = malWearManager.SwitchToNextAvailableMalwear(malWearName);
        }
        else{ //we should be in a state where we can cycle to 0
            dex = malWearManager.FindNextAvailable(index);
        }

        // A result of -1 from either lookup means there is no further wear, so the current one is
        // taken off instead of changed.
        if (dex == -1)
        {
            malWearManager.PlayRemoveWearAnimation();
            index = dex;
        }
        else
        {
            index = dex;
            malWearManager.PlayQuickChangeAnimation(malWearManager.GetNameFromIndex(index));
        }

        // Started by name, so the string must match the coroutine method's name.
        StartCoroutine("CooldownButton");
    }

    private IEnumerator CooldownButton()
    {
		Collider collide = GetComponent<Collider>();
        UISprite[] sprites = GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; ++i)
        {
            sprites[i].enabled = false;
        }
        
		// With the collider off, the button takes no clicks until the 0.8 second wait ends.
		collide.enabled = false;
        yield return new WaitForSeconds(0.8f);
        
		for (int i = 0; i < sprites.Length; ++i)
        {
            sprites[i].enabled = true;
        }
		collide.enabled = true;
    }
}
