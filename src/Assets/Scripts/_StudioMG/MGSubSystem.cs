/*
 * passes every object request to its parent MGCoreSystem, with itself as the owner. init stores
 * that parent, so init must run before any create call. Subclasses override Update, reset and the
 * input handlers; the handlers return false here, and MGUIScreenBase returns true from them when
 * it takes an event.
 */
using UnityEngine;

// a manager living under an MGCoreSystem: gets its input events and creates objects through it
public class MGSubSystem : MonoBehaviour
{
	public MGCoreSystem _parentSystem;

	/// <summary>
	/// if the parent is null, every create method below throws
	/// </summary>
	public virtual void init(MGCoreSystem inParentSystem)
	{
		_parentSystem = inParentSystem;
	}

	public virtual void Update()
	{
	}

	public virtual void reset()
	{
	}

	// ---------------------------------------------------------------- object creation
	public MGBaseObject createSpriteNamed(string inSpriteName)
	{
		// the default sprite is a plain MGBaseObject; createCustomSprite picks the component type
		return _parentSystem.makeSprite<MGBaseObject>(inSpriteName, this);
	}

	public T createCustomSprite<T>(string inSpriteName) where T : MGBaseObject
	{
		return _parentSystem.makeSprite<T>(inSpriteName, this);
	}

	public T createCustomObject<T>(string inName) where T : MGBaseObject
	{
		return _parentSystem.makeObject<T>(inName, this);
	}

	public MGBaseObject createObjectFromPrefab(UnityEngine.Object inPrefab)
	{
		return _parentSystem.makeFromPrefab<MGBaseObject>(inPrefab, this);
	}

	public T createTypedObjectFromPrefab<T>(UnityEngine.Object inPrefab) where T : MGBaseObject
	{
		return _parentSystem.makeFromPrefab<T>(inPrefab, this);
	}

	public MGBaseObject createDynamicMesh(string inName, Material inMaterial, int inLayer, string inTag)
	{
		return _parentSystem.makeDynamicMesh(inName, inMaterial, inLayer, inTag, this);
	}

	// ---------------------------------------------------------------- input, handed down by the parent system
	public virtual bool handleDown(int tID, Vector3 tPosition)
	{
		// false reports the touch as not taken
		return false;
	}

	public virtual bool handleMoved(Vector3 tVec, Vector3 tPosition)
	{
		return false;
	}

	public virtual bool handleUp(int tID, Vector3 tPosition)
	{
		return false;
	}

	public virtual bool handleMouseWheel(float wDelta, Vector3 mousePosition)
	{
		return false;
	}

	public virtual bool handlePinchOpen(float mag, float ratio, Vector3 centroid)
	{
		return false;
	}

	public virtual bool handlePinchClose(float mag, float ratio, Vector3 centroid)
	{
		return false;
	}
}
