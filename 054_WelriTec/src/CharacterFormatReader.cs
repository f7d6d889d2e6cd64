/*
 * Loads a document from a file through an archive source and an XmlReader into a Document, keeping
 * parse state in many private fields spread across a partial class. Most lookup tables and stacks
 * are created lazily by property getters on first access, so code that uses them needs no null
 * checks. LoadFromFile opens the path and passes the stream to LoadFromStream. While parsing,
 * CollectParagraphs appends items to a paragraph and, while a field is open, also to that field's
 * range. Dispose releases the archive and reader and drops the tables.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class CharacterFormatReader : IDisposable
{
    /// <summary>
    /// ASCII record-separator and unit-separator control characters, which cannot appear in
    /// ordinary text and so can serve as delimiters.
    /// </summary>
    private const char RecordSeparator = '\x001e';
    private const char UnitSeparator = '\x001f';
    private ArchiveFile source;
    private XmlReader xmlReader;
    private Document document;
    private string primaryThemeName;
    private string currentText;
    private DateTime lastUpdate;
    private string lastValue;
    private bool hasContent;
    private bool cellRevisionEnabled;
    private bool inRevision;
    private bool hasRevisionSection;
    private float lastWidth;
    private Dictionary<string, string> linkedStyleNames;
    private Dictionary<string, string> baseStyleNames;
    private Dictionary<string, bool> flags;
    private Dictionary<string, BookmarkStart> bookmarks;
    private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedAttributes;
    private Dictionary<string, DocPicture> pictures;
    private Dictionary<string, string> linkTargets;
    private Dictionary<string, string> linkAliases;
    private Dictionary<string, string> resolvedStyles;
    private Dictionary<string, string> aliasTable;
    private List<string> pendingNames;
    private CharacterFormat characterFormat;
    /// <summary>
    /// Created eagerly in the constructor, unlike most collections here, and left untouched by
    /// Dispose, so it is never null for the reader's lifetime.
    /// </summary>
    private Stack<CharacterFormat> CharacterFormatStack;
    private bool ReadingNestedContent;
    private bool isPreserving;
    private List<DictionaryEntry> footnoteEntries;
    private List<DictionaryEntry> completedEntries;
    private bool SkipPendingFlag;
    private WelriTec.Documents.FieldCharType currentFieldCharType;
    private bool isCollecting;
    private StringBuilder pendingText2;
    private Stack<Field> fieldStack;
    private ImportState importState;
    private Dictionary<string, BookmarkStart> bookmarkStarts;
    private Dictionary<string, PermissionStart> permissionStarts;
    private Dictionary<string, PermissionEnd> permissionEnds;
    private List<WelriTec.Documents.CommentMark> commentMarks;
    private Dictionary<string, Comment> comments;
    private Dictionary<string, Comment> commentsById;
    private Dictionary<string, Comment> commentsByParent;
    private Stack<WelriTec.Fields.Comment> commentStack;
    /// <summary>
    /// Set to -1 in the constructor, a value that no real zero-based cell index takes.
    /// </summary>
    private int cellIndex;
    private int gridColumn;
    private Dictionary<string, int> nameIndexes;
    private Stack<int> levelStack;
    private float zoom;
    private bool alignBordersAndEdges;
    private bool hasBookmarksFlag;
    private bool hasHeader;
    private string pendingText3;
    private bool hasTrackChangesFlag;
    private string ignoredPrefix;
    private bool gutterAtTop;
    private bool isEmbedded;
    private bool isLinked;
    private Regex pattern;
    private List<Paragraph> paragraphs;
    private Dictionary<string, string> namespaceUris;
    private string currentPrefix;
    private Stack<string> prefixStack;
    private List<string> names;
    private List<Break> breaks;
    private CommentRegistry commentRegistry;
    private Stack<RevisionInfo> elementStack;
    private bool FieldOpen;
    /// <summary>
    /// Created empty on first access; Dispose clears it and resets it to null, so a later access
    /// yields a fresh empty table.
    /// </summary>
    internal Dictionary<string, int> NameIndexes
    {
        get
        {
            if (this.nameIndexes == null)
            {
                this.nameIndexes = new Dictionary<string, int>();
            }
            return this.nameIndexes;
        }
    }
    /// <summary>
    /// Unlike the other lazy getters, a null table makes this getter run ReadMainPart, which is
    /// expected to fill comments. If that read leaves the field null, the getter returns null, and
    /// every later access runs the read again.
    /// </summary>
    internal Dictionary<string, Comment> Comments
    {
        get
        {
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
    internal Dictionary<string, Comment> CommentsByParent
    {
        get
        {
            if (this.commentsByParent == null)
            {
                this.commentsByParent = new Dictionary<string, Comment>();
            }
            return this.commentsByParent;
        }
    }
    /// <summary>
    /// Exposes the same stack that CurrentComment peeks at, creating it on first access.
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
    /// <summary>
    /// The registry is created on first access. Dispose only drops the reference, so a later access
    /// makes a new, empty registry.
    /// </summary>
    internal CommentRegistry Tracker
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
    private Stack<int> LevelStack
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
    /// Reads the field directly rather than through OpenComments, so asking for the current comment
    /// never allocates a stack and gives null when none is open.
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
    /// <summary>
    /// Nested fields are pushed here; the top of the stack is the innermost field that is still
    /// open.
    /// </summary>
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
    /// Peeks without creating the stack; null means no field is open, which CollectParagraphs
    /// treats as "just add the item to the paragraph".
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
    /// <summary>
    /// Reloads when the list is null or empty. If LoadEntries(true) adds nothing, every access
    /// starts a new list and loads again, unlike CompletedEntries, which loads only once.
    /// </summary>
    private List<DictionaryEntry> PendingEntries
    {
        get
        {
            if (this.footnoteEntries == null || this.footnoteEntries.Count == 0)
            {
                this.footnoteEntries = new List<DictionaryEntry>();
                this.LoadEntries(true);
            }
            return this.footnoteEntries;
        }
    }
    /// <summary>
    /// Loaded once through LoadEntries(false) when first read. An empty result stays cached because
    /// only null triggers the load.
    /// </summary>
    private List<DictionaryEntry> CompletedEntries
    {
        get
        {
            if (this.completedEntries == null)
            {
                this.completedEntries = new List<DictionaryEntry>();
                this.LoadEntries(false);
            }
            return this.completedEntries;
        }
    }
    private Dictionary<string, string> ResolvedStyles
    {
        get
        {
            if (this.resolvedStyles == null)
            {
                this.resolvedStyles = new Dictionary<string, string>();
            }
            return this.resolvedStyles;
        }
    }
    /// <summary>
    /// Not lazy: reads straight through to the document's list styles, so document must be assigned
    /// before this is used.
    /// </summary>
    private Dictionary<string, string> ListStyleNameMap
    {
        get
        {
            return this.document.ListStyles.ListStyleNames;
        }
    }
    private Dictionary<string, string> LinkTargets
    {
        get
        {
            if (this.linkTargets == null)
            {
                this.linkTargets = new Dictionary<string, string>();
            }
            return this.linkTargets;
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
    /// <summary>
    /// Backed by ResourceEntries, which this getter creates when null; Dispose clears it and resets
    /// it to null.
    /// </summary>
    internal Dictionary<string, DictionaryEntry> Attributes
    {
        get
        {
            if (this.ResourceEntries == null)
            {
                this.ResourceEntries = new Dictionary<string, DictionaryEntry>();
            }
            return this.ResourceEntries;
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
            if (this.flags == null)
            {
                this.flags = new Dictionary<string, bool>();
            }
            return this.flags;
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
    private Dictionary<string, Dictionary<string, DictionaryEntry>> NestedAttributes
    {
        get
        {
            if (this.nestedAttributes == null)
            {
                this.nestedAttributes = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
            }
            return this.nestedAttributes;
        }
    }
    private Dictionary<string, string> StyleIds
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
    /// <summary>
    /// Like ListStyleNameMap, this forwards to the document and needs document to be assigned.
    /// </summary>
    private Dictionary<string, string> DocumentStyleIds
    {
        get
        {
            return this.document.StyleNameIds;
        }
    }
    private Dictionary<string, string> StyleNames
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
    /// Sets up the collections the parse uses unconditionally, plus non-default starting values
    /// such as cellIndex = -1 and isEmbedded = true.
    /// </summary>
    public CharacterFormatReader()
    {
        this.pendingText = string.Empty;
        this.CharacterFormatStack = new Stack<CharacterFormat>();
        this.pendingText2 = new StringBuilder();
        this.bookmarkStarts = new Dictionary<string, BookmarkStart>();
        this.permissionStarts = new Dictionary<string, PermissionStart>();
        this.permissionEnds = new Dictionary<string, PermissionEnd>();
        this.commentMarks = new List<WelriTec.Documents.CommentMark>();
        this.cellIndex = -1;
        this.pendingText3 = string.Empty;
        this.ignoredPrefix = string.Empty;
        this.isEmbedded = true;
        this.pattern = new Regex("(?<=\\p{L})[^\x001e\x001eable(?=\\p{L})");
        this.paragraphs = new List<Paragraph>();
        this.currentPrefix = string.Empty;
        this.prefixStack = new Stack<string>();
        this.names = new List<string>();
        this.breaks = new List<Break>();
    }
    /// <summary>
    /// The archive is disposed and the reader closed, then each table is cleared or just dropped.
    /// Fields already null are skipped, so a second call does nothing harmful. Lazy getters will
    /// rebuild empty tables if used afterwards.
    /// </summary>
    public void Dispose()
    {
        if (!(this.source == null))
        {
            this.source.Dispose();
            this.source = null;
        }
        if (!(this.xmlReader == null))
        {
            this.xmlReader.Close();
            this.xmlReader = null;
        }
        if (!(this.commentRegistry == null))
        {
            this.commentRegistry = null;
        }
        if (!(this.baseStyleNames == null))
        {
            this.baseStyleNames.Clear();
            this.baseStyleNames = null;
        }
        if (!(this.ResourceEntries == null))
        {
            this.ResourceEntries.Clear();
            this.ResourceEntries = null;
        }
        if (!(this.characterFormat == null))
        {
            this.characterFormat = null;
        }
        if (!(this.flags == null))
        {
            this.flags.Clear();
            this.flags = null;
        }
        if (!(this.nestedAttributes == null))
        {
            this.nestedAttributes.Clear();
            this.nestedAttributes = null;
        }
        if (!(this.bookmarks == null))
        {
            this.bookmarks.Clear();
            this.bookmarks = null;
        }
        if (!(this.bookmarkStarts == null))
        {
            this.bookmarkStarts = null;
        }
        if (!(this.commentMarks == null))
        {
            this.commentMarks = null;
        }
        if (!(this.comments == null))
        {
            this.comments = null;
        }
        if (!(this.commentsById == null))
        {
            this.commentsById = null;
        }
        if (!(this.commentsByParent == null))
        {
            this.commentsByParent = null;
        }
        if (!(this.nameIndexes == null))
        {
            this.nameIndexes.Clear();
            this.nameIndexes = null;
        }
        if (!(this.levelStack == null))
        {
            this.levelStack.Clear();
            this.levelStack = null;
        }
        if (!(this.commentStack == null))
        {
            this.commentStack = null;
        }
        if (!(this.namespaceUris == null))
        {
            this.namespaceUris = null;
        }
        if (!(this.prefixStack == null))
        {
            this.prefixStack = null;
        }
        if (!(this.pictures == null))
        {
            this.pictures.Clear();
            this.pictures = null;
        }
        if (!(this.breaks == null))
        {
            this.breaks = null;
        }
        if (!(this.paragraphs == null))
        {
            this.paragraphs.Clear();
            this.paragraphs = null;
        }
        if (!(this.linkTargets == null))
        {
            this.linkTargets.Clear();
            this.linkTargets = null;
        }
        if (!(this.resolvedStyles == null))
        {
            this.resolvedStyles.Clear();
            this.resolvedStyles = null;
        }
        if (!(this.aliasTable == null))
        {
            this.aliasTable.Clear();
            this.aliasTable = null;
        }
        if (!(this.pattern == null))
        {
            this.pattern = null;
        }
        if (!(this.fieldStack == null))
        {
            this.fieldStack.Clear();
            this.fieldStack = null;
        }
        if (!(this.completedEntries == null))
        {
            this.completedEntries.Clear();
            this.completedEntries = null;
        }
        if (!(this.footnoteEntries == null))
        {
            this.footnoteEntries.Clear();
            this.footnoteEntries = null;
        }
        if (!(this.names == null))
        {
            this.names.Clear();
            this.names = null;
        }
        if (!(this.pendingText2 == null))
        {
            this.pendingText2 = null;
        }
        if (!(this.linkedStyleNames == null))
        {
            this.linkedStyleNames.Clear();
            this.linkedStyleNames = null;
        }
    }
    /// <summary>
    /// The item always goes into the paragraph. It is also added to the current field's range only
    /// when that field is open, is not itself a field range, and is neither the item nor the item's
    /// owner.
    /// </summary>
    private void CollectParagraphs(WelriTec.Fields.ParagraphBase item, IParagraph paragraph)
    {
        paragraph.Items.Add(item);
        // With no open field, or when the open field is a field range, there is no separate range
        // to keep in step, so only the paragraph holds the item.
        if (this.CurrentField == null || this.CurrentField.IsFieldRange)
        {
            return;
        }
        // This keeps a field from being added to its own range, whether the item is the field
        // itself or the field's owner.
        if (this.CurrentField.Owner == item || this.CurrentField == item)
        {
            return;
        }
        // Embed, link and hyperlink fields are excluded here, so items read while one of these is
        // on top of the stack go only into the paragraph.
        if (this.CurrentField.Type == WelriTec.FieldType.FieldEmbed)
        {
            return;
        }
        if (this.CurrentField.Type == WelriTec.FieldType.FieldLink)
        {
            return;
        }
        if (this.CurrentField.Type == WelriTec.FieldType.FieldHyperlink)
        {
            return;
        }
        // For example, a text item read while an ordinary open field is on top of the stack lands
        // both in the paragraph and in that field's range, so the field tracks the content between
        // its start and end.
        this.AddToRange((DocumentObject)item);
    }
    /// <summary>
    /// Opens the file read-only and hands the stream to LoadFromStream together with the target
    /// document, returning whatever that method returns.
    /// </summary>
    internal Document LoadFromFile(string path, Document targetDocument)
    {
        // Null and empty paths are rejected up front with ArgumentOutOfRangeException rather than
        // the FileStream constructor's own exception.
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentOutOfRangeException("path");
        }
        // FileMode.Open throws if the file does not exist. The using block disposes the stream as
        // soon as LoadFromStream returns, so that method must finish reading before it returns.
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            return this.LoadFromStream(stream, targetDocument);
        }
    }
}
