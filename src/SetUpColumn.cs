/*
 * Spawns an environment column under parentRoot whenever the object becomes active and destroys it
 * on deactivation. The tutorial always uses the island column. Otherwise the environment selected
 * in LevelSelect picks the prefab.
 */
using UnityEngine;
public class SetUpColumn : MonoBehaviour {
  public GameObject islandColumn;
  public GameObject candyColumn;
  public GameObject forestColumn;
  public GameObject swampColumn;
  public GameObject moonColumn;
  public GameObject desertColumn;
  public GameObject arcticColumn;
  public GameObject wukColumn;
  public GameObject parentRoot;
  
  private GameObject column;
  /// <summary>
  /// OnEnable runs before Start on the first activation. The flag leaves that first spawn to Start
  /// and lets later re-enables spawn a fresh column.
  /// </summary>
  private bool started;
  void Start(){
    SpawnColumn();
    started = true;
  }
  void OnEnable() {
    if(started){
      SpawnColumn();
    }
    
  }

  private void SpawnColumn() {
    GameObject columnPrefab;
    if (GameFlowController.GetInstance().GameMode == GameFlowController.GameModeType.Tutorial) {
      columnPrefab = islandColumn;
    } else {
      string environment = LevelSelect.GetInstance().GetSelectedEnvironment();
      // The cases match exact environment names, spaces included. Any unknown name falls back to
      // the island column.
      switch (environment) {
      case "Arctic":
        columnPrefab = arcticColumn;
        break;
      case "Candyland":
        columnPrefab = candyColumn;
        break;
      case "Forest":
        columnPrefab = forestColumn;
        break;
      case "Island":
        columnPrefab = islandColumn;
        break;
      case "Moon":
        columnPrefab = moonColumn;
        break;
      case "WukArea":
        columnPrefab = wukColumn;
        break;
      case "Swamp":
        columnPrefab = swampColumn;
        break;
      case "Desert Canyon":
        columnPrefab = desertColumn;
        break;
      default:
        columnPrefab = islandColumn;
        break;
      }
    }
    column = Instantiate(columnPrefab, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
    // The column is spawned at the world origin, then placed at local (0,-12,0) under parentRoot.
    column.transform.parent = parentRoot.transform;
    column.transform.localPosition = new Vector3(0f,-12f,0f);
  }

  void OnDisable(){
    // The column is destroyed on every disable, so each enable creates a new one.
    Destroy(column);
  }
}
