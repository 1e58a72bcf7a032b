using UnityEngine;

// sprite data object used in game engine sheet, atlas system
public class MGBitmapFontCharacter : MGSpriteData
{
	public float xOffset;
	public float yOffset;
	public float lineHeight;
	public float xAdvance;
	public int keyCode;
	
	public MGBitmapFontCharacter()
	{
	}
	
	/// <summary>
	/// fw, fh, fx and fy stay 0, so render data for a character gets no trim offset.
	/// </summary>
	public void initCharacterData(string inSpriteName, int inW, int inH, int inOX, int inOY, int inXoffset, int inYoffset, int inXAdvance, int inKeyCode)
	{
		w = inW;
		h = inH;
		
		ox = inOX;
		oy = inOY;
		
		xOffset = inXoffset;
		yOffset = inYoffset;
		xAdvance = inXAdvance;
		
		spriteName = inSpriteName;
		keyCode = inKeyCode;
		totalFrames = 1; // there is no animation tags in the atlas system
	}
}
