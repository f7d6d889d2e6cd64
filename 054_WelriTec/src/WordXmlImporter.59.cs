/*
 * Holds the per-import state of an importer that reads a zipped XML package through an XmlReader
 * into a WelriTec Document, and releases that state in Dispose. Most collections are created on
 * first use by small getters, so other members should reach them through the getters rather than
 * the raw fields. A few getters instead trigger reads of package parts (ReadPartStream,
 * ReadNotesPart) to fill their collections. The constructor creates the collections that parsing
 * needs from the start. CollectParagraphItem ties paragraph building to the open-field stack, so
 * items added while a field is open also join that field's range.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// ASCII record-separator and unit-separator control characters, usable as delimiters that
    /// cannot clash with ordinary document text.
    /// </summary>
    private const char RecordSeparator = '\u001e';

    private const char UnitSeparator = '\u001F';

    /// <summary>
    /// The opened package; Dispose disposes it before closing the reader, and sets both to null so
    /// that a second Dispose call does nothing.
    /// </summary>
    private ZipArchive Package;

    private XmlReader xmlReader = null;

    private Document document = null;

    private string PendingTag;

    private string LastStyle;

    private DateTime LastModified;

    private string CurrentStyleName;

    private bool IsInField = false;

    private bool IsInHyperlink = false;

    private bool IsInTable = false;

    private bool IsFirstRun = false;

    private float FontScale = 0f;

    private string BufferedText;

    private Dictionary<string, string> StyleIdMap = null;

    private Dictionary<string, string> ParagraphStyleMap = null;

    private Dictionary<string, DictionaryEntry> attributeEntries = null;

    private Dictionary<string, bool> ElementFlags = null;

    private Dictionary<string, BookmarkStart> BookmarkStarts = null;

    private Dictionary<string, Dictionary<string, DictionaryEntry>> NestedAttributes = null;

    private Dictionary<string, DocPicture> Pictures = null;

    private Dictionary<string, string> StyleNames = null;

    private Dictionary<string, string> FontMap = null;

    private Dictionary<string, string> StyleIdLookup = null;

    private Dictionary<string, string> ShapeMap = null;

    private List<string> ParagraphTexts = null;

    private CharacterFormat characterFormat;

    /// <summary>
    /// Saved character formats, pushed and popped as nested formatting scopes open and close.
    /// </summary>
    private Stack<CharacterFormat> FormatStack;

    private bool IsCellOpen;

    private bool IsRowOpen;

    private List<DictionaryEntry> PendingEntries;

    private List<DictionaryEntry> SavedEntries;

    private bool inField;

    private FieldCharType FieldState;

    private bool HasFieldSeparator;

    private StringBuilder TextBuilder;

    /// <summary>
    /// Fields currently open, innermost on top; GetCurrentField and CollectParagraphItem read only
    /// the top entry.
    /// </summary>
    private Stack<Field> FieldStack;

    private ParseMode ReaderStateHolder;

    private Dictionary<string, BookmarkStart> BookmarkMap;

    private Dictionary<string, PermissionStart> PermissionStarts;

    private Dictionary<string, PermissionEnd> PermissionEnds;

    private List<CommentMark> CommentMarks;

    private Dictionary<string, Comment> CommentsById;

    private Dictionary<string, Comment> CommentsByRef;

    private Dictionary<string, Comment> CommentsByName;

    private Stack<Comment> CommentStack;

    /// <summary>
    /// Starts at -1, meaning no list level has been entered yet; a valid level is zero or more.
    /// </summary>
    private int ListLevel;

    private int TableDepth;

    private Dictionary<string, int> IntIdMap;

    private Stack<int> IntStack;

    private float Scale;

    private bool IsPreserveSpace;

    private bool IsHidden;

    private bool IsTrimmed;

    private string PreviousText;

    private bool IsDeleted;

    private string LastText;

    private bool IsFirstParagraph;

    private bool ShouldEmitBreak;

    private bool IsSectionBreak;

    /// <summary>
    /// Built once in the constructor from a string decoded with BookmarkStart.DecodeString using
    /// key 15.
    /// </summary>
    private Regex Pattern;

    private List<Paragraph> Paragraphs;

    private Dictionary<string, string> attributeNames;

    private string currentNamespace;

    private Stack<string> ElementStack;

    private List<string> NameList;

    private List<Break> Breaks;

    private CommentRegistry Exporter;

    private Stack<CloneableWrapper> SpanStack;

    private bool IsCompleted;

    internal Dictionary<string, int> GetIntIdMap()
    {
        if (IntIdMap == null)
        {
            IntIdMap = new Dictionary<string, int>();
        }
        return IntIdMap;
    }

    /// <summary>
    /// Unlike the neighbouring getters, this one does not create the dictionary itself: a null
    /// field triggers ReadPartStream, and the caller gets whatever that call leaves in
    /// CommentsById.
    /// </summary>
    internal Dictionary<string, Comment> GetCommentsById()
    {
        if (CommentsById == null)
        {
            ReadPartStream();
        }
        return CommentsById;
    }

    internal Dictionary<string, Comment> GetCommentsByRef()
    {
        if (CommentsByRef == null)
        {
            CommentsByRef = new Dictionary<string, Comment>();
        }
        return CommentsByRef;
    }

    internal Dictionary<string, Comment> GetCommentsByName()
    {
        if (CommentsByName == null)
        {
            CommentsByName = new Dictionary<string, Comment>();
        }
        return CommentsByName;
    }

    internal Stack<Comment> GetCommentStack()
    {
        if (CommentStack == null)
        {
            CommentStack = new Stack<Comment>();
        }
        return CommentStack;
    }

    internal CommentRegistry GetExporterState()
    {
        if (Exporter == null)
        {
            Exporter = new CommentRegistry();
        }
        return Exporter;
    }

    private Stack<int> GetIntStack()
    {
        if (IntStack == null)
        {
            IntStack = new Stack<int>();
        }
        return IntStack;
    }

    /// <summary>
    /// Returns null, rather than throwing, when no comment is open or the stack has not been
    /// created yet, so callers can test for an open comment without first creating the stack.
    /// </summary>
    private Comment GetCurrentComment()
    {
        if (CommentStack == null || CommentStack.Count <= 0)
        {
            return null;
        }
        return CommentStack.Peek();
    }

    private Stack<Field> GetFieldStack()
    {
        if (FieldStack == null)
        {
            FieldStack = new Stack<Field>();
        }
        return FieldStack;
    }

    /// <summary>
    /// Same pattern as GetCurrentComment: null means no field is open, whether the stack is empty
    /// or was never created.
    /// </summary>
    private Field GetCurrentField()
    {
        if (FieldStack == null || FieldStack.Count <= 0)
        {
            return null;
        }
        return FieldStack.Peek();
    }

    /// <summary>
    /// An empty list counts the same as a missing one: each call made while the list is still empty
    /// replaces it with a fresh list and calls ReadNotesPart(true) again.
    /// </summary>
    private List<DictionaryEntry> GetPendingEntries()
    {
        if (PendingEntries == null || PendingEntries.Count == 0)
        {
            PendingEntries = new List<DictionaryEntry>();
            ReadNotesPart(true);
        }
        return PendingEntries;
    }

    /// <summary>
    /// Only a null list triggers ReadNotesPart(false), so once created the list is kept even when
    /// it stays empty.
    /// </summary>
    private List<DictionaryEntry> GetSavedEntries()
    {
        if (SavedEntries == null)
        {
            SavedEntries = new List<DictionaryEntry>();
            ReadNotesPart(false);
        }
        return SavedEntries;
    }

    private Dictionary<string, string> GetStyleNameIds()
    {
        if (StyleIdLookup == null)
        {
            StyleIdLookup = new Dictionary<string, string>();
        }
        return StyleIdLookup;
    }

    /// <summary>
    /// Not lazily created: it returns the document's own list-style name table, so document must
    /// already be set, and changes made to the result change the document.
    /// </summary>
    private Dictionary<string, string> GetListStyleNames()
    {
        Dictionary<string, string> listStyleNames = document.ListStyles.ListStyleNames;
        return listStyleNames;
    }

    private Dictionary<string, string> GetStyleNameMap()
    {
        if (StyleNames == null)
        {
            StyleNames = new Dictionary<string, string>();
        }
        return StyleNames;
    }

    internal Dictionary<string, DocPicture> GetPictureMap()
    {
        if (Pictures == null)
        {
            Pictures = new Dictionary<string, DocPicture>();
        }
        return Pictures;
    }

    internal Dictionary<string, DictionaryEntry> GetFieldEntryMap()
    {
        if (attributeEntries == null)
        {
            attributeEntries = new Dictionary<string, DictionaryEntry>();
        }
        return attributeEntries;
    }

    private List<string> GetParagraphTexts()
    {
        if (ParagraphTexts == null)
        {
            ParagraphTexts = new List<string>();
        }
        return ParagraphTexts;
    }

    private Dictionary<string, bool> GetElementFlagMap()
    {
        if (ElementFlags == null)
        {
            ElementFlags = new Dictionary<string, bool>();
        }
        return ElementFlags;
    }

    private Dictionary<string, BookmarkStart> GetBookmarkMap()
    {
        if (BookmarkStarts == null)
        {
            BookmarkStarts = new Dictionary<string, BookmarkStart>();
        }
        return BookmarkStarts;
    }

    private Dictionary<string, Dictionary<string, DictionaryEntry>> GetNestedAttributeMap()
    {
        if (NestedAttributes == null)
        {
            NestedAttributes = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
        }
        return NestedAttributes;
    }

    private Dictionary<string, string> GetParagraphStyleMap()
    {
        if (ParagraphStyleMap == null)
        {
            ParagraphStyleMap = new Dictionary<string, string>();
        }
        return ParagraphStyleMap;
    }

    /// <summary>
    /// Despite its name, this returns the document's StyleNameIds dictionary and requires document
    /// to be set; the StyleIdMap field is what GetAttributeMap returns.
    /// </summary>
    private Dictionary<string, string> GetStyleIdMap()
    {
        Dictionary<string, string> styleNameIds = document.StyleNameIds;
        return styleNameIds;
    }

    private Dictionary<string, string> GetAttributeMap()
    {
        if (StyleIdMap == null)
        {
            StyleIdMap = new Dictionary<string, string>();
        }
        return StyleIdMap;
    }

    /// <summary>
    /// The key 15 is passed only to the decode call that builds Pattern.
    /// </summary>
    public WordXmlImporter()
    {
        int key = 15;
        BufferedText = string.Empty;
        FormatStack = new Stack<CharacterFormat>();
        TextBuilder = new StringBuilder();
        BookmarkMap = new Dictionary<string, BookmarkStart>();
        PermissionStarts = new Dictionary<string, PermissionStart>();
        PermissionEnds = new Dictionary<string, PermissionEnd>();
        CommentMarks = new List<CommentMark>();
        ListLevel = -1;
        PreviousText = string.Empty;
        LastText = string.Empty;
        // Starts true, so the first break opportunity is emitted unless parsing clears the flag
        // first.
        ShouldEmitBreak = true;
        Pattern = new Regex(BookmarkStart.DecodeString(string.Empty, key));
        Paragraphs = new List<Paragraph>();
        currentNamespace = string.Empty;
        ElementStack = new Stack<string>();
        NameList = new List<string>();
        Breaks = new List<Break>();
    }

    /// <summary>
    /// Clears each collection before dropping the reference, then nulls the fields it does not
    /// clear. After this, the lazy getters would build new empty collections, but fields created
    /// only in the constructor, such as TextBuilder, ElementStack and Breaks, stay null.
    /// </summary>
    public void Dispose()
    {
        if (Package != null)
        {
            Package.Dispose();
            Package = null;
        }
        if (xmlReader != null)
        {
            xmlReader.Close();
            xmlReader = null;
        }
        if (StyleIdMap != null)
        {
            StyleIdMap.Clear();
            StyleIdMap = null;
        }
        if (ParagraphStyleMap != null)
        {
            ParagraphStyleMap.Clear();
            ParagraphStyleMap = null;
        }
        if (attributeEntries != null)
        {
            attributeEntries.Clear();
            attributeEntries = null;
        }
        if (ElementFlags != null)
        {
            ElementFlags.Clear();
            ElementFlags = null;
        }
        if (BookmarkStarts != null)
        {
            BookmarkStarts.Clear();
            BookmarkStarts = null;
        }
        if (NestedAttributes != null)
        {
            NestedAttributes.Clear();
            NestedAttributes = null;
        }
        if (Pictures != null)
        {
            Pictures.Clear();
            Pictures = null;
        }
        if (StyleNames != null)
        {
            StyleNames.Clear();
            StyleNames = null;
        }
        if (StyleIdLookup != null)
        {
            StyleIdLookup.Clear();
            StyleIdLookup = null;
        }
        if (ShapeMap != null)
        {
            ShapeMap.Clear();
            ShapeMap = null;
        }
        characterFormat = null;
        if (PendingEntries != null)
        {
            PendingEntries.Clear();
            PendingEntries = null;
        }
        if (SavedEntries != null)
        {
            SavedEntries.Clear();
            SavedEntries = null;
        }
        TextBuilder = null;
        if (FieldStack != null)
        {
            FieldStack.Clear();
            FieldStack = null;
        }
        if (IntIdMap != null)
        {
            IntIdMap.Clear();
            IntIdMap = null;
        }
        if (IntStack != null)
        {
            IntStack.Clear();
            IntStack = null;
        }
        Pattern = null;
        if (Paragraphs != null)
        {
            Paragraphs.Clear();
            Paragraphs = null;
        }
        if (NameList != null)
        {
            NameList.Clear();
            NameList = null;
        }
        Exporter = null;
        BookmarkMap = null;
        CommentMarks = null;
        CommentsById = null;
        CommentsByRef = null;
        CommentsByName = null;
        CommentStack = null;
        attributeNames = null;
        ElementStack = null;
        Breaks = null;
    }

    /// <summary>
    /// Adds the item to the paragraph in every case, then also records it in the innermost open
    /// field's range when that field collects content. For example, a run added while a plain field
    /// is on top of FieldStack goes to both the paragraph and AddToRange; the same run added inside
    /// a hyperlink field, or with no field open, goes to the paragraph only.
    /// </summary>
    private void CollectParagraphItem(ParagraphBase item, IParagraph paragraph)
    {
        // The paragraph gets the item first, whether or not range tracking applies afterwards.
        paragraph.Items.Add(item);
        Field field = GetCurrentField();
        // Skipped cases: no open field; a field that is itself a range; the item being the field
        // or the field's owner, which stops a field from listing itself; and embed, link and
        // hyperlink fields, whose content is not added to the range here.
        if (field == null
            || field.IsFieldRange
            || ReferenceEquals(field.Owner, item)
            || ReferenceEquals(field, item)
            || field.Type == FieldType.FieldEmbed
            || field.Type == FieldType.FieldLink
            || field.Type == FieldType.FieldHyperlink)
        {
            return;
        }
        // Reached only when the top field is an ordinary open field and the item is separate from
        // it.
        AddToRange(item);
    }
}
