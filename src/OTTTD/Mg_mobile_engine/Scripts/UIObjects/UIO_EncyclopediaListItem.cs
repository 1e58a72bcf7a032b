/*
 * A list row for the encyclopedia. InitItem builds a sliced frame 60 high at the given width with
 * the title in upper case, takes the frame's size as its own, and places an icon at its left.
 * ColorItem tints the whole frame.
 */
using UnityEngine;

public class UIO_EncyclopediaListItem : MGBaseObject {
	UIO_SlicedPanel _frame;
	public float anchorY;
	public string itemID;
	public string itemDisplayName;
	public int itemIndex;
	public int itemIntVal;
	
	public UIO_EncyclopediaListItem() 
	{
	}
	
	public void InitItem(float width, string iconName, string title) 
	{
		_frame = _uiScreen.createCustomObject<UIO_SlicedPanel>("Frame");
		_frame.transform.parent = transform;
		_frame.initObject("gFrameFilled", title.ToUpper(), width, 60.0f, OTTTDAssets.gcol_uiTeal, 60.0f, 0, string.Empty);
		_frame.centerTextVertically();
		_w = _frame.w;
		_h = _frame.h;
		
		// Only the empty string falls back to the default icon; a null name is passed on
		// unchanged.
		if (iconName == string.Empty) {
			iconName = "gBtnEncyc";
        }
		
		MGBaseObject winningIcon = _uiScreen.createSpriteNamed(iconName);
		winningIcon.transform.parent = this.transform;
		
		// Scales the icon to the frame height minus 4. For example, a 60-high frame and a 28-high
		// icon give scale 2.
		winningIcon.transform.localScale = Vector3.one * ((_frame.h - 4) / winningIcon.h);
		
		winningIcon.ly = 0;
		winningIcon.lx = -(_frame.w2) + winningIcon.w2 + 2;
	}
	
	public void ColorItem(Color inColor) 
	{
		MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_frame.gameObject, inColor);
	}
}
