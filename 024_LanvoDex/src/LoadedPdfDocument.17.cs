/*
 * Opens an existing PDF from a path, a byte array or a stream, parses it in Load, and exposes its
 * form, bookmarks, attachments, metadata and signatures. Most constructors first copy the input
 * into an in-memory stream held in documentStream; later reads and saves work on that stream. Load
 * builds the cross-reference objects, checks encryption with the stored password, then builds the
 * catalog and reads document information, version and tagged state. Form, Bookmarks, Attachments
 * and DocumentInformation are built from the catalog on first access and cached in fields. Save
 * either rewrites the whole document or appends an incremental update after the original bytes.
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
/// Represents the portable document format (PDF) document.
/// </summary>
internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true only by CheckInitialized while Load builds the catalog; nothing in this class
    /// sets it back to false.
    /// </summary>
    internal bool Initialized
    {
        get { return initialized; }
        set { initialized = value; }
    }

    /// <summary>
    /// The setter does not replace pageNumber. Each assignment appends the value to pageNumbers,
    /// which is created on first use, and sets pageNumbersModified so that the next WriteDocument
    /// rebuilds the page-number entries through BuildPageNumbers.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }

            pageNumbersModified = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Both password constructors store the password here after the document has been loaded.
    /// </summary>
    internal string SourceName
    {
        get { return sourceName; }
        set { sourceName = value; }
    }

    /// <summary>
    /// Gets the PDF attachment collection.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        // The collection is built once and cached in attachments. If GetNamesDictionary finds no
        // dictionary, CreateAttachments makes an empty collection and attaches it to the catalog.
        // Otherwise the existing dictionary is wrapped with the CrossTable and handed to
        // Catalog.ᜀ.
        get
        {
            if (this.attachments == null)
            {
                PdfDictionary names = this.GetNamesDictionary();

                if (names == null)
                {
                    CreateAttachments();
                }
                else
                {
                    this.attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.ᜀ(attachments);
                }
            }

            return this.attachments;
        }
    }

    /// <summary>
    /// Gets/Sets the default color space.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        // Only RGB, CMYK and GrayScale are kept; any other value reads back as RGB. For example,
        // assigning a fourth enum member stores RGB, and a stored value outside the three also
        // reads as RGB.
        get
        {
            if (colorSpace != PdfColorSpace.RGB && colorSpace != PdfColorSpace.CMYK && colorSpace != PdfColorSpace.GrayScale)
                return PdfColorSpace.RGB;
            return colorSpace;
        }
        set
        {
            if (value != PdfColorSpace.RGB && value != PdfColorSpace.CMYK && value != PdfColorSpace.GrayScale)
            {
                colorSpace = PdfColorSpace.RGB;
            }
            else
            {
                colorSpace = value;
            }
        }
    }

    /// <summary>
    /// The Form getter reads this flag: when the document has no AcroForm dictionary, a new empty
    /// form is created only while IsDirty is true.
    /// </summary>
    public bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    /// <summary>
    /// Get the acroform.
    /// </summary>
    public override PdfForm Form
    {
        // The form is resolved once and cached in form. When GetAcroFormDictionary finds a
        // dictionary, it is wrapped in a PdfFormWidget and registered with Catalog.ᜀ. When none
        // exists and IsDirty is false, the getter returns null and tries again on the next call.
        get
        {
            if (form == null)
            {
                PdfDictionary dic = this.GetAcroFormDictionary();

                if (dic != null)
                {
                    form = new PdfFormWidget(dic, CrossTable);
                    Catalog.ᜀ(form);

                    // While PdfPageBase.qif is false, every page of the document reached through
                    // form.CrossTable.ᜍ() that is a PdfPageWidget gets qjo() called on it, in page
                    // order.
                    if (!PdfPageBase.qif)
                    {
                        for (int i = 0; i < (form.CrossTable.ᜍ() as LoadedPdfDocument).Pages.Count; i++)
                        {
                            if ((form.CrossTable.ᜍ() as LoadedPdfDocument).Pages[i] is PdfPageWidget)
                            {
                                ((form.CrossTable.ᜍ() as LoadedPdfDocument).Pages[i] as PdfPageWidget).qjo();
                            }
                        }
                    }
                }
                else if (IsDirty)
                {
                    // This creates the same empty form as CreateForm, bound to this CrossTable,
                    // with a reference to it stored in the catalog.
                    form = new PdfFormWidget(CrossTable);
                    Catalog.ᜁ(PdfNamedAction.b("RecalculateFields", 16), new PdfReference(form));
                    Catalog.ᜀ(form);
                }
            }
            return form;
        }
    }

    /// <summary>
    /// Gets the collection of bookmarks.
    /// </summary>
    /// <value>The bookmark collection.</value>
    public override PdfBookmarkCollection Bookmarks
    {
        // When the catalog has the outline entry, it is resolved through spr᪹.ᜂ into a dictionary
        // and wrapped with the CrossTable, and ᜈ() is called on the new collection before it is
        // returned. Without the entry, CreateBookmarks adds an empty outline to the catalog.
        // Either way the result is cached in bookmarks.
        get
        {
            PdfDictionary dic;

            if (bookmarks == null)
            {
                if (Catalog.ᜆ(PdfNamedAction.b("Outlines", 18)))
                {
                    dic = (spr᪹.ᜂ(Catalog.ᜈ(PdfNamedAction.b("Outlines", 18))) as PdfDictionary);

                    bookmarks = new PdfBookmarkCollection(dic, CrossTable);

                    bookmarks.ᜈ();
                    return bookmarks;
                }

                bookmarks = CreateBookmarks();
            }

            return bookmarks;
        }
    }

    /// <summary>
    /// Gets or sets the conformance level of the document.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        // A non-None level, whether found earlier or set by the setter, is returned without any
        // lookup. A None result is not cached, so each read of an unmarked document repeats the
        // output-intent and XMP scans.
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;

            sprỂ outputIntents = Catalog.ᜈ(PdfNamedAction.b("OutputIntents", 19)) as sprỂ;
            if (outputIntents != null)
            {
                // Each output-intent dictionary's subtype is compared in array order. The first
                // match sets the level and stops the loop, and entries that are not dictionaries
                // are skipped.
                for (int i = 0; i < outputIntents.ᜈ(); i++)
                {
                    PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
                    if (intent == null)
                        continue;

                    spr᳒ subtype = intent.ᜈ(PdfNamedAction.b("S", 19)) as spr᳒;
                    if (subtype.ᜅ() == PdfNamedAction.b("GTS_PDFA1", 19))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.ᜅ() == PdfNamedAction.b("", 19)
                        && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 19))
                        && (DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 19)) as FileSpecEntry).ᜆ() == PdfNamedAction.b("", 19))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }

                // If the output-intent array exists and did not yield Pdf_A1B, that result is
                // returned and the XMP metadata is never read.
                if (conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                    return conformanceLevel;
            }

            // This scan looks only at grandchildren of the Xmpmeta root. A node matches either
            // through its two attributes or through a child element in the aiim PDF/A
            // identification namespace. The first match sets Pdf_A1B and flag, which also breaks
            // the outer loop; if nothing matches, the level becomes None.
            string tagPdfID = PdfNamedAction.b("part", 19), tagConformance = PdfNamedAction.b("conformance", 19);
            XmlElement rootElement = DocumentInformation.XmpMetadata.Xmpmeta;
            bool flag = false;
            foreach (XmlNode child in rootElement.ChildNodes)
            {
                foreach (XmlNode notation in child.ChildNodes)
                {
                    XmlAttribute pdfID = notation.Attributes[tagPdfID];
                    XmlAttribute conformance = notation.Attributes[tagConformance];
                    if (pdfID != null && conformance != null
                        && pdfID.Value == PdfNamedAction.b("schemas/pdfaid/", 19)
                        && conformance.Value == PdfNamedAction.b("window.print()", 19))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag = true;
                        break;
                    }

                    if (notation.InnerXml.Contains(PdfNamedAction.b("http://www.aiim.org/pdfa/ns/id/", 19))
                        && notation[tagPdfID].InnerText == PdfNamedAction.b("1", 19)
                        && notation[tagConformance].InnerText == PdfNamedAction.b("", 19))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag = true;
                        break;
                    }
                }

                if (true == flag)
                    break;
            }

            if (!flag)
                conformanceLevel = PdfConformanceLevel.None;

            return conformanceLevel;
        }
        // The setter stores any value, including None. None sends the next read back through
        // detection.
        set
        {
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// Creates a new instance of the <see cref="LoadedPdfDocument"/> class.
    /// </summary>
    /// <param name="filename">The file to open.</param>
    /// <remarks>The file at the specified path is opened in the read/write or, if that fails, read-only mode.</remarks>
    public LoadedPdfDocument(string filename) : this(Open(filename), true)
    {
        // Open(filename) returns a file stream that the private constructor copies into memory and
        // then closes. documentStream is therefore a MemoryStream, and SaveToFile writes back to
        // filePath explicitly. isLoaded makes ReleaseResources close documentStream.
        isLoaded = true;
        filePath = filename;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="LoadedPdfDocument"/> class.
    /// </summary>
    /// <param name="filename">The file to open.</param>
    /// <param name="password">Password protection if document is encrypt.</param>
    /// <remarks>The file at the specified path is opened in the read/write or, if that fails, read-only mode.</remarks>
    public LoadedPdfDocument(string filename, string password) : this(Open(filename), password)
    {
        // This chains to the stream-and-password constructor, which loads the file stream itself
        // without copying it. documentStream therefore stays the open file stream, which isLoaded
        // lets ReleaseResources close.
        isLoaded = true;
        SourceName = password;
        filePath = filename;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="LoadedPdfDocument"/> class.
    /// </summary>
    /// <param name="data">PdfDocument data.</param>
    public LoadedPdfDocument(byte[] data) : this(Open(data), true)
    {
        // The array is wrapped by Open(byte[]) and copied again by Open(Stream), which also drops
        // trailing zero bytes. The caller's array is not used after construction.
        isLoaded = true;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="LoadedPdfDocument"/> class.
    /// </summary>
    /// <param name="data">PdfDocument data.</param>
    /// <param name="password">Password protection if document is encrypt.</param>
    public LoadedPdfDocument(byte[] data, string password) : this(Open(data), password)
    {
        // As with the path overload, this goes through the stream-and-password constructor, so the
        // password is in place before CheckEncryption runs in Load.
        SourceName = password;
        isLoaded = true;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="LoadedPdfDocument"/> class.
    /// </summary>
    /// <param name="stream">PdfDocument stream.</param>
    /// <param name="closeStream">If it is true, then stream that is used 
    /// in constructor will be closed. </param>
    private LoadedPdfDocument(Stream stream, bool closeStream)
    {
        // contentBuffer is created before the null check so that every constructed instance has
        // the buffer SaveToFile writes into. When closeStream is true, the source is closed only
        // after Open has copied it. Load then works on the copy.
        contentBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("stream", 7));

        Stream stm = Open(stream);
        if (closeStream)
            stream.Close();

        Load(stm);
    }

    /// <summary>
    /// Creates a new instance of the <see cref="LoadedPdfDocument"/> class.
    /// </summary>
    /// <param name="stream">PdfDocument stream.</param>
    public LoadedPdfDocument(Stream stream)
    {
        // The caller's stream is copied and left open. isLoaded is set only after Load succeeds,
        // so disposing the instance then closes the copy.
        contentBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("stream", 5));

        Stream stm = Open(stream);

        Load(stm);
        isLoaded = true;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="LoadedPdfDocument"/> class.
    /// </summary>
    /// <param name="stream">PdfDocument stream.</param>
    /// <param name="password">Password protection if document is encrypt.</param>
    public LoadedPdfDocument(Stream stream, string password)
    {
        // A null password is rejected here, while other constructors let CheckEncryption treat a
        // missing password as empty. The stream is loaded directly without a copy, so Load's
        // readable-and-seekable check applies to the caller's stream. isLoaded stays false unless
        // the calling constructor sets it.
        contentBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("stream", 17));
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("password", 17));

        this.password = password;
        Load(stream);
    }

    /// <summary>
    /// Releases the document when it is collected.
    /// </summary>
    ~LoadedPdfDocument()
    {
        // Passing false skips disposing the page renderers. documentStream is still closed when
        // isLoaded is set.
        ReleaseResources(false);
    }

    #region Public methods

    /// <summary>
    /// A null name throws ArgumentNullException and a missing file throws ArgumentException. A file
    /// without the read-only attribute is opened for read/write while other processes may only
    /// read. If that attempt raises IOException, the file is opened read-only instead. Other
    /// exceptions from Open propagate.
    /// </summary>
    private static Stream Open(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException(PdfNamedAction.b("name", 17));

        if (File.Exists(filename))
        {
            FileInfo fi = new FileInfo(filename);
            bool bReadOnly = (fi.Attributes & FileAttributes.ReadOnly) != 0;

            if (!bReadOnly)
            {
                try
                {
                    return fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    return fi.OpenRead();
                }
            }

            return fi.OpenRead();
        }

        throw new ArgumentException(PdfNamedAction.b("The file does not exist.", 17), PdfNamedAction.b("name", 17));
    }

    /// <summary>
    /// MemoryStream(byte[]) uses the given array as its buffer; the private constructor copies it
    /// again through Open(Stream).
    /// </summary>
    private static Stream Open(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("data", 0));

        MemoryStream ms = new MemoryStream(data);
        return ms;
    }

    /// <summary>
    /// Save the document in the current file.
    /// </summary>
    public void SaveToFile()
    {
        // The first Save into contentBuffer runs a full save path before documentStream is
        // touched. A non-writable documentStream then aborts with PdfException. This happens, for
        // example, when the password constructors loaded a file opened read-only.
        Save(contentBuffer);

        if (documentStream.CanWrite == false)
            throw new PdfException(PdfNamedAction.b("PdfDocument is not opened from file, can't save", 8));

        var rs = new PdfFileWriter(documentStream);

        using (rs)
        {
            // A full rewrite calls rs.ᜁ with zero and then saves into documentStream through Save,
            // which makes its own writer. An incremental update passes rs.ᜅ() to rs.ᜁ and appends
            // through WriteDocument.
            if (!this.FileStructure.IncrementalUpdate)
            {
                rs.ᜁ(0L);
                Save(documentStream);
            }
            else
            {
                rs.ᜁ(rs.ᜅ());
                WriteDocument(rs);
            }

            // Only path-based constructors set filePath. In that case the whole in-memory
            // documentStream is copied into the file, which is opened without FileMode.Create.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    byte[] btPart;
                    int iLenPart;

                    iLenPart = (int)documentStream.Length;
                    documentStream.Position = 0;
                    btPart = new byte[iLenPart];
                    documentStream.Read(btPart, 0, iLenPart);
                    fileStream.Write(btPart, 0, iLenPart);
                    fileStream.Flush();
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// 添加表单
    /// </summary>
    public void CreateForm()
    {
        // Does nothing when a form already exists. Otherwise it creates an empty form bound to
        // CrossTable, stores a reference to it in the catalog and registers it with Catalog.ᜀ.
        // AddFields and GetForm depend on this to have a form to add to.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("RecalculateFields", 11), new PdfReference(form));
            Catalog.ᜀ(form);
        }
    }

    #region Validate Signature
    /// <summary>
    /// Verify the signature of PDF document.
    /// </summary>
    /// <param name="signatureName">The name of the signature to verify.</param>
    /// <returns>If the signature is verified, returns true, otherwise returns false.</returns>
    /// <exception cref="ArgumentException">Raises when the signature name is null or empty.</exception>
    /// <exception cref="ApplicationException">Thrown when no signature found on this PDF file.</exception>
    internal override bool VerifySignature(string signatureName)
    {
        // Null and empty names are both rejected with ArgumentException before the form is read.
        if (signatureName == null)
            throw new ArgumentException(PdfNamedAction.b("XML", 0));

        if (signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("XML", 0));

        // A form without a field list, or with zero fields, throws ApplicationException. A missing
        // form skips these checks.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.b("XML", 0));

            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("XML", 0));
        }

        PdfSignatureFieldWidget sigField = FindSignatureField(formWidget, signatureName);
        if (sigField == null)
            throw new ApplicationException(string.Format(PdfNamedAction.b("XML", 0), signatureName));

        PdfDictionary sigFieldDict = sigField.Dictionary;
        bool ret;

        try
        {
            PdfDictionary v;
            // V can be an indirect reference, resolved through ᜅ(), or an inline dictionary. A
            // field without a V dictionary reports false instead of throwing.
            if (sigFieldDict.ᜈ(PdfNamedAction.b("V", 0)) is PdfReference)
            {
                v = (sigFieldDict.ᜈ(PdfNamedAction.b("V", 0)) as PdfReference).ᜅ() as PdfDictionary;
            }
            else
            {
                v = sigFieldDict.ᜈ(PdfNamedAction.b("V", 0)) as PdfDictionary;
            }

            if (v == null)
                return false;

            sprỂ bytes = v.ᜈ(PdfNamedAction.b("ByteRange", 0)) as sprỂ;
            if (bytes == null)
                bytes = v.ᜈ(PdfNamedAction.b("ByteRange", 0)) as sprỂ;

            // The bytes covered by this field's ByteRange are gathered first. They are used only
            // when the next-field branch below is not taken.
            byte[] data = this.GetByteRangeData(bytes);

            // FindNextSignatureField returns the field after the match, or the match itself when
            // it is last. When that field's Contents text differs from signatureName, the
            // signature object built from this field's V is checked against the bytes named by the
            // other field's own ByteRange entry.
            PdfSignatureFieldWidget nextField = this.FindNextSignatureField(formWidget, signatureName);
            PdfDictionary nextDict = nextField == null ? null : nextField.Dictionary;

            if (nextDict != null
                && nextDict.ᜈ(PdfNamedAction.b("Contents", 0)) != null
                && (nextDict.ᜈ(PdfNamedAction.b("Contents", 0)) as FileSpecEntry).ᜆ() != signatureName)
            {
                bytes = nextDict.ᜈ(PdfNamedAction.b("ByteRange", 0)) as sprỂ;
                if (bytes == null)
                    bytes = nextDict.ᜈ(PdfNamedAction.b("ByteRange", 0)) as sprỂ;

                byte[] nextData = this.GetByteRangeData(bytes);
                ret = PdfSignatureUtility.ᜀ(v).ᜀ(nextData);
            }
            else
            {
                ret = PdfSignatureUtility.ᜀ(v).ᜀ(data);
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("XML", 0), signatureName));
        }

        return ret;
    }

    /// <summary>
    /// 查询指定签名域
    /// </summary>
    /// <param name="formWidget">Pdf Form</param>
    /// <param name="signatureName">Signature Field name</param>
    /// <returns>Signature Field Widget</returns>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        // Fields are checked in list order and non-signature widgets are skipped. A field matches
        // when its Signature name equals signatureName. Otherwise it matches when its dictionary
        // has a Rect entry and its Contents text equals the name. The first match is returned.
        PdfDictionary fieldsDict = null;
        PdfSignatureFieldWidget sigField = null;

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            sigField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sigField == null)
                continue;

            fieldsDict = sigField.Dictionary;

            if (sigField.Signature != null && sigField.Signature.SignatureName == signatureName)
                return sigField;

            if (fieldsDict == null)
                continue;

            if (fieldsDict.ᜈ(PdfNamedAction.b("Rect", 15)) == null)
                continue;

            if ((fieldsDict.ᜈ(PdfNamedAction.b("Contents", 15)) as FileSpecEntry).ᜆ() == signatureName)
                return sigField;
        }

        return sigField;
    }
    #endregion

    #region 文档签名相关
    /// <summary>
    /// 文档是否签名
    /// </summary>
    /// <returns></returns>
    internal bool HasSignedFields()
    {
        // The form checks match VerifySignature: no field list, or zero fields, throws
        // ApplicationException.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.b("XML", 9));

            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("XML", 9));
        }

        PdfSignatureFieldWidget sigField = null;

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            sigField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sigField == null)
                continue;

            // Only signature fields with the DocMDP entry are examined. Their resolved array is
            // scanned, and the method returns true as soon as one element has a Type entry equal
            // to the compared value.
            PdfDictionary dict = sigField.Dictionary;
            if (!dict.ᜆ(PdfNamedAction.b("DocMDP", 9)))
                continue;

            sprỂ perms = spr᪹.ᜂ(dict.ᜈ(PdfNamedAction.b("DocMDP", 9))) as sprỂ;

            foreach (PdfDictionary p in perms)
            {
                if (p.ᜆ(PdfNamedAction.b("Type", 9)))
                {
                    if ((spr᪹.ᜂ(p.ᜈ(PdfNamedAction.b("Type", 9))) as FileSpecEntry).ᜆ() == PdfNamedAction.b("Sig", 9))
                    {
                        return true;
                    }
                }
            }
        }

        // With no qualifying field, the result depends on the catalog alone. The catalog's
        // permissions entry must resolve to a dictionary that contains DocMDP, otherwise the
        // result is false.
        PdfDictionary catalogPerms = spr᪹.ᜂ(Catalog.ᜈ(PdfNamedAction.b("Perms", 9))) as PdfDictionary;
        if (catalogPerms == null)
            return false;

        if (!catalogPerms.ᜆ(PdfNamedAction.b("DocMDP", 9)))
            return false;

        return true;
    }

    /// <summary>
    /// 移除全部签名
    /// </summary>
    internal void RemoveSignatureFields()
    {
        // Fields are selected the same way as in HasSignedFields, but the Type value is compared
        // with the literal passed here. A selected field is removed from FieldsWidget.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.b("XML", 0));

            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("XML", 0));
        }

        PdfSignatureFieldWidget sigField = null;

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            sigField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sigField == null)
                continue;

            PdfDictionary dict = sigField.Dictionary;
            if (!dict.ᜆ(PdfNamedAction.b("DocMDP", 0)))
                continue;

            sprỂ perms = spr᪹.ᜂ(dict.ᜈ(PdfNamedAction.b("DocMDP", 0))) as sprỂ;

            foreach (PdfDictionary p in perms)
            {
                if (p.ᜆ(PdfNamedAction.b("Type", 0)))
                {
                    if ((spr᪹.ᜂ(p.ᜈ(PdfNamedAction.b("Type", 0))) as FileSpecEntry).ᜆ() == PdfNamedAction.b("", 0))
                    {
                        formWidget.FieldsWidget.Remove(sigField);
                    }
                }
            }
        }

        // After the fields, DocMDP is removed from the catalog's resolved permissions dictionary
        // when present.
        PdfDictionary catalogPerms = spr᪹.ᜂ(Catalog.ᜈ(PdfNamedAction.b("Perms", 0))) as PdfDictionary;
        if (catalogPerms.ᜆ(PdfNamedAction.b("DocMDP", 0)))
        {
            catalogPerms.ᜇ(PdfNamedAction.b("DocMDP", 0));
        }
    }

    /// <summary>
    /// Matching mirrors FindSignatureField, checking Rect and Contents before the Signature name.
    /// For fields [A, B, C], a match on B returns C and a match on C returns C. A following entry
    /// that is not a signature widget comes back as null.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        PdfDictionary fieldsDict = null;
        PdfSignatureFieldWidget sigField = null;

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            sigField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sigField == null)
                continue;

            fieldsDict = sigField.Dictionary;

            bool found = fieldsDict != null
                && fieldsDict.ᜈ(PdfNamedAction.b("Rect", 1)) != null
                && (fieldsDict.ᜈ(PdfNamedAction.b("Contents", 1)) as FileSpecEntry).ᜆ() == signatureName;

            if (!found)
            {
                if (sigField.Signature == null || sigField.Signature.SignatureName != signatureName)
                    continue;
            }

            if (i != formWidget.FieldsWidget.Count - 1)
            {
                return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            }
            else
            {
                return sigField;
            }
        }

        return sigField;
    }

    /// <summary>
    /// 提取签名信息
    /// </summary>
    /// <param name="signatureName">签名名称</param>
    /// <returns></returns>
    internal byte[] GetSignatureContents(string signatureName)
    {
        // Fields match when their Contents text or Signature name equals signatureName; unlike the
        // other lookups, no Rect entry is required. The first match decides the result. If the
        // match's V Contents is an sprᵵ, null is returned; otherwise the bytes come from
        // PdfSignatureUtility.ᜀ(v).ᜄ().
        if (signatureName == null)
            throw new ArgumentException(PdfNamedAction.b("XML", 7));

        if (signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("XML", 7));

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.b("XML", 7));

            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("XML", 7));
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget sigField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sigField == null)
                continue;

            PdfDictionary dict = sigField.Dictionary;

            bool found = dict != null
                && dict.ᜈ(PdfNamedAction.b("Contents", 7)) != null
                && (dict.ᜈ(PdfNamedAction.b("Contents", 7)) as FileSpecEntry).ᜆ() == signatureName;

            if (!found)
            {
                if (sigField.Signature == null || sigField.Signature.SignatureName != signatureName)
                    continue;
            }

            try
            {
                PdfDictionary v;

                if (dict.ᜈ(PdfNamedAction.b("V", 7)) is PdfReference)
                {
                    v = (dict.ᜈ(PdfNamedAction.b("V", 7)) as PdfReference).ᜅ() as PdfDictionary;
                }
                else
                {
                    v = dict.ᜈ(PdfNamedAction.b("V", 7)) as PdfDictionary;
                }

                IPdfAction contents = v.ᜈ(PdfNamedAction.b("Contents", 7));

                if (contents is sprᵵ)
                {
                    return null;
                }

                return PdfSignatureUtility.ᜀ(v).ᜄ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("XML", 7), signatureName));
            }
        }

        return null;
    }

    /// <summary>
    /// 提取部分签名信息
    /// </summary>
    /// <param name="valueText">签名内容</param>
    /// <returns></returns>
    internal byte[] GetSignatureHash(string valueText)
    {
        // valueText is matched against each signature field's Contents text only, with no
        // Signature-name fallback. The first match returns ᜎ() of the Contents entry inside that
        // field's V dictionary. A missing V or Contents entry there ends as ArgumentException; if
        // no field matches, the result is null.
        if (valueText == null)
            throw new ArgumentException(PdfNamedAction.b("XML", 4));

        if (valueText == "")
            throw new ArgumentException(PdfNamedAction.b("XML", 4));

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.b("XML", 4));

            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("XML", 4));
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget sigField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sigField == null)
                continue;

            PdfDictionary dict = sigField.Dictionary;
            if (dict == null)
                continue;

            if (dict.ᜈ(PdfNamedAction.b("Contents", 4)) == null)
                continue;

            if ((dict.ᜈ(PdfNamedAction.b("Contents", 4)) as FileSpecEntry).ᜆ() != valueText)
                continue;

            try
            {
                PdfDictionary re;

                if (dict.ᜈ(PdfNamedAction.b("V", 4)) is PdfReference)
                {
                    re = (dict.ᜈ(PdfNamedAction.b("V", 4)) as PdfReference).ᜅ() as PdfDictionary;
                }
                else
                {
                    re = dict.ᜈ(PdfNamedAction.b("V", 4)) as PdfDictionary;
                }

                return (re.ᜈ(PdfNamedAction.b("Contents", 4)) as FileSpecEntry).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("XML", 4), valueText));
            }
        }

        return null;
    }

    /// <summary>
    /// 获取以数组表示的byte
    /// </summary>
    /// <param name="byteRange"></param>
    /// <returns></returns>
    private byte[] GetByteRangeData(sprỂ byteRange)
    {
        // The ByteRange array holds start and size pairs, and a trailing odd element is ignored by
        // the division by two. Every pair is checked before anything is allocated. The start and
        // size must not be negative, and start plus size is summed as long so that it cannot
        // overflow int before being compared with the stream length.
        byte[] result;
        int length = 0;
        long streamLength = documentStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            int start = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
            int size = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            if (start < 0 || size < 0 || (long)start + size > streamLength)
                throw new PdfDocumentException("The signature byte range lies outside the document.");

            // The running total of sizes must also fit in the stream. This bounds the buffer size
            // cast to int below.
            total += size;
            if (total > streamLength)
                throw new PdfDocumentException("The signature byte range lies outside the document.");
        }

        length = (int)total;
        result = new byte[length];
        length = 0;
        // Example: [0, 100, 200, 50] on a 300-byte stream gives a 150-byte buffer. Bytes 0 to 99
        // land at offset 0, and 50 bytes from position 200 land at offset 100.
        for (int i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            this.ReadBytes(result, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), length, (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ());
            length = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
        }

        return result;
    }

    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        // The saved position is restored after reading, so reading signature ranges does not move
        // documentStream for other code. The return value is whatever Read delivered, which can be
        // fewer than count bytes.
        long savedPosition = documentStream.Position;
        documentStream.Seek(position, SeekOrigin.Begin);
        int read = documentStream.Read(buffer, offset, count);
        documentStream.Seek(savedPosition, SeekOrigin.Begin);

        return read;
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // This replaces any cached collection. Catalog.ᜇ() runs before the collection is handed to
        // Catalog.ᜁ().ᜀ, so the catalog is prepared before the attachment is registered.
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }
    #endregion

    public PdfBookmarkCollection CreateBookmarks()
    {
        // This replaces any cached collection and points the catalog's outline entry at the new,
        // empty collection through a PdfReference.
        bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("Outlines", 6), new PdfReference(bookmarks));

        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        PdfFileWriter writer = new PdfFileWriter(stream);

        using (writer)
        {
            // ᜥ() runs before the choice below, so anything it changes is seen by both save paths.
            ᜥ();

            // A full rewrite is needed when encryption was switched on or off since loading, when
            // the encryptor's ntr() asks for it, when incremental updates are disabled, or when
            // the file header's version differs from FileStructure.Version. GetVersion(false)
            // reads the header without changing IncrementalUpdate.
            if (Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.ntr())
                || !FileStructure.IncrementalUpdate
                || this.GetVersion(false) != FileStructure.Version)
            {
                // A fresh spr᪹ built from the current table's ᜉ() and ᜇ() is swapped in for the
                // write. The finally block restores the original even if writing throws, so the
                // loaded document keeps working after a failed save.
                spr᪹ tempCrosstable = this.CrossTable;
                base.ᜀ(new spr᪹(tempCrosstable.ᜉ(), tempCrosstable.ᜇ()));
                CrossTable.ᜂ(this);

                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.ᜀ(tempCrosstable);
                }
            }
            else
            {
                // An incremental save copies every original byte to the writer first, then appends
                // the changes.
                this.CopyOriginalContent(writer);
                WriteDocument(writer);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page,
        List<PdfField> fields)
    {
        // && short-circuits, so an empty field list never reads Form. A form is created only when
        // there are fields to add and none exists.
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }

        for (int i = 0; i < fields.Count; i++)
        {
            PdfField field = fields[i];
            // Each field is added through Form.Fields.ᜀ together with the target page, in list
            // order.
            Form.Fields.ᜀ(field, page);
        }
    }

    #region Clone
    /// <summary>
    /// Clone the old PdfPageBase into another PdfDocumentBase if the old PdfPageBase has no relationship with file stream.
    /// </summary>
    /// <param name="document">PdfDocumentBase that we want to clone to.</param>
    /// <param name="page">PdfPageBase that we want to clone from.</param>
    /// <param name="clonedPages">the pdfpages list that have been cloned.</param>
    /// <returns>new pdfpage</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<sprỂ> clonedPages)
    {
        // The cloning work is delegated entirely to the page collection.
        return Pages.ᜀ(document, page, clonedPages);
    }

    #endregion

    /// <summary>
    /// Gets the document information.
    /// </summary>
    /// <value>The document information.</value>
    public override PdfDocumentInformation DocumentInformation
    {
        // This is built once and cached in documentInformation. The trailer's Info entry is
        // resolved through spr᪹.ᜂ. When it is absent or not a dictionary, the base class's
        // DocumentInformation is used instead.
        get
        {
            PdfDictionary dic;
            if (documentInformation == null)
            {
                PdfDictionary trailerDictionary = CrossTable.ᜋ();
                dic = spr᪹.ᜂ(trailerDictionary.ᜈ(PdfNamedAction.b("Info", 4))) as PdfDictionary;

                if (dic == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(dic, Catalog);
                }
            }

            return documentInformation;
        }
    }

    /// <summary>
    /// Unlike the Form property, this never returns null for lack of a form: when Form yields no
    /// PdfFormWidget, CreateForm runs and Form is read again.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form;

        form = Form as PdfFormWidget;

        if (form == null)
        {
            CreateForm();
        }

        return Form;
    }

    #region IDisposable Members

    /// <summary>
    /// Disposes the PDF document object.
    /// </summary>
    public override void Dispose()
    {
        // Finalization is suppressed only after ReleaseResources has finished.
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The explicit interface member routes to the public Dispose, so both paths release the same
    /// way.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose();
    }
    #endregion

    #region _private implementation
    private void ReleaseResources(bool disposing)
    {
        // isDisposed is set before any cleanup. A second call, including a finalizer call after
        // Close, returns at once even if the first call failed partway.
        if (isDisposed)
            return;

        isDisposed = true;

        // Page renderers are disposed only on an explicit Dispose, because the finalizer passes
        // false.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase p = Pages[i];
                PdfPageRender cw = p.RenderPage;
                if (cw != null)
                    cw.Dispose();
            }
        }

        // Only streams this instance owns, marked by isLoaded, are closed. The stream and form,
        // page and bookmark references are cleared in every case, so later access finds null
        // fields.
        if (isLoaded && documentStream != null)
        {
            documentStream.Close();
            documentStream.Dispose();
        }

        documentStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Gets the document close.
    /// </summary>
    public override void Close(bool completely)
    {
        // Close also disposes the instance, so it cannot be used after Close. CheckEncryption
        // calls Close(true) on a wrong password before throwing, releasing the stream during
        // construction.
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>A new object that is a copy of this instance.</returns>
    public override object Clone()
    {
        // MemberwiseClone makes a shallow copy, so the clone shares documentStream, CrossTable and
        // all cached collections with this instance. Disposing either one affects both.
        return this.MemberwiseClone();
    }
    #endregion

    /// <summary>
    /// Writes the page numbers into the catalog.
    /// </summary>
    internal void BuildPageNumbers()
    {
        sprỂ names;
        PdfDictionary nr;
        PdfPageNumber t;
        int k = 0;

        // The Dests dictionary is taken from the catalog or created and added. Its Names entry is
        // always replaced with a fresh array, so earlier entries are discarded.
        nr = (Catalog.ᜈ(PdfNamedAction.b("Dests", 13)) as PdfDictionary);

        if (nr == null)
        {
            nr = new PdfDictionary();
            Catalog.ᜀ(PdfNamedAction.b("Dests", 13), nr);
        }

        names = new sprỂ();
        nr.ᜀ(PdfNamedAction.b("Names", 13), names);

        IPdfAction pagesReference = Catalog.ᜈ(PdfNamedAction.b("", 13));
        PdfDictionary pages = CrossTable.ᜄ(pagesReference) as PdfDictionary;
        sprỂ kids = pages.ᜈ(PdfNamedAction.b("", 13)) as sprỂ;

        // For each kid of the pages dictionary, a start index k is appended followed by that kid's
        // page-number object. k then advances by the length of the kid's Names array. For example,
        // kids with 3 and 2 entries produce the pairs (0, first) and (3, second). A null entry in
        // pageNumbers becomes a default PdfPageNumber.
        for (int index = 0; index < kids.ᜈ(); index++)
        {
            t = this.pageNumbers[index];
            if (t == null)
            {
                t = new PdfPageNumber();
            }

            names.ᜃ(new PdfNumber(k));
            PdfReference kid = kids.ᜂ(index) as PdfReference;
            PdfDictionary ff = CrossTable.ᜄ(kid) as PdfDictionary;
            sprỂ kidNames = (ff.ᜈ(PdfNamedAction.b("Names", 13)) as sprỂ);
            k += kidNames.ᜈ();
            names.ᜃ(((spr᷈)t).ᜀ());
        }
    }

    /// <summary>
    /// This is set once in Load from CheckEncryption and is not recomputed afterwards.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    private void Load(Stream stream)
    {
        // The stream must be readable and seekable, because parsing and signature reads seek
        // within it.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));

        // documentStream must be assigned before the later steps, because GetVersion reads it.
        documentStream = stream;
        PdfXrefTable xrefTable = new PdfXrefTable();
        base.ᜀ(xrefTable);
        m_sections = new PdfSectionCollection(this);
        // The new cross table reads from the stream and is linked back to this document before it
        // is installed.
        spr᪹ crossTable = new spr᪹(stream);
        crossTable.ᜂ(this);
        base.ᜀ(crossTable);
        // CheckEncryption runs before CreateCatalog, so the encryptor it hands to CrossTable is in
        // place when the catalog is built. ReadDocumentInformation uses both isEncrypted and
        // Catalog, so it has to come after them.
        isEncrypted = this.CheckEncryption();
        base.ᜀ(CreateCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadTaggedPdf();
    }

    private void ReadTaggedPdf()
    {
        // TaggedPdf changes only when the dictionary from CrossTable.ᜊ() exists and contains the
        // checked key. Otherwise the FileStructure default is kept.
        PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 14)) as PdfDictionary;

        if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 14)))
        {
            PdfBoolean marked = markInfo.ᜈ(PdfNamedAction.b("", 14)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    private void ReadVersion()
    {
        // Passing true lets the header check turn off incremental updates for one of the versions.
        FileStructure.Version = this.GetVersion(true);
    }

    private PdfVersion GetVersion(bool updateFileStructure)
    {
        // The version defaults to 1.5 when the first token lacks the expected prefix, when no
        // second token follows, or when the second token matches no literal. The reader always
        // starts from offset 0 of documentStream.
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(documentStream);
        reader.ᜁ(0L);
        string token = reader.ᜂ();

        if (!token.StartsWith(PdfNamedAction.b("", 12)))
            return version;

        token = reader.ᜂ();
        if (token == null)
            return version;

        if (token == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_0;
        }
        else if (token == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_1;
        }
        else if (token == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_2;
            // Only this branch changes FileStructure, and only when called from ReadVersion.
            // Save's comparison call passes false.
            if (updateFileStructure)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (token == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_3;
        }
        else if (token == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_4;
        }
        else if (token == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_5;
        }
        else if (token == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_6;
        }
        else if (token == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_7;
        }

        return version;
    }

    private spr᰷ CreateCatalog()
    {
        // The catalog wraps the dictionary from CrossTable.ᜊ(), and PdfObjects.ᜀ registers the
        // pair before the initialization check runs.
        spr᰷ catalog = new spr᰷(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        CheckInitialized(catalog);
        return catalog;
    }

    private void CheckInitialized(PdfDictionary catalog)
    {
        // The catalog entry can be an indirect reference, resolved through ᜅ(), or an inline
        // dictionary. Initialized becomes true when the resulting dictionary has either of the two
        // keys.
        if (catalog.ᜆ(PdfNamedAction.b("", 8)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("", 8)) is PdfReference)
            {
                PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 8)) as PdfReference;
                PdfDictionary dictionary = reference.ᜅ() as PdfDictionary;

                if (dictionary != null && (dictionary.ᜆ(PdfNamedAction.b("", 8)) || dictionary.ᜆ(PdfNamedAction.b("", 8))))
                {
                    Initialized = true;
                }
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", 8)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.ᜈ(PdfNamedAction.b("", 8)) as PdfDictionary;

                if (dictionary.ᜆ(PdfNamedAction.b("", 8)) || dictionary.ᜆ(PdfNamedAction.b("", 8)))
                {
                    Initialized = true;
                }
            }
        }

        // The second lookup, with the same shape, runs only when the first did not set
        // Initialized.
        if (Initialized)
            return;

        if (!catalog.ᜆ(PdfNamedAction.b("", 8)))
            return;

        if (catalog.ᜈ(PdfNamedAction.b("", 8)) is PdfReference)
        {
            PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 8)) as PdfReference;
            PdfDictionary dictionary = reference.ᜅ() as PdfDictionary;

            if (dictionary != null && (dictionary.ᜆ(PdfNamedAction.b("", 8)) || dictionary.ᜆ(PdfNamedAction.b("", 8))))
            {
                Initialized = true;
            }
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", 8)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.ᜈ(PdfNamedAction.b("", 8)) as PdfDictionary;

            if (dictionary.ᜆ(PdfNamedAction.b("", 8)) || dictionary.ᜆ(PdfNamedAction.b("", 8)))
            {
                Initialized = true;
            }
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        // An indirect Info entry is resolved directly. A direct entry is first wrapped in a new
        // PdfReference and then resolved the same way.
        IPdfAction infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 0));

        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = spr᪹.ᜂ(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                info = spr᪹.ᜂ(reference) as PdfDictionary;
            }
        }

        // Only encrypted documents that carry catalog XMP metadata are reconciled. Each existing
        // info string is overwritten with its XMP counterpart when that value is non-empty and
        // differs from the stored text.
        if (info != null && isEncrypted && Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = Catalog.ᜊ();

            if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 0)) as FileSpecEntry).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 0), new FileSpecEntry(metadata.PDFSchema.ᜅ()));
            }

            if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 0)) as FileSpecEntry).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 0), new FileSpecEntry(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 0)) as FileSpecEntry).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 0), new FileSpecEntry(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 0)) as FileSpecEntry).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 0), new FileSpecEntry(metadata.BasicSchema.ᜌ()));
            }

            if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 0)) as FileSpecEntry).ᜆ())
            {
                // Dates are converted with DateTime.ToString using the format from
                // PdfNamedAction.b before being stored as FileSpecEntry text.
                DateTime creationDate = metadata.BasicSchema.ᜅ();
                info.ᜀ(PdfNamedAction.b("", 0), new FileSpecEntry(creationDate.ToString(PdfNamedAction.b("", 0))));
            }

            if (info.ᜆ(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 0)) as FileSpecEntry).ᜆ())
            {
                DateTime modifyDate = metadata.BasicSchema.ᜋ();
                info.ᜀ(PdfNamedAction.b("", 0), new FileSpecEntry(modifyDate.ToString(PdfNamedAction.b("", 0))));
            }
        }

        // Information is created only when an info dictionary was found. PdfObjects.ᜀ then
        // registers the dictionary with the object the new information exposes.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ(info, ((spr᷈)documentInformation).ᜀ());
        }
    }

    private bool CheckEncryption()
    {
        // A document without an encryption dictionary is treated as unencrypted, and the password
        // is never checked.
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.ᜋ();
        PdfDictionary encryptDictionary = CrossTable.ᜇ();

        if (encryptDictionary == null)
            return encrypted;

        if (password == null)
        {
            password = string.Empty;
        }

        // An encrypted document must have the trailer entry whose first element serves as the
        // identifier for password checking. Without it, PdfDocumentException is thrown.
        IPdfAction idEntry = trailer.ᜈ(PdfNamedAction.b("", 14));
        if (idEntry == null)
            throw new PdfDocumentException(PdfNamedAction.b("", 14));

        sprỂ ids = idEntry as sprỂ;
        FileSpecEntry firstId = ids.ᜂ(0) as FileSpecEntry;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();

        if (encryptDictionary != null && encryptDictionary.ᜆ(PdfNamedAction.b("", 14)))
        {
            // The optional boolean entry is passed to encryptor.ᜁ before the dictionary itself, so
            // the encryptor is configured first.
            encryptor.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 14)) as PdfBoolean).ᜃ());
        }

        encryptor.ᜁ(encryptDictionary);

        // A rejected password closes and disposes the document before PdfDocumentException is
        // thrown. The constructor then fails and the stream is already released.
        if (!encryptor.ᜀ(password, firstId))
        {
            Close(true);
            throw new PdfDocumentException(PdfNamedAction.b("", 14));
        }

        // After a successful check, the encryptor is shared by the new PdfSecurity and the
        // CrossTable. Save compares this Security against isEncrypted.
        encryptDictionary.ᜃ(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.ᜀ(security);
        CrossTable.ᜀ(encryptor);

        return encrypted;
    }

    private PdfDictionary GetAcroFormDictionary()
    {
        spr᰷ catalog = Catalog;
        // A missing entry, or one that is not a dictionary, yields null, which the Form getter
        // treats as no form. The field list defaults to an empty array.
        PdfDictionary acroForm = spr᪹.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 1))) as PdfDictionary;
        sprỂ fields = new sprỂ();

        if (acroForm != null && acroForm.ᜆ(PdfNamedAction.b("", 1)))
        {
            fields = acroForm.ᜈ(PdfNamedAction.b("", 1)) as sprỂ;
        }

        // When the catalog entry exists but no fields were found, the dictionary is resolved once
        // more from the catalog before being returned.
        if (catalog.ᜆ(PdfNamedAction.b("", 1)) && fields.ᜈ() == 0)
        {
            acroForm = spr᪹.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 1))) as PdfDictionary;
        }

        return acroForm;
    }

    private PdfDictionary GetNamesDictionary()
    {
        spr᰷ catalog = Catalog;
        // Null when the catalog entry is absent or not a dictionary; Attachments then creates a
        // new collection.
        return spr᪹.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 5))) as PdfDictionary;
    }

    private void WriteDocument(PdfFileWriter writer)
    {
        // writer.ᜀ(this) runs first. Page numbers are rebuilt before CrossTable.ᜅ(writer), so the
        // changed catalog entries exist when the table is written. The trailer is created from the
        // same writer last.
        writer.ᜀ(this);

        if (pageNumbersModified)
        {
            BuildPageNumbers();
        }

        CrossTable.ᜅ(writer);
        PdfTrailer trailer = new PdfTrailer(writer);
        base.ᜀ(trailer);
    }

    private void CopyOriginalContent(PdfFileWriter writer)
    {
        // The entire document is read into one buffer and written out unchanged. The int cast and
        // the single Read call assume the document fits in one array.
        long length = documentStream.Length;
        byte[] buffer = new byte[length];
        documentStream.Position = 0L;
        documentStream.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }

    private Stream Open(Stream stream)
    {
        // The whole source, starting at position 0, is copied into a new, expandable MemoryStream.
        // Trailing zero bytes are dropped: ten bytes ending in two 0x00 become eight. The copy is
        // writable, which SaveToFile requires.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);

        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
