/*
 * builds a screen's objects when it opens and tracks them so that closing or reopening destroys
 * them, and it turns touches into callbacks. openScreen clears the old objects and registrations,
 * measures the screen from the parent system's camera, resets the z counter and then calls
 * createScreenArrangement. setObjectInteraction gives an object a box collider and registers one
 * interaction for it. handleDown picks the nearest box hit by the camera ray and remembers it for
 * that touch id, and handleUp then fires up or upOutside on the same interaction. The create
 * helpers build labelled buttons, skill circles, notification badges and panel underlays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// a ui screen of an MGCoreSystem: builds its objects when opened, hit-tests touches against its registered objects
public class MGUIScreenBase : MGSubSystem
{
	public string 	screenKey;

	// screen edges and size in ui units (the ui camera shows 768 units vertically, centred on 0,0)
	public float 	width;
	public float 	height;
	public float 	leftBorder;
	public float 	rightBorder;
	public float 	topBorder;
	public float 	bottomBorder;
	public float 	_viewPortScale = 1f;

	public float 	_paddingSide = 20f;
	public float 	_paddingVertical = 20f;
	public float 	_innerPaddingSide = 10f;
	public float 	_innerPaddingVertical = 10f;

	/// <summary>
	/// the z given to the next adopted object; each adoption lowers it by 1
	/// </summary>
	public float 	_zStack;
	public bool 	_screenOpen;

	/// <summary>
	/// keyed by hit-box GameObject name; _interactionOrder holds the same entries in registration
	/// order
	/// </summary>
	public Dictionary<string, MGUIInteraction> _interactions = new Dictionary<string, MGUIInteraction>();
	public Action<MGUIInteraction> doNothing = delegate(MGUIInteraction uiInteraction) {};

	private List<MGUIInteraction> 			_interactionOrder = new List<MGUIInteraction>();
	/// <summary>
	/// maps each touch id to the interaction its press landed on, so the release reaches the same
	/// one
	/// </summary>
	private Dictionary<int, MGUIInteraction> _pressed = new Dictionary<int, MGUIInteraction>();
	private List<MGBaseObject> 				_screenObjects = new List<MGBaseObject>();
	private string 							_customInputVal = string.Empty;
	/// <summary>
	/// shared by every screen, so the suffixes added to clashing names never repeat
	/// </summary>
	private static int 						_keyCount;

	public override void init(MGCoreSystem inParentSystem)
	{
		base.init(inParentSystem);
		calculateBorders();
	}

	private void calculateBorders()
	{
		// the height stays 768 unless the parent camera is orthographic with a positive size
		height = 768f;
		Camera cam = _parentSystem != null ? _parentSystem.currentCam : null;
		if (cam != null && cam.orthographic && cam.orthographicSize > 0f)
		{
			height = cam.orthographicSize * 2f;
		}

		// pixels per ui unit: orthographicSize 384 gives height 768, and a 1920x1080 screen then
		// gives 1080/768 = 1.40625, width 1920/1.40625 ≈ 1365.3 and leftBorder ≈ -682.7
		_viewPortScale = Mathf.Max(1, Screen.height) / height;
		width = Mathf.Max(1, Screen.width) / _viewPortScale;

		leftBorder = -width * 0.5f;
		rightBorder = width * 0.5f;
		topBorder = height * 0.5f;
		bottomBorder = -height * 0.5f;
	}

	// ---------------------------------------------------------------- life cycle
	public virtual void openScreen()
	{
		// old objects and registrations are removed before the borders are measured again and the
		// new arrangement is built from a fresh z of 0
		destructObjects();
		calculateBorders();
		gameObject.SetActive(true);
		_screenOpen = true;
		ResetZStack();
		createScreenArrangement();
	}

	public virtual void closeScreen()
	{
		destructObjects();
		_screenOpen = false;
		gameObject.SetActive(false);
	}

	public virtual void goBackHandler()
	{
	}

	protected virtual void createScreenArrangement()
	{
	}

	protected virtual void destructObjects()
	{
		// looping over a copy lets destruct change _screenObjects, for example through
		// forgetObject, without breaking the loop; entries already destroyed are skipped
		List<MGBaseObject> objs = new List<MGBaseObject>(_screenObjects);
		_screenObjects.Clear();
		foreach (MGBaseObject obj in objs)
		{
			if (obj != null)
			{
				obj.destruct();
			}
		}

		// registrations and held presses go with the objects, so a release that arrives after a
		// reopen fires nothing
		_interactions.Clear();
		_interactionOrder.Clear();
		_pressed.Clear();
	}

	/// <summary>
	/// parents the object under this screen, points its _uiScreen back here and gives it the next
	/// z: 0, -1, -2 and so on after ResetZStack
	/// </summary>
	public void adoptObject(MGBaseObject inObj)
	{
		inObj._uiScreen = this;
		inObj.transform.parent = transform;
		inObj.lz = _zStack;
		_zStack -= 1f;
		_screenObjects.Add(inObj);
	}

	public void forgetObject(MGBaseObject inObj)
	{
		_screenObjects.Remove(inObj);
	}

	public void ResetZStack(float inZ = 0f)
	{
		_zStack = inZ;
	}

	public string readCustomInputVal()
	{
		return _customInputVal;
	}

	public void setCustomInputVal(string inVal)
	{
		_customInputVal = inVal == null ? string.Empty : inVal;
	}

	// ---------------------------------------------------------------- interactions
	public void setObjectInteraction(MGBaseObject inObj, MGUIInteraction.interactionPhase inPhase, Action<MGUIInteraction> inCallback, SfxItem inSound = null, float inHitScale = 1f, string inStringVal = "", int inIntVal = 0)
	{
		if (inObj == null)
		{
			return;
		}

		// the hit scale widens only x and y; 1.5 turns a 100 by 40 box into 150 by 60
		BoxCollider box = inObj.addCustomBoxCollider();
		if (box != null && inHitScale != 1f)
		{
			box.size = new Vector3(box.size.x * inHitScale, box.size.y * inHitScale, box.size.z);
		}

		MGUIInteraction ui = addInteraction(inObj, box, inPhase, inCallback, inSound, inStringVal, inIntVal);
		ui.hitScale = inHitScale;
	}

	/// <summary>
	/// inHitRect is read in world x and y at the box's z; its centre and size are turned into the
	/// box's local space by dividing by lossyScale, so a rect 200 wide on an object scaled by 2
	/// gives a box 100 wide
	/// </summary>
	public void setObjectInteraction(MGBaseObject inObj, MGUIInteraction.interactionPhase inPhase, Action<MGUIInteraction> inCallback, Rect inHitRect, SfxItem inSound = null, string inStringVal = "", int inIntVal = 0)
	{
		if (inObj == null)
		{
			return;
		}

		BoxCollider box = inObj.addCustomBoxCollider();
		if (box != null)
		{
			Transform t = box.transform;
			Vector3 scale = t.lossyScale;
			Vector3 centre = t.InverseTransformPoint(new Vector3(inHitRect.center.x, inHitRect.center.y, t.position.z));
			box.center = new Vector3(centre.x, centre.y, 0f);
			box.size = new Vector3(scale.x != 0f ? inHitRect.width / Mathf.Abs(scale.x) : inHitRect.width, scale.y != 0f ? inHitRect.height / Mathf.Abs(scale.y) : inHitRect.height, 1f);
		}

		addInteraction(inObj, box, inPhase, inCallback, inSound, inStringVal, inIntVal);
	}

	private MGUIInteraction addInteraction(MGBaseObject inObj, BoxCollider inBox, MGUIInteraction.interactionPhase inPhase, Action<MGUIInteraction> inCallback, SfxItem inSound, string inStringVal, int inIntVal)
	{
		// an object holds at most one interaction, so registering it again drops the older entry
		for (int i = _interactionOrder.Count - 1; i >= 0; i--)
		{
			if (ReferenceEquals(_interactionOrder[i].parentObj, inObj))
			{
				_interactions.Remove(_interactionOrder[i].key);
				_interactionOrder.RemoveAt(i);
			}
		}

		// the key is the name of the collider's GameObject, or the object's own name when there is
		// no collider
		GameObject keyObj = inBox != null ? inBox.gameObject : inObj.gameObject;
		if (_interactions.ContainsKey(keyObj.name))
		{
			// a clashing name is changed on the GameObject itself, for example btn becomes btn_3,
			// so the key stays unique
			keyObj.name = keyObj.name + "_" + (++_keyCount);
		}

		MGUIInteraction ui = new MGUIInteraction();
		ui.key = keyObj.name;
		ui.parentObj = inObj;
		ui.hitBox = inBox;
		ui.phase = inPhase;
		ui.callback = inCallback;
		ui.sound = inSound;
		ui.stringVal = inStringVal == null ? string.Empty : inStringVal;
		ui.intVal = inIntVal;

		_interactions[ui.key] = ui;
		_interactionOrder.Add(ui);
		return ui;
	}

	/// <summary>
	/// drops registrations whose object or hit box is gone, and presses whose object is gone
	/// </summary>
	public void purgeRedundantInteractions()
	{
		for (int i = _interactionOrder.Count - 1; i >= 0; i--)
		{
			MGUIInteraction ui = _interactionOrder[i];
			if (ui.parentObj == null || ui.hitBox == null)
			{
				_interactions.Remove(ui.key);
				_interactionOrder.RemoveAt(i);
			}
		}

		List<int> stale = new List<int>();
		foreach (KeyValuePair<int, MGUIInteraction> pair in _pressed)
		{
			if (pair.Value.parentObj == null)
			{
				stale.Add(pair.Key);
			}
		}
		foreach (int id in stale)
		{
			_pressed.Remove(id);
		}
	}

	private MGUIInteraction getInteractionAt(Vector3 inScreenPosition)
	{
		MGUIInteraction best = null;
		float bestDepth = float.MaxValue;

		// the smallest ray depth wins; because of <=, a tie goes to the later registration
		foreach (MGUIInteraction ui in _interactionOrder.ToArray())
		{
			float depth;
			if (hitTest(ui, inScreenPosition, out depth) && depth <= bestDepth)
			{
				best = ui;
				bestDepth = depth;
			}
		}

		return best;
	}

	// ray from the camera through the screen point against the interaction's box, in the box's own space
	private bool hitTest(MGUIInteraction inUI, Vector3 inScreenPosition, out float outDepth)
	{
		outDepth = 0f;

		// a target can be hit only while a camera exists and its box, the box's GameObject and the
		// owner are all enabled or active, with the owner visible
		Camera cam = _parentSystem != null ? _parentSystem.currentCam : null;
		BoxCollider box = inUI.hitBox;
		if (cam == null || inUI.parentObj == null || box == null || !box.enabled || !box.gameObject.activeInHierarchy || !inUI.parentObj.gameObject.activeInHierarchy || !inUI.parentObj.visible)
		{
			return false;
		}

		Vector3 origin;
		Vector3 dir;
		// an orthographic ray starts at the near plane under the point and runs along the camera's
		// forward axis
		if (cam.orthographic)
		{
			origin = cam.ScreenToWorldPoint(new Vector3(inScreenPosition.x, inScreenPosition.y, cam.nearClipPlane));
			dir = cam.transform.forward;
		}
		else
		{
			Ray ray = cam.ScreenPointToRay(inScreenPosition);
			origin = ray.origin;
			dir = ray.direction;
		}

		Transform t = box.transform;
		// the ray is moved into the box's local space around its centre; the direction is taken as
		// the difference of two transformed points, so the object's scale is included
		Vector3 o = t.InverseTransformPoint(origin) - box.center;
		Vector3 d = t.InverseTransformPoint(origin + dir) - box.center - o;
		Vector3 half = new Vector3(Mathf.Abs(box.size.x), Mathf.Abs(box.size.y), Mathf.Abs(box.size.z)) * 0.5f;
		Vector3 scale = t.lossyScale;
		if (scale.x == 0f || scale.y == 0f || scale.z == 0f)
		{
			// a box flattened by a zero scale has no inverse: test its world bounds
			o = origin - box.bounds.center;
			d = dir;
			half = box.bounds.extents;
		}

		// slab test: each axis narrows [tMin, tMax], the stretch of ray inside that pair of faces,
		// and an empty stretch means a miss
		float tMin = float.MinValue;
		float tMax = float.MaxValue;
		if (!slab(o.x, d.x, half.x, ref tMin, ref tMax) || !slab(o.y, d.y, half.y, ref tMin, ref tMax) || !slab(o.z, d.z, half.z, ref tMin, ref tMax))
		{
			return false;
		}
		// a box that lies wholly behind the ray origin is a miss
		if (tMax < 0f)
		{
			return false;
		}

		// an origin inside the box reports depth 0
		outDepth = Mathf.Max(tMin, 0f);
		return true;
	}

	private static bool slab(float inOrigin, float inDir, float inHalf, ref float tMin, ref float tMax)
	{
		if (float.IsNaN(inOrigin) || float.IsNaN(inDir))
		{
			return false;
		}
		// a ray parallel to these faces hits only if its origin already lies between them
		if (Mathf.Abs(inDir) < 1e-6f)
		{
			return Mathf.Abs(inOrigin) <= inHalf;
		}

		// origin 5, dir -1 and half 2 give t1 = 7 and t2 = 3, which are swapped into the stretch
		// [3, 7]
		float t1 = (-inHalf - inOrigin) / inDir;
		float t2 = (inHalf - inOrigin) / inDir;
		if (t1 > t2)
		{
			float tmp = t1; t1 = t2; t2 = tmp;
		}
		tMin = Mathf.Max(tMin, t1);
		tMax = Mathf.Min(tMax, t2);
		return tMin <= tMax;
	}

	private void fireInteraction(MGUIInteraction inUI, MGUIInteraction.interactionPhase inPhase)
	{
		// an interaction set to all hears every phase; the others hear only their own
		if (inUI.phase != MGUIInteraction.interactionPhase.all && inUI.phase != inPhase)
		{
			return;
		}

		inUI.currentPhase = inPhase;
		if (inUI.callback != null)
		{
			inUI.callback(inUI);
		}
	}

	// ---------------------------------------------------------------- input, handed down by the parent system
	public override bool handleDown(int tID, Vector3 tPosition)
	{
		MGUIInteraction ui = getInteractionAt(tPosition);
		if (ui == null)
		{
			return false;
		}

		// the press is stored per touch id before the callback runs, so the release is matched
		// even if the finger moves off
		_pressed[tID] = ui;
		ui.screenPosition = tPosition;
		// the sound plays on every press that lands here, whatever phase the interaction listens
		// for
		if (ui.sound != null && MGSoundManager.instance != null)
		{
			MGSoundManager.instance.playSoundObj(ui.sound);
		}
		fireInteraction(ui, MGUIInteraction.interactionPhase.down);
		return true;
	}

	/// <summary>
	/// moves are claimed while any press is held
	/// </summary>
	public override bool handleMoved(Vector3 tVec, Vector3 tPosition)
	{
		return _pressed.Count > 0;
	}

	public override bool handleUp(int tID, Vector3 tPosition)
	{
		MGUIInteraction ui;
		if (!_pressed.TryGetValue(tID, out ui))
		{
			return false;
		}
		// the press is released first, so a destroyed owner still clears it and the release is
		// taken without a callback
		_pressed.Remove(tID);

		if (ui.parentObj == null)
		{
			return true;
		}

		ui.screenPosition = tPosition;
		float depth;
		// the release point is hit-tested again: up when it is still over the box, upOutside
		// otherwise
		fireInteraction(ui, hitTest(ui, tPosition, out depth) ? MGUIInteraction.interactionPhase.up : MGUIInteraction.interactionPhase.upOutside);
		return true;
	}

	public override bool handleMouseWheel(float wDelta, Vector3 mousePosition)
	{
		return false;
	}

	// ---------------------------------------------------------------- standard elements
	public MGBaseObject createLabeledRectangularBtn(string inLabel, Color inBaseColor, Color inLabelColor, bool inContractBtnFrameToLabelBounds = false, float btnScaleX = 1f, float btnScaleY = 1f, string inFont = "", string inSprite = "")
	{
		MGSpriteString label;
		MGBaseObject btn = createRectangularBtn(inLabel, inBaseColor, inLabelColor, inFont, inSprite, out label);

		if (inContractBtnFrameToLabelBounds && btn.baseW > 0f)
		{
			// contracting fits the frame to the label plus inner padding: a label 180 wide with
			// padding 10 and baseW 100 gives scale x 2
			btnScaleX = (label.stringWidth + _innerPaddingSide * 2f) / btn.baseW;
		}
		setBtnScale(btn, label, btnScaleX, btnScaleY);
		return btn;
	}

	public MGBaseObject createFittedLabeledRectangularBtn(string inLabel, Color inBaseColor, Color inLabelColor, MGBaseObject inFitTo, bool inHalfWidth = false, float inPadding = 0f, float btnScaleY = 1f, string inFont = "", string inSprite = "")
	{
		MGSpriteString label;
		MGBaseObject btn = createRectangularBtn(inLabel, inBaseColor, inLabelColor, inFont, inSprite, out label);
		// with inFitTo the button is parented to it and sized from its width; otherwise it is
		// sized from the screen width
		if (inFitTo != null) btn.transform.parent = inFitTo.transform;

		float btnScaleX = 1f;
		// screen width 1365.3, padding 40 and half width give a target of 662.7, and with baseW
		// 200 a scale x of about 3.31
		float targetW = (inFitTo != null ? inFitTo.w : width) - inPadding;
		if (inHalfWidth)
		{
			targetW *= 0.5f;
		}
		if (btn.baseW > 0f && targetW > 0f)
		{
			btnScaleX = targetW / btn.baseW;
		}
		setBtnScale(btn, label, btnScaleX, btnScaleY);
		return btn;
	}

	private MGBaseObject createRectangularBtn(string inLabel, Color inBaseColor, Color inLabelColor, string inFont, string inSprite, out MGSpriteString outLabel)
	{
		// empty strings select the default sprite and font
		MGBaseObject btn = createSpriteNamed(inSprite != string.Empty ? inSprite : "gRectangularBtnA");
		btn.gameObject.name = "customObj_btnContainer"; // the name the game finds a button by (UI_Screen_IAP)
		MGMeshUtil.setMeshColorOnGameObject(btn.gameObject, inBaseColor);

		outLabel = createCustomObject<MGSpriteString>("label");
		outLabel.transform.parent = btn.transform;
		outLabel.LPZ();
		outLabel.lz = -1f;
		outLabel.alignment = MGSpriteString.stringAlignment.center;
		outLabel.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
		outLabel.setString(inLabel, inFont != string.Empty ? inFont : "font_OTTTD_heading", inLabelColor, true);
		return btn;
	}

	private void setBtnScale(MGBaseObject inBtn, MGSpriteString inLabel, float inScaleX, float inScaleY)
	{
		inBtn.transform.localScale = new Vector3(inScaleX, inScaleY, 1f);
		// the label gets the inverse scale so its text keeps its size: scale x 2 gives the label
		// 0.5, and a zero scale leaves the label at 1
		inLabel.transform.localScale = new Vector3(inScaleX != 0f ? 1f / inScaleX : 1f, inScaleY != 0f ? 1f / inScaleY : 1f, 1f);
	}

	public MGBaseObject createSkillCircle(int inPoints)
	{
		MGBaseObject circle = createSpriteNamed("gSkillPointsCircle");

		MGSpriteString points = createCustomObject<MGSpriteString>("skillPoints");
		points.transform.parent = circle.transform;
		points.LPZ();
		points.lz = -1f;
		points.alignment = MGSpriteString.stringAlignment.center;
		points.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
		// 100 points and above switch to the sub-heading font
		points.setString(inPoints.ToString(), inPoints >= 100 ? "font_OTTTD_subHeading" : "font_OTTTD_heading", Color.white, true);
		return circle;
	}

	public UIO_NotificationCircle setNotificationOnObject(MGBaseObject inObj, int inValue, bool inLeftSide = false, bool inMaskLayer = false)
	{
		UIO_NotificationCircle notification = createCustomObject<UIO_NotificationCircle>("notification");
		notification.transform.parent = inObj.transform;
		notification.LPZ();
		// the badge sits on the object's top right corner, or on its top left with inLeftSide
		notification.x = inLeftSide ? inObj.borderLeft : inObj.borderRight;
		notification.y = inObj.borderTop;
		notification.lz = -5f;
		notification.SetValue(inValue);

		if (inMaskLayer)
		{
			// inMaskLayer moves the badge and its children to the UIMask layer
			MGTools.recursiveLayerChange(notification.transform, "UIMask");
		}
		return notification;
	}

	// filled plate behind a framed panel: an edge in the frame's colour and a fill, taking the taps that land on the panel
	public void CreatePanelUnderlay(UIO_SlicedPanel inPanel, Color inFillColor, Color inEdgeColor)
	{
		UIO_SlicedPanel edge = createCustomObject<UIO_SlicedPanel>("panelUnderlayEdge");
		// the edge is 4 units wider and taller, so 2 units show on each side: a 300 by 200 panel
		// gets a 304 by 204 edge
		edge.initObject("gFrameFilled", string.Empty, inPanel.w + 4f, inPanel.h + 4f, inEdgeColor);
		edge.transform.parent = inPanel.transform;
		edge.LPZ();
		// local z 26 and 25 keep the edge and the fill apart, with the fill one unit closer to the
		// panel's own plane
		edge.lz = 26f;

		UIO_SlicedPanel fill = createCustomObject<UIO_SlicedPanel>("panelUnderlay");
		fill.initObject("gFrameFilled", string.Empty, inPanel.w, inPanel.h, inFillColor);
		fill.transform.parent = inPanel.transform;
		fill.LPZ();
		fill.lz = 25f;

		setObjectInteraction(fill, MGUIInteraction.interactionPhase.all, doNothing);
	}
}
