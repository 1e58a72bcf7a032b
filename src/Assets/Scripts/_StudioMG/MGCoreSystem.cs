/*
 * Root of an object system. It creates and tracks engine objects, owns UI screens and sub systems,
 * and turns each frame's mouse or touch input into down, move, up, wheel and pinch events. Every
 * create path makes or clones a GameObject under this transform, then runs setupObject to register
 * it and link its owner, and calls the object's init last. handleUserInput tracks per-finger state
 * in dictionaries keyed by finger id (the mouse uses id 0). It passes each event first to the open
 * screen; if that screen does not capture the event, every enabled sub system receives it. The
 * result reports whether anything captured the input.
 */
using UnityEngine;
using System.Collections.Generic;

// root of an object system (menus, game map): creates objects, holds ui screens and sub systems, reads user input
public class MGCoreSystem : MonoBehaviour
{
	public Camera 						currentCam;
	/// <summary>
	/// Ten slots indexed by finger id; setTouchActive ignores ids outside that range.
	/// </summary>
	public List<bool> 					touchActive = new List<bool>(new bool[10]);
	public bool 						currentInterectionIsDrag;

	protected MGUIScreenBase 			_currentScreen;
	protected int 						_activePanFingerID = -1;
	protected Vector3 					_lastInputPosition;

	private Dictionary<string, MGUIScreenBase> _screens = new Dictionary<string, MGUIScreenBase>();
	private List<MGSubSystem> 			_subSystems = new List<MGSubSystem>();
	/// <summary>
	/// Tracked by reference identity; destroyed objects remain in the set until a prune or
	/// destructObjects removes them.
	/// </summary>
	private HashSet<MGBaseObject> 		_objects = new HashSet<MGBaseObject>(ReferenceEqualityComparer.Instance);
	/// <summary>
	/// Prune threshold: when the set reaches this size, setupObject drops destroyed entries first.
	/// </summary>
	private int 						_objectPruneCount = 256;

	/// <summary>
	/// Last known position per finger; moveInput takes its delta from this.
	/// </summary>
	private Dictionary<int, Vector3> 	_inputPositions = new Dictionary<int, Vector3>();
	/// <summary>
	/// Press position per finger; drag detection measures from this.
	/// </summary>
	private Dictionary<int, Vector3> 	_inputDownPositions = new Dictionary<int, Vector3>();
	/// <summary>
	/// Whether the press of each finger was captured, so later moves and the release report
	/// captured as well.
	/// </summary>
	private Dictionary<int, bool> 		_inputCaptured = new Dictionary<int, bool>();

	public virtual void init()
	{
		for (int i = 0; i < touchActive.Count; i++)
		{
			touchActive[i] = false;
		}
	}

	public virtual void Update()
	{
	}

	// ---------------------------------------------------------------- ui screens
	public T addUIScreen<T>(string dKey) where T : MGUIScreenBase
	{
		GameObject go = new GameObject("UI SCREEN " + dKey);
		go.layer = gameObject.layer;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		// Screens start inactive until openUIScreen; a second screen with the same key replaces
		// the first in the lookup.
		go.SetActive(false);

		T screen = go.AddComponent<T>();
		screen.screenKey = dKey;
		_screens[dKey] = screen;
		// The key is set before init, so init can read it.
		screen.init(this);
		return screen;
	}

	public virtual void openUIScreen(string dKey, string customInputVal = "")
	{
		MGUIScreenBase screen;
		if (!_screens.TryGetValue(dKey, out screen))
		{
			Debug.LogWarning("MGCoreSystem > no ui screen added with key: " + dKey);
			return;
		}

		// The previous screen is closed before the switch, and reopening the current key closes
		// and then reopens that screen.
		if (_currentScreen != null)
		{
			_currentScreen.closeScreen();
		}

		_currentScreen = screen;
		if (customInputVal != string.Empty)
		{
			screen.setCustomInputVal(customInputVal); // an empty value keeps what the screen was left with (UI_Screen_ManageTeam.addMoney)
		}
		screen.openScreen();
		// Empty hook that subclasses can override to record screen views.
		trackUIScreen(dKey);
	}

