/*
 * Gives DocxPackageWriter a set of lazily created collections and paired get/set flag methods,
 * most of them reached through properties that forward to a differently named field of the class.
 * Each Get method checks its slot for null, stores a new empty collection there on the first call
 * and returns that same instance on every later call, so all callers share and mutate one
 * collection per slot until something assigns it again. A forwarding property and its backing
 * field are one slot, so a write through either name is seen through the other, and several Get
 * method names match neither name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Xml.XPath;

using System.IO;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{

	/// <summary>
	/// Static, so one array is shared by every DocxPackageWriter instance.
	/// </summary>
	private static readonly char[] lineBreakChars;



	private int sequenceCounter;

	private int numberedIdCounter;

	private int listOverrideCount;

	/// <summary>
	/// Has its own storage, unlike isFooterScope below, which forwards to skipEmptyRuns.
	/// </summary>
	private bool isHeaderScope;

	// The fields of this block that DocxPackageWriter.Fields also holds (same slot, same type) are that field under a second name.
	private bool isFooterScope { get { return skipEmptyRuns; } set { skipEmptyRuns = value; } }

	/// <summary>
	/// GetIsNoteScope and SetIsNoteScope go through this property, so setting the note scope also
	/// sets hasSettingsPart.
	/// </summary>
	private bool hasGlossary { get { return hasSettingsPart; } set { hasSettingsPart = value; } }

	/// <summary>
	/// GetSkipEmptyFlag and SetSkipEmptyFlag act on isExporting through this property, so toggling
	/// the flag toggles isExporting too.
	/// </summary>
	private bool skipEmpty { get { return isExporting; } set { isExporting = value; } }

	/// <summary>
	/// Filled lazily by GetNestedTextByIndex; both the outer and the inner keys are ints.
	/// </summary>
	private Dictionary<int, Dictionary<int, string>> levelNames { get { return levelNumbers; } set { levelNumbers = value; } }

	private Dictionary<string, ImageData> partCache { get { return entriesByName; } set { entriesByName = value; } }

	/// <summary>
	/// Get/SetIsTrackingChanges read and write hasPendingBreak through this property.
	/// </summary>
	private bool isTrackingChanges { get { return hasPendingBreak; } set { hasPendingBreak = value; } }

	/// <summary>
	/// Get/SetIsFieldUpdating read and write isLastSection through this property.
	/// </summary>
	private bool isFieldUpdating { get { return isLastSection; } set { isLastSection = value; } }

	private bool hasFooterRefs { get { return hasExtraParts; } set { hasExtraParts = value; } }

	private bool hasBodyRefs { get { return hasCustomParts; } set { hasCustomParts = value; } }

	private bool commentsChanged { get { return commentsAdded; } set { commentsAdded = value; } }

	/// <summary>
	/// A field of its own, not an alias, so it is independent of hasFooterRefs and hasBodyRefs
	/// above.
	/// </summary>
	private bool hasHeaderRefs;

	private bool hasContent { get { return hasEmbeddedFiles; } set { hasEmbeddedFiles = value; } }

	/// <summary>
	/// GetImageBytesByName creates and returns the binaryParts dictionary through this property.
	/// </summary>
	private Dictionary<string, byte[]> imageBytes { get { return binaryParts; } set { binaryParts = value; } }

	/// <summary>
	/// This and the next three ImageData maps are handed out, in order, by GetBodyImages,
	/// GetFootnoteImages, GetEndnoteImages and GetCommentImages. Trace them by this chain
	/// (chartEntries, styleEntries, imageEntries, shapeEntries), not by their names.
	/// </summary>
	private Dictionary<string, ImageData> headerParts { get { return chartEntries; } set { chartEntries = value; } }

	private Dictionary<string, ImageData> footerParts { get { return styleEntries; } set { styleEntries = value; } }

	private Dictionary<string, ImageData> imageParts { get { return imageEntries; } set { imageEntries = value; } }

	private Dictionary<string, ImageData> themeParts { get { return shapeEntries; } set { shapeEntries = value; } }

	private Dictionary<string, Dictionary<string, ImageData>> imageRelationships { get { return imageRecordsByPart; } set { imageRecordsByPart = value; } }

	private Dictionary<string, string> extraProperties { get { return stringOverrides; } set { stringOverrides = value; } }

	/// <summary>
	/// Internal, so other code can assign it directly; assigning null here makes the next
	/// GetStreamsByName call create a fresh empty dictionary.
	/// </summary>
	internal Dictionary<string, Stream> streamsByName { get { return streams; } set { streams = value; } }

	internal Dictionary<string, Dictionary<string, Stream>> nestedStreams { get { return partStreams; } set { partStreams = value; } }

	private List<string> pendingPaths { get { return removedNames; } set { removedNames = value; } }

	/// <summary>
	/// The four DictionaryEntry tables A to D forward to dictionaryEntries, dictEntriesHeader,
	/// dictEntriesFooter and dictEntriesNotes. Only table A's getter is internal.
	/// </summary>
	private Dictionary<string, DictionaryEntry> entryTableA { get { return dictionaryEntries; } set { dictionaryEntries = value; } }

	private Dictionary<string, DictionaryEntry> entryTableB { get { return dictEntriesHeader; } set { dictEntriesHeader = value; } }

	private Dictionary<string, DictionaryEntry> entryTableC { get { return dictEntriesFooter; } set { dictEntriesFooter = value; } }

	private Dictionary<string, DictionaryEntry> entryTableD { get { return dictEntriesNotes; } set { dictEntriesNotes = value; } }

	private Dictionary<int, string> bookmarkNames { get { return commentNames; } set { commentNames = value; } }

	private Dictionary<string, Comment> commentsByKey { get { return commentsById; } set { commentsById = value; } }

	/// <summary>
	/// GetFootnotesByIndex returns this map, which is the footnotes field.
	/// </summary>
	private Dictionary<int, Footnote> endnotesById { get { return footnotes; } set { footnotes = value; } }

	private bool hasFootnoteEntries { get { return hasFootnotes; } set { hasFootnotes = value; } }

	/// <summary>
	/// Shares its slot with footnotePending.
	/// </summary>
	private bool endnotesApplied { get { return footnotePending; } set { footnotePending = value; } }

	/// <summary>
	/// Stored separately, so it is not tied to endnotesApplied or footnotePending.
	/// </summary>
	private bool footnotesApplied;

	private bool hasCustomXmlParts { get { return hasHyperlink; } set { hasHyperlink = value; } }

	/// <summary>
	/// themeXml, settingsXml, coreProperties, fontXml, valueMap and tableXml are served by
	/// GetAttributesA, GetAttributesB, GetAttributesC, GetParameterMap, GetValueMap and GetMetaMap
	/// respectively.
	/// </summary>
	private Dictionary<string, string> themeXml { get { return propertyValues; } set { propertyValues = value; } }

	private Dictionary<string, string> settingsXml { get { return aliasValues; } set { aliasValues = value; } }

	private Dictionary<string, string> coreProperties { get { return resourceValues; } set { resourceValues = value; } }

	private Dictionary<string, Dictionary<string, string>> nestedAttributes { get { return fieldAttributes; } set { fieldAttributes = value; } }

	private Dictionary<string, string> fontXml { get { return customValues; } set { customValues = value; } }

	private Dictionary<string, string> valueMap { get { return localeValues; } set { localeValues = value; } }

	private Dictionary<string, string> tableXml { get { return languageValues; } set { languageValues = value; } }

	/// <summary>
	/// GetNestedMetaMap creates and returns placeholderGroups through this property.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> bookmarkMap { get { return placeholderGroups; } set { placeholderGroups = value; } }

	private bool entriesLoaded;

	private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedEntries { get { return nestedEntryMaps; } set { nestedEntryMaps = value; } }

	private Dictionary<string, string> hyperlinkTargets;

	/// <summary>
	/// GetOpenTags returns orderedNames and GetCloseTags returns imageRelIds through these two
	/// properties.
	/// </summary>
	private List<string> openTags { get { return orderedNames; } set { orderedNames = value; } }

	private List<string> closeTags { get { return imageRelIds; } set { imageRelIds = value; } }

	private int tagDepth;

	private string[] pendingNames;

	private TextRange currentTextRange;

	private bool isNestedTableWrite;

	private bool isWritingTrackedFormat;

	private bool isInHyperlink;

	private int nestingLevel;

	private bool hasSectionBreak;

	private Stack<Field> pendingFields;

	private bool isInTextBox;

	private bool isInTable;

	private int indexCounter { get { return partIndex; } set { partIndex = value; } }

	private Paragraph lastParagraph { get { return currentParagraph; } set { currentParagraph = value; } }

	private bool paragraphOpen;

	/// <summary>
	/// Writes through to textRuns, so GetWarningMessages hands out the textRuns list itself.
	/// </summary>
	private List<string> warningMessages { get { return textRuns; } set { textRuns = value; } }

	private FieldMark currentFieldMark;

	/// <summary>
	/// Assigning fieldEnd replaces CurrentItem, and reading it returns CurrentItem.
	/// </summary>
	private IDocumentObject fieldEnd { get { return CurrentItem; } set { CurrentItem = value; } }

	private bool commentsOpen;

	/// <summary>
	/// Keyed by Comment instance; GetCommentTexts creates and returns commentTexts through this
	/// property.
	/// </summary>
	private Dictionary<Comment, string> commentAuthors { get { return commentTexts; } set { commentTexts = value; } }

	/// <summary>
	/// If textRuns already holds a list, that list is returned as is. Otherwise an empty one is
	/// stored and returned, and later entries added by callers accumulate in that one list.
	/// </summary>
	private List<string> GetWarningMessages()
	{
		if (warningMessages == null)
		{
			warningMessages = new List<string>();
		}
		return warningMessages;
	}

	/// <summary>
	/// Creates only the outer map. A caller must add the inner dictionary for a HeaderFooterType
	/// before indexing into it, or the lookup throws KeyNotFoundException.
	/// </summary>
	internal Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> GetHeaderFootersByType()
	{
		if (headerFooters == null)
		{
			headerFooters = new Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>>();
		}
		return headerFooters;
	}

	internal List<string> GetCloseTags()
	{
		if (closeTags == null)
		{
			closeTags = new List<string>();
		}
		return closeTags;
	}

	internal List<string> GetOpenTags()
	{
		if (openTags == null)
		{
			openTags = new List<string>();
		}
		return openTags;
	}

	/// <summary>
	/// As with the header/footer map, only the outer dictionary is created here; the inner maps per
	/// key are left to callers.
	/// </summary>
	internal Dictionary<string, Dictionary<string, DictionaryEntry>> GetNestedEntries()
	{
		if (nestedEntries == null)
		{
			nestedEntries = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
		}
		return nestedEntries;
	}

	/// <summary>
	/// Returns placeholderGroups; inner dictionaries are not created here.
	/// </summary>
	internal Dictionary<string, Dictionary<string, string>> GetNestedMetaMap()
	{
		if (bookmarkMap == null)
		{
			bookmarkMap = new Dictionary<string, Dictionary<string, string>>();
		}
		return bookmarkMap;
	}

	private Dictionary<Comment, string> GetCommentTexts()
	{
		if (commentAuthors == null)
		{
			commentAuthors = new Dictionary<Comment, string>();
		}
		return commentAuthors;
	}

	/// <summary>
	/// Returns languageValues by way of tableXml, whatever its name suggests.
	/// </summary>
	internal Dictionary<string, string> GetMetaMap()
	{
		if (tableXml == null)
		{
			tableXml = new Dictionary<string, string>();
		}
		return tableXml;
	}

	internal Dictionary<string, string> GetValueMap()
	{
		if (valueMap == null)
		{
			valueMap = new Dictionary<string, string>();
		}
		return valueMap;
	}

	internal Dictionary<string, string> GetParameterMap()
	{
		if (fontXml == null)
		{
			fontXml = new Dictionary<string, string>();
		}
		return fontXml;
	}

	internal Dictionary<string, string> GetAttributesA()
	{
		if (themeXml == null)
		{
			themeXml = new Dictionary<string, string>();
		}
		return themeXml;
	}

	internal Dictionary<string, string> GetAttributesB()
	{
		if (settingsXml == null)
		{
			settingsXml = new Dictionary<string, string>();
		}
		return settingsXml;
	}

	internal Dictionary<string, string> GetAttributesC()
	{
		if (coreProperties == null)
		{
			coreProperties = new Dictionary<string, string>();
		}
		return coreProperties;
	}

	internal Dictionary<string, Dictionary<string, string>> GetNestedAttributes()
	{
		if (nestedAttributes == null)
		{
			nestedAttributes = new Dictionary<string, Dictionary<string, string>>();
		}
		return nestedAttributes;
	}

	internal Dictionary<string, Comment> GetCommentsByName()
	{
		if (commentsByKey == null)
		{
			commentsByKey = new Dictionary<string, Comment>();
		}
		return commentsByKey;
	}

	/// <summary>
	/// Returns commentNames by way of bookmarkNames.
	/// </summary>
	private Dictionary<int, string> GetTextByIndex()
	{
		if (bookmarkNames == null)
		{
			bookmarkNames = new Dictionary<int, string>();
		}
		return bookmarkNames;
	}

	internal Dictionary<string, Stream> GetStreamsByName()
	{
		if (streamsByName == null)
		{
			streamsByName = new Dictionary<string, Stream>();
		}
		return streamsByName;
	}

	/// <summary>
	/// Only the outer dictionary is created; each inner stream map must be added by the caller.
	/// </summary>
	internal Dictionary<string, Dictionary<string, Stream>> GetNestedStreams()
	{
		if (nestedStreams == null)
		{
			nestedStreams = new Dictionary<string, Dictionary<string, Stream>>();
		}
		return nestedStreams;
	}

	private Dictionary<string, string> GetExtraProperties()
	{
		if (extraProperties == null)
		{
			extraProperties = new Dictionary<string, string>();
		}
		return extraProperties;
	}

	/// <summary>
	/// Returns removedNames by way of pendingPaths.
	/// </summary>
	internal List<string> GetListNames()
	{
		if (pendingPaths == null)
		{
			pendingPaths = new List<string>();
		}
		return pendingPaths;
	}

	internal Dictionary<string, DictionaryEntry> GetEntryTableA()
	{
		if (entryTableA == null)
		{
			entryTableA = new Dictionary<string, DictionaryEntry>();
		}
		return entryTableA;
	}

	private Dictionary<string, DictionaryEntry> GetEntryTableB()
	{
		if (entryTableB == null)
		{
			entryTableB = new Dictionary<string, DictionaryEntry>();
		}
		return entryTableB;
	}

	private Dictionary<string, DictionaryEntry> GetEntryTableC()
	{
		if (entryTableC == null)
		{
			entryTableC = new Dictionary<string, DictionaryEntry>();
		}
		return entryTableC;
	}

	private Dictionary<string, DictionaryEntry> GetEntryTableD()
	{
		if (entryTableD == null)
		{
			entryTableD = new Dictionary<string, DictionaryEntry>();
		}
		return entryTableD;
	}

	/// <summary>
	/// Outer dictionary only; the inner int-to-string maps are added by callers.
	/// </summary>
	private Dictionary<int, Dictionary<int, string>> GetNestedTextByIndex()
	{
		if (levelNames == null)
		{
			levelNames = new Dictionary<int, Dictionary<int, string>>();
		}
		return levelNames;
	}

	private Dictionary<string, ImageData> GetObjectRefs()
	{
		if (partCache == null)
		{
			partCache = new Dictionary<string, ImageData>();
		}
		return partCache;
	}

	/// <summary>
	/// Unlike the Get methods above, this does no lazy creation; it is a plain read of isExporting.
	/// </summary>
	public bool GetSkipEmptyFlag()
	{
		return skipEmpty;
	}

	public void SetSkipEmptyFlag(bool value)
	{
		skipEmpty = value;
	}

	public bool GetIsTrackingChanges()
	{
		return isTrackingChanges;
	}

	public void SetIsTrackingChanges(bool value)
	{
		isTrackingChanges = value;
	}

	public bool GetIsFieldUpdating()
	{
		return isFieldUpdating;
	}

	public void SetIsFieldUpdating(bool value)
	{
		isFieldUpdating = value;
	}

	/// <summary>
	/// Reads skipEmptyRuns through isFooterScope.
	/// </summary>
	public bool GetIsFooterScope()
	{
		return isFooterScope;
	}

	public void SetIsFooterScope(bool value)
	{
		isFooterScope = value;
	}

	/// <summary>
	/// Reads hasSettingsPart through hasGlossary.
	/// </summary>
	public bool GetIsNoteScope()
	{
		return hasGlossary;
	}

	public void SetIsNoteScope(bool value)
	{
		hasGlossary = value;
	}

	/// <summary>
	/// Creates columnIndexes on first use; GetIndexesA below does the same for endnoteIds.
	/// </summary>
	private List<int> GetIndexesB()
	{
		if (columnIndexes == null)
		{
			columnIndexes = new List<int>();
		}
		return columnIndexes;
	}

	private List<int> GetIndexesA()
	{
		if (endnoteIds == null)
		{
			endnoteIds = new List<int>();
		}
		return endnoteIds;
	}

	/// <summary>
	/// Returns chartEntries by way of headerParts.
	/// </summary>
	internal Dictionary<string, ImageData> GetBodyImages()
	{
		if (headerParts == null)
		{
			headerParts = new Dictionary<string, ImageData>();
		}
		return headerParts;
	}

	private Dictionary<string, byte[]> GetImageBytesByName()
	{
		if (imageBytes == null)
		{
			imageBytes = new Dictionary<string, byte[]>();
		}
		return imageBytes;
	}

	private Dictionary<string, ImageData> GetFootnoteImages()
	{
		if (footerParts == null)
		{
			footerParts = new Dictionary<string, ImageData>();
		}
		return footerParts;
	}

	private Dictionary<string, ImageData> GetEndnoteImages()
	{
		if (imageParts == null)
		{
			imageParts = new Dictionary<string, ImageData>();
		}
		return imageParts;
	}

	private Dictionary<string, ImageData> GetCommentImages()
	{
		if (themeParts == null)
		{
			themeParts = new Dictionary<string, ImageData>();
		}
		return themeParts;
	}

	/// <summary>
	/// Returns the footnotes dictionary by way of endnotesById, keyed by int.
	/// </summary>
	private Dictionary<int, Footnote> GetFootnotesByIndex()
	{
		if (endnotesById == null)
		{
			endnotesById = new Dictionary<int, Footnote>();
		}
		return endnotesById;
	}
}
