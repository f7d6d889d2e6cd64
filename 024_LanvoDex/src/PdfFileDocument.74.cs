/*
 * Opens an existing PDF from a path, a byte array or a stream and saves it back, either as an
 * incremental update or as a full rewrite. Loading builds the cross-reference table, checks
 * encryption, reads the catalog, the document information, the header version and the mark-info
 * flag. The form, bookmarks, attachments, document information and conformance level are built
 * lazily from the catalog and cached in fields. Saving writes the objects, page labels and
 * cross-reference section through a PdfWriter. Dispose closes the source stream only when the
 * document opened it itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
	internal bool IsClosing
	{
		get { return closing; }
	}

	internal void SetClosing(bool value)
	{
		closing = value;
	}

	public override PdfPageNumber PageNumber
	{
		get { return pageNumber; }
	}

	/// <summary>
	/// Setting pageNumbersLoaded makes WriteDocument rebuild the page-label tree on the next save.
	/// </summary>
	public override void AddPageNumber(PdfPageNumber number)
	{
		if (pageNumbers == null)
		{
			pageNumbers = new PdfPageNumberCollection();
		}
		pageNumbersLoaded = true;
		pageNumbers.Add(number);
	}

	internal string Subject
	{
		get { return subject; }
	}

	internal void SetSubject(string value)
	{
		subject = value;
	}

	public override PdfAttachmentCollection Attachments
	{
		// Built lazily from the catalog's names dictionary. If the catalog has none, the property
		// returns null and tries again on the next read.
		get
		{
			if (attachments == null)
			{
				PdfDictionary dictionary = GetNamesDictionary();
				if (dictionary != null)
				{
					attachments = new PdfAttachmentCollection(dictionary, CrossTable);
					Catalog.ᜀ(attachments);
				}
			}
			return attachments;
		}
	}

	public override PdfColorSpace ColorSpace
	{
		get
		{
			// Any value other than RGB, CMYK or GrayScale reads back as RGB, so an unsupported
			// colour space set directly on the field still reports RGB.
			if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
			{
				return colorSpace;
			}
			return PdfColorSpace.RGB;
		}
	}

	public override void SetColorSpace(PdfColorSpace value)
	{
		// Unsupported values are stored as RGB rather than rejected.
		if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
		{
			colorSpace = value;
			return;
		}
		colorSpace = PdfColorSpace.RGB;
	}

	public override PdfForm Form
	{
		get
		{
			// The form is built only when the catalog resolves to a form dictionary. Otherwise it
			// stays null and GetForm or AddFields must create one.
			if (form == null)
			{
				PdfDictionary dictionary = GetFormDictionary();
				if (dictionary != null)
				{
					form = new PdfFormWidget(dictionary, CrossTable);
					Catalog.ᜀ(form);
					// Unless PdfPageBase.jj is set, once the form exists every page of the owning
					// document that is a PdfPageWidget is visited.
					if (!PdfPageBase.jj)
					{
						PdfFileDocument document = form.CrossTable.ᜌ() as PdfFileDocument;
						for (int index = 0; index < document.Pages.Count; index++)
						{
							PdfPageWidget page = document.Pages[index] as PdfPageWidget;
							if (page != null)
							{
								page.ᜎ();
							}
						}
					}
				}
			}
			return form;
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (bookmarks == null)
			{
				// An existing outline entry in the catalog is wrapped. Otherwise CreateBookmarks
				// makes an empty collection and registers it in the catalog.
				if (Catalog.ᜆ(PdfNamedAction.b("", 16)))
				{
					PdfDictionary dictionary = PdfCrossReference.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 16))) as PdfDictionary;
					bookmarks = new PdfBookmarkCollection(dictionary, CrossTable);
					bookmarks.ᜇ();
				}
				else
				{
					bookmarks = CreateBookmarks();
				}
			}
			return bookmarks;
		}
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// Only a non-None result acts as a cache, so a document that resolves to None is
			// scanned again on every read.
			if (conformanceLevel != PdfConformanceLevel.None)
			{
				return conformanceLevel;
			}
			PdfArray entries = Catalog.ᜈ(PdfNamedAction.b("", 2)) as PdfArray;
			if (entries != null)
			{
				// Non-dictionary entries are skipped. The first entry that matches either name
				// check decides the level and ends the loop.
				for (int index = 0; index < entries.ᜈ(); index++)
				{
					PdfDictionary entry = entries.ᜂ(index) as PdfDictionary;
					if (entry == null)
					{
						continue;
					}
					PdfName name = entry.ᜈ(PdfNamedAction.b("", 2)) as PdfName;
					if (name.ᜅ() == PdfNamedAction.b("", 2))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (name.ᜅ() == PdfNamedAction.b("", 2) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 2)))
					{
						PdfString value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 2)) as PdfString;
						if (value.ᜋ() == PdfNamedAction.b("", 2))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
				// When the catalog array is present, any result other than Pdf_A1B is returned
				// here. The XMP scan below runs only when the array is absent or gave Pdf_A1B, and
				// in that case the scan decides the final value.
				if (conformanceLevel != PdfConformanceLevel.Pdf_A1B)
				{
					return conformanceLevel;
				}
			}
			string partName = PdfNamedAction.b("", 2);
			string conformanceName = PdfNamedAction.b("", 2);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			// Checks each grandchild of the XMP root. The part and conformance values can come
			// from attributes or from child elements, and the first match sets Pdf_A1B.
			foreach (XmlNode node in xmpmeta.ChildNodes)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlAttribute partAttribute = child.Attributes[partName];
					XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
					if (partAttribute != null && conformanceAttribute != null
						&& partAttribute.Value == PdfNamedAction.b("", 2)
						&& conformanceAttribute.Value == PdfNamedAction.b("", 2))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (child.InnerXml.Contains(PdfNamedAction.b("", 2))
						&& child[partName].InnerText == PdfNamedAction.b("", 2)
						&& child[conformanceName].InnerText == PdfNamedAction.b("", 2))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
				}
				if (found)
				{
					break;
				}
			}
			if (!found)
			{
				conformanceLevel = PdfConformanceLevel.None;
			}
			return conformanceLevel;
		}
	}

	/// <summary>
	/// The chained constructor loads the stream first, so fromPath and filePath are set only after
	/// loading succeeds. fromPath makes Dispose close the stream this constructor opened.
	/// </summary>
	public PdfFileDocument(string filename)
		: this(OpenFile(filename))
	{
		fromPath = true;
		filePath = filename;
	}

	public PdfFileDocument(string filename, string password)
		: this(OpenFile(filename), password)
	{
		fromPath = true;
		SetSubject(password);
		filePath = filename;
	}

	public PdfFileDocument(byte[] data)
		: this(OpenBytes(data))
	{
		fromPath = true;
	}

	public PdfFileDocument(byte[] data, string password)
		: this(OpenBytes(data), password)
	{
		SetSubject(password);
		fromPath = true;
	}

	/// <summary>
	/// Trailing zero bytes are stripped into a new MemoryStream before loading, and the caller's
	/// stream is disposed.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		buffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		Stream trimmed = TrimTrailingZeros(stream);
		Load(trimmed);
	}

	/// <summary>
	/// Unlike the one-argument overload, this loads the caller's stream as given, without trimming.
	/// The password must be stored before Load, because CheckEncryption reads it.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		buffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		this.password = password;
		Load(stream);
	}

	/// <summary>
	/// The finalizer goes through the same guarded Dispose path, so a document that was already
	/// disposed is skipped.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}

	private static Stream OpenFile(string filename)
	{
		if (filename == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		// A missing file fails here, before any stream is opened.
		if (!File.Exists(filename))
		{
			throw new ArgumentException(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
		}
		FileInfo fileInfo = new FileInfo(filename);
		bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		// Read-only files get a read-only stream. Otherwise read-write access is tried and falls
		// back to read-only on IOException, so sourceStream may not be writable and SaveToFile
		// checks for that.
		if (readOnly)
		{
			return fileInfo.OpenRead();
		}
		FileStream fileStream;
		try
		{
			fileStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			fileStream = fileInfo.OpenRead();
		}
		return fileStream;
	}

	private static Stream OpenBytes(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		MemoryStream memoryStream = new MemoryStream(data);
		return memoryStream;
	}

	public void SaveToFile()
	{
		// The document is saved into buffer first. Then the writable check guards the write back
		// to the source stream.
		Save(buffer);
		if (!sourceStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 4));
		}
		using (PdfWriter writer = new PdfWriter(sourceStream))
		{
			// An incremental update writes the new objects starting at the writer's value returned
			// by ᜅ, after the existing bytes. A full save passes 0 and rewrites the stream from
			// the start.
			if (FileStructure.IncrementalUpdate)
			{
				writer.ᜁ(writer.ᜅ());
				WriteDocument(writer);
			}
			else
			{
				writer.ᜁ(0L);
				Save(sourceStream);
			}
			// For documents opened from a path, the whole source stream is then copied from
			// position 0 into the file on disk.
			if (!string.IsNullOrEmpty(filePath))
			{
				using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
				{
					int num = (int)sourceStream.Length;
					sourceStream.Position = 0L;
					byte[] array = new byte[num];
					sourceStream.Read(array, 0, num);
					stream.Write(array, 0, num);
					stream.Flush();
				}
			}
		}
	}

	public void CreateFormWidget()
	{
		if (form == null)
		{
			// Creates an empty form, stores a reference to it in the catalog and passes it to
			// Catalog.ᜀ, as the Form getter does for loaded forms.
			form = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(PdfNamedAction.b("", 11), (IPdfPrimitive)new PdfReference((IPdfWrapper)form));
			Catalog.ᜀ(form);
		}
	}

	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(attachments);
		return attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.ᜁ(PdfNamedAction.b("", 17), (IPdfPrimitive)new PdfReference((IPdfWrapper)bookmarks));
		return bookmarks;
	}

	public override void Save(Stream stream)
	{
		using (PdfWriter writer = new PdfWriter(stream))
		{
			this.ᜢ();
			// An incremental save copies the original bytes and appends the changes. It needs an
			// unchanged encryption state, the encryptor's bto check to be false when encrypted,
			// and IncrementalUpdate enabled. Every other case is a full rewrite.
			if (Security.Enabled == encrypted && (!encrypted || !Security.Encryptor.bto()) && FileStructure.IncrementalUpdate)
			{
				WriteSource(writer);
				WriteDocument(writer);
			}
			else
			{
				PdfCrossReference crossTable = CrossTable;
				// A full rewrite temporarily swaps in a new cross-reference table built from the
				// loaded one. The finally block restores the loaded table even if writing throws.
				base.ᜀ(new PdfCrossReference(crossTable.ᜈ(), crossTable.ᜇ()));
				CrossTable.ᜂ((PdfDocumentBase)this);
				try
				{
					WriteDocument(writer);
				}
				finally
				{
					base.ᜀ(crossTable);
				}
			}
		}
	}

	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		// A form is created only when there are fields to add. With an empty list, nothing
		// changes.
		if (fields.Count > 0 && Form == null)
		{
			CreateFormWidget();
		}
		for (int index = 0; index < fields.Count; index++)
		{
			PdfField field = fields[index];
			Form.Fields.ᜀ(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> references)
	{
		PdfPageBase clonedPage = Pages.ᜀ(document, page, references);
		return clonedPage;
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (documentInformation == null)
			{
				// Falls back to the base class's information object when the trailer has no
				// dictionary entry.
				PdfDictionary trailer = CrossTable.ᜊ();
				PdfDictionary dictionary = PdfCrossReference.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 2))) as PdfDictionary;
				if (dictionary != null)
				{
					documentInformation = new PdfDocumentInformation(dictionary, Catalog);
				}
				else
				{
					documentInformation = base.DocumentInformation;
				}
			}
			return documentInformation;
		}
	}

	internal override PdfForm GetForm()
	{
		// Reading Form may itself build the widget from the catalog. A new empty one is created
		// only when that yields nothing.
		PdfFormWidget formWidget = Form as PdfFormWidget;
		if (formWidget == null)
		{
			CreateFormWidget();
		}
		return Form;
	}

	public override void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	private void Dispose(bool disposing)
	{
		// The disposed flag makes repeated calls, including the finalizer's, do nothing.
		if (disposed)
		{
			return;
		}
		disposed = true;
		// Only streams this class opened are closed. A stream passed by the caller is released but
		// left open.
		if (fromPath)
		{
			sourceStream.Close();
		}
		sourceStream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Sections are cleared before the base close runs, and the document is disposed afterwards.
	/// </summary>
	public override void Close(bool fullClose)
	{
		m_sections = null;
		base.Close(fullClose);
		Dispose();
	}

	public override object Clone()
	{
		// MemberwiseClone is a shallow copy, so the clone shares the source stream, cross table,
		// catalog and cached collections with this instance.
		return MemberwiseClone();
	}

	internal void UpdatePageLabels()
	{
		// The labels dictionary is created if missing, and its number array is replaced on every
		// call, so labels are rebuilt rather than appended.
		PdfDictionary labels = Catalog.ᜈ(PdfNamedAction.b("", 4)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)labels);
		}
		PdfArray numbers = new PdfArray();
		labels.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)numbers);
		IPdfPrimitive pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 4));
		PdfDictionary pages = CrossTable.ᜄ(pagesEntry) as PdfDictionary;
		PdfArray kids = pages.ᜈ(PdfNamedAction.b("", 4)) as PdfArray;
		int startIndex = 0;
		// Each kid of the root pages node contributes a start index followed by its label, and the
		// start index grows by the length of that kid's own array. For example, kids holding 3 and
		// 2 pages give 0, label0, 3, label1. A missing label becomes a default PdfPageNumber.
		for (int index = 0; index < kids.ᜈ(); index++)
		{
			PdfPageNumber number = pageNumbers[index];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			numbers.ᜃ((IPdfPrimitive)new PdfNumber(startIndex));
			PdfReference kidReference = kids.ᜂ(index) as PdfReference;
			PdfDictionary kid = CrossTable.ᜄ((IPdfPrimitive)kidReference) as PdfDictionary;
			PdfArray kidPages = kid.ᜈ(PdfNamedAction.b("", 4)) as PdfArray;
			startIndex += kidPages.ᜈ();
			numbers.ᜃ(((IPdfWrapper)number).ᜀ());
		}
	}

	internal override bool IsEncrypted
	{
		get { return encrypted; }
	}

	private void Load(Stream stream)
	{
		// Loading needs a seekable, readable stream, because header, version and cross-reference
		// parsing all jump around in it.
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
		}
		sourceStream = stream;
		PdfFileHeader header = new PdfFileHeader();
		base.ᜀ(header);
		m_sections = new PdfSectionCollection(this);
		PdfCrossReference crossTable = new PdfCrossReference(stream);
		crossTable.ᜂ((PdfDocumentBase)this);
		base.ᜀ(crossTable);
		// Encryption is checked before the catalog and information objects are read, so the
		// encryptor is already on the cross table when those objects are parsed.
		encrypted = CheckEncryption();
		base.ᜀ(ReadCatalog());
		ReadDocumentInformation();
		ReadVersion();
		ReadMarkInfo();
	}

	private void ReadMarkInfo()
	{
		// TaggedPdf is set only when the mark-info dictionary exists and holds the flag. Otherwise
		// the file structure keeps its default.
		PdfDictionary dictionary = CrossTable.ᜉ().ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
		if (dictionary == null)
		{
			return;
		}
		if (!dictionary.ᜆ(PdfNamedAction.b("", 18)))
		{
			return;
		}
		PdfBoolean marked = dictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfBoolean;
		FileStructure.TaggedPdf = marked.ᜃ();
	}

	private void ReadVersion()
	{
		// Reads from the start of the file. The first token must begin with the expected prefix,
		// and the second is the version text looked up below.
		PdfReader reader = new PdfReader(sourceStream);
		reader.ᜀ(0L);
		string text = reader.ᜂ();
		if (!text.StartsWith(PdfNamedAction.b("", 12)))
		{
			return;
		}
		text = reader.ᜂ();
		if (text == null)
		{
			return;
		}
		// The lookup table is static and built once, on first use.
		if (PdfVersionLookup.អ == null)
		{
			Dictionary<string, int> versions = new Dictionary<string, int>(7);
			versions.Add(PdfNamedAction.b("", 12), 0);
			versions.Add(PdfNamedAction.b("", 12), 1);
			versions.Add(PdfNamedAction.b("", 12), 2);
			versions.Add(PdfNamedAction.b("", 12), 3);
			versions.Add(PdfNamedAction.b("", 12), 4);
			versions.Add(PdfNamedAction.b("", 12), 5);
			versions.Add(PdfNamedAction.b("", 12), 6);
			PdfVersionLookup.អ = versions;
		}
		int version;
		// Unknown version text leaves the file structure's version unchanged.
		if (!PdfVersionLookup.អ.TryGetValue(text, out version))
		{
			return;
		}
		switch (version)
		{
		case 0:
			FileStructure.Version = PdfVersion.Version1_4;
			break;
		case 1:
			FileStructure.Version = PdfVersion.Version1_0;
			break;
		case 2:
			FileStructure.Version = PdfVersion.Version1_1;
			break;
		case 3:
			FileStructure.Version = PdfVersion.Version1_2;
			// This version also turns off incremental update, so Save takes the full-rewrite path.
			FileStructure.IncrementalUpdate = false;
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

	private PdfCatalog ReadCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜉ());
		PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜉ(), (IPdfPrimitive)catalog);
		PdfDictionary dictionary = catalog;
		if (dictionary != null)
		{
			CheckCatalog(dictionary);
		}
		return catalog;
	}

	private void CheckCatalog(PdfDictionary catalog)
	{
		if (!catalog.ᜆ(PdfNamedAction.b("", 15)))
		{
			return;
		}
		PdfDictionary dictionary = null;
		// The sub-entry may be stored inline or through a reference, and both forms are resolved.
		// SetClosing(true) is triggered by either of two keys in it.
		if (catalog.ᜈ(PdfNamedAction.b("", 15)) is PdfReference)
		{
			PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 15)) as PdfReference;
			dictionary = reference.ᜅ() as PdfDictionary;
		}
		else if (catalog.ᜈ(PdfNamedAction.b("", 15)) is PdfDictionary)
		{
			dictionary = catalog.ᜈ(PdfNamedAction.b("", 15)) as PdfDictionary;
		}
		if (dictionary != null && (dictionary.ᜆ(PdfNamedAction.b("", 15)) || dictionary.ᜆ(PdfNamedAction.b("", 15))))
		{
			SetClosing(true);
		}
	}

	private void ReadDocumentInformation()
	{
		PdfDictionary information = null;
		IPdfPrimitive entry = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 17));
		if (entry != null)
		{
			PdfReference reference = new PdfReference(entry);
			information = PdfCrossReference.ᜂ((IPdfPrimitive)reference) as PdfDictionary;
		}
		// For encrypted files that carry XMP metadata, each information string that differs from a
		// non-empty XMP value is overwritten with the XMP value. Dates are formatted with the
		// shown format string.
		if (information != null && encrypted && Catalog.ᜉ() != null)
		{
			XmpMetadata metadata = Catalog.ᜉ();
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.PDFSchema != null
				&& metadata.PDFSchema.ᜅ() != string.Empty
				&& metadata.PDFSchema.ᜅ() != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfString).ᜋ())
			{
				information.ᜀ(PdfNamedAction.b("", 17), (IPdfPrimitive)new PdfString(metadata.PDFSchema.ᜅ()));
			}
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfString).ᜋ())
			{
				information.ᜀ(PdfNamedAction.b("", 17), (IPdfPrimitive)new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfString).ᜋ())
			{
				information.ᜀ(PdfNamedAction.b("", 17), (IPdfPrimitive)new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜌ() != string.Empty
				&& metadata.BasicSchema.ᜌ() != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfString).ᜋ())
			{
				information.ᜀ(PdfNamedAction.b("", 17), (IPdfPrimitive)new PdfString(metadata.BasicSchema.ᜌ()));
			}
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜅ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜅ().ToString() != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfString).ᜋ())
			{
				DateTime dateTime = metadata.BasicSchema.ᜅ();
				information.ᜀ(PdfNamedAction.b("", 17), (IPdfPrimitive)new PdfString(dateTime.ToString(PdfNamedAction.b("", 17))));
			}
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜋ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜋ().ToString() != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfString).ᜋ())
			{
				DateTime dateTime2 = metadata.BasicSchema.ᜋ();
				information.ᜀ(PdfNamedAction.b("", 17), (IPdfPrimitive)new PdfString(dateTime2.ToString(PdfNamedAction.b("", 17))));
			}
		}
		// The information dictionary is wrapped and registered only when the trailer resolved to
		// one. Otherwise the DocumentInformation getter falls back later.
		if (information != null)
		{
			documentInformation = new PdfDocumentInformation(information, Catalog);
			PdfObjects.ᜀ((IPdfPrimitive)information, ((IPdfWrapper)documentInformation).ᜀ());
		}
	}

	private bool CheckEncryption()
	{
		bool isEncrypted = false;
		PdfDictionary trailer = CrossTable.ᜊ();
		PdfDictionary encryptionDictionary = CrossTable.ᜇ();
		bool enabled = true;
		if (encryptionDictionary != null && encryptionDictionary.ᜆ(PdfNamedAction.b("", 12)))
		{
			enabled = (encryptionDictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfBoolean).ᜃ();
		}
		// A file without an encryption dictionary, or whose dictionary flag is false, is treated
		// as unencrypted.
		if (encryptionDictionary == null || !enabled)
		{
			return isEncrypted;
		}
		// A null password is tried as the empty string.
		if (password == null)
		{
			password = string.Empty;
		}
		IPdfPrimitive idEntry = trailer.ᜈ(PdfNamedAction.b("", 12));
		if (idEntry == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 12));
		}
		PdfArray ids = idEntry as PdfArray;
		// Only the first element of the trailer's ID array takes part in the password check.
		PdfString id = ids.ᜂ(0) as PdfString;
		isEncrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		encryptor.ᜁ(encryptionDictionary);
		// On a wrong password, the document is closed, releasing its stream, before the exception
		// is thrown.
		if (!encryptor.ᜀ(password, id))
		{
			Close(true);
			throw new PdfDocumentException(PdfNamedAction.b("", 12));
		}
		encryptionDictionary.ᜃ(false);
		// The encryptor is shared by the security object and the cross table, so later object
		// reads and writes use the same keys.
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.ᜀ(security);
		CrossTable.ᜀ(encryptor);
		return isEncrypted;
	}

	private PdfDictionary GetFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		// Returns null when the catalog entry is absent or does not resolve to a dictionary.
		PdfDictionary dictionary = PdfCrossReference.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 2))) as PdfDictionary;
		return dictionary;
	}

	private PdfDictionary GetNamesDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary dictionary = PdfCrossReference.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 4))) as PdfDictionary;
		return dictionary;
	}

	private void WriteDocument(PdfWriter writer)
	{
		writer.ᜀ((PdfDocumentBase)this);
		// Page labels are rewritten only after AddPageNumber has been called. Otherwise the labels
		// already in the file are left as they are.
		if (pageNumbersLoaded)
		{
			UpdatePageLabels();
		}
		CrossTable.ᜅ(writer);
		PdfXrefWriter xrefWriter = new PdfXrefWriter(writer);
		base.ᜀ(xrefWriter);
	}

	private void WriteSource(PdfWriter writer)
	{
		// The whole source is read from position 0 into memory and written first, so an
		// incremental update lands after the original bytes.
		long length = sourceStream.Length;
		byte[] array = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(array, 0, (int)length);
		writer.ᜀ(array);
	}

	private Stream TrimTrailingZeros(Stream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, array.Length);
		int last = array.Length - 1;
		// Walks back from the last byte past every zero byte. For example, a stream ending 0x25
		// 0x00 0x00 keeps everything up to 0x25.
		while (array[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		Array.Copy(array, trimmed, last + 1);
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(trimmed, 0, trimmed.Length);
		stream.Dispose();
		return memoryStream;
	}
}
