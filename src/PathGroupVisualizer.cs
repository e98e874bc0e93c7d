/*
 * Draws gizmo lines between consecutive children in order, closing back to the first child when
 * looping.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PathGroupVisualizer : MonoBehaviour {
    [SerializeField] private Color pathColor = Color.white;
    [SerializeField] private bool loopingPath = true;
    void OnDrawGizmos() {
        Gizmos.color = pathColor;
        for(int i = 0; i < transform.childCount; i++) {
            Vector3 line;
            // Example: three children draw 0-1, 1-2, and 2-0 only when looping.
            if(i >= transform.childCount - 1) {
                if(loopingPath) line = transform.GetChild(0).position;
                else break;
            }
            else {
                line = transform.GetChild(i+1).position;
            }

            Gizmos.DrawLine(transform.GetChild(i).position, line);
        }
    }
}
