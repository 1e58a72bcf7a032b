/*
 * Builds the game's visual effects and throttles how many are spawned. At init it fills object
 * pools under this transform with rocket-trail sprites, energy lines, hemisphere and full-sphere
 * explosions, shields, and one shrapnel pool per gib type, and sets the static instance. reset
 * creates two dynamic meshes, additive and normal, which addGradientGeometryLine fills with
 * coloured triangles, so reset must run before any line, ray or line trail is drawn. Update
 * advances the registered entrails: it draws trail segments, drops puffs, pulls rocket-trail
 * sprites from their pool and decays the shrapnel limiter that createShrapExplosionAt raises and
 * consults.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_SubSys_FXManager : MGSubSystem 
{
	/// <summary>
	/// Assigned in init, so instance stays null until init has run and then returns the most
	/// recently initialised manager.
	/// </summary>
	static GE_SubSys_FXManager _instance;
	
	public static bool useSelfSourcedGibs = false;
	
	public static GE_SubSys_FXManager instance
	{
		get{return _instance;}	
	}
	
	/// <summary>
	/// Entrails registered by spawnExplosionEntrail; Update removes them when a finite lifespan
	/// runs out or the attached object is null or inactive.
	/// </summary>
	List<GE_FX_ExplosionEntrail> _explosionEntrails;
	
	/// <summary>
	/// Filled once in init and never grown afterwards; Update takes rocket-trail sprites from this
	/// pool only while numAvailable is above zero.
	/// </summary>
	MGObjectPool _objPool_rocketTrails;
	MGObjectPool _objPool_energyDischargeLines;
	MGObjectPool _objPool_explosions_hemi;
	MGObjectPool _objPool_explosions_full;
	MGObjectPool _objPool_shields;
	
	/// <summary>
	/// One shrapnel pool per gib type that createShrapExplosionAt handles, holding 200, 150, 250,
	/// 150 and 200 objects in this field order.
	/// </summary>
	MGObjectPool _objPool_shrap_fish;
	MGObjectPool _objPool_shrap_crab;
	MGObjectPool _objPool_shrap_horror;
	MGObjectPool _objPool_shrap_hero;
	MGObjectPool _objPool_shrap_mechanical;
	MGObjectPool _objPool_shrap_pinata;
	
	
	/// <summary>
	/// Returns the shield pool filled in init; no method in this class draws from it.
	/// </summary>
	public MGObjectPool getShieldPool()
	{
		return _objPool_shields;
	}
	
	
	
	/// <summary>
	/// _instance is assigned before base.init runs, so the static accessor is already non-null
	/// during the base initialisation; OTTTDAssets.instance must be ready because every pool is
	/// built from its prefabs.
	/// </summary>
	public override void init( MGCoreSystem inParentSystem )
	{
		_instance = this;
		
		base.init(inParentSystem);
		
		// ENTRAILS
		
		_explosionEntrails = new List<GE_FX_ExplosionEntrail>();
		
		
		// ROCKET TRAILS
		
		_objPool_rocketTrails = new MGObjectPool(  ); 
		// Each pool's container is reparented under this transform so every pooled object sits in
		// this subsystem's hierarchy.
		_objPool_rocketTrails.container.transform.parent = this.transform;		
		
		// Each of the 350 trail sprites is tilted 45 degrees on X and gets a random Z spin, so
		// pooled copies don't all face the same way, and is marked autoDestruct.
		for (int ct = 0; ct < 350; ct++ )
		{
			MGBaseObject obj = createSpriteNamed( "gRocketTrailMini" );
			obj.transform.rotation = Quaternion.Euler(new Vector3( 45, 0, Random.value *360));
			obj.autoDestruct = true;
			_objPool_rocketTrails.addObjectToPool(obj);
		}
		
		
		
		// ENERGY DISCHARGES
		
		_objPool_energyDischargeLines = new MGObjectPool(  ); 
		_objPool_energyDischargeLines.container.transform.parent = this.transform;		
		
		for (int ct = 0; ct < 100; ct++ )
		{
			GE_FX_EnergyDischargeLine obj = createTypedObjectFromPrefab<GE_FX_EnergyDischargeLine>(OTTTDAssets.instance.fx_brightEnergyLine);
			_objPool_energyDischargeLines.addObjectToPool(obj);
		}
		
		
		// EXPLOSIONS
		
		_objPool_explosions_hemi = new MGObjectPool(  ); 
		_objPool_explosions_hemi.container.transform.parent = this.transform;		
		
		for (int ct = 0; ct < 50; ct++ )
		{
			GE_FX_ExplosionHemisphere obj = createTypedObjectFromPrefab<GE_FX_ExplosionHemisphere>(OTTTDAssets.instance.fx_explosionHemisphere);
			_objPool_explosions_hemi.addObjectToPool(obj);
		}
		
		_objPool_explosions_full = new MGObjectPool(  ); 
		_objPool_explosions_full.container.transform.parent = this.transform;		
		
		for (int ct = 0; ct < 50; ct++ )
		{
			GE_FX_ExplosionHemisphere obj = createTypedObjectFromPrefab<GE_FX_ExplosionHemisphere>(OTTTDAssets.instance.fx_explosionFullSphere);
			_objPool_explosions_full.addObjectToPool(obj);
		}
		
		
		// SHIELDS
		
		_objPool_shields= new MGObjectPool(  ); 
		_objPool_shields.container.transform.parent = this.transform;		
		
		for (int ct = 0; ct < 25; ct++ )
		{
			GE_FX_BasicShield obj = createTypedObjectFromPrefab<GE_FX_BasicShield>(OTTTDAssets.instance.fx_basicShield);
			_objPool_shields.addObjectToPool(obj);
		}
		
		
		// SHRAP CHUNKS
		
		_objPool_shrap_fish= new MGObjectPool(  ); 
		_objPool_shrap_fish.container.transform.parent = this.transform;		
		
		for (int ct = 0; ct < 200; ct++ )
		{
			// Random.value lies in [0,1], so scaling by Count minus 0.0001 keeps the floored index
			// below Count even when it returns 1: with Count 4, 1.0 gives 3.9999, which floors to
			// 3. Each shrapnel list must be non-empty.
			int index = (int)Mathf.Floor(Random.value * (OTTTDAssets.instance.shrap_steamCrust_fish.Count-0.0001f));
			GE_ExplodedShrap obj = createObjectFromPrefab(OTTTDAssets.instance.shrap_steamCrust_fish[index]) as GE_ExplodedShrap;
			// Every pooled shrapnel piece is put on the "nonRenderShrap" layer, the same layer
			// createSelfSourcedGibsFrom uses for its gibs.
			obj.gameObject.layer = LayerMask.NameToLayer("nonRenderShrap");
			
			_objPool_shrap_fish.addObjectToPool(obj);
		}
		
		_objPool_shrap_crab= new MGObjectPool(  ); 
		_objPool_shrap_crab.container.transform.parent = this.transform;		
		
		for (int ct = 0; ct < 150; ct++ )
		{
			int index = (int)Mathf.Floor(Random.value * (OTTTDAssets.instance.shrap_steamCrust_crustacean.Count-0.0001f));
			GE_ExplodedShrap obj = createObjectFromPrefab(OTTTDAssets.instance.shrap_steamCrust_crustacean[index]) as GE_ExplodedShrap;
			obj.gameObject.layer = LayerMask.NameToLayer("nonRenderShrap");
			
			_objPool_shrap_crab.addObjectToPool(obj);
		}
		
		_objPool_shrap_horror= new MGObjectPool(  ); 
		_objPool_shrap_horror.container.transform.parent = this.transform;		
		
		for (int ct = 0; ct < 250; ct++ )
		{
			int index = (int)Mathf.Floor(Random.value * (OTTTDAssets.instance.shrap_horror_meaty.Count-0.0001f));
			GE_ExplodedShrap obj = createObjectFromPrefab(OTTTDAssets.instance.shrap_horror_meaty[index]) as GE_ExplodedShrap;
			obj.gameObject.layer = LayerMask.NameToLayer("nonRenderShrap");
			
			_objPool_shrap_horror.addObjectToPool(obj);
		}
		
		_objPool_shrap_mechanical= new MGObjectPool(  ); 
		_objPool_shrap_mechanical.container.transform.parent = this.transform;		
		
		for (int ct = 0; ct < 150; ct++ )
		{
			int index = (int)Mathf.Floor(Random.value * (OTTTDAssets.instance.shrap_mechanical.Count-0.0001f));
			GE_ExplodedShrap obj = createObjectFromPrefab(OTTTDAssets.instance.shrap_mechanical[index]) as GE_ExplodedShrap;
			obj.gameObject.layer = LayerMask.NameToLayer("nonRenderShrap");
			
			_objPool_shrap_mechanical.addObjectToPool(obj);
		}
		
		_objPool_shrap_pinata= new MGObjectPool(  ); 
		_objPool_shrap_pinata.container.transform.parent = this.transform;		
		
		for (int ct = 0; ct < 200; ct++ )
		{
			int index = (int)Mathf.Floor(Random.value * (OTTTDAssets.instance.shrap_steamCrust_pinata.Count-0.0001f));
			GE_ExplodedShrap obj = createObjectFromPrefab(OTTTDAssets.instance.shrap_steamCrust_pinata[index]) as GE_ExplodedShrap;
			obj.gameObject.layer = LayerMask.NameToLayer("nonRenderShrap");
			
			_objPool_shrap_pinata.addObjectToPool(obj);
		}
		
	}
	
	
	public void spawnLootCollectFX( Vector3 inPosition )
	{
		// Created fresh rather than pooled, placed at inPosition and turned to face the map
		// camera.
		GE_FX_GenericTimedAutoDestruct obj = createObjectFromPrefab(OTTTDAssets.instance.fx_lootCollect) as GE_FX_GenericTimedAutoDestruct;
		obj.transform.position = inPosition;
		obj.transform.LookAt(GE_GameMap.instance.mapCamera.transform.position);
		
		
	}
	
	
	public void spawnFromPrefab( Transform t, Vector3 inPosition )
	{
		MGBaseObject obj = createObjectFromPrefab(t);
		obj.transform.position = inPosition;
		
	}
	
	/// <summary>
	/// The entrail starts at the attached object's current position, so Update measures the first
	/// segment from there. Callers set the use flags, lifespan and colours on the returned object
	/// after this call.
	/// </summary>
	public GE_FX_ExplosionEntrail spawnExplosionEntrail( GameObject attachedObj )
	{
		GE_FX_ExplosionEntrail entrail = new GE_FX_ExplosionEntrail();
		
		entrail.attachedObj = attachedObj;
		entrail.currentPosition = attachedObj.transform.position;
		
		_explosionEntrails.Add( entrail );
		
		return entrail;
	}
	
	/// <summary>
	/// Selects which of the two dynamic meshes created in reset receives the triangles.
	/// </summary>
	public enum blendMode
	{
		normal = 0,
		addMode
	}
	/// <summary>
	/// Takes the heading from the XZ parts of both points and builds offsetPoint as a 2D vector of
	/// length inLineWidth at that heading plus MathLib.R90, applied to x and z with y left
	/// unchanged. lineColorA is placed on the inTo end and lineColorB on the inFrom end. When
	/// useFeatheredEdge is false, the line is one quad of two triangles running from the
	/// minus-offset edge to the plus-offset edge.
	/// </summary>
	public void addGradientGeometryLine( blendMode inBlendMode, Vector3 inFrom, Vector3 inTo, float inLineWidth, Color lineColorA,  Color lineColorB, float inLinger, float inFadeBy, bool useFeatheredEdge = true)
	{
		
		
		float rads = MathLib.getRadians(inFrom.x, inFrom.z, inTo.x, inTo.z);
		
		Vector2 offsetPoint = MathLib.radiansToVector(rads + MathLib.R90, inLineWidth);
		
		if (useFeatheredEdge)
		{
			Color featheredColor = lineColorA;
			Color featheredColorB = lineColorB;
			
			// Additive mode scales the whole colour to zero, so the edge adds nothing; normal mode
			// keeps RGB and zeroes only alpha.
			if (inBlendMode == blendMode.addMode)
			{
				featheredColor *= 0;
				featheredColorB *= 0;
			}
			if (inBlendMode == blendMode.normal)
			{
				featheredColor.a = 0;
				featheredColorB.a = 0;
			}
			// Triangles a and b span the centre line to the plus-offset edge, and c and d span it
			// to the minus-offset edge. Centre vertices carry the full line colours and outer
			// vertices the feathered ones, so the strip fades out toward both edges.
			MGDynamicTriangle a = new MGDynamicTriangle(
				new Vector3(inTo.x + offsetPoint.x, inTo.y, inTo.z+ offsetPoint.y),
				new Vector3(inFrom.x, inFrom.y, inFrom.z),
				new Vector3(inFrom.x+ offsetPoint.x, inFrom.y, inFrom.z+ offsetPoint.y),
				featheredColor,
				lineColorB,
				featheredColorB,
				inLinger,
				inFadeBy			
				);
			
			MGDynamicTriangle b = new MGDynamicTriangle(
				new Vector3(inFrom.x, inFrom.y, inFrom.z),
				new Vector3(inTo.x + offsetPoint.x, inTo.y, inTo.z + offsetPoint.y),
				new Vector3(inTo.x, inTo.y, inTo.z),
				lineColorB,
				featheredColor,
				lineColorA,
				inLinger,
				inFadeBy			
				);
			
			MGDynamicTriangle c = new MGDynamicTriangle(
				new Vector3(inTo.x,inTo.y, inTo.z),
				new Vector3(inFrom.x  - offsetPoint.x,inFrom.y,  inFrom.z - offsetPoint.y),
				new Vector3(inFrom.x,inFrom.y,  inFrom.z),
				lineColorA,
				featheredColorB,
				lineColorB,
				inLinger,
				inFadeBy			
				);
			MGDynamicTriangle d = new MGDynamicTriangle(
				new Vector3(inFrom.x  - offsetPoint.x,inFrom.y, inFrom.z - offsetPoint.y),
				new Vector3(inTo.x,inTo.y, inTo.z),
				new Vector3(inTo.x  - offsetPoint.x,inTo.y, inTo.z - offsetPoint.y),
				featheredColorB,
				lineColorA,
				featheredColor,
				inLinger,
				inFadeBy			
				);
			
			
			// Both meshes are created in reset, so calling this before reset dereferences null
			// fields.
			switch (inBlendMode)
			{	
				case blendMode.addMode:
					_dmesh_colorGeo_ADD.addTriangle( a );
					_dmesh_colorGeo_ADD.addTriangle( b );
					
					_dmesh_colorGeo_ADD.addTriangle( c );
					_dmesh_colorGeo_ADD.addTriangle( d );
				break;
				
				case blendMode.normal:
					_dmesh_colorGeo_NORM.addTriangle( a );
					_dmesh_colorGeo_NORM.addTriangle( b );
					
					_dmesh_colorGeo_NORM.addTriangle( c );
					_dmesh_colorGeo_NORM.addTriangle( d );
				break;
			}
		}
		else
		{
			// The unfeathered quad has flat colour across its width: the inTo vertices get
			// lineColorA and the inFrom vertices get lineColorB.
			MGDynamicTriangle a = new MGDynamicTriangle(
				new Vector3(inTo.x + offsetPoint.x, inTo.y, inTo.z+ offsetPoint.y),
				new Vector3(inFrom.x  - offsetPoint.x, inFrom.y, inFrom.z - offsetPoint.y),
				new Vector3(inFrom.x+ offsetPoint.x, inFrom.y, inFrom.z+ offsetPoint.y),
				lineColorA,
				lineColorB,
				lineColorB,
				inLinger,
				inFadeBy			
				);
			
			MGDynamicTriangle b = new MGDynamicTriangle(
				new Vector3(inFrom.x - offsetPoint.x, inFrom.y, inFrom.z - offsetPoint.y),
				new Vector3(inTo.x + offsetPoint.x, inTo.y, inTo.z + offsetPoint.y),
				new Vector3(inTo.x - offsetPoint.x, inTo.y, inTo.z- offsetPoint.y),
				lineColorB,
				lineColorA,
				lineColorA,
				inLinger,
				inFadeBy			
				);
			
			
			switch (inBlendMode)
			{	
				case blendMode.addMode:
					_dmesh_colorGeo_ADD.addTriangle( a );
					_dmesh_colorGeo_ADD.addTriangle( b );
				break;
				case blendMode.normal:
					_dmesh_colorGeo_NORM.addTriangle( a );
					_dmesh_colorGeo_NORM.addTriangle( b );
				break;
			}
		}
		
	}
	
	/// <summary>
	/// Created by reset and replaced on each call to it; null before the first reset.
	/// </summary>
	MGBaseObject _baseObj_dmesh_colorGeo_ADD;
	MGDynamicMesh _dmesh_colorGeo_ADD;
	MGBaseObject _baseObj_dmesh_colorGeo_NORM;
	MGDynamicMesh _dmesh_colorGeo_NORM;
	
	/// <summary>
	/// Destructs the previous mesh objects, if any, before creating new ones, so triangles added
	/// before the reset go with the old objects.
	/// </summary>
	public override void reset()
	{
		if (_baseObj_dmesh_colorGeo_ADD != null)
			_baseObj_dmesh_colorGeo_ADD.destruct();
		
		if (_baseObj_dmesh_colorGeo_NORM != null)
			_baseObj_dmesh_colorGeo_NORM.destruct();
		
		_baseObj_dmesh_colorGeo_ADD = createDynamicMesh("colorgeo", OTTTDAssets.instance.mat_fx_colorgeo_ADD, 0, string.Empty);
		_dmesh_colorGeo_ADD = _baseObj_dmesh_colorGeo_ADD.getDynamicMeshObj();
		
		_baseObj_dmesh_colorGeo_NORM = createDynamicMesh("colorgeo", OTTTDAssets.instance.mat_fx_colorgeo_NORM, 0, string.Empty);
		_dmesh_colorGeo_NORM = _baseObj_dmesh_colorGeo_NORM.getDynamicMeshObj();
		
	}
	
	public void createXZLightningRay(Vector3 inA, Vector3 inB,  Color inColor, int inNumRays, int inSegNum, float inSegVariance, float inAngleVariance, float customLinger = 0, float customFade= 0  ) 
	{
		float heightDiff = inB.y - inA.y;
		
		for (int rayCt = 0; rayCt < inNumRays; rayCt++)
		{
			Vector3 INA = inA; 

			// INA is reset to inA for each ray, so every ray measures from the start point again.
			float dist = (INA - inB).magnitude;

			for (int segCt = 0; segCt < inSegNum; segCt++)
			{
				Vector3 segmentFrom = new Vector3(INA.x, INA.y, INA.z);

				float rads = MathLib.getXZVec3DiffRadians( INA, inB + new Vector3(MathLib.rsplit * inSegVariance, 0, MathLib.rsplit * inSegVariance));
				// Example: with dist 100 and inSegNum 5, segment 0 gets 100/5 = 20 before jitter;
				// later steps divide the distance still left by the steps still left.
				float segLen = dist/(inSegNum - segCt);


				// Angle jitter applies to all but the last two segments, and length jitter to all
				// but the last three, so the ray settles near the end.
				if (segCt < inSegNum - 2)
					rads += MathLib.rsplit * inAngleVariance;
				if (segCt < inSegNum - 3)
					segLen += MathLib.rsplit * (segLen/1.5f) * (1 + MathLib.rsplit * 0.5f);

				// The final segment aims straight at inB, without the target jitter, so the ray
				// ends on its destination heading.
				if (segCt == inSegNum-1)
					rads = MathLib.getXZVec3DiffRadians( INA, inB );

				Vector2 delta = MathLib.radiansToVector(rads, segLen);


				INA.x += delta.x; 
				INA.y += heightDiff/inSegNum; 
				INA.z += delta.y;

				dist = (INA - inB).magnitude;
				
				// A zero linger or fade becomes 20 or 0.9. Because this overwrites the parameters,
				// the defaults stay in place for all later segments and rays.
				if (customLinger == 0)
					customLinger = 20;
				if (customFade == 0)
					customFade = 0.9f;

				addGradientGeometryLine( blendMode.addMode, segmentFrom, INA, 2.8f, inColor, inColor, customLinger, customFade, true);
				addGradientGeometryLine( blendMode.addMode, segmentFrom, INA, 12.5f, inColor * 0.25f, inColor * 0.25f, customLinger,customFade, true);
			}
		}
	}
	
	
	/// <summary>
	/// Rises by every shrapnel count requested in createShrapExplosionAt and falls by MGTime.deltaP
	/// times 0.1 each Update and by one per decrementShrapLimiter call, never below zero. The
	/// per-setting caps read it.
	/// </summary>
	float _globalShrapLimiterVal = 0;
	
	public override void Update()
	{
		_globalShrapLimiterVal -= MGTime.deltaP * 0.1f;
		if (_globalShrapLimiterVal < 0)
			_globalShrapLimiterVal = 0;
		
		// Iterates in reverse so that removing the current entry doesn't shift the entries still
		// to be visited.
		for (int i = _explosionEntrails.Count-1; i >= 0; --i)
		{
			GE_FX_ExplosionEntrail entrail = _explosionEntrails[i];
			
			// Only entrails with useFiniteLifespan count down; the attachedXxxToObject helpers
			// clear that flag, so those entrails last until their object is null or inactive.
			if (entrail.useFiniteLifespan)
			{
				entrail.lifespan -= MGTime.deltaTime;
				
				if (entrail.lifespan < 0)
				{
					_explosionEntrails.Remove(entrail);
					continue;
				}
			}

			// Unity's overloaded equality makes a destroyed GameObject compare equal to null, so
			// destroyed targets are dropped here as well.
			if (entrail.attachedObj == null)
			{
				_explosionEntrails.Remove(entrail);
				continue;
			}
			if (entrail.attachedObj.activeSelf == false)
			{
				_explosionEntrails.Remove(entrail);
				continue;
			}
			
			// Nothing is drawn or moved until the object is farther than segmentDrawThreshhold
			// from the last recorded point, so slow motion builds up into one longer segment.
			float dist = Vector3.Distance(entrail.attachedObj.transform.position, entrail.currentPosition);
			if (dist > entrail.segmentDrawThreshhold)
			{
				
				if (entrail.useLineTrail)
				{
					// Draws from the last recorded point to the current position: trailColor at
					// the new end and trailColor times entrailFadeBy at the old end, width 5 and
					// linger 20.
					addGradientGeometryLine( blendMode.addMode, entrail.currentPosition, entrail.attachedObj.transform.position, 5, entrail.trailColor, entrail.trailColor*entrail.entrailFadeBy, 20, entrail.entrailFadeBy, true );
				}
				
				entrail.currentPosition = entrail.attachedObj.transform.position;
				
				if (entrail.useSmokeyPuffs)
				{
					// The puff timer advances only on frames where a segment is drawn, and its
					// threshold of 0.1 to 1.1 seconds is rolled again at each check.
					entrail.smokePuffTimer += MGTime.deltaTime;
					
					if (entrail.smokePuffTimer > 0.1f + Random.value)
					{
						entrail.smokePuffTimer = 0;
						
						createToonPuffAtLocation(entrail.attachedObj.transform.position);
					}
				}
				
				// Roughly one drawn segment in four, the smoke entrail takes a rocket-trail sprite
				// from the pool, restarts it at frame 0 and places it at the object; when the pool
				// is exhausted, no sprite is added.
				if (entrail.useSmokeEntrail && Random.value > 0.75f)
				{
					if (entrail.attachedObj == null)
					{
						_explosionEntrails.Remove(entrail);
					}
					else if (_objPool_rocketTrails.numAvailable > 0)
					{
						MGBaseObject obj = _objPool_rocketTrails.getAvailableObject<MGBaseObject>();
						
						if (obj != null)
						{
							obj.setCurrentFrame(0);
							obj.transform.position = entrail.attachedObj.transform.position;
							obj.framerate = 1.0f;
						}
					}
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Returns null when the pool has no free line. Otherwise it points the line from source to
	/// target and scales its z by distance over 50: 200 units gives 4. x width is 5 times
	/// scaleXMultiplier.
	/// </summary>
	public GE_FX_EnergyDischargeLine setEnergyDischargeLine( Vector3 sourcePosition, Vector3 targetPosition, float scaleXMultiplier )
	{
		GE_FX_EnergyDischargeLine line = _objPool_energyDischargeLines.getAvailableObject<GE_FX_EnergyDischargeLine>();
		
		if (line != null)
		{
			line.fxLineFade=1;
			line.transform.position = sourcePosition;
			line.transform.rotation = Quaternion.LookRotation(targetPosition - sourcePosition);
			float dist = (targetPosition - sourcePosition).magnitude;
			line.transform.localScale = new Vector3( 5 * scaleXMultiplier, 5, dist/50);
		}
		
		return line;
	}
	
	/// <summary>
	/// Shakes the camera by 3 times the scale. Explosions below y 20 use the hemisphere pool and
	/// set the object's y member to 0; higher ones use the full-sphere pool. When the chosen pool
	/// is empty, the method returns before the particle prefab is created. The particle effect is
	/// created fresh on every call, and its sizes scale linearly: a scale of 2 gives flash 280,
	/// sparks speed 70 and wave 460.
	/// </summary>
	public void createExplosionAtLocation( Vector3 inPosition, float explosionScale , Material explosionMaterial, Transform particlePrefab)
	{
		GE_GameMap.instance.shakeCamera(3*explosionScale);
		
		
		GE_FX_ExplosionHemisphere hemi;
		
		if (inPosition.y < 20)
		{
			hemi = _objPool_explosions_hemi.getAvailableObject<GE_FX_ExplosionHemisphere>();
			
			if (hemi != null)
			{
				hemi.transform.position = inPosition;
				hemi.y= 0;
			}
		}
		else
		{
			hemi = _objPool_explosions_full.getAvailableObject<GE_FX_ExplosionHemisphere>();
			if (hemi != null)
			{
				hemi.transform.position = inPosition;
			}
		}
			
			
		
		if (hemi == null )
			return;

		// A null material leaves whatever sharedMaterial the pooled object already has, which may
		// come from an earlier call.
		if (explosionMaterial != null)
		{
			if (hemi.renderer != null)
				hemi.renderer.sharedMaterial = explosionMaterial;
		}
		
		
		hemi.maxScale =  explosionScale;
		
		GE_FX_ExplosionParticle exPart = createTypedObjectFromPrefab<GE_FX_ExplosionParticle>(particlePrefab);
		exPart.transform.position = inPosition;
		
		
		
		exPart.flash.startSize = 140f * explosionScale;
		exPart.sparks.startSpeed = 35 * explosionScale;
		exPart.wave.startSize = 230*explosionScale;
		
		
		// Moves the flash 200 units toward the map camera from the particle's position.
		Vector3 flashNormal = (GE_GameMap.instance.mapCamera.transform.position - inPosition).normalized;
		Vector3 flashPos = exPart.flash.transform.position + (flashNormal * 200);
		exPart.flash.transform.position = flashPos;
	}
	
	
	/// <summary>
	/// Created fresh rather than pooled: shakes the camera by 2, places the sprite 10 units back on
	/// z at double scale, and lets it autoDestruct.
	/// </summary>
	public MGBaseObject createAntiAirBurstAtLocation( Vector3 inPosition )
	{
		GE_GameMap.instance.shakeCamera(2);
		
		MGBaseObject obj = createSpriteNamed( "gToonPuff" );
		obj.transform.position = inPosition + new Vector3( 0,0,-10);
		obj.framerate = 1.0f;
		obj.autoDestruct = true;
		obj.transform.rotation = Quaternion.Euler(new Vector3( 45, 0, 0));
		obj.transform.localScale = Vector3.one * 2.0f;
		
		return obj;
	}
	
	/// <summary>
	/// Picks one of three sprite types through MathLib.randomIntFromArray; the rocket-trail variant
	/// is drawn at half scale. Every puff is tilted 45 degrees on X with a random Z spin.
	/// </summary>
	public MGBaseObject createToonPuffAtLocation( Vector3 inPosition )
	{
		MGBaseObject obj = null;
		float puffScale = 1;
		
		int[] values = { 0, 1, 2 };	
		int result = MathLib.randomIntFromArray(values);
		
		switch (result) 
		{
			case 0:
				obj = createCustomSprite<GE_FX_EntrailPuff>( "gToonPuff" );
				break;
			
			case 1:
				obj = createCustomSprite<GE_FX_EntrailPuff>( "gSplodeMiniWhite" );
				break;
			
			case 2:
				obj = createCustomSprite<GE_FX_EntrailPuff>( "gRocketTrailMini" );
				puffScale = 0.5f;
				break;
		}
		
		if (obj)
		{
			obj.transform.position = inPosition;
			obj.framerate = 1.0f;
			obj.autoDestruct = true;
			obj.transform.rotation = Quaternion.Euler(new Vector3( 45, 0, Random.value*360));
			obj.transform.localScale = Vector3.one * puffScale;
		}
		
		return obj;
	}
	
	
	/// <summary>
	/// Registers a smoke entrail with no lifespan, so it lasts until the object becomes null or
	/// inactive.
	/// </summary>
	public GE_FX_ExplosionEntrail attachedSmokeEntrailToObject( GameObject obj )
	{
		GE_FX_ExplosionEntrail entrail = spawnExplosionEntrail(obj);
		
		entrail.useFiniteLifespan = false;
		entrail.useSmokeEntrail = true;
		
		return entrail;
	}
	
	/// <summary>
	/// Same as the smoke variant but drops puffs, timed in Update, instead of pulling rocket-trail
	/// sprites.
	/// </summary>
	public GE_FX_ExplosionEntrail attachedPuffEntrailToObject( GameObject obj )
	{
		GE_FX_ExplosionEntrail entrail = spawnExplosionEntrail(obj);
		
		entrail.useFiniteLifespan = false;
		entrail.useSmokeyPuffs = true;
		
		return entrail;
	}
	
	/// <summary>
	/// Draws line segments in trailColor; the entrail isn't returned, so callers can't change it
	/// afterwards.
	/// </summary>
	public void attachedLineTrailToObject( GameObject obj, Color inTrailColor )
	{
		GE_FX_ExplosionEntrail entrail = spawnExplosionEntrail(obj);
		
		entrail.useFiniteLifespan = false;
		entrail.useLineTrail = true;
		entrail.trailColor = inTrailColor;
	}
	
	
	/// <summary>
	/// Turns a cloaked unit visible, then builds one new physics gib per listed object that has a
	/// MeshFilter; these are new GameObjects, not pooled ones. Each copies the source mesh with a
	/// backface material, world position, rotation and lossy scale. It gets a shrapnel component, a
	/// Rigidbody with interpolation and light drag, and a BoxCollider. Objects without a MeshFilter
	/// are skipped.
	/// </summary>
	public void createSelfSourcedGibsFrom( GE_BaseUnit inUnit, float inExplosiveForce, ENUM_gibType gibType, Vector3 inForceBias, bool useSmokeEntrails, bool useTrailLines, bool useSmokeyPuffs, bool isLargeList )
	{
		if (inUnit.isCloaked)
			inUnit.endInvisible();
		
		List<GameObject> gibList;
		if (isLargeList){
			gibList = inUnit.selfSourcedGibs_large;
		}else{
			gibList = inUnit.selfSourcedGibs_small;
		}
		
		
		foreach (GameObject g in gibList)
		{
			MeshFilter mf = g.GetComponent<MeshFilter>() ;
			if (mf != null)
			{
				GameObject obj = new GameObject("selfSourcedGib_" + inUnit.name);
				obj.transform.parent = this.transform;
				
				MeshRenderer mr = obj.AddComponent<MeshRenderer>();
				MeshFilter newMf = obj.AddComponent<MeshFilter>();
				
				newMf.sharedMesh = mf.sharedMesh;
				mr.sharedMaterial = OTTTDAssets.instance.getBackfaceMaterial(mf.renderer.sharedMaterial);
				
				
				GE_ExplodedShrap comp = obj.AddComponent<GE_ExplodedShrap>();
				comp.init();
				obj.layer = LayerMask.NameToLayer("nonRenderShrap");
				
				
				comp.isLargeChunk = isLargeList;
				// Only large gibs take the unit's lifespan multiplier through setChunkyLifespan.
				if ( isLargeList == true)
					comp.setChunkyLifespan(inUnit.selfSourcedGibLifespanMultiplier);
				
				Rigidbody rb = obj.AddComponent<Rigidbody>();
				BoxCollider col = obj.AddComponent<BoxCollider>();
				
				
				rb.interpolation = RigidbodyInterpolation.Interpolate;
				rb.drag = 0.025f;
				
				obj.transform.position = g.transform.position;
				obj.transform.rotation = g.transform.rotation;
				obj.transform.localScale = g.transform.lossyScale;
				
				comp.rb = rb;
				
				
				
				
				float yBias = Random.value;
				
				
				
				Vector3 newPos = new Vector3(
					MathLib.rsplit,
					yBias ,
					MathLib.rsplit);
				
				// The force is a random direction with y in [0,1] scaled by the unit's multiplier
				// and inExplosiveForce, plus inForceBias scaled by 0.25 to 1, and the sum is
				// halved.
				newPos *= inUnit.bigGibExplosiveMultiplier;
				
				comp.setForce(true, ((newPos * inExplosiveForce)  + (inForceBias * (.25f + Random.value * .75f)))*.5f);
				
				if (useSmokeEntrails || useTrailLines || useSmokeyPuffs)
				{
					GE_FX_ExplosionEntrail entrail = spawnExplosionEntrail(comp.gameObject);
					// Example: a lifespan of 4 gives a fadeBy of 4/8 = 0.5, moved halfway to 1 as
					// 0.75. The range 0.5 to 7.5 seconds maps fadeBy to about 0.53 to 0.97, so
					// longer-lived trails fade less per segment.
					entrail.lifespan = 0.5f + Random.value * 7.0f;
					entrail.entrailFadeBy = entrail.lifespan /8.0f;
					entrail.entrailFadeBy += (1 - entrail.entrailFadeBy) * 0.5f;
					entrail.useLineTrail = useTrailLines;
					entrail.useSmokeEntrail = useSmokeEntrails;
					entrail.useSmokeyPuffs = useSmokeyPuffs;
				}
				
			}
			
		}
	}
	
	/// <summary>
	/// Returns at once when gibs are off. Otherwise the count passes through several stages: the
	/// extreme setting doubles it; the high, medium and low settings cap it by the limiter; low and
	/// medium gib settings multiply it by 0.25 or 0.5 with truncation, so a request of 3 at low
	/// becomes 0. The limiter is raised by the count before pool scaling, so it can record more
	/// pieces than actually spawn. An unhandled gibType leaves gPool null, which spawns nothing but
	/// still raises the limiter.
	/// </summary>
	public void createShrapExplosionAt( Vector3 inLocation, int inShrapNum, float inExplosiveForce, ENUM_gibType gibType, Vector3 inForceBias, bool useSmokeEntrails, bool useTrailLines, bool useSmokeyPuffs, bool isInvisProxy = false )
	{
		
		if (GE_Main.currentGibSetting == GE_Main.gibsSetting.off)
			return;
		
		
		
		if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.extreme)
		{
			inShrapNum *= 2;
		}
		
		
		if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.high)
		{
			if (_globalShrapLimiterVal > 120 && inShrapNum > 10)
			{
				inShrapNum = 10;
			}
			if (_globalShrapLimiterVal > 160 && inShrapNum > 5)
			{
				inShrapNum = 5;
			}
		}
		
		// These assignments replace the count outright rather than capping it, so with the limiter
		// above 50, even a request of 2 becomes 5.
		if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.medium)
		{
			if (inShrapNum > 10)
			{
				inShrapNum = 10;
			}
			if (_globalShrapLimiterVal > 50)
			{
				inShrapNum = 5;
			}
			if (_globalShrapLimiterVal > 75)
			{
				inShrapNum = 2;
			}
		}	
		
		if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.low)
		{
			if (inShrapNum > 5)
			{
				inShrapNum = 5;
			}
			if (_globalShrapLimiterVal > 25)
			{
				inShrapNum = 3;
			}
			if (_globalShrapLimiterVal > 40)
			{
				inShrapNum = 1;
			}
		}	
		
		if (GE_Main.currentGibSetting == GE_Main.gibsSetting.low)
			inShrapNum = (int)((float)inShrapNum * 0.25f);
		
		if (GE_Main.currentGibSetting == GE_Main.gibsSetting.medium)
			inShrapNum = (int)((float)inShrapNum * 0.5f);
		
		_globalShrapLimiterVal += inShrapNum;
		
		
		MGObjectPool gPool = null;
		
		switch (gibType)
		{
			case ENUM_gibType.fish:
				gPool = _objPool_shrap_fish;
				break;
			case ENUM_gibType.crab:
				gPool = _objPool_shrap_crab;
				break;
			case ENUM_gibType.horror:
				gPool = _objPool_shrap_horror;
				break;
			case ENUM_gibType.mechanical:
					gPool = _objPool_shrap_mechanical;
				break;
			case ENUM_gibType.pinata:
				gPool = _objPool_shrap_pinata;
				break;
					
		}
		
		if (gPool != null)
		{
			// Fewer free pieces means a smaller share of the count: under 10% free keeps 20%,
			// under 25% keeps 25%, and under 50% keeps half. Example: 30 of 200 free (15%) turns a
			// request of 10 into 2; the result is then clamped to numAvailable.
			float prc = (float)gPool.numAvailable/(float)gPool.numTotal;
			
			if ( prc < 0.1f )
			{
				inShrapNum = (int)(inShrapNum * 0.2f);
			}
			else if ( prc < 0.25f )
			{
				inShrapNum = (int)(inShrapNum * 0.25f);
			}
			else if ( prc < 0.5f )
			{
				inShrapNum = (int)(inShrapNum * 0.5f);
			}
			
			
			if (inShrapNum > gPool.numAvailable)
				inShrapNum = gPool.numAvailable;
			
			
			for (int i = 0; i < inShrapNum; i++)
			{
				float yBias = Random.value;
				
				if (gPool != null)
				{
					GE_ExplodedShrap shrap = gPool.getAvailableObject<GE_ExplodedShrap>();
					
					if (shrap != null)
					{
						// A pooled piece may still carry proxy state from an earlier use, so it is
						// either set as a proxy or returned to normal on every use.
						if (isInvisProxy)
						{
							shrap.setAsInvisProxy();
						}
						else
						{
							if (shrap.isProxy == true)
								shrap.setNormal();
						}
						
						Vector3 newPos = new Vector3(
							MathLib.rsplit,
							yBias ,
							MathLib.rsplit);
						
						bool isSmall = true;
						
						shrap.setForce(isSmall, (newPos * inExplosiveForce)  + (inForceBias * (.25f + Random.value * .75f)));
						
						// Pieces are scattered around inLocation and given a random rotation on
						// all three axes.
						shrap.transform.position = inLocation + new Vector3(
							MathLib.rsplit * 10,
							MathLib.rsplit * 20,
							MathLib.rsplit * 10
							);
						
						shrap.transform.rotation = Quaternion.Euler( new Vector3(
							Random.value*360,
							Random.value*360,
							Random.value*360
							));
						
						if (useSmokeEntrails || useTrailLines || useSmokeyPuffs)
						{
							GE_FX_ExplosionEntrail entrail = spawnExplosionEntrail(shrap.gameObject);
							entrail.lifespan = 0.5f + Random.value * 7.0f;
							entrail.entrailFadeBy = entrail.lifespan /8.0f;
							entrail.entrailFadeBy += (1 - entrail.entrailFadeBy) * 0.5f;
							entrail.useLineTrail = useTrailLines;
							entrail.useSmokeEntrail = useSmokeEntrails;
							entrail.useSmokeyPuffs = useSmokeyPuffs;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Picks a random blood prefab, places it just above the ground at a height of 0.01 to 0.51 on
	/// the "shrap" layer, and hands it to the map for baking.
	/// </summary>
	public GE_DynamicGroundRenderable createRandomBloodSplatterAtLocation(  Vector3 inLocation)
	{
		GE_DynamicGroundRenderable splatter = createObjectFromPrefab(MGTools.getRandomElementFromList(OTTTDAssets.instance.splatter_blood)) as GE_DynamicGroundRenderable;	
		splatter.transform.position = new Vector3(inLocation.x , 0.01f + Random.value * 0.5f, inLocation.z);
		
		splatter.gameObject.layer = LayerMask.NameToLayer("shrap");
		
		
		GE_GameMap.instance.setDebrisForBake(splatter);
		
		return splatter;
	}	
	
	
	
	
	#region BULLET CASINGS
	
	public void createBulletCasingAt( Vector3 inLocation, int inShrapNum, float shrapChance, ENUM_bulletCasingType gibType, Vector3 inForceBias)
	{
		
	}
	
	
	#endregion
	
	
	
	/// <summary>
	/// Created fresh: a flat sprite rotated 90 degrees on X, animated at half framerate and removed
	/// on completion.
	/// </summary>
	public MGBaseObject createSplatterAtLocation( Vector3 inPosition, float inScale)
	{
		MGBaseObject obj = createSpriteNamed( "gSplatter" );
		obj.transform.position = inPosition;
		obj.framerate = 0.5f;
		obj.autoDestruct = true;
		obj.transform.rotation = Quaternion.Euler(new Vector3( 90, 0, 0));
		obj.transform.localScale = Vector3.one * inScale;
		
		return obj;
	}
	
	
	/// <summary>
	/// Lets callers lower the limiter by one piece at a time, floored at zero like the Update
	/// decay.
	/// </summary>
	public void decrementShrapLimiter()
	{
		_globalShrapLimiterVal--;
		if (_globalShrapLimiterVal < 0)
			_globalShrapLimiterVal = 0;
	}
	
}
