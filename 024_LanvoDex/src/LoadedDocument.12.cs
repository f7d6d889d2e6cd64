/*
 * Opens an existing PDF from a path, a byte array or a stream, exposes its parts, and writes it
 * back either as an incremental update or as a full rewrite. Every constructor funnels into Load,
 * which installs the trailer, the cross-reference table, encryption, the catalog, metadata, the
 * version and the tagged flag, in that order. Form, Bookmarks, Attachments, DocumentInformation
 * and ConformanceLevel are built lazily on first access and cached in fields. Save and SaveChanges
 * share WriteDocument, which rebuilds the page tree only after PageNumber has been set. Release
 * clears the cached state and closes the source only when this object opened it.
 */
#pragma warning disable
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
/// Wraps a loaded PDF. All parsing state hangs off sourceStream, which Load requires to be readable
/// and seekable and which must stay open until the last save.
/// </summary>
internal class LoadedDocument : PdfDocumentBase, System.IDisposable
{
  private string password;
  private System.IO.Stream sourceStream;
  private bool isEncrypted;
  private PdfFormWidget formWidget;
  private PdfBookmarkCollection bookmarks;
  /// <summary>
  /// Set only by the path and byte-array constructors, after the chained constructor has returned.
  /// A caller's stream is therefore never closed by Release.
  /// </summary>
  private bool ownsStream;
  private bool isDisposed;
  private PdfDocumentInformation documentInformation;
  /// <summary>
  /// Receives a full Save on every SaveChanges call, before the source stream is checked for write
  /// access.
  /// </summary>
  private System.IO.MemoryStream changesStream;
  private PdfColorSpace colorSpace;
  private PdfAttachmentCollection attachments;
  private string keywords;
  private PdfPageNumber pageNumber;
  private PdfPageNumberCollection pageNumbers;
  /// <summary>
  /// Once set by the PageNumber setter it is never cleared, so every later write rebuilds the page
  /// tree.
  /// </summary>
  private bool pageNumbersChanged;
  private bool isDirty;
  private string fileName;
  private PdfConformanceLevel conformanceLevel;

  internal bool IsDirty
  {
    get
    {
      return isDirty;
    }
    set
    {
      isDirty = value;
    }
  }

  public override PdfPageNumber PageNumber
  {
    get
    {
      return pageNumber;
    }
    // Each assignment appends to pageNumbers rather than replacing an entry. BuildPageTree later
    // indexes that collection by kid position, so the first value set pairs with the first kid.
    set
    {
      if ( pageNumbers == null )
      {
        pageNumbers = new PdfPageNumberCollection();
      }

      pageNumbersChanged = true;
      pageNumbers.Add(value);
    }
  }

  internal string Keywords
  {
    get
    {
      return keywords;
    }
    set
    {
      keywords = value;
    }
  }

  public override PdfAttachmentCollection Attachments
  {
    get
    {
      // Stays null, and is retried on the next call, when the catalog has no dictionary under the
      // key GetNamesDictionary reads. CreateAttachments is the way to start a new collection.
      if ( attachments == null )
      {
        PdfDictionary A_0 = GetNamesDictionary();
        if ( A_0 != null )
        {
          attachments = new PdfAttachmentCollection(A_0, this.CrossTable);
          Catalog.ᜀ(attachments);
        }
      }

      return attachments;
    }
  }

  public override PdfColorSpace ColorSpace
  {
    get
    {
      // Any value other than GrayScale or CMYK is reported and stored as RGB. The setter applies
      // the same rule, so the field and the getter always agree.
      if ( colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.CMYK )
      {
        return colorSpace;
      }
      return PdfColorSpace.RGB;
    }
    set
    {
      if ( value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK )
      {
        colorSpace = value;
      }
      else
      {
        colorSpace = PdfColorSpace.RGB;
      }
    }
  }

