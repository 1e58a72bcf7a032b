/*
 * HUD marker box with an optional ground marker beneath it. setBoxSprite adds the box sprite,
 * which from then on supplies w and h. setGroundMarker replaces any earlier ground marker at a
 * given world position. setTimer makes Update destruct the marker once the time runs out.
 */
using UnityEngine;

public class UIO_HUDMapMarker : MGBaseObject {

    public GameObject mainBox;

    private UIO_GroundTipMarker _groundMarker;

    private float _markerTimer;

    private bool _autoExpire = false;

    private MGBaseObject _boxSprite;
    
	public UIO_HUDMapMarker()
	{
		
	}

	public override void init()
	{
		base.init();
	}

    public override float w
    {
        get
        {
            if (_boxSprite != null) return _boxSprite.w;
            return base.w;
        }
        set
        {
            base.w = value;
        }
    }
    public override float h
    {
        get
        {
            if (_boxSprite != null) return _boxSprite.h;
            return base.h;
        }
        set
        {
            base.h = value;
        }
    }

    public void setBoxSprite(string inSprite)
    {
        _boxSprite = _parentSystem.createSpriteNamed(inSprite);
        _boxSprite.transform.parent = mainBox.transform;
        _boxSprite.LPZ();
    }

    /// <summary>
    /// Expiry needs the timer to go below 0, so a timer of 0 ends on the next Update.
    /// </summary>
    public void setTimer(float inTimer)
    {
        _autoExpire = true;
        _markerTimer = inTimer;
    }

    public void setGroundMarker(Vector3 inPosition)
    {
        if (_groundMarker != null)
        {
            _groundMarker.destruct();
        }

        _groundMarker = _parentSystem.createTypedObjectFromPrefab<UIO_GroundTipMarker>(OTTTDAssets.instance.ui_groundTipMarker);

        // The world position is set before parenting, which lifts the marker 0.1 above the given
        // point.
        _groundMarker.transform.position = inPosition + new Vector3(0, 0.1f, 0);
        _groundMarker.transform.parent = this.transform;
        if (_boxSprite != null)
        {
            // Stretches the vertical to (box y minus h2) / 100. For example, y 300 and h2 50 give
            // 2.5. This only happens if setBoxSprite ran first.
            _groundMarker.vertical.transform.localScale = new Vector3(2, (_boxSprite.y - _boxSprite.h2) / (100f/2.0f) * 0.5f, 1);
        }
    }
	
	// Update is called once per frame
	public override void Update () {
		base.Update();

        if (_autoExpire)
        {
            _markerTimer -= MGTime.deltaTime;
            if (_markerTimer < 0)
            {
                this.destruct();
            }
        }
	}
}
