/*
 * Runs the encyclopedia screen: a scrollable topic list on the right and an entry panel on the
 * left. Navigation loads XML text assets from Resources under an "Encyclopedia" path. Each file's
 * root children decide whether to build a submenu list, a generated list of heroes, towers or
 * enemies, or a laid-out page of text and images. _currentItemPath, _currentContentList and
 * _lastSelected together hold the position in that tree; GetEncyclopediaItem and GetPreviousPath
 * move it. InitEncyclopedia must run first, because it creates the frames, _itemList and the root
 * page. After that, Update scrolls the list from speeds set by handleMoved and handleMouseWheel,
 * and handleMoved also spins any 3D model while its rotate area is held.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Encyclopedia : MGBaseObject 
{
	/// <summary>
	/// Menu path below the Encyclopedia resource folder, with a leading slash. It gains one segment
	/// when a MenuList entry is opened and loses one in GetPreviousPath; content lists never add to
	/// it.
	/// </summary>
	private string _currentItemPath = string.Empty;
	/// <summary>
	/// While this is not INVALID, list clicks build entries for this category in code instead of
	/// loading XML. Going back clears it before any path segment is removed.
	/// </summary>
	private ContentList _currentContentList = ContentList.INVALID;
	
	/// <summary>
	/// When true, every unlock and discovery check below is bypassed and all heroes, towers and
	/// enemies show full information.
	/// </summary>
	public static bool unlockEverything;
	
	/// <summary>
	/// Item last passed to GetEncyclopediaItem, or null at the root and after going back. It is
	/// used to ignore repeat clicks on the same ID, to title the list frame, and to redisplay a
	/// tower at another level.
	/// </summary>
	private UIO_EncyclopediaListItem _lastSelected;
	
	private UIO_SlicedPanel _listFrame;
	private UIO_SlicedPanel _entryFrame;
	private MGBaseObject _entryContent;
	
	private MGBaseObject _btnBack;
	
	/// <summary>
	/// Gap between stacked list items and at the frame edges; also taken twice off each item's
	/// width.
	/// </summary>
	private float _itemVSpacing = 7;
	
	/// <summary>
	/// Set once a press on the list has moved more than 10 units vertically; a release is then
	/// treated as a scroll rather than a selection.
	/// </summary>
	private bool _listWasDragged = false;
	/// <summary>
	/// True from a press on a list item until its release; while set, Update decays the scroll
	/// speed faster.
	/// </summary>
	private bool _dragPending = false;
	
	/// <summary>
	/// Sum of absolute vertical movement since the current press began; compared with 10 in
	/// handleMoved.
	/// </summary>
	private float _dragBuffer = 0;
	/// <summary>
	/// Amount added to the top item's anchor each frame; it decays in Update and is overwritten by
	/// drags and wheel input.
	/// </summary>
	private float _dragSpeed = 0;
	/// <summary>
	/// Only the first list item is scrolled directly; Update restacks every other item beneath it.
	/// </summary>
	private UIO_EncyclopediaListItem _topListItem;
	private List<UIO_EncyclopediaListItem> _itemList;
	/// <summary>
	/// Scroll clamp range for _topListItem.anchorY, filled in by UpdateScrollLimits. The minimum is
	/// the starting, unscrolled position.
	/// </summary>
	private float _itemListScrollMaxY = 0;
	private float _itemListScrollMinY = 0;
	
	private GE_BaseUnit _inspectedUnit = null;
	private bool _unitRotated = false;
	/// <summary>
	/// Yaw in degrees applied to each new 3D model, so a rotation set by dragging carries over to
	/// the next entry. It is reset to -35 whenever a content list is opened.
	/// </summary>
	private float lastRotation = -35;
	
	/// <summary>
	/// Latest level-arrow buttons for tower entries; they are parented to the entry content and so
	/// are destroyed along with it.
	/// </summary>
	private MGBaseObject _btnNext3dEntry;
	private MGBaseObject _btnPrev3dEntry;
	
	/// <summary>
	/// Sprite used for locked or undiscovered entries in the hero, tower and enemy lists.
	/// </summary>
	private static string unknownIcon = "gHeroCellPortraitUnknown";
	
	private void ResetLastRotation()
	{
		lastRotation = -35;
	}
	
	/// <summary>
	/// Builds the list frame, back button, entry frame and entry content, sizing them from the
	/// parent screen's panel metrics. It then loads the root page and adds the two mask strips. No
	/// other method here works before this has run.
	/// </summary>
	public void InitEncyclopedia (UI_Screen_BaseOTTTDMenuScreen parentScreen)
	{
		// List frame: three quarters of a half-panel wide and full panel height, placed against
		// the right and bottom borders inside the parent's padding.
		_listFrame = _uiScreen.createCustomObject<UIO_SlicedPanel>("List Frame");
		_listFrame.transform.parent = transform;
		_listFrame.initObject("gFrameWithTitle", "TOPICS", parentScreen.GetPanelHalfWidth() * 0.75f, parentScreen.GetFullPanelHeight(),OTTTDAssets.gcol_uiTeal);
		_listFrame.x = _uiScreen.rightBorder - _listFrame.w2 - parentScreen._paddingSide;
		_listFrame.y = _uiScreen.bottomBorder + _listFrame.h2 + parentScreen._paddingVertical;
		_listFrame.z = -100;
		
		// Back button sits in the top-right corner of the list frame. It receives every
		// interaction phase, but ListGoBack acts only on release.
		_btnBack = _uiScreen.createSpriteNamed("gBtnListBack");
		_btnBack.transform.parent = _listFrame.transform;
		_btnBack.transform.localScale = Vector3.one * 0.9f;
		_btnBack.LPZ();
		_btnBack.x = _listFrame.borderRight - _btnBack.w2;
		_btnBack.y = _listFrame.borderTop - _btnBack.h2;
		_uiScreen.setObjectInteraction(_btnBack,MGUIInteraction.interactionPhase.all,ListGoBack, OTTTDAssets.sfx.sfx_uiSubtleClick, 1.5f);

		// Entry frame takes the width that is left: parent width minus the list frame, the inner
		// gap, and side padding on both sides. It is then placed against the left border.
		_entryFrame = _uiScreen.createCustomObject<UIO_SlicedPanel>("Entry Frame");
		_entryFrame.transform.parent = transform;
		_entryFrame.initObject("gFrameWithTitle", "-", parentScreen.width - _listFrame.w - _uiScreen._innerPaddingSide - (_uiScreen._paddingSide*2), parentScreen.GetFullPanelHeight(),OTTTDAssets.gcol_btnBlue,0,0,"font_OTTTD_heading");
		_entryFrame.x = _uiScreen.leftBorder + _entryFrame.w2 + parentScreen._paddingSide;
		_entryFrame.y = _listFrame.y;
		_entryFrame.z = -600;
		
		// Every piece of entry content is parented here, so RemoveEntryContents can clear a page
		// by destroying this object's children.
		_entryContent = _uiScreen.createCustomObject<MGBaseObject>("Entry Content");
		_entryContent.transform.parent = _entryFrame.transform;
		_entryContent.LPZ();
		_entryContent.w = _entryFrame.w;
		_entryContent.h = _entryFrame.h;
		
		_itemList = new List<UIO_EncyclopediaListItem>();
		
		// Root load: with a null selection this resolves to the resource
		// "Encyclopedia/Encyclopedia".
		_currentItemPath = "/Encyclopedia";
		GetEncyclopediaItem(null);
		
		// Strip at the top of the list frame, using the occluder material on the UIMask layer, the
		// same layer list items are moved to. With ly = h2 + cover.h2 - 60, its bottom edge sits
		// 60 units below the frame top.
		MGBaseObject topCover = _uiScreen.createSpriteNamed("gWhiteSquare");
		topCover.transform.parent = _listFrame.transform;
		topCover.transform.localPosition = new Vector3(0,0,0);
		topCover.z = -100f;
		topCover.transform.localScale = new Vector3(_listFrame.w / 5f, 50f, 1f);
		topCover.ly = _listFrame.h2 + topCover.h2 - 60;
		MeshRenderer renderer = topCover.GetComponent<MeshRenderer>();
		if(renderer != null)
		{
			renderer.material = OTTTDAssets.instance.mat_maskOccluder;
		}
		topCover.gameObject.layer = LayerMask.NameToLayer("UIMask");
		
		// Matching strip at the bottom. With ly = -h2 - cover.h2 + 5, its top edge sits 5 units
		// above the frame bottom.
		MGBaseObject bottomCover = _uiScreen.createSpriteNamed("gWhiteSquare");
		bottomCover.transform.parent = _listFrame.transform;
		bottomCover.transform.localPosition = new Vector3(0,0,0);
		bottomCover.z = -100f;
		bottomCover.transform.localScale = new Vector3(_listFrame.w / 5f, 20f, 1f);
		bottomCover.ly = -_listFrame.h2 - bottomCover.h2 + 5;
		renderer = bottomCover.GetComponent<MeshRenderer>();
		if(renderer != null)
		{
			renderer.material = OTTTDAssets.instance.mat_maskOccluder;
		}
		bottomCover.gameObject.layer = LayerMask.NameToLayer("UIMask");
		
		// Registers both frames with the panel transition template once everything inside them
		// exists.
		UI_Transition_Item.TemplatePanel(_entryFrame.gameObject);
		UI_Transition_Item.TemplatePanel(_listFrame.gameObject);
	}
	
	/// <summary>
	/// Steps back one level. Leaving a content list only clears the category; otherwise the last
	/// path segment is dropped. For example, "/Encyclopedia/A" becomes "/Encyclopedia". When the
	/// last slash is at index 0, as in "/Encyclopedia", the path stays at the root.
	/// </summary>
	private void GetPreviousPath()
	{
		// The path needs no trimming here, because DisplayContentList never appends to
		// _currentItemPath, so the menu that held the content list is reloaded.
		if(_currentContentList != ContentList.INVALID)
		{
			_currentContentList = ContentList.INVALID;
		}
		else
		{
			int tempIndex = _currentItemPath.LastIndexOf('/');
			if(tempIndex < 1){_currentItemPath = "/Encyclopedia";}
			else{_currentItemPath = _currentItemPath.Substring(0,tempIndex);}
		}
	}

	/// <summary>
	/// Main navigation step, called with a clicked item or with null for the root or back. It
	/// either shows a generated content entry or loads and renders the XML file at the current path
	/// plus the item's ID.
	/// </summary>
	private void GetEncyclopediaItem(UIO_EncyclopediaListItem selectedItem)
	{
		// A second click on the item already shown does nothing. A null selection always proceeds,
		// so back and root always reload.
		if(selectedItem != null && _lastSelected != null && selectedItem.itemID == _lastSelected.itemID){return;}
		_lastSelected = selectedItem;
		
		// Inside a content list, no file is loaded; the entry is built from game data instead.
		if(_currentContentList != ContentList.INVALID){DisplayContentInformation(_currentContentList,selectedItem);return;}
		// Resource path assembly. For example, path "/Encyclopedia/A" and item "B" give
		// "Encyclopedia/Encyclopedia/A/B". Trailing slashes are stripped so that Resources.Load
		// receives a clean name.
		if(_currentItemPath.EndsWith("/")){_currentItemPath = _currentItemPath.Substring(0,_currentItemPath.Length-1);}
		string itemPath = "Encyclopedia" + _currentItemPath;
		if(selectedItem != null){itemPath = itemPath + "/" + selectedItem.itemID;}
		if(itemPath.EndsWith("/")){itemPath = itemPath.Substring(0,itemPath.Length-1);}
		
		//read text file
		TextAsset xmlAsset = Resources.Load(itemPath) as TextAsset;
		
		// When the asset is missing, the error is logged and the current list and entry stay as
		// they were.
		if(xmlAsset == null){MGLog.Error("Failed to find encyclopedia entry for " + selectedItem + " (Path: " + itemPath);return;} else {MGLog.Log("Loaded encyclopedia element " + selectedItem + " (Path: " + itemPath);}
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xmlAsset.ToString());
		
		// Only children of the document's first node are examined; a file with none is rejected.
		XmlNodeList children = xmlDoc.FirstChild.ChildNodes;
		if(children == null || children.Count == 0){MGLog.Error("Invalid XML file");return;}
		
		// Entry title is the last path segment in upper case; an empty segment falls back to
		// "ENCYCLOPEDIA".
		string entryTitle = itemPath.Substring(itemPath.LastIndexOf('/')+1);
		if(entryTitle == string.Empty){_entryFrame.objTitle.setString("ENCYCLOPEDIA","font_OTTTD_heading",OTTTDAssets.gcol_btnBlue,true);} 
		else
		{
			_entryFrame.objTitle.setString(entryTitle.ToUpper(),"font_OTTTD_heading",OTTTDAssets.gcol_btnBlue,true);
		}
		
		// The entry panel is cleared once before the children are handled, so one file can hold
		// both a menu list and content.
		RemoveEntryContents();
		foreach (XmlNode child in children)
		{
			if(child.Name == "MenuList")
			{
				// DisplayMenuList reads every MenuItem in the whole document. The path is extended
				// afterwards so that clicks on the new list load files beneath this one; with a
				// null selection the path is already correct.
				DisplayMenuList(xmlDoc);
				if(selectedItem != null){_currentItemPath = _currentItemPath + "/" + selectedItem.itemID;}
			}
			else if (child.Name == "ContentList")
			{
				DisplayContentList(child);
			}
			else if(child.Name == "Content")
			{
				// This also scans the whole document, here for Element tags rather than only this
				// child.
				DisplayEncyclopediaInformation(xmlDoc,selectedItem);
			}
		}
		
		// The back button is hidden only at the root, whose resolved path ends in "Encyclopedia".
		_btnBack.visible = !itemPath.EndsWith("Encyclopedia");
	}
	
	/// <summary>
	/// Recomputes the scroll range from the current list and moves the list back to its start. It
	/// reads _itemList[0], so the list must be filled first.
	/// </summary>
	private void UpdateScrollLimits()
	{
		_topListItem = _itemList[0];
		_topListItem.anchorY = _topListItem.ly;
		// Worked example with frame height 500, item height 40, 10 items and spacing 7: min = 250
		// - 30 - 55 = 165, max = 40 × 10.5 + 70 - 250 = 240.
		_itemListScrollMinY = _listFrame.h2 - (_topListItem.h * 0.75f) - 55;
		_itemListScrollMaxY = _topListItem.h * (_itemList.Count + 0.5f) + _itemVSpacing * _itemList.Count - _listFrame.h * 0.5f;
		// A list shorter than the frame gets max raised to min, so it cannot scroll at all.
		if(_itemListScrollMaxY < _itemListScrollMinY){_itemListScrollMaxY = _itemListScrollMinY;}
		_topListItem.anchorY = _itemListScrollMinY;
	}

	#region Menus
		/// <summary>
		/// Replaces the list with the MenuItems of a menu file, titled with the selected item's
		/// name or "TOPICS" at the root. Each item's name becomes both its ID and its label; the
		/// optional inset must parse as a float.
		/// </summary>
		private void DisplayMenuList(XmlDocument xmlDoc)
		{
			RemoveEntryList();
			
			if(_lastSelected == null)
			{
				_listFrame.objTitle.setString("TOPICS","font_OTTTD_subHeading",OTTTDAssets.gcol_uiTeal,true);
			}
			else
			{
				_listFrame.objTitle.setString(_lastSelected.itemDisplayName.ToUpper(),"font_OTTTD_subHeading",OTTTDAssets.gcol_uiTeal,true);
			}
			
			XmlNodeList elements = xmlDoc.GetElementsByTagName("MenuItem");
			
			string itemName;
			string itemIcon;
			XmlNode item;
			float inset = 0;
			for(int i = 0; i < elements.Count; i++)
			{
				item = elements[i].Attributes.GetNamedItem("name");
				itemName = item != null ? item.Value : string.Empty;
				item = elements[i].Attributes.GetNamedItem("icon");
				itemIcon = item != null ? item.Value : string.Empty;
				item = elements[i].Attributes.GetNamedItem("inset");
				inset = item != null ? float.Parse(item.Value) : 0;
				CreateEncyclopediaListItem(i,itemName,itemName,itemIcon,inset);
			}
			
			// Limits and intro animation come after all items exist, because both iterate
			// _itemList.
			UpdateScrollLimits();
			
			CreateListAnimation();
		}

		/// <summary>
		/// Opens a generated category. The "content" attribute is parsed by enum name, and a
		/// missing attribute maps to -1, which is INVALID. The optional "exceptions" attribute is a
		/// comma-separated list of enemy object names to leave out.
		/// </summary>
		private void DisplayContentList(XmlNode child)
		{
			XmlNode node  = child.Attributes.GetNamedItem("content");
			ContentList ctnt = (ContentList)(node != null ? (int) System.Enum.Parse(typeof (ContentList), node.Value) : -1);

			node = child.Attributes.GetNamedItem("exceptions");
			string exceptions = node != null ? node.Value : string.Empty;
			
			if(ctnt == ContentList.INVALID){MGLog.Error("No content list for " + node.Value);return;}
			
			// From here on, list clicks go to DisplayContentInformation until GetPreviousPath
			// clears this.
			_currentContentList = ctnt;
			
			RemoveEntryList();
			
			// Each new category starts models at the default angle again.
			ResetLastRotation();
			
			// Titles the list with the clicked entry; this path is only reached through a
			// selection, so _lastSelected is set.
			_listFrame.objTitle.setString(_lastSelected.itemDisplayName.ToUpper(),"font_OTTTD_subHeading",OTTTDAssets.gcol_uiTeal,true);
			
			// Only Heroes, Towers and the two enemy groups build items; Weapons and Armour log an
			// error and add nothing.
			switch (ctnt)
			{
				case ContentList.Heroes: ListHeroClasses(); break;
				case ContentList.Towers: ListTowers(); break;
				case ContentList.SteamcrustEnemies:
				case ContentList.HorrorEnemies: ListEnemies(ctnt,exceptions.Split(',')); break;
				default: MGLog.Error("Content not being collected for " + ctnt.ToString()); break;
			}
			
			UpdateScrollLimits();
			
			CreateListAnimation();
		}

		/// <summary>
		/// Clears the entry panel, titles it with the item's label, then builds the category's 3D
		/// entry. DisplayTower later replaces this title with the weapon's name.
		/// </summary>
		private void DisplayContentInformation(ContentList inType, UIO_EncyclopediaListItem inItem)
		{
			RemoveEntryContents();
			
			_entryFrame.objTitle.setString(inItem.itemDisplayName.ToUpper(),"font_OTTTD_heading",OTTTDAssets.gcol_btnBlue,true);
			
			switch (inType)
			{
				case ContentList.Heroes: DisplayHeroClass(inItem); break;
				case ContentList.Towers: DisplayTower(inItem); break;
				case ContentList.SteamcrustEnemies:
				case ContentList.HorrorEnemies: DisplayEnemy(inType,inItem); break;
			}
		}

		/// <summary>
		/// Lays out a page of Element tags from top to bottom. contentYPos is a cursor that starts
		/// 60 units below the content top. Each placed element goes below the cursor, and the
		/// cursor then drops to that element's bottom edge minus trailingSpace.
		/// </summary>
		private void DisplayEncyclopediaInformation(XmlDocument xmlDoc, UIO_EncyclopediaListItem inItem)
		{
			RemoveEntryContents();
			
			XmlNodeList elements = xmlDoc.GetElementsByTagName("Element");
			
			XmlNode node,node2;
			MGBaseObject lastObject = null;
			MGBaseObject thisObject = null;
			
			float lastX = 0;
			float lastHalfY = 0;
			float contentYPos = (_entryContent.borderTop - 60);
			
			foreach (XmlNode element in elements)
			{
				node  = element.Attributes.GetNamedItem("type");
				// Elements without a type attribute are skipped entirely.
				if(node == null){continue;}
				
				node2 = element.Attributes.GetNamedItem("align");
				// Alignment values understood below are "centre", "right" and "inline"; anything
				// else, including a missing attribute, lays out on the left.
				string align = node2 != null ? node2.Value : "left";
				
				node2 = element.Attributes.GetNamedItem("inline");
				// bool.Parse needs "true" or "false"; float attributes need numeric text.
				bool inline = node2 != null ? bool.Parse(node2.Value) : false;
				node2 = element.Attributes.GetNamedItem("leadingSpace");
				float leadingSpace = node2 != null ? float.Parse(node2.Value) : 0;
				node2 = element.Attributes.GetNamedItem("trailingSpace");
				float trailingSpace = node2 != null ? float.Parse(node2.Value) : 0;
				
				node2 = element.Attributes.GetNamedItem("color");
				// Color.clear stands for "no colour given": text then falls back to blue, and
				// images keep their own colours.
				Color useColor = Color.clear;
				if(node2 != null)
				{
					if(node2.Value == "white"){useColor = Color.white;}
					else if(node2.Value == "blue"){useColor = OTTTDAssets.gcol_btnBlue;}
					else if(node2.Value == "orange"){useColor = OTTTDAssets.gcol_btnOrange;}
					else if(node2.Value == "red"){useColor = OTTTDAssets.gcol_healthRed;}
				}
				
				switch (node.Value)
				{
					case "text":
						node2 = element.Attributes.GetNamedItem("text");
						string tempString = node2 != null ? node2.Value : string.Empty;
						node2 = element.Attributes.GetNamedItem("font");
						// The font attribute is a suffix, so "heading" selects
						// "font_OTTTD_heading"; the default is the body font.
						string tempHeader = "font_OTTTD_"+(node2 != null ? node2.Value : "body");
						node2 = element.Attributes.GetNamedItem("case");
						// Only the value "all caps" changes the text; every other case value
						// leaves it as written.
						string textCase = node2 != null ? node2.Value : "lower";
						
						MGSpriteString textObject = _uiScreen.createCustomObject<MGSpriteString>("Text");
						textObject.transform.parent = _entryContent.transform;
						textObject.LPZ();
						// Wrapping width leaves 10 units on each side, matching the left and right
						// margins used below.
						textObject.lineWidth = _entryContent.w - 20f;
						if(align == "centre"){textObject.alignment = MGSpriteString.stringAlignment.center;}
						else if(align == "right"){textObject.alignment = MGSpriteString.stringAlignment.right;}
						textObject.vertAlignment = MGSpriteString.stringVerticalAlignment.top;
						
						if(textCase == "all caps"){tempString = tempString.ToUpper();}
						textObject.setString(tempString,tempHeader,useColor == Color.clear?OTTTDAssets.gcol_btnBlue:useColor);
						
						thisObject = textObject;
						
						// Text adds no half-width offset, so its x lands on the margin itself.
						lastX = 0;
						lastHalfY = textObject.stringHeight * 0.5f;
					break;
					case "image":
						node2 = element.Attributes.GetNamedItem("name");
						string name = node2 != null ? node2.Value : string.Empty;
						node2 = element.Attributes.GetNamedItem("flip");
						bool flip = node2 != null ? bool.Parse(node2.Value) : false;
						
						MGBaseObject tempSprite = _uiScreen.createSpriteNamed(name);
						tempSprite.transform.parent = _entryContent.transform;
						tempSprite.LPZ();
						if(useColor != Color.clear){MGMeshUtil.setMeshColorOnGameObject(tempSprite.gameObject, useColor,false);}
						node2 = element.Attributes.GetNamedItem("size");
						// The size attribute is a target height. For example, a sprite 200 units
						// tall with size 50 gets scale 0.25; the half sizes are read after this
						// scaling.
						if(node2 != null){tempSprite.transform.localScale = Vector3.one * (float.Parse(node2.Value)/tempSprite.h);}
						
						thisObject = tempSprite;
						lastX = tempSprite.w2;
						lastHalfY = tempSprite.h2;
						
						// Flipping negates the x scale after the sizes were captured, so the
						// layout is unchanged.
						if(flip){tempSprite.transform.localScale = new Vector3(-tempSprite.transform.localScale.x,tempSprite.transform.localScale.y,tempSprite.transform.localScale.z);}
					break;
					// A space element only lowers the cursor; nothing is created and thisObject
					// stays null, so the placement step is skipped.
					case "space":
						node2 = element.Attributes.GetNamedItem("space");
						float space = node2 != null ? float.Parse(node2.Value) : 0;
						contentYPos-=space;
					break;
				}
				
				if(thisObject != null)
				{
					// Horizontal placement: centre on the content, or a 10-unit margin from the
					// right or left edge offset by half the width. "inline" starts 10 units to the
					// right of the previous object's right edge.
					if(align == "centre"){thisObject.x = _entryContent.x;}
					else if(align == "right"){thisObject.x = _entryContent.borderRight - 10 - lastX;}
					else if(align == "inline"){thisObject.x = lastObject.borderRight + 10 + lastX;}
					else{thisObject.x = _entryContent.borderLeft + 10 + lastX;}
					// Inline elements share the previous object's y. Others sit below the cursor:
					// for an image 40 units tall with the cursor at 200 and leadingSpace 5, y =
					// 200 - 10 - 20 - 5 = 165.
					if(inline){thisObject.y = lastObject.y;}
					else{thisObject.y = contentYPos - 10 - lastHalfY - leadingSpace;}
					// Min keeps the cursor from moving up when an inline element is shorter than
					// its neighbour.
					contentYPos = Mathf.Min(contentYPos,thisObject.borderBottom - trailingSpace);
					
					lastObject = thisObject;
					thisObject = null;
				}
			}
		}
		
		/// <summary>
		/// Destroys all list items and empties the list; called before building any new list.
		/// </summary>
		private void RemoveEntryList()
		{
			if(_itemList.Count > 0)
			{
				for(int i = 0; i < _itemList.Count; i++)
				{
					_itemList[i].destruct();
				}
				
				_itemList.Clear();
			}
		}
	
		/// <summary>
		/// Destroys every object under the entry content, including inactive ones.
		/// GetComponentsInChildren also returns the content object itself, so it is skipped.
		/// Walking from the end of the array removes later-listed children before the objects above
		/// them.
		/// </summary>
		private void RemoveEntryContents()
		{
			if(_entryContent.transform.childCount == 0){return;}
			
			MGBaseObject[] contents = _entryContent.GetComponentsInChildren<MGBaseObject>(true);
			for(int i = contents.Length-1; i > -1; i--)
			{
				if(contents[i] != _entryContent){contents[i].destruct();}
			}
		}
		
		/// <summary>
		/// Creates one list row at index i and registers it for clicks, carrying its ID and index.
		/// The inset is counted in steps of 30 units: inset 1 narrows the row by 30 and shifts its
		/// centre 15 to the right, so its right edge stays put.
		/// </summary>
		private UIO_EncyclopediaListItem CreateEncyclopediaListItem(int i, string ID, string displayName, string icon, float inset = 0, int intVal = -1)
		{
			inset *= 30;
			
			UIO_EncyclopediaListItem tempItem = _uiScreen.createCustomObject<UIO_EncyclopediaListItem>(string.Empty);
			tempItem.transform.parent = _listFrame.transform;
			tempItem.InitItem(_listFrame.w - inset - (_itemVSpacing*2f), icon, displayName);
			tempItem.itemID = ID;
			tempItem.itemDisplayName = displayName;
			tempItem.itemIndex = i;
			// intVal carries extra per-item data; only tower rows use it, as a starting level.
			tempItem.itemIntVal = intVal;
			tempItem.lx = inset*0.5f;
			// Initial stacking: with frame half height 250, row height 40 and spacing 7, row 0
			// sits at 223 and row 1 at 176. Update restacks rows from the anchor every frame
			// afterwards.
			tempItem.ly = _listFrame.h2 - tempItem.h2 - _itemVSpacing - (tempItem.h + _itemVSpacing) * i;
			tempItem.lz = 20;
			
			Rect interactiveArea = new Rect();
			interactiveArea.width = tempItem.w;
			interactiveArea.height = tempItem.h;
			// The hit area is centred on the row's world position at creation time.
			interactiveArea.center = tempItem.transform.position;
			_uiScreen.setObjectInteraction(tempItem,MGUIInteraction.interactionPhase.all,ListItemInteraction,interactiveArea,null,ID,i);
			
			// Rows go onto the UIMask layer, the same layer as the strips made in
			// InitEncyclopedia.
			MGTools.recursiveLayerChange(tempItem.transform,"UIMask");
			
			_itemList.Add(tempItem);
			
			return tempItem;
		}
		
		/// <summary>
		/// Shows a model in the entry panel with a rotate area, description, divider and backdrop,
		/// then optionally stats and health. Heroes pass no stats and no fitting. Towers get stats
		/// without fitting, and enemies get both by default.
		/// </summary>
		private void Create3DView(GE_BaseUnit unit, string description, bool discovered, bool overrideScale = true, bool displayStats = true)
		{
			_uiScreen.ResetZStack(-600);
		
			if(unit != null)
			{
				_inspectedUnit = unit;
				_inspectedUnit.transform.parent = _entryContent.transform;
				// The model is frozen in place and flagged as UI before it updates once inside the
				// panel.
				_inspectedUnit.canMove = false;
				_inspectedUnit.isInUI = true;
                _inspectedUnit.Update();

				if(overrideScale)
				{
					Vector3 overrideOffset = Vector3.zero;
					_inspectedUnit.transform.position = Vector3.zero;
					// Fitting targets 70% of the content width and 30% of its height (60% of the
					// half height). The returned offset's y is flipped, and the model is raised by
					// 22.75% of the content height.
					overrideOffset = MGTools.Fit3DModelToFrame(_inspectedUnit.transform, _entryContent.w * 0.7f, _entryContent.h2 * 0.6f);
					overrideOffset.y*=-1;
					_inspectedUnit.transform.localPosition = overrideOffset + (Vector3.up*_entryContent.h*0.2275f);
				}
				else
				{
					_inspectedUnit.transform.localPosition = Vector3.up*30f;
				}
				
                _inspectedUnit.z = -300;
                // Turned 180 degrees to face out, tilted 15 degrees, then given the saved drag
                // yaw.
                _inspectedUnit.transform.Rotate(Vector3.up * 180f);
                _inspectedUnit.transform.Rotate(Vector3.right * 15f);
               	_inspectedUnit.transform.Rotate(Vector3.up * lastRotation);
                				
				MGTools.recursiveLayerChange(_inspectedUnit.transform,"UI");
				
				// Every renderer gets the undiscovered material when the unit is not yet known.
				if(!discovered)
				{
					Renderer[] renderers = unit.GetComponentsInChildren<Renderer>();
					for(int r = 0; r < renderers.Length; r++)
					{
						renderers[r].material = OTTTDAssets.instance.mat_unit_undicovered;
					}
				}

                foreach (Collider c in _inspectedUnit.GetComponentsInChildren<Collider>())
                {
                    c.enabled = false;
                }
				
				// Invisible rotate target covering 95% of the width and 40% of the height, raised
				// 22.5% of the content height to sit over the model. Pressing it lets handleMoved
				// spin the model.
				MGBaseObject clickIntancePrims = _uiScreen.createCustomObject<MGBaseObject>("HeroRotater");
				clickIntancePrims.transform.parent = _entryContent.transform;
				clickIntancePrims.LPZ();
				clickIntancePrims.lz = 10;
				clickIntancePrims.ly = _entryContent.h * 0.225f;
				
				Rect unitRotInteractiveArea = new Rect();
				unitRotInteractiveArea.width = _entryContent.w*0.95f;
				unitRotInteractiveArea.height = _entryContent.h*0.4f;
				unitRotInteractiveArea.center = clickIntancePrims.transform.position;
				_uiScreen.setObjectInteraction(clickIntancePrims,MGUIInteraction.interactionPhase.all,UnitRotate,unitRotInteractiveArea,null,string.Empty,-1);
				
				MGSpriteString itemDesription = _uiScreen.createCustomObject<MGSpriteString>("Text");
				itemDesription.transform.parent = _entryContent.transform;
				itemDesription.LPZ();
				itemDesription.lineWidth = _entryContent.w - 20f;
				itemDesription.vertAlignment = MGSpriteString.stringVerticalAlignment.top;
				itemDesription.setString(description,"font_OTTTD_body",OTTTDAssets.gcol_btnBlue);
				itemDesription.x = _entryContent.borderLeft + 10;
				// Description sits just below centre, lowered by 35% of its own height.
				itemDesription.ly = -itemDesription.stringHeight * 0.35f;
				
				UIO_StretchedPanel itemDivider = _uiScreen.createCustomObject<UIO_StretchedPanel>("divider");
				itemDivider.initObject("gDividerHorThick",string.Empty,_entryContent.w,OTTTDAssets.gcol_btnBlue);
				itemDivider.transform.parent = _entryContent.transform;
				itemDivider.LPZ();
				itemDivider.ly = itemDesription.ly + 15;
				
				MGBaseObject burst = _uiScreen.createSpriteNamed("gCellBurst");
				burst.transform.parent = _entryContent.transform;
				burst.LPZ();
				// Backdrop is stretched vertically to fill from the divider up to 60 units below
				// the frame top.
				burst.transform.localScale = new Vector3(_entryContent.w / burst.w, (_entryFrame.borderTop - itemDivider.y - 60) / burst.h, 1f);
				burst.ly = itemDivider.ly + burst.h2;
				burst.z = -10;

                // Callers that pass displayStats false, such as heroes, stop after the
                // description.
                if (!displayStats) { return; }

                #region Stat Rows
                UIO_SlicedPanel divider = _uiScreen.createCustomObject<UIO_SlicedPanel>("attackTitle");
                divider.transform.parent = _entryContent.transform;
                divider.initObject("gFrameFilled", "STATS", _entryContent.w - (_uiScreen._innerPaddingSide* 2), 30, OTTTDAssets.gcol_btnBlue, 0, -12.5f);
                divider.lx = 0;
                // Stats header is raised above the content bottom by padding plus four header
                // heights, leaving room for the four rows beneath it.
                divider.y = _entryContent.borderBottom + divider.h2 + _uiScreen._innerPaddingVertical + divider.h * 4;

                // Each row is placed under the previous one at its ly minus its half height;
                // undiscovered units show "???".
                MGBaseObject tempStatObject = createStatItemRow(divider, -5, -divider.h2, string.Empty, "Attack Range", discovered ? Mathf.Round(unit.getWPN().range).ToString() : "???", OTTTDAssets.gcol_btnBlue);

                // Crit percent is (chance + bonus) × 100, rounded: 0.15 + 0.05 gives 20.
                float orbValue = Mathf.Round((unit.getWPN().criticlChance + unit.getWPN().criticlChanceBonus) * 100);
                MGBaseObject tempStatObject2 = createStatItemRow(divider, -5, tempStatObject.ly - tempStatObject.h2, string.Empty, "Critical Hit Chance", (discovered ? orbValue.ToString() : "???") + "%", OTTTDAssets.gcol_btnBlue);

                MGBaseObject tempStatObject3 = createStatItemRow(divider, -5, tempStatObject2.ly - tempStatObject2.h2, string.Empty, "Splash Damage Radius", discovered? Mathf.Round(unit.getWPN().AOERadius).ToString():"???", OTTTDAssets.gcol_btnBlue);


                // Move speed is shown multiplied by 10 and rounded.
                MGBaseObject tempStatObject4 = createStatItemRow(divider, -5, tempStatObject3.ly - tempStatObject3.h2, string.Empty,"Movement Speed" ,discovered? Mathf.Round(unit.moveSpeedBase*10).ToString():"???", OTTTDAssets.gcol_btnBlue);
                tempStatObject4.lz = tempStatObject3.lz = tempStatObject2.lz = tempStatObject.lz = divider.lz = 0;
                #endregion

                UIO_PrimaryStatFrame stat = _uiScreen.createCustomObject<UIO_PrimaryStatFrame>("Primary Stats Frame");
                stat.transform.parent = _entryContent.transform;
                stat.InitFrame(_entryContent, unit, discovered);
                stat.lx = 0;
                // Primary stats frame sits directly above the stats header, separated by the list
                // spacing.
                stat.ly = divider.ly + divider.h2 + stat.h2 + _itemVSpacing;

                #region Health
                // Health icon at the top-left, 82 units below the content top, with the value 5
                // units to its right in green.
                MGBaseObject descIcon = _uiScreen.createSpriteNamed("gHealthIcon");
                descIcon.transform.parent = _entryContent.transform;
                descIcon.lx = -_entryContent.w2 + descIcon.w2 + 10;
                descIcon.ly = _entryContent.h2 - 82;

                MGSpriteString statVal = _uiScreen.createCustomObject<MGSpriteString>("healthVal");
                statVal.transform.parent = _entryContent.transform;
                statVal.lx = descIcon.lx+descIcon.w2 + 5;
                statVal.ly = descIcon.ly + 4;
				statVal.setString(discovered? unit.healthBase.ToString():"???", "font_OTTTD_subHeading", OTTTDAssets.gcol_healthGreen);
                #endregion
            }
		}

        /// <summary>
        /// Builds a stat row through the team-management screen's shared helper.
        /// </summary>
        public MGBaseObject createStatItemRow(MGBaseObject parentObj, float baseLX, float baseLY, string icon, string itemName, string itemVal, Color inColor)
        {
            return UI_Screen_ManageTeam.createStatItemRow(parentObj, baseLX, baseLY, icon, itemName, itemVal, inColor);
        }
		
		/// <summary>
		/// Gives each row the slide template with a value that grows by 0.01 per index, then fires
		/// the intro transition.
		/// </summary>
		private void CreateListAnimation()
		{
			for(int i = 0; i < _itemList.Count; i++) 
			{
				UI_Transition_Item.TemplateTextSlide(_itemList[i].transform, i*0.01f);
				UI_Transition_Item.Trigger(_itemList[i].gameObject, UI_Transition_Item.eTriggerType.intro);
			}
		}
	#endregion
	
	/// <summary>
	/// On release, drops the list references so that Update stops moving rows; the row objects
	/// themselves are not destroyed here.
	/// </summary>
	public void CloseEncyclopedia(MGUIInteraction uiInteraction)
	{
		if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			_itemList.Clear();
			_topListItem = null ;
		}
	}
	
	/// <summary>
	/// Per frame, this adds the scroll speed to the top anchor and clamps it. It then decays the
	/// speed and restacks the rows. Decay is ×0.75 while a press is held and ×0.9 while coasting,
	/// so a speed of 10 coasts to 9, then 8.1.
	/// </summary>
	public override void Update ()
	{
		if(_topListItem != null)
		{
			_topListItem.anchorY += _dragSpeed;

			if(_topListItem.anchorY < _itemListScrollMinY)
			{
				_topListItem.anchorY = _itemListScrollMinY;
			}
			
			if(_topListItem.anchorY > _itemListScrollMaxY)
			{
				_topListItem.anchorY = _itemListScrollMaxY;
			}
		}
		
		if(_dragPending)
		{
			_dragSpeed*=0.75f;
		}
		else
		{
			_dragSpeed*=0.9f;
		}

		if(_itemList != null && _topListItem != null)
		{
			// Rows are stacked from the anchor: each sits one height plus the spacing below the
			// row before it.
			_topListItem.ly = _topListItem.anchorY;
			
			for(int i = 0; i < _itemList.Count; i++)
			{
				if(i > 0)
				{
					_itemList[i].ly = _itemList[i-1].ly - _itemList[i-1].h - _itemVSpacing;
				}
			}
		}
	}
	
	/// <summary>
	/// Wheel input scrolls only when the pointer is over the right half of the screen and the list
	/// has rows. A delta of 0.1 sets a speed of -3.2 per frame before decay.
	/// </summary>
	public void handleMouseWheel(float wDelta, Vector3 mousePosition)
	{
		if(_itemList.Count > 0 && mousePosition.x > Screen.width*0.5f)
		{
			_dragSpeed = -wDelta * 32;
		}
	}
	
	/// <summary>
	/// Pointer movement handler. During a list press it adds up vertical travel, marks a drag
	/// beyond 10 units, and sets the speed to the latest movement so the list follows the pointer.
	/// While the model's rotate area is held, it also spins the model.
	/// </summary>
	public void handleMoved(Vector3 tVec, Vector3 tPosition)
	{
		if(_dragPending)
		{
			_dragBuffer+=Mathf.Abs(tVec.y);
			if(_dragBuffer > 10){_listWasDragged = true;}
			_dragSpeed = tVec.y;
		}
		
		if(_unitRotated && _inspectedUnit != null)
		{
			// The saved yaw is updated by the same amount the model turns, so the next model opens
			// at this angle.
			lastRotation-=tVec.x;
			_inspectedUnit.transform.Rotate(Vector3.up, -tVec.x);
		}
	}

	#region Interactions
		/// <summary>
		/// Rotation is active from press to release on the model's invisible rotate area.
		/// </summary>
		private void UnitRotate(MGUIInteraction uiInteraction)
		{
			if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down){_unitRotated = true;}
			if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up){_unitRotated = false;}
		}
		
		/// <summary>
		/// A press starts a possible drag and resets the speed. A release without a drag selects
		/// the row: the old selection returns to teal, the new one turns orange, and its entry
		/// loads. _listWasDragged is reset at the end of every callback.
		/// </summary>
		private void ListItemInteraction(MGUIInteraction uiInteraction)
		{
			if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down)
			{
				_dragPending = true;
				_dragBuffer = 0;
				_dragSpeed = 0;
			}
			if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
			{
				_dragPending = false;
				
				if(!_listWasDragged)
				{
					if(_lastSelected != null)
					{
						for(int i = 0; i < _itemList.Count; i++)
						{
							if(_itemList[i].itemID == _lastSelected.itemID)
							{
								_itemList[i].ColorItem(OTTTDAssets.gcol_uiTeal);
							}
						}
					}
					
					// The colour change happens only if the row at the stored index still has the
					// ID it was registered with.
					if(_itemList[uiInteraction.intVal].itemID == uiInteraction.stringVal)
					{
						_itemList[uiInteraction.intVal].ColorItem(OTTTDAssets.gcol_btnOrange);
					}

					GetEncyclopediaItem(_itemList[uiInteraction.intVal]);
				}
			}
			if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.upOutside){_dragPending = false;}
			
			_listWasDragged = false;
		}
		
		/// <summary>
		/// Back button, on release: step back one level, then reload with no selection.
		/// </summary>
		private void ListGoBack(MGUIInteraction uiInteraction)
		{
			if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
			{
				GetPreviousPath();
				GetEncyclopediaItem(null);
			}
		}
	#endregion
	
	#region Content
		/// <summary>
		/// Category names are parsed from XML by name; the values after INVALID count up from 0.
		/// </summary>
		private enum ContentList
		{
			INVALID = -1,
			Heroes,
			Weapons,
			Armour,
			Towers,
			SteamcrustEnemies,
			HorrorEnemies
		}
	
		/// <summary>
		/// Names of hero classes 0 to 6; Enum.GetName returns null for a value with no member.
		/// </summary>
		private string[] GetHeroClasses()
		{
			string[] values = new string[7];
			for(int i = 0; i < values.Length; i ++)
			{
				values[i] = System.Enum.GetName(typeof (GE_HeroDataFile.ENUM_HeroClass), (GE_HeroDataFile.ENUM_HeroClass) i);
			}
			
			return values;
		}
	
		/// <summary>
		/// Builds the hero rows. Class i is shown when i is below the number of unlocked hero
		/// slots, so 3 slots reveal classes 0 to 2 and list 3 to 6 as unknown. The class name stays
		/// the ID either way, so DisplayHeroClass can parse it.
		/// </summary>
		private void ListHeroClasses()
		{
			string[] heroClasses = GetHeroClasses();
			
			for(int i = 0; i < heroClasses.Length; i++)
			{
				heroClasses[i] = System.Enum.GetName(typeof (GE_HeroDataFile.ENUM_HeroClass), (GE_HeroDataFile.ENUM_HeroClass) i);
				if(!unlockEverything && GE_GameData.getHeroSlotsUnlocked() <= i)
				{
					CreateEncyclopediaListItem(i,heroClasses[i],"Unknown Hero",unknownIcon);
				}
				else
				{
					CreateEncyclopediaListItem(i,heroClasses[i],heroClasses[i],"gHeroCellPortrait"+MGTools.ToCapitalCase(heroClasses[i]));
				}
			}
		}
		
		/// <summary>
		/// Spawns the hero prefab named by the item ID, gives it a fresh data file, default weapon
		/// and equipment, and scales it by 4.25. It shows the hero with the same unlock rule as the
		/// list, no stats and no auto-fit.
		/// </summary>
		private void DisplayHeroClass(UIO_EncyclopediaListItem inItem)
		{
			GE_HeroDataFile.ENUM_HeroClass inClass = (GE_HeroDataFile.ENUM_HeroClass) System.Enum.Parse(typeof (GE_HeroDataFile.ENUM_HeroClass), inItem.itemID);
			
			GE_BaseHero heroObj = _uiScreen.createTypedObjectFromPrefab<GE_BaseHero>( OTTTDAssets.instance.getHeroTransformByName( inItem.itemID ) );
			heroObj.isInUI = true;
			heroObj.datafile = GE_GameData.createNewHero(inClass);
			GE_GameData.createDefaultWeaponForHero(heroObj.datafile, false);
            heroObj.initEquipment();
			heroObj.transform.localScale = Vector3.one * 4.25f;
			
			if(!unlockEverything && GE_GameData.getHeroSlotsUnlocked() <= (int)inClass)
			{
				Create3DView(heroObj,"Herocorp"+GE_GameData.TM+" is yet to recruit this hero. Come back after you have wasted some more enemies.",false,false,false);
			}
			else
			{
				string description = GE_GameData.getClassDescription(inClass);
				// An unlocked hero's text is its class description, a blank line, then the extra
				// encyclopedia text.
				description = description + "\n\n" + GE_GameData.getClassEncyclopediaExtra(inClass);
				
				Create3DView(heroObj, description, true, false, false);
			}
		}
		
		/// <summary>
		/// Lists tower types 3 to 14 with display names and icons, indexed from 0. A tower counts
		/// as researched when the tech level is at least the tower's techLevel + 1; for example,
		/// techLevel 2 needs tech 3.
		/// </summary>
		private void ListTowers()
		{
			GE_GameConst.towerArchType tempTowType = GE_GameConst.towerArchType.NONE;
			
			string towerID = string.Empty;
			string displayName = string.Empty;
			string iconSprite = string.Empty;
			
			for(int i= 3; i < 15; i++)
			{
				tempTowType = (GE_GameConst.towerArchType) i;
				towerID = System.Enum.GetName(typeof (GE_GameConst.towerArchType), tempTowType);
				
				switch(tempTowType)
				{
					case GE_GameConst.towerArchType.gatling:
						displayName = "Gatling Tower";
						iconSprite = "gTowerBtnGatlingLVL1";
					break;
					case GE_GameConst.towerArchType.blamwitzer:
						displayName = "Blamwitzer";
						iconSprite = "gTowerBtnBlamwitzerLVL1";
					break;
					case GE_GameConst.towerArchType.velocadrone:
						displayName = "Velocadrone";
						iconSprite = "gTowerBtnVelocadroneLVL1";
					break;
					case GE_GameConst.towerArchType.pulseCannon:
						displayName = "Pulse Cannon";
						iconSprite = "gTowerBtnCannonLVL1";
					break;
					case GE_GameConst.towerArchType.omnicannon:
						displayName = "Omnicannon";
						iconSprite = "gTowerBtnOmnicannonLVL1";
					break;
					case GE_GameConst.towerArchType.disruptorchet:
						displayName = "Deathbeamer";
						iconSprite = "gTowerBtnDisruptorchetLVL1";
					break;
					case GE_GameConst.towerArchType.shock:
						displayName = "Shock Tower";
						iconSprite = "gTowerBtnShockLVL1";
					break;
					case GE_GameConst.towerArchType.shieldEmitter:
						displayName = "Shield Emitter";
						iconSprite = "gTowerBtnShieldEmitterLVL1";
					break;
					case GE_GameConst.towerArchType.healthGun:
						displayName = "Healthenator";
						iconSprite = "gTowerBtnHealthGunLVL1";
					break;
					case GE_GameConst.towerArchType.rocket:
						displayName = "Rocket Tower";
						iconSprite = "gTowerBtnRocketLVL1";
					break;
					case GE_GameConst.towerArchType.needler:
						displayName = "Needler";
						iconSprite = "gTowerBtnNeedlerLVL1";
					break;
					case GE_GameConst.towerArchType.AABattery:
						displayName = "Anti Air Battery";
						iconSprite = "gTowerBtnAABatteryLVL1";
					break;
				}
				
				if(!unlockEverything && GE_GameData.getTechLevel() < GE_GameData.getFloatValForTower(towerID,"techLevel") + 1)
				{
					CreateEncyclopediaListItem((i-3),towerID,"Undiscovered Tower",unknownIcon);
				}
				else
				{
					// Researched rows carry intVal 1; locked rows keep -1, which DisplayTower also
					// clamps to level 1.
					CreateEncyclopediaListItem((i-3),towerID,displayName,iconSprite,0,1);
				}
			}
		}
	
		/// <summary>
		/// Builds a tower at level 1 to 3 from the install-point prefab. The weapon is reset onto
		/// the turret location, and a drone weapon's drone is placed 65 units to the left. It then
		/// shows the 3D view and, when researched, the level arrows and base-tower link.
		/// </summary>
		private void DisplayTower(UIO_EncyclopediaListItem inItem)
		{
			int towerLevel = Mathf.Clamp(inItem.itemIntVal,1,3);
            GE_BaseTower tower = _uiScreen.createTypedObjectFromPrefab<GE_BaseTower>(OTTTDAssets.instance.tower_installPoint);
            tower.installTurret((GE_GameConst.towerArchType) System.Enum.Parse(typeof (GE_GameConst.towerArchType), inItem.itemID),false,towerLevel);
            tower.transform.rotation = Quaternion.identity;
            GE_BaseWeapon weapon = tower.getWPN();
            weapon.transform.parent = tower.turretloc.transform;
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.identity;

            GE_TurretVelocadrone visualDrone = weapon as GE_TurretVelocadrone;
            if (visualDrone != null)
            {
                visualDrone.Drone.isInUI = true;
                visualDrone.Drone.transform.parent = weapon.transform;
                visualDrone.Drone.transform.localPosition = Vector3.right * -65f;
				visualDrone.Drone.transform.localRotation = Quaternion.identity;
			}
			
			_entryFrame.objTitle.setString(weapon.weaponName.ToUpper(),"font_OTTTD_heading",OTTTDAssets.gcol_btnBlue,true);
			
			// Same research rule as ListTowers; locked towers get no buttons.
			if(!unlockEverything && GE_GameData.getTechLevel() < GE_GameData.getFloatValForTower(inItem.itemID,"techLevel") + 1)
			{
				Create3DView(tower,"Herocorp"+GE_GameData.TM+" scientists are yet to research this tower. Why not kill some enemies while you are waiting?",false, false);
			}
			else
			{
				Create3DView(tower,GE_GameData.getStringValForTower(inItem.itemID,"description"),true, false);
				
				#region Buttons
					// A back arrow below the maximum level and a forward arrow above the minimum
					// both call NextTowerLevel with the target level in intVal. The forward arrow
					// reuses the back sprite, mirrored by a -1 x scale.
					if(towerLevel > 1) //Prev Button
					{
						_btnPrev3dEntry = _uiScreen.createSpriteNamed("gBtnBack");
						_uiScreen.setObjectInteraction(_btnPrev3dEntry,MGUIInteraction.interactionPhase.all,NextTowerLevel, OTTTDAssets.sfx.sfx_uiSubtleClick, 1.5f, string.Empty, towerLevel -1);
						_btnPrev3dEntry.transform.parent = _entryContent.transform;
						_btnPrev3dEntry.x = _entryFrame.borderLeft + _btnPrev3dEntry.w2 + 10;
						_btnPrev3dEntry.ly = _entryFrame.y + _btnPrev3dEntry.h2 + 55;
					}
					
					if(towerLevel < 3) //Next Button
					{
						_btnNext3dEntry = _uiScreen.createSpriteNamed("gBtnBack");
						_uiScreen.setObjectInteraction(_btnNext3dEntry,MGUIInteraction.interactionPhase.all,NextTowerLevel, OTTTDAssets.sfx.sfx_uiSubtleClick, 1.5f, string.Empty, towerLevel +1);
						_btnNext3dEntry.transform.parent = _entryContent.transform;
						_btnNext3dEntry.x = _entryFrame.borderRight +- _btnNext3dEntry.w2 - 10;
						_btnNext3dEntry.ly = _entryFrame.y + _btnNext3dEntry.h2 + 55;
						_btnNext3dEntry.transform.localScale = new Vector3(-1,1,1);
					}
					
					// A non-empty transformLinkA names the tower this one is built from. Its icon
					// is shown top-right with a right-aligned "BASE:" label just to its left.
					string parentTower = GE_GameData.getStringValForTower(inItem.itemID,"transformLinkA");
					if(parentTower != string.Empty) //Parent Tower
					{
						string parentTowerIcon = string.Empty;
						switch((GE_GameConst.towerArchType) System.Enum.Parse(typeof (GE_GameConst.towerArchType), parentTower))
						{
							case GE_GameConst.towerArchType.gatling: parentTowerIcon = "gTowerBtnGatlingLVL1"; break;
							case GE_GameConst.towerArchType.blamwitzer: parentTowerIcon = "gTowerBtnBlamwitzerLVL1"; break;
							case GE_GameConst.towerArchType.velocadrone: parentTowerIcon = "gTowerBtnVelocadroneLVL1"; break;
							case GE_GameConst.towerArchType.pulseCannon: parentTowerIcon = "gTowerBtnCannonLVL1"; break;
							case GE_GameConst.towerArchType.omnicannon: parentTowerIcon = "gTowerBtnOmnicannonLVL1"; break;
							case GE_GameConst.towerArchType.disruptorchet: parentTowerIcon = "gTowerBtnDisruptorchetLVL1"; break;
							case GE_GameConst.towerArchType.shock: parentTowerIcon = "gTowerBtnShockLVL1"; break;
							case GE_GameConst.towerArchType.shieldEmitter: parentTowerIcon = "gTowerBtnShieldEmitterLVL1"; break;
							case GE_GameConst.towerArchType.healthGun: parentTowerIcon = "gTowerBtnHealthGunLVL1"; break;
							case GE_GameConst.towerArchType.rocket: parentTowerIcon = "gTowerBtnRocketLVL1"; break;
							case GE_GameConst.towerArchType.needler: parentTowerIcon = "gTowerBtnNeedlerLVL1"; break;
							case GE_GameConst.towerArchType.AABattery: parentTowerIcon = "gTowerBtnAABatteryLVL1"; break;
						}
						
						MGBaseObject tempParentIcon = _uiScreen.createSpriteNamed(parentTowerIcon);
						tempParentIcon.transform.parent = _entryContent.transform;
						tempParentIcon.lx = _entryFrame.w2 - tempParentIcon.w2 - 10;
						tempParentIcon.ly = _entryFrame.h2 - tempParentIcon.h2 - 65;
						
						MGSpriteString parentLabel = _uiScreen.createCustomObject<MGSpriteString>("Parent Label");
						parentLabel.transform.parent = _entryContent.transform;
						
						parentLabel.lx = tempParentIcon.lBorderLeft - 10;
						parentLabel.ly = tempParentIcon.ly;
						
						parentLabel.alignment = MGSpriteString.stringAlignment.right;
						
						parentLabel.setString("BASE: ","font_OTTTD_subHeading",OTTTDAssets.gcol_btnBlue);
					}
				#endregion
			}
		}
		
		/// <summary>
		/// Redisplays the current tower at the level stored in the button. DisplayTower does not
		/// clear the panel itself, so the clearing here is required first. The level is passed
		/// through itemIntVal and then reset to -1, so a later selection starts at level 1 again.
		/// </summary>
		private void NextTowerLevel(MGUIInteraction uiInteraction)
		{
			if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
			{
				RemoveEntryContents();
				_lastSelected.itemIntVal = uiInteraction.intVal;
				DisplayTower(_lastSelected);
				_lastSelected.itemIntVal = -1;
			}
		}
	
		/// <summary>
		/// Lists one world's enemy prefabs in ascending health order, skipping names in exceptions.
		/// Skipped entries shift later indices down, so sorted [A, B, C] with B excluded gives A
		/// index 0 and C index 1. A category that is not an enemy group leaves enemyList null, and
		/// nothing is listed.
		/// </summary>
		private void ListEnemies(ContentList type, string[] exceptions)
		{
			string iconSprite = string.Empty;
			
			switch (type)
			{
				case ContentList.SteamcrustEnemies: iconSprite = "gWorldIconSC"; break;
				case ContentList.HorrorEnemies: iconSprite = "gWorldIconHL"; break;
			}
			
			GE_BaseEnemy tempBaseEnemy = null;
			
			List<Transform> enemyList = null;
			
			switch (type)
			{
				case ContentList.SteamcrustEnemies: enemyList = OTTTDAssets.instance.enemyList_steamCrust;break;
				case ContentList.HorrorEnemies: enemyList = OTTTDAssets.instance.enemyList_horror; break;
			}

            if (enemyList == null)
            {
                return;
            }

			List<GE_BaseEnemy> tempList = new List<GE_BaseEnemy>(enemyList.Count);
			
			for(int i=0; i < enemyList.Count; i++)
			{
				tempBaseEnemy = enemyList[i].GetComponent<GE_BaseEnemy>();
				if(tempBaseEnemy != null)
                {
					tempList.Add(tempBaseEnemy);
				}
			}
			tempList.Sort(CompareEnemy);
			
			int thisObject = 0;
			for(int i=0; i < tempList.Count; i++)
			{
				bool skipped = false;
				tempBaseEnemy = tempList[i];
				
				for(int x=0; x < exceptions.Length; x++)
				{
					if(tempBaseEnemy.name == exceptions[x])
					{
						skipped = true;
						break;
					}
				}
				
				if(skipped){thisObject ++;continue;}
				
				if(!unlockEverything && !GE_GameData.getEnemyDiscovered(tempBaseEnemy))
				{
					CreateEncyclopediaListItem((i-thisObject),tempBaseEnemy.name,"Undiscovered",unknownIcon);
				}
				else
				{
					CreateEncyclopediaListItem((i-thisObject),tempBaseEnemy.name,tempBaseEnemy.UnitName,iconSprite);
				}
			}
		}
		
		/// <summary>
		/// Orders by base health, then by the first character of UnitName. Enemies that tie on both
		/// compare equal, and List.Sort does not keep their order fixed.
		/// </summary>
		private int CompareEnemy(GE_BaseEnemy x, GE_BaseEnemy y)
		{
            if (x.healthBase > y.healthBase) { return 1; }
            if (x.healthBase < y.healthBase) { return -1; }

            if (x.UnitName[0] > y.UnitName[0]) { return 1; }
            if (x.UnitName[0] < y.UnitName[0]) { return -1; }

            return 0;
		}

		/// <summary>
		/// Spawns the prefab whose object name matches the item ID and adjusts some renderers. It
		/// then shows the unit with auto-fit and stats. Kraken Head also receives three tentacle
		/// prefabs at fixed offsets and angles.
		/// </summary>
		private void DisplayEnemy(ContentList type, UIO_EncyclopediaListItem inItem)
		{
			List<Transform> enemyList = null;
			switch (type)
			{
				case ContentList.SteamcrustEnemies: enemyList = OTTTDAssets.instance.enemyList_steamCrust;break;
				case ContentList.HorrorEnemies: enemyList = OTTTDAssets.instance.enemyList_horror; break;
			}
			
			GE_BaseEnemy enemyObj = null;
			for(int i =0; i < enemyList.Count; i++)
			{
				if(inItem.itemID == enemyList[i].name)
				{
					enemyObj = _uiScreen.createTypedObjectFromPrefab<GE_BaseEnemy>( enemyList[i] );
                    // Units whose name ends in "Shark Boss" have child renderers whose names
                    // contain "shadow" switched off.
                    if (enemyObj.UnitName.EndsWith("Shark Boss"))
                    {
                        foreach (Renderer r in enemyObj.GetComponentsInChildren<Renderer>())
                        {
                            if (r.name.Contains("shadow")){r.gameObject.SetActive(false);}
                        }
                    }
                    
					if(!unlockEverything && !GE_GameData.getEnemyDiscovered(enemyObj))
					{
						
                        // The fragments match names starting with either letter case; while
                        // undiscovered, renderers named m_helicrabBlades are switched off.
                        if(enemyObj.name.Contains("elicrab") || enemyObj.name.Contains("harkBoss"))
						{
							foreach(Renderer rend in enemyObj.GetComponentsInChildren<Renderer>())
							{
								if(rend.name == "m_helicrabBlades"){rend.enabled = false;}
							}
						}
					}
					
					break;
				}
			}
			
			if(!unlockEverything && !GE_GameData.getEnemyDiscovered(enemyObj))
			{
				Create3DView(enemyObj,"This enemy has not yet been discovered. Find the enemy during a mission to unlock its info in the Encyclopedia.",false);
			}
			else
			{
				Create3DView(enemyObj,enemyObj.unitInfo,true);
			}
			
			// Tentacles are added after Create3DView has run, so their UI layer and, when
			// undiscovered, the undiscovered material are applied here separately.
			if(enemyObj.UnitName == "Kraken Head")
			{
				GE_KrakenTentacle tentacle;
				
				tentacle = _uiScreen.createTypedObjectFromPrefab<GE_KrakenTentacle>( OTTTDAssets.instance.enemyPrefabs["krakenTentacleTesla"] );
				tentacle.transform.parent = enemyObj.transform;
				tentacle.transform.localScale = Vector3.one * 0.5f;
				tentacle.transform.localPosition = new Vector3(400,100,-300);
				tentacle.isInUI = true;
				MGTools.recursiveLayerChange(tentacle.transform,"UI");
				
				tentacle = _uiScreen.createTypedObjectFromPrefab<GE_KrakenTentacle>( OTTTDAssets.instance.enemyPrefabs["krakenTentacleTesla"] );
				tentacle.transform.parent = enemyObj.transform;
				tentacle.transform.localScale = Vector3.one * 0.5f;
				tentacle.transform.localPosition = new Vector3(-300,100,-300);
				tentacle.transform.localRotation = Quaternion.Euler(Vector3.up*130);
				tentacle.isInUI = true;
				MGTools.recursiveLayerChange(tentacle.transform,"UI");
				
				tentacle = _uiScreen.createTypedObjectFromPrefab<GE_KrakenTentacle>( OTTTDAssets.instance.enemyPrefabs["krakenTentacleTesla"] );
				tentacle.transform.parent = enemyObj.transform;
				tentacle.transform.localScale = Vector3.one * 0.5f;
				tentacle.transform.localPosition = new Vector3(-300,100,400);
				tentacle.transform.localRotation = Quaternion.Euler(Vector3.up*-50);
				tentacle.isInUI = true;
				MGTools.recursiveLayerChange(tentacle.transform,"UI");
				
				if(!unlockEverything && !GE_GameData.getEnemyDiscovered(enemyObj))
				{
					Renderer[] renderers = enemyObj.GetComponentsInChildren<Renderer>();
					for(int r = 0; r < renderers.Length; r++)
					{
						renderers[r].material = OTTTDAssets.instance.mat_unit_undicovered;
					}
				}
			}
		}
	#endregion
}