  public override PdfForm Form
  {
    get
    {
      // Returns null when the catalog has no form dictionary, which is why AddFields and GetForm
      // call AddFormWidget first.
      if ( formWidget == null )
      {
        PdfDictionary A_0 = this.GetAcroFormDictionary();
        if ( A_0 != null )
        {
          formWidget = new PdfFormWidget(A_0, CrossTable);

          Catalog.ᜀ(formWidget);

          if ( !PdfPageBase.ks )
          {
            // Walks the pages of the document that owns the form's cross table and runs the widget
            // step only on pages that are PdfPageWidget. Other page types are skipped.
            for (int i = 0; i < (formWidget.CrossTable.ᜌ() as LoadedDocument).Pages.Count; i++)
            {
              if ((formWidget.CrossTable.ᜌ() as LoadedDocument).Pages[i] is PdfPageWidget)
              {
                ((formWidget.CrossTable.ᜌ() as LoadedDocument).Pages[i] as PdfPageWidget).ᜎ();
              }
            }
          }
        }
      }

      return formWidget;
    }
  }

  public override PdfBookmarkCollection Bookmarks
  {
    get
    {
      if ( bookmarks == null )
      {
        const int aqa = 3;
        // When the catalog has the entry, the bookmark collection wraps the existing dictionary.
        // Otherwise CreateBookmarks makes a new one and also registers it in the catalog.
        if ( Catalog.ᜆ(PdfNamedAction.b("Type", aqa)) )
        {
          PdfDictionary A_1 = CrossReferenceTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b("Pages", aqa))) as PdfDictionary;

          bookmarks = new PdfBookmarkCollection(A_1, CrossTable);
          bookmarks.ᜇ();
        }
        else
        {
          bookmarks = CreateBookmarks();
        }
      }

