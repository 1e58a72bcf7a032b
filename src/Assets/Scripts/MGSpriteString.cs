/*
 * Builds a block of text from bitmap-font glyph sprites and lays it out as child line objects.
 * setString first rewrites the input with the two static replacement tables and destroys the old
 * lines. It then walks the text one code point at a time, handing each glyph sprite to the current
 * MGSpriteStringLine at a pen position. When a line grows past lineWidth, it moves the current
 * word onto a new line. A second pass shifts every line for the chosen alignment and records the
 * field's top and bottom from the first and last line, which the size and border properties then
 * read.
 */
using UnityEngine;
using System.Collections.Generic;

public class MGSpriteString : MGBaseObject
{
    public enum stringAlignment
    {
        left,
        center,
        right
    }

    public enum stringVerticalAlignment
    {
        top,
        center,
        bottom
    }

    /// <summary>
    /// Shared by every instance: a string that starts with a key has that prefix swapped for the
    /// value. These run after replacements, in dictionary order, so one pair's output can be
    /// matched by the next.
    /// </summary>
    public static Dictionary<string, string> frontReplacements = new Dictionary<string, string>();
    /// <summary>
    /// Shared by every instance: every occurrence of each key is replaced in any string passed to
    /// setString.
    /// </summary>
    public static Dictionary<string, string> replacements      = new Dictionary<string, string>();

    /// <summary>
    //  storage for characters
    /// </summary>
    private List<MGSpriteStringLine> _lines;
    
    public stringAlignment           alignment      = stringAlignment.left;
    public stringVerticalAlignment   vertAlignment  = stringVerticalAlignment.top;

    /// <summary>
    /// Pen position along the current line. Each glyph advances it by its w plus 2, and each space
    /// by 0.6 of the font's xAdvance. It returns to 0 on every new line.
    /// </summary>
    private float _xStack = 0;
    /// <summary>
    /// Drops by _stringHeight + 1 for each new line, so it ends at the last line's offset, for
    /// example -22 for three lines when _stringHeight is 10.
    /// </summary>
    private float _yStack = 0;
    private float _yOffset = 0;

    private int   _currentLine        = -1;
    /// <summary>
    /// Index of the widest line, chosen after layout and read by stringWidth and the horizontal
    /// border properties.
    /// </summary>
    private int   longestLine         = 0;
    private float _stringHeight       = 0;
    private float _characterHeight    = 0;   // highest character in the string
    
    /// <summary>
    /// Extreme sentinels until setString finishes; after that they hold the first line's top and
    /// the last line's bottom as offsets from this object's y.
    /// </summary>
    private float _fieldTop    = float.MinValue;
    private float _fieldBottom = float.MaxValue;
    /// <summary>
    /// Compared against each line's width after every glyph; the float.MaxValue default means text
    /// never wraps.
    /// </summary>
    public float lineWidth = float.MaxValue;

    private bool  _hasStringDisplayed = false;
    private string _currentString     = string.Empty;

    public float stringWidth
    {
        get
        {
            if(_lines == null)
                return 0;
            return _lines.Count == 0 ? 0 : _lines[longestLine].stringWidth * transform.localScale.x;
        }
    }

    public float stringHeight
    {
        get { return _stringHeight * transform.localScale.y; }
    }

    public float characterHeight
    {
        get { return _characterHeight; }
    }

    public float fieldHeight
    {
        get { return _fieldTop - _fieldBottom; }
    }


    public override float w
    {
        get
        {
            return stringWidth;
        }
    }
    
    public override float h
    {
        get
        {
            return fieldHeight;
        }
    }

    public float ystack
    {
        get { return _yStack; }
    }

    public override float borderLeft
    {
        get { return _lines.Count == 0 ? 0 : _lines[longestLine].borderLeft; }
    }

    public override float borderRight
    {
        get { return _lines.Count == 0 ? 0 : _lines[longestLine].borderRight; }        
    }

    public override float lBorderLeft
    {
        get { return _lines.Count == 0 ? 0 : _lines[longestLine].lBorderLeft; }
    }

    public override float lBorderRight
    {
        get { return _lines.Count == 0 ? 0 : _lines[longestLine].lBorderRight; }
    }

    public override float borderTop
    {
        get { return transform.position.y + _fieldTop; }
    }

