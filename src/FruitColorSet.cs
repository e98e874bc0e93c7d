using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The colours of the fruit kinds, as ColorSet entries.
/// </summary>
[System.Serializable]
public class FruitColorSet
{
    public List<ColorSet> colorSets = new List<ColorSet>();

    /// <summary>
    /// The colour of the first entry whose kind flags share a bit with kind; white if none does.
    /// </summary>
    public Color GetFruitColor(ObjectKind kind)
    {
        foreach (ColorSet set in colorSets)
        {
            if ((set.kind & kind) != 0)
                return set.color;
        }
        return Color.white;
    }
}
