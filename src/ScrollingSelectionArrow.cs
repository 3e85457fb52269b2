/*
 * Makes an arrow button step a ScrollingSelectionManager forward or backward. It steps once on
 * press, then again every scrollNextOnHoldDelay real-time seconds while the button stays held.
 */
using UnityEngine;
using System.Collections;
public class ScrollingSelectionArrow : MonoBehaviour {
  public enum Direction {Forward, Backward}
  public ScrollingSelectionManager scrollSelectionManager;
  public Direction direction;
  public float scrollNextOnHoldDelay;
  private bool buttonDown;
  public void OnDisable() {
    buttonDown = false;
  }
  public void OnPress(bool down){
    buttonDown = down;
    if(down) {
      // The coroutine loops on buttonDown, so releasing the button or disabling the object is what
      // ends it.
      StartCoroutine(ButtonDown());
    }
  }
  private IEnumerator ButtonDown() {
    while (buttonDown) {
      if (direction == Direction.Forward) {
        scrollSelectionManager.Next();
      } else {
        scrollSelectionManager.Previous();
      }
      // The delay uses realtimeSinceStartup, so holding still repeats while Time.timeScale is
      // zero.
      float startTime = Time.realtimeSinceStartup;
      while (buttonDown && Time.realtimeSinceStartup < startTime + scrollNextOnHoldDelay) {
        yield return null;
      }
    }
  }
}
