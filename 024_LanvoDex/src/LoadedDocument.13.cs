/*
 * Opens an existing PDF from a path, a byte array or a readable, seekable stream, and reads its
 * cross-reference table, encryption data, catalog, information dictionary, header version and
 * tagged flag. Path and byte constructors wrap their input with CreateStream and chain to the
 * stream constructors, which call Load. Forms, attachments and bookmarks are read lazily from the
 * catalog and cached in fields. Save either copies the original bytes and appends changes, or
 * rewrites the whole document under a temporary trailer and then restores the loaded one. Dispose
 * only drops references.
 */
using System;
using System.IO;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;
using LanvoDex.Attachments;
using LanvoDex.Widget;
using LanvoDex.Security;
using LanvoDex.Bookmarks;

/// <summary>
/// Represents a PDF document loaded from an existing source.
/// </summary>
internal partial class LoadedDocument : PdfDocumentBase, IDisposable
{
	#region Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="LoadedDocument"/> class with the specified file path.
	/// </summary>
	/// <param name="filePath">A <see cref="System.String"></see> that specifies the file path.</param>
	public LoadedDocument(string filePath)
		: this(CreateStream(filePath))
	{
		// This runs only after the chained constructor's Load has returned, so the flag is set
		// only when loading did not throw.
		isOpenedFromSource = true;
	}

	/// <summary>
	/// Decryption happens inside Load in the chained constructor, so a wrong password throws before
	/// this body runs.
	/// </summary>
	public LoadedDocument(string filePath, string password)
		: this(CreateStream(filePath), password)
	{
		isOpenedFromSource = true;
		FileName = password;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LoadedDocument"/> class with the specified byte array.
	/// </summary>
	/// <param name="bytes">An array of bytes</param>
	public LoadedDocument(byte[] bytes)
		: this(CreateStream(bytes))
	{
		isOpenedFromSource = true;
	}

	public LoadedDocument(byte[] bytes, string password)
		: this(CreateStream(bytes), password)
	{
		FileName = password;
		isOpenedFromSource = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LoadedDocument"/> class with the specified System.IO.Stream.
	/// </summary>
	/// <param name="stream">A <see cref="System.IO.Stream"/> object.</param>
	public LoadedDocument(Stream stream)
	{
		// Created before the null check; SaveIncremental serializes into this buffer before
		// writing back to the source.
		outputBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(Module.a("", 13));
		}
		// The stream is kept as sourceStream and not copied, so the caller must keep it open for
		// later saves.
		Load(stream);
	}

	public LoadedDocument(Stream stream, string password)
	{
		outputBuffer = new MemoryStream();
		// Both must be non-null; an empty password is accepted and passed to decryption unchanged.
		if (stream == null || password == null)
		{
			throw new ArgumentNullException(Module.a("", 4));
		}
		// Stored before Load because LoadDecryptionInfo reads this field, treating null as an
		// empty string.
		this.password = password;
		Load(stream);
	}

	/// <summary>
	/// Calls the same Dispose(bool) used by the public Dispose, which does the same work whatever
	/// the flag.
	/// </summary>
	protected override void DisposeUnmanaged()
	{
		Dispose(false);
	}
	#endregion

	#region Properties

	internal bool IsModified
	{
		get
		{
			return isModified;
		}
		set
		{
			isModified = value;
		}
	}

	/// <summary>
	/// Each assignment appends to pageNumbers rather than replacing, and sets hasPageNumbers so
	/// every later Save calls BuildPageNumberTree; the getter reads the separate pageNumber field.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		set
		{
			if (pageNumbers == null)
			{
				pageNumbers = new PdfPageNumberCollection();
			}
			hasPageNumbers = true;
			pageNumbers.Add(value);
		}
	}

	internal string FileName
	{
		get
		{
			return fileName;
		}
		set
		{
			fileName = value;
		}
	}

