using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Small helpers shared by many scripts: bit and digit counting, scenes, analytics, random picks
/// and object snapshots.
/// </summary>
public static class Utils
{
    public static int BitCount(uint value)
    {
        int count = 0;
        // Each pass clears the lowest set bit.
        while (value != 0)
        {
            value &= value - 1;
            count++;
        }
        return count;
    }

    public static void CallScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public static void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public static void ReportCustomEvent(string name, Dictionary<string, object> data = null)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(name, data);
    }

    public static HudButtonDisplay GetButtonWithID(List<HudButtonDisplay> buttons, string id)
    {
        return buttons.Find(b => b.id == id);
    }

    /// <summary>
    /// Index 0 is the units digit, 1 the tens, and so on.
    /// </summary>
    public static int GetIntDigitAt(int number, int index)
    {
        for (int i = 0; i < index; i++)
            number /= 10;
        return number % 10;
    }

    public static int ChangeDigitAtIndex(int number, int newDigit, int index)
    {
        int place = 1;
        for (int i = 0; i < index; i++)
            place *= 10;
        return number + (newDigit - GetIntDigitAt(number, index)) * place;
    }

    public static T GetRandomElement<T>(List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    public static float GetRandomInXYRange(Vector2 range)
    {
        return Random.Range(range.x, range.y);
    }

    /// <summary>
    /// Copies state into saved and fills it from the transform, its object and its Rigidbody, if
    /// there is one; without a Rigidbody the Rigidbody values of state are kept.
    /// </summary>
    public static void SaveObjectState(ObjectState state, out ObjectState saved, Transform t)
    {
        saved = state;
        saved.t_position = t.position;
        saved.t_rotation = t.rotation;
        saved.t_parent = t.parent;
        saved.go_isActive = t.gameObject.activeSelf;
        Rigidbody rb = t.GetComponent<Rigidbody>();
        if (rb != null)
        {
            saved.rb_isKinematic = rb.isKinematic;
            saved.rb_detectCollisions = rb.detectCollisions;
            saved.rb_velocity = rb.velocity;
        }
    }

    public static void Load(ObjectState saved, Transform t)
    {
        // The parent comes first, so the saved world position and rotation hold under it.
        t.SetParent(saved.t_parent);
        t.position = saved.t_position;
        t.rotation = saved.t_rotation;
        t.gameObject.SetActive(saved.go_isActive);
        Rigidbody rb = t.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = saved.rb_isKinematic;
            rb.detectCollisions = saved.rb_detectCollisions;
            rb.velocity = saved.rb_velocity;
        }
    }

    /// <summary>
    /// The image's RGBA pixels from the Steam client; null when it has no image for the handle.
    /// </summary>
    public static Texture2D GetSteamImageAsTexture2D(int image)
    {
        if (!SteamUtils.GetImageSize(image, out uint width, out uint height))
            return null;
        byte[] pixels = new byte[width * height * 4];
        if (!SteamUtils.GetImageRGBA(image, pixels, pixels.Length))
            return null;
        Texture2D texture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false);
        texture.LoadRawTextureData(pixels);
        texture.Apply();
        return texture;
    }
}
