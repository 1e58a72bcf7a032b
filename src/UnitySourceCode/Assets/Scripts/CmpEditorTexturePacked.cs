/*
 * A component with no behaviour that serializes one material and one mesh reference.
 */
using UnityEngine;

[System.Serializable]
public class CmpEditorTexturePacked : MonoBehaviour
{
	public Material orgMaterial;
	public Mesh orgMesh;
}
