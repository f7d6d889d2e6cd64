/*
 * Serializes a Document into a zipped package held in the archive field, then writes that package
 * to a file or stream and encrypts it first when the document is encrypted. WriteToStream sets the
 * namespace's macro flag, then WriteDocumentParts stores the document in a shared field and emits
 * each part in a fixed order. Optional parts are gated on document flags or on non-empty
 * collections. Counters, id lists and lazily created maps live on the instance for the whole save,
 * and Dispose empties and releases them along with the archive.
 */
using Spire.Compression;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using LanvoDex;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

internal partial class DocumentFieldWriter:IDisposable
{
	internal readonly string SwitchPrefix = '\\'.ToString();

	internal readonly string NewLine = '"'.ToString();

	internal readonly string InvalidChars = '\0'.ToString();

	private int compressionLevel = 2;

	private int footnoteCounter = 1;

	private int endnoteCounter = 1;

	private int bookmarkCounter = 1024;

	private int hashTableSize = 307;

	/// <summary>
	/// These id lists are created eagerly with the writer, unlike the maps that the Ensure methods
	/// below create on first use; Dispose clears and nulls both kinds.
	/// </summary>
	private List<int> endnoteIds = new List<int>();

	private List<int> footnoteIds = new List<int>();

	private Dictionary<string, int> bookmarkIds = new Dictionary<string, int>();

	private Dictionary<string, int> counterIndexes = new Dictionary<string, int>();

	private List<int> collectedIds = new List<int>();

	private List<int> cellGroupIds = new List<int>();

	private bool pendingBreak = true;

	private int noteCounter = 2;

	private string ImageRelationId = string.Empty;

	private Random random = new Random();

	/// <summary>
	/// The archive exists and has its compression set before any save call, so every part written
	/// later goes into the same package.
	/// </summary>
	public DocumentFieldWriter()
	{
		archive = new OpcPackage2();
		archive.tjc(CompressionLevel.Normal);
	}

