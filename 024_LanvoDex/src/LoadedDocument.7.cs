/*
 * Loads a PDF from a file path, byte array or stream into an in-memory copy with trailing zero
 * bytes removed, then builds its cross-reference table, security, catalog, document information
 * and version, and lazily exposes the form, attachments, bookmarks and conformance level. Each
 * constructor passes through TrimTrailingZeros and then Load, whose steps run in a fixed order
 * because each one reads state the previous step stored. Saving either appends new objects after
 * the original bytes or rewrites the document through a temporary cross table that is swapped in
 * only for the write. Signature members find a signature field by name, read the byte ranges it
 * covers from m_stream and pass them to a signature checker.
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

internal partial class LoadedDocument : PdfDocumentBase, IDisposable
{
  /// <summary>
  /// Reports m_incremental, which CheckIncremental sets to true during Load when the catalog
  /// carries certain entries; nothing in this class resets it to false.
  /// </summary>
  internal bool IsIncremental()
  {
    return m_incremental;
  }

  internal void SetIncremental(bool value)
  {
    m_incremental = value;
  }

  /// <summary>
  /// The getter and setter use different fields: the setter never assigns m_pageNumber, it appends
  /// to m_pageNumbers, and the getter returns m_pageNumber.
  /// </summary>
  public override PdfPageNumber PageNumber
  {
    get
    {
      return m_pageNumber;
    }
    set
    {
      // The collection is created on the first assignment. Every assignment appends, so the nth
      // value set lines up with the nth child that UpdatePageTree visits, and m_hasPageNumbers
      // makes WriteDocument call UpdatePageTree on save.
      if (m_pageNumbers == null)
        m_pageNumbers = new PdfPageNumberCollection();
      m_hasPageNumbers = true;
      m_pageNumbers.Add(value);
    }
  }

  /// <summary>
  /// Returns the value stored by the file and byte-array constructors that take a password; opening
  /// the document uses m_openPassword instead.
  /// </summary>
  internal string Password()
  {
    return m_password;
  }

  internal void SetPassword(string value)
  {
    m_password = value;
  }

  /// <summary>
  /// Built once and cached in m_attachments. When the catalog has no embedded-files dictionary,
  /// CreateAttachments makes an empty collection and registers it in the catalog names; otherwise
  /// the existing dictionary is wrapped and handed to the catalog.
  /// </summary>
  public override PdfAttachmentCollection Attachments
  {
    get
    {
      if (m_attachments == null)
      {
        PdfDictionary embeddedFiles = this.GetAttachmentsDictionary();
        if (embeddedFiles == null)
        {
          this.CreateAttachments();
        }
        else
        {
          m_attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
          Catalog.SetAttachments(m_attachments);
        }
      }
      return m_attachments;
    }
  }

  public override PdfColorSpace ColorSpace
  {
    get
    {
      // Only CMYK and GrayScale are kept as they are; any other stored value is reported as RGB.
      // The setter applies the same folding, so a round trip of a third colour space yields RGB.
      return m_colorSpace != PdfColorSpace.CMYK ? (m_colorSpace != PdfColorSpace.GrayScale ? PdfColorSpace.RGB : PdfColorSpace.GrayScale) : m_colorSpace;
    }
    set
    {
      m_colorSpace = value != PdfColorSpace.CMYK ? (value != PdfColorSpace.GrayScale ? PdfColorSpace.RGB : PdfColorSpace.GrayScale) : value;
    }
  }

  /// <summary>
  /// Separate from m_isSecured, which Load sets from the encrypt dictionary. The Form getter reads
  /// this flag to decide whether to create an empty form when the catalog has none.
  /// </summary>
  public bool IsEncrypted()
  {
    return m_isEncrypted;
  }

  public void SetEncrypted(bool value)
  {
    m_isEncrypted = value;
  }

  public override PdfForm Form
  {
    get
    {
      // While m_form is null, every read re-enters this block. There are three outcomes: a form
      // dictionary is wrapped, an empty form is created for an encrypted document, or m_form stays
      // null and fields are gathered from page annotations.
      if (m_form == null)
      {
        PdfDictionary acroForm = this.GetAcroFormDictionary();
        if (acroForm == null)
        {
          // Without a form dictionary, an empty form is created and referenced from the catalog
          // only when IsEncrypted is set; otherwise m_form stays null here and the annotation scan
          // below gets its chance.
          if (this.IsEncrypted())
          {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 14), new PdfReferenceHolder((IPdfWrapper) m_form));
            Catalog.SetForm(m_form);
          }
        }
        else
        {
          m_form = new PdfFormWidget(acroForm, CrossTable);
          if (m_form != null)
          {
            Catalog.SetForm(m_form);
            if (!PdfPageBase.IgnoreAnnotations)
            {
              // Pages are reached through the document that the form's cross table reports, cast
              // to LoadedDocument. Each page widget builds its annotation widgets so the loaded
              // fields have their widgets attached.
              for (int index = 0; index < (m_form.CrossTable.GetDocument() as LoadedDocument).Pages.Count; ++index)
              {
                if ((m_form.CrossTable.GetDocument() as LoadedDocument).Pages[index] is PdfPageWidget pdfPageWidget)
                  pdfPageWidget.CreateAnnotationsWidget();
              }
            }
          }
        }
        // m_formFieldsLoaded limits the annotation scan to one run. A document with no
        // field-producing annotations keeps m_form null but is not rescanned on later reads.
        if (m_form == null && !m_formFieldsLoaded)
        {
          m_formFieldsLoaded = true;
          this.LoadFieldsFromAnnotations();
        }
      }
      return m_form;
    }
  }

  /// <summary>
  /// Walks each page's terminal annotations and asks a scratch form widget to build a field from
  /// each one. m_form is created only when the first field comes back, so a document without such
  /// annotations still has no form afterwards.
  /// </summary>
  private void LoadFieldsFromAnnotations()
  {
    // This widget serves only as a factory for CreateField; the fields it returns are added to
    // m_form, not to it.
    PdfFormWidget pdfFormWidget = new PdfFormWidget(CrossTable);
    PdfField field1 = null;
    // With IgnoreAnnotations set, no page is examined and m_form remains null.
    if (PdfPageBase.IgnoreAnnotations)
      return;
    for (int index = 0; index < Pages.Count; ++index)
    {
      if (Pages[index] is PdfPageWidget source)
      {
        foreach (PdfDictionary annotation in source.TerminalAnnotation)
        {
          field1 = pdfFormWidget.FieldsWidget.CreateField(annotation);
          if (field1 != null)
          {
            if (m_form == null)
            {
              m_form = new PdfFormWidget(CrossTable);
              Catalog.SetForm(m_form);
            }
            // The raw annotation dictionary and the field built from it are added to m_form
            // together, so TerminalFields and FieldsWidget grow in step.
            m_form.TerminalFields.Add(annotation);
            m_form.FieldsWidget.AddField(field1);
          }
        }
      }
    }
  }

  public override PdfBookmarkCollection Bookmarks
  {
    get
    {
      // The outline is read from the catalog only on the first read while m_bookmarks is null;
      // ReadBookmarks fills the collection from that dictionary.
      if (Catalog.ContainsKey(PdfNamedAction.b("", 2)) && m_bookmarks == null)
      {
        PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 2))) as PdfDictionary;
        m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
        m_bookmarks.ReadBookmarks();
      }
      // When the catalog has no outline entry, CreateBookmarks makes an empty collection and
      // stores a reference to it in the catalog, so later reads return the same instance.
      if (m_bookmarks == null)
        m_bookmarks = this.CreateBookmarks();
      return m_bookmarks;
    }
  }

  /// <summary>
  /// Created on first use and reused afterwards; the list is bound to this document.
  /// </summary>
  internal PdfPageList GetPageList()
  {
    if (m_pageList == null)
      m_pageList = new PdfPageList(this);
    return m_pageList;
  }

  public override PdfConformanceLevel ConformanceLevel
  {
    get
    {
      // Any level other than None is cached and returned without rescanning. None is never cached,
      // so a document with no match is scanned again on every read.
      if (m_conformance != PdfConformanceLevel.None)
        return m_conformance;
      // First source: the output-intents array in the catalog. Entries that are not dictionaries
      // are skipped.
      PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.b("", 9)) as PdfArray;
      if (outputIntents != null)
      {
        for (int index = 0; index < outputIntents.GetCount(); ++index)
        {
          PdfDictionary intent = outputIntents.GetItem(index) as PdfDictionary;
          if (intent == null)
            continue;
          PdfName subtype = intent.GetValue(PdfNamedAction.b("", 9)) as PdfName;
          if (subtype.GetName() == PdfNamedAction.b("", 9))
          {
            m_conformance = PdfConformanceLevel.Pdf_A1B;
            break;
          }
          if (subtype.GetName() == PdfNamedAction.b("", 9) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 9)))
          {
            PdfStringValue version = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 9)) as PdfStringValue;
            if (version.GetText() == PdfNamedAction.b("", 9))
            {
              m_conformance = PdfConformanceLevel.Pdf_X1A2001;
              break;
            }
          }
        }
      }
      if (outputIntents != null && m_conformance != PdfConformanceLevel.Pdf_A1B)
        return m_conformance;
      // These two names are looked up both as attributes and as child elements of each XMP
      // description node.
      string xpath = PdfNamedAction.b("", 9);
      string rdfns = PdfNamedAction.b("", 9);
      XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
      bool flag = false;
      // Only two levels below the xmpmeta element are examined: its children and their children.
      // The attribute pair is tested first, then child elements, but only when the node's inner
      // XML contains a marker string.
      foreach (XmlNode childNode1 in xmpmeta.ChildNodes)
      {
        foreach (XmlNode childNode2 in childNode1.ChildNodes)
        {
          XmlAttribute xmlAttribute1 = childNode2.Attributes[xpath];
          XmlAttribute xmlAttribute2 = childNode2.Attributes[rdfns];
          if (xmlAttribute1 != null && xmlAttribute2 != null && xmlAttribute1.Value == PdfNamedAction.b("", 9) && xmlAttribute2.Value == PdfNamedAction.b("", 9))
          {
            m_conformance = PdfConformanceLevel.Pdf_A1B;
            flag = true;
            break;
          }
          if (childNode2.InnerXml.Contains(PdfNamedAction.b("", 9)))
          {
            if (childNode2[xpath] != null && childNode2[xpath].InnerText == PdfNamedAction.b("", 9) && childNode2[rdfns] != null && childNode2[rdfns].InnerText == PdfNamedAction.b("", 9))
            {
              m_conformance = PdfConformanceLevel.Pdf_A1B;
              flag = true;
              break;
            }
            if (childNode2[xpath] != null && childNode2[xpath].InnerText == PdfNamedAction.b("", 9) && childNode2[rdfns] != null && childNode2[rdfns].InnerText == PdfNamedAction.b("", 9))
            {
              m_conformance = PdfConformanceLevel.Pdf_A1A;
              flag = true;
              break;
            }
          }
        }
        // flag carries a match out of the inner loop so the outer loop stops too.
        if (flag)
          break;
      }
      // No XMP match leaves the level at None, overriding an earlier Pdf_A1B from output intents.
      if (!flag)
        m_conformance = PdfConformanceLevel.None;
      return m_conformance;
    }
    set
    {
      // A non-None value set here is returned as it is by the getter, skipping detection.
      m_conformance = value;
    }
  }

  /// <summary>
  /// The file is opened by GetFileStream and handed to the closing stream constructor, which
  /// disposes the file handle after copying it. m_closeStream then makes Dispose close the
  /// in-memory copy.
  /// </summary>
  public LoadedDocument(string file) : this(LoadedDocument.GetFileStream(file), true)
  {
    this.m_closeStream = true;
    this.m_fileName = file;
  }

  /// <summary>
  /// Delegates to the stream-and-password constructor, which rejects a null password and stores it
  /// in m_openPassword before Load. SetPassword keeps a second copy for Password().
  /// </summary>
  public LoadedDocument(string file, string password)
    : this(LoadedDocument.GetFileStream(file), password)
  {
    this.m_closeStream = true;
    this.SetPassword(password);
    this.m_fileName = file;
  }

  /// <summary>
  /// The array is wrapped by GetByteStream and copied by TrimTrailingZeros, so later changes to the
  /// caller's array do not reach the document.
  /// </summary>
  public LoadedDocument(byte[] barray) : this(LoadedDocument.GetByteStream(barray), true) { this.m_closeStream = true; }

  public LoadedDocument(byte[] barray, string password)
    : this(LoadedDocument.GetByteStream(barray), password)
  {
    this.SetPassword(password);
    this.m_closeStream = true;
  }

  internal LoadedDocument(Stream data, bool close)
  {
    // m_saveStream is allocated before the null check; SaveToFile uses it when it cannot save in
    // place.
    this.m_saveStream = new MemoryStream();
    if (data == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 19));
    // TrimTrailingZeros copies the data into a new MemoryStream, so data can be disposed before
    // Load runs.
    Stream stream = this.TrimTrailingZeros(data);
    if (close)
      data.Dispose();
    this.Load(stream);
  }

  internal LoadedDocument(Stream data, string password, bool close)
  {
    this.m_saveStream = new MemoryStream();
    if (data == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 13));
    Stream stream = this.TrimTrailingZeros(data);
    if (close)
      data.Dispose();
    // The password must be in place before Load, because InitializeSecurity reads m_openPassword
    // while loading.
    this.m_openPassword = password;
    this.Load(stream);
  }

  /// <summary>
  /// The caller's stream is copied and never disposed here. m_closeStream refers to the internal
  /// copy, which Dispose closes.
  /// </summary>
  public LoadedDocument(Stream stream)
  {
    this.m_saveStream = new MemoryStream();
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 0));
    Stream stream1 = this.TrimTrailingZeros(stream);
    this.Load(stream1);
    this.m_closeStream = true;
  }

  public LoadedDocument(Stream stream, string password)
  {
    this.m_saveStream = new MemoryStream();
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 18));
    // A null password is rejected; use the single-argument constructor for documents without one.
    // This constructor leaves m_closeStream unset, so Dispose does not close the internal copy,
    // though it still drops the reference.
    if (password == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 18));
    this.m_openPassword = password;
    Stream stream1 = this.TrimTrailingZeros(stream);
    this.Load(stream1);
  }

  ~LoadedDocument()
  {
    // The finalizer path skips disposing page renderers but still closes m_stream when
    // m_closeStream is set.
    this.Dispose(false);
  }

  /// <summary>
  /// A null path raises ArgumentNullException and a missing file raises ArgumentException. A
  /// read-only file is opened with OpenRead; any other file is first tried with read sharing,
  /// falling back to OpenRead when that throws IOException.
  /// </summary>
  private static Stream GetFileStream(string A_0)
  {
    if (A_0 == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 16));
    if (!File.Exists(A_0))
      throw new ArgumentException(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
    FileInfo fileInfo = new FileInfo(A_0);
    if ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0)
      return fileInfo.OpenRead();
    try
    {
      return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
    }
    catch (IOException)
    {
      return fileInfo.OpenRead();
    }
  }

  private static Stream GetByteStream(byte[] A_0)
  {
    if (A_0 == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 14));
    // MemoryStream(byte[]) wraps the array without copying; the constructor's later
    // TrimTrailingZeros call makes the copy.
    return new MemoryStream(A_0);
  }

  /// <summary>
  /// Saves the document.
  /// </summary>
  public void SaveToFile()
  {
    // m_stream is the MemoryStream made by TrimTrailingZeros, so it is writable unless it has been
    // replaced.
    this.m_stream.Position = 0L;
    if (!this.m_stream.CanWrite)
      throw new PdfException(PdfNamedAction.b("", 11));
    PdfWriter obj2 = new PdfWriter(this.m_stream);
    try
    {
      // In-place saving needs four things: unchanged security state, an unmodified encryptor when
      // secured, incremental update enabled, and a writable stream. When they hold, Save appends
      // the update into m_stream itself.
      if (Security.Enabled == this.m_isSecured && (!this.m_isSecured || !Security.Encryptor.IsModified()) && FileStructure.IncrementalUpdate && this.m_stream.CanWrite)
      {
        obj2.SetPosition(0L);
        this.Save(this.m_stream);
        return;
      }
      // Otherwise the document is saved into m_saveStream, and if a file name was given,
      // m_stream's bytes are written into that file from position zero.
      this.Save(this.m_saveStream);
      if (!string.IsNullOrEmpty(this.m_fileName))
      {
        FileStream fileStream = null;
        try
        {
          fileStream = new FileStream(this.m_fileName, FileMode.Open, FileAccess.Write);
          // The length is cast to int, so this copy assumes a stream shorter than 2 GB.
          int count = (int) this.m_stream.Length;
          this.m_stream.Position = 0L;
          byte[] buffer = new byte[count];
          this.m_stream.Read(buffer, 0, count);
          fileStream.Write(buffer, 0, count);
          fileStream.Flush();
        }
        finally
        {
          fileStream?.Dispose();
        }
      }
    }
    finally
    {
      obj2?.Dispose();
    }
  }

  /// <summary>
  /// Creates the form when the document has none.
  /// </summary>
  public void InitializeForm()
  {
    // Checks m_form directly instead of the Form getter, so it does not trigger the lazy load or
    // annotation scan. The new empty form is referenced from the catalog and registered with it.
    if (this.m_form == null)
    {
      this.m_form = new PdfFormWidget(CrossTable);
      Catalog.SetProperty(PdfNamedAction.b("", 6), new PdfReferenceHolder((IPdfWrapper) this.m_form));
      Catalog.SetForm(this.m_form);
    }
  }

  /// <summary>
  /// Non-strict verification; VerifySignatureStrict passes true so the checker verifies a specific
  /// revision.
  /// </summary>
  internal override bool VerifySignature(string nm) => this.VerifySignatureCore(nm, false);

  internal bool VerifySignatureStrict(string nm) => this.VerifySignatureCore(nm, true);

  /// <summary>
  /// Verifies the signature.
  /// </summary>
  /// <param name="nm">Name the signature field.</param>
  /// <param name="revision">true if to get specific revision, false if the whole.</param>
  /// <returns>true is the signature is verified, false otherwise.</returns>
  internal bool VerifySignatureCore(string nm, bool revision)
  {
    // Reading Form may load the form. A form that exists but has no fields raises
    // ApplicationException, as does a name that matches no signature field.
    if (nm == null || nm == "")
      throw new ArgumentException(PdfNamedAction.b("", 9));
    PdfFormWidget form1 = (PdfFormWidget) Form;
    if (form1 != null)
    {
      if (form1.FieldsWidget == null)
        throw new ApplicationException(PdfNamedAction.b("", 9));
      if (form1.FieldsWidget.Count == 0)
        throw new ApplicationException(PdfNamedAction.b("", 9));
    }
    PdfSignatureFieldWidget signatureField = this.FindSignatureField(form1, nm);
    if (signatureField == null)
      throw new ApplicationException(string.Format(PdfNamedAction.b("", 9), (object) nm));
    PdfDictionary dict = signatureField.Dictionary;
    try
    {
      // The signature value may be an indirect reference or an inline dictionary; both forms are
      // resolved to a dictionary. A field that carries no signature dictionary returns false
      // rather than throwing.
      PdfDictionary signature = dict.GetValue(PdfNamedAction.b("", 9)) is PdfReferenceHolder holder ? holder.GetObject() as PdfDictionary : dict.GetValue(PdfNamedAction.b("", 9)) as PdfDictionary;
      if (signature == null)
        return false;
      // Two keys are tried in turn for the byte-range array.
      PdfArray byteRange = signature.GetValue(PdfNamedAction.b("", 9)) as PdfArray ?? signature.GetValue(PdfNamedAction.b("", 9)) as PdfArray;
      byte[] byRange = this.ReadByteRange(byteRange);
      // FindNextSignatureField returns the field after the match, or the match itself when it is
      // last. Only when that field's name entry differs from nm does its byte range, if present,
      // replace the range just read. Example: fields [A, B] with nm = A verify using B's range; nm
      // = B keeps B's own range.
      PdfSignatureFieldWidget nextField = this.FindNextSignatureField(form1, nm);
      PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
      if (nextDictionary != null && nextDictionary.GetValue(PdfNamedAction.b("", 9)) != null && (nextDictionary.GetValue(PdfNamedAction.b("", 9)) as PdfStringValue).GetText() != nm)
      {
        PdfArray nextByteRange = nextDictionary.GetValue(PdfNamedAction.b("", 9)) as PdfArray ?? nextDictionary.GetValue(PdfNamedAction.b("", 9)) as PdfArray;
        if (nextByteRange != null)
          byRange = this.ReadByteRange(nextByteRange);
      }
      return PdfSignatureChecker.Create(signature, revision).Verify(byRange);
    }
    catch (Exception)
    {
      throw new ArgumentException(string.Format(PdfNamedAction.b("", 9), (object) nm));
    }
  }

  /// <summary>
  /// A linear scan that returns the first signature field whose signature object name, or failing
  /// that whose name entry, equals A_1; non-signature fields are skipped and null means no match.
  /// </summary>
  private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget A_0, string A_1)
  {
    PdfSignatureFieldWidget signatureFieldWidget = null;
    for (int index = 0; index < A_0.FieldsWidget.Count; ++index)
    {
      signatureFieldWidget = A_0.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (signatureFieldWidget == null)
        continue;
      PdfDictionary dictionary = signatureFieldWidget.Dictionary;
      if (signatureFieldWidget.Signature != null && signatureFieldWidget.Signature.SignatureName == A_1)
        return signatureFieldWidget;
      if (dictionary != null && dictionary.GetValue(PdfNamedAction.b("", 15)) != null && (dictionary.GetValue(PdfNamedAction.b("", 15)) as PdfStringValue).GetText() == A_1)
        return signatureFieldWidget;
    }
    return null;
  }

  internal bool HasSignedFields()
  {
    PdfFormWidget form = (PdfFormWidget) Form;
    // A form with no fields raises ApplicationException before any field is checked.
    if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 3));
    for (int index = 0; index < form.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (field == null)
        continue;
      PdfDictionary dictionary = field.Dictionary;
      if (!dictionary.ContainsKey(PdfNamedAction.b("", 3)))
        continue;
      PdfArray references = PdfCrossTable.Dereference(dictionary.GetValue(PdfNamedAction.b("", 3))) as PdfArray;
      // The foreach casts each array element to PdfDictionary, so the elements must be direct
      // dictionaries or an InvalidCastException is thrown. The first reference whose resolved text
      // matches returns true.
      foreach (PdfDictionary reference in references)
      {
        if (reference.ContainsKey(PdfNamedAction.b("", 3)) && (PdfCrossTable.Dereference(reference.GetValue(PdfNamedAction.b("", 3))) as PdfStringValue).GetText() == PdfNamedAction.b("", 3))
          return true;
      }
    }
    // With no matching field reference, the answer falls back to whether a catalog dictionary
    // contains a particular key.
    PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 3))) as PdfDictionary;
    return permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 3));
  }

  /// <summary>
  /// Uses the same tests as HasSignedFields but removes instead of reporting: a matching field is
  /// removed from the form's fields, and the key is removed from the catalog dictionary when
  /// present.
  /// </summary>
  internal void RemoveSignatureField()
  {
    PdfFormWidget form = (PdfFormWidget) Form;
    if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 18));
    for (int index = 0; index < form.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (field == null)
        continue;
      PdfDictionary dictionary = field.Dictionary;
      if (!dictionary.ContainsKey(PdfNamedAction.b("", 18)))
        continue;
      PdfArray references = PdfCrossTable.Dereference(dictionary.GetValue(PdfNamedAction.b("", 18))) as PdfArray;
      foreach (PdfDictionary reference in references)
      {
        if (reference.ContainsKey(PdfNamedAction.b("", 18)) && (PdfCrossTable.Dereference(reference.GetValue(PdfNamedAction.b("", 18))) as PdfStringValue).GetText() == PdfNamedAction.b("", 18))
          form.FieldsWidget.Remove(field);
      }
    }
    PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 18))) as PdfDictionary;
    if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 18)))
      permissions.Remove(PdfNamedAction.b("", 18));
  }

  /// <summary>
  /// Matches by name entry or signature object name, as FindSignatureField does, but returns a
  /// neighbour. Example: fields [A, B, C] and name B gives C cast to a signature widget, which is
  /// null if C is not one; name C, the last field, gives C itself.
  /// </summary>
  private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget A_0, string A_1)
  {
    PdfSignatureFieldWidget signatureFieldWidget = null;
    for (int index = 0; index < A_0.FieldsWidget.Count; ++index)
    {
      signatureFieldWidget = A_0.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (signatureFieldWidget == null)
        continue;
      PdfDictionary dictionary = signatureFieldWidget.Dictionary;
      bool matches = dictionary != null && dictionary.GetValue(PdfNamedAction.b("", 3)) != null && (dictionary.GetValue(PdfNamedAction.b("", 3)) as PdfStringValue).GetText() == A_1;
      if (!matches && (signatureFieldWidget.Signature == null || signatureFieldWidget.Signature.SignatureName != A_1))
        continue;
      if (index != A_0.FieldsWidget.Count - 1)
        return A_0.FieldsWidget[index + 1] as PdfSignatureFieldWidget;
      return signatureFieldWidget;
    }
    // Reached only when nothing matched; the result is then the last field cast to a signature
    // widget, or null. VerifySignatureCore calls this only after a match, so it does not take this
    // path.
    return signatureFieldWidget;
  }

  /// <summary>
  /// Gets the digest.
  /// </summary>
  /// <param name="signatureName">Signature field name.</param>
  /// <returns>Array of bytes representing document digest.</returns>
  internal byte[] GetSignatureContents(string signatureName)
  {
    if (signatureName == null || signatureName == "")
      throw new ArgumentException(PdfNamedAction.b("", 18));
    PdfFormWidget form1 = (PdfFormWidget) Form;
    if (form1 != null && (form1.FieldsWidget == null || form1.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 18));
    for (int index = 0; index < form1.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget signatureField = form1.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (signatureField == null)
        continue;
      PdfDictionary dictionary = signatureField.Dictionary;
      bool matches = dictionary != null && dictionary.GetValue(PdfNamedAction.b("", 18)) != null && (dictionary.GetValue(PdfNamedAction.b("", 18)) as PdfStringValue).GetText() == signatureName;
      if (!matches && (signatureField.Signature == null || signatureField.Signature.SignatureName != signatureName))
        continue;
      try
      {
        PdfDictionary signature = dictionary.GetValue(PdfNamedAction.b("", 18)) is PdfReferenceHolder holder ? holder.GetObject() as PdfDictionary : dictionary.GetValue(PdfNamedAction.b("", 18)) as PdfDictionary;
        IPdfObject contents = signature.GetValue(PdfNamedAction.b("", 18));
        if (contents is PdfSignatureValue)
          return null;
        return PdfSignatureChecker.Create(signature).GetDigest();
      }
      catch
      {
        // A failing match does not stop the search; the next field with the same name gets its
        // turn.
        continue;
      }
    }
    return null;
  }

  /// <summary>
  /// Unlike the other lookups, this one matches only the dictionary's name entry, not the signature
  /// object's name. It returns the raw bytes of a string entry of the signature dictionary, turns
  /// any failure into ArgumentException, and returns null when no field matches.
  /// </summary>
  internal byte[] ReadSignatureData(string signatureName)
  {
    if (signatureName == null || signatureName == "")
      throw new ArgumentException(PdfNamedAction.b("", 5));
    PdfFormWidget form = (PdfFormWidget) Form;
    if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 5));
    for (int fieldIndex = 0; fieldIndex < form.FieldsWidget.Count; ++fieldIndex)
    {
      PdfSignatureFieldWidget field = form.FieldsWidget[fieldIndex] as PdfSignatureFieldWidget;
      if (field == null)
        continue;
      PdfDictionary dictionary = field.Dictionary;
      if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", 5)) == null || (dictionary.GetValue(PdfNamedAction.b("", 5)) as PdfStringValue).GetText() != signatureName)
        continue;
      try
      {
        PdfDictionary signature = dictionary.GetValue(PdfNamedAction.b("", 5)) is PdfReferenceHolder holder ? holder.GetObject() as PdfDictionary : dictionary.GetValue(PdfNamedAction.b("", 5)) as PdfDictionary;
        return (signature.GetValue(PdfNamedAction.b("", 5)) as PdfStringValue).GetBytes();
      }
      catch
      {
        throw new ArgumentException(string.Format(PdfNamedAction.b("", 5), (object) signatureName));
      }
    }
    return null;
  }

  /// <summary>
  /// The array holds (offset, count) pairs. The first pass checks each pair against m_stream's
  /// length and sums the counts as a long; the second pass copies each segment back to back.
  /// Example: [0, 100, 150, 50] on a 200-byte stream gives 150 bytes, 0–99 followed by 150–199. An
  /// odd trailing element is ignored because of the division by two.
  /// </summary>
  private byte[] ReadByteRange(PdfArray A_0)
  {
    long streamLength = this.m_stream.Length;
    long total = 0;
    for (int index = 0; index < A_0.GetCount() / 2; ++index)
    {
      int offset = (A_0.GetItem(2 * index) as PdfNumberValue).GetInt();
      int count = (A_0.GetItem(2 * index + 1) as PdfNumberValue).GetInt();
      // Negative values or a segment running past the end throw. Example: offset 150 with count 60
      // on a 200-byte stream reaches 210 > 200.
      if (offset < 0 || count < 0 || (long) offset + count > streamLength)
        throw new ArgumentOutOfRangeException(nameof(A_0));
      total += count;
      // Limits the total to int.MaxValue so it fits a single byte array.
      if (total > int.MaxValue)
        throw new ArgumentOutOfRangeException(nameof(A_0));
    }
    int length = (int) total;
    byte[] dest = new byte[length];
    int destinationOffset = 0;
    for (int index = 0; index < A_0.GetCount() / 2; ++index)
    {
      this.ReadStream(dest, (A_0.GetItem(2 * index) as PdfNumberValue).GetInt(), destinationOffset, (A_0.GetItem(2 * index + 1) as PdfNumberValue).GetInt());
      // The destination offset advances by the declared count, so segments are packed in array
      // order.
      destinationOffset += (A_0.GetItem(2 * index + 1) as PdfNumberValue).GetInt();
    }
    return dest;
  }

  private int ReadStream(byte[] A_0, int A_1, int A_2, int A_3)
  {
    // The stream position is saved and restored so ReadByteRange and other readers of m_stream see
    // an unchanged position after each segment read.
    long position = this.m_stream.Position;
    this.m_stream.Seek((long) A_1, SeekOrigin.Begin);
    int num = this.m_stream.Read(A_0, A_2, A_3);
    this.m_stream.Seek(position, SeekOrigin.Begin);
    return num;
  }

  /// <summary>
  /// Always replaces m_attachments with a new empty collection and registers it as the catalog's
  /// embedded files, so an existing collection object is no longer returned by Attachments.
  /// </summary>
  public PdfAttachmentCollection CreateAttachments()
  {
    this.m_attachments = new PdfAttachmentCollection();
    this.Catalog.CreateNames();
    this.Catalog.GetNames().SetEmbeddedFiles(this.m_attachments);
    return this.m_attachments;
  }

  /// <summary>
  /// Replaces m_bookmarks with an empty collection and stores a reference to it in the catalog.
  /// </summary>
  public PdfBookmarkCollection CreateBookmarks()
  {
    this.m_bookmarks = new PdfBookmarkCollection();
    Catalog.SetProperty(PdfNamedAction.b("", 9), new PdfReferenceHolder((IPdfWrapper) this.m_bookmarks));
    return this.m_bookmarks;
  }

  /// <summary>Saves the document to the specified file stream.</summary>
  /// <param name="stream">The stream, where the document will be saved to.</param>
  public override void Save(Stream stream)
  {
    PdfWriter obj = new PdfWriter(stream);
    try
    {
      // PrepareSave runs before the path is chosen, whichever path is taken.
      this.PrepareSave();
      // The incremental path also requires the version re-read from the file header to equal
      // FileStructure.Version. Example: a file detected as Version1_4 whose FileStructure.Version
      // was changed to Version1_7 gets a full rewrite. DetectVersion(false) leaves
      // IncrementalUpdate unchanged.
      if (Security.Enabled == this.m_isSecured && (!this.m_isSecured || !Security.Encryptor.IsModified()) && FileStructure.IncrementalUpdate && this.DetectVersion(false) == FileStructure.Version)
      {
        // The original bytes are written first, so the cross table writes only the update after
        // them.
        this.AppendOriginal(obj);
        this.m_appended = true;
        this.WriteDocument(obj);
      }
      else
      {
        PdfCrossTable crossTable = this.CrossTable;
        // A new cross table built from the same stream and encrypt dictionary is swapped in so the
        // whole document is written again. The finally block restores the loaded table even if
        // writing throws.
        base.SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
        this.CrossTable.SetDocument(this);
        try
        {
          this.WriteDocument(obj);
        }
        finally
        {
          base.SetCrossTable(crossTable);
        }
      }
    }
    finally
    {
      obj?.Dispose();
    }
  }

  internal override void AddFields(
    PdfDocumentBase A_0,
    PdfPageBase A_1,
    List<PdfField> A_2)
  {
    // The form is created only when there is at least one field; an empty list changes nothing.
    // Each field is added to the form against page A_1.
    if (A_2.Count > 0 && this.Form == null)
      this.InitializeForm();
    int index = 0;
    for (int count = A_2.Count; index < count; ++index)
    {
      PdfField pdfField = A_2[index];
      this.Form.Fields.AddField(pdfField, A_1);
    }
  }

  internal override PdfPageBase ClonePage(
    PdfDocumentBase A_0,
    PdfPageBase A_1,
    List<PdfArray> A_2)
  {
    // Delegates to the page collection, which clones A_1 into this document.
    PdfPageBase pdfPageBase = this.Pages.AddClone(A_0, A_1, A_2);
    return pdfPageBase;
  }

  /// <summary>
  /// Returns a PdfDocumentInformation instance that represents the document information dictionary.
  /// </summary>
  public override PdfDocumentInformation DocumentInformation
  {
    get
    {
      // Load usually fills this cache through ReadDocumentInformation. Otherwise the trailer entry
      // is resolved here, and the base implementation is used when it is not a dictionary.
      if (m_documentInformation == null)
      {
        PdfDictionary dictRef = this.CrossTable.GetTrailer();
        PdfDictionary objectInfo = PdfCrossTable.Dereference(dictRef.GetValue(PdfNamedAction.b("", 16))) as PdfDictionary;
        m_documentInformation = objectInfo == null ? base.DocumentInformation : new PdfDocumentInformation(objectInfo, Catalog);
      }
      return m_documentInformation;
    }
  }

  internal override PdfForm GetForm()
  {
    // When Form yields no PdfFormWidget, InitializeForm creates one in m_form and Form is read
    // again, so the caller always receives a form.
    if (!(Form is PdfFormWidget form))
    {
      this.InitializeForm();
      return Form;
    }
    return form as PdfForm;
  }

  public override void Dispose()
  {
    // SuppressFinalize keeps the finalizer from running Dispose(false) after a full dispose.
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }

  void IDisposable.Dispose()
  {
    this.Dispose();
  }

  private void Dispose(bool disposing)
  {
    // m_disposed makes repeated calls no-ops, including a later finalizer or the Dispose call made
    // by Close.
    if (m_disposed)
      return;
    m_disposed = true;
    // Page renderers are disposed only on the explicit path; the finalizer skips them because the
    // && stops before Pages is read.
    if (disposing && Pages.Count > 0)
    {
      for (int index = 0; index < Pages.Count; ++index)
      {
        PdfPageBase page = Pages[index];
        page.RenderPage?.Dispose();
      }
    }
    // The stream is closed only when a constructor set m_closeStream; in every case the references
    // are dropped below.
    if (m_closeStream && m_stream != null)
    {
      m_stream.Close();
      m_stream.Dispose();
    }
    m_stream = null;
    m_form = null;
    MPages = null;
    m_bookmarks = null;
  }

  public override void Close(bool dispose)
  {
    // m_sections is cleared before the base class closes, and Dispose runs last.
    m_sections = null;
    base.Close(dispose);
    this.Dispose();
  }

  public override object Clone()
  {
    // MemberwiseClone is shallow, so the clone shares m_stream, the cross table and the catalog
    // with this instance; disposing either one can close the shared stream.
    return this.MemberwiseClone();
  }

  internal void UpdatePageTree()
  {
    // Rebuilds the page-label number tree: it makes sure the catalog has the label dictionary,
    // then replaces its number array with a new one on every call.
    PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.b("", 13)) as PdfDictionary;
    if (pageLabels == null)
    {
      pageLabels = new PdfDictionary();
      Catalog.SetValue(PdfNamedAction.b("", 13), pageLabels);
    }
    PdfArray numbers = new PdfArray();
    pageLabels.SetValue(PdfNamedAction.b("", 13), numbers);
    IPdfObject pagesReference = Catalog.GetValue(PdfNamedAction.b("", 13));
    PdfDictionary pages = CrossTable.Resolve(pagesReference) as PdfDictionary;
    PdfArray kids = pages.GetValue(PdfNamedAction.b("", 13)) as PdfArray;
    int pageIndex = 0;
    // For each child in the kids array, the start page index and that child's PdfPageNumber
    // element are appended. The index advances by the size of the child's own array. Example:
    // children holding 3 and 2 pages give [0, label0, 3, label1].
    for (int index = 0; index < kids.GetCount(); ++index)
    {
      PdfPageNumber pageNumber = m_pageNumbers[index];
      // A null entry is replaced by a default PdfPageNumber so every child gets a label.
      if (pageNumber == null)
        pageNumber = new PdfPageNumber();
      numbers.Add(new PdfNumberValue(pageIndex));
      PdfReferenceHolder kid = kids.GetItem(index) as PdfReferenceHolder;
      PdfDictionary kidDictionary = CrossTable.Resolve(kid) as PdfDictionary;
      PdfArray kidPages = kidDictionary.GetValue(PdfNamedAction.b("", 13)) as PdfArray;
      pageIndex += kidPages.GetCount();
      numbers.Add(((IPdfWrapper) pageNumber).GetElement());
    }
  }

  internal override bool HasIncrementalUpdates
  {
    get
    {
      // Reports m_isSecured, which InitializeSecurity set from the presence of an encrypt
      // dictionary.
      return m_isSecured;
    }
  }

  private void Load(Stream stream)
  {
    // Parsing seeks through the data, so streams that cannot read or seek are rejected with
    // ArgumentException.
    if (!stream.CanRead || !stream.CanSeek)
      throw new ArgumentException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
    m_stream = stream;
    PdfObjectTable objectTable = new PdfObjectTable();
    base.SetObjectTable(objectTable);
    m_sections = new PdfSectionCollection(this);
    PdfCrossTable crossTable = new PdfCrossTable(stream, this);
    // When the cross table did not load its xref table itself, PdfXrefReader reads the entries
    // from the stream and stores them.
    if (!crossTable.GetXrefTable().IsLoaded)
    {
      PdfXrefReader xrefReader = new PdfXrefReader(stream, crossTable.GetXrefTable());
      var entries = xrefReader.ReadEntries();
      crossTable.GetXrefTable().SetEntries(entries, crossTable);
    }
    base.SetCrossTable(crossTable);
    // Security is set up before the catalog is read, so the cross table already holds the
    // encryptor when CreateCatalog reads the catalog. ReadDocumentInformation then relies on both
    // m_isSecured and Catalog.
    m_isSecured = this.InitializeSecurity();
    base.SetCatalog(this.CreateCatalog());
    this.ReadDocumentInformation();
    this.ReadVersion();
    this.ReadTaggedPdf();
    if (Catalog.ContainsKey(PdfNamedAction.b("", 3)))
    {
      IPdfObject flag = Catalog.GetValue(PdfNamedAction.b("", 3));
      if (flag is PdfBooleanValue && (flag as PdfBooleanValue).GetBoolean())
        this.HandleCatalogFlag();
    }
  }

  private void HandleCatalogFlag()
  {
  }

  private void ReadTaggedPdf()
  {
    PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.b("", 11)) as PdfDictionary;
    if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 11)))
    {
      PdfBooleanValue marked = markInfo.GetValue(PdfNamedAction.b("", 11)) as PdfBooleanValue;
      // FileStructure.TaggedPdf is set from the boolean in the catalog sub-dictionary and left
      // unchanged when that entry is absent.
      FileStructure.TaggedPdf = marked.GetBoolean();
    }
  }

  private void ReadVersion()
  {
    // LoadFile is true only while detection runs. DetectVersion(true) may also turn off
    // IncrementalUpdate.
    FileStructure.LoadFile = true;
    FileStructure.Version = this.DetectVersion(true);
    FileStructure.LoadFile = false;
  }

  private PdfVersion DetectVersion(bool loading)
  {
    // Version1_5 is returned when the first token lacks the expected prefix, no second token
    // follows, or the token is not in the version map.
    PdfVersion version = PdfVersion.Version1_5;
    PdfStreamReader reader = new PdfStreamReader(m_stream);
    reader.SetPosition(0L);
    string header = reader.ReadToken();
    string catalogVersion = string.Empty;
    if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 14)))
    {
      IPdfObject value = Catalog.GetValue(PdfNamedAction.b("", 14));
      if (value is PdfReferenceHolder)
        value = (value as PdfReferenceHolder).GetObject();
      catalogVersion = string.Concat(PdfNamedAction.b("", 14), (value as PdfName).GetName());
    }
    if (!header.StartsWith(PdfNamedAction.b("", 14)))
      return version;
    header = reader.ReadToken();
    if (header == null)
      return version;
    // When the catalog names a version and the header token sorts before it under string.Compare,
    // the catalog value is used instead, so the higher of the two wins.
    if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
      header = catalogVersion;
    // The eight-entry map lives in the static PdfVersionMap.Versions and is built only on its
    // first use; it maps each token to an index from 0 to 7 for the switch below.
    if (PdfVersionMap.Versions == null)
    {
      Dictionary<string, int> versions = new Dictionary<string, int>(8);
      versions.Add(PdfNamedAction.b("", 14), 0);
      versions.Add(PdfNamedAction.b("", 14), 1);
      versions.Add(PdfNamedAction.b("", 14), 2);
      versions.Add(PdfNamedAction.b("", 14), 3);
      versions.Add(PdfNamedAction.b("", 14), 4);
      versions.Add(PdfNamedAction.b("", 14), 5);
      versions.Add(PdfNamedAction.b("", 14), 6);
      versions.Add(PdfNamedAction.b("", 14), 7);
      PdfVersionMap.Versions = versions;
    }
    int versionIndex;
    if (!PdfVersionMap.Versions.TryGetValue(header, out versionIndex))
      return version;
    switch (versionIndex)
    {
      case 0:
        version = PdfVersion.Version1_0;
        break;
      case 1:
        version = PdfVersion.Version1_1;
        break;
      case 2:
        version = PdfVersion.Version1_2;
        // A file detected as Version1_2 during load disables incremental update, so Save and
        // SaveToFile take the full-rewrite path for it.
        if (loading)
          FileStructure.IncrementalUpdate = false;
        break;
      case 3:
        version = PdfVersion.Version1_3;
        break;
      case 4:
        version = PdfVersion.Version1_4;
        break;
      case 5:
        version = PdfVersion.Version1_5;
        break;
      case 6:
        version = PdfVersion.Version1_6;
        break;
      case 7:
        version = PdfVersion.Version1_7;
        break;
    }
    return version;
  }

  private PdfCatalogDictionary CreateCatalog()
  {
    // The raw catalog is wrapped and replaced in PdfObjects, so later lookups of that object get
    // the wrapper; CheckIncremental then inspects it.
    PdfCatalogDictionary catalog = new PdfCatalogDictionary(this, CrossTable.GetDocumentCatalog());
    PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);
    this.CheckIncremental(catalog);
    return catalog;
  }

  /// <summary>
  /// Two catalog entries are examined in turn, each either an indirect reference or an inline
  /// dictionary; finding one of the listed keys in either sets m_incremental. The second entry is
  /// skipped once the first has set it.
  /// </summary>
  private void CheckIncremental(PdfDictionary A_0)
  {
    if (A_0.ContainsKey(PdfNamedAction.b("", 8)))
    {
      if (A_0.GetValue(PdfNamedAction.b("", 8)) is PdfReferenceHolder)
      {
        PdfDictionary dictionary = (A_0.GetValue(PdfNamedAction.b("", 8)) as PdfReferenceHolder).GetObject() as PdfDictionary;
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 8)))
          this.SetIncremental(true);
      }
      else if (A_0.GetValue(PdfNamedAction.b("", 8)) is PdfDictionary)
      {
        PdfDictionary dictionary = A_0.GetValue(PdfNamedAction.b("", 8)) as PdfDictionary;
        if (dictionary.ContainsKey(PdfNamedAction.b("", 8)) || dictionary.ContainsKey(PdfNamedAction.b("", 8)))
          this.SetIncremental(true);
      }
    }
    if (this.IsIncremental() || !A_0.ContainsKey(PdfNamedAction.b("", 8)))
      return;
    if (A_0.GetValue(PdfNamedAction.b("", 8)) is PdfReferenceHolder)
    {
      PdfDictionary dictionary = (A_0.GetValue(PdfNamedAction.b("", 8)) as PdfReferenceHolder).GetObject() as PdfDictionary;
      if (dictionary != null && (dictionary.ContainsKey(PdfNamedAction.b("", 8)) || dictionary.ContainsKey(PdfNamedAction.b("", 8))))
        this.SetIncremental(true);
    }
    else if (A_0.GetValue(PdfNamedAction.b("", 8)) is PdfDictionary)
    {
      PdfDictionary dictionary = A_0.GetValue(PdfNamedAction.b("", 8)) as PdfDictionary;
      if (dictionary.ContainsKey(PdfNamedAction.b("", 8)) || dictionary.ContainsKey(PdfNamedAction.b("", 8)))
        this.SetIncremental(true);
    }
  }

  private void ReadDocumentInformation()
  {
    PdfDictionary info = null;
    IPdfObject infoObject = CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 1));
    if (infoObject != null)
    {
      // An indirect information entry is resolved directly. A direct one is wrapped, resolved and
      // added to the updated objects so it is written out on save.
      if (infoObject is PdfReferenceHolder)
      {
        info = PdfCrossTable.Dereference(infoObject) as PdfDictionary;
      }
      else
      {
        PdfReferenceHolder reference = new PdfReferenceHolder(infoObject);
        info = PdfCrossTable.Dereference(reference) as PdfDictionary;
        CrossTable.GetUpdatedObjects().Add(info);
      }
    }
    // For secured documents with XMP metadata, each information string that exists is overwritten
    // by the matching non-empty XMP value when the two differ. The title uses the first item of
    // the title list.
    if (info != null && m_isSecured && Catalog.GetMetadata() != null)
    {
      XmpMetadata metadata = Catalog.GetMetadata();
      if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.PDFSchema != null && metadata.PDFSchema.GetProducer() != string.Empty && metadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.b("", 1)) as PdfStringValue).GetText())
        info.SetValue(PdfNamedAction.b("", 1), new PdfStringValue(metadata.PDFSchema.GetProducer()));
      if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.DublinCoreSchema.GetTitle().GetItems() != null && metadata.DublinCoreSchema.GetTitle().GetItems()[0] != string.Empty && metadata.DublinCoreSchema.GetTitle().GetItems()[0] != (info.GetValue(PdfNamedAction.b("", 1)) as PdfStringValue).GetText())
        info.SetValue(PdfNamedAction.b("", 1), new PdfStringValue(metadata.DublinCoreSchema.GetTitle().GetItems()[0]));
      if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.GetCreator().GetFirst() != string.Empty && metadata.DublinCoreSchema.GetCreator().GetFirst() != (info.GetValue(PdfNamedAction.b("", 1)) as PdfStringValue).GetText())
        info.SetValue(PdfNamedAction.b("", 1), new PdfStringValue(metadata.DublinCoreSchema.GetCreator().GetFirst()));
      if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreatorTool() != string.Empty && metadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.b("", 1)) as PdfStringValue).GetText())
        info.SetValue(PdfNamedAction.b("", 1), new PdfStringValue(metadata.BasicSchema.GetCreatorTool()));
      if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfNamedAction.b("", 1)) as PdfStringValue).GetText())
      {
        DateTime createDate = metadata.BasicSchema.GetCreateDate();
        // Dates are formatted with a fixed format string before being stored as text.
        info.SetValue(PdfNamedAction.b("", 1), new PdfStringValue(createDate.ToString(PdfNamedAction.b("", 1))));
      }
      if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.BasicSchema != null && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfNamedAction.b("", 1)) as PdfStringValue).GetText())
      {
        DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
        info.SetValue(PdfNamedAction.b("", 1), new PdfStringValue(modifyDate.ToString(PdfNamedAction.b("", 1))));
      }
    }
    if (info != null)
    {
      // The information dictionary is wrapped and the wrapper replaces the raw dictionary in
      // PdfObjects, which also fills the cache that DocumentInformation reads.
      m_documentInformation = new PdfDocumentInformation(info, Catalog);
      PdfObjects.Replace(info, ((IPdfWrapper) m_documentInformation).GetElement());
    }
  }

  private bool InitializeSecurity()
  {
    bool encrypted = false;
    PdfDictionary trailer = CrossTable.GetTrailer();
    PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
    // Without an encrypt dictionary the document counts as unsecured and no security object is
    // created.
    if (encryptDictionary == null)
      return encrypted;
    // A missing password is tried as an empty string, so opening without one still attempts to
    // decrypt.
    if (m_openPassword == null)
      m_openPassword = string.Empty;
    IPdfObject id = trailer.GetValue(PdfNamedAction.b("", 6));
    if (id == null)
      throw new PdfDocumentException(PdfNamedAction.b("", 6));
    // The first element of the trailer's ID array goes into the password check; a missing ID or a
    // rejected password raises PdfDocumentException.
    PdfStringValue firstId = (id as PdfArray).GetItem(0) as PdfStringValue;
    encrypted = true;
    PdfStandardEncryptor encryptor = new PdfStandardEncryptor();
    if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 6)))
      encryptor.SetEncryptMetadata((encryptDictionary.GetValue(PdfNamedAction.b("", 6)) as PdfBooleanValue).GetBoolean());
    encryptor.ReadDictionary(encryptDictionary);
    if (!encryptor.CheckPassword(m_openPassword, firstId))
      throw new PdfDocumentException(PdfNamedAction.b("", 6));
    // After a successful check, the encryptor is placed both in a new PdfSecurity on the base
    // document and on the cross table used for reading objects.
    encryptDictionary.MarkEncrypted(false);
    PdfSecurity security = new PdfSecurity();
    security.Encryptor = encryptor;
    base.SetSecurity(security);
    CrossTable.SetEncryptor(encryptor);
    return encrypted;
  }

  /// <summary>
  /// Returns the catalog's form dictionary or null; the Form getter treats null as no form
  /// dictionary.
  /// </summary>
  private PdfDictionary GetAcroFormDictionary()
  {
    PdfDictionary acroForm = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 17))) as PdfDictionary;
    PdfArray fields = new PdfArray();
    if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.b("", 17)))
      fields = acroForm.GetValue(PdfNamedAction.b("", 17)) as PdfArray;
    if (Catalog.ContainsKey(PdfNamedAction.b("", 17)) && fields.GetCount() == 0)
      acroForm = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 17))) as PdfDictionary;
    return acroForm;
  }

  private PdfDictionary GetAttachmentsDictionary()
  {
    // Returns null when the catalog entry is missing or does not resolve to a dictionary;
    // Attachments then creates an empty collection.
    return PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 6))) as PdfDictionary;
  }

  private void WriteDocument(PdfWriter writer)
  {
    writer.SetDocument(this);
    // Page labels are rebuilt only when PageNumber has been assigned.
    if (m_hasPageNumbers)
      this.UpdatePageTree();
    CrossTable.Write(writer);
    PdfSavedState savedState = new PdfSavedState(writer);
    // The saved state is recorded after the cross table has been written.
    base.SetSavedState(savedState);
  }

  /// <summary>
  /// Copies the whole of m_stream into the writer so the incremental output begins with the
  /// original bytes unchanged; the length is cast to int, so the stream must be under 2 GB.
  /// </summary>
  private void AppendOriginal(PdfWriter writer)
  {
    long length = m_stream.Length;
    byte[] buffer = new byte[length];
    m_stream.Position = 0L;
    m_stream.Read(buffer, 0, (int) length);
    writer.Write(buffer);
  }

  private Stream TrimTrailingZeros(Stream stream)
  {
    // The whole stream is read from position zero into one buffer.
    byte[] data = new byte[stream.Length];
    stream.Position = 0L;
    stream.Read(data, 0, data.Length);
    // The index moves back past trailing zero bytes. Example: data ending 0x0A 0x00 0x00 keeps
    // everything up to and including 0x0A.
    int last = data.Length - 1;
    while (data[last] == 0)
      --last;
    byte[] trimmed = new byte[last + 1];
    Array.Copy(data, trimmed, last + 1);
    data = null;
    MemoryStream result = new MemoryStream();
    result.Write(trimmed, 0, trimmed.Length);
    trimmed = null;
    // The result is a new MemoryStream left positioned at its end after the Write; Load works on
    // this copy, never on the caller's stream.
    return result;
  }
}
