/*
 * Builds one XML listing of the package's parts and stores it as a single archive entry. Each
 * method appends child elements through the shared xmlWriter field, which points at a
 * MemoryStream. WriteCustomXmlParts drives the sequence in a fixed order and takes a fresh key
 * from NextRevisionTag for each fixed part, so that order decides which key each part gets. The
 * image overload of WriteContentParts also stores binary data as archive entries, using
 * replacementMap so identical data is stored only once. WriteEmptyPackage follows the same open,
 * write, close, flush and add pattern with a different root and part set.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class DocxWriter : IDisposable
{

	/// <summary>
	/// Parts whose condition fails (glossary, relations flag, footnotes, numbering, endnotes,
	/// comments, macros) get no element and use up no NextRevisionTag key.
	/// </summary>
	private void WriteCustomXmlParts()
	{
		MemoryStream stream = new MemoryStream();
		// The helpers below write through the xmlWriter field, so it must point at this stream
		// before any of them run.
		xmlWriter = CreateXmlWriter(stream);
		xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
		WriteAttributeElement(stream, NextRevisionTag(), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
		WriteAttributeElement(stream, NextRevisionTag(), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
		if (HasGlossary())
		{
			WriteAttributeElement(stream, NextRevisionTag(), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
		}
		if (emitRelations)
		{
			WriteAttributeElement(stream, NextRevisionTag(), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
		}
		if (HasFootnotes())
		{
			WriteAttributeElement(stream, NextRevisionTag(), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
		}
		if (HasNumbering())
		{
			WriteAttributeElement(stream, NextRevisionTag(), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
		}
		// Header and footer elements reuse the keys already stored in their dictionaries rather
		// than taking new ones from NextRevisionTag.
		WriteHeadersAndFooters(stream);
		if (HasEndnotes())
		{
			WriteAttributeElement(stream, NextRevisionTag(), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
		}
		if (HasComments())
		{
			WriteAttributeElement(stream, NextRevisionTag(), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
		}
		// Images, embeddings and fonts all pass through the same hash lookup, so identical bytes
		// in different groups share one stored part.
		WriteContentParts(stream, GetImageParts());
		WriteContentParts(stream, GetEmbeddingParts());
		if (hasNamedParts && GetNamedParts().Count > 0)
		{
			WriteEntryValues(stream, GetNamedParts());
		}
		WriteEmbeddedFonts(GetFontData());
		WriteContentParts(stream, GetFontParts());
		if (document.CustomXMLContainer != null)
		{
			// The keys are copied into an array, and each item is then looked up again by key
			// inside the loop.
			string[] keys = new string[document.CustomXMLContainer.GetItems().Count];
			document.CustomXMLContainer.GetItems().Keys.CopyTo(keys, 0);
			for (int index = 0; index < keys.Length; index++)
			{
				string partName = document.CustomXMLContainer.GetItems()[keys[index]].GetName();
				// Items whose name contains the given string get no element; every other item's
				// target is a fixed prefix plus its name.
				if (!partName.Contains(BookmarkStart.b(string.Empty, 1)))
				{
					WriteAttributeElement(stream, NextRevisionTag(), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1) + partName);
				}
			}
		}
		// Both flags must be set; a document that has macros but does not enable them gets no
		// element.
		if (document.IsContainMacro && document.IsMacroEnabled)
		{
			WriteAttributeElement(stream, NextRevisionTag(), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
		}
		xmlWriter.WriteEndElement();
		// Flushing pushes any buffered XML into the stream before the archive takes it, so the
		// entry is not written short.
		xmlWriter.Flush();
		archive.AddEntry(BookmarkStart.b(string.Empty, 1), stream, false, FileAttributes.Archive);
	}

	private void WriteEmptyPackage()
	{
		MemoryStream stream = new MemoryStream();
		xmlWriter = CreateXmlWriter(stream);
		xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 7), BookmarkStart.b(string.Empty, 7));
		WriteContentParts(stream, GetPackageParts());
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		archive.AddEntry(BookmarkStart.b(string.Empty, 7), stream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// A null dictionary writes nothing; otherwise each key becomes an element with one fixed type
	/// string and the dictionary value as its target.
	/// </summary>
	private void WriteEntryValues(MemoryStream stream, Dictionary<string, string> entries)
	{
		if (entries == null)
		{
			return;
		}
		string value = string.Empty;
		foreach (string key in entries.Keys)
		{
			value = entries[key];
			WriteAttributeElement(stream, key, BookmarkStart.b(string.Empty, 9), value);
		}
	}

	/// <summary>
	/// replacementMap is a field, so its contents carry over to later calls. For example, if keys
	/// rId5 and rId9 hold identical bytes, rId5 builds a new name, records its hash and adds the
	/// data to the archive; rId9 finds the hash and points at the same name, and nothing new is
	/// stored.
	/// </summary>
	private void WriteContentParts(MemoryStream stream, Dictionary<string, ImageRecord2> images)
	{
		if (images == null)
		{
			return;
		}
		if (replacementMap == null)
		{
			replacementMap = new Dictionary<string, string>();
		}
		string partName = string.Empty;
		foreach (string key in images.Keys)
		{
			ImageRecord2 image = images[key];
			// A null image still gets an element so its key stays listed, but no data is stored
			// for it.
			if (image == null)
			{
				partName = BookmarkStart.b(string.Empty, 10);
				WriteAttributeElement(stream, key, BookmarkStart.b(string.Empty, 10), partName.Replace(BookmarkStart.b(string.Empty, 10), ""));
				continue;
			}
			string hash = ByteHasher.ComputeHash(image.GetData());
			if (replacementMap.ContainsKey(hash))
			{
				partName = replacementMap[hash];
			}
			else
			{
				string prefix = BookmarkStart.b(string.Empty, 10);
				string name = key.Replace(BookmarkStart.b(string.Empty, 10), "");
				string extension = ((!image.IsMetafile()) ? BookmarkStart.b(string.Empty, 10) : BookmarkStart.b(string.Empty, 10));
				partName = prefix + name + extension;
				replacementMap.Add(hash, partName);
				// An entry is added only when the archive has none under that name; an existing
				// entry keeps its data.
				if (archive.IndexOfEntry(partName.Replace(BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10))) == -1)
				{
					archive.AddEntry(partName, new MemoryStream(image.GetData()), false, FileAttributes.Archive);
				}
			}
			WriteAttributeElement(stream, key, BookmarkStart.b(string.Empty, 10), partName.Replace(BookmarkStart.b(string.Empty, 10), ""));
		}
	}

	/// <summary>
	/// This fixed order decides the order of the elements in the listing.
	/// </summary>
	private void WriteHeadersAndFooters(MemoryStream stream)
	{
		WriteHeaderFooterPart(HeaderFooterType.FooterEven, stream);
		WriteHeaderFooterPart(HeaderFooterType.HeaderEven, stream);
		WriteHeaderFooterPart(HeaderFooterType.FooterFirstPage, stream);
		WriteHeaderFooterPart(HeaderFooterType.HeaderFirstPage, stream);
		WriteHeaderFooterPart(HeaderFooterType.FooterOdd, stream);
		WriteHeaderFooterPart(HeaderFooterType.HeaderOdd, stream);
	}

	private void WriteHeaderFooterPart(HeaderFooterType type, MemoryStream stream)
	{
		string partName = string.Empty;
		string contentType;
		// A type with no dictionary writes nothing.
		if (!GetHeaderFooterParts().ContainsKey(type))
		{
			return;
		}
		Dictionary<string, HeaderFooter> dictionary = GetHeaderFooterParts()[type];
		foreach (string key in dictionary.Keys)
		{
			if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.HeaderFirstPage || type == HeaderFooterType.HeaderOdd)
			{
				partName = BookmarkStart.b(string.Empty, 6) + key.Replace(BookmarkStart.b(string.Empty, 6), "") + BookmarkStart.b(string.Empty, 6);
				contentType = BookmarkStart.b(string.Empty, 6);
			}
			else
			{
				partName = BookmarkStart.b(string.Empty, 6) + key.Replace(BookmarkStart.b(string.Empty, 6), "") + BookmarkStart.b(string.Empty, 6);
				contentType = BookmarkStart.b(string.Empty, 6);
			}
			WriteAttributeElement(stream, key, contentType, partName);
		}
	}

	private void WriteContentParts(MemoryStream stream, Dictionary<string, string> parts)
	{
		if (parts == null)
		{
			return;
		}
		if (parts.Count <= 0)
		{
			return;
		}
		foreach (string key in parts.Keys)
		{
			string value = parts[key];
			WriteAttributeElement(stream, key, BookmarkStart.b(string.Empty, 16), value);
		}
	}

	/// <summary>
	/// Unlike the other overloads, each key supplies its own type string (the entry's Key) and its
	/// own target (the entry's Value).
	/// </summary>
	private void WriteContentParts(MemoryStream stream, Dictionary<string, DictionaryEntry> parts)
	{
		if (parts.Count == 0)
		{
			return;
		}
		string value = string.Empty;
		string name = string.Empty;
		foreach (string key in parts.Keys)
		{
			DictionaryEntry dictionaryEntry = parts[key];
			name = (string)dictionaryEntry.Key;
			value = (string)dictionaryEntry.Value;
			WriteAttributeElement(stream, key, name, value);
		}
	}
}