    public override float lBorderTop
    {
        get { return transform.localPosition.y + _fieldTop; }
    }

    public override float borderBottom
    {
        get { return transform.position.y + _fieldBottom; }
    }

    public override float lBorderBottom
    {
        get { return transform.localPosition.y + _fieldBottom; }
    }

    public void clearString()
    {
        clearCharacters(0);
        _currentString = string.Empty;
        _hasStringDisplayed = false;
    }

    /// <summary>
    /// Destroys and removes lines from the end back to startIndex, so removing by index never
    /// shifts a line still to be visited.
    /// </summary>
    private void clearCharacters(int startIndex)
    {
        if(!_hasStringDisplayed)
            return;

        if(_lines.Count > 0)
        {
            for(int i = _lines.Count - 1; i >= startIndex; i--)
            {
                if(_lines[i] != null)
                    _lines[i].destruct();
                _lines.RemoveAt(i);
            }
        }
    }

    public string currentString
    {
        get { return _currentString; }
    }

    public void setColor( Color inColor )
    {
        for(int i = 0; i < _lines.Count; i++)
            _lines[i].setColor(inColor);
    }

    /// <summary>
    //  create the actual string
    /// </summary>
    public void setString(string inString, string inFont, Color inColor, bool destroyAllOldChars = true)
    {       
        // The stored text already has replacements applied, so a rebuild is skipped only when the
        // raw input equals that stored result.
        if(_currentString == inString)
            return;
            
        if(replacements.Count > 0)
        {
            foreach(KeyValuePair<string,string> pair in replacements)
                inString = inString.Replace(pair.Key,pair.Value);
        }

        if(frontReplacements.Count > 0)
        {
            foreach(KeyValuePair<string,string> pair in frontReplacements)
            {
                // The length check keeps Substring in range: with key "ab" and value "X", "abc"
                // becomes "Xc" and "a" is left alone.
                if(inString.Length >= pair.Key.Length && inString.Substring(0,pair.Key.Length) == pair.Key)
                    inString = pair.Value + inString.Substring(pair.Key.Length,inString.Length-pair.Key.Length);
            }
        }


        _fieldTop    = float.MinValue;
        _fieldBottom = float.MaxValue;

        _stringHeight = MGBitmapFontLoader.GetLineHeight(inFont) * 0.5f;
        _yOffset = MGBitmapFontLoader.GetLineHeight(inFont) * 0.3f;

        if(_stringHeight == -1)
            Debug.LogError("String height could not be obtained for the font: " + inFont);

        _xStack = 0;
        _yStack = 0;

        // Later calls destroy the previous lines and their glyphs through clearString, which also
        // resets _currentString and _hasStringDisplayed before they are set again below.
        if(_lines == null)
        {
            _lines = new List<MGSpriteStringLine>();
        }
        else
        {
            clearString();
        }

        _currentLine = -1;
        AddLine();

        _currentString = inString;
        _hasStringDisplayed = true;

        int lineStart = -1;

        for(int i = 0; i < inString.Length; i++)
        {
            // A surrogate pair is read as one two-unit string, so ConvertToUtf32 yields the full
            // code point for the font lookup; i then skips the second unit.
            string s = System.Char.IsSurrogatePair(inString, i) ? inString.Substring(i, 2) : inString[i].ToString();
            int keyCode = System.Char.ConvertToUtf32(s,0);
            if(s.Length == 2)
                i++;

            if(s == "\n")
            {
                // A newline at index 0 adds no line. Any later newline, even one right after
                // another, starts a new line, so "a\n\nb" gives three lines with an empty middle
                // one.
                if(i != 0)
                {
                    _xStack = 0;
                    _yStack -= _stringHeight + 1;
                    lineStart = -1;
                    AddLine();
                }
            }
            else if(s == " ")
            {
                // A space at index 0 adds no indent. Later spaces advance the pen without creating
                // a sprite and end the current word, so a wrap moves only the word that follows.
                if(i != 0)
                {
                    MGBitmapFontCharacter c = MGBitmapFontLoader.getSpriteForKeycode(keyCode,inFont);
                    _xStack += c.xAdvance * 0.6f;
                    lineStart = -1;
                }
            }
            else if(MGBitmapFontLoader.getSpriteForKeycode(keyCode,inFont) != null) 
            {
                MGFontCharacterSprite letter = null;
                letter = _parentSystem.createFontCharacterFromKeycode(keyCode,inFont);
                if(letter != null)
                {
                    MGMeshUtil.setMeshColorOnGameObject( letter.gameObject, inColor);
                    _lines[_currentLine].SetCharacter(letter, _xStack, _yOffset);

                    _xStack += letter.w + 2;

                    if(lineStart == -1)
                        lineStart = _lines[_currentLine].CharacterCount - 1;
                    
                    // Wraps the word: a new line is added below, sprites from lineStart onward are
                    // re-placed on it from x 0, and they are then dropped from the previous line
                    // without being destroyed. For example, with lineWidth 100 and "ab cd"
                    // reaching 110 at d, lineStart is 2, so c and d move and a and b stay.
                    if(_lines[_currentLine].stringWidth > lineWidth)
                    {
                        _yStack -= _stringHeight+1;
                        _xStack = 0;
                        AddLine();
                        for(int l = lineStart; l < _lines[_currentLine - 1].CharacterCount; l++)
                        {
                            letter = _lines[_currentLine - 1].GetChar(l);
                            _lines[_currentLine].SetCharacter(letter, _xStack, _yOffset);
                            _xStack += letter.w + 2;
                        }
                        _lines[_currentLine - 1].clearCharacters(lineStart, false);
                        lineStart = -1;
                    }
                }
                else
                {
                    Debug.Log("No font character exists: " + s);
                }
            }
        }

        for(int i = 0; i < _lines.Count; i++)
        {
            MGSpriteStringLine l = _lines[i];

            // The range check replaces an index left from an earlier string with more lines; the
            // strict greater-than keeps the first of equally wide lines.
            if(longestLine >= _lines.Count || l.stringWidth > _lines[longestLine].stringWidth)
                longestLine = i;
            
            switch(alignment)
            {
                case stringAlignment.left:
                    break;
                case stringAlignment.center:
                    l.lx -= l.stringWidth * 0.5f;
                    break;
                case stringAlignment.right:
                    l.lx -= l.stringWidth;
                    break;
                default:
                    Debug.Log("### WARNING: no string alignment specified (" + name + ")");
                    break;
            }

            // _yStack now holds the last line's offset, so center shifts each line by half of it
            // and bottom by all of it. Lines with ly 0, -11 and -22 become 11, 0, -11 under center
            // and 22, 11, 0 under bottom.
            switch(vertAlignment)
            {
                case stringVerticalAlignment.top:
                    break;
                case stringVerticalAlignment.center:
                    l.ly -= ystack * 0.5f;
                    break;
                case stringVerticalAlignment.bottom:
                    l.ly -= ystack;
                    break;
                default:
                    Debug.Log("### WARNING: no string alignment specified (" + name + ")");
                    break;
            }
        }
        
        if(_lines.Count != 0)
        {
            _fieldTop    = _lines[0].lBorderTop;
            _fieldBottom = _lines[_lines.Count-1].lBorderBottom;
        }
    }

