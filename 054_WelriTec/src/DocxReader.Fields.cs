/*
 * Holds the DocxReader's working state and three of its operations: a constructor that sets up
 * part of that state, Dispose, and AppendToParagraph. Most lookup collections (comments, notes,
 * pictures, hyperlinks, style names) are created empty on first access through their properties.
 * The exceptions are CommentsById and the two note lists, which instead call ReadBodyPart or
 * ReadNotes to fill themselves. Open fields and comments are tracked on stacks, and the current
 * field is whichever is on top. AppendToParagraph uses that top field to decide whether a newly
 * added paragraph item also joins the field's range.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;
using System.Xml;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Collections;
using System.Text.RegularExpressions;

internal partial class DocxReader : IDisposable
{
/// <summary>
/// ASCII control characters U+001E (record separator) and U+001F (unit separator).
/// </summary>
private const char RecordSeparator = '\u001E';
private const char UnitSeparator = '\u001F';
private ItemList3 archive;
private XmlReader xmlReader;
private string majorFontName;
private string currentStyle;
private DateTime lastModified;
private string currentHref;
private bool rowRevisionEnabled;
private bool cellRevisionEnabled;
private bool formatRevisionEnabled;
private bool inHeaderFooter;
private float defaultFontSize;
private string ValuePrefix;
private Dictionary<string, string> linkStyleNames;
private Dictionary<string, string> baseStyleNames;
private Dictionary<string, System.Collections.DictionaryEntry> entries;
private Dictionary<string, bool> fieldFlags;
private Dictionary<string, BookmarkStart> bookmarkStarts;
private Dictionary<string, Dictionary<string, System.Collections.DictionaryEntry>> nestedEntries;
private Dictionary<string, DocPicture> pictures;
private Dictionary<string, string> hyperlinkMap;
private Dictionary<string, string> listStyleMap;
private Dictionary<string, string> imageIdMap;
private Dictionary<string, string> anchorMap;
private List<string> nameList;
private Stack<CharacterFormat> charFormatStack;
private bool hasPendingRun;
private bool hasPendingBreak;
private List<System.Collections.DictionaryEntry> entryList;
private List<System.Collections.DictionaryEntry> endnoteEntries;
private bool fieldBegun;
private FieldCharType fieldCharType;
private bool isFieldEnd;
private StringBuilder fieldCodeBuffer = new StringBuilder();
private Stack<Field> fieldStack;
private TrackChangeType trackChangeType;
private Dictionary<string, BookmarkStart> bookmarks;
private Dictionary<string, PermissionStart> permissionStarts;
private Dictionary<string, PermissionEnd> permissionEnds;
private List<CommentMark> commentMarks;
private Dictionary<string, Comment> commentsById;
private Dictionary<string, Comment> commentsByName;
private Dictionary<string, Comment> commentAnchors;
private Stack<Comment> openComments;
private int cellIndex;
private int rowIndex;
private Dictionary<string, int> counters;
private Stack<int> indexStack;
private float lineSpacing;
private bool ShouldSkipSection;
private bool HasPendingNode;
private bool IsCompatibilityMode;
private string ThemeFontName;
private bool HasHeaderFooterSection;
private string documentPartName;
private bool HasSectionsLoaded;
private bool emitTextNodes;
private bool isDirty;
private Regex bookmarkPattern;
private List<Paragraph> paragraphs;
private Dictionary<string, string> attributeNames;
private string currentNamespace;
private Stack<string> nameStack;
private List<string> pendingNames;
private List<Break> breaks;
private CommentRangeList commentRangeIndex;
private Stack<EditRevision> revisionStack;
private bool hasErrors;

/// <summary>
/// Created empty on first access, so callers never see null.
/// </summary>
internal Dictionary<string, int> Counters
{
get { if (this.counters == null) counters = new Dictionary<string, int>(); return this.counters; }
}

internal Dictionary<string, Comment> CommentsById
{
// Unlike the other lazy maps, this one is not created here. A null map makes the first access run
// ReadBodyPart, and the getter then returns whatever commentsById holds afterwards.
get { if (this.commentsById == null) ReadBodyPart(); return this.commentsById; }
}

internal Dictionary<string, Comment> CommentsByName
{
get { if (this.commentsByName == null) commentsByName = new Dictionary<string, Comment>(); return this.commentsByName; }
}

internal Dictionary<string, Comment> CommentAnchors
{
get { if (this.commentAnchors == null) commentAnchors = new Dictionary<string, Comment>(); return this.commentAnchors; }
}

internal Stack<Comment> OpenComments
{
get { if (this.openComments == null) { openComments = new Stack<Comment>(); } return this.openComments; }
}

internal CommentRangeList CommentRangeIndex
{
get { if (this.commentRangeIndex == null) commentRangeIndex = new CommentRangeList(); return this.commentRangeIndex; }
}

private Stack<int> IndexStack
{
get { if (this.indexStack == null) indexStack = new Stack<int>(); return this.indexStack; }
}

/// <summary>
/// Innermost open comment, or null when none is open. Reading it never creates the stack.
/// </summary>
private Comment CurrentComment
{
get { if (this.openComments != null && this.openComments.Count > 0) { return this.openComments.Peek(); } return null; }
}

private Stack<Field> FieldStack
{
get { if (this.fieldStack == null) fieldStack = new Stack<Field>(); return this.fieldStack; }
}

/// <summary>
/// Innermost open field, or null when no field is open. Reading it never creates the stack.
/// </summary>
private Field CurrentField
{
get { if (this.fieldStack != null && this.fieldStack.Count > 0) { return this.fieldStack.Peek(); } return null; }
}

private List<System.Collections.DictionaryEntry> EntryList
{
get
{
// Rebuilt when null or empty, so if ReadNotes(true) adds nothing, every later access calls
// ReadNotes(true) again. The new list is assigned before ReadNotes runs, so the list already
// exists during that call.
if (this.entryList == null || this.entryList.Count == 0)
{
this.entryList = new List<System.Collections.DictionaryEntry>();
this.ReadNotes(true);
}
	return this.entryList;
}
}

private List<System.Collections.DictionaryEntry> EndnoteEntries
{
	get
	{
		// Only a null list triggers ReadNotes(false). An empty endnote list is kept and is not
		// read again, unlike EntryList above.
		if (this.endnoteEntries == null)
{
this.endnoteEntries = new List<System.Collections.DictionaryEntry>();
this.ReadNotes(false);
}
		return this.endnoteEntries;
	}
}

private Dictionary<string, string> ImageIdMap
{
	get
	{
		if (this.imageIdMap == null)
{
this.imageIdMap = new Dictionary<string, string>();
}
		return this.imageIdMap;
	}
}

private Dictionary<string, string> ListStyleNames
{
	// Borrowed from the document's list styles, not owned by the reader, so Dispose leaves it
	// alone.
	get { return this.document.ListStyles.ListStyleNames; }
}

private Dictionary<string, string> HyperlinkMap
{
	get
	{
		if (this.hyperlinkMap == null)
{
this.hyperlinkMap = new Dictionary<string, string>();
}
		return this.hyperlinkMap;
	}
}

internal Dictionary<string, DocPicture> Pictures
{
	get
	{
		if (this.pictures == null)
{
this.pictures = new Dictionary<string, DocPicture>();
}
		return this.pictures;
	}
}

internal Dictionary<string, System.Collections.DictionaryEntry> Entries
{
	get
	{
		if (this.entries == null)
{
this.entries = new Dictionary<string, System.Collections.DictionaryEntry>();
}
		return this.entries;
	}
}

private List<string> NameList
{
get { if (this.nameList == null) { nameList = new List<string>(); } return this.nameList; }
}

private Dictionary<string, bool> FieldFlags
{
get
{
if (this.fieldFlags == null)
{
fieldFlags = new Dictionary<string, bool>();
}
	return this.fieldFlags;
}
}

private Dictionary<string, BookmarkStart> BookmarkStarts
{
get { if (this.bookmarkStarts == null) { bookmarkStarts = new Dictionary<string, BookmarkStart>(); } return this.bookmarkStarts; }
}

private Dictionary<string, Dictionary<string, System.Collections.DictionaryEntry>> NestedEntries
{
get
{
if (this.nestedEntries == null)
{
nestedEntries = new Dictionary<string, Dictionary<string, System.Collections.DictionaryEntry>>();
}
return this.nestedEntries;
}
}

private Dictionary<string, string> BaseStyleNames
{
get
{
if (this.baseStyleNames == null)
{
baseStyleNames = new Dictionary<string, string>();
}
return this.baseStyleNames;
}
}

/// <summary>
/// Also owned by the document, not by the reader.
/// </summary>
private Dictionary<string, string> StyleNameIds { get { return this.document.StyleNameIds; } }

private Dictionary<string, string> LinkStyleNames
{
	get
	{
		if (this.linkStyleNames == null)
{
	linkStyleNames = new Dictionary<string, string>();
}
		return this.linkStyleNames;
	}
}

/// <summary>
/// Only some collections are built here. The rest stay null until their lazy properties first touch
/// them.
/// </summary>
public DocxReader()
{
int seed = 0;
ValuePrefix = string.Empty;
charFormatStack = new Stack<CharacterFormat>();
fieldCodeBuffer = new StringBuilder();
bookmarks = new Dictionary<string, BookmarkStart>();
permissionStarts = new Dictionary<string, PermissionStart>();
permissionEnds = new Dictionary<string, PermissionEnd>();
commentMarks = new List<CommentMark>();
// Starts at -1, below any valid zero-based index.
cellIndex = -1;
ThemeFontName = string.Empty;
documentPartName = string.Empty;
// Text nodes are emitted by default.
emitTextNodes = true;
bookmarkPattern = new Regex(BookmarkStart.DecryptString("", seed));
paragraphs = new List<Paragraph>();
currentNamespace = string.Empty;
nameStack = new Stack<string>();
pendingNames = new List<string>();
breaks = new List<Break>();
}

/// <summary>
/// Releases the archive and XML reader, then clears and drops the collections. Each step either
/// checks for null or just assigns null, so a second call does nothing further. The lazy properties
/// would recreate empty collections if used afterwards, and CommentsById would call ReadBodyPart
/// again.
/// </summary>
public void Dispose()
{
	if (archive != null)
	{
		// The archive is disposed before the reference is dropped, so its resources are released
		// at once rather than left to the garbage collector.
		archive.Dispose();
		archive = null;
	}
	if (xmlReader != null)
	{
		xmlReader.Close();
		xmlReader = null;
	}
	if (linkStyleNames != null)
	{
		linkStyleNames.Clear();
		linkStyleNames = null;
	}
	if (baseStyleNames != null)
	{
		baseStyleNames.Clear();
		baseStyleNames = null;
	}
	if (entries != null)
	{
		entries.Clear();
		entries = null;
	}
	if (fieldFlags != null)
	{
		fieldFlags.Clear();
		fieldFlags = null;
	}
	if (bookmarkStarts != null)
	{
		bookmarkStarts.Clear();
		bookmarkStarts = null;
	}
	if (nestedEntries != null)
	{
		nestedEntries.Clear();
		nestedEntries = null;
	}
	if (pictures != null)
	{
		pictures.Clear();
		pictures = null;
	}
	if (hyperlinkMap != null)
	{
		hyperlinkMap.Clear();
		hyperlinkMap = null;
	}
	if (imageIdMap != null)
	{
		imageIdMap.Clear();
		imageIdMap = null;
	}
	if (anchorMap != null)
	{
		anchorMap.Clear();
		anchorMap = null;
	}
	characterFormat = null;
	if (entryList != null)
	{
		entryList.Clear();
		entryList = null;
	}
	if (endnoteEntries != null)
	{
		endnoteEntries.Clear();
		endnoteEntries = null;
	}
	// fieldCodeBuffer, bookmarkPattern and commentRangeIndex are only dropped, not cleared.
	if (fieldCodeBuffer != null)
	{
		fieldCodeBuffer = null;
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
	if (bookmarkPattern != null)
	{
		bookmarkPattern = null;
	}
	if (paragraphs != null)
	{
		paragraphs.Clear();
		paragraphs = null;
	}
	if (pendingNames != null)
	{
		pendingNames.Clear();
		pendingNames = null;
	}
	if (commentRangeIndex != null)
	{
		commentRangeIndex = null;
	}
	bookmarks = null;
	commentMarks = null;
	commentsById = null;
	commentsByName = null;
	commentAnchors = null;
	openComments = null;
	attributeNames = null;
	nameStack = null;
	breaks = null;
}

/// <summary>
/// Always adds the item to the paragraph. It also copies the item into the innermost field's range,
/// unless one of the checks below returns early. For example, a text run read while a field of some
/// other type is open ends up both in paragraph.Items and, through AddToFieldRange, in that field's
/// range.
/// </summary>
private void AppendToParagraph(ParagraphBase item, IParagraph paragraph)
{
	// Added first, so the paragraph keeps the item whatever the field state turns out to be.
	paragraph.Items.Add(item);
	// With no open field there is no range to extend.
	if (this.CurrentField == null)
	{
		return;
	}
	// A field that is itself a field range does not collect further items.
	if (this.CurrentField.IsFieldRange)
	{
		return;
	}
	// The casts to object force reference comparison, bypassing any overloaded == operator. This
	// stops the field's owner, or the field object itself, from being added to its own range.
	if ((object)this.CurrentField.Owner == (object)item)
	{
		return;
	}
	if ((object)this.CurrentField == (object)item)
	{
		return;
	}
	// Embed, link and hyperlink fields are excluded, so items read inside them go only to the
	// paragraph.
	if (this.CurrentField.Type == FieldType.FieldEmbed)
	{
		return;
	}
	if (this.CurrentField.Type == FieldType.FieldLink)
	{
		return;
	}
	if (this.CurrentField.Type == FieldType.FieldHyperlink)
	{
		return;
	}
	AddToFieldRange(item);
}
}
