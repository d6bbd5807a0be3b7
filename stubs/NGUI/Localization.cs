// Stand-in for NGUI's Localization: reads the CSV Resources/Localization.txt (KEY,English,German);
// Get returns the key itself when it is missing.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	private static Dictionary<string, string[]> s_rows;
	private static string[] s_languages;

	public static string language = "English";

	private static void load()
	{
		s_rows = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null)
			return;
		foreach (string line in Encoding.UTF8.GetString(asset.bytes).Split('\n'))
		{
			string[] cells = split(line.TrimEnd('\r'));
			if (s_languages == null)
				s_languages = cells;
			else if (cells[0].Length > 0)
				s_rows[cells[0]] = cells;
		}
	}

	/// <summary>Cells are separated by commas; a cell in double quotes may hold commas, and "" stands for a quote.</summary>
	private static string[] split(string line)
	{
		List<string> cells = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
				cell.Append(line[++i]);
			else if (c == '"')
				quoted = !quoted;
			else if (c == ',' && !quoted)
			{
				cells.Add(cell.ToString());
				cell.Clear();
			}
			else
				cell.Append(c);
		}
		cells.Add(cell.ToString());
		return cells.ToArray();
	}

	public static string Get(string key)
	{
		if (s_rows == null)
			load();
		string[] row;
		if (s_languages == null || !s_rows.TryGetValue(key, out row))
			return key;
		int column = System.Array.IndexOf(s_languages, language);
		return column > 0 && column < row.Length ? row[column] : key;
	}
}