    /// <summary>
    /// Creates a line through the parent system, makes it current and parents it here. ly takes the
    /// current _yStack, so callers lower _yStack before calling. The scale is reset to one so line
    /// widths stay in this object's units.
    /// </summary>
    private void AddLine()
    {
        _lines.Add( _parentSystem.createCustomObject<MGSpriteStringLine>("Line" + _lines.Count) );
        _currentLine++;
        _lines[_currentLine].transform.parent = transform;
        _lines[_currentLine].LPZ();
        _lines[_currentLine].ly = ystack;
        _lines[_currentLine].transform.localScale = Vector3.one;
    }

    /// <summary>
    //  shows a number clamped to the given range
    /// </summary>
    public void SetDigitSequence(float inValue, string inFont, Color inColor, int min = 0, int max = 9999)
    {
        // Clamps, then truncates toward zero: with the defaults, 12.7 shows "12", -3 shows "0" and
        // 12345 shows "9999".
        setString( ((int)Mathf.Clamp(inValue, min, max)).ToString(), inFont, inColor, false );
    }

    public override bool visible
    {
        get
        {
            if(_lines == null || _lines.Count == 0)
                return false;
            return _lines[0].visible;
        }
        set
        {
            if(_lines == null || _lines.Count == 0)
                return;
            for(int i = 0; i < _lines.Count; i++)
                _lines[i].visible = value;
        }
    }
}
