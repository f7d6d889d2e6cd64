/*
 * Holds the shared state used while the partial class parses a package archive through an
 * XmlReader into a Document: maps, stacks, counters and flags that its parsing methods read and
 * update as they walk the XML. Most collections are created lazily by their property getters, so
 * callers can use them without setting them up first. A few getters instead run a read pass
 * (ReadDocumentBody, ReadNoteElements) on first access to fill their data. Fields and comments can
 * nest, so they are kept on stacks whose top is the one currently open, and CollectItems uses that
 * top field to decide where each parsed item goes.
 */
using System;
using System.Security.Cryptography;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;
using System.Xml.Schema;
using WelriTec.Formatting;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Imaging;
using WelriTec.Documents.Converters;
using System.Drawing.Drawing2D;
using System.Windows.Controls;
using System.Windows;
using GraphicsUnit = System.Drawing.GraphicsUnit;

internal partial class DocxXmlReader : IDisposable
{
	/// <summary>
	/// ASCII control characters U+001E and U+001F, the standard record and unit separators, kept as
	/// constants for the parsing code.
	/// </summary>
	private const char RecordSeparator = '\u001E';

	private const char UnitSeparator = '\u001F';

	/// <summary>
	/// Released in Dispose together with xmlReader; the two are the only members there that get an
	/// explicit Dispose or Close call.
	/// </summary>
	private PackageArchive archive;

	private XmlReader xmlReader;

	private Document document;

	private string majorFont;

	private string currentName;

	private DateTime lastModified;

	private string currentStyle;

	private bool isInTable;

	private bool isListItem;

	private bool isHidden;

	private float gutterWidth;

	private string MarkupPrefix;

	private Dictionary<string, string> linkedStyleNames;

	private Dictionary<string, string> attributeMap;

	private Dictionary<string, DictionaryEntry> entryCache;

	private Dictionary<string, bool> fieldFlags;

	private Dictionary<string, BookmarkStart> bookmarkMap;

	private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedEntryMap;

	private Dictionary<string, DocPicture> pictureMap;

	private Dictionary<string, string> tagMap;

	private Dictionary<string, string> ListStyleIds;

	private Dictionary<string, string> aliasLookup;

	private Dictionary<string, string> overrideMap;

	private List<string> nameList;

	private CharacterFormat characterFormat;

	private bool inField;

	private List<DictionaryEntry> entryList;

	private List<DictionaryEntry> endnoteEntries;

	private bool isFieldOpen;

	private FieldCharType fieldCharState;

	private bool isSkipping;

	private StringBuilder codeBuilder;

	private Stack<Field> fieldStack;

	private TrackChangeType trackChangeType;

	private Dictionary<string, BookmarkStart> bookmarkStarts;

	private List<CommentMark> commentMarks;

	private Dictionary<string, Comment> commentMap;

	private Dictionary<string, Comment> commentsById;

	private Dictionary<string, Comment> commentsByRange;

	private Stack<Comment> commentStack;

	private int cellCounter;

	private int currentRow;

	private Dictionary<string, int> indexCounts;

	private Stack<int> levelStack;

	private float lineSpacing;

	private bool SectionIdFound;

	private bool TitlePageFlag;

	private bool HasTrackedChanges;

	private string SettingsId;

	private bool HasBackgroundShape;

	private string mainPartName;

	private bool SectionsEnumerated;

	private bool hasNestedContent;

	private bool isLastRun;

	private Regex splitPattern;

	private List<Paragraph> paragraphs;

	private Dictionary<string, string> attributeDefaults;

	private string currentId;

	private Stack<string> nameStack;

	private List<string> pendingNames;

	private List<Break> breaks;

	private CommentRegistry commentIndex;

	private Stack<EditRevision> revisionStack;

	/// <summary>
	/// The lazy getters in this class all follow the same pattern: create the collection on first
	/// access, then return the same instance until Dispose sets the field to null.
	/// </summary>
	internal Dictionary<string, int> IndexCounts
	{
		get
		{
			if (this.indexCounts == null)
			{
				this.indexCounts = new Dictionary<string, int>();
			}
			return this.indexCounts;
		}
	}

	internal Dictionary<string, Comment> Comments
	{
		get
		{
			if (this.commentMap == null)
			{
				// Unlike the other getters, this one does not allocate the map itself; it relies
				// on ReadDocumentBody to fill commentMap, which is only worth doing once the
				// document body has been read.
				this.ReadDocumentBody();
			}
			return this.commentMap;
		}
	}

	internal Dictionary<string, Comment> CommentsById
	{
		get
		{
			if (this.commentsById == null)
			{
				this.commentsById = new Dictionary<string, Comment>();
			}
			return this.commentsById;
		}
	}

	internal Dictionary<string, Comment> RangeComments
	{
		get
		{
			if (this.commentsByRange == null)
			{
				this.commentsByRange = new Dictionary<string, Comment>();
			}
			return this.commentsByRange;
		}
	}

	internal Stack<Comment> CommentStack
	{
		get
		{
			if (this.commentStack == null)
			{
				this.commentStack = new Stack<Comment>();
			}
			return this.commentStack;
		}
	}

