/*
 * Builds one cell of a hero grid on a UI screen: a content container holding a titled frame, with
 * a portrait scaled to the cell height inside it. For a known hero it also adds a class-and-level
 * label. For a dead hero it tints the portrait red, adds a KIA label and, when a callback is
 * given, a revive button. Everything is created in one initGridCell call, and the cell's size is
 * copied from the frame.
 */
using System;
using UnityEngine;

public class UIO_HeroGridCell : MGBaseObject
{
	public enum ENUM_GridCellType {
		grid3x3,
		grid2x3
	}

	public GE_HeroDataFile heroData;
	/// <summary>
	/// Stays -1 when inHero is null or has no datafile, so -1 means an empty cell.
	/// </summary>
	public int heroIndex = -1;

	public MGBaseObject _contentContainer;
	public MGBaseObject _portrait;
	public MGSpriteString heroname;

	private UIO_SlicedPanel _frame;
	private MGSpriteString _heroClass;
	private MGBaseObject _btnRevive;

	public override float w
	{
		get {return _w;}
	}

	public override float h
	{
		get {return _h;}
	}

	public void initGridCell(GE_BaseHero inHero, float inWidth, ENUM_GridCellType inCellType, Action<MGUIInteraction> inReviveCallback)
	{
		heroData = inHero != null ? inHero.datafile : null;
		heroIndex = heroData != null ? heroData.teamIndex : -1;

		_contentContainer = _uiScreen.createCustomObject<MGBaseObject>("heroGridCellContent");
		_contentContainer.transform.parent = transform;
		_contentContainer.LPZ();

		// The two layouts differ only in cell height: grid3x3 gives 132, any other type gives 200.
		float cellHeight = inCellType == ENUM_GridCellType.grid3x3 ? 132.0f : 200.0f;

		// Portrait
		_portrait = _uiScreen.createSpriteNamed(heroData != null ? "gHeroCellPortrait" + MGTools.ToCapitalCase(heroData.heroClass.ToString()) : "gHeroCellPortraitUnknown");
		// Guards the division below. The portrait is scaled so its height becomes cellHeight minus
		// 4: a 64-high sprite in a 3x3 cell gives 128 / 64 = 2.
		if (_portrait.baseH > 0)
		{
			_portrait.transform.localScale = Vector3.one * ((cellHeight - 4.0f) / _portrait.baseH);
		}

		// Frame, titled with the hero's name
		_frame = _uiScreen.createCustomObject<UIO_SlicedPanel>("heroGridCellFrame");
		_frame.initObject("gFrameWithThinTitle", heroData != null ? heroData.heroName.ToUpper() : string.Empty, inWidth, cellHeight, OTTTDAssets.gcol_btnBlue, _portrait.w, 0, string.Empty);
		_frame.transform.parent = _contentContainer.transform;
		_frame.LPZ();

		// The cell reports the frame's size, so a grid laying out cells uses the frame's measured
		// width and height.
		w = _frame.w;
		h = _frame.h;

		heroname = _frame.objTitle;

		_portrait.transform.parent = _frame.transform;
		_portrait.LPZ();
		// The portrait's centre sits half its width plus 2 inside the frame's left border, so its
		// left edge clears the border by 2.
		_portrait.lx = _frame.lBorderLeft + _portrait.w2 + 2;
		_portrait.ly = 0;
		_portrait.lz = -1;

		// An empty cell ends here with only the unknown portrait and a frame with an empty title.
		if (heroData == null)
		{
			return;
		}

		// Class and level
		_heroClass = _uiScreen.createCustomObject<MGSpriteString>("heroClass");
		_heroClass.transform.parent = _frame.transform;
		_heroClass.LPZ();
		_heroClass.alignment = MGSpriteString.stringAlignment.left;
		_heroClass.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
		// The label has two lines: the upper-cased class, then "LVL" and the level.
		_heroClass.setString(heroData.heroClass.ToString().ToUpper() + "\nLVL " + heroData.HeroLevel, "font_OTTTD_body", OTTTDAssets.gcol_btnBlue);
		_heroClass.lx = _portrait.lBorderRight + 15;
		_heroClass.ly = 0;
		_heroClass.lz = -1;

		if (heroData.IsDead)
		{
			MGMeshUtil.setMeshColorOnGameObject(_portrait.gameObject, OTTTDAssets.gcol_healthRed);

			MGSpriteString kia = _uiScreen.createCustomObject<MGSpriteString>("kiaLabel");
			kia.transform.parent = _frame.transform;
			kia.LPZ();
			kia.alignment = MGSpriteString.stringAlignment.right;
			kia.setString("KIA", "font_OTTTD_heading", OTTTDAssets.gcol_healthRed);
			// The label's x is taken from the frame's half-width less the label's width less 10,
			// which keeps it at the frame's right side.
			kia.lx = _frame.w2 - kia.w - 10;
			kia.ly = 0;
			kia.lz = -1;

			// Revive for gems
			if (inReviveCallback != null)
			{
				_btnRevive = _uiScreen.createFittedLabeledRectangularBtn("REVIVE: " + heroData.GetReviveCost(), OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _frame, true, _uiScreen._innerPaddingSide, 0.75f, string.Empty, string.Empty);
				_btnRevive.transform.parent = _frame.transform;
				_btnRevive.LPZ();
				_btnRevive.lx = _frame.w2 - _btnRevive.w2 - 5.0f;
				// The button goes in the frame's bottom-right corner, 5 units in from each edge.
				// Its z of -2 puts it in front of the children placed at -1.
				_btnRevive.ly = -_frame.h2 + _btnRevive.h2 + 5.0f;
				_btnRevive.lz = -2;
				// The hero's name and team index are passed along with the callback when the
				// button's interaction is set.
				_uiScreen.setObjectInteraction(_btnRevive, MGUIInteraction.interactionPhase.all, inReviveCallback, OTTTDAssets.sfx.sfx_uiPositive, 1f, heroData.heroName, heroIndex);
			}
		}
	}
}
