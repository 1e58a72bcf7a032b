/*
 * Waves a water plane's mesh. Start caches its vertex array and this object's x position. Each
 * Update sets every vertex's y from a sine of GE_GameMap.instance.timeSig and the vertex position,
 * then writes the array back.
 */
using UnityEngine;

public class GE_SetPiece_MovingWater : MonoBehaviour {

	public GameObject waterPlain;

	private MeshFilter _mf;
	Vector3[] _waterVertices;
	private float _baseX;
	
	void Start () {
	
		_mf = waterPlain.GetComponent<MeshFilter>();
		_mf.mesh.MarkDynamic();
		
		_waterVertices = _mf.mesh.vertices;
				
		_baseX = this.transform.position.x;		
	}
	
	void OnDestroy(){
		if(_mf != null){
			_mf.mesh.Clear();
		}
	}
	
	void Update () {
		
		float t = GE_GameMap.instance.timeSig * .5f;
		
		for(int i=0;i < _waterVertices.Length;++i){			
			// The wave height ranges from -35 to 35, and the wave phase shifts with each vertex's
			// x and z.
			_waterVertices[i].y = Mathf.Sin(t*1.3f + _waterVertices[i].x * 200.1f + (_waterVertices[i].z + _baseX) * 0.0150f) * 35;
		}
		
		_mf.mesh.vertices = _waterVertices;
	}
}
