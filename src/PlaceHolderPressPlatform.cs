/*
 * Moves the object 2 units straight down in world space on each Move call.
 */
using UnityEngine;

public class PlaceHolderPressPlatform : MonoBehaviour
{
    public void Move()
    {
        transform.Translate(Vector3.down * 2f, Space.World);
    }
}
