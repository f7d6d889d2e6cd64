/*
 * Opens a PDF from a file path, byte array or seekable stream, and Load builds the cross-reference
 * table, security, catalog and document information from it. The form, attachments, bookmarks and
 * conformance level are then built on first access and cached in fields, mostly through Catalog
 * and CrossTable. Saving either copies the original bytes and appends new objects, or writes every
 * object through a temporary fresh cross table that is swapped back afterwards. Signature checks
 * reread the signed byte ranges from the held source stream, so that stream has to stay open until
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

/// <summary>
/// Class implements loading, reading, modifying and saving operations on PDF documents.
/// </summary>
internal partial class ReadablePdfDocument : PdfDocumentBase, IDisposable
{
	#region Properties

	/// <summary>
	/// Set to true during Load by UpdateModifiedState when a checked catalog entry holds one of its
	/// keys; other internal code can also set it.
	/// </summary>
	internal bool IsModified
	{
		get { return _isModified; }
		set { _isModified = value; }
	}

	public override PdfPageNumber PageLabel
	{
		get { return _pageLabel; }
		// Each assignment appends a label to _pageLabels instead of replacing one, and sets
		// _pageLabelsChanged so that WriteDocument calls RebuildPageReferences before writing.
		set
		{
			if (_pageLabels == null)
				_pageLabels = new PdfPageNumberCollection();
			_pageLabelsChanged = true;
			_pageLabels.Add(value);
		}
	}

	/// <summary>
	/// Stored in m_password after loading has finished; the password check in CheckSecurity reads
	/// the separate _password field, which the stream constructor sets before Load.
	/// </summary>
	internal string Password
	{
		get { return m_password; }
		set { m_password = value; }
	}

	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// Built once from the dictionary returned by GetAttachmentsDictionary; while that
			// entry is absent the field stays null, so the getter keeps returning null until
			// CreateAttachments installs a collection.
			if (_attachments == null)
			{
				PdfDictionary attachments = GetAttachmentsDictionary();
				if (attachments != null)
				{
					_attachments = new PdfAttachmentCollection(attachments, CrossTable);
					Catalog.SetAttachments(_attachments);
				}
			}
			return _attachments;
		}
	}

	/// <summary>
	/// Only RGB, CMYK and GrayScale are kept; any other value is stored and reported as RGB, so an
	/// unsupported assignment reads back as RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (_colorSpace == PdfColorSpace.RGB
				|| _colorSpace == PdfColorSpace.CMYK
				|| _colorSpace == PdfColorSpace.GrayScale)
				return _colorSpace;
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.RGB
				|| value == PdfColorSpace.CMYK
				|| value == PdfColorSpace.GrayScale)
				_colorSpace = value;
			else
				_colorSpace = PdfColorSpace.RGB;
		}
	}

	public override PdfForm Form
	{
		get
		{
			// Built once: the catalog's form dictionary is wrapped and handed to the catalog,
			// then, unless PdfPageBase.SkipFormFieldLoading is set, each page loads its form
			// fields. Without a form entry the result stays null until CreateForm is called.
			if (_documentForm == null)
			{
				PdfDictionary formDictionary = GetFormDictionary();
				if (formDictionary != null)
				{
					_documentForm = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.SetForm(_documentForm);
					if (!PdfPageBase.SkipFormFieldLoading)
					{
						// The page list comes from the document that owns the form's cross table,
						// which Load sets to this instance; pages that are not PdfPageWidget are
						// skipped.
						for (int i = 0; i < (_documentForm.CrossTable.Document as ReadablePdfDocument).Pages.Count; i++)
						{
							PdfPageWidget pageWidget = (_documentForm.CrossTable.Document as ReadablePdfDocument).Pages[i] as PdfPageWidget;
							if (pageWidget != null)
								pageWidget.LoadFormFields();
						}
					}
				}
			}
			return _documentForm;
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			// When the catalog has the checked entry, the dictionary it refers to is dereferenced
			// and loaded into a collection; otherwise CreateBookmarks installs an empty collection
			// in the catalog, so merely reading this property adds that entry.
			if (m_bookmarks == null)
			{
				if (Catalog.ContainsKey(PdfActionAnnotation.DecryptString("", 14)))
				{
					PdfDictionary outlines = PdfCrossTable.Dereference(Catalog[PdfActionAnnotation.DecryptString("", 14)]) as PdfDictionary;
					m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
					m_bookmarks.Load();
				}
				else
				{
					m_bookmarks = CreateBookmarks();
				}
			}
			return m_bookmarks;
		}
	}

	public override PdfConformanceLevel Conformance
	{
		get
		{
			// A level set explicitly or detected earlier is returned at once; only None triggers
			// detection, so a document that matches nothing is scanned again on every read.
			if (_conformanceLevel != PdfConformanceLevel.None)
				return _conformanceLevel;

			// First pass over the catalog array of dictionaries, skipping other elements: a
			// matching subtype name sets Pdf_A1B, and a second pattern plus a matching
			// GTS_PDFXVersion string in the information dictionary sets Pdf_X1A2001.
			PdfArray outputIntents = Catalog[PdfActionAnnotation.DecryptString("", 9)] as PdfArray;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.Count; i++)
				{
					PdfDictionary intent = outputIntents[i] as PdfDictionary;
					if (intent == null)
						continue;
					PdfName subtype = intent[PdfActionAnnotation.DecryptString("", 9)] as PdfName;
					if (subtype.Value == PdfActionAnnotation.DecryptString("", 9))
					{
						_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.Value == PdfActionAnnotation.DecryptString("", 9)
						&& DocumentInformation.Dictionary.ContainsKey("GTS_PDFXVersion"))
					{
						PdfString version = DocumentInformation.Dictionary["GTS_PDFXVersion"] as PdfString;
						if (version.Value == PdfActionAnnotation.DecryptString("", 9))
						{
							_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// With the array present, any result other than Pdf_A1B, including None, ends
			// detection here. A Pdf_A1B hit, or a missing array, falls through to the XMP check
			// below.
			if (outputIntents != null && _conformanceLevel != PdfConformanceLevel.Pdf_A1B)
				return _conformanceLevel;

			string nameSpace = PdfActionAnnotation.DecryptString("", 9);
			string doc = PdfActionAnnotation.DecryptString("", 9);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool mdrExceptFound = false;
			// Second pass over the children of each child of the XMP root. A description is
			// accepted when its two attributes match, or when its inner XML holds the conformance
			// B marker and its two child elements match. The first hit stops both loops.
			foreach (XmlNode rdfXml in xmpmeta.ChildNodes)
			{
				foreach (XmlNode desc in rdfXml.ChildNodes)
				{
					XmlAttribute att = desc.Attributes[nameSpace];
					XmlAttribute att2 = desc.Attributes[doc];
					if (att != null && att2 != null
						&& att.Value == PdfActionAnnotation.DecryptString("", 9)
						&& att2.Value == "pdfid")
					{
						_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						mdrExceptFound = true;
						break;
					}
					if (desc.InnerXml.Contains("pdfaid:conformance=\"B\"")
						&& desc[nameSpace].InnerText == PdfActionAnnotation.DecryptString("", 9)
						&& desc[doc].InnerText == PdfActionAnnotation.DecryptString("", 9))
					{
						_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						mdrExceptFound = true;
						break;
					}
				}
				if (mdrExceptFound)
					break;
			}
			// Without an XMP match the level becomes None, even if the array pass had already
			// found Pdf_A1B.
			if (!mdrExceptFound)
				_conformanceLevel = PdfConformanceLevel.None;
			return _conformanceLevel;
		}
		set
		{
			_conformanceLevel = value;
		}
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Usually already set by ReadDocumentInformation during Load. When the trailer has no
			// Info dictionary, the base class's information object is taken and cached instead.
			if (_info == null)
			{
				PdfDictionary trailer = CrossTable.Trailer;
				PdfDictionary info = PdfCrossTable.Dereference(trailer["Info"]) as PdfDictionary;
				if (info == null)
					_info = base.DocumentInformation;
				else
					_info = new PdfDocumentInformation(info, Catalog);
			}
			return _info;
		}
	}

	internal override bool IsEncrypted
	{
		get { return _isEncrypted; }
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Opens the PDF document with the specified path.
	/// </summary>
	/// <param name="filename">The PDF document file name.</param>
	public ReadablePdfDocument(string filename)
		: this(CreateStream(filename))
	{
		// These run after the stream constructor has already loaded the document. _fileName lets
		// SaveToFile write back to the path, and _openFromFile lets Dispose close the stream.
		_openFromFile = true;
		_fileName = filename;
	}

	/// <summary>
	/// Opens the password protected PDF document.
	/// </summary>
	/// <param name="filename">The PDF document file name.</param>
	/// <param name="password">The open password.</param>
	public ReadablePdfDocument(string filename, string password)
		: this(CreateStream(filename), password)
	{
		_openFromFile = true;
		Password = password;
		_fileName = filename;
	}

	/// <summary>
	/// Opens the PDF document with the specified byte array.
	/// </summary>
	/// <param name="pdfData">The PDF document represented by byte array.</param>
	public ReadablePdfDocument(byte[] pdfData)
		: this(CreateStream(pdfData))
	{
		// No file name is kept for a byte array, so SaveToFile stops after updating the in-memory
		// stream.
		_openFromFile = true;
	}

	/// <summary>
	/// Opens the password protected PDF document.
	/// </summary>
	/// <param name="pdfData">The PDF document represented by byte array.</param>
	/// <param name="password">The open password.</param>
	public ReadablePdfDocument(byte[] pdfData, string password)
		: this(CreateStream(pdfData), password)
	{
		Password = password;
		_openFromFile = true;
	}

	/// <summary>
	/// Opens the PDF document with the specified stream.
	/// </summary>
	/// <param name="doc">The PDF document represented by stream.</param>
	public ReadablePdfDocument(Stream doc)
	{
		// _memoryStream is the scratch target that SaveToFile saves into first.
		_memoryStream = new MemoryStream();

		if (doc == null)
			throw new ArgumentNullException("file");

		// The source is copied, without its trailing zero bytes, into a new MemoryStream and then
		// disposed, so the caller's stream is closed and the document reads only the copy.
		var m_doc = TrimStream(doc);

		Load(m_doc);
	}

	/// <summary>
	/// Opens the password protected PDF document.
	/// </summary>
	/// <param name="doc">The PDF document represented by stream.</param>
	/// <param name="password">The open password.</param>
	public ReadablePdfDocument(Stream doc, string password)
	{
		_memoryStream = new MemoryStream();

		if (doc == null)
			throw new ArgumentNullException("file");

		if (password == null)
			throw new ArgumentNullException("password");

		// Set before Load because CheckSecurity reads _password while loading. This overload
		// passes the caller's stream to Load directly without trimming, so that stream stays in
		// use.
		_password = password;
		Load(doc);
	}

	/// <summary>
	/// Runs only when Dispose was not called. Passing false skips the page renderers but still
	/// closes a stream opened from a path or byte array.
	/// </summary>
	~ReadablePdfDocument()
	{
		Dispose(false);
	}
	#endregion

	#region Methods

	/// <summary>
	///  Saves the document to the file system.
	/// </summary>
	public void SaveToFile()
	{
		// The whole document is first written into _memoryStream. The source stream is then either
		// extended with an incremental section at its end or rewritten from position zero, and
		// finally its contents are copied into the file when a file name is known.
		Save((Stream)_memoryStream);
		// A source opened read-only, such as a ReadOnly-attributed file or the fallback in
		// CreateStream, cannot be written and throws here.
		if (!_stream.CanWrite)
			throw new PdfException(PdfActionAnnotation.DecryptString("", 9));
		using (PdfStreamWriter writer = new PdfStreamWriter(_stream))
		{
			if (FileStructure.IncrementalUpdate)
			{
				writer.Position = writer.Length;
				WriteDocument(writer);
			}
			else
			{
				writer.Position = 0L;
				Save(_stream);
			}
			if (string.IsNullOrEmpty(_fileName))
				return;
			using (FileStream file = new FileStream(_fileName, FileMode.Open, FileAccess.Write))
			{
				// Copies the whole source stream, from position zero, into the file opened by
				// name; FileMode.Open requires the file to still exist.
				int length = (int)_stream.Length;
				_stream.Position = 0L;
				byte[] buffer = new byte[length];
				_stream.Read(buffer, 0, length);
				file.Write(buffer, 0, length);
				file.Flush();
			}
		}
	}

	public void CreateForm()
	{
		// Does nothing when a form already exists. Otherwise it adds a new empty form to the
		// catalog by reference and registers it, so Form returns it from then on.
		if (_documentForm == null)
		{
			_documentForm = new PdfFormWidget(CrossTable);
			Catalog.SetProperty(PdfActionAnnotation.DecryptString("", 8), new PdfReference((IPdfWrapper)_documentForm));
			Catalog.SetForm(_documentForm);
		}
	}

	internal override bool VerifySignature(string signatureName)
	{
		// Each signature field is matched by comparing one string entry of its dictionary with the
		// name; the first match is verified and its result returned. An empty name, a missing or
		// empty form, or no matching field throws.
		if (string.IsNullOrEmpty(signatureName))
			throw new ArgumentException(PdfActionAnnotation.DecryptString("", 13));

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			throw new ApplicationException(PdfActionAnnotation.DecryptString("", 13));

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (fieldDictionary == null || fieldDictionary[PdfActionAnnotation.DecryptString("", 13)] == null)
				continue;
			if ((fieldDictionary[PdfActionAnnotation.DecryptString("", 13)] as PdfString).Value != signatureName)
				continue;
			try
			{
				PdfDictionary signature;
				// The signature value may be stored inline or as an indirect reference, so both
				// forms are resolved to a dictionary.
				if (fieldDictionary[PdfActionAnnotation.DecryptString("", 13)] is PdfReference)
					signature = (fieldDictionary[PdfActionAnnotation.DecryptString("", 13)] as PdfReference).Object as PdfDictionary;
				else
					signature = fieldDictionary[PdfActionAnnotation.DecryptString("", 13)] as PdfDictionary;
				// The byte-range array of the signature dictionary selects which bytes of the
				// source stream the validator checks against the signature.
				byte[] signedData = GetSignedData(signature[PdfActionAnnotation.DecryptString("", 13)] as PdfArray);
				return SignatureValidator.Create(signature).Verify(signedData);
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfActionAnnotation.DecryptString("", 13), signatureName));
			}
		}
		throw new ApplicationException(string.Format(PdfActionAnnotation.DecryptString("", 13), signatureName));
	}

	/// <summary>
	/// Uses the same field lookup as VerifySignature, but returns the raw signature content from
	/// the validator instead of verifying it, and returns null when no field matches the name.
	/// </summary>
	internal byte[] GetSignatureBytes(string signatureName)
	{
		if (string.IsNullOrEmpty(signatureName))
			throw new ArgumentException(PdfActionAnnotation.DecryptString("", 7));

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			throw new ApplicationException(PdfActionAnnotation.DecryptString("", 7));

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (fieldDictionary == null || fieldDictionary[PdfActionAnnotation.DecryptString("", 7)] == null)
				continue;
			if ((fieldDictionary[PdfActionAnnotation.DecryptString("", 7)] as PdfString).Value != signatureName)
				continue;
			try
			{
				PdfDictionary signature;
				if (fieldDictionary[PdfActionAnnotation.DecryptString("", 7)] is PdfReference)
					signature = (fieldDictionary[PdfActionAnnotation.DecryptString("", 7)] as PdfReference).Object as PdfDictionary;
				else
					signature = fieldDictionary[PdfActionAnnotation.DecryptString("", 7)] as PdfDictionary;
				return SignatureValidator.Create(signature).GetSignatureContent();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfActionAnnotation.DecryptString("", 7), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// Collects the signed byte ranges of the document.
	/// </summary>
	private byte[] GetSignedData(PdfArray byteRange)
	{
		// Byte ranges come in offset and count pairs; the integer division ignores a trailing
		// unpaired element. Example: [0, 100, 200, 50] on a 250-byte stream yields 150 bytes,
		// bytes 0 to 99 followed by bytes 200 to 249.
		long streamLength = _stream.Length;
		long length = 0;
		// The first pass validates every pair before the buffer is allocated. Negative values, a
		// pair ending past the stream, or a running total above the stream length all throw.
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			PdfNumber offset = byteRange[2 * i] as PdfNumber;
			PdfNumber count = byteRange[2 * i + 1] as PdfNumber;
			if (offset == null || count == null
				|| offset.IntValue < 0 || count.IntValue < 0
				|| (long)offset.IntValue + count.IntValue > streamLength)
				throw new ArgumentException("The signature byte range is out of the document bounds.");
			length += count.IntValue;
			if (length > streamLength)
				throw new ArgumentException("The signature byte range is out of the document bounds.");
		}
		byte[] data = new byte[length];
		int index = 0;
		// The second pass copies each range into the next free slots of the buffer, advancing
		// index by that pair's count.
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
			ReadRange(data, (byteRange[2 * i] as PdfNumber).IntValue, index, count);
			index += count;
		}
		return data;
	}

	/// <summary>
	/// Reads a part of the source stream and restores the stream position.
	/// </summary>
	private int ReadRange(byte[] buffer, int offset, int index, int count)
	{
		// Restores the previous position so that reading a range leaves other readers of _stream
		// where they were; returns the count that Read reported.
		long position = _stream.Position;
		_stream.Seek((long)offset, SeekOrigin.Begin);
		int read = _stream.Read(buffer, index, count);
		_stream.Seek(position, SeekOrigin.Begin);
		return read;
	}

	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached collection with an empty one and, after Catalog.CreateNames, sets it
		// as the embedded files of the catalog's names.
		_attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.Names.SetEmbeddedFiles(_attachments);
		return _attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		// Replaces the cached collection with an empty one and points the catalog entry at it by
		// reference; Bookmarks calls this when the catalog lacks that entry.
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.SetProperty(PdfActionAnnotation.DecryptString("", 10), new PdfReference((IPdfWrapper)m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	/// Saves the document to a stream.
	/// </summary>
	/// <param name="stream">The output stream.</param>
	public override void Save(Stream stream)
	{
		using (PdfStreamWriter streamWriter = new PdfStreamWriter(stream))
		{
			PrepareToSave();
			// The incremental path is taken only when encryption is unchanged and the file
			// structure asks for incremental update. Unchanged means the document was encrypted
			// and still is with an unchanged encryptor, or it was never encrypted. In that case
			// the original bytes are copied verbatim and new objects follow.
			if (Security.Enabled == _isEncrypted
				&& (!_isEncrypted || !Security.Encryptor.IsChanged())
				&& FileStructure.IncrementalUpdate)
			{
				CopyOriginalData(streamWriter);
				WriteDocument(streamWriter);
			}
			else
			{
				// Full rewrite: a fresh cross table, sized like the current one and sharing its
				// encryption dictionary, collects every object. The finally block swaps the
				// original table back, so the loaded document stays usable even if writing throws.
				PdfCrossTable crossTable = CrossTable;
				SetCrossTable(new PdfCrossTable(crossTable.Count, crossTable.EncryptorDictionary));
				CrossTable.Document = this;
				try
				{
					WriteDocument(streamWriter);
				}
				finally
				{
					SetCrossTable(crossTable);
				}
			}
		}
	}

	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		// A form is created only when there are fields to add, so adding a page without fields
		// leaves the catalog untouched; each field is then added together with its target page.
		if (fields.Count > 0 && Form == null)
			CreateForm();
		for (int i = 0, count = fields.Count; i < count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.Add(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> textLayouts)
	{
		PdfPageBase newPage = Pages.Add(doc, page, textLayouts);
		return newPage;
	}

	internal override PdfForm GetForm()
	{
		// Creates an empty form when the document has none, so callers get a form instead of null.
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
			CreateForm();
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

	/// <summary>
	/// Releases unmanaged and - optionally - managed resources.
	/// </summary>
	/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; 
	/// <c>false</c> to release only unmanaged resources.</param>
	private void Dispose(bool disposing)
	{
		// Guarded by _isDisposed, so repeated calls do nothing.
		if (_isDisposed)
			return;
		_isDisposed = true;
		// Page renderers are disposed only on an explicit Dispose, because during finalization
		// those objects may already have been finalized.
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase pg = Pages[i];
				PdfPageRenderer gp = pg.RenderPage;
				if (gp != null)
				{
					gp.Dispose();
				}
			}
		}
		// Only streams created from a path or byte array are closed. For a document built from a
		// caller's Stream, _stream is only released, not closed.
		if (_openFromFile)
		{
			if (_stream != null)
			{
				_stream.Close();
				_stream.Dispose();
			}
		}
		_stream = null;
		_documentForm = null;
		MPages = null;
		m_bookmarks = null;
	}

	/// <summary>
	/// Closes the document.
	/// </summary>
	/// <param name="disposing">
	/// </param>
	public override void Close(bool disposing)
	{
		// Clears the sections, lets the base class close, then disposes, which also suppresses
		// finalization. CheckSecurity calls this when the password check fails.
		m_sections = null;
		base.Close(disposing);
		Dispose();
	}

	public override object Clone()
	{
		// Shallow copy: the clone shares the stream, cross table, catalog and cached collections,
		// so disposing either instance affects both.
		return MemberwiseClone();
	}

	/// <summary>
	/// Writes the page labels of all page sections into the catalog.
	/// </summary>
	internal void RebuildPageReferences()
	{
		// Creates the labels dictionary when absent and always replaces its number array, so
		// labels are rebuilt from scratch. Each kid of the page tree root is treated as a section:
		// its start index is written, then its label, and the index advances by that section's own
		// kid count. Example: kids with 3 and 2 children give [0, label0, 3, label1].
		PdfDictionary labels = Catalog[PdfActionAnnotation.DecryptString("", 7)] as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog[PdfActionAnnotation.DecryptString("", 7)] = labels;
		}
		PdfArray numbers = new PdfArray();
		labels[PdfActionAnnotation.DecryptString("", 7)] = numbers;
		IPdfPrimitive pageHld = Catalog["Pages"];
		PdfDictionary dict = CrossTable.GetObject(pageHld) as PdfDictionary;
		PdfArray kids = dict["Kids"] as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.Count; i++)
		{
			// A null label falls back to a default PdfPageNumber.
			PdfPageNumber label = _pageLabels[i];
			if (label == null)
				label = new PdfPageNumber();
			numbers.Add(new PdfNumber(pageIndex));
			PdfReference kidReference = kids[i] as PdfReference;
			PdfDictionary section = CrossTable.GetObject(kidReference) as PdfDictionary;
			PdfArray sectionKids = section["Kids"] as PdfArray;
			pageIndex += sectionKids.Count;
			numbers.Add(((IPdfWrapper)label).Element);
		}
	}

	#endregion

	#region private method

	/// <summary>
	/// Loads the PDF document stream and checks whether a document is password encrypted.
	/// </summary>
	/// <param name="stream">The stream contains PDF document source.</param>
	private void Load(Stream stream)
	{
		// The reader needs random access, so a stream that cannot read or seek is rejected before
		// any state is set.
		if (!stream.CanRead)
			throw new ArgumentException("stream", "stream");
		if (!stream.CanSeek)
			throw new ArgumentException("stream", "stream");
		// CheckSecurity installs the cross table's encryptor before ReadCatalog and
		// ReadDocumentInformation resolve objects through that table. The header version and
		// tagged flag are read last.
		_stream = stream;
		PdfTrailer d = new PdfTrailer();
		SetTrailer(d);
		m_sections = new PdfSectionCollection(this);
		PdfCrossTable crossTable = new PdfCrossTable(stream);
		crossTable.Document = this;
		SetCrossTable(crossTable);
		_isEncrypted = CheckSecurity();
		SetCatalog(ReadCatalog());
		ReadDocumentInformation();
		ReadFileVersion();
		checkTaggedPDF();
	}

	private void checkTaggedPDF()
	{
		// Copies the boolean flag from the catalog's mark dictionary into FileStructure.TaggedPdf;
		// when the dictionary or key is absent, the flag keeps its previous value.
		PdfDictionary markInfo = CrossTable.DocumentCatalog[PdfActionAnnotation.DecryptString("", 16)] as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfActionAnnotation.DecryptString("", 16)))
		{
			PdfBoolean marked = markInfo[PdfActionAnnotation.DecryptString("", 16)] as PdfBoolean;
			FileStructure.TaggedPdf = marked.Value;
		}
	}

	/// <summary>
	/// Reads the PDF version from the document header.
	/// </summary>
	private void ReadFileVersion()
	{
		// Reads the first two header tokens from offset zero. The first must start with the
		// expected prefix, and the second is compared with known version strings; an unknown token
		// leaves FileStructure.Version unchanged.
		PdfReader reader = new PdfReader(_stream);
		reader.Position = 0L;
		string token = reader.GetNextToken();
		if (!token.StartsWith(PdfActionAnnotation.DecryptString("", 12)))
			return;
		token = reader.GetNextToken();
		if (token == null)
			return;
		if (token == PdfActionAnnotation.DecryptString("", 12))
		{
			FileStructure.Version = PdfVersion.Version1_4;
		}
		else if (token == PdfActionAnnotation.DecryptString("", 12))
		{
			FileStructure.Version = PdfVersion.Version1_0;
		}
		else if (token == PdfActionAnnotation.DecryptString("", 12))
		{
			FileStructure.Version = PdfVersion.Version1_1;
		}
		else if (token == PdfActionAnnotation.DecryptString("", 12))
		{
			// This branch also turns off incremental update, so Save then rewrites every object
			// instead of appending.
			FileStructure.Version = PdfVersion.Version1_2;
			FileStructure.IncrementalUpdate = false;
		}
		else if (token == PdfActionAnnotation.DecryptString("", 12))
		{
			FileStructure.Version = PdfVersion.Version1_3;
		}
		else if (token == PdfActionAnnotation.DecryptString("", 12))
		{
			FileStructure.Version = PdfVersion.Version1_5;
		}
		else if (token == PdfActionAnnotation.DecryptString("", 12))
		{
			FileStructure.Version = PdfVersion.Version1_6;
		}
	}

	/// <summary>
	/// Reads the PDF document catalog.
	/// </summary>
	/// <returns></returns>
	private PdfCatalog ReadCatalog()
	{
		// Wraps the cross table's catalog dictionary, reregisters the reference from the raw
		// dictionary to the wrapper, and checks whether the document needs to be flagged as
		// modified.
		PdfCatalog cat = new PdfCatalog(this, CrossTable.DocumentCatalog);
		PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, cat);
		UpdateModifiedState(cat);
		return cat;
	}

	/// <summary>
	/// Marks the document as modified when the catalog holds entries that have to be rewritten.
	/// </summary>
	private void UpdateModifiedState(PdfDictionary catalog)
	{
		// The checked entry may be inline or an indirect reference. If either key is present in
		// it, the document is flagged as modified; any other value type leaves the flag alone.
		if (!catalog.ContainsKey(PdfActionAnnotation.DecryptString("", 1)))
			return;
		PdfDictionary entry = null;
		if (catalog[PdfActionAnnotation.DecryptString("", 1)] is PdfReference)
			entry = (catalog[PdfActionAnnotation.DecryptString("", 1)] as PdfReference).Object as PdfDictionary;
		else if (catalog[PdfActionAnnotation.DecryptString("", 1)] is PdfDictionary)
			entry = catalog[PdfActionAnnotation.DecryptString("", 1)] as PdfDictionary;
		if (entry != null
			&& (entry.ContainsKey(PdfActionAnnotation.DecryptString("", 1))
				|| entry.ContainsKey(PdfActionAnnotation.DecryptString("", 1))))
			IsModified = true;
	}

	/// <summary>
	/// Sets PDF information based on info from XMP metadata.
	/// </summary>
	private void ReadDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoReference = CrossTable.Trailer["Info"];
		if (infoReference != null)
		{
			PdfReference reference = new PdfReference(infoReference);
			info = PdfCrossTable.Dereference(reference) as PdfDictionary;
		}
		// Only for encrypted documents that have XMP metadata. Each of six information entries
		// that already exists is overwritten with its XMP counterpart when that value is non-empty
		// and differs. The counterparts are the producer, first title item, description, creator
		// tool, and the creation and modification dates.
		if (info != null && _isEncrypted && Catalog.Metadata != null)
		{
			XmpMetadata metadata = Catalog.Metadata;

			if (info.ContainsKey(PdfActionAnnotation.DecryptString("", 3))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.Producer != string.Empty
				&& metadata.PDFSchema.Producer != (info[PdfActionAnnotation.DecryptString("", 3)] as PdfString).Value)
			{
				info[PdfActionAnnotation.DecryptString("", 3)] = new PdfString(metadata.PDFSchema.Producer);
			}

			if (info.ContainsKey(PdfActionAnnotation.DecryptString("", 3))
				&& metadata.DublinCoreSchema.Title.Items != null
				&& metadata.DublinCoreSchema.Title.Items[0] != string.Empty
				&& metadata.DublinCoreSchema.Title.Items[0] != (info[PdfActionAnnotation.DecryptString("", 3)] as PdfString).Value)
			{
				info[PdfActionAnnotation.DecryptString("", 3)] = new PdfString(metadata.DublinCoreSchema.Title.Items[0]);
			}

			if (info.ContainsKey(PdfActionAnnotation.DecryptString("", 3))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.Description.DefaultText != string.Empty
				&& metadata.DublinCoreSchema.Description.DefaultText != (info[PdfActionAnnotation.DecryptString("", 3)] as PdfString).Value)
			{
				info[PdfActionAnnotation.DecryptString("", 3)] = new PdfString(metadata.DublinCoreSchema.Description.DefaultText);
			}

			if (info.ContainsKey(PdfActionAnnotation.DecryptString("", 3))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.CreatorTool != string.Empty
				&& metadata.BasicSchema.CreatorTool != (info[PdfActionAnnotation.DecryptString("", 3)] as PdfString).Value)
			{
				info[PdfActionAnnotation.DecryptString("", 3)] = new PdfString(metadata.BasicSchema.CreatorTool);
			}

			if (info.ContainsKey(PdfActionAnnotation.DecryptString("", 3))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.CreateDate.ToString() != string.Empty
				&& metadata.BasicSchema.CreateDate.ToString() != (info[PdfActionAnnotation.DecryptString("", 3)] as PdfString).Value)
			{
				DateTime createDate = metadata.BasicSchema.CreateDate;
				info[PdfActionAnnotation.DecryptString("", 3)] = new PdfString(createDate.ToString(PdfActionAnnotation.DecryptString("", 3)));
			}

			if (info.ContainsKey(PdfActionAnnotation.DecryptString("", 3))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ModifyDate.ToString() != string.Empty
				&& metadata.BasicSchema.ModifyDate.ToString() != (info[PdfActionAnnotation.DecryptString("", 3)] as PdfString).Value)
			{
				DateTime modifyDate = metadata.BasicSchema.ModifyDate;
				info[PdfActionAnnotation.DecryptString("", 3)] = new PdfString(modifyDate.ToString(PdfActionAnnotation.DecryptString("", 3)));
			}
		}
		// The wrapper is cached in _info, so DocumentInformation returns it without reading the
		// trailer again.
		if (info != null)
		{
			_info = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ReregisterReference(info, ((IPdfWrapper)_info).Element);
		}
	}

	/// <summary>
	/// Reads the security handler of the document.
	/// </summary>
	/// <returns></returns>
	private bool CheckSecurity()
	{
		bool isSecureDocument = false;
		PdfDictionary trailer = CrossTable.Trailer;
		PdfDictionary encryptDictionary = CrossTable.EncryptorDictionary;
		bool encryptMetadata = true;
		// A boolean entry in the encryption dictionary can switch the check off; when it is false,
		// the document is treated as not secured and no encryptor is installed.
		if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfActionAnnotation.DecryptString("", 15)))
		{
			encryptMetadata = (encryptDictionary[PdfActionAnnotation.DecryptString("", 15)] as PdfBoolean).Value;
		}
		if (encryptDictionary != null && encryptMetadata)
		{
			// A null password is tried as the empty string.
			if (_password == null)
				_password = string.Empty;
			// The first element of the trailer ID array is needed to check the password, so a
			// missing ID throws.
			IPdfPrimitive id = trailer["ID"];
			if (id == null)
				throw new PdfDocumentException(PdfActionAnnotation.DecryptString("", 15));
			PdfArray ids = id as PdfArray;
			PdfString firstId = ids[0] as PdfString;
			isSecureDocument = true;
			PdfEncryptor encryptor = new PdfEncryptor();
			encryptor.ReadFromDictionary(encryptDictionary);
			if (!encryptor.CheckPassword(_password, firstId))
			{
				Close(true);
				throw new PdfDocumentException(PdfActionAnnotation.DecryptString("", 15));
			}
			// The encryption dictionary itself is marked as not encrypted, and the same encryptor
			// is attached to both the document security and the cross table.
			encryptDictionary.Encrypt = false;
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = encryptor;
			SetSecurity(security);
			CrossTable.Encryptor = encryptor;
		}
		return isSecureDocument;
	}

	/// <summary>
	/// Gets the catalog's Form dictionary.
	/// </summary>
	private PdfDictionary GetFormDictionary()
	{
		// Dereferences the catalog entry; returns null when it is absent or not a dictionary.
		PdfCatalog cat = Catalog;
		PdfDictionary value = PdfCrossTable.Dereference(cat[PdfActionAnnotation.DecryptString("", 17)]) as PdfDictionary;
		return value;
	}

	/// <summary>
	/// Gets the catalog's dictionary of the embedded files.
	/// </summary>
	private PdfDictionary GetAttachmentsDictionary()
	{
		// Dereferences the catalog entry; returns null when it is absent or not a dictionary.
		PdfCatalog cat = Catalog;
		PdfDictionary value = PdfCrossTable.Dereference(cat[PdfActionAnnotation.DecryptString("", 9)]) as PdfDictionary;
		return value;
	}

	/// <summary>
	/// Writes the document objects and raises the saved notification.
	/// </summary>
	private void WriteDocument(PdfStreamWriter writer)
	{
		// Page labels are rebuilt before the cross table writes its objects, so label changes are
		// included. After writing, an incremental-update object around the writer is passed to
		// OnDocumentSaved.
		writer.Document = this;
		if (_pageLabelsChanged)
			RebuildPageReferences();
		CrossTable.Save(writer);
		PdfIncrementalUpdate update = new PdfIncrementalUpdate(writer);
		OnDocumentSaved(update);
	}

	/// <summary>
	/// Copies the original document data to the writer.
	/// </summary>
	private void CopyOriginalData(PdfStreamWriter writer)
	{
		// Reads the whole source from offset zero into one buffer and writes it first, so the
		// objects written next are appended after the original bytes.
		long length = _stream.Length;
		byte[] data = new byte[length];
		_stream.Position = 0L;
		_stream.Read(data, 0, (int)length);
		writer.Write(data);
	}

	/// <summary>
	/// Gets the stream.
	/// </summary>
	/// <returns></returns>
	private static Stream CreateStream(string filename)
	{
		// Files with the ReadOnly attribute are opened for reading only. Otherwise read-write
		// access with FileShare.Read is tried, falling back to read-only on IOException. A
		// read-only result makes SaveToFile throw.
		if (filename == null)
			throw new ArgumentNullException("file");

		if (!File.Exists(filename))
		{
			throw new ArgumentException("file", "file");
		}

		bool needMemoryStream;
		FileInfo info = new FileInfo(filename);
		needMemoryStream = ((info.Attributes & FileAttributes.ReadOnly) != 0);
		if (needMemoryStream)
		{
			return info.OpenRead();
		}

		Stream file;
		try
		{
			file = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			file = info.OpenRead();
		}
		return file;
	}

	/// <summary>
	/// Creates the stream from the byte array.
	/// </summary>
	/// <param name="pdfData">The PDF document represented by byte array.</param>
	/// <returns></returns>
	private static Stream CreateStream(byte[] pdfData)
	{
		if (pdfData == null)
			throw new ArgumentNullException("pdfData");

		// The MemoryStream wraps the array itself, but the Stream constructor then copies it
		// through TrimStream, so later changes to the array do not reach the document.
		MemoryStream pdf_file = new MemoryStream(pdfData);
		return pdf_file;
	}

	/// <summary>做trim</summary>
	/// <param name="source"></param>
	/// <returns></returns>
	/// <remarks>判断byte是否为0，为0就去掉，只去掉后面的为0字符</remarks>
	private Stream TrimStream(Stream source)
	{
		// Reads the whole source from position zero in one call, scans back from the last byte
		// past zero bytes, and copies the rest into a new MemoryStream. Example: a 10-byte source
		// ending in three zero bytes gives a 7-byte stream. The new stream is left positioned at
		// its end, and the source is disposed.
		byte[] bytesArray = new byte[source.Length];
		source.Position = 0;
		source.Read(bytesArray, 0, bytesArray.Length);

		int bytesLength = bytesArray.Length - 1;
		while (true)
		{
			if (bytesArray[bytesLength] == 0)
				bytesLength--;
			else
				break;
		}
		byte[] bytes = new byte[bytesLength + 1];
		Array.Copy(bytesArray, bytes, bytesLength + 1);

		MemoryStream newStream = new MemoryStream();
		newStream.Write(bytes, 0, bytes.Length);

		source.Dispose();
		return newStream;
	}

	#endregion
}
