/*
 * Holds the state of a document exporter: status flags, counters, cursor-style fields for the item
 * being written, and many collections keyed by names or integer ids. Five getter and setter pairs
 * expose the exported, compressed, streaming, dirty and read-only flags, each reading and writing
 * one bool field directly. Most collections start as null and are created empty the first time
 * their property is read. Code that reads a backing field instead of its property must therefore
 * allow for null.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Tables;
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

internal partial class DocumentExporter : IDisposable
{
	internal const char CarriageReturn = '\r';
	internal const char LineFeed = '\n';

	/// <summary>
	/// Holds the same two characters as CarriageReturn and LineFeed, in that order.
	/// </summary>
	private static readonly char[] HexDigits = { '\r', '\n' };
	private OpcPackage archive;
	private Document document;
	private int cursor;
	private int depth;
	/// <summary>
	/// These initializers give the values C# would assign anyway; an exporter starts with no fields
	/// counted, list id 0 and every flag here cleared.
	/// </summary>
	private int fieldCount = 0;
	private int nextListId = 0;
	private bool containsBitmap = false;
	private bool dirty = false;
	private bool hasCustomXml = false;
	private bool exported = false;

	private Dictionary<int, Dictionary<int, string>> levelOverrides;
	private Dictionary<string, EmbeddedImage> sections;
	/// <summary>
	/// Compressed is the only bool field in this class that starts true; every other flag begins
	/// false.
	/// </summary>
	private bool compressed = true;
	private bool streaming = false;

	private bool containsMetaFile;
	private bool hasEmbeddedField;
	private bool commentsAdded;
	private bool hasSettings;
	private bool fontWritten;

	private Dictionary<string, byte[]> binaries;
	private Dictionary<string, EmbeddedImage> templates;
	private Dictionary<string, EmbeddedImage> sources;
	private Dictionary<string, EmbeddedImage> backups;
	private Dictionary<string, EmbeddedImage> drafts;
	private Dictionary<string, Dictionary<string, EmbeddedImage>> imageRelationsByPart;

	public bool GetExported()
	{
		return exported;
	}

	public void SetExported(bool value)
	{
		exported = value;
	}

	public bool GetCompressed()
	{
		return compressed;
	}

	public void SetCompressed(bool value)
	{
		compressed = value;
	}

	public bool GetStreaming()
	{
		return streaming;
	}

	public void SetStreaming(bool value)
	{
		streaming = value;
	}

	public bool GetDirty()
	{
		return dirty;
	}

	public void SetDirty(bool value)
	{
		dirty = value;
	}

	/// <summary>
	/// The read-only pair reads and writes hasCustomXml, so SetReadOnly(true) also makes
	/// hasCustomXml true; there is no separate read-only field.
	/// </summary>
	public bool GetReadOnly()
	{
		return hasCustomXml;
	}

	public void SetReadOnly(bool value)
	{
		hasCustomXml = value;
	}

	/// <summary>
	/// Creates an empty list in ReferenceIds on first read and returns that same list afterwards,
	/// so items added through Indexes are kept in ReferenceIds.
	/// </summary>
	private List<int> Indexes
	{
		get
		{
			if (ReferenceIds == null)
				ReferenceIds = new List<int>();
			return ReferenceIds;
		}
	}
	/// <summary>
	/// Works like Indexes but stores its list in PendingIds.
	/// </summary>
	private List<int> Offsets
	{
		get
		{
			if (PendingIds == null)
				PendingIds = new List<int>();
			return PendingIds;
		}
	}

	/// <summary>
	/// Internal, unlike most of its neighbours, so other types in the assembly can fill or read the
	/// templates map through this property.
	/// </summary>
	internal Dictionary<string, EmbeddedImage> Templates
	{
		get
		{
			if (templates == null)
				templates = new Dictionary<string, EmbeddedImage>();
			return templates;
		}
	}
	private Dictionary<string, byte[]> Binaries
	{
		get
		{
			if (null == binaries)
				binaries = new Dictionary<string, byte[]>();
			return binaries;
		}
	}
	private Dictionary<string, EmbeddedImage> Sources
	{
		get
		{
			if (sources == null)
				sources = new Dictionary<string, EmbeddedImage>();
			return sources;
		}
	}
	private Dictionary<string, EmbeddedImage> Backups
	{
		get
		{
			if (backups == null)
				backups = new Dictionary<string, EmbeddedImage>();
			return backups;
		}
	}


	/// <summary>
	/// Backs the sections field, which is a map from string to EmbeddedImage like templates,
	/// sources and backups; drafts and imageRelationsByPart have no lazy property here.
	/// </summary>
	private Dictionary<string, EmbeddedImage> Sections
	{
		get
		{
			if (sections == null)
			{
				sections = new Dictionary<string, EmbeddedImage>();
			}
			return sections;
		}
	}
	/// <summary>
	/// Backs levelOverrides, not a field named for text runs; the outer key is an int, each inner
	/// map goes from int to string, and inner maps are never created here, so callers must add
	/// them.
	/// </summary>
	private Dictionary<int, Dictionary<int, string>> TextRuns
	{
		get
		{
			if (levelOverrides == null)
			{
				levelOverrides = new Dictionary<int, Dictionary<int, string>>();
			}
			return levelOverrides;
		}
	}
	/// <summary>
	/// Fields, Bookmarks, Links and Entries each hold a separate string to DictionaryEntry map, so
	/// an entry added under one property is not visible through the others.
	/// </summary>
	private Dictionary<string, DictionaryEntry> Fields
	{
		get
		{
			if (fields == null)
			{
				fields = new Dictionary<string, DictionaryEntry>();
			}
			return fields;
		}
	}
	private Dictionary<string, DictionaryEntry> Bookmarks
	{
		get
		{
			if (bookmarks == null)
			{
				bookmarks = new Dictionary<string, DictionaryEntry>();
			}
			return bookmarks;
		}
	}
	private Dictionary<string, DictionaryEntry> Links
	{
		get
		{
			if (links == null)
			{
				links = new Dictionary<string, DictionaryEntry>();
			}
			return links;
		}
	}
	internal Dictionary<string, DictionaryEntry> Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new Dictionary<string, DictionaryEntry>();
			}
			return entries;
		}
	}

	internal Dictionary<string, Comment> Comments
	{
		get
		{
			if (comments == null)
			{
				comments = new Dictionary<string, Comment>();
			}
			return comments;
		}
	}

	internal Dictionary<string, System.IO.Stream> Streams
	{
		get
		{
			if (streams == null)
			{
				streams = new Dictionary<string, System.IO.Stream>();
			}
			return streams;
		}
	}

	/// <summary>
	/// Only the outer map is created; each inner stream map must be created by whoever adds a key.
	/// </summary>
	internal Dictionary<string, Dictionary<string, System.IO.Stream>> NestedStreams
	{
		get
		{
			if (nestedStreams == null)
			{
				nestedStreams = new Dictionary<string, Dictionary<string, System.IO.Stream>>();
			}
			return nestedStreams;
		}
	}

	/// <summary>
	/// Maps a header or footer type to its own name-keyed map of HeaderFooter objects; inner maps
	/// are not created here.
	/// </summary>
	internal Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> HeaderFooterMap
	{
		get
		{
			if (headerFooters == null)
			{
				headerFooters = new Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>>();
			}
			return headerFooters;
		}
	}

	private List<string> PendingNames
	{
		get
		{
			if (pendingNames == null)
			{
				pendingNames = new List<string>();
			}
			return pendingNames;
		}
	}

	internal List<string> TrackedNames
	{
		get
		{
			if (trackedNames == null)
			{
				trackedNames = new List<string>();
			}
			return trackedNames;
		}
	}

	internal List<string> ActiveNames
	{
		get
		{
			if (activeNames == null)
			{
				activeNames = new List<string>();
			}
			return activeNames;
		}
	}

	internal Dictionary<string, string> Attributes
	{
		get
		{
			if (attributes == null)
			{
				attributes = new Dictionary<string, string>();
			}
			return attributes;
		}
	}

	/// <summary>
	/// Backs customUiProperties; Substitutions and that field are one map.
	/// </summary>
	internal Dictionary<string, string> Substitutions
	{
		get
		{
			if (customUiProperties == null)
			{
				customUiProperties = new Dictionary<string, string>();
			}
			return customUiProperties;
		}
	}

	internal Dictionary<string, Dictionary<string, DictionaryEntry>> NestedEntries
	{
		get
		{
			if (nestedEntries == null)
			{
				nestedEntries = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
			}
			return nestedEntries;
		}
	}

	/// <summary>
	/// Backs nestedNames; NestedValues and that field are one map.
	/// </summary>
	internal Dictionary<string, Dictionary<string, string>> NestedValues
	{
		get
		{
			if (nestedNames == null)
			{
				nestedNames = new Dictionary<string, Dictionary<string, string>>();
			}
			return nestedNames;
		}
	}

	/// <summary>
	/// Keyed by the Comment object itself, so lookups depend on how Comment compares for equality.
	/// </summary>
	private Dictionary<Comment, string> CommentOwners
	{
		get
		{
			if (commentOwners == null)
			{
				commentOwners = new Dictionary<Comment, string>();
			}
			return commentOwners;
		}
	}

	internal Dictionary<string, string> Aliases
	{
		get
		{
			if (aliases == null)
			{
				aliases = new Dictionary<string, string>();
			}
			return aliases;
		}
	}

	internal Dictionary<string, string> Tags
	{
		get
		{
			if (tags == null)
			{
				tags = new Dictionary<string, string>();
			}
			return tags;
		}
	}

	internal Dictionary<string, string> Mappings
	{
		get
		{
			if (mappings == null)
			{
				mappings = new Dictionary<string, string>();
			}
			return mappings;
		}
	}

	internal Dictionary<string, string> Keywords
	{
		get
		{
			if (keywords == null)
			{
				keywords = new Dictionary<string, string>();
			}
			return keywords;
		}
	}

	internal Dictionary<string, string> Replacements
	{
		get
		{
			if (replacements == null)
			{
				replacements = new Dictionary<string, string>();
			}
			return replacements;
		}
	}

	internal Dictionary<string, string> Variables
	{
		get
		{
			if (variables == null)
			{
				variables = new Dictionary<string, string>();
			}
			return variables;
		}
	}

	internal Dictionary<string, Dictionary<string, string>> NestedAttributes
	{
		get
		{
			if (nestedAttributes == null)
			{
				nestedAttributes = new Dictionary<string, Dictionary<string, string>>();
			}
			return nestedAttributes;
		}
	}

	/// <summary>
	/// Backs commentIds, not footnoteMap or endnoteMap; keys are ints and values strings.
	/// </summary>
	private Dictionary<int, string> FootnoteTexts
	{
		get
		{
			if (commentIds == null)
			{
				commentIds = new Dictionary<int, string>();
			}
			return commentIds;
		}
	}

	private Dictionary<string, string> Titles
	{
		get
		{
			if (titles == null)
			{
				titles = new Dictionary<string, string>();
			}
			return titles;
		}
	}

	/// <summary>
	/// Parts is already created where it is declared, so this null branch runs only if parts is
	/// later set to null.
	/// </summary>
	internal List<string> Parts
	{
		get
		{
			if (parts == null)
			{
				parts = new List<string>();
			}
			return parts;
		}
	}

	/// <summary>
	/// Streams and nestedStreams are internal fields, so other code can read them directly while
	/// they are still null.
	/// </summary>
	internal Dictionary<string, System.IO.Stream> streams;

	internal Dictionary<string, Dictionary<string, System.IO.Stream>> nestedStreams;
	private List<string> parts = new List<string>();

	/// <summary>
	/// Titles, like parts, is created when the exporter is built, unlike most other maps in this
	/// class.
	/// </summary>
	private Dictionary<string, string> titles = new Dictionary<string, string>();


	private List<string> fontNames;
	/// <summary>
	/// FieldStack starts null and has no lazy property here, whereas openFields below is created
	/// when the exporter is built.
	/// </summary>
	private Stack<Field> fieldStack;
	private Dictionary<string, DictionaryEntry> fields;

	private Dictionary<string, DictionaryEntry> bookmarks;

	private Dictionary<string, DictionaryEntry> links;

	private Dictionary<string, DictionaryEntry> entries;

	private Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> headerFooters;

	private Dictionary<int, string> commentIds;
	private Dictionary<string, Comment> comments;
	private Dictionary<int, Footnote> footnoteMap;
	private Dictionary<int, Footnote> endnoteMap;
	private bool hasFootnotes;
	private bool hasEndnotes = false;
	private bool hasPendingStyles = false;
	private bool hasHyperlink = false;
	private Dictionary<string, string> keywords;

	private Dictionary<string, string> replacements;

	private Dictionary<string, string> variables;
	private Dictionary<string, Dictionary<string, string>> nestedAttributes;
	private Dictionary<string, string> mappings;
	private Dictionary<string, string> tags;
	private Dictionary<string, string> aliases;
	private Dictionary<string, Dictionary<string, string>> nestedNames;



	private bool hasNested = false;
	private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedEntries;

	/// <summary>
	/// PartHashes has no lazy property and stays null until it is assigned.
	/// </summary>
	private Dictionary<string, string> partHashes;

	private Dictionary<string, string> attributes;

	private Dictionary<string, string> customUiProperties;
	private List<string> activeNames;
	private List<string> trackedNames;



	private int counter;

	/// <summary>
	/// Lines, currentRange and the flags below hold the item currently being written rather than
	/// data for the whole document.
	/// </summary>
	private string[] lines;
	private TextRange currentRange;
	private bool isListItem;
	private bool isRevisionPass;
	private bool isNote;
	private bool isBreak;
	private int entryCount;
	/// <summary>
	/// Meaningful only while isHeaderFooter is set; otherwise it keeps whatever type was last
	/// assigned.
	/// </summary>
	private HeaderFooterType currentHeaderType;


	private bool isHeaderFooter;
	/// <summary>
	/// Created eagerly, so pushes and pops need no null check.
	/// </summary>
	private Stack<Field> openFields = new Stack<Field>();

	private bool isEmbedding;
	private bool watermarkPending;
	private int fontCounter;
	/// <summary>
	/// Also created eagerly, so it exists before any namespace is added.
	/// </summary>
	private Dictionary<string, string> namespaceMap = new Dictionary<string, string>();
	private Paragraph currentParagraph;
	private bool skipFieldContent = false;
	private bool hasBookmark = false;
	private bool hasComment = false;

	private List<string> pendingNames;


	/// <summary>
	/// Explicitly null until a field mark or document object is being processed.
	/// </summary>
	private FieldMark currentFieldMark = null;
	private IDocumentObject currentObject = null;
	private bool hasPendingComment = false;
	private Comment currentComment;
	/// <summary>
	/// Stored in the CommentOwners property on first read.
	/// </summary>
	private Dictionary<Comment, string> commentOwners;

	/// <summary>
	/// Starts false like every unassigned bool field here.
	/// </summary>
	private bool hasContent;
}
