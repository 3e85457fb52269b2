/*
 * Draws one powerup store entry from its store state: locked or unlocked look, inventory count or
 * upgrade label, level text, sale banner, icon sprite and upgrade divots. Refresh does all the
 * work and reads stat, inventoryStat and hasInventory at call time, so callers that share one
 * panel between items set those fields first and then call Refresh. The sale banner is built on
 * first need and afterwards only shown or hidden.
 */
using UnityEngine;

public class PowerupParameters : MonoBehaviour
{
	public TransactionalNames stat;
	public TransactionalNames inventoryStat;
	
	public GameObject[] upgradeDivots;
	
	/// <summary>
	/// Chooses between the inventory layout, with a count and a bounce when empty, and the upgrade
	/// layout, with an Upgrade or Max label.
	/// </summary>
	public bool hasInventory = false;
	
	public UILabel levelText;
	public UILabel inventoryAmount;
	public TweenPosition inventoryBounce;
	public UILabel buttonText;	
	public UILabel unlockText;
	public GameObject lockIcon;
	public UISprite icon;
	public UISprite mask;
	public string iconSpriteName;
	
	public ColorSelector buttonColorSel;
	
	public GameObject saleBannerPrefab = null;
	public Vector3 saleBannerOffset = Vector3.zero;
	public float saleBannerScale;
	public Transform iconPosition;
	
	long upgradeLevel;
	long currentInventory;
	
	/// <summary>
	/// Created once by ShowSaleBanner and reused.
	/// </summary>
	GameObject saleBanner;
	
	protected void ShowSaleBanner()
	{
		if (saleBannerPrefab != null)
		{
			if (saleBanner == null)
			{
				saleBanner = Instantiate(saleBannerPrefab) as GameObject;
				// Parented to this entry with its layer copied, so it draws with the entry, and
				// placed at the icon's local position plus saleBannerOffset.
				saleBanner.transform.parent = transform;
				saleBanner.transform.localRotation = Quaternion.identity;
				saleBanner.transform.localScale = Vector3.one * saleBannerScale;
				saleBanner.layer = gameObject.layer;
				
				var newPos = iconPosition.localPosition;
				newPos += saleBannerOffset;
				saleBanner.transform.localPosition = newPos;
			}
			Utils.SetActiveRecursively(saleBanner, true);
		}
	}
	
	protected void HideSaleBanner()
	{
		if (saleBanner != null)
		{
			Utils.SetActiveRecursively(saleBanner, false);
		}
	}
	
	public void Refresh ()
	{
		var store = StoreManager.GetInstance();
		
		// The colour tween starts off on every refresh and is switched back on only for an owned
		// item with an empty inventory.
		var tweenColor = gameObject.GetComponentInChildren<TweenColor>();
		if (tweenColor)
			tweenColor.enabled = false;
		
		HideSaleBanner();
		
		upgradeLevel = store.GetUpgradeLevel(stat);
		// An upgrade level above zero means unlocked.
		if (store.GetUpgradeLevel(stat) > 0)
		{
			if (icon != null)
			{
				icon.enabled = true;
			}
			if (hasInventory)
			{	
				currentInventory = Statistics.GetInstance().GetTransactional(inventoryStat);
				// Example: owned with zero in stock, the bounce and colour tween play and the
				// count shows the formatted zero.
				if (currentInventory == 0)
				{
					if (inventoryBounce != null)
					{
						inventoryBounce.enabled = true;
					}
					if (tweenColor)
						tweenColor.enabled = true;
				}
				else
				{
					if (inventoryBounce != null)
					{
						inventoryBounce.enabled = false;
					}
					if (tweenColor)
					{
						tweenColor.enabled = false;
						tweenColor.duration = 1.0f;
					}
					
					if (buttonColorSel != null)
					{
						buttonColorSel.standardColor = ColorSwatch.ColorName.PowerupPerksButton;
					}
				}
				
				if (buttonText != null)
				{
					buttonText.text = string.Empty;
				}
				
				if (inventoryAmount != null)
				{
					inventoryAmount.text = Utils.FormatNumber(currentInventory);
				}
			}
			else
			{
				if (buttonText != null)
				{
					int cost = store.GetCoinCost(stat);
					// A coin cost of -1 marks the top level, so the button reads Max.
					if (cost == -1)
					{
						buttonText.text = Localization.instance.Get("Max");
					}
					else
					{
						buttonText.text = Localization.instance.Get("Upgrade");
					}
				}
				
				if (inventoryAmount != null)
				{
					inventoryAmount.text = string.Empty;
				}
				
				if (unlockText != null)
					unlockText.text = string.Empty;
			}
			
			if (mask != null)
			{
				mask.enabled = false;
			}
			
			if (lockIcon != null)
			{
				Utils.SetActiveRecursively(lockIcon, false);
			}
			
			if (buttonColorSel != null)
			{
				buttonColorSel.standardColor = ColorSwatch.ColorName.PowerupPerksButton;
				buttonColorSel.ResetColor();
			}
			
			// The inventory stat's sale counts only for items with inventory.
			if (store.GetOnSale(stat) || ((hasInventory && store.GetOnSale(inventoryStat))))
			{
				ShowSaleBanner();
			}
			else
			{
				HideSaleBanner();
			}
		}
		else
		{
			if (mask != null)
			{
				mask.enabled = true;
			}
			
			if (icon != null)
			{
				icon.enabled = false;
			}	
			
			if (buttonColorSel != null)
			{
				buttonColorSel.standardColor = ColorSwatch.ColorName.PowerupPerksButtonLocked;
				buttonColorSel.ResetColor();
			}
				
			if (lockIcon != null)
			{
				Utils.SetActiveRecursively(lockIcon, true);
			}
			
			if (inventoryAmount != null)
			{
				inventoryAmount.text = string.Empty;
			}
			
			if (inventoryBounce != null)
			{
				inventoryBounce.enabled = false;
			}
			
			// Locked inventory items show UnlockNow; locked items without inventory show Unlock on
			// both labels.
			if (!hasInventory)
			{
				if (buttonText != null)
				{
					buttonText.text = Localization.instance.Get("Unlock");
				}
				
				if (unlockText != null)
					unlockText.text = Localization.instance.Get("Unlock");
			}
			else if (buttonText != null)
			{
				buttonText.text = Localization.instance.Get("UnlockNow");
			}
		}
		
		if (levelText != null)
		{
			if (upgradeLevel > 0)
			{
				// Example: level 3 formats the UpgradeLevel text with 3; level 0 blanks the label.
				levelText.text = string.Format(Localization.instance.Get("UpgradeLevel"), upgradeLevel);
			}
			else
			{
				levelText.text = string.Empty;
			}
		}
		
		// icon is used here without a null check, so an entry with a sprite name needs an icon
		// assigned.
		if (iconSpriteName != string.Empty)
		{
			icon.spriteName = iconSpriteName;
			if (mask != null)
				mask.spriteName = iconSpriteName;
		}
		
		// Divots up to the level are filled and the rest emptied, as the panel is shared by items
		// of other levels. This clamps to the divot count. Example: level 5 with 3 divots fills 3.
		var max = Mathf.Min(upgradeLevel, upgradeDivots.Length);
		for (int n=0; n<upgradeDivots.Length; ++n)
		{
			upgradeDivots[n].GetComponent<TweenColor>().Play(n >= max);
		}
	}	
}
