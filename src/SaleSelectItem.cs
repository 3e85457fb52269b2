using UnityEngine;

/// <summary>
/// A select item that can wear a sale banner. The banner is made from the prefab the first time it
/// is shown, so an item never on sale has none.
/// </summary>
public class SaleSelectItem : SetupSelectItem
{
	public GameObject saleBannerPrefab;
	public Vector3 saleBannerOffset;
	
	private GameObject saleBanner;
	
	protected void ShowSaleBanner()
	{
		if (saleBanner == null && saleBannerPrefab != null)
		{
			saleBanner = NGUITools.AddChild(gameObject, saleBannerPrefab);
			saleBanner.transform.localPosition = saleBannerOffset;
		}
		
		if (saleBanner != null)
		{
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
}