	internal CommentRegistry Helper
	{
		get
		{
			if (this.commentIndex == null)
			{
				this.commentIndex = new CommentRegistry();
			}
			return this.commentIndex;
		}
	}

	private Stack<int> Levels
	{
		get
		{
			if (this.levelStack == null)
			{
				this.levelStack = new Stack<int>();
			}
			return this.levelStack;
		}
	}

	/// <summary>
	/// Peeks without creating the stack, so it returns null both before any comment has been pushed
	/// and after every comment has been popped.
	/// </summary>
	private Comment CurrentComment
	{
		get
		{
			if (this.commentStack != null && this.commentStack.Count > 0)
			{
				return this.commentStack.Peek();
			}
			return null;
		}
	}

	private Stack<Field> FieldStack
	{
		get
		{
			if (this.fieldStack == null)
			{
				this.fieldStack = new Stack<Field>();
			}
			return this.fieldStack;
		}
	}

	/// <summary>
	/// Null here means no field is open; CollectItems relies on this to skip range bookkeeping.
	/// </summary>
	private Field CurrentField
	{
		get
		{
			if (this.fieldStack == null || this.fieldStack.Count <= 0)
			{
				return null;
			}
			return this.fieldStack.Peek();
		}
	}

	private List<DictionaryEntry> Entries
	{
		get
		{
			// Checking Count as well as null means an empty result is not cached: every access
			// finds the list empty again and repeats ReadNoteElements(true).
			if (this.entryList == null || this.entryList.Count == 0)
			{
				this.entryList = new List<DictionaryEntry>();
				this.ReadNoteElements(true);
			}
			return this.entryList;
		}
	}

	private List<DictionaryEntry> PendingEntries
	{
		get
		{
			if (this.endnoteEntries == null)
			{
				this.endnoteEntries = new List<DictionaryEntry>();
				// Only null triggers the read, so ReadNoteElements(false) runs at most once even
				// if it adds nothing, which differs from Entries above.
				this.ReadNoteElements(false);
			}
			return this.endnoteEntries;
		}
	}

	private Dictionary<string, string> Aliases
	{
		get
		{
			if (this.aliasLookup == null)
			{
				this.aliasLookup = new Dictionary<string, string>();
			}
			return this.aliasLookup;
		}
	}

	/// <summary>
	/// Reads through to the document's own collection, so document must be assigned before this or
	/// StyleNameIds is used.
	/// </summary>
	private Dictionary<string, string> ListStyleNames
	{
		get
		{
			return this.document.ListStyles.ListStyleNames;
		}
	}

	private Dictionary<string, string> Tags
	{
		get
		{
			if (this.tagMap == null)
			{
				this.tagMap = new Dictionary<string, string>();
			}
			return this.tagMap;
		}
	}

	internal Dictionary<string, DocPicture> Pictures
	{
		get
		{
			if (this.pictureMap == null)
			{
				this.pictureMap = new Dictionary<string, DocPicture>();
			}
			return this.pictureMap;
		}
	}

	internal Dictionary<string, DictionaryEntry> EntryMap
	{
		get
		{
			if (this.entryCache == null)
			{
				this.entryCache = new Dictionary<string, DictionaryEntry>();
			}
			return this.entryCache;
		}
	}

	private List<string> Names
	{
		get
		{
			if (this.nameList == null)
			{
				this.nameList = new List<string>();
			}
			return this.nameList;
		}
	}

	private Dictionary<string, bool> Flags
	{
		get
		{
			if (this.fieldFlags == null)
			{
				this.fieldFlags = new Dictionary<string, bool>();
			}
			return this.fieldFlags;
		}
	}

	private Dictionary<string, BookmarkStart> Bookmarks
	{
		get
		{
			if (this.bookmarkMap == null)
			{
				this.bookmarkMap = new Dictionary<string, BookmarkStart>();
			}
			return this.bookmarkMap;
		}
	}

	private Dictionary<string, Dictionary<string, DictionaryEntry>> NestedEntries
	{
		get
		{
			if (this.nestedEntryMap == null)
			{
				this.nestedEntryMap = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
			}
			return this.nestedEntryMap;
		}
	}

	private Dictionary<string, string> Attributes
	{
		get
		{
			if (this.attributeMap == null)
			{
				this.attributeMap = new Dictionary<string, string>();
			}
			return this.attributeMap;
		}
	}

	private Dictionary<string, string> StyleNameIds
	{
		get
		{
			return this.document.StyleNameIds;
		}
	}

	private Dictionary<string, string> Values
	{
		get
		{
			if (this.linkedStyleNames == null)
			{
				this.linkedStyleNames = new Dictionary<string, string>();
			}
			return this.linkedStyleNames;
		}
	}

