/*
 * Saves a Document either as a zipped package, optionally wrapped in an encrypted container, or as
 * one flat XML document that lists every package part. InitializeParts binds the document and
 * writes each part into the archive in a fixed order. The save methods then serialize that
 * archive. Dispose releases the archive and drops the writer's lookup collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Each field is checked for null and then set to null, so a second call to Dispose does
	/// nothing.
	/// </summary>
	public void Dispose()
	{
		if (archive != null)
		{
			archive.ᜂ();
			archive.Dispose();
			archive = null;
		}
		if (listLevelTexts != null)
		{
			listLevelTexts.Clear();
			listLevelTexts = null;
		}
		if (listIdMap != null)
		{
			listIdMap.Clear();
			listIdMap = null;
		}
		if (endnoteIds != null)
		{
			endnoteIds.Clear();
			endnoteIds = null;
		}
		if (footnoteIds != null)
		{
			footnoteIds.Clear();
			footnoteIds = null;
		}
		if (pictureIds != null)
		{
			pictureIds.Clear();
			pictureIds = null;
		}
		if (shapeIds != null)
		{
			shapeIds.Clear();
			shapeIds = null;
		}
		if (oleObjectIds != null)
		{
			oleObjectIds.Clear();
			oleObjectIds = null;
		}
		if (relationIds != null)
		{
			relationIds.Clear();
			relationIds = null;
		}
		if (imageRecordsByPart != null)
		{
			imageRecordsByPart.Clear();
			imageRecordsByPart = null;
		}
		if (bookmarkIds != null)
		{
			bookmarkIds.Clear();
			bookmarkIds = null;
		}
		if (pendingIds != null)
		{
			pendingIds.Clear();
			pendingIds = null;
		}
		if (cellGroupBookmarkIds != null)
		{
			cellGroupBookmarkIds.Clear();
			cellGroupBookmarkIds = null;
		}
		if (headerFooters != null)
		{
			headerFooters.Clear();
			headerFooters = null;
		}
		if (fontNames != null)
		{
			fontNames.Clear();
			fontNames = null;
		}
		if (fieldStack != null)
		{
			fieldStack.Clear();
			fieldStack = null;
		}
		if (styleIds != null)
		{
			styleIds.Clear();
			styleIds = null;
		}
		if (numberingIds != null)
		{
			numberingIds.Clear();
			numberingIds = null;
		}
		if (abstractNumIds != null)
		{
			abstractNumIds.Clear();
			abstractNumIds = null;
		}
		if (hyperlinkIds != null)
		{
			hyperlinkIds.Clear();
			hyperlinkIds = null;
		}
		if (fieldCodes != null)
		{
			fieldCodes.Clear();
			fieldCodes = null;
		}
		if (commentIds != null)
		{
			commentIds.Clear();
			commentIds = null;
		}
		if (revisionIds != null)
		{
			revisionIds.Clear();
			revisionIds = null;
		}
		if (footnotesById != null)
		{
			footnotesById.Clear();
			footnotesById = null;
		}
		if (endnotesById != null)
		{
			endnotesById.Clear();
			endnotesById = null;
		}
		if (sectionIds != null)
		{
			sectionIds.Clear();
			sectionIds = null;
		}
		if (textBoxIds != null)
		{
			textBoxIds.Clear();
			textBoxIds = null;
		}
		if (tableIds != null)
		{
			tableIds.Clear();
			tableIds = null;
		}
		if (fieldProperties != null)
		{
			fieldProperties.Clear();
			fieldProperties = null;
		}
		if (formFieldIds != null)
		{
			formFieldIds.Clear();
			formFieldIds = null;
		}
		if (mergeFieldIds != null)
		{
			mergeFieldIds.Clear();
			mergeFieldIds = null;
		}
		if (sdtIds != null)
		{
			sdtIds.Clear();
			sdtIds = null;
		}
		if (bookmarkValues != null)
		{
			bookmarkValues.Clear();
			bookmarkValues = null;
		}
		if (chartIds != null)
		{
			chartIds.Clear();
			chartIds = null;
		}
		if (externalRelations != null)
		{
			externalRelations.Clear();
			externalRelations = null;
		}
		if (watermarkIds != null)
		{
			watermarkIds.Clear();
			watermarkIds = null;
		}
		// Unlike the other collections, this one is only dropped and not cleared first.
		if (paragraphLines != null)
		{
			paragraphLines = null;
		}
		if (replacementMap != null)
		{
			replacementMap.Clear();
			replacementMap = null;
		}
	}

	/// <summary>
	/// FileMode.Create truncates an existing file or creates a new one, and all writing goes
	/// through SaveToStream.
	/// </summary>
	internal void SaveToFile(string fileName, Document doc)
	{
		using (FileStream stream = new FileStream(fileName, FileMode.Create))
		{
			SaveToStream(stream, doc);
			stream.Close();
		}
	}

	/// <summary>
	/// Unencrypted documents go straight from the archive to the caller's stream. Encrypted ones
	/// are first written to a memory buffer, encrypted with the document's password into the
	/// container, and then the container is written to the stream.
	/// </summary>
	internal void SaveToStream(Stream stream, Document doc)
	{
		InitializeParts(doc);
		if (!doc.IsEncrypted)
		{
			archive.ᜀ(stream, false);
			return;
		}
		MemoryStream buffer = new MemoryStream();
		archive.ᜀ(buffer, false);
		var container = doc.adk();
		try
		{
			DocumentEncryptor encryptor = new DocumentEncryptor();
			// Writing the archive left the buffer at its end, so it is rewound for the encryptor
			// to read from the first byte.
			buffer.Position = 0L;
			string password = doc.ze;
			encryptor.WriteEncrypted(buffer, password, container.ᜀ());
			container.ᜀ(stream);
		}
		finally
		{
			// The container is disposed even when encryption throws.
			if (container != null)
			{
				container.Dispose();
			}
		}
	}

	/// <summary>
	/// Writes every part into the archive in order: styles, settings, properties, fonts and theme
	/// first, then optional parts, then notes and custom parts. The package calls at the end run
	/// only after all parts exist.
	/// </summary>
	private void InitializeParts(Document doc)
	{
		document = doc;
		ResetState();
		WriteStylesPart();
		SavePackage();
		WriteSettingsXml();
		WriteCoreProperties();
		SaveDocumentProperties();
		ExportFonts();
		WriteThemePart();
		if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0)
		{
			WriteCustomProperties();
		}
		// VBA parts need both flags, and the same pair of flags gates the macro content types
		// further down.
		if (document.IsContainMacro && document.IsMacroEnabled)
		{
			WriteVbaProject();
			WriteVbaData();
		}
		CopyDocxParts();
		if (GetEmptyPackageEntries().Count > 0)
		{
			WriteEmptyPackage();
		}
		WriteAllHeaderFooters();
		if (emitRelations)
		{
			SaveCommentsFile();
			if (GetCommentRelations().Count > 0 || GetCommentImages().Count > 0)
			{
				WriteTertiaryPart();
			}
		}
		// Footnote and endnote relation parts are written only when the notes have relations or
		// images.
		if (HasFootnotes())
		{
			WriteNotesPart(true);
			if (GetFootnoteRelations().Count > 0 || GetFootnoteImages().Count > 0)
			{
				WriteMainPart();
			}
		}
		if (HasEndnotes())
		{
			WriteNotesPart(false);
			if (GetEndnoteRelations().Count > 0 || GetEndnoteImages().Count > 0)
			{
				WriteSecondaryPart();
			}
		}
		if (emitDocumentProperties)
		{
			WriteAppPart(document.DocxPackage);
		}
		WriteCustomXmlParts();
		if (GetCorePartEntries().Count > 0)
		{
			WriteCorePart(document.DocxPackage);
		}
		if (GetCustomPartEntries().Count > 0)
		{
			WriteCustomPart(document.DocxPackage);
		}
		if (document.CustomUIPartContainer != null)
		{
			WriteRoot(document.CustomUIPartContainer);
		}
		if (document.CustomXMLContainer != null)
		{
			WriteRoot(document.CustomXMLContainer);
		}
		SavePackage2();
		// This runs after SavePackage2 and uses the same condition as the VBA parts above, so
		// content types are added only when those parts were written.
		if (document.IsContainMacro && document.IsMacroEnabled)
		{
			WriteMacroContentTypes();
		}
		WritePackage();
	}

	internal void WriteXmlToFile(string fileName, Document doc)
	{
		using (FileStream stream = new FileStream(fileName, FileMode.Create))
		{
			WriteXmlToStream(stream, doc);
			stream.Close();
		}
	}

	/// <summary>
	/// isFlatXml is set before InitializeParts so that the part writers can see it. The parts are
	/// then read back out of the archive and written as child elements under one root.
	/// </summary>
	internal void WriteXmlToStream(Stream stream, Document doc)
	{
		// The same key is passed to every BookmarkStart.b lookup in this method.
		int key = 7;
		isFlatXml = true;
		InitializeParts(doc);
		List<PackagePart> parts = new List<PackagePart>();
		if (archive != null)
		{
			CustomXmlStore store = new CustomXmlStore();
			store.ᜀ(archive);
			parts.AddRange(store.ᜁ());
			store = null;
		}
		XmlWriterSettings settings = new XmlWriterSettings();
		XmlWriter writer = XmlWriter.Create(stream, settings);
		writer.WriteProcessingInstruction(BookmarkStart.b("", key), BookmarkStart.b("", key));
		writer.WriteProcessingInstruction(BookmarkStart.b("", key), BookmarkStart.b("", key));
		writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
		foreach (PackagePart part in parts)
		{
			writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), part.ᜂ());
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), part.ᜁ());
			// A part whose name ends with either suffix is copied in as XML nodes. Any other part
			// is stored as base64 text.
			if (part.ᜂ().EndsWith(BookmarkStart.b("", key)) || part.ᜂ().EndsWith(BookmarkStart.b("", key)))
			{
				writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				XmlReader reader = CreateXmlReader(part.ᜆ());
				writer.WriteNode(reader, false);
				reader.Close();
				reader = null;
				writer.WriteEndElement();
			}
			else
			{
				writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				string data = EncodeStreamToBase64(part.ᜆ());
				writer.WriteString(data);
				data = null;
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			// Each part is disposed as soon as its element is closed.
			part.Dispose();
		}
		writer.WriteEndElement();
		// The writer is flushed but not closed, so the caller's stream stays open.
		writer.Flush();
		parts.Clear();
		parts = null;
	}

	/// <summary>
	/// Rewinds the stream, reads its full length into a byte array and converts it to base64. It
	/// rewinds again so the part can be read later. For example, a 5-byte stream gives 8
	/// characters, including one padding character.
	/// </summary>
	private string EncodeStreamToBase64(Stream stream)
	{
		stream.Position = 0L;
		byte[] buffer = new byte[stream.Length];
		stream.Read(buffer, 0, (int)stream.Length);
		string result = Convert.ToBase64String(buffer);
		buffer = null;
		stream.Position = 0L;
		return result;
	}

	/// <summary>
	/// First adds the entries of part.ᜃ() to the archive under their own key names. It then writes
	/// the font tree at the part's base path and adds the entries of part.ᜂ() under that path plus
	/// each key. For example, base "word/" and key "a.xml" give "word/a.xml".
	/// </summary>
	private void WriteDirectoryEntries(CustomXmlPart part)
	{
		string path = part.ᜄ();
		string[] entryNames = new string[part.ᜃ().Count];
		// The keys are copied into arrays so the entries can be reached by index while the archive
		// is being written.
		part.ᜃ().Keys.CopyTo(entryNames, 0);
		for (int i = 0; i < entryNames.Length; i++)
		{
			path = entryNames[i];
			archive.ᜁ(path, part.ᜃ()[entryNames[i]].ᜆ(), false, FileAttributes.Archive);
		}
		// The first loop overwrote path, so it is restored to the base path before it is used as a
		// prefix.
		path = part.ᜄ();
		WriteFontTree(path, part.ᜅ());
		string[] childNames = new string[part.ᜂ().Count];
		part.ᜂ().Keys.CopyTo(childNames, 0);
		for (int j = 0; j < childNames.Length; j++)
		{
			string fullName = path + childNames[j];
			archive.ᜁ(fullName, part.ᜂ()[childNames[j]].ᜆ(), false, FileAttributes.Archive);
		}
	}
}
