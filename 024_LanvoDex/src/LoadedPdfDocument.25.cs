/*
 * Opens an existing PDF from a file path, byte array or seekable stream and reads it through an
 * ObjectResolver. Security is set up when the trailer has an encryption dictionary, and then the
 * catalog is built. After that the document information, version and tagged flag are read. The
 * attachments, form, bookmarks, document information and conformance level are each built on first
 * access and cached in fields. Save either appends an update after a full copy of the original
 * bytes or rewrites the whole document through a temporary resolver. SaveToFile writes back into
 * the source stream, and into the source file when one is known.
 */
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
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal class LoadedPdfDocument : PdfDocumentBase, System.IDisposable
{
	private string m_password;

	private Stream m_stream;

	private bool m_encrypted;

	private PdfFormWidget m_form;

	private PdfBookmarkCollection m_bookmarks;

	/// <summary>
	/// Set only by the file-name and byte-array constructors, where this class created the stream
	/// itself; Dispose closes m_stream only when this is true.
	/// </summary>
	private bool m_ownsStream;

	private bool m_disposed;

	private PdfDocumentInformation m_documentInformation;

	/// <summary>
	/// Created by both Stream constructors, which the file-name and byte-array constructors chain
	/// to; SaveToFile runs a full Save into it before writing to the source stream.
	/// </summary>
	private MemoryStream m_saveBuffer;

	private PdfColorSpace m_colorSpace;

	private PdfAttachmentCollection m_attachments;

	private string m_filePath;

	private PdfPageNumber m_pageNumber;

	/// <summary>
	/// Filled in assignment order by the PageNumber setter; RebuildPageTree reads entry i as the
	/// label for the i-th kid of the root page node.
	/// </summary>
	private PdfPageNumberCollection m_pageNumbers;

	/// <summary>
	/// Set by the PageNumber setter; WriteDocument checks it to decide whether the page labels are
	/// rebuilt before the cross table is written.
	/// </summary>
	private bool m_pageNumbersChanged;

	private bool m_initialized;

	private string m_fileName;

	/// <summary>
	/// None means the level is not known yet, so the ConformanceLevel getter repeats its scan on
	/// every read until it finds something else.
	/// </summary>
	private PdfConformanceLevel m_conformanceLevel;

	internal bool IsInitialized
	{
		get
		{
			return m_initialized;
		}
		set
		{
			m_initialized = value;
		}
	}

	public override PdfPageNumber PageNumber
	{
		get
		{
			return m_pageNumber;
		}
		// Each assignment appends a label rather than replacing one, so the third assignment
		// labels the third page-tree kid.
		set
		{
			if (m_pageNumbers == null)
			{
				m_pageNumbers = new PdfPageNumberCollection();
			}
			m_pageNumbersChanged = true;
			m_pageNumbers.Add(value);
		}
	}

	internal string FilePath
	{
		get
		{
			return m_filePath;
		}
		set
		{
			m_filePath = value;
		}
	}

	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// The collection stays null while the catalog has no names dictionary, so every access
			// retries until one appears.
			if (m_attachments == null)
			{
				DictionaryNode names = GetNamesDictionary();
				if (names != null)
				{
					m_attachments = new PdfAttachmentCollection(names, CrossTable);
					Catalog.ᜀ(m_attachments);
				}
			}
			return m_attachments;
		}
	}

	public override PdfColorSpace ColorSpace
	{
		get
		{
			// Only RGB, CMYK and GrayScale are kept; any other stored or assigned value is
			// reported and stored as RGB.
			if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
			{
				return m_colorSpace;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
			{
				m_colorSpace = value;
				return;
			}
			m_colorSpace = PdfColorSpace.RGB;
		}
	}

	public override PdfForm Form
	{
		get
		{
			// Returns null when the catalog has no form dictionary; AddFields and GetForm call
			// CreateFormWidget in that case.
			if (m_form == null)
			{
				DictionaryNode formDictionary = GetFormDictionary();
				if (formDictionary != null)
				{
					m_form = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.ᜀ(m_form);
					// When the flag is clear, every page of the document that owns the form's
					// cross table is visited, and only pages that are PdfPageWidget instances are
					// acted on.
					if (!PdfPageBase.jg)
					{
						for (int i = 0; i < (m_form.CrossTable.ᜌ() as LoadedPdfDocument).Pages.Count; i++)
						{
							if ((m_form.CrossTable.ᜌ() as LoadedPdfDocument).Pages[i] is PdfPageWidget)
							{
								((m_form.CrossTable.ᜌ() as LoadedPdfDocument).Pages[i] as PdfPageWidget).ᜎ();
							}
						}
					}
				}
			}
			return m_form;
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (m_bookmarks == null)
			{
				// When the catalog holds the entry, the resolved dictionary is wrapped and the
				// existing bookmarks are loaded. Otherwise CreateBookmarkCollection also writes a
				// reference to the new collection into the catalog.
				if (Catalog.ᜆ(PdfNamedAction.b("", 16)))
				{
					DictionaryNode outlines = ObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 16))) as DictionaryNode;
					m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
					m_bookmarks.ᜇ();
				}
				else
				{
					m_bookmarks = CreateBookmarkCollection();
				}
			}
			return m_bookmarks;
		}
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// The first pass walks the output-intent array, skips entries that are not
			// dictionaries, and stops at the first entry whose subtype or Trapped value selects a
			// level.
			if (m_conformanceLevel == PdfConformanceLevel.None)
			{
				ArrayNode outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 1)) as ArrayNode;
				if (outputIntents != null)
				{
					for (int i = 0; i < outputIntents.ᜈ(); i++)
					{
						DictionaryNode intent = outputIntents.ᜂ(i) as DictionaryNode;
						if (intent == null)
						{
							continue;
						}
						NameNode subtype = intent.ᜈ(PdfNamedAction.b("", 1)) as NameNode;
						if (subtype.ᜅ() == "tag")
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							break;
						}
						if (subtype.ᜅ() == PdfNamedAction.b("", 1) && DocumentInformation.Dictionary.ᜆ("Trapped"))
						{
							StringNode trapped = DocumentInformation.Dictionary.ᜈ("Trapped") as StringNode;
							if (trapped.ᜋ() == "True")
							{
								m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
								break;
							}
						}
					}
				}
				// The XMP pass runs when there is no output-intent array or the first pass chose
				// Pdf_A1B. A Pdf_A1B result is therefore kept only when the XMP scan also finds
				// it; otherwise the level is reset to None. A Pdf_X1A2001 result from the first
				// pass skips this check.
				if (outputIntents == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
				{
					string text = ("Conformance");
					string text2 = ("Part");
					XmlElement xmp = DocumentInformation.XmpMetadata.Xmpmeta;
					bool flag = false;
					// Walks two levels of XMP children and looks for Conformance and Part, first
					// as attributes and then as child elements; the first match ends both loops.
					foreach (XmlNode description in xmp.ChildNodes)
					{
						foreach (XmlNode xmlNode in description.ChildNodes)
						{
							XmlAttribute xmlAttribute = xmlNode.Attributes[text];
							XmlAttribute xmlAttribute2 = xmlNode.Attributes[text2];
							if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == "tag" && xmlAttribute2.Value == "tag")
							{
								m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
								flag = true;
								break;
							}
							if (xmlNode.InnerXml.Contains(PdfNamedAction.b("", 1)) && xmlNode[text].InnerText == PdfNamedAction.b("", 1) && xmlNode[text2].InnerText == PdfNamedAction.b("", 1))
							{
								m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
								flag = true;
								break;
							}
						}
						if (flag)
						{
							break;
						}
					}
					if (flag)
					{
						return m_conformanceLevel;
					}
					m_conformanceLevel = PdfConformanceLevel.None;
				}
			}
			return m_conformanceLevel;
		}
	}

	/// <summary>
	/// The stream opened here belongs to this instance, and the file name lets SaveToFile copy the
	/// saved bytes back into the file.
	/// </summary>
	public LoadedPdfDocument(string fileName) : this(OpenFile(fileName))
	{
		m_ownsStream = true;
		m_fileName = fileName;
	}

	public LoadedPdfDocument(string fileName, string password) : this(OpenFile(fileName), password)
	{
		m_ownsStream = true;
		FilePath = password;
		m_fileName = fileName;
	}

	/// <summary>
	/// The array is wrapped in a MemoryStream that this instance owns and closes on Dispose.
	/// </summary>
	public LoadedPdfDocument(byte[] data) : this(OpenBytes(data))
	{
		m_ownsStream = true;
	}

	public LoadedPdfDocument(byte[] data, string password) : this(OpenBytes(data), password)
	{
		FilePath = password;
		m_ownsStream = true;
	}

	/// <summary>
	/// The save buffer is created before the null check. Loading reads from a trimmed copy of the
	/// input, and the caller's stream is disposed during trimming.
	/// </summary>
	public LoadedPdfDocument(Stream stream)
	{
		m_saveBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("input");
		}
		Stream a = TrimTrailingZeros(stream);
		Load(a);
	}

	/// <summary>
	/// The password is stored before Load because InitializeSecurity reads m_password. This path
	/// loads the caller's stream directly, without trimming.
	/// </summary>
	public LoadedPdfDocument(Stream stream, string password)
	{
		m_saveBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("input");
		}
		if (password == null)
		{
			throw new ArgumentNullException("password");
		}
		m_password = password;
		Load(stream);
	}

	/// <summary>
	/// Dispose(bool) does not branch on its flag, so finalization does the same work as an explicit
	/// Dispose, including closing an owned stream.
	/// </summary>
	~LoadedPdfDocument()
	{
		Dispose(false);
	}

	/// <summary>
	/// Read-only files are opened for reading only. Other files are opened read-write with shared
	/// read, falling back to read-only on IOException. A read-only stream later makes SaveToFile
	/// throw.
	/// </summary>
	private static Stream OpenFile(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		if (!File.Exists(fileName))
		{
			throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
		}
		FileInfo fileInfo = new FileInfo(fileName);
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (flag)
		{
			return fileInfo.OpenRead();
		}
		try
		{
			return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, System.IO.FileShare.Read);
		}
		catch (System.IO.IOException)
		{
			return fileInfo.OpenRead();
		}
	}

	private static Stream OpenBytes(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		return new MemoryStream(data);
	}

	/// <summary>
	/// The full Save into m_saveBuffer runs first. The source stream then receives either an
	/// incremental update written by WriteDocument or a complete second Save.
	/// </summary>
	public void SaveToFile()
	{
		Save(m_saveBuffer);
		if (m_stream.CanWrite)
		{
			using (DocumentWriter writer = new DocumentWriter(m_stream))
			{
				if (FileStructure.IncrementalUpdate)
				{
					writer.ᜁ(writer.ᜅ());
					WriteDocument(writer);
				}
				else
				{
					writer.ᜁ(0L);
					Save(m_stream);
				}
				// This applies only to the file-name constructors. The whole source stream is
				// copied from offset 0 into the file, and the length is cast to int, so a stream
				// longer than int.MaxValue bytes does not fit.
				if (!string.IsNullOrEmpty(m_fileName))
				{
					using (FileStream fileStream = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
					{
						int num = (int)m_stream.Length;
						m_stream.Position = 0L;
						byte[] array = new byte[num];
						m_stream.Read(array, 0, num);
						fileStream.Write(array, 0, num);
						fileStream.Flush();
					}
				}
			}
			return;
		}
		throw new LanvoDex.Exceptions.PdfException("Document source stream is readonly. Use another constructor.");
	}

	/// <summary>
	/// Does nothing when a form already exists; otherwise the new form is put into the catalog as
	/// an object reference.
	/// </summary>
	public void CreateFormWidget()
	{
		if (m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(PdfNamedAction.b("", 3), (IPdfPrimitive)new ObjectReference((IPdfWrapper)m_form));
			Catalog.ᜀ(m_form);
		}
	}

	public PdfAttachmentCollection CreateAttachmentCollection()
	{
		// Replaces any existing collection without checking for one.
		m_attachments = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(m_attachments);
		return m_attachments;
	}

	public PdfBookmarkCollection CreateBookmarkCollection()
	{
		// Replaces the cached collection and stores a reference to it in the catalog, so a later
		// Bookmarks read returns this instance.
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.ᜁ(PdfNamedAction.b("", 10), (IPdfPrimitive)new ObjectReference((IPdfWrapper)m_bookmarks));
		return m_bookmarks;
	}

	public override void Save(Stream stream)
	{
		using (DocumentWriter writer = new DocumentWriter(stream))
		{
			ᜢ();
			// The appending path needs three things: the security setting unchanged since loading,
			// the encrypted-and-encryptor case not applying, and incremental update enabled. In
			// every other case the whole document is rewritten.
			if (Security.Enabled == m_encrypted && !(m_encrypted && Security.Encryptor.bti()) && FileStructure.IncrementalUpdate)
			{
				CopyOriginalContent(writer);
				WriteDocument(writer);
				return;
			}
			// The full rewrite goes through a new resolver built from the current one. The finally
			// block restores the original resolver even if writing throws, so the loaded document
			// stays usable.
			ObjectResolver previousResolver = CrossTable;
			base.ᜀ(new ObjectResolver(previousResolver.ᜈ(), previousResolver.ᜇ()));
			CrossTable.ᜂ((PdfDocumentBase)this);
			try
			{
				WriteDocument(writer);
			}
			finally
			{
				base.ᜀ(previousResolver);
			}
		}
	}

	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, System.Collections.Generic.List<PdfField> fields)
	{
		// A form is created only when there is at least one field to add; each field is then added
		// against the given page.
		if (fields.Count > 0 && Form == null)
		{
			CreateFormWidget();
		}
		int i = 0;
		for (int count = fields.Count; i < count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.ᜀ(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ArrayNode> annotations)
	{
		return Pages.ᜀ(document, page, annotations);
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// The info dictionary comes from the trailer entry; when it is missing or not a
			// dictionary, the base class's information object is used. SynchronizeXmpMetadata may
			// already have filled this cache during Load.
			if (m_documentInformation == null)
			{
				DictionaryNode trailer = CrossTable.ᜊ();
				DictionaryNode info = ObjectResolver.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 3))) as DictionaryNode;
				if (info != null)
				{
					m_documentInformation = new PdfDocumentInformation(info, Catalog);
				}
				else
				{
					m_documentInformation = base.DocumentInformation;
				}
			}
			return m_documentInformation;
		}
	}

	internal override PdfForm GetForm()
	{
		// After CreateFormWidget, m_form is set, so this method never returns null, unlike the
		// Form getter.
		PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
		if (pdfFormWidget == null)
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
		Dispose();
	}

	private void Dispose(bool disposing)
	{
		// Repeated calls return at once. For the Stream constructors m_ownsStream stays false, so
		// m_stream is only dropped here, not closed.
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

	public override void Close(bool completely)
	{
		// Sections are cleared before the base close runs, and Dispose then releases the stream
		// and cached wrappers.
		m_sections = null;
		base.Close(completely);
		Dispose();
	}

	public override object Clone()
	{
		// This is a shallow copy, so the clone shares the stream, resolver and cached wrappers.
		// Disposing either object closes an owned stream for both.
		return MemberwiseClone();
	}

	/// <summary>
	/// Rebuilds the page-label number array from scratch. Each root kid adds a pair made of its
	/// starting page index and its label. Example: kids holding 3 and 2 entries produce [0, label0,
	/// 3, label1]. Labels missing from m_pageNumbers fall back to a default PdfPageNumber.
	/// </summary>
	internal void RebuildPageTree()
	{
		DictionaryNode pageLabels = Catalog.ᜈ(PdfNamedAction.b("", 11)) as DictionaryNode;
		if (pageLabels == null)
		{
			pageLabels = new DictionaryNode();
			Catalog.ᜀ(PdfNamedAction.b("", 11), (IPdfPrimitive)pageLabels);
		}
		ArrayNode numbers = new ArrayNode();
		pageLabels.ᜀ(PdfNamedAction.b("", 11), (IPdfPrimitive)numbers);
		IPdfPrimitive pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 11));
		DictionaryNode pages = CrossTable.ᜄ(pagesEntry) as DictionaryNode;
		ArrayNode kids = pages.ᜈ(PdfNamedAction.b("", 11)) as ArrayNode;
		int pageIndex = 0;
		for (int i = 0; i < kids.ᜈ(); i++)
		{
			PdfPageNumber pageNumber = m_pageNumbers[i];
			if (pageNumber == null)
			{
				pageNumber = new PdfPageNumber();
			}
			numbers.ᜃ((IPdfPrimitive)new IntegerNode(pageIndex));
			ObjectReference kidReference = kids.ᜂ(i) as ObjectReference;
			DictionaryNode kid = CrossTable.ᜄ((IPdfPrimitive)kidReference) as DictionaryNode;
			ArrayNode kidPages = kid.ᜈ(PdfNamedAction.b("", 11)) as ArrayNode;
			// The running index grows by the number of entries in each kid's own array, so every
			// kid must resolve to a dictionary that holds that array.
			pageIndex += kidPages.ᜈ();
			numbers.ᜃ(((IPdfWrapper)pageNumber).ᜀ());
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return m_encrypted;
		}
	}

	/// <summary>
	/// The order matters: the resolver must exist before InitializeSecurity reads the trailer, and
	/// security is set up before CreateCatalog. SynchronizeXmpMetadata reads both m_encrypted and
	/// Catalog, so it runs after them. A stream that is not both readable and seekable is rejected.
	/// </summary>
	private void Load(Stream stream)
	{
		if (stream.CanRead && stream.CanSeek)
		{
			m_stream = stream;
			TrailerInfo trailerInfo = new TrailerInfo();
			base.ᜀ(trailerInfo);
			m_sections = new PdfSectionCollection(this);
			ObjectResolver resolver = new ObjectResolver(stream);
			resolver.ᜂ((PdfDocumentBase)this);
			base.ᜀ(resolver);
			m_encrypted = InitializeSecurity();
			base.ᜀ(CreateCatalog());
			SynchronizeXmpMetadata();
			ReadVersion();
			ReadTaggedFlag();
			return;
		}
		throw new ArgumentException("Document source stream is in invalid state", string.Empty);
	}

	private void ReadTaggedFlag()
	{
		DictionaryNode markInfo = CrossTable.ᜉ().ᜈ(PdfNamedAction.b("", 0)) as DictionaryNode;
		// FileStructure.TaggedPdf is changed only when the mark-info dictionary exists and holds
		// the entry; otherwise it keeps its current value.
		if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 0)))
		{
			BooleanNode marked = markInfo.ᜈ(PdfNamedAction.b("", 0)) as BooleanNode;
			FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	private void ReadVersion()
	{
		// Reads the first token at offset 0. Only a header starting with "%PDF-1." leads on to the
		// next token, which is looked up in a static table built once and shared by all instances.
		TokenReader reader = new TokenReader(m_stream);
		reader.ᜀ(0L);
		string text = reader.ᜂ();
		if (!text.StartsWith("%PDF-1."))
		{
			return;
		}
		text = reader.ᜂ();
		if (text == null)
		{
			return;
		}
		if (VersionLookup.versionByName == null)
		{
			Dictionary<string, int> versions = new Dictionary<string, int>(7);
			versions.Add(PdfNamedAction.b("", 14), 0);
			versions.Add(PdfNamedAction.b("", 14), 1);
			versions.Add(PdfNamedAction.b("", 14), 2);
			versions.Add(PdfNamedAction.b("", 14), 3);
			versions.Add(PdfNamedAction.b("", 14), 4);
			versions.Add(PdfNamedAction.b("", 14), 5);
			versions.Add(PdfNamedAction.b("", 14), 6);
			VersionLookup.versionByName = versions;
		}
		int value;
		// Each table code maps to one PdfVersion, and code 3 also turns incremental update off.
		// Tokens not in the table leave the version unchanged.
		if (VersionLookup.versionByName.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				FileStructure.Version = PdfVersion.Version1_4;
				return;
			case 1:
				FileStructure.Version = PdfVersion.Version1_0;
				return;
			case 2:
				FileStructure.Version = PdfVersion.Version1_1;
				return;
			case 3:
				FileStructure.Version = PdfVersion.Version1_2;
				FileStructure.IncrementalUpdate = false;
				return;
			case 4:
				FileStructure.Version = PdfVersion.Version1_3;
				return;
			case 5:
				FileStructure.Version = PdfVersion.Version1_5;
				return;
			case 6:
				FileStructure.Version = PdfVersion.Version1_6;
				break;
			}
		}
	}

	private PdfCatalog CreateCatalog()
	{
		// The catalog wrapper is registered against the trailer's catalog dictionary before the
		// catalog is inspected.
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜉ());
		PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜉ(), (IPdfPrimitive)catalog);
		DictionaryNode catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			InspectCatalog(catalogDictionary);
		}
		return catalog;
	}

	/// <summary>
	/// The catalog entry checked here is the same one GetFormDictionary resolves. It may be an
	/// indirect reference or a direct dictionary, and in both cases IsInitialized is set when the
	/// target has either key.
	/// </summary>
	private void InspectCatalog(DictionaryNode catalog)
	{
		if (!catalog.ᜆ(PdfNamedAction.b("", 19)))
		{
			return;
		}
		if (catalog.ᜈ(PdfNamedAction.b("", 19)) is ObjectReference)
		{
			ObjectReference reference = catalog.ᜈ(PdfNamedAction.b("", 19)) as ObjectReference;
			DictionaryNode target = reference.ᜅ() as DictionaryNode;
			if (target != null && (target.ᜆ(PdfNamedAction.b("", 19)) || target.ᜆ(PdfNamedAction.b("", 19))))
			{
				IsInitialized = true;
			}
			return;
		}
		if (catalog.ᜈ(PdfNamedAction.b("", 19)) is DictionaryNode)
		{
			DictionaryNode target = catalog.ᜈ(PdfNamedAction.b("", 19)) as DictionaryNode;
			if (target.ᜆ(PdfNamedAction.b("", 19)) || target.ᜆ(PdfNamedAction.b("", 19)))
			{
				IsInitialized = true;
			}
		}
	}

	private void SynchronizeXmpMetadata()
	{
		DictionaryNode info = null;
		// Returns early when the trailer has no info entry or it does not resolve to a dictionary.
		// The DocumentInformation getter then falls back to the base object.
		IPdfPrimitive infoEntry = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 0));
		if (infoEntry != null)
		{
			ObjectReference reference = new ObjectReference(infoEntry);
			info = ObjectResolver.ᜂ((IPdfPrimitive)reference) as DictionaryNode;
		}
		if (info == null)
		{
			return;
		}
		// Only encrypted documents that have XMP metadata are synchronized. An existing info
		// string is overwritten when the matching XMP value is non-empty and differs from it.
		if (m_encrypted && Catalog.ᜉ() != null)
		{
			XmpMetadata metadata = Catalog.ᜉ();
			if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.PDFSchema != null && metadata.PDFSchema.ᜅ() != string.Empty && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 0)) as StringNode).ᜋ())
			{
				info.ᜀ(PdfNamedAction.b("", 0), (IPdfPrimitive)new StringNode(metadata.PDFSchema.ᜅ()));
			}
			if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 0)) as StringNode).ᜋ())
			{
				info.ᜀ(PdfNamedAction.b("", 0), (IPdfPrimitive)new StringNode(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 0)) as StringNode).ᜋ())
			{
				info.ᜀ(PdfNamedAction.b("", 0), (IPdfPrimitive)new StringNode(metadata.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜌ() != string.Empty && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 0)) as StringNode).ᜋ())
			{
				info.ᜀ(PdfNamedAction.b("", 0), (IPdfPrimitive)new StringNode(metadata.BasicSchema.ᜌ()));
			}
			if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null)
			{
				// Dates are compared through their default ToString form but written with an
				// explicit format string.
				DateTime created = metadata.BasicSchema.ᜅ();
				if (created.ToString() != string.Empty)
				{
					DateTime current = metadata.BasicSchema.ᜅ();
					if (current.ToString() != (info.ᜈ(PdfNamedAction.b("", 0)) as StringNode).ᜋ())
					{
						string key = PdfNamedAction.b("", 0);
						DateTime value = metadata.BasicSchema.ᜅ();
						info.ᜀ(key, (IPdfPrimitive)new StringNode(value.ToString(PdfNamedAction.b("", 0))));
					}
				}
			}
			if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null)
			{
				DateTime modified = metadata.BasicSchema.ᜋ();
				if (modified.ToString() != string.Empty)
				{
					DateTime current = metadata.BasicSchema.ᜋ();
					if (current.ToString() != (info.ᜈ(PdfNamedAction.b("", 0)) as StringNode).ᜋ())
					{
						string key = PdfNamedAction.b("", 0);
						DateTime value = metadata.BasicSchema.ᜋ();
						info.ᜀ(key, (IPdfPrimitive)new StringNode(value.ToString(PdfNamedAction.b("", 0))));
					}
				}
			}
		}
		// The new information object is registered against the info dictionary so that both refer
		// to the same written object.
		m_documentInformation = new PdfDocumentInformation(info, Catalog);
		PdfObjects.ᜀ((IPdfPrimitive)info, ((IPdfWrapper)m_documentInformation).ᜀ());
	}

	private bool InitializeSecurity()
	{
		bool encrypted = false;
		DictionaryNode trailer = CrossTable.ᜊ();
		DictionaryNode encryptDictionary = CrossTable.ᜇ();
		bool encryptMetadata = true;
		if (encryptDictionary != null && encryptDictionary.ᜆ(PdfNamedAction.b("", 9)))
		{
			encryptMetadata = (encryptDictionary.ᜈ(PdfNamedAction.b("", 9)) as BooleanNode).ᜃ();
		}
		// Returns false when there is no encryption dictionary, or when its metadata flag is
		// present and false; in the second case the document is handled as unencrypted.
		if (encryptDictionary == null || !encryptMetadata)
		{
			return encrypted;
		}
		// A null password is treated as an empty string before it is checked.
		if (m_password == null)
		{
			m_password = string.Empty;
		}
		IPdfPrimitive idEntry = trailer.ᜈ(PdfNamedAction.b("", 9));
		if (idEntry == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 9));
		}
		ArrayNode ids = idEntry as ArrayNode;
		StringNode firstId = ids.ᜂ(0) as StringNode;
		encrypted = true;
		StandardEncryptor encryptor = new StandardEncryptor();
		encryptor.ᜁ(encryptDictionary);
		// The password is checked against the first element of the trailer's ID array, which must
		// be present. On failure the document is closed before the exception is thrown, so the
		// instance cannot be used afterwards.
		if (!encryptor.ᜀ(m_password, firstId))
		{
			Close(true);
			throw new PdfDocumentException("This document fails to conform PDF specification!");
		}
		encryptDictionary.ᜃ(false);
		// On success a new PdfSecurity that holds the encryptor replaces the document's security,
		// and the same encryptor is passed to the cross table.
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.ᜀ(security);
		CrossTable.ᜀ(encryptor);
		return encrypted;
	}

	private DictionaryNode GetFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		// The as-cast yields null when the entry is missing or does not resolve to a dictionary,
		// so the Form getter then leaves the form null.
		DictionaryNode dictionary = ObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 19))) as DictionaryNode;
		return dictionary;
	}

	private DictionaryNode GetNamesDictionary()
	{
		PdfCatalog catalog = Catalog;
		DictionaryNode dictionary = ObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 6))) as DictionaryNode;
		return dictionary;
	}

	private void WriteDocument(DocumentWriter writer)
	{
		writer.ᜀ((PdfDocumentBase)this);
		// Page labels are rebuilt before the cross table is written so that the new number array
		// is part of the output.
		if (m_pageNumbersChanged)
		{
			RebuildPageTree();
		}
		CrossTable.ᜅ(writer);
		base.ᜀ(new IncrementalUpdateWriter(writer));
	}

	private void CopyOriginalContent(DocumentWriter writer)
	{
		// The whole source stream is copied from offset 0, so the update that follows is appended
		// after the original bytes. The length is cast to int for the read.
		long length = m_stream.Length;
		byte[] buffer = new byte[length];
		m_stream.Position = 0L;
		m_stream.Read(buffer, 0, (int)length);
		writer.ᜀ(buffer);
	}

	/// <summary>
	/// Copies the input into a new MemoryStream without its trailing zero bytes and disposes the
	/// input. Example: a file ending "%%EOF" followed by three zero bytes loses those three bytes,
	/// and an all-zero input becomes empty.
	/// </summary>
	private System.IO.Stream TrimTrailingZeros(System.IO.Stream input)
	{
		byte[] array = new byte[input.Length];
		input.Position = 0L;
		input.Read(array, 0, array.Length);
		int num = array.Length - 1;
		while (num >= 0 && array[num] == 0)
		{
			num--;
		}
		byte[] array2 = new byte[num + 1];
		Array.Copy(array, array2, num + 1);
		System.IO.Stream stream = new MemoryStream();
		stream.Write(array2, 0, array2.Length);
		input.Dispose();
		return stream;
	}
}
