/*
 * Blits each rendered frame through mat when one is assigned, in edit mode too; the subclasses
 * reuse this pass.
 */
using UnityEngine;
[ExecuteInEditMode]
public class CameraEffect : MonoBehaviour
{
    #region Fields

    public Material mat;

    #endregion

    #region Functions

    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        if (mat != null) Graphics.Blit(src, dst, mat); //Post effect
    }
    #endregion
}
