/*
 * A plain data holder for explosion trail settings: the draw style, the colour and which trail
 * parts to use, plus the lifespan, segment threshold and fade factor. It has no behaviour of its
 * own.
 */
using UnityEngine;

public class GE_FX_ExplosionEntrail {          
    public enum entrailStyle {
        colorGradient, sprite, stitchedSprite
    }    
    
    public GameObject attachedObj;    
    
    public Vector3 currentPosition;            
    
    public float smokePuffTimer;
    
    public entrailStyle estyle;
    
    public Color trailColor;
    
    public bool useSmokeEntrail;
    public bool useLineTrail;
    public bool useSmokeyPuffs;
    
    public bool useFiniteLifespan = true;
    public float lifespan		= 10;
    
    public float segmentDrawThreshhold		 = 5;
    public float entrailFadeBy             = 0.9f;
}
