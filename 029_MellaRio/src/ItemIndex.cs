/*
 * Maps names to entries (ItemsByName) for one RecordIndex and sheet and answers path lookups from
 * it. ResolvePath trims a value from XmlEntryReader.FindValue and adds a fixed prefix;
 * GetTargetPath and FindItem read entries straight from the map; LinkEntries fills it through
 * XmlEntryReader.CollectEntries.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ItemIndex
{
	internal int Revision;

	internal string Name;

	internal string Label;

	internal Worksheet2 Schema;

	internal Hashtable ItemsByName;

	internal string Prefix;

	internal string Suffix;

	internal string Extension;

	internal string Directory;

	internal string Description;

	internal ArrayList BasePaths = new ArrayList();

	internal Hashtable Aliases;

	internal ArrayList Links = new ArrayList();

	internal RecordIndex Document;

	internal ItemIndex(RecordIndex A_0, Worksheet2 A_1)
	{
		Document = A_0;
		Schema = A_1;
	}

	/// <summary>
	/// Returns null when FindValue finds nothing; otherwise the value needs at least four
	/// characters. It drops the first three, or four when the fourth is '/': "abc/def" and "abcdef"
	/// both keep "def".
	/// </summary>
	private string ResolvePath(string A_0)
	{
		string text = XmlEntryReader.FindValue(ItemsByName, A_0);
		if (text == null)
		{
			return null;
		}
		if (text[3] == '/')
		{
			return RecordTableEnumerator.b("", 13) + text.Substring(4);
		}
		return RecordTableEnumerator.b("", 13) + text.Substring(3);
	}

	internal string ResolveDefaultPath()
	{
		return ResolvePath(RecordTableEnumerator.b("", 7));
	}

	/// <summary>
	/// BasePaths are collected first, then A_0, all under the same key string.
	/// </summary>
	internal void LinkEntries(ArrayList A_0)
	{
		XmlEntryReader.CollectEntries(ItemsByName, BasePaths, RecordTableEnumerator.b("", 11));
		XmlEntryReader.CollectEntries(ItemsByName, A_0, RecordTableEnumerator.b("", 11));
		XmlEntryReader.CollectEntries(ItemsByName, A_0, RecordTableEnumerator.b("", 11));
		XmlEntryReader.CollectEntries(ItemsByName, A_0, RecordTableEnumerator.b("", 11));
		XmlEntryReader.CollectEntries(ItemsByName, A_0, RecordTableEnumerator.b("", 11));
		XmlEntryReader.CollectEntries(ItemsByName, A_0, RecordTableEnumerator.b("", 11));
		XmlEntryReader.CollectEntries(ItemsByName, A_0, RecordTableEnumerator.b("", 11));
	}

	internal string GetTargetPath(string A_0)
	{
		if (A_0 != null)
		{
			if (ItemsByName != null && ItemsByName.ContainsKey(A_0))
			{
				FilePathInfo info = (FilePathInfo)ItemsByName[A_0];
				return info.Path;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike GetTargetPath, this needs ItemsByName to be set; a null or absent name gives null.
	/// </summary>
	internal FilePathInfo FindItem(string A_0)
	{
		if (A_0 != null)
		{
			if (ItemsByName.ContainsKey(A_0))
			{
				return (FilePathInfo)ItemsByName[A_0];
			}
		}
		return null;
	}
}
