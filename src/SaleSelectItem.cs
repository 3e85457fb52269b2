// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class SaleSelectItem : SetupSelectItem { protected void ShowSaleBanner() {} protected void HideSaleBanner() {} }
