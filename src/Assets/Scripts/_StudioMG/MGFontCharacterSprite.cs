/*
 * an MGBaseObject that carries one MGBitmapFontCharacter record in charData.
 */
using UnityEngine;

public class MGFontCharacterSprite : MGBaseObject
{
	public MGBitmapFontCharacter charData;
}
