/*
 * A timed area field that grows to a size set by its radius, animates its mesh UVs each frame, and
 * applies one of four per-type effects to units inside it. About once a second, as tracked by
 * nearTargetsTimer, updateNearbyUnits rebuilds a candidate list from the unit manager using a
 * looser radius. Every frame, Update re-checks each candidate against the exact radius before
 * calling applyUnitEffect. After lifeSpan runs out, _exitVal falls and the vertex colours dim
 * until destruct is called. init must run before Update, because it creates the lists and captures
 * the original mesh colours and UVs that refresh and the fade read from.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_DynamicForce_ConstantField : MGBaseObject {               
    /// <summary>
    /// Chooses which units are gathered and which effect applies: cloak targets heroes and towers,
    /// and the other three types target enemies.
    /// </summary>
    public enum ENUM_FieldType { cloak, enemyCloak, disruption, quantum }
    
    public ENUM_FieldType fieldType;
    
    public float lifeSpan			= 30;
    /// <summary>
    /// Starts at 1, so the first Update with any elapsed time pushes it past 1 and fills the nearby
    /// list at once instead of waiting a second.
    /// </summary>
    public float nearTargetsTimer	= 1;
    /// <summary>
    /// Current uniform scale. It starts small and Update eases it toward radius/12.5, so the
    /// default radius of 310 gives a target scale of 24.8.
    /// </summary>
    private float _fieldScale		= 0.1f;
    public float qFieldDMG			= 1;
    public int fieldRank			= 1;
    
    public MeshFilter mf;
    
    private Color[] _originalColors;
    private Vector2[] _originalUVs;
        
    private List<GE_BaseUnit> _nearbyUnits;
    private float _radius;
    /// <summary>
    /// Cached by the radius setter so distance checks can compare sqrMagnitude without taking a
    /// square root.
    /// </summary>
    private float _sqrRadius;
    
    private List<GE_BaseUnit> _totalUnits;
    
    /// <summary>
    /// Fade progress from 0 to 1. It rises by 0.01 per frame while the field is alive and falls by
    /// 0.005 per frame after lifeSpan expires; destruct fires once it drops below 0.
    /// </summary>
    private float _exitVal;

    public override void init() {
        base.init();
        
        _nearbyUnits		= new List<GE_BaseUnit>();
        _totalUnits			= new List<GE_BaseUnit>();
        
        // Set through the property so _sqrRadius is filled in too (310 gives 96100).
        radius				= 310;
        
        if (mf != null) {
            // Marked dynamic because Update rewrites the mesh colours and UVs every frame.
            mf.mesh.MarkDynamic();
            _originalColors	= mf.mesh.colors;
            _originalUVs	= mf.mesh.uv;
        }
        
        transform.localScale = (Vector3.one*_fieldScale);
    }

    public override void refresh() {
        // Restarts the fade-in and restores the scale and the captured mesh data for reuse;
        // lifeSpan and nearTargetsTimer keep whatever values they hold.
        _exitVal = 0;
        transform.localScale = (Vector3.one*_fieldScale);
        if (mf != null) {
            mf.mesh.uv = _originalUVs;
            mf.mesh.colors = _originalColors;
        }
    }

    public override void destruct() {
        base.destruct();
    }
    
    public float radius {
        get {
            return _radius;
        }
        set {
            _radius = value;
            _sqrRadius = value*value;
        }
    }
    
    /// <summary>
    /// The 1.5 factor applies to the squared radius, so candidates lie within about 1.22 times the
    /// radius (the square root of 1.5), or roughly 380 for a radius of 310. This keeps units that
    /// walk in between refreshes in the list.
    /// </summary>
    public void updateNearbyUnits() {
        _nearbyUnits.Clear();
        _totalUnits.Clear();
        
        switch (fieldType) {
            case ENUM_FieldType.cloak : 				
                _totalUnits.AddRange(GE_SubSys_UnitManager.instance.getHeroes());
                _totalUnits.AddRange(GE_SubSys_UnitManager.instance.getTowers());							
            break;
            case ENUM_FieldType.enemyCloak : 									
                _totalUnits.AddRange(GE_SubSys_UnitManager.instance.getEnemies());							
            break;
            case ENUM_FieldType.disruption : 				
                _totalUnits.AddRange(GE_SubSys_UnitManager.instance.getEnemies());
            break;
            case ENUM_FieldType.quantum : 				
                _totalUnits.AddRange(GE_SubSys_UnitManager.instance.getEnemies());
            break;
        }
        
        for (var i = 0; i < _totalUnits.Count; i++) {
            if ((_totalUnits[i].transform.position - transform.position).sqrMagnitude < _sqrRadius*1.5f) {
                _nearbyUnits.Add(_totalUnits[i]);
            }
        }
    }
    
    private void doFX() {
        Vector2[] uv;
        int i;
        
        // Disruption bends each x along a sine of the current y and drifts y by an amount that
        // grows with the original x. It indexes _originalUVs, so the mesh must still match the one
        // captured in init.
        switch (fieldType) {
            case ENUM_FieldType.cloak : 				
                if (mf != null) {
					     uv = mf.mesh.uv;
					
                    for (i = 0; i < uv.Length; i++) {
                        uv[i].y += 0.001f;
					    }
                    mf.mesh.uv = uv;
                }
            break;
            case ENUM_FieldType.enemyCloak : 									
                if (mf != null) {
					     uv = mf.mesh.uv;
					
                    for (i = 0; i < uv.Length; i++) {
                        uv[i].y += 0.001f;
					    }
                    mf.mesh.uv = uv;
                }							
            break;
            case ENUM_FieldType.disruption : 				
                if (mf != null) {
					     uv = mf.mesh.uv;
					
                    for (i = 0; i < uv.Length; i++) {
					    	    uv[i].x = _originalUVs[i].x+Mathf.Sin(uv[i].y*0.01f);
                        uv[i].y -= (0.005f+_originalUVs[i].x*0.005f);
					    }
                    mf.mesh.uv = uv;
                }
            break;
            case ENUM_FieldType.quantum : 				
                if (mf != null) {
					     uv = mf.mesh.uv;
					
                    for (i = 0; i < uv.Length; i++) {
                        uv[i].y += 0.005f;
					    }
                    mf.mesh.uv = uv;
                }
            break;
        }        
    }
    
    /// <summary>
    /// Runs every frame for each unit inside the field, so invisibility is reapplied while the unit
    /// stays. Cloak tries both the hero and the tower cast because its list mixes the two. Quantum
    /// damage per frame is (base + fieldRank × increment) times MGTime.deltaP.
    /// </summary>
    private void applyUnitEffect(GE_BaseUnit unit) {
        switch (fieldType) {
            case ENUM_FieldType.cloak :                 
                GE_BaseHero ht = unit as GE_BaseHero;
                if (ht != null) {
                    ht.goInvisible(1);
                }
                GE_BaseTower tt = unit as GE_BaseTower;
                if (tt != null) {
                    tt.goInvisible(1);
                }
            break;
            case ENUM_FieldType.enemyCloak : 									
                GE_BaseEnemy et = unit as GE_BaseEnemy;
                if (et != null) {
                    et.goInvisible(1);
                }
            break;
            case ENUM_FieldType.disruption : 				
                unit.disrupt();
            break;
            case ENUM_FieldType.quantum : 				
                unit.dealDamage((GE_GameConst.getSkillVal_quantumFieldDMG()+fieldRank*GE_GameConst.getSkillVal_quantumFieldDMGInc())*MGTime.deltaP, GE_GameConst.dmgType.energy, null);			
            break;
        }
    }

    public override void Update() {
        base.Update();
        
        doFX();
        
        nearTargetsTimer += MGTime.deltaTime;
        if (nearTargetsTimer > 1) {
            nearTargetsTimer = 0;
            updateNearbyUnits();
        }
         
        // Walks backwards so that removing a null entry does not skip the next element.
        for (var i = _nearbyUnits.Count-1; i >= 0; i--) {            
            if (_nearbyUnits[i] == null) {
                _nearbyUnits.Remove(_nearbyUnits[i]);
            } else {
                // Exact radius check: candidates between the radius and the looser gathering
                // radius stay listed but are not affected.
                if ((_nearbyUnits[i].transform.position-transform.position).sqrMagnitude < _sqrRadius) {
                    applyUnitEffect(_nearbyUnits[i]);
                }
            }
        }
        
        lifeSpan -= MGTime.deltaTime;
        if (lifeSpan < 0) {
            _exitVal -= 0.005f;
            if (_exitVal < 0) {
                destruct();
            }
        } else {
            _exitVal += 0.01f;
            if (_exitVal > 1) {
                _exitVal = 1;
            }
            // Closes 10% of the gap to radius/12.5 each frame. Growth stops once lifeSpan expires,
            // so the field keeps its size while it fades.
            _fieldScale += ((radius/12.5f)-_fieldScale)*0.1f;
        }
        
        if (mf != null) {        
            Color[] cs = mf.mesh.colors;
            Vector3[] vs = mf.mesh.vertices;
            
            for (var i = 0; i < cs.Length; i++) {
                // A vertex whose ratio y/12.5 is above _exitVal is dimmed by _exitVal. For
                // example, with _exitVal at 0.4, a vertex at y 10 (p 0.8) shows 40% colour while
                // one at y 2.5 (p 0.2) shows full colour. The field therefore appears from the
                // bottom up and dims from the top down.
                float p = vs[i].y/12.5f;                
                if (_exitVal < p) {
                    cs[i] = _originalColors[i]*_exitVal;
                } else {
                    cs[i] = _originalColors[i];
                }
            }
            
            mf.mesh.colors = cs;
        }
                        
        transform.localScale = Vector3.one*_fieldScale;
    }
}
