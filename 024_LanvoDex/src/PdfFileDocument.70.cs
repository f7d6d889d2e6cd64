/*
 * Wraps an existing PDF, read from a file path, a byte array or a seekable stream, so it can be
 * inspected, edited and written out again. Each constructor ends in Load, which keeps the stream
 * as sourceStream and builds the object resolver used as CrossTable. Load then checks encryption
 * with the supplied password, wraps the root dictionary as the catalog, copies XMP values into the
 * info dictionary, and reads the version header and tagged flag. Form, Attachments, Bookmarks,
 * DocumentInformation and ConformanceLevel are built from the catalog on first access and cached
 * in fields. Save either does a full rewrite through a fresh resolver or copies the original bytes
 * and appends new data; SaveChanges pushes that result into sourceStream and, for path-loaded
 * documents, the file.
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
/// Represents a PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Checked by CheckEncryption during Load; a null value is replaced with an empty string there
	/// before the check.
	/// </summary>
	private string password;

	/// <summary>
	/// Save, SaveChanges, ReadVersion and WriteOriginalData all read this stream again after
	/// loading, so it must stay open and seekable until Dispose.
	/// </summary>
	private Stream sourceStream;

	/// <summary>
	/// Fixed by CheckEncryption at load time; Save compares it with Security.Enabled to decide
	/// whether a full rewrite is needed.
	/// </summary>
	private bool isEncrypted;

	/// <summary>
	/// Cached form, set either by the Form getter from the catalog or by CreateForm.
	/// </summary>
	private PdfFormWidget form;

	/// <summary>
	/// Cached bookmarks, set by the Bookmarks getter or replaced by CreateBookmarks.
	/// </summary>
	private PdfBookmarkCollection bookmarks;

	/// <summary>
	/// True for documents opened from a path or byte array; only then does Dispose close
	/// sourceStream.
	/// </summary>
	private bool fileBacked;

	/// <summary>
	/// Makes Dispose run its cleanup once.
	/// </summary>
	private bool disposed;

	/// <summary>
	/// SaveChanges renders the whole document into this buffer before it checks and writes the
	/// source stream.
	/// </summary>
	private MemoryStream memoryBuffer = new MemoryStream();

	/// <summary>
	/// Any value outside GrayScale, RGB and CMYK is stored and read back as RGB.
	/// </summary>
	private PdfColorSpace colorSpace;

	/// <summary>
	/// Stays null when the catalog has no attachments dictionary, until InitializeAttachments
	/// creates an empty collection.
	/// </summary>
	private PdfAttachmentCollection attachments;

	private string documentTitle;

	private PdfPageNumber pageNumber;

	/// <summary>
	/// Labels collected by the PageNumber setter and read by index in RebuildPageList.
	/// </summary>
	private PdfPageNumberCollection pageNumbers;

	/// <summary>
	/// Set by the PageNumber setter; makes WriteDocument rebuild the page-label array before
	/// writing.
	/// </summary>
	private bool pageNumbersModified;

	/// <summary>
	/// Set by CheckCompressedObjects during load.
	/// </summary>
	private bool shouldCompress;

	/// <summary>
	/// Path given to the file constructors; when set, SaveChanges copies sourceStream back to this
	/// file.
	/// </summary>
	private string filePath;

	/// <summary>
	/// None means no level has been found yet, so ConformanceLevel runs its full check again on
	/// each read.
	/// </summary>
	private PdfConformanceLevel conformanceLevel;

	/// <summary>
	/// Loads a document from the file with the given name.
	/// </summary>
	/// <param name="fileName"></param>
	public PdfFileDocument(string fileName)
		: this(OpenFileStream(fileName))
	{ fileBacked = true; filePath = fileName; }

	/// <summary>
	/// Loads a password protected document from the file with the given name.
	/// </summary>
	/// <param name="fileName"></param>
	/// <param name="password"></param>
	public PdfFileDocument(string fileName, string password)
		: this(OpenFileStream(fileName), password)
	{ fileBacked = true; DocumentTitle = password; filePath = fileName;
	}

	/// <summary>
	/// Loads a document from a byte array in which the bytes represent the PDF document.
	/// </summary>
	/// <param name="data"></param>
	public PdfFileDocument(byte[] data)
		: this(CreateStream(data))
	{ fileBacked = true; }

	/// <summary>
	/// Loads a password protected document from a byte array in which the bytes represent the PDF document.
	/// </summary>
	/// <param name="data"></param>
	/// <param name="password"></param>
	public PdfFileDocument(byte[] data, string password)
		: this(CreateStream(data), password)
	{
		DocumentTitle = password;
		// Marks the stream as created here, so Dispose closes it.
		fileBacked = true;
	}

	/// <summary>
	/// Loads a document from a System.IO.Stream object.
	/// </summary>
	/// <param name="stream"></param>
	public PdfFileDocument(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		// The stream is copied into a new MemoryStream without its trailing zero bytes, and the
		// input stream is disposed, so the document reads only from the copy.
		Stream stream1 = this.TrimTrailingZeros(stream);
		Load(stream1);
	}

	/// <summary>
	/// Loads a password protected document from a System.IO.Stream object.
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="password"></param>
	public PdfFileDocument(Stream stream, string password)
	{
		// Both arguments are checked before Load; this constructor passes the stream to Load as
		// is, without trailing-zero trimming.
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		// Stored before Load because CheckEncryption, run inside Load, reads it.
		this.password = password;
		Load(stream);
	}

	~PdfFileDocument()
	{
		// The finalizer runs the same cleanup as explicit disposal.
		Dispose(false);
	}

	internal bool ShouldCompress
	{
		get
		{
			return shouldCompress;
		}
		set
		{
			shouldCompress = value;
		}
	}

	public override PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		set
		{
			// Each assignment appends the value to pageNumbers, creating the collection on first
			// use, and flags the next write to rebuild the label array.
			if (pageNumbers == null)
				pageNumbers = new PdfPageNumberCollection();
			pageNumbersModified = true;
			pageNumbers.Add(value);
		}
	}

	internal string DocumentTitle
	{
		get
		{
			return documentTitle;
		}
		set
		{
			documentTitle = value;
		}
	}

	/// <summary>
	/// Gets PDF document attachment.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// The lookup is not cached when the catalog has no attachments dictionary, so the
			// property returns null and checks again on every later read.
			if (attachments == null)
			{
				PdfDictionary nDictionary = this.GetAttachmentsDictionary();
				if (nDictionary != null)
				{
					attachments = new PdfAttachmentCollection(nDictionary, CrossTable);
					// Keeps the catalog pointing at the same collection this property returns.
					Catalog.SetAttachments(attachments);
				}
			}
			return attachments;
		}
	}

	/// <summary>
	/// Gets and sets the document ColorSpace("RGB", "GrayScale" or "CMYK")
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			// A stored value other than the three supported ones reads as RGB.
			switch (colorSpace)
			{
				case PdfColorSpace.GrayScale:
				case PdfColorSpace.RGB:
				case PdfColorSpace.CMYK:
					return colorSpace;
				default:
					return PdfColorSpace.RGB;
			}
		}
		set
		{
			// Unsupported values are coerced to RGB rather than rejected.
			switch (value)
			{
				case PdfColorSpace.GrayScale:
				case PdfColorSpace.RGB:
				case PdfColorSpace.CMYK:
					colorSpace = value;
					break;
				default:
					colorSpace = PdfColorSpace.RGB;
					break;
			}
		}
	}

	public override PdfForm Form
	{
		get
		{
			// A document without a form dictionary returns null here until CreateForm is called.
			if (form == null)
			{
				PdfDictionary formDictionary = this.GetFormDictionary();
				if (formDictionary != null)
				{
					form = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.SetForm(form);
					// Unless widget loading is switched off globally, each page that is a
					// PdfPageWidget loads its widgets right after the form is created; other page
					// types are skipped.
					if (!PdfPageBase.SkipWidgetLoading)
					{
						// The page list is reached through the resolver's document, which Load
						// attached to this instance.
						for (int i = 0; i < (form.CrossTable.Document as PdfFileDocument).Pages.Count; i++)
						{
							PdfPageWidget page = (form.CrossTable.Document as PdfFileDocument).Pages[i] as PdfPageWidget;
							if (page != null)
							{
								page.LoadWidgets();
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
			// When the catalog holds the entry checked here, the bookmark tree is read from it
			// once; otherwise a new empty collection is created and registered in the catalog.
			if (Catalog.ContainsKey(PdfNamedAction.b("", 7)) && bookmarks == null)
			{
				// Dereference resolves a possibly indirect value before it is cast to a
				// dictionary.
				PdfDictionary oDictionary = PdfObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.b("", 7))) as PdfDictionary;
				bookmarks = new PdfBookmarkCollection(oDictionary, CrossTable);
				bookmarks.ReadBookmarks();
			}
			else if (bookmarks == null)
			{
				// CreateBookmarks both stores the new collection in the field and adds it to the
				// catalog.
				bookmarks = CreateBookmarks();
			}
			return bookmarks;
		}
	}

	/// <summary>
	/// Returns PdfConformanceLevel
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// A level found on an earlier read is returned without parsing again.
			if (conformanceLevel != PdfConformanceLevel.None)
			{
				return conformanceLevel;
			}
			// First pass: scan the dictionaries in a catalog array for a type name matching one of
			// two levels; items that are not dictionaries are skipped.
			PdfArray catalog = Catalog.GetValue(PdfNamedAction.b("", 18)) as PdfArray;
			if (catalog != null)
			{
				for (int i = 0; i < catalog.Count; i++)
				{
					PdfDictionary metadata = catalog.GetItem(i) as PdfDictionary;
					if (metadata == null)
					{
						continue;
					}
					PdfName type = metadata.GetValue(PdfNamedAction.b("", 18)) as PdfName;
					if (type.Value == PdfNamedAction.b("", 18))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					// The second level also needs a matching string in the document information
					// dictionary.
					if (type.Value == PdfNamedAction.b("", 18)
						&& DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 18)))
					{
						PdfStringValue value = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 18)) as PdfStringValue;
						if (value.Value == PdfNamedAction.b("", 18))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// If the catalog array exists and did not yield Pdf_A1B, its result, possibly None, is
			// final and the XMP scan is skipped.
			if (catalog != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			{
				return conformanceLevel;
			}

			// Second pass: look through two levels of XMP child nodes for a matching attribute
			// pair, or else for matching child element text.
			string typeName = PdfNamedAction.b("", 18);
			string valueName = PdfNamedAction.b("", 18);
			XmlElement x = DocumentInformation.XmpMetadata.Xmpmeta;
			bool was = false;
			foreach (XmlNode node in x.ChildNodes)
			{
				foreach (XmlNode root in node.ChildNodes)
				{
					XmlAttribute attr = root.Attributes[typeName];
					XmlAttribute attr2 = root.Attributes[valueName];
					if (attr != null && attr2 != null
						&& attr.Value == PdfNamedAction.b("", 18)
						&& attr2.Value == PdfNamedAction.b("", 18))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						was = true;
						break;
					}
					if (root.InnerXml.Contains(PdfNamedAction.b("", 18))
						&& root[typeName].InnerText == PdfNamedAction.b("", 18)
						&& root[valueName].InnerText == PdfNamedAction.b("", 18))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						was = true;
						break;
					}
				}
				// The inner break exits only the node loop, so the flag is needed to stop the
				// outer loop.
				if (was == true)
					break;
			}
			// With no XMP match the level is reset to None, so the next read repeats the whole
			// check.
			if (!was)
			{
				conformanceLevel = PdfConformanceLevel.None;
			}
			return conformanceLevel;
		}
	}

	/// <summary>
	/// Opens the file with the given name as a stream.
	/// </summary>
	/// <param name="fileName"></param>
	/// <returns></returns>
	private static Stream OpenFileStream(string fileName)
	{
		if (fileName == null)
		{
			// A null path raises ArgumentNullException; a path to a missing file raises
			// ArgumentException.
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		if (File.Exists(fileName))
		{
			FileInfo file = new FileInfo(fileName);

			// True when the read-only attribute bit is set.
			bool IsFileAttributesReadonly = !((file.Attributes & FileAttributes.ReadOnly)
						== 0);

			if (IsFileAttributesReadonly == false)
			{
				FileStream fs;
				try
				{
					// Writable files are opened for read and write, so SaveChanges can write back
					// through the same stream, while other processes may still read.
					fs = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
				}
				catch (IOException)
				{
					// If the read-write open throws IOException, a read-only stream is used;
					// SaveChanges then throws because CanWrite is false.
					fs = file.OpenRead();
				}
				return fs;
			}
			else
			{
				// Read-only files get a read-only stream, with the same result for SaveChanges.
				FileStream fs = file.OpenRead();
				return fs;
			}
		}
		else
		{
			throw new ArgumentException(PdfNamedAction.b("", 12),
				PdfNamedAction.b("", 12));
		}
	}

	/// <summary>
	/// Converts a byte array in which the bytes represent the pdf document into
	/// Stream object.
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	private static Stream CreateStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		// The stream wraps the caller's array; the one-argument stream constructor then copies it
		// during trimming.
		MemoryStream s = new MemoryStream(data);
		return s;
	}

	/// <summary>
	/// Saves the document back to its source stream and, when it was loaded from a file, to that file.
	/// </summary>
	public void SaveChanges()
	{
		// The full document, including PrepareSave, is written to memoryBuffer before the source
		// stream is checked for write access.
		Save(memoryBuffer);
		if (!sourceStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 16));
		}
		PdfWriter writer = new PdfWriter(sourceStream);
		try
		{
			// Incremental mode appends new data after the existing bytes; otherwise the writer is
			// positioned at 0 and the complete document is saved from the start of the stream.
			if (FileStructure.IncrementalUpdate == true)
			{
				writer.Seek(writer.GetLength());
				WriteDocument(writer);
			}
			else
			{
				writer.Seek(0L);
				Save(sourceStream);
			}
			// Stream-loaded and array-loaded documents stop here; only path-loaded ones copy the
			// stream back to disk.
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}
			FileStream s = new FileStream(filePath, FileMode.Open, FileAccess.Write);
			try
			{
				// Length is cast to int, so the copy handles sources up to int.MaxValue bytes in
				// one buffer.
				int size = (int)sourceStream.Length;
				sourceStream.Position = 0;
				byte[] pbuf = new byte[size];
				sourceStream.Read(pbuf, 0, size);
				s.Write(pbuf, 0, size);
				s.Flush();
			}
			finally
			{
				if (s != null)
					((IDisposable)s).Dispose();
			}
		}
		finally
		{
			if (writer != null)
				((IDisposable)writer).Dispose();
		}
	}

	/// <summary>
	/// Creates a form object and registers it in the catalog.
	/// </summary>
	public void CreateForm()
	{
		// Does nothing when a form already exists, so repeated calls keep the first form.
		if (form == null)
		{
			form = new PdfFormWidget(CrossTable);
			// The catalog gets a reference to the new form under this key, and SetForm also
			// records it on the catalog object.
			Catalog.SetItem(PdfNamedAction.b("", 9), new PdfReference(form));
			Catalog.SetForm(form);
		}
	}

	public PdfAttachmentCollection InitializeAttachments()
	{
		// Replaces any cached attachments with an empty collection and sets it as the embedded
		// files of the catalog's names object; CreateNames runs before GetNames is used.
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(attachments);

		return attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		// Always replaces the cached collection, dropping any bookmarks read earlier, and
		// references the new one from the catalog.
		bookmarks = new PdfBookmarkCollection();
		Catalog.SetItem(PdfNamedAction.b("", 6), new PdfReference(bookmarks));

		return bookmarks;
	}

	/// <summary>
	/// Saves PDF document to a specified Stream.
	/// </summary>
	/// <param name="stream"></param>
	public override void Save(Stream stream)
	{
		PdfWriter writer = new PdfWriter(stream);
		try
		{
			PrepareSave();

			// A full rewrite is chosen when encryption was turned on or off since loading, when
			// the encryptor has changed, or when incremental update is off; otherwise the original
			// bytes are copied and new data appended.
			if (Security.Enabled != isEncrypted
				|| (isEncrypted && Security.Encryptor.HasChanged())
				|| FileStructure.IncrementalUpdate == false)
			{
				// The current resolver is swapped for a fresh one over the same source and encrypt
				// dictionary, attached to this document, and restored in finally even if writing
				// throws.
				PdfObjectResolver crossTable = CrossTable;
				base.SetCrossTable(new PdfObjectResolver(crossTable.GetSourceStream(), crossTable.GetEncryptDictionary()));
				CrossTable.AttachDocument((PdfDocumentBase)this);
				try
				{
					WriteDocument(writer);
				}
				finally
				{
					base.SetCrossTable(crossTable);
				}
			}
			else
			{
				// Incremental path: the original file bytes come first, then the new objects and
				// cross-reference data.
				WriteOriginalData(writer);
				WriteDocument(writer);
			}
		}
		finally
		{
			if (writer != null)
				((IDisposable)writer).Dispose();
		}
	}

	internal override void AddFields(PdfDocumentBase doc, PdfPageBase newPage, List<PdfField> fields)
	{
		// A form is created only when there is at least one field; an empty list leaves the
		// document without a form.
		if (fields.Count > 0)
		{
			if (Form == null)
			{
				CreateForm();
			}
		}
		for (int i = 0; i < fields.Count; i++)
		{
			PdfField field = fields[i];
			// Form is read on each iteration; after CreateForm it returns the cached form.
			Form.Fields.AddField(field, newPage);
		}
	}

	#region ClonePage
	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase pageBase, List<PdfArray> refs)
	{
		// Delegates to the page collection, passing the source document and reference arrays
		// through.
		PdfPageBase newPage = Pages.AddClone(doc, pageBase, refs);
		return newPage;
	}
	#endregion

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			PdfDictionary trailer;
			PdfDictionary oDictionary;
			// Usually already set by SyncDocumentInformation during Load; when the trailer has no
			// info dictionary, the base class's information object is used instead.
			if (m_docInfo == null)
			{
				trailer = CrossTable.GetTrailer();
				oDictionary = PdfObjectResolver.Dereference(trailer.GetValue(PdfNamedAction.b("", 6))) as PdfDictionary;
				if (oDictionary == null)
				{
					m_docInfo = base.DocumentInformation;
				}
				else
				{
					m_docInfo = new PdfDocumentInformation(oDictionary, Catalog);
				}
			}
			return m_docInfo;
		}
	}

	internal override PdfForm GetForm()
	{
		PdfFormWidget nresult = Form as PdfFormWidget;
		// If Form yields no PdfFormWidget, CreateForm is called before Form is read again.
		if (nresult == null)
		{
			CreateForm();
		}
		return Form;
	}

	/// <summary>
	/// Release all resources used by this object.
	/// </summary>
	public override void Dispose()
	{
		Dispose(true);
		// Cleanup has run, so the finalizer is skipped.
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	private void Dispose(bool bDisposing)
	{
		// Later calls do nothing; the bDisposing argument does not change what is cleaned.
		if (disposed == false)
		{
			disposed = true;

			// Only streams this class opened for a path or created for an array are closed.
			if (fileBacked == true)
			{
				sourceStream.Close();
			}

			// References are cleared so the stream, form, pages and bookmarks can be collected.
			sourceStream = null;

			form = null;

			MPages = null;

			bookmarks = null;
		}
	}

	/// <summary>
	/// Releases all the resources used by the document.
	/// </summary>
	/// <param name="bDisposing"></param>
	public override void Close(bool bDisposing)
	{
		// Sections are dropped before the base close, then Dispose releases the stream and cached
		// objects.
		if (m_sections != null)
		{
			m_sections = null;
		}
		base.Close(bDisposing);
		Dispose();
	}

	public override Object Clone()
	{
		// MemberwiseClone is shallow: the clone shares the source stream, resolver and cached
		// objects with this instance.
		return MemberwiseClone();
	}

	internal void RebuildPageList()
	{
		// Builds a number array of alternating entries: the running page offset of each kid under
		// the pages root, followed by that kid's label element.
		PdfDictionary labels = Catalog.GetValue(PdfNamedAction.b("", 5)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.SetValue(PdfNamedAction.b("", 5), labels);
		}

		PdfArray newKids = new PdfArray();
		// The new array replaces whatever the labels dictionary held under this key.
		labels.SetValue(PdfNamedAction.b("", 5), newKids);

		IPdfPrimitive referenceHolder = Catalog.GetValue(PdfNamedAction.b("", 5));
		PdfDictionary pages = CrossTable.GetObject(referenceHolder) as PdfDictionary;
		PdfArray kids = pages.GetValue(PdfNamedAction.b("", 5)) as PdfArray;
		int newOffSet = 0;

		// Example: kids holding 3 and 2 pages give [0, label0, 3, label1]; pageNumbers is read at
		// each kid's index, and a null entry becomes a default PdfPageNumber.
		for (int newKidIndex = 0; newKidIndex < kids.Count; newKidIndex++)
		{
			PdfPageNumber number = pageNumbers[newKidIndex];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			newKids.Add(new PdfNumber(newOffSet));
			PdfReference refer = kids.GetItem(newKidIndex) as PdfReference;
			PdfDictionary kid = CrossTable.GetObject(refer) as PdfDictionary;
			PdfArray kidKids = kid.GetValue(PdfNamedAction.b("", 5)) as PdfArray;
			newOffSet += kidKids.Count;
			newKids.Add(((IPdfWrapper)number).Element);
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			// Fixed at load time; later changes to Security do not update it.
			return isEncrypted;
		}
	}

	#region 数据解析方法
	private void Load(Stream stream)
	{
		// Parsing needs random access, so streams that cannot seek or read are rejected before any
		// state is set.
		if (stream.CanSeek == false)
		{
			throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
		}
		else if (stream.CanRead == false)
		{
			throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
		}
		else
		{
			// Order matters: the resolver must exist before CheckEncryption reads the trailer, and
			// SyncDocumentInformation needs both isEncrypted and the catalog.
			sourceStream = stream;
			PdfStreamState streamState = new PdfStreamState();
			base.SetStreamState(streamState);

			m_sections = new PdfSectionCollection(this);

			PdfObjectResolver iParser = new PdfObjectResolver(stream);
			// Attaching the document lets the resolver reach pages and form through
			// CrossTable.Document.
			iParser.AttachDocument((PdfDocumentBase)this);
			base.SetCrossTable(iParser);

			isEncrypted = CheckEncryption();
			base.SetCatalog(CreateCatalog());
			SyncDocumentInformation();
			ReadVersion();
			ReadTaggedFlag();
		}
	}

	private void ReadTaggedFlag()
	{
		// If the root holds this dictionary and it has the boolean entry, that value becomes
		// FileStructure.TaggedPdf; otherwise the flag is left unchanged.
		PdfDictionary baseObj = CrossTable.GetRootDictionary().GetValue(PdfNamedAction.b("", 9)) as PdfDictionary;

		if (baseObj == null)
		{
			return;
		}
		if (baseObj.ContainsKey(PdfNamedAction.b("", 9)))
		{
			PdfBooleanValue retrivedObject = baseObj.GetValue(PdfNamedAction.b("", 9)) as PdfBooleanValue;
			FileStructure.TaggedPdf = retrivedObject.Value;
		}
	}

	private void ReadVersion()
	{
		// Reads the first token from offset 0 and, when it has the expected prefix, compares the
		// next token with known header values; an unmatched header leaves the version unchanged.
		PdfReader reader = new PdfReader(sourceStream);
		reader.Seek(0L);
		string tempStr = reader.ReadToken();

		if (!tempStr.StartsWith(PdfNamedAction.b("", 8)))
		{
			return;
		}

		string header = reader.ReadToken();

		if (header == null)
		{
			return;
		}

		if (header == PdfNamedAction.b("", 8))
		{
			FileStructure.Version = PdfVersion.Version1_4;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			FileStructure.Version = PdfVersion.Version1_0;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			FileStructure.Version = PdfVersion.Version1_1;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			FileStructure.Version = PdfVersion.Version1_2;
			// For this header incremental updating is also switched off, which makes Save do a
			// full rewrite.
			FileStructure.IncrementalUpdate = false;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			FileStructure.Version = PdfVersion.Version1_3;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			FileStructure.Version = PdfVersion.Version1_5;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			FileStructure.Version = PdfVersion.Version1_6;
		}
	}

	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetRootDictionary());
		// The catalog wrapper is registered through PdfObjects.Replace in place of the raw root
		// dictionary.
		PdfObjects.Replace(CrossTable.GetRootDictionary(), catalog);

		PdfDictionary catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			CheckCompressedObjects(catalogDictionary);
		}

		return catalog;
	}

	private void CheckCompressedObjects(PdfDictionary pageDictionary)
	{
		// A referenced dictionary or a direct dictionary holding either tested key sets
		// ShouldCompress; a missing entry or a reference to a non-dictionary leaves it false.
		if (pageDictionary.ContainsKey(PdfNamedAction.b("", 4)) == false)
		{
			return;
		}
		if (pageDictionary.GetValue(PdfNamedAction.b("", 4)) is PdfReference)
		{
			PdfReference kidArray = pageDictionary.GetValue(PdfNamedAction.b("", 4)) as PdfReference;
			PdfDictionary root = kidArray.Object as PdfDictionary;
			if (root == null)
			{
				return;
			}
			if (root.ContainsKey(PdfNamedAction.b("", 4)) || root.ContainsKey(PdfNamedAction.b("", 4)))
			{
				ShouldCompress = true;
			}
		}
		else if (pageDictionary.GetValue(PdfNamedAction.b("", 4)) is PdfDictionary)
		{
			PdfDictionary resources = pageDictionary.GetValue(PdfNamedAction.b("", 4)) as PdfDictionary;
			if (resources.ContainsKey(PdfNamedAction.b("", 4)) || resources.ContainsKey(PdfNamedAction.b("", 4)))
			{
				ShouldCompress = true;
			}
		}
	}

	private void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		// A missing info entry leaves info null, and then m_docInfo is not set here.
		IPdfPrimitive infoReference = CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 15));
		if (infoReference != null)
		{
			PdfReference reference = new PdfReference(infoReference);
			info = PdfObjectResolver.Dereference(reference) as PdfDictionary;
		}

		// For encrypted documents with XMP metadata, each info value that exists and differs from
		// a non-empty XMP counterpart is overwritten with the XMP value.
		if (info != null && isEncrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();

			if (info.ContainsKey(PdfNamedAction.b("", 15))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.Producer != string.Empty
				&& metadata.PDFSchema.Producer != (info.GetValue(PdfNamedAction.b("", 15)) as PdfStringValue).Value)
			{
				info.SetValue(PdfNamedAction.b("", 15), new PdfStringValue(metadata.PDFSchema.Producer));
			}

			if (info.ContainsKey(PdfNamedAction.b("", 15))
				&& metadata.DublinCoreSchema.Title.Items != null
				&& metadata.DublinCoreSchema.Title.Items[0] != string.Empty
				&& metadata.DublinCoreSchema.Title.Items[0] != (info.GetValue(PdfNamedAction.b("", 15)) as PdfStringValue).Value)
			{
				info.SetValue(PdfNamedAction.b("", 15), new PdfStringValue(metadata.DublinCoreSchema.Title.Items[0]));
			}

			if (info.ContainsKey(PdfNamedAction.b("", 15))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.Description.DefaultText != string.Empty
				&& metadata.DublinCoreSchema.Description.DefaultText != (info.GetValue(PdfNamedAction.b("", 15)) as PdfStringValue).Value)
			{
				info.SetValue(PdfNamedAction.b("", 15), new PdfStringValue(metadata.DublinCoreSchema.Description.DefaultText));
			}

			if (info.ContainsKey(PdfNamedAction.b("", 15))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.CreatorTool != string.Empty
				&& metadata.BasicSchema.CreatorTool != (info.GetValue(PdfNamedAction.b("", 15)) as PdfStringValue).Value)
			{
				info.SetValue(PdfNamedAction.b("", 15), new PdfStringValue(metadata.BasicSchema.CreatorTool));
			}

			if (info.ContainsKey(PdfNamedAction.b("", 15))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.CreateDate.ToString() != string.Empty
				&& metadata.BasicSchema.CreateDate.ToString() != (info.GetValue(PdfNamedAction.b("", 15)) as PdfStringValue).Value)
			{
				DateTime createDate = metadata.BasicSchema.CreateDate;
				info.SetValue(PdfNamedAction.b("", 15), new PdfStringValue(createDate.ToString(PdfNamedAction.b("", 15))));
			}

			if (info.ContainsKey(PdfNamedAction.b("", 15))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ModifyDate.ToString() != string.Empty
				&& metadata.BasicSchema.ModifyDate.ToString() != (info.GetValue(PdfNamedAction.b("", 15)) as PdfStringValue).Value)
			{
				DateTime modifyDate = metadata.BasicSchema.ModifyDate;
				info.SetValue(PdfNamedAction.b("", 15), new PdfStringValue(modifyDate.ToString(PdfNamedAction.b("", 15))));
			}
		}

		if (info != null)
		{
			// The info dictionary is wrapped, and the wrapper's element takes the raw dictionary's
			// place.
			m_docInfo = new PdfDocumentInformation(info, Catalog);
			PdfObjects.Replace(info, ((IPdfWrapper)m_docInfo).Element);
		}
	}

	private bool CheckEncryption()
	{
		PdfDictionary docIntfDictionary;
		PdfDictionary trailerDict;
		bool retValue = false;
		docIntfDictionary = this.CrossTable.GetTrailer();
		trailerDict = this.CrossTable.GetEncryptDictionary();
		// Encryption counts as enabled unless the encrypt dictionary sets this boolean entry
		// false; no encrypt dictionary means not encrypted.
		bool encryptionEnabled = true;
		if (trailerDict != null && trailerDict.ContainsKey(PdfNamedAction.b("", 11)))
		{
			encryptionEnabled = (trailerDict.GetValue(PdfNamedAction.b("", 11)) as PdfBooleanValue).Value;
		}
		if (trailerDict == null || !encryptionEnabled)
		{
			return retValue;
		}
		if (password == null)
		{
			// A missing password is tried as empty.
			password = string.Empty;
		}
		// The trailer must carry this array, whose first element feeds the password check; a
		// missing entry throws.
		IPdfPrimitive iPdfPrimitive = docIntfDictionary.GetValue(PdfNamedAction.b("", 11));
		if (iPdfPrimitive == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 11));
		}
		PdfArray eArray = iPdfPrimitive as PdfArray;
		PdfStringValue idStr = eArray.GetItem(0) as PdfStringValue;
		retValue = true;

		PdfEncryptor encriptic = new PdfEncryptor();
		encriptic.ReadDictionary(trailerDict);

		if (!encriptic.CheckPassword(password, idStr))
		{
			// A failed check closes the document before the exception is thrown.
			Close(true);
			throw new PdfDocumentException(PdfNamedAction.b("", 11));
		}

		// Once the password is accepted, the encrypt dictionary is marked unencrypted, and one
		// encryptor is shared by the security object and the resolver.
		trailerDict.SetEncrypted(false);

		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encriptic;
		base.SetSecurity(security);

		CrossTable.SetEncryptor(encriptic);
		return retValue;
	}

	private PdfDictionary GetFormDictionary()
	{
		PdfCatalog xref = Catalog;
		// The as cast returns null when the resolved entry is not a dictionary;
		// GetAttachmentsDictionary below works the same way.
		PdfDictionary infoObj = PdfObjectResolver.Dereference(xref.GetValue(PdfNamedAction.b("", 10))) as PdfDictionary;
		return infoObj;
	}

	private PdfDictionary GetAttachmentsDictionary()
	{
		PdfCatalog xref = Catalog;
		PdfDictionary infoObj = PdfObjectResolver.Dereference(xref.GetValue(PdfNamedAction.b("", 18))) as PdfDictionary;
		return infoObj;
	}

	#endregion

	/// <summary>
	/// Writes the cross reference table and the sections of the document.
	/// </summary>
	/// <param name="writer"></param>
	private void WriteDocument(PdfWriter writer)
	{
		// Order: bind the writer to this document, rebuild page labels if flagged, write
		// cross-reference data, then write the sections.
		writer.SetDocument((PdfDocumentBase)this);

		if (pageNumbersModified == true)
		{
			RebuildPageList();
		}

		CrossTable.Write(writer);

		PdfSectionWriter trailer = new PdfSectionWriter(writer);
		base.WriteSections(trailer);
	}

	private void WriteOriginalData(PdfWriter writer)
	{
		// The whole source is read from position 0 into one buffer and written before any new
		// data.
		long length = sourceStream.Length;

		byte[] data = new byte[length];
		sourceStream.Position = 0;
		sourceStream.Read(data, 0, (int)length);
		writer.Write(data);
	}

	private Stream TrimTrailingZeros(Stream stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(data, 0, data.Length);
		// Example: bytes 25 50 0 0 give i = 1 and a two-byte copy; an empty or all-zero stream
		// gives i = -1 and an empty copy.
		int i = data.Length - 1;
		while (i >= 0)
		{
			if (data[i] == 0)
			{
				i--;
				continue;
			}
			else
			{
				break;
			}
		}
		byte[] b = new byte[i + 1];
		Array.Copy(data, b, i + 1);
		// The returned stream is left positioned at its end after writing.
		MemoryStream stream1 = new MemoryStream();
		stream1.Write(b, 0, b.Length);
		// The input stream is disposed here, so the caller cannot use it after constructing the
		// document.
		stream.Dispose();
		return stream1;
	}
}
