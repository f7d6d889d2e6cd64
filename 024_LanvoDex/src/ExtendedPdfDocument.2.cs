/*
 * Loads a PDF from a file path, byte array or stream into an in-memory copy, then builds its
 * cross-reference table, security state, catalog, version and tagged flag, and writes it back out.
 * Every constructor passes its input through TrimTrailingZeros and then Load, which stores the
 * copy in sourceStream; version reading, signature byte-range reads and the copying save path all
 * read from it. Save either appends to a full copy of the source bytes or writes through a fresh
 * cross table, and SaveToFile routes through Save. Form, Bookmarks, Attachments and
 * ConformanceLevel build their values on first access and cache them in fields. ReleaseResources
 * clears those fields and runs only once, guarded by isDisposed.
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
using LanvoDex.Widget;

internal class ExtendedPdfDocument : PdfDocumentBase, IDisposable
{
  /// <summary>
  /// Cached outline collection, loaded from the catalog or created empty by the Bookmarks getter,
  /// and replaced by each CreateBookmarks call.
  /// </summary>
  private PdfBookmarkCollection bookmarks;
  private PdfAttachmentCollection attachments;
  /// <summary>
  /// Cached form; stays null until Form, InitializeForm or LoadFormFields assigns it, and is
  /// cleared by ReleaseResources.
  /// </summary>
  private PdfFormWidget form;
  /// <summary>
  /// In-memory copy made by TrimTrailingZeros; ReadVersion, ReadBytes, CopySourceTo and the
  /// signature checks all read from it, so it must stay open until disposal.
  /// </summary>
  private Stream sourceStream;
  /// <summary>
  /// Target of SaveToFile's full-rewrite path; closed and nulled by ReleaseResources.
  /// </summary>
  private MemoryStream outputStream = new MemoryStream();
  private PdfResourceHandler resourceCache;
  /// <summary>
  /// Makes the annotation scan in Form run at most once, even when that scan finds no fields and
  /// form stays null.
  /// </summary>
  private bool fieldsLoaded;
  /// <summary>
  /// Result of Security.Initialize during Load; Save compares it with Security.Enabled to decide
  /// whether it can append to the original bytes.
  /// </summary>
  private bool isEncrypted;
  /// <summary>
  /// Set by the PageNumber setter; WriteDocument rebuilds the label entries in the catalog only
  /// when this is true.
  /// </summary>
  private bool hasPageNumbers;
  private PdfPageNumber pageNumber;
  private PdfPageNumberCollection pageNumbers;
  /// <summary>
  /// Set by the file, byte-array and single-stream constructors; ReleaseResources closes
  /// sourceStream only when it is true.
  /// </summary>
  private bool isLoaded;
  /// <summary>
  /// Set at the start of ReleaseResources, so later Dispose, Close or finalizer calls do nothing.
  /// </summary>
  private bool isDisposed;
  private bool isSaved;
  /// <summary>
  /// Cached detection result; None is treated as "not yet known", so the getter scans again on
  /// every read while it stays None.
  /// </summary>
  private PdfConformanceLevel conformanceLevel;
  /// <summary>
  /// When true, Form creates and registers an empty form if the catalog has none.
  /// </summary>
  private bool autoSave;
  private bool isModified;
  private string filePath;
  private string author;
  /// <summary>
  /// Passed by reference to Security.Initialize during Load, which may replace the value.
  /// </summary>
  private string password;
  /// <summary>
  /// Holds only RGB, CMYK or GrayScale, because the ColorSpace setter maps every other value to
  /// RGB.
  /// </summary>
  private PdfColorSpace colorSpace;

  /// <summary>
  /// The chained constructor disposes the opened file stream once its bytes have been copied into
  /// memory, so the file isn't held open afterwards.
  /// </summary>
  public ExtendedPdfDocument(string file)
    : this(ExtendedPdfDocument.OpenFileStream(file), true)
  {
    this.isLoaded = true;
    this.filePath = file;
  }

  /// <summary>
  /// Chains to the public stream-and-password constructor, which stores the password before Load
  /// uses it.
  /// </summary>
  public ExtendedPdfDocument(string file, string password)
    : this(ExtendedPdfDocument.OpenFileStream(file), password)
  {
    this.isLoaded = true;
    this.Author = password;
    this.filePath = file;
  }

  /// <summary>
  /// The wrapping MemoryStream is disposed by the chained constructor after TrimTrailingZeros has
  /// copied it.
  /// </summary>
  public ExtendedPdfDocument(byte[] bytes)
    : this(ExtendedPdfDocument.CreateMemoryStream(bytes), true)
  {
    this.isLoaded = true;
  }

  public ExtendedPdfDocument(byte[] bytes, string password)
    : this(ExtendedPdfDocument.CreateMemoryStream(bytes), password)
  {
    this.Author = password;
    this.isLoaded = true;
  }

  /// <summary>
  /// disposeSource lets a caller hand over a stream it opened. The stream is disposed only after
  /// TrimTrailingZeros has copied it, so Load always works on the copy.
  /// </summary>
  internal ExtendedPdfDocument(Stream stream, bool disposeSource)
  {
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 12));
    Stream buffer = this.TrimTrailingZeros(stream);
    if (disposeSource)
      stream.Dispose();
    this.Load(buffer);
  }

  /// <summary>
  /// The password is stored before Load because Load passes the field to Security.Initialize.
  /// </summary>
  internal ExtendedPdfDocument(Stream stream, string password, bool disposeSource)
  {
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 4));
    Stream buffer = this.TrimTrailingZeros(stream);
    if (disposeSource)
      stream.Dispose();
    this.password = password;
    this.Load(buffer);
  }

  /// <summary>
  /// The caller's stream is never disposed here; only the trimmed copy belongs to this document.
  /// </summary>
  public ExtendedPdfDocument(Stream stream)
  {
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 19));
    Stream buffer = this.TrimTrailingZeros(stream);
    this.Load(buffer);
    this.isLoaded = true;
  }

  /// <summary>
  /// Both arguments are checked before anything is read, and the password is set before Load, which
  /// reads it.
  /// </summary>
  public ExtendedPdfDocument(Stream stream, string password)
  {
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 15));
    if (password == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 15));
    this.password = password;
    Stream buffer = this.TrimTrailingZeros(stream);
    this.Load(buffer);
  }

  /// <summary>
  /// Passes false, so the finalizer leaves page renderers alone and only closes streams and clears
  /// fields.
  /// </summary>
  ~ExtendedPdfDocument()
  {
    this.ReleaseResources(false);
  }

  /// <summary>
  /// A missing file is rejected with ArgumentException before any open is tried. A read-only file
  /// goes straight to OpenRead. Otherwise a read with FileShare.Read is tried, and an IOException
  /// from that open falls back to OpenRead.
  /// </summary>
  private static Stream OpenFileStream(string path)
  {
    if (path == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 1));
    if (!File.Exists(path))
      throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
    FileInfo fileInfo = new FileInfo(path);
    bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
    if (readOnly)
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

  /// <summary>
  /// Null input is rejected; the returned stream wraps the caller's array rather than a copy of it.
  /// </summary>
  private static Stream CreateMemoryStream(byte[] bytes)
  {
    if (bytes == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 13));
    return new MemoryStream(bytes);
  }

  /// <summary>
  /// Has two paths. The appending path writes the whole original file and then the cross table
  /// after it. The rewrite path writes through a fresh cross table that shares the old stream and
  /// document, then restores the original table.
  /// </summary>
  public override void Save(Stream stream)
  {
    using (PdfStreamWriter writer = new PdfStreamWriter(stream))
    {
      this.PrepareForSave();
      // Appending is allowed only when the encryption state is the same as at load, an encrypted
      // document's encryptor hasn't changed, incremental update is on, and the header version read
      // now equals FileStructure.Version. ReadVersion(false) leaves IncrementalUpdate untouched.
      if (this.Security.Enabled == this.isEncrypted && (!this.isEncrypted || !this.Security.Encryptor.HasChanged()) && this.FileStructure.IncrementalUpdate && this.ReadVersion(false) == this.FileStructure.Version)
      {
        // The original bytes must come first, so that the objects WriteDocument writes follow them
        // as an appended section.
        this.CopySourceTo(writer);
        this.isSaved = true;
        this.WriteDocument(writer);
        return;
      }
      // The original resolver is kept so the finally block can put it back whether writing
      // succeeds or throws.
      PdfObjectResolver crossTable = this.CrossTable;
      base.SetCrossTable(new PdfObjectResolver(crossTable.GetStream(), crossTable.GetDocument()));
      this.CrossTable.SetDocument((PdfDocumentBase) this);
      if (crossTable.GetRootEntries() != null)
      {
        // Only root entries whose lower-cased key equals one fixed name are copied into the new
        // table's root entries; all other root entries are left out.
        foreach (KeyValuePair<PdfNameObject, IPdfPrimitive> entry in crossTable.GetRootEntries().GetItems())
        {
          if (entry.Key != null && entry.Key.GetName().ToLower() == PdfNamedAction.b("", 7))
            this.CrossTable.GetRootEntries().GetItems().Add(entry.Key, entry.Value);
        }
      }
      try
      {
        this.WriteDocument(writer);
      }
      finally
      {
        base.SetCrossTable(crossTable);
      }
    }
  }

  public void SaveToFile()
  {
    // The source is rewound and must be writable. It is normally the MemoryStream from
    // TrimTrailingZeros, which is writable.
    this.sourceStream.Position = 0L;
    if (!this.sourceStream.CanWrite)
      throw new PdfException(PdfNamedAction.b("", 11));
    using (PdfStreamWriter writer = new PdfStreamWriter(this.sourceStream))
    {
      // Same encryption and incremental-update test as in Save, plus writability. When it passes,
      // the document is saved back into its own source stream.
      if (this.Security.Enabled == this.isEncrypted && (!this.isEncrypted || !this.Security.Encryptor.HasChanged()) && this.FileStructure.IncrementalUpdate && this.sourceStream.CanWrite)
      {
        writer.Seek(0L);
        this.Save(this.sourceStream);
        return;
      }
      this.Save((Stream) this.outputStream);
      // Documents built from bytes or streams have no file path, so for them the method ends after
      // saving into outputStream.
      if (string.IsNullOrEmpty(this.filePath))
        return;
      using (FileStream fileStream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write))
      {
        int length = (int) this.sourceStream.Length;
        this.sourceStream.Position = 0L;
        byte[] data = new byte[length];
        this.sourceStream.Read(data, 0, length);
        fileStream.Write(data, 0, length);
        fileStream.Flush();
      }
    }
  }

  /// <summary>
  /// A form is created only when at least one field is given, so an empty list changes nothing.
  /// Each field is imported against the supplied page.
  /// </summary>
  internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
  {
    if (fields.Count > 0 && this.Form == null)
      this.InitializeForm();
    int count = fields.Count;
    for (int index = 0; index < count; ++index)
    {
      PdfField field = fields[index];
      this.Form.Fields.ImportField(field, page);
    }
  }

  /// <summary>
  /// Delegates to the page collection, which copies the page and its annotation arrays into the
  /// target document.
  /// </summary>
  internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayObject> annotations)
  {
    return this.Pages.ClonePage(document, page, annotations);
  }

  public override PdfDocumentInformation DocumentInformation
  {
    get
    {
      return base.DocumentInformation;
    }
  }

  /// <summary>
  /// Form can return null when the catalog has no form, AutoSave is off and the annotation scan
  /// finds no fields. In that case InitializeForm creates one, so this method returns a non-null
  /// form.
  /// </summary>
  internal override PdfForm GetForm()
  {
    PdfFormWidget formWidget = this.Form as PdfFormWidget;
    if (formWidget == null)
      this.InitializeForm();
    return this.Form;
  }

  /// <summary>
  /// Reads from an absolute position and then restores the previous position, so callers relying on
  /// the current position are not disturbed. Returns the count actually read, which can be smaller
  /// near the end of the stream.
  /// </summary>
  private int ReadBytes(byte[] buffer, int position, int offset, int count)
  {
    long current = this.sourceStream.Position;
    this.sourceStream.Seek((long) position, SeekOrigin.Begin);
    int read = this.sourceStream.Read(buffer, offset, count);
    this.sourceStream.Seek(current, SeekOrigin.Begin);
    return read;
  }

  /// <summary>
  /// The array holds start and length pairs, and an odd trailing item is ignored. The first pass
  /// checks every pair against the stream length before anything is allocated; the second pass
  /// joins the pieces. Example: [0, 100, 150, 50] on a 200-byte source gives 150 bytes: bytes 0 to
  /// 99, then 150 to 199.
  /// </summary>
  private byte[] ReadByteRange(PdfArrayObject byteRange)
  {
    long streamLength = this.sourceStream.Length;
    long total = 0;
    for (int index = 0; index < byteRange.GetCount() / 2; ++index)
    {
      int start = ((PdfNumber) byteRange.GetItem(2 * index)).GetIntValue();
      int length = ((PdfNumber) byteRange.GetItem(2 * index + 1)).GetIntValue();
      // The sums are done in long, so a large start plus length cannot wrap around and slip past
      // the bounds check.
      if (start < 0 || length < 0 || (long) start + (long) length > streamLength)
        throw new InvalidDataException();
      total += length;
      if (total > streamLength)
        throw new InvalidDataException();
    }
    byte[] data = new byte[total];
    int offset = 0;
    for (int index = 0; index < byteRange.GetCount() / 2; ++index)
    {
      int length = ((PdfNumber) byteRange.GetItem(2 * index + 1)).GetIntValue();
      this.ReadBytes(data, ((PdfNumber) byteRange.GetItem(2 * index)).GetIntValue(), offset, length);
      offset += length;
    }
    return data;
  }

  /// <summary>
  /// Checks only signature widgets and returns the first match, or null. A match is either the
  /// loaded signature's name or a string entry in the widget dictionary.
  /// </summary>
  private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string fieldName)
  {
    for (int index = 0; index < formWidget.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (signatureField == null)
        continue;
      PdfDictionaryObject dictionary = signatureField.Dictionary;
      if (signatureField.Signature != null && signatureField.Signature.SignatureName == fieldName)
        return signatureField;
      if (dictionary != null && dictionary.GetValue(PdfNamedAction.b("", 5)) != null && ((PdfStringObject) dictionary.GetValue(PdfNamedAction.b("", 5))).GetText() == fieldName)
        return signatureField;
    }
    return null;
  }

  /// <summary>
  /// Throws when a form exists but has no fields. Returns true as soon as a signature widget's
  /// array holds a dictionary whose string entry equals a fixed value. Otherwise the result depends
  /// on a key in a catalog sub-dictionary, and is false when that dictionary is absent.
  /// </summary>
  internal bool HasSignatures()
  {
    PdfFormWidget form = (PdfFormWidget) this.Form;
    if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 14));
    for (int index = 0; index < form.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget signatureFieldWidget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (signatureFieldWidget == null)
        continue;
      PdfDictionaryObject dictionary1 = signatureFieldWidget.Dictionary;
      if (!dictionary1.ContainsKey(PdfNamedAction.b("", 14)))
        continue;
      PdfArrayObject references = PdfObjectResolver.Dereference(dictionary1.GetValue(PdfNamedAction.b("", 14))) as PdfArrayObject;
      foreach (PdfDictionaryObject entry in references)
      {
        if (entry.ContainsKey(PdfNamedAction.b("", 14)) && ((PdfStringObject) PdfObjectResolver.Dereference(entry.GetValue(PdfNamedAction.b("", 14)))).GetText() == PdfNamedAction.b("", 14))
          return true;
      }
    }
    // Fallback used when no widget matched: a dictionary-valued catalog entry that holds a given
    // key also counts as signed.
    PdfDictionaryObject dictionary2 = PdfObjectResolver.Dereference(this.Catalog.GetValue(PdfNamedAction.b("", 14))) as PdfDictionaryObject;
    if (dictionary2 == null)
      return false;
    return dictionary2.ContainsKey(PdfNamedAction.b("", 14));
  }

  /// <summary>
  /// Uses the same widget scan as HasSignatures, but removes each matching widget from
  /// FieldsWidget. It then removes a key from a dictionary reached through the catalog.
  /// </summary>
  internal void RemoveSignatureFields()
  {
    PdfFormWidget form = (PdfFormWidget) this.Form;
    if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 8));
    for (int index = 0; index < form.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget signatureFieldWidget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (signatureFieldWidget == null)
        continue;
      PdfDictionaryObject dictionary1 = signatureFieldWidget.Dictionary;
      if (!dictionary1.ContainsKey(PdfNamedAction.b("", 8)))
        continue;
      PdfArrayObject references = PdfObjectResolver.Dereference(dictionary1.GetValue(PdfNamedAction.b("", 8))) as PdfArrayObject;
      foreach (PdfDictionaryObject entry in references)
      {
        if (entry.ContainsKey(PdfNamedAction.b("", 8)) && ((PdfStringObject) PdfObjectResolver.Dereference(entry.GetValue(PdfNamedAction.b("", 8)))).GetText() == PdfNamedAction.b("", 8))
          form.FieldsWidget.Remove(signatureFieldWidget);
      }
    }
    PdfDictionaryObject dictionary2 = PdfObjectResolver.Dereference(this.Catalog.GetValue(PdfNamedAction.b("", 8))) as PdfDictionaryObject;
    if (dictionary2.ContainsKey(PdfNamedAction.b("", 8)))
      dictionary2.Remove(PdfNamedAction.b("", 8));
  }

  /// <summary>
  /// The name must be non-empty, and a form with no fields throws. The signature dictionary may be
  /// stored directly or behind a reference; if it can't be resolved, the result is false. Any
  /// exception inside the try, including InvalidDataException from ReadByteRange, is rethrown as
  /// ArgumentException naming the field.
  /// </summary>
  internal override bool VerifySignature(string fieldName)
  {
    if (fieldName == null || fieldName == "")
      throw new ArgumentException(PdfNamedAction.b("", 13));
    PdfFormWidget formWidget = (PdfFormWidget) this.Form;
    if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 13));
    PdfSignatureFieldWidget signatureFieldWidget = this.FindSignatureField(formWidget, fieldName);
    if (signatureFieldWidget == null)
      throw new ApplicationException(string.Format(PdfNamedAction.b("", 13), (object) fieldName));
    PdfDictionaryObject dictionary = signatureFieldWidget.Dictionary;
    try
    {
      PdfDictionaryObject signatureDictionary;
      if (dictionary.GetValue(PdfNamedAction.b("", 13)) is PdfReferenceHolder)
        signatureDictionary = ((PdfReferenceHolder) dictionary.GetValue(PdfNamedAction.b("", 13))).GetObject() as PdfDictionaryObject;
      else
        signatureDictionary = dictionary.GetValue(PdfNamedAction.b("", 13)) as PdfDictionaryObject;
      if (signatureDictionary == null)
        return false;
      PdfArrayObject byteRange = signatureDictionary.GetValue(PdfNamedAction.b("", 13)) as PdfArrayObject;
      byte[] bytes = this.ReadByteRange(byteRange);
      // Passing the cryptographic check is not enough. The last byte range must also end exactly
      // at the end of the source, so any bytes after the signed region make the result false.
      // Example: ByteRange [0, 840, 960, 240] ends at 1200, so a 1200-byte source passes and a
      // 1500-byte source fails.
      bool flag = PdfSignatureValidator.Create(signatureDictionary).Verify(bytes);
      if (flag)
      {
        int num = 0;
        if (byteRange.GetCount() >= 2)
        {
          int offset = ((PdfNumber) byteRange.GetItem(byteRange.GetCount() - 2)).GetIntValue();
          int length = ((PdfNumber) byteRange.GetItem(byteRange.GetCount() - 1)).GetIntValue();
          num = offset + length;
        }
        if (this.sourceStream.Length != num)
          flag = false;
      }
      return flag;
    }
    catch (Exception)
    {
      throw new ArgumentException(string.Format(PdfNamedAction.b("", 13), (object) fieldName));
    }
  }

  /// <summary>
  /// Only negates VerifySignature, so its argument and lookup exceptions pass through unchanged.
  /// </summary>
  internal bool HasInvalidSignature(string fieldName)
  {
    return !this.VerifySignature(fieldName);
  }

  /// <summary>
  /// Returns null when no signature dictionary is found, when the contents entry is a PDF null, or
  /// when reading the contents throws. Name and form errors from FindSignatureDictionary happen
  /// outside the try and still propagate.
  /// </summary>
  internal byte[] GetSignatureContents(string fieldName)
  {
    PdfDictionaryObject signatureDictionary = this.FindSignatureDictionary(fieldName);
    if (signatureDictionary == null)
      return (byte[]) null;
    try
    {
      IPdfPrimitive value = signatureDictionary.GetValue(PdfNamedAction.b("", 16));
      if (value is PdfNullValue)
        return (byte[]) null;
      return PdfSignatureValidator.Create(signatureDictionary).GetContents();
    }
    catch
    {
      return (byte[]) null;
    }
  }

  /// <summary>
  /// Unlike GetSignatureContents, a missing or non-string entry becomes an ArgumentException naming
  /// the field instead of null.
  /// </summary>
  internal byte[] GetSignedDataBytes(string fieldName)
  {
    PdfDictionaryObject signatureDictionary = this.FindSignatureDictionary(fieldName);
    if (signatureDictionary == null)
      return (byte[]) null;
    byte[] bytes;
    try
    {
      bytes = ((PdfStringObject) signatureDictionary.GetValue(PdfNamedAction.b("", 13))).GetBytes();
    }
    catch
    {
      throw new ArgumentException(string.Format(PdfNamedAction.b("", 13), (object) fieldName));
    }
    return bytes;
  }

  /// <summary>
  /// Matches only on the string entry of a signature widget's dictionary, unlike
  /// FindSignatureField, which also checks the signature name. Returns the target dictionary
  /// whether it is stored directly or behind a reference, or null when nothing matches or the value
  /// isn't a dictionary.
  /// </summary>
  internal PdfDictionaryObject FindSignatureDictionary(string fieldName)
  {
    if (fieldName == null || fieldName == "")
      throw new ArgumentException(PdfNamedAction.b("", 13));
    PdfFormWidget form = (PdfFormWidget) this.Form;
    if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 13));
    for (int index = 0; index < form.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget signatureFieldWidget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (signatureFieldWidget == null)
        continue;
      PdfDictionaryObject dictionary = signatureFieldWidget.Dictionary;
      if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", 13)) == null || ((PdfStringObject) dictionary.GetValue(PdfNamedAction.b("", 13))).GetText() != fieldName)
        continue;
      if (dictionary.GetValue(PdfNamedAction.b("", 13)) is PdfReferenceHolder)
        return ((PdfReferenceHolder) dictionary.GetValue(PdfNamedAction.b("", 13))).GetObject() as PdfDictionaryObject;
      return dictionary.GetValue(PdfNamedAction.b("", 13)) as PdfDictionaryObject;
    }
    return (PdfDictionaryObject) null;
  }

  /// <summary>
  /// Replaces any cached collection with an empty one and registers it as the embedded-files entry
  /// of the catalog's names, so earlier attachments are no longer reachable from this document.
  /// </summary>
  public PdfAttachmentCollection CreateAttachments()
  {
    this.attachments = new PdfAttachmentCollection();
    this.Catalog.CreateNames();
    this.Catalog.GetNames().SetEmbeddedFiles(this.attachments);
    return this.attachments;
  }

  /// <summary>
  /// Each call replaces the cached collection and points the catalog entry at a reference to the
  /// new, empty outline.
  /// </summary>
  public PdfBookmarkCollection CreateBookmarks()
  {
    this.bookmarks = new PdfBookmarkCollection();
    this.Catalog.SetProperty(PdfNamedAction.b("", 3), (IPdfPrimitive) new PdfReferenceHolder((IPdfWrapper) this.bookmarks));
    return this.bookmarks;
  }

  internal bool IsModified
  {
    get
    {
      return this.isModified;
    }
    set
    {
      this.isModified = value;
    }
  }

  /// <summary>
  /// The setter does not change what the getter returns. Each assignment appends to pageNumbers and
  /// sets hasPageNumbers, which makes WriteDocument call BuildPageReferences.
  /// </summary>
  public override PdfPageNumber PageNumber
  {
    get
    {
      return this.pageNumber;
    }
    set
    {
      if (this.pageNumbers == null)
        this.pageNumbers = new PdfPageNumberCollection();
      this.hasPageNumbers = true;
      this.pageNumbers.Add(value);
    }
  }

  internal string Author
  {
    get
    {
      return this.author;
    }
    set
    {
      this.author = value;
    }
  }

  /// <summary>
  /// On first access, wraps the existing embedded-files dictionary when there is one; otherwise it
  /// creates an empty collection. Later reads return the cached collection.
  /// </summary>
  public override PdfAttachmentCollection Attachments
  {
    get
    {
      if (this.attachments == null)
      {
        PdfDictionaryObject embeddedFiles = this.GetEmbeddedFilesDictionary();
        if (embeddedFiles != null)
        {
          this.attachments = new PdfAttachmentCollection(embeddedFiles, this.CrossTable);
          this.Catalog.SetAttachments(this.attachments);
        }
        else
          this.CreateAttachments();
      }
      return this.attachments;
    }
  }

  /// <summary>
  /// Values other than RGB, CMYK and GrayScale are both stored and reported as RGB.
  /// </summary>
  public override PdfColorSpace ColorSpace
  {
    get
    {
      if (this.colorSpace == PdfColorSpace.RGB || this.colorSpace == PdfColorSpace.CMYK || this.colorSpace == PdfColorSpace.GrayScale)
        return this.colorSpace;
      return PdfColorSpace.RGB;
    }
    set
    {
      if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
        this.colorSpace = value;
      else
        this.colorSpace = PdfColorSpace.RGB;
    }
  }

  public bool AutoSave
  {
    get
    {
      return this.autoSave;
    }
    set
    {
      this.autoSave = value;
    }
  }

  /// <summary>
  /// Order of lookup: the cached form; then the catalog's form dictionary; then, if AutoSave is on,
  /// a new empty form registered in the catalog; then a one-time scan of page annotations. The
  /// result can still be null.
  /// </summary>
  public override PdfForm Form
  {
    get
    {
      if (this.form != null)
        return (PdfForm) this.form;
      PdfDictionaryObject formDictionary = this.GetPagesDictionary();
      if (formDictionary != null)
      {
        this.form = new PdfFormWidget(formDictionary, this.CrossTable);
        this.Catalog.SetForm(this.form);
      }
      else if (this.AutoSave)
      {
        this.form = new PdfFormWidget(this.CrossTable);
        this.Catalog.SetProperty(PdfNamedAction.b("", 8), (IPdfPrimitive) new PdfReferenceHolder((IPdfWrapper) this.form));
        this.Catalog.SetForm(this.form);
      }
      if (this.form == null && !this.fieldsLoaded)
      {
        this.fieldsLoaded = true;
        this.LoadFormFields();
      }
      // The appearance flag is taken from a boolean entry in the form dictionary when one is
      // present, and false otherwise. A form built from annotations or AutoSave never reaches this
      // step.
      if (formDictionary != null && this.form != null)
      {
        if (formDictionary.ContainsKey(PdfNamedAction.b("", 8)) && formDictionary.GetValue(PdfNamedAction.b("", 8)) is PdfBooleanObject)
          this.form.SetAppearanceFlag(((PdfBooleanObject) formDictionary.GetValue(PdfNamedAction.b("", 8))).GetValue());
        else
          this.form.SetAppearanceFlag(false);
      }
      return (PdfForm) this.form;
    }
  }

  /// <summary>
  /// Returns at once when PdfPageBase.SkipFormFields is set. The local widget is used only to turn
  /// annotations into fields. The real form is created when the first field appears, so a document
  /// without field annotations keeps a null form.
  /// </summary>
  private void LoadFormFields()
  {
    PdfFormWidget formWidget = new PdfFormWidget(this.CrossTable);
    PdfField field = null;
    if (PdfPageBase.SkipFormFields)
      return;
    for (int index = 0; index < this.Pages.Count; ++index)
    {
      if (!(this.Pages[index] is PdfPageWidget))
        continue;
      PdfPageWidget pdfPageWidget = this.Pages[index] as PdfPageWidget;
      foreach (PdfDictionaryObject annotation in pdfPageWidget.TerminalAnnotation)
      {
        field = formWidget.FieldsWidget.CreateField(annotation);
        if (field == null)
          continue;
        if (this.form == null)
        {
          this.form = new PdfFormWidget(this.CrossTable);
          this.Catalog.SetForm(this.form);
        }
        // Each recognised annotation is recorded both as a terminal field dictionary and as a
        // field object, so the two lists grow together.
        this.form.TerminalFields.Add(annotation);
        this.form.FieldsWidget.AddField(field);
      }
    }
  }

  /// <summary>
  /// If the catalog has an outline entry and nothing is cached yet, the outline is loaded from it.
  /// Otherwise CreateBookmarks supplies an empty collection and also writes its catalog entry.
  /// </summary>
  public override PdfBookmarkCollection Bookmarks
  {
    get
    {
      if (this.Catalog.ContainsKey(PdfNamedAction.b("", 7)) && this.bookmarks == null)
      {
        PdfDictionaryObject outlines = PdfObjectResolver.Dereference(this.Catalog.GetValue(PdfNamedAction.b("", 7))) as PdfDictionaryObject;
        this.bookmarks = new PdfBookmarkCollection(outlines, this.CrossTable);
        this.bookmarks.Load();
      }
      if (this.bookmarks == null)
        this.bookmarks = this.CreateBookmarks();
      return this.bookmarks;
    }
  }

  /// <summary>
  /// Created on first use and kept for the document's lifetime.
  /// </summary>
  internal PdfResourceHandler ResourceCache
  {
    get
    {
      if (this.resourceCache == null)
        this.resourceCache = new PdfResourceHandler(this);
      return this.resourceCache;
    }
  }

  /// <summary>
  /// A cached non-None value is returned directly. Otherwise the catalog's intents array is
  /// scanned; entries may be direct dictionaries or references, and the first recognised one sets
  /// Pdf_A1B or Pdf_X1A2001.
  /// </summary>
  public override PdfConformanceLevel ConformanceLevel
  {
    get
    {
      if (this.conformanceLevel != PdfConformanceLevel.None)
        return this.conformanceLevel;
      PdfArrayObject intents = this.Catalog.GetValue(PdfNamedAction.b("", 16)) as PdfArrayObject;
      if (intents != null)
      {
        for (int index = 0; index < intents.GetCount(); ++index)
        {
          PdfDictionaryObject intent = intents.GetItem(index) as PdfDictionaryObject;
          if (intent == null && intents.GetItem(index) is PdfReferenceHolder)
            intent = ((PdfReferenceHolder) intents.GetItem(index)).GetObject() as PdfDictionaryObject;
          if (intent == null)
            continue;
          PdfNameObject intentName = intent.GetValue(PdfNamedAction.b("", 16)) as PdfNameObject;
          if (intentName.GetName() == PdfNamedAction.b("", 16))
          {
            this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
            break;
          }
          if (intentName.GetName() == PdfNamedAction.b("", 16) && this.DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 16)))
          {
            PdfStringObject infoValue = this.DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 16)) as PdfStringObject;
            if (infoValue.GetText() == PdfNamedAction.b("", 16))
            {
              this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
              break;
            }
          }
        }
      }
      // XMP is consulted only when there is no intents array or the array produced Pdf_A1B. A
      // level found any other way, including None from an unmatched array, is returned here.
      if (!(intents == null || this.conformanceLevel == PdfConformanceLevel.Pdf_A1B))
        return this.conformanceLevel;
      string str1 = PdfNamedAction.b("", 16);
      string str2 = PdfNamedAction.b("", 16);
      XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
      bool flag = false;
      // Checks every grandchild of the xmpmeta element, first for a matching pair of attributes
      // and then for a matching pair of child elements. The first hit sets Pdf_A1B or Pdf_A1A. If
      // nothing matches, the level becomes None, which also overrides an earlier Pdf_A1B from the
      // intents array.
      foreach (XmlNode childNode1 in xmpmeta.ChildNodes)
      {
        foreach (XmlNode childNode2 in childNode1.ChildNodes)
        {
          XmlAttribute xmlAttribute1 = childNode2.Attributes[str1];
          XmlAttribute xmlAttribute2 = childNode2.Attributes[str2];
          if (xmlAttribute1 != null && xmlAttribute2 != null && xmlAttribute1.Value == PdfNamedAction.b("", 16) && xmlAttribute2.Value == PdfNamedAction.b("", 16))
          {
            this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
            flag = true;
            break;
          }
          if (childNode2.InnerXml.Contains(PdfNamedAction.b("", 16)))
          {
            if (childNode2[str1] != null && childNode2[str1].InnerText == PdfNamedAction.b("", 16) && childNode2[str2] != null && childNode2[str2].InnerText == PdfNamedAction.b("", 16))
            {
              this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
              flag = true;
              break;
            }
            if (childNode2[str1] != null && childNode2[str1].InnerText == PdfNamedAction.b("", 16) && childNode2[str2] != null && childNode2[str2].InnerText == PdfNamedAction.b("", 16))
            {
              this.conformanceLevel = PdfConformanceLevel.Pdf_A1A;
              flag = true;
              break;
            }
          }
        }
        if (flag)
          break;
      }
      if (!flag)
        this.conformanceLevel = PdfConformanceLevel.None;
      return this.conformanceLevel;
    }
    // Setting None makes the next read run detection again.
    set
    {
      this.conformanceLevel = value;
    }
  }

  /// <summary>
  /// Replaces the raw catalog in PdfObjects with this wrapper, so later lookups and writes see the
  /// wrapper instead of the parsed dictionary.
  /// </summary>
  private PdfCatalogDictionary CreateCatalog()
  {
    PdfCatalogDictionary catalog = new PdfCatalogDictionary(this, this.CrossTable.GetDocumentCatalog());
    this.PdfObjects.Replace((IPdfPrimitive) this.CrossTable.GetDocumentCatalog(), (IPdfPrimitive) catalog);
    this.DetectChanges(catalog);
    return catalog;
  }

  /// <summary>
  /// Sets IsModified when a catalog entry, held directly or behind a reference, is a dictionary
  /// containing given keys. The second block runs only if the first didn't already set the flag.
  /// </summary>
  private void DetectChanges(PdfDictionaryObject catalog)
  {
    if (catalog.ContainsKey(PdfNamedAction.b("", 3)))
    {
      if (catalog.GetValue(PdfNamedAction.b("", 3)) is PdfReferenceHolder)
      {
        PdfReferenceHolder reference = catalog.GetValue(PdfNamedAction.b("", 3)) as PdfReferenceHolder;
        PdfDictionaryObject dictionary = reference.GetObject() as PdfDictionaryObject;
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 3)))
          this.IsModified = true;
      }
      else if (catalog.GetValue(PdfNamedAction.b("", 3)) is PdfDictionaryObject)
      {
        PdfDictionaryObject dictionary = catalog.GetValue(PdfNamedAction.b("", 3)) as PdfDictionaryObject;
        if (dictionary.ContainsKey(PdfNamedAction.b("", 3)))
          this.IsModified = true;
        else if (dictionary.ContainsKey(PdfNamedAction.b("", 3)))
          this.IsModified = true;
      }
    }
    if (this.IsModified)
      return;
    if (!catalog.ContainsKey(PdfNamedAction.b("", 3)))
      return;
    if (catalog.GetValue(PdfNamedAction.b("", 3)) is PdfReferenceHolder)
    {
      PdfReferenceHolder reference = catalog.GetValue(PdfNamedAction.b("", 3)) as PdfReferenceHolder;
      PdfDictionaryObject dictionary = reference.GetObject() as PdfDictionaryObject;
      if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 3)))
      {
        this.IsModified = true;
        return;
      }
      if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 3)))
        this.IsModified = true;
    }
    else if (catalog.GetValue(PdfNamedAction.b("", 3)) is PdfDictionaryObject)
    {
      PdfDictionaryObject dictionary = catalog.GetValue(PdfNamedAction.b("", 3)) as PdfDictionaryObject;
      if (dictionary.ContainsKey(PdfNamedAction.b("", 3)))
      {
        this.IsModified = true;
        return;
      }
      if (dictionary.ContainsKey(PdfNamedAction.b("", 3)))
        this.IsModified = true;
    }
  }

  /// <summary>
  /// Dereferences a catalog entry and returns it as a dictionary, or null when it is absent or not
  /// a dictionary. Form treats a non-null result as the form dictionary to wrap.
  /// </summary>
  internal PdfDictionaryObject GetPagesDictionary()
  {
    PdfCatalogDictionary catalog = this.Catalog;
    PdfDictionaryObject dictionary = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 7))) as PdfDictionaryObject;
    PdfArrayObject fields = new PdfArrayObject();
    if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 7)))
      fields = dictionary.GetValue(PdfNamedAction.b("", 7)) as PdfArrayObject;
    if (catalog.ContainsKey(PdfNamedAction.b("", 7)) && fields.GetCount() == 0)
      dictionary = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 7))) as PdfDictionaryObject;
    return dictionary;
  }

  /// <summary>
  /// Returns null when the catalog entry is absent or isn't a dictionary; Attachments then creates
  /// an empty collection.
  /// </summary>
  private PdfDictionaryObject GetEmbeddedFilesDictionary()
  {
    PdfCatalogDictionary catalog = this.Catalog;
    return PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 10))) as PdfDictionaryObject;
  }

  internal override bool IsEncrypted
  {
    get
    {
      return this.isEncrypted;
    }
  }

  /// <summary>
  /// Rejects streams that can't read or seek. The order matters: store the source, then trailer and
  /// sections, then the resolver. If the resolver hasn't parsed cross references, a reader scans
  /// the stream for objects. The cross table is installed before Security.Initialize, and the
  /// catalog, version and tagged state are read after it.
  /// </summary>
  private void Load(Stream stream)
  {
    if (!stream.CanRead)
      throw new ArgumentException(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
    if (!stream.CanSeek)
      throw new ArgumentException(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
    this.sourceStream = stream;
    PdfTrailer trailer = new PdfTrailer();
    base.SetTrailer(trailer);
    this.m_sections = new PdfSectionCollection(this);
    PdfObjectResolver crossTable = new PdfObjectResolver(stream, (PdfDocumentBase) this);
    if (!crossTable.GetCrossReferences().IsParsed)
    {
      PdfCrossReferenceReader reader = new PdfCrossReferenceReader(stream, crossTable.GetCrossReferences());
      Dictionary<long, PdfObjectLocation> objects = reader.ReadObjects();
      crossTable.GetCrossReferences().Load(objects, crossTable);
    }
    base.SetCrossTable(crossTable);
    this.isEncrypted = this.Security.Initialize(ref this.password);
    base.SetCatalog(this.CreateCatalog());
    this.LoadVersion();
    this.LoadTaggedState();
  }

  /// <summary>
  /// Leaves TaggedPdf unchanged when the catalog sub-dictionary or its key is missing.
  /// </summary>
  private void LoadTaggedState()
  {
    PdfDictionaryObject dictionary = this.CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.b("", 8)) as PdfDictionaryObject;
    if (dictionary == null)
      return;
    if (!dictionary.ContainsKey(PdfNamedAction.b("", 8)))
      return;
    PdfBooleanObject tagged = dictionary.GetValue(PdfNamedAction.b("", 8)) as PdfBooleanObject;
    this.FileStructure.TaggedPdf = tagged.GetValue();
  }

  /// <summary>
  /// Passes true so that a version mapped to index 2 also turns off incremental update; Save later
  /// reads the version with false and compares the two.
  /// </summary>
  private void LoadVersion()
  {
    this.FileStructure.LoadFile = true;
    this.FileStructure.Version = this.ReadVersion(true);
    this.FileStructure.LoadFile = false;
  }

  /// <summary>
  /// Reads the header from the start of the source. The result is Version1_5 when the first line
  /// lacks the expected prefix, there is no next line, or that line isn't in the map. A catalog
  /// version entry replaces the line when string.Compare, which is culture-sensitive, ranks the
  /// line lower.
  /// </summary>
  private PdfVersion ReadVersion(bool loading)
  {
    PdfVersion pdfVersion = PdfVersion.Version1_5;
    PdfStreamReader reader = new PdfStreamReader(this.sourceStream);
    reader.Seek(0L);
    string header = reader.ReadLine();
    string catalogVersion = string.Empty;
    if (this.Catalog != null && this.Catalog.ContainsKey(PdfNamedAction.b("", 19)))
    {
      IPdfPrimitive value = this.Catalog.GetValue(PdfNamedAction.b("", 19));
      if (value is PdfReferenceHolder)
        value = ((PdfReferenceHolder) value).GetObject();
      catalogVersion = PdfNamedAction.b("", 19) + ((PdfNameObject) value).GetName();
    }
    if (!header.StartsWith(PdfNamedAction.b("", 19)))
      return pdfVersion;
    header = reader.ReadLine();
    if (header == null)
      return pdfVersion;
    if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
      header = catalogVersion;
    // The shared map is built only once, on the first call, with eight keys mapped to 0 through 7;
    // the switch then turns those indices into enum values.
    if (PdfVersionMap.Versions == null)
    {
      Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
      dictionary.Add(PdfNamedAction.b("", 19), 0);
      dictionary.Add(PdfNamedAction.b("", 19), 1);
      dictionary.Add(PdfNamedAction.b("", 19), 2);
      dictionary.Add(PdfNamedAction.b("", 19), 3);
      dictionary.Add(PdfNamedAction.b("", 19), 4);
      dictionary.Add(PdfNamedAction.b("", 19), 5);
      dictionary.Add(PdfNamedAction.b("", 19), 6);
      dictionary.Add(PdfNamedAction.b("", 19), 7);
      PdfVersionMap.Versions = dictionary;
    }
    int num;
    if (!PdfVersionMap.Versions.TryGetValue(header, out num))
      return pdfVersion;
    switch (num)
    {
      case 0:
        pdfVersion = PdfVersion.Version1_0;
        break;
      case 1:
        pdfVersion = PdfVersion.Version1_1;
        break;
      case 2:
        pdfVersion = PdfVersion.Version1_2;
        if (loading)
          this.FileStructure.IncrementalUpdate = false;
        break;
      case 3:
        pdfVersion = PdfVersion.Version1_3;
        break;
      case 4:
        pdfVersion = PdfVersion.Version1_4;
        break;
      case 5:
        pdfVersion = PdfVersion.Version1_5;
        break;
      case 6:
        pdfVersion = PdfVersion.Version1_6;
        break;
      case 7:
        pdfVersion = PdfVersion.Version1_7;
        break;
    }
    return pdfVersion;
  }

  /// <summary>
  /// Does nothing if a form already exists. Otherwise creates an empty form, references it from the
  /// catalog and registers it.
  /// </summary>
  public void InitializeForm()
  {
    if (this.form != null)
      return;
    this.form = new PdfFormWidget(this.CrossTable);
    this.Catalog.SetProperty(PdfNamedAction.b("", 18), (IPdfPrimitive) new PdfReferenceHolder((IPdfWrapper) this.form));
    this.Catalog.SetForm(this.form);
  }

  /// <summary>
  /// Gets or creates a catalog dictionary and always gives it a fresh array, so earlier contents
  /// are dropped. For each top-level kid it appends the starting page index and a label element; a
  /// null entry becomes a default label. Each kid is read as a node with its own kids array.
  /// Example: nodes holding 3 and 2 pages give [0, label0, 3, label1].
  /// </summary>
  internal void BuildPageReferences()
  {
    PdfDictionaryObject labels = this.Catalog.GetValue(PdfNamedAction.b("", 2)) as PdfDictionaryObject;
    if (labels == null)
    {
      labels = new PdfDictionaryObject();
      this.Catalog.SetItem(PdfNamedAction.b("", 2), (IPdfPrimitive) labels);
    }
    PdfArrayObject numbers = new PdfArrayObject();
    labels.SetItem(PdfNamedAction.b("", 2), (IPdfPrimitive) numbers);
    IPdfPrimitive pagesReference = this.Catalog.GetValue(PdfNamedAction.b("", 2));
    PdfDictionaryObject pages = this.CrossTable.GetObject(pagesReference) as PdfDictionaryObject;
    PdfArrayObject kids = pages.GetValue(PdfNamedAction.b("", 2)) as PdfArrayObject;
    int pageIndex = 0;
    for (int index = 0; index < kids.GetCount(); ++index)
    {
      PdfPageNumber number = this.pageNumbers[index];
      if (number == null)
        number = new PdfPageNumber();
      numbers.Add((IPdfPrimitive) new PdfNumber(pageIndex));
      PdfReferenceHolder kid = kids.GetItem(index) as PdfReferenceHolder;
      PdfDictionaryObject node = this.CrossTable.GetObject((IPdfPrimitive) kid) as PdfDictionaryObject;
      PdfArrayObject nodeKids = node.GetValue(PdfNamedAction.b("", 2)) as PdfArrayObject;
      pageIndex += nodeKids.GetCount();
      numbers.Add(((IPdfWrapper) number).GetElement());
    }
  }

  /// <summary>
  /// Shallow copy: the clone shares streams, form, catalog and collections with the original, so
  /// disposing either one closes the output stream the other still refers to.
  /// </summary>
  public override object Clone()
  {
    return this.MemberwiseClone();
  }

  /// <summary>
  /// Finalization is suppressed because ReleaseResources(true) has already done everything the
  /// finalizer would do.
  /// </summary>
  public override void Dispose()
  {
    this.ReleaseResources(true);
    GC.SuppressFinalize((object) this);
  }

  /// <summary>
  /// Dispatches through the base type, so the public override above is the one that runs.
  /// </summary>
  void IDisposable.Dispose()
  {
    ((PdfDocumentBase) this).Dispose();
  }

  /// <summary>
  /// Clears sections before the base close and disposes afterwards; a later Dispose call is ignored
  /// thanks to isDisposed.
  /// </summary>
  public override void Close(bool disposing)
  {
    this.m_sections = (PdfSectionCollection) null;
    base.Close(disposing);
    this.Dispose();
  }

  /// <summary>
  /// isDisposed is set before any work, so a second call or the finalizer returns at once. Page
  /// renderers are disposed only on an explicit dispose. sourceStream is closed only when isLoaded;
  /// otherwise it is just dropped.
  /// </summary>
  private void ReleaseResources(bool disposing)
  {
    if (this.isDisposed)
      return;
    this.isDisposed = true;
    if (disposing && this.Pages.Count > 0)
    {
      for (int index = 0; index < this.Pages.Count; ++index)
      {
        PdfPageBase pdfPageBase = this.Pages[index];
        PageRenderer renderPage = pdfPageBase.RenderPage;
        if (renderPage != null)
          renderPage.Dispose();
      }
    }
    if (this.isLoaded && this.sourceStream != null)
    {
      this.sourceStream.Close();
      this.sourceStream.Dispose();
    }
    if (this.outputStream != null)
    {
      this.outputStream.Close();
      this.outputStream = (MemoryStream) null;
    }
    this.sourceStream = (Stream) null;
    this.form = (PdfFormWidget) null;
    this.MPages = null;
    this.bookmarks = (PdfBookmarkCollection) null;
  }

  /// <summary>
  /// Reads the whole stream from position 0 and scans backwards past trailing zero bytes. Example:
  /// a 1000-byte stream ending in 24 zero bytes becomes a 976-byte copy. The returned stream is
  /// left positioned at its end. An empty or all-zero stream has no non-zero byte, so the scan runs
  /// below index 0 and throws IndexOutOfRangeException.
  /// </summary>
  private Stream TrimTrailingZeros(Stream stream)
  {
    byte[] bytes = new byte[stream.Length];
    stream.Position = 0L;
    stream.Read(bytes, 0, bytes.Length);
    int index = bytes.Length - 1;
    while (bytes[index] == (byte) 0)
      --index;
    byte[] array = new byte[index + 1];
    Array.Copy((Array) bytes, (Array) array, index + 1);
    bytes = (byte[]) null;
    MemoryStream memoryStream = new MemoryStream();
    memoryStream.Write(array, 0, array.Length);
    array = (byte[]) null;
    return (Stream) memoryStream;
  }

  /// <summary>
  /// Binds the writer first, then rebuilds page labels if any were set, then writes the cross
  /// table, and records the save state last. On the appending path this all follows the original
  /// bytes.
  /// </summary>
  private void WriteDocument(PdfStreamWriter writer)
  {
    writer.SetDocument((PdfDocumentBase) this);
    if (this.hasPageNumbers)
      this.BuildPageReferences();
    this.CrossTable.Save(writer);
    PdfSaveState saveState = new PdfSaveState(writer);
    base.SetSaveState(saveState);
  }

  /// <summary>
  /// Buffers the entire source in memory and writes it from offset 0. The read length is cast to
  /// int, so the source must fit in a single array.
  /// </summary>
  private void CopySourceTo(PdfStreamWriter writer)
  {
    long length = this.sourceStream.Length;
    byte[] buffer = new byte[length];
    this.sourceStream.Position = 0L;
    this.sourceStream.Read(buffer, 0, (int) length);
    writer.Write(buffer);
  }
}
