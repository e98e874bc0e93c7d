/*
 * Serializable skin entry. SetSkinActive shows or hides its art object, and when activating,
 * records this skin as SkinManager's active skin.
 */
using UnityEngine;

[System.Serializable]
public class Skin {
    public string name = "skin_default";
    public SkinID id;
    public GameObject artObject;
    public bool hidePlayerBaseArt;
    public Material flickerMaterial;

    public void SetSkinActive(bool value){
        if(artObject != null) artObject.SetActive(value);
        if(value) SkinManager.activeSkin = this;
    }
}
