using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
	public float acceleration;
	public Renderer motionVectorRenderer;

	private Rigidbody m_Rigidbody;

	// Uniforms
	static class Uniforms
	{
		internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
	}

	void Start()
	{
		m_Rigidbody = GetComponent<Rigidbody>();

		// Max angular velocity is fairly low by default, which can be a limitation for a racing game
		m_Rigidbody.maxAngularVelocity = 100f;
	}

	void Update()
	{
		if (Input.GetKey(KeyCode.UpArrow))
			m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.VelocityChange);
		else if (Input.GetKey(KeyCode.DownArrow))
			m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.VelocityChange);

		// Feed delta position to the motion vector shader
		var deltaPos = -m_Rigidbody.angularVelocity.x / 100f;

		// The renderer is optional; without it only the physics runs.
		if (motionVectorRenderer)
			motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(deltaPos, -0.25f, 0.25f));
	}
}
