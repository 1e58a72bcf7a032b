/*
 * Loads a bitmap font from an XML descriptor with page, common and char elements. The page image
 * becomes a point-filtered texture and an overlay-queue material, and each char becomes an
 * MGBitmapFontCharacter whose UVs and quad come from the MGSpriteData code. Characters are stored
 * per font in an MGFontSheet keyed by character id. Each sheet is keyed by xmlPath, while textures
 * and materials are keyed by image name. The constructor creates the static dictionaries and
 * shader and must run before any static method.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System;

public class MGBitmapFontLoader
{
	static Dictionary<string, Texture> 		fontTextures;
	/// <summary>
	/// Keyed by xmlPath, not image name, so getSpriteForKeycode and GetLineHeight take the same
	/// string that was passed to loadSheet.
	/// </summary>
	static Dictionary<string, MGFontSheet> 	characterSprites;
	static Dictionary<string, Material> 	fontMaterials;

	static string 							texPath;
	static Shader							unlitShader;
	
	// static dictionary of texture and sprites
	public MGBitmapFontLoader()
	{
		// Every font material uses this shader; there is no per-font override.
		unlitShader = Shader.Find("Custom/MGBasic_VColor_TexAlphaMask");
		if (unlitShader == null)
		{
			Debug.LogError("MGBitmapFontLoader > failed to find unlit shader (Unlit/Texture)");
		}
		fontTextures =  new Dictionary<string, Texture>();
		characterSprites = new Dictionary<string, MGFontSheet>();
		fontMaterials = new Dictionary<string, Material>();
	}
	
	public static void loadSheet(string basePath, string xmlPath)
	{
		MGFontSheet currFontSheet = null;
		
		// The sheet is registered before the XML is looked up, so a missing descriptor still
		// leaves an empty sheet under xmlPath. Loading the same xmlPath twice logs an error but
		// refills the existing sheet, replacing characters that share an id.
		if(!characterSprites.ContainsKey(xmlPath))
		{
			currFontSheet = new MGFontSheet();
			characterSprites.Add(xmlPath, currFontSheet);
		}
		else {
			Debug.LogError("duplicate font name > already loaded font called: " + xmlPath);
			currFontSheet = characterSprites[xmlPath];
		}
				
		TextAsset ass = (TextAsset)Resources.Load(basePath+xmlPath, typeof(TextAsset));
		if (ass == null) 
		{
			Debug.Log("failed to find asset: " + xmlPath);
			return;
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(ass.ToString());
		
		// Only the first page is used; its file name up to the first '.' is the texture key.
		texPath = xmlDoc.GetElementsByTagName("page")[0].Attributes.GetNamedItem("file").Value; 
		string[] pathArr = texPath.Split('.');
		string atlasName = pathArr[0];
		
		Texture atlasTex = Resources.Load(basePath + atlasName, typeof(Texture)) as Texture;
		atlasTex.filterMode = FilterMode.Point;
		
		// Starts from the texture's pixel size; scaleW and scaleH override it as the UV divisor
		// for each character's base frame.
		int twid = atlasTex.width;
		int thei = atlasTex.height;
		int lineHeight = 1;

		if (xmlDoc.GetElementsByTagName("common") != null) 
		{
			if (xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("scaleW") != null) 
			{
				twid = int.Parse(xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("scaleW").Value);
			}
			if (xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("scaleH") != null) 
			{
				thei = int.Parse(xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("scaleH").Value);
			}
			if (xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("lineHeight") != null) 
			{
				// Without a lineHeight attribute, LineHeight keeps -1 from the MGFontSheet
				// constructor.
				currFontSheet.LineHeight = int.Parse(xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("lineHeight").Value);
			}
		}

		Material mat = new Material( unlitShader );
		mat.name = "atlas_" + xmlPath;
		mat.SetTexture("_MainTex", atlasTex);
		// Queue 4000 is Unity's Overlay value, so text draws after geometry in lower queues.
		mat.renderQueue = 4000;
		fontMaterials[atlasName] = mat;
		
		if (atlasTex == null)
		{
			Debug.LogError("MGBitmapFontLoader > failed to load atlas texture (filename:" + atlasName + ") referenced in atlas XML: " + xmlPath);
		}
		
		fontTextures[atlasName] = atlasTex;
		
		XmlNodeList ynl = xmlDoc.GetElementsByTagName("char");
		List<MGBitmapFontCharacter> bufferOfFontChars = new List<MGBitmapFontCharacter>();
		
		foreach (XmlNode chnm in ynl)
		{
			MGBitmapFontCharacter newTemplateSprite = new MGBitmapFontCharacter ();
			newTemplateSprite.isBitmapFontCharacter = true;
			// Characters are always treated as double resolution, so every glyph quad is halved.
			newTemplateSprite.is2X = true;
			
			// Extracting Information from XmlNode
			int x = int.Parse(chnm.Attributes.GetNamedItem("x").Value);
			int y = int.Parse(chnm.Attributes.GetNamedItem("y").Value);
			int w = int.Parse(chnm.Attributes.GetNamedItem("width").Value);
			int h = int.Parse(chnm.Attributes.GetNamedItem("height").Value);
			int xoffset = int.Parse(chnm.Attributes.GetNamedItem("xoffset").Value);
			int yoffset = int.Parse(chnm.Attributes.GetNamedItem("yoffset").Value);
			int xadvance = int.Parse(chnm.Attributes.GetNamedItem("xadvance").Value);
			int keyCode = int.Parse(chnm.Attributes.GetNamedItem("id").Value);
			
			// For example, id 65 gives "fontChar_A". ConvertFromUtf32 throws for ids that are not
			// valid code points, such as surrogates.
			string name = "fontChar_"+char.ConvertFromUtf32(keyCode);
			
			// x and y land in ox and oy as the glyph's atlas position. No trim values are passed,
			// so fw stays 0 and glyph quads get no centre offset.
			newTemplateSprite.initCharacterData(name,w,h,x,y,xoffset,yoffset,xadvance,keyCode);
			newTemplateSprite.lineHeight = lineHeight;

			bufferOfFontChars.Add(newTemplateSprite);
		} // foreach

		// Repeats MGAtlasLoader's animation grouping, but extra frames use the texture's own size
		// and no trim values.
		foreach(MGBitmapFontCharacter bfc in bufferOfFontChars)
		{
			int foundID = bfc.spriteName.IndexOf("f0001");
			bool hasAnim = (foundID > 0);
			
			List<MGBitmapFontCharacter> animBuffer = new List<MGBitmapFontCharacter>();
			if (hasAnim)
			{
				string[] animNameBuilder = bfc.spriteName.Split(new string[] {"_f0001"}, StringSplitOptions.None);
				string newAnimName = animNameBuilder[0];
				bfc.spriteName = newAnimName;
				animBuffer = getSpriteDataArrayFromExistingArrayWithNamesMatching(newAnimName, bufferOfFontChars, bfc);
				bfc.prepArraysWithNumFrames(animBuffer.Count+1);
			}
			else
			{
				bfc.prepArraysWithNumFrames(1);
			}
			
			bfc.createBaseRenderDataFromSourceSize(twid, thei);
			
			if (animBuffer.Count > 0)
			{
				int currFrame = 2;
				foreach (MGBitmapFontCharacter animchar in animBuffer)
				{
					if (bfc == animchar) continue;
					bfc.addRenderDataFromSourceWidth(atlasTex.width, atlasTex.height, currFrame, animchar.w, animchar.h, animchar.ox, animchar.oy, 0, 0, 0 ,0);
					currFrame++;
				}

				bfc.totalFrames = animBuffer.Count+1;
			}
			else
			{
				bfc.totalFrames = 1;
			}
			
			bfc.texID = 0;
			bfc.atlasTexName = atlasName;
			
			// Stored by character id; a later char with the same id replaces the earlier one.
			currFontSheet[bfc.keyCode] = bfc;
		}
	}
	
	/// <summary>
	/// Matches characters whose name, up to the first '_', equals inStringMatch exactly, since
	/// equal length plus containment leaves only equality. Names without '_' never match.
	/// </summary>
	public static List<MGBitmapFontCharacter> getSpriteDataArrayFromExistingArrayWithNamesMatching(string inStringMatch, List<MGBitmapFontCharacter> inArray, MGBitmapFontCharacter inBaseExclude)
	{
		List<MGBitmapFontCharacter> spritesWithNameArray = new List<MGBitmapFontCharacter>();
		foreach (MGBitmapFontCharacter ch in inArray)
		{
			if (ch == inBaseExclude) continue;
			
			string spriteName = ch.spriteName;
			string[] subsList = spriteName.Split('_');
			
			if (subsList.Length > 1)
			{ 
				string namePrefix = subsList[0];
				if (namePrefix.Length == inStringMatch.Length && namePrefix.IndexOf (inStringMatch) >= 0)
				{
					spritesWithNameArray.Add(ch);
				}
			}
		}
		
		return spritesWithNameArray;
	}

	public static Material getAtlasMaterialNamed(string inName)
	{
		if (!fontMaterials.ContainsKey(inName) || fontMaterials[inName] == null)
		{
			Debug.Log("MGBitmapFontLoader > no material exists named: " + inName);
			return null;
		}
		
		return fontMaterials[inName];
	}
	
	public static Texture getAtlasTextureNamed(string inName)
	{
		if (!fontTextures.ContainsKey(inName) || fontTextures[inName] == null)
		{
			Debug.Log("MGBitmapFontLoader > no texture exists named: " + inName);
			return null;
		}
		
		return fontTextures[inName];
	}
	
	/// <summary>
	/// Returns null with a log when either the font or the character id is missing. The ContainsKey
	/// check matters because the MGFontSheet indexer would throw.
	/// </summary>
	public static MGBitmapFontCharacter getSpriteForKeycode(int inKeycode, string inFont)
	{
		if (!characterSprites.ContainsKey(inFont))
		{
			Debug.Log("MGBitmapFontLoader > no font exists named: " + inFont);
			return null;
		}
		
		if (!characterSprites[inFont].ContainsKey(inKeycode))
		{
			Debug.Log("MGBitmapFontLoader > no sprite exists for keycode: " + inKeycode);
			return null;
		}
		
		return characterSprites[inFont][inKeycode];
	}
	
	/// <summary>
	/// A result of -1 means the font was never loaded, or its XML had no lineHeight.
	/// </summary>
	public static float GetLineHeight(string inFont)
	{
		if (!characterSprites.ContainsKey(inFont))
		{
			Debug.Log("MGBitmapFontLoader > no font sheet exists for keycode: " + inFont);
			return -1f;
		}
		
		return characterSprites[inFont].LineHeight;
	}
}

/// <summary>
/// Pairs a character dictionary with the font's line height. Its indexer reads the dictionary
/// directly, so a missing id throws KeyNotFoundException.
/// </summary>
public class MGFontSheet
{
	public MGFontSheet()
	{
		FontDictionary = new Dictionary<int, MGBitmapFontCharacter>();
		LineHeight = -1f;
	}

    public MGFontSheet(Dictionary<int, MGBitmapFontCharacter> inDictionary, float inHeight)
    {
        FontDictionary = inDictionary;
        LineHeight = inHeight;
    }

    public Dictionary<int, MGBitmapFontCharacter> FontDictionary { get; set; }
    public float LineHeight { get; set; }

    public MGBitmapFontCharacter this[int i]
    {
        get { return FontDictionary[i]; }
        set { FontDictionary[i] = value; }
    }

    public bool ContainsKey(int key)
    {
        return FontDictionary.ContainsKey(key);
    }
}
