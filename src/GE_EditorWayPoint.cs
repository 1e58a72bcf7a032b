/*
 * Draws editor-only gizmos that link each waypoint to its nextNode, so a chain of these components
 * shows a path in the Scene view, colored by pathID.
 */
using UnityEngine;

public class GE_EditorWayPoint : MonoBehaviour {

    public int pathID;
    public GE_EditorWayPoint nextNode;

    void OnDrawGizmos() {
        if (nextNode != null) {
            // Red is the fallback for any pathID outside 1 to 7; each matching check below
            // overrides it.
            Gizmos.color = Color.red;
            if (pathID == 1) {
                Gizmos.color = Color.green;
            }
            if (pathID == 2) {
                Gizmos.color = Color.yellow;
            }
            if (pathID == 3) {
                Gizmos.color = Color.black;
            }
            if (pathID == 4) {
                Gizmos.color = Color.cyan;
            }
            if (pathID == 5) {
                Gizmos.color = Color.grey;
            }
            if (pathID == 6) {
                Gizmos.color = Color.white;
            }
            if (pathID == 7) {
                Gizmos.color = Color.magenta;
            }
            
            
            Gizmos.DrawLine(transform.position, nextNode.transform.position);
            // The wire sphere of radius 10 sits 82% of the way toward nextNode, e.g. from (0,0,0)
            // to (100,0,0) it is drawn at (82,0,0), so it shows which end is the next node.
            Gizmos.DrawWireSphere(transform.position + (nextNode.transform.position - transform.position)*0.82f, 10f);
        }
    }

    void Start() {
	    
    }
	
    void Update() {
	    
    }
}
