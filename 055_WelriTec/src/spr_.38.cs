/*
 * Holds the working state for turning a Document into XML through an XmlWriter: fixed marker
 * strings, id counters, nesting flags and a set of lookup collections for images, streams, styles,
 * lists, notes, comments and fields. Most collections start as null and are created by their Get
 * method on first call, which stores the new instance in the field and returns that same instance
 * on every later call, so all callers share and mutate one collection. The flags are plain bools
 * read and written through Get/Set pairs. The constructor creates the archive object before
 * anything else runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class sprố : IDisposable
{
private static readonly char[] specialChars;

		/// <summary>
		/// A one-character string holding a single backslash, made from a char so no escaping is
		/// needed in a string literal.
		/// </summary>
		internal readonly string Separator = '\\'.ToString();

		/// <summary>
		/// A one-character string holding a double quote.
		/// </summary>
		internal readonly string fieldMarker = '"'.ToString();

		/// <summary>
		/// A one-character string holding the NUL character; its length is 1, so it never equals
		/// string.Empty and a Replace with it removes only that character.
		/// </summary>
		internal readonly string removableMarker = '\0'.ToString();

		/// <summary>
		/// Kept as const char rather than string so they can be used in switch cases and compared
		/// directly with characters of a string.
		/// </summary>
		internal const char CarriageReturn = '\r';

		internal const char LineFeed = '\n';

		/// <summary>
		/// Created in the constructor, so it is non-null for the whole life of the instance.
		/// </summary>
		private sprῳ archive;

		private Document document;

		private XmlWriter writer;

		private int currentIndex;

		private int nestingLevel;

		/// <summary>
		/// These counters start at fixed seeds (2, 1, 1024, 307, and 2 for nextFootnoteId) rather
		/// than zero; changing a seed changes every id later taken from that counter.
		/// </summary>
		private int nextRelationId = 2;

		private int nextId = 1;

		private int footnoteCount;

		private int nextShapeId = 1024;

		private int nextObjectId = 307;

		private int stringIdCounter;

		private bool isFirstSection;

		private bool isInTable;

		private bool isInFootnote;

		private bool isTracking;

		/// <summary>
		/// Outer key is an int, inner map goes from int to string; built on demand by
		/// GetListLevelMap.
		/// </summary>
		private Dictionary<int, Dictionary<int, string>> listLevelMap;

		private Dictionary<string, ImageEntry> images;

		private bool isInField;

		private bool isInHyperlink;

		private bool isInShape;

		private bool isInDocumentTag;

		private bool isInHeaderFooter;

		private Dictionary<string, byte[]> imageData;

		private Dictionary<string, ImageEntry> headerImages;

		private Dictionary<string, ImageEntry> footerImages;

		private Dictionary<string, ImageEntry> footnoteImages;

		private Dictionary<string, ImageEntry> commentImages;

		private Dictionary<string, Dictionary<string, ImageEntry>> nestedElementMap;

		/// <summary>
		/// Created here and also guarded by a null check in GetListIds, so the getter still works
		/// if the field is ever set to null.
		/// </summary>
		private List<int> listIds = new List<int>();

		private List<int> overrideIds = new List<int>();

		private Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> headerFooters;

		private List<string> names;

		private Stack<Field> fieldStack;

		private Dictionary<string, string> styleNames = new Dictionary<string, string>();

		/// <summary>
		/// Internal fields, so code can read them directly; such reads see null until GetStreams or
		/// GetNestedStreams has run once.
		/// </summary>
		internal Dictionary<string, Stream> Streams;

		internal Dictionary<string, Dictionary<string, Stream>> NestedStreams;

		private List<string> contentTypes;

		private Dictionary<string, DictionaryEntry> entries;

        private Dictionary<int, string> listNames;

		private Dictionary<string, Comment> comments;

		private Dictionary<int, Footnote> footnotes;

		private Dictionary<int, Footnote> endnotes;

		private Dictionary<string, int> styleIds = new Dictionary<string, int>();

		private List<int> listStyleIds = new List<int>();

		private List<int> levelIds = new List<int>();

		private bool isInList;

		private int nextFootnoteId = 2;

		private bool isInComment;

		private bool isInTextBox;

		private bool isInWatermark;

		private Dictionary<string, string> idMap;

		private Dictionary<string, string> targetMap;

		private Dictionary<string, string> aliasMap;

		private Dictionary<string, Dictionary<string, string>> nestedStringMap;

		private Dictionary<string, string> relationMap;

		private Dictionary<string, string> textMap;

		private Dictionary<string, string> attributeMap;

		private Dictionary<string, Dictionary<string, string>> nestedValues;

		private bool hasTableOfContents;

		private string currentPartName = string.Empty;

		private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedEntries;

		private Dictionary<string, string> fontMap;

		private List<string> pendingParts;

		private List<string> nameList;

		private int sectionIndex;

		private string[] partNames;

		private TextRange lastTextRange;

		private bool isInTableOfContents;

		private bool isInMergeField;

		private bool isInBookmark;

		private int headerFooterIndex;

		private HeaderFooterType currentHeaderFooterType;

		private bool isHeaderFooterLinked;

		private Stack<Field> nestedFieldStack;

		private bool isInFieldResult;

		private bool isInFieldCode;

        private int pageCount;

		/// <summary>
		/// First call allocates the two-level map, keyed by HeaderFooterType and then by string;
		/// later calls return the same instance, so entries added by one caller are seen by all.
		/// </summary>
		internal Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> GetHeaderFooters()
		{
			if (headerFooters == null)
			{
				headerFooters = new Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>>();
			}
			return headerFooters;
		}

		internal List<string> GetNameList()
		{
			if (nameList == null)
			{
				nameList = new List<string>();
			}
			return nameList;
		}

		internal List<string> GetPendingParts()
		{
			if (pendingParts == null)
			{
				pendingParts = new List<string>();
			}
			return pendingParts;
		}

		internal Dictionary<string, Dictionary<string, DictionaryEntry>> GetNestedEntries()
		{
			if (nestedEntries == null)
			{
				nestedEntries = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
			}
			return nestedEntries;
		}

		internal Dictionary<string, Dictionary<string, string>> GetNestedValues()
		{
			if (nestedValues == null)
			{
				nestedValues = new Dictionary<string, Dictionary<string, string>>();
			}
			return nestedValues;
		}

		internal Dictionary<string, string> GetAttributeMap()
		{
			if (attributeMap == null)
			{
				attributeMap = new Dictionary<string, string>();
			}
			return attributeMap;
		}

		internal Dictionary<string, string> GetTextMap()
		{
			if (textMap == null)
			{
				textMap = new Dictionary<string, string>();
			}
			return textMap;
		}

		internal Dictionary<string, string> GetRelationMap()
		{
			if (relationMap == null)
			{
				relationMap = new Dictionary<string, string>();
			}
			return relationMap;
		}

		internal Dictionary<string, string> GetIdMap()
		{
			if (idMap == null)
			{
				idMap = new Dictionary<string, string>();
			}
			return idMap;
		}

		internal Dictionary<string, string> GetTargetMap()
		{
			if (targetMap == null)
			{
				targetMap = new Dictionary<string, string>();
			}
			return targetMap;
		}

		internal Dictionary<string, string> GetAliasMap()
		{
			if (aliasMap == null)
			{
				aliasMap = new Dictionary<string, string>();
			}
			return aliasMap;
		}

		internal Dictionary<string, Dictionary<string, string>> GetNestedStringMap()
		{
			if (nestedStringMap == null)
			{
				nestedStringMap = new Dictionary<string, Dictionary<string, string>>();
			}
			return nestedStringMap;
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
		/// Same lazy pattern as the getters above, but private, so only this class builds or reads
		/// the list names.
		/// </summary>
		private Dictionary<int, string> GetListNames()
		{
			if (listNames == null)
			{
				listNames = new Dictionary<int, string>();
			}
			return listNames;
		}

		/// <summary>
		/// Goes through the same field as direct readers of Streams, so after this call those
		/// readers see the created dictionary instead of null.
		/// </summary>
		internal Dictionary<string, Stream> GetStreams()
		{
			if (Streams == null)
			{
				Streams = new Dictionary<string, Stream>();
			}
			return Streams;
		}

		internal Dictionary<string, Dictionary<string, Stream>> GetNestedStreams()
		{
			if (NestedStreams == null)
			{
				NestedStreams = new Dictionary<string, Dictionary<string, Stream>>();
			}
			return NestedStreams;
		}

		/// <summary>
		/// The field is already initialized, so the null check only matters if something assigns
		/// null to it; in that case a fresh empty map replaces it and earlier entries are gone.
		/// </summary>
		private Dictionary<string, string> GetStyleNames()
		{
			if (styleNames == null)
			{
				styleNames = new Dictionary<string, string>();
			}
			return styleNames;
		}

		internal List<string> GetContentTypes()
		{
			if (contentTypes == null)
			{
				contentTypes = new List<string>();
			}
			return contentTypes;
		}

		internal Dictionary<string, DictionaryEntry> GetEntries()
		{
			if (entries == null)
			{
				entries = new Dictionary<string, DictionaryEntry>();
			}
			return entries;
		}

		private Dictionary<int, Dictionary<int, string>> GetListLevelMap()
		{
			if (listLevelMap == null)
			{
				listLevelMap = new Dictionary<int, Dictionary<int, string>>();
			}
			return listLevelMap;
		}

		private Dictionary<string, ImageEntry> GetImages()
		{
			if (images == null)
			{
				images = new Dictionary<string, ImageEntry>();
			}
			return images;
		}

		/// <summary>
		/// Each flag is a single bool, not a depth count: entering an inner construct and clearing
		/// the flag on exit also clears it for any enclosing one.
		/// </summary>
		public bool GetIsTracking()
		{
			return isTracking;
		}

		public void SetIsTracking(bool value)
		{
			isTracking = value;
		}

		public bool GetIsInField()
		{
			return isInField;
		}

		public void SetIsInField(bool value)
		{
			isInField = value;
		}

		public bool GetIsInHyperlink()
		{
			return isInHyperlink;
		}

		public void SetIsInHyperlink(bool value)
		{
			isInHyperlink = value;
		}

		public bool GetIsInTable()
		{
			return isInTable;
		}

		public void SetIsInTable(bool value)
		{
			isInTable = value;
		}

		public bool GetIsInFootnote()
		{
			return isInFootnote;
		}

		public void SetIsInFootnote(bool value)
		{
			isInFootnote = value;
		}

		/// <summary>
		/// Like GetListIds, this returns the eagerly created list unless the field was set to null,
		/// in which case a new empty list is stored and returned.
		/// </summary>
		private List<int> GetOverrideIds()
		{
			if (overrideIds == null)
			{
				overrideIds = new List<int>();
			}
			return overrideIds;
		}

		private List<int> GetListIds()
		{
			if (listIds == null)
			{
				listIds = new List<int>();
			}
			return listIds;
		}

		private Dictionary<string, ImageEntry> GetHeaderImages()
		{
			if (headerImages == null)
			{
				headerImages = new Dictionary<string, ImageEntry>();
			}
			return headerImages;
		}

		private Dictionary<string, byte[]> GetImageData()
		{
			if (imageData == null)
			{
				imageData = new Dictionary<string, byte[]>();
			}
			return imageData;
		}

		private Dictionary<string, ImageEntry> GetFooterImages()
		{
			if (footerImages == null)
			{
				footerImages = new Dictionary<string, ImageEntry>();
			}
			return footerImages;
		}

		private Dictionary<string, ImageEntry> GetFootnoteImages()
		{
			if (footnoteImages == null)
			{
				footnoteImages = new Dictionary<string, ImageEntry>();
			}
			return footnoteImages;
		}

		private Dictionary<string, ImageEntry> GetCommentImages()
		{
			if (commentImages == null)
			{
				commentImages = new Dictionary<string, ImageEntry>();
			}
			return commentImages;
		}

		private Dictionary<int, Footnote> GetFootnotes()
		{
			if (footnotes == null)
			{
				footnotes = new Dictionary<int, Footnote>();
			}
			return footnotes;
		}

		private Dictionary<int, Footnote> GetEndnotes()
		{
			if (endnotes == null)
			{
				endnotes = new Dictionary<int, Footnote>();
			}
			return endnotes;
		}

		internal Dictionary<string, Dictionary<string, ImageEntry>> GetNestedElementMap()
		{
			if (nestedElementMap == null)
			{
				nestedElementMap = new Dictionary<string, Dictionary<string, ImageEntry>>();
			}
			return nestedElementMap;
		}

		/// <summary>
		/// Kept apart from the nested field stack, so pushes and pops on one never change the
		/// other.
		/// </summary>
		private Stack<Field> GetFieldStack()
		{
			if (fieldStack == null)
			{
				fieldStack = new Stack<Field>();
			}
			return fieldStack;
		}

		/// <summary>
		/// Creates the stack on first use; GetCurrentNestedField reads the same field but never
		/// creates it.
		/// </summary>
		private Stack<Field> GetNestedFieldStack()
		{
			if (nestedFieldStack == null)
			{
				nestedFieldStack = new Stack<Field>();
			}
			return nestedFieldStack;
		}

		/// <summary>
		/// Returns the top field without removing it, or null when the stack was never created or
		/// is empty, so callers can test for an active nested field without allocating the stack.
		/// </summary>
		private Field GetCurrentNestedField()
		{
			if (nestedFieldStack != null && nestedFieldStack.Count > 0)
			{
				return nestedFieldStack.Peek();
			}
			return null;
		}

		/// <summary>
		/// Sets up the archive and calls ᜀ on it with the Normal compression level; every other
		/// field keeps its declared initial value or stays null until its getter runs.
		/// </summary>
		public sprố()
		{
			archive = new sprῳ();
			archive.ᜀ(Spire.Compression.CompressionLevel.Normal);
		}
	}
