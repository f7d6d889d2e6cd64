/*
 * Opens an existing PDF from a file path, byte array or stream and exposes its form, attachments,
 * bookmarks, metadata, conformance level and page labels. Loading runs in a fixed order: the
 * trailer and cross table come first, then the encryption settings, then the catalog, metadata
 * sync, header version and tagged flag. Most document parts are built lazily on first access from
 * catalog entries and then cached in fields. Saving either appends changes after a byte-for-byte
 * copy of the loaded bytes, or rewrites the whole document through a temporary cross table.
 * Disposal closes the source stream only when this instance opened it.
 */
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

namespace LanvoDex
{
  internal class PdfFileDocument : PdfDocumentBase, IDisposable
  {
    /// <summary>
    /// Shared by every instance and built on the first ReadVersion call that gets past the header
    /// check; it maps the header token to a case index in that method's switch.
    /// </summary>
    private static Dictionary<string, int> s_versionTable;

    /// <summary>
    /// Set by DetectUpdates during loading; nothing in this class clears it afterwards.
    /// </summary>
    private bool m_updated;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Makes WriteDocument call RegisterPages, so page labels are rebuilt only after the PageNumber
    /// setter has run at least once.
    /// </summary>
    private bool m_pageNumbersChanged;
    private string m_password;
    private PdfAttachmentCollection m_attachments;
    private PdfColorSpace m_colorSpace;
    private PdfFormWidget m_form;
    private PdfBookmarkCollection m_bookmarks;
    private PdfConformanceLevel m_conformance;
    /// <summary>
    /// True only when a constructor created the stream itself (from a path or a byte array), so
    /// DisposeCore closes it; a caller's stream is left open.
    /// </summary>
    private bool m_ownsStream;
    private string m_fileName;
    /// <summary>
    /// Target of the preliminary Save at the start of SaveToFile.
    /// </summary>
    private MemoryStream m_buffer;
    /// <summary>
    /// Password checked by ReadEncryption; a null value is treated as the empty password.
    /// </summary>
    private string m_openPassword;
    private Stream m_stream;
    private bool m_encrypted;
    private PdfDocumentInformation m_documentInfo;
    private bool m_disposed;

    internal bool Updated
    {
      get
      {
        return this.m_updated;
      }
      set
      {
        this.m_updated = value;
      }
    }

    public override PdfPageNumber PageNumber
    {
      get
      {
        return this.m_pageNumber;
      }
      // Each assignment appends to the collection rather than replacing an entry, so the i-th
      // value set becomes the label for the i-th kid of the page tree root in RegisterPages.
      set
      {
        if (this.m_pageNumbers == null)
          this.m_pageNumbers = new PdfPageNumberCollection();
        this.m_pageNumbersChanged = true;
        this.m_pageNumbers.Add(value);
      }
    }

    internal string Password
    {
      get
      {
        return this.m_password;
      }
      set
      {
        this.m_password = value;
      }
    }

    public override PdfAttachmentCollection Attachments
    {
      get
      {
        // Loaded at most once; if the catalog has no matching dictionary this returns null, and it
        // keeps doing so until CreateAttachments assigns a collection.
        if (this.m_attachments == null)
        {
          PdfDictionary dictionary = this.GetAttachmentsDictionary();
          if (dictionary != null)
          {
            this.m_attachments = new PdfAttachmentCollection(dictionary, this.CrossTable);
            this.Catalog.ᜀ(this.m_attachments);
          }
        }
        return this.m_attachments;
      }
    }

    public override PdfColorSpace ColorSpace
    {
      get
      {
        // Only RGB, CMYK and GrayScale are kept; any other value reads back as RGB, and the setter
        // stores RGB in that case too.
        if (this.m_colorSpace == PdfColorSpace.RGB || this.m_colorSpace == PdfColorSpace.CMYK || this.m_colorSpace == PdfColorSpace.GrayScale)
          return this.m_colorSpace;
        return PdfColorSpace.RGB;
      }
      set
      {
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
          this.m_colorSpace = value;
        else
          this.m_colorSpace = PdfColorSpace.RGB;
      }
    }

