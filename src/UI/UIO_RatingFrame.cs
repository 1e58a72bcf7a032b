/*
 * Shows a rating of up to three stars inside a sliced frame panel, and reports the rating through
 * a callback once all earned stars are lit. InitRatingFrame builds the frame and stars, then
 * either lights them at once or leaves Update to light one every half second with a sound.
 * SetRatingWaveRequirements can add a wave label under each star once the stars exist.
 */
using System;
using UnityEngine;

public class UIO_RatingFrame : MGBaseObject
{
	private const int 		NUM_STARS = 3;

	private UIO_SlicedPanel _frame;
	private MGBaseObject[] 	_stars;
	private MGSpriteString[] _waveLabels;
	private Color 			_color;

	private int 			_rating;
	private int 			_starsLit;
	private bool 			_animating;
	private float 			_starTimer;
	private float 			_starDelay = 0.5f;
	private Action<int> 	_onComplete;

	public override float w
	{
		get { return _w; }
	}

	public override float h
	{
		get { return _h; }
	}

	public void InitRatingFrame(float inWidth, int inRating, Color inColor, bool inAnimate, Action<int> inOnComplete)
	{
		// Out-of-range ratings are clamped, so 5 lights three stars and -1 lights none.
		_rating = Mathf.Clamp(inRating, 0, NUM_STARS);
		_color = inColor;
		_onComplete = inOnComplete;

		string starSprite = GE_Main.instance != null && GE_Main.instance.endlessMode ? "gEndlessStar" : "gRatingStar";

		_stars = new MGBaseObject[NUM_STARS];
		for (int i = 0; i < NUM_STARS; i++)
		{
			_stars[i] = _uiScreen.createSpriteNamed(starSprite);
		}

		_frame = _uiScreen.createCustomObject<UIO_SlicedPanel>("ratingPanel");
		// Frame height is one star plus vertical padding above and below.
		_frame.initObject("gFrame", string.Empty, inWidth, _stars[0].h + _uiScreen._innerPaddingVertical * 2f, inColor, 0f, 0f, string.Empty);
		_frame.transform.parent = transform;
		_frame.LPZ();

		w = _frame.w;
		h = _frame.h;

		// Stars sit at equal quarters of the width: for width 400 the spacing is 100, and the
		// stars sit at 100, 200 and 300 before w2 is subtracted.
		float spacing = w / (NUM_STARS + 1);
		for (int i = 0; i < NUM_STARS; i++)
		{
			_stars[i].transform.parent = _frame.transform;
			_stars[i].LPZ();
			_stars[i].lx = spacing * (i + 1) - w2;
			_stars[i].lz = -1f;
			MGMeshUtil.setMeshColorOnGameObject(_stars[i].gameObject, inColor);
		}

		_starsLit = 0;
		_starTimer = 0f;
		_animating = inAnimate;

		// Without animation the callback fires before InitRatingFrame returns.
		if (!_animating)
		{
			while (_starsLit < _rating)
			{
				lightStar(_starsLit);
			}
			complete();
		}
	}

	/// <summary>
	/// Must follow InitRatingFrame, which creates the stars and colour used here. Labels are
	/// created once and reused by later calls, which only reset their text and colour. Labels under
	/// earned stars are white.
	/// </summary>
	public void SetRatingWaveRequirements(GE_EndlessLevelInfo inLevelInfo, int inRating)
	{
		if (inLevelInfo == null || inLevelInfo.wavesForStars == null)
		{
			return;
		}

		if (_waveLabels == null)
		{
			_waveLabels = new MGSpriteString[NUM_STARS];
		}

		for (int i = 0; i < NUM_STARS && i < inLevelInfo.wavesForStars.Length; i++)
		{
			if (_waveLabels[i] == null)
			{
				_waveLabels[i] = _uiScreen.createCustomObject<MGSpriteString>("waveRequirement");
				_waveLabels[i].transform.parent = _stars[i].transform;
				_waveLabels[i].LPZ();
				_waveLabels[i].lz = -1f;
				_waveLabels[i].alignment = MGSpriteString.stringAlignment.center;
				_waveLabels[i].vertAlignment = MGSpriteString.stringVerticalAlignment.center;
			}

			_waveLabels[i].setString("WAVE " + inLevelInfo.wavesForStars[i], "font_OTTTD_body", i < inRating ? Color.white : _color, true);
			_waveLabels[i].y = _stars[i].borderBottom;
		}
	}

	public override void Update()
	{
		if (_animating)
		{
			_starTimer += MGTime.deltaTimeUI;
			// Subtracting rather than zeroing keeps leftover time, so stars stay on a 0.5 s beat.
			// With rating 2 the stars light at 0.5 s and 1.0 s and the callback fires at 1.5 s;
			// rating 0 completes at 0.5 s.
			if (_starTimer >= _starDelay)
			{
				_starTimer -= _starDelay;

				if (_starsLit < _rating)
				{
					lightStar(_starsLit);
					MGSoundManager.instance.playSoundObj(OTTTDAssets.sfx.sfx_rankStars);
				}
				else
				{
					_animating = false;
					complete();
				}
			}
		}

		base.Update();
	}

	private void lightStar(int inIndex)
	{
		_stars[inIndex].setCurrentFrame(1);
		MGMeshUtil.setMeshColorOnGameObject(_stars[inIndex].gameObject, Color.white);
		_starsLit = inIndex + 1;
	}

	private void complete()
	{
		// The callback is cleared before it runs, so it fires at most once.
		if (_onComplete != null)
		{
			Action<int> onComplete = _onComplete;
			_onComplete = null;
			onComplete(_rating);
		}
	}
}
