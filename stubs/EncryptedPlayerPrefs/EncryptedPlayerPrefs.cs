// Replacement for EncryptedPlayerPrefs (a PlayerPrefs wrapper that hides values from casual editing): stores each value
// through UnityEngine.PlayerPrefs under the same key, as base64 text with a checksum; a value that fails its check reads as the default.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs {
	const string Salt = "catdefense";

	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
	public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

	public static void SetInt(string key, int value) { Save(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	public static void SetFloat(string key, float value) { Save(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
	public static void SetString(string key, string value) { Save(key, value ?? string.Empty); }

	public static int GetInt(string key, int defaultValue = 0) {
		int value;
		return int.TryParse(Load(key), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static float GetFloat(string key, float defaultValue = 0f) {
		float value;
		return float.TryParse(Load(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static string GetString(string key, string defaultValue = "") {
		return Load(key) ?? defaultValue;
	}

	static string Check(string key, string text) {
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(key + "|" + text + "|" + Salt));
		return Convert.ToHexString(hash, 0, 4);
	}

	static void Save(string key, string text) {
		PlayerPrefs.SetString(key, Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + ":" + Check(key, text));
	}

	static string Load(string key) {
		if (!PlayerPrefs.HasKey(key)) return null;
		string[] parts = PlayerPrefs.GetString(key).Split(':');
		if (parts.Length != 2) return null;
		try {
			string text = Encoding.UTF8.GetString(Convert.FromBase64String(parts[0]));
			return Check(key, text) == parts[1] ? text : null;
		} catch (FormatException) {
			return null;
		}
	}
}
