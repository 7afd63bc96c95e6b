using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The English string table (Resources data/strings: one "key=text" per line, \n for a line
/// break). A key it lacks comes back unchanged.
/// </summary>
public static class LocDB {
	static Dictionary<string, string> _table;

	public static void Instance() {
		if (_table != null) return;
		TextAsset asset = Resources.Load("data/strings") as TextAsset;
		if (asset == null) throw new Exception("LocDB: string table data/strings not found");
		var table = new Dictionary<string, string>();
		foreach (string line in asset.text.Split('\n')) {
			int eq = line.IndexOf('=');
			if (eq > 0) table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
		_table = table;
	}

	public static string Get(string key) {
		Instance();
		string text;
		return key != null && _table.TryGetValue(key, out text) ? text : key;
	}
}
