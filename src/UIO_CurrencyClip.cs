/*
 * Shows a coin amount and a gem amount in one row, each number next to a pulsing icon, laid out
 * right to left from the clip's origin: gem number, gem icon, coin number, coin icon.
 * setCurrencyDisplay must run first, because it creates the four child objects that
 * UpdateCurrency, the color setters and the border overrides read. Those objects are created only
 * on the first call. UpdateCurrency rewrites both numbers and repeats the same position chain, so
 * the row stays packed when widths change.
 */
using UnityEngine;

public class UIO_CurrencyClip : MGBaseObject {
	
	private bool					_compactMode;
	private MGBaseObject			_coinIcon;
	private MGSpriteString			_numCoins;
	private MGBaseObject			_gemIcon;
	private MGSpriteString			_numGems;
	public	int						typeSlot 		= -1;
	// ============= INIT ====================
	public UIO_CurrencyClip() {
	}

	public override void init() {
		base.init();

	}

	/// <summary>
	/// The left edge comes from the coin icon and the right edge from the gem number, which matches
	/// the right-to-left layout.
	/// </summary>
	public override float borderLeft {
		get {
			return _coinIcon.borderLeft;
		}
	}
	public override float borderRight {
		get {
			return _numGems.x;
		}
	}
	public override float lBorderLeft {
		get {
			return _coinIcon.lBorderLeft;
		}
	}
	public override float lBorderRight {
		get {
			return _numGems.lx;
		}
	}


	/// <summary>
	/// With useRedTextAgainstGameDataVals set, any amount above what GE_GameData reports is drawn
	/// red, for example 500 coins against 300 held; equal amounts stay white.
	/// </summary>
	public void setCurrencyDisplay(int inNumCoins, int inNumGems, bool compactMode, bool useRedTextAgainstGameDataVals=false) {
		_compactMode = compactMode;
		Color nc = Color.white;
		Color ngc = Color.white;
		if (useRedTextAgainstGameDataVals) {
			if (inNumCoins > GE_GameData.getNumHeroCoins()) {
				nc = Color.red;
			}
			if (inNumGems > GE_GameData.getNumGems()) {
				ngc = Color.red;
			}
		}
		// Create Gems
		if (_gemIcon == null) {
			_numGems = _uiScreen.createCustomObject<MGSpriteString>("currencyClip_Gems");
			_numGems.transform.parent = transform;
			_numGems.transform.localPosition = Vector3.zero;
			_numGems.alignment = MGSpriteString.stringAlignment.right;
			_numGems.setString(inNumGems.ToString("#,##0"), _compactMode ? "font_OTTTD_subHeading" : "font_OTTTD_heading", ngc, true);
			_gemIcon = _uiScreen.createSpriteNamed("gGemIcon");
			_gemIcon.transform.parent = transform;
			if (_compactMode) {
				_gemIcon.transform.localScale = Vector3.one * 0.8f;
			}
			_gemIcon.transform.localPosition = Vector3.zero;
			// With _numGems.lx 0, stringWidth 40 and w2 10, this gives -55, which leaves a 5-unit
			// gap to the left of the number.
			_gemIcon.lx = _numGems.lx - _numGems.stringWidth - _gemIcon.w2 - 5;
			UI_Transition_Item.SetPulseAnimation(0.2f, 1.1f, _gemIcon.gameObject);
		}
		// Create Coins
		if (_coinIcon == null) {
			_numCoins = _uiScreen.createCustomObject<MGSpriteString>("currencyClip_Coins");
			_numCoins.transform.parent = transform;
			_numCoins.transform.localPosition = Vector3.zero;
			_numCoins.alignment = MGSpriteString.stringAlignment.right;
			_numCoins.setString(inNumCoins.ToString("#,##0"), _compactMode ? "font_OTTTD_subHeading" : "font_OTTTD_heading", nc, true);
			_numCoins.lx = _gemIcon.lx - _gemIcon.w;
			_coinIcon = _uiScreen.createSpriteNamed("gCoinGoldIcon");
			_coinIcon.transform.parent = transform;
			if (_compactMode) {
				_coinIcon.transform.localScale = Vector3.one * 0.8f;
			}
			_coinIcon.transform.localPosition = Vector3.zero;
			_coinIcon.lx = _numCoins.lx - _numCoins.stringWidth - _coinIcon.w2 -5;
			UI_Transition_Item.SetPulseAnimation(0.3f, 1.1f, _coinIcon.gameObject);
		} 

		// SET BORDERS
		_h = _coinIcon.h;
		// _w spans from the coin icon's left border to the gem number.
		_w = _numGems.lx - _coinIcon.lBorderLeft;
	}

	/// <summary>
	/// Both colors are reset to white, which drops any red set earlier, and the three positions are
	/// recomputed in the same order used at creation.
	/// </summary>
	public void UpdateCurrency(int inCoins, int inGems) {
		_numGems.setString(inGems.ToString("#,##0"), _compactMode ? "font_OTTTD_subHeading" : "font_OTTTD_heading", Color.white, true);
		_numCoins.setString(inCoins.ToString("#,##0"), _compactMode ? "font_OTTTD_subHeading" : "font_OTTTD_heading", Color.white, true);
		_gemIcon.lx = _numGems.lx - _numGems.stringWidth - _gemIcon.w2 - 5;
		_numCoins.lx = _gemIcon.lx - _gemIcon.w;
		_coinIcon.lx = _numCoins.lx - _numCoins.stringWidth - _coinIcon.w2 -5;
	}


	public void setCoinColor(Color inCoinColor) {
		_numCoins.setColor(inCoinColor);
	}

	public void setGemColor(Color inGemColor) {
		_numGems.setColor(inGemColor);
	}

	public override void Update() {
		base.Update();

	}	
}
