/*
 * Loads a PDF from a path, a byte array or a readable, seekable stream. Loading builds the object
 * resolver, the security handler, the catalog, the document information and the version from those
 * bytes. The document is then written back either as a full rewrite or as an incremental update
 * appended after the original bytes. All constructors reach Initialize, which sets m_stream;
 * ReadVersion, AppendOriginalData and SaveToFile all read or write that stream. Form, bookmarks,
 * attachments and conformance level are built from the catalog on first access and cached, and
 * labels queued through PageNumber become a catalog array only when the document is written.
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

/// <summary>
/// Represents a PDF document opened from a file, a byte array or a stream.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	#region Fields
	/// <summary>
	/// Holds the document bytes. The path and byte-array constructors without a password reach the
	/// one-argument stream constructor, so this is an expandable in-memory copy made by
	/// TrimTrailingZeros. The password overloads keep the stream they were handed.
	/// </summary>
	private Stream m_stream;
	/// <summary>
	/// Read by InitializeSecurity. Only the stream-and-password constructor sets it before
	/// Initialize runs, and a null value is replaced by an empty string during security setup.
	/// </summary>
	private string m_password;
	private bool m_isEncrypted;
	private PdfFormWidget m_form;
	private PdfBookmarkCollection m_bookmarks;
	/// <summary>
	/// True only for the path and byte-array constructors. Dispose closes m_stream only when this
	/// is set, so a stream supplied by the caller is left open.
	/// </summary>
	private bool m_autoSaveOnClose;
	private bool m_disposed;
	private PdfDocumentInformation m_documentInformation;
	/// <summary>
	/// Scratch target: SaveToFile writes a full copy of the document here before it writes to
	/// m_stream.
	/// </summary>
	private MemoryStream m_inputData;
	private PdfColorSpace m_colorSpace;
	private PdfAttachmentCollection m_attachments;
	private string m_documentPassword;
	private PdfPageNumber m_pageNumber;
	private PdfPageNumberCollection m_pageNumbers;
	/// <summary>
	/// Set by the PageNumber setter; it makes WriteDocument call BuildPageNumbers.
	/// </summary>
	private bool m_hasPageNumbers;
	/// <summary>
	/// Set by CheckCatalogEntries while loading and never cleared in this class.
	/// </summary>
	private bool m_isDirty;
	private string m_loadedFileName;
	/// <summary>
	/// Cache for ConformanceLevel. None is treated as "not determined", so a None result is
	/// recomputed on every read.
	/// </summary>
	private PdfConformanceLevel m_conformanceLevel;
	#endregion

	#region Properties
	internal bool IsDirty
	{
		get
		{
			return m_isDirty;
		}
		set
		{
			m_isDirty = value;
		}
	}

	public override PdfPageNumber PageNumber
	{
		get
		{
			return m_pageNumber;
		}
		set
		{
			// Each assignment appends one label instead of replacing one. BuildPageNumbers reads
			// them by index: the first assigned label goes with the first kid of the page tree
			// root, the second with the second, and so on.
			if (m_pageNumbers == null)
			{
				m_pageNumbers = new PdfPageNumberCollection();
			}
			m_hasPageNumbers = true;
			m_pageNumbers.Add(value);
		}
	}

	internal string Password
	{
		get
		{
			return m_documentPassword;
		}
		set
		{
			m_documentPassword = value;
		}
	}

	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// The collection is cached only when the catalog entry resolves to a dictionary.
			// Otherwise the property returns null and repeats the lookup on the next read;
			// CreateAttachments makes a new collection instead.
			if (m_attachments == null)
			{
				ObjectDictionary attachmentsDictionary = GetAttachmentsDictionary();
				if (attachmentsDictionary != null)
				{
					m_attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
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
			// Only RGB, CMYK and GrayScale survive, in both the getter and the setter. Any other
			// value is stored and reported as RGB, so setting an unsupported space and reading it
			// back gives RGB.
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
			}
			else
			{
				m_colorSpace = PdfColorSpace.RGB;
			}
		}
	}

	public override PdfForm Form
	{
		get
		{
			// Wraps the catalog's form dictionary on first access and caches it. With no such
			// dictionary this returns null; EnsureFormWidget and GetForm create an empty form
			// instead.
			if (m_form == null)
			{
				ObjectDictionary formDictionary = GetFormDictionary();
				if (formDictionary != null)
				{
					m_form = new PdfFormWidget(formDictionary, CrossTable);
					if (m_form != null)
					{
						Catalog.ᜀ(m_form);
						// While the static PdfPageBase.ore flag is false, ᜎ is called once on
						// every page that is a PdfPageWidget. The pages come from the document
						// reached through the form's cross table, and the calls happen right after
						// the form is created.
						if (!PdfPageBase.ore)
						{
							PdfFileDocument document = m_form.CrossTable.ᜍ() as PdfFileDocument;
							for (int i = 0; i < document.Pages.Count; i++)
							{
								if (document.Pages[i] is PdfPageWidget)
								{
									(document.Pages[i] as PdfPageWidget).ᜎ();
								}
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
			// If the catalog has the entry and nothing is loaded yet, the collection is built from
			// the dictionary that entry resolves to and returned. Otherwise CreateBookmarks makes
			// an empty collection and links it into the catalog.
			if (Catalog.ᜆ(PdfNamedAction.b("", 0)) && m_bookmarks == null)
			{
				ObjectDictionary outlines = ObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 0))) as ObjectDictionary;
				m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				m_bookmarks.ᜇ();
				return m_bookmarks;
			}
			if (m_bookmarks == null)
			{
				m_bookmarks = CreateBookmarks();
			}
			return m_bookmarks;
		}
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (m_conformanceLevel != PdfConformanceLevel.None)
			{
				return m_conformanceLevel;
			}
			// First pass: walks the catalog array, skips items that are not dictionaries and lets
			// the first matching subtype decide the level.
			ṑ outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 8)) as ṑ;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.ᜈ(); i++)
				{
					ObjectDictionary intent = outputIntents.ᜂ(i) as ObjectDictionary;
					if (intent == null)
					{
						continue;
					}
					NameObject subtype = intent.ᜈ(PdfNamedAction.b("", 8)) as NameObject;
					if (subtype.ᜅ() == PdfNamedAction.b("", 8))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.ᜅ() == PdfNamedAction.b("", 8) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 8)))
					{
						FileNameEntry entry = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 8)) as FileNameEntry;
						if (entry.ᜋ() == PdfNamedAction.b("", 8))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// The array scan's result is returned directly only when an array existed and did not
			// produce Pdf_A1B. With no array, or after a Pdf_A1B match, the XMP scan below
			// decides, and it sets None when nothing matches.
			if (!(outputIntents == null | m_conformanceLevel == PdfConformanceLevel.Pdf_A1B))
			{
				return m_conformanceLevel;
			}
			string partName = PdfNamedAction.b("", 8);
			string conformanceName = PdfNamedAction.b("", 8);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			// Looks only two levels below the xmpmeta element. A node matches either through two
			// attributes or through two child elements with the same names, and the first match
			// ends both loops.
			foreach (XmlNode child1 in xmpmeta.ChildNodes)
			{
				foreach (XmlNode child2 in child1.ChildNodes)
				{
					XmlAttribute partAttr = child2.Attributes[partName];
					XmlAttribute conformanceAttr = child2.Attributes[conformanceName];
					if (partAttr != null && conformanceAttr != null
						&& partAttr.Value == PdfNamedAction.b("", 8)
						&& conformanceAttr.Value == PdfNamedAction.b("", 8))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (child2.InnerXml.Contains(PdfNamedAction.b("", 8))
						&& child2[partName].InnerText == PdfNamedAction.b("", 8)
						&& child2[conformanceName].InnerText == PdfNamedAction.b("", 8))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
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
				m_conformanceLevel = PdfConformanceLevel.None;
			}
			return m_conformanceLevel;
		}
	}

	/// <summary>
	/// Internal. Returns document information object. Document information object is created on demand.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (m_documentInformation == null)
			{
				// This path runs when no information object exists yet. The trailer entry is
				// resolved again; if it gives no dictionary, the base implementation supplies the
				// object.
				ObjectDictionary d = CrossTable.ᜋ();
				ObjectDictionary rh = ObjectResolver.ᜂ(d.ᜈ(PdfNamedAction.b("", 5))) as ObjectDictionary;
				if (rh == null)
				{
					m_documentInformation = base.DocumentInformation;
				}
				else
				{
					m_documentInformation = new PdfDocumentInformation(rh, Catalog);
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
	#endregion

	#region Constructors
	#region public
	/// <summary>
	/// Loads PDF document from the specified file.
	/// </summary>
	/// <param name="filename">The name of file to open.</param>
	public PdfFileDocument(String filename)
		: this(GetFileStream(filename))
	{
		// These assignments run after the chained constructor has already called Initialize, so
		// they only affect later saving and disposal. SaveToFile copies the saved bytes into
		// m_loadedFileName.
		m_autoSaveOnClose = true;
		m_loadedFileName = filename;
	}

	/// <summary>
	/// Loads PDF document from the specified file using the specified password.
	/// </summary>
	/// <param name="filename">The name of file to open.</param>
	/// <param name="password">The password for PDF file.</param>
	public PdfFileDocument(String filename, String password)
		: this(GetFileStream(filename), password)
	{
		m_autoSaveOnClose = true;
		Password = password;
		m_loadedFileName = filename;
	}

	/// <summary>
	/// Loads PDF document from byte array.
	/// </summary>
	/// <param name="data">PDF document's bytes.</param>
	public PdfFileDocument(Byte[] data) : this(GetMemoryStream(data))
	{
		m_autoSaveOnClose = true;
	}

	/// <summary>
	/// Loads PDF document from the byte array using the specified password.
	/// </summary>
	/// <param name="data">PDF document's bytes.</param>
	/// <param name="password">The password for PDF file.</param>
	public PdfFileDocument(Byte[] data, String password)
		: this(GetMemoryStream(data), password)
	{
		Password = password;
		m_autoSaveOnClose = true;
	}

	/// <summary>
	/// Loads PDF document from the stream.
	/// </summary>
	/// <param name="stream">The stream of PDF document.</param>
	public PdfFileDocument(Stream stream)
	{
		// m_inputData is allocated before the argument check, so it exists even on the failing
		// path.
		m_inputData = new System.IO.MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		// The caller's stream is read in full and disposed here; the document then works only on
		// the trimmed in-memory copy.
		Stream s = TrimTrailingZeros(stream);
		Initialize(s);
	}

	/// <summary>
	/// Loads PDF document from the stream using the specified password.
	/// </summary>
	/// <param name="stream">The stream of PDF document.</param>
	/// <param name="password">The password for PDF file.</param>
	public PdfFileDocument(Stream stream, String password)
	{
		m_inputData = new System.IO.MemoryStream();
		if (stream == null || password == null)
		{
			throw new ArgumentNullException("stream");
		}
		// The password must be stored before Initialize because InitializeSecurity reads it. This
		// overload hands the stream to Initialize untouched, without trimming.
		m_password = password;
		Initialize(stream);
	}
	#endregion

	~PdfFileDocument()
	{
		// Dispose(bool) does not branch on its argument, so finalization does the same work as an
		// explicit Dispose.
		Dispose(false);
	}

	#region Private

	private static Stream GetFileStream(String filename)
	{
		if (filename == null)
		{
			throw new ArgumentNullException("filename");
		}
		if (File.Exists(filename))
		{
			FileInfo info = new FileInfo(filename);
			FileStream stream;
			// A writable file is opened read-write, and other openers may only read it. An
			// IOException on that open falls back to read-only access. A file marked read-only is
			// opened read-only, and a missing path throws ArgumentException.
			bool isReadOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
			if (isReadOnly == false)
			{
				try
				{
					stream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
				}
				catch (IOException)
				{
					stream = info.OpenRead();
				}
				return stream;
			}
			else
			{
				return info.OpenRead();
			}
		}
		else
		{
			throw new ArgumentException(PdfNamedAction.b("", 10), "filename");
		}
	}

	private static Stream GetMemoryStream(Byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		// The stream wraps the array without copying it; the stream constructor then copies the
		// data into a new stream while trimming.
		MemoryStream stream = new MemoryStream(data);
		return stream;
	}

	#endregion

	#endregion

	#region Methods
	#region public
	public void SaveToFile()
	{
		// A full save into m_inputData happens first. After that, a non-writable m_stream makes
		// the method throw PdfException.
		Save((Stream)m_inputData);
		if (!m_stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 3));
		}
		using (SaveContext context = new SaveContext(m_stream))
		{
			// With incremental update on, a new revision is written into m_stream through
			// WriteDocument; otherwise the whole document is rewritten through Save.
			if (FileStructure.IncrementalUpdate)
			{
				context.ᜁ(context.ᜅ());
				WriteDocument(context);
			}
			else
			{
				context.ᜁ(0L);
				Save(m_stream);
			}
			// Only documents opened from a path take this step. The whole of m_stream is copied
			// into that file from offset 0, and FileMode.Open requires the file to still exist.
			// The length is cast to int, so the copy assumes the stream fits in an int range.
			if (!string.IsNullOrEmpty(m_loadedFileName))
			{
				using (FileStream fileStream = new FileStream(m_loadedFileName, FileMode.Open, FileAccess.Write))
				{
					int length = (int)m_stream.Length;
					m_stream.Position = 0L;
					byte[] buffer = new byte[length];
					m_stream.Read(buffer, 0, length);
					fileStream.Write(buffer, 0, length);
					fileStream.Flush();
				}
			}
		}
	}

	public void EnsureFormWidget()
	{
		// Does nothing when a form already exists. Otherwise it creates an empty form and stores a
		// reference to it under a catalog key, so the saved catalog points at it.
		if (m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(PdfNamedAction.b("", 4), (FileSpecEntry)(new PdfReference((IPdfReferenceSource)m_form)));
			Catalog.ᜀ(m_form);
		}
	}

	/// <summary>
	/// Create PdfAttachmentCollection that contains all attachments stored in PDF file.
	/// </summary>
	/// <returns></returns>
	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any existing collection unconditionally, including one that Attachments loaded
		// from the file.
		m_attachments = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(m_attachments);
		return m_attachments;
	}

	/// <summary>
	/// Create bookmarks.
	/// </summary>
	/// <returns></returns>
	public PdfBookmarkCollection CreateBookmarks()
	{
		// Replaces m_bookmarks and stores a reference to the new collection in the catalog.
		// Bookmarks calls this when the catalog has no entry to load from.
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.ᜁ(PdfNamedAction.b("", 13), (FileSpecEntry)(new PdfReference((IPdfReferenceSource)m_bookmarks)));
		return m_bookmarks;
	}

	/// <summary>
	/// Saves the specified PDF document to the stream.
	/// </summary>
	/// <param name="stream">The stream to save the document.</param>
	public override void Save(Stream stream)
	{
		using (SaveContext exportStream = new SaveContext(stream))
		{
			ᜠ();
			// A full rewrite happens in three cases: the security setting differs from how the
			// file was loaded, the file was loaded encrypted and the encryptor's mmk() is true, or
			// incremental update is off (ReadVersion turns it off for index 3).
			if (Security.Enabled != m_isEncrypted
				|| (m_isEncrypted && Security.Encryptor.mmk())
				|| !FileStructure.IncrementalUpdate)
			{
				// The rewrite uses a temporary resolver built from two parts of the current one.
				// The finally block restores the original, so the document stays usable even when
				// writing throws.
				ObjectResolver savingCrossTable = CrossTable;
				base.ᜀ(new ObjectResolver(savingCrossTable.ᜉ(), savingCrossTable.ᜇ()));
				CrossTable.ᜂ(this);
				try
				{
					WriteDocument(exportStream);
				}
				finally
				{
					base.ᜀ(savingCrossTable);
				}
			}
			else
			{
				// For an incremental update, the original bytes are copied first and the new
				// objects are appended after them.
				AppendOriginalData(exportStream);
				WriteDocument(exportStream);
			}
		}
	}
	#endregion

	#region internal
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
	{
		// A form is created only when there is at least one field, so an empty list leaves a
		// form-less document without one. Each field is added together with the target page.
		if (fields.Count > 0 && Form == null)
		{
			EnsureFormWidget();
		}
		if (Form != null)
		{
			foreach (PdfField f in fields)
			{
				Form.Fields.ᜀ(f, page);
			}
		}
	}
	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<ṑ> newAddedPages)
	{
		return Pages.ᜀ(doc, page, newAddedPages);
	}
	internal override PdfForm GetForm()
	{
		// Unlike Form, this never returns null: EnsureFormWidget sets m_form, and the getter
		// returns it.
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
		{
			EnsureFormWidget();
		}
		return Form;
	}
	#endregion
	#endregion

	#region IDisposable Members
	/// <summary>
	/// Releases all resources used by this PdfDocument.
	/// </summary>
	override public void Dispose()
	{
		Dispose(true);
		// Finalization is suppressed only after the cleanup has run, so the finalizer does not
		// repeat it.
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	private void Dispose(bool disposing)
	{
		// m_disposed makes repeated calls, from Close, Dispose or the finalizer, no-ops.
		if (!m_disposed)
		{
			m_disposed = true;
			// Streams passed in by the caller are not closed, only dereferenced.
			if (m_autoSaveOnClose)
			{
				m_stream.Close();
			}
			m_stream = null;
			m_form = null;
			MPages = null;
			m_bookmarks = null;
		}
	}

	/// <summary>
	/// Close the document.
	/// </summary>
	override public void Close(bool saveChanges)
	{
		// The sections are cleared and the base close runs before Dispose releases the stream.
		m_sections = null;
		base.Close(saveChanges);
		Dispose();
	}
	#endregion

	#region ICloneable Members

	/// <summary>
	/// Copying this PdfDocument instance.
	/// </summary>
	override public Object Clone()
	{
		// A shallow copy shares m_stream, the resolver and every cached collection with the
		// original. Disposing either copy can therefore close the stream the other one uses.
		return this.MemberwiseClone();
	}

	#endregion

	#region Private methods and functions
	internal void BuildPageNumbers()
	{
		// The catalog dictionary that receives the label array is created and stored first if it
		// is missing.
		ObjectDictionary labelDic = Catalog.ᜈ(PdfNamedAction.b("", 3)) as ObjectDictionary;
		if (labelDic == null)
		{
			labelDic = new ObjectDictionary();
			Catalog.ᜀ(PdfNamedAction.b("", 3), (FileSpecEntry)labelDic);
		}

		// A fresh array is built on each call, so repeated saves do not pile up earlier entries.
		ṑ labels = new ṑ();
		labelDic.ᜀ(PdfNamedAction.b("", 3), (FileSpecEntry)labels);
		FileSpecEntry pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 3));
		ObjectDictionary pages = CrossTable.ᜄ(pagesEntry) as ObjectDictionary;
		// Only the direct kids of the page tree root are visited. Each kid's own kids array gives
		// the number of pages it covers.
		ṑ kidsArray = pages.ᜈ(PdfNamedAction.b("", 3)) as ṑ;

		int count = 0;
		// Appends a start index followed by a label for each kid. For example, kids covering 3 and
		// 2 pages give [0, label0, 3, label1]. m_pageNumbers needs an entry for each index, and
		// null entries become a default PdfPageNumber.
		for (int i = 0; i < kidsArray.ᜈ(); i++)
		{
			PdfPageNumber page = m_pageNumbers[i];
			if (page == null)
			{
				page = new PdfPageNumber();
			}
			labels.ᜃ((FileSpecEntry)new ObjectNumber(count));
			PdfReference kidReference = kidsArray.ᜂ(i) as PdfReference;
			ObjectDictionary d = CrossTable.ᜄ((FileSpecEntry)kidReference) as ObjectDictionary;
			ṑ kids = d.ᜈ(PdfNamedAction.b("", 3)) as ṑ;
			count += kids.ᜈ();
			labels.ᜃ(((IPdfReferenceSource)page).ᜀ());
		}
	}

	private void Initialize(Stream stream)
	{
		// Both checks are required: ReadVersion, AppendOriginalData and SaveToFile all set the
		// stream position.
		if (!stream.CanRead)
		{
			throw new ArgumentException(PdfNamedAction.b("", 16), "stream");
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 16), "stream");
		}
		// m_stream must be set before ReadVersion, which reads it from offset 0. Security, catalog
		// and information setup run only after the resolver has been built and passed to the base.
		m_stream = stream;
		FileHeader header = new FileHeader();
		base.ᜀ(header);
		m_sections = new PdfSectionCollection(this);
		ObjectResolver resolver = new ObjectResolver(stream);
		resolver.ᜂ(this);
		resolver.ᜊ();
		base.ᜀ(resolver);
		// Security is set up before the catalog is created, and its result is kept for Save and
		// IsEncrypted.
		m_isEncrypted = InitializeSecurity();
		base.ᜀ(CreateCatalog());
		this.ReadDocumentInformation();
		this.ReadVersion();
		this.ReadTaggedPDF();
	}
	private void ReadTaggedPDF()
	{
		// FileStructure.TaggedPdf changes only when both the dictionary and its boolean entry are
		// present; otherwise it keeps its default.
		ObjectDictionary markInfoDict = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 1)) as ObjectDictionary;
		if (markInfoDict != null)
		{
			if (markInfoDict.ᜆ(PdfNamedAction.b("", 1)))
			{
				BooleanObject markedObj = markInfoDict.ᜈ(PdfNamedAction.b("", 1)) as BooleanObject;
				FileStructure.TaggedPdf = markedObj.ᜃ();
			}
		}
	}
	#region ReadVersion
	/// <summary>
	/// Shared by all instances and built on the first ReadVersion call.
	/// </summary>
	private static Dictionary<string, int> m_versionTable;
	private static void InitializeVersionTable()
	{
		// Dictionary.Add throws on a duplicate key, so the seven keys must be distinct. The values
		// 0 to 6 select the cases in ReadVersion's switch.
		Dictionary<string, int> table = new Dictionary<string, int>(7);
		table.Add(PdfNamedAction.b("", 7), 0);
		table.Add(PdfNamedAction.b("", 7), 1);
		table.Add(PdfNamedAction.b("", 7), 2);
		table.Add(PdfNamedAction.b("", 7), 3);
		table.Add(PdfNamedAction.b("", 7), 4);
		table.Add(PdfNamedAction.b("", 7), 5);
		table.Add(PdfNamedAction.b("", 7), 6);
		m_versionTable = table;
	}
	/// <summary>
	/// Reads the version header.
	/// </summary>
	private void ReadVersion()
	{
		XrefReader blockReader = new XrefReader(m_stream);
		// Reads from offset 0. The first token must carry the expected prefix, and the second is
		// looked up in the table. A missing or unknown token leaves the version unchanged.
		blockReader.ᜀ(0L);
		string str = blockReader.ᜂ();
		if (!str.StartsWith(PdfNamedAction.b("", 7)))
			return;
		string verStr = blockReader.ᜂ();
		if (verStr == null)
			return;
		if (m_versionTable == null)
		{
			InitializeVersionTable();
		}
		int version;
		if (!m_versionTable.TryGetValue(verStr, out version))
			return;
		// For example, a token mapped to 5 sets Version1_5. Only index 3 also turns off
		// incremental update, which forces Save into a full rewrite.
		switch (version)
		{
			case 0: FileStructure.Version = PdfVersion.Version1_4; break;
			case 1: FileStructure.Version = PdfVersion.Version1_0; break;
			case 2: FileStructure.Version = PdfVersion.Version1_1; break;
			case 3: FileStructure.Version = PdfVersion.Version1_2;
				FileStructure.IncrementalUpdate = false;
				break;
			case 4: FileStructure.Version = PdfVersion.Version1_3; break;
			case 5: FileStructure.Version = PdfVersion.Version1_5; break;
			case 6: FileStructure.Version = PdfVersion.Version1_6; break;
		}
	}
	#endregion
	private DocumentCatalog CreateCatalog()
	{
		// The dictionary CrossTable.ᜊ() returns is also the one ReadTaggedPDF reads.
		DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.ᜊ());
		PdfObjects.ᜀ((FileSpecEntry)CrossTable.ᜊ(), (FileSpecEntry)catalog);
		CheckCatalogEntries(catalog);
		return catalog;
	}
	private void CheckCatalogEntries(ObjectDictionary catalog)
	{
		// The entry may be a direct dictionary or a reference to one; any other form is ignored.
		// IsDirty is set when either key is present.
		if (!catalog.ᜆ(PdfNamedAction.b("", 0)))
		{
			return;
		}
		ObjectDictionary entries = null;
		if (catalog.ᜈ(PdfNamedAction.b("", 0)) is PdfReference)
		{
			PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 0)) as PdfReference;
			entries = reference.ᜅ() as ObjectDictionary;
		}
		else if (catalog.ᜈ(PdfNamedAction.b("", 0)) is ObjectDictionary)
		{
			entries = catalog.ᜈ(PdfNamedAction.b("", 0)) as ObjectDictionary;
		}
		if (entries != null && (entries.ᜆ(PdfNamedAction.b("", 0)) || entries.ᜆ(PdfNamedAction.b("", 0))))
		{
			IsDirty = true;
		}
	}
	private void ReadDocumentInformation()
	{
		ObjectDictionary infoDictionary = null;
		FileSpecEntry infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 5));
		if (infoEntry != null)
		{
			PdfReference infoRef = new PdfReference(infoEntry);
			infoDictionary = ObjectResolver.ᜂ((FileSpecEntry)infoRef) as ObjectDictionary;
		}
		// Runs only for encrypted files whose catalog has XMP metadata. Each block overwrites an
		// information entry when that entry exists, the XMP value is non-empty and it differs from
		// the stored text. Date values are stored using the format string.
		if (infoDictionary != null && m_isEncrypted && Catalog.ᜉ() != null)
		{
			XmpMetadata metadata = Catalog.ᜉ();
			if (infoDictionary.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.ᜅ() != string.Empty
				&& metadata.PDFSchema.ᜅ() != (infoDictionary.ᜈ(PdfNamedAction.b("", 5)) as FileNameEntry).ᜋ())
			{
				infoDictionary.ᜀ(PdfNamedAction.b("", 5), (FileSpecEntry)new FileNameEntry(metadata.PDFSchema.ᜅ()));
			}
			if (infoDictionary.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.ᜍ().ᜄ() != null
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (infoDictionary.ᜈ(PdfNamedAction.b("", 5)) as FileNameEntry).ᜋ())
			{
				infoDictionary.ᜀ(PdfNamedAction.b("", 5), (FileSpecEntry)new FileNameEntry(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if (infoDictionary.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != (infoDictionary.ᜈ(PdfNamedAction.b("", 5)) as FileNameEntry).ᜋ())
			{
				infoDictionary.ᜀ(PdfNamedAction.b("", 5), (FileSpecEntry)new FileNameEntry(metadata.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if (infoDictionary.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜌ() != string.Empty
				&& metadata.BasicSchema.ᜌ() != (infoDictionary.ᜈ(PdfNamedAction.b("", 5)) as FileNameEntry).ᜋ())
			{
				infoDictionary.ᜀ(PdfNamedAction.b("", 5), (FileSpecEntry)new FileNameEntry(metadata.BasicSchema.ᜌ()));
			}
			if (infoDictionary.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜅ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜅ().ToString() != (infoDictionary.ᜈ(PdfNamedAction.b("", 5)) as FileNameEntry).ᜋ())
			{
				DateTime date = metadata.BasicSchema.ᜅ();
				infoDictionary.ᜀ(PdfNamedAction.b("", 5), (FileSpecEntry)new FileNameEntry(date.ToString(PdfNamedAction.b("", 5))));
			}
			if (infoDictionary.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜋ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜋ().ToString() != (infoDictionary.ᜈ(PdfNamedAction.b("", 5)) as FileNameEntry).ᜋ())
			{
				DateTime date = metadata.BasicSchema.ᜋ();
				infoDictionary.ᜀ(PdfNamedAction.b("", 5), (FileSpecEntry)new FileNameEntry(date.ToString(PdfNamedAction.b("", 5))));
			}
		}
		// Wrapping here means the DocumentInformation getter usually finds a cached object.
		if (infoDictionary != null)
		{
			m_documentInformation = new PdfDocumentInformation(infoDictionary, Catalog);
			PdfObjects.ᜀ((FileSpecEntry)infoDictionary, ((IPdfReferenceSource)m_documentInformation).ᜀ());
		}
	}
	private bool InitializeSecurity()
	{
		bool boInitializeSecurty = false;
		ObjectDictionary crossTableTrailerDict = CrossTable.ᜋ();
		ObjectDictionary encryptDiction = CrossTable.ᜇ();
		bool encrypted = true;
		// Encryption counts as on unless the flag entry says false. No encryption dictionary makes
		// the method return false.
		if (encryptDiction != null && encryptDiction.ᜆ(PdfNamedAction.b("", 11)))
		{
			encrypted = (encryptDiction.ᜈ(PdfNamedAction.b("", 11)) as BooleanObject).ᜃ();
		}
		if (encryptDiction == null || !encrypted)
		{
			return boInitializeSecurty;
		}
		if (m_password == null)
		{
			// A null password becomes an empty string, so the handler is still tried with a
			// password.
			m_password = String.Empty;
		}
		// The trailer must carry an ID entry, and its first element is passed with the password to
		// the handler check.
		FileSpecEntry idText = crossTableTrailerDict.ᜈ(PdfNamedAction.b("", 11));
		if (idText == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 11));
		}
		ṑ idArray = idText as ṑ;
		FileNameEntry documentId = idArray.ᜂ(0) as FileNameEntry;
		boInitializeSecurty = true;
		ṩ securityHandler = new ṩ();
		securityHandler.ᜁ(encryptDiction);
		if (!securityHandler.ᜀ(m_password, documentId))
		{
			// A rejected password closes the document first and then throws PdfDocumentException
			// from the constructor.
			Close(true);
			throw new PdfDocumentException(PdfNamedAction.b("", 11));
		}
		// On success, the handler is installed in a new PdfSecurity object and on the cross table,
		// and the method returns true.
		encryptDiction.ᜃ(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = securityHandler;
		base.ᜀ(security);
		CrossTable.ᜀ(securityHandler);
		return boInitializeSecurty;
	}
	private ObjectDictionary GetFormDictionary()
	{
		DocumentCatalog catalog = Catalog;
		// The as cast means a missing entry or one of another type yields null, which Form treats
		// as "no form".
		ObjectDictionary d = ObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 8))) as ObjectDictionary;
		return d;
	}
	private ObjectDictionary GetAttachmentsDictionary()
	{
		DocumentCatalog catalog = Catalog;
		ObjectDictionary d = ObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 16))) as ObjectDictionary;
		return d;
	}
	private void WriteDocument(SaveContext context)
	{
		context.ᜀ(this);
		// Labels are built just before the cross table is written, so every PageNumber assignment
		// made so far is included.
		if (m_hasPageNumbers)
		{
			BuildPageNumbers();
		}
		CrossTable.ᜅ(context);
		XrefWriter writer = new XrefWriter(context);
		base.ᜀ(writer);
	}

	private void AppendOriginalData(SaveContext context)
	{
		// The whole original stream is copied ahead of the update. The int cast limits this to
		// streams within the int range.
		long length = m_stream.Length;
		byte[] buffer = new byte[length];
		m_stream.Position = 0L;
		m_stream.Read(buffer, 0, (int)length);
		context.ᜀ(buffer);
	}

	private Stream TrimTrailingZeros(Stream stream)
	{
		// Reads the whole stream and drops trailing zero bytes; for example, 1000 bytes ending in
		// three zeros give a 997-byte copy. The input stream is disposed, and the returned
		// expandable stream is left positioned at its end.
		byte[] bytes = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(bytes, 0, bytes.Length);
		int index = bytes.Length - 1;
		while (bytes[index] == 0)
		{
			index--;
		}
		byte[] newbytes = new byte[index + 1];
		Array.Copy(bytes, newbytes, index + 1);
		MemoryStream ms = new MemoryStream();
		ms.Write(newbytes, 0, newbytes.Length);
		stream.Dispose();
		return ms;
	}
	#endregion
}
