// Stand-in for the engine (UnityEngine): PlayerPrefs, kept in memory, and in a file when the host
// opens one.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		private static string file;

		// One key and value a line, a tab between them.
		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
			}
		}

		public static string GetString(string key)
		{
			return values.TryGetValue(key, out string value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static int GetInt(string key)
		{
			return int.TryParse(GetString(key), out int value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value.ToString();
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void Save()
		{
			if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
		}
	}
}
