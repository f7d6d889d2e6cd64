/*
 * Opens a PDF from a path, a byte array or a stream, and holds it in memory for reading, editing,
 * signature checks and saving. Every constructor copies its input into a MemoryStream without
 * trailing zero bytes. LoadDocument then reads the cross-reference table, the encryption, the
 * catalog, the document information, the header version and the mark info, in that order.
 * Attachments, Form, Bookmarks, ConformanceLevel and DocumentInformation are built from the
 * catalog on first access and cached in fields. Save either appends new objects after the original
 * bytes or writes a full document through a temporary cross-reference table; DisposeCore releases
 * renderers and owned streams once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal class PdfFileDocument : LanvoDex.PdfDocumentBase, IDisposable
{
	private LanvoDex.Graphics.PdfColorSpace colorSpace;

	private LanvoDex.Attachments.PdfAttachmentCollection attachments;

	private string password;

	private LanvoDex.PdfPageNumber pageNumber;

	/// <summary>
	/// Filled by the PageNumber setter, one entry per assignment; BuildPageIndex reads entry i for
	/// the i-th kid of the page tree.
	/// </summary>
	private LanvoDex.PdfPageNumberCollection pageNumbers;

	/// <summary>
	/// Set by the PageNumber setter; WriteDocument rebuilds the page labels only when this is true.
	/// </summary>
	private bool pageNumbersChanged;

	/// <summary>
	/// Set by CheckCatalogChanges while loading when certain nested catalog entries are present.
	/// </summary>
	private bool isModified;

	private string fileName;

	private LanvoDex.PdfConformanceLevel conformanceLevel;

	/// <summary>
	/// Becomes true once Save has taken the incremental branch.
	/// </summary>
	private bool savedIncrementally;

	private bool isCompressed;

	private DocumentPreprocessor preprocessor;

	/// <summary>
	/// Passed to the encryptor by ReadEncryption; it must be assigned before LoadDocument runs, and
	/// null is replaced with an empty string there.
	/// </summary>
	private string openPassword;

	/// <summary>
	/// The trimmed in-memory copy made by CopyWithoutTrailingZeros, not the caller's stream;
	/// version reading, byte-range reads, WriteOriginal and SaveFile all work on it.
	/// </summary>
	private Stream sourceStream;

	/// <summary>
	/// Result of ReadEncryption; Save and SaveFile compare it with Security.Enabled to decide
	/// whether an incremental save is allowed.
	/// </summary>
	private bool isEncrypted;

	private LanvoDex.Widget.PdfFormWidget loadedForm;

	/// <summary>
	/// Ensures the Form getter's fallback scan of page annotations runs at most once per instance.
	/// </summary>
	private bool widgetFieldsLoaded;

	private LanvoDex.Bookmarks.PdfBookmarkCollection bookmarks;

	/// <summary>
	/// When true, DisposeCore closes sourceStream.
	/// </summary>
	private bool ownsStream;

	/// <summary>
	/// Makes DisposeCore run its body only once, whether it is reached from Dispose2 or from the
	/// finalizer.
	/// </summary>
	private bool disposed;

	private LanvoDex.PdfDocumentInformation documentInformation;

	/// <summary>
	/// Target of the full, non-incremental save in SaveFile; DisposeCore closes it and sets it to
	/// null.
	/// </summary>
	private MemoryStream saveBuffer = new MemoryStream();

	/// <summary>
	/// Goes through the internal constructor with disposeSource true, so the FileStream from
	/// OpenFile is disposed as soon as its bytes are copied.
	/// </summary>
	public PdfFileDocument(string fileName)
		: this(OpenFile(fileName), true)
	{
		ownsStream = true;
		this.fileName = fileName;
	}

	/// <summary>
	/// Goes through the public stream-and-password constructor, so a null password throws there
	/// before any parsing.
	/// </summary>
	public PdfFileDocument(string fileName, string password)
		: this(OpenFile(fileName), password)
	{
		ownsStream = true;
		Password = password;
		this.fileName = fileName;
	}

	public PdfFileDocument(byte[] data)
		: this(CreateStream(data), true)
	{
		ownsStream = true;
	}

	public PdfFileDocument(byte[] data, string password)
		: this(CreateStream(data), password)
	{
		Password = password;
		ownsStream = true;
	}

	/// <summary>
	/// disposeSource lets the caller hand over a stream that can be released once its bytes have
	/// been copied.
	/// </summary>
	internal PdfFileDocument(Stream stream, bool disposeSource)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		// The copy is taken before the source is disposed; after this, parsing depends only on the
		// copy.
		Stream copy = this.CopyWithoutTrailingZeros(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		LoadDocument(copy);
	}

	internal PdfFileDocument(Stream stream, string password, bool disposeSource)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		Stream copy = this.CopyWithoutTrailingZeros(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		// Assigned before LoadDocument because ReadEncryption checks this password during loading.
		openPassword = password;
		LoadDocument(copy);
	}

	public PdfFileDocument(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		Stream copy = this.CopyWithoutTrailingZeros(stream);
		LoadDocument(copy);
		ownsStream = true;
	}

	public PdfFileDocument(Stream stream, string password)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		if (password == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		openPassword = password;
		Stream copy = this.CopyWithoutTrailingZeros(stream);
		LoadDocument(copy);
	}

	/// <summary>
	/// Passes false, so page renderers are left alone, while owned streams and the save buffer are
	/// still closed.
	/// </summary>
	~PdfFileDocument()
	{
		DisposeCore(false);
	}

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

	public override LanvoDex.PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		set
		{
			// Each assignment appends to the collection rather than replacing an entry; the getter
			// returns the pageNumber field, which this setter does not change.
			if (pageNumbers == null)
			{
				pageNumbers = new LanvoDex.PdfPageNumberCollection();
			}
			pageNumbersChanged = true;
			pageNumbers.Add(value);
		}
	}

	internal string Password
	{
		get
		{
			return password;
		}
		set
		{
			password = value;
		}
	}

	public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
	{
		get
		{
			// Built once; a catalog without the names dictionary gets a new empty collection from
			// CreateAttachments.
			if (attachments == null)
			{
				PdfDictionary nameDic = GetNamesDictionary();
				if (nameDic == null)
				{
					CreateAttachments();
				}
				else
				{
					attachments = new LanvoDex.Attachments.PdfAttachmentCollection(nameDic, CrossTable);
					Catalog.aldl(attachments);
				}
			}
			return attachments;
		}
	}

	public override LanvoDex.Graphics.PdfColorSpace ColorSpace
	{
		get
		{
			// Only RGB, CMYK and GrayScale are kept; any other stored value reads as RGB.
			if (colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB || colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK || colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale)
			{
				return colorSpace;
			}
			return LanvoDex.Graphics.PdfColorSpace.RGB;
		}
		set
		{
			// Example: assigning any value other than the three listed stores RGB, so the getter
			// returns RGB afterwards.
			if (value == LanvoDex.Graphics.PdfColorSpace.RGB || value == LanvoDex.Graphics.PdfColorSpace.CMYK || value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
			{
				colorSpace = value;
			}
			else
			{
				colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
			}
		}
	}

	public bool IsCompressed
	{
		get
		{
			return isCompressed;
		}
		set
		{
			isCompressed = value;
		}
	}

	public override LanvoDex.Fields.PdfForm Form
	{
		get
		{
			// The cached form is returned without re-reading the catalog.
			if (loadedForm != null)
			{
				return loadedForm;
			}
			// The dictionary returned by GetPagesDictionary is used as the form dictionary.
			PdfDictionary formDictionary = GetPagesDictionary();
			if (formDictionary != null)
			{
				loadedForm = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
				if (loadedForm != null)
				{
					Catalog.aldl(loadedForm);
					// When LanvoDex.PdfPageBase.cqn is false, cul is called on every PdfPageWidget
					// page of the document that owns the form's cross table.
					if (!LanvoDex.PdfPageBase.cqn)
					{
						PdfFileDocument owner = loadedForm.CrossTable.aesc() as PdfFileDocument;
						for (int i = 0; i < owner.Pages.Count; i++)
						{
							LanvoDex.PdfPageWidget page = owner.Pages[i] as LanvoDex.PdfPageWidget;
							if (page != null)
							{
								page.cul();
							}
						}
					}
				}
			}
			else if (IsCompressed)
			{
				loadedForm = new LanvoDex.Widget.PdfFormWidget(CrossTable);
				Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 14), new PdfReference((IPdfWrapper)loadedForm));
				Catalog.aldl(loadedForm);
			}
			// If still no form exists, page annotations are scanned once for widget fields; later
			// calls return null without scanning again.
			if (loadedForm == null && !widgetFieldsLoaded)
			{
				widgetFieldsLoaded = true;
				LoadWidgetFields();
			}
			return loadedForm;
		}
	}

	/// <summary>
	/// A scratch form converts each page annotation through atvt. loadedForm is created only when
	/// the first annotation yields a field, so a document whose annotations yield none keeps a null
	/// form.
	/// </summary>
	private void LoadWidgetFields()
	{
		LanvoDex.Widget.PdfFormWidget widgetForm = new LanvoDex.Widget.PdfFormWidget(CrossTable);
		LanvoDex.Fields.PdfField field = null;
		// Returns before any page is scanned when LanvoDex.PdfPageBase.cqn is set.
		if (LanvoDex.PdfPageBase.cqn)
		{
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			LanvoDex.PdfPageWidget page = Pages[i] as LanvoDex.PdfPageWidget;
			if (page == null)
			{
				continue;
			}
			foreach (PdfDictionary annotation in page.TerminalAnnotation)
			{
				field = widgetForm.FieldsWidget.atvt(annotation);
				if (field == null)
				{
					continue;
				}
				if (loadedForm == null)
				{
					loadedForm = new LanvoDex.Widget.PdfFormWidget(CrossTable);
					Catalog.aldl(loadedForm);
				}
				loadedForm.TerminalFields.Add(annotation);
				loadedForm.FieldsWidget.atvt(field);
			}
		}
	}

	public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
	{
		get
		{
			// If the catalog has the outline entry, the resolved dictionary is wrapped and argu is
			// called on the collection. Otherwise CreateBookmarks registers an empty collection in
			// the catalog.
			if (bookmarks == null)
			{
				if (Catalog.jkr(LanvoDex.Actions.PdfNamedAction.b("", 7)))
				{
					PdfDictionary outlines = CrossReferenceTable.aesd(Catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 7))) as PdfDictionary;
					bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
					bookmarks.argu();
				}
				else
				{
					bookmarks = CreateBookmarks();
				}
			}
			return bookmarks;
		}
	}

	internal DocumentPreprocessor Preprocessor
	{
		get
		{
			if (preprocessor == null)
			{
				preprocessor = new DocumentPreprocessor(this);
			}
			return preprocessor;
		}
	}

	public override LanvoDex.PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// Only a level other than None is cached; None leads to a new detection on every get.
			if (conformanceLevel != LanvoDex.PdfConformanceLevel.None)
			{
				return conformanceLevel;
			}
			// Detection first looks at the catalog's output intents, then at the XMP metadata.
			PdfArray outputIntents = Catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfArray;
			if (outputIntents != null)
			{
				for (int j = 0; j < outputIntents.alcw(); j++)
				{
					PdfDictionary intent = outputIntents.alcv(j) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfName subtype = intent.jkg(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfName;
					if (subtype.abiw() == LanvoDex.Actions.PdfNamedAction.b("", 9))
					{
						conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.abiw() == LanvoDex.Actions.PdfNamedAction.b("", 9) && DocumentInformation.Dictionary.jkr(LanvoDex.Actions.PdfNamedAction.b("", 9)))
					{
						FontNameValidator value = DocumentInformation.Dictionary.jkg(LanvoDex.Actions.PdfNamedAction.b("", 9)) as FontNameValidator;
						if (value.lpl() == LanvoDex.Actions.PdfNamedAction.b("", 9))
						{
							conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// With output intents present, any result other than Pdf_A1B is returned here,
			// including None or Pdf_X1A2001, and the XMP scan is skipped. A Pdf_A1B found from the
			// intents still has to be confirmed by the XMP scan below.
			if (outputIntents != null && conformanceLevel != LanvoDex.PdfConformanceLevel.Pdf_A1B)
			{
				return conformanceLevel;
			}
			string partName = LanvoDex.Actions.PdfNamedAction.b("", 9);
			string conformanceName = LanvoDex.Actions.PdfNamedAction.b("", 9);
			XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			// Scans two levels below the XMP root: first the part and conformance attributes of
			// each child, then, for children whose inner XML contains the marker, child elements
			// with those names.
			foreach (XmlNode node in xmpMeta.ChildNodes)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlAttribute partAttribute = child.Attributes[partName];
					XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
					if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 9) && conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 9))
					{
						conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (!child.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 9)))
					{
						continue;
					}
					if (child[partName] != null && child[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 9) && child[conformanceName] != null && child[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 9))
					{
						conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (child[partName] != null && child[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 9) && child[conformanceName] != null && child[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 9))
					{
						conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1A;
						found = true;
						break;
					}
				}
				if (found)
				{
					break;
				}
			}
			// Example: output intents gave Pdf_A1B but no XMP node matched, so the level is reset
			// to None here.
			if (!found)
			{
				conformanceLevel = LanvoDex.PdfConformanceLevel.None;
			}
			return conformanceLevel;
		}
		set
		{
			conformanceLevel = value;
		}
	}

	public override LanvoDex.PdfDocumentInformation DocumentInformation
	{
		get
		{
			// The information dictionary comes from the trailer. SyncDocumentInformation usually
			// fills this field while loading, so this branch mainly covers documents without that
			// dictionary, which fall back to the base implementation.
			if (documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.aesf();
				PdfDictionary info = CrossReferenceTable.aesd(trailer.jkg(LanvoDex.Actions.PdfNamedAction.b("", 17))) as PdfDictionary;
				if (info == null)
				{
					documentInformation = base.DocumentInformation;
				}
				else
				{
					documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
				}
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

	private static Stream OpenFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		// A missing file is reported as an ArgumentException, not as FileNotFoundException.
		if (!File.Exists(path))
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		FileInfo info = new FileInfo(path);
		// Read-only files are opened with OpenRead. Other files are opened for reading with
		// FileShare.Read, and an IOException from that call falls back to OpenRead.
		bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
		{
			return info.OpenRead();
		}
		try
		{
			return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			return info.OpenRead();
		}
	}

	private static Stream CreateStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		// The array is only wrapped here; the constructor then copies its bytes again into a
		// separate MemoryStream.
		return new MemoryStream(data);
	}

	public void SaveFile()
	{
		// Rewinds the source before the writability check; the MemoryStream made by
		// CopyWithoutTrailingZeros is writable.
		sourceStream.Position = 0L;
		if (!sourceStream.CanWrite)
		{
			throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		using (PdfStreamWriter writer = new PdfStreamWriter(sourceStream))
		{
			// Incremental only when the security state matches the state at load time, amrb on the
			// encryptor is false for encrypted files, IncrementalUpdate is still set (ReadVersion
			// clears it for version 1.2 while loading), and the stream is writable.
			bool incremental = Security.Enabled == isEncrypted
				&& (!isEncrypted || !Security.Encryptor.amrb())
				&& FileStructure.IncrementalUpdate
				&& sourceStream.CanWrite;
			if (incremental)
			{
				// Calls aclc with 0 on the writer, then saves straight into sourceStream.
				writer.aclc(0L);
				Save(sourceStream);
			}
			else
			{
				// A full save goes into saveBuffer. For a document opened from a path, the file is
				// then overwritten with the current bytes of sourceStream.
				Save(saveBuffer);
				if (!string.IsNullOrEmpty(fileName))
				{
					using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Write))
					{
						// The length is cast to int and read with one Read call into one buffer.
						int length = (int)sourceStream.Length;
						sourceStream.Position = 0L;
						byte[] buffer = new byte[length];
						sourceStream.Read(buffer, 0, length);
						file.Write(buffer, 0, length);
						file.Flush();
					}
				}
			}
		}
	}

	public void EnsureFormCreated()
	{
		// Does nothing when a form already exists, so calling it more than once registers only one
		// form in the catalog.
		if (loadedForm == null)
		{
			loadedForm = new LanvoDex.Widget.PdfFormWidget(CrossTable);
			Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfReference((IPdfWrapper)loadedForm));
			Catalog.aldl(loadedForm);
		}
	}

	internal override bool VerifySignature(string sName)
	{
		// A null or empty name throws before the form is built.
		if (sName == null || sName == "")
		{
			throw new ArgumentException("Bad signature name");
		}
		LanvoDex.Widget.PdfFormWidget pdfFormWidget = (LanvoDex.Widget.PdfFormWidget)this.Form;
		// A form that exists but has no fields throws instead of returning false.
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("Signature not found");
		}
		LanvoDex.Widget.PdfSignatureFieldWidget sFWidget = this.FindSignatureField(pdfFormWidget, sName);
		if (sFWidget == null)
		{
			throw new ApplicationException(string.Format("Signature {0} not found", sName));
		}
		PdfDictionary dic = sFWidget.Dictionary;
		bool result;
		try
		{
			PdfDictionary dictSignature;
			// The field's V entry can be an indirect reference or a direct dictionary; both are
			// resolved to the signature dictionary.
			if (dic.jkg("V") is PdfReference)
			{
				dictSignature = ((dic.jkg("V") as PdfReference).aiei() as PdfDictionary);
			}
			else
			{
				dictSignature = (dic.jkg("V") as PdfDictionary);
			}
			if (dictSignature == null)
			{
				return false;
			}
			PdfArray arr = (dictSignature.jkg("ByteRange") as PdfArray);
			// ReadByteRange joins the signed ranges into one array, which SignatureVerifier
			// checks.
			byte[] array = this.ReadByteRange(arr);
			bool flag = SignatureVerifier.oka(dictSignature).__nef2d127de37b942baad06145(array);
			if (flag)
			{
				// After the check passes, the last range must end exactly at the end of the
				// source. Example: ByteRange [0, 100, 200, 50] ends at 250, so a 250-byte source
				// passes and a 300-byte source fails.
				int k = 0;
				if (arr.alcw() >= 2)
				{
					int l1 = (arr.alcv(arr.alcw() - 2) as PdfNumber).abik();
					int num = (arr.alcv(arr.alcw() - 1) as PdfNumber).abik();
					k = l1 + num;
				}
				if (sourceStream.Length != k)
				{
					flag = false;
				}
			}
			result = flag;
		}
		catch
		{
			throw new ArgumentException(string.Format("Bad signature dictionary {0}", sName));
		}
		return result;
	}

	internal bool HasInvalidSignature(string name)
	{
		// Exceptions from VerifySignature propagate; a missing field throws rather than returning
		// true.
		return !VerifySignature(name);
	}

	/// <summary>
	/// Fields are checked in order, first by the signature's SignatureName and then by the T
	/// string, and the first match wins.
	/// </summary>
	private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string sSearchName)
	{
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget fWidget = (form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget);
			if (fWidget == null)
			{
				continue;
			}
			PdfDictionary dic = fWidget.Dictionary;
			if (fWidget.Signature != null && fWidget.Signature.SignatureName == sSearchName)
			{
				return fWidget;
			}
			if (dic != null && dic.jkg("T") != null && (dic.jkg("T") as FontNameValidator).lpl() == sSearchName)
			{
				return fWidget;
			}
		}
		return null;
	}

	internal bool HasSignatures()
	{
		// Throws when the form exists but has no fields, like the other signature helpers.
		LanvoDex.Widget.PdfFormWidget pdfFormWidget = (LanvoDex.Widget.PdfFormWidget)this.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("Signature not found");
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget fw = pdfFormWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (fw == null)
			{
				continue;
			}
			PdfDictionary dic = fw.Dictionary;
			// A signature widget counts only if it has the entry; the array behind it must contain
			// a dictionary whose resolved string matches the expected name.
			if (!dic.jkr(LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				continue;
			}
			PdfArray references = CrossReferenceTable.aesd(dic.jkg(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.jkr(LanvoDex.Actions.PdfNamedAction.b("", 19)) && (CrossReferenceTable.aesd(reference.jkg(LanvoDex.Actions.PdfNamedAction.b("", 19))) as FontNameValidator).lpl() == LanvoDex.Actions.PdfNamedAction.b("", 19))
				{
					return true;
				}
			}
		}
		// With no matching field, the result depends on whether the catalog's Perms dictionary has
		// the entry.
		PdfDictionary perms = CrossReferenceTable.aesd(Catalog.jkg("Perms")) as PdfDictionary;
		if (perms == null)
		{
			return false;
		}
		return perms.jkr(LanvoDex.Actions.PdfNamedAction.b("", 19));
	}

	internal void RemoveSignatureField()
	{
		LanvoDex.Widget.PdfFormWidget pdfFormWidget = (LanvoDex.Widget.PdfFormWidget)this.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("Signature not found");
		}
		// Removes each signature widget that passes the same entry test as HasSignatures, then the
		// matching entry of the catalog's permissions dictionary.
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dic = pdfSignatureFieldWidget.Dictionary;
			if (!dic.jkr(LanvoDex.Actions.PdfNamedAction.b("", 16)))
			{
				continue;
			}
			PdfArray references = CrossReferenceTable.aesd(dic.jkg(LanvoDex.Actions.PdfNamedAction.b("", 16))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.jkr(LanvoDex.Actions.PdfNamedAction.b("", 16)) && (CrossReferenceTable.aesd(reference.jkg(LanvoDex.Actions.PdfNamedAction.b("", 16))) as FontNameValidator).lpl() == LanvoDex.Actions.PdfNamedAction.b("", 16))
				{
					pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
				}
			}
		}
		PdfDictionary perms = CrossReferenceTable.aesd(Catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 16))) as PdfDictionary;
		if (perms != null && perms.jkr(LanvoDex.Actions.PdfNamedAction.b("", 16)))
		{
			perms.jks(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
	}

	internal byte[] GetSignatureContents(string name)
	{
		// Returns null when no signature dictionary carries the name.
		PdfDictionary signature = FindSignatureDictionary(name);
		if (signature == null)
		{
			return null;
		}
		byte[] contents;
		try
		{
			IPdfPrimitive entry = signature.jkg(LanvoDex.Actions.PdfNamedAction.b("", 5));
			// A PdfSignatureObject entry gives null. Any exception while reading the contents also
			// gives null rather than being thrown.
			if (entry is PdfSignatureObject)
			{
				contents = null;
			}
			else
			{
				contents = SignatureVerifier.oka(signature).__n19581e27de7ced00ff1ce50b();
			}
		}
		catch
		{
			return null;
		}
		return contents;
	}

	internal byte[] GetSignatureValue(string name)
	{
		PdfDictionary signature = FindSignatureDictionary(name);
		if (signature == null)
		{
			return null;
		}
		byte[] value;
		try
		{
			// A missing entry or one of another type throws inside the try and is rethrown as an
			// ArgumentException formatted with the name.
			value = (signature.jkg(LanvoDex.Actions.PdfNamedAction.b("", 16)) as FontNameValidator).lpq();
		}
		catch
		{
			throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 16), name));
		}
		return value;
	}

	internal PdfDictionary FindSignatureDictionary(string name)
	{
		// Uses the same null, empty and no-fields checks as VerifySignature, so a form without
		// fields throws instead of returning null.
		if (name == null || name == "")
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		LanvoDex.Widget.PdfFormWidget widgetForm = (LanvoDex.Widget.PdfFormWidget)Form;
		if (widgetForm != null && (widgetForm.FieldsWidget == null || widgetForm.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		for (int i = 0; i < widgetForm.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget field = widgetForm.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dic = field.Dictionary;
			// Skips signature fields without the entry. The first field whose string equals the
			// name gives its entry, resolved when it is an indirect reference.
			if (dic == null || dic.jkg(LanvoDex.Actions.PdfNamedAction.b("", 13)) == null)
			{
				continue;
			}
			if ((dic.jkg(LanvoDex.Actions.PdfNamedAction.b("", 13)) as FontNameValidator).lpl() != name)
			{
				continue;
			}
			if (dic.jkg(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfReference)
			{
				return (dic.jkg(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference).aiei() as PdfDictionary;
			}
			return dic.jkg(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfDictionary;
		}
		return null;
	}

	private byte[] ReadByteRange(PdfArray byteRange)
	{
		// The ByteRange array is read as (start, length) pairs; with an odd count, the last
		// element is ignored because of the division by 2.
		long streamLength = sourceStream.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.alcw() / 2; i++)
		{
			int start = (byteRange.alcv(2 * i) as PdfNumber).abik();
			int length = (byteRange.alcv(2 * i + 1) as PdfNumber).abik();
			// All pairs are checked against the stream length before anything is allocated; a
			// negative value or a range past the end throws.
			if (start < 0 || length < 0 || (long)start + length > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += length;
			if (total > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		// Example: [0, 100, 200, 50] on a 300-byte stream passes both checks, gives a 150-byte
		// buffer, copies bytes 0–99 to offset 0 and bytes 200–249 to offset 100.
		byte[] buffer = new byte[total];
		int offset = 0;
		for (int j = 0; j < byteRange.alcw() / 2; j++)
		{
			this.ReadAt(buffer, (byteRange.alcv(2 * j) as PdfNumber).abik(), offset, (byteRange.alcv(2 * j + 1) as PdfNumber).abik());
			offset += (byteRange.alcv(2 * j + 1) as PdfNumber).abik();
		}
		return buffer;
	}

	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		// The stream position is restored after the read so other readers of sourceStream are not
		// moved.
		long current = sourceStream.Position;
		sourceStream.Seek(position, SeekOrigin.Begin);
		int read = sourceStream.Read(buffer, offset, count);
		sourceStream.Seek(current, SeekOrigin.Begin);
		return read;
	}

	public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached collection; aldv is called on the catalog and the collection is
		// passed to rpr on aldo's result.
		attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
		Catalog.aldv();
		Catalog.aldo().rpr(attachments);
		return attachments;
	}

	public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
	{
		// Replaces any cached collection and links the new one from the catalog through a
		// reference.
		bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
		Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 18), new PdfReference((IPdfWrapper)bookmarks));
		return bookmarks;
	}

	public override void Save(Stream stream)
	{
		using (PdfStreamWriter writer = new PdfStreamWriter(stream))
		{
			// cnh runs before the save decision is made.
			cnh();
			// In addition to the SaveFile conditions, the header version read now must equal
			// FileStructure.Version. ReadVersion(false) does not change IncrementalUpdate.
			bool incremental = Security.Enabled == isEncrypted
				&& (!isEncrypted || !Security.Encryptor.amrb())
				&& FileStructure.IncrementalUpdate
				&& ReadVersion(false) == FileStructure.Version;
			if (incremental)
			{
				// The original bytes are written first and the document's objects after them.
				WriteOriginal(writer);
				savedIncrementally = true;
				WriteDocument(writer);
				return;
			}
			// A full save swaps in a new cross-reference table built from aesb and aesi of the
			// current one. The finally block puts the original table back, whether or not writing
			// succeeds.
			CrossReferenceTable crossTable = CrossTable;
			this.cmt(new CrossReferenceTable(crossTable.aesb(), crossTable.aesi()));
			CrossTable.aesd(this);
			try
			{
				WriteDocument(writer);
			}
			finally
			{
				this.cmt(crossTable);
			}
		}
	}

	internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
	{
		// A form is created only when there is at least one field to add; every field goes to the
		// same page.
		if (fields.Count > 0 && Form == null)
		{
			EnsureFormCreated();
		}
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			LanvoDex.Fields.PdfField field = fields[i];
			Form.Fields.ezu(field, page);
		}
	}

	internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, List<PdfArray> destinations)
	{
		return Pages.Add(document, page, destinations);
	}

	internal override LanvoDex.Fields.PdfForm GetForm()
	{
		LanvoDex.Widget.PdfFormWidget widgetForm = Form as LanvoDex.Widget.PdfFormWidget;
		if (widgetForm == null)
		{
			// Form is read again after EnsureFormCreated because that call assigns the field the
			// getter returns.
			EnsureFormCreated();
		}
		return Form;
	}

	public override void Dispose2()
	{
		// GC.SuppressFinalize follows so the finalizer does not run DisposeCore a second time.
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}

	private void DisposeCore(bool disposing)
	{
		// The flag is set before any cleanup, so a second call returns at once.
		if (disposed)
		{
			return;
		}
		disposed = true;
		// Page renderers are disposed only on the Dispose2 path, not from the finalizer.
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				LanvoDex.PdfPageBase page = Pages[i];
				PageRenderer renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (ownsStream && sourceStream != null)
		{
			sourceStream.Close();
			sourceStream.Dispose();
		}
		if (saveBuffer != null)
		{
			saveBuffer.Close();
			saveBuffer = null;
		}
		// References are cleared so the disposed instance no longer holds the stream, form, pages
		// or bookmarks.
		sourceStream = null;
		loadedForm = null;
		MPages = null;
		bookmarks = null;
	}

	public override void Close(bool dispose)
	{
		// Sections are cleared before the base close, and Dispose is called last.
		m_sections = null;
		base.Close(dispose);
		Dispose();
	}

	public override object Clone()
	{
		// MemberwiseClone is shallow, so the clone shares the same streams, form, collections and
		// cross table as this instance.
		return MemberwiseClone();
	}

	internal void BuildPageIndex()
	{
		// The catalog's PageLabels dictionary is created if missing, and its Nums array is
		// replaced with a new one on each call.
		PdfDictionary pageLabels = Catalog.jkg("PageLabels") as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			Catalog.jkf("PageLabels", pageLabels);
		}
		PdfArray nums = new PdfArray();
		pageLabels.jkf("Nums", nums);
		IPdfPrimitive pagesEntry = Catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 3));
		PdfDictionary pages = CrossTable.aesk(pagesEntry) as PdfDictionary;
		PdfArray kids = pages.jkg(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfArray;
		int pageIndex = 0;
		// Each kid of the root page tree adds a start index and a page-number object. Example:
		// kids holding 3 and 2 pages give Nums [0, n0, 3, n1]. A missing number uses a default
		// PdfPageNumber.
		for (int i = 0; i < kids.alcw(); i++)
		{
			LanvoDex.PdfPageNumber number = pageNumbers[i];
			if (number == null)
			{
				number = new LanvoDex.PdfPageNumber();
			}
			nums.Add(new PdfNumber(pageIndex));
			PdfReference kidReference = kids.alcv(i) as PdfReference;
			PdfDictionary kid = CrossTable.aesk(kidReference) as PdfDictionary;
			PdfArray kidKids = kid.jkg("Kids") as PdfArray;
			pageIndex += kidKids.alcw();
			nums.Add(((IPdfWrapper)number).__n6b86b273ff34fce19d6b804e());
		}
	}

	private void LoadDocument(Stream stream)
	{
		// Readable and seekable input is required, since parsing reads from arbitrary offsets.
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		sourceStream = stream;
		// The trailer and the section collection are installed before the cross-reference table is
		// read.
		TrailerDictionary trailer = new TrailerDictionary();
		this.cmt(trailer);
		m_sections = new LanvoDex.PdfSectionCollection(this);
		CrossReferenceTable crossTable = new CrossReferenceTable(stream, this);
		// When gqs is false on aesa's result, XrefStreamBuilder builds a set of records that is
		// passed back through grb.
		if (!crossTable.aesa().gqs)
		{
			XrefStreamBuilder builder = new XrefStreamBuilder(stream, crossTable.aesa());
			Dictionary<long, XrefTable.XrefRecord> records = builder.gsa();
			crossTable.aesa().grb(records, crossTable);
		}
		this.cmt(crossTable);
		// ReadEncryption installs the encryptor on the cross table and the security object before
		// CreateCatalog runs. SyncDocumentInformation then needs both isEncrypted and the catalog,
		// and LoadVersion needs the catalog.
		isEncrypted = ReadEncryption();
		this.cmt(CreateCatalog());
		SyncDocumentInformation();
		LoadVersion();
		ReadMarkInfo();
		if (Catalog.jkr(LanvoDex.Actions.PdfNamedAction.b("", 15)))
		{
			IPdfPrimitive flag = Catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 15));
			if (flag is PdfBoolean && (flag as PdfBoolean).zcw())
			{
				HandleCatalogFlag();
			}
		}
	}

	private void HandleCatalogFlag()
	{
	}

	private void ReadMarkInfo()
	{
		// Only when the mark-info dictionary has the entry is FileStructure.TaggedPdf set from it;
		// otherwise the flag is left as it is.
		PdfDictionary markInfo = CrossTable.aerx().jkg(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfDictionary;
		if (markInfo != null && markInfo.jkr(LanvoDex.Actions.PdfNamedAction.b("", 0)))
		{
			PdfBoolean marked = markInfo.jkg(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.zcw();
		}
	}

	private void LoadVersion()
	{
		// LoadFile is true only while ReadVersion(true) runs.
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	private LanvoDex.PdfVersion ReadVersion(bool loading)
	{
		// Version 1.5 is the default when the first line lacks the marker, no next line exists, or
		// the text matches none of the known values.
		LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
		LineReader reader = new LineReader(sourceStream);
		reader.aclj(0L);
		string line = reader.acll();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.jkr(LanvoDex.Actions.PdfNamedAction.b("", 9)))
		{
			IPdfPrimitive entry = Catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 9));
			if (entry is PdfReference)
			{
				entry = (entry as PdfReference).aiei();
			}
			// The catalog's version name is prefixed so it can be compared with the header text.
			catalogVersion = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 9), (entry as PdfName).abiw());
		}
		if (!line.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 9)))
		{
			return version;
		}
		line = reader.acll();
		if (line == null)
		{
			return version;
		}
		// When the catalog value sorts after the header text under string.Compare, the catalog
		// value is used.
		if (catalogVersion != string.Empty && string.Compare(line, catalogVersion) < 0)
		{
			line = catalogVersion;
		}
		if (line == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			version = LanvoDex.PdfVersion.Version1_0;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			version = LanvoDex.PdfVersion.Version1_1;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			version = LanvoDex.PdfVersion.Version1_2;
			// Only while loading, a version 1.2 file turns off incremental updates for later
			// saves.
			if (loading)
			{
				FileStructure.IncrementalUpdate = false;
			}
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			version = LanvoDex.PdfVersion.Version1_3;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			version = LanvoDex.PdfVersion.Version1_4;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			version = LanvoDex.PdfVersion.Version1_5;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			version = LanvoDex.PdfVersion.Version1_6;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			version = LanvoDex.PdfVersion.Version1_7;
		}
		return version;
	}

	private DocumentCatalog CreateCatalog()
	{
		// The catalog wraps aerx's dictionary and is passed with it to PdfObjects.jlh before the
		// change check runs.
		DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.aerx());
		PdfObjects.jlh(CrossTable.aerx(), catalog);
		PdfDictionary catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			CheckCatalogChanges(catalogDictionary);
		}
		return catalog;
	}

	private void CheckCatalogChanges(PdfDictionary catalog)
	{
		// IsModified is set when the entry, direct or indirect, holds a dictionary that contains
		// one of the checked keys.
		if (catalog.jkr(LanvoDex.Actions.PdfNamedAction.b("", 5)))
		{
			if (catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfReference)
			{
				PdfReference reference = catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfReference;
				PdfDictionary entry = reference.aiei() as PdfDictionary;
				if (entry != null && entry.jkr(LanvoDex.Actions.PdfNamedAction.b("", 5)))
				{
					IsModified = true;
				}
			}
			else if (catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfDictionary)
			{
				PdfDictionary entry = catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfDictionary;
				if (entry.jkr(LanvoDex.Actions.PdfNamedAction.b("", 5)) || entry.jkr(LanvoDex.Actions.PdfNamedAction.b("", 5)))
				{
					IsModified = true;
				}
			}
		}
		// The second check runs only if the first did not already set IsModified.
		if (IsModified || !catalog.jkr(LanvoDex.Actions.PdfNamedAction.b("", 5)))
		{
			return;
		}
		PdfDictionary other = null;
		if (catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfReference)
		{
			PdfReference reference = catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfReference;
			other = reference.aiei() as PdfDictionary;
		}
		else if (catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfDictionary)
		{
			other = catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfDictionary;
		}
		if (other != null && (other.jkr(LanvoDex.Actions.PdfNamedAction.b("", 5)) || other.jkr(LanvoDex.Actions.PdfNamedAction.b("", 5))))
		{
			IsModified = true;
		}
	}

	private void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoEntry = CrossTable.aesf().jkg(LanvoDex.Actions.PdfNamedAction.b("", 18));
		if (infoEntry != null)
		{
			// An indirect entry is resolved. A direct value is wrapped in a new PdfReference,
			// resolved, and registered through jli on aese's result.
			if (infoEntry is PdfReference)
			{
				info = CrossReferenceTable.aesd(infoEntry) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(infoEntry);
				info = CrossReferenceTable.aesd(reference) as PdfDictionary;
				if (info != null)
				{
					CrossTable.aese().jli(info);
				}
			}
		}
		// Only encrypted documents with XMP metadata have their info strings changed, and only
		// where the XMP value is non-empty and differs from the stored one.
		if (info != null && isEncrypted && Catalog.aldu() != null)
		{
			LanvoDex.Xmp.XmpMetadata metadata = Catalog.aldu();
			if (info.jkr(LanvoDex.Actions.PdfNamedAction.b("", 18)) && metadata.PDFSchema != null && metadata.PDFSchema.aidv() != string.Empty && metadata.PDFSchema.aidv() != (info.jkg(LanvoDex.Actions.PdfNamedAction.b("", 18)) as FontNameValidator).lpl())
			{
				info.jkf(LanvoDex.Actions.PdfNamedAction.b("", 18), new FontNameValidator(metadata.PDFSchema.aidv()));
			}
			if (info.jkr(LanvoDex.Actions.PdfNamedAction.b("", 18)) && metadata.DublinCoreSchema.ojq().agha() != null && metadata.DublinCoreSchema.ojq().agha()[0] != string.Empty && metadata.DublinCoreSchema.ojq().agha()[0] != (info.jkg(LanvoDex.Actions.PdfNamedAction.b("", 18)) as FontNameValidator).lpl())
			{
				info.jkf(LanvoDex.Actions.PdfNamedAction.b("", 18), new FontNameValidator(metadata.DublinCoreSchema.ojq().agha()[0]));
			}
			if (info.jkr(LanvoDex.Actions.PdfNamedAction.b("", 18)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.ojy().alaq() != string.Empty && metadata.DublinCoreSchema.ojy().alaq() != (info.jkg(LanvoDex.Actions.PdfNamedAction.b("", 18)) as FontNameValidator).lpl())
			{
				info.jkf(LanvoDex.Actions.PdfNamedAction.b("", 18), new FontNameValidator(metadata.DublinCoreSchema.ojy().alaq()));
			}
			if (info.jkr(LanvoDex.Actions.PdfNamedAction.b("", 18)) && metadata.BasicSchema != null && metadata.BasicSchema.alaj() != string.Empty && metadata.BasicSchema.alaj() != (info.jkg(LanvoDex.Actions.PdfNamedAction.b("", 18)) as FontNameValidator).lpl())
			{
				info.jkf(LanvoDex.Actions.PdfNamedAction.b("", 18), new FontNameValidator(metadata.BasicSchema.alaj()));
			}
			if (info.jkr(LanvoDex.Actions.PdfNamedAction.b("", 18)) && metadata.BasicSchema != null)
			{
				// Dates are compared by their default ToString text and stored with the format
				// string passed to ToString.
				DateTime created = metadata.BasicSchema.alak();
				if (created.ToString() != string.Empty && metadata.BasicSchema.alak().ToString() != (info.jkg(LanvoDex.Actions.PdfNamedAction.b("", 18)) as FontNameValidator).lpl())
				{
					DateTime value = metadata.BasicSchema.alak();
					info.jkf(LanvoDex.Actions.PdfNamedAction.b("", 18), new FontNameValidator(value.ToString(LanvoDex.Actions.PdfNamedAction.b("", 18))));
				}
			}
			if (info.jkr(LanvoDex.Actions.PdfNamedAction.b("", 18)) && metadata.BasicSchema != null)
			{
				DateTime modified = metadata.BasicSchema.alam();
				if (modified.ToString() != string.Empty && metadata.BasicSchema.alam().ToString() != (info.jkg(LanvoDex.Actions.PdfNamedAction.b("", 18)) as FontNameValidator).lpl())
				{
					DateTime value = metadata.BasicSchema.alam();
					info.jkf(LanvoDex.Actions.PdfNamedAction.b("", 18), new FontNameValidator(value.ToString(LanvoDex.Actions.PdfNamedAction.b("", 18))));
				}
			}
		}
		// The same info dictionary backs the cached DocumentInformation and is passed to
		// PdfObjects.jlh.
		if (info != null)
		{
			documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
			PdfObjects.jlh(info, ((IPdfWrapper)documentInformation).__n6b86b273ff34fce19d6b804e());
		}
	}

	private bool ReadEncryption()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.aesf();
		PdfDictionary encryptDictionary = CrossTable.aesi();
		if (encryptDictionary != null)
		{
			// A missing password is treated as an empty string, so a document with only an owner
			// password can still open.
			if (openPassword == null)
			{
				openPassword = string.Empty;
			}
			IPdfPrimitive idEntry = trailer.jkg(LanvoDex.Actions.PdfNamedAction.b("", 1));
			// An encrypted file without the trailer ID throws; only the first ID element is passed
			// to the password check.
			if (idEntry == null)
			{
				throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
			PdfArray ids = idEntry as PdfArray;
			FontNameValidator firstId = ids.alcv(0) as FontNameValidator;
			encrypted = true;
			PdfEncryptor encryptor = new PdfEncryptor();
			if (encryptDictionary.jkr(LanvoDex.Actions.PdfNamedAction.b("", 1)))
			{
				encryptor.amqg((encryptDictionary.jkg(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfBoolean).zcw());
			}
			encryptor.amqy(encryptDictionary);
			// A wrong password throws PdfDocumentException, and the whole constructor fails.
			if (!encryptor.amqg(openPassword, firstId))
			{
				throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
			encryptDictionary.jkm(false);
			LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
			// The encryptor is shared by the new security object and the cross table.
			security.Encryptor = encryptor;
			this.cmt(security);
			CrossTable.aerw(encryptor);
			encryptor.amqw(encrypted);
		}
		return encrypted;
	}

	internal PdfDictionary GetPagesDictionary()
	{
		DocumentCatalog catalog = Catalog;
		PdfDictionary dictionary = CrossReferenceTable.aesd(catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 9))) as PdfDictionary;
		PdfArray entries = new PdfArray();
		if (dictionary != null && dictionary.jkr(LanvoDex.Actions.PdfNamedAction.b("", 9)))
		{
			entries = dictionary.jkg(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfArray;
		}
		// If the array read from the first dictionary is empty, the dictionary is taken from the
		// catalog again; the result can be null.
		if (catalog.jkr(LanvoDex.Actions.PdfNamedAction.b("", 9)) && entries.alcw() == 0)
		{
			dictionary = CrossReferenceTable.aesd(catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 9))) as PdfDictionary;
		}
		return dictionary;
	}

	private PdfDictionary GetNamesDictionary()
	{
		DocumentCatalog catalog = Catalog;
		// Resolves the catalog entry to a dictionary, or returns null when it is missing or of
		// another type.
		return CrossReferenceTable.aesd(catalog.jkg(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfDictionary;
	}

	private void WriteDocument(PdfStreamWriter writer)
	{
		writer.__n4e07408562bedb8b60ce05c1(this);
		// Page labels are rebuilt only when PageNumber was assigned.
		if (pageNumbersChanged)
		{
			BuildPageIndex();
		}
		CrossTable.aesg(writer);
		// After the cross table has written through the writer, an XrefWriter is installed with
		// cmt.
		XrefWriter xrefWriter = new XrefWriter(writer);
		this.cmt(xrefWriter);
	}

	private void WriteOriginal(PdfStreamWriter writer)
	{
		// The whole source is read with one Read call at an int length and handed to the writer,
		// so incremental output keeps the original bytes first.
		long length = sourceStream.Length;
		byte[] buffer = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(buffer, 0, (int)length);
		writer.aclb(buffer);
	}

	private Stream CopyWithoutTrailingZeros(Stream stream)
	{
		// Reads the whole stream from position 0, whatever its current position.
		byte[] data = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(data, 0, data.Length);
		int last = data.Length - 1;
		// Trailing zero bytes are dropped. Example: a 10-byte input ending in two zero bytes gives
		// an 8-byte copy.
		while (data[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		data = null;
		// The returned MemoryStream is left positioned at its end after the Write.
		MemoryStream copy = new MemoryStream();
		copy.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return copy;
	}
}
