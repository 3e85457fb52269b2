/*
 * Links a selectable item to the nearest ScrollingSelectionManager among its parents. Snap targets
 * register with it on enable and leave on disable. Presses and drags on the item are forwarded to
 * that manager. ShouldSelect marks the item chosen when LocalStorage holds savedStorageValue under
 * savedStorageKey.
 */
using UnityEngine;
using System;
public class ScrollingSelectionItem : MonoBehaviour {
  public bool snapToMe;
  public bool useParentForPosition;
  public bool isDefault;
  public string savedStorageKey;
  public string savedStorageValue;
  private ScrollingSelectionManager manager;
  public bool ShouldSelect() {
    // An empty key never selects, and neither does a key that is missing from storage.
    if (! String.IsNullOrEmpty(savedStorageKey)) {    
      string value = null;
      if (LocalStorage.Load(savedStorageKey, out value)) {
        return value == savedStorageValue;
      }  
    }
    return false;
  }
  
  /// The transform that the manager should center when this is selected.
  public Transform GetTransform()  {
    return useParentForPosition ? transform.parent : transform;
  }
  
  //===== UNITY =======
  
  private void OnEnable () {
    // The manager is looked up only once and then cached for later enables.
    if (!manager) {
      manager = NGUITools.FindInParents<ScrollingSelectionManager>(gameObject);
    }
    // Registration and removal both pass GetTransform, so useParentForPosition must not change
    // while the item is enabled.
    if (manager && snapToMe) {
      manager.RegisterChild(GetTransform());
    }
  }
  
  private void OnDisable () {
    if (manager && snapToMe) {
      manager.RemoveChild(GetTransform());
    }
  }
  
  ///===== NGUI Drag and Drop =====
  
  public void OnPress(bool pressed){
    if (manager) {
      manager.Press(GetTransform(), pressed);
    }
  }
  
  public void OnDrag(Vector2 delta) {
    if (manager) {
      manager.Drag(delta);
    }
  }
}