    public override PdfForm Form
    {
      get
      {
        // Built lazily from the catalog's form dictionary; when there is none this returns null
        // without creating a form, unlike GetForm.
        if (this.m_form != null)
          return this.m_form;
        PdfDictionary dictionary = this.GetFormDictionary();
        if (dictionary == null)
          return this.m_form;
        this.m_form = new PdfFormWidget(dictionary, this.CrossTable);
        this.Catalog.ᜀ(this.m_form);
        // Unless the static PdfPageBase.ir switch is set, every page of the document that owns the
        // form's cross table gets ᜎ() called once, right after the form is first built; non-widget
        // pages are skipped.
        if (PdfPageBase.ir)
          return this.m_form;
        for (int index = 0; index < (this.m_form.CrossTable.ᜌ() as PdfFileDocument).Pages.Count; ++index)
        {
          PdfPageWidget page = (this.m_form.CrossTable.ᜌ() as PdfFileDocument).Pages[index] as PdfPageWidget;
          if (page != null)
            page.ᜎ();
        }
        return this.m_form;
      }
    }

    public override PdfBookmarkCollection Bookmarks
    {
      get
      {
        int index = 6;
        // When the catalog has the outline entry, the existing collection is wrapped and ᜇ() runs
        // on it once. Otherwise a new empty collection is created and registered, so this getter
        // never returns null.
        if (this.Catalog.ᜆ(PdfNamedAction.b("", index)) && this.m_bookmarks == null)
        {
          PdfDictionary dictionary = PdfCrossReference.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", index))) as PdfDictionary;
          this.m_bookmarks = new PdfBookmarkCollection(dictionary, this.CrossTable);
          this.m_bookmarks.ᜇ();
        }
        if (this.m_bookmarks == null)
          this.m_bookmarks = this.CreateBookmarks();
        return this.m_bookmarks;
      }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
      get
      {
        int index = 8;
        // Only a level other than None is cached, so a document with no detected level is scanned
        // again on each call.
        if (this.m_conformance != PdfConformanceLevel.None)
          return this.m_conformance;
        PdfArray outputIntents = this.Catalog.ᜈ(PdfNamedAction.b("", index)) as PdfArray;
        if (outputIntents != null)
        {
          // Each dictionary in the output intents array is checked; the first subtype match sets
          // Pdf_A1B. A second subtype match also needs a matching document-information entry
          // before it sets Pdf_X1A2001.
          for (int i = 0; i < outputIntents.ᜈ(); ++i)
          {
            PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
            if (intent == null)
              continue;
            PdfName subtype = intent.ᜈ(PdfNamedAction.b("", index)) as PdfName;
            if (subtype.ᜅ() == PdfNamedAction.b("", index))
            {
              this.m_conformance = PdfConformanceLevel.Pdf_A1B;
              break;
            }
            if (subtype.ᜅ() == PdfNamedAction.b("", index) && this.DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", index)))
            {
              PdfString value = this.DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", index)) as PdfString;
              if (value.ᜋ() == PdfNamedAction.b("", index))
              {
                this.m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                break;
              }
            }
          }
        }
        // The XMP check runs when there are no output intents or when they gave Pdf_A1B. A Pdf_A1B
        // from the output intents is therefore reset to None if the XMP metadata does not confirm
        // it.
        if (outputIntents == null || this.m_conformance == PdfConformanceLevel.Pdf_A1B)
        {
          string partName = PdfNamedAction.b("", index);
          string conformanceName = PdfNamedAction.b("", index);
          XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
          bool found = false;
          // Goes through two levels of XMP nodes. A child matches when its part and conformance
          // values are either attributes or child elements with the expected text, and the search
          // stops at the first match.
          foreach (XmlNode node in xmpmeta.ChildNodes)
          {
            foreach (XmlNode child in node.ChildNodes)
            {
              XmlAttribute partAttribute = child.Attributes[partName];
              XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
              if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == PdfNamedAction.b("", index) && conformanceAttribute.Value == PdfNamedAction.b("", index))
              {
                this.m_conformance = PdfConformanceLevel.Pdf_A1B;
                found = true;
                break;
              }
              if (child.InnerXml.Contains(PdfNamedAction.b("", index)) && child[partName].InnerText == PdfNamedAction.b("", index) && child[conformanceName].InnerText == PdfNamedAction.b("", index))
              {
                this.m_conformance = PdfConformanceLevel.Pdf_A1B;
                found = true;
                break;
              }
            }
            if (found)
              break;
          }
          if (!found)
            this.m_conformance = PdfConformanceLevel.None;
        }
        return this.m_conformance;
      }
    }

