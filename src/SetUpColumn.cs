using UnityEngine;
/// <summary>
/// Creates the themed column for the selected environment each time this is enabled, and destroys
/// it on disable.
/// </summary>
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
  private bool started;
  /// <summary>
  /// The started flag keeps the first enable, which runs before Start, from spawning a second
  /// column.
  /// </summary>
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
    GameObject spawnClass;
    // The tutorial always uses the island column whatever environment is selected.
    if (GameFlowController.GetInstance().GameMode == GameFlowController.GameModeType.Tutorial) {
      spawnClass = islandColumn;
    } else {
      string environment = LevelSelect.GetInstance().GetSelectedEnvironment();
      switch (environment) {
      case "Arctic":
        spawnClass = arcticColumn;
        break;
      case "Candyland":
        spawnClass = candyColumn;
        break;
      case "Forest":
        spawnClass = forestColumn;
        break;
      case "Island":
        spawnClass = islandColumn;
        break;
      case "Moon":
        spawnClass = moonColumn;
        break;
      case "WukArea":
        spawnClass = wukColumn;
        break;
      case "Swamp":
        spawnClass = swampColumn;
        break;
      case "Desert Canyon":
        spawnClass = desertColumn;
        break;
      // Unknown environment names fall back to the island column.
      default:
        spawnClass = islandColumn;
        break;
      }
    }
    column = Instantiate(spawnClass, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
    column.transform.parent = parentRoot.transform;
    // Set after parenting so the offset is relative to parentRoot.
    column.transform.localPosition = new Vector3(0f,-12f,0f);
  }

  void OnDisable(){
    Destroy(column);
  }
}
