/*
 * Reads a listMap Mapping element into FilePathInfo entries, either as an ArrayList in document
 * order or as a Hashtable keyed by Drive, and offers linear lookups over those collections.
 * ReadMappingStart runs first on every read and stores the namespace string atomized in that
 * reader's NameTable. The Entry loops then compare against it by reference. ReadEntry maps four
 * attributes onto Drive, Share, Path and Scheme, and FindAllEntries sorts its matches with
 * EntryKeyComparer.
 */
using System;

internal class XmlEntryReader
{
	/// <summary>
	/// Set by every ReadMappingStart call and meaningful only for names from that reader's
	/// NameTable.
	/// </summary>
	private static string namespaceUri;
	private static System.Collections.IComparer comparer = new EntryKeyComparer();
	/// <summary>
	/// The reader must be at or before the Mapping element. Entry children in the listMap namespace
	/// become list items, and any other nodes are skipped.
	/// </summary>
	internal static System.Collections.ArrayList ReadList(System.Xml.XmlTextReader reader)
	{
		System.Collections.ArrayList list;
		FilePathInfo entry;
		list = null;
		ReadMappingStart(reader);
		// An empty Mapping element yields null rather than an empty list, so callers must handle
		// null.
		if (reader.IsEmptyElement)
		{
			return null;
		}
		list = new System.Collections.ArrayList();
		// Steps past the start tag into the children. The loop stops on Mapping's end tag and
		// leaves the reader there.
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				// Reference comparison is valid only because both strings come from the same
				// NameTable. An Entry in any other namespace is skipped.
				if (reader.LocalName != "Entry" || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					reader.Skip();
				}
				else
				{
					entry = ReadEntry(reader);
					list.Add(entry);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		return list;
	}

	/// <summary>
	/// Same walk as ReadList, but entries are keyed by their Drive value.
	/// </summary>
	internal static System.Collections.Hashtable ReadTable(System.Xml.XmlTextReader reader)
	{
		System.Collections.Hashtable table;
		FilePathInfo entry;
		table = null;
		ReadMappingStart(reader);
		if (reader.IsEmptyElement)
		{
			return null;
		}
		table = new System.Collections.Hashtable();
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				if (reader.LocalName != "Entry" || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					reader.Skip();
				}
				else
				{
					entry = ReadEntry(reader);
					// Hashtable.Add throws on a duplicate Drive, and also on a null Drive, which
					// occurs when the Entry has no _tnx_column_name attribute.
					table.Add(entry.Drive, entry);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		return table;
	}

	private static FilePathInfo ReadEntry(System.Xml.XmlTextReader reader)
	{
		FilePathInfo entry;
		entry = null;
		// An Entry with no attributes at all is rejected as InvalidFormat.
		if (!reader.HasAttributes)
		{
			throw new CriteriaException(StatusCode.InvalidFormat, "UnknownAttribute");
		}
		entry = new FilePathInfo();
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == "_tnx_column_name")
			{
				entry.Drive = reader.Value;
				continue;
			}
			if (reader.LocalName == "_tnx_column_title")
			{
				entry.Share = reader.Value;
				continue;
			}
			if (reader.LocalName == "_tnx_field_name")
			{
				entry.Path = reader.Value;
				continue;
			}
			if (reader.LocalName == "_tnx_ghost_column")
			{
				entry.Scheme = reader.Value;
			}
		}
		// Returning from the attributes to the element lets Skip consume the whole Entry,
		// including any children, and land on the next node.
		reader.MoveToElement();
		reader.Skip();
		return entry;
	}

