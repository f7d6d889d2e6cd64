/*
 * Opens an existing PDF from a file path, byte array or stream, reads its trailer, encryption,
 * catalog, document information, version and mark-info state during Load, and serves forms,
 * bookmarks, attachments and metadata lazily from the catalog. Cached wrappers are created on
 * first access, registered with the catalog and reused afterwards. Saving either appends new
 * objects after a byte copy of the loaded content or rewrites the whole file through a temporary
 * object resolver. The loaded stream in aok is the state shared by loading, saving and disposal,
 * and aoo decides whether Dispose closes it.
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
  internal bool Modified
  {
    get => this.aoy;
    set => this.aoy = value;
  }

  /// <summary>
  /// The getter returns aov, while the setter only appends to the aow collection and sets aox,
  /// which later makes WriteDocument call BuildObjectTable.
  /// </summary>
  public override PdfPageNumber PageNumber
  {
    get => this.aov;
    set
    {
      if (this.aow == null)
        this.aow = new PdfPageNumberCollection();
      this.aox = true;
      this.aow.Add(value);
    }
  }

  internal string Password
  {
    get => this.aou;
    set => this.aou = value;
  }

  /// <summary>
  /// Built once from the catalog's attachment dictionary and cached in aot; stays null when the
  /// catalog has no such dictionary.
  /// </summary>
  public override PdfAttachmentCollection Attachments
  {
    get
    {
      if (this.aot == null)
      {
        PdfDictionary b = this.GetAttachmentDictionary();
        if (b != null)
        {
          this.aot = new PdfAttachmentCollection(b, this.CrossTable);
          this.Catalog.ᜀ(this.aot);
        }
      }
      return this.aot;
    }
  }

  /// <summary>
  /// Only GrayScale and CMYK are kept as given; any other value is stored and reported as RGB, so
  /// setting a value outside those two and reading it back yields RGB.
  /// </summary>
  public override PdfColorSpace ColorSpace
  {
    get
    {
      if (this.aos == PdfColorSpace.GrayScale || this.aos == PdfColorSpace.CMYK)
        return this.aos;
      return PdfColorSpace.RGB;
    }
    set
    {
      if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
      {
        this.aos = value;
      }
      else
      {
        this.aos = PdfColorSpace.RGB;
      }
    }
  }

  /// <summary>
  /// Built lazily from the catalog's form dictionary. Unless PdfPageBase.kz is set, each
  /// PdfPageWidget page of the document that owns the form's cross table also gets ᜈ called once
  /// when the form is first created.
  /// </summary>
  public override PdfForm InteractiveForm
  {
    get
    {
      if (this.aom == null)
      {
        PdfDictionary b = this.GetFormDictionary();
        if (b != null)
        {
          this.aom = new PdfFormWidget(b, this.CrossTable);
          this.Catalog.ᜀ(this.aom);
          if (!PdfPageBase.kz)
          {
            for (int index = 0; index < (this.aom.CrossTable.ᜌ() as LoadedDocument).Pages.Count; ++index)
            {
              if ((this.aom.CrossTable.ᜌ() as LoadedDocument).Pages[index] is PdfPageWidget)
                ((this.aom.CrossTable.ᜌ() as LoadedDocument).Pages[index] as PdfPageWidget).ᜈ();
            }
          }
        }
      }
      return this.aom;
    }
  }

  /// <summary>
  /// With a "Dests" entry in the catalog, the collection wraps that resolved dictionary; without
  /// one, CreateBookmarks makes an empty collection and links it into the catalog. Either way the
  /// result is cached in aon.
  /// </summary>
  public override PdfBookmarkCollection Bookmarks
  {
    get
    {
      if (this.Catalog.ᜆ("Dests"))
      {
        if (this.aon == null)
        {
          PdfDictionary b = PdfObjectResolver.ᜂ(this.Catalog.ᜈ("Dests")) as PdfDictionary;
          this.aon = new PdfBookmarkCollection(b, this.CrossTable);
          this.aon.ᜇ();
        }
      }
      else if (this.aon == null)
        this.aon = this.CreateBookmarks();
      return this.aon;
    }
  }

  /// <summary>
  /// A non-None level is cached in apa and returned at once; a None result is worked out again on
  /// every read.
  /// </summary>
  public override PdfConformanceLevel ConformanceLevel
  {
    get
    {
      if (this.apa != PdfConformanceLevel.None)
        return this.apa;
      int num = 11;
      PdfArray array = this.Catalog.ᜈ(PdfNamedAction.b("", num)) as PdfArray;
      if (array != null)
      {
        for (int index = 0; index < array.ᜈ(); ++index)
        {
          PdfDictionary entry = array.ᜂ(index) as PdfDictionary;
          if (entry == null)
            continue;
          PdfName name = entry.ᜈ(PdfNamedAction.b("", num)) as PdfName;
          if (name.ᜅ() == PdfNamedAction.b("", num))
          {
            this.apa = PdfConformanceLevel.Pdf_A1B;
            break;
          }
          if (name.ᜅ() == PdfNamedAction.b("", num) && this.DocumentInformation.Dictionary.ᜆ("GTS_PDFXVersion") && (this.DocumentInformation.Dictionary.ᜈ("GTS_PDFXVersion") as PdfString).ᜋ() == "PDF/X-1a:2001")
          {
            this.apa = PdfConformanceLevel.Pdf_X1A2001;
            break;
          }
        }
      }
      // The XMP check runs when the catalog array is missing or gave Pdf_A1B. Without a matching
      // pdfaid entry the level falls back to None, even if the array gave Pdf_A1B; a Pdf_X1A2001
      // result from the array skips this check.
      if (array == null || this.apa == PdfConformanceLevel.Pdf_A1B)
      {
        string str1 = "pdfaid:conformance";
        string str2 = "pdfaid:part";
        XmlNode xmlNode = this.DocumentInformation.XmpMetadata.Xmpmeta;
        bool flag = false;
        // Only children and grandchildren of the XMP root are searched, first by attributes and
        // then by element text.
        foreach (XmlNode childNode1 in xmlNode.ChildNodes)
        {
          foreach (XmlNode childNode2 in childNode1.ChildNodes)
          {
            XmlAttribute xmlAttribute1 = childNode2.Attributes[str1];
            XmlAttribute xmlAttribute2 = childNode2.Attributes[str2];
            if (xmlAttribute1 != null && xmlAttribute2 != null && xmlAttribute1.Value == "B" && xmlAttribute2.Value == "1")
            {
              this.apa = PdfConformanceLevel.Pdf_A1B;
              flag = true;
              break;
            }
            if (childNode2.InnerXml.Contains("conformance=\"B\"part=\"1\"") && childNode2[str1].InnerText == "B" && childNode2[str2].InnerText == "1")
            {
              this.apa = PdfConformanceLevel.Pdf_A1B;
              flag = true;
              break;
            }
          }
          if (flag)
            break;
        }
        if (!flag)
          this.apa = PdfConformanceLevel.None;
      }
      return this.apa;
    }
  }

  /// <summary>
  /// Marking aoo makes Dispose close aok. Because the Stream constructor trims the opened file into
  /// a memory copy, aok is that copy, and aoz lets SaveToFile write back to the path.
  /// </summary>
  public LoadedDocument(string fileName)
    : this(LoadedDocument.OpenFile(fileName))
  {
    this.aoo = true;
    this.aoz = fileName;
  }

  /// <summary>
  /// The password is stored through Password; the password check reads aoj, which the chained
  /// Stream constructor sets before loading.
  /// </summary>
  public LoadedDocument(string fileName, string password)
    : this(LoadedDocument.OpenFile(fileName), password)
  {
    this.aoo = true;
    this.Password = password;
    this.aoz = fileName;
  }

  public LoadedDocument(byte[] data)
    : this(LoadedDocument.CreateStream(data))
  {
    this.aoo = true;
  }

  public LoadedDocument(byte[] data, string password)
    : this(LoadedDocument.CreateStream(data), password)
  {
    this.Password = password;
    this.aoo = true;
  }

  /// <summary>
  /// The input is trimmed into a new MemoryStream and the given stream is disposed. aoo stays
  /// false, so Dispose does not close the copy.
  /// </summary>
  public LoadedDocument(Stream stream)
  {
    this.aor = new MemoryStream();
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("Ani", 17));
    Stream trimmed = this.TrimStream(stream);
    this.Load(trimmed);
  }

  /// <summary>
  /// Unlike the single-argument form, this one loads the given stream directly without trimming it.
  /// The password is placed in aoj first because CheckEncryption reads it during Load.
  /// </summary>
  public LoadedDocument(Stream stream, string password)
  {
    this.aor = new MemoryStream();
    int num = 8;
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("SbK", num));
    if (password == null)
      throw new ArgumentNullException(PdfNamedAction.b("dn㬼㭭", num));
    this.aoj = password;
    this.Load(stream);
  }

  ~LoadedDocument()
  {
    this.Dispose(false);
  }

  /// <summary>
  /// A null name throws ArgumentNullException and a missing file throws ArgumentException. A
  /// read-only file is opened for reading only; otherwise read-write access with read sharing is
  /// tried, and an IOException such as a lock held elsewhere falls back to a read-only open.
  /// </summary>
  private static Stream OpenFile(string fileName)
  {
    int num1 = 12;
    if (fileName == null)
      throw new ArgumentNullException(PdfNamedAction.b("㩸騺", num1));
    if (!File.Exists(fileName))
      throw new ArgumentException(PdfNamedAction.b("㩸騺", num1), PdfNamedAction.b("㩸騺", num1));
    FileInfo fileInfo = new FileInfo(fileName);
    bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
    if (flag)
      return fileInfo.OpenRead();
    try
    {
      return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
    }
    catch (IOException)
    {
      return fileInfo.OpenRead();
    }
  }

  private static Stream CreateStream(byte[] data)
  {
    if (data == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 10));
    return new MemoryStream(data);
  }

  /// <summary>
  /// Saves into the aor memory stream first. It then needs aok to be writable, which rules out
  /// read-only file streams and the non-expandable MemoryStream made from a byte array.
  /// </summary>
  public void SaveToFile()
  {
    this.Save((Stream) this.aor);
    if (!this.aok.CanWrite)
      throw new PdfException(PdfNamedAction.b("", 4));
    using (PdfStreamWriter writer = new PdfStreamWriter(this.aok))
    {
      if (this.FileStructure.IncrementalUpdate)
      {
        writer.ᜁ(writer.ᜅ());
        this.WriteDocument(writer);
      }
      else
      {
        writer.ᜁ(0L);
        this.Save(this.aok);
      }
      // Without a file path (loaded from bytes or a stream) the updated content stays only in aok.
      if (string.IsNullOrEmpty(this.aoz))
        return;
      using (FileStream file = new FileStream(this.aoz, FileMode.Open, FileAccess.Write))
      {
        // The whole of aok is copied into the file from position zero; the cast to int limits this
        // to streams shorter than 2 GB.
        int length = (int) this.aok.Length;
        this.aok.Position = 0L;
        byte[] buffer = new byte[length];
        this.aok.Read(buffer, 0, length);
        file.Write(buffer, 0, length);
        file.Flush();
      }
    }
  }

  /// <summary>
  /// Does nothing when a form already exists; otherwise creates an empty form, stores a reference
  /// to it in the catalog and registers it.
  /// </summary>
  public void EnsureFormWidget()
  {
    if (this.aom != null)
      return;
    this.aom = new PdfFormWidget(this.CrossTable);
    this.Catalog.ᜁ(PdfNamedAction.b("", 17), (IPdfPrimitive) new PdfReferenceHolder((IPdfWrapper) this.aom));
    this.Catalog.ᜀ(this.aom);
  }

  /// <summary>
  /// Always replaces any cached attachment collection with a new empty one, including one read from
  /// the file.
  /// </summary>
  public PdfAttachmentCollection CreateAttachments()
  {
    this.aot = new PdfAttachmentCollection();
    this.Catalog.ᜇ();
    this.Catalog.ᜁ().ᜀ(this.aot);
    return this.aot;
  }

  public PdfBookmarkCollection CreateBookmarks()
  {
    this.aon = new PdfBookmarkCollection();
    this.Catalog.ᜁ(PdfNamedAction.b("", 17), (IPdfPrimitive) new PdfReferenceHolder((IPdfWrapper) this.aon));
    return this.aon;
  }

  /// <summary>
  /// Takes the full-rewrite path when encryption was turned on or off since loading, when the
  /// loaded encryptor reports bvj(), or when incremental update is off. Otherwise the original
  /// bytes are copied and new objects are appended after them.
  /// </summary>
  public override void Save(Stream stream)
  {
    using (PdfStreamWriter writer = new PdfStreamWriter(stream))
    {
      this.ᜠ();
      if (this.Security.Enabled != this.aol || (this.aol && this.Security.Encryptor.bvj()) || !this.FileStructure.IncrementalUpdate)
      {
        PdfObjectResolver crossTable = this.CrossTable;
        // The fresh resolver is installed only for the write and the original is put back in
        // finally, so a failed write still leaves the document on its loaded cross table.
        base.ᜀ(new PdfObjectResolver(crossTable.ᜈ(), crossTable.ᜇ()));
        this.CrossTable.ᜂ((PdfDocumentBase) this);
        try
        {
          this.WriteDocument(writer);
        }
        finally
        {
          base.ᜀ(crossTable);
        }
      }
      else
      {
        this.WriteOriginalContent(writer);
        this.WriteDocument(writer);
      }
    }
  }

  /// <summary>
  /// A form is created only when there is at least one field to add and none exists yet; an empty
  /// list changes nothing.
  /// </summary>
  internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
  {
    if (fields.Count > 0 && this.Form == null)
      this.EnsureFormWidget();
    for (int index = 0, count = fields.Count; index < count; ++index)
    {
      PdfField field = fields[index];
      this.Form.Fields.ᜀ(field, page);
    }
  }

  internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
  {
    return this.Pages.ᜀ(document, page, arrays);
  }

  /// <summary>
  /// Usually already set by ReadDocumentInfo during loading; this path only runs when the trailer
  /// had no usable information dictionary, and then falls back to the base class information.
  /// </summary>
  public override PdfDocumentInformation Info
  {
    get
    {
      if (this.aoq == null)
      {
        PdfDictionary trailer = this.CrossTable.ᜊ();
        PdfDictionary dictionary = PdfObjectResolver.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 12))) as PdfDictionary;
        if (dictionary == null)
          this.aoq = base.DocumentInformation;
        else
          this.aoq = new PdfDocumentInformation(dictionary, this.Catalog);
      }
      return this.aoq;
    }
  }

  internal override PdfForm GetForm()
  {
    PdfFormWidget formWidget = this.Form as PdfFormWidget;
    if (formWidget == null)
      this.EnsureFormWidget();
    return this.Form;
  }

  public override void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }

  void IDisposable.Dispose()
  {
    this.Dispose();
  }

  /// <summary>
  /// aop makes repeated calls do nothing. The stream is closed only when this object opened it
  /// (aoo), but the references are cleared either way, whatever the disposing flag is.
  /// </summary>
  private void Dispose(bool disposing)
  {
    if (this.aop)
      return;
    this.aop = true;
    if (this.aoo)
      this.aok.Close();
    this.aok = null;
    this.aom = null;
    this.MPages = null;
    this.aon = null;
  }

  /// <summary>
  /// Clears the sections before the base close and then disposes, so the document cannot be used
  /// afterwards.
  /// </summary>
  public override void Close(bool completely)
  {
    this.m_sections = null;
    base.Close(completely);
    this.Dispose();
  }

  /// <summary>
  /// The copy is shallow: both objects share the same stream, cross table and cached collections,
  /// so disposing one closes the stream for the other when aoo is set.
  /// </summary>
  public override object Clone() => this.MemberwiseClone();

  /// <summary>
  /// Rebuilds the page-numbering array from scratch on every call, replacing any earlier one, and
  /// pairs each child of the resolved parent with a starting offset and a page-number object.
  /// </summary>
  internal void BuildObjectTable()
  {
    int num = 0;
    PdfDictionary dictionary = this.Catalog.ᜈ(PdfNamedAction.b("", num)) as PdfDictionary;
    if (dictionary == null)
    {
      dictionary = new PdfDictionary();
      this.Catalog.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive) dictionary);
    }
    PdfArray numbers = new PdfArray();
    dictionary.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive) numbers);
    IPdfPrimitive primitive = this.Catalog.ᜈ(PdfNamedAction.b("", num));
    PdfDictionary parent = this.CrossTable.ᜄ(primitive) as PdfDictionary;
    PdfArray children = parent.ᜈ(PdfNamedAction.b("", num)) as PdfArray;
    // The offset adds up the length of each child's array: children of lengths 3 and 2 give
    // entries 0, label0, 3, label1.
    int offset = 0;
    for (int index = 0; index < children.ᜈ(); ++index)
    {
      PdfPageNumber pageNumber = this.aow[index];
      // A missing label at a given position gets a default PdfPageNumber, so each child still gets
      // an offset and a label.
      if (pageNumber == null)
        pageNumber = new PdfPageNumber();
      numbers.ᜃ((IPdfPrimitive) new PdfNumber(offset));
      PdfReferenceHolder holder = children.ᜂ(index) as PdfReferenceHolder;
      PdfDictionary child = this.CrossTable.ᜄ((IPdfPrimitive) holder) as PdfDictionary;
      PdfArray childArray = child.ᜈ(PdfNamedAction.b("", num)) as PdfArray;
      offset += childArray.ᜈ();
      numbers.ᜃ(((IPdfWrapper) pageNumber).ᜀ());
    }
  }

  /// <summary>
  /// Set once in Load from CheckEncryption and not recomputed.
  /// </summary>
  internal override bool IsEncrypted => this.aol;

  /// <summary>
  /// The order matters: CheckEncryption hands the encryptor to the cross table before ReadCatalog
  /// resolves any object, and ReadDocumentInfo needs both the encryption flag and the catalog.
  /// </summary>
  private void Load(Stream stream)
  {
    int num = 9;
    // A non-readable or non-seeking stream throws before any state is set.
    if (!stream.CanRead || !stream.CanSeek)
      throw new ArgumentException(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
    this.aok = stream;
    PdfTrailer trailer = new PdfTrailer();
    base.ᜀ(trailer);
    this.m_sections = new PdfSectionCollection(this);
    PdfObjectResolver resolver = new PdfObjectResolver(stream);
    resolver.ᜂ((PdfDocumentBase) this);
    base.ᜀ(resolver);
    this.aol = this.CheckEncryption();
    base.ᜀ(this.ReadCatalog());
    this.ReadDocumentInfo();
    this.ReadVersion();
    this.ReadMarkInfo();
  }

  private void ReadMarkInfo()
  {
    int num = 14;
    PdfDictionary dictionary = this.CrossTable.ᜉ().ᜈ(PdfNamedAction.b("", num)) as PdfDictionary;
    if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", num)))
    {
      PdfBoolean flag = dictionary.ᜈ(PdfNamedAction.b("", num)) as PdfBoolean;
      this.FileStructure.TaggedPdf = flag.ᜃ();
    }
  }

  /// <summary>
  /// Reads the first tokens from the start of aok. An unrecognised header leaves the version
  /// unchanged, and the one branch that picks Version1_2 also turns incremental update off.
  /// </summary>
  private void ReadVersion()
  {
    int num = 3;
    PdfReader reader = new PdfReader(this.aok);
    reader.ᜀ(0L);
    string token = reader.ᜂ();
    if (!token.StartsWith(PdfNamedAction.b("", num)))
      return;
    token = reader.ᜂ();
    if (token == null)
      return;
    if (token == PdfNamedAction.b("", num))
      this.FileStructure.Version = PdfVersion.Version1_4;
    else if (token == PdfNamedAction.b("", num))
      this.FileStructure.Version = PdfVersion.Version1_0;
    else if (token == PdfNamedAction.b("", num))
      this.FileStructure.Version = PdfVersion.Version1_1;
    else if (token == PdfNamedAction.b("", num))
    {
      this.FileStructure.Version = PdfVersion.Version1_2;
      this.FileStructure.IncrementalUpdate = false;
    }
    else if (token == PdfNamedAction.b("", num))
      this.FileStructure.Version = PdfVersion.Version1_3;
    else if (token == PdfNamedAction.b("", num))
      this.FileStructure.Version = PdfVersion.Version1_5;
    else if (token == PdfNamedAction.b("", num))
      this.FileStructure.Version = PdfVersion.Version1_6;
  }

  private RootCatalog ReadCatalog()
  {
    // The catalog wrapper is registered against the raw catalog dictionary in PdfObjects before it
    // is checked for modification.
    RootCatalog catalog = new RootCatalog(this, this.CrossTable.ᜉ());
    this.PdfObjects.ᜀ((IPdfPrimitive) this.CrossTable.ᜉ(), (IPdfPrimitive) catalog);
    PdfDictionary dictionary = catalog;
    if (dictionary != null)
      this.CheckModified(dictionary);
    return catalog;
  }

  /// <summary>
  /// The inspected entry may be a reference or a direct dictionary; if it is neither, Modified
  /// stays as it was.
  /// </summary>
  private void CheckModified(PdfDictionary catalog)
  {
    int num = 3;
    if (!catalog.ᜆ(PdfNamedAction.b("", num)))
      return;
    PdfDictionary dictionary = null;
    if (catalog.ᜈ(PdfNamedAction.b("", num)) is PdfReferenceHolder)
    {
      PdfReferenceHolder holder = catalog.ᜈ(PdfNamedAction.b("", num)) as PdfReferenceHolder;
      dictionary = holder.ᜅ() as PdfDictionary;
    }
    else if (catalog.ᜈ(PdfNamedAction.b("", num)) is PdfDictionary)
      dictionary = catalog.ᜈ(PdfNamedAction.b("", num)) as PdfDictionary;
    if (dictionary == null)
      return;
    if (dictionary.ᜆ(PdfNamedAction.b("", num)) || dictionary.ᜆ(PdfNamedAction.b("", num)))
      this.Modified = true;
  }

  /// <summary>
  /// The trailer entry is wrapped in a reference holder before it is resolved. A missing or
  /// non-dictionary entry leaves aoq null, so the Info getter falls back later.
  /// </summary>
  private void ReadDocumentInfo()
  {
    int num = 0;
    PdfDictionary info = null;
    IPdfPrimitive primitive = this.CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", num));
    if (primitive != null)
    {
      PdfReferenceHolder holder = new PdfReferenceHolder(primitive);
      info = PdfObjectResolver.ᜂ((IPdfPrimitive) holder) as PdfDictionary;
    }
    if (info == null)
      return;
    // For encrypted files with XMP metadata, each information entry that exists is overwritten
    // with the matching XMP value when that value is non-empty and differs from the stored string.
    if (this.aol && this.Catalog.ᜉ() != null)
    {
      XmpMetadata metadata = this.Catalog.ᜉ();
      if (info.ᜆ(PdfNamedAction.b("", num)) && metadata.PDFSchema != null && metadata.PDFSchema.ᜅ() != string.Empty
        && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", num)) as PdfString).ᜋ())
        info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive) new PdfString(metadata.PDFSchema.ᜅ()));
      if (info.ᜆ(PdfNamedAction.b("", num)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
        && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", num)) as PdfString).ᜋ())
        info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive) new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
      if (info.ᜆ(PdfNamedAction.b("", num)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
        && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", num)) as PdfString).ᜋ())
        info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive) new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
      if (info.ᜆ(PdfNamedAction.b("", num)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜌ() != string.Empty
        && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", num)) as PdfString).ᜋ())
        info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive) new PdfString(metadata.BasicSchema.ᜌ()));
      if (info.ᜆ(PdfNamedAction.b("", num)) && metadata.BasicSchema != null)
      {
        DateTime date = metadata.BasicSchema.ᜅ();
        // Dates are compared by their default ToString text but written back with an explicit
        // format string.
        if (date.ToString() != string.Empty && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", num)) as PdfString).ᜋ())
          info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive) new PdfString(metadata.BasicSchema.ᜅ().ToString(PdfNamedAction.b("", num))));
      }
      if (info.ᜆ(PdfNamedAction.b("", num)) && metadata.BasicSchema != null)
      {
        DateTime date = metadata.BasicSchema.ᜋ();
        if (date.ToString() != string.Empty && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", num)) as PdfString).ᜋ())
          info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive) new PdfString(metadata.BasicSchema.ᜋ().ToString(PdfNamedAction.b("", num))));
      }
    }
    // The new wrapper is mapped to the raw dictionary in PdfObjects.
    this.aoq = new PdfDocumentInformation(info, this.Catalog);
    this.PdfObjects.ᜀ((IPdfPrimitive) info, ((IPdfWrapper) this.aoq).ᜀ());
  }

  /// <summary>
  /// Returns true only when an encryption dictionary exists and its optional boolean entry is
  /// absent or true; the document is then decrypted with aoj, and a null password becomes an empty
  /// string.
  /// </summary>
  private bool CheckEncryption()
  {
    int num = 18;
    bool encrypted = false;
    PdfDictionary trailer = this.CrossTable.ᜊ();
    PdfDictionary encryptDictionary = this.CrossTable.ᜇ();
    bool flag = true;
    if (encryptDictionary != null && encryptDictionary.ᜆ(PdfNamedAction.b("", num)))
      flag = (encryptDictionary.ᜈ(PdfNamedAction.b("", num)) as PdfBoolean).ᜃ();
    if (encryptDictionary != null && flag)
    {
      if (this.aoj == null)
        this.aoj = string.Empty;
      // The trailer entry must exist or loading throws; its first array element is the id used in
      // the password check.
      IPdfPrimitive primitive = trailer.ᜈ(PdfNamedAction.b("", num));
      if (primitive == null)
        throw new PdfDocumentException(PdfNamedAction.b("", num));
      PdfArray array = primitive as PdfArray;
      PdfString id = array.ᜂ(0) as PdfString;
      encrypted = true;
      PdfEncryptor encryptor = new PdfEncryptor();
      encryptor.ᜁ(encryptDictionary);
      // A rejected password closes the document completely before throwing, so the half-loaded
      // object is not left open.
      if (!encryptor.ᜀ(this.aoj, id))
      {
        this.Close(true);
        throw new PdfDocumentException(PdfNamedAction.b("", num));
      }
      encryptDictionary.ᜃ(false);
      PdfSecurity security = new PdfSecurity();
      security.Encryptor = encryptor;
      // The encryptor is shared by the document's security settings and the cross table, so later
      // object reads are decrypted with it.
      base.ᜀ(security);
      this.CrossTable.ᜀ(encryptor);
    }
    return encrypted;
  }

  /// <summary>
  /// Returns null when the catalog entry is missing or does not resolve to a dictionary.
  /// </summary>
  private PdfDictionary GetFormDictionary()
  {
    RootCatalog catalog = this.Catalog;
    return PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 0))) as PdfDictionary;
  }

  private PdfDictionary GetAttachmentDictionary()
  {
    RootCatalog catalog = this.Catalog;
    return PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 8))) as PdfDictionary;
  }

  /// <summary>
  /// The object table is rebuilt only after PageNumber has been set. The cross-reference section is
  /// registered after the cross table has written through this writer.
  /// </summary>
  private void WriteDocument(PdfStreamWriter writer)
  {
    writer.ᜀ((PdfDocumentBase) this);
    if (this.aox)
      this.BuildObjectTable();
    this.CrossTable.ᜅ(writer);
    PdfCrossReferenceSection section = new PdfCrossReferenceSection(writer);
    base.ᜀ(section);
  }

  /// <summary>
  /// Reads all of aok into memory from position zero and writes it unchanged, so the objects
  /// written next are appended after the original content.
  /// </summary>
  private void WriteOriginalContent(PdfStreamWriter writer)
  {
    long length = this.aok.Length;
    byte[] buffer = new byte[length];
    this.aok.Position = 0L;
    this.aok.Read(buffer, 0, (int) length);
    writer.ᜀ(buffer);
  }

  /// <summary>
  /// Reads the whole stream, drops trailing zero bytes and returns a new MemoryStream holding the
  /// rest; a 10-byte input ending in two zeros becomes 8 bytes. The input stream is disposed here.
  /// </summary>
  private Stream TrimStream(Stream stream)
  {
    byte[] data = new byte[stream.Length];
    stream.Position = 0L;
    stream.Read(data, 0, data.Length);
    int last = data.Length - 1;
    while (data[last] == 0)
      --last;
    byte[] trimmed = new byte[last + 1];
    Array.Copy(data, trimmed, last + 1);
    MemoryStream result = new MemoryStream();
    result.Write(trimmed, 0, trimmed.Length);
    stream.Dispose();
    return result;
  }
}