	protected virtual void trackUIScreen(string screenName)
	{
	}

	public MGUIScreenBase getCurrentScreen()
	{
		return _currentScreen;
	}

	// ---------------------------------------------------------------- sub systems
	public MGSubSystem addSubSystem(string inTypeName, string inName)
	{
		// Type.GetType searches only the calling assembly and the core library, so each loaded
		// assembly is tried next.
		System.Type type = System.Type.GetType(inTypeName);
		if (type == null)
		{
			foreach (System.Reflection.Assembly asm in System.AppDomain.CurrentDomain.GetAssemblies())
			{
				type = asm.GetType(inTypeName);
				if (type != null)
				{
					break;
				}
			}
		}
		if (type == null || !typeof(MGSubSystem).IsAssignableFrom(type))
		{
			Debug.LogError("MGCoreSystem > no sub system type named: " + inTypeName);
			return null;
		}

		// An empty name falls back to the type name.
		GameObject go = new GameObject(inName != string.Empty ? inName : inTypeName);
		go.layer = gameObject.layer;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;

		MGSubSystem subSystem = go.AddComponent(type) as MGSubSystem;
		_subSystems.Add(subSystem);
		subSystem.init(this);
		return subSystem;
	}

	// ---------------------------------------------------------------- object creation
	public MGBaseObject createSpriteNamed(string inSpriteName)
	{
		return makeSprite<MGBaseObject>(inSpriteName, null);
	}

	public T createCustomSprite<T>(string inSpriteName) where T : MGBaseObject
	{
		return makeSprite<T>(inSpriteName, null);
	}

	public T createCustomObject<T>(string inName) where T : MGBaseObject
	{
		return makeObject<T>(inName, null);
	}

	public MGBaseObject createObjectFromPrefab(UnityEngine.Object inPrefab)
	{
		return makeFromPrefab<MGBaseObject>(inPrefab, null);
	}

	public T createTypedObjectFromPrefab<T>(UnityEngine.Object inPrefab) where T : MGBaseObject
	{
		return makeFromPrefab<T>(inPrefab, null);
	}

	public MGFontCharacterSprite createFontCharacterFromKeycode(int inKeyCode, string inFont)
	{
		MGBitmapFontCharacter charData = MGBitmapFontLoader.getSpriteForKeycode(inKeyCode, inFont);
		if (charData == null)
		{
			return null;
		}

		MGFontCharacterSprite letter = newObject<MGFontCharacterSprite>(charData.spriteName);
		// The character data is set before setup and sprite application, so init sees it; the
		// steps follow the same setup, sprite, init order as makeSprite.
		letter.charData = charData;
		setupObject(letter, null);
		letter.applySpriteData(charData);
		letter.init();
		return letter;
	}

	public void destructObjects()
	{
		// Iterates over a copy because destruct calls forgetObject, which changes the set.
		List<MGBaseObject> objs = new List<MGBaseObject>(_objects);
		foreach (MGBaseObject obj in objs)
		{
			if (obj != null)
			{
				obj.destruct();
			}
		}
		// Pooled objects did not forget themselves, so they stay tracked; everything destroyed or
		// unpooled is dropped.
		_objects.RemoveWhere(o => o == null || !o.isMemberOfObjectPool);
	}

	public void forgetObject(MGBaseObject inObj)
	{
		_objects.Remove(inObj);
	}

	public T makeSprite<T>(string inSpriteName, MGSubSystem inOwner) where T : MGBaseObject
	{
		T obj = newObject<T>(inSpriteName);
		setupObject(obj, inOwner);
		// An unknown sprite name passes null, which leaves an empty quad with one frame.
		obj.applySpriteData(MGAtlasLoader.getSpriteNamed(inSpriteName));
		obj.init();
		return obj;
	}

	public T makeObject<T>(string inName, MGSubSystem inOwner) where T : MGBaseObject
	{
		T obj = newObject<T>(inName);
		setupObject(obj, inOwner);
		obj.init();
		return obj;
	}

