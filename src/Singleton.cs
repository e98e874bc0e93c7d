using UnityEngine;
/// <summary>
///  Create Singleton and conect it to One MainScript, Easy Access
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
   /// <summary>
   /// Left for the subclass to assign; nothing here sets it.
   /// </summary>
   public static T main;
}
