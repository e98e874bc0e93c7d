/*
 * Saves and loads any serializable object as a BinaryFormatter file in a Saves folder under
 * Application.persistentDataPath. Loading goes through a binder that maps each type named in the
 * stream only if it passes an allow-list, and throws SerializationException otherwise.
 * CheckPointData is a separate serializable record of health, currency counts, a power-up and a
 * camera pose.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[System.Serializable]
public class CheckPointData
{
    public int health;
    public int sparks;
    public int sunflakes;

    public PowerUp storedPowerUp;

    public Vector3 cameraViewPosition;
    public Quaternion cameraViewRotation;
}

public class SaveLoad : MonoBehaviour
{
    const string dir = "/Saves/";

    /// <summary>
    /// Called for each type named in the stream before the formatter creates it; one rejected type
    /// stops the whole load.
    /// </summary>
    class SaveDataBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type type = Assembly.Load(assemblyName).GetType(typeName);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("SaveLoad: Type not allowed in save data: " + typeName);

            return type;
        }

        /// <summary>
        /// Recursive check. An array is judged by its element type, and a closed generic needs
        /// every type argument allowed and then its definition. E.g. Dictionary&lt;int,
        /// LevelData&gt; passes: int is primitive, LevelData is in this game's assembly, and
        /// Dictionary`2 sits in System.Collections.Generic in the assembly that defines object.
        /// </summary>
        static bool IsAllowed(System.Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());

            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                foreach (System.Type arg in type.GetGenericArguments())
                    if (!IsAllowed(arg))
                        return false;

                type = type.GetGenericTypeDefinition();
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return true;

            Assembly assembly = type.Assembly;
            if (assembly == typeof(SaveLoad).Assembly)
                return true;

            if (assembly == typeof(object).Assembly)
                return type.IsValueType || type.Namespace == "System.Collections.Generic";

            // From Unity assemblies only structs such as Vector3 and Quaternion pass.
            if (assembly.GetName().Name.StartsWith("UnityEngine"))
                return type.IsValueType;

            return false;
        }
    }

    public static void Save<T> (T dataPackage, string fileName)
    {
        string path = Application.persistentDataPath;
        if (!Directory.Exists(path + dir))
            Directory.CreateDirectory(path + dir);

        // File.Create overwrites any existing file of that name; no binder is set here, so the
        // allow-list applies only on load.
        BinaryFormatter formatter = new BinaryFormatter();
        using FileStream stream = File.Create(path + dir + fileName);

        formatter.Serialize(stream, dataPackage);
        stream.Close();
        Debug.Log("SaveLoad: Data Saved! " + fileName);
    }

    public static T Load<T> (string fileName)
    {
        string path = Application.persistentDataPath;

        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Binder = new SaveDataBinder();
        using FileStream stream = File.Open(path + dir + fileName, FileMode.Open);

        // File.Open with FileMode.Open throws on a missing file, so callers check HasData first.
        // The cast throws if the stored root type is not T.
        T data = (T)formatter.Deserialize(stream);
        stream.Close();

        Debug.Log("SaveLoad: Data loaded! " + fileName);
        return data;
    }

    public static void Clear (string fileName)
    {
        string path = Application.persistentDataPath;
        File.Delete(path + dir + fileName);
        Debug.Log("SaveLoad: Data deleted! " + fileName);
    }

    public static bool HasData (string fileName)
    {
        string path = Application.persistentDataPath;
        return File.Exists(path + dir + fileName);
    }

}
