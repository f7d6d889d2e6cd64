/*
 * Opens an existing PDF from a path, byte array or stream and reads it from one seekable backing
 * stream kept in fwh. The path, byte-array and plain-stream constructors first copy the input into
 * memory with trailing zero bytes dropped. OpenDocument then checks for encryption, loads the
 * catalog and metadata, and reads the header version. Attachments, the form, bookmarks, document
 * information and the conformance level are built lazily and cached in fields. Signature methods
 * read byte ranges straight from fwh, and Save chooses between appending to the original bytes and
 * rewriting everything. Disposal clears the cached objects and closes the backing stream when fwl
 * marks it as owned.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Fields;
using LanvoDex.Xmp;

internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set by DetectModifications while the catalog loads, when its Dests or AA entries hold
    /// certain keys.
    /// </summary>
    internal bool IsDirty
    {
        get
        {
            return fwv;
        }
        set
        {
            fwv = value;
        }
    }

    /// <summary>
    /// The setter does not replace anything. Each value is appended to the fwt collection, which is
    /// created on first use.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return fws;
        }
        set
        {
            if (fwt == null)
            {
                fwt = new PdfPageNumberCollection();
            }

            // fwu makes WriteDocument call BuildPageNumbers before the cross table is written.
            // This also guarantees that fwt exists by then.
            fwu = true;
            fwt.Add(value);
        }
    }

    internal string FilePath
    {
        get
        {
            return fwr;
        }
        set
        {
            fwr = value;
        }
    }

    /// <summary>
    /// Built once and cached in fwq. When the catalog has a Names dictionary, the collection wraps
    /// it. Otherwise CreateAttachments stores a new empty collection in fwq itself, so the return
    /// below sees a value on either path.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            PdfDictionary a;
            if (fwq == null)
            {
                a = GetNamesDictionary();
                if (a == null)
                {
                    CreateAttachments();
                }
                else
                {
                    fwq = new PdfAttachmentCollection(a, CrossTable);
                    Catalog.ᜀ(fwq);
                }
            }
            return fwq;
        }
    }

    /// <summary>
    /// Only CMYK and GrayScale are kept as given. Any other value comes out as RGB, whether it was
    /// stored earlier or is set now.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Checks the stored value again, so a field value that never went through the setter
            // still reads as RGB.
            if (fwp != PdfColorSpace.CMYK && fwp != PdfColorSpace.GrayScale)
            {
                return PdfColorSpace.RGB;
            }

            return fwp;
        }
        set
        {
            if ((value != PdfColorSpace.CMYK) && (value != PdfColorSpace.GrayScale))
            {
                fwp = PdfColorSpace.RGB;
            }
            else
            {
                fwp = value;
            }
        }
    }

    /// <summary>
    /// Read by FormWidget. When the catalog has no AcroForm dictionary, a form widget is created
    /// only if this is true.
    /// </summary>
    public bool HasSignatures
    {
        get
        {
            return fwy;
        }
        set
        {
            fwy = value;
        }
    }

    /// <summary>
    /// Cached in fwj. An existing AcroForm dictionary is wrapped. Without one, a new widget is made
    /// only for signed documents. Otherwise null is returned and the lookup runs again on the next
    /// get.
    /// </summary>
    public override PdfForm FormWidget
    {
        get
        {
            PdfDictionary dictionary;
            if (fwj == null)
            {
                dictionary = GetAcroFormDictionary();
                if (dictionary == null)
                {
                    if (HasSignatures)
                    {
                        fwj = new PdfFormWidget(CrossTable);
                        Catalog.ᜁ("OpenAction", new PdfReference(fwj));
                        Catalog.ᜀ(fwj);
                    }
                }
                else
                {
                    fwj = new PdfFormWidget(dictionary, CrossTable);
                    Catalog.ᜀ(fwj);
                    // Unless the static PdfPageBase.qtf flag is set, quu is called on every loaded
                    // page that is a PdfPageWidget. This runs once the form exists, and the
                    // document is reached through the form's cross table.
                    if (!PdfPageBase.qtf)
                    {
                        for (int i = 0; i < (fwj.CrossTable.ᜍ() as LoadedPdfDocument).Pages.Count; i++)
                        {
                            if ((fwj.CrossTable.ᜍ() as LoadedPdfDocument).Pages[i] is PdfPageWidget)
                            {
                                ((fwj.CrossTable.ᜍ() as LoadedPdfDocument).Pages[i] as PdfPageWidget).quu();
                            }
                        }
                    }
                }
            }
            return fwj;
        }
    }

    /// <summary>
    /// Cached in fwk. A catalog Outlines entry is resolved and wrapped, and ᜈ is then called on the
    /// new collection. Without Outlines, CreateBookmarks makes an empty collection and links it
    /// into the catalog.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            PdfDictionary a;
            if (fwk == null)
            {
                if (Catalog.ᜆ("Outlines"))
                {
                    a = spr᯳.ᜂ(Catalog.ᜈ("Outlines")) as PdfDictionary;
                    fwk = new PdfBookmarkCollection(a, CrossTable);
                    fwk.ᜈ();
                }
                else
                {
                    fwk = CreateBookmarks();
                }
            }
            return fwk;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            PdfArray a;
            PdfDictionary dict;
            sprẳ dictNamed;
            PdfFileSpecItem valString;
            string partKey, conformanceKey;

            // A cached level other than None returns at once. None always triggers a new scan.
            if (fwx != PdfConformanceLevel.None)
            {
                return fwx;
            }
            // Scans the catalog's Metadata entry only when it is an array. Elements that are not
            // dictionaries are skipped.
            a = Catalog.ᜈ("Metadata") as PdfArray;
            if (a != null)
            {
                for (int i = 0; i < a.ᜈ(); i++)
                {
                    dict = a.ᜂ(i) as PdfDictionary;
                    if (dict == null)
                    {
                        continue;
                    }
                    // Each dictionary reached here must carry a Filter entry, because the lookup
                    // result is dereferenced directly.
                    dictNamed = dict.ᜈ("Filter") as sprẳ;
                    if (dictNamed.ᜅ() == "Standard")
                    {
                        fwx = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second match also needs a Version entry in the document information
                    // whose string is 1.4. Only then is the PDF/X level recorded.
                    if (dictNamed.ᜅ() == PdfNamedAction.b("", 7) && DocumentInformation.Dictionary.ᜆ("Version"))
                    {
                        valString = DocumentInformation.Dictionary.ᜈ("Version") as PdfFileSpecItem;
                        if (valString.ᜆ() == "1.4")
                        {
                            fwx = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // If the array exists and gave anything other than A-1B, that result stands, even
            // None. If the array is missing or gave A-1B, the XMP packet decides.
            if (a != null && fwx != PdfConformanceLevel.Pdf_A1B)
            {
                return fwx;
            }

            partKey = "pdfaid:part";
            conformanceKey = "pdfaid:conformance";
            bool tryExtractSpirePython = false;
            // Walks only two levels below the xmpmeta element and tests each grandchild node.
            // pdfaid:part 1 with pdfaid:conformance B gives A-1B.
            XmlElement xmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            foreach (XmlNode xchild in xmeta.ChildNodes)
            {
                foreach (XmlNode xnode in xchild.ChildNodes)
                {
                    XmlAttribute xatt = xnode.Attributes[partKey];
                    XmlAttribute xattnext = xnode.Attributes[conformanceKey];
                    if (xatt != null && xattnext != null && xatt.Value == "1" && xattnext.Value == "B")
                    {
                        fwx = PdfConformanceLevel.Pdf_A1B;
                        tryExtractSpirePython = true;
                        break;
                    }
                    // The second form reads the values from child elements. It applies when the
                    // node's inner XML contains a marker string, and then both child elements must
                    // exist because they are indexed directly.
                    if (xnode.InnerXml.Contains("Spire") && xnode[partKey].InnerText == "1" && xnode[conformanceKey].InnerText == "B")
                    {
                        fwx = PdfConformanceLevel.Pdf_A1B;
                        tryExtractSpirePython = true;
                        break;
                    }
                }
                // The flag ends the outer loop as well, so the first matching node wins.
                if (tryExtractSpirePython)
                {
                    break;
                }
            }

            // Without an XMP match the level is reset to None. This also drops an A-1B found in
            // the Metadata array, so that result needs XMP confirmation.
            if (!tryExtractSpirePython)
            {
                fwx = PdfConformanceLevel.None;
            }
            return fwx;
        }
        set
        {
            // A value set here, other than None, is returned by later gets without any scan.
            fwx = value;
        }
    }

    #region constructors
    /// <summary>
    /// Opens a Pdf document from the specified file name
    /// </summary>
    /// <param name="A_0">The name of Pdf file to open.</param>
    /// <exception cref="System.ArgumentNullException">Occurs when filename is null</exception>
    /// <exception cref="System.ArgumentException">Occurs when file doesn't exist</exception>
    /// <exception cref="LanvoDex.Exceptions.PdfDocumentException">
    /// Occurs when file requires password to open or password is wrong</exception>
    public LoadedPdfDocument(string A_0)
        : this(Open(A_0), true)
    {
        // fwl marks the backing stream as owned, so ReleaseResources closes it. fww holds the path
        // that SaveChanges copies the saved bytes back to.
        fwl = true;
        fww = A_0;
    }

    /// <summary>
    /// Opens a Pdf document from the specified file name
    /// </summary>
    /// <param name="A_0">The name of Pdf file to open.</param>
    /// <param name="A_1">Defines user password</param>
    public LoadedPdfDocument(string A_0, string A_1)
        : this(Open(A_0), A_1)
    {
        // This overload goes through the stream-and-password constructor, so the file stream
        // itself, not a trimmed copy, becomes the backing stream.
        fwl = true;

        FilePath = A_1;
        fww = A_0;
    }

    /// <summary>
    /// Opens a Pdf document from the byte array
    /// </summary>
    /// <param name="A_0">Byte array</param>
    /// <exception cref="System.ArgumentNullException">Occurs when byteArray is null</exception>
    /// <exception cref="LanvoDex.Exceptions.PdfDocumentException">Occurs when passwords
    /// are wrong</exception>
    public LoadedPdfDocument(byte[] A_0)
        : this(Open(A_0), true)
    {
        // No path is recorded in fww, so SaveChanges on a byte-array document stops after writing
        // the backing stream.
        fwl = true;
    }

    /// <summary>
    /// Opens a protected Pdf document from the byte array
    /// </summary>
    /// <param name="A_0">Byte array</param>
    /// <param name="A_1">User password</param>
    public LoadedPdfDocument(byte[] A_0, string A_1)
        : this(Open(A_0), A_1)
    {
        FilePath = A_1;

        // Like the path overload, the MemoryStream from Open becomes the backing stream directly,
        // and fwl marks it as owned.
        fwl = true;
    }

    /// <summary>
    /// Constructor used to create an instance of Pdf document
    /// </summary>
    /// <param name="A_0">Stream</param>
    /// <param name="A_1">Parameter that allows to close or not a stream for opening pdf document</param>
    /// <exception cref="System.ArgumentNullException">Occurs when stream is null</exception>
    /// <exception cref="LanvoDex.Exceptions.PdfDocumentException">
    /// Occurs when file requires password to open or password is wrong</exception>
    private LoadedPdfDocument(Stream A_0, bool A_1)
    {
        // fwo is a scratch MemoryStream that SaveChanges saves the whole document into first.
        fwo = new MemoryStream();
        Stream inputStream;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        // The trimmed copy, not the caller's stream, becomes the backing stream. For example, 1000
        // bytes ending in 24 zero bytes leave a 976-byte copy.
        inputStream = ReadWithoutTrailingZeros(A_0);
        // The path and byte-array overloads pass true. The source can be disposed because the copy
        // already holds all its data.
        if (A_1)
        {
            A_0.Dispose();
        }

        OpenDocument(inputStream);
    }

    /// <summary>
    /// Constructor used to create an instance of Pdf document
    /// </summary>
    /// <param name="A_0">Stream</param>
    /// <exception cref="System.ArgumentNullException">Occurs when stream is null</exception>
    /// <exception cref="LanvoDex.Exceptions.PdfDocumentException">Occurs when file requires
    /// password to open or password is wrong</exception>
    public LoadedPdfDocument(Stream A_0)
    {
        fwo = new MemoryStream();
        Stream inputStream;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        // The caller's stream is left open here. fwl is set below, so only the in-memory copy is
        // owned and later closed.
        inputStream = ReadWithoutTrailingZeros(A_0);

        OpenDocument(inputStream);
        fwl = true;
    }

    /// <summary>
    /// Constructor used to create an instance of Pdf document
    /// </summary>
    /// <param name="A_0">Stream</param>
    /// <param name="A_1">Defines user password</param>
    /// <exception cref="System.ArgumentNullException">Occurs when stream is null</exception>
    /// <exception cref="LanvoDex.Exceptions.PdfDocumentException">Occurs when file requires
    ///password to open or password is wrong</exception>
    public LoadedPdfDocument(Stream A_0, string A_1)
    {
        // This path skips the trailing-zero copy, and the caller's stream becomes the backing
        // stream as it is.
        fwo = new MemoryStream();
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        // fwg is the password that CheckEncryption hands to the encryptor.
        fwg = A_1;
        OpenDocument(A_0);
    }
    #endregion

    /// <summary>
    /// The finalizer passes false, so page renderers are not touched and only the stream and field
    /// cleanup runs.
    /// </summary>
    ~LoadedPdfDocument()
    {
        ReleaseResources(false);
    }

    #region static methods
    /// <summary>
    /// Rejects a null path or a missing file. A file with the read-only attribute is opened for
    /// reading only. Other files are tried for read-write with readers allowed to share, and an
    /// IOException, such as a lock held elsewhere, falls back to a read-only open.
    /// </summary>
    private static Stream Open(string A_0)
    {
        FileInfo info;
        bool isReadOnly;

        FileStream openedStream;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        if (!File.Exists(A_0))
        {
            throw new ArgumentException(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
        }

        info = new FileInfo(A_0);
        isReadOnly = ((info.Attributes & FileAttributes.ReadOnly) != 0);

        if (isReadOnly)
        {
            return info.OpenRead();
        }

        try
        {
            openedStream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            openedStream = info.OpenRead();
        }

        return openedStream;
    }

    /// <summary>
    /// new MemoryStream(byte[]) wraps the caller's array without copying it. The constructors that
    /// call this either copy it again without trailing zeros or use it as the backing stream.
    /// </summary>
    private static Stream Open(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        return new MemoryStream(A_0);
    }
    #endregion

    /// <summary>
    /// Saves the whole document into fwo first, then requires the backing stream to be writable.
    /// With IncrementalUpdate on, the writer receives the value of its own ᜅ and WriteDocument
    /// appends the objects. Otherwise the writer receives 0 and a full Save rewrites fwh. When a
    /// path was recorded, the complete backing stream is finally copied into that file.
    /// </summary>
    public void SaveChanges()
    {
        byte[] Buf;
        int NumBytes;

        Save(fwo);
        if (!fwh.CanWrite)
        {
            throw new PdfException("You are saving file to a read-only file. Please save to a new pdf file or change the attributes of file.");
        }

        using (PdfWriter CrossTableWithWriter = new PdfWriter(fwh))
        {
            if (FileStructure.IncrementalUpdate)
            {
                CrossTableWithWriter.ᜁ(CrossTableWithWriter.ᜅ());
                WriteDocument(CrossTableWithWriter);
            }
            else
            {
                CrossTableWithWriter.ᜁ(0);
                Save(fwh);
            }

            // Documents opened from bytes or streams have no fww, so the work ends once the
            // backing stream is written.
            if (String.IsNullOrEmpty(fww))
            {
                return;
            }

            using (FileStream fs = new FileStream(fww, FileMode.Open, FileAccess.Write))
            {
                // The whole backing stream is buffered in one array. Its Length is cast to int,
                // which limits this to streams under 2 GB.
                NumBytes = (int)fwh.Length;
                fwh.Position = 0;
                Buf = new byte[NumBytes];
                fwh.Read(Buf, 0, NumBytes);
                fs.Write(Buf, 0, NumBytes);
                fs.Flush();
            }
        }
    }

    /// <summary>
    /// Creates an empty form widget only when fwj is null, in the same way FormWidget does for
    /// signed documents without an AcroForm. Repeated calls do nothing more.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (fwj == null)
        {
            fwj = new PdfFormWidget(CrossTable);
            Catalog.ᜁ("OpenAction", new PdfReference(fwj));
            Catalog.ᜀ(fwj);
        }
    }

    /// <summary>
    /// Finds the named signature field and resolves its V entry, which may be direct or a
    /// reference, to the signature dictionary. The bytes covered by its byte range are read from
    /// the backing stream and passed to the verifier built from that dictionary. A null or empty
    /// name, a form without fields and an unknown name all throw. A missing V dictionary returns
    /// false, and any exception while reading or checking is rethrown as ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string A_0)
    {
        PdfFormWidget widget;
        PdfSignatureFieldWidget signatureFieldWidget;
        PdfDictionary Dictionary;
        PdfDictionary signDictionary;

        PdfArray rangeArray;
        byte[] fileBytes;
        PdfSignatureFieldWidget widget1;
        PdfDictionary signDict;
        bool m_verified = false;

        if (A_0 == null || A_0 == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 7));
        }
        // A direct cast: if Form holds some other PdfForm type, this throws InvalidCastException.
        widget = (PdfFormWidget)Form;
        if (widget != null)
        {
            if (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 7));
            }
        }
        signatureFieldWidget = GetPdfSignatureFieldWidget(widget, A_0);
        if (signatureFieldWidget == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 7), A_0));
        }
        Dictionary = signatureFieldWidget.Dictionary;

        try
        {
            if (Dictionary.ᜈ("V") is PdfReference)
            {
                signDictionary = (Dictionary.ᜈ("V") as PdfReference).ᜅ() as PdfDictionary;
            }
            else
            {
                signDictionary = Dictionary.ᜈ("V") as PdfDictionary;
            }
            if (signDictionary == null)
            {
                return false;
            }

            // When ByteRange is absent, a second key of the signature dictionary is tried.
            rangeArray = signDictionary.ᜈ("ByteRange") as PdfArray;
            if (rangeArray == null)
            {
                rangeArray = signDictionary.ᜈ(PdfNamedAction.b("", 7)) as PdfArray;
            }
            fileBytes = GetBytesFromPdfFile(rangeArray);

            // The field is looked up a second time. When its own dictionary has a certain entry
            // whose string differs from the name, that entry's array is used as the range instead.
            widget1 = GetPdfSignatureFieldWidget(widget, A_0);
            signDict = widget1 != null ? widget1.Dictionary : null;
            if (signDict != null && signDict.ᜈ(PdfNamedAction.b("", 7)) != null
                && (signDict.ᜈ(PdfNamedAction.b("", 7)) as PdfFileSpecItem).ᜆ() != A_0)
            {
                rangeArray = signDict.ᜈ(PdfNamedAction.b("", 7)) as PdfArray;
                if (rangeArray == null)
                {
                    rangeArray = signDict.ᜈ(PdfNamedAction.b("", 7)) as PdfArray;
                }
                m_verified = PdfSignatureVerifier.ᜀ(signDictionary).ᜀ(GetBytesFromPdfFile(rangeArray));
            }
            else
            {
                m_verified = PdfSignatureVerifier.ᜀ(signDictionary).ᜀ(fileBytes);
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 7), A_0));
        }
        return m_verified;
    }

    /// <summary>
    /// Returns the first signature field whose Signature has this SignatureName, or whose FT entry
    /// has this string. For each field the Signature test runs first. Non-signature fields and
    /// dictionaries without FT are skipped, and null is returned when nothing matches.
    /// </summary>
    private PdfSignatureFieldWidget GetPdfSignatureFieldWidget(PdfFormWidget formWidget, string signatureName)
    {
        PdfDictionary d2;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
            {
                continue;
            }
            d2 = signatureWidget.Dictionary;
            if (signatureWidget.Signature != null && signatureWidget.Signature.SignatureName == signatureName)
            {
                return signatureWidget;
            }
            if (d2 == null)
            {
                continue;
            }
            if (d2.ᜈ("FT") == null)
            {
                continue;
            }
            if ((d2.ᜈ("FT") as PdfFileSpecItem).ᜆ() == signatureName)
            {
                return signatureWidget;
            }
        }
        return null;
    }

    /// <summary>
    /// True when a signature field's FT entry resolves to an array holding a dictionary with a
    /// certain key and string value. Failing that, it is true when the catalog's Perms dictionary
    /// has a DocMDP key. A form with an empty field collection throws ApplicationException.
    /// </summary>
    internal bool HasValidSignature()
    {
        PdfFormWidget formWidget;
        PdfSignatureFieldWidget signatureField;
        PdfDictionary signatureDic;
        PdfArray signatures;
        PdfDictionary Dictionary;
        formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 2));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            signatureDic = signatureField.Dictionary;
            if (!signatureDic.ᜆ("FT"))
            {
                continue;
            }
            signatures = spr᯳.ᜂ(signatureDic.ᜈ("FT")) as PdfArray;
            // foreach casts every element to PdfDictionary, so each element of that array must be
            // a dictionary.
            foreach (PdfDictionary item in signatures)
            {
                if (item.ᜆ(PdfNamedAction.b("", 2)) && (spr᯳.ᜂ(item.ᜈ(PdfNamedAction.b("", 2))) as PdfFileSpecItem).ᜆ() == PdfNamedAction.b("", 2))
                {
                    return true;
                }
            }
        }
        // Perms must resolve to a dictionary. The presence of DocMDP alone is enough for true.
        Dictionary = spr᯳.ᜂ(Catalog.ᜈ("Perms")) as PdfDictionary;
        if (Dictionary == null)
        {
            return false;
        }
        return Dictionary.ᜆ("DocMDP");
    }

    /// <summary>
    /// Uses the same test as HasValidSignature, but each matching field is removed from the form's
    /// field collection. Afterwards DocMDP is dropped from the Perms dictionary when present.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget formWidget;
        PdfSignatureFieldWidget signatureField;
        PdfDictionary signatureDic;
        PdfArray signatures;
        PdfDictionary Dictionary;
        formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 8));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            signatureDic = signatureField.Dictionary;
            if (!signatureDic.ᜆ("FT"))
            {
                continue;
            }
            signatures = spr᯳.ᜂ(signatureDic.ᜈ("FT")) as PdfArray;
            foreach (PdfDictionary item in signatures)
            {
                if (item.ᜆ(PdfNamedAction.b("", 8)) && (spr᯳.ᜂ(item.ᜈ(PdfNamedAction.b("", 8))) as PdfFileSpecItem).ᜆ() == PdfNamedAction.b("", 8))
                {
                    formWidget.FieldsWidget.Remove(signatureField);
                }
            }
        }
        // Runs even when no field matched, so a DocMDP entry is removed in every case where Perms
        // has one.
        Dictionary = spr᯳.ᜂ(Catalog.ᜈ("Perms")) as PdfDictionary;
        if (Dictionary != null && Dictionary.ᜆ("DocMDP"))
        {
            Dictionary.ᜇ("DocMDP");
        }
    }

    /// <summary>
    /// Finds the first signature field that matches by FT string or by Signature name and returns
    /// the field after it, cast to a signature field. For example, with fields A (s1) and B (s2),
    /// both s1 and s2 give B, since a match at the last position returns itself. With no match, the
    /// last field examined is returned, which is null if that field is not a signature field.
    /// </summary>
    private PdfSignatureFieldWidget GetNextSignatureFieldWidget(PdfFormWidget formWidget, string SignatureName)
    {
        PdfDictionary signatureDictionary;
        PdfSignatureFieldWidget signatureWidget = null;
        bool matched;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
            {
                continue;
            }
            signatureDictionary = signatureWidget.Dictionary;
            matched = signatureDictionary != null
                && signatureDictionary.ᜈ("FT") != null
                && (signatureDictionary.ᜈ("FT") as PdfFileSpecItem).ᜆ() == SignatureName;
            if (!matched)
            {
                if (signatureWidget.Signature == null)
                {
                    continue;
                }
                if (signatureWidget.Signature.SignatureName != SignatureName)
                {
                    continue;
                }
            }
            if (i == formWidget.FieldsWidget.Count - 1)
            {
                return signatureWidget;
            }
            // The cast yields null when the following field is not a signature field.
            return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
        }
        return signatureWidget;
    }

    /// <summary>
    /// Checks the FT string first and the Signature name second, the reverse of
    /// GetPdfSignatureFieldWidget. The first match's V dictionary builds the verifier, and the
    /// bytes from its ᜄ are returned. Any exception there becomes ArgumentException with the name.
    /// No match returns null.
    /// </summary>
    internal byte[] GetSignatureContents(string A_0)
    {
        PdfFormWidget formWidget;
        PdfDictionary Dictionary;
        PdfDictionary signDictionary;
        PdfSignatureFieldWidget field;
        if (A_0 == null || A_0 == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 1));
        }
        formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 1));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            Dictionary = field.Dictionary;
            bool found = Dictionary != null
                && Dictionary.ᜈ("FT") != null
                && (Dictionary.ᜈ("FT") as PdfFileSpecItem).ᜆ() == A_0;
            if (!found)
            {
                if (field.Signature == null || field.Signature.SignatureName != A_0)
                {
                    continue;
                }
            }
            try
            {
                if (Dictionary.ᜈ("V") is PdfReference)
                {
                    signDictionary = (Dictionary.ᜈ("V") as PdfReference).ᜅ() as PdfDictionary;
                }
                else
                {
                    signDictionary = Dictionary.ᜈ("V") as PdfDictionary;
                }
                return PdfSignatureVerifier.ᜀ(signDictionary).ᜄ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 1), A_0));
            }
        }
        return null;
    }

    /// <summary>
    /// Matches only by the FT string, never by Signature name, and returns the bytes of the
    /// Contents entry in the V dictionary. A missing V or Contents fails inside the try and
    /// surfaces as ArgumentException with the name.
    /// </summary>
    internal byte[] GetSignatureData(string A_0)
    {
        PdfFormWidget formWidget;
        PdfDictionary ParentDic;
        PdfDictionary dictionary;
        PdfSignatureFieldWidget field;
        if (A_0 == null || A_0 == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 11));
        }
        formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 11));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            ParentDic = field.Dictionary;
            if (ParentDic == null || ParentDic.ᜈ("FT") == null)
            {
                continue;
            }
            if ((ParentDic.ᜈ("FT") as PdfFileSpecItem).ᜆ() != A_0)
            {
                continue;
            }
            try
            {
                if (ParentDic.ᜈ("V") is PdfReference)
                {
                    dictionary = (ParentDic.ᜈ("V") as PdfReference).ᜅ() as PdfDictionary;
                }
                else
                {
                    dictionary = ParentDic.ᜈ("V") as PdfDictionary;
                }
                return (dictionary.ᜈ("Contents") as PdfFileSpecItem).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 11), A_0));
            }
        }
        return null;
    }

    /// <summary>
    /// The range array holds offset and length pairs, and a trailing unpaired number is ignored
    /// because the count is halved. The first pass checks every pair against the backing stream
    /// length and sums the lengths. The second pass reads each span into the buffer.
    /// </summary>
    private byte[] GetBytesFromPdfFile(PdfArray rangeArray)
    {
        byte[] fileBytes;
        int firstLen = 0;
        long fileLength = fwh.Length;
        int rangeOffset, rangeLength;

        for (int i = 0; i < rangeArray.ᜈ() / 2; i++)
        {
            rangeOffset = (rangeArray.ᜂ(2 * i) as PdfNumber).ᜀ();
            rangeLength = (rangeArray.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            // The sums are done in long arithmetic so that offset plus length cannot overflow int.
            // Negative values, or a span that ends past the stream, throw PdfException.
            if (rangeOffset < 0 || rangeLength < 0
                || (long)rangeOffset + rangeLength > fileLength
                || (long)firstLen + rangeLength > fileLength)
            {
                throw new PdfException("The signature byte range lies outside the document.");
            }
            firstLen += rangeLength;
        }
        // For example, the ranges 0 100 and 300 50 on a 350-byte stream give a 150-byte buffer.
        // Bytes 0 to 99 land at index 0 and bytes 300 to 349 land at index 100.
        fileBytes = new byte[firstLen];
        firstLen = 0;
        for (int i = 0; i < rangeArray.ᜈ() / 2; i++)
        {
            ReadFromFile(fileBytes, (rangeArray.ᜂ(2 * i) as PdfNumber).ᜀ(), firstLen, (rangeArray.ᜂ(2 * i + 1) as PdfNumber).ᜀ());
            firstLen = (rangeArray.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
        }
        return fileBytes;
    }

    /// <summary>
    /// Reads A_3 bytes from offset A_1 of fwh into A_0 at index A_2. The stream position from
    /// before the call is then restored. The return value is what Read reported, which can be fewer
    /// bytes than requested.
    /// </summary>
    private int ReadFromFile(byte[] A_0, int A_1, int A_2, int A_3)
    {
        long k = fwh.Position;
        fwh.Seek(A_1, SeekOrigin.Begin);
        int i = fwh.Read(A_0, A_2, A_3);
        fwh.Seek(k, SeekOrigin.Begin);
        return i;
    }

    /// <summary>
    /// Replaces any cached collection with a new empty one and passes it to the catalog.
    /// Attachments calls this when the catalog has no Names dictionary.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        fwq = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(fwq);
        return fwq;
    }

    /// <summary>
    /// Replaces any cached bookmarks with an empty collection and sets the catalog's Outlines entry
    /// to a reference to it.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        fwk = new PdfBookmarkCollection();
        Catalog.ᜁ("Outlines", new PdfReference(fwk));

        return fwk;
    }

    /// <summary>
    /// Saves document to the specified stream
    /// </summary>
    /// <param name="A_0">Specifies the stream to save into.</param>
    public override void Save(Stream A_0)
    {
        spr᯳ crossTable;
        bool incremental;

        using (PdfWriter m_writer = new PdfWriter(A_0))
        {
            ᜥ();

            // Incremental output needs four things. The current Security.Enabled must equal the
            // load-time encrypted flag, the encryptor's ofn must return false when encrypted,
            // IncrementalUpdate must be on, and the header version must still equal
            // FileStructure.Version. A 1.2 file therefore always gets a full rewrite, because
            // SetDocumentVersion turned IncrementalUpdate off at load.
            incremental = Security.Enabled == fwi
                && (!fwi || !Security.Encryptor.ofn())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version;

            if (incremental)
            {
                // The original bytes go out first, so the new objects are appended after an
                // unchanged copy of the file.
                CopyOriginalData(m_writer);
                WriteDocument(m_writer);
            }
            else
            {
                crossTable = CrossTable;
                // A fresh cross table is built from values of the current one and installed for
                // the full write. The original is put back in finally, so it returns even when
                // writing throws.
                base.ᜀ(new spr᯳(crossTable.ᜉ(), crossTable.ᜇ()));
                CrossTable.ᜂ(this);
                try
                {
                    WriteDocument(m_writer);
                }
                finally
                {
                    base.ᜀ(crossTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
    {
        int i;
        int num;
        PdfField Field;
        // Creates the form widget only when there are fields to add and no form exists yet. Each
        // field is then added to Form.Fields for page A_1.
        if (A_2.Count > 0 && Form == null)
        {
            EnsureFormWidget();
        }
        num = A_2.Count;
        for (i = 0; i < num; i++)
        {
            Field = A_2[i];
            Form.Fields.ᜀ(Field, A_1);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfArray> A_2)
    {
        return (Pages.ᜀ(A_0, A_1, A_2));
    }

    /// <summary>
    /// Cached in fwn, which LoadMetadata may already have filled while opening. Otherwise an Info
    /// dictionary is wrapped when one resolves, and the base class's information is used when none
    /// does.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            PdfDictionary dict, documentInfo;
            if (fwn == null)
            {
                documentInfo = CrossTable.ᜋ();
                dict = spr᯳.ᜂ(documentInfo.ᜈ("Info")) as PdfDictionary;
                if (dict == null)
                {
                    fwn = base.DocumentInformation;
                }
                else
                {
                    fwn = new PdfDocumentInformation(dict, Catalog);
                }
            }
            return fwn;
        }
    }

    /// <summary>
    /// Creates a form widget only when Form is not a PdfFormWidget, then returns Form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureFormWidget();
        }
        return Form;
    }

    /// <summary>
    /// Runs the full release, including page renderers, and stops the finalizer from running it
    /// again.
    /// </summary>
    public override void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// fwm makes this run only once across Dispose, Close and the finalizer. Page renderers are
    /// disposed only on the explicit path. The backing stream is closed only when fwl marks it as
    /// owned. The stream, form, page and bookmark references are cleared in every case.
    /// </summary>
    private void ReleaseResources(bool A_0)
    {
        PdfPageBase mPage;
        sprἃ mPageRender;
        if (fwm)
        {
            return;
        }
        fwm = true;
        if (A_0)
        {
            if (Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    mPage = Pages[i];
                    mPageRender = mPage.RenderPage;
                    if (mPageRender != null)
                    {
                        mPageRender.Dispose();
                    }
                }
            }
        }
        if (fwl)
        {
            if (fwh != null)
            {
                fwh.Close();
                fwh.Dispose();
            }
        }
        fwh = null;
        fwj = null;
        MPages = null;
        fwk = null;
    }

    /// <summary>
    /// Closes the document and destroys all internal structures
    /// </summary>
    /// <param name="A_0">Closes all handles</param>
    public override void Close(bool A_0)
    {
        // Sections are cleared and the base close runs before Dispose. A second Close repeats only
        // those two steps, because ReleaseResources returns early once fwm is set.
        m_sections = null;
        base.Close(A_0);
        Dispose();
    }

    /// <summary>
    /// Creates a shallow copy of the document.
    /// </summary>
    public override object Clone()
    {
        // MemberwiseClone shares every reference field, including fwh and the cached form, pages
        // and bookmarks. Disposing one copy can therefore close the stream the other copy reads
        // from.
        return MemberwiseClone();
    }

    /// <summary>
    /// Ensures the catalog has a PageLabels dictionary and gives it a new Nums array. It then walks
    /// the Nums array of the PageLabels dictionary resolved through the cross table. For each
    /// element i it appends the running start key and the element yielded by the i-th page number
    /// from the PageNumber setter, or a default PdfPageNumber when that slot is null.
    /// </summary>
    internal void BuildPageNumbers()
    {
        PdfDictionary numTree;
        PdfDictionary pageLabelRoot;
        PdfReference pageLableArryRef;
        PdfDictionary rootParent;
        PdfArray nums;
        int maxKeyValue = 0;
        int i = 0;
        sprẕ parentArrIndirect;
        PdfPageNumber pageNumber;
        pageLabelRoot = Catalog.ᜈ("PageLabels") as PdfDictionary;
        if (pageLabelRoot == null)
        {
            pageLabelRoot = new PdfDictionary();
            Catalog.ᜀ("PageLabels", pageLabelRoot);
        }
        nums = new PdfArray();
        pageLabelRoot.ᜀ("Nums", nums);
        parentArrIndirect = Catalog.ᜈ("PageLabels");
        rootParent = CrossTable.ᜄ(parentArrIndirect) as PdfDictionary;
        PdfArray numTreeArray = rootParent.ᜈ("Nums") as PdfArray;

        while (i < numTreeArray.ᜈ())
        {
            pageNumber = fwt[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            // The start key grows by the item count of each referenced dictionary's Nums array. If
            // the first one has 4 items, the keys written are 0 and then 4.
            nums.ᜃ(new PdfNumber(maxKeyValue));
            pageLableArryRef = numTreeArray.ᜂ(i) as PdfReference;
            numTree = CrossTable.ᜄ(pageLableArryRef) as PdfDictionary;
            PdfArray pagelabelArray = numTree.ᜈ("Nums") as PdfArray;
            maxKeyValue += pagelabelArray.ᜈ();
            nums.ᜃ(((IPdfElement)pageNumber).ᜀ());

            i++;
        }
    }

    /// <summary>
    /// fwi is set once by CheckEncryption during opening. Save compares it with the current
    /// Security.Enabled to decide whether appending is possible.
    /// </summary>
    internal override bool IsEncrypted
    {
        get
        {
            return fwi;
        }
    }

    /// <summary>
    /// Opens documents
    /// </summary>
    /// <param name="A_0">Stream that contains pdf file data</param>
    /// <exception cref="LanvoDex.Exceptions.PdfDocumentException">Occurs when file requires password
    /// to open or password is wrong</exception>
    /// <exception cref="System.ArgumentException">Stream is not readable or not seekable</exception>
    private void OpenDocument(Stream A_0)
    {
        sprẕ catalogFlag;
        sprὥ sec;
        spr᯳ readerWithoutSecurity;
        if (!A_0.CanRead)
        {
            throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
        }
        if (!A_0.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
        }
        fwh = A_0;
        sec = new sprὥ();
        base.ᜀ(sec);
        m_sections = new PdfSectionCollection(this);
        readerWithoutSecurity = new spr᯳(A_0);
        readerWithoutSecurity.ᜂ(this);
        base.ᜀ(readerWithoutSecurity);
        fwi = CheckEncryption();
        base.ᜀ(LoadCatalog());
        LoadMetadata();
        SetDocumentVersion();
        ReadTaggedState();
        if (Catalog.ᜆ(PdfNamedAction.b("", 1)))
        {
            catalogFlag = Catalog.ᜈ(PdfNamedAction.b("", 1));
            if (catalogFlag is PdfBoolean && (catalogFlag as PdfBoolean).ᜃ())
            {
                HandleCatalogFlag();
            }
        }
    }

    private void HandleCatalogFlag()
    {
    }

    /// <summary>
    /// When the dictionary from CrossTable.ᜊ() has a certain dictionary entry holding a certain
    /// key, that value is copied into FileStructure.TaggedPdf. The value is cast without a check,
    /// so it must be a PdfBoolean.
    /// </summary>
    private void ReadTaggedState()
    {
        PdfBoolean T;
        PdfDictionary Root;
        Root = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 14)) as PdfDictionary;
        if (Root != null)
        {
            if (Root.ᜆ(PdfNamedAction.b("", 14)))
            {
                T = (Root.ᜈ(PdfNamedAction.b("", 14)) as PdfBoolean);
                FileStructure.TaggedPdf = (T.ᜃ());
            }
        }
    }

    /// <summary>
    /// Passing true lets ReadVersion switch IncrementalUpdate off for 1.2 files. The Save check
    /// passes false, so it has no such side effect.
    /// </summary>
    private void SetDocumentVersion()
    {
        FileStructure.Version = ReadVersion(true);
    }

    /// <summary>
    /// Reads from offset 0 of the backing stream with a new PdfReader. The first string must start
    /// with %PDF-, or the result is Version1_5. The string from the second call is then looked up
    /// in a static map of the eight keys %PDF-1.0 to %PDF-1.7, built on first use. A missing string
    /// or a key outside the map also gives Version1_5.
    /// </summary>
    private PdfVersion ReadVersion(bool A_0)
    {
        Dictionary<string, int> mDic;
        PdfReader reader;
        string versionStr;
        int headInd;
        PdfVersion result = PdfVersion.Version1_5;

        reader = new PdfReader(fwh);
        reader.ᜀ(0);
        versionStr = reader.ᜂ();

        if (!versionStr.StartsWith("%PDF-"))
        {
            return result;
        }

        versionStr = reader.ᜂ();
        if (versionStr == null)
        {
            return result;
        }

        if (PdfVersionMap.pdq == null)
        {
            mDic = new Dictionary<string, int>(8);
            mDic.Add("%PDF-1.0", 0);
            mDic.Add("%PDF-1.1", 1);
            mDic.Add("%PDF-1.2", 2);
            mDic.Add("%PDF-1.3", 3);
            mDic.Add("%PDF-1.4", 4);
            mDic.Add("%PDF-1.5", 5);
            mDic.Add("%PDF-1.6", 6);
            mDic.Add("%PDF-1.7", 7);

            PdfVersionMap.pdq = mDic;
        }

        if (PdfVersionMap.pdq.TryGetValue(versionStr, out headInd))
        {
            switch (headInd)
            {
                case 0:
                    result = PdfVersion.Version1_0;
                    break;
                case 1:
                    result = PdfVersion.Version1_1;
                    break;
                case 2:
                    result = PdfVersion.Version1_2;
                    if (A_0)
                    {
                        // Only the 1.2 case changes state, and only when A_0 is true.
                        FileStructure.IncrementalUpdate = false;
                    }
                    break;
                case 3:
                    result = PdfVersion.Version1_3;
                    break;
                case 4:
                    result = PdfVersion.Version1_4;
                    break;
                case 5:
                    result = PdfVersion.Version1_5;
                    break;
                case 6:
                    result = PdfVersion.Version1_6;
                    break;
                case 7:
                    result = PdfVersion.Version1_7;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Wraps the dictionary from CrossTable.ᜊ() in a new catalog object and passes both to
    /// PdfObjects.ᜀ. DetectModifications then checks the catalog before it is returned for
    /// installation.
    /// </summary>
    private sprᰪ LoadCatalog()
    {
        sprᰪ uReferencer;
        PdfDictionary docCatWithoutUnRef;
        uReferencer = new sprᰪ(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), uReferencer);
        docCatWithoutUnRef = uReferencer;
        if (docCatWithoutUnRef != null)
        {
            DetectModifications(docCatWithoutUnRef);
        }
        return uReferencer;
    }

    /// <summary>
    /// Sets IsDirty when Dests, given directly or by reference, is a dictionary containing Dests or
    /// Kids. A reference that resolves to something other than a dictionary is ignored.
    /// </summary>
    private void DetectModifications(PdfDictionary A_0)
    {
        PdfDictionary dictionary;
        PdfReference page;
        if (A_0.ᜆ("Dests"))
        {
            if (A_0.ᜈ("Dests") is PdfReference)
            {
                page = A_0.ᜈ("Dests") as PdfReference;
                dictionary = page.ᜅ() as PdfDictionary;
                if (dictionary != null && (dictionary.ᜆ("Dests") || dictionary.ᜆ("Kids")))
                {
                    IsDirty = true;
                }
            }
            else if (A_0.ᜈ("Dests") is PdfDictionary)
            {
                dictionary = A_0.ᜈ("Dests") as PdfDictionary;
                if (dictionary.ᜆ("Dests") || dictionary.ᜆ("Kids"))
                {
                    IsDirty = true;
                }
            }
        }
        // The AA test can only set the same flag, so it is skipped once the flag is on.
        if (IsDirty)
        {
            return;
        }
        if (A_0.ᜆ("AA"))
        {
            if (A_0.ᜈ("AA") is PdfReference)
            {
                page = A_0.ᜈ("AA") as PdfReference;
                dictionary = page.ᜅ() as PdfDictionary;
                if (dictionary != null && (dictionary.ᜆ("O") || dictionary.ᜆ(PdfNamedAction.b("", 8))))
                {
                    IsDirty = true;
                }
            }
            else if (A_0.ᜈ("AA") is PdfDictionary)
            {
                dictionary = A_0.ᜈ("AA") as PdfDictionary;
                if (dictionary.ᜆ("O") || dictionary.ᜆ(PdfNamedAction.b("", 8)))
                {
                    IsDirty = true;
                }
            }
        }
    }

    /// <summary>
    /// Resolves the Metadata entry of CrossTable.ᜋ(). A direct value is first wrapped in a
    /// PdfReference so that both forms go through the same resolve. For encrypted documents whose
    /// catalog has XMP data, the pdf, dc, pdfx, xapmm, xap and pdfaid string entries are replaced
    /// with non-empty XMP values that differ from them.
    /// </summary>
    private void LoadMetadata()
    {
        XmpMetadata info;
        DateTime modDate, creationDate;
        sprẕ metadataObjectIndirect;
        PdfDictionary metadataObjectWithoutUnRef = null;
        PdfReference adaptorObject;
        metadataObjectIndirect = CrossTable.ᜋ().ᜈ("Metadata");
        if (metadataObjectIndirect != null)
        {
            if (metadataObjectIndirect is PdfReference)
            {
                metadataObjectWithoutUnRef = spr᯳.ᜂ(metadataObjectIndirect) as PdfDictionary;
            }
            else
            {
                adaptorObject = new PdfReference(metadataObjectIndirect);
                metadataObjectWithoutUnRef = spr᯳.ᜂ(adaptorObject) as PdfDictionary;
            }
        }

        if (metadataObjectWithoutUnRef != null && fwi && Catalog.ᜊ() != null)
        {
            info = Catalog.ᜊ();
            if (metadataObjectWithoutUnRef.ᜆ("pdf") && info.PDFSchema != null)
            {
                if (info.PDFSchema.ᜅ() != string.Empty
                    && info.PDFSchema.ᜅ() != (metadataObjectWithoutUnRef.ᜈ("pdf") as PdfFileSpecItem).ᜆ())
                {
                    metadataObjectWithoutUnRef.ᜀ("pdf", new PdfFileSpecItem(info.PDFSchema.ᜅ()));
                }
            }
            if (metadataObjectWithoutUnRef.ᜆ("dc") && info.DublinCoreSchema.ᜍ().ᜄ() != null)
            {
                // Only the first item of the array from the Dublin Core schema is compared and
                // stored.
                if (info.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                    && info.DublinCoreSchema.ᜍ().ᜄ()[0] != (metadataObjectWithoutUnRef.ᜈ("dc") as PdfFileSpecItem).ᜆ())
                {
                    metadataObjectWithoutUnRef.ᜀ("dc", new PdfFileSpecItem(info.DublinCoreSchema.ᜍ().ᜄ()[0]));
                }
            }
            if (metadataObjectWithoutUnRef.ᜆ("pdfx") && info.DublinCoreSchema != null)
            {
                if (info.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                    && info.DublinCoreSchema.ᜂ().ᜀ() != (metadataObjectWithoutUnRef.ᜈ("pdfx") as PdfFileSpecItem).ᜆ())
                {
                    metadataObjectWithoutUnRef.ᜀ("pdfx", new PdfFileSpecItem(info.DublinCoreSchema.ᜂ().ᜀ()));
                }
            }
            if (metadataObjectWithoutUnRef.ᜆ("xapmm") && info.BasicSchema != null)
            {
                if (info.BasicSchema.ᜌ() != string.Empty
                    && info.BasicSchema.ᜌ() != (metadataObjectWithoutUnRef.ᜈ("xapmm") as PdfFileSpecItem).ᜆ())
                {
                    metadataObjectWithoutUnRef.ᜀ("xapmm", new PdfFileSpecItem(info.BasicSchema.ᜌ()));
                }
            }
            if (metadataObjectWithoutUnRef.ᜆ("xap") && info.BasicSchema != null)
            {
                creationDate = info.BasicSchema.ᜅ();
                if (creationDate.ToString() != string.Empty
                    && creationDate.ToString() != (metadataObjectWithoutUnRef.ᜈ("xap") as PdfFileSpecItem).ᜆ())
                {
                    // The format yyyyMMddhhmmsszz writes a 12-hour hour and a signed two-digit
                    // hour offset. For example, 15:05 with a +02:00 offset is written with hh as
                    // 03 and zz as +02.
                    metadataObjectWithoutUnRef.ᜀ("xap", new PdfFileSpecItem(info.BasicSchema.ᜅ().ToString("yyyyMMddhhmmsszz")));
                }
            }
            if (metadataObjectWithoutUnRef.ᜆ("pdfaid") && info.BasicSchema != null)
            {
                modDate = info.BasicSchema.ᜋ();
                if (modDate.ToString() != string.Empty
                    && modDate.ToString() != (metadataObjectWithoutUnRef.ᜈ("pdfaid") as PdfFileSpecItem).ᜆ())
                {
                    metadataObjectWithoutUnRef.ᜀ("pdfaid", new PdfFileSpecItem(info.BasicSchema.ᜋ().ToString("yyyyMMddhhmmsszz")));
                }
            }
        }
        // Any resolved metadata dictionary becomes the document information in fwn. The
        // DocumentInformation getter then returns it without looking up Info.
        if (metadataObjectWithoutUnRef != null)
        {
            fwn = new PdfDocumentInformation(metadataObjectWithoutUnRef, Catalog);
            PdfObjects.ᜀ(metadataObjectWithoutUnRef, ((IPdfElement)fwn).ᜀ());
        }
    }

    /// <summary>
    /// Returns false at once when CrossTable.ᜇ() gives no dictionary. Otherwise a null password
    /// becomes empty, and the first element of the ID array is taken as the file identifier. A new
    /// encryptor is configured from the dictionary and tested with the password. On success it is
    /// installed both in a new PdfSecurity and in the cross table, and true is returned.
    /// </summary>
    private bool CheckEncryption()
    {
        sprẕ encryptDict;
        PdfFileSpecItem fileID;
        PdfEncryptor secHandler;
        PdfDictionary trailerWithoutUnRef;
        PdfDictionary checkThisToDecrypt;
        bool m_decryptoreDone;
        PdfArray arrayWithoutUnRef;
        PdfSecurity pdfSecurity;
        m_decryptoreDone = false;
        trailerWithoutUnRef = CrossTable.ᜋ();
        checkThisToDecrypt = CrossTable.ᜇ();
        if (checkThisToDecrypt != null)
        {
            if (fwg == null)
            {
                fwg = string.Empty;
            }
            encryptDict = trailerWithoutUnRef.ᜈ("ID");
            if (encryptDict == null)
            {
                // A missing ID entry throws before any password test.
                throw new PdfDocumentException(PdfNamedAction.b("", 8));
            }
            arrayWithoutUnRef = encryptDict as PdfArray;
            fileID = arrayWithoutUnRef.ᜂ(0) as PdfFileSpecItem;
            m_decryptoreDone = true;

            secHandler = new PdfEncryptor();
            if (checkThisToDecrypt.ᜆ("Encrypt"))
            {
                secHandler.ᜁ((checkThisToDecrypt.ᜈ("Encrypt") as PdfBoolean).ᜃ());
            }
            secHandler.ᜁ(checkThisToDecrypt);
            if (!secHandler.ᜀ(fwg, fileID))
            {
                // Close runs before the throw, so the partly built document has already released
                // its stream and caches.
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 8));
            }
            checkThisToDecrypt.ᜃ(false);
            pdfSecurity = new PdfSecurity();
            pdfSecurity.Encryptor = secHandler;
            base.ᜀ(pdfSecurity);
            CrossTable.ᜀ(secHandler);
        }
        return m_decryptoreDone;
    }

    /// <summary>
    /// Resolves the catalog's AcroForm entry, which is null when absent or not a dictionary. When
    /// present, Fields must be an array, because its count is read.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        sprᰪ catalog;
        PdfDictionary dictionary;
        PdfArray fields;
        catalog = Catalog;
        dictionary = spr᯳.ᜂ(catalog.ᜈ("AcroForm")) as PdfDictionary;
        fields = new PdfArray();
        if (dictionary != null && dictionary.ᜆ("Fields"))
        {
            fields = dictionary.ᜈ("Fields") as PdfArray;
        }
        if (catalog.ᜆ("AcroForm") && fields.ᜈ() == 0)
        {
            dictionary = spr᯳.ᜂ(catalog.ᜈ("AcroForm")) as PdfDictionary;
        }
        return dictionary;
    }

    /// <summary>
    /// A null result makes Attachments create a new empty collection instead of loading one.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        sprᰪ catalog;
        PdfDictionary dictionary;
        catalog = Catalog;
        dictionary = spr᯳.ᜂ(catalog.ᜈ("Names")) as PdfDictionary;

        return dictionary;
    }

    /// <summary>
    /// Shared by both Save branches and by the incremental branch of SaveChanges. The page-label
    /// tree is rebuilt only if PageNumber was set. The writer goes to CrossTable.ᜅ, and a new sprṅ
    /// built on the writer is then installed through base.ᜀ.
    /// </summary>
    private void WriteDocument(PdfWriter A_0)
    {
        sprṅ crossRef;
        A_0.ᜀ(this);
        if (fwu)
        {
            BuildPageNumbers();
        }
        CrossTable.ᜅ(A_0);
        crossRef = new sprṅ(A_0);
        base.ᜀ(crossRef);
    }

    /// <summary>
    /// Copies the whole backing stream from position 0 into the writer. An incremental save
    /// therefore begins with the original file byte for byte. The int cast limits the copy to
    /// streams under 2 GB.
    /// </summary>
    private void CopyOriginalData(PdfWriter A_0)
    {
        byte[] b;
        long aa;
        aa = fwh.Length;
        b = new byte[aa];
        fwh.Position = 0;
        fwh.Read(b, 0, (int)aa);
        A_0.ᜀ(b);
    }

    /// <summary>
    /// Needs a stream that supports Length and Position. The source is read from position 0 into
    /// one array, the scan walks back from the last byte past zero bytes, and the remaining prefix
    /// is written to a new MemoryStream. For example, a file ending in a newline and two zero bytes
    /// keeps everything up to the newline.
    /// </summary>
    private Stream ReadWithoutTrailingZeros(Stream A_0)
    {
        byte[] b = new byte[A_0.Length];
        A_0.Position = 0;
        A_0.Read(b, 0, b.Length);
        int k = b.Length - 1;
        while (true)
        {
            if (b[k] != 0)
            {
                break;
            }
            k--;
        }
        byte[] Read = new byte[k + 1];
        Array.Copy(b, Read, k + 1);
        var memStr = new MemoryStream();
        memStr.Write(Read, 0, Read.Length);
        b = null;
        Read = null;
        return memStr;
    }
}
