/*
 * Pulsing ground warning marker that grows from zero toward `maxScale` with a sine wobble. With
 * `useTimer` it shrinks away after 2 seconds; without it, it stays until destroyed from outside.
 */
using UnityEngine;

public class GE_groundTargetWarningBlip : MGBaseObject
{
	public float maxScale = 0.6f;
	private float _displayScale;

	private float _displayTime;
	public bool useTimer;

	private float _dSin = 0f;
	private float _dSinF = 0.15f;
	private float _dSinA = 0.025f;

	public override void init()
	{
		base.init();
		transform.localScale = Vector3.zero;
	}

	public override void Update()
	{
		base.Update();

		_dSin += _dSinF;

		if(useTimer)
		{
			// Counts time in 60ths of a second, so 120 means 2 seconds.
			_displayTime += MGTime.deltaTime*60f;
		}

		if(_displayTime < 120f)
		{
			// Closes 10% of the gap to `maxScale` each frame while the wobble amplitude eases
			// toward 0.2.
			_displayScale += (maxScale - _displayScale) * 0.1f;
		
            _dSinA += (0.2f - _dSinA) * 0.05f;
		}
		else
		{
			_dSinA *= 0.95f;
			_displayScale *= 0.95f;

			// Removes itself once the size shrinks below 0.05.
			if(_displayScale < 0.05f)
			{
				destruct();
			}
		}

		float printScale = _displayScale + Mathf.Sin(_dSin) * _dSinA;

        // Keeps the wobble from pushing the scale below zero while it is still small.
        if (printScale < 0f)
            printScale = 0f;

		transform.localScale = Vector3.one * printScale;
	}
}