    /// <summary>
    /// Chains to the single-stream constructor, which trims and loads the file. The ownership flag
    /// and file name are only set after loading has finished.
    /// </summary>
    public PdfFileDocument(string A_0)
      : this(OpenFile(A_0))
    {
      this.m_ownsStream = true;
      this.m_fileName = A_0;
    }

    /// <summary>
    /// The password reaches ReadEncryption through the chained constructor's open-password field
    /// and is also stored in Password.
    /// </summary>
    public PdfFileDocument(string A_0, string A_1)
      : this(OpenFile(A_0), A_1)
    {
      this.m_ownsStream = true;
      this.Password = A_1;
      this.m_fileName = A_0;
    }

    public PdfFileDocument(byte[] A_0)
      : this(CreateStream(A_0))
    {
      this.m_ownsStream = true;
    }

    public PdfFileDocument(byte[] A_0, string A_1)
      : this(CreateStream(A_0), A_1)
    {
      this.Password = A_1;
      this.m_ownsStream = true;
    }

    /// <summary>
    /// Loads a trimmed in-memory copy of the stream, not the stream itself. TrimStream disposes the
    /// given stream, so a file opened by OpenFile is released once it has been read.
    /// </summary>
    public PdfFileDocument(Stream A_0)
    {
      this.m_buffer = new MemoryStream();
      int index = 7;
      if (A_0 == null)
        throw new ArgumentNullException(PdfNamedAction.b("", index));
      Stream A_1 = this.TrimStream(A_0);
      this.LoadDocument(A_1);
    }

    /// <summary>
    /// Unlike the single-argument constructor, this loads the given stream directly without
    /// trimming, and it rejects a null password before loading.
    /// </summary>
    public PdfFileDocument(Stream A_0, string A_1)
    {
      this.m_buffer = new MemoryStream();
      int index = 0;
      if (A_0 == null)
        throw new ArgumentNullException(PdfNamedAction.b("", index));
      if (A_1 == null)
        throw new ArgumentNullException(PdfNamedAction.b("", index));
      this.m_openPassword = A_1;
      this.LoadDocument(A_0);
    }

    ~PdfFileDocument()
    {
      this.DisposeCore(false);
    }

    private static Stream OpenFile(string A_0)
    {
      int index = 12;
      if (A_0 == null)
        throw new ArgumentNullException(PdfNamedAction.b("", index));
      if (!File.Exists(A_0))
        throw new ArgumentException(PdfNamedAction.b("", index), PdfNamedAction.b("", index));
      FileInfo fileInfo = new FileInfo(A_0);
      // A read-only file opens for reading only. Otherwise read-write access is tried with readers
      // allowed to share the file, and an IOException such as a sharing conflict falls back to
      // read-only access.
      if ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0)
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

    private static Stream CreateStream(byte[] A_0)
    {
      int index = 8;
      if (A_0 == null)
        throw new ArgumentNullException(PdfNamedAction.b("", index));
      return new MemoryStream(A_0);
    }

