/*
 * Loads an existing PDF from a path, a byte array or a stream and exposes its form, attachments,
 * bookmarks, page labels, document information and color space, then writes it back out. Every
 * constructor passes its input through ProcessPdfStream, which copies the source into a new memory
 * stream with trailing zero bytes cut off, and then through Load(Stream), which builds the cross
 * table, object cache, catalog, document information and version in that order. The form,
 * attachments, bookmarks and information are created on first access, cached in fields and
 * attached to the catalog. Save either appends to a copy of the source bytes or rewrites the file
 * through a temporary cross table that is put back afterwards.
 */
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex;
using System.Collections.Generic;
using LanvoDex.Bookmarks;
using LanvoDex.Actions;
using System.IO;
using LanvoDex.Attachments;
using System;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;
using System.Security;

internal class PdfFileDocument : PdfDocumentBase
{
	/// <summary>
	/// Set to true by Get_Catalog_Properties when certain catalog entries carry certain keys;
	/// nothing in this class clears it.
	/// </summary>
	private bool m_isDirty;
	private PdfPageNumber m_pageNumber;
	private PdfPageNumberCollection m_pageNumbers;
	/// <summary>
	/// Becomes true on the first AddPageNumber call and tells WritePdfStream to rebuild the page
	/// label entries through BuildPageTree.
	/// </summary>
	private bool m_numbersExist;
	private string m_label;
	private PdfAttachmentCollection m_attachmentCollection;
	private PdfColorSpace m_colorSpace;
	private bool m_isReadOnly;
	private PdfFormWidget m_form;
	/// <summary>
	/// Makes sure the annotation scan in CollectFormFields runs at most once, even when it finds no
	/// fields and m_form stays null.
	/// </summary>
	private bool m_fieldsCollected;
	private PdfBookmarkCollection m_bookmarks;
	private PdfPageTree m_pageTree;
	/// <summary>
	/// Set only by the public constructors, and Dispose closes m_readerStream only when it is set.
	/// </summary>
	private bool new_document;
	private string filename;
	private string m_originalpath;
	/// <summary>
	/// Holds the memory copy made by ProcessPdfStream, which GetPdfDocumentVersion and
	/// CopySourceStream read from.
	/// </summary>
	private Stream m_readerStream;
	/// <summary>
	/// Holds the result of UpdateInternal, which is true only for encrypted files, and GetIsValid
	/// returns it.
	/// </summary>
	private bool m_originalStreamChanged;
	private PdfDocumentInformation m_documentInformation;
	private bool m_disposed;
	private bool newfile;

