/*
 * Loads a PDF from a path, byte array or stream into a private in-memory copy, parses its
 * cross-reference data and catalog, and then serves the form, bookmarks, attachments, signatures
 * and conformance level on demand. Every constructor funnels into Load, which installs the stream,
 * object registry, sections, cross table, encryption state, catalog, version and tagged flag in
 * that order. Saving either appends new data after the original bytes, when the encryption state,
 * version and incremental-update setting allow it, or rewrites the document through a temporary
 * fresh cross table. The signature members share the form found through Form and read signed byte
 * ranges straight from _stream. ReleaseResources clears the streams and cached collections, and
 * only its first call does anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Strings = LanvoDex.Actions.PdfNamedAction;

internal partial class PdfFileDocument : LanvoDex.PdfDocumentBase, IDisposable {
  /// <summary>
  /// Opens the file for reading and lets the internal constructor copy it into memory and dispose
  /// the file stream. It then records the path that SaveToFile writes back to. Setting _is_loaded
  /// lets ReleaseResources close the in-memory copy.
  /// </summary>
  public PdfFileDocument(string A_0) : this(OpenFile(A_0), true) {
    _is_loaded = true;
    _path = A_0;
  }

  /// <summary>
  /// Chains to the public stream-and-password constructor, which stores the password in _password
  /// before Load. SetPassword then keeps the same value separately as _documentPassword, the value
  /// GetPassword returns.
  /// </summary>
  public PdfFileDocument(string A_0, string A_1) : this(OpenFile(A_0), A_1) {
    _is_loaded = true;
    SetPassword(A_1);
    _path = A_0;
  }

  /// <summary>
  /// No path is recorded here, so SaveToFile on a document built from bytes saves into _buffer and
  /// writes nothing to disk.
  /// </summary>
  public PdfFileDocument(byte[] A_0) : this(OpenBytes(A_0), true) {
    _is_loaded = true;
  }

  public PdfFileDocument(byte[] A_0, string A_1) : this(OpenBytes(A_0), A_1) {
    SetPassword(A_1);
    _is_loaded = true;
  }

  /// <summary>
  /// A_1 decides whether the source stream is disposed once its bytes are copied; the path and
  /// byte-array constructors pass true because they opened that stream themselves. Load always
  /// works on the copy, never on A_0.
  /// </summary>
  internal PdfFileDocument(Stream A_0, bool A_1) {
    _buffer = new MemoryStream();
    if (A_0 == null)
      throw new ArgumentNullException(Strings.GetString("", 6));
    Stream stream = CopyStream(A_0);
    if (A_1)
      A_0.Dispose();
    Load(stream);
  }

  /// <summary>
  /// Same flow as the previous constructor, but the password A_2 is stored in _password before
  /// Load, so the encryption check inside Load can use it.
  /// </summary>
  internal PdfFileDocument(Stream A_0, string A_1, bool A_2) {
    _buffer = new MemoryStream();
    if (A_0 == null)
      throw new ArgumentNullException(Strings.GetString("", 2));
    Stream stream = CopyStream(A_0);
    if (A_2)
      A_0.Dispose();
    _password = A_1;
    Load(stream);
  }

  /// <summary>
  /// The caller's stream is copied and never disposed here, so the caller keeps ownership of it.
  /// </summary>
  public PdfFileDocument(Stream A_0) {
    _buffer = new MemoryStream();
    if (A_0 == null)
      throw new ArgumentNullException(Strings.GetString("", 14));
    Stream stream = CopyStream(A_0);
    Load(stream);
    _is_loaded = true;
  }

  /// <summary>
  /// Both arguments are required. The password is stored before Load because Load passes _password
  /// by reference to Security.CheckEncryption.
  /// </summary>
  public PdfFileDocument(Stream A_0, string A_1) {
    _buffer = new MemoryStream();
    if (A_0 == null)
      throw new ArgumentNullException(Strings.GetString("", 13));
    if (A_1 == null)
      throw new ArgumentNullException(Strings.GetString("", 13));
    _password = A_1;
    Stream stream = CopyStream(A_0);
    Load(stream);
  }

  /// <summary>
  /// Passing false skips disposing the pages' render objects when finalizing; only streams and
  /// cached references are released.
  /// </summary>
  ~PdfFileDocument() {
    ReleaseResources(false);
  }

  /// <summary>
  /// A missing file raises ArgumentException before any open is attempted. A file with the
  /// read-only attribute goes straight to OpenRead; any other file is opened with FileShare.Read
  /// first.
  /// </summary>
  private static Stream OpenFile(string A_0) {
    if (A_0 == null)
      throw new ArgumentNullException(Strings.GetString("", 7));
    if (!System.IO.File.Exists(A_0))
      throw new ArgumentException(Strings.GetString("", 7), Strings.GetString("", 7));
    System.IO.FileInfo fileInfo = new System.IO.FileInfo(A_0);
    bool readOnly = (fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
    if (readOnly)
      return fileInfo.OpenRead();
    Stream stream;
    try {
      stream = fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
    } catch (IOException) {
      // An IOException from the shared open is retried once through OpenRead, and any failure
      // there propagates to the caller.
      stream = fileInfo.OpenRead();
    }
    return stream;
  }

  /// <summary>
  /// MemoryStream wraps the caller's array without copying it; the independent copy is made later
  /// by CopyStream.
  /// </summary>
  private static Stream OpenBytes(byte[] A_0) {
    if (A_0 == null) {
      throw new ArgumentNullException(Strings.GetString("", 6));
    }
    var result = new MemoryStream(A_0);
    return result;
  }

  internal bool IsModified() {
    return _isModified;
  }

  internal void SetModified(bool A_0) {
    _isModified = A_0;
  }

  public override LanvoDex.PdfPageNumber GetPageNumber() {
    return _pageNumber;
  }

  /// <summary>
  /// This does not change _pageNumber, which GetPageNumber returns. It appends A_0 to the
  /// collection and sets _hasPageNumbers, which makes WriteDocument rebuild the page labels through
  /// BuildPageTree on the next save.
  /// </summary>
  public override void SetPageNumber(LanvoDex.PdfPageNumber A_0) {
    if (_pageNumberCollection == null)
      _pageNumberCollection = new LanvoDex.PdfPageNumberCollection();
    _hasPageNumbers = true;
    _pageNumberCollection.Add(A_0);
  }

  internal string GetPassword() {
    return _documentPassword;
  }

  internal void SetPassword(string A_0) {
    _documentPassword = A_0;
  }

  public void SaveToFile() {
    // The stream is rewound before the write check, so a read-only stream still has its position
    // reset before the PdfException is raised.
    _stream.Position = 0L;
    if (!_stream.CanWrite) throw new LanvoDex.Exceptions.PdfException(Strings.GetString("", 13));
    PdfStreamWriter writer = new PdfStreamWriter(_stream);
    try {
      // The incremental branch needs the security-enabled state to match the state found at load,
      // an unchanged encryptor when the document is encrypted, and incremental update still on. In
      // that case Save writes into the loaded stream itself, and the method returns without
      // touching the file at _path.
      if (Security.Enabled == _is_encrypted
          && (!_is_encrypted || !Security.Encryptor.HasChanged())
          && FileStructure.IncrementalUpdate
          && _stream.CanWrite) {
        // Incremental update of an already loaded document.
        writer.Position = 0L;
        Save(_stream);
        return;
      }
      // Otherwise the document is saved into _buffer. Without a path, nothing further happens.
      Save((Stream)_buffer);
      if (string.IsNullOrEmpty(_path))
        return;
      // FileMode.Open requires the file at _path to exist. The file then receives _stream's bytes,
      // read from position 0 up to the stream's length.
      Stream file = new System.IO.FileStream(_path, System.IO.FileMode.Open, System.IO.FileAccess.Write);
      try {
        // The cast to int limits the copied length to int.MaxValue bytes.
        int length = (int)_stream.Length;
        _stream.Position = 0L;
        byte[] data = new byte[length];
        _stream.Read(data, 0, length);
        file.Write(data, 0, length);
        file.Flush();
      } finally {
        if (file != null)
          ((System.IDisposable)file).Dispose();
      }
    } finally {
      if (writer != null)
        ((System.IDisposable)writer).Dispose();
    }
  }

  /// <summary>
  /// Creates the empty form widget at most once. It registers the widget in the catalog through an
  /// indirect reference and attaches it, so later calls leave an existing _form alone.
  /// </summary>
  public void EnsureFormWidget() {
    if (_form == null) {
      _form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
      Catalog.SetValue(Strings.GetString("", 9), new IndirectReference(_form));
      Catalog.AttachElement(_form);
    }
  }

  /// <summary>
  /// A form is created only when there is at least one field to add. Fields are then added in list
  /// order, each tied to page A_1.
  /// </summary>
  internal override void AddFields(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<LanvoDex.Fields.PdfField> A_2) {
    if (A_2.Count > 0 && Form == null)
      EnsureFormWidget();
    for (int index = 0, count = A_2.Count; index < count; index++) {
      LanvoDex.Fields.PdfField field = A_2[index];
      Form.Fields.Add(field, A_1);
    }
  }

  /// <summary>
  /// Cloning is handed to the page collection, which receives the source document, the page and the
  /// array list unchanged.
  /// </summary>
  internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<PdfArray> A_2) {
    LanvoDex.PdfPageBase page = Pages.Add(A_0, A_1, A_2);
    return page;
  }

  public override LanvoDex.PdfDocumentInformation GetDocumentInformation() {
    return base.DocumentInformation;
  }

  /// <summary>
  /// Any Form that is not a PdfFormWidget, null included, triggers EnsureFormWidget before Form is
  /// returned.
  /// </summary>
  internal override LanvoDex.Fields.PdfForm GetForm() {
    LanvoDex.Widget.PdfFormWidget formWidget = this.Form as LanvoDex.Widget.PdfFormWidget;
    if (formWidget == null) {
      EnsureFormWidget();
    }
    return Form;
  }

  /// <summary>
  /// Suppressing finalization after the full release stops the finalizer from running
  /// ReleaseResources again later.
  /// </summary>
  public override void Dispose2() {
    ReleaseResources(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The isDisposed guard makes every call after the first a no-op, so Dispose2 followed by
  /// finalization, or repeated calls, release nothing twice.
  /// </summary>
  private void ReleaseResources(bool A_0) {
    if (isDisposed)
      return;
    isDisposed = true;
    // Render pages are disposed only on the explicit path (A_0 true), never from the finalizer.
    if (A_0 && Pages.Count > 0) {
      for (int index = 0; index < Pages.Count; index++) {
        LanvoDex.PdfPageBase page = Pages[index];
        PdfPage2 renderPage = page.RenderPage;
        if (renderPage != null)
          renderPage.Dispose();
      }
    }
    // The loaded stream is closed only when _is_loaded is set; the cached form, pages and
    // bookmarks are dropped in every case.
    if (_is_loaded && _stream != null) {
      _stream.Close();
      _stream.Dispose();
    }
    if (_buffer != null) {
      _buffer.Close();
      _buffer = null;
    }
    _stream = null;
    _form = null;
    MPages = null;
    _bookmarks = null;
  }

  /// <summary>
  /// The sections are cleared before the base close runs, and Dispose is called last.
  /// </summary>
  public override void Close(bool A_0) {
    m_sections = null;
    base.Close(A_0);
    Dispose();
  }

  /// <summary>
  /// MemberwiseClone is a shallow copy, so the clone shares _stream, _buffer, the catalog and the
  /// cached collections with the original, and releasing resources on either can close the shared
  /// stream.
  /// </summary>
  public override object Clone() {
    return MemberwiseClone();
  }

  /// <summary>
  /// Builds the page-label number array. A dictionary under a catalog key is ensured, its array is
  /// replaced, and then each kid of the pages dictionary adds two entries: the running start page
  /// index, followed by the brush of the page number at the same index. For example, kids holding 3
  /// and 2 pages give [0, brush0, 3, brush1].
  /// </summary>
  internal void BuildPageTree() {
    PdfDictionary pageLabels = Catalog.GetValue(Strings.GetString("", 13)) as PdfDictionary;
    if (pageLabels == null) {
      pageLabels = new PdfDictionary();
      Catalog.SetValue2(Strings.GetString("", 13), pageLabels);
    }
    // A new array is stored on each call, so labels from an earlier save are discarded rather than
    // added to.
    PdfArray numbers = new PdfArray();
    pageLabels.SetValue2(Strings.GetString("", 13), numbers);

    PdfObject pagesReference = Catalog.GetValue(Strings.GetString("", 13));
    PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
    PdfArray kids = pages.GetValue(Strings.GetString("", 13)) as PdfArray;

    int pageIndex = 0;
    for (int index = 0; index < kids.GetCount(); index++) {
      // Entries are picked by kid index, not by page index. A null entry falls back to a default
      // PdfPageNumber.
      LanvoDex.PdfPageNumber pageNumber = _pageNumberCollection[index];
      if (pageNumber == null)
        pageNumber = new LanvoDex.PdfPageNumber();
      numbers.Add(new PdfNumber(pageIndex));
      IndirectReference kidReference = kids.GetAt(index) as IndirectReference;
      PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
      PdfArray kidPages = kid.GetValue(Strings.GetString("", 13)) as PdfArray;
      pageIndex += kidPages.GetCount();
      numbers.Add(((IBrushProvider)pageNumber).GetBrush());
    }
  }

  internal override bool IsEncrypted() {
    return _is_encrypted;
  }

  /// <summary>
  /// A stream that cannot both read and seek is rejected, because parsing and later byte-range
  /// reads move the position freely.
  /// </summary>
  private void Load(Stream A_0) {
    if (!A_0.CanRead || !A_0.CanSeek)
      throw new ArgumentException(Strings.GetString("", 9), Strings.GetString("", 9));
    _stream = A_0;
    ObjectRegistry2 objects = new ObjectRegistry2();
    SetPdfObjects(objects);
    m_sections = new LanvoDex.PdfSectionCollection(this);
    ObjectResolver crossTable = new ObjectResolver(A_0, this);
    // When the reader reports an invalid cross-reference table, the object table is rebuilt with
    // ObjectTableReader and its entries replace the reader's before the cross table is installed.
    if (!crossTable.GetReader().isXrefValid) {
      ObjectTableReader tableReader = new ObjectTableReader(A_0, crossTable.GetReader());
      Dictionary<long, PdfDocumentReader.ObjectEntry> entries = tableReader.ReadObjectTable();
      crossTable.GetReader().ReplaceEntries(entries, crossTable);
    }
    SetCrossTable(crossTable);
    // The encryption check runs after the cross table is installed and before the catalog is
    // created. ReadVersion must come after SetCatalog, because DetectVersion consults Catalog.
    _is_encrypted = Security.CheckEncryption(ref _password);
    SetCatalog(CreateCatalog());
    ReadVersion();
    ReadTaggedFlag();
    // ApplyCatalogFlag runs only when the catalog entry is a boolean set to true; a missing, false
    // or non-boolean value is ignored.
    if (Catalog.ContainsKey2(Strings.GetString("", 9))) {
      PdfObject flag = Catalog.GetValue(Strings.GetString("", 9));
      if (flag is PdfBooleanObject && (flag as PdfBooleanObject).GetValue())
        ApplyCatalogFlag();
    }
  }

  private void ReadTaggedFlag() {
    // When the entry exists but is not a boolean, as yields null; otherwise TaggedPdf takes the
    // boolean's value.
    PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetValue(Strings.GetString("", 2)) as PdfDictionary;
    if (markInfo != null && markInfo.ContainsKey2(Strings.GetString("", 2))) {
      PdfBooleanObject marked = markInfo.GetValue(Strings.GetString("", 2)) as PdfBooleanObject;
      FileStructure.TaggedPdf = marked.GetValue();
    }
  }

  private void ReadVersion() {
    // LoadFile is true only while DetectVersion(true) runs during loading.
    FileStructure.LoadFile = true;
    FileStructure.Version = DetectVersion(true);
    FileStructure.LoadFile = false;
  }

  /// <summary>
  /// Returns Version1_5 by default, which is also the result when the header prefix is missing, the
  /// second line is null, or the text is not in the lookup table.
  /// </summary>
  private LanvoDex.PdfVersion DetectVersion(bool A_0) {
    LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;

    ContentReader2 reader = new ContentReader2(_stream);
    reader.SetPosition(0L);
    // The first ReadLine result is only tested for a prefix. The value compared and looked up is
    // the result of the second ReadLine call.
    string header = reader.ReadLine();
    string catalogVersion = string.Empty;
    if (Catalog != null) {
      // A version in the catalog overrides the file header when it is newer.
      if (Catalog.ContainsKey2(Strings.GetString("", 2))) {
        PdfObject versionObject = Catalog.GetValue(Strings.GetString("", 2));
        if (versionObject is IndirectReference) {
          // An indirect version entry is resolved first, because the as PdfName cast below needs
          // the direct object.
          versionObject = (versionObject as IndirectReference).GetInnerObject();
        }
        catalogVersion = string.Concat(Strings.GetString("", 2), (versionObject as PdfName).GetName());
      }
    }
    if (!header.StartsWith(Strings.GetString("", 2)))
      return version;
    header = reader.ReadLine();
    if (header == null)
      return version;
    // The catalog version replaces the header text only when the header sorts before it under
    // string.Compare.
    if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
      header = catalogVersion;

    // The lookup table is built on first use and cached in a static field, so later documents
    // reuse it.
    if (KeywordTables.LookupTable020 == null) {
      Dictionary<string, int> table = new Dictionary<string, int>(8);
      table.Add(Strings.GetString("", 2), 0);
      table.Add(Strings.GetString("", 2), 1);
      table.Add(Strings.GetString("", 2), 2);
      table.Add(Strings.GetString("", 2), 3);
      table.Add(Strings.GetString("", 2), 4);
      table.Add(Strings.GetString("", 2), 5);
      table.Add(Strings.GetString("", 2), 6);
      table.Add(Strings.GetString("", 2), 7);
      KeywordTables.LookupTable020 = table;
    }
    int index;
    if (!KeywordTables.LookupTable020.TryGetValue(header, out index))
      return version;
    switch (index) {
      case 0:
        version = LanvoDex.PdfVersion.Version1_0;
        break;
      case 1:
        version = LanvoDex.PdfVersion.Version1_1;
        break;
      case 2:
        version = LanvoDex.PdfVersion.Version1_2;
        // Only this case, and only when A_0 is true (the load-time call), turns incremental update
        // off. Save calls DetectVersion(false) so that its check leaves the setting alone.
        if (A_0)
          FileStructure.IncrementalUpdate = false;
        break;
      case 3:
        version = LanvoDex.PdfVersion.Version1_3;
        break;
      case 4:
        version = LanvoDex.PdfVersion.Version1_4;
        break;
      case 5:
        version = LanvoDex.PdfVersion.Version1_5;
        break;
      case 6:
        version = LanvoDex.PdfVersion.Version1_6;
        break;
      case 7:
        version = LanvoDex.PdfVersion.Version1_7;
        break;
    }
    return version;
  }

  private CatalogObject CreateCatalog() {
    // The cross table's catalog dictionary is wrapped in a CatalogObject, and the wrapper replaces
    // the original in the object registry so later lookups return the wrapper.
    CatalogObject catalog = new CatalogObject(this, CrossTable.GetDocumentCatalog());
    PdfObjects.ReplaceObject(CrossTable.GetDocumentCatalog(), catalog);
    PdfDictionary catalogDictionary = catalog;
    if (catalogDictionary != null)
      CheckModifications(catalogDictionary);
    return catalog;
  }

  /// <summary>
  /// Two passes each test a catalog entry that may be either an indirect reference to a dictionary
  /// or a direct dictionary, and set the modified flag on a key match. The second pass is skipped
  /// once the first has set the flag. Nothing here ever clears the flag.
  /// </summary>
  private void CheckModifications(PdfDictionary A_0) {
    if (A_0.ContainsKey2(Strings.GetString("", 8))) {
      if (A_0.GetValue(Strings.GetString("", 8)) is IndirectReference) {
        IndirectReference reference = A_0.GetValue(Strings.GetString("", 8)) as IndirectReference;
        PdfDictionary entry = reference.GetInnerObject() as PdfDictionary;
        if (entry != null && entry.ContainsKey2(Strings.GetString("", 8)))
          SetModified(true);
      } else if (A_0.GetValue(Strings.GetString("", 8)) is PdfDictionary) {
        PdfDictionary entry = A_0.GetValue(Strings.GetString("", 8)) as PdfDictionary;
        if (entry.ContainsKey2(Strings.GetString("", 8)) || entry.ContainsKey2(Strings.GetString("", 8)))
          SetModified(true);
      }
    }
    if (IsModified())
      return;
    if (!A_0.ContainsKey2(Strings.GetString("", 8)))
      return;
    if (A_0.GetValue(Strings.GetString("", 8)) is IndirectReference) {
      IndirectReference reference = A_0.GetValue(Strings.GetString("", 8)) as IndirectReference;
      PdfDictionary entry = reference.GetInnerObject() as PdfDictionary;
      if (entry != null && (entry.ContainsKey2(Strings.GetString("", 8)) || entry.ContainsKey2(Strings.GetString("", 8))))
        SetModified(true);
    } else if (A_0.GetValue(Strings.GetString("", 8)) is PdfDictionary) {
      PdfDictionary entry = A_0.GetValue(Strings.GetString("", 8)) as PdfDictionary;
      if (entry.ContainsKey2(Strings.GetString("", 8)) || entry.ContainsKey2(Strings.GetString("", 8)))
        SetModified(true);
    }
  }

  /// <summary>
  /// Returns the dereferenced catalog dictionary, or null when the catalog entry is missing or is
  /// not a dictionary. GetFormWidget treats a non-null result as an existing form.
  /// </summary>
  internal PdfDictionary GetPagesDictionary() {
    CatalogObject catalog = Catalog;
    PdfDictionary formDictionary = ObjectResolver.Dereference(catalog.GetValue(Strings.GetString("", 7))) as PdfDictionary;
    // fields starts as an empty array, so the count check below still works when the dictionary or
    // its entry is missing.
    PdfArray fields = new PdfArray();
    if (formDictionary != null && formDictionary.ContainsKey2(Strings.GetString("", 7))) {
      fields = formDictionary.GetValue(Strings.GetString("", 7)) as PdfArray;
    }
    if (catalog.ContainsKey2(Strings.GetString("", 7)) && fields.GetCount() == 0) {
      formDictionary = ObjectResolver.Dereference(catalog.GetValue(Strings.GetString("", 7))) as PdfDictionary;
    }
    return formDictionary;
  }

  /// <summary>
  /// Returns null when the catalog has no such entry; GetAttachments then creates a fresh
  /// attachment collection.
  /// </summary>
  private PdfDictionary GetNamesDictionary() {
    CatalogObject catalog = Catalog;
    PdfDictionary names = ObjectResolver.Dereference(catalog.GetValue(Strings.GetString("", 14))) as PdfDictionary;
    return names;
  }

  private void WriteDocument(PdfStreamWriter A_0) {
    A_0.SetDocument(this);
    // Page labels are rebuilt only after SetPageNumber has been called at least once.
    if (_hasPageNumbers) {
      BuildPageTree();
    }
    CrossTable.Save(A_0);
    // The signature context is created after the cross table has been written, so it is bound to
    // the writer once the document content is out.
    var signatureContext = new ISignatureStreamContext(A_0);
    SetSignatureContext(signatureContext);
  }

  /// <summary>
  /// Used by the incremental save to write the whole original stream from position 0 first, so new
  /// objects are appended after the untouched original bytes.
  /// </summary>
  private void CopyStreamTo(PdfStreamWriter A_0) {
    long length = _stream.Length;
    byte[] data = new byte[length];
    _stream.Position = 0L;
    _stream.Read(data, 0, (int)length);
    A_0.WriteBytes(data);
  }

  private Stream CopyStream(Stream A_0) {
    // Copies the stream without its trailing zero bytes.
    byte[] data = new byte[A_0.Length];
    A_0.Position = 0;
    A_0.Read(data, 0, data.Length);
    int last = data.Length - 1;
    while (true) {
      if (data[last] != 0) break;
      last--;
    }
    byte[] trimmed = new byte[last + 1];
    Array.Copy(data, trimmed, last + 1);
    data = null;
    // After Write, the returned stream's position is at its end.
    MemoryStream result = new MemoryStream();
    result.Write(trimmed, 0, trimmed.Length);
    trimmed = null;
    return result;
  }

  /// <summary>
  /// Any existing attachment collection is replaced. The catalog's names entry is created and the
  /// new collection is registered there as the embedded files.
  /// </summary>
  public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
    _attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
    Catalog.CreateNames();
    Catalog.GetNames().SetEmbeddedFiles(_attachments);
    return _attachments;
  }

  /// <summary>
  /// Any existing bookmark collection is replaced, and the catalog entry is pointed at the new
  /// collection through an indirect reference.
  /// </summary>
  public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
    _bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
    Catalog.SetValue(Strings.GetString("", 4), new IndirectReference(_bookmarks));
    return _bookmarks;
  }

  /// <summary>
  /// Created once and then cached. With a names dictionary, the collection is loaded from it and
  /// attached to the catalog; without one, CreateAttachments adds a fresh, empty collection to the
  /// catalog.
  /// </summary>
  public override LanvoDex.Attachments.PdfAttachmentCollection GetAttachments() {
    if (_attachments == null) {
      PdfDictionary names = GetNamesDictionary();
      if (names == null) {
        CreateAttachments();
      }
      else {
        _attachments = new LanvoDex.Attachments.PdfAttachmentCollection(names, CrossTable);
        Catalog.AttachElement(_attachments);
      }
    }
    return _attachments;
  }

  /// <summary>
  /// With an outline entry in the catalog, the bookmarks are loaded from it. Without one, an empty
  /// collection is created and written into the catalog, so reading the bookmarks of a document
  /// that has none changes its catalog.
  /// </summary>
  public override LanvoDex.Bookmarks.PdfBookmarkCollection GetBookmarks() {
    if (_bookmarks == null &&
        Catalog.ContainsKey2(Strings.GetString("", 12))) {
      PdfDictionary outlines = (ObjectResolver.Dereference(Catalog.GetValue(Strings.GetString("", 12)))) as PdfDictionary;
      _bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
      _bookmarks.Load();
    }
    else if (_bookmarks == null) {
      _bookmarks = CreateBookmarks();
    }
    return _bookmarks;
  }

  /// <summary>
  /// Created at most once per document and then reused.
  /// </summary>
  internal DocumentWrapper GetDocumentWrapper() {
    if (_JSInfo == null) {
      _JSInfo = new DocumentWrapper(this);
    }
    return _JSInfo;
  }

  /// <summary>
  /// Only GrayScale, CMYK and RGB are kept; any other stored value reads back as RGB.
  /// </summary>
  public override LanvoDex.Graphics.PdfColorSpace GetColorSpace() {
    if (_colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale ||
        _colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK ||
        _colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB)
      return _colorSpace;
    return LanvoDex.Graphics.PdfColorSpace.RGB;
  }

  /// <summary>
  /// Any value other than the three supported spaces is stored as RGB.
  /// </summary>
  public override void SetColorSpace(LanvoDex.Graphics.PdfColorSpace A_0) {
    if (A_0 == LanvoDex.Graphics.PdfColorSpace.GrayScale ||
        A_0 == LanvoDex.Graphics.PdfColorSpace.CMYK ||
        A_0 == LanvoDex.Graphics.PdfColorSpace.RGB)
      _colorSpace = A_0;
    else
      _colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
  }

  /// <summary>
  /// GetFormWidget consults this flag to create an empty form when the catalog has no form
  /// dictionary.
  /// </summary>
  public bool HasFormFieldsFlag() {
    return _allowDeltaTaggedFormField;
  }

  public void SetHasFormFieldsFlag(bool A_0) {
    _allowDeltaTaggedFormField = A_0;
  }

  /// <summary>
  /// Tries, in order: load the form from the catalog dictionary; create an empty one when the flag
  /// is set; scan the page annotations. _formScanned ensures the scan runs at most once per
  /// document, even when it finds nothing.
  /// </summary>
  public override LanvoDex.Fields.PdfForm GetFormWidget() {
    if (_form == null) {
      PdfDictionary formDictionary = GetPagesDictionary();
      if (formDictionary != null) {
        _form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
        Catalog.AttachElement(_form);
      } else if (HasFormFieldsFlag()) {
        _form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        Catalog.SetValue(Strings.GetString("", 2), new IndirectReference(_form));
        Catalog.AttachElement(_form);
      }
      if (_form == null && !_formScanned) {
        _formScanned = true;
        ScanFormFields();
      }
      // The appearance flag is copied only for a form loaded from a dictionary: a boolean entry
      // gives its value, and anything else gives false.
      if (formDictionary != null && _form != null) {
        if (formDictionary.ContainsKey2(Strings.GetString("", 2))
            && formDictionary.GetValue(Strings.GetString("", 2)) is PdfBooleanObject)
          _form.SetNeedAppearances((formDictionary.GetValue(Strings.GetString("", 2)) as PdfBooleanObject).GetValue());
        else
          _form.SetNeedAppearances(false);
      }
    }
    return _form;
  }

  private void ScanFormFields() {
    // Collects form fields from the annotations of the pages.
    LanvoDex.Widget.PdfFormWidget scanForm = new LanvoDex.Widget.PdfFormWidget(CrossTable);
    LanvoDex.Fields.PdfField field = null;
    // The static SkipFieldScan switch ends the scan before any page is read, which leaves _form
    // null.
    if (LanvoDex.PdfPageBase.SkipFieldScan)
      return;

    for (int index = 0; index < Pages.Count; index++) {
      // Only PdfPageWidget pages carry the annotations scanned here; other page types are skipped.
      if (!(Pages[index] is LanvoDex.PdfPageWidget))
        continue;
      LanvoDex.PdfPageWidget page = Pages[index] as LanvoDex.PdfPageWidget;

      foreach (PdfDictionary annotation in page.TerminalAnnotation) {
        field = scanForm.FieldsWidget.AddField(annotation);
        if (field == null)
          continue;
        // _form is created and attached on the first annotation that yields a field, so a document
        // without such annotations gets no form.
        if (_form == null) {
          _form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
          Catalog.AttachElement(_form);
        }
        this._form.TerminalFields.Add(annotation);
        this._form.FieldsWidget.AddField(field);
      }
    }
  }

  /// <summary>
  /// An empty name, a form without fields, or an unknown field name each raise an exception. A
  /// field without a signature dictionary returns false.
  /// </summary>
  internal override bool VerifySignature(string A_0) {
    if (string.IsNullOrEmpty(A_0))
      throw new ArgumentException(Strings.GetString("", 10));
    LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;
    if (form != null) {
      if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        throw new ApplicationException(Strings.GetString("", 10));
    }
    LanvoDex.Widget.PdfSignatureFieldWidget signatureField = FindSignatureField(form, A_0);
    if (signatureField == null)
      throw new ApplicationException(string.Format(Strings.GetString("", 10), A_0));
    PdfDictionary fieldDictionary = signatureField.Dictionary;

    bool result;
    try {
      PdfDictionary signature;
      if (fieldDictionary.GetValue(Strings.GetString("", 10)) is IndirectReference)
        signature = (fieldDictionary.GetValue(Strings.GetString("", 10)) as IndirectReference).GetInnerObject() as PdfDictionary;
      else
        signature = fieldDictionary.GetValue(Strings.GetString("", 10)) as PdfDictionary;

      if (signature == null) {
        result = false;
      } else {
        PdfArray byteRange = signature.GetValue(Strings.GetString("", 10)) as PdfArray;
        byte[] signedData = ReadByteRange(byteRange);
        // The signed bytes are verified, and then the byte range must end exactly at the stream's
        // end. Example: a range of 0, 840, 960, 240 ends at 1200, so the stream must be 1200 bytes
        // long.
        bool valid = PdfCryptoHelper.Create(signature).Verify(signedData);
        if (valid) {
          // The signature must cover the whole file.
          int end = 0;
          if (byteRange.GetCount() >= 2) {
            int offset = (byteRange.GetAt(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
            int length = (byteRange.GetAt(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
            end = offset + length;
          }
          if (_stream.Length != end)
            valid = false;
        }
        result = valid;
      }
    } catch (Exception) {
      // Any failure while reading or verifying is reported as an ArgumentException naming the
      // field.
      throw new ArgumentException(string.Format(Strings.GetString("", 10), A_0));
    }
    return result;
  }

  internal bool IsSignatureInvalid(string A_0) {
    // Exceptions from VerifySignature propagate unchanged.
    return !VerifySignature(A_0);
  }

  /// <summary>
  /// Only signature fields are checked, in field order. A match on Signature.SignatureName wins
  /// first, then a match on the text of the dictionary's string entry; the first match is returned.
  /// </summary>
  private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget A_0, string A_1) {
    LanvoDex.Widget.PdfSignatureFieldWidget signatureField = null;
    for (int index = 0; index < A_0.FieldsWidget.Count; index++) {
      signatureField = A_0.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
      if (signatureField == null)
        continue;
      PdfDictionary contents = signatureField.Dictionary;
      if (signatureField.Signature != null && signatureField.Signature.SignatureName == A_1)
        return signatureField;
      if (contents == null)
        continue;
      if (contents.GetValue(Strings.GetString("", 11)) == null)
        continue;
      if ((contents.GetValue(Strings.GetString("", 11)) as PdfString).GetText() == A_1)
        return signatureField;
    }
    return null;
  }

  /// <summary>
  /// Returns true as soon as any signature field has a kid whose string entry matches. Otherwise
  /// the result depends only on whether the dereferenced catalog dictionary holds the key.
  /// </summary>
  internal bool HasSignatures() {
    LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;
    if (form != null) {
      if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        throw new ApplicationException(Strings.GetString("", 10));
    }
    LanvoDex.Widget.PdfSignatureFieldWidget signatureField = null;
    for (int index = 0; index < form.FieldsWidget.Count; index++) {
      signatureField = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
      if (signatureField == null)
        continue;
      PdfDictionary contents = signatureField.Dictionary;
      if (!contents.ContainsKey2(Strings.GetString("", 10)))
        continue;
      PdfArray kids = ObjectResolver.Dereference(contents.GetValue(Strings.GetString("", 10))) as PdfArray;

      foreach (PdfDictionary kid in kids) {
        if (!kid.ContainsKey2(Strings.GetString("", 10)))
          continue;
        if ((ObjectResolver.Dereference(kid.GetValue(Strings.GetString("", 10))) as PdfString).GetText() == Strings.GetString("", 10))
          return true;
      }
    }
    PdfDictionary permissions = ObjectResolver.Dereference(Catalog.GetValue(Strings.GetString("", 10))) as PdfDictionary;
    if (permissions == null)
      return false;
    if (!permissions.ContainsKey2(Strings.GetString("", 10)))
      return false;
    return true;
  }

  /// <summary>
  /// Signature fields whose kids carry the matching text are removed from FieldsWidget. After that,
  /// the key is taken out of the catalog dictionary.
  /// </summary>
  internal void RemoveSignatureFields() {
    LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;
    if (form != null) {
      if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        throw new ApplicationException(Strings.GetString("", 10));
    }
    LanvoDex.Widget.PdfSignatureFieldWidget signatureField = null;
    for (int index = 0; index < form.FieldsWidget.Count; index++) {
      signatureField = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
      if (signatureField == null)
        continue;
      PdfDictionary contents = signatureField.Dictionary;
      if (!contents.ContainsKey2(Strings.GetString("", 10)))
        continue;
      PdfArray kids = ObjectResolver.Dereference(contents.GetValue(Strings.GetString("", 10))) as PdfArray;

      foreach (PdfDictionary kid in kids) {
        if (!kid.ContainsKey2(Strings.GetString("", 10)))
          continue;
        if ((ObjectResolver.Dereference(kid.GetValue(Strings.GetString("", 10))) as PdfString).GetText() == Strings.GetString("", 10))
          form.FieldsWidget.Remove(signatureField);
      }
    }
    PdfDictionary permissions = ObjectResolver.Dereference(Catalog.GetValue(Strings.GetString("", 10))) as PdfDictionary;
    if (permissions.ContainsKey2(Strings.GetString("", 10)))
      permissions.Remove(Strings.GetString("", 10));
  }

  /// <summary>
  /// Returns null when no dictionary matches, when the contents entry is a PrimitiveOptions, or
  /// when any exception is thrown while extracting.
  /// </summary>
  internal byte[] ExtractSignature(string A_0) {
    PdfDictionary signature = FindSignatureDictionary(A_0);
    if (signature == null)
      return null;
    byte[] result;
    try {
      PdfObject contents = signature.GetValue(Strings.GetString("", 15));
      if (contents is PrimitiveOptions)
        result = null;
      else
        result = PdfCryptoHelper.Create(signature).GetContents();
    } catch {
      return null;
    }
    return result;
  }

  /// <summary>
  /// An unknown name gives null, but a found dictionary whose entry cannot be read as PdfString
  /// bytes raises ArgumentException.
  /// </summary>
  internal byte[] GetSignatureValue(string A_0) {
    PdfDictionary signature = FindSignatureDictionary(A_0);
    if (signature == null) {
      return null;
    }
    byte[] buffer = null;

    try {
      buffer = (signature.GetValue(Strings.GetString("", 0)) as PdfString).GetBytes();
    } catch {
      throw new ArgumentException(string.Format(Strings.GetString("", 0), A_0));
    }
    return buffer;
  }

  /// <summary>
  /// A null or empty name raises ArgumentException. The matching field's entry is returned either
  /// by resolving an indirect reference or as a direct dictionary, and the result is null when no
  /// field matches.
  /// </summary>
  internal PdfDictionary FindSignatureDictionary(string A_0) {
    if (A_0 == null)
      throw new ArgumentException(Strings.GetString("", 3));
    if (A_0 == "")
      throw new ArgumentException(Strings.GetString("", 3));
    LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
    if (form != null) {
      if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        throw new ApplicationException(Strings.GetString("", 3));
    }

    for (int index = 0; index < form.FieldsWidget.Count; index++) {
      LanvoDex.Widget.PdfSignatureFieldWidget signatureField = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
      if (signatureField == null)
        continue;
      PdfDictionary fieldDictionary = signatureField.Dictionary;
      if (fieldDictionary == null)
        continue;
      if (fieldDictionary.GetValue(Strings.GetString("", 3)) == null)
        continue;
      if (!((fieldDictionary.GetValue(Strings.GetString("", 3)) as PdfString).GetText() == A_0))
        continue;
      if (fieldDictionary.GetValue(Strings.GetString("", 3)) is IndirectReference)
        return (fieldDictionary.GetValue(Strings.GetString("", 3)) as IndirectReference).GetInnerObject() as PdfDictionary;
      return fieldDictionary.GetValue(Strings.GetString("", 3)) as PdfDictionary;
    }
    return null;
  }

  /// <summary>
  /// The array holds offset and length pairs, and the buffer is sized to the sum of the lengths; a
  /// trailing unpaired element is ignored. Example: 0, 840, 960, 240 gives 1080 bytes, with the
  /// second part copied to buffer offset 840.
  /// </summary>
  private byte[] ReadByteRange(PdfArray A_0) {
    int length = 0;
    for (int index = 0; index < A_0.GetCount() / 2; index++) {
      length += (A_0.GetAt(2 * index + 1) as PdfNumber).GetIntValue();
    }

    byte[] data = new byte[length];
    int offset = 0;
    for (int index = 0; index < A_0.GetCount() / 2; index++) {
      ReadAt(data, (A_0.GetAt(2 * index) as PdfNumber).GetIntValue(), offset, (A_0.GetAt(2 * index + 1) as PdfNumber).GetIntValue());
      offset = (A_0.GetAt(2 * index + 1) as PdfNumber).GetIntValue();
    }
    return data;
  }

  /// <summary>
  /// The stream position is saved and restored, so byte-range reads leave the caller's position
  /// unchanged.
  /// </summary>
  private int ReadAt(byte[] A_0, int A_1, int A_2, int A_3) {
    long position = _stream.Position;
    _stream.Seek(A_1, System.IO.SeekOrigin.Begin);
    int result = _stream.Read(A_0, A_2, A_3);
    _stream.Seek(position, System.IO.SeekOrigin.Begin);
    return result;
  }

  public override void Save(System.IO.Stream A_0) {
    PdfStreamWriter writer = new PdfStreamWriter(A_0);
    try {
      // PrepareForSave runs before either path. The incremental path also needs the re-detected
      // version to equal the loaded one, so a version change forces a full rewrite.
      PrepareForSave();
      if (Security.Enabled == _is_encrypted
          && (!_is_encrypted || !Security.Encryptor.HasChanged())
          && FileStructure.IncrementalUpdate
          && DetectVersion(false) == FileStructure.Version) {
        // Copies the original bytes first and marks the document saved. WriteDocument then appends
        // only what it writes.
        CopyStreamTo(writer);
        _isSaved = true;
        WriteDocument(writer);
        return;
      }
      ObjectResolver crossTable = CrossTable;
      // The full rewrite swaps in a new cross table over the same stream and document. Trailer
      // entries whose lower-cased name matches the key are carried over into it.
      SetCrossTable(new ObjectResolver(crossTable.GetStream(), crossTable.GetDocument()));
      CrossTable.SetDocument(this);
      if (crossTable.GetTrailerDictionary() != null) {
        foreach (KeyValuePair<PdfName, PdfObject> pair in crossTable.GetTrailerDictionary().GetDictionary()) {
          if (pair.Key == null)
            continue;
          if (pair.Key.GetName().ToLower() == Strings.GetString("", 19))
            CrossTable.GetTrailerDictionary().GetDictionary().Add(pair.Key, pair.Value);
        }
      }
      try {
        WriteDocument(writer);
      } finally {
        // The original cross table is restored even when writing throws, so the document stays
        // usable after a failed save.
        SetCrossTable(crossTable);
      }
    } finally {
      if (writer != null)
        ((System.IDisposable)writer).Dispose();
    }
  }

  /// <summary>
  /// A cached level other than None is returned at once; None is computed again on each call.
  /// Output intents are checked first, and the XMP metadata second.
  /// </summary>
  public override LanvoDex.PdfConformanceLevel DetectConformanceLevel() {
    if (_conf != LanvoDex.PdfConformanceLevel.None)
      return _conf;

    PdfObject outputIntents = Catalog.GetValue(Strings.GetString("", 0));
    if (outputIntents is IndirectReference) {
      outputIntents = (outputIntents as IndirectReference).GetInnerObject();
    }
    PdfArray intents = outputIntents as PdfArray;
    if (intents != null) {
      for (int index = 0; index < intents.GetCount(); index++) {
        PdfDictionary intent = intents.GetAt(index) as PdfDictionary;
        if (intent == null && intents.GetAt(index) is IndirectReference)
          intent = (intents.GetAt(index) as IndirectReference).GetInnerObject() as PdfDictionary;
        if (intent == null)
          continue;
        PdfName subtype = intent.GetValue(Strings.GetString("", 0)) as PdfName;
        if (subtype.GetName() == Strings.GetString("", 0)) {
          _conf = LanvoDex.PdfConformanceLevel.Pdf_A1B;
          break;
        }
        if (subtype.GetName() == Strings.GetString("", 0)
            && DocumentInformation.Dictionary.ContainsKey2(Strings.GetString("", 0))) {
          PdfString identifier = DocumentInformation.Dictionary.GetValue(Strings.GetString("", 0)) as PdfString;
          if (identifier.GetText() == Strings.GetString("", 0)) {
            _conf = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
            break;
          }
        }
      }
    }
    // With output intents present, any result other than Pdf_A1B, None included, is returned
    // without reading the XMP metadata.
    if (intents != null && _conf != LanvoDex.PdfConformanceLevel.Pdf_A1B)
      return _conf;

    string partName = Strings.GetString("", 0);
    string conformanceName = Strings.GetString("", 0);
    XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
    bool done = false;
    foreach (XmlNode description in xmpmeta.ChildNodes) {
      foreach (XmlNode item in description.ChildNodes) {
        XmlAttribute partAttribute = item.Attributes[partName];
        XmlAttribute conformanceAttribute = item.Attributes[conformanceName];
        if (partAttribute != null && conformanceAttribute != null
            && partAttribute.Value == Strings.GetString("", 0)
            && conformanceAttribute.Value == Strings.GetString("", 0)) {
          _conf = LanvoDex.PdfConformanceLevel.Pdf_A1B;
          done = true;
          break;
        }
        if (!item.InnerXml.Contains(Strings.GetString("", 0)))
          continue;
        if (item[partName] != null && item[partName].InnerText == Strings.GetString("", 0)
            && item[conformanceName] != null && item[conformanceName].InnerText == Strings.GetString("", 0)) {
          _conf = LanvoDex.PdfConformanceLevel.Pdf_A1B;
          done = true;
          break;
        }
        if (item[partName] != null && item[partName].InnerText == Strings.GetString("", 0)
            && item[conformanceName] != null && item[conformanceName].InnerText == Strings.GetString("", 0)) {
          _conf = LanvoDex.PdfConformanceLevel.Pdf_A1A;
          done = true;
          break;
        }
        if (item[partName] != null && item[partName].InnerText == Strings.GetString("", 0)
            && item[conformanceName] != null && item[conformanceName].InnerText == Strings.GetString("", 0)) {
          _conf = LanvoDex.PdfConformanceLevel.Pdf_A2A;
          done = true;
          break;
        }
      }
      if (done)
        break;
    }
    // When no XMP match is found the level becomes None, even if the output intents had set
    // Pdf_A1B.
    if (!done)
      _conf = LanvoDex.PdfConformanceLevel.None;
    return _conf;
  }

  /// <summary>
  /// Setting None makes the next DetectConformanceLevel call detect the level again.
  /// </summary>
  public override void SetConformanceLevel(LanvoDex.PdfConformanceLevel A_0) {
    _conf = A_0;
  }
}
