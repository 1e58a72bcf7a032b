/*
 * A debris chunk thrown by an explosion. It moves either under Rigidbody physics or by its own
 * simple ballistic step, which bounces off y 0. Ground hits can spawn blood splatters up to a
 * per-chunk count, and explosive chunks deal fire splash damage on ground contact or when they
 * time out. When a normal chunk's lifetime ends, it is handed to the map for baking and moved to
 * the shrap layer; a large chunk instead bursts into more gibs through chunkyExplode. Each
 * destruct also decrements the FX manager's shrap limiter.
 */
using UnityEngine;

public class GE_ExplodedShrap : GE_DynamicGroundRenderable {          
    private float _lifeSpanOverride = 5;
    /// <summary>
    /// Number of blood splatters this chunk may still spawn: 10 normally, 3 on the low performance
    /// setting and 0 for a hidden proxy.
    /// </summary>
    private int _blodNum = 10;
    /// <summary>
    /// Added to the manual vertical velocity each frame. It is set to 0 once a bounce comes out too
    /// weak, so the chunk stays at rest.
    /// </summary>
    private float _grav = -0.2f;

    private Vector3 _forceVec;
    private Vector3 _torqueVec;
                    
    public Rigidbody rb;
    
    private bool _useRealPhysics;
    private bool _hasForce;
    /// <summary>
    /// Set once the chunk is handed over for baking or falls out of the world; it stops the
    /// lifetime countdown.
    /// </summary>
    private bool _isSetForBaking;
    
    public bool isExplosive;
    public float explosiveFireDMG;
    
    public bool isProxy;
    
    public bool splatBlood = true;
    
    private bool _didDestruct;
    
    public bool isLargeChunk;

