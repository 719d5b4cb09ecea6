// Stand-in for I2 Localization's LocalizationManager: the current language and the term
// translations, read from the term file Resources/I2Languages.csv beside the build
// (Key,English,Swedish, one term a line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public delegate void OnLocalizeCallback();
		public static event OnLocalizeCallback OnLocalizeEvent;

		static string currentLanguage = string.Empty;
		static List<string> languages;
		static Dictionary<string, string[]> terms;

		public static string CurrentLanguage
		{
			get { return currentLanguage; }
			set
			{
				if (value == currentLanguage)
					return;
				currentLanguage = value;
				if (OnLocalizeEvent != null)
					OnLocalizeEvent();
			}
		}

		/// <summary>
		/// The term in the current language (English when unset or unknown); null for a missing term.
		/// </summary>
		public static string GetTermTranslation(string term)
		{
			if (terms == null)
				load();

			string[] row;
			if (term == null || !terms.TryGetValue(term, out row))
				return null;

			int column = languages.IndexOf(currentLanguage ?? string.Empty);
			if (column < 0)
				column = languages.IndexOf("English");
			return column + 1 < row.Length ? row[column + 1] : null;
		}

		static void load()
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv");
			List<List<string>> rows = parseCsv(File.ReadAllText(path));

			languages = rows[0].GetRange(1, rows[0].Count - 1);
			terms = new Dictionary<string, string[]>();
			for (int i = 1; i < rows.Count; i++)
			{
				if (rows[i].Count > 0 && rows[i][0] != string.Empty)
					terms[rows[i][0]] = rows[i].ToArray();
			}
		}

		/// <summary>
		/// Fields may be quoted, holding commas, line breaks and doubled quotes.
		/// </summary>
		static List<List<string>> parseCsv(string text)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool quoted = false;

			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else if (c == '"')
						quoted = false;
					else
						field.Append(c);
				}
				else if (c == '"')
					quoted = true;
				else if (c == ',')
				{
					row.Add(field.ToString());
					field.Clear();
				}
				else if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						i++;
					row.Add(field.ToString());
					field.Clear();
					rows.Add(row);
					row = new List<string>();
				}
				else
					field.Append(c);
			}
			if (field.Length > 0 || row.Count > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			return rows;
		}

		internal static void Reset()
		{
			currentLanguage = string.Empty;
			OnLocalizeEvent = null;
		}
	}
}
