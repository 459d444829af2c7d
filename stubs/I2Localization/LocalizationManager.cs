// Stand-in for the I2 localization library's LocalizationManager: English texts read from the
// terms file shipped in the app's Resources (Resources/Localization/Terms.json, {"term": "text"}).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static Dictionary<string, string> s_terms;

		static Dictionary<string, string> Terms
		{
			get
			{
				if (s_terms == null)
				{
					string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "Terms.json");
					s_terms = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
						: new Dictionary<string, string>();
				}
				return s_terms;
			}
		}

		// An unknown term gives null.
		public static string GetTermTranslation(string term)
		{
			string text;
			return TryGetTermTranslation(term, out text) ? text : null;
		}

		public static bool TryGetTermTranslation(string term, out string translation)
		{
			translation = null;
			return term != null && Terms.TryGetValue(term, out translation);
		}
	}
}
