/*
 * A particle explosion that removes its own GameObject four seconds after Start, using a coroutine
 * wait and Unity's Destroy rather than the base destruct.
 */
using UnityEngine;
using System.Collections;

public class GE_FX_ExplosionParticle : MGBaseObject {
    public ParticleSystem flash;
    public ParticleSystem sparks;
    public ParticleSystem wave;
    
    public override void Start() {
        StartCoroutine(ieStartLife());
    }
    
    private IEnumerator ieStartLife() { 
        yield return new WaitForSeconds(4);
    
        Destroy(gameObject);
    }
}
