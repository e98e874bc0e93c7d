using System.Collections;
using UnityEngine;

public class FakeShadow : MonoBehaviour {

	/// <summary>
	/// La distancia maxima a la que "llega" la sombra.
	/// </summary>
	public float maxDistance = 10f;

	/// <summary>
	/// Que layer tiene que chocar la raycast.
	/// </summary>
	[Header ("•Behaviour")]
	public LayerMask layer;

	/// <summary>
	/// El prefab que se va a instanciar... ese va a ser el "mesh"
	/// que mostrará la sombra.
	/// </summary>
	public GameObject shadowPrefab;

	/// <summary>
	/// El tamaño en máxima resolución de la sombra.. sobre todo en el eje perpendicular
	/// a la sombra...
	/// </summary>
	public float shadowSize = 0.5f;

	/// <summary>
	/// Distancia hacia arriba de la superficie donde choque el raycast.
	/// </summary>
	public float groundOffset = 0.02f;

	/// <summary>
	/// Si tiene que alinearse a la superficie sobre la que se proyecta.
	/// </summary>
	public bool alignPlane = true;


	[Space (16)]
	[Header("•Animated Entry")]
	public bool animEntry;
	public float minSize = 0.2f;
	public float animTime = 1;

	Transform shadow;
	Renderer rend;

	Coroutine co;
	public bool isActive = true;

	void Awake ()
	{
		// The shadow is a child quad turned to face down, so it moves together with this object.
		shadow = Instantiate (shadowPrefab, transform.position, Quaternion.AngleAxis (90, Vector3.right), this.transform).transform;
		shadow.localScale = Vector3.one * shadowSize;

		rend = shadow.GetComponent<Renderer> ();
	}

	void Update ()
	{

		// The raycast is skipped while an active shadow is off screen. A hidden shadow keeps
		// raycasting so it can come back.
		if ( !rend.isVisible && isActive)
			return;

		RaycastHit hit;
		Ray ray = new Ray( transform.position, Vector3.down );

		if ( Physics.Raycast(ray, out hit, maxDistance, layer)) {
			if (!isActive) {
				shadow.gameObject.SetActive (true);
				isActive = true;
			}
			shadow.position = hit.point + Vector3.up * groundOffset;

			// LookRotation of the negative normal lays the quad flat on sloped ground.
			if ( alignPlane )
				shadow.rotation = Quaternion.LookRotation (-hit.normal);
		}
		else
		{
			// On a miss the shadow is hidden just once, and isActive stops it from being toggled
			// every frame.
			if (isActive)
			{
				shadow.position = transform.position;
				shadow.gameObject.SetActive (false);
				isActive = false;
			}
		}
	}

	void OnDisable ()
	{
		
		if ( shadow != null )
			shadow.gameObject.SetActive( false );
	}

	/// <summary>
	/// On enable the shadow either appears at once or grows from minSize, and any grow animation
	/// still running is restarted.
	/// </summary>
	void OnEnable ()
	{
		if (shadow != null)
		{
			if ( !animEntry )
			{
				shadow.gameObject.SetActive (true);
				isActive = true;
				return;
			}
			if( co != null )
				StopCoroutine( co );
			
			co = StartCoroutine( ShadowSizeAnim() );
		}
	}

	IEnumerator ShadowSizeAnim ()
	{
		float t = 0;
		Vector3 s0 = Vector3.one * minSize;
		Vector3 s1 = Vector3.one * shadowSize;
		shadow.gameObject.SetActive (true);
		isActive = true;

		while (t < 1)
		{
			
			shadow.localScale = Vector3.Lerp (s0, s1, Mathf.SmoothStep (0, 1, t));
			// animTime is in seconds, and a value of 0 ends the animation in a single frame.
			t += Time.deltaTime / animTime;
			yield return null;
		}

		// Sets the exact final size, because t can stop short of 1 or go past it.
		shadow.localScale = Vector3.one * shadowSize;
	}
}
