/*
 * Writes the entries that list a document's parts into a MemoryStream. WriteDocumentEntries sends
 * each part name to WriteContentTypeEntry, choosing the value passed with it through a lookup
 * table shared across instances. WriteAllHeaderFooters writes header and footer parts type by
 * type, building each part name from its key before calling WritePartEntry. The prefix and name
 * strings all come from BookmarkStart.b with a fixed token per method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Checks value against the prefixes in order, and the first check that matches decides the
	/// result, so reordering the checks can change the output. A value that matches no check gets
	/// the final fallback. value must not be null, since StartsWith is called on it.
	/// </summary>
	private string ResolveHeaderKey(string value)
	{
		int token = 2;
		if (value.StartsWith(BookmarkStart.b(null, token)))
		{
			return BookmarkStart.b(null, token);
		}
		if (value.StartsWith(BookmarkStart.b(null, token)))
		{
			return BookmarkStart.b(null, token);
		}
		if (value.StartsWith(BookmarkStart.b(null, token)))
		{
			return BookmarkStart.b(null, token);
		}
		if (value.StartsWith(BookmarkStart.b(null, token)))
		{
			return BookmarkStart.b(null, token);
		}
		return BookmarkStart.b(null, token);
	}

	/// <summary>
	/// Lowercases value before each comparison, using the current culture, so the prefixes only
	/// match as written in lower case. Returns string.Empty when nothing matches, which lets
	/// callers tell a miss from a hit.
	/// </summary>
	private string ResolveHeaderKeyIgnoreCase(string value)
	{
		int token = 10;
		if (value.ToLower().StartsWith(BookmarkStart.b(null, token)))
		{
			return BookmarkStart.b(null, token);
		}
		if (value.ToLower().StartsWith(BookmarkStart.b(null, token)))
		{
			return BookmarkStart.b(null, token);
		}
		if (value.ToLower().StartsWith(BookmarkStart.b(null, token)))
		{
			return BookmarkStart.b(null, token);
		}
		if (value.ToLower().StartsWith(BookmarkStart.b(null, token)))
		{
			return BookmarkStart.b(null, token);
		}
		if (value.ToLower().StartsWith(BookmarkStart.b(null, token)))
		{
			return BookmarkStart.b(null, token);
		}
		if (value.ToLower().StartsWith(BookmarkStart.b(null, token)))
		{
			return BookmarkStart.b(null, token);
		}
		return string.Empty;
	}

	/// <summary>
	/// Writes exactly one content-type entry for each name from GetPartNames. Known names take the
	/// value chosen by their table index, and every other name takes the default.
	/// </summary>
	private void WriteDocumentEntries(MemoryStream stream)
	{
		int token = 16;
		foreach (string name in GetPartNames())
		{
			string key = name;
			int index;
			if (key != null)
			{
				// The table is built lazily on first use and stored in LookupTables.PartNameIndex,
				// so later calls and other instances reuse it. Dictionary.Add throws
				// ArgumentException if two of the keys are equal.
				if (LookupTables.PartNameIndex == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
					dictionary.Add(BookmarkStart.b(null, token), 0);
					dictionary.Add(BookmarkStart.b(null, token), 1);
					dictionary.Add(BookmarkStart.b(null, token), 2);
					dictionary.Add(BookmarkStart.b(null, token), 3);
					dictionary.Add(BookmarkStart.b(null, token), 4);
					dictionary.Add(BookmarkStart.b(null, token), 5);
					dictionary.Add(BookmarkStart.b(null, token), 6);
					dictionary.Add(BookmarkStart.b(null, token), 7);
					dictionary.Add(BookmarkStart.b(null, token), 8);
					dictionary.Add(BookmarkStart.b(null, token), 9);
					dictionary.Add(BookmarkStart.b(null, token), 10);
					dictionary.Add(BookmarkStart.b(null, token), 11);
					dictionary.Add(BookmarkStart.b(null, token), 12);
					LookupTables.PartNameIndex = dictionary;
				}
				if (LookupTables.PartNameIndex.TryGetValue(key, out index))
				{
					switch (index)
					{
					// Each case writes its entry and then continues to the next name, which skips
					// the fallback write below.
					case 0:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 1:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 2:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 3:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 4:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 5:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 6:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 7:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 8:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 9:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 10:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 11:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					case 12:
						WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
						continue;
					}
				}
			}
			// Reached for a null name or a name missing from the table.
			WriteContentTypeEntry(stream, BookmarkStart.b(null, token), name);
		}
	}

	/// <summary>
	/// Writes the sections in a fixed order, with the even, first-page and then odd types, each
	/// footer before its header, so entries appear in the stream in that order.
	/// </summary>
	private void WriteAllHeaderFooters(MemoryStream stream)
	{
		WriteHeaderFooterSection(WelriTec.Documents.HeaderFooterType.FooterEven, stream);
		WriteHeaderFooterSection(WelriTec.Documents.HeaderFooterType.HeaderEven, stream);
		WriteHeaderFooterSection(WelriTec.Documents.HeaderFooterType.FooterFirstPage, stream);
		WriteHeaderFooterSection(WelriTec.Documents.HeaderFooterType.HeaderFirstPage, stream);
		WriteHeaderFooterSection(WelriTec.Documents.HeaderFooterType.FooterOdd, stream);
		WriteHeaderFooterSection(WelriTec.Documents.HeaderFooterType.HeaderOdd, stream);
	}

	/// <summary>
	/// Returns without writing if the type has no entries. Otherwise it writes one part entry per
	/// key, and the header types and footer types take separate branches for part name and content
	/// type.
	/// </summary>
	private void WriteHeaderFooterSection(WelriTec.Documents.HeaderFooterType type, MemoryStream stream)
	{
		int token = 5;
		if (!GetHeaderFootersByType().ContainsKey(type))
		{
			return;
		}
		Dictionary<string, HeaderFooter> headerFooters = GetHeaderFootersByType()[type];
		foreach (string key in headerFooters.Keys)
		{
			string partName;
			string contentType;
			if (type == WelriTec.Documents.HeaderFooterType.HeaderEven || type == WelriTec.Documents.HeaderFooterType.HeaderFirstPage || type == WelriTec.Documents.HeaderFooterType.HeaderOdd)
			{
				// Replace with a null replacement removes every occurrence of the substring from
				// the key before the prefix and suffix are attached.
				partName = BookmarkStart.b(null, token) + key.Replace(BookmarkStart.b(null, token), null) + BookmarkStart.b(null, token);
				contentType = BookmarkStart.b(null, token);
			}
			else
			{
				partName = BookmarkStart.b(null, token) + key.Replace(BookmarkStart.b(null, token), null) + BookmarkStart.b(null, token);
				contentType = BookmarkStart.b(null, token);
			}
			WritePartEntry(stream, partName, contentType);
		}
	}
}
