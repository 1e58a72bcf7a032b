/*
 * Base for selectable HUD elements. It keeps a selected flag and paints every vertex of the listed
 * meshes in the selected, deselected or pressed colour. init marks those meshes for frequent
 * updates, destruct clears them, and setColor does nothing when the colour is unchanged. When
 * boundsObj is set, width and height come from its renderer bounds; otherwise they come from the
 * stored sizes.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIO_BaseSelectableHUDElement : MGBaseObject {

    /// <summary>
    /// Meshes whose vertex colours setColor overwrites. init and destruct skip null entries, but
    /// setColor does not.
    /// </summary>
    public List<MeshFilter> colorSwapMeshFilters;

    public GameObject hitBoxParent;
    public GameObject boundsObj;

    public Color selectedColor;
    public Color deselectedColor;
    public Color downColor;

    /// <summary>
    /// The last colour setColor wrote, so a repeated colour can be skipped.
    /// </summary>
    protected Color _currentColor;
    public bool isCurrentlyDown = false;

    protected BoxCollider _hitBox;

    protected bool _isSelected = false;

    protected Vector3 _hitBoxSize = Vector3.one;
	
	
	public UIO_BaseSelectableHUDElement()
	{
		
	}

    public override void init()
    {
        base.init();

        if (colorSwapMeshFilters != null)
        {
            foreach (MeshFilter mf in colorSwapMeshFilters)
            {
                if (mf != null)
                {
                    // Tells Unity the mesh will be rewritten often, because setColor replaces its
                    // colour array on each state change.
                    mf.mesh.MarkDynamic();
                }
            }
        }
    }

    public override void destruct()
    {
        if (colorSwapMeshFilters != null)
        {
            foreach (MeshFilter mf in colorSwapMeshFilters)
            {
                if (mf != null)
                {
                    mf.mesh.Clear();
                }
            }
        }

        base.destruct();
    }

    public bool isSelected
    {
        get
        {
            return _isSelected;
        }
    }

    public void setSelected()
    {
        this.setColor(selectedColor);
        _isSelected = true;
    }

    public void setDeselected()
    {
        this.setColor(deselectedColor);
        _isSelected = false;
    }

    public void setDownState()
    {
        this.setColor(downColor);
    }

    public override float h
    {
        get
        {
            if (boundsObj != null)
            {
                return boundsObj.renderer.bounds.size.y;
            }
            else
            {
                return _h;
            }
        }
    }

    public override float w
    {
        get
        {
            if (boundsObj != null)
            {
                return boundsObj.renderer.bounds.size.x;
            }
            else
            {
                return _w;
            }
        }
    }

    public override BoxCollider addCustomBoxCollider()
    {
        // hitBoxParent must already be set. _hitBoxSize keeps half of the collider's world-space
        // bounds.
        _hitBox = hitBoxParent.gameObject.AddComponent<BoxCollider>();
        _hitBoxSize = _hitBox.bounds.extents;
        return _hitBox;
    }

    protected virtual void setColor(Color inColor)
    {
        if (_currentColor == inColor)
        {
            return;
        }

        _currentColor = inColor;

        if (colorSwapMeshFilters != null)
        {
            for (int i = 0; i < colorSwapMeshFilters.Count; i++)
            {
                MeshFilter mf = colorSwapMeshFilters[i];
                // Every vertex gets the same colour, and the filled array is assigned back through
                // mesh.colors so the mesh takes it.
                Color[] quadColors = mf.mesh.colors;
                for (int j = 0; j < quadColors.Length; j++)
                {
                    quadColors[j] = inColor;
                }

                mf.mesh.colors = quadColors;
            }
        }

    }
}
