/*
 * Stores any serializable object in PlayerPrefs as Base64 of its BinaryFormatter bytes, and reads
 * it back. Load returns null when the key is absent or empty, and callers must cast the result.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using System.Text;
using UnityEngine;

public class PlayerPrefsSerializer {
	
    public static BinaryFormatter bf = new BinaryFormatter();

    public static void Save(string prefKey, object serializableObject)
    {
		SetEnvironmentVariables();
		MemoryStream _stream = new MemoryStream();
  		bf.Serialize(_stream, serializableObject);
		
        string _value = System.Convert.ToBase64String(_stream.ToArray());
        PlayerPrefs.SetString(prefKey, _value);
    }

    public static object Load(string prefKey)
    {
        SetEnvironmentVariables();
        string _data = PlayerPrefs.GetString(prefKey, string.Empty);
        if (_data != string.Empty)
        {
            MemoryStream _stream = new MemoryStream(System.Convert.FromBase64String(_data));
            return bf.Deserialize(_stream);
        }
        else
            return null;
    }

    static void SetEnvironmentVariables()
    {
        // On Mono this switches serialization to its reflection-based path; it is set before each
        // Save and Load.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }
}
