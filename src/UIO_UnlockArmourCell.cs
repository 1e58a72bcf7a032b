/*
 * Builds an armour-unlock cell: the shared unlock panel with the armour name as mid title, a burst
 * sprite and the armour model filling the area above that title, and the armour description to the
 * right of the class divider. The base panel must be built first, because every placement reads
 * _frame, _midSectionTitle and _dividerClass. The armour's separate mesh pieces are merged into
 * one mesh on the armour object before it is reparented and fitted into the frame.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents this object in the scene.
/// Extend MGBaseObject for simple objects, use MGSpriteSheetObject where complex UV animations are needed.
/// </summary>
public class UIO_UnlockArmourCell : UIO_BaseUnlockCell
{
	public UIO_UnlockArmourCell ()
	{
	}
	
	// PRE: Public
	// POST: Creates a new armour unlock UI cell
	public void initGridCell(GE_HeroDataFile inHeroData, GE_BaseArmour inArmour, float inWidth, Action<MGUIInteraction> inCallbackYes, Action<MGUIInteraction> inCallbackNo = null)
	{
		// A null data file returns before anything is created.
		if ( inHeroData == null ) { return; }
		
		// Creates the base panel
		BuildUnlockPanel(inHeroData, string.Empty, inArmour.armourName.ToUpper() + " - AVAILABLE!", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_deepBlue, inCallbackYes, inArmour.armourName, (int)inHeroData.heroClass, inCallbackNo);
		
		// Burst
		MGBaseObject burst = _uiScreen.createSpriteNamed("gCellBurst");
		burst.transform.parent = _frame.transform;
		// Centred in the area between the mid title's top and the frame top less its title bar,
		// and stretched to fill that area; for example, mid top 50, frame top 250 and no title bar
		// give ly = 150 and a height of 200.
		burst.ly = _midSectionTitle.borderTop + (_frame.borderTop - _frame.titleBarHeight - _midSectionTitle.borderTop) * 0.5f;		
		burst.lz = 1f;
		burst.transform.localScale = new Vector3(_frame.w / burst.w, (_frame.borderTop - _frame.titleBarHeight - _midSectionTitle.borderTop) / burst.h, 1f);
		
		// Optimize the mesh to increase framerate
		MeshFilter armourMeshFilter = inArmour.gameObject.AddComponent<MeshFilter>();
		// One CombineInstance per mesh piece, each carrying that piece's local-to-world matrix, so
		// the merged mesh keeps the pieces' relative placement.
		CombineInstance[] combine  = new CombineInstance[inArmour.meshPieces.Count];
		for (int i = 0; i < inArmour.meshPieces.Count; i++)
		{
			combine[i].mesh = inArmour.meshPieces[i].sharedMesh;
			combine[i].transform = inArmour.meshPieces[i].transform.localToWorldMatrix;
		}
		armourMeshFilter.mesh = new Mesh();
		armourMeshFilter.mesh.CombineMeshes(combine);
		armourMeshFilter.mesh.Optimize();
		MeshRenderer armourMeshRenderer = inArmour.gameObject.AddComponent<MeshRenderer>();
		armourMeshRenderer.material = inArmour.armourMaterial;
		// The merged mesh neither casts nor receives shadows.
		armourMeshRenderer.castShadows = armourMeshRenderer.receiveShadows = false;
		
		// Armour model
		MGTools.recursiveLayerChange(inArmour.transform, "UI");
		inArmour.transform.parent = _frame.transform;
		inArmour.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		inArmour.LPZ();
		// Fits the model into 80% of the frame width and 70% of the area's height; the returned
		// vector is then subtracted from the target position to offset the model.
		Vector3 dimensions = MGTools.Fit3DModelToFrame(inArmour.transform, (_frame.w * 0.8f), (_frame.borderTop - _frame.titleBarHeight - _midSectionTitle.borderTop) * 0.7f);
		inArmour.lx = -dimensions.x;
		inArmour.ly = _midSectionTitle.borderTop + (_frame.borderTop - _frame.titleBarHeight - _midSectionTitle.borderTop) * 0.5f - dimensions.y;
		inArmour.lz = -50f;
		
		// Armour description string.
		MGSpriteString armourDescription = _uiScreen.createCustomObject<MGSpriteString>("weaponDescription");
		armourDescription.transform.parent = _frame.transform;
		// The description wraps in the space right of the class divider, less 20, and is centred
		// in that space.
		armourDescription.lineWidth = _frame.borderRight - _dividerClass.x - 20f;
		armourDescription.alignment = MGSpriteString.stringAlignment.center;
		armourDescription.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
		armourDescription.setString(inArmour.armourDescription, "font_OTTTD_body", OTTTDAssets.gcol_btnBlue, true);
		armourDescription.LPZ();
		armourDescription.lx = _dividerClass.x + (_frame.borderRight - _dividerClass.x) * 0.5f;
		armourDescription.ly = _dividerClass.ly;
	}
}
