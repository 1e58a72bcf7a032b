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
			_circle = _uiScreen.createSpriteNamed("gSkillPointsCircle");
			_circle.transform.parent = transform;
			_circle.LPZ();
			MGMeshUtil.setMeshColorOnGameObject(_circle.gameObject, OTTTDAssets.gcol_btnOrange);

			_label = _uiScreen.createCustomObject<MGSpriteString>("notificationValue");
			_label.transform.parent = _circle.transform;
			_label.LPZ();
			_label.lz = -1f;
			_label.alignment = MGSpriteString.stringAlignment.center;
			_label.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
		}

		_label.setString(inValue.ToString(), inValue >= 100 ? "font_OTTTD_subHeading" : "font_OTTTD_heading", Color.white, true);

		gameObject.SetActive(inValue > 0);
	}
}
