/*
 * Makes a button blink by dimming and restoring the vertex alpha of its meshes. init copies each
 * mesh's starting colours into originalColors in list order. setDisabledState writes copies with
 * alpha cut to 80%, and setEnabledState writes the saved copies back. Each is guarded by
 * _hasMutedStateColors, so repeated calls do nothing. Update picks between them from a timer that
 * keeps growing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIO_NextWaveBtn : MGBaseObject
{
    public GameObject progressBar;
    public GameObject msgParent;
    
    public List<MeshFilter> dynamicColorMeshes;
    
    /// <summary>
    /// Entry i belongs to dynamicColorMeshes entry i, so changing that list after init breaks the
    /// pairing.
    /// </summary>
    public List<Color[]> originalColors;
    private bool _hasMutedStateColors = false;

    private float _flashTimer;

    public override void init()
    {
        base.init();
        
        originalColors = new List<Color[]>();
        
        foreach(MeshFilter mf in dynamicColorMeshes)
        {
            mf.sharedMesh.MarkDynamic();
            
            // The colours are copied element by element, so the saved values stay as they were
            // when the mesh colours change later.
            Color[] originalMeshColors = new Color[mf.sharedMesh.colors.Length];
            
            for(int i=0;i<originalMeshColors.Length;i++)
            {
                originalMeshColors[i] = mf.sharedMesh.colors[i];
            }
            
            originalColors.Add(originalMeshColors);
        }
    }
    
    public void setDisabledState()
    {
        if(_hasMutedStateColors) return;
        
        int counter = 0;
        foreach(MeshFilter mf in dynamicColorMeshes)
        {
            Color[] mfColors = mf.sharedMesh.colors;
            
            for(int i=0;i<mfColors.Length; i++)
            {
                // Alpha is scaled from the saved colour rather than the current one, so muting
                // twice never compounds.
                mfColors[i] = originalColors[counter][i];
                mfColors[i].a *= 0.8f;
            }
            
            mf.sharedMesh.colors = mfColors;
            
            counter++;
        }
        
        _hasMutedStateColors = true;
    }
    
    public void setEnabledState()
    {
        if(!_hasMutedStateColors) return;
        
        int counter = 0;
        foreach(MeshFilter mf in dynamicColorMeshes)
        {
            mf.sharedMesh.colors = originalColors[counter];
            
            counter++;
        }
        
        _hasMutedStateColors = false;
    }

    public override void Update()
    {
        base.Update();
        
        _flashTimer += MGTime.deltaP;
        
        // The timer is truncated and taken modulo 16: values 9 to 15 mute the button and 0 to 8
        // restore it, so it is dim for 7 of every 16 units.
        if((int)_flashTimer % 16 > 8)
        {
            setDisabledState();
        }
        else
        {
            setEnabledState();
        }
    }
}
