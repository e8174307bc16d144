// NGUI replacement (stand-in for the NGUI library): Localization, the strings of each language, read from the
// "Localization" text asset in Resources: a CSV whose first row is "KEY,<language>,<language>..." and each other row
// "<key>,<text>,<text>..." (fields may be "quoted"; "\n" in a text is a line break).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mDict;
	static string[] mLanguages;
	static int mIndex;

	public static string[] knownLanguages { get { Load(); return mLanguages; } }

	public static string language
	{
		get { Load(); return mLanguages != null && mIndex < mLanguages.Length ? mLanguages[mIndex] : null; }
		set
		{
			Load();
			int i = mLanguages != null ? Array.IndexOf(mLanguages, value) : -1;
			if (i < 0 || i == mIndex) return;
			mIndex = i;
			foreach (UIRoot root in UIRoot.list.ToArray())
				root.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}

	public static string Get(string key)
	{
		Load();
		string[] values;
		if (key != null && mDict != null && mDict.TryGetValue(key, out values) && mIndex < values.Length && values[mIndex].Length > 0)
			return values[mIndex];
		return key;
	}

	static void Load()
	{
		if (mDict != null) return;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;
		mDict = new Dictionary<string, string[]>();
		string[] lines = asset.text.Split('\n');
		List<string> header = ParseLine(lines[0]);
		header.RemoveAt(0);
		mLanguages = header.ToArray();
		// Starts at the first language column on every load; NGUI instead restores the language
		// last saved in PlayerPrefs.
		mIndex = 0;
		for (int i = 1; i < lines.Length; ++i)
		{
			List<string> fields = ParseLine(lines[i]);
			if (fields.Count < 2 || fields[0].Length == 0) continue;
			string[] values = new string[mLanguages.Length];
			for (int l = 0; l < values.Length; ++l)
				values[l] = l + 1 < fields.Count ? fields[l + 1].Replace("\\n", "\n") : "";
			mDict[fields[0]] = values;
		}
	}

	static List<string> ParseLine(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false;
		line = line.TrimEnd('\r');
		for (int i = 0; i < line.Length; ++i)
		{
			char c = line[i];
			if (quoted)
			{
				if (c != '"') sb.Append(c);
				else if (i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); ++i; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { fields.Add(sb.ToString()); sb.Clear(); }
			else sb.Append(c);
		}
		fields.Add(sb.ToString());
		return fields;
	}
}
