/*
 * Shows a number inside a circle that is built on the first SetValue and reused afterwards. The
 * object hides itself for zero or negative values, and its width and height are the circle's, or
 * zero before the circle exists.
 */
using UnityEngine;

public class UIO_NotificationCircle : MGBaseObject
{
	private MGBaseObject _circle;
	private MGSpriteString _label;

	public override float w
	{
		get { return _circle != null ? _circle.w : 0f; }
	}

	public override float h
	{
		get { return _circle != null ? _circle.h : 0f; }
	}

	public void SetValue(int inValue)
	{
		if (_circle == null)
		{
			_circle = _uiScreen.createSkillCircle(inValue);
			_circle.transform.parent = transform;
			_circle.LPZ();
			MGMeshUtil.setMeshColorOnGameObject(_circle.gameObject, OTTTDAssets.gcol_btnOrange);
			_label = _circle.GetComponentInChildren<MGSpriteString>();
		}

		// Values of 100 and above switch from the heading font to the subheading font.
		_label.setString(inValue.ToString(), inValue >= 100 ? "font_OTTTD_subHeading" : "font_OTTTD_heading", Color.white, true);

		gameObject.SetActive(inValue > 0);
	}
}
