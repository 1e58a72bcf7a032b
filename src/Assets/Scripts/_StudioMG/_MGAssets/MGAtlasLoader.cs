/*
 * Builds a global sprite registry from texture-atlas XML. loadSheet reads a TextureAtlas
 * descriptor (the @2x variant on tall HD screens), loads the referenced image into a
 * point-filtered texture and material, turns every SubTexture into an MGSpriteData, and folds
 * names ending in _f0001, _f0002… into one multi-frame sprite. Textures, materials and sprites
 * live in static dictionaries keyed by image name or sprite name; the getters read them and
 * unloadSheet clears them per atlas. The instance constructor creates those dictionaries and the
 * default shader, so it must run once before any static call, and a second instance empties every
 * registry.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System;

public class MGAtlasLoader
{
	/// <summary>
	/// Keyed by the atlas image name without extension, e.g. "ui_atlas" for imagePath
	/// "ui_atlas.png"; atlasMaterials and each sprite's atlasTexName use the same key.
	/// </summary>
	static Dictionary<string, Texture> 		atlasTextures;
	/// <summary>
	/// Keyed by the short sprite name: the last '/' segment, with "_f0001" removed for animations.
	/// A later atlas with the same name replaces the entry.
	/// </summary>
	static Dictionary<string, MGSpriteData> templateSprites;
	static Dictionary<string, Material> 	atlasMaterials;

	/// <summary>
	/// Holds the imagePath of the most recently parsed XML; loadSheet reads it again for the
	/// duplicate-sprite warning.
	/// </summary>
	static string 							texPath;
	static Shader							unlitShader;
	
	// static dictionary of texture and sprites
	public MGAtlasLoader()
	{
		// Every atlas loaded without a custom shader name uses the shader found here.
		unlitShader = Shader.Find("spriteAtlasTransparent");
		if (!unlitShader)
		{
			Debug.LogError("MGAtlasLoader > failed to find unlit shader (Unlit/Texture)");
		}

        // Replacing the dictionaries drops every atlas and sprite registered so far.
        atlasTextures = new Dictionary<string, Texture>();
        templateSprites = new Dictionary<string, MGSpriteData>();
        atlasMaterials = new Dictionary<string, Material>();
	}
	
	public static void loadSheet(string basePath, string xmlPath, bool enable2X, string inCustomShader = "")
	{
		string twoXAppend = string.Empty;
		bool is2XResolution = false;
		
		// The @2x descriptor is chosen only when all three hold: the screen is taller than 750
		// pixels, the device is flagged HD, and the caller allows it. For example, a 768-high HD
		// screen with enable2X loads "hud@2x" for xmlPath "hud".
		if(Screen.height > 750 && MGDeviceData.isHD && enable2X){ // no 2x assets on standard def
			twoXAppend = "@2x"; is2XResolution = true;
		} else{
		}

		// A missing descriptor only logs and returns, leaving every registry untouched.
		TextAsset ass = (TextAsset)Resources.Load(basePath+xmlPath+twoXAppend, typeof(TextAsset));
		if (ass == null) 
		{
			Debug.Log("failed to find asset: " + xmlPath+twoXAppend);
			return;
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(ass.ToString());
		
		// The atlas key is the text before the first '.', so "ui.main.png" becomes "ui".
		texPath = xmlDoc.GetElementsByTagName("TextureAtlas")[0].Attributes.GetNamedItem("imagePath").Value;			   
		string[] pathArr = texPath.Split('.');
		string atlasName = pathArr[0];
		
		// An atlas whose key already has a material counts as loaded. Repeat calls, or another XML
		// pointing at the same image, add no sprites.
		if(atlasMaterials.ContainsKey(atlasName)){
			return;
		}
		
		Texture atlasTex = Resources.Load(basePath + atlasName, typeof(Texture)) as Texture;
		// Point filtering keeps pixel edges sharp when sprites are scaled.
		atlasTex.filterMode = FilterMode.Point;
		
		Shader unlitNormals = unlitShader;
		if (inCustomShader != string.Empty)
		{
			unlitNormals = Shader.Find(inCustomShader);
			
			if (!unlitNormals)
			{
				Debug.LogError("MGAtlasLoader > failed to find unlit shader " + inCustomShader);
			}
		}
		
		Material mat = new Material( unlitNormals );
		mat.name = "atlas_" + atlasTex;
		mat.SetTexture("_MainTex", atlasTex);
		
		atlasMaterials[atlasName] = mat;
		
		if (atlasTex == null)
		{
			Debug.LogError("MGAtlasLoader > failed to load atlas texture (filename:" + atlasName + ") referenced in atlas XML: " + xmlPath);
		}
		
		atlasTextures[atlasName] = atlasTex;
		
		// Every SubTexture is parsed into a buffer first, because the animation grouping below
		// must see all frames of a sequence before building any of them.
		XmlNodeList ynl = xmlDoc.GetElementsByTagName("SubTexture");
		List<MGSpriteData> bufferOfSprites = new List<MGSpriteData>();
		
		foreach (XmlNode chnm in ynl)
		{
			MGSpriteData newTemplateSprite = new MGSpriteData ();
			
			//Extracting Size and name
			string spriteName = chnm.Attributes.GetNamedItem("name").Value;
			// Folder prefixes are dropped: "enemies/bat_f0001" is stored as "bat_f0001".
			string[] nameArr = spriteName.Split('/');
			if (nameArr.Length > 1)
			{ 
				spriteName = nameArr[nameArr.Length-1];
			}
			
			//Make frame from SubTexture
			int x = int.Parse(chnm.Attributes.GetNamedItem("x").Value);
			int y = int.Parse(chnm.Attributes.GetNamedItem("y").Value);
			int w = int.Parse(chnm.Attributes.GetNamedItem("width").Value);
			int h = int.Parse(chnm.Attributes.GetNamedItem("height").Value);
			
			int fx = 0;
			int fy = 0;
			int fw = 0;
			int fh = 0;
			
			// The frame attributes are optional and default to 0. A frameWidth of 0 later means
			// the sprite is untrimmed and gets no centre offset.
			if (chnm.Attributes.GetNamedItem("frameX") != null) 
			{
				fx = int.Parse(chnm.Attributes.GetNamedItem("frameX").Value);
			}
			
			if (chnm.Attributes.GetNamedItem("frameY") != null) 
			{
				fy = int.Parse(chnm.Attributes.GetNamedItem("frameY").Value);
			}
			
			if (chnm.Attributes.GetNamedItem("frameWidth") != null) 
			{
				fw = int.Parse(chnm.Attributes.GetNamedItem("frameWidth").Value);
			}
			
			if (chnm.Attributes.GetNamedItem("frameHeight") != null) 
			{
				fh = int.Parse(chnm.Attributes.GetNamedItem("frameHeight").Value);
			}

			// This must be set before render data is built, since addRenderDataFromSourceWidth
			// reads is2X to scale the quad.
			newTemplateSprite.is2X = is2XResolution;			
			newTemplateSprite.initData(spriteName, w, h, x, y, fw, fh, fx, fy);
			bufferOfSprites.Add(newTemplateSprite);
		} // foreach

		foreach(MGSpriteData bfc in bufferOfSprites)
		{
			// A sprite starts an animation when "f0001" appears after its first character. For
			// example, "bat_f0001" is renamed "bat", and every other buffered entry named
			// "bat_f<number>" becomes a later frame.
			int foundID = bfc.spriteName.IndexOf("f0001");
			bool hasAnim = (foundID > 0);
			
			List<MGSpriteData> animBuffer = new List<MGSpriteData>();
			if (hasAnim)
			{
				string[] animNameBuilder = bfc.spriteName.Split(new string[] {"_f0001"}, StringSplitOptions.None);
				string newAnimName = animNameBuilder[0];
				bfc.spriteName = newAnimName;
				animBuffer = getSpriteDataArrayFromExistingArrayWithNamesMatching(newAnimName, bufferOfSprites, bfc);
				// One slot for the base frame plus one per matched frame, so bat_f0002 and
				// bat_f0003 give 3 slots. This must come before any add call, because the add
				// calls write into these arrays.
				bfc.prepArraysWithNumFrames(animBuffer.Count+1);
			}
			else
			{
				bfc.prepArraysWithNumFrames(1);
			}
			
			// Frame 1 always comes from the sprite's own rectangle, with the atlas pixel size as
			// the UV divisor.
			bfc.createBaseRenderDataFromSourceSize((int)((float)atlasTex.width/1f), (int)((float)atlasTex.height/1f));
			
			if (animBuffer.Count > 0)
			{
				// Matched frames fill slots 2, 3, … in the order they appeared in the XML, not by
				// their parsed frame numbers.
				int currFrame = 2;
				foreach (MGSpriteData animchar in animBuffer)
				{
					if (bfc == animchar) continue;
					bfc.addRenderDataFromSourceWidth(atlasTex.width, atlasTex.height, currFrame, animchar.w, animchar.h, animchar.ox, animchar.oy, animchar.fw, animchar.fh, animchar.fx, animchar.fy);
					currFrame++;
				}
				
				bfc.totalFrames = animBuffer.Count+1;
			}
			else
			{
				bfc.totalFrames = 1;
			}
			
			// Every buffered entry passes through here, so frame sprites such as "bat_f0002" are
			// also registered on their own as one-frame sprites.
			bfc.texID = 0;
			bfc.atlasTexName = atlasName;
			// A duplicate name only warns; the newer sprite overwrites the older one in
			// templateSprites.
			if (templateSprites.ContainsKey(bfc.spriteName))
			{
				Debug.LogWarning("more than one sprite was loaded with the name: " + bfc.spriteName + " newAtlas: " + texPath + " oldAtlas: " + templateSprites[bfc.spriteName].atlasTexName);
			}
			
			templateSprites[bfc.spriteName] = (bfc);
		}
	}

	
	/// <summary>
	/// Resolves the descriptor exactly as loadSheet does, so the same basePath, xmlPath and
	/// enable2X must be passed to reach the same atlas key.
	/// </summary>
	public static void unloadSheet(string basePath, string xmlPath, bool enable2X)
	{
		string twoXAppend = string.Empty;
		if(Screen.height > 750 && MGDeviceData.isHD && enable2X){
			twoXAppend = "@2x";
		}
		
		TextAsset ass = (TextAsset)Resources.Load(basePath+xmlPath+twoXAppend, typeof(TextAsset));
		if (ass == null) 
		{
			Debug.Log("failed to find asset: " + xmlPath+twoXAppend);
			return;
		}

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(ass.ToString());

		texPath = xmlDoc.GetElementsByTagName("TextureAtlas")[0].Attributes.GetNamedItem("imagePath").Value;			   
		string[] pathArr = texPath.Split('.');
		string atlasName = pathArr[0];

		// check validity of request(if mat exists)
		if(!atlasMaterials.ContainsKey(atlasName))
		{
			Debug.LogError("atlasMaterials does not contain key: " + atlasName);
			return;
		}
		// unload resources from memory
		Resources.UnloadAsset(atlasTextures[atlasName]);
		
		// After the texture is unloaded, both entries are cleared and removed, so the getters
		// report the atlas as missing.
		atlasMaterials[atlasName] = null;
		atlasTextures[atlasName] = null;
		
		atlasMaterials.Remove(atlasName); 
		atlasTextures.Remove(atlasName); 
		
		// remove references to sprites using this atlasTex
		List<string> spritesToDelete = new List<string>();
		// Names are collected first because a Dictionary cannot be changed while it is being
		// enumerated. Every sprite whose atlasTexName is this atlas is then removed.
		foreach(KeyValuePair<string,MGSpriteData> i in templateSprites)
		{
			if (i.Value.atlasTexName == atlasName)
			{
				spritesToDelete.Add(i.Value.spriteName);
			}
		}
		
		for (int x = 0; x < spritesToDelete.Count; x++)
		{
			templateSprites[spritesToDelete[x]] = null;
			templateSprites.Remove(spritesToDelete[x]);
		}
	}
	

	/// <summary>
	/// Returns every sprite except inBaseExclude whose name is inStringMatch followed by "_f" and
	/// an integer, splitting at the last "_f". For "bat", "bat_f0002" matches, but "bat_fly" and
	/// "bat_big_f0002" do not.
	/// </summary>
	public static List<MGSpriteData> getSpriteDataArrayFromExistingArrayWithNamesMatching(string inStringMatch, List<MGSpriteData> inArray, MGSpriteData inBaseExclude)
	{
		List<MGSpriteData> spritesWithNameArray = new List<MGSpriteData>();
		foreach (MGSpriteData ch in inArray)
		{
			if (ch == inBaseExclude) continue;
			
			string spriteName = ch.spriteName;
			int splitID = spriteName.LastIndexOf("_f");
			
			if (splitID > 0)
			{ 
				string namePrefix = spriteName.Substring(0, splitID);
				int frameNo;
				if (namePrefix == inStringMatch && int.TryParse(spriteName.Substring(splitID + 2), out frameNo))
				{
					spritesWithNameArray.Add(ch);
				}
			}
		}
		
		return spritesWithNameArray;
	}
	
	/// <summary>
	/// A missing key and a null-valued entry both warn and return null.
	/// </summary>
	public static Material getAtlasMaterialNamed(string inName)
	{
		if (!atlasMaterials.ContainsKey(inName) || atlasMaterials[inName] == null)
		{
			MGLog.Warn("MGAtlasLoader > no material exists named: " + inName);
			return null;
		}
		
		return atlasMaterials[inName];
	}
	
	/// <summary>
	/// Same rule as the material lookup: a missing or null entry warns and returns null.
	/// </summary>
	public static Texture getAtlasTextureNamed(string inName)
	{
		if (!atlasTextures.ContainsKey(inName) || atlasTextures[inName] == null)
		{
			MGLog.Warn("MGAtlasLoader > no texture exists named: " + inName);
			return null;
		}
		
		return atlasTextures[inName];
	}
	
	/// <summary>
	/// Unlike getSpriteNamed, this check logs nothing.
	/// </summary>
	public static bool checkSpriteExists(string inName)
	{
		return templateSprites.ContainsKey(inName);
	}
	
	public static MGSpriteData getSpriteNamed(string inName)
	{
		if (!templateSprites.ContainsKey(inName))
		{
			MGLog.Warn("MGAtlasLoader > no sprite exists named: " + inName);
			return null;
		}
		
		return templateSprites[inName];
	}
}

// sprite data object used in game engine atlas system
public class MGSpriteData
{
	/// <summary>
	/// The loader sets this to the atlas key; unloadSheet uses it to find the sprites to drop.
	/// </summary>
	public string		atlasTexName;
	public string 		spriteName;
	/// <summary>
	/// sw and sh hold the atlas size from the last add call. ox and oy are the sprite's pixel
	/// position in the atlas, not a draw offset.
	/// </summary>
	public int 			sw, sh, ox, oy;	    // source width/height, offset XY
	public int 			w, h, fw, fh, fx, fy;	// width, height, frame width/height, frame offset XY
	/// <summary>
	/// One quad per frame, indexed by frame number minus one; null until prepArraysWithNumFrames
	/// runs.
	/// </summary>
	private Vector3[][] _vList;
	private Vector2[][] _uvList;
	public int 			texID;
	public int 			totalFrames = 1;
	
	public bool			isBitmapFontCharacter;
	/// <summary>
	/// When true, each quad vertex is halved, so a double-resolution image draws at the same size
	/// as its 1x version.
	/// </summary>
	public bool 		is2X;
	
	public MGSpriteData()
	{
	}
	
	/// <summary>
	/// Allocates the per-frame slots and discards any render data built before.
	/// </summary>
	public void prepArraysWithNumFrames(int inNumFrames)
	{
		_vList = new Vector3[inNumFrames][];
		_uvList = new Vector2[inNumFrames][];
	}
	
	/// <summary>
	/// The first offset pair is the pixel position in the atlas; the second pair is the
	/// trimmed-frame size and offset, as read from the XML.
	/// </summary>
	public virtual void initData(string inSpriteName, int inW, int inH, int inOX, int inOY, int inFW, int inFH, int inFX, int inFY)
	{
		w = inW;
		h = inH;
		
		ox = inOX;
		oy = inOY;
		
		fw = inFW;
		fh = inFH;
		
		fx = inFX;
		fy = inFY;
		
		spriteName = inSpriteName;
		totalFrames = 1; // there is no animation tags in the atlas system
	}
	
	public void createBaseRenderDataFromSourceSize(int inSW, int inSH)
	{
		// frame id# 1 is automatic in atlasSystem
		addRenderDataFromSourceWidth(inSW, inSH, 1, w, h, ox, oy, fw, fh, fx, fy);
	}
	
	/// <summary>
	/// Builds one frame: UVs for the rectangle at (inOX, inOY) sized inWidth by inHeight, and a
	/// quad centred on the origin in pixel units. inFrameNum is one-based and must lie within the
	/// slots from prepArraysWithNumFrames.
	/// </summary>
	public virtual void addRenderDataFromSourceWidth(int inSW, int inSH, int inFrameNum, int inWidth, int inHeight, float inOX, float inOY, int inFW, int inFH, int inFX, int inFY)
	{
		sw = inSW;
		sh = inSH;
		
		float u = inOX/(float)inSW;
		float v = inOY/(float)inSH;
		
		float uvWidth = (float)inWidth/(float)inSW;
		float uvHeight = (float)inHeight/(float)inSH;

		// Atlas y grows down from the top while UV v grows up, so v is flipped and moved to the
		// rectangle's bottom edge. In a 256-high atlas, y=32 and h=16 give v = 1 - 0.125 - 0.0625
		// = 0.8125, with the top edge at 0.875.
		v = 1f - v;
		v -= uvHeight;
		//bl: u,v
		//br: u+uvWidth,v
		//tl: u,v+uvHL
		//tr: u+uvWidth,v+uvHL
		if (isBitmapFontCharacter)
		{
		}
		
		float fox = 0f;
		float foy = 0f;

		// For trimmed sprites, the quad shifts so the kept pixels sit where they were in the full
		// frame. For example, frameWidth 40, frameX -2 and width 32 give 20 - (2 + 16) = 2, so fox
		// = -2. inWidth/2 is integer division.
		if(inFW != 0){ // trim mods
			float foxReverse = ((float)inFW/2f)-(Mathf.Abs(inFX)+inWidth/2);
			fox = -foxReverse;
			
			float foyReverse = ((float)inFH/2f)-(Mathf.Abs(inFY)+inHeight/2);
			foy = -foyReverse;
		}
		
		// The order is top-left, top-right, bottom-left, bottom-right, matching the vertex order
		// below.
		Vector2[] vlist8 = new Vector2[4];
		vlist8[0].x = u;			vlist8[0].y = v+uvHeight;
		vlist8[1].x = u+uvWidth;	vlist8[1].y = v+uvHeight;
		vlist8[2].x = u;			vlist8[2].y = v;
		vlist8[3].x = u+uvWidth;	vlist8[3].y = v;
		
		_uvList[inFrameNum-1] = vlist8;
		
		float blurFactor = 1f;
		if(is2X){ // 2x Assets hi-def
			blurFactor = 0.5f;
		}
		
		Vector3[] list3 = new Vector3[4];
		// Y is multiplied by a negative factor, so vertex 0 (built from -height/2) ends up on top.
		// Height 16 and foy -1 give y = 9 for the top row and -7 for the bottom.
		list3[0].x = (-inWidth/2f+fox)*blurFactor;		list3[0].y = (-inHeight/2f+foy)*-blurFactor;		list3[0].z = (0);
		list3[1].x = ( inWidth/2f+fox)*blurFactor;		list3[1].y = (-inHeight/2f+foy)*-blurFactor;		list3[1].z = (0);
		list3[2].x = (-inWidth/2f+fox)*blurFactor;		list3[2].y = ( inHeight/2f+foy)*-blurFactor;		list3[2].z = (0);
		list3[3].x = ( inWidth/2f+fox)*blurFactor;		list3[3].y = ( inHeight/2f+foy)*-blurFactor;		list3[3].z = (0);
		
		_vList[inFrameNum-1] = list3;
	}
	
	/// <summary>
	/// frameNum is zero-based here: the loader's frame 1 is index 0.
	/// </summary>
	public Vector3[] getVertices(int frameNum)
	{
		return _vList[frameNum];
	}
	
	public Vector2[] getUVs(int frameNum)
	{
		return _uvList[frameNum];
	}
}
