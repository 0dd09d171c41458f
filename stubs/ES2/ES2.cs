// Stand-in for Easy Save 2: "file?tag=x" names tag x in a file under persistentDataPath, a path without a tag the whole file; values are stored as JSON.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
	static (string file, string tag) Parse(string path)
	{
		string[] parts = path.Split('?');
		string tag = parts.Length > 1 ? parts[1].Split('&').FirstOrDefault(p => p.StartsWith("tag="))?.Substring(4) : null;
		return (Path.Combine(Application.persistentDataPath, parts[0]), tag);
	}

	static JsonObject Read(string file) { return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject(); }

	static JsonNode Node(string path)
	{
		(string file, string tag) = Parse(path);
		JsonObject data = Read(file);
		if (!data.ContainsKey(tag ?? "")) throw new IOException("ES2: " + path + " does not exist");
		return data[tag ?? ""];
	}

	public static void Save<T>(T data, string path)
	{
		(string file, string tag) = Parse(path);
		JsonObject all = tag == null ? new JsonObject() : Read(file);
		all[tag ?? ""] = JsonSerializer.SerializeToNode(data);
		File.WriteAllText(file, all.ToJsonString());
	}

	public static void Save<TKey, TValue>(Dictionary<TKey, TValue> data, string path) { Save<Dictionary<TKey, TValue>>(data, path); }

	public static T Load<T>(string path) { return Node(path).Deserialize<T>(); }

	public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string path) { return Load<Dictionary<TKey, TValue>>(path); }

	public static byte[] LoadRaw(string path) { return File.ReadAllBytes(Parse(path).file); }

	public static bool Exists(string path)
	{
		(string file, string tag) = Parse(path);
		return tag == null ? File.Exists(file) : Read(file).ContainsKey(tag);
	}

	public static void Delete(string path)
	{
		(string file, string tag) = Parse(path);
		if (tag == null)
		{
			File.Delete(file);
			return;
		}
		JsonObject all = Read(file);
		if (all.Remove(tag)) File.WriteAllText(file, all.ToJsonString());
	}
}

public class ES2Settings
{
	/// <summary>
	/// Nothing in this stub reads encrypt, so no data is encrypted; in Easy Save 2 setting it
	/// encrypts the data.
	/// </summary>
	public bool encrypt;
	public string webPassword, webUsername, webFilename, tag;
}

// Posts the bytes with its settings to the given address.
public class ES2Web
{
	readonly string url;

	public ES2Settings settings = new ES2Settings();

	public ES2Web(string url) { this.url = url; }

	public IEnumerator UploadRaw(byte[] data)
	{
		WWWForm form = new WWWForm();
		form.AddField("webfilename", settings.webFilename);
		form.AddField("tag", settings.tag);
		form.AddField("webusername", settings.webUsername);
		form.AddField("webpassword", settings.webPassword);
		form.AddBinaryData("data", data);
		yield return new WWW(url, form);
	}
}
