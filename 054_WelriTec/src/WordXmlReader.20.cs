/*
 * Holds the state for reading XML into a WelriTec.Document. That state is the XmlReader and a part
 * source, lookup tables for styles, fonts, pictures, bookmarks, permissions and comments, and
 * stacks for nested character formats, fields and comments. Most collections are built by property
 * getters on first use, and two getters also start reading when they are first used. Dispose
 * releases the part source and the XmlReader, then lets go of the collections. AddParagraph2
 * appends an item to a paragraph and, while a field is open, may also hand the item to
 * AppendToRange.
 */
using System;
using System.Text;

internal partial class WordXmlReader : IDisposable {
    /// <summary>
    /// ASCII record-separator control character (U+001E), declared beside the ASCII unit-separator
    /// (U+001F) constant that follows.
    /// </summary>
    private const char recordSeparator = '\u001E';
    private const char unitSeparator = '\u001F';
    /// <summary>
    /// Owned by this reader: Dispose calls its Dispose and then clears the reference.
    /// </summary>
    private ContentWriter2 parts;
    /// <summary>
    /// Closed and set to null by Dispose.
    /// </summary>
    private System.Xml.XmlReader reader;
    /// <summary>
    /// ListStyleNames and StyleNameIds read straight from this document, so it must be assigned
    /// before either property is used or a NullReferenceException follows.
    /// </summary>
    private WelriTec.Document document;
    private string currentText;
    private string currentName;
    private DateTime lastModified;
    private string minorFont;
    private bool hasRowContext;
    private bool cellRevisionsEnabled;
    private bool hasContent;
    private bool InFormatRevision;
    private float lastPageWidth;
    private string elementPrefix;
    private System.Collections.Generic.Dictionary<string, string> styleAliases;
    private System.Collections.Generic.Dictionary<string, string> baseStyleNames;
    /// <summary>
    /// Backing field of the FieldData property and created by that getter on first access.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry> Entries;
    private System.Collections.Generic.Dictionary<string, bool> boolFlags;
    private System.Collections.Generic.Dictionary<string, WelriTec.BookmarkStart> bookmarkStarts;
    private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry>> nestedFieldData;
    private System.Collections.Generic.Dictionary<string, WelriTec.Fields.DocPicture> pictures;
    private System.Collections.Generic.Dictionary<string, string> fontNames;
    private System.Collections.Generic.Dictionary<string, string> colorNames;
    private System.Collections.Generic.Dictionary<string, string> styleMap;
    private System.Collections.Generic.Dictionary<string, string> imageIds;
    private System.Collections.Generic.List<string> textRuns;
    private WelriTec.Formatting.CharacterFormat characterFormat;
    private System.Collections.Generic.Stack<WelriTec.Formatting.CharacterFormat> characterFormatStack;
    private bool isHidden;
    private bool isLegacyMode;
    private System.Collections.Generic.List<System.Collections.DictionaryEntry> fieldEntries;
    private System.Collections.Generic.List<System.Collections.DictionaryEntry> bookmarkEntries;
    private bool fieldActive;
    private WelriTec.Documents.FieldCharType fieldCharType;
    private bool isDeleted;
    private System.Text.StringBuilder textBuffer;
    private System.Collections.Generic.Stack<WelriTec.Fields.Field> fieldStack;
    private WelriTec.Documents.Converters.TrackChangeType trackChangeType;
    /// <summary>
    /// Unlike bookmarkStarts, which sits behind the Bookmarks property, this dictionary is created
    /// by the constructor.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, WelriTec.BookmarkStart> bookmarkStarts2;
    private System.Collections.Generic.Dictionary<string, WelriTec.PermissionStart> permissionStarts;
    private System.Collections.Generic.Dictionary<string, WelriTec.PermissionEnd> permissionEnds;
    private System.Collections.Generic.List<WelriTec.Documents.CommentMark> commentMarks;
    private System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment> comments;
    private System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment> commentIndex;
    private System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment> commentAnchors;
    private System.Collections.Generic.Stack<WelriTec.Fields.Comment> commentStack;

    /// <summary>
    /// Set to -1 by the constructor, not left at 0.
    /// </summary>
    private int cellCount;

