using UnityEngine;

/// <summary>
/// Marks one tower slot in the scene; deployedByDefault starts true.
/// </summary>
public class GE_TowerPlacement : MonoBehaviour {

    public GE_GameConst.towerArchType prebuiltTowerType; // the prebuilt tower archetype, only matters if deployedByDefault == true
    public int prebuiltLevel = -1; // the prebuilt tower level, only matters if deployedByDefault == true
    public float prebuiltHealthP = 1f; // the prebuilt tower percentage of health, only matters if deployedByDefault == true
    public string identifierName = string.Empty;
    public bool deployedByDefault = true;

}
