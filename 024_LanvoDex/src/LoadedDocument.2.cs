/*
 * Loads an existing PDF and gives lazy access to its form, attachments, bookmarks, conformance
 * level and signatures, then saves it back. Every constructor reads the input into a new
 * MemoryStream with trailing zero bytes removed. Load then builds the object table, cross table,
 * security state, catalog, version and tagged state from that copy, which is kept as pfz. Several
 * getters cache their first result in a field and register new objects with the catalog. Signature
 * helpers find signature fields, gather the signed byte ranges from pfz and require the last range
 * to end exactly at the end of pfz. Save either appends an incremental update after the original
 * bytes, or rewrites the whole document through a temporary cross table that is always restored
 * afterwards.
 */
using System;
using System.Collections.Generic;

internal partial class LoadedDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
    /// <summary>
    /// Returns pgo. DetectSignatureFlags sets it while the catalog is created, and once it is true
    /// the second half of that detection returns early.
    /// </summary>
    internal bool IsFlagSet()
    {
        return pgo;
    }

    /// <summary>
    /// Within this file, only DetectSignatureFlags writes this flag, and it only ever writes true.
    /// </summary>
    internal void SetFlag(bool value)
    {
        pgo = value;
    }

    /// <summary>
    /// The getter reads pgl, while the setter appends the value to pgm (created on first use) and
    /// sets pgn. WriteDocument checks pgn, and BuildCrossReferenceStream pairs the pgm entries with
    /// page-tree kids by index.
    /// </summary>
    public override LanvoDex.PdfPageNumber PageNumber
    {
        get
        {
            return this.pgl;
        }
        set
        {
            if (pgm == null)
                pgm = new LanvoDex.PdfPageNumberCollection();
            // pgn tells WriteDocument to run BuildCrossReferenceStream on every later save of this
            // document.
            pgn = true;
            pgm.Add(value);
        }
    }

    internal string GetFileName()
    {
        return pgk;
    }

    internal void SetFileName(string value)
    {
        pgk = value;
    }

    /// <summary>
    /// Built once, on first read. If GetAttachmentsDictionary finds a dictionary, it is wrapped
    /// with the cross table and registered through Catalog.apcl. Otherwise CreateAttachments stores
    /// a new empty collection in pgj, so the return below is not null in either case.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
    {
        get
        {
            if (pgj == null)
            {
                PdfDictionary2 attachments = GetAttachmentsDictionary();
                if (attachments != null)
                {
                    pgj = new LanvoDex.Attachments.PdfAttachmentCollection(attachments, this.CrossTable);
                    Catalog.apcl(pgj);
                }
                else
                {
                    CreateAttachments();
                }
            }
            return pgj;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept; any other value reads and writes as RGB. For example,
    /// assigning any other enum member stores RGB in pgi.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        get
        {
            // The getter repeats the check, so callers only ever see one of the three allowed
            // values, whatever pgi holds.
            if (pgi == LanvoDex.Graphics.PdfColorSpace.RGB
                || pgi == LanvoDex.Graphics.PdfColorSpace.CMYK
                || pgi == LanvoDex.Graphics.PdfColorSpace.GrayScale)
            {
                return pgi;
            }
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        set
        {
            pgi = (value == LanvoDex.Graphics.PdfColorSpace.RGB
                || value == LanvoDex.Graphics.PdfColorSpace.CMYK
                || value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
                ? value
                : LanvoDex.Graphics.PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Returns pgs. The Form getter consults it when GetPageTreeRoot yields no dictionary, to
    /// decide whether to create an empty form widget and link it from the catalog.
    /// </summary>
    public bool IsSigned()
    {
        return pgs;
    }

    public void SetSigned(bool value)
    {
        pgs = value;
    }

    /// <summary>
    /// Resolved lazily, in a fixed order. First, an existing dictionary from GetPageTreeRoot is
    /// wrapped. Failing that, a signed document gets a new widget that is referenced from the
    /// catalog. Failing both, a single scan of page annotations runs. The result is cached in pgb,
    /// so later reads return it unchanged.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form
    {
        get
        {
            if (this.pgb == null)
            {
                PdfDictionary2 dictionary = GetPageTreeRoot();
                if (dictionary != null)
                {
                    pgb = new LanvoDex.Widget.PdfFormWidget(dictionary, this.CrossTable);
                    Catalog.apcl(pgb);
                }
                else if (IsSigned())
                {
                    pgb = new LanvoDex.Widget.PdfFormWidget(this.CrossTable);
                    Catalog.juw(LanvoDex.Actions.PdfNamedAction.b("", 15), new PdfReferenceHolder((IPdfWrapper)pgb));
                    Catalog.apcl(pgb);
                }

                // pgc is set before the scan, so the scan runs at most once. If it finds no
                // signature annotation, pgb stays null and later reads return null without
                // scanning again.
                if (pgb == null && !pgc)
                {
                    pgc = true;
                    LoadSignatureFields();
                }

                // Only a form wrapped from an existing dictionary gets its azu value here. Forms
                // created on the signed path or by the scan skip this step.
                if (dictionary != null && pgb != null)
                {
                    // azu receives the stored boolean only if the entry exists and is a
                    // PdfBoolean; absence or any other type gives false.
                    if (dictionary.juz(LanvoDex.Actions.PdfNamedAction.b("", 15))
                        && dictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfBoolean)
                    {
                        pgb.azu((dictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfBoolean).abkd());
                    }
                    else
                    {
                        pgb.azu(false);
                    }
                }
            }

            return this.pgb;
        }
    }

    /// <summary>
    /// Walks every page that is a PdfPageWidget and passes each of its TerminalAnnotation
    /// dictionaries to aybt on a temporary form. When that yields a field, the annotation and the
    /// field are added to pgb, which is created and registered on the first hit. The static
    /// PdfPageBase.cyb turns the whole scan off, and other page types are skipped.
    /// </summary>
    private void LoadSignatureFields()
    {
        // This widget is only used to call aybt on annotations. It is never stored or registered
        // with the catalog.
        var form = new LanvoDex.Widget.PdfFormWidget(this.CrossTable);
        LanvoDex.Fields.PdfField sigField = null;

        if (!LanvoDex.PdfPageBase.cyb)
        {
            for (var j = 0; j < Pages.Count; j++)
            {
                if (Pages[j] is LanvoDex.PdfPageWidget)
                {
                    var pdfPage = Pages[j] as LanvoDex.PdfPageWidget;
                    foreach (PdfDictionary2 annotation in pdfPage.TerminalAnnotation)
                    {
                        sigField = form.FieldsWidget.aybt(annotation);
                        if (sigField != null)
                        {
                            // pgb is created only on the first match, so a document without
                            // matching annotations keeps pgb null.
                            if (pgb == null)
                            {
                                pgb = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                                Catalog.apcl(pgb);
                            }

                            pgb.TerminalFields.Add(annotation);
                            pgb.FieldsWidget.aybt(sigField);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// On first read, an outline entry in the catalog is resolved through PdfCrossTable.ahow,
    /// wrapped and then passed to avqj. Without that entry, CreateBookmarks makes an empty
    /// collection and writes a reference to it into the catalog, so the entry exists from then on.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (this.pgd == null)
            {
                if (Catalog.juz(LanvoDex.Actions.PdfNamedAction.b("", 15)))
                {
                    PdfDictionary2 outlines = PdfCrossTable.ahow(Catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 15))) as PdfDictionary2;
                    pgd = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, this.CrossTable);
                    pgd.avqj();
                }
                else
                {
                    pgd = CreateBookmarks();
                }
            }
            return this.pgd;
        }
    }

    /// <summary>
    /// Created on first call and cached in pgt, so every caller shares one structure tree per
    /// document.
    /// </summary>
    internal PdfStructureTree GetStructureTree()
    {
        if (this.pgt == null)
        {
            pgt = new PdfStructureTree(this);
        }
        return pgt;
    }

    /// <summary>
    /// Detection runs only while pgq is None; an explicit set or an earlier detected level is
    /// returned as is. The first pass reads the output-intent array. The second pass reads the XMP
    /// metadata and either confirms the level, sets it, or resets it to None. Because None is not
    /// treated as cached, a document with no match is searched again on every read.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (this.pgq == LanvoDex.PdfConformanceLevel.None)
            {
                // The catalog value may be a reference holder, which is unwrapped through alni
                // before the array cast. Anything that is not an array leaves intents null and
                // sends control straight to the metadata pass.
                IPdfPrimitive outputIntents = Catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 14));
                if (outputIntents is PdfReferenceHolder)
                {
                    outputIntents = ((PdfReferenceHolder)outputIntents).alni();
                }
                PdfArray intents = outputIntents as PdfArray;

                if (intents != null)
                {
                    for (int i = 0; i < intents.apbw(); i++)
                    {
                        // Intent entries may be inline dictionaries or references to them; entries
                        // that are neither are skipped.
                        PdfDictionary2 intent = intents.apbv(i) as PdfDictionary2;
                        if (intent == null && intents.apbv(i) is PdfReferenceHolder)
                        {
                            intent = ((PdfReferenceHolder)intents.apbv(i)).alni() as PdfDictionary2;
                        }
                        if (intent == null)
                        {
                            continue;
                        }

                        PdfName subtype = intent.juo(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfName;
                        // The first intent whose subtype matches sets Pdf_A1B and stops the loop,
                        // so later intents are not examined.
                        if (subtype.adrr() == LanvoDex.Actions.PdfNamedAction.b("", 14))
                        {
                            this.pgq = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            break;
                        }

                        // The second test also needs the key in the document information
                        // dictionary before its string is read and compared, and a match yields
                        // Pdf_X1A2001.
                        if (subtype.adrr() == LanvoDex.Actions.PdfNamedAction.b("", 14)
                            && DocumentInformation.Dictionary.juz(LanvoDex.Actions.PdfNamedAction.b("", 14)))
                        {
                            PdfString documentInfo = DocumentInformation.Dictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfString;
                            if (documentInfo.mcq() == LanvoDex.Actions.PdfNamedAction.b("", 14))
                            {
                                this.pgq = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }

                // This pass runs when there was no intent array, or when the intents gave Pdf_A1B,
                // so that A1B is checked against the metadata. Pdf_X1A2001 skips it. For example,
                // intents that give A1B with no matching XMP node end with pgq reset to None.
                if (intents == null || this.pgq == LanvoDex.PdfConformanceLevel.Pdf_A1B)
                {
                    string pattern_0 = LanvoDex.Actions.PdfNamedAction.b("", 14);
                    string pattern_1 = LanvoDex.Actions.PdfNamedAction.b("", 14);
                    System.Xml.XmlElement xmlDoc = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool find = false;

                    // Only two levels are searched: the children of Xmpmeta and their children.
                    // Deeper nodes are never inspected.
                    foreach (System.Xml.XmlNode item in xmlDoc.ChildNodes)
                    {
                        foreach (System.Xml.XmlNode subItem in item.ChildNodes)
                        {
                            // The first test reads the two names as XML attributes of the node.
                            System.Xml.XmlAttribute attribute_0 = subItem.Attributes[pattern_0];
                            System.Xml.XmlAttribute attribute_1 = subItem.Attributes[pattern_1];

                            if (attribute_0 != null && attribute_1 != null
                                && attribute_0.Value == LanvoDex.Actions.PdfNamedAction.b("", 14)
                                && attribute_1.Value == LanvoDex.Actions.PdfNamedAction.b("", 14))
                            {
                                this.pgq = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                                find = true;
                                break;
                            }

                            // The second test reads the same two names as child elements, using
                            // the XmlNode indexer (the first child element with that name), and
                            // only for nodes whose inner XML contains the marker text.
                            if (subItem.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 14)))
                            {
                                // The first pair of element values yields Pdf_A1B. If that fails,
                                // the second pair of comparisons yields Pdf_A1A.
                                if (subItem[pattern_0] != null && subItem[pattern_0].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 14)
                                    && subItem[pattern_1] != null && subItem[pattern_1].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 14))
                                {
                                    this.pgq = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                                    find = true;
                                    break;
                                }

                                if (subItem[pattern_0] != null && subItem[pattern_0].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 14)
                                    && subItem[pattern_1] != null && subItem[pattern_1].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 14))
                                {
                                    this.pgq = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                                    find = true;
                                    break;
                                }
                            }
                        }

                        // find carries the inner break out to the outer loop, so the first
                        // matching node decides the level.
                        if (find)
                        {
                            break;
                        }
                    }

                    // With no match in the metadata, even an A1B result from the intent pass is
                    // reset to None.
                    if (!find)
                    {
                        this.pgq = LanvoDex.PdfConformanceLevel.None;
                    }
                }
            }
            return this.pgq;
        }
        // Stored without checks. Setting None makes the next read run detection again.
        set
        {
            this.pgq = value;
        }
    }

    /// <summary>
    /// OpenStream opens the file, and the chained constructor copies it into a trimmed MemoryStream
    /// and then disposes the file stream, because disposeStream is true. pge marks pfz as owned, so
    /// ReleaseResources closes it, and pgp keeps the path for WriteToFile.
    /// </summary>
    public LoadedDocument(string filename) : this(OpenStream(filename), true)
    {
        pge = true;
        pgp = filename;
    }

    /// <summary>
    /// Routes through the public stream-and-password constructor, which stores the password in pfy
    /// before Load reads it.
    /// </summary>
    public LoadedDocument(string filename, string password) : this(OpenStream(filename), password)
    {
        this.pge = true;
        this.SetFileName(password);
        this.pgp = filename;
    }

    /// <summary>
    /// The array is wrapped by OpenStream, copied by TrimTrailingZeros, and the wrapper is disposed
    /// by the chained constructor.
    /// </summary>
    public LoadedDocument(byte[] data) : this(OpenStream(data), true)
    {
        pge = true;
    }

    public LoadedDocument(byte[] data, string password) : this(OpenStream(data), password)
    {
        this.SetFileName(password);
        this.pge = true;
    }

    /// <summary>
    /// pgh starts as an empty MemoryStream that WriteToFile uses as the target of a full rewrite.
    /// TrimTrailingZeros copies the whole input first, so the caller's stream can be disposed
    /// before Load, which keeps only the copy.
    /// </summary>
    internal LoadedDocument(System.IO.Stream stream, bool disposeStream)
    {
        this.pgh = new System.IO.MemoryStream();
        if (stream != null)
        {
            System.IO.Stream decrypted;
            decrypted = this.TrimTrailingZeros(stream);
            if (disposeStream)
            {
                stream.Dispose();
            }
            this.Load(decrypted);
        }
        else
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
    }

    /// <summary>
    /// pfy must be set before Load, because Load passes it by reference to Security.doo.
    /// </summary>
    internal LoadedDocument(System.IO.Stream stream, string password, bool disposeStream)
    {
        this.pgh = new System.IO.MemoryStream();
        if (stream != null)
        {
            System.IO.Stream decrypted;
            decrypted = this.TrimTrailingZeros(stream);
            if (disposeStream)
            {
                stream.Dispose();
            }
            pfy = password;
            this.Load(decrypted);
        }
        else
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
    }

    /// <summary>
    /// The caller's stream is not disposed here and stays the caller's to close. pge is still set,
    /// because pfz is the internal copy.
    /// </summary>
    public LoadedDocument(System.IO.Stream stream)
    {
        this.pgh = new System.IO.MemoryStream();
        if (stream != null)
        {
            System.IO.Stream decrypted = this.TrimTrailingZeros(stream);
            this.Load(decrypted);
            this.pge = true;
        }
        else
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
    }

    /// <summary>
    /// A null password is rejected as well as a null stream. pge is left unset on this path, so
    /// ReleaseResources does not close pfz.
    /// </summary>
    public LoadedDocument(System.IO.Stream stream, string password)
    {
        this.pgh = new System.IO.MemoryStream();
        if (stream != null)
        {
            if (password != null)
            {
                pfy = password;
                System.IO.Stream decrypted = this.TrimTrailingZeros(stream);
                this.Load(decrypted);
            }
            else
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
            }
        }
        else
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
    }

    /// <summary>
    /// Runs ReleaseResources(false), which skips the per-page render contexts but still closes the
    /// streams and clears the cached objects.
    /// </summary>
    ~LoadedDocument()
    {
        this.ReleaseResources(false);
    }

    /// <summary>
    /// A null path throws ArgumentNullException, and a path that does not exist throws
    /// ArgumentException. Read-only files are opened with OpenRead. Other files are opened for
    /// reading with FileShare.Read, and if that throws IOException the call is retried with
    /// OpenRead.
    /// </summary>
    private static System.IO.Stream OpenStream(string filename)
    {
        if (filename != null)
        {
            if (!System.IO.File.Exists(filename))
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11));
            }
            System.IO.FileInfo file_info = new System.IO.FileInfo(filename);
            bool isReadOnly = ((file_info.Attributes & System.IO.FileAttributes.ReadOnly) != 0);
            if (isReadOnly)
            {
                return file_info.OpenRead();
            }
            else
            {
                try
                {
                    return file_info.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                }
                catch (System.IO.IOException)
                {
                    return file_info.OpenRead();
                }
            }
        }
        else
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
    }

    /// <summary>
    /// MemoryStream wraps the caller's array without copying it. TrimTrailingZeros makes the
    /// working copy later.
    /// </summary>
    private static System.IO.Stream OpenStream(byte[] data)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        return new System.IO.MemoryStream(data);
    }

    /// <summary>
    /// pfz must be writable, otherwise a PdfException is thrown. When the security state is
    /// unchanged and incremental update is on, the update is saved into pfz itself. Otherwise the
    /// document is rewritten into pgh, and if a path was given, the bytes of pfz are then written
    /// over the file at pgp.
    /// </summary>
    public void WriteToFile()
    {
        pfz.Position = 0L;
        if (!pfz.CanWrite)
        {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        PdfWriter writer = new PdfWriter(pfz);
        try
        {
            if (Security.Enabled == pga
                && !(pga && Security.Encryptor.aqsz())
                && FileStructure.IncrementalUpdate
                && pfz.CanWrite)
            {
                writer.afab(0L);
                Save(pfz);
            }
            else
            {
                // On this path the output goes to pgh, and pfz is left as loaded, apart from the
                // position reset above.
                Save(pgh);
                if (!string.IsNullOrEmpty(pgp))
                {
                    System.IO.FileStream fileStream;
                    fileStream = new System.IO.FileStream(pgp, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                    try
                    {
                        int length;
                        // The whole of pfz is read from position 0 and written to the start of the
                        // file, which is opened for writing without truncation.
                        length = (int)pfz.Length;
                        pfz.Position = 0;
                        byte[] data;
                        data = new byte[length];
                        pfz.Read(data, 0, length);
                        fileStream.Write(data, 0, length);
                        fileStream.Flush();
                    }
                    finally
                    {
                        if (fileStream != null)
                            fileStream.Dispose();
                    }
                }
            }
        }
        finally
        {
            ((System.IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// Does nothing if a form already exists. Otherwise it creates an empty widget, stores a
    /// reference to it in the catalog and registers it. AddFields and GetForm rely on this.
    /// </summary>
    public void CreateFormWidget()
    {
        if (pgb == null)
        {
            this.pgb = new LanvoDex.Widget.PdfFormWidget(this.CrossTable);
            Catalog.juw(LanvoDex.Actions.PdfNamedAction.b("", 17), new PdfReferenceHolder((IPdfWrapper)pgb));
            Catalog.apcl(pgb);
        }
    }

    /// <summary>
    /// Throws for a null or empty name, for a form with no fields, and for a name that matches no
    /// signature field. It returns false when the field has no signature dictionary. A valid
    /// signature still fails unless the last byte range ends at the end of pfz, so any bytes after
    /// the signed region give false.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        // Reading Form can trigger its lazy load, including the one-time scan of page annotations
        // for signature fields.
        LanvoDex.Widget.PdfFormWidget pdfForm = (LanvoDex.Widget.PdfFormWidget)this.Form;
        if (pdfForm != null && (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        LanvoDex.Widget.PdfSignatureFieldWidget signatureField;
        signatureField = this.FindSignatureField(pdfForm, signatureName);
        if (signatureField == null)
        {
            throw new System.ApplicationException(string.Format("No signature found with name ''{0}''", signatureName));
        }

        PdfDictionary2 fieldDictionary;
        fieldDictionary = signatureField.Dictionary;
        bool returnValue;
        try
        {
            PdfDictionary2 signDictionary;
            // The signature dictionary may be stored inline or behind a reference holder, which is
            // unwrapped through alni.
            if (fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 9)) is PdfReferenceHolder)
            {
                signDictionary = ((PdfReferenceHolder)fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 9))).alni() as PdfDictionary2;
            }
            else
            {
                signDictionary = fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfDictionary2;
            }

            if (signDictionary == null)
            {
                return false;
            }

            PdfArray contents;
            contents = signDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfArray;
            byte[] fileData;
            fileData = this.GetSignedBytes(contents);
            // The signed bytes are rebuilt from the byte-range array, and the boolean from the
            // processor built by pcd becomes the result.
            returnValue = PdfSignatureProcessor.pcd(signDictionary).__nef2d127de37b942baad06145(fileData);

            if (returnValue)
            {
                // position is the end of the last range: offset plus length of the final pair. For
                // example, ranges [0, 100, 300, 700] give 1000, so a pfz of 1200 bytes returns
                // false. Fewer than two entries leave position at 0.
                int position = 0;
                if (contents.apbw() >= 2)
                {
                    int offset;
                    offset = (contents.apbv(contents.apbw() - 2) as PdfNumber).adrf();

                    int length;
                    length = (contents.apbv(contents.apbw() - 1) as PdfNumber).adrf();
                    position = offset + length;
                }
                if (pfz.Length != position)
                {
                    returnValue = false;
                }
            }
        }
        catch (System.Exception)
        {
            // Any failure inside the try, including the range checks in GetSignedBytes, is
            // rethrown as an ArgumentException with the name-based message. The original exception
            // is not attached.
            throw new ArgumentException(string.Format("No signature found with name ''{0}''", signatureName));
        }
        return returnValue;
    }

    /// <summary>
    /// The negation of VerifySignature; its exceptions pass through unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string signatureName)
    {
        return !this.VerifySignature(signatureName);
    }

    /// <summary>
    /// A linear scan in field order. A signature field matches either through its
    /// Signature.SignatureName or through the string entry in its dictionary, and the first match
    /// is returned, so a later field with the same name is never found. Fields that are not
    /// signature fields are skipped.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName)
    {
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        int j = 0;
        while (j < form.FieldsWidget.Count)
        {
            field = form.FieldsWidget[j] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field != null)
            {
                PdfDictionary2 fieldDictionary;
                fieldDictionary = field.Dictionary;
                if (field.Signature != null && field.Signature.SignatureName == signatureName)
                {
                    return field;
                }
                if (fieldDictionary != null && fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 1)) != null)
                {
                    if ((fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).mcq() == signatureName)
                    {
                        return field;
                    }
                }
            }
            j++;
        }

        return null;
    }

    /// <summary>
    /// Scans the signature fields for an array entry whose dictionaries hold a string equal to the
    /// marker, and returns true on the first hit. If none matches, the answer comes from whether a
    /// dictionary referenced by the catalog contains a given key. Elements of the array are cast to
    /// dictionaries by the foreach.
    /// </summary>
    internal bool HasSignedFields()
    {
        var form = (LanvoDex.Widget.PdfFormWidget)this.Form;
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }

        int j = 0;
        while (j < form.FieldsWidget.Count)
        {
            field = form.FieldsWidget[j] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field != null)
            {
                PdfDictionary2 fieldDictionary;
                fieldDictionary = field.Dictionary;
                if (fieldDictionary.juz(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                {
                    var fieldTypeArray = PdfCrossTable.ahow(fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfArray;
                    foreach (PdfDictionary2 key in fieldTypeArray)
                    {
                        if (key.juz(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                        {
                            if ((PdfCrossTable.ahow(key.juo(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfString).mcq() == LanvoDex.Actions.PdfNamedAction.b("", 19))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            j++;
        }

        // Fallback check: a missing or non-dictionary catalog entry, or one without the key, gives
        // false.
        var valueDict = PdfCrossTable.ahow(Catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfDictionary2;
        if (valueDict == null)
        {
            return false;
        }
        if (!valueDict.juz(LanvoDex.Actions.PdfNamedAction.b("", 19)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses the same walk as HasSignedFields, but removes each matching field from FieldsWidget
    /// instead of returning. It then deletes the key through jva from the dictionary that the
    /// catalog references.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        var form = (LanvoDex.Widget.PdfFormWidget)this.Form;
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        int j = 0;
        while (j < form.FieldsWidget.Count)
        {
            field = form.FieldsWidget[j] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field != null)
            {
                PdfDictionary2 fieldDictionary;
                fieldDictionary = field.Dictionary;
                if (fieldDictionary.juz(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                {
                    PdfArray fieldTypeArray;
                    fieldTypeArray = PdfCrossTable.ahow(fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 8))) as PdfArray;

                    foreach (PdfDictionary2 fieldTypeArrayKey in fieldTypeArray)
                    {
                        if (fieldTypeArrayKey.juz(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                        {
                            if ((PdfCrossTable.ahow(fieldTypeArrayKey.juo(LanvoDex.Actions.PdfNamedAction.b("", 8))) as PdfString).mcq() == LanvoDex.Actions.PdfNamedAction.b("", 8))
                            {
                                form.FieldsWidget.Remove(field);
                            }
                        }
                    }
                }
            }
            j++;
        }

        var catalog = PdfCrossTable.ahow(Catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 8))) as PdfDictionary2;
        if (catalog.juz(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            catalog.jva(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
    }

    /// <summary>
    /// Returns null when no signature dictionary matches, when its entry is a PdfNullPrimitive, or
    /// when reading the content throws, because that exception is swallowed.
    /// FindSignatureDictionary runs outside the try, so its argument and empty-form exceptions
    /// still reach the caller.
    /// </summary>
    internal byte[] GetSignatureContent(string signatureName)
    {
        byte[] returnValue = default(byte[]);
        PdfDictionary2 actualDictionary;
        actualDictionary = this.FindSignatureDictionary(signatureName);
        if (actualDictionary == null)
        {
            return null;
        }
        try
        {
            IPdfPrimitive catalogName;
            catalogName = actualDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 6));
            if (catalogName is PdfNullPrimitive)
            {
                returnValue = null;
            }
            else
            {
                returnValue = PdfSignatureProcessor.pcd(actualDictionary).__n19581e27de7ced00ff1ce50b();
            }
        }
        catch
        {
            return null;
        }
        return returnValue;
    }

    /// <summary>
    /// Returns null when no dictionary matches. Otherwise it returns the bytes from mcv of a string
    /// entry, and any failure, such as a missing or non-string entry, becomes an ArgumentException
    /// naming the signature.
    /// </summary>
    internal byte[] GetSignatureValue(string signatureName)
    {
        PdfDictionary2 actualDictionary;
        actualDictionary = FindSignatureDictionary(signatureName);
        if (actualDictionary == null)
        {
            return null;
        }
        try
        {
            var value = (actualDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfString).mcv();
            return value;
        }
        catch
        {
            throw new ArgumentException(string.Format("Couldn't get signature using test value ''{0}''", signatureName));
        }
    }

    /// <summary>
    /// Unlike FindSignatureField, this matches only on the string entry of the field dictionary,
    /// not on Signature.SignatureName. It returns the referenced dictionary, unwrapping a reference
    /// holder through alni, or the inline one. The cast gives null when the value is not a
    /// dictionary.
    /// </summary>
    internal PdfDictionary2 FindSignatureDictionary(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        var form = (LanvoDex.Widget.PdfFormWidget)this.Form;
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        int j = 0;
        while (j < form.FieldsWidget.Count)
        {
            field = form.FieldsWidget[j] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field != null)
            {
                PdfDictionary2 fieldDictionary = field.Dictionary;
                if (fieldDictionary != null
                    && fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 17)) != null
                    && (fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfString).mcq() == signatureName)
                {
                    if (fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReferenceHolder)
                    {
                        return (fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReferenceHolder).alni() as PdfDictionary2;
                    }

                    return fieldDictionary.juo(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfDictionary2;
                }
            }
            j++;
        }

        return null;
    }

    /// <summary>
    /// Works in two passes. The first pass checks every offset and length pair against pfz and sums
    /// the lengths. The second pass allocates one buffer and copies each range back to back. For
    /// example, [0, 100, 300, 700] over 1000 bytes gives an 800-byte buffer, holding bytes 0–99 and
    /// then bytes 300–999. An odd trailing entry is ignored because of the division by two.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        byte[] returnValue = default(byte[]);
        long sourceLength = pfz.Length;
        long totalLength = 0;
        int arrayIndex = 0;
        while (arrayIndex < byteRange.apbw() / 2)
        {
            int rangeOffset = (byteRange.apbv(2 * arrayIndex) as PdfNumber).adrf();
            int rangeLength = (byteRange.apbv(2 * arrayIndex + 1) as PdfNumber).adrf();
            // The test compares offset against sourceLength - length rather than adding them, so
            // that large values cannot overflow. For example, offset 900 and length 200 over 1000
            // bytes fails, because 900 > 800.
            if (rangeOffset < 0 || rangeLength < 0 || rangeOffset > sourceLength - rangeLength)
            {
                throw new System.ArgumentException("Byte range lies outside the document.", "byteRange");
            }
            totalLength = totalLength + rangeLength;
            // The running total is kept as a long, so it can be checked against both the document
            // length and int.MaxValue before the cast below.
            if (totalLength > sourceLength || totalLength > int.MaxValue)
            {
                throw new System.ArgumentException("Byte range exceeds the document length.", "byteRange");
            }
            arrayIndex = arrayIndex + 1;
        }

        int fileLength = (int)totalLength;
        returnValue = new byte[fileLength];
        fileLength = 0;
        int bufferIndex = 0;
        while (bufferIndex < byteRange.apbw() / 2)
        {
            int offset;
            offset = (byteRange.apbv(2 * bufferIndex) as PdfNumber).adrf();
            int length;
            length = (byteRange.apbv(2 * bufferIndex + 1) as PdfNumber).adrf();
            // Checks the space left in the buffer before each copy, so a copy can never run past
            // the size computed in the first pass.
            if (length > returnValue.Length - fileLength)
            {
                throw new System.ArgumentException("Byte range exceeds the document length.", "byteRange");
            }
            this.ReadFromSource(returnValue, offset, fileLength, length);
            fileLength = fileLength + length;
            bufferIndex = bufferIndex + 1;
        }

        return returnValue;
    }

    /// <summary>
    /// Saves the current position of pfz, reads count bytes from absolute position into buffer at
    /// index, then restores the position, so callers that walk pfz are not disturbed. It returns
    /// the count that Read reports.
    /// </summary>
    private int ReadFromSource(byte[] buffer, int position, int index, int count)
    {
        long current;
        current = pfz.Position;
        pfz.Seek(position, System.IO.SeekOrigin.Begin);
        int read;
        read = pfz.Read(buffer, index, count);
        pfz.Seek(current, System.IO.SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces pgj with a new empty collection. It then calls apcv on the catalog and hands the
    /// collection to spl on the object returned by apco, so the catalog holds the new collection.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
    {
        pgj = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.apcv();
        Catalog.apco().spl(this.pgj);
        return this.pgj;
    }

    /// <summary>
    /// Replaces pgd with an empty collection and stores a reference to it in the catalog, so a
    /// later Bookmarks read finds the catalog entry.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
    {
        pgd = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.juw(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfReferenceHolder((IPdfWrapper)this.pgd));
        return this.pgd;
    }

    /// <summary>
    /// Incremental save is used only when all of these hold: the security enabled state still
    /// equals pga; it is not the case that pga is set and the encryptor reports aqsz;
    /// IncrementalUpdate is on; and the header version still equals FileStructure.Version. The
    /// original bytes are then written first and the changes are appended. Any other case is a full
    /// rewrite.
    /// </summary>
    public override void Save(System.IO.Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            cvc();
            if (Security.Enabled == pga
                && !(pga && Security.Encryptor.aqsz())
                && FileStructure.IncrementalUpdate
                && this.GetPdfVersion(false) == FileStructure.Version)
            {
                this.CopyOriginalData(writer);
                // pgr is set only on the incremental path, before WriteDocument runs.
                pgr = true;
                this.WriteDocument(writer);
            }
            else
            {
                PdfCrossTable originalTable = CrossTable;
                // The full rewrite uses a fresh cross table built from the original's ahou and
                // ahpb. The original is put back in the finally block, so the document keeps its
                // loaded table even if writing throws.
                this.cum(new PdfCrossTable(originalTable.ahou(), originalTable.ahpb()));
                CrossTable.ahow((LanvoDex.PdfDocumentBase)this);
                if (originalTable.ahoy() != null)
                {
                    foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in originalTable.ahoy().juy())
                    {
                        // Only trailer entries whose key matches in lower case are carried over,
                        // so the key's case is ignored.
                        if (entry.Key != null && entry.Key.adrr().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 11))
                        {
                            CrossTable.ahoy().juy().Add(entry.Key, entry.Value);
                        }
                    }
                }
                try
                {
                    this.WriteDocument(writer);
                }
                finally
                {
                    this.cum(originalTable);
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when the list has at least one field and Form is null, so an empty
    /// list changes nothing. Each field is then passed to Form.Fields.bal together with the target
    /// page.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            this.CreateFormWidget();
        }

        int j = 0;
        // The count is taken once before the loop.
        int limit = fields.Count;
        while (j < limit)
        {
            var field = fields[j];
            Form.Fields.bal(field, page);
            j = j + 1;
        }
    }

    /// <summary>
    /// Delegates to Pages.Add, passing the source document, the page and the references list, and
    /// returns the page it produces.
    /// </summary>
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArray> references)
    {
        LanvoDex.PdfPageBase clonedPage = Pages.Add(document, page, references);
        return clonedPage;
    }

    public override LanvoDex.PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    /// <summary>
    /// Creates a form widget when Form is not a PdfFormWidget, then returns Form. Because
    /// CreateFormWidget fills pgb, that read returns the new widget.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        var form = this.Form as LanvoDex.Widget.PdfFormWidget;
        if (form == null)
        {
            this.CreateFormWidget();
        }

        return this.Form;
    }

    /// <summary>
    /// Performs a full release including page render contexts, then stops the finalizer from
    /// running.
    /// </summary>
    public override void Dispose3()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// pgf makes the release happen only once, whether it is reached from Dispose3 or the
    /// finalizer. Render contexts are disposed only when disposing is true. pfz is closed only when
    /// pge marks it as owned, while pgh is always closed. The cached streams, form, pages and
    /// bookmarks are then cleared.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (pgf)
            return;
        pgf = true;
        if (disposing)
        {
            for (int i = 0; i < Pages.Count; ++i)
            {
                LanvoDex.PdfPageBase page = Pages[i];
                PdfRenderContext g = page.RenderPage;
                if (g != null)
                    g.Dispose();
            }
        }
        if (pge && pfz != null)
        {
            pfz.Close();
            pfz.Dispose();
        }
        if (pgh != null)
        {
            pgh.Close();
            pgh = null;
        }
        pfz = null;
        pgb = null;
        MPages = null;
        pgd = null;
    }

    public override void Close(bool dispose)
    {
        // m_sections is cleared before the base close runs.
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow: the copy shares pfz, pgh and every cached collection with the
    /// original, so releasing either one closes streams the other still uses.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Makes sure the catalog has its dictionary, gives it a fresh array, then walks the kids of
    /// the page tree. For each kid it adds a starting index and the matching pgm entry, and each
    /// kid's array size advances the index. For example, kids with 3 and 5 entries give [0,
    /// number0, 3, number1].
    /// </summary>
    internal void BuildCrossReferenceStream()
    {
        PdfDictionary2 pageLabels = Catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfDictionary2;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary2();
            Catalog.jun(LanvoDex.Actions.PdfNamedAction.b("", 3), pageLabels);
        }

        // A new array replaces the old one on each call, so repeated saves do not accumulate
        // entries.
        PdfArray collection = new PdfArray();
        pageLabels.jun(LanvoDex.Actions.PdfNamedAction.b("", 3), collection);
        IPdfPrimitive pagesReference = Catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 3));
        PdfDictionary2 pages = CrossTable.ahpd(pagesReference) as PdfDictionary2;
        PdfArray kids = pages.juo(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfArray;

        int threshold = 0;
        int count = 0;
        while (count < kids.apbw())
        {
            LanvoDex.PdfPageNumber pageNumber = pgm[count];
            // A null entry in pgm is replaced by a default PdfPageNumber, so every kid still gets
            // a pair.
            if (pageNumber == null)
            {
                pageNumber = new LanvoDex.PdfPageNumber();
            }
            collection.Add(new PdfNumber(threshold));
            PdfReferenceHolder hold = kids.apbv(count) as PdfReferenceHolder;
            PdfDictionary2 kid = CrossTable.ahpd(hold) as PdfDictionary2;
            PdfArray data = kid.juo(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfArray;
            threshold = threshold + data.apbw();
            collection.Add(((IPdfWrapper)pageNumber).__n6b86b273ff34fce19d6b804e());
            count = count + 1;
        }
    }

    /// <summary>
    /// Returns pga, which Load sets from Security.doo. It is not updated later in this file.
    /// </summary>
    internal override bool IsSecurityEnabled
    {
        get
        {
            return pga;
        }
    }

    /// <summary>
    /// The stream must be readable and seekable, or ArgumentException is thrown. pfz is assigned
    /// first because GetPdfVersion reads it. The object table is installed before the cross table
    /// is parsed, and the catalog must exist before LoadFileStructure, because the version check
    /// reads the catalog.
    /// </summary>
    private void Load(System.IO.Stream stream)
    {
        if (!stream.CanRead)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        if (!stream.CanSeek)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Actions.PdfNamedAction.b("", 16));
        }

        pfz = stream;
        PdfObjectTable objectTable = new PdfObjectTable();
        this.cum(objectTable);

        this.m_sections = new LanvoDex.PdfSectionCollection(this);
        PdfCrossTable crossT = new PdfCrossTable(stream, (LanvoDex.PdfDocumentBase)this);
        // When ahot().gvp is false, a PdfXrefReader reads the entries from the same stream and gvy
        // feeds them back into the cross table.
        if (!crossT.ahot().gvp)
        {
            PdfXrefReader reader = new PdfXrefReader(stream, crossT.ahot());
            var entries = reader.gwx();
            crossT.ahot().gvy(entries, crossT);
        }

        this.cum(crossT);
        // pfy holds the password given to the constructor, or null on paths without one, and doo
        // receives it by reference.
        pga = Security.doo(ref pfy);
        this.cum(CreateCatalog());

        LoadFileStructure();
        LoadTaggedState();
    }

    /// <summary>
    /// FileStructure.TaggedPdf is set only when the ahoq dictionary has a dictionary entry holding
    /// the key. Otherwise TaggedPdf is left unchanged.
    /// </summary>
    private void LoadTaggedState()
    {
        PdfDictionary2 markInfo = CrossTable.ahoq().juo(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfDictionary2;
        if (markInfo != null && markInfo.juz(LanvoDex.Actions.PdfNamedAction.b("", 7)))
        {
            PdfBoolean marked = markInfo.juo(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.abkd();
        }
    }

    /// <summary>
    /// LoadFile is true only while Version is assigned from GetPdfVersion(true), and it is reset
    /// right after.
    /// </summary>
    private void LoadFileStructure()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = this.GetPdfVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// The default result is Version1_5. The first token read from the start of pfz must begin with
    /// the expected prefix, or the default is returned. The next token is the header version. A
    /// catalog version that compares higher replaces it, and the lookup table maps the string to
    /// Version1_0 through Version1_7. A string missing from the table keeps the default.
    /// </summary>
    private LanvoDex.PdfVersion GetPdfVersion(bool loading)
    {
        LanvoDex.PdfVersion result = LanvoDex.PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(pfz);
        reader.afai(0L);
        string fileVersion = reader.afak();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.juz(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            IPdfPrimitive version = Catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 0));
            if (version is PdfReferenceHolder)
            {
                version = (version as PdfReferenceHolder).alni();
            }
            catalogVersion = LanvoDex.Actions.PdfNamedAction.b("", 0) + (version as PdfName).adrr();
        }

        // A header without the expected prefix returns the default version without using the
        // catalog value.
        if (!fileVersion.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            return result;
        }

        fileVersion = reader.afak();
        if (fileVersion == null)
        {
            return result;
        }

        if (catalogVersion != string.Empty)
        {
            // The catalog version wins only when the header version compares lower; on equal or
            // higher, the header is kept.
            int compareResult = string.Compare(fileVersion, catalogVersion);
            if (compareResult < 0)
            {
                fileVersion = catalogVersion;
            }
        }

        // The table is static and is built on the first call, then shared by every document.
        if (LookupTables.atpk == null)
        {
            Dictionary<string, int> versions = new Dictionary<string, int>(8);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 0);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 1);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 2);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 3);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 4);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 5);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 6);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 7);
            LookupTables.atpk = versions;
        }

        int versionIndex;
        if (LookupTables.atpk.TryGetValue(fileVersion, out versionIndex))
        {
            switch (versionIndex)
            {
                case 0:
                    result = LanvoDex.PdfVersion.Version1_0;
                    break;
                case 1:
                    result = LanvoDex.PdfVersion.Version1_1;
                    break;
                case 2:
                    result = LanvoDex.PdfVersion.Version1_2;
                    // Only during loading does version 1.2 turn IncrementalUpdate off. The
                    // save-time check with loading false leaves it alone.
                    if (loading)
                    {
                        FileStructure.IncrementalUpdate = false;
                    }
                    break;
                case 3:
                    result = LanvoDex.PdfVersion.Version1_3;
                    break;
                case 4:
                    result = LanvoDex.PdfVersion.Version1_4;
                    break;
                case 5:
                    result = LanvoDex.PdfVersion.Version1_5;
                    break;
                case 6:
                    result = LanvoDex.PdfVersion.Version1_6;
                    break;
                case 7:
                    result = LanvoDex.PdfVersion.Version1_7;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Wraps the cross table's ahoq dictionary in a PdfTrailer, registers the pair through
    /// PdfObjects.jvp and runs the signature-flag detection before returning. This means pgo is
    /// already known when Load installs the catalog.
    /// </summary>
    private PdfTrailer CreateCatalog()
    {
        PdfTrailer catalog = new PdfTrailer(this, CrossTable.ahoq());
        PdfObjects.jvp((IPdfPrimitive)CrossTable.ahoq(), (IPdfPrimitive)catalog);
        this.DetectSignatureFlags(catalog);
        return catalog;
    }

    /// <summary>
    /// The first block inspects one catalog entry, whether a reference or an inline dictionary, and
    /// sets the flag if the nested dictionary holds one of its keys. If the flag is then set the
    /// method returns. Otherwise a second catalog entry is checked the same way.
    /// </summary>
    private void DetectSignatureFlags(PdfDictionary2 catalog)
    {
        if (catalog.juz(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            if (catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfReferenceHolder)
            {
                PdfDictionary2 entry = (catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfReferenceHolder).alni() as PdfDictionary2;
                if (entry != null && entry.juz(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    SetFlag(true);
                }
            }
            else if (catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfDictionary2)
            {
                PdfDictionary2 entry = catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfDictionary2;
                if (entry.juz(LanvoDex.Actions.PdfNamedAction.b("", 5)) || entry.juz(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    SetFlag(true);
                }
            }
        }

        // Skips the second check when the first block already set the flag.
        if (IsFlagSet())
        {
            return;
        }
        if (!catalog.juz(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            return;
        }

        if (catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfReferenceHolder)
        {
            PdfDictionary2 entry = (catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfReferenceHolder).alni() as PdfDictionary2;
            if (entry != null && (entry.juz(LanvoDex.Actions.PdfNamedAction.b("", 5)) || entry.juz(LanvoDex.Actions.PdfNamedAction.b("", 5))))
            {
                SetFlag(true);
            }
        }
        else if (catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfDictionary2)
        {
            PdfDictionary2 entry = catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfDictionary2;
            if (entry.juz(LanvoDex.Actions.PdfNamedAction.b("", 5)) || entry.juz(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                SetFlag(true);
            }
        }
    }

    /// <summary>
    /// Resolves a catalog entry to a dictionary and reads its array entry. If the catalog has the
    /// key but that array is empty, the dictionary is resolved again. The result may be null, and
    /// the Form getter then falls back to the signed or scan paths.
    /// </summary>
    internal PdfDictionary2 GetPageTreeRoot()
    {
        PdfTrailer catalog = this.Catalog;

        var pp = PdfCrossTable.ahow(catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 17))) as PdfDictionary2;

        PdfArray FieldTypeHints = new PdfArray();
        if (pp != null && pp.juz(LanvoDex.Actions.PdfNamedAction.b("", 17)))
        {
            FieldTypeHints = pp.juo(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
        }
        if (catalog.juz(LanvoDex.Actions.PdfNamedAction.b("", 17)) && FieldTypeHints.apbw() == 0)
        {
            pp = PdfCrossTable.ahow(catalog.juo(LanvoDex.Actions.PdfNamedAction.b("", 17))) as PdfDictionary2;
        }

        return pp;
    }

    /// <summary>
    /// The cast yields null when the resolved entry is not a dictionary, and Attachments then
    /// creates an empty collection.
    /// </summary>
    private PdfDictionary2 GetAttachmentsDictionary()
    {
        PdfTrailer catlog = this.Catalog;
        var pp = PdfCrossTable.ahow(catlog.juo(LanvoDex.Actions.PdfNamedAction.b("", 11))) as PdfDictionary2;
        return pp;
    }

    /// <summary>
    /// The writer is given the document first. Page numbering is rebuilt next, when pgn is set, so
    /// the changed catalog is included when ahoz writes the cross table. Finally a new
    /// PdfXrefWriter is installed.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1((LanvoDex.PdfDocumentBase)this);

        if (pgn)
        {
            BuildCrossReferenceStream();
        }

        CrossTable.ahoz(writer);
        var xrefWriter = new PdfXrefWriter(writer);
        this.cum(xrefWriter);
    }

    /// <summary>
    /// Reads all of pfz from position 0 and passes it to the writer, so an incremental save starts
    /// with the unchanged original bytes.
    /// </summary>
    private void CopyOriginalData(PdfWriter writer)
    {
        long length = pfz.Length;
        byte[] array = new byte[length];
        pfz.Position = 0;
        pfz.Read(array, 0, (int)length);
        writer.afaa(array);
    }

    /// <summary>
    /// Reads the whole source from position 0, walks back from the last byte over zero bytes only,
    /// and copies the rest into a new MemoryStream. Zero bytes inside the data are kept. For
    /// example, ten bytes ending in three zeros keep the first seven.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream source)
    {
        int index = 0;
        byte[] stream = new byte[source.Length];
        source.Position = 0;
        source.Read(stream, 0, stream.Length);
        index = stream.Length - 1;
        while (stream[index] == 0)
        {
            index--;
        }
        byte[] buffer = new byte[index + 1];
        System.Array.Copy(stream, buffer, index + 1);
        stream = null;
        var deStream = new System.IO.MemoryStream();
        deStream.Write(buffer, 0, buffer.Length);
        buffer = null;
        return deStream;
    }
}
