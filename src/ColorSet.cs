/*
 * Serializable pairing of a name, an ObjectKind flag set and a color.
 */
using UnityEngine;

[System.Serializable]
public class ColorSet
{
   public string name;

   [BitFlag(typeof(ObjectKind))]
   public ObjectKind kind;
   public Color color = Color.white;
}