    public void SaveToFile()
    {
      int index = 0;
      // A full save into the internal buffer runs first, before the writability check, so the
      // document is prepared even when the check then throws.
      this.Save((Stream) this.m_buffer);
      if (!this.m_stream.CanWrite)
        throw new PdfException(PdfNamedAction.b("", index));
      using (PdfWriter writer = new PdfWriter(this.m_stream))
      {
        // In incremental mode only the document objects are written onto the existing stream
        // through WriteDocument. Otherwise the writer is given 0 and the whole document is saved
        // into the same stream.
        if (this.FileStructure.IncrementalUpdate)
        {
          writer.ᜁ(writer.ᜅ());
          this.WriteDocument(writer);
        }
        else
        {
          writer.ᜁ(0L);
          this.Save(this.m_stream);
        }
        // When the document came from a path, the complete in-memory result is copied back to that
        // file from position 0; the length is read as an int, so contents must fit within
        // int.MaxValue bytes.
        if (!string.IsNullOrEmpty(this.m_fileName))
        {
          using (FileStream fileStream = new FileStream(this.m_fileName, FileMode.Open, FileAccess.Write))
          {
            int length = (int) this.m_stream.Length;
            this.m_stream.Position = 0L;
            byte[] buffer = new byte[length];
            this.m_stream.Read(buffer, 0, length);
            fileStream.Write(buffer, 0, length);
            fileStream.Flush();
          }
        }
      }
    }

    public void CreateForm()
    {
      int index = 16;
      // Does nothing if a form already exists. Otherwise it creates an empty form, links it from
      // the catalog by reference and registers it with the catalog.
      if (this.m_form != null)
        return;
      this.m_form = new PdfFormWidget(this.CrossTable);
      this.Catalog.ᜁ(PdfNamedAction.b("", index), (PdfObject) new PdfReference((IPdfWrapper) this.m_form));
      this.Catalog.ᜀ(this.m_form);
    }

    public PdfAttachmentCollection CreateAttachments()
    {
      // Always replaces any existing collection with a new empty one; the catalog prepares its
      // names structure with ᜇ() before the collection is attached to it.
      this.m_attachments = new PdfAttachmentCollection();
      this.Catalog.ᜇ();
      this.Catalog.ᜁ().ᜀ(this.m_attachments);
      return this.m_attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
      int index = 18;
      // Always starts a new empty collection, and the catalog entry points at it from then on,
      // even if an outline entry was already there.
      this.m_bookmarks = new PdfBookmarkCollection();
      this.Catalog.ᜁ(PdfNamedAction.b("", index), (PdfObject) new PdfReference((IPdfWrapper) this.m_bookmarks));
      return this.m_bookmarks;
    }

