/*
 * Loads a PDF from a file path, a byte array or a stream into an object model, and writes it back
 * either by appending to the original bytes or by a full rewrite. Every constructor copies its
 * input into an in-memory stream with trailing zero bytes removed. Initializer then builds the
 * cross-reference resolver, reads encryption, wraps the catalog, syncs the Info dictionary, reads
 * the header version and reads the tagged flag, in that order. Form, attachments, bookmarks,
 * conformance and document information are built from the catalog on first read and cached in
 * fields. The signature helpers find signature fields in Form and read signed byte ranges from the
 * retained document stream.
 */
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Exceptions;
using System;
using System.IO;
using LanvoDex.Fields;
using System.Collections.Generic;
using System.Xml;
using LanvoDex.Xmp;
using LanvoDex.Graphics;

/// <summary>
/// This class allows loading PDF document into an object.
/// Object model represents pdf elements like pages, images, etc. 
/// </summary>
internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
	#region Fields
	/// <summary>
	/// Only RGB, CMYK and GrayScale are ever stored here; the setter turns any other value into
	/// RGB.
	/// </summary>
	private PdfColorSpace colorSpace;
	private PdfAttachmentCollection attachments;
	/// <summary>
	/// Set by the path and byte-array constructors. ReadSecurity checks the separate password
	/// field, not this one.
	/// </summary>
	private string openPassword;
	private PdfPageNumber pageNumber;
	/// <summary>
	/// Filled by the PageNumber setter and read by index in AddTitle, one entry per outline item it
	/// processes.
	/// </summary>
	private PdfPageNumberCollection pageNumbers;
	/// <summary>
	/// Once true, every later WriteDocument call runs AddTitle before the cross table is saved.
	/// </summary>
	private bool pageNumbersChanged;
	/// <summary>
	/// Set only by DetectCatalogFeature while the catalog is being wrapped during construction.
	/// </summary>
	private bool catalogFeatureDetected;
	/// <summary>
	/// Set only by the path constructors. SaveToSource writes back to disk only when this is
	/// non-empty.
	/// </summary>
	private string filePath;
	/// <summary>
	/// Cached result of the Conformance getter. None means "not resolved", so a None result is
	/// worked out again on each read.
	/// </summary>
	private PdfConformanceLevel conformance;
	/// <summary>
	/// Set when Save takes the incremental branch, which appends the changes after a copy of the
	/// original bytes.
	/// </summary>
	private bool savedIncrementally;
	private bool createFormIfMissing;
	private LoadedDocumentContext context;
	/// <summary>
	/// Checked by ReadSecurity. If it is null when the document is encrypted, ReadSecurity replaces
	/// it with an empty string before the password check.
	/// </summary>
	private string password;
	/// <summary>
	/// The trimmed in-memory copy made by TrimStream. It is the source for ReadVersion,
	/// CopyOriginal and signature byte-range reads, and Dispose nulls it.
	/// </summary>
	private Stream documentStream;
	/// <summary>
	/// Result of ReadSecurity. Save and SaveToSource compare it with Security.Enabled to decide
	/// whether an incremental save is possible.
	/// </summary>
	private bool isEncrypted;
	private PdfFormWidget form;
	/// <summary>
	/// Makes the annotation scan in LoadFormFields run at most once when the catalog has no
	/// AcroForm.
	/// </summary>
	private bool formFieldsLoaded;
	private PdfBookmarkCollection bookmarks;
	/// <summary>
	/// When true, Dispose closes and disposes documentStream.
	/// </summary>
	private bool ownsStream;
	private bool disposed;
	private PdfDocumentInformation documentInformation;
	/// <summary>
	/// Target of the non-incremental branch of SaveToSource. Each constructor creates it before
	/// anything else.
	/// </summary>
	private MemoryStream saveBuffer;
	#endregion
	#region Properties

	internal bool CatalogFeatureDetected
	{
		get
		{
			return catalogFeatureDetected;
		}
		set
		{
			catalogFeatureDetected = value;
		}
	}

	public override PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		// Each assignment appends to pageNumbers, creating the collection on first use, so values
		// pile up rather than replace each other. It also flags the next save to write them
		// through AddTitle.
		set
		{
			if (pageNumbers == null)
				pageNumbers = new PdfPageNumberCollection();
			pageNumbersChanged = true;
			pageNumbers.Add(value);
		}
	}

	internal string OpenPassword
	{
		get
		{
			return openPassword;
		}
		set
		{
			openPassword = value;
		}
	}

	public override PdfAttachmentCollection Attachments
	{
		// On first read, the catalog's Names dictionary is wrapped and bound when it resolves to a
		// dictionary. Otherwise CreateAttachments makes a Names entry with an empty collection.
		// Either way the result is cached.
		get
		{
			if (attachments == null)
			{
				PdfDictionary attachNameTree = GetNames();
				if (attachNameTree != null)
				{
					attachments = new PdfAttachmentCollection(attachNameTree, CrossTable);
					Catalog.Bind(attachments);
				}
				else
					CreateAttachments();
			}
			return attachments;
		}
	}

	public override PdfColorSpace ColorSpace
	{
		// Any stored value outside the three supported spaces is reported as RGB, so the getter
		// returns only RGB, CMYK or GrayScale.
		get
		{
			if (colorSpace != PdfColorSpace.RGB && colorSpace != PdfColorSpace.CMYK && colorSpace != PdfColorSpace.GrayScale)
				return PdfColorSpace.RGB;
			return colorSpace;
		}
		set
		{
			if (value != PdfColorSpace.RGB && value != PdfColorSpace.CMYK && value != PdfColorSpace.GrayScale)
				colorSpace = PdfColorSpace.RGB;
			else
				colorSpace = value;
		}
	}

	public bool CreateFormIfMissing
	{
		get
		{
			return createFormIfMissing;
		}
		set
		{
			createFormIfMissing = value;
		}
	}

	public override PdfForm Form
	{
		// Tried in order: the cached form, then a wrapper around the catalog's AcroForm, then a
		// new empty form when CreateFormIfMissing is set, then a single scan of page annotations
		// through LoadFormFields. The result can still be null when nothing produces a field.
		get
		{
			if (form != null)
				return form;

			PdfDictionary acroForm = GetAcroForm();
			if (acroForm != null)
			{
				form = new PdfFormWidget(acroForm, CrossTable);
				Catalog.Bind(form);
				// Once the AcroForm wrapper is bound, each page that is a PdfPageWidget
				// initializes its form fields, unless the static IgnoreFormFields switch is on.
				if (!PdfPageBase.IgnoreFormFields)
				{
					for (int i = 0; i < (form.CrossTable.Document as PdfLoadedDocument).Pages.Count; i++)
					{
						if ((form.CrossTable.Document as PdfLoadedDocument).Pages[i] is PdfPageWidget)
							((form.CrossTable.Document as PdfLoadedDocument).Pages[i] as PdfPageWidget).InitializeFormFields();
					}
				}
			}
			else if (CreateFormIfMissing)
			{
				form = new PdfFormWidget(CrossTable);
				// The new empty form is stored as a reference under a catalog key and bound, so it
				// is written out on save.
				Catalog.SetReference(PdfNamedAction.Decode("", 3), new PdfReference(form));
				Catalog.Bind(form);
			}

			// Runs only when neither an AcroForm nor CreateFormIfMissing produced a form, and only
			// on the first such read. Later reads don't rescan the annotations.
			if (form == null && !formFieldsLoaded)
			{
				formFieldsLoaded = true;
				LoadFormFields();
			}
			return form;
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			// If the catalog has Outlines, the dereferenced dictionary is wrapped and initialized
			// once. Otherwise CreateBookmarks registers a new empty collection. Both paths cache
			// into bookmarks.
			if (Catalog.ContainsKey("Outlines"))
			{
				if (bookmarks == null)
				{
					PdfDictionary alink = PdfObjectResolver.Dereference(Catalog["Outlines"]) as PdfDictionary;
					bookmarks = new PdfBookmarkCollection(alink, CrossTable);
					bookmarks.Initialize();
				}
			}
			else if (bookmarks == null)
			{
				bookmarks = CreateBookmarks();
			}
			return bookmarks;
		}
	}

	internal LoadedDocumentContext Context
	{
		get
		{
			if (context == null)
				context = new LoadedDocumentContext(this);
			return context;
		}
	}

	public override PdfConformanceLevel Conformance
	{
		// First scans the dictionaries in a catalog array, skipping entries that aren't
		// dictionaries, and can set Pdf_A1B or, when an Info entry also matches, Pdf_X1A2001. If
		// that array exists and the result isn't Pdf_A1B, the result is returned at once, even
		// when it is None. Otherwise the XMP metadata decides. So a Pdf_A1B from the array is kept
		// only if the XMP scan confirms it, and it is reset to None when the scan finds nothing.
		get
		{
			if (conformance != PdfConformanceLevel.None)
				return conformance;

			PdfArray intents = Catalog[PdfNamedAction.Decode("", 19)] as PdfArray;
			if (intents != null)
			{
				for (int i = 0; i < intents.Count; i++)
				{
					PdfDictionary intent = intents[i] as PdfDictionary;
					if (intent == null)
						continue;
					PdfName subtype = intent[PdfNamedAction.Decode("", 19)] as PdfName;
					if (subtype.Value == PdfNamedAction.Decode("", 19))
					{
						conformance = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.Value == PdfNamedAction.Decode("", 19) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.Decode("", 19)))
					{
						PdfString version = DocumentInformation.Dictionary[PdfNamedAction.Decode("", 19)] as PdfString;
						if (version.Value == PdfNamedAction.Decode("", 19))
						{
							conformance = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			if (intents != null && conformance != PdfConformanceLevel.Pdf_A1B)
				return conformance;

			string partName = PdfNamedAction.Decode("", 19);
			string conformanceName = PdfNamedAction.Decode("", 19);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			// Walks two levels below the xmpmeta element. For each grandchild, the two attributes
			// are checked first. Then, only if its inner XML contains a marker, its two child
			// elements are checked, and these can give Pdf_A1B or Pdf_A1A.
			foreach (XmlNode node in xmpmeta.ChildNodes)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlAttribute part = child.Attributes[partName];
					XmlAttribute level = child.Attributes[conformanceName];
					if (part != null && level != null && part.Value == PdfNamedAction.Decode("", 19) && level.Value == PdfNamedAction.Decode("", 19))
					{
						conformance = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (!child.InnerXml.Contains(PdfNamedAction.Decode("", 19)))
						continue;
					if (child[partName] != null && child[partName].InnerText == PdfNamedAction.Decode("", 19)
						&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.Decode("", 19))
					{
						conformance = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (child[partName] != null && child[partName].InnerText == PdfNamedAction.Decode("", 19)
						&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.Decode("", 19))
					{
						conformance = PdfConformanceLevel.Pdf_A1A;
						found = true;
						break;
					}
				}
				// Leaves the outer loop as well once the inner loop has matched.
				if (found)
					break;
			}

			if (!found)
				conformance = PdfConformanceLevel.None;
			return conformance;
		}
		set
		{
			conformance = value;
		}
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Usually already filled by SyncDocumentInformation during construction. Otherwise the
			// trailer's Info dictionary is wrapped, or the base implementation supplies the object
			// when Info is missing.
			if (documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.Trailer;
				PdfDictionary tracked = PdfObjectResolver.Dereference(trailer["Info"]) as PdfDictionary;
				if (tracked != null)
					documentInformation = new PdfDocumentInformation(tracked, Catalog);
				else
					documentInformation = base.DocumentInformation;
			}
			return documentInformation;
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
	}
	#endregion

	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class with path.
	/// </summary>
	/// <param name="path">The Pdf file path.</param>
	public PdfLoadedDocument(string path) : this(CreateStream(path), true)
	{
		// The chained constructor has already copied the file into memory and closed the file
		// stream. ownsStream makes Dispose close that in-memory copy.
		ownsStream = true;
		filePath = path;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class with path.
	/// </summary>
	/// <param name="path">The Pdf file path.</param>
	/// <param name="password">The owner password.</param>
	public PdfLoadedDocument(string path, string password) : this(CreateStream(path), password)
	{
		// Chains to the public stream-and-password constructor, which throws ArgumentNullException
		// when the password is null.
		ownsStream = true;
		OpenPassword = password;
		filePath = path;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class with bytes.
	/// </summary>
	/// <param name="bytes">The Pdf file contents.</param>
	public PdfLoadedDocument(byte[] bytes) : this(CreateStream(bytes), true)
	{
		// The byte array is wrapped, then copied again by TrimStream and the wrapper closed, so
		// later changes to the caller's array don't reach the document.
		ownsStream = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class with buffer.
	/// </summary>
	/// <param name="bytes">The Pdf file contents.</param>
	/// <param name="password">The owner password.</param>
	public PdfLoadedDocument(byte[] bytes, string password) : this(CreateStream(bytes), password)
	{
		OpenPassword = password;
		ownsStream = true;
	}

	internal PdfLoadedDocument(Stream fxstream, bool closeStream)
	{
		// Created before the stream is read so that SaveToSource always has a buffer to write
		// into.
		saveBuffer = new MemoryStream();
		if (fxstream != null)
		{
			// TrimStream reads the whole stream from position 0 into a new memory stream, so
			// closing fxstream afterwards doesn't affect the document.
			Stream unclosedStream = TrimStream(fxstream);
			if (closeStream)
				fxstream.Close();
			Initializer(unclosedStream);
		}
		else
			throw new ArgumentNullException("fxstream");
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class with stream.
	/// </summary>
	/// <param name="fxstream">The Pdf file contents.</param>
	internal PdfLoadedDocument(Stream fxstream, string password, bool closeStream)
	{
		saveBuffer = new MemoryStream();
		if (fxstream != null)
		{
			Stream unclosedStream = TrimStream(fxstream);
			if (closeStream)
				fxstream.Close();
			// Assigned before Initializer because ReadSecurity, called from Initializer, checks
			// this password against the encryption dictionary.
			this.password = password;
			Initializer(unclosedStream);
		}
		else
			throw new ArgumentNullException("fxstream");
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class with stream.
	/// </summary>
	/// <param name="fxstream">The Pdf file contents.</param>
	public PdfLoadedDocument(Stream fxstream)
	{
		saveBuffer = new MemoryStream();
		if (fxstream == null)
			throw new ArgumentNullException("fxstream");

		// The caller's stream is copied and left open here. ownsStream only makes Dispose close
		// the trimmed copy.
		Stream unclosedStream = TrimStream(fxstream);
		Initializer(unclosedStream);
		ownsStream = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class with stream.
	/// </summary>
	/// <param name="fxstream">The Pdf file contents.</param>
	public PdfLoadedDocument(Stream fxstream, string password)
	{
		saveBuffer = new MemoryStream();

		if (fxstream == null)
			throw new ArgumentNullException("fxstream");
		// Unlike the internal overload, a null password is rejected here rather than turned into
		// an empty string by ReadSecurity.
		if (password == null)
			throw new ArgumentNullException("password");
		
		this.password = password;
		Stream unclosedStream = TrimStream(fxstream);
		Initializer(unclosedStream);
	}

	#endregion

	~PdfLoadedDocument()
	{
		// Called from the finalizer with disposing false, so page render handles are skipped, but
		// an owned documentStream is still closed.
		Dispose(false);
	}

	#region Private methods

	private static Stream CreateStream(string path)
	{
		// A null path and a missing file throw different exceptions before anything is opened.
		if (path == null)
			throw new ArgumentNullException(PdfNamedAction.Decode("", 8));
		if (!File.Exists(path))
			throw new ArgumentException(PdfNamedAction.Decode("", 8), PdfNamedAction.Decode("", 8));

		FileInfo info = new FileInfo(path);
		// A read-only file is opened with OpenRead directly. Any other file is opened for reading
		// with read sharing, and OpenRead is tried again if that open throws an IOException.
		bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
			return info.OpenRead();

		Stream fileStream;
		try
		{
			fileStream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			fileStream = info.OpenRead();
		}
		return fileStream;
	}

	private static Stream CreateStream(byte[] bytes)
	{
		if (bytes == null)
			throw new ArgumentNullException(PdfNamedAction.Decode("", 5));
		// MemoryStream wraps the array without copying it. The copy comes later, from TrimStream
		// in the chained constructor.
		return new MemoryStream(bytes);
	}

	/// <summary>
	/// Process the Pdf stream.
	/// </summary>
	/// <param name="stream">The stream</param>
	private void Initializer(Stream stream)
	{
		// A memory stream returned by TrimStream always passes this check. The check matters for
		// any other stream handed straight to Initializer.
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException("Can't access to stream", "stream");

		documentStream = stream;
		TrailerDictionary objects = new TrailerDictionary();
		base.SetPdfObjects(objects);
		m_sections = new PdfSectionCollection(this);
		PdfObjectResolver cross = new PdfObjectResolver(stream, this);
		// When the resolver hasn't loaded its cross references, XrefReader scans the stream for
		// entries and merges them into the resolver before it is installed.
		if (!cross.CrossReferences.IsLoaded)
		{
			XrefReader reader = new XrefReader(stream, cross.CrossReferences);
			Dictionary<long, CrossRefEntry> entries = reader.ReadEntries();
			cross.CrossReferences.Merge(entries, cross);
		}

		base.SetCrossTable(cross);
		// The order matters: ReadSecurity needs the installed cross table; SyncDocumentInformation
		// uses Catalog and isEncrypted; ReadVersion reads the catalog's Version entry.
		isEncrypted = ReadSecurity();
		base.SetCatalog(CreateCatalog());
		SyncDocumentInformation();
		ReadFileVersion();
		CheckDocHasTaggedContent();
	}

	private void CheckDocHasTaggedContent()
	{
		// A missing MarkInfo dictionary or Marked key leaves FileStructure.TaggedPdf unchanged.
		var markinfo = CrossTable.DocumentCatalog["MarkInfo"] as PdfDictionary;
		if (markinfo != null && markinfo.ContainsKey("Marked"))
		{
			PdfBoolean marked = markinfo["Marked"] as PdfBoolean;
			FileStructure.TaggedPdf = marked.Value;
		}
	}

	private void ReadFileVersion()
	{
		// LoadFile is true only while the version is read with tryRepair enabled, and it is reset
		// straight after.
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	private PdfVersion ReadVersion(bool tryRepair)
	{
		// Defaults to 1.5 when the first line lacks the expected prefix, when no second line
		// exists, or when the header text isn't in the table.
		PdfVersion version = PdfVersion.Version1_5;
		var reader = new PdfStreamReader(documentStream);

		reader.Position = 0L;
		string sentence = reader.ReadLine();
		string originalVersion = string.Empty;

		// A catalog Version entry, which may be a reference, becomes a header-style string such as
		// "%PDF-1.7" so it can be compared with the file header.
		if (Catalog != null && Catalog.ContainsKey("Version"))
		{
			IPdfPrimitive catalog = Catalog["Version"];
			if (catalog is PdfReference)
				catalog = (catalog as PdfReference).Object;
			originalVersion = string.Concat("%PDF-", (catalog as PdfName).Value);
		}

		if (!sentence.StartsWith(PdfNamedAction.Decode("", 6)))
			return version;

		sentence = reader.ReadLine();
		if (sentence == null)
			return version;

		// Keeps the larger version. For example, header "%PDF-1.4" with catalog version 1.7
		// compares lower than "%PDF-1.7", so "%PDF-1.7" is looked up and Version1_7 is returned.
		if (originalVersion != string.Empty)
		{
			if (String.Compare(sentence, originalVersion) < 0)
				sentence = originalVersion;
		}

		// A static lookup table on ActionTable, built once and then shared. It maps exact header
		// strings to indexes 0 to 7, so any other text, such as trailing characters, is left at
		// the default.
		if (ActionTable.HeaderVersions == null)
		{
			ActionTable.HeaderVersions = new Dictionary<string, int>(8) { { "%PDF-1.0", 0 }, { "%PDF-1.1", 1 }, { "%PDF-1.2", 2 }, { "%PDF-1.3", 3 }, { "%PDF-1.4", 4 }, { "%PDF-1.5", 5 }, { "%PDF-1.6", 6 }, { "%PDF-1.7", 7 } };
		}

		int idx;
		if (ActionTable.HeaderVersions.TryGetValue(sentence, out idx))
		{
			switch (idx)
			{
				case 0:
					{
						version = PdfVersion.Version1_0;
						break;
					}
				case 1:
					{
						version = PdfVersion.Version1_1;
						break;
					}
				case 2:
					{
						version = PdfVersion.Version1_2;
						// A 1.2 header turns off incremental updates, but only during the
						// load-time read, so later saves of such a file are full rewrites.
						if (tryRepair)
							FileStructure.IncrementalUpdate = false;
						break;
					}
				case 3:
					{
						version = PdfVersion.Version1_3;
						break;
					}
				case 4:
					{
						version = PdfVersion.Version1_4;
						break;
					}
				case 5:
					{
						version = PdfVersion.Version1_5;
						break;
					}
				case 6:
					{
						version = PdfVersion.Version1_6;
						break;
					}
				case 7:
					{
						version = PdfVersion.Version1_7;
						break;
					}
			}
		}
		return version;
	}

	private XrefTable CreateCatalog()
	{
		// The wrapper is registered in place of the raw catalog dictionary, so later lookups of
		// that object resolve to the wrapper. The feature check then runs on the wrapper.
		XrefTable catalog = new XrefTable(this, CrossTable.DocumentCatalog);
		PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, catalog);
		DetectCatalogFeature(catalog);
		return catalog;
	}

	private void DetectCatalogFeature(PdfDictionary catalog)
	{
		// The catalog entry may be a reference or a direct dictionary, and both forms are checked
		// for the same inner keys. The second block repeats the test only when the first found
		// nothing.
		if (catalog.ContainsKey(PdfNamedAction.Decode("", 13)))
		{
			if (catalog[PdfNamedAction.Decode("", 13)] is PdfReference)
			{
				PdfReference reference = catalog[PdfNamedAction.Decode("", 13)] as PdfReference;
				PdfDictionary referenced = reference.Object as PdfDictionary;
				if (referenced != null && referenced.ContainsKey(PdfNamedAction.Decode("", 13)))
					CatalogFeatureDetected = true;
			}
			else if (catalog[PdfNamedAction.Decode("", 13)] is PdfDictionary)
			{
				PdfDictionary direct = catalog[PdfNamedAction.Decode("", 13)] as PdfDictionary;
				if (direct.ContainsKey(PdfNamedAction.Decode("", 13)) || direct.ContainsKey(PdfNamedAction.Decode("", 13)))
					CatalogFeatureDetected = true;
			}
		}

		if (CatalogFeatureDetected || !catalog.ContainsKey(PdfNamedAction.Decode("", 13)))
			return;

		if (catalog[PdfNamedAction.Decode("", 13)] is PdfReference)
		{
			PdfReference reference = catalog[PdfNamedAction.Decode("", 13)] as PdfReference;
			PdfDictionary referenced = reference.Object as PdfDictionary;
			if (referenced != null && (referenced.ContainsKey(PdfNamedAction.Decode("", 13)) || referenced.ContainsKey(PdfNamedAction.Decode("", 13))))
				CatalogFeatureDetected = true;
		}
		else if (catalog[PdfNamedAction.Decode("", 13)] is PdfDictionary)
		{
			PdfDictionary direct = catalog[PdfNamedAction.Decode("", 13)] as PdfDictionary;
			if (direct.ContainsKey(PdfNamedAction.Decode("", 13)) || direct.ContainsKey(PdfNamedAction.Decode("", 13)))
				CatalogFeatureDetected = true;
		}
	}

	private void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoValue = CrossTable.Trailer["Info"];
		// A direct Info dictionary is given a new reference and added to the cross table's
		// objects, so it is handled like an indirect one.
		if (infoValue != null)
		{
			if (infoValue is PdfReference)
			{
				info = PdfObjectResolver.Dereference(infoValue) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(infoValue);
				info = PdfObjectResolver.Dereference(reference) as PdfDictionary;
				CrossTable.Objects.Add(info);
			}
		}

		// Only for encrypted documents that have XMP metadata: each Info entry that already exists
		// and differs from a non-empty XMP value is overwritten with that value. Missing Info keys
		// are never added.
		if (info != null && isEncrypted && Catalog.Metadata != null)
		{
			XmpMetadata metadata = Catalog.Metadata;

			if (info.ContainsKey(PdfNamedAction.Decode("", 12)) && metadata.PDFSchema != null
				&& metadata.PDFSchema.Producer != string.Empty
				&& metadata.PDFSchema.Producer != (info[PdfNamedAction.Decode("", 12)] as PdfString).Value)
			{
				info.SetProperty(PdfNamedAction.Decode("", 12), new PdfString(metadata.PDFSchema.Producer));
			}

			if (info.ContainsKey(PdfNamedAction.Decode("", 12)) && metadata.DublinCoreSchema.Creator.Items != null
				&& metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
				&& metadata.DublinCoreSchema.Creator.Items[0] != (info[PdfNamedAction.Decode("", 12)] as PdfString).Value)
			{
				info.SetProperty(PdfNamedAction.Decode("", 12), new PdfString(metadata.DublinCoreSchema.Creator.Items[0]));
			}

			if (info.ContainsKey(PdfNamedAction.Decode("", 12)) && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.Title.DefaultText != string.Empty
				&& metadata.DublinCoreSchema.Title.DefaultText != (info[PdfNamedAction.Decode("", 12)] as PdfString).Value)
			{
				info.SetProperty(PdfNamedAction.Decode("", 12), new PdfString(metadata.DublinCoreSchema.Title.DefaultText));
			}

			if (info.ContainsKey(PdfNamedAction.Decode("", 12)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.CreatorTool != string.Empty
				&& metadata.BasicSchema.CreatorTool != (info[PdfNamedAction.Decode("", 12)] as PdfString).Value)
			{
				info.SetProperty(PdfNamedAction.Decode("", 12), new PdfString(metadata.BasicSchema.CreatorTool));
			}

			if (info.ContainsKey(PdfNamedAction.Decode("", 12)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.CreateDate.ToString() != string.Empty
				&& metadata.BasicSchema.CreateDate.ToString() != (info[PdfNamedAction.Decode("", 12)] as PdfString).Value)
			{
				DateTime created = metadata.BasicSchema.CreateDate;
				// XMP dates are written back as strings in the format given by the decoded
				// pattern, not in their default ToString form.
				info.SetProperty(PdfNamedAction.Decode("", 12), new PdfString(created.ToString(PdfNamedAction.Decode("", 12))));
			}

			if (info.ContainsKey(PdfNamedAction.Decode("", 12)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.ModifyDate.ToString() != string.Empty
				&& metadata.BasicSchema.ModifyDate.ToString() != (info[PdfNamedAction.Decode("", 12)] as PdfString).Value)
			{
				DateTime modified = metadata.BasicSchema.ModifyDate;
				info.SetProperty(PdfNamedAction.Decode("", 12), new PdfString(modified.ToString(PdfNamedAction.Decode("", 12))));
			}
		}

		if (info != null)
		{
			// The wrapper is registered in place of the raw Info dictionary, so saves write the
			// wrapped object.
			documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ReregisterReference(info, ((IPdfWrapper)documentInformation).Element);
		}
	}

	private bool ReadSecurity()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.Trailer;
		PdfDictionary encrypt = CrossTable.EncryptionDictionary;

		// Without an encryption dictionary nothing is set up and the document counts as not
		// encrypted.
		if (encrypt == null)
			return encrypted;

		if (password == null)
			password = string.Empty;

		// Encrypted files must have a trailer ID. Its first element is the value passed to
		// CheckPassword.
		IPdfPrimitive id = trailer["ID"];
		if (id == null)
			throw new PdfDocumentException(PdfNamedAction.Decode("", 0));

		PdfArray idArray = id as PdfArray;
		PdfString word = idArray[0] as PdfString;
		encrypted = true;
		SecurityHandler handler = new SecurityHandler();
		if (encrypt.ContainsKey(PdfNamedAction.Decode("", 0)))
			handler.SetEncryptMetadata((encrypt[PdfNamedAction.Decode("", 0)] as PdfBoolean).Value);
		handler.ReadFromDictionary(encrypt);

		// A wrong password throws before any security state is installed, so construction fails.
		if (!handler.CheckPassword(password, word))
			throw new PdfDocumentException(PdfNamedAction.Decode("", 0));

		// Once the password is accepted, the encryption dictionary itself is marked as not
		// encrypted, and the handler is shared by Security and the cross table.
		encrypt.SetEncrypted(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = handler;
		base.SetSecurity(security);
		CrossTable.SetEncryptor(handler);
		return encrypted;
	}

	private PdfDictionary GetAcroForm()
	{
		XrefTable catalog = Catalog;
		// Returns the dereferenced AcroForm entry, or null when it is missing or isn't a
		// dictionary.
		PdfDictionary acro = PdfObjectResolver.Dereference(catalog["AcroForm"]) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (acro != null && acro.ContainsKey("XFA"))
			fields = acro["XFA"] as PdfArray;
		if (catalog.ContainsKey("AcroForm") && fields.Count == 0)
			acro = PdfObjectResolver.Dereference(catalog["AcroForm"]) as PdfDictionary;
		return acro;
	}

	private PdfDictionary GetNames()
	{
		XrefTable catalog = Catalog;
		// Null when the catalog has no Names entry or it doesn't resolve to a dictionary.
		return PdfObjectResolver.Dereference(catalog["Names"]) as PdfDictionary;
	}

	private void WriteDocument(DocumentWriter writer)
	{
		writer.SetDocument(this);
		// Page-number titles are added before the cross table is saved, so they go into the same
		// output.
		if (pageNumbersChanged)
			AddTitle();
		CrossTable.Save(writer);
		PostSaveHandler handler = new PostSaveHandler(writer);
		// Subscribers to the saved event get a handler wrapping the same writer.
		base.OnDocumentSaved(handler);
	}

	private void CopyOriginal(DocumentWriter writer)
	{
		// Copies the whole original stream into the writer first, so an incremental save appends
		// its objects after the unchanged bytes.
		long length = documentStream.Length;
		byte[] data = new byte[length];
		documentStream.Position = 0L;
		documentStream.Read(data, 0, (int)length);
		writer.Write(data);
	}

	private Stream TrimStream(Stream stream)
	{
		// Reads the entire stream from the start, drops trailing zero bytes and returns a new
		// memory stream. For example, a file ending in "%%EOF" plus three zero bytes loses exactly
		// those three bytes. The returned stream is left positioned at its end.
		byte[] buffer = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(buffer, 0, buffer.Length);
		int last = buffer.Length - 1;
		while (buffer[last] == 0)
			last--;
		byte[] trimmed = new byte[last + 1];
		Array.Copy(buffer, trimmed, last + 1);
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		return result;
	}

	/// <summary>
	/// Create widget for acrofgields with no widget
	/// </summary>
	private void LoadFormFields()
	{
		// NewForm is only a scratch factory for CreateField. The real form is created and bound
		// only when the first annotation yields a field, so form stays null if none does.
		PdfFormWidget NewForm = new PdfFormWidget(CrossTable);
		PdfField field = null;

		if (PdfPageBase.IgnoreFormFields)
			return;

		for (int i = 0; i < Pages.Count; i++)
		{
			if (!(Pages[i] is PdfPageWidget))
				continue;

			PdfPageWidget pageWidget = Pages[i] as PdfPageWidget;
			foreach (PdfDictionary anno in pageWidget.TerminalAnnotation)
			{
				field = NewForm.FieldsWidget.CreateField(anno);
				if (field == null)
					continue;
				if (form == null)
				{
					form = new PdfFormWidget(CrossTable);
					Catalog.Bind(form);
				}
				// Each matching annotation is recorded both as a terminal field dictionary and as
				// a parsed field on the same form.
				form.TerminalFields.Add(anno);
				form.FieldsWidget.AddField(field);
			}
		}
	}

	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		// Returns the first signature field whose signature name, or whose string entry in its
		// dictionary, equals the given name. Returns null if none matches.
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
				return field;
			if (fieldDictionary != null && fieldDictionary[PdfNamedAction.Decode("", 17)] != null
				&& (fieldDictionary[PdfNamedAction.Decode("", 17)] as PdfString).Value == signatureName)
				return field;
		}
		return null;
	}

	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		// Returns the entry after the first matching field, which is null if that entry isn't a
		// signature field. Returns the match itself when it is last. With no match it returns the
		// last entry cast to a signature field, which may be null.
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			bool matches = fieldDictionary != null && fieldDictionary[PdfNamedAction.Decode("", 8)] != null
				&& (fieldDictionary[PdfNamedAction.Decode("", 8)] as PdfString).Value == signatureName;
			if (!matches && (field.Signature == null || !(field.Signature.SignatureName == signatureName)))
				continue;
			if (i != formWidget.FieldsWidget.Count - 1)
				return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			return field;
		}
		return field;
	}

	private byte[] ReadByteRange(PdfArray byteRange)
	{
		// The first pass checks each (start, count) pair and the running total against the stream
		// length before anything is allocated. For example, [0 100 300 50] on a 400-byte stream
		// reads bytes 0 to 99 and then 300 to 349, giving 150 bytes. An odd trailing element is
		// ignored.
		long streamLength = documentStream.Length;
		long length = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			long start = (byteRange[2 * i] as PdfNumber).IntValue;
			long count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
			if (start < 0 || count < 0 || start + count > streamLength)
				throw new ArgumentOutOfRangeException("byteRange");
			length += count;
			if (length > streamLength)
				throw new ArgumentOutOfRangeException("byteRange");
		}

		byte[] data = new byte[length];
		int offset = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
			ReadBytes(data, (byteRange[2 * i] as PdfNumber).IntValue, offset, count);
			offset += count;
		}
		return data;
	}

	private int ReadBytes(byte[] buffer, int position, int offset, int count)
	{
		// The stream position is restored after reading, so other readers of documentStream keep
		// their place. The return value is the number of bytes actually read.
		long current = documentStream.Position;
		documentStream.Seek((long)position, SeekOrigin.Begin);
		int read = documentStream.Read(buffer, offset, count);
		documentStream.Seek(current, SeekOrigin.Begin);
		return read;
	}
	#endregion

	public void SaveToSource()
	{
		// documentStream must be writable. The in-memory copy made by TrimStream is writable.
		documentStream.Position = 0L;
		if (!documentStream.CanWrite)
			throw new PdfException(PdfNamedAction.Decode("", 16));

		using (DocumentWriter writer = new DocumentWriter(documentStream))
		{
			// The same test Save uses for an incremental save, without the version check. When it
			// passes, the document is saved over its own stream; otherwise it is saved into
			// saveBuffer.
			if (Security.Enabled == isEncrypted
				&& (!isEncrypted || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& documentStream.CanWrite)
			{
				writer.Position = 0L;
				Save(documentStream);
				return;
			}

			Save(saveBuffer);
			// For documents not opened from a path, the non-incremental branch ends after writing
			// to saveBuffer.
			if (string.IsNullOrEmpty(filePath))
				return;

			// The file is opened for writing without truncation, and the current bytes of
			// documentStream are written from its start.
			using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
			{
				int length = (int)documentStream.Length;
				documentStream.Position = 0L;
				byte[] data = new byte[length];
				documentStream.Read(data, 0, length);
				file.Write(data, 0, length);
				file.Flush();
			}
		}
	}

	public void CreateForm()
	{
		// Does nothing when a form already exists. Otherwise the new form is stored by reference
		// under a catalog key and bound.
		if (form == null)
		{
			form = new PdfFormWidget(CrossTable);
			Catalog.SetReference(PdfNamedAction.Decode("", 7), new PdfReference(form));
			Catalog.Bind(form);
		}
	}

	internal override bool VerifySignature(string signatureName)
	{
		return VerifySignature(signatureName, false);
	}

	internal bool VerifySignatureStrict(string signatureName)
	{
		return VerifySignature(signatureName, true);
	}

	internal bool VerifySignature(string signatureName, bool strict)
	{
		// Empty names throw. A form with no fields, or no signature field matching the name,
		// throws ApplicationException before verification starts.
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.Decode("", 4));

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.Decode("", 4));

		PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
		if (field == null)
			throw new ApplicationException(string.Format(PdfNamedAction.Decode("", 4), signatureName));

		PdfDictionary fieldDictionary = field.Dictionary;
		bool result;
		try
		{
			PdfDictionary signature;
			// The field's signature entry may be a reference or a direct dictionary. When it is
			// neither, the result is false rather than an exception.
			if (fieldDictionary[PdfNamedAction.Decode("", 4)] is PdfReference)
				signature = (fieldDictionary[PdfNamedAction.Decode("", 4)] as PdfReference).Object as PdfDictionary;
			else
				signature = fieldDictionary[PdfNamedAction.Decode("", 4)] as PdfDictionary;

			if (signature == null)
			{
				result = false;
			}
			else
			{
				PdfArray byteRange = signature[PdfNamedAction.Decode("", 4)] as PdfArray;
				if (byteRange == null)
					byteRange = signature[PdfNamedAction.Decode("", 4)] as PdfArray;
				byte[] data = ReadByteRange(byteRange);

				// If a later signature field exists and its entry doesn't hold this name, this
				// signature is checked against that field's byte range when it has one. Otherwise
				// the signature's own byte range is used.
				PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
				PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
				if (nextDictionary == null || nextDictionary[PdfNamedAction.Decode("", 4)] == null
					|| (nextDictionary[PdfNamedAction.Decode("", 4)] as PdfString).Value == signatureName)
				{
					result = SignatureVerifier.Create(signature, strict).Verify(data);
				}
				else
				{
					byteRange = nextDictionary[PdfNamedAction.Decode("", 4)] as PdfArray;
					if (byteRange == null)
						byteRange = nextDictionary[PdfNamedAction.Decode("", 4)] as PdfArray;
					if (byteRange == null)
						result = SignatureVerifier.Create(signature, strict).Verify(data);
					else
						result = SignatureVerifier.Create(signature, strict).Verify(ReadByteRange(byteRange));
				}
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.Decode("", 4), signatureName));
		}
		return result;
	}

	internal bool HasPermissionSignature()
	{
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.Decode("", 6));

		// Returns true at the first signature field holding a reference dictionary whose string
		// entry equals the marker value. With no such field, it falls back to whether the
		// catalog's permissions dictionary has the key.
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.Decode("", 6)))
				continue;
			PdfArray references = PdfObjectResolver.Dereference(fieldDictionary[PdfNamedAction.Decode("", 6)]) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.Decode("", 6))
					&& (PdfObjectResolver.Dereference(reference[PdfNamedAction.Decode("", 6)]) as PdfString).Value == PdfNamedAction.Decode("", 6))
					return true;
			}
		}

		PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog[PdfNamedAction.Decode("", 6)]) as PdfDictionary;
		if (permissions == null || !permissions.ContainsKey(PdfNamedAction.Decode("", 6)))
			return false;
		return true;
	}

	internal void RemovePermissionSignature()
	{
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.Decode("", 11));

		// Uses the same scan as HasPermissionSignature, but removes each matching field from the
		// form. It then removes the key from the catalog's permissions dictionary.
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.Decode("", 11)))
				continue;
			PdfArray references = PdfObjectResolver.Dereference(fieldDictionary[PdfNamedAction.Decode("", 11)]) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.Decode("", 11))
					&& (PdfObjectResolver.Dereference(reference[PdfNamedAction.Decode("", 11)]) as PdfString).Value == PdfNamedAction.Decode("", 11))
					formWidget.FieldsWidget.Remove(field);
			}
		}

		PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog[PdfNamedAction.Decode("", 11)]) as PdfDictionary;
		if (permissions != null && permissions.ContainsKey(PdfNamedAction.Decode("", 11)))
			permissions.Remove(PdfNamedAction.Decode("", 11));
	}

	internal byte[] GetSignatureData(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.Decode("", 6));

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.Decode("", 6));

		// Matches a field by its dictionary string or its signature name. A signature with a
		// FilterObject filter returns null, an exception moves on to the next field, and null is
		// returned when nothing matches.
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			bool matches = fieldDictionary != null && fieldDictionary[PdfNamedAction.Decode("", 6)] != null
				&& (fieldDictionary[PdfNamedAction.Decode("", 6)] as PdfString).Value == signatureName;
			if (!matches && (field.Signature == null || !(field.Signature.SignatureName == signatureName)))
				continue;

			try
			{
				PdfDictionary signature;
				if (fieldDictionary[PdfNamedAction.Decode("", 6)] is PdfReference)
					signature = (fieldDictionary[PdfNamedAction.Decode("", 6)] as PdfReference).Object as PdfDictionary;
				else
					signature = fieldDictionary[PdfNamedAction.Decode("", 6)] as PdfDictionary;
				IPdfPrimitive filter = signature[PdfNamedAction.Decode("", 6)];
				if (filter is FilterObject)
					return null;
				return SignatureVerifier.Create(signature).GetData();
			}
			catch
			{
				continue;
			}
		}
		return null;
	}

	internal byte[] GetSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.Decode("", 18));

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.Decode("", 18));

		// Matches only on the field dictionary's string entry, not on Signature.SignatureName. It
		// returns the raw bytes of the signature's string entry, and any failure becomes an
		// ArgumentException naming the signature.
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (fieldDictionary == null || fieldDictionary[PdfNamedAction.Decode("", 18)] == null)
				continue;
			if (!((fieldDictionary[PdfNamedAction.Decode("", 18)] as PdfString).Value == signatureName))
				continue;

			byte[] contents;
			try
			{
				PdfDictionary signature;
				if (fieldDictionary[PdfNamedAction.Decode("", 18)] is PdfReference)
					signature = (fieldDictionary[PdfNamedAction.Decode("", 18)] as PdfReference).Object as PdfDictionary;
				else
					signature = fieldDictionary[PdfNamedAction.Decode("", 18)] as PdfDictionary;
				contents = (signature[PdfNamedAction.Decode("", 18)] as PdfString).Bytes;
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.Decode("", 18), signatureName));
			}
			return contents;
		}
		return null;
	}

	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached collection and makes sure the catalog has a Names dictionary to hold
		// the embedded files.
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNamesIfNone();
		Catalog.Names.SetEmbeddedFiles(attachments);
		return attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		// The new collection is stored by reference under a catalog key, so it is written even
		// though it starts empty.
		bookmarks = new PdfBookmarkCollection();
		Catalog.SetReference(PdfNamedAction.Decode("", 12), new PdfReference(bookmarks));
		return bookmarks;
	}

	#region override methods

	public override void Save(Stream stream)
	{
		PdfObjectResolver crossTable = null;
		using (DocumentWriter writer = new DocumentWriter(stream))
		{
			// PrepareForSave runs before the decision, so changes it makes to Security or
			// FileStructure affect the choice. A full save is needed when encryption was added or
			// removed, the encryptor changed, incremental updates are off, or the header version
			// differs from the one read at load.
			PrepareForSave();
			bool fullSave = Security.Enabled != isEncrypted
				|| (isEncrypted && Security.Encryptor.HasChanged())
				|| !FileStructure.IncrementalUpdate
				|| ReadVersion(false) != FileStructure.Version;

			if (!fullSave)
			{
				// Incremental path: the original bytes are written first and the changes are
				// appended by WriteDocument.
				CopyOriginal(writer);
				savedIncrementally = true;
				WriteDocument(writer);
				return;
			}

			crossTable = CrossTable;
			// Full path: a fresh resolver over the same source and encryption dictionary writes
			// everything. The loaded resolver is put back in finally, so the document stays usable
			// even if writing throws.
			base.SetCrossTable(new PdfObjectResolver(crossTable.Source, crossTable.EncryptionDictionary));
			CrossTable.Document = this;
			try
			{
				WriteDocument(writer);
			}
			finally
			{
				base.SetCrossTable(crossTable);
			}
		}
	}

	/// <summary>
	/// To add fields widget
	/// </summary>
	/// <param name="doc">PdfDocument</param>
	/// <param name="page">PdfPage</param>
	/// <param name="field">PdfField List</param>
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> field)
	{
		// A form is created only when there is at least one field to add. Each field is then added
		// to Form's fields together with the page.
		if ((field.Count > 0) && (Form == null))
		{
			CreateForm();
		}
		int cnt = 0;
		int totalCnt = field.Count;
		while (cnt < totalCnt)
		{
			PdfField fd = field[cnt];
			Form.Fields.Add(fd, page);
			++cnt;
		}
	}

	/// <summary>
	/// To copy pagr to new page
	/// </summary>
	/// <param name="doc">PdfDocument</param>
	/// <param name="page">PdfPage</param>
	/// <param name="templates">template list</param>
	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> templates)
	{
		PdfPageBase clonePage = Pages.ImportPage(doc, page, templates);
		return clonePage;
	}

	internal override PdfForm GetForm()
	{
		// Ensures a PdfFormWidget exists before the form is returned.
		if (!(Form is PdfFormWidget))
		{
			CreateForm();
		}
		return Form;
	}

	public override void Dispose()
	{
		Dispose(true);
		// The finalizer isn't needed after an explicit dispose, because Dispose(true) has already
		// released everything.
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}
	#endregion

	private void Dispose(bool disposing)
	{
		// Repeated calls return at once. The flag is set before cleanup, so a failure partway
		// through isn't retried.
		if (disposed)
			return;
		disposed = true;

		if (disposing)
		{
			// Only on explicit disposal, each page's render handle is disposed.
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				RenderHandle rt = page.RenderPage;
				if (rt != null)
					rt.Dispose();
			}
		}

		if (ownsStream)
		{
			if (documentStream != null)
			{
				documentStream.Close();
				documentStream.Dispose();
			}
		}
		// Dropped whether or not the stream was owned, so the document can't be read or saved
		// afterwards.
		documentStream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Closes and destroys the PDF document.
	/// </summary>
	public override void Close(bool completely)
	{
		// Sections are cleared before the base close, and Dispose then releases the stream and
		// cached objects.
		m_sections = null;
		base.Close(completely);
		Dispose();
	}

	/// <summary>
	/// Create shallow copy of object.
	/// </summary>
	/// <returns>Cloned object</returns>
	public override object Clone()
	{
		// MemberwiseClone gives a shallow copy, so the clone shares documentStream, the cross
		// table and every cached object with this instance.
		return MemberwiseClone();
	}

	#region AddTitle

	/// <summary>
	///  Adds title
	/// </summary>
	internal void AddTitle()
	{
		// If Outlines isn't a direct dictionary, a new one is stored under a catalog key, and its
		// Kids are always replaced by a new array. For each reference in the Last array of the
		// resolved First entry, a running handle and the matching page-number element are
		// appended. The handle grows by that item's Title count: counts 2 and 3 give [0, pn0, 2,
		// pn1].
		var outlines = Catalog["Outlines"] as PdfDictionary;
		if (outlines == null)
		{
			outlines = new PdfDictionary();
			Catalog.SetProperty(PdfNamedAction.Decode("", 19), outlines);
		}

		PdfArray kidsArray = new PdfArray();
		outlines.SetProperty("Kids", kidsArray);
		var firstChild = Catalog["First"];
		var firstChild2 = CrossTable.GetObject(firstChild) as PdfDictionary;
		var lastlink = firstChild2["Last"] as PdfArray;

		int handle = 0;
		int pageNo = 0;
		while (pageNo < lastlink.Count)
		{
			PdfPageNumber p0 = pageNumbers[pageNo];
			// A null entry in pageNumbers is replaced by a default PdfPageNumber, so every item
			// still gets an element.
			if (p0 == null)
				p0 = new PdfPageNumber();
			kidsArray.Add(new PdfNumber(handle));
			PdfReference lastChild = lastlink[pageNo] as PdfReference;
			var lastChildDict = CrossTable.GetObject(lastChild) as PdfDictionary;
			var titles = lastChildDict["Title"] as PdfArray;
			handle += titles.Count;
			kidsArray.Add(((IPdfWrapper)p0).Element);
			++pageNo;
		}
	}

	#endregion
}
