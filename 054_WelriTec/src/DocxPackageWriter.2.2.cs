/*
 * Writes a Document into a package held in a ZIP archive, either to a file or to a caller's
 * stream, and encrypts it when the document is marked as encrypted. WriteParts stores the document
 * in a field and then calls each part writer in a fixed order. Parts are skipped when their
 * collections are empty or their flags are off. Working collections live in fields, and the small
 * getters create them on first use. Dispose releases the archive and clears and nulls the
 * collections, so the instance holds no archive afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable {
	/// <summary>
	/// Returns the int-keyed footnote map, creating it on first use. The loop body runs at most
	/// once, so every later call returns the same instance.
	/// </summary>
	private Dictionary<int, Footnote> FootnoteMap()
	{
		while (footnotes == null)
			footnotes = new Dictionary<int, Footnote>();
		return footnotes;
	}
	/// <summary>
	/// Uses the same lazy creation for the endnote map, which also stores Footnote objects.
	/// </summary>
	private Dictionary<int, Footnote> EndnoteMap()
	{
		while (endnotes == null)
			endnotes = new Dictionary<int, Footnote>();
		return endnotes;
	}
	/// <summary>
	/// Reads the top of the active field stack without creating the stack. A null or empty stack
	/// yields null instead of throwing, and the break ends the loop after that single check.
	/// </summary>
	private Field PeekActiveField()
	{
		while (activeFields != null) {
			if (activeFields.Count > 0)
				return activeFields.Peek();
			break;
		}
		return null;
	}
	/// <summary>
	/// Lazily creates the two-level map: the outer key is a part string, and the inner map goes
	/// from a string to an ImageReference.
	/// </summary>
	internal Dictionary<string, Dictionary<string, ImageReference>> PartEntryMap()
	{
		while(true) {
			if (imageRecordsByPart != null)
				break;
			imageRecordsByPart = new Dictionary<string, Dictionary<string, ImageReference>>();
		}
		return imageRecordsByPart;
	}
	private Stack<Field> FieldStack()
	{
		while(true) {
			if (fieldStack != null)
				break;
			fieldStack = new Stack<Field>();
		}
		return fieldStack;
	}
	/// <summary>
	/// Creates activeFields, which PeekActiveField only reads and never creates.
	/// </summary>
	private Stack<Field> ActiveFieldStack()
	{
		while(true) {
			if (activeFields != null)
				break;
			activeFields = new Stack<Field>();
		}
		return activeFields;
	}
	/// <summary>
	/// These are single-character strings: a backslash, a double quote and a NUL character.
	/// </summary>
	internal readonly string EscapeMarker = '\\'.ToString();
	internal readonly string Delimiter = '"'.ToString();
	internal readonly string FontNamePrefix = ('\0').ToString();
	private int sequence = 2;
	private int bookmarkCounter = 1;
	private int defaultMode = 1;
	private int bufferSize = 1024;
	private int hashTableSize = 307;
	private List<int> blockOffsets = new List<int>();
	private List<int> blockLengths = new List<int>();
	private Dictionary<string, int> bookmarkIds = new Dictionary<string, int>();
	private Dictionary<string, int> aliasIndexes = new Dictionary<string, int>();
	private List<int> closedBookmarkIds = new List<int>();
	private List<int> openBookmarkIds = new List<int>();
	private bool autoFlush = true;
	private int indentLevel = 2;
	private string imageRelationId = string.Empty;
	/// <summary>
	/// The generator is unseeded, so its sequence is not reproducible between runs.
	/// </summary>
	private System.Random IdGenerator = new System.Random();

	public DocxPackageWriter()
	{
		archive = new ZipArchive();
		// The compression level is set here, before anything else uses the archive.
		archive.Level(Spire.Compression.CompressionLevel.Normal);
	}

	public void Dispose()
	{
		// Entries are released before the archive itself is disposed. Every block checks for null
		// and then nulls its field, so a second Dispose call skips them.
		if (archive != null) {
			archive.ReleaseEntries();
			archive.Dispose();
			archive = null;
		}
		if (levelNumbers != null) {
			levelNumbers.Clear();
			levelNumbers = null;
		}
		if (entriesByName != null) {
			entriesByName.Clear();
			entriesByName = null;
		}
		if (blockOffsets != null) {
			blockOffsets.Clear();
			blockOffsets = null;
		}
		if (blockLengths != null) {
			blockLengths.Clear();
			blockLengths = null;
		}
		if (imageRecordsByPart != null) {
			imageRecordsByPart.Clear();
			imageRecordsByPart = null;
		}
		if (chartEntries != null) {
			chartEntries.Clear();
			chartEntries = null;
		}
		if (styleEntries != null) {
			styleEntries.Clear();
			styleEntries = null;
		}
		if (imageEntries != null) {
			imageEntries.Clear();
			imageEntries = null;
		}
		if (shapeEntries != null) {
			shapeEntries.Clear();
			shapeEntries = null;
		}
		if (bookmarkIds != null) {
			bookmarkIds.Clear();
			bookmarkIds = null;
		}
		if (closedBookmarkIds != null) {
			closedBookmarkIds.Clear();
			closedBookmarkIds = null;
		}
		if (openBookmarkIds != null) {
			openBookmarkIds.Clear();
			openBookmarkIds = null;
		}
		if (activeFields != null) {
			activeFields.Clear();
			activeFields = null;
		}
		if(propertyValues != null) {
			propertyValues.Clear();
			propertyValues = null;
		}
		if(headerFootersByType != null) {
			headerFootersByType.Clear();
			headerFootersByType = null;
		}
		if(fontNames != null) {
			fontNames.Clear();
			fontNames = null;
		}
		if(fieldStack != null) {
			fieldStack.Clear();
			fieldStack = null;
		}
		if(stringOverrides != null) {
			stringOverrides.Clear();
			stringOverrides = null;
		}
		if(customValues != null) {
			customValues.Clear();
			customValues = null;
		}
		if(aliasValues != null) {
			aliasValues.Clear();
			aliasValues = null;
		}
		if(resourceValues != null) {
			resourceValues.Clear();
			resourceValues = null;
		}
		if(fieldAttributes != null) {
			fieldAttributes.Clear();
			fieldAttributes = null;
		}
		if(localeValues != null) {
			localeValues.Clear();
			localeValues = null;
		}
		if(languageValues != null) {
			languageValues.Clear();
			languageValues = null;
		}
		if(placeholderGroups != null) {
			placeholderGroups.Clear();
			placeholderGroups = null;
		}
		if(colorValues != null) {
			colorValues.Clear();
			colorValues = null;
		}
		if(nestedEntryMaps != null) {
			nestedEntryMaps.Clear();
			nestedEntryMaps = null;
		}
		if(fontValues != null) {
			fontValues.Clear();
			fontValues = null;
		}
		if(orderedNames != null) {
			orderedNames.Clear();
			orderedNames = null;
		}
		if(commentNames != null) {
			commentNames.Clear();
			commentNames = null;
		}
		if(commentsById != null) {
			commentsById.Clear();
			commentsById = null;
		}
		if(footnotes != null) {
			footnotes.Clear();
			footnotes = null;
		}
		if(endnotes != null) {
			endnotes.Clear();
			endnotes = null;
		}
		if(removedNames != null) {
			removedNames.Clear();
			removedNames = null;
		}
		if(dictionaryEntries != null) {
			dictionaryEntries.Clear();
			dictionaryEntries = null;
		}
		if(streams != null) {
			streams.Clear();
			streams = null;
		}
		if(partStreams != null) {
			partStreams.Clear();
			partStreams = null;
		}
		// StyleNames is only nulled, never cleared.
		if(StyleNames != null) {
			StyleNames = null;
		}
		if(entryValues != null) {
			entryValues.Clear();
			entryValues = null;
		}
		currentComment = null;
		commentTexts = null;
		IdGenerator = null;
	}

	internal void SaveToFile(string fileName, Document doc)
	{
		// FileMode.Create truncates an existing file or creates a new one.
		FileStream fileStream = new FileStream(fileName, FileMode.Create);
		try {
			// The flag is true only for Docx2013. WriteToStream sets it again the same way.
			if (doc.bnp() == FileFormat.Docx2013) {
				doc.DocxNameSpace.xik(true);
			} else {
				doc.DocxNameSpace.xik(false);
			}
			WriteToStream(fileStream, doc);
			// The finally block disposes the stream even if writing throws, which can leave a
			// partly written file.
			fileStream.Close();
		} finally {
			fileStream.Dispose();
		}
	}

	internal void WriteToStream(Stream stream, Document doc)
	{
		// The flag is set here as well, so callers writing straight to a stream get it too.
		if (doc.bnp() != FileFormat.Docx2013) {
			doc.DocxNameSpace.xik(false);
		} else {
			doc.DocxNameSpace.xik(true);
		}
		WriteParts(doc);
		if (doc.IsEncrypted) {
			// The whole package is first written to memory. The stream is rewound to 0 before jvo
			// reads it, because writing left the position at the end.
			MemoryStream packageStream = new MemoryStream();
			archive.WriteStream(packageStream, false);
			Decryptor decryptor = doc.bnn();
			try {
				EncryptedPackageWriter2 encryptor = new EncryptedPackageWriter2();
				packageStream.Position = 0;
				// The password comes from doc.bed. The caller's stream is passed only to the
				// decryptor's method after jvo returns.
				string password = doc.bed;
				encryptor.jvo(packageStream, password, decryptor.__n5feceb66ffc86f38d952786c());
				decryptor.__n5feceb66ffc86f38d952786c(stream);
			} finally {
				// The decryptor is disposed in finally, even when encryption throws.
				if (decryptor != null)
					decryptor.Dispose();
			}
		} else {
			// An unencrypted package goes straight to the caller's stream.
			archive.WriteStream(stream, false);
		}
	}

	private void WriteParts(Document doc)
	{
		// The document must be stored before any parameterless part writer below runs, because
		// they have no other access to it.
		document = doc;
		WriteDocumentPart();
		kos();
		Export();
		WriteSettingsPart2();
		WriteSettings();
		SaveCoreProperties();
		WriteBuiltinProperties();
		EmbedFonts();
		koq();
		// Custom properties are written only when the collection exists and has at least one
		// entry.
		if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0) {
			WriteCustomProperties();
		}
		// Macro parts require both IsContainMacro and IsMacroEnabled. The same test later gates
		// WriteCorePropertiesPart.
		if (document.IsContainMacro && document.IsMacroEnabled) {
			WriteVbaProjectPart();
			WriteDocumentParts();
		}
		WritePackageParts();
		WriteEmbeddedParts();
		if (klx().Count > 0) {
			WriteWebSettingsPart();
		}
		ProcessAllHeaderFooters();
		// Comment parts depend on commentsAdded. The font table part between them is written only
		// when any of its three collections is non-empty.
		if (commentsAdded) {
			WriteCommentsPart();
			if (kmo().Count > 0 || klh().Count > 0 || klt().Count > 0) {
				WriteFontTablePart();
			}
			WriteCommentsExtendedPart();
		}
		// Two SaveNotes passes run, true under kmc() and false under kma(). Each is followed by
		// one more part when any of its three collections has entries.
		if (kmc()) {
			SaveNotes(true);
			if (kmn().Count > 0 || klk().Count > 0 || klv().Count > 0) {
				WriteSettingsPart();
			}
		}
		if (kma()) {
			SaveNotes(false);
			if (kmm().Count > 0 || klj().Count > 0 || klu().Count > 0) {
				WriteStylesPart();
			}
		}
		if (hasFontTable) {
			WriteSettingsPart(document.DocxPackage);
		}
		WriteDocumentBody();
		if (kkz().Count > 0) {
			WriteMainPart(document.DocxPackage);
		}
		if (kky().Count > 0) {
			WriteStylesPart(document.DocxPackage);
		}
		// kmv runs for each container that is present. The glossary container is used only when
		// saving a template.
		if (document.CustomUIPartContainer != null) {
			kmv(document.CustomUIPartContainer);
		}
		if (document.CustomXMLContainer != null) {
			kmv(document.CustomXMLContainer);
		}
		if (document.IsSaveTemplate && document.GlossaryContainer != null) {
			kmv(document.GlossaryContainer);
		}
		SaveCustomParts();
		if (document.IsContainMacro && document.IsMacroEnabled) {
			WriteCorePropertiesPart();
		}
		// WriteDocument runs last, after every part above has been handled.
		WriteDocument();
	}

	internal void SavePackageToFile(string fileName, Document doc)
	{
		// Unlike SaveToFile, this neither sets the namespace flag nor calls WriteParts. The file
		// stream goes directly to the two-argument WriteDocument.
		FileStream fileStream = new FileStream(fileName, FileMode.Create);
		try {
			WriteDocument(fileStream, doc);
			fileStream.Close();
		} finally {
			fileStream.Dispose();
		}
	}
}
