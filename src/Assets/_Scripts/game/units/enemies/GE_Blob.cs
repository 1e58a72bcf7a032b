/*
 * Makes an enemy's mesh wobble: init copies the mesh vertices and gives each one a random phase,
 * and Update rescales every vertex about the mesh origin with a sine of its phase, then writes the
 * array back to the mesh.
 */
using System;
using UnityEngine;

/// <summary>
/// Main class for GE_Blob. 
/// </summary>
public class GE_Blob:GE_BaseEnemy{

	public MeshFilter mf;
	private Vector3[] vertices_original;
	private Vector3[] vertices_wobble;
	
	public float[] blobbySin;
	
	public float blobbySinFrequency = 0.005f;
	public float blobbySinAmp = 1.0f;
	
	public GE_Blob(){}
	//----------------------------------------------------------
	
    public override void init()
    {
		
		base.init();
		
		if (mf != null){
			
			// Marks the mesh for frequent updates, since Update rewrites its vertices every frame.
			mf.mesh.MarkDynamic();
			
			// Two separate copies are taken: the originals stay untouched as the rest shape, and
			// the wobble copy is overwritten each frame.
			vertices_original = mf.mesh.vertices;
			vertices_wobble = mf.mesh.vertices;
			
			
			blobbySin = new float[vertices_original.Length];
			
			for (int i = 0; i < vertices_wobble.Length; i++){
	
				blobbySin[i] = UnityEngine.Random.value*MathLib.R360;
			
			}
		}
	}
	
	//----------------------------------------------------------

	public override void destruct(){
		
		
		if (mf != null){
			mf.mesh.Clear();
		}
		
		base.destruct();

	}
	//----------------------------------------------------------
	
	public override void Update(){
	
		
		base.Update();
		
		if (mf != null){
		
			for (int i = 0; i < vertices_wobble.Length; i++){
				
				blobbySin[i] += blobbySinFrequency*moveSpeedMultiplyer*MGTime.deltaP;

				// Scale is 1.25 plus a small sine term; with blobbySinAmp 1 each vertex sits
				// between 1.24 and 1.26 times its rest position.
				vertices_wobble[i] = (vertices_original[i]*(1.25f+(Mathf.Sin(blobbySin[i])*blobbySinAmp*0.01f)));
			
			}
		
			mf.mesh.vertices = vertices_wobble;
		}
	}
	
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	// FUNCTIONS
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	
}
