/*
 * Keeps the base material blit unchanged under its own component type, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraEffectUnderWater : CameraEffect
{
}
