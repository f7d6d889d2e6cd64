/// <summary>
/// Opens an existing PDF from a path, a byte array or a readable, seekable stream, and reads its
/// encryption, catalog, document information, header version and mark-info flag while it is being
/// constructed. After that it builds the form, bookmark, attachment, information and conformance
/// views lazily and caches each one in a field. Load fixes the reading order: the file structure
/// and cross-reference table come first, then security, then the catalog and the rest. Save either
/// appends changes after the original bytes or rewrites everything through a temporary
/// cross-reference table that is restored afterwards. Dispose closes the underlying stream only
/// when m_ownsStream is set, and only the path and byte-array constructors set it.
/// </summary>
internal class PdfFileDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
	/// <summary>
	/// Password tried by ReadSecurity, which treats null as an empty string; it has to be set
	/// before Load runs.
	/// </summary>
	private string m_openPassword;
	private System.IO.Stream m_stream;
	private bool m_isEncrypted;
	private LanvoDex.Widget.PdfFormWidget m_form;
	private LanvoDex.Bookmarks.PdfBookmarkCollection m_bookmarks;
	private bool m_ownsStream;
	private bool m_disposed;
	private LanvoDex.PdfDocumentInformation m_documentInformation;
	/// <summary>
	/// Buffer that SaveToFile saves into before it writes to m_stream; the stream constructors
	/// create it before checking their arguments.
	/// </summary>
	private System.IO.MemoryStream m_saveBuffer;
	private LanvoDex.Graphics.PdfColorSpace m_colorSpace;
	private LanvoDex.Attachments.PdfAttachmentCollection m_attachments;
	private string m_password;
	private LanvoDex.PdfPageNumber m_pageNumber;
	private LanvoDex.PdfPageNumberCollection m_pageNumbers;
	/// <summary>
	/// Set by the PageNumber setter; when true, WriteDocument rebuilds the page-label tree before
	/// writing.
	/// </summary>
	private bool m_hasPageNumbers;
	private bool m_isModified;
	private string m_fileName;
	/// <summary>
	/// Cache for ConformanceLevel. None counts as not yet detected, so detection runs again on
	/// every get while the value stays None.
	/// </summary>
	private LanvoDex.PdfConformanceLevel m_conformanceLevel;
	/// <summary>
	/// Version lookup table shared by all instances and filled on the first ReadVersion call.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, int> s_versionIndexes;

	/// <summary>
	/// The chained constructor loads from the stream that CreateStream opened, so ownership and the
	/// file name are recorded only after loading has finished. SaveToFile later writes back to
	/// m_fileName.
	/// </summary>
	public PdfFileDocument(string fileName) : this(CreateStream(fileName))
	{
		m_ownsStream = true;
		m_fileName = fileName;
	}
	/// <summary>
	/// The password goes to the chained constructor, which opens the document with it; it is stored
	/// in Password afterwards.
	/// </summary>
	public PdfFileDocument(string fileName, string password) : this(CreateStream(fileName), password)
	{
		m_ownsStream = true;
		Password = password;
		m_fileName = fileName;
	}
	public PdfFileDocument(byte[] data) : this(CreateStream(data))
	{
		m_ownsStream = true;
	}
	public PdfFileDocument(byte[] data, string password) : this(CreateStream(data), password)
	{
		Password = password;
		m_ownsStream = true;
	}
	/// <summary>
	/// The caller's stream is copied into memory by TrimTrailingZeros, which disposes the original,
	/// so the document reads only from the copy.
	/// </summary>
	public PdfFileDocument(System.IO.Stream stream)
	{
		m_saveBuffer = new System.IO.MemoryStream();
		if (stream == null)
		{
			throw new System.ArgumentNullException((LanvoDex.Actions.PdfNamedAction.b("\u0011\u0011#\u0003\t)\u0000 &\u0001$\u0013-'7", 19)));
		}
		System.IO.Stream trimmed = TrimTrailingZeros(stream);
		Load(trimmed);
	}
	/// <summary>
	/// Unlike the one-argument stream constructor, this one hands the stream to Load untrimmed, so
	/// the caller's stream must stay open. The password is stored before Load because ReadSecurity
	/// reads it there.
	/// </summary>
	public PdfFileDocument(System.IO.Stream stream, string password)
	{
		m_saveBuffer = new System.IO.MemoryStream();
		if (stream == null)
		{
			throw new System.ArgumentNullException((LanvoDex.Actions.PdfNamedAction.b("\u0011\u0011#\u0003\t)\u0000 &\u0001$\u0013-'7", 16)));
		}
		if (password == null)
		{
			throw new System.ArgumentNullException((LanvoDex.Actions.PdfNamedAction.b("\u0011\u0011#\u0003\t)\u0000 &\u0001$\u0013-'7", 16)));
		}
		m_openPassword = password;
		Load(stream);
	}
	/// <summary>
	/// Dispose(bool) does not look at its argument, so finalization still closes an owned stream.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}
	internal bool IsModified
	{
		get
		{
			return m_isModified;
		}
		set
		{
			m_isModified = value;
		}
	}
	/// <summary>
	/// Each set appends to m_pageNumbers, creating it on first use. BuildPages reads the entries by
	/// kid index, so the first value set labels the first kid of the page tree, and so on.
	/// </summary>
	public override LanvoDex.PdfPageNumber PageNumber
	{
		get
		{
			return m_pageNumber;
		}
		set
		{
			if (m_pageNumbers == null)
			{
				m_pageNumbers = new LanvoDex.PdfPageNumberCollection();
			}
			m_hasPageNumbers = true;
			m_pageNumbers.Add(value);
		}
	}
	internal string Password
	{
		get
		{
			return m_password;
		}
		set
		{
			m_password = value;
		}
	}
	/// <summary>
	/// Returns null while the catalog has no attachments dictionary and checks again on each get;
	/// CreateAttachments makes a collection unconditionally.
	/// </summary>
	public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
	{
		get
		{
			if (m_attachments == null)
			{
				PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
				if (attachmentsDictionary != null)
				{
					m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection(attachmentsDictionary, CrossTable);
					Catalog.a(m_attachments);
				}
			}
			return m_attachments;
		}
	}
	/// <summary>
	/// Only RGB, CMYK and GrayScale are kept; any other value is stored as RGB, and the getter also
	/// maps anything else to RGB.
	/// </summary>
	public override LanvoDex.Graphics.PdfColorSpace ColorSpace
	{
		get
		{
			if (m_colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB || m_colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK || m_colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale)
			{
				return m_colorSpace;
			}
			return LanvoDex.Graphics.PdfColorSpace.RGB;
		}
		set
		{
			if (value == LanvoDex.Graphics.PdfColorSpace.RGB || value == LanvoDex.Graphics.PdfColorSpace.CMYK || value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
			{
				m_colorSpace = value;
				return;
			}
			m_colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
		}
	}
	/// <summary>
	/// Returns null when the catalog has no form dictionary, in which case GetForm and AddFields
	/// call CreateForm. On first load it calls i() on every page of the form's owning document that
	/// is a PdfPageWidget.
	/// </summary>
	public override LanvoDex.Fields.PdfForm Form
	{
		get
		{
			if (m_form == null)
			{
				PdfDictionary formDictionary = GetFormDictionary();
				if (formDictionary != null)
				{
					m_form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
					Catalog.a(m_form);
					PdfFileDocument document = m_form.CrossTable.m() as PdfFileDocument;
					for (int i = 0; i < document.Pages.Count; i++)
					{
						LanvoDex.PdfPageWidget page = document.Pages[i] as LanvoDex.PdfPageWidget;
						if (page != null)
						{
							page.i();
						}
					}
				}
			}
			return m_form;
		}
	}
	/// <summary>
	/// Never returns null: if the catalog has the entry, the resolved dictionary is wrapped and h()
	/// is called on it; otherwise an empty collection is created.
	/// </summary>
	public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (m_bookmarks == null)
			{
				if (Catalog.g(LanvoDex.Actions.PdfNamedAction.b("", 8)))
				{
					PdfDictionary outlines = PdfCrossReference.c(Catalog.i(LanvoDex.Actions.PdfNamedAction.b("", 8))) as PdfDictionary;
					m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
					m_bookmarks.h();
				}
				else
				{
					m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
				}
			}
			return m_bookmarks;
		}
	}
	/// <summary>
	/// Detection has two stages. Output-intent dictionaries are matched by subtype, giving Pdf_A1B,
	/// or Pdf_X1A2001 when an information entry also matches. Then XMP metadata confirms or rejects
	/// Pdf_A1B.
	/// </summary>
	public override LanvoDex.PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (m_conformanceLevel != LanvoDex.PdfConformanceLevel.None)
			{
				return m_conformanceLevel;
			}
			PdfArray outputIntents = Catalog.i(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfArray;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.i(); i++)
				{
					// Array entries that are not dictionaries are skipped.
					PdfDictionary intent = outputIntents.c(i) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfNumber subtype = intent.i(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfNumber;
					if (subtype.f() == LanvoDex.Actions.PdfNamedAction.b("", 18))
					{
						m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.f() == LanvoDex.Actions.PdfNamedAction.b("", 18)
						&& DocumentInformation.Dictionary.g(LanvoDex.Actions.PdfNamedAction.b("", 18))
						&& (DocumentInformation.Dictionary.i(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfString).j() == LanvoDex.Actions.PdfNamedAction.b("", 18))
					{
						m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
			// Example: an output intent yields Pdf_A1B, but no XMP node carries the expected part
			// and conformance values, so found stays false and the result becomes None. A
			// Pdf_X1A2001 result skips this block and stands.
			if (outputIntents == null || m_conformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1B)
			{
				string partName = LanvoDex.Actions.PdfNamedAction.b("", 18);
				string conformanceName = LanvoDex.Actions.PdfNamedAction.b("", 18);
				System.Xml.XmlElement metadata = DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				// Only the grandchildren of the xmpmeta element are examined. A match can come
				// from a pair of attributes or from child elements with the same names, and the
				// first match ends both loops.
				foreach (System.Xml.XmlNode node in metadata.ChildNodes)
				{
					foreach (System.Xml.XmlNode child in node.ChildNodes)
					{
						System.Xml.XmlAttribute partAttribute = child.Attributes[partName];
						System.Xml.XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
						if (partAttribute != null && conformanceAttribute != null
							&& partAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 18)
							&& conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 18))
						{
							m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						if (child.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 18))
							&& child[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 18)
							&& child[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 18))
						{
							m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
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
					m_conformanceLevel = LanvoDex.PdfConformanceLevel.None;
				}
			}
			return m_conformanceLevel;
		}
	}
	/// <summary>
	/// ReadDocumentInformation may already have filled the cache during Load. Otherwise it is built
	/// from the trailer's information dictionary, falling back to the base implementation when the
	/// trailer has none.
	/// </summary>
	public override LanvoDex.PdfDocumentInformation DocumentInfo
	{
		get
		{
			if (m_documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.k();
				PdfDictionary info = PdfCrossReference.c(trailer.i(LanvoDex.Actions.PdfNamedAction.b("", 4))) as PdfDictionary;
				if (info == null)
				{
					m_documentInformation = base.DocumentInformation;
				}
				else
				{
					m_documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
				}
			}
			return m_documentInformation;
		}
	}
	internal override bool IsEncrypted
	{
		get
		{
			return m_isEncrypted;
		}
	}
	/// <summary>
	/// Throws for a null or missing path. A read-only file is opened for reading only. Any other
	/// file is opened read-write while still allowing other readers, so SaveToFile can write back;
	/// if that open raises an IOException, the file is opened read-only instead and SaveToFile then
	/// refuses to write.
	/// </summary>
	private static System.IO.Stream CreateStream(string fileName)
	{
		if (fileName == null)
		{
			throw new System.ArgumentNullException((LanvoDex.Actions.PdfNamedAction.b(".\t\u0004\u0014{\u0000\u0007| \u0003:", 17)));
		}
		if (!System.IO.File.Exists(fileName))
		{
			throw new System.ArgumentException((LanvoDex.Actions.PdfNamedAction.b(".\t\u0004\u0014{\u0000\u0007| \u0003:", 17)), (LanvoDex.Actions.PdfNamedAction.b(".\t\u0004\u0014{\u0000\u0007| \u0003:", 17)));
		}
		System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
		bool readOnly = !((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) == 0);
		if (readOnly)
		{
			return fileInfo.OpenRead();
		}
		System.IO.FileStream fileStream;
		try
		{
			fileStream = fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
		}
		catch (System.IO.IOException)
		{
			fileStream = fileInfo.OpenRead();
		}
		return fileStream;
	}
	/// <summary>
	/// The MemoryStream wraps the caller's array directly rather than a copy of it.
	/// </summary>
	private static System.IO.Stream CreateStream(byte[] data)
	{
		if (data == null)
		{
			throw new System.ArgumentNullException((LanvoDex.Actions.PdfNamedAction.b("\u0005\u0015%\u0001+\u0016,- YVW", 10)));
		}
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data);
		return memoryStream;
	}
	/// <summary>
	/// Requires m_stream to be writable and otherwise throws PdfException. The incremental branch
	/// passes writer.f() to writer.b and then appends via WriteDocument; the full branch passes 0
	/// and rewrites through Save.
	/// </summary>
	public void SaveToFile()
	{
		Save(m_saveBuffer);
		if (!m_stream.CanWrite)
		{
			throw new LanvoDex.Exceptions.PdfException((LanvoDex.Actions.PdfNamedAction.b("9=)\u0010<\u001d2+(\u001c2\u00010,)\u0010'9", 15)));
		}
		using (PdfWriter writer = new PdfWriter(m_stream))
		{
			if (FileStructure.IncrementalUpdate)
			{
				writer.b(writer.f());
				WriteDocument(writer);
			}
			else
			{
				writer.b(0L);
				Save(m_stream);
			}
			// Only path-constructed documents have m_fileName. The whole of m_stream, read from
			// position zero, is written over the start of that file. The length is cast to int, so
			// the content must fit in an int.
			if (!string.IsNullOrEmpty(m_fileName))
			{
				using (System.IO.Stream stream = new System.IO.FileStream(m_fileName, System.IO.FileMode.Open, System.IO.FileAccess.Write))
				{
					int length = (int)m_stream.Length;
					m_stream.Position = 0L;
					byte[] array = new byte[length];
					m_stream.Read(array, 0, length);
					stream.Write(array, 0, length);
					stream.Flush();
				}
			}
		}
	}
	/// <summary>
	/// Does nothing when a form already exists. Otherwise it stores a reference to the new form in
	/// the catalog and passes the form to Catalog.a.
	/// </summary>
	public void CreateForm()
	{
		if (m_form == null)
		{
			m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
			Catalog.b((LanvoDex.Actions.PdfNamedAction.b("9=)\u0010<\u001d2", 2)), (IPdfPrimitive)new PdfReference((IPdfWrapper)m_form));
			Catalog.a(m_form);
		}
	}
	/// <summary>
	/// Always replaces any existing attachments collection, whether or not one was loaded.
	/// </summary>
	public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
	{
		m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
		Catalog.h();
		Catalog.b().a(m_attachments);
		return m_attachments;
	}
	/// <summary>
	/// Replaces any existing bookmarks and stores a reference to the new collection in the catalog.
	/// </summary>
	public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
		Catalog.b((LanvoDex.Actions.PdfNamedAction.b("9=)\u0010<\u001d2", 10)), (IPdfPrimitive)new PdfReference((IPdfWrapper)m_bookmarks));
		return m_bookmarks;
	}
	public override void Save(System.IO.Stream stream)
	{
		using (PdfWriter writer = new PdfWriter(stream))
		{
			ag();
			// A full rewrite happens when security has been switched on or off relative to the
			// file, when the file was encrypted and Security.Encryptor.v() returns true, or when
			// incremental update is off. Example: an unencrypted file with Security.Enabled set
			// gives true != false, so it is rewritten.
			bool rewrite = Security.Enabled != m_isEncrypted
				|| (m_isEncrypted && Security.Encryptor.v())
				|| !FileStructure.IncrementalUpdate;
			if (!rewrite)
			{
				// Incremental path: the original bytes go out unchanged, and the new objects
				// follow them.
				WriteOriginalContent(writer);
				WriteDocument(writer);
				return;
			}
			PdfCrossReference crossTable = CrossTable;
			// A temporary cross-reference table built from the current one's values is used for
			// writing. The finally block restores the original so the document stays usable even
			// if writing throws.
			base.a(new PdfCrossReference(crossTable.i(), crossTable.h()));
			CrossTable.c((LanvoDex.PdfDocumentBase)this);
			try
			{
				WriteDocument(writer);
			}
			finally
			{
				base.a(crossTable);
			}
		}
	}
	/// <summary>
	/// A form is created only when there is at least one field. An empty list changes nothing, and
	/// each field is added together with the target page.
	/// </summary>
	internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields)
	{
		if (fields.Count > 0)
		{
			if (Form == null)
			{
				CreateForm();
			}
		}
		for (int i = 0; i < fields.Count; i++)
		{
			LanvoDex.Fields.PdfField field = fields[i];
			Form.Fields.a(field, page);
		}
	}
	internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArray> arrays)
	{
		LanvoDex.PdfPageBase result = Pages.a(document, page, arrays);
		return result;
	}
	/// <summary>
	/// Checks Form once and creates one if it is missing, so callers get the newly created form
	/// instead of null.
	/// </summary>
	internal override LanvoDex.Fields.PdfForm GetForm()
	{
		LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
		if (form == null)
		{
			CreateForm();
		}
		return Form;
	}
	/// <summary>
	/// Suppressing finalization after an explicit dispose stops the finalizer from running
	/// Dispose(false) later.
	/// </summary>
	public override void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}
	void System.IDisposable.Dispose()
	{
		Dispose();
	}
	/// <summary>
	/// The m_disposed flag makes repeated calls harmless. Cached references are dropped, but only
	/// an owned stream is closed.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (m_disposed)
		{
			return;
		}
		m_disposed = true;
		if (m_ownsStream)
		{
			m_stream.Close();
		}
		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}
	/// <summary>
	/// Sections are cleared and the base is closed before disposing, so the document cannot be
	/// saved afterwards.
	/// </summary>
	public override void Close(bool completely)
	{
		m_sections = null;
		base.Close(completely);
		Dispose();
	}
	/// <summary>
	/// The copy is shallow, so it shares the stream, catalog and cross table; disposing one copy
	/// closes an owned stream that the other still references.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}
	/// <summary>
	/// Rebuilds the page-label number tree. Each kid of the page-tree root contributes its starting
	/// page index and its label. Example: kids holding 3 and 2 pages give [0, label0, 3, label1].
	/// m_pageNumbers needs an entry for every kid, and null entries become a default PdfPageNumber.
	/// </summary>
	internal void BuildPages()
	{
		PdfDictionary labels = Catalog.i((LanvoDex.Actions.PdfNamedAction.b("\u0012\u000e,\u001b\u000b ", 5))) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.a((LanvoDex.Actions.PdfNamedAction.b("\u0012\u000e,\u001b\u000b ", 5)), (IPdfPrimitive)labels);
		}
		// A fresh array replaces any existing one, so earlier labels are discarded.
		PdfArray numbers = new PdfArray();
		labels.a((LanvoDex.Actions.PdfNamedAction.b("\u0012\u000e,\u001b\u000b ", 5)), (IPdfPrimitive)numbers);
		IPdfPrimitive pagesPrimitive = Catalog.i((LanvoDex.Actions.PdfNamedAction.b("\u0012\u000e,\u001b\u000b ", 5)));
		PdfDictionary pages = CrossTable.e(pagesPrimitive) as PdfDictionary;
		PdfArray kids = pages.i((LanvoDex.Actions.PdfNamedAction.b("\u0012\u000e,\u001b\u000b ", 5))) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.i(); i++)
		{
			LanvoDex.PdfPageNumber pageNumber = m_pageNumbers[i];
			if (pageNumber == null)
			{
				pageNumber = new LanvoDex.PdfPageNumber();
			}
			numbers.d((IPdfPrimitive)new PdfIntegerValue(pageIndex));
			PdfReference kidReference = kids.c(i) as PdfReference;
			PdfDictionary kid = CrossTable.e((IPdfPrimitive)kidReference) as PdfDictionary;
			PdfArray kidPages = kid.i((LanvoDex.Actions.PdfNamedAction.b("\u0012\u000e,\u001b\u000b ", 5))) as PdfArray;
			pageIndex += kidPages.i();
			numbers.d(((IPdfWrapper)pageNumber).a());
		}
	}
	/// <summary>
	/// The stream must be readable and seekable. Security is read before the catalog so the
	/// encryptor reaches the cross-reference table before the catalog and information dictionaries
	/// are read.
	/// </summary>
	private void Load(System.IO.Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new System.ArgumentException((LanvoDex.Actions.PdfNamedAction.b("?\u0011'\u001f4\u000b\u00123!'\u0003(", 16)), (LanvoDex.Actions.PdfNamedAction.b("?\u0011'\u001f4\u000b\u00123!'\u0003(", 16)));
		}
		m_stream = stream;
		PdfFileStructure fileStructure = new PdfFileStructure();
		base.a(fileStructure);
		m_sections = new LanvoDex.PdfSectionCollection(this);
		PdfCrossReference crossTable = new PdfCrossReference(stream);
		crossTable.c((LanvoDex.PdfDocumentBase)this);
		base.a(crossTable);
		m_isEncrypted = ReadSecurity();
		base.a(ReadCatalog());
		ReadDocumentInformation();
		ReadVersion();
		ReadMarkInfo();
	}
	/// <summary>
	/// Leaves TaggedPdf unchanged when the mark-info dictionary or its flag is missing.
	/// </summary>
	private void ReadMarkInfo()
	{
		PdfDictionary markInfo = CrossTable.j().i((LanvoDex.Actions.PdfNamedAction.b("=>\n\u001d}", 0))) as PdfDictionary;
		if (markInfo == null)
		{
			return;
		}
		if (!markInfo.g((LanvoDex.Actions.PdfNamedAction.b("=>\n\u001d}", 0))))
		{
			return;
		}
		PdfBooleanValue marked = markInfo.i((LanvoDex.Actions.PdfNamedAction.b("=>\n\u001d}", 0))) as PdfBooleanValue;
		FileStructure.TaggedPdf = marked.d();
	}
	/// <summary>
	/// Reads from the start of m_stream. The first line must begin with the expected prefix, and
	/// the second line is looked up in the version table; anything unrecognised leaves the version
	/// as it was.
	/// </summary>
	private void ReadVersion()
	{
		PdfReader reader = new PdfReader(m_stream);
		reader.a(0L);
		string text = reader.c();
		if (!text.StartsWith((LanvoDex.Actions.PdfNamedAction.b("^VJEXT``PJOS", 5))))
		{
			return;
		}
		text = reader.c();
		if (text == null)
		{
			return;
		}
		if (s_versionIndexes == null)
		{
			// The capacity of 7 matches the seven entries added below; indexes 0 to 6 feed the
			// switch.
			System.Collections.Generic.Dictionary<string, int> versions = new System.Collections.Generic.Dictionary<string, int>(7);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 0);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 1);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 2);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 3);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 4);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 5);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 6);
			s_versionIndexes = versions;
		}
		int index;
		if (!s_versionIndexes.TryGetValue(text, out index))
		{
			return;
		}
		switch (index)
		{
			case 0:
				FileStructure.Version = LanvoDex.PdfVersion.Version1_4;
				break;
			case 1:
				FileStructure.Version = LanvoDex.PdfVersion.Version1_0;
				break;
			case 2:
				FileStructure.Version = LanvoDex.PdfVersion.Version1_1;
				break;
			case 3:
				FileStructure.Version = LanvoDex.PdfVersion.Version1_2;
				// Only this version also turns off incremental update, which makes Save rewrite
				// the whole file and SaveToFile take the full branch.
				FileStructure.IncrementalUpdate = false;
				break;
			case 4:
				FileStructure.Version = LanvoDex.PdfVersion.Version1_3;
				break;
			case 5:
				FileStructure.Version = LanvoDex.PdfVersion.Version1_5;
				break;
			case 6:
				FileStructure.Version = LanvoDex.PdfVersion.Version1_6;
				break;
		}
	}
	/// <summary>
	/// The catalog wraps the dictionary that CrossTable.j() returns, and the pair is registered
	/// with PdfObjects before the modification check runs.
	/// </summary>
	private PdfCatalog ReadCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.j());
		PdfObjects.a((IPdfPrimitive)CrossTable.j(), (IPdfPrimitive)catalog);
		CheckForModification(catalog);
		return catalog;
	}
	/// <summary>
	/// The entry may be a reference or a direct dictionary. IsModified is set if either of the two
	/// keys is present; a missing entry or a non-dictionary leaves the flag unchanged.
	/// </summary>
	private void CheckForModification(PdfDictionary catalog)
	{
		if (!catalog.g((LanvoDex.Actions.PdfNamedAction.b(" 7=$.", 1))))
		{
			return;
		}
		PdfDictionary dictionary;
		if (catalog.i((LanvoDex.Actions.PdfNamedAction.b(" 7=$.", 1))) is PdfReference)
		{
			PdfReference reference = catalog.i((LanvoDex.Actions.PdfNamedAction.b(" 7=$.", 1))) as PdfReference;
			dictionary = reference.f() as PdfDictionary;
		}
		else
		{
			dictionary = catalog.i((LanvoDex.Actions.PdfNamedAction.b(" 7=$.", 1))) as PdfDictionary;
		}
		if (dictionary == null)
		{
			return;
		}
		if (dictionary.g((LanvoDex.Actions.PdfNamedAction.b(" 7=$.", 1))) || dictionary.g((LanvoDex.Actions.PdfNamedAction.b(" 7=$.", 1))))
		{
			IsModified = true;
		}
	}
	/// <summary>
	/// Only encrypted documents with XMP metadata are affected. Each information entry that exists
	/// is overwritten with the matching XMP value when that value is non-empty and differs; the two
	/// dates are formatted with a fixed pattern. Without an information dictionary,
	/// m_documentInformation stays null until DocumentInfo fills it.
	/// </summary>
	private void ReadDocumentInformation()
	{
		PdfDictionary info = PdfCrossReference.c(CrossTable.k().i((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)))) as PdfDictionary;
		if (info != null && m_isEncrypted && Catalog.j() != null)
		{
			LanvoDex.Xmp.XmpMetadata xmpMetadata = Catalog.j();
			if (info.g((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)))
				&& xmpMetadata.PDFSchema != null
				&& xmpMetadata.PDFSchema.f() != string.Empty
				&& xmpMetadata.PDFSchema.f() != (info.i((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7))) as PdfString).j())
			{
				info.a((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)), (IPdfPrimitive)new PdfString(xmpMetadata.PDFSchema.f()));
			}
			if (info.g((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)))
				&& xmpMetadata.DublinCoreSchema.n().e() != null
				&& xmpMetadata.DublinCoreSchema.n().e()[0] != string.Empty
				&& xmpMetadata.DublinCoreSchema.n().e()[0] != (info.i((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7))) as PdfString).j())
			{
				info.a((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)), (IPdfPrimitive)new PdfString(xmpMetadata.DublinCoreSchema.n().e()[0]));
			}
			if (info.g((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)))
				&& xmpMetadata.DublinCoreSchema != null
				&& xmpMetadata.DublinCoreSchema.c().a() != string.Empty
				&& xmpMetadata.DublinCoreSchema.c().a() != (info.i((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7))) as PdfString).j())
			{
				info.a((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)), (IPdfPrimitive)new PdfString(xmpMetadata.DublinCoreSchema.c().a()));
			}
			if (info.g((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)))
				&& xmpMetadata.BasicSchema != null
				&& xmpMetadata.BasicSchema.m() != string.Empty
				&& xmpMetadata.BasicSchema.m() != (info.i((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7))) as PdfString).j())
			{
				info.a((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)), (IPdfPrimitive)new PdfString(xmpMetadata.BasicSchema.m()));
			}
			if (info.g((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)))
				&& xmpMetadata.BasicSchema != null
				&& xmpMetadata.BasicSchema.f().ToString() != string.Empty
				&& xmpMetadata.BasicSchema.f().ToString() != (info.i((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7))) as PdfString).j())
			{
				System.DateTime createDate = xmpMetadata.BasicSchema.f();
				info.a((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)), (IPdfPrimitive)new PdfString(createDate.ToString((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)))));
			}
			if (info.g((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)))
				&& xmpMetadata.BasicSchema != null
				&& xmpMetadata.BasicSchema.l().ToString() != string.Empty
				&& xmpMetadata.BasicSchema.l().ToString() != (info.i((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7))) as PdfString).j())
			{
				System.DateTime dateTime = xmpMetadata.BasicSchema.l();
				info.a((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)), (IPdfPrimitive)new PdfString(dateTime.ToString((LanvoDex.Actions.PdfNamedAction.b("?$(+.\r'.,", 7)))));
			}
		}
		if (info != null)
		{
			m_documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
			PdfObjects.a((IPdfPrimitive)info, ((IPdfWrapper)m_documentInformation).a());
		}
	}
	/// <summary>
	/// Returns false when there is no encrypt dictionary or when its flag is false. Otherwise the
	/// trailer must carry a document ID, and the first element of the ID array is checked together
	/// with the password.
	/// </summary>
	private bool ReadSecurity()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.k();
		PdfDictionary encryptDictionary = CrossTable.h();
		bool encryptionEnabled = true;
		if (encryptDictionary != null && encryptDictionary.g((LanvoDex.Actions.PdfNamedAction.b(" $6\u0017x\u000f0;", 7))))
		{
			PdfBooleanValue enabled = encryptDictionary.i((LanvoDex.Actions.PdfNamedAction.b(" $6\u0017x\u000f0;", 7))) as PdfBooleanValue;
			encryptionEnabled = enabled.d();
		}
		if (encryptDictionary == null || !encryptionEnabled)
		{
			return encrypted;
		}
		if (m_openPassword == null)
		{
			m_openPassword = string.Empty;
		}
		IPdfPrimitive documentId = trailer.i((LanvoDex.Actions.PdfNamedAction.b(" $6\u0017x\u000f0;", 7)));
		if (documentId == null)
		{
			throw new LanvoDex.Exceptions.PdfDocumentException((LanvoDex.Actions.PdfNamedAction.b("AGH[#\u001b\u0002TBf]Yz+5\u0003Wf%\u00122\u001c<BL>\"[0Pq", 7)));
		}
		PdfArray idArray = documentId as PdfArray;
		PdfString firstId = idArray.c(0) as PdfString;
		encrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		encryptor.b(encryptDictionary);
		// A failed password check closes the document before throwing.
		if (!encryptor.a(m_openPassword, firstId))
		{
			Close(true);
			throw new LanvoDex.Exceptions.PdfDocumentException((LanvoDex.Actions.PdfNamedAction.b("AGH[#\u001b\u0002TBf]Yz+5\u0003Wf%\u00122\u001c<BL>\"[0Pq", 7)));
		}
		// On success the encryptor is attached both to a new security object and to the
		// cross-reference table.
		encryptDictionary.d(false);
		LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
		security.Encryptor = encryptor;
		base.a(security);
		CrossTable.a(encryptor);
		return encrypted;
	}
	/// <summary>
	/// Returns null when the catalog entry is missing or does not resolve to a dictionary.
	/// </summary>
	private PdfDictionary GetFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary result = PdfCrossReference.c(catalog.i((LanvoDex.Actions.PdfNamedAction.b("5,*:1/2&", 0)))) as PdfDictionary;
		return result;
	}
	private PdfDictionary GetAttachmentsDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary result = PdfCrossReference.c(catalog.i((LanvoDex.Actions.PdfNamedAction.b("5,*:1/2&", 9)))) as PdfDictionary;
		return result;
	}
	/// <summary>
	/// BuildPages runs before the cross table is written so the new label objects are included. An
	/// incremental writer is then installed through base.a.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.a((LanvoDex.PdfDocumentBase)this);
		if (m_hasPageNumbers)
		{
			BuildPages();
		}
		CrossTable.f(writer);
		PdfIncrementalWriter incrementalWriter = new PdfIncrementalWriter(writer);
		base.a(incrementalWriter);
	}
	/// <summary>
	/// Copies the entire original stream into the writer, so any appended update follows the
	/// untouched original bytes. The length is cast to int for the read.
	/// </summary>
	private void WriteOriginalContent(PdfWriter writer)
	{
		long length = m_stream.Length;
		byte[] array = new byte[length];
		m_stream.Position = 0L;
		m_stream.Read(array, 0, (int)length);
		writer.a(array);
	}
	/// <summary>
	/// Reads the whole stream, drops trailing zero bytes, copies the rest into a new MemoryStream
	/// and disposes the input. Example: content ending in "F", 0, 0 becomes two bytes shorter.
	/// </summary>
	private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, array.Length);
		int last = array.Length - 1;
		while (array[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		System.Array.Copy(array, trimmed, last + 1);
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		memoryStream.Write(trimmed, 0, trimmed.Length);
		stream.Dispose();
		return memoryStream;
	}
}
