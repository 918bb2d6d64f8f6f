using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Persistent string store over PlayerPrefs, plus the XML serializer the wave saves go through.
/// </summary>
public class Cookie
{
	/// <summary>
	/// Key of the save slot the next battle loads; InitBattle clears it once loaded.
	/// </summary>
	public static string LOAD_DATA = string.Empty;

	/// <summary>
	/// Set once the review prompt has been shown.
	/// </summary>
	public const string REVIEW = "REVIEW";

	/// <summary>
	/// A missing key gives an empty string.
	/// </summary>
	public static string retrive(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public static void save(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	/// <summary>
	/// Public fields and lists are written as XML; the type needs a parameterless constructor.
	/// </summary>
	public static string SerializeObject(object obj, Type type)
	{
		using (StringWriter writer = new StringWriter())
		{
			new XmlSerializer(type).Serialize(writer, obj);
			return writer.ToString();
		}
	}

	public static object DeserializeObject(string str, Type type)
	{
		using (StringReader reader = new StringReader(str))
		{
			return new XmlSerializer(type).Deserialize(reader);
		}
	}
}
