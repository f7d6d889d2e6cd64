/*
 * Sorts the entries of A_0 into two groups by looking up each entry's ᜄ() value in a keyword
 * table, then adds a new EmbeddedFile to A_0 and writes both groups into it through one
 * PackageWriter. Values mapped to codes 1 to 8 become known entries, code 0 is dropped, and null
 * or unmatched values become other entries. Known entries are written first, then two fixed
 * entries, then the others.
 */
using System.Collections.Generic;

internal class PropertyWriter
{
	private PropertyWriter()
	{
	}

	public static void WriteProperties(hm A_0, bool A_1)
	{
		sprἢ knownProperties = new sprἢ();
		sprἢ otherProperties = new sprἢ();
		foreach (EmbeddedFile item in A_0.ᜂ())
		{
			if (item.ᜄ() == null)
			{
				otherProperties.Add(item.ᜁ(), item.ᜄ());
				continue;
			}
			// The table is built on first use and reused by later calls.
			if (KeywordTables.TokenTable122 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add("LengthCore", 0);
				dictionary.Add("LengthDoc", 1);
				dictionary.Add("LengthAfterAutoSpacingCore", 2);
				dictionary.Add("LengthAfterAutoSpacingDoc", 3);
				dictionary.Add("LengthAfterLinesCore", 4);
				dictionary.Add("LengthAfterLinesDoc", 5);
				dictionary.Add("LengthBeforeAutoSpacingCore", 6);
				dictionary.Add("LengthBeforeAutoSpacingDoc", 7);
				dictionary.Add("LengthBeforeLinesCore", 8);
				KeywordTables.TokenTable122 = dictionary;
			}
			int value;
			if (!KeywordTables.TokenTable122.TryGetValue(item.ᜄ(), out value))
			{
				otherProperties.Add(item.ᜁ(), item.ᜄ());
				continue;
			}
			// For example, "LengthDoc" maps to 1 and is kept as known, while "LengthCore" maps to
			// 0 and is skipped entirely.
			switch (value)
			{
			case 0:
				continue;
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
				break;
			default:
				otherProperties.Add(item.ᜁ(), item.ᜄ());
				continue;
			}
			// Known entries are keyed by ᜃ(), while the other group uses ᜁ().
			knownProperties[item.ᜃ()] = item.ᜄ();
		}
		// The output file joins the collection only after the loop has finished enumerating it.
		EmbeddedFile file = new EmbeddedFile("", "0");
		A_0.ᜂ().ᜀ(file);
		PackageWriter writer = new PackageWriter(file.ᜅ(), A_1);
		writer.ᜈ("");
		writer.ᜇ("0", "16.3.968.1155");
		foreach (System.Collections.DictionaryEntry item3 in knownProperties)
		{
			WriteKnownProperty((string)item3.Key, (string)item3.Value, writer);
		}
		WriteKnownProperty("", "", writer);
		WriteKnownProperty("", "", writer);
		foreach (System.Collections.DictionaryEntry item4 in otherProperties)
		{
			WriteOtherProperty((string)item4.Key, (string)item4.Value, writer);
		}
		writer.ᜎ();
	}

	private static void WriteKnownProperty(string A_0, string A_1, PackageWriter A_2)
	{
		A_2.ᜊ("");
		A_2.ᜇ("", A_0);
		A_2.ᜇ("", A_1);
		A_2.ᜐ();
	}

	private static void WriteOtherProperty(string A_0, string A_1, PackageWriter A_2)
	{
		A_2.ᜊ("");
		A_2.ᜇ("", A_0);
		A_2.ᜇ("", A_1);
		A_2.ᜐ();
	}
}
