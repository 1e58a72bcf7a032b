/*
 * Fills a tower build info panel. settowerInfo creates name and description text and a damage pie,
 * and sets each as a child at the local origin of its anchor object. The pie is then given the
 * tower's weapon to show the weapon's damage split.
 */
using UnityEngine;

public class UIO_TowerBuildInfo : MGBaseObject
{
    public GameObject nameParent;
    public GameObject descriptionParent;
    public GameObject dmgPieParent;
    
    private MGSpriteString _towerName;
    private MGSpriteString _towerDescription;
    private UIO_WPNDMGPie _dmgPie;
    
    public void settowerInfo(GE_BaseTower inTower)
    {
        _towerName = _parentSystem.createCustomObject<MGSpriteString>("tower name");
        _towerName.transform.parent = nameParent.transform;
        _towerName.transform.localPosition = Vector3.zero;
        _towerName.setString(inTower.buildName, "font_OTTTD_heading", Color.white);
        
        _towerDescription = _parentSystem.createCustomObject<MGSpriteString>("tower desc.");
        // The description's line width is capped at 200 units, while the name keeps the default.
        _towerDescription.lineWidth = 200;
        _towerDescription.transform.parent = descriptionParent.transform;
        _towerDescription.transform.localPosition = Vector3.zero;
        _towerDescription.setString(inTower.buildDescription, "font_OTTTD_heading", Color.white);
        
        // The pie comes from a shared prefab; the rest of this method expects it to be a
        // UIO_WPNDMGPie.
        _dmgPie = _parentSystem.createObjectFromPrefab(OTTTDAssets.instance.ui_wpndmgPie) as UIO_WPNDMGPie;
        _dmgPie.transform.parent = dmgPieParent.transform;
        _dmgPie.transform.localPosition = Vector3.zero;
        
        // If getWPN returns null, the pie returns early and keeps whatever it showed before.
        _dmgPie.setDMGDisplayFromWeapon(inTower.getWPN());
    }
}
