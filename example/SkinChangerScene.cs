// The skin changer: the game master, the player standing on a podium as a model, a row of hangers (one
// for each skin, the default skin's first) and the choice and confirm panels. A confirmed skin leaves
// for the scene that the showroom's flag names.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class SkinChangerScene
{
    public const string Name = "SkinChanger";
    public const string Home = "LevelHome";

    public static void Build()
    {
        LevelScene.BuildGame(-1);
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // The changer takes the input; the player only wears the skins.
        player.GetComponent<PlayerMaster>().enabled = false;
        GameObject podium = Go("Podium", null, 0f, -0.25f, 0f);
        Add<Animator>(podium);
        Add<BoxCollider>(podium).size = new Vector3(2f, 0.5f, 2f);
        player.transform.SetParent(podium.transform, true);

        GameObject root = Go("Hangers", null), slider = Go("Slider", root.transform);
        List<SkinHanger> hangers = new List<SkinHanger>();
        foreach (SkinID id in new[] { SkinID.none, SkinID.cheff, SkinID.pumpkinHead })
            hangers.Add(New<SkinHanger>("Hanger_" + id, slider.transform, "id", id));

        Transform ui = Go("ChangerCanvas", null).transform;
        GameObject choice = Panel("ChoicePanel", ui), confirm = Panel("ConfirmPanel", ui);
        Text label = New<Text>("SkinLabel", choice.transform);
        Add<CanvasGroup>(label.gameObject);
        CameraPoint shot = New<CameraPoint>("ConfirmShot", podium.transform);
        shot.transform.localPosition = new Vector3(0f, 1f, -3f);
        Add<SkinChanger>(Go("SkinChanger", null), "levelHomeSceneName", Home, "level00SceneName", LevelScene.Name, "confirmCamera", shot,
            "panel_blackBG", Panel("BlackPanel", ui), "panel_choice", choice, "panel_confirm", confirm, "podiumTransform", podium.transform,
            "rotateSpeed", 90f, "returnRotationCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)),
            "playerSkinManager", player.GetComponent<SkinManager>(), "hangersRoot", root, "hangersSlider", slider, "hangers", hangers,
            "skinLabel", label, "skinConfirmLabel", New<Text>("SkinLabel", confirm.transform));
    }

    static GameObject Panel(string name, Transform ui)
    {
        GameObject panel = Go(name, ui);
        Add<Animator>(panel);
        return panel;
    }
}