	/// <summary>
	/// Eagerly creates only the collections that are used without a lazy getter; the rest wait for
	/// their properties.
	/// </summary>
	public DocxXmlReader()
	{
		this.MarkupPrefix = string.Empty;
		this.codeBuilder = new StringBuilder();
		this.bookmarkStarts = new Dictionary<string, BookmarkStart>();
		this.commentMarks = new List<CommentMark>();
		// Starts at -1 so that the first increment gives 0.
		this.cellCounter = -1;
		this.SettingsId = string.Empty;
		this.mainPartName = string.Empty;
		this.hasNestedContent = true;
		// Matches one or more consecutive tab, form feed or vertical tab characters as a single
		// separator; for example "a\t\fb" splits into "a" and "b".
		this.splitPattern = new Regex("[\\t\\f\\v]+");
		this.paragraphs = new List<Paragraph>();
		this.currentId = string.Empty;
		this.nameStack = new Stack<string>();
		this.pendingNames = new List<string>();
		this.breaks = new List<Break>();
	}

	/// <summary>
	/// Each member is checked for null before release, so calling Dispose twice skips whatever was
	/// already released.
	/// </summary>
	public void Dispose()
	{
		if (this.archive != null)
		{
			this.archive.Dispose();
			this.archive = null;
		}
		// The reader is closed after the archive is disposed; the collections below are only
		// cleared and dropped.
		if (this.xmlReader != null)
		{
			this.xmlReader.Close();
			this.xmlReader = null;
		}
		if (this.linkedStyleNames != null)
		{
			this.linkedStyleNames.Clear();
			this.linkedStyleNames = null;
		}
		if (this.attributeMap != null)
		{
			this.attributeMap.Clear();
			this.attributeMap = null;
		}
		if (this.entryCache != null)
		{
			this.entryCache.Clear();
			this.entryCache = null;
		}
		if (this.fieldFlags != null)
		{
			this.fieldFlags.Clear();
			this.fieldFlags = null;
		}
		if (this.bookmarkMap != null)
		{
			this.bookmarkMap.Clear();
			this.bookmarkMap = null;
		}
		if (this.nestedEntryMap != null)
		{
			this.nestedEntryMap.Clear();
			this.nestedEntryMap = null;
		}
		if (this.pictureMap != null)
		{
			this.pictureMap.Clear();
			this.pictureMap = null;
		}
		if (this.tagMap != null)
		{
			this.tagMap.Clear();
			this.tagMap = null;
		}
		if (this.aliasLookup != null)
		{
			this.aliasLookup.Clear();
			this.aliasLookup = null;
		}
		if (this.overrideMap != null)
		{
			this.overrideMap.Clear();
			this.overrideMap = null;
		}
		this.characterFormat = null;
		if (this.entryList != null)
		{
			this.entryList.Clear();
			this.entryList = null;
		}
		if (this.endnoteEntries != null)
		{
			this.endnoteEntries.Clear();
			this.endnoteEntries = null;
		}
		// Several members, such as this builder, the regex and the comment registry, are only set
		// to null, not cleared.
		if (this.codeBuilder != null)
		{
			this.codeBuilder = null;
		}
		if (this.fieldStack != null)
		{
			this.fieldStack.Clear();
			this.fieldStack = null;
		}
		if (this.indexCounts != null)
		{
			this.indexCounts.Clear();
			this.indexCounts = null;
		}
		if (this.levelStack != null)
		{
			this.levelStack.Clear();
			this.levelStack = null;
		}
		if (this.splitPattern != null)
		{
			this.splitPattern = null;
		}
		if (this.paragraphs != null)
		{
			this.paragraphs.Clear();
			this.paragraphs = null;
		}
		if (this.pendingNames != null)
		{
			this.pendingNames.Clear();
			this.pendingNames = null;
		}
		if (this.commentIndex != null)
		{
			this.commentIndex = null;
		}
		this.bookmarkStarts = null;
		this.commentMarks = null;
		// After this, a later read of Comments finds commentMap null and runs ReadDocumentBody
		// again, while the other lazy getters simply recreate empty collections.
		this.commentMap = null;
		this.commentsById = null;
		this.commentsByRange = null;
		this.commentStack = null;
		this.attributeDefaults = null;
		this.nameStack = null;
		this.breaks = null;
	}

	/// <summary>
	/// Every parsed item goes into its paragraph; when a field is open it may also join that
	/// field's range.
	/// </summary>
	private void CollectItems(ParagraphBase item, IParagraph paragraph)
	{
		// The paragraph always receives the item, before and regardless of the field checks below.
		paragraph.Items.Add(item);
		// The item is left out of the range when no field is open, when the open field is already
		// a range, when the item is the field or its owner, or for embed, link and hyperlink
		// fields. For example, a text run read while a plain non-range field is on top of
		// FieldStack passes every test and reaches AppendToRange.
		if (this.CurrentField == null
			|| this.CurrentField.IsFieldRange
			|| this.CurrentField.Owner == item
			|| this.CurrentField == item
			|| this.CurrentField.Type == FieldType.FieldEmbed
			|| this.CurrentField.Type == FieldType.FieldLink
			|| this.CurrentField.Type == FieldType.FieldHyperlink)
		{
			return;
		}
		// Only reached for an open field that still collects its own content items.
		this.AppendToRange(item);
	}
}
