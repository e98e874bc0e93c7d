/*
 * Tags a hanger object with the skin ID that SkinChanger and SkinShowRoom match against.
 */
using UnityEngine;

public class SkinHanger : MonoBehaviour 
{
	public SkinID id;
}