      return bookmarks;
    }
  }

  public override PdfConformanceLevel ConformanceLevel
  {
    get
    {
      const int aqa = 18;
      // Only a non-None result is cached. A document with no detected level is scanned again on
      // every call.
      if ( conformanceLevel == PdfConformanceLevel.None )
      {
        PdfArray A_0 = Catalog.ᜈ(PdfNamedAction.b("", aqa)) as PdfArray;
        if ( A_0 != null )
        {
          // Entries that are not dictionaries are skipped. Pdf_X1A2001 is chosen only when the
          // name matches and the document information dictionary also carries the checked string.
          for (int A_1 = 0; A_1 < A_0.ᜈ(); A_1++)
          {
            PdfDictionary A_2 = A_0.ᜂ(A_1) as PdfDictionary;
            if ( A_2 == null )
            {
              continue;
            }

            PdfNameValue A_3 = A_2.ᜈ(PdfNamedAction.b("", aqa)) as PdfNameValue;
            if ( A_3.ᜅ() == PdfNamedAction.b("", aqa) )
            {
              conformanceLevel = PdfConformanceLevel.Pdf_A1B;
              break;
            }

            if ( A_3.ᜅ() == PdfNamedAction.b("", aqa) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", aqa)) )
            {
              PdfString A_4 = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", aqa)) as PdfString;
              if ( A_4.ᜋ() == PdfNamedAction.b("", aqa) )
              {
                conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                break;
              }
            }
          }
        }

        // The XMP scan runs when the catalog array is missing or when the array yielded Pdf_A1B.
        // If the scan finds no match it resets the level to None, so an A1B result from the array
        // survives only when XMP confirms it.
        if ( A_0 == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B )
        {
          string b = PdfNamedAction.b("Namespace", aqa);
          string c = PdfNamedAction.b("Split", aqa);
          XmlElement d = DocumentInformation.XmpMetadata.Xmpmeta;
          bool e = false;

          foreach (XmlNode f in d.ChildNodes)
          {
            foreach (XmlNode g in f.ChildNodes)
            {
              XmlAttribute h = g.Attributes[b];
              XmlAttribute i = g.Attributes[c];

              // Matches either attribute pairs on the grandchild nodes of the xmpmeta element or,
              // as a second form, child element texts. The first hit in either form stops both
              // loops.
              if ( h != null && i != null && h.Value == PdfNamedAction.b("Pdfaid", aqa) && i.Value == PdfNamedAction.b("Pdfaid", aqa) )
              {
                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                e = true;
                break;
              }

              if ( g.InnerXml.Contains(PdfNamedAction.b("PDF_A", aqa)) && g[b].InnerText == PdfNamedAction.b("Desc", aqa) && g[c].InnerText == PdfNamedAction.b("", aqa) )
              {
                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                e = true;
                break;
              }
            }

            if (e)
            {
              break;
            }
          }

          if ( e == false )
          {
            conformanceLevel = PdfConformanceLevel.None;
          }
        }
      }

      return conformanceLevel;
    }
  }

  public LoadedDocument(string A_0)
      : this(OpenFile(A_0))
  {
    // OpenFile's stream passes through TrimStream in the chained constructor, so sourceStream is a
    // writable MemoryStream. fileName lets SaveChanges copy the result back to disk.
    ownsStream = true;
    fileName = A_0;
  }

  public LoadedDocument(string A_0, string A_1)
      : this(OpenFile(A_0), A_1)
  {
    ownsStream = true;
    Keywords = A_1;
    fileName = A_0;
  }

  public LoadedDocument(byte[] A_0)
      : this(CreateStream(A_0))
  {
    ownsStream = true;
  }

  public LoadedDocument(byte[] A_0, string A_1)
      : this(CreateStream(A_0), A_1)
  {
    Keywords = A_1;
    ownsStream = true;
  }

  public LoadedDocument(System.IO.Stream A_0)
  {
    changesStream = new System.IO.MemoryStream();
    const int aqa = 7;

    if ( A_0 == null )
    {
      throw new System.ArgumentNullException(PdfNamedAction.b("Stream", aqa));
    }

    // The caller's stream is disposed inside TrimStream. From here on the document reads only its
    // own trimmed in-memory copy.
    System.IO.Stream A_1 = TrimStream(A_0);
    Load(A_1);
  }

  public LoadedDocument(System.IO.Stream A_0, string A_1)
  {
    changesStream = new System.IO.MemoryStream();
    const int aqa = 0;

    // A null password is rejected here, whereas the password-less constructors leave password null
    // and CheckEncryption substitutes an empty string.
    if ( A_0 == null || A_1 == null )
    {
      throw new System.ArgumentNullException(PdfNamedAction.b("src", aqa));
    }

    password = A_1;
    Load(A_0);
  }

  ~LoadedDocument()
  {
    // The finalizer passes false, but Release ignores the flag, so it also closes an owned stream.
    this.Release(false);
  }

  private static System.IO.Stream OpenFile(string A_0)
  {
    System.IO.FileInfo A_1;

    const int bcb = 17;

    if ( A_0 == null )
    {
      throw new System.ArgumentNullException(PdfNamedAction.b("src", bcb));
    }

    if ( System.IO.File.Exists(A_0) )
    {
      A_1 = new System.IO.FileInfo(A_0);

      // B_0 is true when the file is not read-only. Read-only files get a plain OpenRead.
      // Otherwise read-write access is tried first, with a fallback to OpenRead when another
      // process blocks writing.
      bool B_0 = (A_1.Attributes & System.IO.FileAttributes.ReadOnly) != System.IO.FileAttributes.ReadOnly;

      if ( !B_0 )
      {
        return A_1.OpenRead();
      }
      else
      {
        System.IO.FileStream A_2;
        try
        {
          A_2 = A_1.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
        }
        catch (System.IO.IOException)
        {
          A_2 = A_1.OpenRead();
        }
        return A_2;
      }
    }

    // A missing file raises ArgumentException rather than FileNotFoundException.
    throw new System.ArgumentException(PdfNamedAction.b("UnreadableStream", bcb), PdfNamedAction.b("src", bcb));
  }

  private static System.IO.Stream CreateStream(byte[] A_0)
  {
    const int aqa = 6;

    if ( A_0 == null )
    {
      throw new System.ArgumentNullException(PdfNamedAction.b("Data", aqa));
    }

    System.IO.MemoryStream b = new System.IO.MemoryStream(A_0);
    return b;
  }

  public void SaveChanges()
  {
    const int aqa = 10;
    // This full save into changesStream always happens, even when the source turns out not to be
    // writable and the method throws.
    this.Save(changesStream);
    System.IO.Stream b = sourceStream;
    if (!b.CanWrite)
    {
      throw new PdfException(PdfNamedAction.b("SourceStreamPermission", aqa));
    }

    DocumentWriter B_0 = new DocumentWriter(b);

    try
    {
      // The incremental branch appends only the update through WriteDocument, without copying the
      // source first. The other branch sets the writer to 0 and lets Save rewrite the whole
      // document over the source.
      if ( FileStructure.IncrementalUpdate )
      {
        B_0.ᜁ(B_0.ᜅ());
        this.WriteDocument(B_0);
      }
      else
      {
        B_0.ᜁ(0L);
        Save(b);
      }

      if ( !string.IsNullOrEmpty(fileName) )
      {
        // The file is opened with FileMode.Open, so it must already exist. Every byte of the
        // source stream, read from position 0, is then written over the start of the file.
        System.IO.FileStream A_0 = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Write);

        try
        {
          int A_1 = (int)b.Length;
          b.Position = 0;

          byte[] A_2 = new byte[A_1];
          b.Read(A_2, 0, A_1);
          A_0.Write(A_2, 0, A_1);
          A_0.Flush();
        }
        finally
        {
          if (A_0 != null)
          {
            A_0.Close();
          }
        }
      }
    }
    finally
    {
      if (B_0 != null)
      {
        ((System.IDisposable)B_0).Dispose();
      }
    }
  }

  public void AddFormWidget()
  {
    const int aqa = 12;
    if ( formWidget == null )
    {
      formWidget = new PdfFormWidget(CrossTable);
      // Registers a new, empty form under the catalog's form key, so the Form getter and GetForm
      // find it afterwards. It does nothing when a form is already cached.
      this.Catalog.ᜁ(PdfNamedAction.b("AcroForm", aqa), new PdfReference((IPdfWrapper)formWidget));
      Catalog.ᜀ(formWidget);
    }
  }

  public PdfAttachmentCollection CreateAttachments()
  {
    attachments = new PdfAttachmentCollection();
    this.Catalog.ᜇ();
    this.Catalog.ᜁ().ᜀ(attachments);

    return attachments;
  }

  public PdfBookmarkCollection CreateBookmarks()
  {
    const int aqa = 6;

    bookmarks = new PdfBookmarkCollection();
    // Replaces any cached collection. The catalog entry is pointed at the new collection by
    // reference.
    this.Catalog.ᜁ(PdfNamedAction.b("Outlines", aqa), new PdfReference((IPdfWrapper)bookmarks));

    return bookmarks;
  }

  public override void Save(System.IO.Stream A_0)
  {
    DocumentWriter A_1 = new DocumentWriter(A_0);

    try
    {
      this.ᜢ();

      // A full rewrite is chosen when encryption was turned on or off since loading, when the
      // encryptor's bwf check is true, or when incremental update is disabled. ReadVersion turns
      // incremental update off for one version token.
      if ( Security.Enabled != isEncrypted || (isEncrypted && Security.Encryptor.bwf()) || !FileStructure.IncrementalUpdate )
      {
        CrossReferenceTable A_2 = CrossTable;
        // Writes through a fresh cross table built from the current one. The finally block
        // restores the original table, so the document remains usable after the save.
        base.ᜀ(new CrossReferenceTable(A_2.ᜈ(), A_2.ᜇ()));
        this.CrossTable.ᜂ(this);

        try
        {
          this.WriteDocument(A_1);
        }
        finally
        {
          base.ᜀ(A_2);
        }
      }
      else
      {
        // The incremental path first copies the untouched original bytes, then appends the changes
        // after them.
        this.CopySource(A_1);
        this.WriteDocument(A_1);
      }
    }
    finally
    {
      if (A_1 != null)
      {
        ((System.IDisposable)A_1).Dispose();
      }
    }
  }

  internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
  {
    // With an empty list no form is created. Otherwise a missing form is added first so that Form
    // is non-null in the loop.
    if ( A_2.Count > 0 && Form == null )
    {
      AddFormWidget();
    }

    int count = A_2.Count;
    for (int i = 0; i < count; i++)
    {
      PdfField field = A_2[i];
      Form.Fields.ᜀ(field, A_1);
    }
  }

  internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfArray> A_2)
  {
    PdfPageBase A_3 = Pages.ᜀ(A_0, A_1, A_2);
    return A_3;
  }

  public override PdfDocumentInformation DocumentInformation
  {
    get
    {
      const int aqa = 10;
      if ( documentInformation == null )
      {
        // Load may already have filled documentInformation through SyncXmpMetadata, in which case
        // this lookup is skipped. When no dictionary is found, the base class's information object
        // is used.
        PdfDictionary B_0 = CrossTable.ᜊ();
        PdfDictionary A_0 = CrossReferenceTable.ᜂ(B_0.ᜈ(PdfNamedAction.b("Info", aqa))) as PdfDictionary;

        if ( A_0 == null )
        {
          documentInformation = base.DocumentInformation;
        }
        else
        {
          documentInformation = new PdfDocumentInformation(A_0, this.Catalog);
        }
      }

      return documentInformation;
    }
  }

  internal override PdfForm GetForm()
  {
    PdfFormWidget A_0 = Form as PdfFormWidget;
    if ( A_0 == null )
    {
      AddFormWidget();
    }

    return Form;
  }

  public override void Dispose()
  {
    this.Release(true);
    System.GC.SuppressFinalize(this);
  }

  void System.IDisposable.Dispose()
  {
    this.Dispose();
  }

  private void Release(bool A_0)
  {
    // The isDisposed guard makes repeated Dispose, Close and finalizer calls harmless. After the
    // first call sourceStream is null, so saving again would fail.
    if ( !isDisposed )
    {
      isDisposed = true;
      if ( ownsStream )
      {
        sourceStream.Close();
      }
      sourceStream = null;
      formWidget = null;
      MPages = null;
      bookmarks = null;
    }
  }

  public override void Close(bool A_0)
  {
    // Sections are cleared before the base close runs, and Dispose then releases the stream and
    // cached parts.
    m_sections = null;
    base.Close(A_0);
    Dispose();
  }

  public override object Clone()
  {
    // The copy is shallow and shares sourceStream and every cached part. Disposing either copy,
    // when the stream is owned, closes the stream the other still uses.
    return this.MemberwiseClone();
  }

  internal void BuildPageTree()
  {
    const int aqb = 9;
    PdfDictionary d = Catalog.ᜈ(PdfNamedAction.b("Pages", aqb)) as PdfDictionary;
    if ( d == null )
    {
      d = new PdfDictionary();
      Catalog.ᜀ(PdfNamedAction.b("", aqb), d);
    }

    // For each kid of the pages tree it appends a pair: the running index of that kid's first
    // item, then that kid's page-number object. For kids whose arrays hold 3 and 2 items the
    // result is [0, n0, 3, n1].
    PdfArray c = new PdfArray();
    d.ᜀ(PdfNamedAction.b("Kids", aqb), c);

    IPdfPrimitive e = Catalog.ᜈ(PdfNamedAction.b("Pages", aqb));
    PdfDictionary g = CrossTable.ᜄ(e) as PdfDictionary;
    PdfArray f = g.ᜈ(PdfNamedAction.b("Kids", aqb)) as PdfArray;

    int j = 0;
    for (int k = 0; k < f.ᜈ(); k++)
    {
      // When no page number was supplied for a position, a default PdfPageNumber is used.
      PdfPageNumber n = pageNumbers[k];
      if (n == null)
      {
        n = new PdfPageNumber();
      }

      c.ᜃ(new PdfIntegerObject(j));
      PdfReference p = f.ᜂ(k) as PdfReference;
      PdfDictionary q = CrossTable.ᜄ(p) as PdfDictionary;
      PdfArray r = q.ᜈ(PdfNamedAction.b("Kids", aqb)) as PdfArray;
      j += r.ᜈ();
      c.ᜃ(((IPdfWrapper)n).ᜀ());
    }
  }

  internal override bool IsEncrypted
  {
    get
    {
      return isEncrypted;
    }
  }

  private void Load(Stream A_0)
  {
    const int aqa = 5;
    // Both checks are needed because ReadVersion and CopySource set Position back to 0.
    if ( !A_0.CanRead || !A_0.CanSeek )
    {
      throw new ArgumentException(PdfNamedAction.b("UnreadableStream", aqa), PdfNamedAction.b("source", aqa));
    }

    sourceStream = A_0;
    TrailerBuilder A_1 = new TrailerBuilder();
    base.ᜀ(A_1);
    m_sections = new PdfSectionCollection(this);
    CrossReferenceTable A_2 = new CrossReferenceTable(A_0);
    A_2.ᜂ(this);
    base.ᜀ(A_2);
    // CheckEncryption runs before CreateCatalog, so the security object and the handler given to
    // CrossTable are set up before the catalog is read. A wrong password closes the document and
    // throws here.
    isEncrypted = this.CheckEncryption();
    base.ᜀ(CreateCatalog());
    // This needs both isEncrypted and Catalog, so it must follow the two lines above.
    SyncXmpMetadata();
    ReadVersion();
    ReadTaggedInfo();
  }

  private void ReadTaggedInfo()
  {
    const int aqa = 3;
    var catalog = this.CrossTable.ᜉ().ᜈ(PdfNamedAction.b("Catalog", aqa)) as PdfDictionary;
    if ( catalog != null )
    {
      // The tagged flag is read only when the catalog holds the key. Otherwise FileStructure keeps
      // its current value.
      if (catalog.ᜆ(PdfNamedAction.b("MarkInfo", aqa)))
      {
        PdfBoolean A_0 = catalog.ᜈ(PdfNamedAction.b("MarkInfo", aqa)) as PdfBoolean;
        this.FileStructure.TaggedPdf = A_0.ᜃ();
      }
    }
  }

  private void ReadVersion()
  {
    const int aqa = 19;

    PdfStreamReader B_0 = new PdfStreamReader(sourceStream);
    // Reads tokens from offset 0, whatever the current stream position is. A file whose first
    // token fails the prefix test, or whose next token is not in the table, keeps its existing
    // version.
    B_0.ᜀ(0L);

    string c = B_0.ᜂ();

    if ( c.StartsWith(PdfNamedAction.b("PDF", aqa)) )
    {
      c = B_0.ᜂ();
      string A_0;
      int A_1;
      if ((A_0 = c) != null)
      {
        // The seven-entry lookup table is built once and kept in a static field for all later
        // documents.
        if (VersionTable.អ == null)
        {
          Dictionary<string, int> cnd = new Dictionary<string, int>(7);
          cnd.Add(PdfNamedAction.b("PDF-1.0", aqa), 0);
          cnd.Add(PdfNamedAction.b("PDF-1.1", aqa), 1);
          cnd.Add(PdfNamedAction.b("PDF-1.2", aqa), 2);
          cnd.Add(PdfNamedAction.b("PDF-1.3", aqa), 3);
          cnd.Add(PdfNamedAction.b("PDF-1.4", aqa), 4);
          cnd.Add(PdfNamedAction.b("PDF-1.5", aqa), 5);
          cnd.Add(PdfNamedAction.b("PDF-1.6", aqa), 6);
          VersionTable.អ = cnd;
        }

        if (VersionTable.អ.TryGetValue(A_0, out A_1))
        {
          switch (A_1)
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
            // Only this case also disables incremental update, which forces Save into a full
            // rewrite.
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
            return;
          }
        }
      }
    }
  }

  private DocumentCatalog CreateCatalog()
  {
    DocumentCatalog A_0 = new DocumentCatalog(this, CrossTable.ᜉ());
    PdfObjects.ᜀ(CrossTable.ᜉ(), A_0);
    PdfDictionary A_1 = A_0;
    if ( A_1 != null )
    {
      CheckForChanges(A_1);
    }
    return A_0;
  }

  private void CheckForChanges(PdfDictionary A_0)
  {
    const int bab = 10;
    // Marks the document dirty when the catalog entry, whether it is a reference to a dictionary
    // or an inline dictionary, contains either of two keys. A missing entry leaves IsDirty
    // unchanged.
    if ( !A_0.ᜆ(PdfNamedAction.b("", bab)) )
    {
      return;
    }

    if ( A_0.ᜈ(PdfNamedAction.b("", bab)) is PdfReference )
    {
      PdfReference A_1 = A_0.ᜈ(PdfNamedAction.b("", bab)) as PdfReference;
      PdfDictionary A_2 = A_1.ᜅ() as PdfDictionary;
      if ( A_2 != null && (A_2.ᜆ(PdfNamedAction.b("", bab)) || A_2.ᜆ(PdfNamedAction.b("", bab))) )
      {
        IsDirty = true;
      }
    }
    else if ( A_0.ᜈ(PdfNamedAction.b("", bab)) is PdfDictionary )
    {
      PdfDictionary A_3 = A_0.ᜈ(PdfNamedAction.b("", bab)) as PdfDictionary;
      if ( A_3.ᜆ(PdfNamedAction.b("", bab)) || A_3.ᜆ(PdfNamedAction.b("", bab)) )
      {
        IsDirty = true;
      }
    }
  }

  private void SyncXmpMetadata()
  {
    const int aqa = 11;
    PdfDictionary A_0 = null;
    IPdfPrimitive A_1 = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", aqa));
    if ( A_1 != null )
    {
      PdfReference A_2 = new PdfReference(A_1);
      A_0 = CrossReferenceTable.ᜂ(A_2) as PdfDictionary;
    }

    // XMP values are copied into the information dictionary only for encrypted documents that
    // carry catalog XMP. Each value is written only when its key already exists, the XMP value is
    // non-empty and the value differs.
    if ( A_0 != null && isEncrypted && Catalog.ᜉ() != null )
    {
      XmpMetadata A_3 = Catalog.ᜉ();

      if ( A_0.ᜆ(PdfNamedAction.b("", aqa)) && A_3.PDFSchema != null && A_3.PDFSchema.ᜅ() != string.Empty
        && A_3.PDFSchema.ᜅ() != (A_0.ᜈ(PdfNamedAction.b("", aqa)) as PdfString).ᜋ() )
      {
        A_0.ᜀ(PdfNamedAction.b("", aqa), new PdfString(A_3.PDFSchema.ᜅ()));
      }

      if ( A_0.ᜆ(PdfNamedAction.b("", aqa)) && A_3.DublinCoreSchema.ᜍ().ᜄ() != null && A_3.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
        && A_3.DublinCoreSchema.ᜍ().ᜄ()[0] != (A_0.ᜈ(PdfNamedAction.b("", aqa)) as PdfString).ᜋ() )
      {
        A_0.ᜀ(PdfNamedAction.b("", aqa), new PdfString(A_3.DublinCoreSchema.ᜍ().ᜄ()[0]));
      }

      if ( A_0.ᜆ(PdfNamedAction.b("", aqa)) && A_3.DublinCoreSchema != null && A_3.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
        && A_3.DublinCoreSchema.ᜂ().ᜀ() != (A_0.ᜈ(PdfNamedAction.b("", aqa)) as PdfString).ᜋ() )
      {
        A_0.ᜀ(PdfNamedAction.b("", aqa), new PdfString(A_3.DublinCoreSchema.ᜂ().ᜀ()));
      }

      if ( A_0.ᜆ(PdfNamedAction.b("", aqa)) && A_3.BasicSchema != null && A_3.BasicSchema.ᜌ() != string.Empty
        && A_3.BasicSchema.ᜌ() != (A_0.ᜈ(PdfNamedAction.b("", aqa)) as PdfString).ᜋ() )
      {
        A_0.ᜀ(PdfNamedAction.b("", aqa), new PdfString(A_3.BasicSchema.ᜌ()));
      }

      if ( A_0.ᜆ(PdfNamedAction.b("", aqa)) && A_3.BasicSchema != null && A_3.BasicSchema.ᜅ().ToString() != string.Empty
        && A_3.BasicSchema.ᜅ().ToString() != (A_0.ᜈ(PdfNamedAction.b("", aqa)) as PdfString).ᜋ() )
      {
        DateTime A_4 = A_3.BasicSchema.ᜅ();
        // Dates are written through DateTime.ToString with a format string from PdfNamedAction.b,
        // not as the XMP text.
        A_0.ᜀ(PdfNamedAction.b("", aqa), new PdfString(A_4.ToString(PdfNamedAction.b("", aqa))));
      }

      if ( A_0.ᜆ(PdfNamedAction.b("", aqa)) && A_3.BasicSchema != null && A_3.BasicSchema.ᜋ().ToString() != string.Empty
        && A_3.BasicSchema.ᜋ().ToString() != (A_0.ᜈ(PdfNamedAction.b("", aqa)) as PdfString).ᜋ() )
      {
        DateTime A_5 = A_3.BasicSchema.ᜋ();
        A_0.ᜀ(PdfNamedAction.b("", aqa), new PdfString(A_5.ToString(PdfNamedAction.b("", aqa))));
      }
    }

    // The information object is built here whether or not any XMP values were copied, and it is
    // then registered against the dictionary.
    if ( A_0 != null )
    {
      documentInformation = new PdfDocumentInformation(A_0, Catalog);
      PdfObjects.ᜀ(A_0, ((IPdfWrapper)documentInformation).ᜀ());
    }
  }

  private bool CheckEncryption()
  {
    const int bab = 19;
    bool A_0 = false;
    PdfDictionary A_1 = CrossTable.ᜊ();
    PdfDictionary A_2 = CrossTable.ᜇ();
    bool A_3 = true;

    // The boolean flag defaults to true, so encryption handling runs whenever the dictionary
    // exists, unless the flag is present and false.
    if ( A_2 != null && A_2.ᜆ(PdfNamedAction.b("", bab)) )
    {
      A_3 = (A_2.ᜈ(PdfNamedAction.b("", bab)) as PdfBoolean).ᜃ();
    }

    if ( A_2 != null && A_3 )
    {
      if ( password == null )
      {
        password = string.Empty;
      }

      IPdfPrimitive A_4 = A_1.ᜈ(PdfNamedAction.b("ID", bab));
      if ( A_4 == null )
      {
        throw new PdfDocumentException(PdfNamedAction.b("CryptographicFilterError", bab));
      }

      // The first element of the trailer's ID array is passed with the password to the encryption
      // handler.
      PdfArray A_5 = A_4 as PdfArray;
      PdfString A_6 = A_5.ᜂ(0) as PdfString;

      A_0 = true;

      EncryptionHandler A_7 = new EncryptionHandler();
      A_7.ᜁ(A_2);
      if (A_7.ᜀ(password, A_6))
      {
        A_2.ᜃ(false);
        PdfSecurity A_8 = new PdfSecurity();
        A_8.Encryptor = A_7;
        base.ᜀ(A_8);
        CrossTable.ᜀ(A_7);
      }
      else
      {
        // A rejected password closes the document before throwing. Constructors that own their
        // stream have not yet set ownsStream at this point.
        Close(true);
        throw new PdfDocumentException(PdfNamedAction.b("WrongPassword", bab));
      }
    }

    return A_0;
  }

  private PdfDictionary GetAcroFormDictionary()
  {
    DocumentCatalog A_0 = Catalog;
    PdfDictionary A_1 = CrossReferenceTable.ᜂ(A_0.ᜈ(PdfNamedAction.b("AcroForm", 14))) as PdfDictionary;

    return A_1;
  }

  private PdfDictionary GetNamesDictionary()
  {
    DocumentCatalog A_0 = this.Catalog;
    PdfDictionary A_1 = CrossReferenceTable.ᜂ(A_0.ᜈ(PdfNamedAction.b("Names", 17))) as PdfDictionary;

    return A_1;
  }

  private void WriteDocument(DocumentWriter A_0)
  {
    A_0.ᜀ(this);
    // The page tree is rebuilt only after a PageNumber assignment, and before the cross table is
    // written, so the write includes the new structure.
    if (pageNumbersChanged)
    {
      this.BuildPageTree();
    }
    this.CrossTable.ᜅ(A_0);

    CrossReferenceWriter A_1 = new CrossReferenceWriter(A_0);

    base.ᜀ(A_1);
  }

  private void CopySource(DocumentWriter A_0)
  {
    long B_0 = this.sourceStream.Length;
    // The whole source is loaded into memory, and its length is cast to int for the read.
    byte[] A_1 = new byte[B_0];
    this.sourceStream.Position = 0;

    this.sourceStream.Read(A_1, 0, (int)B_0);

    A_0.ᜀ(A_1);
  }

  private System.IO.Stream TrimStream(System.IO.Stream A_0)
  {
    byte[] A_1 = new byte[A_0.Length];
    A_0.Position = 0;
    A_0.Read(A_1, 0, A_1.Length);

    int A_2 = A_1.Length - 1;

    // Drops trailing zero bytes. For a 10-byte input ending in two zeros, A_2 moves from 9 to 7
    // and the copy keeps 8 bytes.
    while (A_1[A_2] == 00)
    {
      A_2--;
    }

    Byte[] B_0 = new Byte[A_2 + 1];
    Array.Copy(A_1, B_0, A_2 + 1);

    System.IO.MemoryStream A_3 = new MemoryStream();
    // The new stream is left positioned at its end. Load does not rewind it, but ReadVersion and
    // CopySource do.
    A_3.Write(B_0, 0, B_0.Length);

    A_0.Dispose();
    return A_3;
  }

}
