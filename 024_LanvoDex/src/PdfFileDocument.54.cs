/*
 * Loads an existing PDF from a file path, byte array or stream and writes it back out. Every
 * constructor ends in Load, which installs the source stream, builds a cross-reference table,
 * checks encryption against the password, then reads the catalog, document information, header
 * version and tagged flag in that order. Form, bookmarks, attachments, document information and
 * conformance level are built lazily on first access from catalog or trailer entries and cached in
 * fields. Save either appends new objects after a copy of the original bytes or rewrites
 * everything through a temporary cross table. The signature helpers read signed byte ranges back
 * from the kept source stream.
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

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
  /// <summary>
  /// Built on first use and shared by all instances. It maps the second header token to an index
  /// from 0 to 7, and GetFileVersion's switch turns that index into a PdfVersion.
  /// </summary>
  private static Dictionary<string, int> versionTable;

  /// <summary>
  /// UpdateLoadedState is the only writer in this file, and it only ever sets this to true.
  /// </summary>
  internal bool Loaded
  {
    get => this.isLoaded;
    set => this.isLoaded = value;
  }

  /// <summary>
  /// Reading returns the current page number field, but writing does not replace it. Each assigned
  /// value is appended to pageNumbers and pageNumbersChanged is raised, so WriteDocument calls
  /// RebuildPageTree on the next save.
  /// </summary>
  public override PdfPageNumber PageNumber
  {
    get => this.currentPageNumber;
    set
    {
      if (this.pageNumbers == null)
        this.pageNumbers = new PdfPageNumberCollection();
      this.pageNumbersChanged = true;
      this.pageNumbers.Add(value);
    }
  }

  /// <summary>
  /// The file and byte-array constructors that take a password also store it here, besides passing
  /// it on through the stream constructor.
  /// </summary>
  internal string Subject
  {
    get => this.subjectText;
    set => this.subjectText = value;
  }

  public override PdfAttachmentCollection Attachments
  {
    get
    {
      // Built once per document. If the catalog has the attachments dictionary, the collection
      // wraps it and is registered with the catalog. Otherwise CreateAttachments makes an empty
      // collection under the catalog's names dictionary and sets the field itself.
      if (this.attachmentCollection == null)
      {
        PdfDictionary attachments = this.GetAttachmentsDictionary();
        if (attachments == null)
        {
          this.CreateAttachments();
        }
        else
        {
          this.attachmentCollection = new PdfAttachmentCollection(attachments, this.CrossTable);
          this.Catalog.Register(this.attachmentCollection);
        }
      }
      return this.attachmentCollection;
    }
  }

  /// <summary>
  /// Only RGB, CMYK and GrayScale are kept. Any other value is stored as RGB on set and reported as
  /// RGB on get.
  /// </summary>
  public override PdfColorSpace ColorSpace
  {
    get
    {
      if (this.colorSpaceValue == PdfColorSpace.RGB || this.colorSpaceValue == PdfColorSpace.CMYK || this.colorSpaceValue == PdfColorSpace.GrayScale)
        return this.colorSpaceValue;
      return PdfColorSpace.RGB;
    }
    set
    {
      if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
        this.colorSpaceValue = value;
      else
        this.colorSpaceValue = PdfColorSpace.RGB;
    }
  }

  public bool Compressed
  {
    get => this.compressionEnabled;
    set => this.compressionEnabled = value;
  }

  public override PdfForm Form
  {
    get
    {
      // Cached after the first successful build. With no form dictionary, a fresh widget is
      // created only when Compressed is true. Otherwise the field stays null, this returns null,
      // and the next read tries again.
      if (this.formWidget == null)
      {
        PdfDictionary formDictionary = this.GetFormDictionary();
        if (formDictionary == null)
        {
          if (this.Compressed)
          {
            this.formWidget = new PdfFormWidget(this.CrossTable);
            // The new widget goes into the catalog as an indirect reference and is registered so
            // the catalog tracks it for saving.
            this.Catalog.SetItem(PdfNamedAction.b("", 17), (PdfPrimitive) new PdfReference((IPdfWrapper) this.formWidget));
            this.Catalog.Register(this.formWidget);
          }
        }
        else
        {
          this.formWidget = new PdfFormWidget(formDictionary, this.CrossTable);
          this.Catalog.Register(this.formWidget);
          // Unless the static SkipWidgetUpdate switch is on, each page that is a PdfPageWidget
          // refreshes its widgets against the form just built. The document is fetched back
          // through the form's cross table on every step of the loop.
          if (!PdfPageBase.SkipWidgetUpdate)
          {
            for (int index = 0; index < (this.formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; ++index)
            {
              if ((this.formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages[index] is PdfPageWidget)
                ((this.formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages[index] as PdfPageWidget).UpdateWidgets();
            }
          }
        }
      }
      return (PdfForm) this.formWidget;
    }
  }

  public override PdfBookmarkCollection Bookmarks
  {
    get
    {
      // If the catalog holds the outline entry, it is dereferenced and wrapped, and Initialize
      // reads the existing items. Otherwise CreateBookmarks makes an empty collection and links it
      // into the catalog.
      if (this.bookmarkCollection == null)
      {
        if (this.Catalog.ContainsKey(PdfNamedAction.b("", 0)))
        {
          PdfDictionary primitive = PdfCrossTable.Dereference(this.Catalog.Get(PdfNamedAction.b("", 0))) as PdfDictionary;
          this.bookmarkCollection = new PdfBookmarkCollection(primitive, this.CrossTable);
          this.bookmarkCollection.Initialize();
        }
        else
          this.bookmarkCollection = this.CreateBookmarks();
      }
      return this.bookmarkCollection;
    }
  }

  public override PdfConformanceLevel ConformanceLevel
  {
    get
    {
      // Detection runs only while the cached level is None. A level assigned through the setter,
      // or one found earlier, is returned unchanged without looking at the file again.
      if (this.conformanceLevelValue == PdfConformanceLevel.None)
      {
        PdfArray outputIntents = this.Catalog.Get(PdfNamedAction.b("", 1)) as PdfArray;
        if (outputIntents != null)
        {
          // Each output intent that is a dictionary is checked by its subtype; other entries are
          // skipped. The first match sets the level and ends the scan.
          for (int index = 0; index < outputIntents.Count; ++index)
          {
            PdfDictionary intent = outputIntents.GetElement(index) as PdfDictionary;
            if (intent == null)
              continue;
            PdfDictionaryItem subtype = intent.Get(PdfNamedAction.b("", 1)) as PdfDictionaryItem;
            if (subtype.GetValue() == PdfNamedAction.b("", 1))
            {
              this.conformanceLevelValue = PdfConformanceLevel.Pdf_A1B;
              break;
            }
            // This branch also needs a matching value in the document information dictionary
            // before it picks Pdf_X1A2001.
            if (subtype.GetValue() == PdfNamedAction.b("", 1) && this.DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 1)))
            {
              PdfStringValue version = this.DocumentInformation.Dictionary.Get(PdfNamedAction.b("", 1)) as PdfStringValue;
              if (version.GetValue() == PdfNamedAction.b("", 1))
              {
                this.conformanceLevelValue = PdfConformanceLevel.Pdf_X1A2001;
                break;
              }
            }
          }
        }
        // The XMP check runs when there are no output intents, or when the intents already gave
        // Pdf_A1B. The non-short-circuit | evaluates both sides. Without an XMP match the level is
        // reset to None, so a Pdf_A1B found only through the intents is withdrawn.
        if (outputIntents == null | this.conformanceLevelValue == PdfConformanceLevel.Pdf_A1B)
        {
          string firstName = PdfNamedAction.b("", 1);
          string secondName = PdfNamedAction.b("", 1);
          XmlElement xmpMetadata = this.DocumentInformation.XmpMetadata.Xmpmeta;
          bool xmpResult = false;
          // Scans the children of each top-level XMP node. A node matches either through two
          // attributes or through two child elements with the expected texts. xmpResult carries
          // the match out of both loops.
          foreach (XmlNode childNode1 in xmpMetadata.ChildNodes)
          {
            foreach (XmlNode cur in childNode1.ChildNodes)
            {
              XmlAttribute xmlAttribute = cur.Attributes[firstName];
              XmlAttribute attribute = cur.Attributes[secondName];
              if (xmlAttribute != null && attribute != null && xmlAttribute.Value == PdfNamedAction.b("", 1) && attribute.Value == PdfNamedAction.b("", 1))
              {
                this.conformanceLevelValue = PdfConformanceLevel.Pdf_A1B;
                xmpResult = true;
                break;
              }
              if (cur.InnerXml.Contains(PdfNamedAction.b("", 1)) && cur[firstName].InnerText == PdfNamedAction.b("", 1) && cur[secondName].InnerText == PdfNamedAction.b("", 1))
              {
                this.conformanceLevelValue = PdfConformanceLevel.Pdf_A1B;
                xmpResult = true;
                break;
              }
            }
            if (xmpResult)
              break;
          }
          if (!xmpResult)
            this.conformanceLevelValue = PdfConformanceLevel.None;
        }
      }
      return this.conformanceLevelValue;
    }
    set => this.conformanceLevelValue = value;
  }

  /// <summary>
  /// OpenFile's stream goes to the private constructor, which copies it through TrimStream and then
  /// disposes it, so the file handle is released at once. isNewDocument makes DisposeCore close the
  /// in-memory copy, and filePath lets SaveToFile write back to the file.
  /// </summary>
  public PdfFileDocument(string filename)
    : this(PdfFileDocument.OpenFile(filename), true)
  {
    this.isNewDocument = true;
    this.filePath = filename;
  }

  /// <summary>
  /// On this path the opened file stream goes straight to Load, with no trimming and no early
  /// disposal, so the file handle itself becomes sourceStream. isNewDocument makes DisposeCore
  /// close it.
  /// </summary>
  public PdfFileDocument(string filename, string password)
    : this(PdfFileDocument.OpenFile(filename), password)
  {
    this.isNewDocument = true;
    this.Subject = password;
    this.filePath = filename;
  }

  /// <summary>
  /// The MemoryStream over the bytes is copied by TrimStream and then disposed. The trimmed copy
  /// becomes the source.
  /// </summary>
  public PdfFileDocument(byte[] bytes)
    : this(PdfFileDocument.CreateStream(bytes), true)
  {
    this.isNewDocument = true;
  }

  /// <summary>
  /// Here the MemoryStream over the caller's array itself becomes sourceStream, untrimmed. It is
  /// closed on dispose because isNewDocument is set.
  /// </summary>
  public PdfFileDocument(byte[] bytes, string password)
    : this(PdfFileDocument.CreateStream(bytes), password)
  {
    this.Subject = password;
    this.isNewDocument = true;
  }

  /// <summary>
  /// memoryBuffer is created before the null check. TrimStream copies the input before anything
  /// else reads it, so the original stream can be disposed before Load parses the copy.
  /// </summary>
  private PdfFileDocument(Stream stream, bool disposeStream)
  {
    this.memoryBuffer = new MemoryStream();
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 18));
    Stream trimmedStream = this.TrimStream(stream);
    if (disposeStream)
      stream.Dispose();
    this.Load(trimmedStream);
  }

  /// <summary>
  /// The caller's stream is copied by TrimStream and left open. isNewDocument stays false, so
  /// DisposeCore does not close the copy that becomes sourceStream.
  /// </summary>
  public PdfFileDocument(Stream stream)
  {
    this.memoryBuffer = new MemoryStream();
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 0));
    Stream trimmedStream = this.TrimStream(stream);
    this.Load(trimmedStream);
  }

  /// <summary>
  /// The caller's stream is loaded as it is: it must be readable and seekable, and it becomes
  /// sourceStream. The password is stored before Load because ReadEncryption checks it there.
  /// isNewDocument stays false, so disposal leaves the stream open.
  /// </summary>
  public PdfFileDocument(Stream stream, string password)
  {
    this.memoryBuffer = new MemoryStream();
    if (stream == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 15));
    if (password == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 15));
    this.password = password;
    this.Load(stream);
  }

  /// <summary>
  /// Runs cleanup without touching pages, since other managed objects may already be finalized.
  /// Dispose suppresses this finalizer.
  /// </summary>
  ~PdfFileDocument()
  {
    this.DisposeCore(false);
  }

  /// <summary>
  /// A read-only file is opened for reading. Otherwise a read-write open with shared read is tried,
  /// and if that throws IOException the file is opened for reading instead. A writable handle
  /// matters only when this stream becomes sourceStream, because SaveToFile requires a writable
  /// source.
  /// </summary>
  private static Stream OpenFile(string filename)
  {
    if (filename == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 3));
    if (!File.Exists(filename))
      throw new ArgumentException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
    FileInfo fileInfo = new FileInfo(filename);
    if ((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
      return (Stream) fileInfo.OpenRead();
    try
    {
      return (Stream) fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
    }
    catch (IOException)
    {
      return (Stream) fileInfo.OpenRead();
    }
  }

  /// <summary>
  /// MemoryStream over the array does not copy it. In the password path this stream becomes the
  /// source directly, so it reads from the caller's array.
  /// </summary>
  private static Stream CreateStream(byte[] bytes)
  {
    if (bytes == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 15));
    return (Stream) new MemoryStream(bytes);
  }

  /// <summary>
  /// Serializes into memoryBuffer first, then requires sourceStream to be writable. In incremental
  /// mode the new objects are appended after the current end of the source. Otherwise the whole
  /// document is rewritten from offset 0 through Save. When a file path was given, the whole source
  /// stream is then copied into that file.
  /// </summary>
  public void SaveToFile()
  {
    this.Save((Stream) this.memoryBuffer);
    if (!this.sourceStream.CanWrite)
      throw new PdfException(PdfNamedAction.b("", 16));
    PdfWriter writer = new PdfWriter(this.sourceStream);
    try
    {
      if (this.FileStructure.IncrementalUpdate)
      {
        writer.SetPosition(writer.GetLength());
        this.WriteDocument(writer);
      }
      else
      {
        writer.SetPosition(0L);
        this.Save(this.sourceStream);
      }
      if (!string.IsNullOrEmpty(this.filePath))
      {
        // Opens the existing file for writing from its start. The buffer is sized from the source
        // length, cast to int.
        FileStream fileStream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write);
        try
        {
          int length = (int) this.sourceStream.Length;
          // Position is reset to 0 because the writes above left it at the end.
          this.sourceStream.Position = 0L;
          byte[] buffer = new byte[length];
          this.sourceStream.Read(buffer, 0, length);
          fileStream.Write(buffer, 0, length);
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
      ((IDisposable) writer)?.Dispose();
    }
  }

  /// <summary>
  /// Idempotent: nothing happens once a form widget exists. Otherwise an empty widget is created,
  /// linked into the catalog by reference and registered.
  /// </summary>
  public void EnsureFormWidget()
  {
    if (this.formWidget != null)
      return;
    this.formWidget = new PdfFormWidget(this.CrossTable);
    this.Catalog.SetItem(PdfNamedAction.b("", 1), (PdfPrimitive) new PdfReference((IPdfWrapper) this.formWidget));
    this.Catalog.Register(this.formWidget);
  }

  /// <summary>
  /// Null or empty names are rejected before any lookup. The named field's signature dictionary is
  /// resolved whether it is stored directly or by reference, and its byte range is read from the
  /// source stream. The signature helper then verifies those bytes. Any exception inside the try,
  /// including a failed lookup, is rethrown as ArgumentException formatted with the name.
  /// </summary>
  internal override bool VerifySignature(string signatureName)
  {
    if (signatureName == null)
      throw new ArgumentException(PdfNamedAction.b("", 10));
    if (signatureName == "")
      throw new ArgumentException(PdfNamedAction.b("", 10));
    PdfFormWidget widget = (PdfFormWidget) this.Form;
    // A form that exists but has no fields throws instead of returning false.
    if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 10));
    PdfSignatureFieldWidget signatureFieldWidget = this.FindSignatureField(widget, signatureName);
    if (signatureFieldWidget == null)
      throw new ApplicationException(string.Format(PdfNamedAction.b("", 10), (object) signatureName));
    PdfDictionary dictionary = signatureFieldWidget.Dictionary;
    try
    {
      PdfDictionary signature;
      if (dictionary.Get(PdfNamedAction.b("", 10)) is PdfReference)
        signature = (dictionary.Get(PdfNamedAction.b("", 10)) as PdfReference).GetObject() as PdfDictionary;
      else
        signature = dictionary.Get(PdfNamedAction.b("", 10)) as PdfDictionary;
      // A matched field with no signature dictionary yields false, not an exception.
      if (signature == null)
        return false;
      PdfArray byteRange = signature.Get(PdfNamedAction.b("", 10)) as PdfArray;
      if (byteRange == null)
        byteRange = signature.Get(PdfNamedAction.b("", 10)) as PdfArray;
      // ReadByteRanges checks each (start, count) pair against the source length before reading.
      byte[] signedBytes = this.ReadByteRanges(byteRange);
      // This gives the field after the match, or the match itself when it is last in the list.
      PdfSignatureFieldWidget nextField = this.FindNextSignatureField(widget, signatureName);
      PdfDictionary nextDictionary = nextField == null ? null : nextField.Dictionary;
      // When the following field carries a different name, its byte range replaces the matched
      // field's. The matched field's signature is then verified against those bytes.
      if (nextDictionary != null && nextDictionary.Get(PdfNamedAction.b("", 10)) != null && (nextDictionary.Get(PdfNamedAction.b("", 10)) as PdfStringValue).GetValue() != signatureName)
      {
        byteRange = nextDictionary.Get(PdfNamedAction.b("", 10)) as PdfArray;
        if (byteRange == null)
          byteRange = nextDictionary.Get(PdfNamedAction.b("", 10)) as PdfArray;
        byte[] nextBytes = this.ReadByteRanges(byteRange);
        return SignatureHelper.Create(signature).Verify(nextBytes);
      }
      return SignatureHelper.Create(signature).Verify(signedBytes);
    }
    catch (Exception)
    {
      throw new ArgumentException(string.Format(PdfNamedAction.b("", 10), (object) signatureName));
    }
  }

  /// <summary>
  /// Linear scan over signature fields only. A field matches through its Signature object's name or
  /// through a name string in its dictionary, and the first match wins. Returns null when nothing
  /// matches.
  /// </summary>
  private PdfSignatureFieldWidget FindSignatureField(
    PdfFormWidget formWidget,
    string signatureName)
  {
    for (int index = 0; index < formWidget.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget fieldWidget = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (fieldWidget == null)
        continue;
      PdfDictionary dictionary = fieldWidget.Dictionary;
      if (fieldWidget.Signature != null && fieldWidget.Signature.SignatureName == signatureName)
        return fieldWidget;
      if (dictionary != null && dictionary.Get(PdfNamedAction.b("", 9)) != null && (dictionary.Get(PdfNamedAction.b("", 9)) as PdfStringValue).GetValue() == signatureName)
        return fieldWidget;
    }
    return (PdfSignatureFieldWidget) null;
  }

  /// <summary>
  /// Returns true as soon as a signature field has a kid whose entry equals the expected string.
  /// Otherwise the result depends on whether the catalog's form dictionary has a certain key, and
  /// false when that dictionary is missing. A form with no fields throws.
  /// </summary>
  internal bool HasSignatureFields()
  {
    PdfFormWidget pdfFormWidget = (PdfFormWidget) this.Form;
    if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 6));
    for (int index = 0; index < pdfFormWidget.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget signatureFieldWidget = pdfFormWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (signatureFieldWidget == null)
        continue;
      PdfDictionary dictionary = signatureFieldWidget.Dictionary;
      if (!dictionary.ContainsKey(PdfNamedAction.b("", 6)))
        continue;
      PdfArray kids = PdfCrossTable.Dereference(dictionary.Get(PdfNamedAction.b("", 6))) as PdfArray;
      foreach (PdfDictionary kid in kids)
      {
        if (kid.ContainsKey(PdfNamedAction.b("", 6)) && (PdfCrossTable.Dereference(kid.Get(PdfNamedAction.b("", 6))) as PdfStringValue).GetValue() == PdfNamedAction.b("", 6))
          return true;
      }
    }
    PdfDictionary acroForm = PdfCrossTable.Dereference(this.Catalog.Get(PdfNamedAction.b("", 6))) as PdfDictionary;
    if (acroForm == null)
      return false;
    return acroForm.ContainsKey(PdfNamedAction.b("", 6));
  }

  /// <summary>
  /// Removes from FieldsWidget each signature field that has a kid with the matching entry. Then
  /// the same key is deleted from the dictionary found in the catalog. A form with no fields throws
  /// first.
  /// </summary>
  internal void RemoveSignatureField()
  {
    PdfFormWidget formWidget = (PdfFormWidget) this.Form;
    if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 15));
    for (int index = 0; index < formWidget.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget fieldWidget = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (fieldWidget == null)
        continue;
      PdfDictionary dictionary = fieldWidget.Dictionary;
      if (!dictionary.ContainsKey(PdfNamedAction.b("", 15)))
        continue;
      PdfArray kids = PdfCrossTable.Dereference(dictionary.Get(PdfNamedAction.b("", 15))) as PdfArray;
      foreach (PdfDictionary kid in kids)
      {
        if (kid.ContainsKey(PdfNamedAction.b("", 15)) && (PdfCrossTable.Dereference(kid.Get(PdfNamedAction.b("", 15))) as PdfStringValue).GetValue() == PdfNamedAction.b("", 15))
          formWidget.FieldsWidget.Remove(fieldWidget);
      }
    }
    PdfDictionary primitive = PdfCrossTable.Dereference(this.Catalog.Get(PdfNamedAction.b("", 15))) as PdfDictionary;
    if (primitive.ContainsKey(PdfNamedAction.b("", 15)))
      primitive.Remove(PdfNamedAction.b("", 15));
  }

  /// <summary>
  /// Matches as FindSignatureField does, but tests the dictionary name first. Returns the next list
  /// entry if it is a signature field, null if it is another field type, and the match itself when
  /// it is the last entry. Example: with fields [S1, T, S2] and S1 matched, the result is null
  /// because T is not a signature field.
  /// </summary>
  private PdfSignatureFieldWidget FindNextSignatureField(
    PdfFormWidget formWidget,
    string signatureName)
  {
    for (int index = 0; index < formWidget.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget fieldWidget = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (fieldWidget == null)
        continue;
      PdfDictionary dictionary = fieldWidget.Dictionary;
      bool matches = dictionary != null && dictionary.Get(PdfNamedAction.b("", 17)) != null && (dictionary.Get(PdfNamedAction.b("", 17)) as PdfStringValue).GetValue() == signatureName;
      if (!matches && fieldWidget.Signature != null && fieldWidget.Signature.SignatureName == signatureName)
        matches = true;
      if (matches)
      {
        if (index == formWidget.FieldsWidget.Count - 1)
          return fieldWidget;
        return formWidget.FieldsWidget[index + 1] as PdfSignatureFieldWidget;
      }
    }
    return (PdfSignatureFieldWidget) null;
  }

  /// <summary>
  /// Finds the first signature field that matches by dictionary name or by Signature name and
  /// resolves its signature dictionary, directly or by reference. Returns whatever the signature
  /// helper extracts. A failure there becomes ArgumentException, and no match returns null.
  /// </summary>
  internal byte[] GetSignatureBytes(string signatureName)
  {
    if (signatureName == null)
      throw new ArgumentException(PdfNamedAction.b("", 12));
    if (signatureName == "")
      throw new ArgumentException(PdfNamedAction.b("", 12));
    PdfFormWidget widget = (PdfFormWidget) this.Form;
    if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 12));
    for (int index = 0; index < widget.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget signatureFieldWidget = widget.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (signatureFieldWidget == null)
        continue;
      PdfDictionary dictionary = signatureFieldWidget.Dictionary;
      bool matches = dictionary != null && dictionary.Get(PdfNamedAction.b("", 12)) != null && (dictionary.Get(PdfNamedAction.b("", 12)) as PdfStringValue).GetValue() == signatureName;
      if (!matches && signatureFieldWidget.Signature != null && signatureFieldWidget.Signature.SignatureName == signatureName)
        matches = true;
      if (!matches)
        continue;
      try
      {
        PdfDictionary signature;
        if (dictionary.Get(PdfNamedAction.b("", 12)) is PdfReference)
          signature = (dictionary.Get(PdfNamedAction.b("", 12)) as PdfReference).GetObject() as PdfDictionary;
        else
          signature = dictionary.Get(PdfNamedAction.b("", 12)) as PdfDictionary;
        return SignatureHelper.Create(signature).GetBytes();
      }
      catch
      {
        throw new ArgumentException(string.Format(PdfNamedAction.b("", 12), (object) signatureName));
      }
    }
    return (byte[]) null;
  }

  /// <summary>
  /// Unlike GetSignatureBytes, this matches by dictionary name only. It returns the raw bytes of a
  /// string entry in the signature dictionary without going through SignatureHelper.
  /// </summary>
  internal byte[] GetSignatureContent(string signatureName)
  {
    if (signatureName == null)
      throw new ArgumentException(PdfNamedAction.b("", 19));
    if (signatureName == "")
      throw new ArgumentException(PdfNamedAction.b("", 19));
    PdfFormWidget widget = (PdfFormWidget) this.Form;
    if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
      throw new ApplicationException(PdfNamedAction.b("", 19));
    for (int index = 0; index < widget.FieldsWidget.Count; ++index)
    {
      PdfSignatureFieldWidget signatureFieldWidget = widget.FieldsWidget[index] as PdfSignatureFieldWidget;
      if (signatureFieldWidget == null)
        continue;
      PdfDictionary dictionary = signatureFieldWidget.Dictionary;
      if (dictionary == null || dictionary.Get(PdfNamedAction.b("", 19)) == null || (dictionary.Get(PdfNamedAction.b("", 19)) as PdfStringValue).GetValue() != signatureName)
        continue;
      try
      {
        PdfDictionary signature;
        if (!(dictionary.Get(PdfNamedAction.b("", 19)) is PdfReference))
          signature = dictionary.Get(PdfNamedAction.b("", 19)) as PdfDictionary;
        else
          signature = (dictionary.Get(PdfNamedAction.b("", 19)) as PdfReference).GetObject() as PdfDictionary;
        return (signature.Get(PdfNamedAction.b("", 19)) as PdfStringValue).GetBytes();
      }
      catch
      {
        throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), (object) signatureName));
      }
    }
    return (byte[]) null;
  }

  /// <summary>
  /// Reads the array as (start, count) pairs; an odd trailing element is ignored. The first pass
  /// checks each pair and sums the counts. The second pass reads each piece into consecutive buffer
  /// positions. Example: [0 100 300 50] on a 400-byte source gives a 150-byte buffer holding bytes
  /// 0–99 followed by 300–349.
  /// </summary>
  private byte[] ReadByteRanges(PdfArray byteRange)
  {
    long sourceLength = this.sourceStream.Length;
    long length = 0;
    for (int index = 0; index < byteRange.Count / 2; ++index)
    {
      int start = (byteRange.GetElement(2 * index) as PdfNumber).GetIntValue();
      int count = (byteRange.GetElement(2 * index + 1) as PdfNumber).GetIntValue();
      // The sum is taken in long, so start plus count cannot overflow int. A negative value or a
      // range past the end of the source throws.
      if (start < 0 || count < 0 || (long) start + (long) count > sourceLength)
        throw new ArgumentOutOfRangeException("byteRange");
      length += (long) count;
      // The running total is also bounded by the source length, which limits the allocation below
      // to at most the source size.
      if (length > sourceLength)
        throw new ArgumentOutOfRangeException("byteRange");
    }
    byte[] buffer = new byte[length];
    int offset = 0;
    int index1 = 0;
    while (index1 < byteRange.Count / 2)
    {
      this.ReadSource(buffer, (byteRange.GetElement(2 * index1) as PdfNumber).GetIntValue(), offset, (byteRange.GetElement(2 * index1 + 1) as PdfNumber).GetIntValue());
      offset += (byteRange.GetElement(2 * index1 + 1) as PdfNumber).GetIntValue();
      ++index1;
    }
    return buffer;
  }

  /// <summary>
  /// Seeks to an absolute offset, reads, then restores the previous position, so other code reading
  /// sourceStream keeps its place. Returns the count reported by Stream.Read.
  /// </summary>
  private int ReadSource(byte[] buffer, int sourcePosition, int offset, int count)
  {
    long position = this.sourceStream.Position;
    this.sourceStream.Seek((long) sourcePosition, SeekOrigin.Begin);
    int num = this.sourceStream.Read(buffer, offset, count);
    this.sourceStream.Seek(position, SeekOrigin.Begin);
    return num;
  }

  /// <summary>
  /// Replaces any cached collection with an empty one. It makes sure the catalog has a names
  /// dictionary before setting the collection as its embedded files.
  /// </summary>
  public PdfAttachmentCollection CreateAttachments()
  {
    this.attachmentCollection = new PdfAttachmentCollection();
    this.Catalog.CreateNames();
    this.Catalog.GetNames().SetEmbeddedFiles(this.attachmentCollection);
    return this.attachmentCollection;
  }

  /// <summary>
  /// Replaces the cached collection with an empty one and points a catalog entry at it by indirect
  /// reference.
  /// </summary>
  public PdfBookmarkCollection CreateBookmarks()
  {
    this.bookmarkCollection = new PdfBookmarkCollection();
    this.Catalog.SetItem(PdfNamedAction.b("", 14), (PdfPrimitive) new PdfReference((IPdfWrapper) this.bookmarkCollection));
    return this.bookmarkCollection;
  }

  /// <summary>
  /// Takes the incremental path only when all of these hold: security is enabled exactly when the
  /// source was encrypted, an encrypted source's encryptor is unchanged, incremental update is on,
  /// and the header version still equals FileStructure.Version. In that case it writes the original
  /// bytes and then the new objects.
  /// </summary>
  public override void Save(Stream stream)
  {
    PdfCrossTable crossTable = null;
    PdfWriter writer = new PdfWriter(stream);
    try
    {
      this.PrepareSave();
      if (this.Security.Enabled == this.isEncrypted && (!this.isEncrypted || !this.Security.Encryptor.IsChanged()) && this.FileStructure.IncrementalUpdate && this.GetFileVersion(false) == this.FileStructure.Version)
      {
        this.CopySourceBytes(writer);
        this.WriteDocument(writer);
      }
      else
      {
        // Otherwise a fresh cross table over the same stream and encryption dictionary is swapped
        // in for a full write. The finally block restores the original table even if writing
        // throws.
        crossTable = this.CrossTable;
        this.SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
        this.CrossTable.SetDocument((PdfDocumentBase) this);
        try
        {
          this.WriteDocument(writer);
        }
        finally
        {
          this.SetCrossTable(crossTable);
        }
      }
    }
    finally
    {
      ((IDisposable) writer)?.Dispose();
    }
  }

  internal override void AddFields(
    PdfDocumentBase document,
    PdfPageBase page,
    List<PdfField> fields)
  {
    // A form is made sure to exist only when there is at least one field. Fields are then added to
    // the given page in list order.
    if (fields.Count > 0 && this.Form == null)
      this.EnsureFormWidget();
    for (int index = 0; index < fields.Count; ++index)
    {
      PdfField field = fields[index];
      this.Form.Fields.Add(field, page);
    }
  }

  internal override PdfPageBase ClonePage(
    PdfDocumentBase document,
    PdfPageBase page,
    List<PdfArray> destinations)
  {
    // Delegates to the page collection's Import and passes the destination arrays through
    // unchanged.
    return this.Pages.Import(document, page, destinations);
  }

  public override PdfDocumentInformation DocumentInformation
  {
    get
    {
      // Cached after the first read, and ReadDocumentInformation may already have filled it during
      // Load. Without an info dictionary in the trailer, the base class's default object is used.
      if (this.documentInfo == null)
      {
        PdfDictionary trailer = this.CrossTable.GetTrailer();
        PdfDictionary info = PdfCrossTable.Dereference(trailer.Get(PdfNamedAction.b("", 10))) as PdfDictionary;
        if (info == null)
          this.documentInfo = base.DocumentInformation;
        else
          this.documentInfo = new PdfDocumentInformation(info, this.Catalog);
      }
      return this.documentInfo;
    }
  }

  internal override PdfForm GetForm()
  {
    // Form yields null when the catalog has no form dictionary and Compressed is false. In that
    // case EnsureFormWidget creates the widget, so this returns a form in that case.
    if (!(this.Form is PdfFormWidget))
      this.EnsureFormWidget();
    return this.Form;
  }

  public override void Dispose()
  {
    // Runs full cleanup once and stops the finalizer from repeating it.
    this.DisposeCore(true);
    GC.SuppressFinalize((object) this);
  }

  void IDisposable.Dispose() => this.Dispose();

  private void DisposeCore(bool disposing)
  {
    // isDisposed turns repeated calls, including the finalizer, into no-ops.
    if (this.isDisposed)
      return;
    this.isDisposed = true;
    // Rendered pages are released only on an explicit dispose. The finalizer passes false because
    // it should not touch other managed objects.
    if (disposing && this.Pages.Count > 0)
    {
      for (int index = 0; index < this.Pages.Count; ++index)
      {
        PdfPageBase page = this.Pages[index];
        PdfRenderedPage renderedPage = page.RenderPage;
        if (renderedPage != null)
          renderedPage.Dispose();
      }
    }
    // sourceStream is closed only for documents marked isNewDocument, that is, those opened from a
    // path or a byte array. Cached members are cleared in every case.
    if (this.isNewDocument && this.sourceStream != null)
    {
      this.sourceStream.Close();
      this.sourceStream.Dispose();
    }
    this.sourceStream = (Stream) null;
    this.formWidget = (PdfFormWidget) null;
    this.MPages = (PdfPageCollection) null;
    this.bookmarkCollection = (PdfBookmarkCollection) null;
  }

  public override void Close(bool completely)
  {
    // Sections are dropped before the base close runs, and the document is disposed afterwards.
    // ReadEncryption calls this on a wrong password before it throws.
    this.m_sections = (PdfSectionCollection) null;
    base.Close(completely);
    this.Dispose();
  }

  /// <summary>
  /// Shallow copy: the clone shares the source stream, cross table, catalog and cached collections
  /// with this document. Disposing either one may close the shared source stream.
  /// </summary>
  public override object Clone() => this.MemberwiseClone();

  /// <summary>
  /// Rebuilds the page-label number array from scratch, first creating the dictionary in the
  /// catalog if it is missing. For each kid of the root pages node it appends the running start
  /// index and then that kid's page-number object. The start advances by the kid's own child count.
  /// Example: kids with 3 and 2 children give [0, n0, 3, n1].
  /// </summary>
  internal void RebuildPageTree()
  {
    PdfDictionary pageLabels = this.Catalog.Get(PdfNamedAction.b("", 18)) as PdfDictionary;
    if (pageLabels == null)
    {
      pageLabels = new PdfDictionary();
      this.Catalog.SetProperty(PdfNamedAction.b("", 18), (PdfPrimitive) pageLabels);
    }
    PdfArray numbers = new PdfArray();
    pageLabels.SetProperty(PdfNamedAction.b("", 18), (PdfPrimitive) numbers);
    PdfPrimitive pagesReference = this.Catalog.Get(PdfNamedAction.b("", 18));
    PdfDictionary pages = this.CrossTable.GetObject(pagesReference) as PdfDictionary;
    PdfArray kids = pages.Get(PdfNamedAction.b("", 18)) as PdfArray;
    int pageIndex = 0;
    for (int index = 0; index < kids.Count; ++index)
    {
      PdfPageNumber pageNumber = this.pageNumbers[index];
      // A slot with no assigned page number gets a default PdfPageNumber.
      if (pageNumber == null)
        pageNumber = new PdfPageNumber();
      numbers.Add((PdfPrimitive) new PdfNumber(pageIndex));
      PdfReference kidReference = kids.GetElement(index) as PdfReference;
      PdfDictionary kid = this.CrossTable.GetObject((PdfPrimitive) kidReference) as PdfDictionary;
      PdfArray kidPages = kid.Get(PdfNamedAction.b("", 18)) as PdfArray;
      pageIndex += kidPages.Count;
      numbers.Add(((IPdfWrapper) pageNumber).GetPrimitive());
    }
  }

  /// <summary>
  /// Set once in Load from the result of ReadEncryption.
  /// </summary>
  internal override bool Encrypted => this.isEncrypted;

  private void Load(Stream stream)
  {
    // The stream must be readable and seekable, because the cross table and the header parser seek
    // in it.
    if (!stream.CanRead || !stream.CanSeek)
      throw new ArgumentException(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
    this.sourceStream = stream;
    // Order matters. The cross table must exist before encryption is read. Encryption must be set
    // up before the catalog is read, so that objects can be decrypted. The catalog must exist
    // before document information, which consults its metadata.
    PdfTrailer pdfTrailer = new PdfTrailer();
    this.SetTrailer(pdfTrailer);
    this.m_sections = new PdfSectionCollection((PdfDocumentBase) this);
    PdfCrossTable crossTable = new PdfCrossTable(stream);
    crossTable.SetDocument((PdfDocumentBase) this);
    this.SetCrossTable(crossTable);
    this.isEncrypted = this.ReadEncryption();
    this.SetCatalog(this.ReadCatalog());
    this.ReadDocumentInformation();
    this.ReadVersion();
    this.ReadTaggedInfo();
  }

  private void ReadTaggedInfo()
  {
    // Copies a boolean from a dictionary in the catalog into FileStructure.TaggedPdf. If the
    // dictionary or key is absent, the flag is left as it was.
    PdfDictionary markInfo = this.CrossTable.GetDocumentCatalog().Get(PdfNamedAction.b("", 19)) as PdfDictionary;
    if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 19)))
    {
      PdfBoolean primitive = markInfo.Get(PdfNamedAction.b("", 19)) as PdfBoolean;
      this.FileStructure.TaggedPdf = primitive.GetValue();
    }
  }

  private void ReadVersion()
  {
    // Passing true lets a version-index-2 header switch off incremental update during load.
    this.FileStructure.Version = this.GetFileVersion(true);
  }

  private PdfVersion GetFileVersion(bool updateStructure)
  {
    // Parses the header. The first token must start with the expected prefix, and the second token
    // is looked up in versionTable. Any miss returns the Version1_5 default. Save calls this with
    // false, so its comparison has no side effects.
    PdfVersion version = PdfVersion.Version1_5;
    PdfParser parser = new PdfParser(this.sourceStream);
    parser.Seek(0L);
    string pdfVerStr = parser.ReadNextToken();
    if (!pdfVerStr.StartsWith(PdfNamedAction.b("", 1)))
      return version;
    pdfVerStr = parser.ReadNextToken();
    if (pdfVerStr == null)
      return version;
    // The table is filled once with eight entries. Index i maps to version 1.i in the switch
    // below.
    if (PdfFileDocument.versionTable == null)
    {
      Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
      dictionary.Add(PdfNamedAction.b("", 1), 0);
      dictionary.Add(PdfNamedAction.b("", 1), 1);
      dictionary.Add(PdfNamedAction.b("", 1), 2);
      dictionary.Add(PdfNamedAction.b("", 1), 3);
      dictionary.Add(PdfNamedAction.b("", 1), 4);
      dictionary.Add(PdfNamedAction.b("", 1), 5);
      dictionary.Add(PdfNamedAction.b("", 1), 6);
      dictionary.Add(PdfNamedAction.b("", 1), 7);
      PdfFileDocument.versionTable = dictionary;
    }
    int pdfVerInd;
    if (!PdfFileDocument.versionTable.TryGetValue(pdfVerStr, out pdfVerInd))
      return version;
    switch (pdfVerInd)
    {
      case 0:
        version = PdfVersion.Version1_0;
        break;
      case 1:
        version = PdfVersion.Version1_1;
        break;
      case 2:
        version = PdfVersion.Version1_2;
        // Index 2 is the one version that turns off incremental saving, and only when
        // updateStructure is set.
        if (updateStructure)
          this.FileStructure.IncrementalUpdate = false;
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

  private PdfCatalog ReadCatalog()
  {
    // Wraps the raw catalog dictionary. Re-registering the reference makes objects that point at
    // the raw dictionary resolve to the wrapper. The Loaded flag is then decided from its entries.
    PdfCatalog catalog = new PdfCatalog(this, this.CrossTable.GetDocumentCatalog());
    PdfObjects.ReregisterReference((PdfPrimitive) this.CrossTable.GetDocumentCatalog(), (PdfPrimitive) catalog);
    this.UpdateLoadedState(catalog);
    return catalog;
  }

  private void UpdateLoadedState(PdfDictionary catalog)
  {
    // Sets Loaded when a catalog entry, held either directly or by reference, contains either of
    // two keys.
    if (catalog.ContainsKey(PdfNamedAction.b("", 3)))
    {
      if (catalog.Get(PdfNamedAction.b("", 3)) is PdfReference)
      {
        PdfDictionary dictionary = (catalog.Get(PdfNamedAction.b("", 3)) as PdfReference).GetObject() as PdfDictionary;
        if (dictionary != null && (dictionary.ContainsKey(PdfNamedAction.b("", 3)) || dictionary.ContainsKey(PdfNamedAction.b("", 3))))
          this.Loaded = true;
      }
      else if (catalog.Get(PdfNamedAction.b("", 3)) is PdfDictionary)
      {
        PdfDictionary dictionary = catalog.Get(PdfNamedAction.b("", 3)) as PdfDictionary;
        if (dictionary.ContainsKey(PdfNamedAction.b("", 3)) || dictionary.ContainsKey(PdfNamedAction.b("", 3)))
          this.Loaded = true;
      }
    }
    // The second check runs only while Loaded is still false and the catalog has the entry.
    if (this.Loaded || !catalog.ContainsKey(PdfNamedAction.b("", 3)))
      return;
    if (catalog.Get(PdfNamedAction.b("", 3)) is PdfReference)
    {
      PdfDictionary dictionary = (catalog.Get(PdfNamedAction.b("", 3)) as PdfReference).GetObject() as PdfDictionary;
      if (dictionary != null && (dictionary.ContainsKey(PdfNamedAction.b("", 3)) || dictionary.ContainsKey(PdfNamedAction.b("", 3))))
        this.Loaded = true;
    }
    else if (catalog.Get(PdfNamedAction.b("", 3)) is PdfDictionary)
    {
      PdfDictionary dictionary = catalog.Get(PdfNamedAction.b("", 3)) as PdfDictionary;
      if (dictionary.ContainsKey(PdfNamedAction.b("", 3)) || dictionary.ContainsKey(PdfNamedAction.b("", 3)))
        this.Loaded = true;
    }
  }

  private void ReadDocumentInformation()
  {
    PdfDictionary info = null;
    // The trailer's info entry is resolved whether it is a reference or a direct object. A direct
    // object is wrapped in a PdfReference so that Dereference handles both forms.
    PdfPrimitive infoEntry = this.CrossTable.GetTrailer().Get(PdfNamedAction.b("", 2));
    if (infoEntry != null)
    {
      if (infoEntry is PdfReference)
        info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
      else
        info = PdfCrossTable.Dereference((PdfPrimitive) new PdfReference(infoEntry)) as PdfDictionary;
    }
    // For encrypted files with XMP metadata, each info entry that already exists is overwritten
    // when the matching XMP value is non-empty and differs. The values are producer, first
    // creator, title, creator tool, and creation and modification dates.
    if (info != null && this.isEncrypted && this.Catalog.GetMetadata() != null)
    {
      XmpMetadata xmpMetadata = this.Catalog.GetMetadata();
      if (info.ContainsKey(PdfNamedAction.b("", 2)) && xmpMetadata.PDFSchema != null && xmpMetadata.PDFSchema.GetProducer() != string.Empty && xmpMetadata.PDFSchema.GetProducer() != (info.Get(PdfNamedAction.b("", 2)) as PdfStringValue).GetValue())
        info.SetProperty(PdfNamedAction.b("", 2), (PdfPrimitive) new PdfStringValue(xmpMetadata.PDFSchema.GetProducer()));
      // Only the first creator item is compared and copied.
      if (info.ContainsKey(PdfNamedAction.b("", 2)) && xmpMetadata.DublinCoreSchema.GetCreator().GetItems() != null && xmpMetadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty && xmpMetadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.Get(PdfNamedAction.b("", 2)) as PdfStringValue).GetValue())
        info.SetProperty(PdfNamedAction.b("", 2), (PdfPrimitive) new PdfStringValue(xmpMetadata.DublinCoreSchema.GetCreator().GetItems()[0]));
      if (info.ContainsKey(PdfNamedAction.b("", 2)) && xmpMetadata.DublinCoreSchema != null && xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty && xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.Get(PdfNamedAction.b("", 2)) as PdfStringValue).GetValue())
        info.SetProperty(PdfNamedAction.b("", 2), (PdfPrimitive) new PdfStringValue(xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText()));
      if (info.ContainsKey(PdfNamedAction.b("", 2)) && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.GetCreatorTool() != string.Empty && xmpMetadata.BasicSchema.GetCreatorTool() != (info.Get(PdfNamedAction.b("", 2)) as PdfStringValue).GetValue())
        info.SetProperty(PdfNamedAction.b("", 2), (PdfPrimitive) new PdfStringValue(xmpMetadata.BasicSchema.GetCreatorTool()));
      if (info.ContainsKey(PdfNamedAction.b("", 2)) && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.GetCreateDate().ToString() != string.Empty && xmpMetadata.BasicSchema.GetCreateDate().ToString() != (info.Get(PdfNamedAction.b("", 2)) as PdfStringValue).GetValue())
      {
        DateTime createDate = xmpMetadata.BasicSchema.GetCreateDate();
        // Dates are written as strings using a format string taken from PdfNamedAction.b.
        info.SetProperty(PdfNamedAction.b("", 2), (PdfPrimitive) new PdfStringValue(createDate.ToString(PdfNamedAction.b("", 2))));
      }
      if (info.ContainsKey(PdfNamedAction.b("", 2)) && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.GetModifyDate().ToString() != string.Empty && xmpMetadata.BasicSchema.GetModifyDate().ToString() != (info.Get(PdfNamedAction.b("", 2)) as PdfStringValue).GetValue())
      {
        DateTime modifyDate = xmpMetadata.BasicSchema.GetModifyDate();
        info.SetProperty(PdfNamedAction.b("", 2), (PdfPrimitive) new PdfStringValue(modifyDate.ToString(PdfNamedAction.b("", 2))));
      }
    }
    if (info != null)
    {
      // The wrapper replaces the raw info dictionary in the reference registry, so later lookups
      // reach the wrapper.
      this.documentInfo = new PdfDocumentInformation(info, this.Catalog);
      PdfObjects.ReregisterReference((PdfPrimitive) info, ((IPdfWrapper) this.documentInfo).GetPrimitive());
    }
  }

  private bool ReadEncryption()
  {
    bool flag = false;
    PdfDictionary trailer = this.CrossTable.GetTrailer();
    PdfDictionary encryptionDictionary = this.CrossTable.GetEncryptionDictionary();
    // Unencrypted files return false and change no state.
    if (encryptionDictionary != null)
    {
      // A missing password is treated as empty, so files encrypted without a user password still
      // open.
      if (this.password == null)
        this.password = string.Empty;
      // The trailer must have an ID entry. Its first element takes part in the password check.
      PdfPrimitive id = trailer.Get(PdfNamedAction.b("", 14));
      if (id == null)
        throw new PdfDocumentException(PdfNamedAction.b("", 14));
      PdfArray idArray = id as PdfArray;
      PdfStringValue firstId = idArray.GetElement(0) as PdfStringValue;
      flag = true;
      PdfEncryptor encryptor = new PdfEncryptor();
      // The optional boolean is applied before ReadFromDictionary reads the rest of the
      // dictionary.
      if (encryptionDictionary.ContainsKey(PdfNamedAction.b("", 14)))
        encryptor.SetEncryptMetadata((encryptionDictionary.Get(PdfNamedAction.b("", 14)) as PdfBoolean).GetValue());
      encryptor.ReadFromDictionary(encryptionDictionary);
      // A failed check closes the document before throwing, so no partly loaded state remains
      // usable.
      if (!encryptor.CheckPassword(this.password, firstId))
      {
        this.Close(true);
        throw new PdfDocumentException(PdfNamedAction.b("", 14));
      }
      // The encryption dictionary is marked as not encrypted itself. The encryptor is installed
      // both in a new PdfSecurity and in the cross table, so later object reads decrypt.
      encryptionDictionary.SetEncrypted(false);
      PdfSecurity pdfSecurity = new PdfSecurity();
      pdfSecurity.Encryptor = encryptor;
      this.SetSecurity(pdfSecurity);
      this.CrossTable.SetEncryptor(encryptor);
    }
    return flag;
  }

  private PdfDictionary GetFormDictionary()
  {
    PdfCatalog catalog = this.Catalog;
    // Dereferences the catalog's form entry and reads its fields array. When the catalog has the
    // checked entry and no fields were found, the dictionary is read from the catalog again.
    PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.b("", 12))) as PdfDictionary;
    PdfArray fields = new PdfArray();
    if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.b("", 12)))
      fields = formDictionary.Get(PdfNamedAction.b("", 12)) as PdfArray;
    if (catalog.ContainsKey(PdfNamedAction.b("", 12)) && fields.Count == 0)
      formDictionary = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.b("", 12))) as PdfDictionary;
    return formDictionary;
  }

  private PdfDictionary GetAttachmentsDictionary()
  {
    PdfDictionary attachments = PdfCrossTable.Dereference(this.Catalog.Get(PdfNamedAction.b("", 9))) as PdfDictionary;
    return attachments;
  }

  private void WriteDocument(PdfWriter writer)
  {
    writer.SetDocument((PdfDocumentBase) this);
    // Page labels are rebuilt only after a PageNumber assignment. The cross table then writes the
    // objects, and an object writer over the same writer is stored on the document.
    if (this.pageNumbersChanged)
      this.RebuildPageTree();
    this.CrossTable.Save(writer);
    PdfObjectWriter objectWriter = new PdfObjectWriter(writer);
    this.SetWriter(objectWriter);
  }

  private void CopySourceBytes(PdfWriter writer)
  {
    // Copies the whole source into the output, so that appended objects follow the original bytes.
    // The length is cast to int for the read.
    long length = this.sourceStream.Length;
    byte[] rgbData = new byte[length];
    this.sourceStream.Position = 0L;
    this.sourceStream.Read(rgbData, 0, (int) length);
    writer.Write(rgbData);
  }

  private Stream TrimStream(Stream stream)
  {
    // Reads the whole input from the start and returns a new MemoryStream without the trailing
    // zero bytes. Example: [37, 80, 0, 0] becomes [37, 80]. The returned stream is left positioned
    // at its end.
    byte[] buffer = new byte[stream.Length];
    stream.Position = 0L;
    stream.Read(buffer, 0, buffer.Length);
    int index;
    for (index = buffer.Length - 1; buffer[index] == (byte) 0; --index)
      ;
    byte[] sourceArray = new byte[index + 1];
    Array.Copy((Array) buffer, (Array) sourceArray, index + 1);
    MemoryStream destination = new MemoryStream();
    destination.Write(sourceArray, 0, sourceArray.Length);
    return (Stream) destination;
  }
}