    public override void init() {
        base.init();
        
        if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.low) {
            _blodNum = 3;
        }
    }

    public void setChunkyLifespan(float multiplier) {
        // Gives a lifetime between 1 and 7 seconds times the multiplier; for example, Random.value
        // 0.5 and multiplier 2 give (7 − 3) × 2 = 8.
        _lifeSpanOverride = (7.0f-Random.value*6.0f)*multiplier;
    }
    
    /// <summary>
    /// Keeps the chunk simulated but hidden, with no blood splatters.
    /// </summary>
    public void setAsInvisProxy() {
        renderer.enabled = false;
        _blodNum = 0;
        isProxy = true;
    }
    
    public void setNormal() {
        renderer.enabled = true;
        _blodNum = 10;
        if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.low) {
            _blodNum = 3;
        }
        isProxy = false;
    }
    
    public void setForce(bool useRealPhysics, Vector3 forceVector) {
        // Only the first call per life takes effect, and refresh clears the flag. The flag is set
        // before the rb check, so a call made while rb is null still uses up the chance.
        if (_hasForce) {
            return;
        }
        
        _hasForce = true;
        _useRealPhysics = useRealPhysics;
        
        if (rb == null) {
            Debug.LogError("rb is null > _didDestruct: "+_didDestruct);
            return;
        }
        
        // Real physics applies a large force and an impulse torque to the Rigidbody. Otherwise the
        // vector is stored, scaled by 15, for the manual step in Update.
        if (_useRealPhysics) {
            rb.AddForce(forceVector*10000.0f);
            rb.useGravity = true;
            rb.AddTorque( new Vector3(MathLib.rsplit, MathLib.rsplit, MathLib.rsplit)*50000.0f, ForceMode.Impulse);
        } else {
            _forceVec = forceVector*15.0f;
            _torqueVec = new Vector3(MathLib.rsplit, MathLib.rsplit, MathLib.rsplit);
        }        
    }
    
    private void spawnBloodSplatter() {
        // On the low gib setting, no splatter is made and _blodNum is left unchanged.
        if (GE_Main.currentGibSetting == GE_Main.gibsSetting.low) {
            return;
        }
        
        GE_SubSys_FXManager.instance.createRandomBloodSplatterAtLocation(transform.position);
        _blodNum--;
    }
    
    private void OnCollisionEnter(Collision collision) {     
        // Once the splatter count is used up, every ground contact is ignored, including the
        // explosive trigger.
        if (_blodNum <= 0) {
            return;
        }
        
        if (splatBlood || isExplosive) {
            foreach (ContactPoint contact in collision.contacts) {
                // Only contact with an object named groundCollider counts, and the loop stops at
                // the first such contact, so one collision spawns at most one splatter.
                if ((contact.otherCollider.gameObject).name == "groundCollider") {
                    if (splatBlood) {
                        spawnBloodSplatter();
                    }
                    
                    if (isExplosive) {
                        GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(transform.position, 0, 0, explosiveFireDMG, 150.0f, null, true, false);
                        GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position, 1.3f, OTTTDAssets.instance.mat_fire, OTTTDAssets.instance.fx_particleExplosionFire);
                        destruct();
                    }
                    
                    break;
                }
            }
        }
    }
    
    public void chunkyExplode() {
        GE_SubSys_FXManager.instance.createShrapExplosionAt(transform.position, 10, 1.0f, ENUM_gibType.pinata, Vector3.zero, false, false, false, false);
        GE_SubSys_FXManager.instance.createSplatterAtLocation(transform.position, 1.5f);
        destruct();
    }

    public override void destruct() {
        // Set before base.destruct so the error logged in setForce can report that the chunk was
        // already destructed.
        _didDestruct = true;
        base.destruct();    
        
        if (GE_SubSys_FXManager.instance != null) {
            GE_SubSys_FXManager.instance.decrementShrapLimiter();
        }
    }
    
    public override void refresh() {
        base.refresh();
        _blodNum = 10;
        _grav = -0.2f;
        isExplosive = false;
        explosiveFireDMG = 0;
        
        _isSetForBaking = false;
        _hasForce = false;
        _useRealPhysics = false;
        _lifeSpanOverride = 5;
        
        // Recaptures the RTT ground count and puts the chunk back on the non-render layer, undoing
        // the layer change made at baking.
        groundRenderCount = GE_GameMap.instance.getRTTGroundArray().Count;
        gameObject.layer = LayerMask.NameToLayer("nonRenderShrap");
    }
    
    public override void Update() {
        base.Update();
                          
        // Rigidbody chunks are moved by the physics engine, so only the manual path is stepped
        // here.
        if (_useRealPhysics) {
        } else {
            // Velocity is scaled by deltaTime × 60 and gravity is added once per frame. Comparing
            // position.y − h/2 with 0 treats h as the chunk's height, keeping its lower half above
            // the ground.
            transform.position += _forceVec*(MGTime.deltaTime*60);
            transform.Rotate(_torqueVec*MGTime.deltaTime);
        
            _forceVec.y += _grav;
            if ((transform.position.y-h/2f) < 0) {
                transform.position = new Vector3(transform.position.x, 0+h/2f, transform.position.z);
                // On a bounce, each horizontal component keeps half its value plus a random share
                // of the other half through MathLib.rsplit. Vertical speed becomes 60% of itself,
                // pointing upward, and below 0.6 the chunk stops: a fall at −2 bounces back at
                // 1.2, while −0.9 gives 0.54 and halts.
                _forceVec.x = (_forceVec.x*0.5f)+MathLib.rsplit*_forceVec.x*0.5f;
                _forceVec.y = Mathf.Abs(_forceVec.y*0.6f);
                if (_forceVec.y < 0.6f) {
                    _forceVec = Vector3.zero;
                    _grav = 0;
                }                
                _forceVec.z = (_forceVec.z*0.5f)+MathLib.rsplit*_forceVec.z*0.5f;
                _torqueVec = new Vector3(MathLib.rsplit*_forceVec.x, MathLib.rsplit+_forceVec.y*0.5f, MathLib.rsplit*_forceVec.z);
                
                if (splatBlood) {
                    spawnBloodSplatter();
                }
            }
        }
        
        if (!isLargeChunk) {
            // A small chunk that drops below −50 is destructed and flagged, so its lifetime no
            // longer counts down.
            if (transform.position.y-h/2f < -50) {
                _isSetForBaking = true;
                destruct();
            }
                
            if (!_isSetForBaking) {
                _lifeSpanOverride -= MGTime.deltaTime;
                if (_lifeSpanOverride < 0) {
                    if (isExplosive) {
                        GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(transform.position, 0, 0, explosiveFireDMG, 150.0f, null, true, false);
                        GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position, 1.3f, OTTTDAssets.instance.mat_impact, OTTTDAssets.instance.fx_particleExplosionImpact);
                        destruct();
                    } else {
                        // Non-explosive chunks are not destructed; they are kept and handed to the
                        // map for baking.
                        GE_GameMap.instance.setDebrisForBake(this);        
                        _isSetForBaking = true;
                        
                        gameObject.layer = LayerMask.NameToLayer("shrap");
                    }
                                    
                }
            }
        } else {
            // Large chunks skip baking and the fall-out check, and burst through chunkyExplode
            // when their lifetime ends.
            _lifeSpanOverride -= MGTime.deltaTime;
            if (_lifeSpanOverride < 0) {
                chunkyExplode();
            }
        }
    }
}
