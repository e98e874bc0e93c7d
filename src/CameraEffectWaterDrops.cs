/*
 * The same base blit; CameraFXControl drives its "_Amount" value and enables or disables it.
 */
using UnityEngine;
[ExecuteInEditMode]
public class CameraEffectWaterDrops : CameraEffect
{
}