	private static void ReadMappingStart(System.Xml.XmlTextReader reader)
	{
		System.Xml.XmlNameTable nameTable;
		// Insignificant whitespace is dropped, so the loops see fewer text nodes to skip.
		reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
		nameTable = reader.NameTable;
		// NameTable.Add returns the atomized instance that the reader will also use, which makes
		// the later ReferenceEquals checks work.
		namespaceUri = nameTable.Add("http://schemas.microsoft.com/office/2006/metadata/listMap");
		reader.MoveToContent();
		if (reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri) || reader.LocalName != "Mapping")
		{
			throw new CriteriaException(StatusCode.InvalidFormat, "MappingExpected");
		}
	}

	/// <summary>
	/// Returns the Path of the first entry whose Share equals title. With several matches, which
	/// one is returned depends on Hashtable order, which is unspecified.
	/// </summary>
	internal static string FindValue(System.Collections.Hashtable entries, string title)
	{
		System.Collections.IEnumerator enumerator;
		FilePathInfo entry;
		if (entries == null || entries.Count == 0)
		{
			return null;
		}
		enumerator = entries.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			entry = (FilePathInfo)enumerator.Current;
			if (entry.Share.Equals(title))
			{
				return entry.Path;
			}
			continue;
		}
		return null;
	}

	internal static FilePathInfo FindEntry(System.Collections.Hashtable entries, string title)
	{
		System.Collections.IEnumerator enumerator;
		FilePathInfo entry;
		if (entries == null || entries.Count == 0)
		{
			return null;
		}
		enumerator = entries.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			entry = (FilePathInfo)enumerator.Current;
			if (entry.Share.Equals(title))
			{
				return entry;
			}
			continue;
		}
		return null;
	}

	/// <summary>
	/// Scans every value with an ordinal comparison on Drive instead of using the table's key
	/// lookup.
	/// </summary>
	internal static FilePathInfo FindEntryByName(System.Collections.Hashtable entries, string name)
	{
		System.Collections.IEnumerator enumerator;
		FilePathInfo entry;
		if (entries == null || entries.Count == 0)
		{
			return null;
		}
		enumerator = entries.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			entry = (FilePathInfo)enumerator.Current;
			if (entry.Drive == name)
			{
				return entry;
			}
			continue;
		}
		return null;
	}

	/// <summary>
	/// Returns the first match in list order, which is document order for lists from ReadList.
	/// </summary>
	internal static FilePathInfo FindInList(System.Collections.ArrayList entries, string name)
	{
		System.Collections.IEnumerator enumerator;
		FilePathInfo entry;
		if (entries == null || entries.Count == 0)
		{
			return null;
		}
		enumerator = entries.GetEnumerator();
		while (enumerator.MoveNext())
		{
			entry = (FilePathInfo)enumerator.Current;
			if (entry.Drive == name)
			{
				return entry;
			}
			continue;
		}
		return null;
	}

	/// <summary>
	/// Always returns a list, which is empty when nothing matches. Matches are sorted ascending by
	/// the ParseTrailingInteger value of Drive. For example, keys 10 and 2 put the entry with key 2
	/// first. ArrayList.Sort is unstable, so entries with equal keys have no fixed order.
	/// </summary>
	internal static System.Collections.ArrayList FindAllEntries(System.Collections.Hashtable entries, string title)
	{
		System.Collections.ArrayList result;
		System.Collections.IEnumerator enumerator;
		FilePathInfo entry;
		result = new System.Collections.ArrayList();
		if (entries == null || entries.Count == 0)
		{
			return result;
		}
		enumerator = entries.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			entry = (FilePathInfo)enumerator.Current;
			if (entry.Share != null && entry.Share.Equals(title))
			{
				result.Add(entry);
			}
		}
		result.Sort(comparer);
		return result;
	}

	/// <summary>
	/// Appends matches to the caller's list without sorting. Nothing happens when the table is null
	/// or empty, or when result is null.
	/// </summary>
	internal static void CollectEntries(System.Collections.Hashtable entries, System.Collections.ArrayList result, string title)
	{
		System.Collections.IEnumerator enumerator;
		FilePathInfo entry;
		if (entries != null && entries.Count != 0)
		{
			if (result == null)
			{
				return;
			}
			enumerator = entries.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				entry = (FilePathInfo)enumerator.Current;
				if (!entry.Share.Equals(title))
				{
					continue;
				}
				result.Add(entry);
			}
		}
	}
}
/// <summary>
/// Orders entries by the integer ParseTrailingInteger returns for each Drive. It uses comparisons
/// rather than subtraction, so large keys cannot overflow.
/// </summary>
internal class EntryKeyComparer : System.Collections.IComparer
{
	int System.Collections.IComparer.Compare(object x, object y)
	{
		FilePathInfo first;
		FilePathInfo second;
		int firstKey;
		int secondKey;
		first = (FilePathInfo)x;
		second = (FilePathInfo)y;
		firstKey = EnumTextConverter2.ParseTrailingInteger(first.Drive);
		secondKey = EnumTextConverter2.ParseTrailingInteger(second.Drive);
		if (firstKey > secondKey)
		{
			return 1;
		}
		if (secondKey > firstKey)
		{
			return -1;
		}
		return 0;
	}
}
