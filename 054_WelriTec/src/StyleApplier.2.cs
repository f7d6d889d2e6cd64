/*
 * Loads a mapping part into a new Hashtable on the writer. If the part is absent, the method
 * returns early and leaves the writer's existing map and tokenizer untouched. Otherwise it
 * installs a new tokenizer on the writer, and each matching child element becomes one map entry
 * while other elements are skipped.
 */
using System.Collections;
using WelriTec;

internal class StyleApplier
{
	private StyleApplier()
	{
	}

	internal static void ApplyStyleDefinition(DocumentWriter A_0)
	{
		DocumentPart3 part = A_0.Reader().GetPart(BookmarkStart.b("", 8));
		if (part == null)
		{
			return;
		}
		A_0.SetRevisionMap(new Hashtable());
		StreamContentReader reader = new StreamContentReader(part.GetStream());
		A_0.SetCurrentTokenizer(reader);
		while (reader.ReadToNextChild(BookmarkStart.b("", 8)))
		{
			string name = reader.GetName();
			if (name != null && name == BookmarkStart.b("", 8))
			{
				ReadMapEntry(A_0);
			}
			else
			{
				reader.SkipElement();
			}
		}
	}

	private static void ReadMapEntry(DocumentWriter A_0)
	{
		StreamContentReader reader = A_0.CurrentTokenizer();
		string key = null;
		string value = null;
		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetName();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 18))
			{
				key = reader.GetValue();
			}
			else if (name == BookmarkStart.b("", 18))
			{
				value = reader.GetValue();
			}
		}
		// An entry without a key is dropped, and its value may stay null; Hashtable.Add throws
		// ArgumentException on a duplicate key.
		if (key != null)
		{
			A_0.RevisionMap().Add(key, value);
		}
	}
}
