/*
 * Holds one row of glyph sprites as children of this object and tracks the row's width and
 * vertical extents. SetCharacter adds a sprite, parents and positions it, and then calls
 * CalcDimensions. clearCharacters removes sprites from the end and either destroys them or leaves
 * them alive for another line to take over. The horizontal borders come from the first and last
 * sprite, and the vertical ones from the stored extents.
 */
using UnityEngine;
using System.Collections.Generic;


public class MGSpriteStringLine : MGBaseObject
{
    /// <summary>
    //  storage for characters
    /// </summary>
    private List<MGFontCharacterSprite> _characters;

    /// <summary>
    /// Distance from the first sprite's local left border to the last sprite's local right border,
    /// before this object's scale is applied.
    /// </summary>
    private float _stringWidth = 0;

    /// <summary>
    /// Widened by each added sprite's world top and bottom; removing sprites leaves these values
    /// unchanged.
    /// </summary>
    private float _fieldTop    = float.MinValue;
    private float _fieldBottom = float.MaxValue;
   
    public float stringWidth
    {
        get { return _stringWidth * transform.localScale.x; }
    }

    public float stringHeight
    {
        get { return fieldHeight * transform.localScale.y; }
    }

    public float fieldHeight
    {
        get { return _fieldTop - _fieldBottom; }
    }


    public override float w
    {
        get {   return stringWidth;   }
    }
    
    public override float h
    {
        get {   return fieldHeight;  }
    }

    
    public int CharacterCount {
        get { return _characters == null ? 0 : _characters.Count; }
    }


    public override float borderLeft
    {
        get { return _characters.Count == 0 ? 0 : _characters[0].borderLeft; }
    }

    public override float borderRight
    {
        get { return _characters.Count == 0 ? 0 : _characters[_characters.Count-1].borderRight; }        
    }

    public override float lBorderLeft
    {
        get { return _characters.Count == 0 ? 0 : _characters[0].lBorderLeft; }
    }

    public override float lBorderRight
    {
        get { return _characters.Count == 0 ? 0 : _characters[_characters.Count-1].lBorderRight; }
    }

    public override float borderTop
    {
        // Vertical borders are centered on this object's y, with half the extent above and half
        // below.
        get { return transform.position.y + fieldHeight * 0.5f; }
    }

    public override float lBorderTop
    {
        get { return transform.localPosition.y + stringHeight * 0.5f; }
    }

    public override float borderBottom
    {
        get { return transform.position.y - fieldHeight * 0.5f; }
    }

    public override float lBorderBottom
    {
        get { return transform.localPosition.y - stringHeight * 0.5f; }
    }
    
    public MGFontCharacterSprite GetChar(int index)
    {
        if(_characters == null || index < 0 || index >= _characters.Count)
            return null;
        return _characters[index];
    }

    public MGFontCharacterSprite GetLast
    {
        get
        {
            if(_characters == null || _characters.Count == 0)
                return null;
            return _characters[_characters.Count-1];
        }
    }

    public void clearString()
    {
        clearCharacters (0, true);
    }

    public override void destruct()
    {
        clearString();
        base.destruct();
    }

    /// <summary>
    /// Walks from the end down to startIndex so that removals don't shift indices still to be
    /// visited; a startIndex at or past the count removes nothing. With destruct false the sprites
    /// stay alive, which is how a wrapped word moves to the next line. Width is then recomputed
    /// from the remaining ends, or set to 0 if none remain.
    /// </summary>
    public void clearCharacters(int startIndex, bool destruct = true)
    {
        if(_characters == null)
            return;
        if(_characters.Count > 0)
        {
            for(int i = _characters.Count - 1; i >= startIndex; i--)
            {
                if(_characters[i] != null && destruct)
                    _characters[i].destruct();
                _characters.RemoveAt(i);
            }
        }

        if(_characters.Count > 0)
            CalcDimensions(null);
        else
            _stringWidth = 0f;
    }

    public void setColor(Color inColor)
    {
        for(int i = 0; i < _characters.Count; i++)
            MGMeshUtil.setMeshColorOnGameObject(_characters[i].gameObject, inColor);
    }

    public void SetCharacter( MGFontCharacterSprite inChar, float xOffset, float yOffset)
    {
        if(_characters == null)
            _characters = new List<MGFontCharacterSprite>();

        _characters.Add(inChar);

        inChar.transform.parent     = transform;
        inChar.transform.localScale = Vector3.one;
        inChar.LPZ();
        inChar.lx = xOffset + inChar.w2;
        // Vertical placement combines the caller's offset, 0.33 of the font's line height, minus
        // half the glyph's own yOffset and half of h.
        inChar.ly = yOffset + inChar.charData.lineHeight * 0.33f - inChar.charData.yOffset * 0.5f - inChar.h/2;
        CalcDimensions(inChar);
    }

    public void CalcDimensions(MGFontCharacterSprite inChar)
    {
        // Needs at least one sprite. Width is recomputed from both ends on every call, while the
        // extents only widen and only when a sprite is passed, so a null argument updates the
        // width alone.
        _stringWidth = _characters[_characters.Count-1].lBorderRight - _characters[0].lBorderLeft;
        if(inChar != null)
        {
            if(inChar.borderTop > _fieldTop)
                _fieldTop = inChar.borderTop;
            if(inChar.borderBottom < _fieldBottom)
                _fieldBottom = inChar.borderBottom;
        }
    }

    public override bool visible
    {
        get
        {
            if(_characters == null || _characters.Count == 0)
                return false;
            return _characters[0].visible;
        }
        set
        {
            if(_characters == null || _characters.Count == 0)
                return;
            for(int i = 0; i < _characters.Count; i++)
                _characters[i].visible = value;
        }
    }
}
