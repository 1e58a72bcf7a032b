/*
 * Animates UI objects into view. Each component offsets, scales and fades its object from a
 * configured start back to its resting state, and can add a scale pulse on top; the fade works
 * through mesh vertex-colour alpha. The static template methods add the component on demand and
 * fill in delay, offset, scale and duration. Start then runs the intro by itself unless
 * _triggerTransitions is false or Trigger already ran. A static group tied to one frame lets
 * SetGroupFadeMove override those settings with a shared stagger for objects added in that frame.
 * Update advances timers on unscaled time, and apply rebuilds transform and alpha from the
 * captured rest values every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_Transition_Item : MonoBehaviour
{
	public enum eTriggerType
	{
		intro
	}

	public enum eDir
	{
		lt,
		rt,
		up
	}

	/// <summary>
	/// When false, Start skips the automatic intro, and items animate only if Trigger or
	/// SetPulseAnimation is called.
	/// </summary>
	public static bool _triggerTransitions = true;

	/// <summary>
	/// Group membership counts as live only during the frame whose Time.frameCount is stored in
	/// _groupFrame; -1 means no group.
	/// </summary>
	private static List<GameObject> _group = new List<GameObject>();
	private static int _groupFrame = -1;
	private static float _groupDelay;
	private static float _groupStagger;
	private static Vector2 _groupMove;
	private static float _groupScale;
	private static float _groupDuration;

	private float _delay;
	private Vector2 _move;
	private float _scaleFrom = 1f;
	private float _duration = 0.3f;
	private bool _overshoot;

	private bool _hasPulse;
	private float _pulseDelay;
	private float _pulseScale = 1f;
	private float _pulseUp;
	private float _pulseDown;
	private bool _pulseLoop;

	private bool _triggered;
	private bool _introRunning;
	private float _introTime;
	private bool _pulseRunning;
	private float _pulseTime;
	private Action _callback;

	/// <summary>
	/// Rest values are the transform and vertex alphas the animation returns to. Last values are
	/// what apply wrote, and they are used to spot changes made by other code mid-animation.
	/// </summary>
	private bool _restCaptured;
	private Vector3 _restPos;
	private Vector3 _lastPos;
	private Vector3 _restScale;
	private Vector3 _lastScale;

	private List<MeshFilter> _fadeMeshes;
	private List<float[]> _restAlphas;
	private List<float[]> _lastAlphas;

	#region Templates
	/// <summary>
	/// Button pop-in from half scale, with overshoot when inHighlight is set. addToGroup runs after
	/// these settings, so an active group replaces delay, offset, scale and duration but keeps the
	/// overshoot flag.
	/// </summary>
	public static void TemplateButton(GameObject inObj, bool inHighlight = false, float inDelay = 0.5f)
	{
		UI_Transition_Item item = getItem(inObj);
		item._delay = inDelay;
		item._scaleFrom = 0.5f;
		item._duration = 0.3f;
		item._overshoot = inHighlight;
		addToGroup(inObj);
	}

	/// <summary>
	/// Slides each MGFontCharacterSprite child in on its own with a staggered delay. With 4
	/// characters and inDuration 0.3 the delays are 0, 0.075, 0.15 and 0.225, each slide lasting
	/// 0.15 s. Without character sprites the whole text slides instead.
	/// </summary>
	public static void TemplateTextSlide(Transform inText, float inDuration = 0.3f, float inDelay = 0f)
	{
		MGFontCharacterSprite[] chars = inText.GetComponentsInChildren<MGFontCharacterSprite>();
		if (chars.Length == 0)
		{
			getItem(inText.gameObject).SetFadeMove(inDelay, new Vector2(-24f, 0f), 1f, inDuration);
			return;
		}

		for (int i = 0; i < chars.Length; i++)
			getItem(chars[i].gameObject).SetFadeMove(inDelay + inDuration * i / chars.Length, new Vector2(-16f, 0f), 1f, 0.15f);
	}

	public static void TemplatePanel(params GameObject[] inObjs)
	{
		TemplatePanel(0f, inObjs);
	}

	public static void TemplatePanel(float inDelay, params GameObject[] inObjs)
	{
		for (int i = 0; i < inObjs.Length; i++)
		{
			// Each panel starts 0.1 s after the previous one, 24 units down and at 95% scale.
			getItem(inObjs[i]).SetFadeMove(inDelay + i * 0.1f, new Vector2(0f, -24f), 0.95f, 0.35f);
			addToGroup(inObjs[i]);
		}
	}

	public static void TemplatePanelContent(eDir inDir, params GameObject[] inObjs)
	{
		// The offset is where the content starts: lt starts 48 units left and slides right to
		// rest. Content waits 0.2 s, then staggers by 0.05 s per object.
		Vector2 move = Vector2.zero;
		switch (inDir)
		{
			case eDir.lt: move = new Vector2(-48f, 0f); break;
			case eDir.rt: move = new Vector2(48f, 0f); break;
			case eDir.up: move = new Vector2(0f, -48f); break;
		}

		for (int i = 0; i < inObjs.Length; i++)
		{
			getItem(inObjs[i]).SetFadeMove(0.2f + i * 0.05f, move, 1f, 0.35f);
			addToGroup(inObjs[i]);
		}
	}

	public static void TemplatePanelPopup(params GameObject[] inObjs)
	{
		for (int i = 0; i < inObjs.Length; i++)
		{
			UI_Transition_Item item = getItem(inObjs[i]);
			// Pops in from 60% scale without moving; overshoot carries it briefly past full size.
			item.SetFadeMove(i * 0.05f, Vector2.zero, 0.6f, 0.3f);
			item._overshoot = true;
			addToGroup(inObjs[i]);
		}
	}

	public static void SetPulseAnimation(float inDuration, float inScale, GameObject inObj)
	{
		UI_Transition_Item item = getItem(inObj);
		// Splits inDuration evenly between growing and shrinking. Marking the item triggered stops
		// Start from also running the intro, so only the pulse plays.
		item.SetPulse(0f, inScale, inDuration * 0.5f, inDuration * 0.5f, false);
		item._triggered = true;
		item.startPulse();
	}
	#endregion

	#region Groups
	/// <summary>
	/// Drops members and deactivates the group; settings already applied to items stay as they are.
	/// </summary>
	public static void Clear()
	{
		_group.Clear();
		_groupFrame = -1;
	}

	/// <summary>
	/// Adds even when no group is active this frame, so these objects get their index stagger from
	/// a later SetGroupFadeMove.
	/// </summary>
	public static void Add(GameObject[] inObjs)
	{
		for (int i = 0; i < inObjs.Length; i++)
			addToGroup(inObjs[i], true);
	}

	public static void SetGroupFadeMove(float inDelay, float inStagger, Vector2 inMove, float inScale, float inDuration)
	{
		// Stamping the current frame makes template calls later in this same frame join the group;
		// from the next frame on they no longer do.
		_groupFrame = Time.frameCount;
		_groupDelay = inDelay;
		_groupStagger = inStagger;
		_groupMove = inMove;
		_groupScale = inScale;
		_groupDuration = inDuration;

		for (int i = 0; i < _group.Count; i++)
			applyGroupFadeMove(i);
	}

	private static void addToGroup(GameObject inObj, bool inAlways = false)
	{
		bool groupActive = _groupFrame == Time.frameCount;
		if (!groupActive && !inAlways)
			return;

		_group.Add(inObj);
		if (groupActive)
			applyGroupFadeMove(_group.Count - 1);
	}

	/// <summary>
	/// Delay grows with list position: with delay 0.1 and stagger 0.05, index 3 starts at 0.25 s.
	/// Destroyed entries keep their slot, so later items keep their stagger.
	/// </summary>
	private static void applyGroupFadeMove(int inIndex)
	{
		if (_group[inIndex] == null)
			return;
		getItem(_group[inIndex]).SetFadeMove(_groupDelay + inIndex * _groupStagger, _groupMove, _groupScale, _groupDuration);
	}
	#endregion

	#region Trigger
	public static void Trigger(GameObject inObj, eTriggerType inType, Action inCallback = null)
	{
		Trigger(inObj.GetComponentsInChildren<UI_Transition_Item>(), inType, inCallback);
	}

	/// <summary>
	/// The callback goes only to the item that finishes last by delay plus duration, and on a tie
	/// the earlier item keeps it. Items with 0.2+0.3 and 0.4+0.3 give it to the second. With no
	/// items the callback is called at once.
	/// </summary>
	public static void Trigger(UI_Transition_Item[] inItems, eTriggerType inType, Action inCallback = null)
	{
		int last = -1;
		for (int i = 0; i < inItems.Length; i++)
		{
			if (last == -1 || inItems[i]._delay + inItems[i]._duration > inItems[last]._delay + inItems[last]._duration)
				last = i;
		}

		for (int i = 0; i < inItems.Length; i++)
			inItems[i].Trigger(inType, i == last ? inCallback : null);

		if (last == -1 && inCallback != null)
			inCallback();
	}

	public void Trigger(eTriggerType inType, Action inCallback = null)
	{
		_triggered = true;
		_callback = inCallback;

		_introRunning = true;
		// Starting at minus the delay holds t at 0 during the wait, so the item sits at zero alpha
		// with its start offset and scale. Applying immediately avoids one frame drawn at rest
		// before Update runs.
		_introTime = -_delay;
		startPulse();

		apply();
	}
	#endregion

	public void SetFadeMove(float inDelay = 0f, Vector2 inMove = default(Vector2), float inScale = 1f, float inDuration = 0.3f)
	{
		_delay = inDelay;
		_move = inMove;
		_scaleFrom = inScale;
		_duration = inDuration;
	}

	public void SetPulse(float inDelay, float inScale, float inUpTime, float inDownTime, bool inLoop)
	{
		_hasPulse = true;
		_pulseDelay = inDelay;
		_pulseScale = inScale;
		_pulseUp = inUpTime;
		_pulseDown = inDownTime;
		_pulseLoop = inLoop;
	}

	void Start()
	{
		// Runs after template calls made right after the component was added, so those settings
		// are in place when the intro starts.
		if (!_triggered && _triggerTransitions)
			Trigger(eTriggerType.intro);
	}

	void Update()
	{
		if (!_introRunning && !_pulseRunning)
			return;

		// Unscaled time keeps transitions running while Time.timeScale is paused or slowed.
		float dt = Time.unscaledDeltaTime;
		if (_introRunning)
			_introTime += dt;
		if (_pulseRunning)
			_pulseTime += dt;

		apply();
	}

	private void startPulse()
	{
		if (!_hasPulse)
			return;
		_pulseRunning = true;
		_pulseTime = -_pulseDelay;
	}

	private void apply()
	{
		Vector2 offset = Vector2.zero;
		float scale = 1f;
		float alpha = 1f;
		bool introDone = false;

		if (_introRunning)
		{
			// t is intro progress in 0..1; a zero duration jumps straight to 1.
			float t = _introTime < 0f ? 0f : (_duration > 0f ? Mathf.Clamp01(_introTime / _duration) : 1f);
			// Ease-out cubic: at t = 0.5 ease is 0.875, so most of the movement happens early.
			float ease = 1f - (1f - t) * (1f - t) * (1f - t);
			float scaleEase = ease;
			if (_overshoot)
			{
				float s = t - 1f;
				// This curve goes past 1 before settling: it is 0 at t = 0, about 1.046 at t = 0.8
				// and 1 at t = 1, so scale briefly exceeds full size.
				scaleEase = 1f + 2.70158f * s * s * s + 1.70158f * s * s;
			}

			// Offset and scale shrink toward the rest state while alpha rises linearly with t.
			offset = _move * (1f - ease);
			scale = Mathf.LerpUnclamped(_scaleFrom, 1f, scaleEase);
			alpha = t;

			if (t >= 1f)
			{
				_introRunning = false;
				introDone = true;
			}
		}

		if (_pulseRunning)
		{
			float p = _pulseTime;
			float period = _pulseUp + _pulseDown;
			// Looping wraps time into one period so the pulse never ends. A pulse that does not
			// loop stops once time reaches up plus down.
			if (_pulseLoop && period > 0f)
			{
				while (p >= period)
					p -= period;
			}

			// Negative time is the pulse delay and leaves scale untouched.
			if (p < 0f)
			{
			}
			else if (p < _pulseUp)
			{
				// Pulse scale multiplies the intro scale, so both can run together.
				scale *= Mathf.Lerp(1f, _pulseScale, p / _pulseUp);
			}
			else if (p < period)
			{
				scale *= Mathf.Lerp(_pulseScale, 1f, (p - _pulseUp) / _pulseDown);
			}
			else
			{
				_pulseRunning = false;
			}
		}

		applyTransform(offset, scale);
		applyAlpha(alpha);

		// Once both animations stop, the rest state and mesh list are dropped so a later Trigger
		// recaptures them from the current transform and colours.
		if (!_introRunning && !_pulseRunning)
		{
			_restCaptured = false;
			_fadeMeshes = null;
		}

		if (introDone && _callback != null)
		{
			// Cleared before the call, so a callback that triggers this item again can install a
			// new callback without it being wiped.
			Action callback = _callback;
			_callback = null;
			callback();
		}
	}

	private void applyTransform(Vector2 inOffset, float inScale)
	{
		Transform t = transform;
		if (!_restCaptured)
		{
			_restPos = t.localPosition;
			_restScale = t.localScale;
			_restCaptured = true;
		}
		else
		{
			// A value that differs from what was written last frame means other code moved or
			// rescaled the object, so it becomes the new rest value instead of being overwritten.
			if (t.localPosition != _lastPos)
				_restPos = t.localPosition;
			if (t.localScale != _lastScale)
				_restScale = t.localScale;
		}

		_lastPos = _restPos + new Vector3(inOffset.x, inOffset.y, 0f);
		_lastScale = _restScale * inScale;
		t.localPosition = _lastPos;
		t.localScale = _lastScale;
	}

	private void applyAlpha(float inAlpha)
	{
		// Meshes are collected only once alpha drops below 1, so an item that is never faded never
		// reads or writes vertex colours.
		if (_fadeMeshes == null)
		{
			if (inAlpha >= 1f)
				return;

			_fadeMeshes = new List<MeshFilter>();
			_restAlphas = new List<float[]>();
			_lastAlphas = new List<float[]>();
			collectFadeMeshes(transform, _fadeMeshes);
			for (int i = 0; i < _fadeMeshes.Count; i++)
			{
				_restAlphas.Add(null);
				_lastAlphas.Add(null);
			}
		}

		for (int i = 0; i < _fadeMeshes.Count; i++)
		{
			MeshFilter mf = _fadeMeshes[i];
			if (mf == null || mf.mesh == null)
				continue;

			Color[] cols = mf.mesh.colors;
			// Meshes without vertex colours cannot be faded this way and are left alone.
			if (cols.Length == 0)
				continue;

			float[] rest = _restAlphas[i];
			float[] last = _lastAlphas[i];
			// Rest alphas are recaptured when none exist or when the mesh colours no longer match
			// what this method wrote, which means something else recoloured the mesh.
			bool changed = rest == null || last == null || last.Length != cols.Length;
			for (int j = 0; !changed && j < cols.Length; j++)
				changed = cols[j].a != last[j];

			if (changed)
			{
				rest = new float[cols.Length];
				for (int j = 0; j < cols.Length; j++)
					rest[j] = cols[j].a;
				_restAlphas[i] = rest;
			}

			last = new float[cols.Length];
			for (int j = 0; j < cols.Length; j++)
			{
				// Scales from rest, not from the current value: rest 0.8 at inAlpha 0.5 writes
				// 0.4, and the next frame still starts from 0.8.
				cols[j].a = rest[j] * inAlpha;
				last[j] = cols[j].a;
			}
			_lastAlphas[i] = last;
			mf.mesh.colors = cols;
		}
	}

	private static void collectFadeMeshes(Transform inTransform, List<MeshFilter> outMeshes)
	{
		MeshFilter mf = inTransform.GetComponent<MeshFilter>();
		if (mf != null)
			outMeshes.Add(mf);

		foreach (Transform child in inTransform)
		{
			// Stops at children that carry their own item, since those fade themselves.
			if (child.GetComponent<UI_Transition_Item>() == null)
				collectFadeMeshes(child, outMeshes);
		}
	}

	/// <summary>
	/// Reuses the object's component or adds one, so templates can be called on any GameObject.
	/// </summary>
	private static UI_Transition_Item getItem(GameObject inObj)
	{
		UI_Transition_Item item = inObj.GetComponent<UI_Transition_Item>();
		if (item == null)
			item = inObj.AddComponent<UI_Transition_Item>();
		return item;
	}
}
