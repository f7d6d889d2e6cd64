/*
 * Reads a document package into a WelriTec.Document and keeps the state that reading needs: lazily
 * created maps and stacks for styles, bookmarks, pictures, comments, fields, notes and counters.
 * LoadFromFile and LoadFromStream open the input as a CompoundStorage, decrypting it first when
 * the document asks for that, and then hand the storage to AttachPackage. ReadFromFile and
 * ReadFromStream instead mark the input as flat format and load it through LoadPackageFromStream
 * and ApplyPackageParts. Each entry point fills the document passed in and returns that same
 * object. Dispose releases the package and XML readers and drops every collection, after which the
 * lazy getters start again with empty ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class ShapeXmlReader : IDisposable
{
	private const char RecordSeparator = '\u001e';
	private const char UnitSeparator = '\u001f';
	private CompoundStorage packageReader;
	private XmlReader xmlReader;
	private WelriTec.Document document;
	private string majorFontName;
	private string lastName;
	private bool hasPendingBreak;
	private bool isCellTracked;
	private bool isInHeader;
	private float fontSize;
	private string ClipboardText;
	private Dictionary<string, string> linkedStyleNames;
	private Dictionary<string, string> baseStyleNames;
	private Dictionary<string, DictionaryEntry> RelationshipMap;
	private Dictionary<string, bool> booleanOptions;
	private Dictionary<string, WelriTec.BookmarkStart> bookmarkStarts;
	private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedAttributes;
	private Dictionary<string, DocPicture> pictures;
	private Dictionary<string, string> footnoteIds;
	private Dictionary<string, string> commentIds;
	private Dictionary<string, string> paragraphStyles;
	private CharacterFormat characterFormat;
	private bool isEmbedded;
	private List<DictionaryEntry> footnoteEntries;
	private List<DictionaryEntry> endnoteEntries;
	private bool fieldPending;
	private FieldCharType currentFieldCharType;
	private bool hasFormattingFlag;
	private StringBuilder textBuffer;
	private Stack<Field> fieldStack;
	private TrackChangeType trackChangeType;
	private WelriTec.BookmarkStart currentBookmark;
	private CommentMark currentCommentMark;
	private Dictionary<string, Comment> comments;
	private Stack<Comment> commentStack;
	private int cellIndex;
	private Dictionary<string, int> counters;
	private Stack<int> indexStack;
	private float defaultTabWidth;
	private bool alignBordersAndEdges;
	private bool gutterPending;
	private bool marginPending;
	private string characterSpacingValue;
	private bool applySectionSettings;
	private string baseUrl;
	private bool isFontEmbedded;
	private bool isFlatFormat;
	private Regex wordPattern;
	private List<WelriTec.Documents.Paragraph> paragraphs;

	/// <summary>
	/// Creates the dictionary on first use, then returns the same instance on each call until
	/// Dispose sets it back to null.
	/// </summary>
	internal Dictionary<string, int> GetCounters()
	{
		if (counters == null)
		{
			counters = new Dictionary<string, int>();
		}
		return counters;
	}

	/// <summary>
	/// Unlike the other getters, this one does not allocate an empty dictionary. It calls
	/// ReadEmbeddedPart and returns whatever comments holds after that call.
	/// </summary>
	internal Dictionary<string, Comment> GetComments()
	{
		if (comments == null)
		{
			ReadEmbeddedPart();
		}
		return comments;
	}

	internal Stack<Comment> GetCommentStack()
	{
		if (commentStack == null)
		{
			commentStack = new Stack<Comment>();
		}
		return commentStack;
	}

	private Stack<int> GetIndexStack()
	{
		if (indexStack == null)
		{
			indexStack = new Stack<int>();
		}
		return indexStack;
	}

	/// <summary>
	/// Returns null rather than throwing when the stack is empty, and does not create the stack if
	/// it does not exist yet.
	/// </summary>
	private Comment PeekComment()
	{
		if (commentStack != null && commentStack.Count > 0)
		{
			return commentStack.Peek();
		}
		return null;
	}

	private Stack<Field> GetFieldStack()
	{
		if (fieldStack == null)
		{
			fieldStack = new Stack<Field>();
		}
		return fieldStack;
	}

	/// <summary>
	/// Gives the innermost open field, or null when no field is open. It never creates the stack,
	/// so a null result is normal outside fields.
	/// </summary>
	private Field PeekField()
	{
		if (fieldStack != null && fieldStack.Count > 0)
		{
			return fieldStack.Peek();
		}
		return null;
	}

	/// <summary>
	/// Reads again when the list is null and also when it is empty. A read that finds no entries is
	/// therefore repeated on every call, passing true to ReadNoteEntries.
	/// </summary>
	private List<DictionaryEntry> GetPendingEntries()
	{
		if (footnoteEntries == null || footnoteEntries.Count == 0)
		{
			footnoteEntries = new List<DictionaryEntry>();
			ReadNoteEntries(true);
		}
		return footnoteEntries;
	}

	/// <summary>
	/// Reads only when the list is null, so ReadNoteEntries(false) runs once even if it finds
	/// nothing.
	/// </summary>
	private List<DictionaryEntry> GetSectionEntries()
	{
		if (endnoteEntries == null)
		{
			endnoteEntries = new List<DictionaryEntry>();
			ReadNoteEntries(false);
		}
		return endnoteEntries;
	}

	private Dictionary<string, string> GetParagraphStyles()
	{
		if (paragraphStyles == null)
		{
			paragraphStyles = new Dictionary<string, string>();
		}
		return paragraphStyles;
	}

	private Dictionary<string, string> GetCommentIds()
	{
		if (commentIds == null)
		{
			commentIds = new Dictionary<string, string>();
		}
		return commentIds;
	}

	private Dictionary<string, string> GetFootnoteIds()
	{
		if (footnoteIds == null)
		{
			footnoteIds = new Dictionary<string, string>();
		}
		return footnoteIds;
	}

	internal Dictionary<string, DocPicture> GetPictures()
	{
		if (pictures == null)
		{
			pictures = new Dictionary<string, DocPicture>();
		}
		return pictures;
	}

	/// <summary>
	/// Despite its name, this getter creates and returns RelationshipMap.
	/// </summary>
	internal Dictionary<string, DictionaryEntry> GetFieldAttributes()
	{
		if (RelationshipMap == null)
		{
			RelationshipMap = new Dictionary<string, DictionaryEntry>();
		}
		return RelationshipMap;
	}

	private Dictionary<string, bool> GetBooleanOptions()
	{
		if (booleanOptions == null)
		{
			booleanOptions = new Dictionary<string, bool>();
		}
		return booleanOptions;
	}

	private Dictionary<string, WelriTec.BookmarkStart> GetBookmarkStarts()
	{
		if (bookmarkStarts == null)
		{
			bookmarkStarts = new Dictionary<string, WelriTec.BookmarkStart>();
		}
		return bookmarkStarts;
	}

	private Dictionary<string, Dictionary<string, DictionaryEntry>> GetNestedAttributes()
	{
		if (nestedAttributes == null)
		{
			nestedAttributes = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
		}
		return nestedAttributes;
	}

	/// <summary>
	/// Backed by baseStyleNames.
	/// </summary>
	private Dictionary<string, string> GetNumberingIds()
	{
		if (baseStyleNames == null)
		{
			baseStyleNames = new Dictionary<string, string>();
		}
		return baseStyleNames;
	}

	/// <summary>
	/// Not cached or created here. It reads through document, so it needs one of the load or read
	/// methods to have set document first.
	/// </summary>
	private Dictionary<string, string> GetStyleNameIds()
	{
		return document.StyleNameIds;
	}

	/// <summary>
	/// Backed by linkedStyleNames.
	/// </summary>
	private Dictionary<string, string> GetStyleNames()
	{
		if (linkedStyleNames == null)
		{
			linkedStyleNames = new Dictionary<string, string>();
		}
		return linkedStyleNames;
	}

	public ShapeXmlReader()
	{
		// Passed as the key to ClipboardData.b when the word pattern is built below.
		var patternKey = 28;
		ClipboardText = string.Empty;
		textBuffer = new StringBuilder();
		// Starts at -1, not the default 0.
		cellIndex = -1;
		// These flags start true, while every other bool field keeps its default of false.
		gutterPending = true;
		marginPending = true;
		characterSpacingValue = string.Empty;
		baseUrl = string.Empty;
		isFontEmbedded = true;
		wordPattern = new Regex(ClipboardData.b("", patternKey));
		paragraphs = new List<WelriTec.Documents.Paragraph>();
	}

	/// <summary>
	/// Every step checks for null first, so calling Dispose twice does no harm. The document
	/// reference itself is left in place.
	/// </summary>
	public void Dispose()
	{
		if (packageReader != null)
		{
			packageReader.Dispose();
			packageReader = null;
		}
		if (xmlReader != null)
		{
			xmlReader.Close();
			xmlReader = null;
		}
		if (linkedStyleNames != null)
		{
			linkedStyleNames.Clear();
			linkedStyleNames = null;
		}
		if (baseStyleNames != null)
		{
			baseStyleNames.Clear();
			baseStyleNames = null;
		}
		if (RelationshipMap != null)
		{
			RelationshipMap.Clear();
			RelationshipMap = null;
		}
		if (booleanOptions != null)
		{
			booleanOptions.Clear();
			booleanOptions = null;
		}
		if (bookmarkStarts != null)
		{
			bookmarkStarts.Clear();
			bookmarkStarts = null;
		}
		if (nestedAttributes != null)
		{
			nestedAttributes.Clear();
			nestedAttributes = null;
		}
		if (pictures != null)
		{
			pictures.Clear();
			pictures = null;
		}
		if (footnoteIds != null)
		{
			footnoteIds.Clear();
			footnoteIds = null;
		}
		if (commentIds != null)
		{
			commentIds.Clear();
			commentIds = null;
		}
		if (paragraphStyles != null)
		{
			paragraphStyles.Clear();
			paragraphStyles = null;
		}
		characterFormat = null;
		if (footnoteEntries != null)
		{
			footnoteEntries.Clear();
			footnoteEntries = null;
		}
		if (endnoteEntries != null)
		{
			endnoteEntries.Clear();
			endnoteEntries = null;
		}
		// Only the reference is dropped. The builder is not cleared first.
		if (textBuffer != null)
		{
			textBuffer = null;
		}
		if (fieldStack != null)
		{
			fieldStack.Clear();
			fieldStack = null;
		}
		if (fieldStack != null)
		{
			fieldStack.Clear();
			fieldStack = null;
		}
		if (counters != null)
		{
			counters.Clear();
			counters = null;
		}
		if (indexStack != null)
		{
			indexStack.Clear();
			indexStack = null;
		}
		if (wordPattern != null)
		{
			wordPattern = null;
		}
		if (paragraphs != null)
		{
			paragraphs.Clear();
			paragraphs = null;
		}
	}

	/// <summary>
	/// The item is always added to the paragraph. It is passed to TrackRangeObject only when a
	/// field is open and that field is not a field range, is not the item itself or the item's
	/// owner, and is not an embed, link or hyperlink field. For example, a text range read inside
	/// an open hyperlink field is added but not tracked.
	/// </summary>
	private void CollectParagraphItems(ParagraphBase item, IParagraph paragraph)
	{
		paragraph.Items.Add(item);
		Field field = PeekField();
		if (field == null)
		{
			return;
		}
		if (field.IsFieldRange)
		{
			return;
		}
		if ((object)field.Owner == (object)item)
		{
			return;
		}
		if ((object)field == (object)item)
		{
			return;
		}
		if (field.Type == FieldType.FieldEmbed || field.Type == FieldType.FieldLink || field.Type == FieldType.FieldHyperlink)
		{
			return;
		}
		TrackRangeObject(item);
	}

	/// <summary>
	/// A null or empty name raises ArgumentOutOfRangeException before any file is opened. The using
	/// block closes the file when LoadFromStream returns, so all reading must finish inside that
	/// call.
	/// </summary>
	internal WelriTec.Document LoadFromFile(string fileName, WelriTec.Document doc)
	{
		if (fileName == null || fileName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 7));
		}
		using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
		{
			return LoadFromStream(stream, doc);
		}
	}

	/// <summary>
	/// A new CompoundStorage replaces any earlier packageReader without disposing it first.
	/// </summary>
	internal WelriTec.Document LoadFromStream(Stream stream, WelriTec.Document doc)
	{
		packageReader = new CompoundStorage();
		// When doc.ayz reports true, storage is read from the stream that DecryptStream returns
		// instead of from the raw input.
		if (doc.ayz(stream))
		{
			Stream decrypted = DecryptStream(stream, doc);
			packageReader.llx(decrypted, false);
		}
		else
		{
			packageReader.llx(stream, false);
		}
		// Assigned only after the storage has been read, just before AttachPackage runs.
		document = doc;
		AttachPackage(doc);
		return doc;
	}

	/// <summary>
	/// Follows the same null and empty rule and the same file lifetime as LoadFromFile, but goes
	/// through the flat-format path.
	/// </summary>
	internal WelriTec.Document ReadFromFile(string fileName, WelriTec.Document doc)
	{
		if (fileName == null || fileName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 16));
		}
		using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
		{
			return ReadFromStream(stream, doc);
		}
	}

	internal WelriTec.Document ReadFromStream(Stream stream, WelriTec.Document doc)
	{
		// Set before loading starts and never reset here, so it stays true for the rest of this
		// reader's life.
		isFlatFormat = true;
		// The package is loaded from the stream before document is assigned, and the parts are
		// then applied to doc.
		CustomXmlPartLoader loader = LoadPackageFromStream(stream);
		document = doc;
		ApplyPackageParts(loader, doc);
		return doc;
	}
}
