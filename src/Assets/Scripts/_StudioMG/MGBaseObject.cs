/*
 * Base for every engine object. It ties the object to the system, screen or pool that created it,
 * animates atlas sprite frames on a single four-vertex mesh, and offers position and size helpers.
 * A creating system fills the owner fields, then applySpriteData builds the mesh and renderer.
 * Update then steps frames through setCurrentFrame, which copies each frame's vertices and UVs
 * into that mesh. Sizes come from the sprite data when there is any, and otherwise from values set
 * through w and h, scaled by local scale. destruct undoes the registration and sends pooled
 * objects back to their pool instead of destroying them.
 */
using UnityEngine;

// base of every engine object: sprite or prefab based, created through an MGCoreSystem
public class MGBaseObject : MonoBehaviour
{
	/// <summary>
	/// Filled in by the creating system's setupObject; destruct uses it to unregister the object.
	/// </summary>
	public MGCoreSystem 	_parentSystem;
	public MGSubSystem 		_subSystem;
	public MGUIScreenBase 	_uiScreen;

	public bool 			isMemberOfObjectPool;
	public MGObjectPool 	_objectPool;

	public float 			framerate;
	public bool 			loopAnimation;
	public bool 			autoDestruct;

	protected float 		_w;
	protected float 		_h;
	protected int 			_currentFrame;
	/// <summary>
	/// Always at least 1 after applySpriteData, so the clamp in setCurrentFrame has a valid upper
	/// bound.
	/// </summary>
	protected int 			totalFrames = 1;

	private MGSpriteData 	_spriteData;
	private Mesh 			_mesh;
	private float 			_frameTimer;
	/// <summary>
	/// Cached so that a MeshRenderer added later by applySpriteData starts with the same
	/// visibility.
	/// </summary>
	private bool 			_visible = true;

	public virtual void init()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		// Objects with no sprite, a zero framerate or a single frame skip animation entirely.
		if (_spriteData == null || framerate == 0f || totalFrames <= 1)
		{
			return;
		}

