 /*
  * A straight-flying energy projectile that moves 35 units per Update toward its target's hit
  * location. Each frame it draws an energy-coloured trail segment from its previous position. On
  * arrival it deals its full energy damage to the target and destroys itself.
  */
 using UnityEngine;

public class GE_EnergyPellet : GE_BaseProjectile {

    Color[] _vcolors;
    public MeshFilter mf;

    Vector3 _targetLoc;
    float _dist;
    float _speed = 35;

    override public void init() {
        base.init();

        // The colours are written to the shared mesh, so the energy tint applies to every object
        // using that mesh, not just this pellet.
        mf.sharedMesh.MarkDynamic();
        _vcolors = mf.sharedMesh.colors;

        for (int a = 0; a < _vcolors.Length; a++) {
            _vcolors[a] = OTTTDAssets.instance.color_en;
        }

        mf.sharedMesh.colors = _vcolors;

    }

    override public void launch(Vector3 inInitialPosition, Quaternion inInitialRotation, GE_BaseUnit inTarget, float inSpeedModifyer, float inTurnSpeedModifyer, GE_BaseUnit inOwner, Vector3 inLead ) {
        base.launch(inInitialPosition, inInitialRotation, inTarget, inSpeedModifyer, inTurnSpeedModifyer, inOwner, Vector3.zero);

        _targetLoc = inTarget.hitLoc.transform.position;
    }

    // Update is called once per frame
    override public void Update() {
        base.Update();

		
		GE_SubSys_FXManager.instance.addGradientGeometryLine(GE_SubSys_FXManager.blendMode.addMode, transform.position, _lastPosition, 2.0f, OTTTDAssets.gcol_dmgEnergy, OTTTDAssets.gcol_dmgEnergy*0.9f, 10, 0.9f);
		
			// Updated before moving, so next frame's trail segment spans this frame's step.
			_lastPosition = transform.position;
        if(_targetUnit != null) {
            _targetLoc = _targetUnit.hitLoc.transform.position;
        }
        Vector3 move = _targetLoc - transform.position ;
        float dist = move.magnitude;
        Vector3 dir = move.normalized;

        // A fixed step per frame, not scaled by delta time. Within 35 units the pellet snaps onto
        // the target point and impacts.
        if(dist > _speed) {
            transform.position += dir * _speed;


        } else {
            transform.position += move;
            impact();
        }
    } // end update

    protected override void impact() {

        base.impact();

        if(_targetUnit != null) {
            _targetUnit.dealDamage(dmgEnergy, GE_GameConst.dmgType.energy, projectileOwner );
        }

        destruct();
    }
} // end class
