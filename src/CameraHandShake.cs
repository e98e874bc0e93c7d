/*
 * While active, offsets the local position and rotation from the pose captured in Start using two
 * Perlin noise samples. At Start it registers itself with the CameraPoint on the same object,
 * which turns it on and off through SetActive.
 */
using UnityEngine;

public class CameraHandShake : MonoBehaviour
{
    #region Fields

    [SerializeField] private float speed = 0.8f;
    [SerializeField] private float amplitude = 0.015f;
    [SerializeField] private float degrees = 0.3f;

    private Vector3 initPosition;
    private Quaternion initRotation;
    private bool active;
    #endregion

    #region Funciones

    private void Start()
    {
        initPosition = transform.localPosition;
        initRotation = transform.localRotation;

        GetComponent<CameraPoint>().SetHandcamShake(this);
    }
    private void Update()
    {
        // When inactive the pose is not reset; it stays at the last offset that was applied.
        if (!active)
            return;

        // Perlin output is centred by subtracting 0.5, giving roughly ±0.5. With the defaults this
        // is up to about 0.0075 units of movement and 0.15 degrees of tilt.
        float x = (Mathf.PerlinNoise(Time.time * speed, 0) - 0.5f);
        float y = (Mathf.PerlinNoise(0, Time.time * speed) - 0.5f);

        Vector3 translation = new Vector3(x * amplitude, y * amplitude, 0);
        transform.localPosition = initPosition + translation;

        Quaternion shakeRot = Quaternion.Euler(x * degrees, y * degrees, 0);
        transform.localRotation = initRotation  * shakeRot;
    }

    public void SetActive(bool value)
    {
        active = value;
    }
    #endregion
}
