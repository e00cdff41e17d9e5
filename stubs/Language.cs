// Stand-in for the localisation plug-in: getString gives a key's text from its table, or the key
// itself when the table has none. The table starts empty: no translations came with the scripts.
using System.Collections.Generic;

public class Language {
	readonly Dictionary<string, string> table = new Dictionary<string, string>();

	public string getString(string key) {
		string text;
		return key != null && table.TryGetValue(key, out text) ? text : key;
	}
}
