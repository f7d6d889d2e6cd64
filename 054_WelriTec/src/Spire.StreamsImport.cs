/*
 * Builds a Document from a package or XML stream, keeping a large set of mutable parse state on
 * one instance: stacks for open fields, comments, character formats and numbers, and dictionaries
 * keyed by name or id for bookmarks, styles, pictures and permissions. Most collections are
 * created lazily by their properties on first access, while a few are allocated up front in the
 * constructor. Some properties trigger reading instead: Comments runs ReadMainPart and the two
 * note lists run ReadNotesSection. CollectFieldItems places each new paragraph item and, when an
 * ordinary field is open, also hands it to AddToFieldRange. Dispose releases the package and
 * reader and empties or drops the state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using WelriTec;
using WelriTec.Documents.Converters;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class StreamImport : IDisposable
{
    // Fields
    private const char RecordSeparator = '\u001E';
    /// <summary>
    /// ASCII record separator (U+001E) and unit separator (U+001F) control characters, held as char
    /// constants.
    /// </summary>
    private const char UnitSeparator = '\u001F';
    private OpcPackage source;
    private XmlReader reader;
    private Document document;
    private string elementName;
    private string parentName;
    private DateTime lastModified;
    private string bookmarkName;
    private bool inRevisionRow;
    private bool InRevision;
    private bool fieldOpen;
    private bool inHeading;
    private float lastSpacing;
    private string bookmarkPrefix;
    private Dictionary<string, string> LinkedStyleIds;
    private Dictionary<string, string> baseStyleNames;
    private Dictionary<string, DictionaryEntry> bookmarkEntries;
    private Dictionary<string, bool> boolFlags;
    private Dictionary<string, BookmarkStart> bookmarks;
    private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedEntries;
    private Dictionary<string, DocPicture> pictures;
    private Dictionary<string, string> pictureNames;
    private Dictionary<string, string> listStyleMap;
    private Dictionary<string, string> styleMap;
    private Dictionary<string, string> styleIds;
    private List<string> pendingNames;
    private CharacterFormat characterFormat;
    private Stack<CharacterFormat> formatStack;
    private bool inNestedContent;
    private bool trimWhitespace;
    private List<DictionaryEntry> footnoteEntries;
    private List<DictionaryEntry> endnoteEntries;
    private bool hasPendingField;
    private FieldCharType fieldCharType;
    private bool hasFieldResult;
    private StringBuilder fieldCodeBuffer;
    private Stack<Field> fieldStack;
    private TrackChangeType trackChangeType;
    private Dictionary<string, BookmarkStart> bookmarkStarts;
    private Dictionary<string, PermissionStart> permissionStarts;
    private Dictionary<string, PermissionEnd> permissionEnds;
    private List<CommentMark> commentMarks;
    private Dictionary<string, Comment> comments;
    private Dictionary<string, Comment> commentsById;
    private Dictionary<string, Comment> commentsByName;
    private Stack<Comment> commentStack;
    private int GridColumn;
    private int depth;
    private Dictionary<string, int> nameIndexes;
    private Stack<int> numberStack;
    private float lineSpacing;
    private bool alignBordersAndEdges;
    private bool isLastParagraph;
    private bool isFirstRun;
    private string lastSectionName;
    private bool isSectionEnd;
    private string bookmarkFilter;
    private bool gutterAtTop;
    private bool autoTrim;
    private bool isFlatXml;
    private Regex regex;
    private List<Paragraph> paragraphs;
    private Dictionary<string, string> namespaceUris;
    private string currentName;
    private Stack<string> nameStack;
    private List<string> names;
    private List<Break> breaks;
    private CommentRegistry commentRegistry;
    private Stack<RevisionMark> revisionStack;
    private bool hasNestedGroup;

    // Properties
    internal Dictionary<string, int> NameIndexes
    {
        // Created on first read, so the backing field stays null until something asks for it;
        // after Dispose the next read gives a new empty dictionary.
        get
        {
            if (this.nameIndexes == null)
            {
                this.nameIndexes = new Dictionary<string, int>();
            }
            return this.nameIndexes;
        }
    }

    internal Dictionary<string, Comment> Comments
    {
        get
        {
            // Null here means the main part has not been read yet, so the read is triggered from
            // inside a getter; the property then returns whatever the field holds after
            // ReadMainPart returns.
            if (this.comments == null)
            {
                this.ReadMainPart();
            }
            return this.comments;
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

    internal Dictionary<string, Comment> CommentsByName
    {
        get
        {
            if (this.commentsByName == null)
            {
                this.commentsByName = new Dictionary<string, Comment>();
            }
            return this.commentsByName;
        }
    }

    /// <summary>
    /// Getter for the comment stack; unlike CurrentComment it creates the stack when it is missing.
    /// </summary>
    internal Stack<Comment> OpenComments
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

    internal CommentRegistry Context
    {
        get
        {
            if (this.commentRegistry == null)
            {
                this.commentRegistry = new CommentRegistry();
            }
            return this.commentRegistry;
        }
    }

    private Stack<int> NumberStack
    {
        get
        {
            if (this.numberStack == null)
            {
                this.numberStack = new Stack<int>();
            }
            return this.numberStack;
        }
    }

    private Comment CurrentComment
    {
        get
        {
            // Reads the top of the stack without creating it, so it gives null both before any
            // comment has been pushed and after the stack is emptied.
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
    /// Same pattern as CurrentComment: null when no field is open, and the stack is not created as
    /// a side effect, which lets CollectFieldItems call this cheaply for every item.
    /// </summary>
    private Field CurrentField
    {
        get
        {
            if (this.fieldStack != null && this.fieldStack.Count > 0)
            {
                return this.fieldStack.Peek();
            }
            return null;
        }
    }

    private List<DictionaryEntry> ParagraphItems
    {
        get
        {
            // Footnote entries are rebuilt when the list is missing or empty, so a notes section
            // that yields no entries is read again on every access.
            if (this.footnoteEntries == null || this.footnoteEntries.Count == 0)
            {
                // The empty list is assigned before ReadNotesSection runs, so during that call the
                // field is an empty list, not null.
                this.footnoteEntries = new List<DictionaryEntry>();
                this.ReadNotesSection(true);
            }
            return this.footnoteEntries;
        }
    }

    private List<DictionaryEntry> ItemBuffer
    {
        get
        {
            // Endnote entries are loaded only when the list is null; an empty result is kept and
            // not read again. The false argument selects the endnote side of ReadNotesSection,
            // against true for footnotes.
            if (this.endnoteEntries == null)
            {
                this.endnoteEntries = new List<DictionaryEntry>();
                this.ReadNotesSection(false);
            }
            return this.endnoteEntries;
        }
    }

    private Dictionary<string, string> StyleMap
    {
        get
        {
            if (this.styleMap == null)
            {
                this.styleMap = new Dictionary<string, string>();
            }
            return this.styleMap;
        }
    }

    private Dictionary<string, string> ListStyleNameMap
    {
        get
        {
            // Passes straight through to the document's list styles, so document must be set
            // before this is read; with document null the access throws NullReferenceException.
            return this.document.ListStyles.ListStyleNames;
        }
    }

    private Dictionary<string, string> PictureNames
    {
        get
        {
            if (this.pictureNames == null)
            {
                this.pictureNames = new Dictionary<string, string>();
            }
            return this.pictureNames;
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

    internal Dictionary<string, DictionaryEntry> BookmarkEntries
    {
        get
        {
            if (this.bookmarkEntries == null)
            {
                this.bookmarkEntries = new Dictionary<string, DictionaryEntry>();
            }
            return this.bookmarkEntries;
        }
    }

    private List<string> PendingNames
    {
        get
        {
            if (this.pendingNames == null)
            {
                this.pendingNames = new List<string>();
            }
            return this.pendingNames;
        }
    }

    private Dictionary<string, bool> Flags
    {
        get
        {
            if (this.boolFlags == null)
            {
                this.boolFlags = new Dictionary<string, bool>();
            }
            return this.boolFlags;
        }
    }

    private Dictionary<string, BookmarkStart> Bookmarks
    {
        get
        {
            if (this.bookmarks == null)
            {
                this.bookmarks = new Dictionary<string, BookmarkStart>();
            }
            return this.bookmarks;
        }
    }

    private Dictionary<string, Dictionary<string, DictionaryEntry>> NestedEntries
    {
        get
        {
            if (this.nestedEntries == null)
            {
                this.nestedEntries = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
            }
            return this.nestedEntries;
        }
    }

    /// <summary>
    /// Lazy accessor whose backing field is baseStyleNames.
    /// </summary>
    private Dictionary<string, string> IdMap
    {
        get
        {
            if (this.baseStyleNames == null)
            {
                this.baseStyleNames = new Dictionary<string, string>();
            }
            return this.baseStyleNames;
        }
    }

    private Dictionary<string, string> StyleIds
    {
        get
        {
            // Like ListStyleNameMap, this reads from the document itself rather than from a field
            // of this class, so it needs document set.
            return this.document.StyleNameIds;
        }
    }

    private Dictionary<string, string> Aliases
    {
        get
        {
            // Lazy accessor whose backing field is LinkedStyleIds.
            if (this.LinkedStyleIds == null)
            {
                this.LinkedStyleIds = new Dictionary<string, string>();
            }
            return this.LinkedStyleIds;
        }
    }

    // Methods
    public StreamImport()
    {
        // Empty strings rather than null let later string work on these names run without null
        // checks.
        this.bookmarkPrefix = string.Empty;
        this.formatStack = new Stack<CharacterFormat>();
        this.fieldCodeBuffer = new StringBuilder();
        this.bookmarkStarts = new Dictionary<string, BookmarkStart>();
        this.permissionStarts = new Dictionary<string, PermissionStart>();
        this.permissionEnds = new Dictionary<string, PermissionEnd>();
        this.commentMarks = new List<CommentMark>();
        // Starts at -1 instead of the default 0.
        this.GridColumn = -1;
        this.lastSectionName = string.Empty;
        this.bookmarkFilter = string.Empty;
        // Trimming is on by default; every other bool field starts false.
        this.autoTrim = true;
        // The pattern is produced at run time by BookmarkStart.b and compiled once per instance.
        this.regex = new Regex(BookmarkStart.b("荷䉼⻾", 4));
        this.paragraphs = new List<Paragraph>();
        this.currentName = string.Empty;
        this.nameStack = new Stack<string>();
        this.names = new List<string>();
        this.breaks = new List<Break>();
    }

    public void Dispose()
    {
        // The package is disposed and the reader closed before any state is cleared; every branch
        // tests for null and then nulls the field, so a second Dispose call does no further work.
        if (this.source != null)
        {
            this.source.Dispose();
            this.source = null;
        }
        if (this.reader != null)
        {
            this.reader.Close();
            this.reader = null;
        }
        // Each lazily created collection is cleared and then dropped, so a later property read
        // builds a fresh empty one instead of seeing old entries.
        if (this.LinkedStyleIds != null)
        {
            this.LinkedStyleIds.Clear();
            this.LinkedStyleIds = null;
        }
        if (this.baseStyleNames != null)
        {
            this.baseStyleNames.Clear();
            this.baseStyleNames = null;
        }
        if (this.bookmarkEntries != null)
        {
            this.bookmarkEntries.Clear();
            this.bookmarkEntries = null;
        }
        if (this.boolFlags != null)
        {
            this.boolFlags.Clear();
            this.boolFlags = null;
        }
        if (this.bookmarks != null)
        {
            this.bookmarks.Clear();
            this.bookmarks = null;
        }
        if (this.nestedEntries != null)
        {
            this.nestedEntries.Clear();
            this.nestedEntries = null;
        }
        if (this.pictures != null)
        {
            this.pictures.Clear();
            this.pictures = null;
        }
        if (this.pictureNames != null)
        {
            this.pictureNames.Clear();
            this.pictureNames = null;
        }
        if (this.styleMap != null)
        {
            this.styleMap.Clear();
            this.styleMap = null;
        }
        if (this.styleIds != null)
        {
            this.styleIds.Clear();
            this.styleIds = null;
        }
        if (this.characterFormat != null)
        {
            this.characterFormat = null;
        }
        if (this.footnoteEntries != null)
        {
            this.footnoteEntries.Clear();
            this.footnoteEntries = null;
        }
        if (this.endnoteEntries != null)
        {
            this.endnoteEntries.Clear();
            this.endnoteEntries = null;
        }
        if (this.fieldCodeBuffer != null)
        {
            this.fieldCodeBuffer = null;
        }
        if (this.fieldStack != null)
        {
            this.fieldStack.Clear();
            this.fieldStack = null;
        }
        if (this.nameIndexes != null)
        {
            this.nameIndexes.Clear();
            this.nameIndexes = null;
        }
        if (this.numberStack != null)
        {
            this.numberStack.Clear();
            this.numberStack = null;
        }
        if (this.regex != null)
        {
            this.regex = null;
        }
        if (this.paragraphs != null)
        {
            this.paragraphs.Clear();
            this.paragraphs = null;
        }
        if (this.names != null)
        {
            this.names.Clear();
            this.names = null;
        }
        if (this.commentRegistry != null)
        {
            this.commentRegistry = null;
        }
        // These were allocated in the constructor and have no lazy getter here, so after Dispose
        // they stay null and code that uses them directly would throw NullReferenceException.
        this.bookmarkStarts = null;
        this.commentMarks = null;
        this.comments = null;
        this.commentsById = null;
        this.commentsByName = null;
        this.commentStack = null;
        this.namespaceUris = null;
        this.nameStack = null;
        this.breaks = null;
    }

    /// <summary>
    /// Adds item to the paragraph and, only for an ordinary open field, also records it in that
    /// field's range via AddToFieldRange; the paragraph add always happens first, whatever the
    /// field checks decide.
    /// </summary>
    private void CollectFieldItems(ParagraphBase item, IParagraph paragraph)
    {
        paragraph.Items.Add(item);
        Field field = this.CurrentField;
        // With no open field the item belongs only to the paragraph.
        if (field == null)
        {
            return;
        }
        else if (field.IsFieldRange)
        {
            return;
        }
        else if (field.Owner == item)
        {
            return;
        }
        else if (field == item)
        {
            return;
        }
        else if (field.Type == FieldType.FieldEmbed)
        {
            return;
        }
        else if (field.Type == FieldType.FieldLink)
        {
            return;
        }
        else if (field.Type == FieldType.FieldHyperlink)
        {
            return;
        }
        // Reached only when a field is open, is not a range field, is neither item nor item's
        // owner, and is not an embed, link or hyperlink field.
        this.AddToFieldRange(item);
    }
}
