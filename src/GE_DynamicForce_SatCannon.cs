/*
 * A timed strike effect that repeatedly picks a unit from a supplied list and drops a strike
 * object onto it from 2000 units above. On impact it spawns an explosion, a sound and a camera
 * shake, and deals 1000 each of physical, energy and fire damage. setTargetUnits must be called
 * before the first Update, because it creates the target list and captures the trail mesh colours.
 * A ground marker eases toward the latest strike point, and a trail line follows the strike object
 * and dims between strikes. The object destructs once lifeSpan has run out or the list is empty,
 * but not while a strike is falling.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_DynamicForce_SatCannon : MGBaseObject {               
    public float lifeSpan = 30;
    /// <summary>
    /// Countdown to the next strike. After each shot it is reset to a random value between 0.2 and
    /// 0.5 seconds.
    /// </summary>
    public float shotTimer = 0.5f;
    
    public GameObject strikeObj;
    public GameObject groundObj;
    public GameObject trailLine;
    
    public MeshFilter trailMF;
    
    private Color[] _trailColorsOriginal;
    private Color[] _trailColorsCurrent;
    
    private bool _striking;
    private Vector3 _strikeLocation;
    
    private int _targetIndex;
    private List<GE_BaseUnit> _targetUnits;
    private float _lineFade;
    
    private GE_BaseUnit _currentTarget;
                       
    public override void init() {
        base.init();
    }
    
    public void setTargetUnits(List<GE_BaseUnit> inUnits) {
        if (_targetUnits == null) {
            _targetUnits = new List<GE_BaseUnit>();
        }
        
        _targetUnits.Clear();
        _targetUnits.AddRange(inUnits);
        
        // Starts at the cannon's own position so the ground marker has a target before the first
        // strike.
        _strikeLocation = transform.position;

        trailMF.mesh.MarkDynamic();
        
        _trailColorsOriginal = trailMF.mesh.colors;
        _trailColorsCurrent = trailMF.mesh.colors;
        
        MGMeshUtil.setMeshColorOnGameObject(trailLine, Color.black, false);
    }
    
    public override void destruct() { 
        if (trailMF != null) {
            trailMF.mesh.Clear();
        }        
        base.destruct();
    }    

    public override void Update() {
        base.Update();                
                
        if (_targetUnits.Count > 0) {
            // Wraps the index back to 0 when removals have shrunk the list below it.
            if (_targetIndex > _targetUnits.Count-1) {
                _targetIndex = 0;
            }
            
            if (!_striking) {
                shotTimer -= MGTime.deltaTime;
                if (shotTimer < 0) {
                    if (_targetUnits[_targetIndex] != null) {
                        _currentTarget = _targetUnits[_targetIndex];
                        strikeObj.transform.position = _currentTarget.groundPosition+new Vector3(0, 2000, 0);
                        
                        _striking = true;
                        _strikeLocation = _currentTarget.groundPosition+new Vector3(0,10,0);
                        
                        shotTimer = 0.2f+(Random.value*0.3f);
                        strikeObj.SetActive(true);
                        
                        _lineFade = 1;
                                                
                        // Picks the next target at random. The 0.001 keeps a Random.value of 1
                        // from producing an index equal to Count: with Count 3 the largest index
                        // is floor(2.999) = 2.
                        _targetIndex = (int)Mathf.Floor(Random.value*(_targetUnits.Count-0.001f));
                    } else {
                        // A target that is gone is dropped without firing. The timer stays below
                        // 0, so the next frame tries again immediately.
                        _targetUnits.Remove(_targetUnits[_targetIndex]);                        
                    }
                }                
            }
        } else {
            // With no targets left, forces expiry so the destruct check below fires this frame,
            // unless a strike is still falling.
            lifeSpan = -1;
        }
        
        groundObj.transform.position = Vector3.Lerp(groundObj.transform.position, _strikeLocation, 0.15f*MGTime.deltaP);
        trailLine.transform.position = strikeObj.transform.position;

        for (int i = 0; i < _trailColorsOriginal.Length; i++) {
            // The trail shows at half brightness times _lineFade. That value is held at 1 during a
            // strike and afterwards shrinks by a factor of 0.9 per deltaP unit.
            _trailColorsCurrent[i] = _trailColorsOriginal[i]*_lineFade*0.5f;
        }
        trailMF.mesh.colors = _trailColorsCurrent;
        
        if (_striking) {
            _lineFade = 1;
            strikeObj.transform.Translate( new Vector3(0, -250*MGTime.deltaP, 0) );    
            // Impact happens once the strike object, moving down 250 per deltaP unit, passes below
            // height 100.
            if (strikeObj.transform.position.y < 100) {
                strikeObj.SetActive(false);
                GE_SubSys_FXManager.instance.createExplosionAtLocation(_strikeLocation, 0.8f, OTTTDAssets.instance.mat_electro, OTTTDAssets.instance.fx_particleExplosionElectro);

                MGSoundManager.instance.playSoundByName("satcannon", true, 0.25f, false);
                GE_GameMap.instance.shakeCamera(10 + Random.value*20);
                
                if (_currentTarget != null) {
                    _currentTarget.dealDamage(1000f, GE_GameConst.dmgType.physical, null);
                    _currentTarget.dealDamage(1000f, GE_GameConst.dmgType.energy, null);
                    _currentTarget.dealDamage(1000f, GE_GameConst.dmgType.fire, null);
                }
                
                _striking = false;
            }
        } else {
            _lineFade *= Mathf.Pow(0.9f, MGTime.deltaP);
        }
        
        lifeSpan -= MGTime.deltaTime;
        // A strike in flight postpones destruct until it has landed.
        if (lifeSpan < 0 && !_striking) {
            destruct();
        }        
        
        groundObj.transform.Rotate( new Vector3(0, 5, 0) );
    }
}