		// The timer gains framerate units per step, and each whole unit advances one frame; with
		// framerate 12 and MGTime.deltaP 0.25 it gains 3, so three frames advance in this call.
		_frameTimer += framerate * MGTime.deltaP;
		while (_frameTimer >= 1f)
		{
			_frameTimer -= 1f;

			int nextFrame = _currentFrame + 1;
			// Past the last frame, looping takes priority over autoDestruct; with neither set, the
			// animation stays on the last frame.
			if (nextFrame >= totalFrames)
			{
				if (loopAnimation)
				{
					nextFrame = 0;
				}
				else if (autoDestruct)
				{
					_frameTimer = 0f;
					destruct();
					return;
				}
				else
				{
					_frameTimer = 0f;
					return;
				}
			}
			setCurrentFrame(nextFrame);
		}
	}

	public virtual void refresh()
	{
		// Restarts the animation from frame 0 with no fractional progress carried over.
		_frameTimer = 0f;
		if (_spriteData != null)
		{
			setCurrentFrame(0);
		}
	}

	public virtual void destruct()
	{
		// Pooled objects return to their pool and skip unregistering and destruction, so they stay
		// registered with their system.
		if (isMemberOfObjectPool && _objectPool != null)
		{
			_objectPool.returnObject(this);
			return;
		}

		if (_parentSystem != null)
		{
			_parentSystem.forgetObject(this);
		}
		if (_uiScreen != null)
		{
			_uiScreen.forgetObject(this);
		}
		Destroy(gameObject);
	}

	// local position zero: snaps the object onto its parent's origin
	public void LPZ()
	{
		transform.localPosition = Vector3.zero;
	}

	// ---------------------------------------------------------------- position
	public float x
	{
		get { return transform.position.x; }
		set { Vector3 p = transform.position; p.x = value; transform.position = p; }
	}

	public float y
	{
		get { return transform.position.y; }
		set { Vector3 p = transform.position; p.y = value; transform.position = p; }
	}

	public float z
	{
		get { return transform.position.z; }
		set { Vector3 p = transform.position; p.z = value; transform.position = p; }
	}

	public float lx
	{
		get { return transform.localPosition.x; }
		set { Vector3 p = transform.localPosition; p.x = value; transform.localPosition = p; }
	}

	public float ly
	{
		get { return transform.localPosition.y; }
		set { Vector3 p = transform.localPosition; p.y = value; transform.localPosition = p; }
	}

	public float lz
	{
		get { return transform.localPosition.z; }
		set { Vector3 p = transform.localPosition; p.z = value; transform.localPosition = p; }
	}

	// ---------------------------------------------------------------- size
	public virtual float baseW
	{
		get
		{
			if (_spriteData == null)
			{
				return _w;
			}
			// Uses the frame width when it is set and the full texture width otherwise, halved for
			// 2X art; for example, fw 0, w 128 and is2X give 64.
			return (_spriteData.fw != 0 ? _spriteData.fw : _spriteData.w) * (_spriteData.is2X ? 0.5f : 1f);
		}
	}

	public virtual float baseH
	{
		get
		{
			if (_spriteData == null)
			{
				return _h;
			}
			return (_spriteData.fh != 0 ? _spriteData.fh : _spriteData.h) * (_spriteData.is2X ? 0.5f : 1f);
		}
	}

	public virtual float w
	{
		get { return baseW * transform.localScale.x; }
		// The stored width is only read by baseW when there is no sprite data.
		set { _w = value; }
	}

	public virtual float h
	{
		get { return baseH * transform.localScale.y; }
		set { _h = value; }
	}

	public float w2
	{
		get { return w * 0.5f; }
	}

	public float h2
	{
		get { return h * 0.5f; }
	}

	public virtual float borderLeft 	{ get { return x - w2; } }
	public virtual float borderRight 	{ get { return x + w2; } }
	public virtual float borderTop 		{ get { return y + h2; } }
	public virtual float borderBottom 	{ get { return y - h2; } }

	public virtual float lBorderLeft 	{ get { return lx - w2; } }
	public virtual float lBorderRight 	{ get { return lx + w2; } }
	public virtual float lBorderTop 	{ get { return ly + h2; } }
	public virtual float lBorderBottom 	{ get { return ly - h2; } }

	public virtual bool visible
	{
		get
		{
			// The renderer's state wins when one exists; the cached flag answers only for objects
			// without a renderer.
			Renderer r = GetComponent<Renderer>();
			return r != null ? r.enabled : _visible;
		}
		set
		{
			_visible = value;
			Renderer r = GetComponent<Renderer>();
			if (r != null)
			{
				r.enabled = value;
			}
		}
	}

	// ---------------------------------------------------------------- sprite
	public MGSpriteData spriteData
	{
		get { return _spriteData; }
	}

	public void swapSpriteDataByName(string inName)
	{
		MGSpriteData data = MGAtlasLoader.getSpriteNamed(inName);
		if (data != null)
		{
			applySpriteData(data);
		}
	}

	public void applySpriteData(MGSpriteData inData)
	{
		_spriteData = inData;
		// Missing data or a non-positive frame count gives a single frame.
		totalFrames = (inData != null && inData.totalFrames > 0) ? inData.totalFrames : 1;
		_frameTimer = 0f;

		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf == null)
		{
			mf = gameObject.AddComponent<MeshFilter>();
		}
		MeshRenderer mr = GetComponent<MeshRenderer>();
		if (mr == null)
		{
			mr = gameObject.AddComponent<MeshRenderer>();
		}

		// The mesh is created once and then reused across sprite swaps; it is a quad whose
		// triangles 0,1,2 and 2,1,3 share the 1–2 edge.
		if (_mesh == null)
		{
			_mesh = new Mesh();
			_mesh.name = name;
			_mesh.vertices = new Vector3[4];
			_mesh.uv = new Vector2[4];
			_mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
			_mesh.colors = new Color[] { Color.white, Color.white, Color.white, Color.white };
			mf.mesh = _mesh;
		}

		if (inData != null)
		{
			// Bitmap font characters take their material from the font loader and everything else
			// from the atlas loader; if no material is found, the current one is kept.
			Material mat = inData.isBitmapFontCharacter ? MGBitmapFontLoader.getAtlasMaterialNamed(inData.atlasTexName) : MGAtlasLoader.getAtlasMaterialNamed(inData.atlasTexName);
			if (mat != null)
			{
				mr.sharedMaterial = mat;
			}
		}
		mr.enabled = _visible;

		setCurrentFrame(0);
	}

	public void setCurrentFrame(int inFrame)
	{
		_currentFrame = Mathf.Clamp(inFrame, 0, totalFrames - 1);
		if (_spriteData == null || _mesh == null)
		{
			return;
		}

		// If the requested frame has no geometry, frame 0 is used; if frame 0 has none either, the
		// mesh is left unchanged.
		Vector3[] verts = _spriteData.getVertices(_currentFrame);
		Vector2[] uvs = _spriteData.getUVs(_currentFrame);
		if (verts == null || uvs == null)
		{
			verts = _spriteData.getVertices(0);
			uvs = _spriteData.getUVs(0);
		}
		if (verts == null || uvs == null)
		{
			return;
		}

		_mesh.vertices = verts;
		_mesh.uv = uvs;
		// The bounds must follow the new vertices, or the renderer would cull the quad by its old
		// extent.
		_mesh.RecalculateBounds();
	}

	// ---------------------------------------------------------------- helpers
	public virtual BoxCollider addCustomBoxCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null)
		{
			box = gameObject.AddComponent<BoxCollider>();
		}

		Vector3 s = transform.localScale;
		box.center = Vector3.zero;
		// BoxCollider size is in local space, so the scaled width is divided back by the scale,
		// which gives baseW; a zero scale axis uses baseW directly, and the depth is fixed at 1.
		box.size = new Vector3(s.x != 0f ? w / s.x : baseW, s.y != 0f ? h / s.y : baseH, 1f);
		return box;
	}

	public MGDynamicMesh getDynamicMeshObj()
	{
		return GetComponent<MGDynamicMesh>();
	}
}
