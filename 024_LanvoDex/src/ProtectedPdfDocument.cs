/// <summary>
/// Opens an existing PDF from a path, a byte array or a seekable stream, authenticates it when the
/// trailer carries an encryption dictionary, and exposes its form, bookmarks, attachments,
/// metadata, conformance and signatures. Load sets trailer, cross table, security, catalog,
/// document information and version in that order, and the lazy properties build their wrappers
/// from that catalog on first access and register them back on it. Save either rewrites the whole
/// document through a temporary cross table or appends an incremental update after a copy of the
/// source bytes. Signature checks read the byte ranges named in a signature dictionary straight
/// from the source stream. Release closes the source stream only when this instance opened it.
/// </summary>
internal class ProtectedPdfDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
  /// <summary>
  /// Shared, lazily built map from the header version token to an index 0 to 7, which ReadVersion
  /// switches on; it is filled on the first call and reused by all instances.
  /// </summary>
  private static System.Collections.Generic.Dictionary<string, int> versionNames;

  /// <summary>
  /// Password passed to ReadSecurity; it must be set before Load runs, and a null value is treated
  /// as an empty password.
  /// </summary>
  private string documentPassword;
  /// <summary>
  /// Stream the document was parsed from; signature byte ranges, version sniffing, CopyOriginal and
  /// SaveToSource all read or write it directly.
  /// </summary>
  private System.IO.Stream sourceStream;
  /// <summary>
  /// Result of ReadSecurity, compared with Security.Enabled in Save to decide whether a full
  /// rewrite is needed.
  /// </summary>
  private bool isEncrypted;
  private LanvoDex.Widget.PdfFormWidget form;
  private LanvoDex.Bookmarks.PdfBookmarkCollection bookmarks;
  /// <summary>
  /// True only when this instance created the stream (path or byte-array constructors), so Release
  /// closes it; caller-supplied streams stay open.
  /// </summary>
  private bool ownsStream;
  /// <summary>
  /// Guards Release so a second Dispose or the finalizer after Dispose does nothing.
  /// </summary>
  private bool disposed;
  private LanvoDex.PdfDocumentInformation documentInformation;
  /// <summary>
  /// Target of the throwaway Save at the start of SaveToSource.
  /// </summary>
  private System.IO.MemoryStream saveBuffer;
  private LanvoDex.Graphics.PdfColorSpace colorSpace;
  private LanvoDex.Attachments.PdfAttachmentCollection attachments;
  private string openPassword;
  private LanvoDex.PdfPageNumber pageNumber;
  private LanvoDex.PdfPageNumberCollection pageNumbers;
  /// <summary>
  /// Set by the PageNumber setter; WriteDocument writes page labels only while it is true.
  /// </summary>
  private bool pageNumbersChanged;
  /// <summary>
  /// Set during Load by ReadCatalogFlags when the catalog entry it checks holds either of the keys
  /// it looks for.
  /// </summary>
  private bool hasExtendedFeatures;
  /// <summary>
  /// Path used by SaveToSource to copy the updated bytes back to disk; only the path constructors
  /// set it.
  /// </summary>
  private string fileName;
  /// <summary>
  /// Cached result of the Conformance getter; any value other than None is returned without
  /// rescanning the document.
  /// </summary>
  private LanvoDex.PdfConformanceLevel conformance;

  internal bool HasExtendedFeatures
  {
    get { return hasExtendedFeatures; }
    set { hasExtendedFeatures = value; }
  }

  public override LanvoDex.PdfPageNumber PageNumber
  {
    get { return pageNumber; }
    set
    {
      // The collection is created on the first assignment; each assignment appends, so repeated
      // sets add one label per call.
      if (pageNumbers == null) pageNumbers = new LanvoDex.PdfPageNumberCollection();
      // Marks labels dirty so the next WriteDocument calls WritePageLabels, which reads this
      // collection.
      pageNumbersChanged = true;
      pageNumbers.Add(value);
    }
  }

  internal string OpenPassword
  {
    get { return openPassword; }
    set { openPassword = value; }
  }

  public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
  {
    get
    {
      // Built once, and only when the catalog has a names dictionary; otherwise the getter returns
      // null and CreateAttachments must be used to add one.
      if (attachments == null)
      {
        var names = GetNamesDictionary();
        if (names != null)
        {
          attachments = new LanvoDex.Attachments.PdfAttachmentCollection(names, CrossTable);
          // Registers the collection on the catalog so it is written out with the document.
          Catalog.SetAttachments(attachments);
        }
      }

      return attachments;
    }
  }

  public override LanvoDex.Graphics.PdfColorSpace ColorSpace
  {
    get
    {
      // Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB.
      if (colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB
        || colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK
        || colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale)
        return colorSpace;
      return LanvoDex.Graphics.PdfColorSpace.RGB;
    }
    set
    {
      if (value == LanvoDex.Graphics.PdfColorSpace.RGB
        || value == LanvoDex.Graphics.PdfColorSpace.CMYK
        || value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
        colorSpace = value;
      else colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
    }
  }

  public override LanvoDex.Fields.PdfForm Form
  {
    get
    {
      // Lazy and cached; returns null when the catalog has no form dictionary, so callers that
      // need a form use GetForm or CreateForm.
      if (form == null)
      {
        var acroForm = GetAcroFormDictionary();
        if (acroForm != null)
        {
          form = new LanvoDex.Widget.PdfFormWidget(acroForm, CrossTable);
          // The form is registered on the catalog before widgets are loaded.
          Catalog.SetForm(form);
          // Unless the global SkipWidgetLoading flag is set, every page that is a PdfPageWidget
          // loads its widgets now, so field widgets are attached to their pages right after the
          // form is first read.
          if (!LanvoDex.PdfPageBase.SkipWidgetLoading)
          {
            // The document is taken from the form's cross table rather than from this instance.
            var document = form.CrossTable.GetDocument() as ProtectedPdfDocument;
            for (int i = 0; i < document.Pages.Count; i++)
            {
              if (document.Pages[i] is LanvoDex.PdfPageWidget) (document.Pages[i] as LanvoDex.PdfPageWidget).LoadWidgets();
            }
          }
        }
      }

      return form;
    }
  }

  public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
  {
    get
    {
      // Loads the existing tree from the catalog entry only once; the null check on bookmarks
      // keeps a later call from reloading over edits.
      if (Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1)) && bookmarks == null)
      {
        var outlines = PdfCrossTable.Dereference(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1))) as PdfDictionary;
        bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
        bookmarks.Load();
      }

      // With no such catalog entry, an empty collection is created and registered on the catalog
      // through CreateBookmarks, so the getter never returns null.
      if (bookmarks == null) bookmarks = CreateBookmarks();
      return bookmarks;
    }
  }

  public override LanvoDex.PdfConformanceLevel Conformance
  {
    get
    {
      // A level set through the setter or found earlier is returned without rescanning; None
      // triggers a fresh scan each time.
      if (conformance != LanvoDex.PdfConformanceLevel.None) return conformance;
      var outputIntents = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)) as PdfArray;
      // First pass: each output-intent dictionary is checked by its subtype name, and
      // non-dictionary elements are skipped.
      if (outputIntents != null)
      {
        for (int i = 0; i < outputIntents.GetCount(); i++)
        {
          var intent = outputIntents.GetElement(i) as PdfDictionary;
          if (intent == null) continue;
          var subtype = intent.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)) as PdfName;
          if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 10))
          {
            conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
            break;
          }

          // The second match also requires a specific entry in the document information dictionary
          // with a specific string value before choosing PDF/X-1a:2001.
          if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)
            && DocumentInformation.Dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)))
          {
            var entry = DocumentInformation.Dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)) as PdfString;
            if (entry.GetValue() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 10))
            {
              conformance = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
              break;
            }
          }
        }
      }

      // When the output-intents array exists and did not give A1B, its result (possibly None) is
      // final; an A1B result from it still goes through the XMP scan below, which resets
      // conformance to None when that scan finds no match.
      if (outputIntents != null && conformance != LanvoDex.PdfConformanceLevel.Pdf_A1B) return conformance;

      string partName = LanvoDex.Actions.PdfNamedAction.DecryptString("", 10);
      string conformanceName = LanvoDex.Actions.PdfNamedAction.DecryptString("", 10);
      System.Xml.XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
      bool found = false;
      // Second pass walks the XMP root two levels deep, matching either two attributes on a node
      // or two child elements with the given names and values.
      foreach (System.Xml.XmlNode node in xmpmeta.ChildNodes)
      {
        foreach (System.Xml.XmlNode child in node.ChildNodes)
        {
          System.Xml.XmlAttribute partAttribute = child.Attributes[partName];
          System.Xml.XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
          if (partAttribute != null && conformanceAttribute != null
            && partAttribute.Value == LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)
            && conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.DecryptString("", 10))
          {
            conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
            found = true;
            break;
          }

          if (child.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10))
            && child[partName].InnerText == LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)
            && child[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.DecryptString("", 10))
          {
            conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
            found = true;
            break;
          }
        }

        if (found) break;
      }

      // Nothing matched in XMP, so the cached level is cleared back to None.
      if (!found) conformance = LanvoDex.PdfConformanceLevel.None;
      return conformance;
    }
    set
    {
      conformance = value;
    }
  }

  /// <summary>
  /// OpenFile runs before the chained stream constructor, so the stream is already loaded (with
  /// trailing zero bytes trimmed) when ownsStream and fileName are set here.
  /// </summary>
  public ProtectedPdfDocument(string filePath)
        : this(OpenFile(filePath))
  {
    ownsStream = true;
    fileName = filePath;
  }

  /// <summary>
  /// The password goes to the stream constructor, which stores it for ReadSecurity; OpenPassword is
  /// only recorded afterwards.
  /// </summary>
  public ProtectedPdfDocument(string filePath, string password)
        : this(OpenFile(filePath), password)
  {
    ownsStream = true;
    OpenPassword = password;
    fileName = filePath;
  }

  /// <summary>
  /// The byte array is wrapped in a MemoryStream, which the stream constructor then replaces with a
  /// trimmed copy and disposes.
  /// </summary>
  public ProtectedPdfDocument(byte[] data)
        : this(CreateStream(data))
  {
    ownsStream = true;
  }

  public ProtectedPdfDocument(byte[] data, string password)
        : this(CreateStream(data), password)
  {
    OpenPassword = password;
    ownsStream = true;
  }

  /// <summary>
  /// Copies the whole stream into a new MemoryStream without trailing zero bytes and disposes the
  /// caller's stream; this instance then parses the copy.
  /// </summary>
  public ProtectedPdfDocument(System.IO.Stream stream)
  {
    saveBuffer = new System.IO.MemoryStream();
    if (stream == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
    var trimmed = TrimTrailingZeros(stream);
    Load(trimmed);
  }

  /// <summary>
  /// Unlike the single-argument constructor, this one loads the caller's stream as is, with no
  /// trimming, after storing the password that ReadSecurity will use.
  /// </summary>
  public ProtectedPdfDocument(System.IO.Stream stream, string password)
  {
    saveBuffer = new System.IO.MemoryStream();
    if (stream == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
    if (password == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
    documentPassword = password;
    Load(stream);
  }

  /// <summary>
  /// Finalizer path: Release(false) skips the page render contexts but still closes an owned
  /// stream.
  /// </summary>
  ~ProtectedPdfDocument()
  {
    Release(false);
  }

  /// <summary>
  /// Opens the file for read-write with other readers allowed, so SaveToSource can write back
  /// later; a read-only file, or an IOException such as the file being open elsewhere, falls back
  /// to a read-only stream.
  /// </summary>
  private static System.IO.Stream OpenFile(string filePath)
  {
    if (filePath == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
    if (!System.IO.File.Exists(filePath)) throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18), LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
    var fileInfo = new System.IO.FileInfo(filePath);
    var readOnly = ((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) != 0);
    if (readOnly) return fileInfo.OpenRead();
    try
    {
      return fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
    }
    catch (System.IO.IOException)
    {
      return fileInfo.OpenRead();
    }
  }

  /// <summary>
  /// A null array is rejected before the stream is built.
  /// </summary>
  private static System.IO.Stream CreateStream(byte[] data)
  {
    if (data == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    var memoryStream = new System.IO.MemoryStream(data);
    return memoryStream;
  }

  /// <summary>
  /// Writes the current state back into the source stream and, when opened from a path, copies that
  /// stream's full contents over the file.
  /// </summary>
  public void SaveToSource()
  {
    // A complete save into the private buffer runs first, before the source stream's writability
    // is checked.
    Save(saveBuffer);
    if (!sourceStream.CanWrite) throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));

    using (var writer = new PdfWriter(sourceStream))
    {
      // Incremental mode appends the update after the existing bytes; otherwise the document is
      // saved again over the stream from position zero.
      if (FileStructure.IncrementalUpdate)
      {
        writer.SetPosition(writer.GetLength());
        WriteDocument(writer);
      }
      else
      {
        writer.SetPosition(0L);
        Save(sourceStream);
      }

      if (!string.IsNullOrEmpty(fileName))
      {
        using (var file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Write))
        {
          // The length is cast to int, so the copy to disk reads the whole stream in one buffer.
          int length = (int)sourceStream.Length;
          sourceStream.Position = 0L;
          var data = new byte[length];
          sourceStream.Read(data, 0, length);
          file.Write(data, 0, length);
          file.Flush();
        }
      }
    }
  }

  /// <summary>
  /// Creates and registers an empty form only if none is cached; it does not consult the catalog,
  /// so calling it before reading Form replaces any existing form dictionary reference in the
  /// catalog.
  /// </summary>
  public void CreateForm()
  {
    if (form == null)
    {
      form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
      Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), new PdfReference(form));
      Catalog.SetForm(form);
    }
  }

  /// <summary>
  /// Finds the signature field by name, reads the bytes named by its byte range and verifies the
  /// signature dictionary against them; any failure inside the verification block surfaces as an
  /// ArgumentException naming the signature.
  /// </summary>
  internal override bool VerifySignature(string signatureName)
  {
    if (signatureName == null || signatureName == "") throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
    var formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
    // A form with no fields is reported separately from a missing field name.
    if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
      throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
    var field = FindSignatureField(formWidget, signatureName);
    if (field == null) throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0), signatureName));
    var fieldDictionary = field.Dictionary;
    try
    {
      PdfDictionary signature;
      // The signature value may be stored as an indirect reference or as a direct dictionary; both
      // forms are handled.
      if (fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) is PdfReference)
        signature = (fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) as PdfReference).GetObject() as PdfDictionary;
      else signature = fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) as PdfDictionary;
      var byteRange = signature.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) as PdfArray;
      // A second key is tried when the first does not give an array.
      if (byteRange == null) byteRange = signature.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) as PdfArray;
      var signedBytes = GetSignedBytes(byteRange);
      // When the field that follows in the list has a name entry different from signatureName, the
      // byte range is taken from that field's dictionary instead and those bytes are verified
      // against this signature.
      var nextField = FindNextSignatureField(formWidget, signatureName);
      var nextDictionary = nextField.Dictionary;
      if (nextDictionary != null
        && nextDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) != null
        && (nextDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) as PdfString).GetValue() != signatureName)
      {
        byteRange = nextDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) as PdfArray;
        if (byteRange == null) byteRange = nextDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) as PdfArray;
        var nextSignedBytes = GetSignedBytes(byteRange);
        return SignatureVerifier.Create(signature).Verify(nextSignedBytes);
      }

      return SignatureVerifier.Create(signature).Verify(signedBytes);
    }
    catch
    {
      throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0), signatureName));
    }
  }

  /// <summary>
  /// Linear scan returning the first signature field whose name entry equals signatureName, or
  /// null; non-signature fields and fields without a name entry are skipped.
  /// </summary>
  private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget formWidget, string signatureName)
  {
    for (var i = 0; i < formWidget.FieldsWidget.Count; i++)
    {
      var field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
      if (field != null)
      {
        var fieldDictionary = field.Dictionary;
        if (fieldDictionary != null && fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)) != null)
        {
          if ((fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)) as PdfString).GetValue() == signatureName) return field;
        }
      }
    }

    return null;
  }

  /// <summary>
  /// On a match, returns the entry after it cast to a signature field, which is null if that entry
  /// is another field type; a match at the last position returns the match itself.
  /// </summary>
  private LanvoDex.Widget.PdfSignatureFieldWidget FindNextSignatureField(LanvoDex.Widget.PdfFormWidget formWidget, string signatureName)
  {
    LanvoDex.Widget.PdfSignatureFieldWidget field = null;
    for (var i = 0; i < formWidget.FieldsWidget.Count; i++)
    {
      field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
      if (field != null)
      {
        var fieldDictionary = field.Dictionary;
        if (fieldDictionary != null && fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) != null)
        {
          if ((fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) as PdfString).GetValue() == signatureName)
          {
            if (i != formWidget.FieldsWidget.Count - 1) return formWidget.FieldsWidget[i + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            return field;
          }
        }
      }
    }

    // With no match, the value of field from the last iteration is returned, which is the last
    // entry cast to a signature field or null.
    return field;
  }

  /// <summary>
  /// Uses the same name lookup as FindSignatureField and returns the certificate bytes from the
  /// first matching field's signature dictionary, or null when no field matches.
  /// </summary>
  internal byte[] GetSignatureCertificate(string signatureName)
  {
    if (signatureName == null || signatureName == "") throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    var formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
    if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
      throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
    {
      var field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
      if (field == null) continue;
      var fieldDictionary = field.Dictionary;
      if (fieldDictionary == null || fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) == null) continue;
      if ((fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) as PdfString).GetValue() != signatureName) continue;
      try
      {
        PdfDictionary signature;
        if (fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) is PdfReference)
          signature = (fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) as PdfReference).GetObject() as PdfDictionary;
        else signature = fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) as PdfDictionary;
        return SignatureVerifier.Create(signature).GetCertificate();
      }
      catch
      {
        throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), signatureName));
      }
    }

    return null;
  }

  /// <summary>
  /// Same lookup as GetSignatureCertificate but returns the raw bytes of a string entry of the
  /// signature dictionary; a failed cast or lookup becomes an ArgumentException.
  /// </summary>
  internal byte[] GetSignatureContents(string signatureName)
  {
    if (signatureName == null || signatureName == "") throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
    var formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
    if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
      throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
    for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
    {
      var field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
      if (field == null) continue;
      var fieldDictionary = field.Dictionary;
      if (fieldDictionary == null || fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) == null) continue;
      if ((fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) as PdfString).GetValue() != signatureName) continue;
      try
      {
        PdfDictionary signature;
        if (fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) is PdfReference)
          signature = (fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) as PdfReference).GetObject() as PdfDictionary;
        else signature = fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) as PdfDictionary;
        return (signature.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) as PdfString).GetBytes();
      }
      catch
      {
        throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18), signatureName));
      }
    }

    return null;
  }

  /// <summary>
  /// Byte-range arrays are read as start and length pairs; for example 0, 100, 200, 50 gives a
  /// 150-byte buffer with bytes 0 to 99 and then 200 to 249, and needs a stream at least 250 bytes
  /// long.
  /// </summary>
  private byte[] GetSignedBytes(PdfArray byteRange)
  {
    long streamLength = sourceStream.Length;
    long total = 0;
    // All pairs are validated before any allocation, so a negative value, a range past the end of
    // the stream or a summed length larger than the stream throws instead of allocating.
    for (int i = 0; i < byteRange.GetCount() / 2; i++)
    {
      int start = (byteRange.GetElement(2 * i) as PdfNumber).GetIntValue();
      int length = (byteRange.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
      if (start < 0 || length < 0 || (long)start + length > streamLength)
        throw new LanvoDex.Exceptions.PdfException("Invalid signature byte range.");
      total += length;
      if (total > streamLength) throw new LanvoDex.Exceptions.PdfException("Invalid signature byte range.");
    }

    var buffer = new byte[total];
    int offset = 0;
    // Second pass copies each range into the buffer back to back at the running offset.
    for (int i = 0; i < byteRange.GetCount() / 2; i++)
    {
      int length = (byteRange.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
      ReadAt(buffer, (byteRange.GetElement(2 * i) as PdfNumber).GetIntValue(), offset, length);
      offset += length;
    }

    return buffer;
  }

  /// <summary>
  /// Restores the stream position after the read, so this direct access does not move the position
  /// other readers of sourceStream rely on.
  /// </summary>
  private int ReadAt(byte[] buffer, int position, int offset, int count)
  {
    var savedPosition = sourceStream.Position;
    sourceStream.Seek(position, System.IO.SeekOrigin.Begin);
    var read = sourceStream.Read(buffer, offset, count);
    sourceStream.Seek(savedPosition, System.IO.SeekOrigin.Begin);
    return read;
  }

  /// <summary>
  /// Replaces any cached attachments with an empty collection and makes sure the catalog has a
  /// names dictionary to hold it.
  /// </summary>
  public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
  {
    attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
    Catalog.CreateNames();
    Catalog.GetNames().SetEmbeddedFiles(attachments);
    return attachments;
  }

  /// <summary>
  /// Always creates a fresh collection and points the catalog at it, dropping any previously loaded
  /// tree.
  /// </summary>
  public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
  {
    bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
    Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), new PdfReference(bookmarks));
    return bookmarks;
  }

  /// <summary>
  /// OnSaving runs first; then the document is written in full or appended incrementally depending
  /// on four conditions.
  /// </summary>
  public override void Save(System.IO.Stream stream)
  {
    PdfCrossTable originalCrossTable = null;
    var writer = new PdfWriter(stream);
    try
    {
      OnSaving();
      // A full rewrite is needed when encryption was switched on or off, the encryptor changed,
      // incremental update is off, or the header version differs from FileStructure.Version.
      if (Security.Enabled != isEncrypted
        || (isEncrypted && Security.Encryptor.IsChanged())
        || !FileStructure.IncrementalUpdate
        || ReadVersion(false) != FileStructure.Version)
      {
        // The rewrite uses a fresh cross table over the same source stream and encryption
        // dictionary, and the finally block restores the original one even when writing throws.
        originalCrossTable = CrossTable;
        base.SetCrossTable(new PdfCrossTable(originalCrossTable.GetStream(), originalCrossTable.GetEncryptionDictionary()));
        CrossTable.SetDocument(this);
        try
        {
          WriteDocument(writer);
        }
        finally
        {
          base.SetCrossTable(originalCrossTable);
        }
      }
      else
      {
        // Incremental path: the original bytes are copied first and the update is appended after
        // them.
        CopyOriginal(writer);
        WriteDocument(writer);
      }
    }
    finally
    {
      ((System.IDisposable)writer).Dispose();
    }
  }

  internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields)
  {
    // A form is created only when there is something to add; an empty list leaves the document
    // unchanged.
    if (fields.Count > 0)
    {
      if (Form == null) CreateForm();
    }

    for (int i = 0, count = fields.Count; i < count; i++)
    {
      var field = fields[i];
      // Each field is attached to the given page through the form's field collection.
      Form.Fields.Add(field, page);
    }
  }

  internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArray> references)
  {
    var clonedPage = Pages.ClonePage(document, page, references);
    return clonedPage;
  }

  public override LanvoDex.PdfDocumentInformation DocumentInformation
  {
    get
    {
      // Cached after first use; Load normally fills it through ReadDocumentInformation, and when
      // the trailer has no info dictionary the base implementation's value is used.
      if (documentInformation == null)
      {
        var trailer = CrossTable.GetTrailer();
        var info = PdfCrossTable.Dereference(trailer.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11))) as PdfDictionary;
        if (info == null) documentInformation = base.DocumentInformation;
        else documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
      }

      return documentInformation;
    }
  }

  /// <summary>
  /// Unlike Form, never returns null for a missing form dictionary, because it creates one first.
  /// </summary>
  internal override LanvoDex.Fields.PdfForm GetForm()
  {
    var formWidget = Form as LanvoDex.Widget.PdfFormWidget;
    if (formWidget == null) CreateForm();
    return Form;
  }

  public override void Dispose()
  {
    Release(true);
    System.GC.SuppressFinalize(this);
  }

  void System.IDisposable.Dispose()
  {
    Dispose();
  }

  /// <summary>
  /// Runs once; page render contexts are disposed only on explicit disposal, while an owned source
  /// stream is closed on both paths.
  /// </summary>
  private void Release(bool disposing)
  {
    if (disposed) return;
    disposed = true;
    if (disposing && Pages.Count > 0)
    {
      for (int i = 0; i < Pages.Count; i++)
      {
        LanvoDex.PdfPageBase page = Pages[i];
        PageRenderContext renderContext = page.RenderPage;
        if (renderContext != null) renderContext.Dispose();
      }
    }

    if (ownsStream && sourceStream != null)
    {
      sourceStream.Close();
      sourceStream.Dispose();
    }

    // References are dropped even for a caller-owned stream, so the instance cannot be used after
    // release.
    sourceStream = null;
    form = null;
    MPages = null;
    bookmarks = null;
  }

  /// <summary>
  /// Clears the sections, lets the base class close, then releases this instance; ReadSecurity
  /// relies on this to free the stream before throwing.
  /// </summary>
  public override void Close(bool disposing)
  {
    m_sections = null;
    base.Close(disposing);
    Dispose();
  }

  /// <summary>
  /// MemberwiseClone gives a shallow copy, so the clone shares the source stream, cross table and
  /// cached wrappers with this instance.
  /// </summary>
  public override object Clone()
  {
    return MemberwiseClone();
  }

  /// <summary>
  /// Rebuilds the page-label number array from scratch: for each kid of the pages root it adds the
  /// index of that kid's first page and then the label for kid i.
  /// </summary>
  internal void WritePageLabels()
  {
    var labels = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6)) as PdfDictionary;
    if (labels == null)
    {
      labels = new PdfDictionary();
      Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), labels);
    }

    var numbers = new PdfArray();
    labels.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), numbers);
    IPdfPrimitive pagesEntry = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
    var pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
    var kids = pages.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6)) as PdfArray;
    int pageIndex = 0;
    // For example, kids holding 3 and 2 entries give 0, label0, 3, label1; labels are taken from
    // pageNumbers by kid position, and a null entry gets a default label.
    for (int i = 0; i < kids.GetCount(); i++)
    {
      LanvoDex.PdfPageNumber label = pageNumbers[i];
      if (label == null) label = new LanvoDex.PdfPageNumber();
      numbers.Add(new PdfNumber(pageIndex));
      var kidReference = kids.GetElement(i) as PdfReference;
      var kid = CrossTable.GetObject(kidReference) as PdfDictionary;
      var kidPages = kid.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6)) as PdfArray;
      pageIndex += kidPages.GetCount();
      numbers.Add(((IPdfWrapper)label).GetElement());
    }
  }

  internal override bool IsEncrypted
  {
    get { return isEncrypted; }
  }

  /// <summary>
  /// The stream must be readable and seekable because the cross table, version sniffing and
  /// signature checks all seek in it.
  /// </summary>
  private void Load(System.IO.Stream stream)
  {
    if (!stream.CanRead || !stream.CanSeek) throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4), LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
    sourceStream = stream;
    var trailer = new PdfTrailer();
    base.SetTrailer(trailer);
    m_sections = new LanvoDex.PdfSectionCollection(this);
    var crossTable = new PdfCrossTable(stream);
    crossTable.SetDocument(this);
    base.SetCrossTable(crossTable);
    // Security is read before the catalog so the authenticated encryptor is already on the cross
    // table when the catalog and information dictionaries are read.
    isEncrypted = ReadSecurity();
    base.SetCatalog(ReadCatalog());
    ReadDocumentInformation();
    ReadFileVersion();
    ReadMarkInfo();
  }

  private void ReadMarkInfo()
  {
    // When the catalog's sub-dictionary holds the boolean entry, its value sets
    // FileStructure.TaggedPdf; otherwise the flag is left as it was.
    var markInfo = CrossTable.GetDocumentCatalog().GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) as PdfDictionary;
    if (markInfo != null && markInfo.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)))
    {
      var marked = markInfo.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) as PdfBoolean;
      FileStructure.TaggedPdf = marked.GetValue();
    }
  }

  /// <summary>
  /// Reads the header with updateStructure true, so a header that maps to index 2 also turns off
  /// incremental update.
  /// </summary>
  private void ReadFileVersion()
  {
    FileStructure.Version = ReadVersion(true);
  }

  /// <summary>
  /// Defaults to 1.5 when the first token lacks the expected prefix, the second token is null or it
  /// is not in the map.
  /// </summary>
  private LanvoDex.PdfVersion ReadVersion(bool updateStructure)
  {
    var version = LanvoDex.PdfVersion.Version1_5;
    var reader = new PdfStreamReader(sourceStream);
    // Always reads from the start of the stream, whatever its current position.
    reader.Seek(0L);
    var token = reader.GetNextToken();
    if (token.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
    {
      token = reader.GetNextToken();
      if (token != null)
      {
        if (versionNames == null)
        {
          var names = new System.Collections.Generic.Dictionary<string, int>(8);
          names.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), 0);
          names.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), 1);
          names.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), 2);
          names.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), 3);
          names.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), 4);
          names.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), 5);
          names.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), 6);
          names.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), 7);
          versionNames = names;
        }

        int index;
        if (versionNames.TryGetValue(token, out index))
        {
          switch (index)
          {
            case 0:
              version = LanvoDex.PdfVersion.Version1_0;
              break;
            case 1:
              version = LanvoDex.PdfVersion.Version1_1;
              break;
            case 2:
              version = LanvoDex.PdfVersion.Version1_2;
              // Only this version changes FileStructure, and only when called from
              // ReadFileVersion; Save calls with false just to compare.
              if (updateStructure) FileStructure.IncrementalUpdate = false;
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
        }
      }
    }

    return version;
  }

  private PdfCatalog ReadCatalog()
  {
    // The raw catalog dictionary and the new wrapper are passed to PdfObjects.ReplaceObject before
    // the flags are read from the wrapper.
    var catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
    PdfObjects.ReplaceObject(CrossTable.GetDocumentCatalog(), catalog);
    ReadCatalogFlags(catalog);
    return catalog;
  }

  /// <summary>
  /// Sets HasExtendedFeatures when the catalog entry, either indirect or direct, contains either of
  /// the two keys checked; any other entry type leaves the flag unchanged.
  /// </summary>
  private void ReadCatalogFlags(PdfDictionary catalog)
  {
    if (!catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10))) return;

    if (catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)) is PdfReference)
    {
      var reference = catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)) as PdfReference;
      var referenced = reference.GetObject() as PdfDictionary;
      if (referenced != null && referenced.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)))
      {
        HasExtendedFeatures = true;
        return;
      }

      if (referenced != null && referenced.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)))
      {
        HasExtendedFeatures = true;
      }

      return;
    }

    if (!(catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)) is PdfDictionary)) return;
    var entry = catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)) as PdfDictionary;
    if (entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)))
    {
      HasExtendedFeatures = true;
      return;
    }

    if (entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)))
    {
      HasExtendedFeatures = true;
    }
  }

  /// <summary>
  /// Locates the information dictionary from the trailer, brings some of its entries in line with
  /// the catalog's XMP metadata for encrypted files, and wraps it for DocumentInformation.
  /// </summary>
  private void ReadDocumentInformation()
  {
    PdfDictionary info = null;
    IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    if (infoEntry != null)
    {
      // A direct value is wrapped in a new reference so both forms go through the same Dereference
      // call.
      if (infoEntry is PdfReference) info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
      else info = PdfCrossTable.Dereference(new PdfReference(infoEntry)) as PdfDictionary;
    }

    // The XMP sync runs only for encrypted documents that have both an information dictionary and
    // catalog metadata.
    if (info != null && isEncrypted && Catalog.GetMetadata() != null)
    {
      LanvoDex.Xmp.XmpMetadata metadata = Catalog.GetMetadata();
      if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)))
      {
        // Each entry is overwritten only when it already exists, the XMP value is not empty and
        // the two values differ.
        if (metadata.PDFSchema != null && metadata.PDFSchema.GetProducer() != string.Empty
          && metadata.PDFSchema.GetProducer() != (info.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) as PdfString).GetValue())
        {
          info.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), new PdfString(metadata.PDFSchema.GetProducer()));
        }
      }

      if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)))
      {
        if (metadata.DublinCoreSchema.GetCreator().GetItems() != null && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
          && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) as PdfString).GetValue())
        {
          info.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), new PdfString(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
        }
      }

      if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)))
      {
        if (metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
          && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) as PdfString).GetValue())
        {
          info.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
        }
      }

      if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)))
      {
        if (metadata.BasicSchema != null && metadata.BasicSchema.GetCreatorTool() != string.Empty
          && metadata.BasicSchema.GetCreatorTool() != (info.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) as PdfString).GetValue())
        {
          info.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), new PdfString(metadata.BasicSchema.GetCreatorTool()));
        }
      }

      if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) && metadata.BasicSchema != null)
      {
        System.DateTime createDate = metadata.BasicSchema.GetCreateDate();
        // DateTime.ToString never returns an empty string, so the date entries are rewritten
        // whenever the text of the XMP date differs from the stored string, using the format
        // passed to ToString.
        if (createDate.ToString() != string.Empty
          && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) as PdfString).GetValue())
        {
          info.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), new PdfString(metadata.BasicSchema.GetCreateDate().ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12))));
        }
      }

      if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) && metadata.BasicSchema != null)
      {
        System.DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
        if (modifyDate.ToString() != string.Empty
          && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) as PdfString).GetValue())
        {
          info.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), new PdfString(metadata.BasicSchema.GetModifyDate().ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12))));
        }
      }
    }

    // The wrapper replaces the raw dictionary through PdfObjects.ReplaceObject, as ReadCatalog
    // does for the catalog.
    if (info != null)
    {
      documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
      PdfObjects.ReplaceObject(info, ((IPdfWrapper)documentInformation).GetElement());
    }
  }

  /// <summary>
  /// Returns false without touching security when there is no encryption dictionary; otherwise
  /// authenticates with the password against the first ID string and either installs the handler or
  /// closes the document and throws.
  /// </summary>
  private bool ReadSecurity()
  {
    var encrypted = false;
    var trailer = CrossTable.GetTrailer();
    var encryptionDictionary = CrossTable.GetEncryptionDictionary();
    if (encryptionDictionary != null)
    {
      if (documentPassword == null) documentPassword = string.Empty;
      IPdfPrimitive idEntry = trailer.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
      // Encrypted files must have an ID array in the trailer, since its first element is part of
      // authentication.
      if (idEntry == null) throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
      var ids = idEntry as PdfArray;
      var firstId = ids.GetElement(0) as PdfString;
      encrypted = true;
      var handler = new SignatureHandler();
      // The optional boolean in the encryption dictionary is passed to the handler before it reads
      // the rest of the dictionary.
      if (encryptionDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)))
      {
        handler.SetEncryptMetadata((encryptionDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)) as PdfBoolean).GetValue());
      }

      handler.ReadFrom(encryptionDictionary);
      if (handler.Authenticate(documentPassword, firstId))
      {
        // On success the encryption dictionary is marked as not encrypted, and the handler becomes
        // both the security encryptor and the cross table's encryptor.
        encryptionDictionary.SetEncrypted(false);
        var security = new LanvoDex.Security.PdfSecurity();
        security.Encryptor = handler;
        base.SetSecurity(security);
        CrossTable.SetEncryptor(handler);
      }
      else
      {
        // The stream is released before throwing, so a failed password leaves no open owned file.
        Close(true);
        throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
      }
    }

    return encrypted;
  }

  /// <summary>
  /// Returns null when the catalog entry is missing or not a dictionary after dereferencing.
  /// </summary>
  private PdfDictionary GetAcroFormDictionary()
  {
    var catalog = Catalog;
    var acroForm = PdfCrossTable.Dereference(catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3))) as PdfDictionary;
    return acroForm;
  }

  private PdfDictionary GetNamesDictionary()
  {
    var catalog = Catalog;
    var names = PdfCrossTable.Dereference(catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)));
    return names as PdfDictionary;
  }

  /// <summary>
  /// Page labels are rebuilt before the cross table is saved so they are included in the output; a
  /// new revision object is recorded after every write.
  /// </summary>
  private void WriteDocument(PdfWriter writer)
  {
    writer.SetDocument(this);
    if (pageNumbersChanged)
    {
      WritePageLabels();
    }

    CrossTable.Save(writer);
    var revision = new PdfRevisionUpdate(writer);
    base.SetRevision(revision);
  }

  /// <summary>
  /// Reads the entire source into memory from position zero and writes it unchanged, so the
  /// incremental update can follow it.
  /// </summary>
  private void CopyOriginal(PdfWriter writer)
  {
    var length = sourceStream.Length;
    var data = new byte[length];
    sourceStream.Position = 0;
    sourceStream.Read(data, 0, (int)length);
    writer.Write(data);
  }

  /// <summary>
  /// Scans back from the last byte past zero bytes and copies the rest into a new MemoryStream; for
  /// example a 10-byte input whose last nonzero byte is at index 7 yields 8 bytes.
  /// </summary>
  private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream)
  {
    var data = new byte[stream.Length];
    stream.Position = 0;
    stream.Read(data, 0, data.Length);
    var end = data.Length - 1;
    while (data[end] == 0)
    {
      end--;
    }

    var trimmed = new byte[end + 1];
    System.Array.Copy(data, trimmed, end + 1);
    var result = new System.IO.MemoryStream();
    result.Write(trimmed, 0, trimmed.Length);
    // The input stream is disposed here, so callers of the stream constructor must not use it
    // afterwards.
    stream.Dispose();
    return result;
  }
}
