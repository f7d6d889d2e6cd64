/*
 * Holds the state of a writer that builds a package archive and writes its parts through an
 * XmlWriter. That state is one archive created up front, fixed one-character strings, counters,
 * option flags and many lookup tables keyed by part, name or id. Almost every collection is
 * created lazily by its own getter: the first call allocates it, and later calls return that same
 * instance, so any code going through a getter shares one table. Several getters return a field
 * whose name differs from the getter's, so trace data by the field rather than the method name.
 * The boolean options are exposed through plain get/set method pairs that do no checking.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class DocxWriter : IDisposable
{
    #region Fields

    internal const char CarriageReturn = '\r';
    internal const char LineFeed = '\n';
    private static readonly char[] HexDigits;
    /// <summary>
    /// Each of these three is a one-character string converted from a char: a backslash, a double
    /// quote and the NUL character. Being instance fields, they are set when each writer is
    /// constructed.
    /// </summary>
    internal readonly string Separator = Convert.ToString('\\');
    internal readonly string Quote = Convert.ToString('\"');
    internal readonly string stripToken = Convert.ToString('\0');
    private int sequenceNumber = 2;
    private int tableCounter = 1;
    private int shapeCounter = 1024;
    private int nextId = 307;
    private PackageArchive archive = null;
    private Document document = null;
    private XmlWriter xmlWriter;
    private int revisionCounter;
    private int fontCounter;
    private int bookmarkCounter;
    private int nextListId;
    private bool emitVbaProject;
    /// <summary>
    /// emitContentTypes is the field behind GetIndented and SetIndented, not a separate option; it
    /// starts false like writeBom.
    /// </summary>
    private bool writeBom = false;
    private bool emitContentTypes = false;
    private bool exportEnabled = false;
    /// <summary>
    /// Reached through GetListLevelFormats, which creates it on first use; the outer key is an int
    /// and each inner table maps an int to a string.
    /// </summary>
    private Dictionary<int, Dictionary<int, string>> listLevelTexts;
    private Dictionary<string, ImageRecord2> styleParts;
    private bool useCompression;
    private bool embedFonts;
    private bool emitCustomProperties;
    private bool emitCustomXml;
    private Boolean emitRelations = false;
    /// <summary>
    /// Unlike most collections here, endnoteIds and footnoteIds are created at declaration.
    /// GetBookmarkIds returns endnoteIds and GetCommentIds returns footnoteIds, so their null
    /// checks only fire if something resets these fields to null.
    /// </summary>
    private List<int> endnoteIds = new List<int>();
    private List<int> footnoteIds = new List<int>();
    private Dictionary<string, byte[]> binaryParts;
    private Dictionary<string, ImageRecord2> headerParts;
    private Dictionary<string, ImageRecord2> footerParts;
    private Dictionary<string, ImageRecord2> footnoteParts;
    private Dictionary<string, ImageRecord2> endnoteParts;
    private Dictionary<string, Dictionary<string, ImageRecord2>> imageRecordsByPart;
    private Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> headerFooters;
    /// <summary>
    /// These three collections are also created with the object and have no lazy getter in this
    /// class, so they are never null right after construction.
    /// </summary>
    private Dictionary<string, int> bookmarkIds = new Dictionary<string, int>();
    private List<int> pendingIds = new List<int>();
    private List<int> cellGroupBookmarkIds = new List<int>();
    private List<string> fontNames;
    private Stack<Field> fieldStack;
    private Dictionary<string, string> relationshipMap;
    internal Dictionary<string, Stream> streams;
    internal Dictionary<string, Dictionary<string, Stream>> streamsByFolder;
    private List<string> usedNames;
    private Dictionary<string, DictionaryEntry> dictionaryEntries;
    /// <summary>
    /// Despite its name, this int-keyed table is the one GetPageNumberFormats creates and returns.
    /// </summary>
    private Dictionary<int, string> commentIds;
    private Dictionary<string, Comment> comments;
    private Dictionary<int, Footnote> footnotesById;
    private Dictionary<int, Footnote> endnotesById;
    private bool footnoteOptionsWritten;
    private bool endnoteOptionsWritten;
    private bool isFinished;
    private int noteCounter = 2;
    private bool hasNamedParts;
    private Dictionary<string, string> hyperlinkTargets;
    private Dictionary<string, string> bookmarkNames;
    /// <summary>
    /// GetFontNames returns this dictionary, not the fontNames list declared above; the two are
    /// independent collections.
    /// </summary>
    private Dictionary<string, string> fontNames2;
    /// <summary>
    /// Created and returned by GetNestedStrings.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> fieldProperties;
    private Dictionary<string, string> imageRelations;
    private Dictionary<string, string> themeNames;
    private Dictionary<string, string> numberingNames;
    /// <summary>
    /// Created and returned by GetCustomProperties, so custom properties and anything read through
    /// bookmarkValues are the same nested dictionary.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> bookmarkValues;
    private bool emitDocumentProperties;
    private Dictionary<string, Dictionary<string, DictionaryEntry>> listDefinitions;
    private Dictionary<string, string> replacementMap;
    private List<string> listItems;
    private List<string> sectionNames;
    /// <summary>
    /// Starts as an empty string rather than null, so string operations on it work before any image
    /// data is assigned.
    /// </summary>
    private string imageData = string.Empty;
    private int idCounter;
    private string[] paragraphLines;
    private TextRange currentTextRange;
    private bool insideTrackedChange;
    private bool useTrackedWidth;
    private bool emitSettings;
    private int partCount;
    private HeaderFooterType headerFooterType;
    private bool inHeaderFooter;
    private Stack<Field> pendingFieldStack;
    private bool isLinked;
    private bool isPartOpen;
    private int partCounter;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Only the archive is built here. Every lazily created collection stays null until its getter
    /// runs, so reading such a field directly before its getter has been called gives null.
    /// </summary>
    public DocxWriter()
    {
        archive = new PackageArchive();
        // Passes the Normal compression level to the new archive before anything is written to it;
        // the useCompression flag is a separate field and starts false.
        archive.ᜀ(Spire.Compression.CompressionLevel.Normal);
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// The first call creates an empty table keyed by header/footer type, with inner tables keyed
    /// by string. Every later call returns that same table, so entries added by one caller are seen
    /// by all others.
    /// </summary>
    internal Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> GetHeaderFootersByType()
    {
        if (headerFooters == null)
        {
            headerFooters = new Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>>();
        }

        return headerFooters;
    }

    internal List<string> GetSectionNames()
    {
        if (sectionNames == null)
        {
            sectionNames = new List<string>();
        }

        return sectionNames;
    }

    internal List<string> GetListItems()
    {
        if (listItems == null)
        {
            listItems = new List<string>();
        }

        return listItems;
    }

    internal Dictionary<string, Dictionary<string, DictionaryEntry>> GetListDefinitions()
    {
        if (listDefinitions == null)
        {
            listDefinitions = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
        }

        return listDefinitions;
    }

    /// <summary>
    /// Returns bookmarkValues, creating it if needed; the outer key picks an inner string-to-string
    /// table.
    /// </summary>
    internal Dictionary<string, Dictionary<string, string>> GetCustomProperties()
    {
        if (bookmarkValues == null)
        {
            bookmarkValues = new Dictionary<string, Dictionary<string, string>>();
        }

        return bookmarkValues;
    }

    internal Dictionary<string, string> GetNumberingNames()
    {
        if (numberingNames == null)
        {
            numberingNames = new Dictionary<string, string>();
        }

        return numberingNames;
    }

    internal Dictionary<string, string> GetThemeNames()
    {
        if (themeNames == null)
        {
            themeNames = new Dictionary<string, string>();
        }

        return themeNames;
    }

    internal Dictionary<string, string> GetImageRelations()
    {
        if (imageRelations == null)
        {
            imageRelations = new Dictionary<string, string>();
        }

        return imageRelations;
    }

    internal Dictionary<string, string> GetHyperlinkTargets()
    {
        if (hyperlinkTargets == null)
        {
            hyperlinkTargets = new Dictionary<string, string>();
        }

        return hyperlinkTargets;
    }

    internal Dictionary<string, string> GetBookmarkNames()
    {
        if (bookmarkNames == null)
        {
            bookmarkNames = new Dictionary<string, string>();
        }

        return bookmarkNames;
    }

    /// <summary>
    /// Returns fontNames2, creating it on first call.
    /// </summary>
    internal Dictionary<string, string> GetFontNames()
    {
        if (fontNames2 == null)
        {
            fontNames2 = new Dictionary<string, string>();
        }

        return fontNames2;
    }

    /// <summary>
    /// Returns fieldProperties, creating it on first call.
    /// </summary>
    internal Dictionary<string, Dictionary<string, string>> GetNestedStrings()
    {
        if (fieldProperties == null)
        {
            fieldProperties = new Dictionary<string, Dictionary<string, string>>();
        }

        return fieldProperties;
    }

    internal Dictionary<string, Comment> GetComments()
    {
        if (comments == null)
        {
            comments = new Dictionary<string, Comment>();
        }

        return comments;
    }

    /// <summary>
    /// Returns commentIds, creating it on first call; keys are ints and values are strings.
    /// </summary>
    private Dictionary<int, string> GetPageNumberFormats()
    {
        if (commentIds == null)
        {
            commentIds = new Dictionary<int, string>();
        }

        return commentIds;
    }

    /// <summary>
    /// streams is internal, so other code can read the field directly, but it is null until this
    /// getter creates it or something assigns it.
    /// </summary>
    internal Dictionary<string, Stream> GetStreams()
    {
        if (streams == null)
        {
            streams = new Dictionary<string, Stream>();
        }

        return streams;
    }

    /// <summary>
    /// Groups streams by an outer string key; each inner table maps names to streams and is created
    /// by the callers, not here.
    /// </summary>
    internal Dictionary<string, Dictionary<string, Stream>> GetStreamsByFolder()
    {
        if (streamsByFolder == null)
        {
            streamsByFolder = new Dictionary<string, Dictionary<string, Stream>>();
        }

        return streamsByFolder;
    }

    private Dictionary<string, string> GetRelationshipMap()
    {
        if (relationshipMap == null)
        {
            relationshipMap = new Dictionary<string, string>();
        }

        return relationshipMap;
    }

    internal List<string> GetUsedNames()
    {
        if (usedNames == null)
        {
            usedNames = new List<string>();
        }

        return usedNames;
    }

    internal Dictionary<string, DictionaryEntry> GetDictionaryEntries()
    {
        if (dictionaryEntries == null)
        {
            dictionaryEntries = new Dictionary<string, DictionaryEntry>();
        }

        return dictionaryEntries;
    }

    /// <summary>
    /// Returns listLevelTexts, creating it on first call.
    /// </summary>
    private Dictionary<int, Dictionary<int, string>> GetListLevelFormats()
    {
        if (listLevelTexts == null)
        {
            listLevelTexts = new Dictionary<int, Dictionary<int, string>>();
        }

        return listLevelTexts;
    }

    private Dictionary<string, ImageRecord2> GetStyleParts()
    {
        if (styleParts == null)
        {
            styleParts = new Dictionary<string, ImageRecord2>();
        }

        return styleParts;
    }

    /// <summary>
    /// Plain accessors: setting a flag changes nothing until code that reads the field runs.
    /// </summary>
    public bool GetExportEnabled()
    {
        return exportEnabled;
    }

    public void SetExportEnabled(bool value)
    {
        exportEnabled = value;
    }

    public bool GetUseCompression()
    {
        return useCompression;
    }

    public void SetUseCompression(bool value)
    {
        useCompression = value;
    }

    public bool GetEmbedFonts()
    {
        return embedFonts;
    }

    public void SetEmbedFonts(bool value)
    {
        embedFonts = value;
    }

    public bool GetWriteBom()
    {
        return writeBom;
    }

    public void SetWriteBom(bool value)
    {
        writeBom = value;
    }

    /// <summary>
    /// Returns emitContentTypes, the same field SetIndented writes.
    /// </summary>
    public bool GetIndented()
    {
        return emitContentTypes;
    }

    public void SetIndented(bool value)
    {
        emitContentTypes = value;
    }

    /// <summary>
    /// Returns footnoteIds. Because that list is created at declaration, this normally just hands
    /// back the existing list.
    /// </summary>
    private List<int> GetCommentIds()
    {
        if (footnoteIds == null)
        {
            footnoteIds = new List<int>();
        }

        return footnoteIds;
    }

    /// <summary>
    /// Returns endnoteIds, which is likewise created at declaration.
    /// </summary>
    private List<int> GetBookmarkIds()
    {
        if (endnoteIds == null)
        {
            endnoteIds = new List<int>();
        }

        return endnoteIds;
    }

    private Dictionary<string, ImageRecord2> GetHeaderParts()
    {
        if (headerParts == null)
        {
            headerParts = new Dictionary<string, ImageRecord2>();
        }

        return headerParts;
    }

    /// <summary>
    /// Keeps raw byte arrays by string key; the array references are stored as given.
    /// </summary>
    private Dictionary<string, byte[]> GetBinaryParts()
    {
        if (binaryParts == null)
        {
            binaryParts = new Dictionary<string, byte[]>();
        }

        return binaryParts;
    }

    private Dictionary<string, ImageRecord2> GetFooterParts()
    {
        if (footerParts == null)
        {
            footerParts = new Dictionary<string, ImageRecord2>();
        }

        return footerParts;
    }

    private Dictionary<string, ImageRecord2> GetFootnoteParts()
    {
        if (footnoteParts == null)
        {
            footnoteParts = new Dictionary<string, ImageRecord2>();
        }

        return footnoteParts;
    }

    private Dictionary<string, ImageRecord2> GetEndnoteParts()
    {
        if (endnoteParts == null)
        {
            endnoteParts = new Dictionary<string, ImageRecord2>();
        }

        return endnoteParts;
    }

    /// <summary>
    /// Returns footnotesById, creating it on first call; keyed by an int id.
    /// </summary>
    private Dictionary<int, Footnote> GetFootnotes()
    {
        if (footnotesById == null)
        {
            footnotesById = new Dictionary<int, Footnote>();
        }
        return footnotesById;
    }

    /// <summary>
    /// Endnotes are kept as Footnote objects in a separate int-keyed table, so the same id may
    /// appear here and in the footnote table without a clash.
    /// </summary>
    private Dictionary<int, Footnote> GetEndnotes()
    {
        if (endnotesById == null)
        {
            endnotesById = new Dictionary<int, Footnote>();
        }
        return endnotesById;
    }

    /// <summary>
    /// Returns imageRecordsByPart, whose outer key selects an inner table of ImageRecord2 entries.
    /// </summary>
    internal Dictionary<string, Dictionary<string, ImageRecord2>> GetPartsByFolder()
    {
        if (imageRecordsByPart == null)
        {
            imageRecordsByPart = new Dictionary<string, Dictionary<string, ImageRecord2>>();
        }
        return imageRecordsByPart;
    }

    /// <summary>
    /// fieldStack and pendingFieldStack are separate stacks; this getter only ever touches
    /// fieldStack.
    /// </summary>
    private Stack<Field> GetFieldStack()
    {
        if (fieldStack == null)
        {
            fieldStack = new Stack<Field>();
        }
        return fieldStack;
    }

    private Stack<Field> GetPendingFieldStack()
    {
        if (pendingFieldStack == null)
        {
            pendingFieldStack = new Stack<Field>();
        }

        return pendingFieldStack;
    }

    /// <summary>
    /// Reads pendingFieldStack directly instead of through GetPendingFieldStack, so peeking never
    /// allocates the stack. It returns null when the stack has not been created or is empty, and
    /// otherwise returns the top field without removing it.
    /// </summary>
    private Field PeekCurrentField()
    {
        if (pendingFieldStack != null && pendingFieldStack.Count > 0)
        {
            return pendingFieldStack.Peek();
        }

        return null;
    }
    #endregion Properties
}