	/// <summary>
	/// Each collection is cleared before its field is nulled, so any other holder of the same
	/// reference also sees it empty. The null checks let a second Dispose pass through without
	/// error. The archive has tjj called on it before Dispose, and afterwards the field is null.
	/// itemNames is only nulled, not cleared, so another holder keeps its contents.
	/// </summary>
	public void Dispose()
	{
		if (archive != null)
		{
			archive.tjj();
			archive.Dispose();
			archive = null;
		}
		if (numberedListText != null)
		{
			numberedListText.Clear();
			numberedListText = null;
		}
		if (namedEntries != null)
		{
			namedEntries.Clear();
			namedEntries = null;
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
		if (relationshipEntries != null)
		{
			relationshipEntries.Clear();
			relationshipEntries = null;
		}
		if (stylePartEntries != null)
		{
			stylePartEntries.Clear();
			stylePartEntries = null;
		}
		if (themeEntries != null)
		{
			themeEntries.Clear();
			themeEntries = null;
		}
		if (fontEntries != null)
		{
			fontEntries.Clear();
			fontEntries = null;
		}
		if (ImageRecordsByPart != null)
		{
			ImageRecordsByPart.Clear();
			ImageRecordsByPart = null;
		}
		if (bookmarkIds != null)
		{
			bookmarkIds.Clear();
			bookmarkIds = null;
		}
		if (collectedIds != null)
		{
			collectedIds.Clear();
			collectedIds = null;
		}
		if (cellGroupIds != null)
		{
			cellGroupIds.Clear();
			cellGroupIds = null;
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
		if (xmlPartValues != null)
		{
			xmlPartValues.Clear();
			xmlPartValues = null;
		}
		if (embeddedStreams != null)
		{
			embeddedStreams.Clear();
			embeddedStreams = null;
		}
		if (nestedStreams != null)
		{
			nestedStreams.Clear();
			nestedStreams = null;
		}
		if (relationshipIds != null)
		{
			relationshipIds.Clear();
			relationshipIds = null;
		}
		if (dictionaryEntries != null)
		{
			dictionaryEntries.Clear();
			dictionaryEntries = null;
		}
		if (idTexts != null)
		{
			idTexts.Clear();
			idTexts = null;
		}
		if (commentsById != null)
		{
			commentsById.Clear();
			commentsById = null;
		}
		if (footnotes != null)
		{
			footnotes.Clear();
			footnotes = null;
		}
		if (endnotes != null)
		{
			endnotes.Clear();
			endnotes = null;
		}
		if (bodyValues != null)
		{
			bodyValues.Clear();
			bodyValues = null;
		}
		if (footerValues != null)
		{
			footerValues.Clear();
			footerValues = null;
		}
		if (headerValues != null)
		{
			headerValues.Clear();
			headerValues = null;
		}
		if (groupedValues != null)
		{
			groupedValues.Clear();
			groupedValues = null;
		}
		if (settingValues != null)
		{
			settingValues.Clear();
			settingValues = null;
		}
		if (relationshipValues != null)
		{
			relationshipValues.Clear();
			relationshipValues = null;
		}
		if (themeValues != null)
		{
			themeValues.Clear();
			themeValues = null;
		}
		if (bookmarkNames != null)
		{
			bookmarkNames.Clear();
			bookmarkNames = null;
		}
		if (styleValues != null)
		{
			styleValues.Clear();
			styleValues = null;
		}
		if (fontValues != null)
		{
			fontValues.Clear();
			fontValues = null;
		}
		if (sectionEntries != null)
		{
			sectionEntries.Clear();
			sectionEntries = null;
		}
		if (contentTypeNames != null)
		{
			contentTypeNames.Clear();
			contentTypeNames = null;
		}
		if (activeFields != null)
		{
			activeFields.Clear();
			activeFields = null;
		}
		if (itemNames != null)
		{
			itemNames = null;
		}
		if (propertyValues != null)
		{
			propertyValues.Clear();
			propertyValues = null;
		}
		comment = null;
		commentAuthors = null;
		random = null;
	}

	/// <summary>
	/// Returns the existing map or a new empty one, so callers never receive null, even after
	/// Dispose has nulled the field; the Ensure methods below follow the same pattern.
	/// </summary>
	private Dictionary<string, ImageEntry> EnsureFontEntries()
	{
		if (fontEntries == null)
		{
			fontEntries = new Dictionary<string, ImageEntry>();
		}
		return fontEntries;
	}

	private Dictionary<int, Footnote> EnsureFootnoteMap()
	{
		if (footnotes == null)
		{
			footnotes = new Dictionary<int, Footnote>();
		}
		return footnotes;
	}

	private Dictionary<int, Footnote> EnsureEndnoteMap()
	{
		if (endnotes == null)
		{
			endnotes = new Dictionary<int, Footnote>();
		}
		return endnotes;
	}

	internal Dictionary<string, Dictionary<string, ImageEntry>> EnsureNestedEntries()
	{
		if (ImageRecordsByPart == null)
		{
			ImageRecordsByPart = new Dictionary<string, Dictionary<string, ImageEntry>>();
		}
		return ImageRecordsByPart;
	}

	private Stack<Field> EnsureFieldStack()
	{
		if (fieldStack == null)
		{
			fieldStack = new Stack<Field>();
		}
		return fieldStack;
	}

	private Stack<Field> EnsureActiveFieldStack()
	{
		if (activeFields == null)
		{
			activeFields = new Stack<Field>();
		}
		return activeFields;
	}

	/// <summary>
	/// Returns null when the stack was never created or is empty, instead of the
	/// InvalidOperationException that Stack.Peek throws on an empty stack.
	/// </summary>
	private Field PeekActiveField()
	{
		if (activeFields != null && activeFields.Count > 0)
		{
			return activeFields.Peek();
		}
		return null;
	}

	/// <summary>
	/// FileMode.Create truncates an existing file of that name or creates a new one. The macro flag
	/// set here is set again by WriteToStream with the same test, so both calls agree.
	/// </summary>
	internal void SaveToFile(string fileName, Document doc)
	{
		using FileStream stream = new FileStream(fileName, FileMode.Create);
		// The namespace is marked macro-enabled only when boe() returns exactly 15; any other
		// value marks it not macro-enabled.
		if (doc.boe() == 15)
		{
			doc.DocxNameSpace.xjk(isMacroEnabledDoc: true);
		}
		else
		{
			doc.DocxNameSpace.xjk(isMacroEnabledDoc: false);
		}
		WriteToStream(stream, doc);
		stream.Close();
	}

	internal void WriteToStream(Stream stream, Document doc)
	{
		if (doc.boe() == 15)
		{
			doc.DocxNameSpace.xjk(isMacroEnabledDoc: true);
		}
		else
		{
			doc.DocxNameSpace.xjk(isMacroEnabledDoc: false);
		}
		WriteDocumentParts(doc);
		// For encrypted documents the package is first written to memory and rewound to position
		// 0, so the encryptor reads it from the start. The encryptor uses the document's ber value
		// as the password and writes into what the wrapper returns, and the wrapper is then given
		// the caller's stream.
		if (doc.IsEncrypted)
		{
			MemoryStream memoryStream = new MemoryStream();
			archive.tjc(memoryStream, static_reading_structered: false);
			using (IStreamWrapper streamWrapper = doc.boc())
			{
				ArchiveEncryptor encryptor = new ArchiveEncryptor();
				memoryStream.Position = 0L;
				string password = doc.ber;
				encryptor.Encrypt(memoryStream, password, streamWrapper.__n5feceb66ffc86f38d952786c());
				streamWrapper.__n5feceb66ffc86f38d952786c(stream);
			}
			// Returning here keeps the unencrypted write below from also reaching the caller's
			// stream.
			return;
		}
		archive.tjc(stream, static_reading_structered: false);
	}

	private void WriteDocumentParts(Document doc)
	{
		// The document is kept in a field because the part writers called below take no document
		// argument.
		document = doc;
		WriteDocumentPart();
		SaveStylesPart();
		WriteNumbering();
		WriteSettingsPart2();
		SaveWebSettings();
		WriteCoreProperties();
		WriteExtendedProperties();
		WriteFontTable();
		SaveThemePart();
		// Custom properties are written only when the collection exists and has at least one
		// entry; a null or empty collection adds no part.
		if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0)
		{
			WriteCustomProperties();
		}
		// The VBA parts need both flags, and the same test gates WriteSettingsPart near the end,
		// so a document with macros that are not enabled gets none of these parts.
		if (document.IsContainMacro && document.IsMacroEnabled)
		{
			WriteVbaProject();
			WriteDocumentPart2();
		}
		WritePackageParts();
		SaveExtraParts();
		if (kmk().Count > 0)
		{
			SaveTemplatePackage();
		}
		WriteAllHeadersFooters();
		if (hasCustomXml)
		{
			koq();
			// The comment package is written only if at least one of its three source collections
			// has entries; otherwise only WriteDocument runs in this branch.
			if (EnsureFontEntries().Count > 0 || klu().Count > 0 || kmg().Count > 0)
			{
				WriteCommentPackage();
			}
			WriteDocument();
		}
		// Notes are written with true under kmp() and with false under kmn(). Each branch adds its
		// package only when one of its three collections is non-empty.
		if (kmp())
		{
			WriteNotesPart(true);
			if (kna().Count > 0 || klx().Count > 0 || kmi().Count > 0)
			{
				WriteHeaderPackage();
			}
		}
		if (kmn())
		{
			WriteNotesPart(false);
			if (kmz().Count > 0 || klw().Count > 0 || kmh().Count > 0)
			{
				WriteFooterPackage();
			}
		}
		if (hasHeaders)
		{
			WriteRootRelations(document.DocxPackage);
		}
		// SavePackage runs before the root and content-type parts, which are written only when
		// their collections are non-empty; SavePackage2 is always the last step.
		SavePackage();
		if (klm().Count > 0)
		{
			WriteRootPart(document.DocxPackage);
		}
		if (kll().Count > 0)
		{
			WriteContentTypesPart(document.DocxPackage);
		}
		if (document.CustomUIPartContainer != null)
		{
			WriteDefaultPart(document.CustomUIPartContainer);
		}
		if (document.CustomXMLContainer != null)
		{
			WriteDefaultPart(document.CustomXMLContainer);
		}
		if (document.IsSaveTemplate && document.GlossaryContainer != null)
		{
			WriteDefaultPart(document.GlossaryContainer);
		}
		koi();
		if (document.IsContainMacro && document.IsMacroEnabled)
		{
			WriteSettingsPart();
		}
		SavePackage2();
	}

	/// <summary>
	/// Delegates to the WriteDocument overload that takes a stream and document. Unlike SaveToFile,
	/// it sets no macro flag here first.
	/// </summary>
	internal void SaveAsDocx(string fileName, Document doc)
	{
		using FileStream stream = new FileStream(fileName, FileMode.Create);
		WriteDocument(stream, doc);
		stream.Close();
	}
}
