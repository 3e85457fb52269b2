/*
 * Spawns spawnedObject at this object's position when clicked, unless ClickFocusManager rejects
 * the click.
 */
using UnityEngine;
public class SpawnOnClick : MonoBehaviour {
  public GameObject spawnedObject;
  void OnClick() {
    if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
      return;
    }
    Instantiate(spawnedObject, gameObject.transform.position, Quaternion.identity);
  }
}
