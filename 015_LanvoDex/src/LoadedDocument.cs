/*
 * Opens an existing PDF from a path, byte array or stream and parses it into a document whose
 * form, bookmarks, attachments, document information and conformance level are built lazily on
 * first access. Every constructor reaches SetDocument, which installs the object table, cross
 * table, encryption, catalog, document information and header version in that order, because each
 * step reads what the one before it installed. The source stream stays in m_memoryStream for the
 * document's whole life. Signature checks read byte ranges from it, Save copies it whole before
 * appending changes, and SaveIncremental writes back through it to the source file. Dispose closes
 * that stream only for documents opened from a path or a byte array.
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
/// Represents PDF Document type.
/// </summary>
internal partial class LoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password handed to CheckIsEncrypt. Only the password-taking Stream constructor sets it, and
    /// it becomes empty when an encryption dictionary is present but no password was given.
    /// </summary>
    private string m_userPassword;
    /// <summary>
    /// Source stream set by SetDocument. It must stay open, readable and seekable, because version
    /// detection, signature byte ranges and the whole-file copy in Save all read from it.
    /// </summary>
    private Stream m_memoryStream;
    /// <summary>
    /// Result of CheckIsEncrypt. Save compares it with Security.Enabled to decide whether the
    /// original bytes can be kept and changes appended.
    /// </summary>
    private bool m_isEncrypt;
    /// <summary>
    /// Cached form, created on first Form access from the catalog or by EnsureFormWidget.
    /// </summary>
    private PdfFormWidget m_FormWidget;
    private PdfBookmarkCollection m_bookmarksCollection;
    /// <summary>
    /// True only for the path and byte-array constructors. Dispose closes m_memoryStream only when
    /// it is set.
    /// </summary>
    private bool m_appendContent;
    /// <summary>
    /// Makes Dispose(bool) run its cleanup at most once.
    /// </summary>
    private bool m_disposed;
    private PdfDocumentInformation m_docInfo;
    /// <summary>
    /// Scratch target that SaveIncremental saves into before it writes to the source stream.
    /// </summary>
    private MemoryStream m_saveStream = new MemoryStream();
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachmentsCollection;
    private string m_title;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Page labels collected through the PageLabel setter, in the order they were assigned.
    /// BuildPageTree pairs them by index with the page-tree kids.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set by the PageLabel setter. WriteDocument rebuilds the label tree only when it is true.
    /// </summary>
    private bool m_pageNumbersChanged;
    private bool m_needsRepair;
    private string m_originalFileName;
    /// <summary>
    /// Cached result of Conformance. None means nothing was detected, so the getter scans again on
    /// the next call.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;

    internal bool NeedsRepair
    {
        get
        {
            return m_needsRepair;
        }
        set
        {
            m_needsRepair = value;
        }
    }

    public override PdfPageNumber PageLabel
    {
        get
        {
            return m_pageNumber;
        }
        set
        {
            // Each assignment appends to the collection rather than replacing a label, so repeated
            // sets accumulate one label per call.
            if (m_pageNumbers == null)
            {
                m_pageNumbers = new PdfPageNumberCollection();
            }

            m_pageNumbersChanged = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string Title
    {
        get
        {
            return m_title;
        }
        set
        {
            m_title = value;
        }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // The collection is built once, from the catalog's Names dictionary. When there is no
            // Names dictionary the getter returns null and caches nothing, so a later call tries
            // again.
            if (m_attachmentsCollection == null)
            {
                PdfDictionary names = GetNamesDictionary();
                if (names != null)
                {
                    m_attachmentsCollection = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.aawh(m_attachmentsCollection);
                }
            }

            return m_attachmentsCollection;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are reported; any other stored value reads as RGB.
            if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
            {
                return m_colorSpace;
            }

            return PdfColorSpace.RGB;
        }
        set
        {
            // Values other than the three supported spaces are stored as RGB, so the getter and
            // setter agree.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                m_colorSpace = value;
            }
            else
            {
                m_colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public override PdfForm Form
    {
        get
        {
            // Built only once. If the catalog has no form dictionary and m_createForm is false,
            // the getter returns null and the next call looks again.
            if (m_FormWidget == null)
            {
                PdfDictionary acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    m_FormWidget = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.aawh(m_FormWidget);

                    // While no page contents have been flagged as changed, each page that is a
                    // PdfPageWidget loads its contents once the form exists. The pages are reached
                    // through the document that the form's cross table returns from vgr().
                    if (!PdfPageBase.ContentsChanged)
                    {
                        for (int i = 0; i < (m_FormWidget.CrossTable.vgr() as LoadedDocument).Pages.Count; i++)
                        {
                            if ((m_FormWidget.CrossTable.vgr() as LoadedDocument).Pages[i] is PdfPageWidget)
                            {
                                ((m_FormWidget.CrossTable.vgr() as LoadedDocument).Pages[i] as PdfPageWidget).LoadPageContents();
                            }
                        }
                    }
                }
                else if (m_createForm)
                {
                    // No form dictionary exists, so an empty form is created and registered in the
                    // catalog instead of returning null.
                    EnsureFormWidget();
                }
            }

            return m_FormWidget;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (m_bookmarksCollection == null)
            {
                // An existing Outlines entry may be a reference, so it is resolved through
                // PdfCrossTable.vgs, and the whole bookmark tree is loaded at once.
                if (Catalog.fgz("Outlines"))
                {
                    PdfDictionary container = PdfCrossTable.vgs(Catalog.fgo("Outlines")) as PdfDictionary;
                    m_bookmarksCollection = new PdfBookmarkCollection(container, CrossTable);
                    m_bookmarksCollection.LoadChildren();
                }
                else
                {
                    // Reading Bookmarks on a document without outlines adds a new empty Outlines
                    // entry to the catalog as a side effect.
                    m_bookmarksCollection = CreateBookmarks();
                }
            }

            return m_bookmarksCollection;
        }
    }

    public override PdfConformanceLevel Conformance
    {
        get
        {
            // Any level other than None that was already detected is returned without rescanning.
            if (m_conformanceLevel != PdfConformanceLevel.None)
            {
                return m_conformanceLevel;
            }

            // Looks first at an array of dictionaries in the catalog. Entries that are not
            // dictionaries are skipped, and the scan stops at the first dictionary whose name
            // entry matches.
            PdfArray outputIntents = Catalog.fgo(PdfNamedAction.b("", 16)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.aavs(); i++)
                {
                    PdfDictionary intent = outputIntents.aavr(i) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }

                    PdfName subtype = intent.fgo(PdfNamedAction.b("", 16)) as PdfName;
                    // The first fixed name selects Pdf_A1B at once.
                    if (subtype.skz() == PdfNamedAction.b("", 16))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    // The second fixed name selects Pdf_X1A2001 only when the document information
                    // also holds a string entry with a fixed text.
                    if (subtype.skz() == PdfNamedAction.b("", 16) && DocumentInformation.Dictionary.fgz(PdfNamedAction.b("", 16)))
                    {
                        PdfString version = DocumentInformation.Dictionary.fgo(PdfNamedAction.b("", 16)) as PdfString;
                        if (version.Text == PdfNamedAction.b("", 16))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When the array exists, any result other than Pdf_A1B is returned as is, and that
            // includes None, so the XMP metadata is read only when the array is absent or Pdf_A1B
            // was found.
            if (outputIntents != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return m_conformanceLevel;
            }

            string partName = PdfNamedAction.b("", 16);
            string conformanceName = PdfNamedAction.b("", 16);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;

            // Walks two levels of the XMP root's children. A node matches either through two
            // attributes with fixed values or through child elements of the same names whose text
            // holds those values. The first match ends both loops.
            foreach (XmlNode node in xmpMeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute part = child.Attributes[partName];
                    XmlAttribute conformance = child.Attributes[conformanceName];

                    if (part != null && conformance != null
                        && part.Value == PdfNamedAction.b("", 16)
                        && conformance.Value == PdfNamedAction.b("", 16))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (child.InnerXml.Contains(PdfNamedAction.b("", 16))
                        && child[partName].InnerText == PdfNamedAction.b("", 16)
                        && child[conformanceName].InnerText == PdfNamedAction.b("", 16))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    break;
                }
            }

            // With no match the level is reset to None, so the next call repeats the whole
            // detection.
            if (!found)
            {
                m_conformanceLevel = PdfConformanceLevel.None;
            }

            return m_conformanceLevel;
        }
        set
        {
            m_conformanceLevel = value;
        }
    }

    /// <summary>
    /// The file stream from LoadFromFile is copied into memory and disposed by the Stream
    /// constructor. The path is kept so SaveIncremental can write the result back to it.
    /// </summary>
    public LoadedDocument(string fileName)
        : this(LoadFromFile(fileName))
    {
        this.m_appendContent = true;
        this.m_originalFileName = fileName;
    }

    /// <summary>
    /// Goes through the password-taking Stream constructor, which parses the opened file stream
    /// directly instead of copying it.
    /// </summary>
    public LoadedDocument(string filename, string password)
        : this(LoadFromFile(filename), password)
    {
        // Lets Dispose close the file stream opened by LoadFromFile.
        this.m_appendContent = true;
        this.Title = password;
        this.m_originalFileName = filename;
    }

    public LoadedDocument(byte[] data)
        : this(LoadFromBytes(data))
    {
        // Lets Dispose close the in-memory copy made from the array.
        this.m_appendContent = true;
    }

    public LoadedDocument(byte[] data, string password)
        : this(LoadFromBytes(data), password)
    {
        this.Title = password;
        this.m_appendContent = true;
    }

    /// <summary>
    /// The caller's stream is copied into memory, trimmed of trailing zero bytes and then disposed.
    /// m_appendContent stays false here, so Dispose leaves the copy open.
    /// </summary>
    public LoadedDocument(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        Stream MemoryStream = this.LoadFromStream(stream);

        this.SetDocument(MemoryStream);
    }

    /// <summary>
    /// The stream is parsed as given, without copying, so it must stay open and positioned data
    /// must not change while the document is in use.
    /// </summary>
    public LoadedDocument(Stream stream, string password)
    {
        if (stream == null || password == null)
            throw new ArgumentNullException("stream or password");

        this.m_userPassword = password;

        this.SetDocument(stream);
    }

    protected override void ReleaseResources()
    {
        // Runs the shared cleanup with disposing false, which skips page renderer disposal but
        // still closes the owned stream and clears the cached fields.
        this.Dispose(false);
    }

    private static Stream LoadFromFile(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException("filname");

        // Fails before any stream is opened when the path does not exist.
        if (!File.Exists(filename))
            throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));

        FileInfo fi = new FileInfo(filename);
        bool isReadOnly = (fi.Attributes & FileAttributes.ReadOnly) != 0;
        // A read-only file can only be opened for reading.
        if (isReadOnly)
            return fi.OpenRead();

        try
        {
            // Opens the file for reading and writing while letting others read it. If another
            // process holds it open, the IOException falls back to a read-only stream.
            FileStream stream = fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            return stream;
        }
        catch (IOException)
        {
            return fi.OpenRead();
        }
    }

    private static Stream LoadFromBytes(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        // Wraps the caller's array in a stream without copying the bytes.
        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves the document and writes it back to the file it was loaded from.
    /// </summary>
    public void SaveIncremental()
    {
        // The document is first saved into the scratch stream. Only after that is the source
        // stream checked for writability.
        this.Save(m_saveStream);

        if (!m_memoryStream.CanWrite)
            throw new PdfException("File can not be written!");

        using (PdfWriter writer = new PdfWriter(m_memoryStream))
        {
            // In incremental mode the writer seeks to the end of the source stream and appends
            // only the document's changes. Otherwise the whole document is rewritten from position
            // zero.
            if (this.FileStructure.IncrementalUpdate)
            {
                writer.Seek(writer.Length);
                this.WriteDocument(writer);
            }
            else
            {
                writer.Seek(0L);
                this.Save(m_memoryStream);
            }

            // When the document came from a path, the full contents of the source stream are
            // copied into that file, starting at its first byte.
            if (!string.IsNullOrEmpty(m_originalFileName))
            {
                using (FileStream fs = new FileStream(m_originalFileName, FileMode.Open, FileAccess.Write))
                {
                    int all_size = (int)m_memoryStream.Length;
                    m_memoryStream.Position = 0;
                    byte[] datas = new byte[all_size];
                    m_memoryStream.Read(datas, 0, all_size);
                    fs.Write(datas, 0, all_size);
                    fs.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Inserts form widget to the document.
    /// </summary>
    public void EnsureFormWidget()
    {
        // Does nothing if a form already exists. Otherwise it stores a new empty form in the
        // catalog under a fixed key through a reference holder and passes it to Catalog.aawh.
        if (m_FormWidget == null)
        {
            m_FormWidget = new PdfFormWidget(CrossTable);
            Catalog.fgw(PdfNamedAction.b("", 10), new PdfReferenceHolder((IPdfWrapper)m_FormWidget));
            Catalog.aawh(m_FormWidget);
        }
    }

    /// <summary>
    /// Verify signature
    /// </summary>
    /// <param name="signatureName">Signarure name</param>
    /// <returns>True if verified</returns>
    internal override bool VerifySignature(string signatureName)
    {
        // A null or empty name is rejected before the form is read. The form must hold at least
        // one field, or an ApplicationException is thrown.
        if (signatureName == null || signatureName == "") throw new ArgumentException("signature name");

        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 3));
        }

        PdfSignatureFieldWidget fieldWidget = GetPdfSignatureFieldWidget(form, signatureName);
        if (fieldWidget == null) throw new ApplicationException(String.Format("No signature found with the provided name: {0}", signatureName));

        // The signature value may be stored directly or behind a reference, so both cases are
        // resolved to a dictionary. Any failure from here on is rethrown as an ArgumentException
        // naming the signature.
        PdfDictionary dictionary1 = fieldWidget.Dictionary;

        try
        {
            PdfDictionary dict;
            if (dictionary1.fgo("V") is PdfReferenceHolder)
                dict = (dictionary1.fgo("V") as PdfReferenceHolder).GetObject() as PdfDictionary;
            else
                dict = dictionary1.fgo("V") as PdfDictionary;

            PdfArray pdfArray = dict.fgo("ByteRange") as PdfArray;
            if (pdfArray == null)
                pdfArray = dict.fgo(PdfNamedAction.b("", 3)) as PdfArray;

            // Collects the signed bytes of the source stream described by the value's byte-range
            // array.
            byte[] bytes = GetSignatureInfo(pdfArray);

            // Looks at the field that follows the matching one. If that field's fixed entry holds
            // a different text, its array is used for the signed bytes instead, and the matching
            // field's parsed signer formats them. A null widget here throws, and the catch reports
            // it as a missing signature.
            PdfSignatureFieldWidget nextWidget = GetByteRangeSignatureFieldWidget(form, signatureName);
            PdfDictionary nextDictionary = nextWidget.Dictionary;

            if (nextDictionary != null
                && nextDictionary.fgo(PdfNamedAction.b("", 3)) != null
                && (nextDictionary.fgo(PdfNamedAction.b("", 3)) as PdfString).Text != signatureName)
            {
                pdfArray = nextDictionary.fgo(PdfNamedAction.b("", 3)) as PdfArray;
                if (pdfArray == null)
                    pdfArray = nextDictionary.fgo(PdfNamedAction.b("", 3)) as PdfArray;

                byte[] signData = GetSignatureInfo(pdfArray);
                return SignatureParser.ParseSigner(dict).FormatHex(signData);
            }

            return SignatureParser.ParseSigner(dict).FormatHex(bytes);
        }
        catch
        {
            throw new ArgumentException(String.Format("No signature found with the provided name: {0}", signatureName));
        }
    }

    /// <summary>
    /// Gets the appropriate pdf signature field widget.
    /// </summary>
    /// <param name="form">Form</param>
    /// <param name="signatureName">Signature name</param>
    /// <returns><see cref="PdfSignatureFieldWidget"/></returns>
    private PdfSignatureFieldWidget GetPdfSignatureFieldWidget(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget result = null;

        // Linear scan over the form's fields that skips non-signature fields and returns the first
        // one whose fixed string entry equals the name. It returns null when none matches.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            result = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (result == null)
                continue;

            PdfDictionary dictionary = result.Dictionary;
            if (dictionary != null
                && dictionary.fgo(PdfNamedAction.b("", 17)) != null
                && (dictionary.fgo(PdfNamedAction.b("", 17)) as PdfString).Text == signatureName)
            {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the signature field widget that follows the appropriate pdf signature field widget.
    /// </summary>
    /// <param name="form">Form</param>
    /// <param name="signatureName">Signature name</param>
    /// <returns>Next Widget</returns>
    private PdfSignatureFieldWidget GetByteRangeSignatureFieldWidget(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget result = null;

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            result = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (result == null)
                continue;

            PdfDictionary dictionary = result.Dictionary;

            if (dictionary != null
                && dictionary.fgo(PdfNamedAction.b("", 11)) != null
                && (dictionary.fgo(PdfNamedAction.b("", 11)) as PdfString).Text == signatureName)
            {
                // Returns the field after the first match, which is null when that field is not a
                // signature field. A match in the last position returns itself.
                if (i != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;

                return result;
            }
        }

        // Reached when no field matched. result then holds the last field cast to a signature
        // widget, which is null when the last field is not a signature field.
        return result;
    }

    /// <summary>
    /// Gets the signature contents.
    /// </summary>
    /// <param name="signatureName">The signature name</param>
    internal byte[] GetSignatureContents(string signatureName)
    {
        // Same lookup as VerifySignature, but it returns the parsed signer's payload for the first
        // field whose fixed entry matches. It returns null when no signature field matches.
        if (signatureName == null || signatureName == "") throw new ArgumentException("signature name");
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 7));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget widget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;

            PdfDictionary dictionary1 = widget.Dictionary;
            if (dictionary1 == null || dictionary1.fgo(PdfNamedAction.b("", 7)) == null)
                continue;

            if ((dictionary1.fgo(PdfNamedAction.b("", 7)) as PdfString).Text != signatureName)
                continue;

            try
            {
                PdfDictionary value;
                if (dictionary1.fgo("V") is PdfReferenceHolder)
                    value = (dictionary1.fgo("V") as PdfReferenceHolder).GetObject() as PdfDictionary;
                else
                    value = dictionary1.fgo("V") as PdfDictionary;

                return SignatureParser.ParseSigner(value).Payload();
            }
            catch
            {
                throw new ArgumentException(String.Format("No signature found with the provided name: {0}", signatureName));
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the signature byte range value.
    /// </summary>
    /// <param name="signatureName">The signature name</param>
    internal byte[] GetSignatureByteRange(string signatureName)
    {
        // Finds the first signature field whose fixed entry equals the name and returns the
        // encoded bytes of a string entry in its value dictionary. It returns null when no field
        // matches.
        if (signatureName == null || signatureName == "") throw new ArgumentException("signature name");
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 6));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget widget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;

            PdfDictionary dictionary1 = widget.Dictionary;
            if (dictionary1 == null || dictionary1.fgo(PdfNamedAction.b("", 6)) == null)
                continue;

            if ((dictionary1.fgo(PdfNamedAction.b("", 6)) as PdfString).Text != signatureName)
                continue;

            try
            {
                PdfDictionary value;
                if (dictionary1.fgo("V") is PdfReferenceHolder)
                    value = (dictionary1.fgo("V") as PdfReferenceHolder).GetObject() as PdfDictionary;
                else
                    value = dictionary1.fgo("V") as PdfDictionary;

                return (value.fgo(PdfNamedAction.b("", 6)) as PdfString).GetEncodedBytes();
            }
            catch
            {
                throw new ArgumentException(String.Format("No signature found with the provided name: {0}", signatureName));
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the signed data described by a byte range.
    /// </summary>
    /// <param name="byteRange">Byte range array</param>
    /// <returns>Signed bytes</returns>
    private byte[] GetSignatureInfo(PdfArray byteRange)
    {
        // The array is read as (start, count) pairs, and an odd trailing element is ignored. The
        // first pass rejects negative values, any pair that runs past the end of the stream and a
        // total longer than the stream, before anything is allocated.
        long streamLength = m_memoryStream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.aavs() / 2; i++)
        {
            int start = (byteRange.aavr(2 * i) as PdfNumber).IntValue;
            int count = (byteRange.aavr(2 * i + 1) as PdfNumber).IntValue;
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new PdfException("Invalid byte range.");

            length += count;
            if (length > streamLength)
                throw new PdfException("Invalid byte range.");
        }

        // Example: with [0, 100, 150, 50] and a 300-byte stream, the result has 150 bytes. Bytes
        // 0–99 go to offset 0 and bytes 150–199 go to offset 100.
        byte[] result = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.aavs() / 2; i++)
        {
            ReadBytes(result, (byteRange.aavr(2 * i) as PdfNumber).IntValue, offset, (byteRange.aavr(2 * i + 1) as PdfNumber).IntValue);
            offset += (byteRange.aavr(2 * i + 1) as PdfNumber).IntValue;
        }

        return result;
    }

    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        // The stream position is saved and restored, so reading a range does not move the shared
        // stream other code reads from.
        long oldPosition = m_memoryStream.Position;
        m_memoryStream.Seek(position, SeekOrigin.Begin);
        int read = m_memoryStream.Read(buffer, offset, count);
        m_memoryStream.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Creates the attachment collection.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection with a new empty one. Catalog.aawq is called first, then
        // the collection is handed to the object returned by Catalog.aawk.
        m_attachmentsCollection = new PdfAttachmentCollection();
        Catalog.aawq();
        Catalog.aawk().SetAttachments(m_attachmentsCollection);
        return m_attachmentsCollection;
    }

    /// <summary>
    /// Creates the bookmark collection.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Stores a new empty collection in the catalog under Outlines through a reference holder.
        // The Bookmarks getter also calls this when the document has no outlines.
        m_bookmarksCollection = new PdfBookmarkCollection();
        Catalog.fgw("Outlines", new PdfReferenceHolder(m_bookmarksCollection));
        return m_bookmarksCollection;
    }

    /// <summary>
    /// save current pdf to specified stream.
    /// </summary>
    /// <param name="stream">file steam to save</param>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // jaz runs before either path is chosen.
            jaz();

            // The original bytes are kept and changes appended only when all four conditions hold.
            // Encryption must be neither added nor removed, an encrypted document's encryptor must
            // be unchanged, incremental update must be on, and the header version must still equal
            // FileStructure.Version.
            if (Security.Enabled == this.m_isEncrypt
                && !(this.m_isEncrypt && Security.Encryptor.IsModified)
                && this.FileStructure.IncrementalUpdate
                && this.GetFileVersion(false) == this.FileStructure.Version)
            {
                this.WritePdfFile(writer);
                this.WriteDocument(writer);
            }
            else
            {
                PdfCrossTable crossTable = CrossTable;
                // For a full rewrite, a new cross table built from the old xref offset and
                // encryption dictionary is swapped in and registered with the document. The
                // finally block puts the original back even if writing fails, so the loaded
                // document stays usable.
                this.jan(new PdfCrossTable(crossTable.XrefOffset, crossTable.vgx()));
                CrossTable.vgs(this);

                try
                {
                    this.WriteDocument(writer);
                }
                finally
                {
                    this.jan(crossTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page,
            List<PdfField> pageFields)
    {
        // A form is created only when there are fields to add. The loop then reads Form again,
        // which now returns that form.
        if (pageFields.Count > 0 && this.Form == null)
        {
            this.EnsureFormWidget();
        }

        for (int i = 0, count = pageFields.Count; i < count; ++i)
        {
            PdfField field = pageFields[i];
            this.Form.Fields.AddToPage(field, page);
        }
    }

    /// <summary>
    /// Clones the page.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <param name="page">The page.</param>
    /// <param name="clonedAnnots">The cloned annots.</param>
    /// <returns></returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase doc,
            PdfPageBase page, List<PdfArray> clonedAnnots)
    {
        // Delegates the copy, including its cloned annotations, to the page collection.
        return Pages.Add(doc, page, clonedAnnots);
    }

    /// <summary>
    /// Gets document infomation.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Built on first access from the trailer's Info entry, resolved through the cross
            // table. When that entry is missing or not a dictionary, the base implementation
            // supplies the information. BuildDocInfo may already have set the field during
            // loading.
            if (m_docInfo == null)
            {
                PdfDictionary trailer = CrossTable.vgu();
                PdfDictionary dictionary = PdfCrossTable.vgs(trailer.fgo("Info")) as PdfDictionary;
                if (dictionary != null)
                {
                    m_docInfo = new PdfDocumentInformation(dictionary, this.Catalog);
                }
                else
                {
                    m_docInfo = base.DocumentInformation;
                }
            }

            return m_docInfo;
        }
    }

    internal override PdfForm GetForm()
    {
        // Guarantees that the returned form is a PdfFormWidget, creating an empty one when needed.
        if (this.Form as PdfFormWidget == null)
            this.EnsureFormWidget();
        return this.Form;
    }

    /// <summary>
    /// Close document.
    /// </summary>
    public override void Dispose()
    {
        this.Dispose(true);
        // The cleanup has already run, so the finalizer is not needed.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Close all used resource
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!this.m_disposed)
        {
            this.m_disposed = true;

            // Page renderers are disposed only on an explicit Dispose, never from
            // ReleaseResources.
            if (disposing && Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; ++i)
                {
                    PdfPageBase page = Pages[i];
                    DocumentContext renderer = page.RenderPage;
                    if (renderer != null)
                    {
                        renderer.Dispose();
                    }
                }
            }

            // The source stream is closed only when the document opened it itself, so streams
            // passed in by a caller are left for the caller to close.
            if (this.m_appendContent)
            {
                if (m_memoryStream != null)
                {
                    m_memoryStream.Close();
                    m_memoryStream.Dispose();
                }
            }

            // The references are cleared even when the stream was not closed.
            this.m_memoryStream = null;
            m_FormWidget = null;
            this.MPages = null;
            m_bookmarksCollection = null;
        }
    }

    public override void Close(bool discardChanges)
    {
        // Sections are dropped before the base close, which is followed by the full Dispose.
        if (m_sections != null)
        {
            m_sections = null;
        }

        base.Close(discardChanges);
        this.Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow, so the copy shares the source stream, cross table and cached
        // collections with this document. Disposing either one clears or closes state the other
        // still uses.
        return MemberwiseClone();
    }

    /// <summary>
    /// Writes the page labels of the document's catalog.
    /// </summary>
    internal void BuildPageTree()
    {
        // Gets or creates a label dictionary under a fixed catalog key and replaces its number
        // array with a new one, so earlier entries are discarded on every write.
        PdfDictionary label = Catalog.fgo(PdfNamedAction.b("", 6)) as PdfDictionary;
        if (label == null)
        {
            label = new PdfDictionary();
            Catalog.fgn(PdfNamedAction.b("", 6), label);
        }

        PdfArray nums = new PdfArray();
        label.fgn(PdfNamedAction.b("", 6), nums);

        PdfObject pagesEntry = Catalog.fgo(PdfNamedAction.b("", 6));
        PdfDictionary pages = CrossTable.vgz(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.fgo(PdfNamedAction.b("", 6)) as PdfArray;
        int docPageSize = 0;

        // For each kid of the page-tree root it adds the running index of that kid's first page,
        // then that kid's label. Example: kids with 3 and 2 pages give [0, label0, 3, label1]. A
        // null label slot gets a default PdfPageNumber.
        for (int index = 0; index < kids.aavs(); index++)
        {
            PdfPageNumber pageNum = m_pageNumbers[index];
            if (pageNum == null)
            {
                pageNum = new PdfPageNumber();
            }

            nums.Add(new PdfNumber(docPageSize));
            PdfReferenceHolder kidReference = kids.aavr(index) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.vgz(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.fgo(PdfNamedAction.b("", 6)) as PdfArray;
            // The running index advances by the number of entries in the kid's array.
            docPageSize += kidPages.aavs();
            nums.Add(((IPdfWrapper)pageNum).Element);
        }
    }

    /// <summary>
    /// Gets the encryption enabled flag.
    /// </summary>
    internal override bool WasEncrypted
    {
        get
        {
            return this.m_isEncrypt;
        }
    }

    private void SetDocument(Stream stream)
    {
        // Parsing, signature reads and the incremental copy all seek within the stream, so a
        // non-seekable or unreadable stream is rejected up front.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14));
        }

        m_memoryStream = stream;

        PdfObjectTable structure = new PdfObjectTable();
        // A fresh object table is installed before the cross table, and both must exist before the
        // catalog and document information are built from them.
        this.jan(structure);

        m_sections = new PdfSectionCollection(this);

        PdfCrossTable cTable = new PdfCrossTable(stream, this);
        cTable.vgs(this);
        // The cross table parses the stream and is registered with the document before it is
        // installed.
        this.jan(cTable);

        // Encryption is checked before the catalog is built, so the encryptor is already on the
        // cross table when the catalog and document information are read through it.
        m_isEncrypt = CheckIsEncrypt();

        this.jan(BuildCatalog());

        // Document information, header version and the tagged flag are read after the catalog,
        // since they depend on the cross table and the catalog.
        this.BuildDocInfo();
        this.BuildFileVerion();
        this.ReadDocTagPrint();
    }

    private void ReadDocTagPrint()
    {
        // Reads a boolean from a dictionary in the root object into FileStructure.TaggedPdf.
        // Nothing changes when the dictionary or the entry is absent.
        PdfDictionary container = CrossTable.vgm().fgo(PdfNamedAction.b("", 13)) as PdfDictionary;

        if ((container != null) && container.fgz(PdfNamedAction.b("", 13)))
        {
            PdfBoolean markedContent = container.fgo(PdfNamedAction.b("", 13)) as PdfBoolean;
            this.FileStructure.TaggedPdf = markedContent.Value;
        }
    }

    /// <summary>
    /// Build the Version of Pdf document
    /// </summary>
    private void BuildFileVerion()
    {
        // Passing true means a header that maps to index 2 also turns off incremental update for
        // this document.
        this.FileStructure.Version = GetFileVersion(true);
    }

    private PdfVersion GetFileVersion(bool oldCodeModify)
    {
        // Any header that is missing or unrecognised leaves the version at 1.5.
        PdfVersion retvalue = PdfVersion.Version1_5;
        PdfStreamReader analyzer = new PdfStreamReader(this.m_memoryStream);
        analyzer.tlc(0L);

        string str = analyzer.tle();

        // The first token must start with a fixed text. The token after it is looked up in an
        // eight-entry table that maps indexes 0–7 to versions 1.0–1.7.
        if (str.StartsWith(PdfNamedAction.b("", 16)))
        {
            str = analyzer.tle();

            if (str != null)
            {
                Dictionary<string, int> mapping = new Dictionary<string, int>(8);
                mapping.Add(PdfNamedAction.b("", 16), 0);
                mapping.Add(PdfNamedAction.b("", 16), 1);
                mapping.Add(PdfNamedAction.b("", 16), 2);
                mapping.Add(PdfNamedAction.b("", 16), 3);
                mapping.Add(PdfNamedAction.b("", 16), 4);
                mapping.Add(PdfNamedAction.b("", 16), 5);
                mapping.Add(PdfNamedAction.b("", 16), 6);
                mapping.Add(PdfNamedAction.b("", 16), 7);

                int indexFlag;

                if (mapping.TryGetValue(str, out indexFlag))
                {
                    switch (indexFlag)
                    {
                        case 0:
                            retvalue = PdfVersion.Version1_0;
                            break;

                        case 1:
                            retvalue = PdfVersion.Version1_1;
                            break;

                        case 2:
                            retvalue = PdfVersion.Version1_2;
                            // Only the load-time call turns off incremental update. Save calls
                            // this with false, so comparing versions never changes that setting.
                            if (oldCodeModify)
                            {
                                FileStructure.IncrementalUpdate = false;
                            }
                            break;

                        case 3:
                            retvalue = PdfVersion.Version1_3;
                            break;

                        case 4:
                            retvalue = PdfVersion.Version1_4;
                            break;

                        case 5:
                            retvalue = PdfVersion.Version1_5;
                            break;

                        case 6:
                            retvalue = PdfVersion.Version1_6;
                            break;

                        case 7:
                            retvalue = PdfVersion.Version1_7;
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        return retvalue;
    }

    /// <summary>
    /// Creates the document catalog.
    /// </summary>
    private PdfCatalog BuildCatalog()
    {
        // Wraps the root dictionary from the cross table in a PdfCatalog and replaces the
        // dictionary with the wrapper in PdfObjects.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.vgm());
        this.PdfObjects.Replace(CrossTable.vgm(), catalog);

        if (catalog != null)
        {
            this.DetectRepair(catalog);
        }

        return catalog;
    }

    private void DetectRepair(PdfDictionary catalog)
    {
        // NeedsRepair is set when a fixed catalog entry, stored directly or through a reference,
        // is a dictionary holding one of the fixed keys. An entry of any other type leaves the
        // flag unchanged.
        if (catalog.fgz(PdfNamedAction.b("", 4)))
        {
            if (catalog.fgo(PdfNamedAction.b("", 4)) is PdfReferenceHolder)
            {
                PdfReferenceHolder reference = catalog.fgo(PdfNamedAction.b("", 4)) as PdfReferenceHolder;
                PdfDictionary container = reference.GetObject() as PdfDictionary;

                if (container != null && container.fgz(PdfNamedAction.b("", 4)))
                    this.NeedsRepair = true;
                else if (container != null && container.fgz(PdfNamedAction.b("", 4)))
                    this.NeedsRepair = true;
            }
            else if (catalog.fgo(PdfNamedAction.b("", 4)) is PdfDictionary)
            {
                PdfDictionary container = catalog.fgo(PdfNamedAction.b("", 4)) as PdfDictionary;

                if (container.fgz(PdfNamedAction.b("", 4)))
                    this.NeedsRepair = true;
                else if (container.fgz(PdfNamedAction.b("", 4)))
                    this.NeedsRepair = true;
            }
        }

        // The second check runs only when the first did not flag repair and the catalog has the
        // entry.
        if (this.NeedsRepair || !catalog.fgz(PdfNamedAction.b("", 4)))
        {
            return;
        }

        if (catalog.fgo(PdfNamedAction.b("", 4)) is PdfReferenceHolder)
        {
            PdfReferenceHolder reference = catalog.fgo(PdfNamedAction.b("", 4)) as PdfReferenceHolder;
            PdfDictionary container = reference.GetObject() as PdfDictionary;

            if (container != null && container.fgz(PdfNamedAction.b("", 4)))
                this.NeedsRepair = true;
            else if (container != null && container.fgz(PdfNamedAction.b("", 4)))
                this.NeedsRepair = true;
        }
        else if (catalog.fgo(PdfNamedAction.b("", 4)) is PdfDictionary)
        {
            PdfDictionary container = catalog.fgo(PdfNamedAction.b("", 4)) as PdfDictionary;

            if (container.fgz(PdfNamedAction.b("", 4)))
                this.NeedsRepair = true;
            else if (container.fgz(PdfNamedAction.b("", 4)))
                this.NeedsRepair = true;
        }
    }

    private void BuildDocInfo()
    {
        PdfDictionary infDic = null;
        PdfObject infoEntry = CrossTable.vgu().fgo("Info");

        if (infoEntry != null)
        {
            // A direct Info dictionary is wrapped in a reference holder, so both forms are
            // resolved by the same call.
            if (infoEntry is PdfReferenceHolder)
            {
                infDic = PdfCrossTable.vgs(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder reference = new PdfReferenceHolder(infoEntry);
                infDic = PdfCrossTable.vgs(reference) as PdfDictionary;
            }
        }

        // Only for encrypted documents with XMP metadata, each fixed Info string entry that
        // already exists is overwritten with the matching XMP value when that value is non-empty
        // and differs. Entries that do not exist are never added.
        if (infDic != null && this.m_isEncrypt && this.Catalog.GetMetadata() != null)
        {
            XmpMetadata info = this.Catalog.GetMetadata();

            if (infDic.fgz(PdfNamedAction.b("", 7))
                && info.PDFSchema != null
                && info.PDFSchema.ReadProducer() != string.Empty
                && info.PDFSchema.ReadProducer() != (infDic.fgo(PdfNamedAction.b("", 7)) as PdfString).Text)
            {
                infDic.fgn(PdfNamedAction.b("", 7), new PdfString(info.PDFSchema.ReadProducer()));
            }

            if (infDic.fgz(PdfNamedAction.b("", 7))
                && info.DublinCoreSchema.Creators.Items != null
                && info.DublinCoreSchema.Creators.Items[0] != string.Empty
                && info.DublinCoreSchema.Creators.Items[0] != (infDic.fgo(PdfNamedAction.b("", 7)) as PdfString).Text)
            {
                infDic.fgn(PdfNamedAction.b("", 7), new PdfString(info.DublinCoreSchema.Creators.Items[0]));
            }

            if (infDic.fgz(PdfNamedAction.b("", 7))
                && info.DublinCoreSchema != null
                && info.DublinCoreSchema.Title.Value != string.Empty
                && info.DublinCoreSchema.Title.Value != (infDic.fgo(PdfNamedAction.b("", 7)) as PdfString).Text)
            {
                infDic.fgn(PdfNamedAction.b("", 7), new PdfString(info.DublinCoreSchema.Title.Value));
            }

            if (infDic.fgz(PdfNamedAction.b("", 7))
                && info.BasicSchema != null
                && info.BasicSchema.GetTextValue() != string.Empty
                && info.BasicSchema.GetTextValue() != (infDic.fgo(PdfNamedAction.b("", 7)) as PdfString).Text)
            {
                infDic.fgn(PdfNamedAction.b("", 7), new PdfString(info.BasicSchema.GetTextValue()));
            }

            // The date values are compared through their default string form but written with a
            // fixed format string.
            if (infDic.fgz(PdfNamedAction.b("", 7))
                && info.BasicSchema != null
                && info.BasicSchema.GetDateValue().ToString() != string.Empty
                && info.BasicSchema.GetDateValue().ToString() != (infDic.fgo(PdfNamedAction.b("", 7)) as PdfString).Text)
            {
                infDic.fgn(PdfNamedAction.b("", 7), new PdfString(info.BasicSchema.GetDateValue().ToString(PdfNamedAction.b("", 7))));
            }

            if (infDic.fgz(PdfNamedAction.b("", 7))
                && info.BasicSchema != null
                && info.BasicSchema.GetCreatedDate().ToString() != string.Empty
                && info.BasicSchema.GetCreatedDate().ToString() != (infDic.fgo(PdfNamedAction.b("", 7)) as PdfString).Text)
            {
                infDic.fgn(PdfNamedAction.b("", 7), new PdfString(info.BasicSchema.GetCreatedDate().ToString(PdfNamedAction.b("", 7))));
            }
        }

        if (infDic != null)
        {
            // The document information wraps the Info dictionary, and the dictionary is replaced
            // in PdfObjects with the wrapper's element.
            m_docInfo = new PdfDocumentInformation(infDic, this.Catalog);
            this.PdfObjects.Replace(infDic, ((IPdfWrapper)m_docInfo).Element);
        }
    }

    /// <summary>
    /// Detects the document encryption.
    /// </summary>
    /// <returns></returns>
    private bool CheckIsEncrypt()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.vgu();
        PdfDictionary encryptDictionary = CrossTable.vgx();

        // Returns false when the cross table holds no encryption dictionary, leaving Security
        // untouched.
        if (encryptDictionary != null)
        {
            if (m_userPassword == null)
            {
                m_userPassword = string.Empty;
            }

            // The trailer must hold a fixed array entry, and its first string is combined with the
            // password when the encryptor is set up. Without that entry a PdfDocumentException is
            // thrown.
            PdfObject id = trailer.fgo(PdfNamedAction.b("", 16));
            if (id == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 16));
            }

            PdfArray idArray = id as PdfArray;
            PdfString firstId = idArray.aavr(0) as PdfString;
            encrypted = true;
            EncryptionHandler encryptor = new EncryptionHandler();

            // An optional boolean in the encryption dictionary sets IsMd5Enabled before the
            // dictionary is loaded into the encryptor.
            if (encryptDictionary.fgz(PdfNamedAction.b("", 16)))
            {
                encryptor.IsMd5Enabled = (encryptDictionary.fgo(PdfNamedAction.b("", 16)) as PdfBoolean).Value;
            }

            encryptor.LoadFromDictionary(encryptDictionary);

            // On a wrong password the document is closed with its changes discarded before the
            // exception is thrown.
            if (!encryptor.TryLoadIdentity(m_userPassword, firstId))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 16));
            }

            // On success the encryptor is attached to a new PdfSecurity and to the cross table, so
            // objects read afterwards pass through it.
            encryptDictionary.fgu(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            this.jan(security);
            CrossTable.Encryption = encryptor;
        }

        return encrypted;
    }

    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = this.Catalog;
        // Resolves the catalog's form entry to a dictionary. The result is null when the entry is
        // absent or is not a dictionary, and the Form getter then falls back on m_createForm.
        PdfDictionary form = PdfCrossTable.vgs(catalog.fgo(PdfNamedAction.b("", 4))) as PdfDictionary;
        PdfArray fields = new PdfArray();

        if (form != null && form.fgz(PdfNamedAction.b("", 4)))
        {
            fields = form.fgo(PdfNamedAction.b("", 4)) as PdfArray;
        }

        if (catalog.fgz(PdfNamedAction.b("", 4)) && fields.aavs() == 0)
        {
            form = PdfCrossTable.vgs(catalog.fgo(PdfNamedAction.b("", 4))) as PdfDictionary;
        }

        return form;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = this.Catalog;
        // Returns null when the catalog has no Names entry or it does not resolve to a dictionary.
        return PdfCrossTable.vgs(catalog.fgo("Names")) as PdfDictionary;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1(this);

        // The label tree is rebuilt only after PageLabel was set, so unchanged labels are written
        // as loaded.
        if (m_pageNumbersChanged)
        {
            this.BuildPageTree();
        }

        // The cross table writes the objects and the cross-reference section. The writer is then
        // wrapped in ElementEventArgs and passed to jan.
        CrossTable.Write(writer);
        ElementEventArgs crossRefWriter = new ElementEventArgs(writer);
        this.jan(crossRefWriter);
    }

    private void WritePdfFile(PdfWriter writer)
    {
        // Copies the whole source stream from position zero into the writer, so in incremental
        // Save the new objects follow the original bytes unchanged.
        long length = m_memoryStream.Length;
        byte[] buffer = new byte[length];

        //copy current pdf file content
        m_memoryStream.Position = 0;
        m_memoryStream.Read(buffer, 0, (int)length);
        writer.WriteBytes(buffer);
    }

    private Stream LoadFromStream(Stream fileStream)
    {
        byte[] bytes = new byte[fileStream.Length];
        fileStream.Position = 0;
        fileStream.Read(bytes, 0, bytes.Length);

        int length = bytes.Length - 1;

        // Trailing zero bytes are dropped. Example: 10 bytes ending in two zeros leave 8 bytes in
        // the copy.
        while (bytes[length] == '\0')
        {
            length--;
        }

        byte[] destinationArray = new byte[length + 1];
        Array.Copy(bytes, destinationArray, length + 1);

        MemoryStream ms = new MemoryStream();
        ms.Write(destinationArray, 0, destinationArray.Length);

        // The caller's stream is disposed once its bytes are copied, so the document parses only
        // the in-memory copy.
        fileStream.Dispose();

        return ms;
    }
}
