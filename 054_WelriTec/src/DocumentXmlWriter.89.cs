/*
 * Holds the shared state for writing a document out as XML into a compound storage container:
 * counters, flags and many collections keyed by names or numeric ids. The constructor creates the
 * storage and sets its compression level. Most collections start out null and are created by an
 * accessor the first time it is called. After that, each accessor returns the same instance, so
 * entries added during one step of writing are visible to every later step that asks for that
 * collection. PeekCurrentField reads the field stack without creating it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Drawing;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Lists;
using WelriTec.Settings;
using System.Collections;
using System.Web;
using System.Xml.Serialization;
using System.Xml;
#pragma warning disable CS0169
#pragma warning disable CS0649


internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// These are compile-time char constants, so they can be used in switch cases and other
    /// constant expressions.
    /// </summary>
    internal const char CarriageReturn = '\r';
    internal const char LineFeed = '\n';
    /// <summary>
    /// These three are per-instance readonly strings, each exactly one character long: a backslash,
    /// a double quote and the NUL character. ignoredCharacters is therefore not an empty string.
    /// </summary>
    internal readonly string SwitchPrefix = '\\'.ToString();
    internal readonly string SwitchQuote = '"'.ToString();
    internal readonly string ignoredCharacters = '\0'.ToString();
    /// <summary>
    /// Created in the constructor, so each writer instance starts with its own storage object.
    /// </summary>
    private CompoundStorage compoundFile;
    private int idCounter;
    private int mediaCounter;
    private XmlWriter xmlWriter;
    private Document document;
    private Dictionary<int, Dictionary<int, string>> NumberingTable;
    /// <summary>
    /// Several counters start at fixed non-zero values: revisionCounter at 2, lineCounter at 1,
    /// noteCounter at 1024, idCounter2 at 307 and noteIndex at 2. Any code reading them before a
    /// change sees these numbers, not zero.
    /// </summary>
    private int revisionCounter = 2;
    private int lineCounter = 1;
    private int mergeCounter;
    private int noteCounter = 1024;
    private int idCounter2 = 307;
    private int nextListId;
    private bool hasBitmap;
    private bool hasHeader;
    private bool hasDocumentPart;
    private bool isExporting;
    private Dictionary<string, ImageData2> Parts;
    private bool isDraft;
    private bool hasDifferentFirstPage;
    private bool hasHeaderFooterFound;
    private bool embedsOle;
    private bool IsSaving;
    /// <summary>
    /// SectionIndexes, ParagraphIndexes, PartIndexes, BookmarkIds and RevisionIds are created here
    /// at declaration. The other collection fields start null and are built on demand by their
    /// accessors.
    /// </summary>
    private List<int> SectionIndexes = new List<int>();
    private List<int> ParagraphIndexes = new List<int>();
    private Dictionary<string, byte[]> binaryParts;
    private Dictionary<string, ImageData2> RelationParts;
    private Dictionary<string, ImageData2> ThemeParts;
    private Dictionary<string, ImageData2> FontParts;
    private Dictionary<string, ImageData2> StyleParts;
    private Dictionary<string, Dictionary<string, ImageData2>> NestedParts;
    private Dictionary<string, int> PartIndexes = new Dictionary<string, int>();
    private List<int> BookmarkIds = new List<int>();
    private List<int> RevisionIds = new List<int>();
    private Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> HeaderFooters;
    private List<string> fontNames;
    private Stack<Field> fieldStack;
    private Dictionary<string, string> RelationTargets;
    internal Dictionary<string, Stream> StreamParts;
    internal Dictionary<string, Dictionary<string, Stream>> NestedStreams;
    private List<string> ImageNames;
    private Dictionary<string, DictionaryEntry> EntryMap;
    private Dictionary<int, string> IdStrings;
    private Dictionary<string, Comment> Comments;
    private Dictionary<int, Footnote> Footnotes;
    private Dictionary<int, Footnote> Endnotes;
    private bool footnotesPending;
    private bool endnotesPending;
    private bool isFinished;
    private int noteIndex = 2;
    private bool hasHyperlink;
    private Dictionary<string, string> ExtensionTypes;
    private Dictionary<string, string> LinkTargets;
    private Dictionary<string, string> PropertyValues;
    private Dictionary<string, Dictionary<string, string>> RelationshipMap;
    private Dictionary<string, string> HeaderValues;
    private Dictionary<string, string> ImageValues;
    private Dictionary<string, string> ChartValues;
    private Dictionary<string, Dictionary<string, string>> ExternalLinks;
    private bool isPending;
    private Dictionary<string, Dictionary<string, DictionaryEntry>> CustomXmlEntries;
    private Dictionary<string, string> ObjectValues;
    private List<string> PendingParts;
    private List<string> tabs;
    private int idCounter3;
    private string imageRelationId = string.Empty;
    private string[] RootNames;
    private TextRange activeRange;
    private bool inTrackedChange;
    private bool isFixedLayout;
    private bool hasSettingsPart;
    private int modificationCount;
    private HeaderFooterType currentHeaderFooterType;
    private bool insideHeaderFooter;
    private Stack<Field> PendingFields;
    private bool IsWriting;
    private bool isBodyWritten;
    private int entryIndex;
    private static readonly char[] HexDigits;

    /// <summary>
    /// The storage is created first, and then lly is called on it with the Normal compression
    /// level. This happens before any other member of the writer can reach the storage.
    /// </summary>
    public DocumentXmlWriter()
    {
        compoundFile = new CompoundStorage();
        compoundFile.lly(Spire.Compression.CompressionLevel.Normal);
    }

    /// <summary>
    /// Lazy accessor: the first call creates the map and later calls return that same map. The
    /// while loop runs at most once, because the assignment inside it makes the condition false.
    /// </summary>
    internal Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> GetHeaderFooterMap()
    {
        while (null == HeaderFooters)
            HeaderFooters = new Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>>();
        return HeaderFooters;
    }

    /// <summary>
    /// Same lazy pattern as the header-footer map. All callers share one tab list per writer.
    /// </summary>
    internal List<string> GetTabs()
    {
        while (null == tabs)
            tabs = new List<string>();

        return tabs;
    }

    /// <summary>
    /// Returns the PendingParts field, creating it on first use. Search for the field name, not the
    /// method name, when tracing where this list is filled.
    /// </summary>
    internal List<string> GetParagraphs()
    {
        if (null == PendingParts)
        {
            PendingParts = new List<string>();
        }

        return PendingParts;
    }

    /// <summary>
    /// Several accessors from here on return fields whose names differ from their own.
    /// GetSectionNotes returns CustomXmlEntries, GetTableCells returns ExternalLinks and
    /// GetImageNames returns ChartValues.
    /// </summary>
    internal Dictionary<string, Dictionary<string, DictionaryEntry>> GetSectionNotes()
    {
        if (null == CustomXmlEntries)
        {
            CustomXmlEntries = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
        }

        return CustomXmlEntries;
    }

    internal Dictionary<string, Dictionary<string, string>> GetTableCells()
    {
        if (null == ExternalLinks)
        {
            ExternalLinks = new Dictionary<string, Dictionary<string, string>>();
        }

        return ExternalLinks;
    }

    internal Dictionary<string, string> GetImageNames()
    {
        if (null == ChartValues)
        {
            ChartValues = new Dictionary<string, string>();
        }

        return ChartValues;
    }

    /// <summary>
    /// Returns ImageValues, creating it on the first call.
    /// </summary>
    internal Dictionary<string, string> GetColors()
    {
        if (null == ImageValues)
        {
            ImageValues = new Dictionary<string, string>();
        }

        return ImageValues;
    }

    /// <summary>
    /// Returns HeaderValues, creating it on the first call.
    /// </summary>
    internal Dictionary<string, string> GetFontNames()
    {
        if (null == HeaderValues)
        {
            HeaderValues = new Dictionary<string, string>();
        }

        return HeaderValues;
    }

    /// <summary>
    /// Returns ExtensionTypes, creating it on the first call.
    /// </summary>
    internal Dictionary<string, string> GetHyperlinkTargets()
    {
        if (null == ExtensionTypes)
        {
            ExtensionTypes = new Dictionary<string, string>();
        }

        return ExtensionTypes;
    }

    /// <summary>
    /// Returns LinkTargets, creating it on the first call.
    /// </summary>
    internal Dictionary<string, string> GetAttributes()
    {
        if (null == LinkTargets)
        {
            LinkTargets = new Dictionary<string, string>();
        }

        return LinkTargets;
    }

    /// <summary>
    /// Returns PropertyValues, creating it on the first call.
    /// </summary>
    internal Dictionary<string, string> GetDocumentProperties()
    {
        if (null == PropertyValues)
        {
            PropertyValues = new Dictionary<string, string>();
        }

        return PropertyValues;
    }

    /// <summary>
    /// Returns RelationshipMap, a map from a string key to an inner string-to-string map. Only the
    /// outer map is created here; inner maps must be added by the caller.
    /// </summary>
    internal Dictionary<string, Dictionary<string, string>> GetParagraphStyles()
    {
        if (null == RelationshipMap)
        {
            RelationshipMap = new Dictionary<string, Dictionary<string, string>>();
        }

        return RelationshipMap;
    }

    internal Dictionary<string, Comment> GetComments()
    {
        if (null == Comments)
        {
            Comments = new Dictionary<string, Comment>();
        }

        return Comments;
    }

    /// <summary>
    /// Private accessor for IdStrings, keyed by int.
    /// </summary>
    private Dictionary<int, string> GetNumberedTexts()
    {
        while (null == IdStrings)
            IdStrings = new Dictionary<int, string>();
        return IdStrings;
    }

    /// <summary>
    /// StreamParts is internal and can also be read directly, where it may still be null. Going
    /// through this accessor guarantees a non-null map.
    /// </summary>
    internal Dictionary<string, Stream> GetStreamsByName()
    {
        while (null == StreamParts)
        {
            StreamParts = new Dictionary<string, Stream>();
        }

        return StreamParts;
    }

    /// <summary>
    /// Only the outer map of NestedStreams is created here. Each inner name-to-stream map has to be
    /// added by the caller before streams can be stored under it.
    /// </summary>
    internal Dictionary<string, Dictionary<string, Stream>> GetNestedStreams()
    {
        if (null == NestedStreams)
        {
            NestedStreams = new Dictionary<string, Dictionary<string, Stream>>();
        }

        return NestedStreams;
    }

    /// <summary>
    /// Returns RelationTargets, creating it on the first call.
    /// </summary>
    private Dictionary<string, string> GetStyleIds()
    {
        while (null == RelationTargets)
        {
            RelationTargets = new Dictionary<string, string>();
        }

        return RelationTargets;
    }

    /// <summary>
    /// Returns the ImageNames list, even though the method is named for bookmarks.
    /// </summary>
    internal List<string> GetBookmarks()
    {
        if (null == ImageNames)
        {
            ImageNames = new List<string>();
        }

        return ImageNames;
    }

    internal Dictionary<string, DictionaryEntry> GetEntryLookup()
    {
        if (null == EntryMap)
        {
            EntryMap = new Dictionary<string, DictionaryEntry>();
        }

        return EntryMap;
    }

    /// <summary>
    /// NumberingTable maps one int key to an inner map from int to string. As with the other nested
    /// maps, only the outer level is created here.
    /// </summary>
    private Dictionary<int, Dictionary<int, string>> GetListLevelFormats()
    {
        if (null == NumberingTable)
        {
            NumberingTable = new Dictionary<int, Dictionary<int, string>>();
        }

        return NumberingTable;
    }

    /// <summary>
    /// Returns the Parts map of ImageData2 values, keyed by string.
    /// </summary>
    private Dictionary<string, ImageData2> GetPartsByName()
    {
        if (null == Parts)
        {
            Parts = new Dictionary<string, ImageData2>();
        }

        return Parts;
    }

    public bool IsExporting
    {
        get { return isExporting; }
        set { isExporting = value; }
    }

    public bool IsDraft
    {
        get { return isDraft; }
        set { isDraft = value; }
    }

    public bool HasDifferentFirstPage
    {
        get { return hasDifferentFirstPage; }
        set { hasDifferentFirstPage = value; }
    }

    public bool HasHeader
    {
        get { return hasHeader; }
        set { hasHeader = value; }
    }

    /// <summary>
    /// IsTitlePage reads and writes the hasDocumentPart field, not a field of its own name.
    /// </summary>
    public bool IsTitlePage
    {
        get { return hasDocumentPart; }
        set { hasDocumentPart = value; }
    }

    /// <summary>
    /// ParagraphIndexes is already created at declaration. This null check only takes effect if the
    /// field is later set to null.
    /// </summary>
    private List<int> GetPositionList()
    {
        while (null == ParagraphIndexes)
            ParagraphIndexes = new List<int>();

        return ParagraphIndexes;
    }

    /// <summary>
    /// Returns SectionIndexes. That list is also created at declaration, so the check guards only
    /// against a later reset to null.
    /// </summary>
    private List<int> GetRowIndexes()
    {
        if (null == SectionIndexes)
        {
            SectionIndexes = new List<int>();
        }

        return SectionIndexes;
    }

    /// <summary>
    /// Returns RelationParts, creating it on the first call.
    /// </summary>
    private Dictionary<string, ImageData2> GetRelationshipsById()
    {
        if (null == RelationParts)
        {
            RelationParts = new Dictionary<string, ImageData2>();
        }

        return RelationParts;
    }

    /// <summary>
    /// Returns binaryParts, a map from string names to raw byte arrays.
    /// </summary>
    private Dictionary<string, byte[]> GetBinaryParts()
    {
        while (null == binaryParts)
            binaryParts = new Dictionary<string, byte[]>();

        return binaryParts;
    }

    /// <summary>
    /// The next three accessors return ThemeParts, FontParts and StyleParts respectively. The
    /// method names differ from these field names.
    /// </summary>
    private Dictionary<string, ImageData2> GetImageParts()
    {
        while (null == ThemeParts)
        {
            ThemeParts = new Dictionary<string, ImageData2>();
        }

        return ThemeParts;
    }

    private Dictionary<string, ImageData2> GetHeaderParts()
    {
        while (null == FontParts)
        {
            FontParts = new Dictionary<string, ImageData2>();
        }

        return FontParts;
    }

    private Dictionary<string, ImageData2> GetFooterParts()
    {
        while (null == StyleParts)
        {
            StyleParts = new Dictionary<string, ImageData2>();
        }

        return StyleParts;
    }

    /// <summary>
    /// Footnotes and Endnotes are separate maps of the same Footnote type, both keyed by int. An
    /// item stored under a number in one does not appear in the other.
    /// </summary>
    private Dictionary<int, Footnote> GetFootnotes()
    {
        if (null == Footnotes)
        {
            Footnotes = new Dictionary<int, Footnote>();
        }

        return Footnotes;
    }

    private Dictionary<int, Footnote> GetEndnotes()
    {
        if (null == Endnotes)
        {
            Endnotes = new Dictionary<int, Footnote>();
        }

        return Endnotes;
    }

    /// <summary>
    /// Only the outer map of NestedParts is created here. The inner maps of ImageData2 values must
    /// be added by the caller.
    /// </summary>
    internal Dictionary<string, Dictionary<string, ImageData2>> GetNestedPartMap()
    {
        while (null == NestedParts)
            NestedParts = new Dictionary<string, Dictionary<string, ImageData2>>();

        return NestedParts;
    }

    /// <summary>
    /// fieldStack is a different stack from PendingFields. Fields pushed here are not seen by
    /// PeekCurrentField.
    /// </summary>
    private Stack<Field> GetFieldStack()
    {
        while (null == fieldStack)
        {
            fieldStack = new Stack<Field>();
        }

        return fieldStack;
    }

    /// <summary>
    /// Returns PendingFields, the same stack that PeekCurrentField reads. For example, pushing
    /// field A and then field B through this accessor makes PeekCurrentField return B.
    /// </summary>
    private Stack<Field> GetShapeStack()
    {
        if (null == PendingFields)
        {
            PendingFields = new Stack<Field>();
        }

        return PendingFields;
    }

    /// <summary>
    /// Unlike the accessors, this never creates the stack. It returns null when the stack does not
    /// exist yet or is empty, and otherwise returns the top field without removing it.
    /// </summary>
    private Field PeekCurrentField()
    {
        if (null == PendingFields)
        {
            return null;
        }

        // Checking Count first keeps Peek from throwing InvalidOperationException on an empty
        // stack. Callers get null instead.
        if (PendingFields.Count <= 0)
        {
            return null;
        }

        return PendingFields.Peek();
    }
}
