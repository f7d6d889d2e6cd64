/*
 * Opens an existing PDF from a path, a byte array or a stream, exposes its parts, and writes it
 * back out. Every constructor ends in Load, which creates the trailer, section collection and
 * object parser, then reads encryption, catalog, document info, version and mark info in that
 * order. The parser therefore has the encryptor before the catalog is read, and the catalog is set
 * before Info is compared with its XMP metadata. Attachments, form, bookmarks and document info
 * are built on first access. Saving appends an increment to the original bytes or rewrites
 * everything through a fresh parser, and SaveToFile copies the result back to the source path.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

#region yeah
using LanvoDex;
using LanvoDex.Fields;
using LanvoDex.Xmp;
using LanvoDex.Widget;
using LanvoDex.Graphics;
using LanvoDex.Bookmarks;
using LanvoDex.Attachments;
using LanvoDex.Exceptions;
using LanvoDex.Security;
#endregion

#region Documents
internal partial class PdfDocumentFile:PdfDocumentBase,IDisposable
{
	/// <summary>
	/// Set to true by CheckModified when the loaded AcroForm has an XFA or NeedAppearances entry.
	/// </summary>
	internal bool Modified
	{
		get {
			return modified;
		}
		set {
			modified=value;
		}
	}

	/// <summary>
	/// Each assignment appends to pageNumbers, creating it on first use, and sets
	/// pageNumbersChanged so that WriteIncrement calls BuildPageTree; the getter returns the
	/// separate pageNumber field.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get {
			return pageNumber;
		}
		set {
			if(pageNumbers==null)
				pageNumbers=new PdfPageNumberCollection();
			pageNumbersChanged=true;
			pageNumbers.Add(value);
		}
	}

	/// <summary>
	/// The password-taking path and byte-array constructors store the password here.
	/// </summary>
	internal string Keywords
	{
		get {
			return keywords;
		}
		set {
			keywords=value;
		}
	}

	/// <summary>
	/// Built on first access from the dictionary under the catalog's DODEST entry; when that entry
	/// is missing this returns null and tries again on the next access.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get {
			if( attachments == null ) {
				ObjectDictionary nameTable = GetNamesDictionary();
				if (nameTable == null)
					return attachments;
				attachments = new PdfAttachmentCollection(nameTable, CrossTable);
				Catalog.SetAttachments(attachments);
			}
			return attachments;
		}
	}

	/// <summary>
	/// Only GrayScale and CMYK are kept as given; any other value is stored and reported as RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get {
			if(colorSpace != PdfColorSpace.GrayScale && colorSpace != PdfColorSpace.CMYK)
			{
				return PdfColorSpace.RGB;
			}
			else
			{
				return colorSpace;
			}
		}
		set {
			if(value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
			{
				colorSpace = value;
			}
			else
			{
				colorSpace = PdfColorSpace.RGB;
			}
		}
	}

	/// <summary>
	/// Built on first access from the ACTFORMS entry, or null when there is none. Once the form
	/// exists, and unless SkipWidgets is set, each PdfPageWidget page of the document that owns the
	/// form's cross table loads its widgets.
	/// </summary>
	public override PdfForm InteractiveForm
	{
		get {
			if( formWidget == null ) {
				ObjectDictionary widgetPtr = GetFormDictionary();
				if (widgetPtr == null)
					return formWidget;

				formWidget = new PdfFormWidget(widgetPtr, CrossTable);
				Catalog.SetForm(formWidget);
				if (!PdfPageBase.SkipWidgets)
				{
					PdfDocumentFile document = formWidget.CrossTable.GetDocument() as PdfDocumentFile;
					for (int i = 0; i < document.Pages.Count; i++)
					{
						if (document.Pages[i] is PdfPageWidget)
							(document.Pages[i] as PdfPageWidget).LoadWidgets();
					}
				}
			}
			return formWidget;
		}
	}

	/// <summary>
	/// With an Outlines entry the tree is loaded from it. Otherwise CreateBookmarks adds an empty
	/// collection under ACTBOOKMARK, so reading this property can change the catalog.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get {
			if (Catalog.ContainsKey("Outlines") && bookmarks == null)
			{
				ObjectDictionary outlines = ObjectParser.Resolve(Catalog.GetItem("Outlines")) as ObjectDictionary;
				bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.Load();
				return bookmarks;
			}
			if (bookmarks == null)
				bookmarks = CreateBookmarks();
			return bookmarks;
		}
	}

	/// <summary>
	/// A level other than None is cached. Otherwise each dictionary in the catalog's Info array is
	/// checked by its S name: GTS_PDFA1 gives Pdf_A1B, and GTS_PDFX gives Pdf_X1A2001 when the
	/// document info's GTS_PDFXVersion is "PDF/X-1a:2001".
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get {
			if (conformanceLevel != PdfConformanceLevel.None)
				return conformanceLevel;
			ObjectArray info = Catalog.GetItem("Info") as ObjectArray;
			if (info != null)
			{
				for (int i = 0; i < info.GetCount(); i++)
				{
					ObjectDictionary Obj2 = info.GetItem(i) as ObjectDictionary;
					if (Obj2 == null)
						continue;
					NameObject val = Obj2.GetItem("S") as NameObject;
					if (val.GetValue() == "GTS_PDFA1")
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (val.GetValue() == "GTS_PDFX" && DocumentInformation.Dictionary.ContainsKey("GTS_PDFXVersion"))
					{
						StringObject version = DocumentInformation.Dictionary.GetItem("GTS_PDFXVersion") as StringObject;
						if (version.GetValue() == "PDF/X-1a:2001")
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// A result other than Pdf_A1B from the Info array is final, even when it is None.
			// Pdf_A1B, or no Info array at all, falls through to the XMP check, which resets the
			// level to None when it finds no conformance "A".
			if (info != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
				return conformanceLevel;
			string key = "Name";
			string valueKey = "dc:value";
			XmlNode xmp = DocumentInformation.XmpMetadata.Xmpmeta;
			bool pdfa1 = false;
			foreach (XmlNode node in xmp.ChildNodes)
			{
				foreach (XmlNode childNode in node.ChildNodes)
				{
					XmlAttribute att = childNode.Attributes[key];
					XmlAttribute att1 = childNode.Attributes[valueKey];
					if (att != null && att1 != null)
					{
						if (att.Value == "conformance" && att1.Value == "A")
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							pdfa1 = true;
							break;
						}
					}
					// This is the same test read from child elements named Name and dc:value
					// rather than from attributes.
					if (childNode.InnerXml.Contains("pdfaid:conformance")
						&& childNode[key].InnerText == "conformance"
						&& childNode[valueKey].InnerText == "A")
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						pdfa1 = true;
						break;
					}
				}
				if (pdfa1)
					break;
			}
			if (!pdfa1)
				conformanceLevel = PdfConformanceLevel.None;
			return conformanceLevel;
		}
	}

	/// <summary>
	/// The path is opened by CreateStream and then copied into memory by the stream constructor.
	/// ownsStream makes Dispose close that memory copy, and filePath tells SaveToFile where to copy
	/// the saved bytes.
	/// </summary>
	public PdfDocumentFile(string path)
		: this(CreateStream(path))
	{
		ownsStream = true;
		filePath = path;
	}

	/// <summary>
	/// The password stream constructor loads without trimming, so here the document works directly
	/// on the FileStream that CreateStream opened.
	/// </summary>
	public PdfDocumentFile(string path, string password)
		: this(CreateStream(path), password)
	{
		ownsStream = true;
		Keywords = password;
		filePath = path;
	}

	public PdfDocumentFile(byte[] data)
		: this(CreateStream(data))
	{
		ownsStream = true;
	}

	public PdfDocumentFile(byte[] data, string password)
		:this(CreateStream(data),password)
	{
		Keywords = password;
		ownsStream = true;
	}

	/// <summary>
	/// The input is copied into a MemoryStream with trailing zero bytes removed, and the caller's
	/// stream is disposed. ownsStream stays false unless a chaining constructor sets it.
	/// </summary>
	public PdfDocumentFile(Stream data)
	{
		buffer = new MemoryStream();
		if (null == data )
		{
			throw new ArgumentNullException("data");
		}
		Stream result = TrimTrailingZeros(data);
		Load(result);
	}

	/// <summary>
	/// The password must be stored before Load because ReadEncryption checks it. The stream is used
	/// as given, and Load requires it to be readable and seekable.
	/// </summary>
	public PdfDocumentFile(Stream data, string password)
	{
		buffer = new MemoryStream();
		if( null == data )
			throw new ArgumentNullException("data");

		if( null == password )
			throw new ArgumentNullException("outputPath");

		this.password = password;
		Load(data);
	}

	/// <summary>
	/// Dispose(bool) does not branch on its flag, so finalization also closes an owned stream.
	/// </summary>
	~PdfDocumentFile()
	{
		Dispose(false);
	}

	/// <summary>
	/// A file without the read-only attribute is opened read-write with FileShare.Read, falling
	/// back to read-only if that open throws IOException. A read-only file is opened read-only.
	/// SaveToFile rejects the unwritable case.
	/// </summary>
	private static Stream CreateStream(string path)
	{
		if( path == null ) {
			throw new ArgumentNullException("path");
		}
		if( !File.Exists(path) ) {
			throw new ArgumentException("File does not exist", "path");
		}
		var fileInfo = new FileInfo(path);
		var fileIsReadOnly = !((fileInfo.Attributes & FileAttributes.ReadOnly) == 0);
		if (!fileIsReadOnly)
		{
			FileStream fileStream1;
			try 
			{
				fileStream1 = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			} 
			catch(IOException) 
			{
				fileStream1 = fileInfo.OpenRead();
			}
			return fileStream1;
		}
		var fileStream2 = fileInfo.OpenRead();
		return fileStream2;
	}

	/// <summary>
	/// The MemoryStream wraps the caller's array, so it is writable but cannot grow past that
	/// array's length.
	/// </summary>
	private static Stream CreateStream(byte[] data)
	{
		if( null == data ) {
			throw new ArgumentNullException("data");
		}
		var memoryStream = new MemoryStream(data);
		return memoryStream;
	}

	/// <summary>
	/// Requires a writable stream. In incremental mode the update is appended at the current end of
	/// the stream; otherwise the whole document is written again from position 0. Afterwards, if
	/// the document came from a path, the full stream is copied into that file from its start.
	/// </summary>
	public void SaveToFile()
	{
		Save(buffer);
		if (!stream.CanWrite)
			throw new PdfException("Cannot write to the stream");
		DocumentWriter fileWriter = new DocumentWriter(stream);
		try
		{
			if (FileStructure.IncrementalUpdate)
			{
				fileWriter.Seek(fileWriter.GetLength());
				WriteIncrement(fileWriter);
			}
			else
			{
				fileWriter.Seek(0);
				Save(stream);
			}
			if (!string.IsNullOrEmpty(this.filePath))
			{
				FileStream outStream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write);
				try
				{
					int fileLen = (int)stream.Length;
					stream.Position = 0;
					byte[] fileBytes = new byte[fileLen];
					stream.Read(fileBytes, 0, fileLen);
					outStream.Write(fileBytes, 0, fileLen);
					outStream.Flush();
				}
				finally
				{
					if (outStream != null)
						outStream.Dispose();
				}
			}
		}
		finally
		{
			if (fileWriter != null)
				fileWriter.Dispose();
		}
	}

	/// <summary>
	/// Does nothing if a form exists; otherwise it registers an empty form under ACTFORMS, so later
	/// InteractiveForm reads return it.
	/// </summary>
	public void CreateForm()
	{
		if (formWidget != null)
			return;
		formWidget = new PdfFormWidget(CrossTable);
		Catalog.SetProperty("ACTFORMS", new ObjectReference(formWidget));
		Catalog.SetForm(formWidget);
	}

	/// <summary>
	/// Always replaces any existing collection and makes sure the catalog has a names dictionary to
	/// hold it.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(attachments);
		return attachments;
	}

	/// <summary>
	/// Always replaces the current collection and points ACTBOOKMARK at the new one.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.SetProperty("ACTBOOKMARK", new ObjectReference(bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// The document is rewritten when the security state differs from how it was loaded, when it is
	/// encrypted but the encryptor saves plain, or when incremental update is off. For example, a
	/// file loaded unencrypted and then given security has Enabled true against encrypted false.
	/// Otherwise the original bytes are copied and an increment is appended.
	/// </summary>
	public override void Save(Stream stream)
	{
		using (var pdfWriter = new DocumentWriter(stream))
		{
			PrepareSave();
			bool rewrite = Security.Enabled != encrypted
				|| (encrypted && Security.Encryptor.IsSavePlain())
				|| !FileStructure.IncrementalUpdate;
			if (!rewrite)
			{
				WriteOriginal(pdfWriter);
				WriteIncrement(pdfWriter);
				return;
			}
			// A fresh parser over the same stream and encrypt dictionary is used for the rewrite.
			// The original parser is restored in the finally block even if writing throws.
			ObjectParser crossTable = CrossTable;
			SetCrossTable(new ObjectParser(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
			CrossTable.Attach(this);
			try
			{
				WriteIncrement(pdfWriter);
			}
			finally
			{
				SetCrossTable(crossTable);
			}
		}
	}

	/// <summary>
	/// A form is created only when there is at least one field to add; each field is added with the
	/// given parent page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase parent, List<PdfField> fieldList)
	{
		if (fieldList.Count > 0 && Form == null)
			CreateForm();
		for( int i = 0; i < fieldList.Count; i++ )
		{
			PdfField field = fieldList[i];
			Form.Fields.Add(field, parent);
		}
	}

	internal override PdfPageBase ClonePage(
		PdfDocumentBase doc,
		PdfPageBase importPage,
		List<ObjectArray> annotationCollection
		)
	{
		return Pages.ClonePage(
			doc,
			importPage,
			annotationCollection
			);
	}

	/// <summary>
	/// Load normally fills this through ReadDocumentInfo. Otherwise it is built from the trailer's
	/// Info dictionary, or taken from the base class when Info is missing.
	/// </summary>
	public override PdfDocumentInformation DocumentInfo
	{
		get {
			if( documentInfo == null ) {
				ObjectDictionary trailer = CrossTable.GetTrailer();
				ObjectDictionary info = ObjectParser.Resolve(trailer.GetItem("Info")) as ObjectDictionary;
				if (info == null)
					documentInfo = base.DocumentInformation;
				else
					documentInfo = new PdfDocumentInformation(info, Catalog);
			}
			return documentInfo;
		}
	}

	/// <summary>
	/// Creates an empty form when Form is not a PdfFormWidget, then returns Form.
	/// </summary>
	internal override PdfForm GetForm() {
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
		Dispose();
	}

	/// <summary>
	/// The disposed flag makes repeat calls do nothing. The stream is closed only when this object
	/// opened it, and the stream, form, pages and bookmarks are dropped.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if( disposed )
			return;
		disposed = true;
		if( ownsStream ) {
			stream.Close();
		}
		stream = null;
		formWidget = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Sections are cleared before the base close, and Dispose runs last.
	/// </summary>
	public override void Close(bool releaseStream)
	{
		m_sections=null;
		base.Close(releaseStream);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the copy shares the stream, parser and catalog with this
	/// document.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}

	/// <summary>
	/// Writes a fresh Nums array into the catalog's _200 dictionary, pairing a start index with
	/// each page-number object. Dests must resolve to a dictionary with a Limits array, and each
	/// item of that array must reference a dictionary with its own Limits. The start index grows by
	/// the size of each referenced Limits array. For example, sizes 3 and 2 give Nums = [0, n0, 3,
	/// n1], where a missing page number becomes a default PdfPageNumber.
	/// </summary>
	internal void BuildPageTree()
	{
		var labels = Catalog.GetItem("_200") as ObjectDictionary;
		if (labels == null)
		{
			labels = new ObjectDictionary();
			Catalog.SetItem("_200", labels);
		}
		var nums = new ObjectArray();
		labels.SetItem("Nums", nums);
		var dest = Catalog.GetItem("Dests");
		var destDict = (this.CrossTable.Dereference(dest) as ObjectDictionary);
		var limits = (destDict.GetItem("Limits") as ObjectArray);
		var lower = 0;
		var i = 0;
		while( i < limits.GetCount() )
		{
			PdfPageNumber number = pageNumbers[i];
			if (number == null)
				number = new PdfPageNumber();
			nums.Add(new IntegerObject(lower));
			var limit = limits.GetItem(i) as ObjectReference;
			var lowerDict = this.CrossTable.Dereference(limit) as ObjectDictionary;
			var lowerLimit = lowerDict.GetItem("Limits") as ObjectArray;
			lower = lower + lowerLimit.GetCount();
			nums.Add(((IReferenceHolder)number).GetObject());
			i++;
		}
	}

	internal override bool Encrypted
	{
		get {
			return encrypted;
		}
	}

	/// <summary>
	/// Throws unless the stream is readable and seekable. The parser is attached and installed
	/// before ReadEncryption, which reads the trailer and encrypt dictionary through it.
	/// </summary>
	private void Load(Stream data)
	{
		if( !data.CanRead || !data.CanSeek ) {
			throw new ArgumentException("NoSeek", "data");
		}

		stream = data;

		var section = new DocumentTrailer();
		SetTrailer(section);

		m_sections = new PdfSectionCollection(this);

		var reader = new ObjectParser(data);
		reader.Attach(this);
		SetCrossTable(reader);

		encrypted = ReadEncryption();

		SetCatalog(ReadCatalog());

		ReadDocumentInfo();
		ReadVersion();
		this.ReadMarkInfo();
	}

	/// <summary>
	/// TaggedPdf is set only when MarkInfo is a dictionary that contains Marked.
	/// </summary>
	private void ReadMarkInfo()
	{
		ObjectDictionary catalogPtr = CrossTable.GetCatalog().GetItem("MarkInfo") as ObjectDictionary;
		if (catalogPtr == null || !catalogPtr.ContainsKey("Marked"))
			return;
		var marked = catalogPtr.GetItem("Marked") as BooleanObject;
		FileStructure.TaggedPdf = marked.GetValue();
	}

	/// <summary>
	/// The stream is rewound. The version is read from the second line, and only when the first
	/// line starts with "%". A header not listed leaves Version unchanged. 1.2 also turns off
	/// incremental update, which sends Save down the rewrite path.
	/// </summary>
	private void ReadVersion()
	{
		DocumentReader readerTmp;
		readerTmp = new DocumentReader(stream);
		readerTmp.Seek(0);
		var s = readerTmp.ReadLine();
		if( !s.StartsWith("%") )
			return;
		s = readerTmp.ReadLine();
		switch (s)
		{
			case "%PDF-1.4":
				FileStructure.Version = PdfVersion.Version1_4;
				break;
			case "%PDF-1.0":
				FileStructure.Version = PdfVersion.Version1_0;
				break;
			case "%PDF-1.1":
				FileStructure.Version = PdfVersion.Version1_1;
				break;
			case "%PDF-1.2":
				FileStructure.Version = PdfVersion.Version1_2;
				FileStructure.IncrementalUpdate = false;
				break;
			case "%PDF-1.3":
				FileStructure.Version = PdfVersion.Version1_3;
				break;
			case "%PDF-1.5":
				FileStructure.Version = PdfVersion.Version1_5;
				break;
			case "%PDF-1.6":
				FileStructure.Version = PdfVersion.Version1_6;
				break;
		}
	}

	/// <summary>
	/// The raw catalog dictionary is replaced in PdfObjects by its DocumentCatalog wrapper before
	/// the AcroForm check.
	/// </summary>
	private DocumentCatalog ReadCatalog()
	{
		var catalog = new DocumentCatalog(this, CrossTable.GetCatalog());
		PdfObjects.Replace(CrossTable.GetCatalog(), catalog);
		CheckModified(catalog);
		return catalog;
	}

	/// <summary>
	/// AcroForm may be an indirect reference or an inline dictionary; a reference that does not
	/// resolve to a dictionary is ignored.
	/// </summary>
	private void CheckModified(ObjectDictionary catalog)
	{
		if (!catalog.ContainsKey("AcroForm"))
			return;
		if (catalog.GetItem("AcroForm") is ObjectReference)
		{
			var reference = catalog.GetItem("AcroForm") as ObjectReference;
			var form = reference.GetObject() as ObjectDictionary;
			if (form != null && (form.ContainsKey("XFA") || form.ContainsKey("NeedAppearances")))
				Modified = true;
		}
		else if (catalog.GetItem("AcroForm") is ObjectDictionary)
		{
			var form = catalog.GetItem("AcroForm") as ObjectDictionary;
			if (form.ContainsKey("XFA") || form.ContainsKey("NeedAppearances"))
				Modified = true;
		}
	}

	/// <summary>
	/// Only for encrypted documents with XMP metadata: each Info entry already present is
	/// overwritten by its XMP counterpart when that value is non-empty and differs. Dates are
	/// written as yyyyMMddHHmmss. The raw Info dictionary is then replaced in PdfObjects by the
	/// wrapper's object.
	/// </summary>
	private void ReadDocumentInfo()
	{
		ObjectDictionary info = null;
		IPrimitive infoPtr = CrossTable.GetTrailer().GetItem("Info");
		if (infoPtr != null)
			info = ObjectParser.Resolve(new ObjectReference(infoPtr)) as ObjectDictionary;
		if (info != null && encrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();
			if (info.ContainsKey("Producer") && metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.GetItem("Producer") as StringObject).GetValue())
			{
				info.SetItem("Producer", new StringObject(metadata.PDFSchema.GetProducer()));
			}
			if (info.ContainsKey("Title") && metadata.DublinCoreSchema.GetTitle().GetValues() != null
				&& metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetItem("Title") as StringObject).GetValue())
			{
				info.SetItem("Title", new StringObject(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
			}
			if (info.ContainsKey("Author") && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetCreator().GetValue() != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetValue() != (info.GetItem("Author") as StringObject).GetValue())
			{
				info.SetItem("Author", new StringObject(metadata.DublinCoreSchema.GetCreator().GetValue()));
			}
			if (info.ContainsKey("Creator") && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.GetItem("Creator") as StringObject).GetValue())
			{
				info.SetItem("Creator", new StringObject(metadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey("CreationDate") && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem("CreationDate") as StringObject).GetValue())
			{
				info.SetItem("CreationDate", new StringObject(metadata.BasicSchema.GetCreateDate().ToString("yyyyMMddHHmmss")));
			}
			if (info.ContainsKey("ModDate") && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem("ModDate") as StringObject).GetValue())
			{
				info.SetItem("ModDate", new StringObject(metadata.BasicSchema.GetModifyDate().ToString("yyyyMMddHHmmss")));
			}
		}
		if (info != null)
		{
			documentInfo = new PdfDocumentInformation(info, Catalog);
			PdfObjects.Replace(info, ((IReferenceHolder)documentInfo).GetObject());
		}
	}

	/// <summary>
	/// Returns false when there is no encrypt dictionary or its ENCRYPT flag is false; a missing
	/// flag counts as encrypted. A null password is checked as an empty string. The first element
	/// of the trailer's ID is passed to the password check, and a trailer without an ID throws.
	/// </summary>
	private bool ReadEncryption()
	{
		bool isSecuritySet = false;
		var trailer = CrossTable.GetTrailer();
		var encryptDict = CrossTable.GetEncryptDictionary();
		bool hasEncrypt = true;
		if (encryptDict != null && encryptDict.ContainsKey("ENCRYPT"))
		{
			hasEncrypt = (encryptDict.GetItem("ENCRYPT") as BooleanObject).GetValue();
		}
		if (encryptDict == null || !hasEncrypt)
			return isSecuritySet;

		if (password == null)
			password = string.Empty;

		var id = trailer.GetItem("ID");
		if (id == null)
			throw new PdfDocumentException("MissingDocumentId");
		var idArray = id as ObjectArray;
		var documentId = idArray.GetItem(0) as StringObject;
		isSecuritySet = true;
		var handler = new EncryptionHandler();
		handler.ReadFrom(encryptDict);
		if( !handler.CheckPassword(password, documentId) )
		{
			// On a wrong password the document is closed before throwing, which releases an owned
			// stream.
			Close(true);
			throw new PdfDocumentException("WrongPassword");
		}
		// On success the encrypt dictionary is marked clean, and the handler goes both into the
		// security settings and onto the parser.
		encryptDict.SetDirty(false);
		var security = new PdfSecurity();
		security.Encryptor = handler;
		SetSecurity(security);
		CrossTable.SetEncryptor(handler);
		return isSecuritySet;
	}

	/// <summary>
	/// Returns null when DODEST is missing or does not resolve to a dictionary.
	/// </summary>
	private ObjectDictionary GetNamesDictionary() 
	{
		var catalog = Catalog;
		return (ObjectParser.Resolve(catalog.GetItem("DODEST")) as ObjectDictionary);
	}

	private ObjectDictionary GetFormDictionary() {
		var catalog = Catalog;
		return (ObjectParser.Resolve(catalog.GetItem("ACTFORMS")) as ObjectDictionary);
	}

	/// <summary>
	/// Page labels are rebuilt first so the parser writes them. A new IncrementalUpdater is then
	/// installed on this writer.
	/// </summary>
	private void WriteIncrement(DocumentWriter writer)
	{
		writer.SetDocument(this);
		if (pageNumbersChanged)
			BuildPageTree();
		CrossTable.Write(writer);
		var factory = new IncrementalUpdater(writer);
		SetUpdater(factory);
	}

	/// <summary>
	/// The whole current stream is read from position 0 in one Read call and written unchanged.
	/// </summary>
	private void WriteOriginal(DocumentWriter writer)
	{
		long fileLength = stream.Length;
		byte[] fileBytes = new byte[fileLength];
		stream.Position = 0;
		stream.Read(fileBytes, 0, (int)fileLength);
		writer.Write(fileBytes);
	}

	/// <summary>
	/// Scans back from the last byte past every zero byte; for 10 bytes ending in two zeros,
	/// ctrlZeroIndex stops at 7 and 8 bytes are kept. An all-zero input gives an empty stream. The
	/// source is disposed, and the returned stream is left positioned at its end.
	/// </summary>
	private Stream TrimTrailingZeros(Stream source) 
	{
		byte[] oldBytes = new byte[source.Length];
		source.Position = 0;
		source.Read(oldBytes, 0, oldBytes.Length);
		int ctrlZeroIndex = oldBytes.Length - 1;
		while (ctrlZeroIndex >= 0 && oldBytes[ctrlZeroIndex] == 0)
		{
			ctrlZeroIndex--;
		}

		byte[] newBytes = new byte[ctrlZeroIndex + 1];
		Array.Copy(oldBytes, newBytes, ctrlZeroIndex + 1);

		var newStream = new MemoryStream();
		newStream.Write(newBytes, 0, newBytes.Length);
		source.Dispose();
		return newStream;
	}
}
#endregion
