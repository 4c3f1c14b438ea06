// Stand-in for Unity's engine (UnityEngine): Mathf, Random, Debug (to the console), PlayerPrefs (a JSON file) and Resources.Load (JSON data files). Not Unity; just enough to run the game's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		// max excluded
		public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }
		// max included
		public static float Range(float min, float max) { return min + (max - min) * (float)(rng.Next() / (double)(int.MaxValue - 1)); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	// Kept in <Application.persistentDataPath>/PlayerPrefs.json as {"Int":{key:n},"Float":{key:f},"String":{key:s}};
	// loaded when first used or when the path changes, written on every change.
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Float { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
		}

		static string loadedFrom;
		static Store store;
		static readonly JsonSerializerOptions opts = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Prefs
		{
			get
			{
				string p = FilePath;
				if (p != loadedFrom)
				{
					store = File.Exists(p) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(p)) : new Store();
					loadedFrom = p;
				}
				return store;
			}
		}

		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			// Unity writes preferences to disk on PlayerPrefs.Save or when the application quits.
			// This stub has no public Save and writes the whole file after each set or delete,
			// creating its folder first.
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store, opts));
		}

		static Store Clear(string key)
		{
			Store s = Prefs;
			s.Int.Remove(key); s.Float.Remove(key); s.String.Remove(key);
			return s;
		}

		public static int GetInt(string key, int defaultValue) { return Prefs.Int.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return Prefs.Float.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Prefs.String.TryGetValue(key, out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { Store s = Prefs; return s.Int.ContainsKey(key) || s.Float.ContainsKey(key) || s.String.ContainsKey(key); }
		public static void SetInt(string key, int value) { Clear(key).Int[key] = value; Save(); }
		public static void SetString(string key, string value) { Clear(key).String[key] = value; Save(); }
		/// <summary>
		/// Unity also has SetFloat, but this stub does not, so the Float table is only ever filled
		/// from an existing file.
		/// </summary>
		public static void DeleteKey(string key) { Clear(key); Save(); }
	}

	// Load reads Resources/<path>.json beside the assembly and fills the asset's public and [SerializeField] fields by name.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file)) return null;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				T asset = (T)Read(typeof(T), doc.RootElement);
				asset.name = Path.GetFileName(path);
				return asset;
			}
		}

		static object Read(Type t, JsonElement e)
		{
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return e.GetString();
			if (t == typeof(bool)) return e.GetBoolean();
			if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), e.GetArrayLength());
				int i = 0;
				foreach (JsonElement x in e.EnumerateArray()) a.SetValue(Read(t.GetElementType(), x), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (JsonElement x in e.EnumerateArray()) l.Add(Read(t.GetGenericArguments()[0], x));
				return l;
			}
			object o = Activator.CreateInstance(t, true);
			for (Type k = t; k != null; k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && e.TryGetProperty(f.Name, out JsonElement v))
						f.SetValue(o, Read(f.FieldType, v));
			return o;
		}
	}
}
