/*
 * Parses name{value} pairs from a string into a hashtable and looks up values whose keys carry a
 * marker prefix.
 */
using System;
using System.Collections;

internal class KeyValueParser
{
	internal Hashtable entries = new Hashtable();

	internal void Parse(string source)
	{
		// For example, "a{1} b{2}" yields a→1 and b→2, and pieces without '{' are skipped.
		string[] array2 = source.Split('}');
		for (int i = 0; i < array2.Length; i++)
		{
			string text = array2[i];
			string[] array = text.Split('{');
			if (array.Length > 1)
			{
				// The first value for a key wins.
				if (!entries.ContainsKey(array[0].Trim()))
				{
					entries.Add(array[0].Trim(), array[1].Trim());
				}
			}
		}
	}

	internal string LookupValue(string name)
	{
		foreach (DictionaryEntry dictionaryEntry in entries)
		{
			string text = dictionaryEntry.Key.ToString();
			if (text.StartsWith(LanvoDex.Actions.PdfNamedAction.b("┊", 18)))
			{
				// The key minus its first character must equal name, and no match returns "".
				if (name == text.Remove(0, 1))
				{
					string text2 = dictionaryEntry.Value.ToString();
					return text2;
				}
			}
		}
		return "";
	}
}
