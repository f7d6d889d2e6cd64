/*
 * Holds the shared state of a package writer: a zip archive, the source document, a markup writer,
 * integer counters, boolean flags and many keyed lookup tables and lists. Nearly every collection
 * is reached through a property whose getter checks its backing field for null, assigns a new
 * empty collection if needed and returns that same instance, so all later reads through the
 * property share one object. Many properties read a field whose name differs from the property's
 * own, so find the backing store by reading the getter rather than by matching names. Code that
 * uses a backing field directly instead of its property may find it null until something has read
 * that property. The public boolean properties are plain get/set wrappers over private flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
        /// <summary>
        /// Carriage Return.
        /// </summary>
        internal const char CarriageReturn = '\r';

        /// <summary>
        /// New Line.
        /// </summary>
        internal const char LineFeed = '\n';

        private static readonly char[] HexDigits;

        private ZipArchive archive;

        private Document document;

        private MarkupWriter writer;

        private int idCounter;

        private int relationshipIndex;

        private int tableCounter;

        private int nextListId;

        private bool hasBitmap;

        private bool skipEmptyRuns;

        private bool hasSettingsPart;

        private bool isExporting;

        /// <summary>
        /// Null until NumberingTable is first read, which creates it as an outer map keyed by int
        /// whose values are inner int-to-string maps; inner maps are not created by that getter.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> levelNumbers;

        /// <summary>
        /// Backing store for PartEntries; stays null until that property is read.
        /// </summary>
        private Dictionary<string, ImageReference> entriesByName;

        private bool hasPendingBreak;

        private bool isLastSection;

        private bool hasExtraParts;

        private bool hasCustomParts;

        private bool commentsAdded;

        private bool hasStyles;

        private bool hasEmbeddedFiles;

        /// <summary>
        /// Backing store for BinaryParts, created empty on its first read.
        /// </summary>
        private Dictionary<string, byte[]> binaryParts;

        /// <summary>
        /// Backing store for StyleEntries, not for any chart-named property; StyleEntries is
        /// internal, so other classes reach this map through it.
        /// </summary>
        private Dictionary<string, ImageReference> chartEntries;

        /// <summary>
        /// Backing store for FontEntries, despite the field name.
        /// </summary>
        private Dictionary<string, ImageReference> styleEntries;

        /// <summary>
        /// Backing store for ImageEntries, created on demand.
        /// </summary>
        private Dictionary<string, ImageReference> imageEntries;

        /// <summary>
        /// Backing store for ThemeEntries, despite the field name.
        /// </summary>
        private Dictionary<string, ImageReference> shapeEntries;

        private Dictionary<string, Dictionary<string, ImageReference>> imageRecordsByPart;

        /// <summary>
        /// Backing store for HeaderFooterMap: outer key is the HeaderFooterType, inner key a
        /// string; only the outer map is created lazily.
        /// </summary>
        private Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> headerFootersByType;

        /// <summary>
        /// Not the store behind the FontNames property, which reads propertyValues instead.
        /// </summary>
        private List<string> fontNames;

        private Stack<Field> fieldStack;

        /// <summary>
        /// Backing store for HyperlinkTargets, created on its first read.
        /// </summary>
        private Dictionary<string, string> stringOverrides;

        /// <summary>
        /// Internal, so other types can read this field directly and see null until StreamParts has
        /// been read once; going through StreamParts avoids that.
        /// </summary>
        internal Dictionary<string, Stream> streams;

        /// <summary>
        /// Internal like streams; NestedStreamParts creates only the outer map, so each inner
        /// string-to-Stream map must be added by the caller.
        /// </summary>
        internal Dictionary<string, Dictionary<string, Stream>> partStreams;

        /// <summary>
        /// Backing store for OrderedPartNames, despite the field name.
        /// </summary>
        private List<string> removedNames;

        /// <summary>
        /// Backing store for DictEntriesMain; the next three fields back DictEntriesHeader,
        /// DictEntriesFooter and DictEntriesNotes in the same order.
        /// </summary>
        private Dictionary<string, DictionaryEntry> dictionaryEntries;

        private Dictionary<string, DictionaryEntry> dictEntriesHeader;

        private Dictionary<string, DictionaryEntry> dictEntriesFooter;

        private Dictionary<string, DictionaryEntry> dictEntriesNotes;

        /// <summary>
        /// Backing store for ListIds, keyed by int, despite the field name.
        /// </summary>
        private Dictionary<int, string> commentNames;

        /// <summary>
        /// Backing store for CommentsById, keyed by string.
        /// </summary>
        private Dictionary<string, Comment> commentsById;

        private Dictionary<int, Footnote> footnotes;

        private Dictionary<int, Footnote> endnotes;

        private bool hasFootnotes;

        private bool footnotePending;

        private bool isStyleOpen;

        private bool hasHyperlink;

        /// <summary>
        /// Backing store for FontNames, a string-to-string map.
        /// </summary>
        private Dictionary<string, string> propertyValues;

        /// <summary>
        /// Backing store for ColorValues, not the colorValues field below.
        /// </summary>
        private Dictionary<string, string> aliasValues;

        /// <summary>
        /// Backing store for ShadingValues.
        /// </summary>
        private Dictionary<string, string> resourceValues;

        /// <summary>
        /// Backing store for ThemeColorMap; only the outer map is created by that getter.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> fieldAttributes;

        /// <summary>
        /// Backing store for BorderValues.
        /// </summary>
        private Dictionary<string, string> customValues;

        /// <summary>
        /// Backing store for LineSpacingValues.
        /// </summary>
        private Dictionary<string, string> localeValues;

        /// <summary>
        /// Backing store for IndentValues.
        /// </summary>
        private Dictionary<string, string> languageValues;

        /// <summary>
        /// Backing store for TabStopValues; inner maps must be added by callers.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> placeholderGroups;

        private bool hasFontTable;

        /// <summary>
        /// Backing store for NestedDictEntries; inner maps must be added by callers.
        /// </summary>
        private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedEntryMaps;

        private Dictionary<string, string> entryValues;

        /// <summary>
        /// Backing store for StyleIds, not for ColorValues, which reads aliasValues.
        /// </summary>
        private Dictionary<string, string> colorValues;

        /// <summary>
        /// Backing store for NumberIds, despite the field name.
        /// </summary>
        private Dictionary<string, string> fontValues;

        /// <summary>
        /// Backing store for PendingRelIds, despite the field name.
        /// </summary>
        private List<string> orderedNames;

        /// <summary>
        /// Backing store for ImageRelIds.
        /// </summary>
        private List<string> imageRelIds;

        private int idCounter2;

        private string[] StyleNames;

        private TextRange PendingRange;

        private bool IncludeTableStyle;

        private bool isWritingRevision;

        private bool inRevision;

        private bool hasChanges;

        private int changeCount;

        private HeaderFooterType headerFooterType;

        private bool inHeaderFooter;

        private Stack<Field> activeFields;

        private bool isWriting;

        private bool isDirty;

        private int partIndex;

        private Dictionary<string, string> namespaceMap;

        private Paragraph currentParagraph;

        private bool skipContent;

        private bool inBookmark;

        private bool permissionOpen;

        /// <summary>
        /// Backing store for TextRuns, created on its first read.
        /// </summary>
        private List<string> textRuns;

        private FieldMark CurrentFieldMark;

        private IDocumentObject CurrentItem;

        private bool EmitProperties;

        private Comment currentComment;

        /// <summary>
        /// Backing store for CommentAuthors, keyed by Comment instance.
        /// </summary>
        private Dictionary<Comment, string> commentTexts;

        private bool inRevision2;

        /// <summary>
        /// Backing store for BookmarkIds; the next field, blockLengths, backs ParagraphIds, so the
        /// two are paired the other way round from their names.
        /// </summary>
        private List<int> blockOffsets;

        private List<int> blockLengths;

        /// <summary>
        /// On the first read textRuns is null, so a new empty list is stored and returned; every
        /// later read returns that same list, so strings added through one read are visible to the
        /// next.
        /// </summary>
        private List<string> TextRuns
        {
            get
            {
                if (textRuns == null)
                {
                    textRuns = new List<string>();
                }
                return textRuns;
            }
        }

        /// <summary>
        /// The getter never replaces an existing map, so clearing has to happen on the returned
        /// instance or by setting the field back to null, after which the next read creates a fresh
        /// empty map.
        /// </summary>
        internal Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> HeaderFooterMap
        {
            get
            {
                if (headerFootersByType == null)
                {
                    headerFootersByType = new Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>>();
                }
                return headerFootersByType;
            }
        }

        internal List<string> ImageRelIds
        {
            get
            {
                if (imageRelIds == null)
                {
                    imageRelIds = new List<string>();
                }
                return imageRelIds;
            }
        }

        /// <summary>
        /// Returns orderedNames, not a field with a matching name; items added here are the same
        /// ones seen by anything that reads orderedNames directly.
        /// </summary>
        internal List<string> PendingRelIds
        {
            get
            {
                if (orderedNames == null)
                {
                    orderedNames = new List<string>();
                }
                return orderedNames;
            }
        }

        /// <summary>
        /// Returns colorValues, so a key added through StyleIds is found by code reading
        /// colorValues, not by ColorValues.
        /// </summary>
        internal Dictionary<string, string> StyleIds
        {
            get
            {
                if (colorValues == null)
                {
                    colorValues = new Dictionary<string, string>();
                }
                return colorValues;
            }
        }

        /// <summary>
        /// Returns fontValues; no link exists between this map and FontNames or fontNames.
        /// </summary>
        internal Dictionary<string, string> NumberIds
        {
            get
            {
                if (fontValues == null)
                {
                    fontValues = new Dictionary<string, string>();
                }
                return fontValues;
            }
        }

        internal Dictionary<string, Dictionary<string, DictionaryEntry>> NestedDictEntries
        {
            get
            {
                if (nestedEntryMaps == null)
                {
                    nestedEntryMaps = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
                }
                return nestedEntryMaps;
            }
        }

        internal Dictionary<string, Dictionary<string, string>> TabStopValues
        {
            get
            {
                if (placeholderGroups == null)
                {
                    placeholderGroups = new Dictionary<string, Dictionary<string, string>>();
                }
                return placeholderGroups;
            }
        }

        /// <summary>
        /// Private, keyed by Comment object rather than by id, so lookups depend on how Comment
        /// compares keys.
        /// </summary>
        private Dictionary<Comment, string> CommentAuthors
        {
            get
            {
                if (commentTexts == null)
                {
                    commentTexts = new Dictionary<Comment, string>();
                }
                return commentTexts;
            }
        }

        /// <summary>
        /// Returns languageValues, while LineSpacingValues below returns localeValues.
        /// </summary>
        internal Dictionary<string, string> IndentValues
        {
            get
            {
                if (languageValues == null)
                {
                    languageValues = new Dictionary<string, string>();
                }
                return languageValues;
            }
        }

        internal Dictionary<string, string> LineSpacingValues
        {
            get
            {
                if (localeValues == null)
                {
                    localeValues = new Dictionary<string, string>();
                }
                return localeValues;
            }
        }

        internal Dictionary<string, string> BorderValues
        {
            get
            {
                if (customValues == null)
                {
                    customValues = new Dictionary<string, string>();
                }
                return customValues;
            }
        }

        /// <summary>
        /// Returns propertyValues, a string-to-string map, not the fontNames list field.
        /// </summary>
        internal Dictionary<string, string> FontNames
        {
            get
            {
                if (propertyValues == null)
                {
                    propertyValues = new Dictionary<string, string>();
                }
                return propertyValues;
            }
        }

        /// <summary>
        /// Returns aliasValues; adding a key here does not affect StyleIds, which shares no storage
        /// with it.
        /// </summary>
        internal Dictionary<string, string> ColorValues
        {
            get
            {
                if (aliasValues == null)
                {
                    aliasValues = new Dictionary<string, string>();
                }
                return aliasValues;
            }
        }

        internal Dictionary<string, string> ShadingValues
        {
            get
            {
                if (resourceValues == null)
                {
                    resourceValues = new Dictionary<string, string>();
                }
                return resourceValues;
            }
        }

        internal Dictionary<string, Dictionary<string, string>> ThemeColorMap
        {
            get
            {
                if (fieldAttributes == null)
                {
                    fieldAttributes = new Dictionary<string, Dictionary<string, string>>();
                }
                return fieldAttributes;
            }
        }

        internal Dictionary<string, Comment> CommentsById
        {
            get
            {
                if (commentsById == null)
                {
                    commentsById = new Dictionary<string, Comment>();
                }
                return commentsById;
            }
        }

        /// <summary>
        /// Private and int-keyed; returns commentNames, the same map that code using that field
        /// directly sees once this has been read.
        /// </summary>
        private Dictionary<int, string> ListIds
        {
            get
            {
                if (commentNames == null)
                {
                    commentNames = new Dictionary<int, string>();
                }
                return commentNames;
            }
        }

        /// <summary>
        /// Creates and returns the internal streams field; the Stream objects stored in the map are
        /// not created or disposed by this getter.
        /// </summary>
        internal Dictionary<string, Stream> StreamParts
        {
            get
            {
                if (streams == null)
                {
                    streams = new Dictionary<string, Stream>();
                }
                return streams;
            }
        }

        internal Dictionary<string, Dictionary<string, Stream>> NestedStreamParts
        {
            get
            {
                if (partStreams == null)
                {
                    partStreams = new Dictionary<string, Dictionary<string, Stream>>();
                }
                return partStreams;
            }
        }

        /// <summary>
        /// Returns stringOverrides, created empty on the first read.
        /// </summary>
        private Dictionary<string, string> HyperlinkTargets
        {
            get
            {
                if (stringOverrides == null)
                {
                    stringOverrides = new Dictionary<string, string>();
                }
                return stringOverrides;
            }
        }

        /// <summary>
        /// Returns removedNames; the list keeps insertion order, so callers relying on part order
        /// must add names in the order wanted.
        /// </summary>
        internal List<string> OrderedPartNames
        {
            get
            {
                if (removedNames == null)
                {
                    removedNames = new List<string>();
                }
                return removedNames;
            }
        }

        internal Dictionary<string, DictionaryEntry> DictEntriesMain
        {
            get
            {
                if (dictionaryEntries == null)
                {
                    dictionaryEntries = new Dictionary<string, DictionaryEntry>();
                }
                return dictionaryEntries;
            }
        }

        private Dictionary<string, DictionaryEntry> DictEntriesHeader
        {
            get
            {
                if (dictEntriesHeader == null)
                {
                    dictEntriesHeader = new Dictionary<string, DictionaryEntry>();
                }
                return dictEntriesHeader;
            }
        }

        private Dictionary<string, DictionaryEntry> DictEntriesFooter
        {
            get
            {
                if (dictEntriesFooter == null)
                {
                    dictEntriesFooter = new Dictionary<string, DictionaryEntry>();
                }
                return dictEntriesFooter;
            }
        }

        private Dictionary<string, DictionaryEntry> DictEntriesNotes
        {
            get
            {
                if (dictEntriesNotes == null)
                {
                    dictEntriesNotes = new Dictionary<string, DictionaryEntry>();
                }
                return dictEntriesNotes;
            }
        }

        /// <summary>
        /// Creates only the outer map; for a new outer key a caller must add its inner
        /// int-to-string map before writing a level.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> NumberingTable
        {
            get
            {
                if (levelNumbers == null)
                {
                    levelNumbers = new Dictionary<int, Dictionary<int, string>>();
                }
                return levelNumbers;
            }
        }

        private Dictionary<string, ImageReference> PartEntries
        {
            get
            {
                if (entriesByName == null)
                {
                    entriesByName = new Dictionary<string, ImageReference>();
                }
                return entriesByName;
            }
        }

        /// <summary>
        /// Plain wrapper over isExporting; setting it runs no other logic.
        /// </summary>
        public bool IsExporting
        {
            get { return isExporting; }
            set { isExporting = value; }
        }

        public bool HasPendingBreak
        {
            get { return hasPendingBreak; }
            set { hasPendingBreak = value; }
        }

        public bool IsLastSection
        {
            get { return isLastSection; }
            set { isLastSection = value; }
        }

        public bool SkipEmptyRuns
        {
            get { return skipEmptyRuns; }
            set { skipEmptyRuns = value; }
        }

        /// <summary>
        /// Reads and writes hasSettingsPart, the only storage behind this property despite the
        /// differing names.
        /// </summary>
        public bool KeepFormatting
        {
            get { return hasSettingsPart; }
            set { hasSettingsPart = value; }
        }

        /// <summary>
        /// Returns blockLengths, while BookmarkIds below returns blockOffsets; both are int lists
        /// created empty on first read.
        /// </summary>
        private List<int> ParagraphIds
        {
            get
            {
                if (blockLengths == null)
                {
                    blockLengths = new List<int>();
                }
                return blockLengths;
            }
        }

        private List<int> BookmarkIds
        {
            get
            {
                if (blockOffsets == null)
                {
                    blockOffsets = new List<int>();
                }
                return blockOffsets;
            }
        }

        /// <summary>
        /// Internal accessor for chartEntries; the shown getters never create the other
        /// ImageReference maps from here, each has its own getter.
        /// </summary>
        internal Dictionary<string, ImageReference> StyleEntries
        {
            get
            {
                if (chartEntries == null)
                {
                    chartEntries = new Dictionary<string, ImageReference>();
                }
                return chartEntries;
            }
        }

        /// <summary>
        /// Maps a string key to a byte array, both created by callers; the getter only ensures the
        /// map exists.
        /// </summary>
        private Dictionary<string, byte[]> BinaryParts
        {
            get
            {
                if (binaryParts == null)
                {
                    binaryParts = new Dictionary<string, byte[]>();
                }
                return binaryParts;
            }
        }

        /// <summary>
        /// Returns styleEntries, not chartEntries, which StyleEntries uses.
        /// </summary>
        private Dictionary<string, ImageReference> FontEntries
        {
            get
            {
                if (styleEntries == null)
                {
                    styleEntries = new Dictionary<string, ImageReference>();
                }
                return styleEntries;
            }
        }

        private Dictionary<string, ImageReference> ImageEntries
        {
            get
            {
                if (imageEntries == null)
                {
                    imageEntries = new Dictionary<string, ImageReference>();
                }
                return imageEntries;
            }
        }

        /// <summary>
        /// Returns shapeEntries; after it, every lazily created collection in this class has
        /// exactly one getter that creates it.
        /// </summary>
        private Dictionary<string, ImageReference> ThemeEntries
        {
            get
            {
                if (shapeEntries == null)
                {
                    shapeEntries = new Dictionary<string, ImageReference>();
                }
                return shapeEntries;
            }
        }
}
