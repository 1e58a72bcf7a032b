/*
 * A vertical list of UIO_ListItem objects. addItem tracks the widest item and the running total
 * height, which the w and h overrides report. Update stacks the items downward each frame with an
 * 8-unit gap. It also reveals them one at a time over successive frames, driven by
 * _initializationIndex. Pressing and releasing an item collapses the others and expands it, like
 * an accordion. init must run before any item is added or cleared.
 */
using UnityEngine;
using System;	
using System.Collections.Generic;
												
public class UIO_VerticalItemList : MGBaseObject
{	
	///////////////// ****** GEOMETRY ****** //////////////////*
	
	float _itemWidth = 1;
	/// <summary>
	/// Public and not read by any method here.
	/// </summary>
	public float centroidX;

	/// <summary>
	/// Starts at 1 rather than 0, and clearItems resets it to 1.
	/// </summary>
	float _totalHeight = 1;



	//////////////// ****** USER VARS ****** ////////////////
	public float itemWidth = 100;

	private List<UIO_ListItem> _itemList;

    /// <summary>
    /// Counts up once per item per Update. Item i is revealed once the count exceeds 3 × i.
    /// Starting at -2 delays the first reveal by a few frames.
    /// </summary>
    private int _initializationIndex = -2;


	//////// ****** SYSTEM FUNCTIONS ****** /////////////////////

	public UIO_VerticalItemList() : base()
	{
	}

	public override void init()
	{
		base.init();

		_itemList = new List<UIO_ListItem>();
	}



	 /// <summary>
	 /// Reports 0 before init has created the list.
	 /// </summary>
	 public int numItems
	{
		get{ 
			if(_itemList != null)
				return _itemList.Count;

			return 0;
		}
		 
	 }

	 /// <summary>
	 /// Returns null for an empty list rather than throwing.
	 /// </summary>
	 public UIO_ListItem getLastItem()
	 {
		 if(_itemList.Count < 1)
		 {
			 return null;
		 }

		 return _itemList[_itemList.Count - 1];
	 }

	 /// <summary>
	 /// Sums item heights directly, so unlike h it omits the starting 1 and the 8-unit gaps.
	 /// </summary>
	 public float getCombinedHeight()
	 {
		 float temp_height = 0.0f;

		 for(int i = 0; i < _itemList.Count; ++i)
		 {
			 temp_height += _itemList[i].h;
		 }

		 return temp_height;


	 }




	//////// ****** USER FUNCTIONS ****** /////////////////////

	public void createSubObjects()
	{

	}

	/// <summary>
	/// Destroys the items, then resets the height and the reveal counter, so the next batch
	/// animates in from the start. _itemWidth is not reset and keeps its previous maximum.
	/// </summary>
	public void clearItems()
	{
		foreach(UIO_ListItem obj in _itemList)
		{
			obj.destruct();
		}

		_itemList.Clear();

		_totalHeight = 1;

        _initializationIndex = -2;
	}

	/// <summary>
	/// Items are parented here but not positioned; Update places them on its next pass.
	/// </summary>
	public void addItem( UIO_ListItem inItem)
	{	
		inItem.transform.parent = this.transform;

		// The list width is the widest item added so far.
		if(inItem.w > _itemWidth)
			_itemWidth = inItem.w;

		_totalHeight += inItem.h;

		_itemList.Add(inItem);


	}


	public void collapseList()
	{
		for(int i = 0; i < _itemList.Count; ++i)
		{
			_itemList[i].isExpanded = false;
		}
	}



	void listItemPress(MGUIInteraction uiInteraction)
	{
		if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down)
		{
			
		}

		// Acts only on release. The down phase does nothing.
		if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			UIO_ListItem item = uiInteraction.parentObj as UIO_ListItem;

			if( item != null)
			{
				// Collapses every item first, so exactly the pressed one ends up expanded.
				collapseList();

				item.isExpanded = true;
			}




		}

	}



	public void setHeroWeaponsList()
	{
		clearItems();

		int numWeapons = 3 + (int)(UnityEngine.Random.value * 3);

		for(int i=0; i < numWeapons; ++i)
		{


		}
		

	}

	public void setHeroArmourList()
	{
		clearItems();
	}



	public override float w
	{
		get{ return _itemWidth; }
	}

	public override float h
	{
		get{ return _totalHeight; }
	}



	/// <summary>
	/// Each call reveals items gradually. Example with two items: item 0 is arranged and activated
	/// on the third Update (count 2 &gt; 0), and item 1 on the fourth (count 5 &gt; 3).
	/// </summary>
	public override void Update()
	{

        
		for(int i=0; i < _itemList.Count; ++i)
		{
            // The activeSelf check makes arrangeBGItems run only once per item, when it is first
            // shown.
            if (_initializationIndex > (i * 3))
            {
                if (!_itemList[i].gameObject.activeSelf)
                {
                    _itemList[i].arrangeBGItems();
                    _itemList[i].gameObject.SetActive(true);
                }
            }



            // Incremented once per item, so longer lists advance the counter faster per frame.
            _initializationIndex++;


            // Each item after the first hangs below the previous one, edge to edge plus 8.
            // Example: previous ly 0 and height 40, current height 60, gives 0 - 20 - 30 - 8 =
            // -58.
            if (i > 0)
			{
				float uIH = _itemList[i].h / 2;
				float tIH = _itemList[i-1].h / 2;

				_itemList[i].ly = _itemList[i-1].ly - tIH - uIH;

				_itemList[i].ly -= 8;

			}
			else
			{
				// The first item's top edge sits at its anchorY.
				_itemList[i].ly = _itemList[i].anchorY - (_itemList[i].h / 2);
			}
		}

		base.Update();
	}


}