	/// <summary>
	/// Gets the attachments of the document.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		// Built on first read. If the catalog has no matching dictionary the field stays null, and
		// each later read repeats the lookup.
		get
		{
			if (attachments == null)
			{
				PdfDictionary attachmentsDictionary = LoadAttachmentsDictionary();
				if (attachmentsDictionary != null)
				{
					attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
					Catalog.a(attachments);
				}
			}

			return attachments;
		}
	}

	/// <summary>
	/// Gets or sets the color space that is used to represent the color of this document. 
	/// </summary>
	/// <value>The color space that is used to represent the color of this document.</value>
	public override PdfColorSpace ColorSpace
	{
		// Only GrayScale and CMYK are kept; any other value is stored and reported as RGB.
		get
		{
			if (colorSpace == PdfColorSpace.GrayScale)
			{
				return PdfColorSpace.GrayScale;
			}

			if (colorSpace == PdfColorSpace.CMYK)
			{
				return PdfColorSpace.CMYK;
			}

			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.GrayScale)
			{
				colorSpace = PdfColorSpace.GrayScale;
				return;
			}
			if (value == PdfColorSpace.CMYK)
			{
				colorSpace = PdfColorSpace.CMYK;
				return;
			}
			colorSpace = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// Gets a form used to create or retrieve an PDF interactive forms,also known as AcroForms. 
	/// </summary>
	/// <value>A <see cref="LanvoDex.Fields.PdfForm"/> object.</value>
	public override PdfForm Form
	{
		// Returns null when the catalog holds no form dictionary; CreateForm can then add one.
		get
		{
			if (form == null)
			{
				PdfDictionary formDictionary = LoadFormDictionary();

				if (formDictionary != null)
				{
					form = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.a(form);

					// When the static flag bnv is false, n() is called on each page of the
					// document that owns the form's cross table; a page that is not a
					// PdfPageWidget would make the foreach cast throw InvalidCastException.
					if (!PdfPageBase.bnv)
					{
						foreach (PdfPageWidget widget in (form.CrossTable.g() as LoadedDocument).Pages)
							widget.n();
					}
				}
			}

			return form;
		}
	}

	/// <summary>
	/// Gets a set of bookmarks shown separately in the bookmark panel of an opened document window, which gives the user easier viewing control of the document. 
	/// </summary>
	/// <value>A <see cref="LanvoDex.Bookmarks.PdfBookmarkCollection"/> object.</value>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			// When the catalog lacks the entry, this returns whatever is cached, which is null
			// unless CreateBookmarks ran.
			if (Catalog.e(Module.a("", 9)))
			{
				if (bookmarks == null)
				{
					PdfDictionary outlinesDic = PdfTrailer.c(Catalog.g(Module.a("", 9))) as PdfDictionary;
					bookmarks = new PdfBookmarkCollection(outlinesDic, CrossTable);
					bookmarks.i();
				}
			}

			return bookmarks;
		}
	}

	/// <summary>
	/// Gets the document information.
	/// </summary>
	public override PdfDocumentInformation DocumentInfo
	{
		get
		{
			// Usually already set by LoadDocumentInformation during Load; otherwise falls back to
			// the base class information when the trailer has no info dictionary.
			if (documentInfo == null)
			{
				PdfDictionary trailerDictionary = CrossTable.p();
				PdfDictionary infoDictionary = PdfTrailer.c(trailerDictionary.g(Module.a("", 14))) as PdfDictionary;

				if (infoDictionary == null)
				{
					documentInfo = base.DocumentInformation;
				}
				else
				{
					documentInfo = new PdfDocumentInformation(infoDictionary, Catalog);
				}
			}

			return documentInfo;
		}
	}
	#endregion

	#region Methods

	/// <summary>
	/// Null throws ArgumentNullException and a missing file throws ArgumentException, so no stream
	/// is opened in either case.
	/// </summary>
	private static Stream CreateStream(string filePath)
	{
		if (filePath == null)
		{
			throw new ArgumentNullException(Module.a("", 0));
		}

		if (File.Exists(filePath))
		{
			FileInfo fileinfo = new FileInfo(filePath);
			// Read-only files are opened for reading only, so SaveIncremental on such a document
			// throws because CanWrite is false.
			bool isReadOnly = (fileinfo.Attributes & FileAttributes.ReadOnly) != 0 ? true : false;
			if (isReadOnly)
			{
				System.IO.FileStream fileStream = fileinfo.OpenRead();
				return fileStream;
			}
			else
			{
				try
				{
					// Writable files open for read/write, letting other readers share them but not
					// writers; if that open fails with IOException, for example when another
					// process holds the file, it falls back to read-only.
					return fileinfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
				}
				catch (IOException)
				{
					return fileinfo.OpenRead();
				}
			}
		}
		else
		{
			throw new ArgumentException(Module.a("", 0), Module.a("", 0));
		}
	}

	private static Stream CreateStream(byte[] bytes)
	{
		if (bytes == null)
		{
			throw new ArgumentNullException(Module.a("", 10));
		}
				// A MemoryStream over the caller's array is writable but cannot grow, and writes
				// go into that same array.
				return new MemoryStream(bytes);

	}

	/// <summary>
	/// Saves the document to the stream it was loaded from. A PdfException is raised when that stream is not writable.
	/// </summary>
	public void SaveIncremental()
	{
		PdfWriter saveHelper = null;

		// Runs a full save into outputBuffer first, so that work happens before the source is
		// checked for writability.
		Save(outputBuffer);

		if (!sourceStream.CanWrite)
		{
			throw new PdfException(Module.a("", 15));
		}

		saveHelper = new PdfWriter(sourceStream);
		try
		{
			// Incremental update
			if (FileStructure.IncrementalUpdate)
			{
				// With incremental update on, the writer is given its own d() value and only the
				// new section is written; otherwise 0 is passed and the whole document is written
				// into the source stream.
				saveHelper.a(saveHelper.d());
				Save(saveHelper);
				return;
			}

			saveHelper.a(0L);
			Save(sourceStream);
		}
		finally
		{
			if (saveHelper != null)
			{
				((IDisposable)saveHelper).Dispose();
			}
		}
	}

	/// <summary>
	/// Adds a form to the PDF document if it has none.
	/// </summary>
	public void CreateForm()
	{
		if (form == null)
		{
			// The new form is stored in the catalog under a key and then registered through
			// Catalog.a, as the Form getter does for a loaded form.
			form = new PdfFormWidget(CrossTable);
			Catalog.b(Module.a("", 1), new PdfReference((IPdfWrapper)form));

			Catalog.a(form);
		}
	}

	/// <summary>
	/// Creates the attachments organized in the attachment collection.
	/// </summary>
	/// <returns>A <see cref="LanvoDex.Attachments.PdfAttachmentCollection"/> object that represents a sequence of attached files.</returns>
	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached attachments collection without checking for an existing one.
		attachments = new PdfAttachmentCollection();
		Catalog.e();
		Catalog.b().a(attachments);
		return attachments;
	}

	/// <summary>
	/// Creates a new, empty bookmark collection for the document.
	/// </summary>
	/// <returns>A <see cref="LanvoDex.Bookmarks.PdfBookmarkCollection"/> object.</returns>
	public PdfBookmarkCollection CreateBookmarks()
	{
		// Always replaces the cached bookmarks, even when some were loaded.
		bookmarks = new PdfBookmarkCollection();
		Catalog.b(Module.a("", 14), new PdfReference((IPdfWrapper)bookmarks));

		return bookmarks;
	}

	/// <summary>
	/// Saves the document to the specified stream.
	/// </summary>
	/// <param name="stream">The stream</param>
	public override void Save(Stream stream)
	{
		PdfTrailer crossTable = null;
		PdfWriter second = new PdfWriter(stream);
		try
		{
			ab();

			// Incremental update
			if (Security.Enabled == isEncrypted
				&& !(isEncrypted && Security.Encryptor.k())
				&& FileStructure.IncrementalUpdate)
			{
				// The incremental path runs only when the security setting matches the loaded
				// encryption state, the encryptor's k() is false for encrypted files, and
				// incremental update is on. For example, an unencrypted file with Security.Enabled
				// false is copied and appended to, but turning security on forces a whole save.
				CopySource(second);
				Save(second);
				return;
			}

			// Whole save
			FileStructure.Version = PdfVersion.Version1_4;
			// A whole save forces version 1.4 and swaps in a new trailer built from the loaded
			// one. The finally block restores the loaded trailer so later reads and saves still
			// use it.
			crossTable = CrossTable;
			base.a(new PdfTrailer(crossTable.i(), crossTable.r()));
			// Binds the new table to this document, as Load does for the loaded table.
			CrossTable.c(this);
			try
			{
				Save(second);
			}
			finally
			{
				base.a(crossTable);
			}
		}
		finally
		{
			if (second != null)
			{
				((IDisposable)second).Dispose();
			}
		}
	}

	#endregion

	#region Other methods

	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
	{
		// An empty list returns before any form is created, so no empty form is added to the
		// catalog.
		if (fields.Count == 0)
		{
			return;
		}

		// Reading Form first loads any form from the catalog; a new one is created only when the
		// catalog has none.
		if (Form == null)
		{
			CreateForm();
		}

		for (int index = 0; index < fields.Count; index++)
		{
			PdfField fld = fields[index];
			// Fields are added in list order, each tied to the given page.
			Form.Fields.a(fld, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> templates)
	{
		PdfPageBase newPage = Pages.a(document, page, templates);
				return newPage;
	}

	#endregion

	#region Methods
	internal override LanvoDex.Fields.PdfForm GetForm()

	{
		// CreateForm acts only when the form field is null, so a loaded form that is not a
		// PdfFormWidget is returned unchanged.
		if (!(this.Form is PdfFormWidget))
		{
			CreateForm();
		}


		return this.Form;
	}

	/// <summary>
	/// Releases the references held by the document.
	/// </summary>
	public override void Dispose()
	{
		// SuppressFinalize stops the runtime from calling a finalizer on this object after an
		// explicit dispose.
		this.Dispose(true);
		System.GC.SuppressFinalize(this);
	}
	void IDisposable.Dispose()
	{
		Dispose();
	}
	/// <summary>
	/// Guarded by isDisposed, so repeated calls do nothing. It clears references but does not close
	/// sourceStream itself.
	/// </summary>
	private void Dispose(bool disposing)
	{

		if (!isDisposed)
		{
			isDisposed = true;

			sourceStream = null;
			form = null;
			MPages = null;
			bookmarks = null;
		}
	}

	public override void Close(bool leaveOpen)
	{
		// Sections are cleared before the base close. Whether the source stream stays open depends
		// on base.Close and leaveOpen, because Dispose only nulls fields.
		m_sections = null;
		base.Close(leaveOpen);
		Dispose();
	}

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <returns>A copy of this instance .</returns>
	public override object Clone()
	{
		// This is a shallow copy. The clone shares the source stream, catalog, cross table and
		// cached collections with the original, so changes through one are seen by the other.
		return MemberwiseClone();
	}

	/// <summary>
	/// Builds a flat array of pairs: for each kid of the page tree root, the index of its first
	/// page and then that kid's page number entry. For example, kids holding 3 and 2 entries give
	/// [0, pn0, 3, pn1]. A null entry is replaced by a default PdfPageNumber.
	/// </summary>
	internal void BuildPageNumberTree()
	{
		PdfDictionary pageLabels = Catalog.g(Module.a("", 11)) as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			Catalog.a(Module.a("", 11), pageLabels);
		}

		PdfArray countArray = new PdfArray();
		pageLabels.a(Module.a("", 11), countArray);
		IPdfPrimitive pagesReference = Catalog.g(Module.a("", 11));
		PdfDictionary pagesDic = CrossTable.f(pagesReference) as PdfDictionary;
		PdfArray Kids = pagesDic.g(Module.a("", 11)) as PdfArray;

		// Running count of pages covered by earlier kids, grown by each kid's array size.
		int loffset = 0;
		for (int i = 0; i < Kids.d(); i++)
		{
			PdfPageNumber pn = pageNumbers[i];
			if (pn == null)
			{
				pn = new PdfPageNumber();
			}

			countArray.b(new PdfNumber(loffset));
			PdfReference kidReference = Kids.c(i) as PdfReference;
			PdfDictionary page = CrossTable.f(kidReference) as PdfDictionary;
			PdfArray pageArray = page.g(Module.a("", 11)) as PdfArray;
			loffset += pageArray.d();
			countArray.b(((IPdfWrapper)pn).a());
		}
	}
	#endregion

	#region Properties - internal
	internal override bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
	}
	#endregion

	#region Methods - private

	#region Load - helper
	/// <summary>
	/// Order matters: the cross table must exist before decryption, and the encryptor is attached
	/// to it before the catalog and information dictionary are read.
	/// </summary>
	private void Load(Stream stream)
	{
		// Non-readable or non-seekable streams are rejected up front, because LoadVersion and
		// CopySource both reposition the stream to the start.
		if (!stream.CanRead)
		{
			throw new ArgumentException(Module.a("", 0), Module.a("", 0));
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException(Module.a("", 0), Module.a("", 0));
		}

		// Init
		sourceStream = stream;
		PdfStructureInfo structureInfo = new PdfStructureInfo();
		base.a(structureInfo);
		m_sections = new PdfSectionCollection(this);

		// Cross table
		PdfTrailer crossTable = new PdfTrailer(stream);
		crossTable.c(this);
		base.a(crossTable);

		// Decryption
		isEncrypted = LoadDecryptionInfo();

		// Catalog
		base.a(LoadCatalog());

		// Information
		LoadDocumentInformation();

		// Header - version
		LoadVersion();

		// IsTagged
		LoadIsTagged();
	}

	private void LoadIsTagged()
	{
		// TaggedPdf is set only when the catalog's entry is a dictionary containing the flag;
		// otherwise the structure info keeps its default.
		PdfDictionary markInfoDict = CrossTable.l().g(Module.a("", 11)) as PdfDictionary;
		PdfBoolean marked;

		if (markInfoDict != null)
		{
			if (markInfoDict.e(Module.a("", 11)))
			{
				marked = markInfoDict.g(Module.a("", 11)) as PdfBoolean;
				FileStructure.TaggedPdf = marked.a();
			}
		}
	}

	private void LoadVersion()
	{
		string typeString;
		int typeNumber;
		// A separate reader rereads the header from offset 0. The second token is looked up in the
		// version table, and an unmatched token leaves the version unchanged.
		PdfReader reader = new PdfReader(sourceStream);
		reader.a(0L);
		typeString = reader.i();

		if (!typeString.StartsWith(Module.a("", 10)))
		{
			return;
		}

		typeString = reader.i();
		if (typeString == null)
		{
			return;
		}

		// The static table on dj is built on first use and then shared by all instances.
		if (dj.qa == null)
			dj.qa = new Dictionary<string, int>(7)
				{
					{Module.a("", 10), 0},
					{Module.a("", 10), 1},
					{Module.a("", 10), 2},
					{Module.a("", 10), 3},
					{Module.a("", 10), 4},
					{Module.a("", 10), 5},
					{Module.a("", 10), 6}
				};

		if (dj.qa.TryGetValue(typeString, out typeNumber))
		{
			switch (typeNumber)
			{
				case 0:
					FileStructure.Version = PdfVersion.Version1_4;
					break;
				case 1:
					FileStructure.Version = PdfVersion.Version1_0;
					break;
				// This case also turns off incremental update, so saves of such a document take
				// the whole-save path.
				case 3:
					FileStructure.Version = PdfVersion.Version1_2;
					FileStructure.IncrementalUpdate = false;
					break;
				case 2:
					FileStructure.Version = PdfVersion.Version1_1;
					break;
				case 4:
					FileStructure.Version = PdfVersion.Version1_3;
					break;
				case 5:
					FileStructure.Version = PdfVersion.Version1_5;
					break;
				case 6:
					FileStructure.Version = PdfVersion.Version1_6;
					break;
			}
		}
	}

	private PdfCatalog LoadCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.l());
		PdfObjects.a(CrossTable.l(), catalog);
		// Runs during Load and may set IsModified from the catalog contents.
		DetectModifications(catalog);
		return catalog;
	}

	/// <summary>
	/// Sets IsModified when the catalog entry, direct or through a reference, contains either
	/// checked key. A reference to a non-dictionary is ignored, and nothing here resets the flag to
	/// false.
	/// </summary>
	private void DetectModifications(PdfDictionary catalog)
	{
		if (!catalog.e(Module.a("", 9)))
		{
			return;
		}

		if (catalog.g(Module.a("", 9)) is PdfReference)
		{
			PdfReference reference = catalog.g(Module.a("", 9)) as PdfReference;
			PdfDictionary referenced = reference.e() as PdfDictionary;
			if (referenced != null)
			{
				if (referenced.e(Module.a("", 9)) || referenced.e(Module.a("", 9)))
				{
					IsModified = true;
				}
			}
		}
		else if (catalog.g(Module.a("", 9)) is PdfDictionary)
		{
			PdfDictionary direct = catalog.g(Module.a("", 9)) as PdfDictionary;
			if (direct.e(Module.a("", 9)) || direct.e(Module.a("", 9)))
			{
				IsModified = true;
			}
		}
	}

	private void LoadDocumentInformation()
	{
		// The result is cached in documentInfo, so the DocumentInfo getter reuses it instead of
		// reading the trailer again.
		PdfDictionary infoDic = PdfTrailer.c(CrossTable.p().g(Module.a("", 12))) as PdfDictionary;

		if (infoDic != null)
		{
			documentInfo = new PdfDocumentInformation(infoDic, Catalog);
			PdfObjects.a(infoDic, ((IPdfWrapper)documentInfo).a());
		}
	}

	/// <summary>
	/// Returns false when there is no encrypt dictionary or its boolean entry is false. Otherwise
	/// it requires the trailer entry, takes its first element as the document id, and throws
	/// PdfDocumentException if the password fails. On success it installs a PdfSecurity wrapping
	/// the encryptor and attaches the encryptor to the cross table.
	/// </summary>
	private bool LoadDecryptionInfo()
	{
		bool encryptionRead = false;
		IPdfPrimitive idArray = null;
		PdfEncryptor decryption;
		PdfDictionary trailerDict;
		PdfDictionary encryptDict;

		// Get the trailer
		trailerDict = this.CrossTable.p();
		encryptDict = this.CrossTable.r();

		bool encryptMetadata = true;
		if (encryptDict != null && encryptDict.e(Module.a("", 1)))
		{
			// A non-boolean value makes the cast yield null, and the call then throws
			// NullReferenceException.
			encryptMetadata = (encryptDict.g(Module.a("", 1)) as PdfBoolean).a();
		}

		if (encryptDict == null || !encryptMetadata)
		{
			return encryptionRead;
		}

		if (password == null)
		{
			password = string.Empty;
		}

		idArray = trailerDict.g(Module.a("", 1));
		if (idArray == null)
		{
			throw new PdfDocumentException(Module.a("", 1));
		}

		// Try to read and decrypt
		PdfString documentId = (idArray as PdfArray).c(0) as PdfString;
		encryptionRead = true;
		decryption = new PdfEncryptor();
		decryption.a(encryptDict);
		if (!decryption.a(password, documentId))
		{
			throw new PdfDocumentException(Module.a("", 1));
		}

		encryptDict.c(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = decryption;
		base.a(security);
		this.CrossTable.a(decryption);

		return encryptionRead;
	}

	private PdfDictionary LoadFormDictionary()
	{
		PdfCatalog AllDict;
		PdfDictionary CatDict;

		AllDict = this.Catalog;

		// Null when the catalog lacks the entry or it does not resolve to a dictionary; the Form
		// getter treats null as no form.
		CatDict = PdfTrailer.c(AllDict.g(Module.a("", 0))) as PdfDictionary;
		return CatDict;
	}

	private PdfDictionary LoadAttachmentsDictionary()
	{
		PdfCatalog AllDict;
		PdfDictionary CatDict;

		AllDict = this.Catalog;

		CatDict = PdfTrailer.c(AllDict.g(Module.a("", 19))) as PdfDictionary;

		return CatDict;
	}

	private void Save(PdfWriter second)
	{
		// The writer is given the document first, the page label tree is rebuilt when flagged, the
		// cross table writes its objects, and only then is the cross-reference writer handed to
		// the base class.
		second.a(this);

		if (hasPageNumbers)
			this.BuildPageNumberTree();

		CrossTable.f(second);
		PdfCrossReferenceWriter doctrailer = new PdfCrossReferenceWriter(second);
		base.a(doctrailer);
	}

	private void CopySource(PdfWriter second)
	{
		// Rewinds the source and copies its whole content into the writer, so the incremental
		// section follows the original bytes; the entire file is held in memory during the copy.
		long length = this.sourceStream.Length;
		byte[] data = new byte[length];
		this.sourceStream.Position = 0;
		this.sourceStream.Read(data, 0, (int)length);
		second.a(data);
	}

	#endregion
	#endregion
}
