/*
 * Lowers the red channel of a mesh's vertex colors around the player and lets it fade back to 1
 * over revertTime. Entering the trigger assigns the player as the deformer and arms innerTimer.
 * While the mesh is visible and the timer is armed, Update raises every red value, repaints around
 * the deformer and uploads the colors. Leaving the trigger stops the painting, so the timer runs
 * out and the updates stop.
 */
using UnityEngine;

[RequireComponent(typeof (MeshFilter))]
public class FogDeformer : MonoBehaviour
{
	Mesh mesh;
	Renderer rend;
	Vector3 [] vertices;
	Color [] colors;

	float innerTimer;

	[SerializeField] Transform deformerObj;
	[SerializeField] float radius = 15f;
	[SerializeField] float revertTime = 6f;
	[SerializeField] AnimationCurve deformCurve = new AnimationCurve(new Keyframe(0,0.3f),new Keyframe(1,1));

	void Start () {
		mesh = GetComponent<MeshFilter>().mesh;
		rend = GetComponent<Renderer> ();

		vertices = mesh.vertices;
		colors = new Color[vertices.Length];

		for (int i = 0 ; i < colors.Length ; i++) {
			colors [i] = Color.white;
		}
	}

	void Update () {
		if (!rend.isVisible) {
			return; // Ignore to save perfomance
		}

		if (innerTimer <= 0f) {
			return; // Nothing to update
		}

		RevertColors ();

		if (deformerObj != null) {
			PaintColors ();
		}
		
		mesh.colors = colors;
	}

	void PaintColors() {
		for(var i = 0; i < vertices.Length; i ++) {
			var worldPos = transform.TransformPoint (vertices [i]);
			
			// Vertices above the deformer are brought down to its height, so only horizontal
			// distance counts for them.
			worldPos.y = Mathf.Min (worldPos.y, deformerObj.position.y);

			// Squared distance over radius squared: the curve is read at 0 on the player, 1 at radius.
			var sqrDist = (worldPos - deformerObj.position).sqrMagnitude / (radius * radius);

			// Min keeps the deepest dent until RevertColors raises it. With radius 15, a vertex
			// 7.5 units away reads the curve at 0.25, not 0.5.
			colors[i].r = Mathf.Min (colors[i].r, deformCurve.Evaluate (sqrDist) );
		}

		// Each painted frame re-arms the timer, so the countdown only progresses after the
		// deformer has left.
		innerTimer = revertTime;
	}

	void RevertColors() {
		for (int i = 0 ; i < colors.Length ; i++) {
			// Red rises by 1/revertTime per second; with revertTime 6, a vertex at 0 climbs back
			// to 1 in six seconds.
			colors [i].r = Mathf.Clamp01(colors [i].r + Time.deltaTime / revertTime);
		}

		innerTimer -= Time.deltaTime;
	}

	void OnTriggerEnter(Collider other) {
		if (!other.CompareTag ("Player")) {
			return;
		}

		deformerObj = other.transform;
		innerTimer = revertTime;
	}

	void OnTriggerExit(Collider other) {
		if (!other.CompareTag ("Player")) {
			return;
		}

		deformerObj = null;
	}
}
