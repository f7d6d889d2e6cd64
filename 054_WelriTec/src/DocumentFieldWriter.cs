/*
 * Holds the shared state of a document writer: counters, mode flags and many lookup tables that
 * the other members of this partial class read and update while output is produced. Nearly every
 * collection starts as null and is created on the first read of its property, so a writer that
 * never uses a table never allocates it. After that first read, the property returns the same
 * stored instance, so entries added through it persist for the writer's lifetime. Boolean modes
 * are read through get-only properties and changed only through matching Set methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentFieldWriter : IDisposable
{
    #region Const field

    /// <summary>
    /// Declared as compile-time char constants, so other parts of the class can use them in switch
    /// cases and comparisons without allocating strings.
    /// </summary>
    internal const char CarriageReturn = '\r';
    internal const char LineFeed = '\n';
    /// <summary>
    /// Static and readonly, so one array reference is shared by every writer instance, and the
    /// reference can be assigned only during type initialization.
    /// </summary>
    private static readonly char[] delimiters;

    #endregion

    #region private field
    private OpcPackage2 package;
    /// <summary>
    /// These counters start at 0 from default field initialization, and nothing in this section
    /// changes them.
    /// </summary>
    private int sequenceCounter;
    private int footnoteCounter;
    private int endnoteCounter;
    private int nameCounter;
    /// <summary>
    /// All of these boolean flags start as false until some other member sets them.
    /// </summary>
    private bool headerFooterOpen;
    private bool suppressOutput;
    private bool isInTable;
    private bool isHidden;
    /// <summary>
    /// Backing field for NestedIndexMap; it stays null until that property is first read.
    /// </summary>
    private Dictionary<int, Dictionary<int, string>> nestedIndexMap;
    private Dictionary<string, ImageEntry> imageEntries;
    private bool isListItem;
    private bool isBlockOpen;
    private bool inField;
    private bool inHyperlink;
    private bool inComment;
    private bool inFootnote;
    private bool inEndnote;
    /// <summary>
    /// These dictionary fields are null by default, and the ones with a matching property below are
    /// created lazily by it.
    /// </summary>
    private Dictionary<string, byte[]> imageData;
    private Dictionary<string, ImageEntry> stylesByName;
    private Dictionary<string, ImageEntry> entriesByName;
    private Dictionary<string, ImageEntry> entriesByKey;
    private Dictionary<string, ImageEntry> cachedEntries;
    private Dictionary<string, Dictionary<string, ImageEntry>> scopedEntries;
    private Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> headerFootersByType;
    private List<string> partNames;
    private Stack<Field> fieldStack;
    private Dictionary<string, string> namedValues;
    /// <summary>
    /// These are internal fields and are also exposed through Streams and StreamsByScope; reading a
    /// field directly before its property has run yields null rather than an empty dictionary.
    /// </summary>
    internal Dictionary<string, Stream> embeddedStreams;
    internal Dictionary<string, Dictionary<string, Stream>> nestedStreams;
    private List<string> emittedIds;
    /// <summary>
    /// DictionaryEntry is the non-generic key/value struct from System.Collections, so these tables
    /// hold an object pair for each string key.
    /// </summary>
    private Dictionary<string, DictionaryEntry> fontEntries;
    private Dictionary<string, DictionaryEntry> fieldEntries;
    private Dictionary<string, DictionaryEntry> pendingEntries;
    private Dictionary<string, DictionaryEntry> closedEntries;
    private Dictionary<int, string> indexedNames;
    private Dictionary<string, Comment> commentsById;
    private Dictionary<int, Footnote> footnotes;
    private Dictionary<int, Footnote> endnotes;
    private bool hasComments;
    private bool hasFootnotes;
    private bool hasEndnotes;
    private bool hasHeaders;
    private Dictionary<string, string> hyperlinkTargets;
    private Dictionary<string, string> fieldValues;
    private Dictionary<string, string> stringAttributes;
    private Dictionary<string, Dictionary<string, string>> nestedAttributes;
    private Dictionary<string, string> cssClasses;
    private Dictionary<string, string> cssStyles;
    private Dictionary<string, string> tagNames;
    private Dictionary<string, Dictionary<string, string>> sectionProperties;
    private bool usedStyle;
    private Dictionary<string, Dictionary<string, DictionaryEntry>> entryTables;
    private Dictionary<string, string> fontNames;
    private Dictionary<string, string> imageNames;
    private Dictionary<string, string> linkNames;
    private List<string> headerLines;
    private List<string> footerLines;
    private int listLevel;
    /// <summary>
    /// An array field with no lazy property here, so it is null until assigned elsewhere.
    /// </summary>
    private string[] pageNumberTexts;
    private TextRange startRange;
    private bool inBookmarkName;
    private bool beforeNormalStyle;
    private bool beforeRevision;
    private bool beforeParagraph;
    private bool beforeProperties;
    private int parentLevel;
    /// <summary>
    /// Defaults to the enum's zero value until assigned.
    /// </summary>
    private HeaderFooterType currentHeaderFooterType;
    private bool underlinePageRef;
    private Stack<Field> openFields;
    private bool cellHasNonBidi;
    private bool listOverride;
    private int pageFieldIndex;
    private Dictionary<string, string> groupShapeMap;
    private Paragraph currentParagraph;
    private bool cellParagraphItem;
    private bool isLastString;
    private bool paraByParaTable;
    private List<string> reservedNames;
    private FieldMark currentFieldMark;
    private IDocumentObject lastMovedObject;
    private bool isMove;
    private Comment currentComment;
    /// <summary>
    /// Keyed by Comment instances, so lookups depend on the Equals and GetHashCode that Comment
    /// provides.
    /// </summary>
    private Dictionary<Comment, string> commentKeys;
    private bool beforeRow;
    #endregion

    #region Properties

    /// <summary>
    /// Private lazy accessor; the first read creates an empty list in reservedNames, and later
    /// reads return that same list.
    /// </summary>
    private List<string> ReservedNames
    {
        get
        {
            if (reservedNames == null)
                reservedNames = new List<string>();
            return reservedNames;
        }
    }

    /// <summary>
    /// Two-level map: the outer key is the header/footer type, and each inner dictionary maps a
    /// string key to a HeaderFooter. Callers must create an inner dictionary themselves before
    /// adding to it.
    /// </summary>
    internal Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> HeaderFootersByType
    {
        get
        {
            if (headerFootersByType == null)
                headerFootersByType = new Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>>();
            return headerFootersByType;
        }
    }

    /// <summary>
    /// Like HeaderLines, this creates its list on first access, so callers can Add without a null
    /// check.
    /// </summary>
    internal List<string> FooterLines
    {
        get
        {
            if (footerLines == null)
                footerLines = new List<string>();
            return footerLines;
        }
    }

    internal List<string> HeaderLines
    {
        get
        {
            if (headerLines == null)
                headerLines = new List<string>();
            return headerLines;
        }
    }

    internal Dictionary<string, string> ImageNames
    {
        get
        {
            if (imageNames == null)
                imageNames = new Dictionary<string, string>();
            return imageNames;
        }
    }

    internal Dictionary<string, string> LinkNames
    {
        get
        {
            if (linkNames == null)
                linkNames = new Dictionary<string, string>();
            return linkNames;
        }
    }

    /// <summary>
    /// Nested tables: each string key selects its own dictionary of DictionaryEntry values, and
    /// those inner dictionaries are not created here.
    /// </summary>
    internal Dictionary<string, Dictionary<string, DictionaryEntry>> EntryTables
    {
        get
        {
            if (entryTables == null)
                entryTables = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
            return entryTables;
        }
    }

    /// <summary>
    /// Outer dictionary only; per-key inner dictionaries of string properties must be added by the
    /// caller.
    /// </summary>
    internal Dictionary<string, Dictionary<string, string>> SectionProperties
    {
        get
        {
            if (sectionProperties == null)
                sectionProperties = new Dictionary<string, Dictionary<string, string>>();
            return sectionProperties;
        }
    }

    /// <summary>
    /// Private lazy accessor for the reverse lookup from a Comment object to its string key.
    /// </summary>
    private Dictionary<Comment, string> CommentKeys
    {
        get
        {
            if (commentKeys == null)
                commentKeys = new Dictionary<Comment, string>();
            return commentKeys;
        }
    }

    internal Dictionary<string, string> TagNames
    {
        get
        {
            if (tagNames == null)
                tagNames = new Dictionary<string, string>();
            return tagNames;
        }
    }

    internal Dictionary<string, string> CssStyles
    {
        get
        {
            if (cssStyles == null)
                cssStyles = new Dictionary<string, string>();
            return cssStyles;
        }
    }

    internal Dictionary<string, string> CssClasses
    {
        get
        {
            if (cssClasses == null)
                cssClasses = new Dictionary<string, string>();
            return cssClasses;
        }
    }

    /// <summary>
    /// The same lazy pattern; because the instance is cached, entries added in one pass stay
    /// visible to later readers.
    /// </summary>
    internal Dictionary<string, string> HyperlinkTargets
    {
        get
        {
            if (hyperlinkTargets == null)
                hyperlinkTargets = new Dictionary<string, string>();
            return hyperlinkTargets;
        }
    }

    internal Dictionary<string, string> FieldValues
    {
        get
        {
            if (fieldValues == null)
                fieldValues = new Dictionary<string, string>();
            return fieldValues;
        }
    }

    internal Dictionary<string, string> StringAttributes
    {
        get
        {
            if (stringAttributes == null)
                stringAttributes = new Dictionary<string, string>();
            return stringAttributes;
        }
    }

    internal Dictionary<string, Dictionary<string, string>> NestedAttributes
    {
        get
        {
            if (nestedAttributes == null)
                nestedAttributes = new Dictionary<string, Dictionary<string, string>>();
            return nestedAttributes;
        }
    }

    /// <summary>
    /// Maps string ids to Comment objects; it is created empty on first read.
    /// </summary>
    internal Dictionary<string, Comment> CommentsById
    {
        get
        {
            if (commentsById == null)
                commentsById = new Dictionary<string, Comment>();
            return commentsById;
        }
    }

    /// <summary>
    /// Private lazy map from an integer index to a name.
    /// </summary>
    private Dictionary<int, string> IndexedNames
    {
        get
        {
            if (indexedNames == null)
                indexedNames = new Dictionary<int, string>();
            return indexedNames;
        }
    }

    /// <summary>
    /// Returns the embeddedStreams field itself, creating it on first read, so entries added here
    /// are visible through the field and the reverse.
    /// </summary>
    internal Dictionary<string, Stream> Streams
    {
        get
        {
            if (embeddedStreams == null)
                embeddedStreams = new Dictionary<string, Stream>();
            return embeddedStreams;
        }
    }

    /// <summary>
    /// Returns nestedStreams, creating only the outer dictionary; inner per-scope dictionaries are
    /// left to the caller.
    /// </summary>
    internal Dictionary<string, Dictionary<string, Stream>> StreamsByScope
    {
        get
        {
            if (nestedStreams == null)
                nestedStreams = new Dictionary<string, Dictionary<string, Stream>>();
            return nestedStreams;
        }
    }

    private Dictionary<string, string> NamedValues
    {
        get
        {
            if (namedValues == null)
                namedValues = new Dictionary<string, string>();
            return namedValues;
        }
    }

    /// <summary>
    /// A list rather than a set, so duplicates are kept and Contains is a linear scan.
    /// </summary>
    internal List<string> EmittedIds
    {
        get
        {
            if (emittedIds == null)
                emittedIds = new List<string>();
            return emittedIds;
        }
    }

    internal Dictionary<string, DictionaryEntry> FontEntries
    {
        get
        {
            if (fontEntries == null)
                fontEntries = new Dictionary<string, DictionaryEntry>();
            return fontEntries;
        }
    }

    private Dictionary<string, DictionaryEntry> FieldEntries
    {
        get
        {
            if (fieldEntries == null)
                fieldEntries = new Dictionary<string, DictionaryEntry>();
            return fieldEntries;
        }
    }

    private Dictionary<string, DictionaryEntry> PendingEntries
    {
        get
        {
            if (pendingEntries == null)
                pendingEntries = new Dictionary<string, DictionaryEntry>();
            return pendingEntries;
        }
    }

    private Dictionary<string, DictionaryEntry> ClosedEntries
    {
        get
        {
            if (closedEntries == null)
                closedEntries = new Dictionary<string, DictionaryEntry>();
            return closedEntries;
        }
    }

    /// <summary>
    /// Private accessor for a two-level integer-keyed map; only the outer dictionary is created
    /// here.
    /// </summary>
    private Dictionary<int, Dictionary<int, string>> NestedIndexMap
    {
        get
        {
            if (nestedIndexMap == null)
                nestedIndexMap = new Dictionary<int, Dictionary<int, string>>();
            return nestedIndexMap;
        }
    }

    private Dictionary<string, ImageEntry> ImageEntries
    {
        get
        {
            if (imageEntries == null)
                imageEntries = new Dictionary<string, ImageEntry>();
            return imageEntries;
        }
    }

    /// <summary>
    /// Read-only view of isHidden; the value changes only through SetIsHidden.
    /// </summary>
    public bool IsHidden
    {
        get
        {
            return isHidden;
        }
    }

    /// <summary>
    /// Setter exposed as a method rather than a property setter; it just stores the value, so the
    /// caller must reset it when the hidden span ends.
    /// </summary>
    public void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    public bool IsListItem
    {
        get
        {
            return isListItem;
        }
    }

    /// <summary>
    /// Stores the list-item flag read back by IsListItem.
    /// </summary>
    public void SetIsListItem(bool value)
    {
        isListItem = value;
    }

    public bool IsBlockOpen
    {
        get
        {
            return isBlockOpen;
        }
    }

    /// <summary>
    /// Stores the flag read back by IsBlockOpen.
    /// </summary>
    public void SetIsBlockOpen(bool value)
    {
        isBlockOpen = value;
    }

    public bool SuppressOutput
    {
        get
        {
            return suppressOutput;
        }
    }

    /// <summary>
    /// Stores the flag read back by SuppressOutput.
    /// </summary>
    public void SetSuppressOutput(bool value)
    {
        suppressOutput = value;
    }

    public bool IsInTable
    {
        get
        {
            return isInTable;
        }
    }

    /// <summary>
    /// Stores the flag read back by IsInTable.
    /// </summary>
    public void SetIsInTable(bool value)
    {
        isInTable = value;
    }

    /// <summary>
    /// Allocates a new integer list in kim on first read and returns that same list on every later
    /// read.
    /// </summary>
    private List<int> PendingIndexes
    {
        get
        {
            if (kim == null)
                kim = new List<int>();
            return kim;
        }
    }

    /// <summary>
    /// Same lazy pattern as PendingIndexes, but backed by kil, so the two lists are independent.
    /// </summary>
    private List<int> OpenIndexes
    {
        get
        {
            if (kil == null)
                kil = new List<int>();
            return kil;
        }
    }

    /// <summary>
    /// Created on first read and shared afterwards; the values are ImageEntry objects keyed by
    /// string.
    /// </summary>
    internal Dictionary<string, ImageEntry> StylesByName
    {
        get
        {
            if (stylesByName == null)
                stylesByName = new Dictionary<string, ImageEntry>();
            return stylesByName;
        }
    }

    /// <summary>
    /// Holds raw byte arrays keyed by string; the dictionary stores the array references that
    /// callers add.
    /// </summary>
    private Dictionary<string, byte[]> ImageData
    {
        get
        {
            if (imageData == null)
                imageData = new Dictionary<string, byte[]>();
            return imageData;
        }
    }

    /// <summary>
    /// Private lazy map from a string name to an ImageEntry.
    /// </summary>
    private Dictionary<string, ImageEntry> EntriesByName
    {
        get
        {
            if (entriesByName == null)
                entriesByName = new Dictionary<string, ImageEntry>();
            return entriesByName;
        }
    }

    /// <summary>
    /// Private lazy map, separate from EntriesByName, so the same ImageEntry can be registered
    /// under different keys in each.
    /// </summary>
    private Dictionary<string, ImageEntry> EntriesByKey
    {
        get
        {
            if (entriesByKey == null)
                entriesByKey = new Dictionary<string, ImageEntry>();
            return entriesByKey;
        }
    }

    #endregion
}