    private int gridColumn;
    private System.Collections.Generic.Dictionary<string, int> fieldIndexes;
    private System.Collections.Generic.Stack<int> pendingIds;
    private float pendingSpacing;
    private bool pendingFlag;
    private bool hasThemeFonts;
    private bool hasEmbeddedFlag;
    private string currentStyle;
    private bool hasSectionCount;
    private string excludedNames;
    private bool gutterAtTop;
    private bool compatibilityMode;
    private bool isFlatXml;
    private System.Text.RegularExpressions.Regex bookmarkPattern;
    private System.Collections.Generic.List<WelriTec.Documents.Paragraph> paragraphs;
    private System.Collections.Generic.Dictionary<string, string> attributeNames;
    private string currentPrefix;
    private System.Collections.Generic.Stack<string> nameStack;
    private System.Collections.Generic.List<string> pendingNames;
    private System.Collections.Generic.List<WelriTec.Break> breaks;
    private ListWriter commentStore;
    private System.Collections.Generic.Stack<ParagraphFrame> revisionStack;
    private bool hasOpenField;
    /// <summary>
    /// Like most getters below, this creates its collection the first time it is read, so the
    /// backing field stays null until then. Code that uses the field directly rather than the
    /// property must allow for null.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, int> FieldIndexes { get { if (fieldIndexes == null) { fieldIndexes = new System.Collections.Generic.Dictionary<string, int>(); } return fieldIndexes; } }
    /// <summary>
    /// Unlike the other lazy getters, this does not create the dictionary itself. When the field is
    /// null it calls ReadBodyPart and then returns whatever comments holds, which is still null if
    /// that call did not assign it.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment> Comments { get { if (comments == null) { ReadBodyPart(); } return comments; } }
    internal System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment> CommentIndex { get { if (commentIndex == null) { commentIndex = new System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment>(); } return commentIndex; } }
    internal System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment> CommentAnchors { get { if (commentAnchors == null) { commentAnchors = new System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment>(); } return commentAnchors; } }
    internal System.Collections.Generic.Stack<WelriTec.Fields.Comment> CommentStack { get { if (commentStack == null) { commentStack = new System.Collections.Generic.Stack<WelriTec.Fields.Comment>(); } return commentStack; } }
    internal ListWriter GetListWriter { get { if (commentStore == null) { commentStore = new ListWriter(); } return commentStore; } }
    private System.Collections.Generic.Stack<int> PendingIds { get { if (pendingIds == null) { pendingIds = new System.Collections.Generic.Stack<int>(); } return pendingIds; } }
    /// <summary>
    /// Returns null when the stack is missing or empty instead of letting Peek throw, and never
    /// creates the stack.
    /// </summary>
    private WelriTec.Fields.Comment CurrentComment { get { if (commentStack != null && commentStack.Count > 0) { return commentStack.Peek(); } return null; } }
    private System.Collections.Generic.Stack<WelriTec.Fields.Field> FieldStack { get { if (fieldStack == null) { fieldStack = new System.Collections.Generic.Stack<WelriTec.Fields.Field>(); } return fieldStack; } }
    /// <summary>
    /// Null means no field is open; AddParagraph2 relies on this to skip range handling, and the
    /// getter never creates the stack.
    /// </summary>
    private WelriTec.Fields.Field CurrentField { get { if (fieldStack != null && fieldStack.Count > 0) { return fieldStack.Peek(); } return null; } }
    /// <summary>
    /// Reading starts for an empty list as well as a null one. Each access that finds zero entries
    /// replaces the list with a new one and calls ReadNotes(true) again, and the list is assigned
    /// before that call runs.
    /// </summary>
    private System.Collections.Generic.List<System.Collections.DictionaryEntry> FieldEntries { get { if (fieldEntries == null || fieldEntries.Count == 0) { fieldEntries = new System.Collections.Generic.List<System.Collections.DictionaryEntry>(); ReadNotes(true); } return fieldEntries; } }
    /// <summary>
    /// Reads only once: the list is created before ReadNotes(false) runs, so later accesses return
    /// it unchanged even if it is still empty.
    /// </summary>
    private System.Collections.Generic.List<System.Collections.DictionaryEntry> BookmarkEntries { get { if (bookmarkEntries == null) { bookmarkEntries = new System.Collections.Generic.List<System.Collections.DictionaryEntry>(); ReadNotes(false); } return bookmarkEntries; } }
    private System.Collections.Generic.Dictionary<string, string> StyleMap { get { if (styleMap == null) { styleMap = new System.Collections.Generic.Dictionary<string, string>(); } return styleMap; } }
    /// <summary>
    /// Not cached here; every access goes through document.ListStyles.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> ListStyleNames { get { return document.ListStyles.ListStyleNames; } }
    private System.Collections.Generic.Dictionary<string, string> FontNames { get { if (fontNames == null) { fontNames = new System.Collections.Generic.Dictionary<string, string>(); } return fontNames; } }
    internal System.Collections.Generic.Dictionary<string, WelriTec.Fields.DocPicture> Pictures { get { if (pictures == null) { pictures = new System.Collections.Generic.Dictionary<string, WelriTec.Fields.DocPicture>(); } return pictures; } }
    /// <summary>
    /// Lazily creates the Entries dictionary that backs this property.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry> FieldData { get { if (Entries == null) { Entries = new System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry>(); } return Entries; } }
    private System.Collections.Generic.List<string> TextRuns { get { if (textRuns == null) { textRuns = new System.Collections.Generic.List<string>(); } return textRuns; } }
    private System.Collections.Generic.Dictionary<string, bool> BoolFlags { get { if (boolFlags == null) { boolFlags = new System.Collections.Generic.Dictionary<string, bool>(); } return boolFlags; } }
    private System.Collections.Generic.Dictionary<string, WelriTec.BookmarkStart> Bookmarks { get { if (bookmarkStarts == null) { bookmarkStarts = new System.Collections.Generic.Dictionary<string, WelriTec.BookmarkStart>(); } return bookmarkStarts; } }
    private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry>> NestedFieldData { get { if (nestedFieldData == null) { nestedFieldData = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry>>(); } return nestedFieldData; } }
    /// <summary>
    /// Backed by the baseStyleNames field, which this getter creates on first use.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> ReplacementMap { get { if (baseStyleNames == null) { baseStyleNames = new System.Collections.Generic.Dictionary<string, string>(); } return baseStyleNames; } }
    /// <summary>
    /// Delegates to the document, so it shares the document's dictionary rather than keeping its
    /// own.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> StyleNameIds { get { return document.StyleNameIds; } }
    private System.Collections.Generic.Dictionary<string, string> StyleAliases { get { if (styleAliases == null) { styleAliases = new System.Collections.Generic.Dictionary<string, string>(); } return styleAliases; } }
    /// <summary>
    /// Creates only the collections that have no lazy getter. The string fields start as empty
    /// strings rather than null, so they can be compared or joined before they are set, and
    /// compatibilityMode starts true.
    /// </summary>
    public WordXmlReader() {
        elementPrefix = string.Empty;
        characterFormatStack = new System.Collections.Generic.Stack<WelriTec.Formatting.CharacterFormat>();
        textBuffer = new System.Text.StringBuilder();
        bookmarkStarts2 = new System.Collections.Generic.Dictionary<string, WelriTec.BookmarkStart>();
        permissionStarts = new System.Collections.Generic.Dictionary<string, WelriTec.PermissionStart>();
        permissionEnds = new System.Collections.Generic.Dictionary<string, WelriTec.PermissionEnd>();
        commentMarks = new System.Collections.Generic.List<WelriTec.Documents.CommentMark>();
        cellCount = -1;
        currentStyle = string.Empty;
        excludedNames = string.Empty;
        compatibilityMode = true;
        // The pattern text comes at run time from BookmarkStart.b applied to the literal and 7,
        // and the regex is built once per reader instance.
        bookmarkPattern = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("Ꮿ㜿‱ༀ€⽀㼂㬃", 7));
        paragraphs = new System.Collections.Generic.List<WelriTec.Documents.Paragraph>();
        currentPrefix = string.Empty;
        nameStack = new System.Collections.Generic.Stack<string>();
        pendingNames = new System.Collections.Generic.List<string>();
        breaks = new System.Collections.Generic.List<WelriTec.Break>();
    }
    /// <summary>
    /// Releases the part source and the XmlReader first, then clears and drops each collection.
    /// Lazy backing fields end up null, so a property read after Dispose builds a fresh empty
    /// collection.
    /// </summary>
    public void Dispose() {
        if (parts != null) {
            parts.Dispose();
            parts = null;
        }
        if (reader != null) {
            reader.Close();
            reader = null;
        }
        if (styleAliases != null) {
            styleAliases.Clear();
            styleAliases = null;
        }
        if (baseStyleNames != null) {
            baseStyleNames.Clear();
            baseStyleNames = null;
        }
        if (Entries != null) {
            Entries.Clear();
            Entries = null;
        }
        if (boolFlags != null) {
            boolFlags.Clear();
            boolFlags = null;
        }
        if (bookmarkStarts != null) {
            bookmarkStarts.Clear();
            bookmarkStarts = null;
        }
        if (nestedFieldData != null) {
            nestedFieldData.Clear();
            nestedFieldData = null;
        }
        if (pictures != null) {
            pictures.Clear();
            pictures = null;
        }
        if (fontNames != null) {
            fontNames.Clear();
            fontNames = null;
        }
        if (styleMap != null) {
            styleMap.Clear();
            styleMap = null;
        }
        if (imageIds != null) {
            imageIds.Clear();
            imageIds = null;
        }
        // characterFormat, textBuffer, bookmarkPattern and commentStore are only dropped; nothing
        // is cleared on them.
        if (characterFormat != null) {
            characterFormat = null;
        }
        if (fieldEntries != null) {
            fieldEntries.Clear();
            fieldEntries = null;
        }
        if (bookmarkEntries != null) {
            bookmarkEntries.Clear();
            bookmarkEntries = null;
        }
        if (textBuffer != null) {
            textBuffer = null;
        }
        if (fieldStack != null) {
            fieldStack.Clear();
            fieldStack = null;
        }
        if (fieldIndexes != null) {
            fieldIndexes.Clear();
            fieldIndexes = null;
        }
        if (pendingIds != null) {
            pendingIds.Clear();
            pendingIds = null;
        }
        if (bookmarkPattern != null) {
            bookmarkPattern = null;
        }
        if (paragraphs != null) {
            paragraphs.Clear();
            paragraphs = null;
        }
        if (pendingNames != null) {
            pendingNames.Clear();
            pendingNames = null;
        }
        if (commentStore != null) {
            commentStore = null;
        }
        // These are set to null without Clear, so any other code holding the same instances keeps
        // their contents.
        bookmarkStarts2 = null;
        commentMarks = null;
        comments = null;
        commentIndex = null;
        commentAnchors = null;
        commentStack = null;
        attributeNames = null;
        nameStack = null;
        breaks = null;
    }
    /// <summary>
    /// Adds item to the paragraph, then decides whether the innermost open field should also take
    /// it into its range. Nothing more happens when no field is open, or when that field is a field
    /// range. The same holds when the item is the field itself or the field's owner, and for embed,
    /// link and hyperlink fields.
    /// </summary>
    private void AddParagraph2(WelriTec.Fields.ParagraphBase item, WelriTec.Interface.IParagraph paragraph) {
        paragraph.Items.Add(item);

        // Only the top of the field stack is checked, so with nested fields the item goes to the
        // innermost one and no outer field.
        WelriTec.Fields.Field field = CurrentField;
        if (field == null || field.IsFieldRange) {
            return;
        }
        // Skipping the field itself and its owner keeps a field from being passed to AppendToRange
        // as part of its own range.
        if (field.Owner == item || field == item) {
            return;
        }
        if (field.Type == WelriTec.FieldType.FieldEmbed || field.Type == WelriTec.FieldType.FieldLink || field.Type == WelriTec.FieldType.FieldHyperlink) {
            return;
        }
        // Runs after Items.Add, so the item is already in the paragraph when the field's range
        // receives it.
        AppendToRange(item);
    }
}
