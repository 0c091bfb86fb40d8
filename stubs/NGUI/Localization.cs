// Replacement for NGUI 2.x Localization (with the project's Get(key, languageIndex)): loads the language
// file Resources/Localization/<language>.txt of `key = value` lines, remembers the language in
// PlayerPrefs "Language" (a language with no file is dropped for the first listed one), tells the UI
// (OnLocalize) and answers Get(key) with the value or the key.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInst;

	public string startingLanguage = "English";
	public TextAsset[] languages = new TextAsset[0];

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	Dictionary<int, Dictionary<string, string>> mByIndex = new Dictionary<int, Dictionary<string, string>>();

	static public Localization instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInst == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<Localization>();
				}
			}
			return mInst;
		}
	}

	void Awake()
	{
		if (mInst == null || mInst == this) { mInst = this; DontDestroyOnLoad(gameObject); }
		else Destroy(gameObject);
	}

	void OnDestroy() { if (mInst == this) mInst = null; }

	public string currentLanguage
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage))
			{
				currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
				if (string.IsNullOrEmpty(mLanguage) && languages != null && languages.Length > 0 && languages[0] != null)
					currentLanguage = languages[0].name;
			}
			return mLanguage;
		}
		set
		{
			if (mLanguage == value) return;
			TextAsset asset = FindLanguage(value);
			mLanguage = asset != null ? value : null;
			mDictionary = asset != null ? Parse(asset.text) : new Dictionary<string, string>();
			if (asset == null) { Debug.LogWarning("Localization: no language file for " + value); PlayerPrefs.DeleteKey("Language"); }
			else PlayerPrefs.SetString("Language", value);
			UIRoot.Broadcast("OnLocalize", this);
		}
	}

	TextAsset FindLanguage(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		if (languages != null)
			foreach (TextAsset asset in languages)
				if (asset != null && asset.name == name) return asset;
		return Resources.Load<TextAsset>("Localization/" + name);
	}

	// `key = value` lines; `//` lines are comments; "\n" in a value is a line break.
	static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.StartsWith("//") || eq <= 0) continue;
			dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return dict;
	}

	public string Get(string key)
	{
		string val;
		if (key == null || string.IsNullOrEmpty(currentLanguage)) return key;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}

	// The key's value in the language languages[index] (e.g. each language's own name).
	public string Get(string key, int index)
	{
		Dictionary<string, string> dict;
		if (!mByIndex.TryGetValue(index, out dict))
		{
			dict = languages != null && index >= 0 && index < languages.Length && languages[index] != null ? Parse(languages[index].text) : new Dictionary<string, string>();
			mByIndex[index] = dict;
		}
		string val;
		return key != null && dict.TryGetValue(key, out val) ? val : key;
	}
}