	public T makeFromPrefab<T>(UnityEngine.Object inPrefab, MGSubSystem inOwner) where T : MGBaseObject
	{
		if (inPrefab == null)
		{
			Debug.LogError("MGCoreSystem > createObjectFromPrefab: prefab is null");
			return null;
		}

		// Instantiate can return either a GameObject or a component clone, so both forms are
		// resolved to the GameObject.
		UnityEngine.Object clone = Instantiate(inPrefab);
		GameObject go = clone as GameObject;
		if (go == null && clone is Component)
		{
			go = ((Component)clone).gameObject;
		}
		if (go == null)
		{
			return null;
		}

		// Setting parent this way keeps the clone's world position rather than zeroing it.
		go.transform.parent = transform;
		go.SetActive(true);

		T obj = go.GetComponent<T>();
		if (obj == null)
		{
			Debug.LogError("MGCoreSystem > prefab " + inPrefab.name + " holds no " + typeof(T).Name);
			return null;
		}

		setupObject(obj, inOwner);
		obj.init();
		return obj;
	}

	public MGBaseObject makeDynamicMesh(string inName, Material inMaterial, int inLayer, string inTag, MGSubSystem inOwner)
	{
		MGBaseObject obj = newObject<MGBaseObject>(inName);
		// Layer 0 keeps the layer inherited from this system, and an empty tag leaves the tag
		// alone.
		if (inLayer != 0)
		{
			obj.gameObject.layer = inLayer;
		}
		if (inTag != string.Empty)
		{
			obj.gameObject.tag = inTag;
		}

		MeshFilter mf = obj.gameObject.AddComponent<MeshFilter>();
		mf.mesh = new Mesh();
		MeshRenderer mr = obj.gameObject.AddComponent<MeshRenderer>();
		mr.sharedMaterial = inMaterial;
		obj.gameObject.AddComponent<MGDynamicMesh>();

		// The mesh components are in place before init runs.
		setupObject(obj, inOwner);
		obj.init();
		return obj;
	}

	private T newObject<T>(string inName) where T : MGBaseObject
	{
		// New objects inherit this system's layer and sit at its origin with identity rotation and
		// unit scale.
		GameObject go = new GameObject(inName);
		go.layer = gameObject.layer;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go.AddComponent<T>();
	}

	private void setupObject(MGBaseObject inObj, MGSubSystem inOwner)
	{
		inObj._parentSystem = this;
		inObj._subSystem = inOwner;

		if (_objects.Count >= _objectPruneCount)
		{
			// Pruning happens only at the threshold, and the threshold then moves to twice the
			// remaining count, with 256 as the minimum; for example, 300 live objects push the
			// next prune to 600.
			_objects.RemoveWhere(o => o == null);
			_objectPruneCount = Mathf.Max(256, _objects.Count * 2);
		}
		_objects.Add(inObj);

		MGUIScreenBase screen = inOwner as MGUIScreenBase;
		if (screen != null)
		{
			// Objects owned by a UI screen are also handed to that screen.
			screen.adoptObject(inObj);
		}
	}

	// ---------------------------------------------------------------- user input
	// reads this frame's mouse / touches and hands them down; true when something of this system took the input
	public bool handleUserInput()
	{
		bool captured = false;

		// While any finger touches, the mouse is ignored for this frame.
		if (Input.touchCount > 0)
		{
			bool pinched = false;
			if (Input.touchCount == 2)
			{
				// pinched holds the handlers' answer, so finger moves are skipped only when some
				// handler captured the pinch; Began and Ended still pass through.
				pinched = checkPinch(Input.GetTouch(0), Input.GetTouch(1));
				captured |= pinched;
			}

			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				Vector3 pos = new Vector3(t.position.x, t.position.y, 0f);

				switch (t.phase)
				{
				case TouchPhase.Began:
					captured |= beginInput(t.fingerId, pos);
					break;
				case TouchPhase.Moved:
					if (!pinched)
					{
						captured |= moveInput(t.fingerId, pos);
					}
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					captured |= endInput(t.fingerId, pos);
					break;
				default:
					// Stationary fingers report whatever capture their press received.
					captured |= isCaptured(t.fingerId);
					break;
				}
			}
		}
		else
		{
			Vector3 mousePos = Input.mousePosition;

			// A press runs begin, and a held button runs move.
			if (Input.GetMouseButtonDown(0))
			{
				captured |= beginInput(0, mousePos);
			}
			else if (Input.GetMouseButton(0))
			{
				captured |= moveInput(0, mousePos);
			}

			// The release is checked separately, so a press and release in the same frame runs
			// begin and then end.
			if (Input.GetMouseButtonUp(0))
			{
				captured |= endInput(0, mousePos);
			}

			float wheel = Input.GetAxis("Mouse ScrollWheel");
			if (wheel != 0f)
			{
				captured |= handleMouseWheel(wheel, mousePos);
			}
		}

