/*
 * Holds the inspector-set layout of one level: ground profile and texture, music override,
 * containers of colliders, decals and named nodes, placements, waypoints, the starting camera, the
 * HQ defense and the recommended heroes. On init it strips Animator components from its hierarchy.
 * Each Update can scroll the water material's texture offset. Getters collect the children of the
 * container objects, and editor gizmos mark the camera target and the named nodes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_LevelArrangement : MGBaseObject {

	public GE_GameMap.GROUND_CONFIG_PROFILE groundConfig = GE_GameMap.GROUND_CONFIG_PROFILE.small2x2;
	public GE_GameMap.GROUND_TEXTURE groundTexture = GE_GameMap.GROUND_TEXTURE.steamCrust;

	public string musicOverride = "";
	
	public bool animateWaterMaterial = false;
		
	/// <summary>
	/// Accumulated water texture offsets, which only decrease and are wrapped back by one unit once
	/// they pass -1.
	/// </summary>
	private float waterTexOX;
	private float waterTexOY;
	
	public Material waterPlainMaterial;
	
	public GameObject solidCollidersContainer;
	public GameObject groundDecalsContainer;
	public GameObject namedPositionalNodesContainer;
	
	public List<MeshFilter> groundList = null;
	
	public GameObject towerPlacements;
	public GameObject heroPlacements;
	public GameObject hqPLacement;
	public GameObject wayPoints;
	public List<GameObject> wpBaseNodes;
	
	public GameObject initialCameraTarget;
	public float initialCameraZoom;
	
	public GE_GameConst.towerArchType hqDefenseType = GE_GameConst.towerArchType.gatling;
	public int hqDefenseLevel = 1;
	
	public Texture groundBaseTexture;
	
	public GE_HeroDataFile.ENUM_HeroClass recommendedHeroA;
	public GE_HeroDataFile.ENUM_HeroClass recommendedHeroB;
	public GE_HeroDataFile.ENUM_HeroClass recommendedHeroC;
	
	public GameObject negativeColliders;

	/// <summary>
	/// Destroy removes only the Animator components and leaves their GameObjects in place.
	/// GetComponentsInChildren also returns an Animator on this object itself, but by default skips
	/// inactive children.
	/// </summary>
	public override void init(){

		base.init();

		// kill any animators on startup, as we do not want to reset these static peices
		Animator[] anims = this.GetComponentsInChildren<Animator>();

		foreach(Animator a in anims){
			Destroy(a);
		}
	}


	/// <summary>
	/// Draws a cyan sphere of radius 25 at the camera target and a yellow sphere of radius 50 at
	/// each direct child of the named-node container.
	/// </summary>
	void OnDrawGizmos(){
		if(initialCameraTarget != null){
			Gizmos.color = Color.cyan;
			Gizmos.DrawSphere(initialCameraTarget.transform.position, 25);
		}
						
		Gizmos.color = Color.yellow;
		
		if(namedPositionalNodesContainer != null){
			foreach(Transform t in namedPositionalNodesContainer.transform){
				Gizmos.DrawSphere(t.position,50);
			}
		}		


	}

	/// <summary>
	/// Searches every depth below solidCollidersContainer, including the container itself. The
	/// field is dereferenced without a check, so it must be assigned.
	/// </summary>
	public List<GE_BaseScenery> getSolidScenery(){
		List<GE_BaseScenery> gees = new List<GE_BaseScenery>();
		
		GE_BaseScenery[] bs = solidCollidersContainer.GetComponentsInChildren<GE_BaseScenery>();
		
		foreach(GE_BaseScenery b in bs){
			gees.Add(b);
		}
		
		return gees;
	}
	
	/// <summary>
	/// Collects only direct children of the decal container, not deeper descendants.
	/// </summary>
	public List<GameObject> getGroundDecals(){
		List<GameObject> decals = new List<GameObject>();
		
		foreach(Transform t in groundDecalsContainer.transform){
			decals.Add(t.gameObject);
		}
		
		return decals;
	}
	
	public override void Update(){

		base.Update();
		
		if(animateWaterMaterial == true){
			if(waterPlainMaterial != null){	
				
				float rate = .5f;
				
				// With rate 0.5, the offset moves by -0.0165 on X and -0.0275 on Y per second. X
				// therefore passes -1 after about 61 seconds.
				waterTexOX += (-1 * MGTime.deltaTime *.033f * rate);
				waterTexOY += (-1 * MGTime.deltaTime *.055f * rate);
				
				waterPlainMaterial.mainTextureOffset = new Vector2(waterTexOX,waterTexOY);
				
				// Adding a whole unit keeps the offsets bounded instead of growing without limit.
				if(waterTexOX < -1) waterTexOX ++;		
				if(waterTexOY < -1) waterTexOY ++;		
			
			}else{
				// A missing material turns animation off for good, so the check is not repeated
				// each frame.
				animateWaterMaterial = false;
			}	
		}
	}
	
	/// <summary>
	/// Returns the enum member name in upper case, for example steamCrust gives "STEAMCRUST".
	/// </summary>
	public string GetWorldName(){
		return System.Enum.GetName(typeof(GE_GameMap.GROUND_TEXTURE), groundTexture).ToUpper();
	}
}
