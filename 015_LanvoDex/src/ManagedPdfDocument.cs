/*
 * Opens an existing PDF from a path, byte array or stream and parses it into a cross-reference
 * table, an encryption state, a catalog, document information, a header version and mark info. It
 * can then write the document back, either by appending changes to the original bytes or by
 * rewriting it through a fresh cross table. Every constructor ends in Load, which fills the shared
 * state: m_fileStream, the cross table, the catalog and m_isEncrypted. Form, Bookmarks,
 * Attachments and DocumentInformation are built lazily on that state and cached in fields. The
 * signature methods find fields in the form and read signed byte ranges straight from
 * m_fileStream, so that stream must stay open until Dispose.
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

internal class ManagedPdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password that ReadEncryption checks; when it is null at load time, it is replaced by an
    /// empty string before the check.
    /// </summary>
    private string sUserpassword;
    /// <summary>
    /// Seekable stream that Load parsed. ReadByteRange, ReadAt, CopyOriginalBytes,
    /// ReadHeaderVersion and SaveToFile all read it directly, so it must remain open and unchanged
    /// until Dispose clears it.
    /// </summary>
    private Stream m_fileStream;
    private bool m_isEncrypted;
    private PdfFormWidget m_form;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// When true, Dispose closes m_fileStream. It is not set by the stream-plus-password
    /// constructor, because there m_fileStream is the caller's own stream.
    /// </summary>
    private bool fUserStream;
    /// <summary>
    /// Makes Dispose(bool) run its body once, even if both an explicit Dispose and the finalizer
    /// reach it.
    /// </summary>
    private bool m_fDisposed;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Scratch stream created by every constructor; SaveToFile saves the whole document into it
    /// before touching m_fileStream.
    /// </summary>
    private MemoryStream fDocStream;
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection m_attachments;
    private string m_filePath;
    private PdfPageNumber pdfPageNumber;
    /// <summary>
    /// Each value assigned to PageNumbering is appended here in order; RebuildPageTree uses entry i
    /// as the label for the i-th kid of the root page node.
    /// </summary>
    private PdfPageNumberCollection pdfPageNumbers;
    /// <summary>
    /// Once set, every WriteDocument call rebuilds the page label tree before saving the cross
    /// table.
    /// </summary>
    private bool isSetPageNumber;
    /// <summary>
    /// Set during load by DetectDirtyState; only the IsDirty property reads or writes it
    /// afterwards.
    /// </summary>
    private bool m_isDirty;
    private string m_filename;
    /// <summary>
    /// Cached result of ConformanceLevel. None means not yet determined, so the getter re-examines
    /// the document on every read while the value is None.
    /// </summary>
    private PdfConformanceLevel graphicsProfile;
    private bool m_isOptimized;

    internal bool IsDirty
    {
        get { return m_isDirty; }
        set { m_isDirty = value; }
    }

    public override PdfPageNumber PageNumbering
    {
        get
        {
            return pdfPageNumber;
        }
        // Each assignment appends a new entry instead of replacing the last, so two assignments
        // label the first two page-tree kids; the getter returns a separate field.
        set
        {
            if (this.pdfPageNumbers == null)
            {
                this.pdfPageNumbers = new PdfPageNumberCollection();
            }
            this.isSetPageNumber = true;
            this.pdfPageNumbers.Add(value);
        }
    }

    internal string FilePath
    {
        get { return m_filePath; }
        set { m_filePath = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        // Built once and cached. Without a names dictionary, CreateAttachments adds one to the
        // catalog and registers an empty collection; otherwise the existing dictionary is wrapped
        // and registered with the catalog.
        get
        {
            if (m_attachments == null)
            {
                PdfDictionary names = GetNamesDictionary();
                if (names == null)
                {
                    CreateAttachments();
                }
                else
                {
                    m_attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.SetAttachments(m_attachments);
                }
            }

            return m_attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        // Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB.
        get
        {
            if ((colorSpace == PdfColorSpace.RGB) ||
                (colorSpace == PdfColorSpace.CMYK) ||
                (colorSpace == PdfColorSpace.GrayScale))
            {
                return colorSpace;
            }

            return PdfColorSpace.RGB;
        }
        // Coerces unsupported values to RGB on write as well, so the stored value is always one of
        // the three accepted spaces.
        set
        {
            if ((value == PdfColorSpace.RGB) ||
                (value == PdfColorSpace.CMYK) ||
                (value == PdfColorSpace.GrayScale))
            {
                this.colorSpace = value;
                return;
            }

            this.colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool IsOptimized
    {
        get { return m_isOptimized; }
        set { m_isOptimized = value; }
    }

    public override PdfForm Form
    {
        // Wraps an existing interactive form dictionary and registers it with the catalog. With no
        // such dictionary, an empty form is created only when IsOptimized is set; otherwise this
        // returns null, which is why AddFields and GetForm call EnsureFormWidget.
        get
        {
            if (m_form == null)
            {
                PdfDictionary acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    m_form = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.SetForm(m_form);
                    // When annotations are not to be kept, they are removed from every loaded page
                    // that is a page widget; other page types are skipped.
                    if (!PdfPageBase.KeepAnnotations)
                    {
                        ManagedPdfDocument document = m_form.CrossTable.GetDocument() as ManagedPdfDocument;
                        for (int idx = 0; idx < document.Pages.Count; ++idx)
                        {
                            if (document.Pages[idx] is PdfPageWidget)
                                (document.Pages[idx] as PdfPageWidget).RemoveAnnotation();
                        }
                    }
                }
                else if (IsOptimized)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    // Links the new form into the catalog by indirect reference so that it is
                    // written out as its own object.
                    Catalog.SetProperty(PdfNamedAction.b("", 17), new IndirectReference((IPdfElement)m_form));
                    Catalog.SetForm(m_form);
                }
            }
            return m_form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        // If the catalog holds an outline entry, it is dereferenced, wrapped and its members
        // listed once; otherwise CreateBookmarks makes an empty collection linked from the
        // catalog. The result is cached either way.
        get
        {
            if (Catalog.ContainsKey(PdfNamedAction.b("", 2)) && m_bookmarks == null)
            {
                PdfDictionary outlines = CrossReferenceTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 2))) as PdfDictionary;
                m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                m_bookmarks.ListMembers();
            }
            if (m_bookmarks == null)
                m_bookmarks = CreateBookmarks();

            return m_bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        // Detection order: the cached value wins, then the output intents array, then the XMP
        // metadata. A PDF/A-1b result from the output intents is kept only if the XMP check below
        // also matches; otherwise it falls back to None.
        get
        {
            if (graphicsProfile != PdfConformanceLevel.None)
            {
                return graphicsProfile;
            }

            PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.b("", 2)) as PdfArray;
            if (outputIntents != null)
            {
                // Entries that are not dictionaries are skipped. The first matching intent ends
                // the scan: one subtype gives PDF/A-1b, and another, combined with a matching
                // value in the info dictionary, gives PDF/X-1a:2001.
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary outputIntent = outputIntents[i] as PdfDictionary;
                    if (outputIntent == null)
                        continue;

                    PdfNameObject subtype = outputIntent.GetValue(PdfNamedAction.b("", 2)) as PdfNameObject;
                    if (subtype.Value == PdfNamedAction.b("", 2))
                    {
                        graphicsProfile = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.Value == PdfNamedAction.b("", 2)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        PdfString trapped = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 2)) as PdfString;
                        if (trapped.Value == PdfNamedAction.b("", 2))
                        {
                            graphicsProfile = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP check runs when there are no output intents, or to confirm a PDF/A-1b claim;
            // a PDF/X-1a result skips it.
            if (outputIntents == null || graphicsProfile == PdfConformanceLevel.Pdf_A1B)
            {
                string rdfNS = PdfNamedAction.b("", 2), pdfaidNS = PdfNamedAction.b("", 2);
                XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool isPdfA = false;

                // Walks two levels below the xmpmeta element. Each description node matches either
                // through a pair of attributes or through a pair of child elements with the
                // expected inner text.
                foreach (XmlNode nodeXmpmeta in xmpMeta.ChildNodes)
                {
                    foreach (XmlNode nodeDesc in nodeXmpmeta.ChildNodes)
                    {
                        XmlAttribute attr1 = nodeDesc.Attributes[rdfNS];
                        XmlAttribute attr2 = nodeDesc.Attributes[pdfaidNS];
                        if ((attr1 != null) && (attr2 != null)
                            && (attr1.Value == PdfNamedAction.b("", 2))
                            && (attr2.Value == PdfNamedAction.b("", 2)))
                        {
                            graphicsProfile = PdfConformanceLevel.Pdf_A1B;
                            isPdfA = true;
                            break;
                        }

                        if (nodeDesc.InnerXml.Contains(PdfNamedAction.b("", 2))
                            && (nodeDesc[rdfNS].InnerText == PdfNamedAction.b("", 2))
                            && (nodeDesc[pdfaidNS].InnerText == PdfNamedAction.b("", 2)))
                        {
                            graphicsProfile = PdfConformanceLevel.Pdf_A1B;
                            isPdfA = true;
                            break;
                        }
                    }

                    if (isPdfA)
                        break;
                }

                if (!isPdfA)
                {
                    // No XMP confirmation resets the cache to None, so the next read repeats the
                    // whole detection.
                    graphicsProfile = PdfConformanceLevel.None;
                }
            }

            return graphicsProfile;
        }
        set
        {
            // Assigning None makes the next read detect the level again from the document.
            graphicsProfile = value;
        }
    }

    /// <summary>
    /// GetStream opens the file; the private constructor copies it into memory and disposes the
    /// file stream at once, so the file is not held open. The path is kept so SaveToFile can write
    /// the result back.
    /// </summary>
    public ManagedPdfDocument(string filePath) : this(GetStream(filePath), true)
    {
        fUserStream = true;
        m_filename = filePath;
    }

    /// <summary>
    /// Chains to the stream-plus-password constructor, which loads the opened file stream itself,
    /// so the file stays open as m_fileStream until Dispose closes it.
    /// </summary>
    public ManagedPdfDocument(string filePath, string password) : this(GetStream(filePath), password)
    {
        fUserStream = true;
        FilePath = password;
        m_filename = filePath;
    }

    /// <summary>
    /// The buffer is wrapped by GetStream, then copied by StripBOM in the private constructor, and
    /// the wrapper is disposed.
    /// </summary>
    public ManagedPdfDocument(byte[] docBuffer) : this(GetStream(docBuffer), true)
    {
        fUserStream = true;
    }

    public ManagedPdfDocument(byte[] docBuffer, string password) : this(GetStream(docBuffer), password)
    {
        FilePath = password;
        fUserStream = true;
    }

    /// <summary>
    /// StripBOM copies the input into a new MemoryStream before the source is optionally disposed,
    /// so Load always works on the copy.
    /// </summary>
    private ManagedPdfDocument(Stream docStream, bool openAndClose)
    {
        fDocStream = new MemoryStream();

        if (docStream != null)
        {
            // The copy must be taken before Dispose below, because StripBOM reads the source from
            // position 0.
            Stream stream = StripBOM(docStream);

            if (openAndClose)
                docStream.Dispose();

            Load(stream);
        }
        else
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
    }

    /// <summary>
    /// The caller's stream is copied and neither disposed nor kept; the copy becomes m_fileStream
    /// and is closed on Dispose because fUserStream is set.
    /// </summary>
    public ManagedPdfDocument(Stream docStream)
    {
        fDocStream = new MemoryStream();

        if (docStream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        else
        {
            Stream stream = StripBOM(docStream);

            Load(stream);
            fUserStream = true;
        }
    }

    /// <summary>
    /// No copy is made here: the caller's stream itself becomes m_fileStream, so Load requires it
    /// to be readable and seekable, and Dispose will not close it.
    /// </summary>
    public ManagedPdfDocument(Stream docStream, string password)
    {
        fDocStream = new MemoryStream();

        if (docStream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        else
        {
            if (password == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 10));
            else
            {
                // Must be stored before Load, because ReadEncryption checks this password during
                // loading.
                sUserpassword = password;

                Load(docStream);
            }
        }
    }

    ~ManagedPdfDocument()
    {
        // Passing false skips disposing page render objects, but m_fileStream is still closed when
        // fUserStream is set.
        Dispose(false);
    }

    /// <summary>
    /// Writable files are opened read-write with FileShare.Read. If that throws an IOException,
    /// such as when another process holds the file, it falls back to read-only, as it does for
    /// files marked read-only.
    /// </summary>
    private static Stream GetStream(string fileName)
    {
        FileInfo fi;
        if (File.Exists(fileName))
        {
            fi = new FileInfo(fileName);
            bool fReadOnly = (fi.Attributes & FileAttributes.ReadOnly) != 0;

            if (!fReadOnly)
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
            else
                return fi.OpenRead();
        }
        else
        {
            // File.Exists returns false for null, so a null path arrives here and gets
            // ArgumentNullException; any other missing path gets ArgumentException.
            if (fileName == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 19));
            else
                throw new ArgumentException(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
        }
    }

    private static Stream GetStream(byte[] docBuffer)
    {
        if (docBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        // MemoryStream over a byte array wraps the caller's buffer without copying it.
        MemoryStream stream = new MemoryStream(docBuffer);
        return stream;
    }

    public void SaveToFile()
    {
        // Renders the full document into fDocStream first; the file stream itself is written only
        // after the writability check below.
        Save(fDocStream);

        if (!m_fileStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 19));
        }

        using (PdfFileWriter writer = new PdfFileWriter(m_fileStream))
        {
            // Incremental mode appends the new objects after the existing bytes; otherwise the
            // writer is rewound and Save rewrites the stream from offset 0.
            if (FileStructure.IncrementalUpdate)
            {
                writer.Seek(writer.Length);
                WriteDocument(writer);
            }
            else
            {
                writer.Seek(0L);
                Save(m_fileStream);
            }

            // When opened from a path, m_fileStream is usually an in-memory copy, so the file on
            // disk changes only through this copy-back of the whole stream.
            if (!string.IsNullOrEmpty(m_filename))
            {
                using (FileStream tmpFileStream = new FileStream(m_filename, FileMode.Open, FileAccess.Write))
                {
                    // The length is cast to int and the whole stream is read in a single Read
                    // call, so this relies on m_fileStream being a stream that fills the buffer in
                    // one call.
                    int length = (int)m_fileStream.Length;
                    m_fileStream.Position = 0;
                    byte[] bytes = new byte[length];
                    m_fileStream.Read(bytes, 0, length);
                    tmpFileStream.Write(bytes, 0, length);
                    tmpFileStream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates an empty form linked from the catalog by indirect reference; it does nothing once
    /// m_form exists.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 19), new IndirectReference((IPdfElement)m_form));
            Catalog.SetForm(m_form);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        // A name is required. A form that exists but has no fields throws. An unknown name throws,
        // and a field without a value dictionary returns false.
        if (string.IsNullOrEmpty(signatureName))
        {
            throw new ArgumentException(PdfNamedAction.b("", 4));
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 4));
        }

        PdfSignatureFieldWidget signatureFieldWidget = GetSignatureField(form, signatureName);
        if (signatureFieldWidget == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 4), signatureName));
        }

        PdfDictionary dct = signatureFieldWidget.Dictionary;
        bool result;

        try
        {
            PdfDictionary va;
            // The signature value may be stored inline or as an indirect reference, and both forms
            // are resolved to a dictionary.
            if (dct.GetValue(PdfNamedAction.b("", 4)) is IndirectReference)
            {
                va = (dct.GetValue(PdfNamedAction.b("", 4)) as IndirectReference).Object as PdfDictionary;
            }
            else
            {
                va = dct.GetValue(PdfNamedAction.b("", 4)) as PdfDictionary;
            }

            if (va == null)
            {
                result = false;
            }
            else
            {
                PdfArray byteRange = va.GetValue(PdfNamedAction.b("", 4)) as PdfArray;
                if (byteRange == null)
                {
                    byteRange = va.GetValue(PdfNamedAction.b("", 4)) as PdfArray;
                }

                // Concatenates the file segments listed in the byte range, read directly from
                // m_fileStream.
                byte[] signedBytes = ReadByteRange(byteRange);
                PdfSignatureFieldWidget nextField = GetNextSignatureField(form, signatureName);
                PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;

                // When a later signature field with a different name exists, the current
                // signature's PKCS#7 data is verified against that field's byte range instead of
                // its own.
                if ((nextDictionary != null)
                    && (nextDictionary.GetValue(PdfNamedAction.b("", 4)) != null)
                    && ((nextDictionary.GetValue(PdfNamedAction.b("", 4)) as PdfString).Value != signatureName))
                {
                    byteRange = nextDictionary.GetValue(PdfNamedAction.b("", 4)) as PdfArray;
                    if (byteRange == null)
                    {
                        byteRange = nextDictionary.GetValue(PdfNamedAction.b("", 4)) as PdfArray;
                    }

                    byte[] nextBytes = ReadByteRange(byteRange);
                    result = PdfPkcs7.Create(va).Verify(nextBytes);
                }
                else
                {
                    result = PdfPkcs7.Create(va).Verify(signedBytes);
                }
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 4), signatureName));
        }
        return result;
    }

    /// <summary>
    /// Returns the first signature field whose Signature object or dictionary name entry equals
    /// signatureName; fields of other types are skipped, and null means no match.
    /// </summary>
    private PdfSignatureFieldWidget GetSignatureField(PdfFormWidget form, string signatureName)
    {
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dict = field.Dictionary;

            if ((field.Signature != null) && (field.Signature.SignatureName == signatureName))
            {
                return field;
            }

            if ((dict != null)
                && (dict.GetValue(PdfNamedAction.b("", 11)) != null)
                && ((dict.GetValue(PdfNamedAction.b("", 11)) as PdfString).Value == signatureName))
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as a signature field has a kid whose dereferenced string entry equals
    /// the expected value. Otherwise the answer depends on a single key in the catalog's form
    /// dictionary. A form that exists with no fields throws.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 19));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dict = field.Dictionary;
            if (!dict.ContainsKey(PdfNamedAction.b("", 19)))
                continue;

            PdfArray kids = CrossReferenceTable.Dereference(dict.GetValue(PdfNamedAction.b("", 19))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.b("", 19))
                    && ((CrossReferenceTable.Dereference(kid.GetValue(PdfNamedAction.b("", 19))) as PdfString).Value == PdfNamedAction.b("", 19)))
                {
                    return true;
                }
            }
        }

        PdfDictionary formDic = CrossReferenceTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 19))) as PdfDictionary;
        if (formDic == null || !formDic.ContainsKey(PdfNamedAction.b("", 19)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses the same kid test as HasSignatures to pick fields to remove from the form's field list,
    /// then deletes the key that HasSignatures checks last from the catalog's form dictionary.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 11));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dict = field.Dictionary;
            if (!dict.ContainsKey(PdfNamedAction.b("", 11)))
                continue;

            PdfArray kids = CrossReferenceTable.Dereference(dict.GetValue(PdfNamedAction.b("", 11))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.b("", 11))
                    && ((CrossReferenceTable.Dereference(kid.GetValue(PdfNamedAction.b("", 11))) as PdfString).Value == PdfNamedAction.b("", 11)))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary formDic = CrossReferenceTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 11))) as PdfDictionary;
        if (formDic.ContainsKey(PdfNamedAction.b("", 11)))
        {
            formDic.Remove(PdfNamedAction.b("", 11));
        }
    }

    /// <summary>
    /// Returns the field after the first match, cast to a signature field. Given fields
    /// [A(signature), B(signature), C(text)], A yields B, and B yields null because C is not a
    /// signature field. A match in last place returns itself; with no match, the result is whatever
    /// the final cast produced.
    /// </summary>
    private PdfSignatureFieldWidget GetNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dict = field.Dictionary;
            bool found = (dict != null)
                && (dict.GetValue(PdfNamedAction.b("", 1)) != null)
                && ((dict.GetValue(PdfNamedAction.b("", 1)) as PdfString).Value == signatureName);

            if (!found)
            {
                found = (field.Signature != null) && (field.Signature.SignatureName == signatureName);
            }

            if (!found)
                continue;

            if (i != form.FieldsWidget.Count - 1)
            {
                return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            }
            return field;
        }
        return field;
    }

    /// <summary>
    /// Matches on the dictionary name entry first, then on Signature.SignatureName. It returns the
    /// signed data decoded from the field's PKCS#7 value dictionary, or null when no field matches;
    /// decoding failures become an ArgumentException.
    /// </summary>
    internal byte[] GetSignedBytes(string signatureName)
    {
        if (string.IsNullOrEmpty(signatureName))
        {
            throw new ArgumentException(PdfNamedAction.b("", 5));
        }

        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 5));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureFieldWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureFieldWidget == null)
                continue;

            PdfDictionary dict = signatureFieldWidget.Dictionary;
            bool found = (dict != null)
                && (dict.GetValue(PdfNamedAction.b("", 5)) != null)
                && ((dict.GetValue(PdfNamedAction.b("", 5)) as PdfString).Value == signatureName);

            if (!found)
            {
                found = (signatureFieldWidget.Signature != null)
                    && (signatureFieldWidget.Signature.SignatureName == signatureName);
            }

            if (!found)
                continue;

            try
            {
                PdfDictionary vDict;
                if (dict.GetValue(PdfNamedAction.b("", 5)) is IndirectReference)
                {
                    vDict = (dict.GetValue(PdfNamedAction.b("", 5)) as IndirectReference).Object as PdfDictionary;
                }
                else
                {
                    vDict = dict.GetValue(PdfNamedAction.b("", 5)) as PdfDictionary;
                }
                return PdfPkcs7.Create(vDict).GetSignedData();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 5), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetSignedBytes, this matches only on the dictionary name entry. It returns the raw
    /// bytes of one string in the value dictionary, without parsing them.
    /// </summary>
    internal byte[] GetSignatureValue(string signatureName)
    {
        if (string.IsNullOrEmpty(signatureName))
        {
            throw new ArgumentException(PdfNamedAction.b("", 19));
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 19));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureFieldWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureFieldWidget == null)
                continue;

            PdfDictionary dct = signatureFieldWidget.Dictionary;
            if ((dct == null)
                || (dct.GetValue(PdfNamedAction.b("", 19)) == null)
                || ((dct.GetValue(PdfNamedAction.b("", 19)) as PdfString).Value != signatureName))
            {
                continue;
            }

            try
            {
                PdfDictionary vDict;
                if (dct.GetValue(PdfNamedAction.b("", 19)) is IndirectReference)
                {
                    vDict = (dct.GetValue(PdfNamedAction.b("", 19)) as IndirectReference).Object as PdfDictionary;
                }
                else
                {
                    vDict = dct.GetValue(PdfNamedAction.b("", 19)) as PdfDictionary;
                }
                byte[] bContents = (vDict.GetValue(PdfNamedAction.b("", 19)) as PdfString).Bytes;
                return bContents;
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// The array holds (start, count) pairs. All of them are checked before anything is read: each
    /// must lie inside the stream, and start &gt; length - count avoids overflowing start + count.
    /// An odd trailing element is ignored because of Count / 2.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = m_fileStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange[2 * i] as PdfInteger).Value;
            int count = (byteRange[2 * i + 1] as PdfInteger).Value;
            if (start < 0 || count < 0 || start > streamLength - count)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }

            total += count;
            // Caps the combined size so the single buffer can be allocated. For example, [0, 100,
            // 300, 50] on a 400-byte stream gives 150 bytes, with the second segment (bytes 300 to
            // 349) placed at offset 100.
            if (total > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }

        int length = (int)total;
        byte[] data = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            ReadAt(data, (byteRange[2 * i] as PdfInteger).Value, offset, (byteRange[2 * i + 1] as PdfInteger).Value);
            offset += (byteRange[2 * i + 1] as PdfInteger).Value;
        }
        return data;
    }

    /// <summary>
    /// Restores the original position afterwards, so other reads of m_fileStream are not disturbed;
    /// returns the number of bytes actually read.
    /// </summary>
    private int ReadAt(byte[] buffer, int filePosition, int offset, int count)
    {
        long lOrigPos = m_fileStream.Position;
        m_fileStream.Seek(filePosition, SeekOrigin.Begin);
        int iReadLen = m_fileStream.Read(buffer, offset, count);
        m_fileStream.Seek(lOrigPos, SeekOrigin.Begin);
        return iReadLen;
    }

    /// <summary>
    /// Adds a names dictionary to the catalog, attaches a new empty collection to it, and replaces
    /// any cached collection.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.AddDictionary();
        Catalog.Names.SetAttachments(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Links the new collection from the catalog by indirect reference and replaces any cached one.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 1), new IndirectReference((IPdfElement)m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream docStream)
    {
        // Document information is updated before either write path so both carry it.
        using (PdfFileWriter writer = new PdfFileWriter(docStream))
        {
            UpdateDocumentInformation();

            // The append path is taken only when the security state matches what was loaded, the
            // encryptor is unmodified if the document is encrypted, incremental update is on, and
            // the file header version equals FileStructure.Version. Otherwise the document is
            // written in full.
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.IsModified())
                && FileStructure.IncrementalUpdate
                && ReadHeaderVersion(false) == FileStructure.Version)
            {
                CopyOriginalBytes(writer);
                WriteDocument(writer);
            }
            else
            {
                // A fresh cross table over the same stream and encrypt dictionary is used for the
                // full rewrite; the finally block puts the original back, so the document stays
                // usable even if writing throws.
                CrossReferenceTable crossTable = CrossTable;
                SetCrossTable(new CrossReferenceTable(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    SetCrossTable(crossTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only if fields are to be added; an empty list leaves a missing form
        // missing.
        if (fields.Count > 0 && Form == null)
        {
            EnsureFormWidget();
        }

        for (int i = 0, len = fields.Count; i < len; i++)
        {
            PdfField widget = fields[i];
            Form.Fields.Add(widget, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase sourcePage, List<PdfArray> templates)
    {
        return Pages.Clone(doc, sourcePage, templates);
    }

    /// <summary>
    /// Load normally fills the cache through ReadDocumentInformation. If it did not, the trailer's
    /// info entry is wrapped here, or the base implementation's information is used when that entry
    /// is absent.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (m_documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary info = CrossReferenceTable.Dereference(trailer.GetValue(PdfNamedAction.b("", 10))) as PdfDictionary;

                if (info != null)
                    m_documentInformation = new PdfDocumentInformation(info, Catalog);
                else
                    m_documentInformation = base.DocumentInformation;
            }

            return m_documentInformation;
        }
    }

    /// <summary>
    /// Unlike Form, this never returns null: a missing form is created and linked first.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (null == form)
        {
            EnsureFormWidget();
        }

        return Form;
    }

    public override void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    /// <summary>
    /// Runs once. Page render objects are disposed only on an explicit Dispose. The stream is
    /// closed only when this object owns it, and the form, pages and bookmarks are dropped in every
    /// case.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (m_fDisposed)
            return;

        m_fDisposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                var renderPage = page.RenderPage;
                if (renderPage != null)
                {
                    renderPage.Dispose();
                }
            }
        }
        if (fUserStream && m_fileStream != null)
        {
            m_fileStream.Close();
            m_fileStream.Dispose();
        }
        m_fileStream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Sections are cleared before the base close, and Dispose follows. ReadEncryption calls this
    /// with a wrong password even while the constructor is still running.
    /// </summary>
    public override void Close(bool closeStream)
    {
        m_sections = null;
        base.Close(closeStream);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares m_fileStream, the cross table and the cached
    /// collections; disposing either copy closes the stream that both use when fUserStream is set.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Replaces the numbering array with pairs of (first page index, label), one pair per kid of
    /// the root page node. Kids holding 3 and 5 entries give [0, L0, 3, L1]. A null label becomes a
    /// default PdfPageNumber.
    /// </summary>
    internal void RebuildPageTree()
    {
        PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.b("", 8)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.b("", 8), pageLabels);
        }

        PdfArray nums = new PdfArray();
        pageLabels.SetValue(PdfNamedAction.b("", 8), nums);

        PdfPrimitive pagesReference = Catalog.GetValue(PdfNamedAction.b("", 8));
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.b("", 8)) as PdfArray;

        int newIndex = 0;
        int pageLabelsIndex = 0;

        while (pageLabelsIndex < kids.Count)
        {
            PdfPageNumber pageNumber = pdfPageNumbers[pageLabelsIndex];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }

            nums.Add(new PdfInteger(newIndex));

            IndirectReference reference = kids[pageLabelsIndex] as IndirectReference;
            PdfDictionary kid = CrossTable.GetObject(reference) as PdfDictionary;
            PdfArray kidPages = kid.GetValue(PdfNamedAction.b("", 8)) as PdfArray;

            // Advances by the length of the kid's own kids array, so each kid must be a dictionary
            // holding such an array.
            newIndex += kidPages.Count;
            nums.Add(((IPdfElement)pageNumber).Element);

            pageLabelsIndex++;
        }
    }

    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }

    /// <summary>
    /// The order matters. The cross table must exist before ReadEncryption reads the trailer, and
    /// the encryptor must be installed before the catalog is built so its objects can be read. The
    /// catalog must exist before the document information, which uses its metadata.
    /// </summary>
    private void Load(Stream stream)
    {
        if ((stream.CanRead == false) || (stream.CanSeek == false))
            throw new ArgumentException(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));

        m_fileStream = stream;

        PdfXrefBuilder xrefBuilder = new PdfXrefBuilder();
        SetXrefBuilder(xrefBuilder);

        m_sections = new PdfSectionCollection(this);

        CrossReferenceTable crossTable = new CrossReferenceTable(stream);
        crossTable.SetDocument(this);
        SetCrossTable(crossTable);

        m_isEncrypted = ReadEncryption();

        SetCatalog(CreateCatalog());

        ReadDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // TaggedPdf is changed only when the mark info dictionary exists and holds the boolean
        // entry.
        PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetValue(PdfNamedAction.b("", 6)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 6)))
        {
            PdfBoolean tagged = markInfo.GetValue(PdfNamedAction.b("", 6)) as PdfBoolean;
            this.FileStructure.TaggedPdf = tagged.Value;
        }
    }

    private void ReadVersion()
    {
        // Passing true lets a particular header version switch incremental update off at load
        // time.
        FileStructure.Version = ReadHeaderVersion(true);
    }

    private PdfVersion ReadHeaderVersion(bool disableIncrementalUpdate)
    {
        // The version defaults to 1.5 when the first token lacks the expected prefix, when no
        // second token follows, or when the second token matches none of the known values.
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(m_fileStream);
        reader.Seek(0L);
        string head = reader.ReadToken();

        if (!head.StartsWith(PdfNamedAction.b("", 7)))
        {
            return version;
        }

        head = reader.ReadToken();
        if (head == null)
        {
            return version;
        }

        if (head == PdfNamedAction.b("", 7))
        {
            version = PdfVersion.Version1_0;
        }
        else if (head == PdfNamedAction.b("", 7))
        {
            version = PdfVersion.Version1_1;
        }
        else if (head == PdfNamedAction.b("", 7))
        {
            version = PdfVersion.Version1_2;
            // Only this version branch touches IncrementalUpdate, and only when called from
            // ReadVersion; Save passes false so that its comparison has no side effect.
            if (disableIncrementalUpdate)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (head == PdfNamedAction.b("", 7))
        {
            version = PdfVersion.Version1_3;
        }
        else if (head == PdfNamedAction.b("", 7))
        {
            version = PdfVersion.Version1_4;
        }
        else if (head == PdfNamedAction.b("", 7))
        {
            version = PdfVersion.Version1_5;
        }
        else if (head == PdfNamedAction.b("", 7))
        {
            version = PdfVersion.Version1_6;
        }
        else if (head == PdfNamedAction.b("", 7))
        {
            version = PdfVersion.Version1_7;
        }

        return version;
    }

    private PdfCatalog CreateCatalog()
    {
        // Registers the wrapper in place of the raw catalog dictionary so that existing references
        // resolve to the PdfCatalog object.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetCatalogDictionary());
        PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
        DetectDirtyState(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets IsDirty when the dictionary read into names, whether inline or behind an indirect
    /// reference, has either of two keys. Only if that did not mark the document, the same test is
    /// applied to the dictionary read into acroForm.
    /// </summary>
    private void DetectDirtyState(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.b("", 1)))
        {
            if (catalog.GetValue(PdfNamedAction.b("", 1)) is IndirectReference)
            {
                PdfDictionary names = (catalog.GetValue(PdfNamedAction.b("", 1)) as IndirectReference).Object as PdfDictionary;
                if (names != null
                    && (names.ContainsKey(PdfNamedAction.b("", 1)) || names.ContainsKey(PdfNamedAction.b("", 1))))
                {
                    IsDirty = true;
                }
            }
            else if (catalog.GetValue(PdfNamedAction.b("", 1)) is PdfDictionary)
            {
                PdfDictionary names = catalog.GetValue(PdfNamedAction.b("", 1)) as PdfDictionary;
                if (names.ContainsKey(PdfNamedAction.b("", 1)) || names.ContainsKey(PdfNamedAction.b("", 1)))
                {
                    IsDirty = true;
                }
            }
        }

        if (IsDirty || !catalog.ContainsKey(PdfNamedAction.b("", 1)))
        {
            return;
        }

        if (catalog.GetValue(PdfNamedAction.b("", 1)) is IndirectReference)
        {
            PdfDictionary acroForm = (catalog.GetValue(PdfNamedAction.b("", 1)) as IndirectReference).Object as PdfDictionary;
            if (acroForm != null
                && (acroForm.ContainsKey(PdfNamedAction.b("", 1)) || acroForm.ContainsKey(PdfNamedAction.b("", 1))))
            {
                IsDirty = true;
            }
        }
        else if (catalog.GetValue(PdfNamedAction.b("", 1)) is PdfDictionary)
        {
            PdfDictionary acroForm = catalog.GetValue(PdfNamedAction.b("", 1)) as PdfDictionary;
            if (acroForm.ContainsKey(PdfNamedAction.b("", 1)) || acroForm.ContainsKey(PdfNamedAction.b("", 1)))
            {
                IsDirty = true;
            }
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        // A direct value is wrapped in an IndirectReference so that both cases go through
        // Dereference.
        PdfPrimitive infoValue = CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 7));
        if (infoValue != null)
        {
            if (infoValue is IndirectReference)
            {
                info = CrossReferenceTable.Dereference(infoValue) as PdfDictionary;
            }
            else
            {
                IndirectReference reference = new IndirectReference(infoValue);
                info = CrossReferenceTable.Dereference(reference) as PdfDictionary;
            }
        }

        // For encrypted documents with XMP metadata, each listed info entry that already exists is
        // overwritten from the metadata when the metadata value is non-empty and differs; the two
        // dates are reformatted as strings.
        if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey(PdfNamedAction.b("", 7))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.GetValue(PdfNamedAction.b("", 7)) as PdfString).Value)
            {
                info.SetValue(PdfNamedAction.b("", 7), new PdfString(metadata.PDFSchema.Producer));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 7))
                && metadata.DublinCoreSchema.Creator.Items != null
                && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.Items[0] != (info.GetValue(PdfNamedAction.b("", 7)) as PdfString).Value)
            {
                info.SetValue(PdfNamedAction.b("", 7), new PdfString(metadata.DublinCoreSchema.Creator.Items[0]));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 7))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Title.DefaultText != (info.GetValue(PdfNamedAction.b("", 7)) as PdfString).Value)
            {
                info.SetValue(PdfNamedAction.b("", 7), new PdfString(metadata.DublinCoreSchema.Title.DefaultText));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 7))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info.GetValue(PdfNamedAction.b("", 7)) as PdfString).Value)
            {
                info.SetValue(PdfNamedAction.b("", 7), new PdfString(metadata.BasicSchema.CreatorTool));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 7))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.GetValue(PdfNamedAction.b("", 7)) as PdfString).Value)
            {
                DateTime createDate = metadata.BasicSchema.CreateDate;
                info.SetValue(PdfNamedAction.b("", 7), new PdfString(createDate.ToString(PdfNamedAction.b("", 7))));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 7))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.GetValue(PdfNamedAction.b("", 7)) as PdfString).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.ModifyDate;
                info.SetValue(PdfNamedAction.b("", 7), new PdfString(modifyDate.ToString(PdfNamedAction.b("", 7))));
            }
        }

        // Registers the information object in place of the raw dictionary so that references
        // resolve to it.
        if (info != null)
        {
            m_documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfElement)m_documentInformation).Element);
        }
    }

    private bool ReadEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();

        // Nothing happens without an encrypt dictionary. Otherwise the trailer ID is required, and
        // its first element is used with the password to check access.
        if (encryptDictionary != null)
        {
            if (sUserpassword == null)
            {
                sUserpassword = string.Empty;
            }

            PdfPrimitive id = trailer.GetValue(PdfNamedAction.b("", 15));
            if (id == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 15));
            }

            PdfArray idArray = id as PdfArray;
            PdfString firstId = idArray[0] as PdfString;
            encrypted = true;

            PdfEncryptor encryptor = new PdfEncryptor();
            if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 15)))
            {
                encryptor.SetEncryptMetadata((encryptDictionary.GetValue(PdfNamedAction.b("", 15)) as PdfBoolean).Value);
            }
            encryptor.ReadDictionary(encryptDictionary);

            // A wrong password closes the document before throwing, so the partly loaded instance
            // releases its stream.
            if (!encryptor.CheckPassword(sUserpassword, firstId))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 15));
            }

            // Marked as not encrypted so that the encrypt dictionary itself is not processed by
            // the encryptor it configures.
            encryptDictionary.SetEncrypted(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }

        return encrypted;
    }

    /// <summary>
    /// Dereferences the catalog's form entry and returns null when it is absent or not a
    /// dictionary, which is what sends Form to its fallback branch.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary acroForm = CrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 11))) as PdfDictionary;
        PdfArray fields = new PdfArray();

        if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.b("", 11)))
        {
            fields = acroForm.GetValue(PdfNamedAction.b("", 11)) as PdfArray;
        }

        if (catalog.ContainsKey(PdfNamedAction.b("", 11)) && fields.Count == 0)
        {
            acroForm = CrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 11))) as PdfDictionary;
        }

        return acroForm;
    }

    /// <summary>
    /// Returns null when the catalog has no such entry or it is not a dictionary; Attachments
    /// relies on that to create one.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary names = CrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 10))) as PdfDictionary;
        return names;
    }

    private void WriteDocument(PdfFileWriter writer)
    {
        writer.SetDocument(this);

        // Page labels are rebuilt before the cross table is saved so that the new numbering array
        // is written with it.
        if (isSetPageNumber)
        {
            RebuildPageTree();
        }

        CrossTable.Save(writer);
        PdfWriteState state = new PdfWriteState(writer);
        SetWriteState(state);
    }

    private void CopyOriginalBytes(PdfFileWriter writer)
    {
        // Copies the whole loaded stream as the prefix of an incremental save; the length is cast
        // to int and read in one call.
        long length = m_fileStream.Length;
        byte[] pData = new byte[length];
        m_fileStream.Position = 0;
        m_fileStream.Read(pData, 0, (int)length);

        writer.Write(pData);
    }

    /// <summary>
    /// Reads the whole input from position 0, drops any trailing zero bytes and returns a new
    /// MemoryStream with the rest. For example, bytes ending in 0x0A, 0, 0 are cut after the 0x0A.
    /// The input stream is not closed.
    /// </summary>
    private Stream StripBOM(Stream inputStream)
    {
        byte[] src = new byte[inputStream.Length];

        inputStream.Position = 0;
        inputStream.Read(src, 0, src.Length);

        int idx = src.Length - 1;
        while (src[idx] == 0)
        {
            --idx;
        }

        byte[] dst = new byte[idx + 1];
        Array.Copy(src, dst, idx + 1);

        MemoryStream outputStream = new MemoryStream();
        outputStream.Write(dst, 0, dst.Length);

        src = null;
        dst = null;

        return outputStream;
    }
}