		return captured;
	}

	private bool beginInput(int tID, Vector3 tPosition)
	{
		setTouchActive(tID, true);
		_inputPositions[tID] = tPosition;
		_inputDownPositions[tID] = tPosition;
		_lastInputPosition = tPosition;
		// Each new press resets drag state, and the capture result is stored for the rest of the
		// gesture.
		currentInterectionIsDrag = false;

		bool captured = handleDown(tID, tPosition);
		_inputCaptured[tID] = captured;
		return captured;
	}

	private bool moveInput(int tID, Vector3 tPosition)
	{
		Vector3 last;
		if (!_inputPositions.TryGetValue(tID, out last))
		{
			// A move with no recorded press is treated as a press.
			return beginInput(tID, tPosition);
		}
		// An unmoving held mouse reaches here every frame; it reports the stored capture without
		// calling any handlers.
		if (last == tPosition)
		{
			return isCaptured(tID);
		}

		_inputPositions[tID] = tPosition;
		_lastInputPosition = tPosition;

		Vector3 down;
		// Distance is measured from the press point, so slow movement still counts; once set, the
		// drag flag stays on until the next press.
		if (_inputDownPositions.TryGetValue(tID, out down) && (tPosition - down).magnitude > dragThreshold())
		{
			currentInterectionIsDrag = true;
		}

		bool captured = handleMoved(tPosition - last, tPosition);
		return captured || isCaptured(tID);
	}

	private bool endInput(int tID, Vector3 tPosition)
	{
		_lastInputPosition = tPosition;
		// Handlers run before the state is cleared, so a captured press still counts at release.
		bool captured = handleUp(tID, tPosition) || isCaptured(tID);

		setTouchActive(tID, false);
		_inputPositions.Remove(tID);
		_inputDownPositions.Remove(tID);
		_inputCaptured.Remove(tID);
		return captured;
	}

	private bool checkPinch(Touch inA, Touch inB)
	{
		// At least one finger must have moved for the gesture to count as a pinch.
		if (inA.phase != TouchPhase.Moved && inB.phase != TouchPhase.Moved)
		{
			return false;
		}

		// Previous positions are rebuilt from each touch's delta, and an unchanged distance is not
		// a pinch.
		Vector2 prevA = inA.position - inA.deltaPosition;
		Vector2 prevB = inB.position - inB.deltaPosition;
		float before = (prevA - prevB).magnitude;
		float after = (inA.position - inB.position).magnitude;
		if (before == after)
		{
			return false;
		}

		currentInterectionIsDrag = true;
		Vector2 centre = (inA.position + inB.position) * 0.5f;
		Vector3 centroid = new Vector3(centre.x, centre.y, 0f);
		// On a screen 1536 pixels tall, the ratio is 768/1536 = 0.5.
		float ratio = 768f / Mathf.Max(1, Screen.height);
		_lastInputPosition = centroid;
		// Positions are updated so the next move delta does not include the pinch motion.
		_inputPositions[inA.fingerId] = new Vector3(inA.position.x, inA.position.y, 0f);
		_inputPositions[inB.fingerId] = new Vector3(inB.position.x, inB.position.y, 0f);

		if (after > before)
		{
			return handlePinchOpen(after - before, ratio, centroid);
		}
		return handlePinchClose(before - after, ratio, centroid);
	}

	private bool isCaptured(int tID)
	{
		bool captured;
		return _inputCaptured.TryGetValue(tID, out captured) && captured;
	}

	private void setTouchActive(int tID, bool inActive)
	{
		if (touchActive != null && tID >= 0 && tID < touchActive.Count)
		{
			touchActive[tID] = inActive;
		}
	}

	private float dragThreshold()
	{
		// For example, 10 pixels on a 768-pixel screen and 20 on a 1536-pixel one.
		return 10f * Mathf.Max(1, Screen.height) / 768f;
	}

	private bool screenTakesInput()
	{
		// A screen receives input only while it is active in the hierarchy.
		return _currentScreen != null && _currentScreen.gameObject.activeInHierarchy;
	}

	protected virtual bool handleDown(int tID, Vector3 tPosition)
	{
		// A screen that captures the event hides it from every sub system.
		if (screenTakesInput() && _currentScreen.handleDown(tID, tPosition))
		{
			return true;
		}

		bool captured = false;
		// Iterates a copy so that handlers may add sub systems; |= keeps every enabled sub system
		// receiving the event even after one captures it.
		foreach (MGSubSystem subSystem in _subSystems.ToArray())
		{
			if (subSystem != null && subSystem.enabled)
			{
				captured |= subSystem.handleDown(tID, tPosition);
			}
		}
		return captured;
	}

	protected virtual bool handleMoved(Vector3 tVec, Vector3 tPosition)
	{
		// Same screen-first dispatch as handleDown, with the move delta and the new position.
		if (screenTakesInput() && _currentScreen.handleMoved(tVec, tPosition))
		{
			return true;
		}

		bool captured = false;
		foreach (MGSubSystem subSystem in _subSystems.ToArray())
		{
			if (subSystem != null && subSystem.enabled)
			{
				captured |= subSystem.handleMoved(tVec, tPosition);
			}
		}
		return captured;
	}

	protected virtual bool handleUp(int tID, Vector3 tPosition)
	{
		// Same dispatch for the release.
		if (screenTakesInput() && _currentScreen.handleUp(tID, tPosition))
		{
			return true;
		}

		bool captured = false;
		foreach (MGSubSystem subSystem in _subSystems.ToArray())
		{
			if (subSystem != null && subSystem.enabled)
			{
				captured |= subSystem.handleUp(tID, tPosition);
			}
		}
		return captured;
	}

	protected virtual bool handleMouseWheel(float wDelta, Vector3 mousePosition)
	{
		// Same dispatch for the wheel delta at the mouse position.
		if (screenTakesInput() && _currentScreen.handleMouseWheel(wDelta, mousePosition))
		{
			return true;
		}

		bool captured = false;
		foreach (MGSubSystem subSystem in _subSystems.ToArray())
		{
			if (subSystem != null && subSystem.enabled)
			{
				captured |= subSystem.handleMouseWheel(wDelta, mousePosition);
			}
		}
		return captured;
	}

	protected virtual bool handlePinchOpen(float mag, float ratio, Vector3 centroid)
	{
		// Same dispatch for a widening pinch, passing the distance gained.
		if (screenTakesInput() && _currentScreen.handlePinchOpen(mag, ratio, centroid))
		{
			return true;
		}

		bool captured = false;
		foreach (MGSubSystem subSystem in _subSystems.ToArray())
		{
			if (subSystem != null && subSystem.enabled)
			{
				captured |= subSystem.handlePinchOpen(mag, ratio, centroid);
			}
		}
		return captured;
	}

	protected virtual bool handlePinchClose(float mag, float ratio, Vector3 centroid)
	{
		// Same dispatch for a narrowing pinch, passing the distance lost.
		if (screenTakesInput() && _currentScreen.handlePinchClose(mag, ratio, centroid))
		{
			return true;
		}

		bool captured = false;
		foreach (MGSubSystem subSystem in _subSystems.ToArray())
		{
			if (subSystem != null && subSystem.enabled)
			{
				captured |= subSystem.handlePinchClose(mag, ratio, centroid);
			}
		}
		return captured;
	}
}