    public override void Save(Stream A_0)
    {
      using (PdfWriter writer = new PdfWriter(A_0))
      {
        this.ᜢ();
        // The fast path needs three things: the security setting still matches how the file was
        // loaded, the encryptor (if any) does not report btr(), and incremental update is on. Then
        // the original bytes are copied and the changes are appended after them.
        if (this.Security.Enabled == this.m_encrypted && (!this.m_encrypted || !this.Security.Encryptor.btr()) && this.FileStructure.IncrementalUpdate)
        {
          this.CopyOriginal(writer);
          this.WriteDocument(writer);
        }
        else
        {
          PdfCrossReference crossTable = this.CrossTable;
          // The full rewrite writes through a new cross table seeded from the loaded one and bound
          // to this document. The finally block restores the loaded table even if writing throws,
          // so later reads still resolve against the source stream.
          base.ᜀ(new PdfCrossReference(crossTable.ᜈ(), crossTable.ᜇ()));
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
      }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
      // A form is created only when there is at least one field; an empty list changes nothing.
      if (fields.Count > 0 && this.Form == null)
        this.CreateForm();
      int count = fields.Count;
      for (int index = 0; index < count; ++index)
      {
        PdfField field = fields[index];
        this.Form.Fields.ᜀ(field, page);
      }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
    {
      return this.Pages.ᜀ(document, page, annotations);
    }

    public override PdfDocumentInformation DocumentInformation
    {
      get
      {
        int index = 18;
        // Cached after the first call. SyncMetadata may already have filled it during loading, and
        // if the trailer has no info dictionary the base class object is used.
        if (this.m_documentInfo != null)
          return this.m_documentInfo;
        PdfDictionary trailer = this.CrossTable.ᜊ();
        PdfDictionary info = PdfCrossReference.ᜂ(trailer.ᜈ(PdfNamedAction.b("", index))) as PdfDictionary;
        if (info == null)
          this.m_documentInfo = base.DocumentInformation;
        else
          this.m_documentInfo = new PdfDocumentInformation(info, this.Catalog);
        return this.m_documentInfo;
      }
    }

    internal override PdfForm GetForm()
    {
      PdfFormWidget form = this.Form as PdfFormWidget;
      // Unlike the Form property, this guarantees a form by creating an empty one when the catalog
      // has none.
      if (form == null)
        this.CreateForm();
      return this.Form;
    }

    public override void Dispose()
    {
      this.DisposeCore(true);
      GC.SuppressFinalize((object) this);
    }

    void IDisposable.Dispose()
    {
      this.Dispose();
    }

    private void DisposeCore(bool A_0)
    {
      // Repeated calls after the first do nothing. The stream is closed only when this instance
      // owns it, and the form, pages and bookmarks are cleared so they cannot be used after
      // disposal.
      if (this.m_disposed)
        return;
      this.m_disposed = true;
      if (this.m_ownsStream)
        this.m_stream.Close();
      this.m_stream = null;
      this.m_form = null;
      this.MPages = null;
      this.m_bookmarks = null;
    }

    public override void Close(bool A_0)
    {
      // Sections are cleared before base.Close runs, and Dispose then releases the stream.
      this.m_sections = null;
      base.Close(A_0);
      this.Dispose();
    }

    public override object Clone()
    {
      // MemberwiseClone makes a shallow copy, so the clone shares the same stream, cross table,
      // catalog and cached parts with this instance.
      return this.MemberwiseClone();
    }

    internal void RegisterPages()
    {
      int index = 19;
      // Gets or creates the page-label dictionary in the catalog, then always replaces its number
      // array, so labels from earlier saves are not kept.
      PdfDictionary labels = this.Catalog.ᜈ(PdfNamedAction.b("", index)) as PdfDictionary;
      if (labels == null)
      {
        labels = new PdfDictionary();
        this.Catalog.ᜀ(PdfNamedAction.b("", index), (PdfObject) labels);
      }
      PdfArray numbers = new PdfArray();
      labels.ᜀ(PdfNamedAction.b("", index), (PdfObject) numbers);
      PdfObject pagesObject = this.Catalog.ᜈ(PdfNamedAction.b("", index));
      PdfDictionary pages = this.CrossTable.ᜄ(pagesObject) as PdfDictionary;
      PdfArray kids = pages.ᜈ(PdfNamedAction.b("", index)) as PdfArray;
      int pageIndex = 0;
      // For each kid of the page tree root, a pair is added: the index of its first page, then its
      // label (a default label when none was set). For example, kids with 3 and 2 children give 0,
      // label0, 3, label1.
      for (int i = 0; i < kids.ᜈ(); ++i)
      {
        PdfPageNumber pageNumber = this.m_pageNumbers[i];
        if (pageNumber == null)
          pageNumber = new PdfPageNumber();
        numbers.ᜃ((PdfObject) new PdfNumber(pageIndex));
        PdfReference kid = kids.ᜂ(i) as PdfReference;
        PdfDictionary node = this.CrossTable.ᜄ((PdfObject) kid) as PdfDictionary;
        PdfArray nodeKids = node.ᜈ(PdfNamedAction.b("", index)) as PdfArray;
        pageIndex += nodeKids.ᜈ();
        numbers.ᜃ(((IPdfWrapper) pageNumber).ᜀ());
      }
    }

    internal override bool Encrypted
    {
      get
      {
        return this.m_encrypted;
      }
    }

    private void LoadDocument(Stream A_0)
    {
      int index = 14;
      // Seeking is required because the cross table, ReadVersion and CopyOriginal all reposition
      // the stream.
      if (!A_0.CanRead || !A_0.CanSeek)
        throw new ArgumentException(PdfNamedAction.b("", index), PdfNamedAction.b("", index));
      this.m_stream = A_0;
      PdfTrailer trailer = new PdfTrailer();
      base.ᜀ(trailer);
      this.m_sections = new PdfSectionCollection(this);
      PdfCrossReference crossTable = new PdfCrossReference(A_0);
      crossTable.ᜂ((PdfDocumentBase) this);
      base.ᜀ(crossTable);
      // Encryption is read before the catalog, so the encryptor is already attached to the cross
      // table when the catalog is read. SyncMetadata then depends on both the encrypted flag and
      // the catalog.
      this.m_encrypted = this.ReadEncryption();
      base.ᜀ(this.ReadCatalog());
      this.SyncMetadata();
      this.ReadVersion();
      this.ReadTaggedPdf();
    }

    private void ReadTaggedPdf()
    {
      int index1 = 12;
      PdfDictionary A_0 = this.CrossTable.ᜉ().ᜈ(PdfNamedAction.b("", index1)) as PdfDictionary;
      // The tagged flag is changed only when the dictionary exists and has the entry; otherwise
      // the FileStructure default stays.
      if (A_0 == null || !A_0.ᜆ(PdfNamedAction.b("", index1)))
        return;
      PdfBoolean tagged = A_0.ᜈ(PdfNamedAction.b("", index1)) as PdfBoolean;
      this.FileStructure.TaggedPdf = tagged.ᜃ();
    }

    private void ReadVersion()
    {
      int index = 10;
      PdfStreamReader A_0 = new PdfStreamReader(this.m_stream);
      A_0.ᜀ(0L);
      string A_1 = A_0.ᜂ();
      // The header line is read from offset 0. If it lacks the expected prefix, or no second token
      // follows, the version is left unchanged; an unknown token is ignored as well.
      if (!A_1.StartsWith(PdfNamedAction.b("", index)))
        return;
      A_1 = A_0.ᜂ();
      if (A_1 == null)
        return;
      if (s_versionTable == null)
      {
        Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
        dictionary.Add(PdfNamedAction.b("", index), 0);
        dictionary.Add(PdfNamedAction.b("", index), 1);
        dictionary.Add(PdfNamedAction.b("", index), 2);
        dictionary.Add(PdfNamedAction.b("", index), 3);
        dictionary.Add(PdfNamedAction.b("", index), 4);
        dictionary.Add(PdfNamedAction.b("", index), 5);
        dictionary.Add(PdfNamedAction.b("", index), 6);
        s_versionTable = dictionary;
      }
      int version;
      if (!s_versionTable.TryGetValue(A_1, out version))
        return;
      switch (version)
      {
        case 0:
          this.FileStructure.Version = PdfVersion.Version1_4;
          break;
        case 1:
          this.FileStructure.Version = PdfVersion.Version1_0;
          break;
        case 2:
          this.FileStructure.Version = PdfVersion.Version1_1;
          break;
        case 3:
          this.FileStructure.Version = PdfVersion.Version1_2;
          // Only this version also turns off incremental update, so Save and SaveToFile then
          // always rewrite the whole document.
          this.FileStructure.IncrementalUpdate = false;
          break;
        case 4:
          this.FileStructure.Version = PdfVersion.Version1_3;
          break;
        case 5:
          this.FileStructure.Version = PdfVersion.Version1_5;
          break;
        case 6:
          this.FileStructure.Version = PdfVersion.Version1_6;
          break;
      }
    }

    private PdfCatalog ReadCatalog()
    {
      PdfCatalog catalog = new PdfCatalog(this, this.CrossTable.ᜉ());
      // The catalog wrapper is registered against the raw dictionary it wraps, after which
      // DetectUpdates inspects it.
      PdfObjects.ᜀ((PdfObject) this.CrossTable.ᜉ(), (PdfObject) catalog);
      PdfDictionary A_0 = catalog;
      if (A_0 != null)
        this.DetectUpdates(A_0);
      return catalog;
    }

    private void DetectUpdates(PdfDictionary A_0)
    {
      int index = 14;
      if (!A_0.ᜆ(PdfNamedAction.b("", index)))
        return;
      // The entry may be stored indirectly or inline. In both cases the presence of either of the
      // two keys marks the document as updated.
      if (A_0.ᜈ(PdfNamedAction.b("", index)) is PdfReference)
      {
        PdfReference reference = A_0.ᜈ(PdfNamedAction.b("", index)) as PdfReference;
        PdfDictionary dictionary = reference.ᜅ() as PdfDictionary;
        if (dictionary != null && (dictionary.ᜆ(PdfNamedAction.b("", index)) || dictionary.ᜆ(PdfNamedAction.b("", index))))
          this.Updated = true;
      }
      else if (A_0.ᜈ(PdfNamedAction.b("", index)) is PdfDictionary)
      {
        PdfDictionary dictionary = A_0.ᜈ(PdfNamedAction.b("", index)) as PdfDictionary;
        if (dictionary.ᜆ(PdfNamedAction.b("", index)) || dictionary.ᜆ(PdfNamedAction.b("", index)))
          this.Updated = true;
      }
    }

    private void SyncMetadata()
    {
      int index = 12;
      PdfDictionary info = null;
      PdfObject infoObject = this.CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", index));
      if (infoObject != null)
      {
        PdfReference reference = new PdfReference(infoObject);
        info = PdfCrossReference.ᜂ((PdfObject) reference) as PdfDictionary;
      }
      // Document-information values are overwritten from XMP only for encrypted documents whose
      // catalog has XMP metadata. Each of the six entries changes only when it already exists, the
      // XMP value is non-empty and the two values differ.
      if (info != null && this.m_encrypted && this.Catalog.ᜉ() != null)
      {
        XmpMetadata metadata = this.Catalog.ᜉ();
        if (info.ᜆ(PdfNamedAction.b("", index)) && metadata.PDFSchema != null && metadata.PDFSchema.ᜅ() != string.Empty && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", index)) as PdfString).ᜋ())
          info.ᜀ(PdfNamedAction.b("", index), (PdfObject) new PdfString(metadata.PDFSchema.ᜅ()));
        if (info.ᜆ(PdfNamedAction.b("", index)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", index)) as PdfString).ᜋ())
          info.ᜀ(PdfNamedAction.b("", index), (PdfObject) new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
        if (info.ᜆ(PdfNamedAction.b("", index)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", index)) as PdfString).ᜋ())
          info.ᜀ(PdfNamedAction.b("", index), (PdfObject) new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
        if (info.ᜆ(PdfNamedAction.b("", index)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜌ() != string.Empty && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", index)) as PdfString).ᜋ())
          info.ᜀ(PdfNamedAction.b("", index), (PdfObject) new PdfString(metadata.BasicSchema.ᜌ()));
        if (info.ᜆ(PdfNamedAction.b("", index)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜅ().ToString() != string.Empty && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", index)) as PdfString).ᜋ())
        {
          string key = PdfNamedAction.b("", index);
          DateTime date = metadata.BasicSchema.ᜅ();
          // The XMP date is written as a formatted string rather than copied as a raw date value.
          info.ᜀ(key, (PdfObject) new PdfString(date.ToString(PdfNamedAction.b("", index))));
        }
        if (info.ᜆ(PdfNamedAction.b("", index)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜋ().ToString() != string.Empty && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", index)) as PdfString).ᜋ())
        {
          string key = PdfNamedAction.b("", index);
          DateTime date = metadata.BasicSchema.ᜋ();
          info.ᜀ(key, (PdfObject) new PdfString(date.ToString(PdfNamedAction.b("", index))));
        }
      }
      // The info dictionary is wrapped even for unencrypted files, and the wrapper is registered
      // against the raw dictionary, which presets the DocumentInformation cache.
      if (info != null)
      {
        this.m_documentInfo = new PdfDocumentInformation(info, this.Catalog);
        PdfObjects.ᜀ((PdfObject) info, ((IPdfWrapper) this.m_documentInfo).ᜀ());
      }
    }

    private bool ReadEncryption()
    {
      int index = 0;
      bool flag1 = false;
      PdfDictionary A_0 = this.CrossTable.ᜊ();
      PdfDictionary encryptDictionary = this.CrossTable.ᜇ();
      bool flag2 = true;
      // When the flag is absent it defaults to true, so an encryption dictionary without it still
      // counts as encrypted.
      if (encryptDictionary != null && encryptDictionary.ᜆ(PdfNamedAction.b("", index)))
        flag2 = (encryptDictionary.ᜈ(PdfNamedAction.b("", index)) as PdfBoolean).ᜃ();
      if (encryptDictionary == null || !flag2)
        return flag1;
      if (this.m_openPassword == null)
        this.m_openPassword = string.Empty;
      PdfObject id = A_0.ᜈ(PdfNamedAction.b("", index));
      // Encrypted files must carry a file identifier, because its first element is passed with the
      // password to the encryptor.
      if (id == null)
        throw new PdfDocumentException(PdfNamedAction.b("", index));
      PdfArray idArray = id as PdfArray;
      PdfString A_1 = idArray.ᜂ(0) as PdfString;
      flag1 = true;
      PdfEncryptor encryptor = new PdfEncryptor();
      encryptor.ᜁ(encryptDictionary);
      // On a wrong password the document is closed first, which releases an owned stream, and then
      // the exception is raised.
      if (!encryptor.ᜀ(this.m_openPassword, A_1))
      {
        this.Close(true);
        throw new PdfDocumentException(PdfNamedAction.b("", index));
      }
      // After a successful check the encryptor goes into a new security object and onto the cross
      // table; that is how objects read later are handled with it.
      encryptDictionary.ᜃ(false);
      PdfSecurity pdfSecurity = new PdfSecurity();
      pdfSecurity.Encryptor = encryptor;
      base.ᜀ(pdfSecurity);
      this.CrossTable.ᜀ(encryptor);
      return flag1;
    }

    private PdfDictionary GetFormDictionary()
    {
      PdfCatalog catalog = this.Catalog;
      int index = 10;
      PdfDictionary A_0 = PdfCrossReference.ᜂ(catalog.ᜈ(PdfNamedAction.b("", index))) as PdfDictionary;
      return A_0;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
      PdfCatalog catalog = this.Catalog;
      int index = 8;
      PdfDictionary A_0 = PdfCrossReference.ᜂ(catalog.ᜈ(PdfNamedAction.b("", index))) as PdfDictionary;
      return A_0;
    }

    private void WriteDocument(PdfWriter A_0)
    {
      A_0.ᜀ((PdfDocumentBase) this);
      // Page labels are rebuilt before the cross table writes, so the new label entries are part
      // of that output. The xref writer is created last and handed to the base class.
      if (this.m_pageNumbersChanged)
        this.RegisterPages();
      this.CrossTable.ᜅ(A_0);
      PdfXrefWriter xrefWriter = new PdfXrefWriter(A_0);
      base.ᜀ(xrefWriter);
    }

    private void CopyOriginal(PdfWriter A_0)
    {
      long length = this.m_stream.Length;
      byte[] numArray = new byte[length];
      this.m_stream.Position = 0L;
      // The whole source is read in one call from position 0, with the length cast to int, and
      // then passed to the writer unchanged.
      this.m_stream.Read(numArray, 0, (int) length);
      A_0.ᜀ(numArray);
    }

    private Stream TrimStream(Stream A_0)
    {
      byte[] numArray1 = new byte[A_0.Length];
      A_0.Position = 0L;
      A_0.Read(numArray1, 0, numArray1.Length);
      int num2 = numArray1.Length - 1;
      // Scans backwards past trailing zero bytes. For example, a 10-byte input ending in two zeros
      // becomes an 8-byte memory stream, and the input stream is disposed afterwards.
      while (numArray1[num2] == (byte) 0)
        --num2;
      byte[] numArray2 = new byte[num2 + 1];
      Array.Copy((Array) numArray1, (Array) numArray2, num2 + 1);
      MemoryStream memoryStream2 = new MemoryStream();
      memoryStream2.Write(numArray2, 0, numArray2.Length);
      A_0.Dispose();
      return memoryStream2;
    }
  }
}
