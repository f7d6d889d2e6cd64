/*
 * Loads an existing PDF from a path, a byte array or a stream into an in-memory copy, parses its
 * cross-reference table, decrypts it and wraps its catalog. It then exposes views of the
 * document's form, attachments, bookmarks, page tree and conformance level, each built on first
 * use and cached. Every constructor goes through CopyWithoutTrailingZeros and then Load, so
 * m_stream holds that MemoryStream copy and not the caller's stream. The signature methods find
 * signature fields in the form and read the bytes they cover from m_stream. Save either appends an
 * incremental update after the original bytes or rewrites everything through a temporary
 * cross-reference table, and Release closes the streams and clears cached objects only once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set to true by DetectActiveContent while the catalog is being created, when certain catalog
	/// entries are present; nothing in this class clears it again.
	/// </summary>
	internal bool HasActiveContent
	{
		get { return m_hasActiveContent; }
		set { m_hasActiveContent = value; }
	}

	/// <summary>
	/// The getter returns the single m_pageNumber field, while the setter appends to the
	/// m_pageNumbers collection and creates it on first use. Each set adds one entry, and
	/// ApplyPageLabels reads those entries by index. Setting the flag makes Write rebuild the page
	/// labels on the next save.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return m_pageNumber;
		}
		set
		{
			if (m_pageNumbers == null) {
				m_pageNumbers = new PdfPageNumberCollection();
			}
			m_pageNumbersChanged = true;
			m_pageNumbers.Add(value);
		}
	}

	/// <summary>
	/// Stores the password given to a password constructor; decryption in Load uses m_password,
	/// which those constructors set before Load runs.
	/// </summary>
	internal string OpenPassword
	{
		get { return m_openPassword; }
		set { m_openPassword = value; }
	}

	/// <summary>
	/// Built on first access and cached in m_attachments. If the catalog has no embedded-files
	/// dictionary, CreateAttachments makes an empty collection and registers it. Otherwise the
	/// existing dictionary is wrapped and the wrapper is registered with the catalog.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (m_attachments == null) {
				ContentWriter embeddedFiles = GetEmbeddedFiles();
				if (embeddedFiles == null) {
					CreateAttachments();
				} else {
					m_attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
					if (m_attachments != null) {
						Catalog.SetAttachments(m_attachments);
					}
				}
			}
			return m_attachments;
		}
	}

	/// <summary>
	/// Only CMYK and GrayScale are kept as given, and any other value, including an undefined enum
	/// value, is stored and reported as RGB. For example, setting (PdfColorSpace)99 reads back as
	/// RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			switch (m_colorSpace) {
				case PdfColorSpace.CMYK:
				case PdfColorSpace.GrayScale:
					return m_colorSpace;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			switch (value) {
				case PdfColorSpace.CMYK:
				case PdfColorSpace.GrayScale:
					m_colorSpace = value;
					return;
			}
			m_colorSpace = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// When true, the Form getter creates an empty form for a document that has no form dictionary.
	/// </summary>
	public bool AutoCreateForm
	{
		get { return m_autoCreateForm; }
		set { m_autoCreateForm = value; }
	}

	/// <summary>
	/// Resolves the form in this order: the cached instance, a wrapper over the existing form
	/// dictionary, a new empty form if AutoCreateForm is set, and finally a one-time rebuild from
	/// page annotations. For a form read from the file, the appearance flag comes from a boolean
	/// entry in the form dictionary, and it falls back to false when that entry is missing or is
	/// not a boolean.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (m_form != null) {
				return m_form;
			}
			ContentWriter acroForm = GetAcroForm();
			if (acroForm != null)
			{
				m_form = new PdfFormWidget(acroForm, CrossTable);
				if (m_form != null) {
					Catalog.SetForm(m_form);
				}
			}
			else if (AutoCreateForm)
			{
				m_form = new PdfFormWidget(CrossTable);
				// Registers the new form in the catalog as an indirect reference, so it is written
				// out on save.
				Catalog.SetProperty("", new PdfReferenceHolder(m_form));
				Catalog.SetForm(m_form);
			}
			// m_formRebuilt makes the annotation scan run at most once, even when it finds no
			// fields and m_form stays null.
			if (m_form == null && !m_formRebuilt)
			{
				m_formRebuilt = true;
				RebuildFormFromAnnotations();
			}
			if (acroForm != null && m_form != null)
			{
				if (acroForm.ContainsKey("") && acroForm.GetValue("") is PdfBoolean) {
					m_form.SetNeedAppearances((acroForm.GetValue("") as PdfBoolean).GetValue());
				} else {
					m_form.SetNeedAppearances(false);
				}
			}
			return m_form;
		}
	}

	/// <summary>
	/// Scans the terminal annotations of every page loaded from the file and turns those that
	/// produce a field into form fields. formWidget is a scratch form used only to build field
	/// objects. m_form is created on the first annotation that produces a field, so a document
	/// without field annotations keeps m_form null.
	/// </summary>
	private void RebuildFormFromAnnotations()
	{
		PdfFormWidget formWidget = new PdfFormWidget(CrossTable);
		PdfField pdfField = null;
		if (PdfPageBase.SkipFormRebuild) {
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			PdfPageWidget pageWidget = Pages[i] as PdfPageWidget;
			// Pages that are not PdfPageWidget instances have no terminal annotations to scan and
			// are skipped.
			if (pageWidget == null) {
				continue;
			}
			foreach (ContentWriter annotation in pageWidget.TerminalAnnotation)
			{
				pdfField = formWidget.FieldsWidget.CreateField(annotation);
				if (pdfField != null)
				{
					if (m_form == null) {
						m_form = new PdfFormWidget(CrossTable);
						Catalog.SetForm(m_form);
					}
					m_form.TerminalFields.Add(annotation);
					m_form.FieldsWidget.AddField(pdfField);
				}
			}
		}
	}

	/// <summary>
	/// If the catalog has an outline entry, it is dereferenced, wrapped and loaded. Otherwise
	/// CreateBookmarks creates an empty collection and registers it in the catalog, so bookmarks
	/// added later are saved.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (m_bookmarks == null)
			{
				if (Catalog.ContainsKey(""))
				{
					ContentWriter outlines = PdfCrossReferenceTable.Dereference(Catalog.GetValue("")) as ContentWriter;
					m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
					m_bookmarks.Load();
				}
				else if (m_bookmarks == null)
				{
					m_bookmarks = CreateBookmarks();
				}
			}
			return m_bookmarks;
		}
	}

	internal PdfPageTree PageTree
	{
		get
		{
			if (m_pageTree == null)
			{
				m_pageTree = new PdfPageTree(this);
			}
			return m_pageTree;
		}
	}

	/// <summary>
	/// A non-None value is cached and returned at once. Otherwise the output-intent array (direct
	/// or referenced) is scanned: the first matching subtype gives Pdf_A1B, and a second subtype
	/// also needs a matching document-information string to give Pdf_X1A2001. If intents exist and
	/// the result is not Pdf_A1B, that result is returned, even if it is None. In every other case
	/// the XMP metadata decides.
	/// </summary>
	public override PdfConformanceLevel Conformance
	{
		get
		{
			if (m_conformance != PdfConformanceLevel.None) {
				return m_conformance;
			}
			IPdfPrimitive outputIntents = Catalog.GetValue("");
			if (outputIntents is PdfReferenceHolder) {
				outputIntents = (outputIntents as PdfReferenceHolder).GetObject();
			}
			PdfArray intents = outputIntents as PdfArray;
			if (intents != null)
			{
				for (int i = 0; i < intents.GetCount(); i++)
				{
					ContentWriter intent = intents.GetItem(i) as ContentWriter;
					// Array items may be stored as indirect references, so these are resolved
					// before they are treated as intent dictionaries.
					if (intent == null && intents.GetItem(i) is PdfReferenceHolder) {
						intent = (intents.GetItem(i) as PdfReferenceHolder).GetObject() as ContentWriter;
					}
					if (intent == null) {
						continue;
					}
					PdfName subtype = intent.GetValue("") as PdfName;
					if (subtype.GetName() == "") {
						m_conformance = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetName() == "" && DocumentInformation.Dictionary.ContainsKey(""))
					{
						PdfByteString version = DocumentInformation.Dictionary.GetValue("") as PdfByteString;
						if (version.GetText() == "") {
							m_conformance = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			if (intents != null && m_conformance != PdfConformanceLevel.Pdf_A1B) {
				return m_conformance;
			}
			// Names of the attribute or child element compared in the XMP description nodes.
			string partName = "";
			string conformanceName = "";
			XmlElement xmlElement = DocumentInformation.XmpMetadata.Xmpmeta;
			bool flag = false;
			// Walks two levels: the children of the xmpmeta root and their children. Each
			// second-level node is tested first by its attributes and then by its child elements.
			// flag ends both loops on the first match.
			foreach (XmlNode xmlNode in xmlElement.ChildNodes)
			{
				foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
				{
					XmlAttribute xmlAttribute = xmlNode2.Attributes[partName];
					XmlAttribute xmlAttribute2 = xmlNode2.Attributes[conformanceName];
					if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == "" && xmlAttribute2.Value == "")
					{
						m_conformance = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					// Nodes whose inner XML lacks the required text are skipped before the
					// child-element tests.
					if (!xmlNode2.InnerXml.Contains("")) {
						continue;
					}
					if (xmlNode2[partName] != null && xmlNode2[partName].InnerText == "" && xmlNode2[conformanceName] != null && xmlNode2[conformanceName].InnerText == "")
					{
						m_conformance = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					if (xmlNode2[partName] != null && xmlNode2[partName].InnerText == "" && xmlNode2[conformanceName] != null && xmlNode2[conformanceName].InnerText == "")
					{
						m_conformance = PdfConformanceLevel.Pdf_A1A;
						flag = true;
						break;
					}
					if (xmlNode2[partName] != null && xmlNode2[partName].InnerText == "" && xmlNode2[conformanceName] != null && xmlNode2[conformanceName].InnerText == "")
					{
						m_conformance = PdfConformanceLevel.Pdf_A2A;
						flag = true;
						break;
					}
				}
				if (flag) {
					break;
				}
			}
			// Without an XMP match the result becomes None, even if the intent scan had set
			// Pdf_A1B. Because None is not cached, the next read repeats the whole scan.
			if (!flag) {
				m_conformance = PdfConformanceLevel.None;
			}
			return m_conformance;
		}
		set
		{
			m_conformance = value;
		}
	}

	/// <summary>
	/// disposeSource is true, so the file handle is closed once its bytes have been copied.
	/// m_closeStream lets Release close the in-memory copy, and m_filePath lets SaveChanges write
	/// back to the file.
	/// </summary>
	public PdfFileDocument(string filename)
		: this(OpenFile(filename), true)
	{
		m_closeStream = true;
		m_filePath = filename;
	}

	/// <summary>
	/// Uses the internal three-argument constructor, which stores the password in m_password before
	/// Load decrypts the document.
	/// </summary>
	public PdfFileDocument(string filename, string password)
		: this(OpenFile(filename), password, true)
	{
		m_closeStream = true;
		OpenPassword = password;
		m_filePath = filename;
	}

	/// <summary>
	/// The MemoryStream that wraps the array is disposed right after the copy, since only the copy
	/// is used.
	/// </summary>
	public PdfFileDocument(byte[] data)
		: this(CreateStream(data), true)
	{
		m_closeStream = true;
	}

	/// <summary>
	/// Resolves to the public (Stream, string) constructor, so a null password throws
	/// ArgumentNullException.
	/// </summary>
	public PdfFileDocument(byte[] data, string password)
		: this(CreateStream(data), password)
	{
		OpenPassword = password;
		m_closeStream = true;
	}

	/// <summary>
	/// The copy is taken before the source is disposed, and Load only ever sees the copy. A null
	/// stream throws.
	/// </summary>
	internal PdfFileDocument(Stream stream, bool disposeSource)
	{
		m_tempStream = new MemoryStream();
		if (stream != null)
		{
			Stream copy = CopyWithoutTrailingZeros(stream);
			if (disposeSource) {
				stream.Dispose();
			}
			Load(copy);
			return;
		}
		throw new ArgumentNullException("");
	}

	internal PdfFileDocument(Stream stream, string password, bool disposeSource)
	{
		m_tempStream = new MemoryStream();
		if (stream != null)
		{
			Stream copy = CopyWithoutTrailingZeros(stream);
			if (disposeSource) {
				stream.Dispose();
			}
			m_password = password;
			Load(copy);
			return;
		}
		throw new ArgumentNullException("");
	}

	/// <summary>
	/// The caller keeps ownership of the stream it passed and it is not disposed here.
	/// m_closeStream is set only after Load succeeds.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		m_tempStream = new MemoryStream();
		if (stream == null) {
			throw new ArgumentNullException("");
		}
		Stream copy = CopyWithoutTrailingZeros(stream);
		Load(copy);
		m_closeStream = true;
	}

	/// <summary>
	/// Both arguments are required. m_password is set before Load, because Load passes it to
	/// decryption.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		m_tempStream = new MemoryStream();
		if (stream == null) {
			throw new ArgumentNullException("");
		}
		if (password == null) {
			throw new ArgumentNullException("");
		}
		m_password = password;
		Stream copy = CopyWithoutTrailingZeros(stream);
		Load(copy);
	}

	/// <summary>
	/// The finalizer passes false, so Release skips disposing page renderers and only handles the
	/// streams and cached references.
	/// </summary>
	~PdfFileDocument()
	{
		Release(false);
	}

	/// <summary>
	/// A missing file throws ArgumentException. Read-only files go straight to OpenRead. Other
	/// files are first opened with read sharing, and if that throws IOException the code falls back
	/// to OpenRead.
	/// </summary>
	private static Stream OpenFile(string filename)
	{
		if (filename == null) {
			throw new ArgumentNullException("");
		}
		if (!File.Exists(filename)) {
			throw new ArgumentException("", "");
		}
		FileInfo fileInfo = new FileInfo(filename);
		// num is the read-only attribute flag.
		bool num = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (num) {
			return fileInfo.OpenRead();
		}
		try {
			return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		} catch (IOException) {
			return fileInfo.OpenRead();
		}
	}

	private static Stream CreateStream(byte[] data)
	{
		if (data == null) {
			throw new ArgumentNullException("");
		}
		MemoryStream memoryStream = new MemoryStream(data);
		return memoryStream;
	}

	/// <summary>
	/// Requires m_stream to be writable. When encryption is unchanged and incremental update is
	/// enabled, the document is saved into m_stream itself. Otherwise it is saved into
	/// m_tempStream, and if the document came from a path, the current bytes of m_stream are then
	/// written over the file.
	/// </summary>
	public void SaveChanges()
	{
		m_stream.Position = 0L;
		if (!m_stream.CanWrite) {
			throw new PdfException("");
		}
		using (PdfWriter writer = new PdfWriter(m_stream))
		{
			if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.IsEncryptionChanged()) && FileStructure.IncrementalUpdate && m_stream.CanWrite)
			{
				writer.SetPosition(0L);
				Save(m_stream);
				return;
			}
			Save(m_tempStream);
			if (!string.IsNullOrEmpty(m_filePath)) {
				using FileStream fileStream = new FileStream(m_filePath, FileMode.Open, FileAccess.Write);
				int num = (int)m_stream.Length;
				m_stream.Position = 0L;
				byte[] array = new byte[num];
				m_stream.Read(array, 0, num);
				fileStream.Write(array, 0, num);
				fileStream.Flush();
			}
		}
	}

	/// <summary>
	/// Checks only the cached field. Calling it before Form has been read therefore installs an
	/// empty form even when the file has one, and the Form getter then returns that cached
	/// instance.
	/// </summary>
	public void EnsureForm()
	{
		if (m_form == null) {
			m_form = new PdfFormWidget(CrossTable);
			Catalog.SetProperty("", new PdfReferenceHolder(m_form));
			Catalog.SetForm(m_form);
		}
	}

	/// <summary>
	/// The name must be non-empty, and a form that exists must have at least one field. The
	/// matching field's signature dictionary (direct or referenced) supplies a ByteRange, whose
	/// bytes are verified through PdfEncryptor.FromSignature. A successful check also requires the
	/// last range to end exactly at the end of m_stream, so bytes appended after signing make the
	/// result false. Any exception thrown while reading or verifying is rethrown as
	/// ArgumentException.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "") {
			throw new ArgumentException("");
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null) {
			if (pdfFormWidget.FieldsWidget == null) {
				throw new ApplicationException("");
			}
			if (pdfFormWidget.FieldsWidget.Count == 0) {
				throw new ApplicationException("");
			}
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = FindSignatureField(pdfFormWidget, signatureName);
		if (pdfSignatureFieldWidget == null) {
			throw new ApplicationException(string.Format("", signatureName));
		}
		ContentWriter fieldDictionary = pdfSignatureFieldWidget.Dictionary;
		bool result;
		try {
			ContentWriter signature;
			if (fieldDictionary.GetValue("") is PdfReferenceHolder) {
				signature = (fieldDictionary.GetValue("") as PdfReferenceHolder).GetObject() as ContentWriter;
			} else {
				signature = fieldDictionary.GetValue("") as ContentWriter;
			}
			if (signature == null) {
				result = false;
			} else {
				PdfArray byteRange = signature.GetValue("") as PdfArray;
				byte[] signedData = ReadByteRange(byteRange);
				bool flag = PdfEncryptor.FromSignature(signature).Verify(signedData);
				if (flag) {
					// The end of the covered data is the last offset plus the last length. For
					// example, ranges [0, 100, 300, 200] end at 500, so a 600-byte stream fails.
					int coveredLength = 0;
					if (byteRange.GetCount() >= 2) {
						int offset = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfInteger).GetValue();
						int length = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfInteger).GetValue();
						coveredLength = offset + length;
					}
					if (m_stream.Length != coveredLength) {
						flag = false;
					}
				}
				result = flag;
			}
		} catch (Exception) {
			throw new ArgumentException(string.Format("", signatureName));
		}
		return result;
	}

	/// <summary>
	/// Returns the negation of VerifySignature, and exceptions from it pass through unchanged.
	/// </summary>
	internal bool IsSignatureModified(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// A field matches either by its Signature's name or by the name string in its field
	/// dictionary. The first match in field order is returned, and null if there is none.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget result = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			result = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (result == null) {
				continue;
			}
			ContentWriter fieldDictionary = result.Dictionary;
			if (result.Signature != null && result.Signature.SignatureName == signatureName) {
				return result;
			}
			if (fieldDictionary != null && fieldDictionary.GetValue("") != null && (fieldDictionary.GetValue("") as PdfByteString).GetText() == signatureName) {
				return result;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true when any signature field's reference array holds a dictionary whose
	/// dereferenced string entry matches, or when the catalog's permissions dictionary contains a
	/// certain entry. A form that exists but has no fields throws ApplicationException.
	/// </summary>
	internal bool HasCertificationSignature()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null) {
			if (pdfFormWidget.FieldsWidget == null) {
				throw new ApplicationException("");
			}
			if (pdfFormWidget.FieldsWidget.Count == 0) {
				throw new ApplicationException("");
			}
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget;
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			if ((pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget) == null)
			{
				continue;
			}
			ContentWriter fieldDictionary = pdfSignatureFieldWidget.Dictionary;
			if (!fieldDictionary.ContainsKey(""))
			{
				continue;
			}
			PdfArray references = PdfCrossReferenceTable.Dereference(fieldDictionary.GetValue("")) as PdfArray;
			foreach (ContentWriter reference in references)
			{
				if (reference.ContainsKey("") && (PdfCrossReferenceTable.Dereference(reference.GetValue("")) as PdfByteString).GetText() == "")
				{
					return true;
				}
			}
		}
		ContentWriter permissions = PdfCrossReferenceTable.Dereference(Catalog.GetValue("")) as ContentWriter;
		if (permissions != null && permissions.ContainsKey(""))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same tests as HasCertificationSignature. Signature fields with a matching reference
	/// dictionary are removed from the field collection, and then the entry is removed from the
	/// catalog's permissions dictionary.
	/// </summary>
	internal void RemoveCertificationSignature()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null) {
			if (pdfFormWidget.FieldsWidget == null) {
				throw new ApplicationException("");
			}
			if (pdfFormWidget.FieldsWidget.Count == 0) {
				throw new ApplicationException("");
			}
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget;
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			if ((pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget) == null)
			{
				continue;
			}
			ContentWriter fieldDictionary = pdfSignatureFieldWidget.Dictionary;
			if (!fieldDictionary.ContainsKey(""))
			{
				continue;
			}
			PdfArray references = PdfCrossReferenceTable.Dereference(fieldDictionary.GetValue("")) as PdfArray;
			foreach (ContentWriter reference in references)
			{
				if (reference.ContainsKey("") && (PdfCrossReferenceTable.Dereference(reference.GetValue("")) as PdfByteString).GetText() == "")
				{
					pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
				}
			}
		}
		ContentWriter permissions = PdfCrossReferenceTable.Dereference(Catalog.GetValue("")) as ContentWriter;
		if (permissions.ContainsKey(""))
		{
			permissions.Remove("");
		}
	}

	/// <summary>
	/// Returns the field after the first match, cast to a signature field, which gives null when
	/// that next field is of another type. A match on the last field returns that field itself.
	/// With no match, the result is the last field cast to a signature field. For example, with
	/// [sigA, sigB], name A gives sigB and name B also gives sigB.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget result = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			result = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (result == null) {
				continue;
			}
			ContentWriter fieldDictionary = result.Dictionary;
			bool matches = (fieldDictionary != null && fieldDictionary.GetValue("") != null && (fieldDictionary.GetValue("") as PdfByteString).GetText() == signatureName)
				|| (result.Signature != null && result.Signature.SignatureName == signatureName);
			if (matches)
			{
				if (i != form.FieldsWidget.Count - 1) {
					return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				}
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns null when no signature dictionary matches. A missing or non-string contents entry
	/// surfaces as ArgumentException.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		ContentWriter signature = GetSignatureDictionary(signatureName);
		if (signature == null) {
			return null;
		}
		try {
			return (signature.GetValue("") as PdfByteString).GetBytes();
		} catch {
			throw new ArgumentException(string.Format("", signatureName));
		}
	}

	/// <summary>
	/// Unlike FindSignatureField, this matches only on the name string in the field dictionary,
	/// never on Signature.SignatureName. It returns the signature dictionary, resolving an indirect
	/// reference when needed.
	/// </summary>
	internal ContentWriter GetSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "") {
			throw new ArgumentException("");
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null) {
			if (pdfFormWidget.FieldsWidget == null) {
				throw new ApplicationException("");
			}
			if (pdfFormWidget.FieldsWidget.Count == 0) {
				throw new ApplicationException("");
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			ContentWriter fieldDictionary = signatureField.Dictionary;
			if (fieldDictionary == null || fieldDictionary.GetValue("") == null || (fieldDictionary.GetValue("") as PdfByteString).GetText() != signatureName)
			{
				continue;
			}
			if (fieldDictionary.GetValue("") is PdfReferenceHolder)
			{
				return (fieldDictionary.GetValue("") as PdfReferenceHolder).GetObject() as ContentWriter;
			}
			return fieldDictionary.GetValue("") as ContentWriter;
		}
		return null;
	}

	/// <summary>
	/// ByteRange holds (offset, length) pairs, and an odd trailing element is ignored. The first
	/// pass rejects negative values, ranges past the end of the stream, and totals longer than the
	/// stream. The second pass joins the ranges in order. For example, [0, 100, 300, 200] gives 300
	/// bytes: bytes 0–99 followed by bytes 300–499.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange)
	{
		long streamLength = m_stream.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int offset = (byteRange.GetItem(2 * i) as PdfInteger).GetValue();
			int length = (byteRange.GetItem(2 * i + 1) as PdfInteger).GetValue();
			if (offset < 0 || length < 0 || (long)offset + length > streamLength) {
				throw new PdfException("");
			}
			total += length;
			if (total > streamLength) {
				throw new PdfException("");
			}
		}
		int num = (int)total;
		byte[] array = new byte[num];
		num = 0;
		for (int j = 0; j < byteRange.GetCount() / 2; j++)
		{
			ReadFromSource(array, (byteRange.GetItem(2 * j) as PdfInteger).GetValue(), num, (byteRange.GetItem(2 * j + 1) as PdfInteger).GetValue());
			num += (byteRange.GetItem(2 * j + 1) as PdfInteger).GetValue();
		}
		return array;
	}

	/// <summary>
	/// Saves and restores m_stream's position around the read, so other readers of the shared
	/// stream keep their place.
	/// </summary>
	private int ReadFromSource(byte[] buffer, int sourceOffset, int bufferOffset, int count)
	{
		long position = m_stream.Position;
		m_stream.Seek(sourceOffset, SeekOrigin.Begin);
		int result = m_stream.Read(buffer, bufferOffset, count);
		m_stream.Seek(position, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces any cached collection, creates the catalog's names dictionary, and links the new
	/// collection as its embedded files.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		m_attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(m_attachments);
		return m_attachments;
	}

	/// <summary>
	/// Stored in the catalog as an indirect reference, so an outline is written even if no bookmark
	/// is added.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.SetProperty("", new PdfReferenceHolder(m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	/// After PrepareSave, an incremental save is chosen when encryption is unchanged, incremental
	/// update is enabled, and the version read from the file equals FileStructure.Version. In that
	/// case the original bytes are written first and Write appends the changes. Otherwise a
	/// temporary cross-reference table over the same stream is used for a full rewrite. The
	/// original table is restored in finally, so the document stays usable even if Write throws.
	/// </summary>
	public override void Save(Stream stream)
	{
		using (PdfWriter writer = new PdfWriter(stream))
		{
			PrepareSave();
			if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.IsEncryptionChanged()) && FileStructure.IncrementalUpdate && ReadVersion(false) == FileStructure.Version)
			{
				WriteOriginal(writer);
				m_incrementalSaved = true;
				Write(writer);
				return;
			}
			PdfCrossReferenceTable crossTable = CrossTable;
			SetCrossTable(new PdfCrossReferenceTable(crossTable.GetStream(), crossTable.GetDocument()));
			CrossTable.SetDocument(this);
			if (crossTable.GetTrailer() != null)
			{
				foreach (KeyValuePair<PdfName, IPdfPrimitive> current in crossTable.GetTrailer().GetItems())
				{
					// Trailer keys are lowercased before the comparison, so the match ignores
					// case; only matching entries are copied into the new trailer.
					if (current.Key != null && current.Key.GetName().ToLower() == "")
					{
						CrossTable.GetTrailer().GetItems().Add(current.Key, current.Value);
					}
				}
			}
			try {
				Write(writer);
			} finally {
				SetCrossTable(crossTable);
			}
		}
	}

	/// <summary>
	/// A form is created only when there is at least one field to add, and each field is attached
	/// to the given page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null) {
			EnsureForm();
		}
		for (int i = 0, count = fields.Count; i < count; i++) {
			Form.Fields.Add(fields[i], page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
	{
		PdfPageBase result = Pages.ImportPage(document, page, annotations);
		return result;
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get { return base.DocumentInformation; }
	}

	/// <summary>
	/// Makes sure the returned form is a PdfFormWidget, creating an empty one through EnsureForm if
	/// it is not.
	/// </summary>
	internal override PdfForm GetForm()
	{
		if (!(Form is PdfFormWidget))
		{
			EnsureForm();
		}
		return Form;
	}

	public override void Dispose()
	{
		Release(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Forwards to the public override, so both dispose paths go through Release and suppress
	/// finalization.
	/// </summary>
	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	/// <summary>
	/// m_disposed makes repeated calls do nothing. Page renderers are disposed only on an explicit
	/// Dispose. m_stream is closed only when m_closeStream is set, m_tempStream is always closed,
	/// and cached references are cleared.
	/// </summary>
	private void Release(bool disposing)
	{
		if (m_disposed) {
			return;
		}
		m_disposed = true;
		if (disposing && Pages.Count > 0) {
			for (int i = 0; i < Pages.Count; i++) {
				PdfPageBase pdfPageBase = Pages[i];
				PdfPageRenderer renderer = pdfPageBase.RenderPage;
				if (renderer != null) {
					renderer.Dispose();
				}
			}
		}
		if (m_closeStream && m_stream != null) {
			m_stream.Close();
			m_stream.Dispose();
		}
		if (m_tempStream != null) {
			m_tempStream.Close();
			m_tempStream = null;
		}
		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}

	/// <summary>
	/// Clears the sections before the base close and then disposes this document.
	/// </summary>
	public override void Close(bool disposing)
	{
		m_sections = null;
		base.Close(disposing);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares its streams, cross-reference table and
	/// catalog with this instance, and disposing either one closes the streams both use.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Rebuilds the catalog's page-label array from scratch, reusing the label dictionary or
	/// creating it. For each kid of the root pages node it writes the kid's starting page index and
	/// then the element of the matching m_pageNumbers entry, using a default label when that entry
	/// is null. For example, kids with 3 and 2 pages give [0, label0, 3, label1].
	/// </summary>
	internal void ApplyPageLabels()
	{
		ContentWriter pageLabels = Catalog.GetValue("") as ContentWriter;
		if (pageLabels == null) {
			pageLabels = new ContentWriter();
			Catalog.SetValue("", pageLabels);
		}
		PdfArray nums = new PdfArray();
		pageLabels.SetValue("", nums);
		IPdfPrimitive pagesReference = Catalog.GetValue("");
		ContentWriter pages = CrossTable.GetObject(pagesReference) as ContentWriter;
		PdfArray kids = pages.GetValue("") as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.GetCount(); i++) {
			PdfPageNumber pageNumber = m_pageNumbers[i];
			if (pageNumber == null) {
				pageNumber = new PdfPageNumber();
			}
			nums.Add(new PdfInteger(pageIndex));
			PdfReferenceHolder kid = kids.GetItem(i) as PdfReferenceHolder;
			ContentWriter kidNode = CrossTable.GetObject(kid) as ContentWriter;
			PdfArray kidPages = kidNode.GetValue("") as PdfArray;
			pageIndex += kidPages.GetCount();
			nums.Add(((IPdfWrapper)pageNumber).GetElement());
		}
	}

	internal override bool IsSourceEncrypted
	{
		get { return m_isEncrypted; }
	}

	/// <summary>
	/// The stream must be readable and seekable. If the parser reports an invalid structure,
	/// objects are re-read by scanning the file and applied to the table. The catalog is created
	/// only after the cross-reference table is installed and decryption has run, since it reads the
	/// document catalog. The version and mark info are read from that catalog last.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek) {
			throw new ArgumentException("", "");
		}
		m_stream = stream;
		PdfTrailer trailer = new PdfTrailer();
		SetTrailer(trailer);
		m_sections = new PdfSectionCollection(this);
		PdfCrossReferenceTable crossTable = new PdfCrossReferenceTable(stream, this);
		if (!crossTable.GetParser().IsValid) {
			PdfFileReader reader = new PdfFileReader(stream, crossTable.GetParser());
			Dictionary<long, PdfObjectEntry> objects = reader.ReadObjects();
			crossTable.GetParser().ApplyObjects(objects, crossTable);
		}
		SetCrossTable(crossTable);
		// m_password is passed by reference, so Decrypt can replace it.
		m_isEncrypted = Security.Decrypt(ref m_password);
		SetCatalog(CreateCatalog());
		ReadFileVersion();
		ReadMarkInfo();
	}

	/// <summary>
	/// Copies the boolean marked flag into FileStructure.TaggedPdf only when the mark-info
	/// dictionary has that entry.
	/// </summary>
	private void ReadMarkInfo()
	{
		ContentWriter markInfo = CrossTable.GetDocumentCatalog().GetValue("") as ContentWriter;
		if (markInfo != null && markInfo.ContainsKey("")) {
			PdfBoolean marked = markInfo.GetValue("") as PdfBoolean;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	/// <summary>
	/// LoadFile is set to true only while the version is read during loading.
	/// </summary>
	private void ReadFileVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Defaults to 1.5 when the header line lacks the expected prefix, when no next line follows,
	/// or when the text is unrecognised. A catalog version overrides the text when the text
	/// compares lower than it. Only during loading does a 1.2 match turn off incremental update, so
	/// the check made from Save leaves the flags unchanged.
	/// </summary>
	private PdfVersion ReadVersion(bool loading)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfLineReader lineReader = new PdfLineReader(m_stream);
		lineReader.SetPosition(0L);
		string text = lineReader.ReadLine();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.ContainsKey("")) {
			IPdfPrimitive version = Catalog.GetValue("");
			if (version is PdfReferenceHolder) {
				version = (version as PdfReferenceHolder).GetObject();
			}
			catalogVersion = string.Concat("", (version as PdfName).GetName());
		}
		if (!text.StartsWith("")) {
			return result;
		}
		text = lineReader.ReadLine();
		if (text == null) {
			return result;
		}
		if (catalogVersion != string.Empty && string.Compare(text, catalogVersion) < 0) {
			text = catalogVersion;
		}
		if (text == "") {
			result = PdfVersion.Version1_0;
		} else if (text == "") {
			result = PdfVersion.Version1_1;
		} else if (text == "") {
			result = PdfVersion.Version1_2;
			if (loading) {
				FileStructure.IncrementalUpdate = false;
			}
		} else if (text == "") {
			result = PdfVersion.Version1_3;
		} else if (text == "") {
			result = PdfVersion.Version1_4;
		} else if (text == "") {
			result = PdfVersion.Version1_5;
		} else if (text == "") {
			result = PdfVersion.Version1_6;
		} else if (text == "") {
			result = PdfVersion.Version1_7;
		}
		return result;
	}

	/// <summary>
	/// Replaces the raw catalog dictionary in PdfObjects with the wrapper, so references to it
	/// resolve to the PdfCatalog, and then checks for active content.
	/// </summary>
	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
		PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);
		if (catalog != null) {
			DetectActiveContent(catalog);
		}
		return catalog;
	}

	/// <summary>
	/// Tests the names dictionary, direct or referenced, for certain entries, and then a catalog
	/// action entry in both forms; the second step is skipped once active content has been found.
	/// </summary>
	private void DetectActiveContent(ContentWriter catalog)
	{
		if (catalog.ContainsKey(""))
		{
			if (catalog.GetValue("") is PdfReferenceHolder)
			{
				ContentWriter names = (catalog.GetValue("") as PdfReferenceHolder).GetObject() as ContentWriter;
				if (names != null && names.ContainsKey("")) {
					HasActiveContent = true;
				}
			}
			else if (catalog.GetValue("") is ContentWriter)
			{
				ContentWriter names = catalog.GetValue("") as ContentWriter;
				if (names.ContainsKey("")) {
					HasActiveContent = true;
				} else if (names.ContainsKey("")) {
					HasActiveContent = true;
				}
			}
		}
		if (HasActiveContent) {
			return;
		}
		if (!catalog.ContainsKey("")) {
			return;
		}
		if (catalog.GetValue("") is PdfReferenceHolder)
		{
			ContentWriter action = (catalog.GetValue("") as PdfReferenceHolder).GetObject() as ContentWriter;
			if (action != null && action.ContainsKey("")) {
				HasActiveContent = true;
				return;
			}
			if (action != null && action.ContainsKey("")) {
				HasActiveContent = true;
			}
		}
		else if (catalog.GetValue("") is ContentWriter)
		{
			ContentWriter action = catalog.GetValue("") as ContentWriter;
			if (action.ContainsKey("")) {
				HasActiveContent = true;
			} else if (action.ContainsKey("")) {
				HasActiveContent = true;
			}
		}
	}

	/// <summary>
	/// Reads the primary form entry. When it has no fields entry, or an empty fields array, and the
	/// catalog has a second form entry, that second entry is used instead.
	/// </summary>
	internal ContentWriter GetAcroForm()
	{
		PdfCatalog catalog = Catalog;
		ContentWriter acroForm = PdfCrossReferenceTable.Dereference(catalog.GetValue("")) as ContentWriter;
		PdfArray fields = new PdfArray();
		if (acroForm != null && acroForm.ContainsKey("")) {
			fields = acroForm.GetValue("") as PdfArray;
		}
		if (catalog.ContainsKey("") && fields.GetCount() == 0) {
			acroForm = PdfCrossReferenceTable.Dereference(catalog.GetValue("")) as ContentWriter;
		}
		return acroForm;
	}

	/// <summary>
	/// The as-cast yields null when the entry is not a dictionary, which makes Attachments create a
	/// new collection.
	/// </summary>
	private ContentWriter GetEmbeddedFiles()
	{
		PdfCatalog catalog = Catalog;
		ContentWriter embeddedFiles = PdfCrossReferenceTable.Dereference(catalog.GetValue("")) as ContentWriter;
		return embeddedFiles;
	}

	/// <summary>
	/// Page labels are rebuilt before the cross-reference table is saved, so they are included in
	/// the output, and the saver is installed afterwards.
	/// </summary>
	private void Write(PdfWriter writer)
	{
		writer.SetDocument(this);
		if (m_pageNumbersChanged) {
			ApplyPageLabels();
		}
		CrossTable.Save(writer);
		PdfFileSaver saver = new PdfFileSaver(writer);
		SetSaver(saver);
	}

	/// <summary>
	/// Copies every original byte to the writer first, so the incremental section is appended after
	/// them.
	/// </summary>
	private void WriteOriginal(PdfWriter writer)
	{
		long num = m_stream.Length;
		byte[] array = new byte[num];
		m_stream.Position = 0L;
		m_stream.Read(array, 0, (int)num);
		writer.Write(array);
	}

	/// <summary>
	/// Reads the whole stream from position 0 and drops trailing zero bytes; for example, 10 bytes
	/// ending in three zeros give a 7-byte copy. The returned MemoryStream's position is left at
	/// its end.
	/// </summary>
	private Stream CopyWithoutTrailingZeros(Stream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, array.Length);
		int num = array.Length - 1;
		while (array[num] == 0) {
			num--;
		}
		byte[] array2 = new byte[num + 1];
		Array.Copy(array, array2, num + 1);
		array = null;
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(array2, 0, array2.Length);
		array2 = null;
		return memoryStream;
	}
}
