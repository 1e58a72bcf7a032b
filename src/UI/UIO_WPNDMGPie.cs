/*
 * Draws a weapon's damage mix as a ring of slices. init turns each slice 18 degrees further than
 * the one before it. setDMGDisplayFromWeapon shows every slice and colours it for physical, energy
 * or fire damage by comparing its index with running slice counts out of 20. hide turns off every
 * slice's renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIO_WPNDMGPie : MGBaseObject
{
    public List<GameObject> dmgPieSlices;
   
	public override void init()
	{
		base.init();

        int sliceIdx = 0;
        foreach(GameObject slice in dmgPieSlices)
        {
            // Each slice is turned 18 degrees from the last, so 20 slices make a full circle.
            slice.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 18 * sliceIdx));
            sliceIdx++;
        }
	}
	
	public void setDMGDisplayFromWeapon(GE_BaseWeapon wpn)
	{
	    if(wpn == null) return;
	    
        // A share is computed only when its part is positive, which avoids dividing zero by a zero
        // total.
        float wpnTotal = wpn.physicalDamage + wpn.energyDamage + wpn.fireDamage;
        
        float physPC;
        if(wpn.physicalDamage > 0)
            physPC = wpn.physicalDamage / wpnTotal;
        else
            physPC = 0;
        
        float enPC;
        if(wpn.energyDamage > 0)
            enPC = wpn.energyDamage / wpnTotal;
        else
            enPC = 0;
        
        float firePC;
        if(wpn.fireDamage > 0)
            firePC = wpn.fireDamage / wpnTotal;
        else
            firePC = 0;
	    
	    int counter = 0;
	    foreach(GameObject slice in dmgPieSlices)
	    {
	        // Turning every renderer back on undoes an earlier hide.
	        slice.renderer.enabled = true;
	        
	        MeshFilter mfSlice = slice.GetComponent<MeshFilter>();
	        
	        if(mfSlice)
	        {
	            bool hasSet = false;
	            
	            // For example, physical 30 and energy 10 give physSlices 15 and enSlices 20. The
	            // checks use >=, so indices 0 to 15 get the physical colour and 16 to 20 get
	            // energy. Any slices past fireSlices keep their earlier colour.
	            float physSlices = Mathf.Round(physPC * 20);
	            
	            if((int)physSlices >= counter && physSlices > 0)
	            {
	                MGMeshUtil.setMeshColor(mfSlice, OTTTDAssets.instance.color_phys);
	                hasSet = true;
	            }
	            
	            float enSlices = physSlices + Mathf.Round(enPC * 20);
	            
                if((int)enSlices >= counter && !hasSet)
	            {
	                MGMeshUtil.setMeshColor(mfSlice, OTTTDAssets.instance.color_en);
	                hasSet = true;
	            }
	            
	            float fireSlices = enSlices + Mathf.Round(firePC * 20);
	            
                if((int)fireSlices >= counter && !hasSet)
	            {
	                MGMeshUtil.setMeshColor(mfSlice, OTTTDAssets.instance.color_fire);
	                hasSet = true;
	            }
	            
	        }
	        
	        counter++;
	    }
	}
	
	public void hide()
	{
	    foreach(GameObject slice in dmgPieSlices)
	    {
	        slice.renderer.enabled = false;
	    }
	}

}
