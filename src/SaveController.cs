/*
 * Saves values as JSON strings in PlayerPrefs under the enum member's name, such as GAME_DATA, and
 * loads them back as a given type.
 */
using JsonFx.Json;
using UnityEngine;

public static class SaveController {

    public enum PrefEnum{ GAME_DATA}

	public static void SaveAndSerialize (PrefEnum pref, object value)
    {
        setString(pref.ToString(), JsonWriter.Serialize(value));
    }

    public static T LoadAndDeserialize<T> (PrefEnum pref)
    {
        string _json = getString(pref.ToString());
        return JsonReader.Deserialize<T>(_json);
    }

    private static string getString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

	private static void setString(string key, string value)
    {
		PlayerPrefs.SetString (key, value);
    }

	/// <summary>
	/// A missing key reads back as an empty string, so check this before loading.
	/// </summary>
	internal static bool HasKey(PrefEnum key) {
		return (PlayerPrefs.HasKey(key.ToString()) ? true : false);
	}
}
