/*
 * keeps every pooled object in _objects and the idle ones in _available, parked inactive under one
 * container GameObject. addObjectToPool tags an object with this pool and parks it,
 * getAvailableObject reactivates and refreshes the most recently parked one, and returnObject
 * parks it again.
 */
using UnityEngine;
using System.Collections.Generic;

// pre-created objects that are reused instead of destroyed
public class MGObjectPool
{
	public GameObject container;

	private List<MGBaseObject> _objects = new List<MGBaseObject>();
	private List<MGBaseObject> _available = new List<MGBaseObject>();

	public MGObjectPool()
	{
		container = new GameObject("MGObjectPool");
	}

	public int numAvailable
	{
		get { return _available.Count; }
	}

	public float numTotal
	{
		get { return _objects.Count; }
	}

	public void addObjectToPool(MGBaseObject inObj)
	{
		if (inObj == null)
		{
			return;
		}

		inObj.isMemberOfObjectPool = true;
		inObj._objectPool = this;
		_objects.Add(inObj);
		returnObject(inObj);
	}

	public T getAvailableObject<T>() where T : MGBaseObject
	{
		while (_available.Count > 0)
		{
			// last in, first out; entries destroyed while parked are dropped from both lists and
			// skipped
			MGBaseObject obj = _available[_available.Count - 1];
			_available.RemoveAt(_available.Count - 1);

			if (obj == null)
			{
				_objects.Remove(obj);
				continue;
			}

			obj.gameObject.SetActive(true);
			obj.refresh();
			return obj as T;
		}

		return null;
	}

	public void returnObject(MGBaseObject inObj)
	{
		// returning an object that is already idle does nothing
		if (inObj == null || _available.Contains(inObj))
		{
			return;
		}

		inObj.transform.parent = container.transform;
		inObj.gameObject.SetActive(false);
		_available.Add(inObj);
	}
}