	internal bool GetIsDirty()
	{
		return m_isDirty;
	}
	internal void SetIsDirty(bool value)
	{
		m_isDirty = value;
	}
	public override PdfPageNumber GetPageNumber()
	{
		return m_pageNumber;
	}
	/// <summary>
	/// The collection is created on the first call, and the flag makes the next save rewrite the
	/// page labels.
	/// </summary>
	public override void AddPageNumber(PdfPageNumber pageNumber)
	{
		if(m_pageNumbers == null)
		{
			m_pageNumbers = new PdfPageNumberCollection();
		}
		m_numbersExist = true;
		m_pageNumbers.Add(pageNumber);
	}
	internal string GetLabel()
	{
		return m_label;
	}
	internal void SetLabel(string label)
	{
		m_label = label;
	}
	/// <summary>
	/// The result is cached, so only the first call looks at the catalog. An existing entry is
	/// wrapped; otherwise CreateAttachments builds an empty collection under the catalog's name
	/// tree.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		if(m_attachmentCollection == null)
		{
			PdfDictionary attachmentsDict = FindAttachmentsDictionary();
			if(attachmentsDict != null)
			{
				m_attachmentCollection = new PdfAttachmentCollection(attachmentsDict, CrossTable);
				Catalog.Attach(m_attachmentCollection);
			}
			else
			{
				CreateAttachments();
			}
		}
		return m_attachmentCollection;
	}
	/// <summary>
	/// Only RGB, CMYK and GrayScale are reported, and any other stored value reads as RGB.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if(m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
		{
			return m_colorSpace;
		}
		return PdfColorSpace.RGB;
	}
	/// <summary>
	/// Applies the same rule on the way in: any value other than the three supported ones is stored
	/// as RGB.
	/// </summary>
	public override void SetColorSpace(PdfColorSpace colorSpace)
	{
		if(colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
		{
			m_colorSpace = colorSpace;
		}
		else
		{
			m_colorSpace = PdfColorSpace.RGB;
		}
	}
	public bool GetIsReadOnly()
	{
		return m_isReadOnly;
	}
	public void SetIsReadOnly(bool value)
	{
		m_isReadOnly = value;
	}
	/// <summary>
	/// Tries four sources in order: the cached form, the catalog's form dictionary, a new empty
	/// form when the document is read-only, and finally a single scan of the page annotations. The
	/// scan can still leave the result null.
	/// </summary>
	public override PdfForm GetAcroForm()
	{
		if(m_form != null)
		{
			return m_form;
		}
		PdfDictionary dict = GetAcroFormDictionary();
		if(dict != null)
		{
			m_form = new PdfFormWidget(dict, CrossTable);
			Catalog.Attach(m_form);
			if(!PdfPageBase.SuppressWidgetLoading)
			{
				// Widgets are initialized on the pages of the document the form's cross table
				// points to, and only on pages that are PdfPageWidget instances.
				PdfFileDocument document = m_form.CrossTable.GetDocument() as PdfFileDocument;
				for(int i = 0; i < document.Pages.Count; i++)
				{
					if(document.Pages[i] is PdfPageWidget)
					{
						(document.Pages[i] as PdfPageWidget).InitializeWidgets();
					}
				}
			}
		}
		else if(GetIsReadOnly())
		{
			m_form = new PdfFormWidget(CrossTable);
			// A read-only document with no form dictionary gets an empty form, which is stored in
			// the catalog and attached to it.
			Catalog.SetReferenceProperty(PdfNamedAction.DecodeString("", 9), new PdfReferenceHolder(m_form));
			Catalog.Attach(m_form);
		}
		if(m_form == null && !m_fieldsCollected)
		{
			// The flag is set before the scan, so a scan that finds nothing is not repeated on
			// later calls.
			m_fieldsCollected = true;
			CollectFormFields();
		}
		return m_form;
	}
	private void CollectFormFields()
	{
		// This scratch form is used only for its field factory, and found fields go into m_form.
		PdfFormWidget Form = new PdfFormWidget(CrossTable);
		PdfField CurrField = null;
		// When widget loading is suppressed, the method returns without scanning, and the flag
		// already set by the caller stops any retry.
		if(PdfPageBase.SuppressWidgetLoading)
		{
			return;
		}
		for(int i = 0; i < Pages.Count; i++)
		{
			PdfPageWidget page = Pages[i] as PdfPageWidget;
			if(page == null)
			{
				continue;
			}
			foreach(PdfDictionary fieldDict in page.TerminalAnnotation)
			{
				CurrField = Form.FieldsWidget.CreateField(fieldDict);
				if(CurrField == null)
				{
					continue;
				}
				// m_form is created only when the first annotation yields a field. A document with
				// no such annotation keeps a null form.
				if(m_form == null)
				{
					m_form = new PdfFormWidget(CrossTable);
					Catalog.Attach(m_form);
				}
				// The raw dictionary and the field object are added together, so TerminalFields
				// and FieldsWidget stay in the same order.
				m_form.TerminalFields.Add(fieldDict);
				m_form.FieldsWidget.Add(CurrField);
			}
		}
	}
	/// <summary>
	/// When the catalog has the checked entry, the existing outline is read once and cached.
	/// Otherwise, or once it is cached, a new empty collection is created on demand and registered
	/// in the catalog.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		PdfDictionary root;
		if(Catalog.ContainsKey(PdfNamedAction.DecodeString("", 8)))
		{
			if(m_bookmarks == null)
			{
				root = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.DecodeString("", 8))) as PdfDictionary;
				m_bookmarks = new PdfBookmarkCollection(root, CrossTable);
				m_bookmarks.ReadBookmarks();
				return m_bookmarks;
			}
		}
		if(m_bookmarks == null)
		{
			m_bookmarks = CreateBookmarks();
		}
		return m_bookmarks;
	}
	internal PdfPageTree GetPageTree()
	{
		if(m_pageTree == null)
		{
			m_pageTree = new PdfPageTree(this);
		}
		return m_pageTree;
	}
	/// <summary>
	/// Returns the value held by PdfNewDocument.ConformanceLevel, not anything read from this file.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		return PdfNewDocument.ConformanceLevel;
	}
	/// <summary>
	/// Opens the file and passes true as the dispose flag, so the file stream is disposed once its
	/// bytes are copied into memory.
	/// </summary>
	[SecurityCritical]
	public PdfFileDocument(string fileName): this(Load(fileName),true)
	{
		new_document=true;
		filename=fileName;
	}
	/// <summary>
	/// The byte array is wrapped in a MemoryStream, which is disposed after ProcessPdfStream copies
	/// it.
	/// </summary>
	public PdfFileDocument(byte[] data)
		: this(Load(data),true)
	{
		new_document=true;
	}
	/// <summary>
	/// When plz_save_me_stream is true, the caller's stream is disposed right after it is copied.
	/// The document reads only from the copy either way.
	/// </summary>
	internal PdfFileDocument(System.IO.Stream stream_to_open,bool plz_save_me_stream)
	{
		System.IO.Stream processed_stream;
		if(stream_to_open==null)
		{
			// A null stream is rejected before any read.
			throw new System.ArgumentNullException(PdfNamedAction.DecodeString("", 4));
		}
		processed_stream=ProcessPdfStream(stream_to_open);
		if(plz_save_me_stream==true)
		{
			stream_to_open.Dispose();
		}
		Load(processed_stream);
	}
	internal PdfFileDocument(System.IO.Stream stream_to_open,string fileName,bool plz_save_me_stream)
	{
		System.IO.Stream processed_stream;
		if(stream_to_open==null)
		{
			throw new System.ArgumentNullException(PdfNamedAction.DecodeString("", 16));
		}
		processed_stream=ProcessPdfStream(stream_to_open);
		if(plz_save_me_stream==true)
		{
			stream_to_open.Dispose();
		}
		// The given name is kept in m_originalpath. UpdateInternal replaces it with an empty
		// string only when it is null and the file is encrypted.
		m_originalpath=fileName;
		Load(processed_stream);
	}
	/// <summary>
	/// The caller's stream is copied and never disposed here, so the caller still owns it.
	/// </summary>
	public PdfFileDocument(System.IO.Stream stream_to_open)
	{
		System.IO.Stream processed_stream;
		if(stream_to_open==null)
		{
			throw new System.ArgumentNullException(PdfNamedAction.DecodeString("", 5));
		}
		processed_stream=ProcessPdfStream(stream_to_open);
		Load(processed_stream);
		new_document=true;
	}
	/// <summary>
	/// Dispose(bool) does not check its flag, so finalization runs the same cleanup as an explicit
	/// Dispose.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}
	/// <summary>
	/// A null path throws ArgumentNullException, and a missing file throws ArgumentException. Files
	/// marked read-only are opened with OpenRead. Other files are opened for reading with read
	/// sharing, and the method falls back to OpenRead if that open throws an IOException.
	/// </summary>
	private static System.IO.Stream Load(string path)
	{
		System.IO.FileInfo file;
		if(path == null)
		{
			throw new System.ArgumentNullException(PdfNamedAction.DecodeString("", 15));
		}
		if(!System.IO.File.Exists(path))
		{
			throw new System.ArgumentException(PdfNamedAction.DecodeString("", 15), PdfNamedAction.DecodeString("", 15));
		}
		file = new System.IO.FileInfo(path);
		if((file.Attributes & System.IO.FileAttributes.ReadOnly) != 0)
		{
			return file.OpenRead();
		}
		try
		{
			return file.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
		}
		catch(System.IO.IOException)
		{
			return file.OpenRead();
		}
	}
	private static System.IO.Stream Load(byte[] data)
	{
		if(data!=null)
		{
			return new System.IO.MemoryStream(data);
		}
		else
		{
			throw new System.ArgumentNullException(PdfNamedAction.DecodeString("", 8));
		}
	}
	/// <summary>
	/// Checks only the cached field, not the catalog, and registers a new empty form in the catalog
	/// when the field is null.
	/// </summary>
	public void EnsureFormWidget()
	{
		if(m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.SetReferenceProperty(PdfNamedAction.DecodeString("", 13), new PdfReferenceHolder(m_form));
			Catalog.Attach(m_form);
		}
	}
	/// <summary>
	/// Replaces any cached collection. CreateNames runs first so that the catalog's names object
	/// exists before the collection is attached to it.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		m_attachmentCollection = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().Attach(m_attachmentCollection);
		return m_attachmentCollection;
	}
	/// <summary>
	/// Replaces any cached collection and stores a reference to it in the catalog.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.SetReferenceProperty(PdfNamedAction.DecodeString("", 4), new PdfReferenceHolder(m_bookmarks));
		return m_bookmarks;
	}
	/// <summary>
	/// OnBeforeSave always runs first. The incremental branch is taken only when IncrementalUpdate
	/// is on and the file's version equals FileStructure.Version. It copies the original bytes and
	/// then writes after them.
	/// </summary>
	public override void Save(System.IO.Stream Stream)
	{
		PdfCrossTable crossTable;
		PdfWriter IOWriter = new PdfWriter(Stream);
		try
		{
			OnBeforeSave();
			if(FileStructure.IncrementalUpdate && GetPdfDocumentVersion(false) == FileStructure.Version)
			{
				CopySourceStream(IOWriter);
				newfile = true;
				WritePdfStream(IOWriter);
			}
			else
			{
				// The full rewrite uses a new cross table built from the old stream and encryption
				// dictionary. The finally block puts the original table back, so the document
				// keeps reading through it even if writing throws.
				crossTable = CrossTable;
				SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
				CrossTable.SetDocument(this);
				try
				{
					WritePdfStream(IOWriter);
				}
				finally
				{
					SetCrossTable(crossTable);
				}
			}
		}
		finally
		{
			if(IOWriter != null)
			{
				((System.IDisposable)IOWriter).Dispose();
			}
		}
	}
	/// <summary>
	/// The form is ensured only when there are fields to add. An empty list leaves the form as it
	/// is, and fields are added in list order with the given page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fieldDictList)
	{
		int i = 0;
		int count = 0;
		if(fieldDictList.Count > 0)
		{
			if(Form == null)
			{
				EnsureFormWidget();
			}
		}
		i = 0;
		count = fieldDictList.Count;
		while(i < count)
		{
			PdfField fieldDict = fieldDictList[i];
			Form.Fields.Add(fieldDict, page);
			i++;
		}
	}
	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase parentPage, List<PdfArray> items)
	{
		PdfPageBase pdfPageBase = Pages.Add(doc, parentPage, items);
		return pdfPageBase;
	}
	/// <summary>
	/// Load usually fills the cache already. When the trailer has no information dictionary, the
	/// base class's DocumentInformation is used instead.
	/// </summary>
	public override PdfDocumentInformation GetDocumentInformation()
	{
		PdfDictionary documentInformation;
		if(m_documentInformation == null)
		{
			PdfDictionary trailer = CrossTable.GetTrailer();
			documentInformation = PdfCrossTable.Dereference(trailer.GetValue(PdfNamedAction.DecodeString("", 19))) as PdfDictionary;
			if(documentInformation == null)
			{
				m_documentInformation = base.DocumentInformation;
			}
			else
			{
				m_documentInformation = new PdfDocumentInformation(documentInformation, Catalog);
			}
		}
		return m_documentInformation;
	}
	/// <summary>
	/// EnsureFormWidget runs when Form is null or is not a PdfFormWidget, and the method then
	/// returns Form.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = Form as PdfFormWidget;
		if(form == null)
		{
			EnsureFormWidget();
		}
		return Form;
	}
	public override void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}
	/// <summary>
	/// m_disposed makes repeated calls do nothing. The method drops the cached form, pages and
	/// bookmarks, and closes the reader stream only for documents made through a public
	/// constructor.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if(m_disposed)
		{
			return;
		}
		m_disposed = true;
		if(new_document && m_readerStream != null)
		{
			m_readerStream.Close();
			m_readerStream.Dispose();
		}
		m_readerStream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}
	/// <summary>
	/// Sections are cleared before the base close runs, and the object is disposed afterwards, so
	/// it cannot be used after Close.
	/// </summary>
	public override void Close(bool programmatically)
	{
		m_sections = null;
		base.Close(programmatically);
		Dispose();
	}
	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares the cross table, catalog, reader stream and
	/// cached collections with the original. Disposing one can close the stream the other reads.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}
	/// <summary>
	/// Builds a fresh numbers array, replacing any earlier one, with a starting page index and a
	/// label element for each kid of the page root. For example, kids holding 3 and 2 pages give
	/// [0, label0, 3, label1].
	/// </summary>
	internal void BuildPageTree()
	{
		PdfDictionary numsDict;
		PdfArray numsArr;
		PdfArray kids;
		PdfPageNumber pngNum;
		int pageIndex = 0;
		numsDict = Catalog.GetValue(PdfNamedAction.DecodeString("", 2)) as PdfDictionary;
		if(numsDict == null)
		{
			numsDict = new PdfDictionary();
			Catalog.SetProperty(PdfNamedAction.DecodeString("", 2), numsDict);
		}
		numsArr = new PdfArray();
		numsDict.SetProperty(PdfNamedAction.DecodeString("", 2), numsArr);
		IPdfPrimitive pagesPrimitive = Catalog.GetValue(PdfNamedAction.DecodeString("", 2));
		PdfDictionary pagesDict = CrossTable.GetObject(pagesPrimitive) as PdfDictionary;
		kids = pagesDict.GetValue(PdfNamedAction.DecodeString("", 2)) as PdfArray;
		for(int i = 0; i < kids.GetCount(); i++)
		{
			// m_pageNumbers is indexed by kid position, and a null entry is replaced by a default
			// PdfPageNumber.
			pngNum = m_pageNumbers[i];
			if(pngNum == null)
			{
				pngNum = new PdfPageNumber();
			}
			numsArr.Add(new PdfNumber(pageIndex));
			PdfReferenceHolder kidReference = kids.GetItem(i) as PdfReferenceHolder;
			PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
			PdfArray kidPages = kid.GetValue(PdfNamedAction.DecodeString("", 2)) as PdfArray;
			// The running index grows by the size of the kid's own array, which counts only its
			// direct children.
			pageIndex += kidPages.GetCount();
			numsArr.Add(((IPdfWrapper)pngNum).GetElement());
		}
	}
	internal override bool GetIsValid()
	{
		return m_originalStreamChanged;
	}
	/// <summary>
	/// Throws unless the stream can both read and seek. The order matters: the cross table must
	/// exist before UpdateInternal reads its trailer, and the catalog must exist before the
	/// document information and version code reads it.
	/// </summary>
	private void Load(System.IO.Stream stream)
	{
		PdfCrossTable trailer;
		PdfDocumentStructure SPart;
		PdfObjectCacheReader objStm;
		if(stream.CanRead == false || stream.CanSeek == false)
		{
			throw new System.ArgumentException(PdfNamedAction.DecodeString("", 19), PdfNamedAction.DecodeString("", 19));
		}
		m_readerStream = stream;
		SPart = new PdfDocumentStructure();
		SetDocumentStructure(SPart);
		m_sections = new PdfSectionCollection(this);
		trailer = new PdfCrossTable(stream, this);
		// The object cache is read from the stream only when the parser has not loaded it yet.
		if(!trailer.GetParser().IsObjectCacheLoaded)
		{
			objStm = new PdfObjectCacheReader(stream, trailer.GetParser());
			var cacheTable = objStm.ReadObjects();
			trailer.GetParser().SetObjectCache(cacheTable, trailer);
		}
		SetCrossTable(trailer);
		m_originalStreamChanged = UpdateInternal();
		SetCatalog(LoadCatalog());
		LoadDocumentInformation();
		RegisterPdfVersion();
		ApplyTaggedPdfProperty();
	}
	private void ApplyTaggedPdfProperty()
	{
		// Copies a boolean from a catalog sub-dictionary into FileStructure.TaggedPdf, and only
		// when both the dictionary and the key are present.
		PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.DecodeString("", 2)) as PdfDictionary;
		if(markInfo != null && markInfo.ContainsKey(PdfNamedAction.DecodeString("", 2)))
		{
			PdfBoolean marked = markInfo.GetValue(PdfNamedAction.DecodeString("", 2)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}
	/// <summary>
	/// LoadFile is true only while Version is assigned. Passing true lets a matching 1.2 file turn
	/// off incremental updates.
	/// </summary>
	private void RegisterPdfVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = GetPdfDocumentVersion(true);
		FileStructure.LoadFile = false;
	}
	/// <summary>
	/// The default is version 1.5. The first line at offset 0 must start with the checked prefix.
	/// After that, the next line read is compared, and a null line gives the default. A catalog
	/// version string that sorts after it takes its place, and a string with no match keeps 1.5.
	/// </summary>
	private PdfVersion GetPdfDocumentVersion(bool hasXmpMetadata)
	{
		IPdfPrimitive version;
		PdfVersion pdfVersion = PdfVersion.Version1_5;
		PdfLineReader simpleReader = new PdfLineReader(m_readerStream);
		simpleReader.SetPosition(0L);
		string versionFromHeader = simpleReader.ReadLine();
		string versionFromCatalog = string.Empty;
		if(Catalog != null && Catalog.ContainsKey(PdfNamedAction.DecodeString("", 10)))
		{
			version = Catalog.GetValue(PdfNamedAction.DecodeString("", 10));
			if(version is PdfReferenceHolder)
			{
				version = (version as PdfReferenceHolder).GetObject();
			}
			// An indirect catalog value is dereferenced first, and the prefix is then put in front
			// of its text so it can be compared with the header line.
			versionFromCatalog = string.Concat(PdfNamedAction.DecodeString("", 10), (version as PdfTextPrimitive).GetValue());
		}
		if(!versionFromHeader.StartsWith(PdfNamedAction.DecodeString("", 10)))
		{
			return pdfVersion;
		}
		versionFromHeader = simpleReader.ReadLine();
		if(versionFromHeader == null)
		{
			return pdfVersion;
		}
		if(versionFromCatalog != string.Empty && string.Compare(versionFromHeader, versionFromCatalog) < 0)
		{
			versionFromHeader = versionFromCatalog;
		}
		if(versionFromHeader == PdfNamedAction.DecodeString("", 10))
		{
			pdfVersion = PdfVersion.Version1_0;
		}
		else if(versionFromHeader == PdfNamedAction.DecodeString("", 10))
		{
			pdfVersion = PdfVersion.Version1_1;
		}
		else if(versionFromHeader == PdfNamedAction.DecodeString("", 10))
		{
			pdfVersion = PdfVersion.Version1_2;
			if(hasXmpMetadata)
			{
				// Only the 1.2 branch with hasXmpMetadata true turns off incremental update. Save
				// passes false, so this never runs during a save.
				FileStructure.IncrementalUpdate = false;
			}
		}
		else if(versionFromHeader == PdfNamedAction.DecodeString("", 10))
		{
			pdfVersion = PdfVersion.Version1_3;
		}
		else if(versionFromHeader == PdfNamedAction.DecodeString("", 10))
		{
			pdfVersion = PdfVersion.Version1_4;
		}
		else if(versionFromHeader == PdfNamedAction.DecodeString("", 10))
		{
			pdfVersion = PdfVersion.Version1_5;
		}
		else if(versionFromHeader == PdfNamedAction.DecodeString("", 10))
		{
			pdfVersion = PdfVersion.Version1_6;
		}
		else if(versionFromHeader == PdfNamedAction.DecodeString("", 10))
		{
			pdfVersion = PdfVersion.Version1_7;
		}
		return pdfVersion;
	}
	/// <summary>
	/// Wraps the cross table's catalog dictionary in a PdfObjectRegistry, re-registers the raw
	/// catalog's reference against the wrapper and then scans its properties.
	/// </summary>
	private PdfObjectRegistry LoadCatalog()
	{
		PdfObjectRegistry catalogCrossRef;
		PdfDictionary catalogDict;
		catalogCrossRef = new PdfObjectRegistry(this, CrossTable.GetDocumentCatalog());
		PdfObjects.ReregisterReference(CrossTable.GetDocumentCatalog(), catalogCrossRef);
		catalogDict = catalogCrossRef;
		if(catalogDict != null)
		{
			Get_Catalog_Properties(catalogDict);
		}
		return catalogCrossRef;
	}
	/// <summary>
	/// Sets the dirty flag when a catalog entry, direct or through a reference, contains the
	/// checked keys. The second check runs only if the first did not already set the flag.
	/// </summary>
	private void Get_Catalog_Properties(PdfDictionary catalog)
	{
		IPdfPrimitive entry;
		PdfDictionary entryDict;
		if(catalog.ContainsKey(PdfNamedAction.DecodeString("", 3)))
		{
			entry = catalog.GetValue(PdfNamedAction.DecodeString("", 3));
			if(entry is PdfReferenceHolder)
			{
				entryDict = (entry as PdfReferenceHolder).GetObject() as PdfDictionary;
				if(entryDict != null && entryDict.ContainsKey(PdfNamedAction.DecodeString("", 3)))
				{
					SetIsDirty(true);
				}
			}
			else if(entry is PdfDictionary)
			{
				entryDict = entry as PdfDictionary;
				if(entryDict.ContainsKey(PdfNamedAction.DecodeString("", 3)) || entryDict.ContainsKey(PdfNamedAction.DecodeString("", 3)))
				{
					SetIsDirty(true);
				}
			}
		}
		if(GetIsDirty() || !catalog.ContainsKey(PdfNamedAction.DecodeString("", 3)))
		{
			return;
		}
		entry = catalog.GetValue(PdfNamedAction.DecodeString("", 3));
		if(entry is PdfReferenceHolder)
		{
			entryDict = (entry as PdfReferenceHolder).GetObject() as PdfDictionary;
			if(entryDict != null && (entryDict.ContainsKey(PdfNamedAction.DecodeString("", 3)) || entryDict.ContainsKey(PdfNamedAction.DecodeString("", 3))))
			{
				SetIsDirty(true);
			}
		}
		else if(entry is PdfDictionary)
		{
			entryDict = entry as PdfDictionary;
			if(entryDict.ContainsKey(PdfNamedAction.DecodeString("", 3)) || entryDict.ContainsKey(PdfNamedAction.DecodeString("", 3)))
			{
				SetIsDirty(true);
			}
		}
	}
	private void LoadDocumentInformation()
	{
		PdfDictionary information = null;
		// A direct info dictionary is wrapped in a new reference holder and added to the cross
		// table's object collection. An indirect one is only dereferenced.
		IPdfPrimitive infoPrimitive = CrossTable.GetTrailer().GetValue(PdfNamedAction.DecodeString("", 14));
		if(infoPrimitive != null)
		{
			if(infoPrimitive is PdfReferenceHolder)
			{
				information = PdfCrossTable.Dereference(infoPrimitive) as PdfDictionary;
			}
			else
			{
				PdfReferenceHolder reference = new PdfReferenceHolder(infoPrimitive);
				information = PdfCrossTable.Dereference(reference) as PdfDictionary;
				CrossTable.GetObjectCollection().Add(information);
			}
		}
		// When the trailer has no info dictionary, m_documentInformation stays null and
		// GetDocumentInformation later falls back to the base class.
		if(information != null)
		{
			m_documentInformation = new PdfDocumentInformation(information, Catalog);
			PdfObjects.ReregisterReference(information, ((IPdfWrapper)m_documentInformation).GetElement());
		}
	}
	/// <summary>
	/// Returns true only for encrypted files. Such a file must have the checked trailer entry, or a
	/// PdfDocumentException is thrown.
	/// </summary>
	private bool UpdateInternal()
	{
		IPdfPrimitive updateProcess;
		bool isUpdate = false;
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptDictionary = CrossTable.GetEncryptionDictionary();
		if(encryptDictionary != null)
		{
			if(m_originalpath == null)
			{
				m_originalpath = string.Empty;
			}
			updateProcess = trailer.GetValue(PdfNamedAction.DecodeString("", 14));
			if(updateProcess == null)
			{
				throw new PdfDocumentException(PdfNamedAction.DecodeString("", 14));
			}
			PdfArray identifiers = updateProcess as PdfArray;
			identifiers.GetItem(0);
			isUpdate = true;
		}
		return isUpdate;
	}
	/// <summary>
	/// Returns the dereferenced form dictionary from the catalog, or null when that value is not a
	/// dictionary. When the fields array is empty, the entry is looked up again.
	/// </summary>
	private PdfDictionary GetAcroFormDictionary()
	{
		PdfObjectRegistry catalog = Catalog;
		PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.DecodeString("", 7))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if(formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.DecodeString("", 7)))
		{
			fields = formDictionary.GetValue(PdfNamedAction.DecodeString("", 7)) as PdfArray;
		}
		if(catalog.ContainsKey(PdfNamedAction.DecodeString("", 7)) && fields.GetCount() == 0)
		{
			formDictionary = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.DecodeString("", 7))) as PdfDictionary;
		}
		return formDictionary;
	}
	/// <summary>
	/// Returns null when the dereferenced catalog value is not a dictionary.
	/// </summary>
	private PdfDictionary FindAttachmentsDictionary()
	{
		PdfObjectRegistry catalog = Catalog;
		return PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.DecodeString("", 9))) as PdfDictionary;
	}
	/// <summary>
	/// The writer is bound to the document before anything is written. Page labels are rebuilt only
	/// after AddPageNumber has been called. The stream saver is set up only after the cross table
	/// has finished writing.
	/// </summary>
	private void WritePdfStream(PdfWriter IOWriter)
	{
		IOWriter.SetDocument(this);
		if(m_numbersExist)
		{
			BuildPageTree();
		}
		CrossTable.Save(IOWriter);
		PdfStreamSaver saver = new PdfStreamSaver(IOWriter);
		SetStreamSaver(saver);
	}
	/// <summary>
	/// Rewinds the reader stream and writes all of it, so incremental output starts with the
	/// original bytes.
	/// </summary>
	private void CopySourceStream(PdfWriter IOWriter)
	{
		long length = m_readerStream.Length;
		byte[] buffer = new byte[length];
		m_readerStream.Position = 0L;
		m_readerStream.Read(buffer, 0, (int)length);
		IOWriter.Write(buffer);
	}
	/// <summary>
	/// Reads the whole source from position 0 and walks back past trailing zero bytes. For example,
	/// 10 bytes ending in 3 zeros give lastIndex 6, and the first 7 bytes are copied into a new
	/// MemoryStream.
	/// </summary>
	private System.IO.Stream ProcessPdfStream(System.IO.Stream stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(data, 0, data.Length);
		int lastIndex = data.Length - 1;
		while(data[lastIndex] == 0)
		{
			lastIndex--;
		}
		byte[] trimmed = new byte[lastIndex + 1];
		Array.Copy(data, trimmed, lastIndex + 1);
		data = null;
		System.IO.MemoryStream result = new System.IO.MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return result;
	}
}
