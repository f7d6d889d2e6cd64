/*
 * Holds the working state of a parser that reads from an OpcPackage2 package through an XmlReader
 * into a Document: flags, counters, stacks and lookup tables that its reading methods share. Most
 * collections are created lazily by their properties on first access, but some properties do more
 * than allocate: CommentsById calls ReadDocumentPart, while PendingEntries and DeferredEntries
 * call ReadNotes, so simply reading them can start parsing. The field and comment stacks track
 * nesting, and AppendItem checks the field on top of its stack to decide whether a new paragraph
 * item also joins that field's range. Dispose disposes the package, closes the reader, then clears
 * and nulls the collections it holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class TextBoxParser : IDisposable
{
    /// <summary>
    /// Record separator character.
    /// </summary>
    private const char RecordSeparator = (char)30;

    /// <summary>
    /// Unit separator character.
    /// </summary>
    private const char UnitSeparator = (char)31;

    /// <summary>
    /// Source package.
    /// </summary>
    private OpcPackage2 sourceStream;

    /// <summary>
    /// XML reader.
    /// </summary>
    private XmlReader xmlReader;

    /// <summary>
    /// Document.
    /// </summary>
    private Document document;

    private string majorFont;

    private string previousText;

    private DateTime lastModified;

    private string currentName;

    private bool isInRevision;

    private bool cellBordersEnabled;

    private bool inFormatRevision;

    private bool ignoreRevisions;

    private float lastPageSize;

    private string partName = string.Empty;

    private Dictionary<string, string> linkStyleNames;

    private Dictionary<string, string> attributeValues;

    private Dictionary<string, DictionaryEntry> EntryTable;

    private Dictionary<string, bool> flagValues;

    private Dictionary<string, BookmarkStart> bookmarkStarts;

    private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedEntries;

    /// <summary>
    /// Pictures.
    /// </summary>
    private Dictionary<string, DocPicture> pictures;

    private Dictionary<string, string> colorValues;

    private Dictionary<string, string> listStyleAliases;

    private Dictionary<string, string> styleValues;

    private Dictionary<string, string> linkValues;

    private List<string> stringItems;

    /// <summary>
    /// Current character format.
    /// </summary>
    private CharacterFormat characterFormat;

    /// <summary>
    /// Created with the instance, unlike most collections here, so it has no lazy property with a
    /// null check.
    /// </summary>
    private Stack<CharacterFormat> formatStack = new Stack<CharacterFormat>();

    private bool inNestedContent;

    private bool isFieldCode;

    private List<DictionaryEntry> footnoteEntries;

    private List<DictionaryEntry> deferredEntries;

    private bool fieldBegun;

    /// <summary>
    /// Field char type.
    /// </summary>
    private FieldCharType currentFieldCharType;

    private bool isEscaped;

    /// <summary>
    /// Text builder.
    /// </summary>
    private StringBuilder fieldCodeBuilder = new StringBuilder();

    /// <summary>
    /// Fields.
    /// </summary>
    private Stack<Field> fieldStack;

    private ContentState contentState;

    /// <summary>
    /// Created eagerly like the permission dictionaries below, so these never need a lazy null
    /// check before Dispose runs.
    /// </summary>
    private Dictionary<string, BookmarkStart> sharedBookmarkStarts
        = new Dictionary<string, BookmarkStart>();

    private Dictionary<string, PermissionStart> permissionStarts
        = new Dictionary<string, PermissionStart>();

    private Dictionary<string, PermissionEnd> permissionEnds
        = new Dictionary<string, PermissionEnd>();

    /// <summary>
    /// Comment marks.
    /// </summary>
    private List<CommentMark> commentMarks = new List<CommentMark>();

    private Dictionary<string, Comment> commentsById;

    private Dictionary<string, Comment> resolvedComments;

    private Dictionary<string, Comment> orphanComments;

    private Stack<Comment> commentStack;

    /// <summary>
    /// Starts at -1 rather than the default 0, so the initial value cannot be mistaken for a first
    /// position.
    /// </summary>
    private int cellIndex = -1;

    private int gridColumn;

    private Dictionary<string, int> indexCounts;

    private Stack<int> levelStack;

    private float lineSpacing;

    private bool alignBordersAndEdges;

    private bool hasDocxProps;

    private bool isKeepNext;

    private string currentKey = string.Empty;

    private bool hasBackgroundShape;

    private string lastFontName = string.Empty;

    private bool embedFonts;

    /// <summary>
    /// Starts true, while every other flag here defaults to false.
    /// </summary>
    private bool isFirstParagraph = true;

    private bool isFlatOpc;

    private Regex bookmarkPattern;

    private List<Paragraph> paragraphs;

    private Dictionary<string, string> namespaceUris;

    private string currentNamespace = string.Empty;

    private Stack<string> nameStack;

    private List<string> nameList;

    private List<Break> breaks;

    private CommentRegistry commentStore;

    private Stack<Revision> contextStack;

    private bool hasOpenField;

    /// <summary>
    /// Creates the dictionary on first access so callers can add counts without a null check;
    /// because Dispose sets the field back to null, a later access would start a new empty
    /// dictionary.
    /// </summary>
    internal Dictionary<string, int> IndexCounts
    {
        get
        {
            if (indexCounts == null)
                indexCounts = new Dictionary<string, int>();
            return indexCounts;
        }
    }

    internal Dictionary<string, Comment> CommentsById
    {
        get
        {
            // Unlike the plain lazy properties, a null field calls ReadDocumentPart, and this
            // getter relies on that call to assign commentsById; if it stays null, null is
            // returned and the next access reads again.
            if (commentsById == null)
                ReadDocumentPart();
            return commentsById;
        }
    }

    internal Dictionary<string, Comment> ResolvedComments
    {
        get
        {
            if (resolvedComments == null)
                resolvedComments = new Dictionary<string, Comment>();
            return resolvedComments;
        }
    }

    internal Dictionary<string, Comment> OrphanComments
    {
        get
        {
            if (orphanComments == null)
                orphanComments = new Dictionary<string, Comment>();
            return orphanComments;
        }
    }

    /// <summary>
    /// Lazily created so that CommentsById and CurrentComment can work on one shared stack.
    /// </summary>
    internal Stack<Comment> CommentStack
    {
        get
        {
            if (commentStack == null)
                commentStack = new Stack<Comment>();
            return commentStack;
        }
    }

    internal CommentRegistry CurrentContext
    {
        get
        {
            if (commentStore == null)
                commentStore = new CommentRegistry();
            return commentStore;
        }
    }

    private Stack<int> LevelStack
    {
        get
        {
            if (levelStack == null)
                levelStack = new Stack<int>();
            return levelStack;
        }
    }

    /// <summary>
    /// Gets the comment on top of the stack.
    /// </summary>
    private Comment CurrentComment
    {
        get
        {
            // Reads the field directly rather than CommentStack, so asking for the current comment
            // never allocates a stack; a missing or empty stack gives null.
            if (commentStack != null && commentStack.Count > 0)
                return commentStack.Peek();
            return null;
        }
    }

    private Stack<Field> FieldStack
    {
        get
        {
            // Pushing through this property guarantees a stack exists; CurrentField only reads the
            // field.
            if (fieldStack == null)
                fieldStack = new Stack<Field>();
            return fieldStack;
        }
    }

    /// <summary>
    /// Gets the field on top of the stack.
    /// </summary>
    private Field CurrentField
    {
        get
        {
            // Returns null both before any field has been pushed and after every field is popped,
            // so callers need one null check only.
            if (fieldStack != null && fieldStack.Count > 0)
                return fieldStack.Peek();
            return null;
        }
    }

    private List<DictionaryEntry> PendingEntries
    {
        get
        {
            // An empty list counts as unread as well as a null one: if ReadNotes(true) adds
            // nothing, the next access replaces the list and calls ReadNotes(true) again.
            if (footnoteEntries == null || footnoteEntries.Count == 0)
            {
                footnoteEntries = new List<DictionaryEntry>();
                ReadNotes(true);
            }
            return footnoteEntries;
        }
    }

    private List<DictionaryEntry> DeferredEntries
    {
        get
        {
            // Only a null list triggers ReadNotes(false), so an empty result is kept and the notes
            // are read once.
            if (deferredEntries == null)
            {
                deferredEntries = new List<DictionaryEntry>();
                ReadNotes(false);
            }
            return deferredEntries;
        }
    }

    private Dictionary<string, string> StyleLookup
    {
        get
        {
            if (styleValues == null)
                styleValues = new Dictionary<string, string>();
            return styleValues;
        }
    }

    private Dictionary<string, string> ListStyleNames
    {
        get
        {
            // Not lazy: returns the document's own dictionary, so document must be assigned first
            // or the access throws, and any change goes straight into the document's list styles.
            return document.ListStyles.ListStyleNames;
        }
    }

    private Dictionary<string, string> ColorMap
    {
        get
        {
            // Entries added here stay until Dispose clears this dictionary.
            if (colorValues == null)
                colorValues = new Dictionary<string, string>();
            return colorValues;
        }
    }

    /// <summary>
    /// Gets document's pictures.
    /// </summary>
    internal Dictionary<string, DocPicture> PictureMap
    {
        get
        {
            if (pictures == null)
                pictures = new Dictionary<string, DocPicture>();
            return pictures;
        }
    }

    /// <summary>
    /// Backed by the EntryTable field, which Dispose also clears and sets to null.
    /// </summary>
    internal Dictionary<string, DictionaryEntry> EntryMap
    {
        get
        {
            if (EntryTable == null)
                EntryTable = new Dictionary<string, DictionaryEntry>();
            return EntryTable;
        }
    }

    private List<string> StringList
    {
        get
        {
            if (stringItems == null)
                stringItems = new List<string>();
            return stringItems;
        }
    }

    private Dictionary<string, bool> FlagMap
    {
        get
        {
            if (flagValues == null)
                flagValues = new Dictionary<string, bool>();
            return flagValues;
        }
    }

    private Dictionary<string, BookmarkStart> BookmarkMap
    {
        get
        {
            if (bookmarkStarts == null)
                bookmarkStarts = new Dictionary<string, BookmarkStart>();
            return bookmarkStarts;
        }
    }

    /// <summary>
    /// Maps each outer key to an inner dictionary; callers create the inner dictionaries, only the
    /// outer one is made here.
    /// </summary>
    private Dictionary<string, Dictionary<string, DictionaryEntry>> NestedEntryMap
    {
        get
        {
            if (nestedEntries == null)
                nestedEntries = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
            return nestedEntries;
        }
    }

    private Dictionary<string, string> AttributeMap
    {
        get
        {
            if (attributeValues == null)
                attributeValues = new Dictionary<string, string>();
            return attributeValues;
        }
    }

    private Dictionary<string, string> DocumentStyleIds
    {
        get
        {
            // Like ListStyleNames, this exposes the document's dictionary itself rather than a
            // parser-owned copy.
            return document.StyleNameIds;
        }
    }

    private Dictionary<string, string> PropertyMap
    {
        get
        {
            // Backed by linkStyleNames, the first dictionary Dispose clears.
            if (linkStyleNames == null)
                linkStyleNames = new Dictionary<string, string>();
            return linkStyleNames;
        }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public TextBoxParser()
    {
        // The pattern text comes from BookmarkStart.GetBookMarkStart with an empty name and 4; the
        // regex is built once here and reused for the parser's lifetime.
        bookmarkPattern = new Regex(BookmarkStart.GetBookMarkStart(string.Empty, 4));
        // These four collections exist from construction, so code can use them without null checks
        // until Dispose sets them to null.
        paragraphs = new List<Paragraph>();
        nameStack = new Stack<string>();
        nameList = new List<string>();
        breaks = new List<Break>();
    }

    /// <summary>
    /// Releases the held resources.
    /// </summary>
    public void Dispose()
    {
        // Each release is guarded by a null check and followed by setting the field to null, so a
        // second Dispose call finds those fields null and skips them.
        if (sourceStream != null)
        {
            sourceStream.Dispose();
            sourceStream = null;
        }
        if (xmlReader != null)
        {
            // Closing the reader after the package has been disposed does not depend on the
            // package still being open.
            xmlReader.Close();
            xmlReader = null;
        }

        // Dictionaries are cleared before the reference is dropped, so any other holder of the
        // same instance also sees them empty.
        if (linkStyleNames != null)
        {
            linkStyleNames.Clear();
            linkStyleNames = null;
        }
        if (attributeValues != null)
        {
            attributeValues.Clear();
            attributeValues = null;
        }
        if (EntryTable != null)
        {
            EntryTable.Clear();
            EntryTable = null;
        }
        if (flagValues != null)
        {
            flagValues.Clear();
            flagValues = null;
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
        if (colorValues != null)
        {
            colorValues.Clear();
            colorValues = null;
        }
        if (styleValues != null)
        {
            styleValues.Clear();
            styleValues = null;
        }
        if (linkValues != null)
        {
            linkValues.Clear();
            linkValues = null;
        }

        // The character format is only dropped, since it is not a collection to clear.
        characterFormat = null;

        if (footnoteEntries != null)
        {
            footnoteEntries.Clear();
            footnoteEntries = null;
        }
        if (deferredEntries != null)
        {
            deferredEntries.Clear();
            deferredEntries = null;
        }
        if (fieldCodeBuilder != null)
        {
            fieldCodeBuilder = null;
        }

        // The stacks and lists below follow the same clear-then-null pattern as the dictionaries
        // above.
        if (null != fieldStack)
        {
            fieldStack.Clear();
            fieldStack = null;
        }

        if (null != indexCounts)
        {
            indexCounts.Clear();
            indexCounts = null;
        }

        if (null != levelStack)
        {
            levelStack.Clear();
            levelStack = null;
        }

        if (null != bookmarkPattern)
        {
            bookmarkPattern = null;
        }

        if (null != paragraphs)
        {
            paragraphs.Clear();
            paragraphs = null;
        }

        if (null != nameList)
        {
            nameList.Clear();
            nameList = null;
        }

        if (null != commentStore)
        {
            commentStore = null;
        }

        // These references are set to null without clearing, so a collection also held elsewhere
        // keeps its contents.
        sharedBookmarkStarts = null;
        commentMarks = null;
        commentsById = null;
        resolvedComments = null;
        orphanComments = null;
        commentStack = null;
        namespaceUris = null;
        nameStack = null;
        breaks = null;
    }

    /// <summary>
    /// The paragraph always receives the item first; adding it to the field range is an extra step,
    /// not a replacement.
    /// </summary>
    private void AppendItem(ParagraphBase item, IParagraph paragraph)
    {
        paragraph.Items.Add(item);

        // The item joins the open field's range only when a field is on the stack, that field is
        // not a range field, is neither the item nor its owner, and is not an embed, link or
        // hyperlink field; for example, text added while a hyperlink field is on top goes into the
        // paragraph only.
        if (CurrentField != null &&
            CurrentField.IsFieldRange == false &&
            CurrentField.Owner != item &&
            CurrentField != item &&
            CurrentField.Type != FieldType.FieldEmbed &&
            CurrentField.Type != FieldType.FieldLink &&
            CurrentField.Type != FieldType.FieldHyperlink)
        {
            // Keeps the field's range in step with the paragraph items that follow its start.
            AddToFieldRange(item);
        }
    }
}
