/*
 * Loads an existing PDF from a file path, byte array or stream and exposes its form, bookmarks,
 * attachments, document information, signatures and conformance level. Every constructor copies
 * the input bytes into a private MemoryStream with trailing zero bytes removed. LoadFile then sets
 * up the trailer, the sections, the cross-reference resolver, the encryptor, the catalog, the info
 * dictionary, the version and the tagging flag, in that order. Most wrappers are built on first
 * access and cached in fields. Saving either writes the original bytes followed by the object
 * table, or writes a complete new object table through a temporary resolver.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

/// <summary>
/// Keeps the loaded bytes in the stream field. Lazily built wrappers are cached in the fields
/// below, so each one reflects the catalog as it was when that wrapper was first read.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region filed
    /// <summary>
    /// Read by LoadEncryptor during loading, so constructors must set it before calling LoadFile. A
    /// null value is authenticated as an empty password.
    /// </summary>
    private string userPassword;
    /// <summary>
    /// Holds the in-memory copy made by RemoveDataFromStream, never the caller's stream. Version
    /// sniffing, CopyOriginal, SaveChanges and the signature byte-range checks all read it. Dispose
    /// closes it only when ownsStream is set.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// True only when the trailer has an encrypt dictionary and the password authenticated. Save
    /// compares it with Security.Enabled to decide whether an incremental save is possible.
    /// </summary>
    private bool encryptionEnabled;
    private PdfFormWidget form;
    /// <summary>
    /// Ensures BuildForm runs at most once, even when it finds no fields, so repeated Form reads on
    /// a file without an AcroForm do not rescan every page.
    /// </summary>
    private bool formBuilt;
    private PdfBookmarkCollection bookmarks;
    private bool ownsStream;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Target of the non-incremental branch of SaveChanges.
    /// </summary>
    private MemoryStream memoryBuffer;
    private PdfColorSpace colorSpaceMode;
    private PdfAttachmentCollection attachments;
    private string password;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter. SaveToStream rebuilds the page label array only when this is
    /// true.
    /// </summary>
    private bool pageNumbersDirty;
    /// <summary>
    /// Set by CheckRestrictions while the catalog loads.
    /// </summary>
    private bool readOnly;
    private string filePath;
    /// <summary>
    /// A value other than None is returned by ConformanceLevel without inspecting the file.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    private bool dirty;
    /// <summary>
    /// Backs AllowCreateForm. It is separate from FileStructure.TaggedPdf, which LoadTaggedPdf
    /// sets.
    /// </summary>
    private bool taggedPdf;
    private PageTree pageTree;
    #endregion

    #region property
    internal bool IsReadOnly
    {
        get { return readOnly; }
        set { readOnly = value; }
    }
    public override PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        // Each assignment appends one entry instead of replacing the previous one.
        // ApplyPageNumbers reads the entries by position, so the n-th assignment labels the n-th
        // child of the page tree root.
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersDirty = true;
            pageNumbers.Add(value);
        }
    }
    internal string Password
    {
        get
        {
            return password;
        }
        set
        {
            password = value;
        }
    }
    public override PdfAttachmentCollection Attachments
    {
        // An existing embedded-files dictionary is wrapped and registered with the catalog. When
        // there is none, CreateAttachments adds an empty collection to the catalog name tree, so
        // merely reading this property on such a file changes the catalog.
        get
        {
            if (attachments == null)
            {
                PdfDictionary dictionary = GetAttachmentsDictionary();
                if (dictionary != null)
                {
                    attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.RegisterWrapper(attachments);
                }
                else
                {
                    CreateAttachments();
                }
            }
            return attachments;
        }
    }
    public override PdfColorSpace ColorSpace
    {
        // Only CMYK and GrayScale are kept as set. Every other value, including unset, reads as
        // RGB.
        get
        {
            if (colorSpaceMode == PdfColorSpace.CMYK || colorSpaceMode == PdfColorSpace.GrayScale)
                return colorSpaceMode;
            else
                return PdfColorSpace.RGB;
        }
        set
        {
            // Normalizes any value other than GrayScale or CMYK to RGB before storing it, so
            // getter and setter agree.
            if (value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
            {
                value = PdfColorSpace.RGB;
            }
            colorSpaceMode = value;
        }
    }
    public bool AllowCreateForm
    {
        get
        {
            return taggedPdf;
        }
        set
        {
            taggedPdf = value;
        }
    }
    public override PdfForm Form
    {
        // Tried in order: wrap the AcroForm found by GetAcroForm; else, if AllowCreateForm is set,
        // write a new empty form into the catalog; else build a form once from page annotations.
        // The last step can leave the result null.
        get
        {
            if (form == null)
            {
                PdfDictionary acroForm = GetAcroForm();
                if (acroForm != null)
                {
                    form = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.RegisterWrapper(form);
                    // Page widgets reload their annotations after the form exists, so their
                    // widgets bind to this form's fields. SkipFormFields turns this off.
                    if (!PdfPageBase.SkipFormFields)
                    {
                        // The document is taken from the form's cross table and cast to
                        // PdfFileDocument. The loop therefore walks the pages of that document.
                        PdfFileDocument document = form.CrossTable.Document as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            PdfPageWidget page = document.Pages[i] as PdfPageWidget;
                            if (page != null)
                            {
                                page.ReloadAnnotations();
                            }
                        }
                    }
                }
                else if (AllowCreateForm)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog["AcroForm"] = new PdfReference((IPdfWrapper)form);
                    Catalog.RegisterWrapper(form);
                }
                if (form == null && !formBuilt)
                {
                    formBuilt = true;
                    BuildForm();
                }
            }
            return form;
        }
    }
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // The stored outline is wrapped and Refresh loads its items only on the first read.
            // After that the cached collection is returned.
            if (Catalog.ContainsKey("Outlines") && bookmarks == null)
            {
                PdfDictionary dic = ObjectResolver.Resolve(Catalog["Outlines"]) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(dic, CrossTable);
                bookmarks.Refresh();
                return bookmarks;
            }
            if (bookmarks == null)
            {
                // With no Outlines entry, CreateBookmark writes an empty outline into the catalog,
                // so reading this property adds that entry.
                bookmarks = CreateBookmark();
            }
            return bookmarks;
        }
    }
    internal PageTree PageTree
    {
        // Built on first use around this document and reused afterwards.
        get
        {
            if (pageTree == null)
            {
                pageTree = new PageTree(this);
            }
            return pageTree;
        }
    }
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // An explicitly set or previously detected level short-circuits detection.
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;
            PdfArray outputIntents = Catalog[""] as PdfArray;
            if (outputIntents != null)
            {
                // Each output intent dictionary is checked by its subtype. One subtype gives
                // PDF/A-1b; another gives PDF/X-1a:2001 only if the info dictionary also carries a
                // matching version string. Entries that are not dictionaries are skipped.
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents[i] as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName subtype = intent[""] as PdfName;
                    if (subtype.Value == "")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                    {
                        PdfString version = DocumentInformation.Dictionary[""] as PdfString;
                        if (version.Value == "")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When output intents exist and did not yield PDF/A-1b, that result is final and XMP
            // is not read. A PDF/A-1b result still goes through the XMP scan below.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return conformanceLevel;

            string attName = "xmlns:pdfaid";
            string elmName = "pdfaid:part";
            XmlElement root = this.DocumentInformation.XmpMetadata.Xmpmeta;
            bool isConformance = false;

            // Scans grandchildren of the XMP root, first as attributes and then as child elements
            // of the pdfaid namespace. The first match sets the level and stops both loops.
            foreach (XmlNode node in root.ChildNodes)
            {
                foreach (XmlNode subnode in node.ChildNodes)
                {
                    XmlAttribute attr = subnode.Attributes[attName];
                    XmlAttribute conattr = subnode.Attributes[elmName];
                    if (attr != null && conattr != null && attr.Value == "http://www.aiim.org/pdfa/ns/id/" && conattr.Value == "")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isConformance = true;
                        break;
                    }
                    // The element-based checks below are only tried on nodes whose inner XML
                    // contains "hdr".
                    if (!subnode.InnerXml.Contains("hdr"))
                        continue;
                    if (subnode[attName] != null && subnode[attName].InnerText == ""
                        && subnode[elmName] != null && subnode[elmName].InnerText == "")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isConformance = true;
                        break;
                    }
                    if (subnode[attName] != null && subnode[attName].InnerText == ""
                        && subnode[elmName] != null && subnode[elmName].InnerText == "")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        isConformance = true;
                        break;
                    }
                }
                if (isConformance)
                    break;
            }
            // Without an XMP match the level becomes None, including when the output intents had
            // suggested PDF/A-1b.
            if (!isConformance)
                conformanceLevel = PdfConformanceLevel.None;
            return conformanceLevel;
        }
        set { conformanceLevel = value; }
    }
    internal override bool IsEncrypted
    {
        get { return encryptionEnabled; }
    }
    #endregion

    #region constructor
    public PdfFileDocument(string fileName)
        : this(OpenFile(fileName), true)
    {
        ownsStream = true;
        filePath = fileName;
    }
    public PdfFileDocument(string fileName, string password)
        : this(OpenFile(fileName), password)
    {
        ownsStream = true;
        Password = password;
        filePath = fileName;
    }
    public PdfFileDocument(byte[] buffer)
        : this(OpenFile(buffer), true)
    {
        ownsStream = true;
    }
    public PdfFileDocument(byte[] buffer, string password)
        : this(OpenFile(buffer), password)
    {
        Password = password;
        ownsStream = true;
    }
    /// <summary>
    /// The bytes are copied before the optional dispose, because LoadFile only ever works on the
    /// copy.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool closeStream)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream s = this.RemoveDataFromStream(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        LoadFile(s);
    }
    internal PdfFileDocument(Stream stream, string password, bool closeStream)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream s = this.RemoveDataFromStream(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        // Stored before LoadFile because LoadEncryptor authenticates with it during loading.
        userPassword = password;
        LoadFile(s);
    }
    /// <summary>
    /// The caller's stream is read but not disposed. ownsStream applies to the copy held in the
    /// stream field.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream s = this.RemoveDataFromStream(stream);
        LoadFile(s);
        ownsStream = true;
    }
    public PdfFileDocument(Stream stream, string password)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // A null password is rejected here. Constructors that leave userPassword unset are
        // authenticated with an empty password.
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        userPassword = password;
        Stream s = this.RemoveDataFromStream(stream);
        LoadFile(s);
    }

    ~PdfFileDocument()
    {
        // Runs with disposing false, so page renderers are not touched, but an owned stream is
        // still closed.
        Dispose(false);
    }
    #endregion

    #region resolve
    /// <summary>
    /// A missing file raises ArgumentException. A file with the read-only attribute is opened with
    /// OpenRead. Otherwise the file is opened with FileShare.Read, falling back to OpenRead when
    /// that raises IOException.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException("filename");
        }
        if (!File.Exists(filename))
        {
            throw new ArgumentException("", "filename");
        }
        FileInfo fileInfo = new FileInfo(filename);
        bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
        {
            return fileInfo.OpenRead();
        }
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
    /// Wraps the buffer directly. The constructor then copies its contents through
    /// RemoveDataFromStream.
    /// </summary>
    private static Stream OpenFile(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        return new MemoryStream(buffer);
    }
    #endregion

    #region MethodsPublic
    /// <summary>
    /// Throws when the in-memory stream cannot be written. Both branches build their output from
    /// the in-memory copy of the document.
    /// </summary>
    public void SaveChanges()
    {
        stream.Position = 0;
        if (!stream.CanWrite)
        {
            throw new PdfException("");
        }
        PdfStreamWriter writer = new PdfStreamWriter(stream);
        try
        {
            // Example: a file loaded without encryption whose Security is later enabled gives
            // false, forcing the non-incremental branch.
            bool sameSecurity = Security.Enabled == encryptionEnabled
                && !(encryptionEnabled && Security.Encryptor.IsModified);
            // With unchanged security and incremental updates on, the document is saved back into
            // the in-memory stream starting at position zero.
            if (sameSecurity && FileStructure.IncrementalUpdate && stream.CanWrite)
            {
                writer.Seek(0);
                Save(stream);
                return;
            }
            // Otherwise the document is written to memoryBuffer. When the document came from a
            // path, that file is then opened for writing and overwritten from its start with the
            // bytes of the stream field, read in one call.
            Save(memoryBuffer);
            if (!string.IsNullOrEmpty(filePath))
            {
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write);
                try
                {
                    int len = (int)stream.Length;
                    stream.Position = 0;
                    byte[] buffer = new byte[len];
                    stream.Read(buffer, 0, len);
                    fs.Write(buffer, 0, len);
                    fs.Flush();
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Dispose();
                    }
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }
    /// <summary>
    /// create a pdf form.
    /// </summary>
    public void CreateForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog["AcroForm"] = new PdfReference((IPdfWrapper)form);
            Catalog.RegisterWrapper(form);
        }
    }
    /// <summary>
    /// write pdf to Stream.
    /// </summary>
    /// <param name="stream"> The target stream.</param>
    public override void Save(Stream stream)
    {
        PdfStreamWriter writer = new PdfStreamWriter(stream);
        ObjectResolver crossTable = null;
        try
        {
            OnBeginSave();
            // Incremental saving also needs the header and catalog version to still equal
            // FileStructure.Version. GetFileVersion(false) re-reads them without changing
            // IncrementalUpdate.
            bool incremental = Security.Enabled == encryptionEnabled
                && !(encryptionEnabled && Security.Encryptor.IsModified)
                && FileStructure.IncrementalUpdate
                && GetFileVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // The original bytes are written first. SaveToStream then writes the cross table
                // after them.
                CopyOriginal(writer);
                dirty = true;
                SaveToStream(writer);
            }
            else
            {
                // The current resolver is swapped for a fresh one over the same stream and encrypt
                // dictionary for the full rewrite. The finally block restores the original
                // resolver even if writing throws, so the document stays usable.
                crossTable = CrossTable;
                SetCrossTable(new ObjectResolver(crossTable.Stream, crossTable.EncryptDictionary));
                CrossTable.PrepareForSave(this);
                try
                {
                    SaveToStream(writer);
                }
                finally
                {
                    SetCrossTable(crossTable);
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }

    public override void Close(bool disposing)
    {
        // Clears the sections, closes the base and then disposes, so the instance cannot be used
        // after Close.
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    /// <summary>
    /// Create a shallow copy of the instance.
    /// </summary>
    public override object Clone()
    {
        // The clone shares the stream, catalog, cross table and cached wrappers. When ownsStream
        // is set, disposing either instance closes the stream the other one reads.
        return this.MemberwiseClone();
    }
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Normally already set by LoadDocumentInformation. Otherwise the trailer's Info entry
            // is resolved, and the base default is used when that entry is absent.
            if (documentInformation == null)
            {
                PdfDictionary dict = CrossTable.Trailer;
                PdfDictionary d = (ObjectResolver.Resolve(dict["Info"]) as PdfDictionary);
                if (d == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                    documentInformation = new PdfDocumentInformation(d, Catalog);
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Free all resouess that have been used.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Replaces any cached collection and registers the new, empty one as the catalog's embedded
    /// files, creating the Names dictionary first.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.Names.SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Overwrites the catalog's Outlines entry with a reference to a new, empty collection.
    /// </summary>
    public PdfBookmarkCollection CreateBookmark()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog["Outlines"] = new PdfReference((IPdfWrapper)bookmarks);
        return bookmarks;
    }
    #endregion

    #region MethodsInternal

    /// <summary>
    /// Verifies the signatures of the Document.
    /// </summary>
    internal override bool VerifySignature(string certName)
    {
        // A null or empty name raises ArgumentException. A form with no fields raises
        // ApplicationException, and so does a name that matches no signature field.
        if (certName == null || certName == "")
        {
            throw new ArgumentException("");
        }
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("Could not found any signed field");
        }
        PdfSignatureFieldWidget certField = this.FindCertificationField(form, certName);
        if (certField == null)
        {
            throw new ApplicationException(string.Format("Could not find any signed fields with the name: {0}", certName));
        }
        PdfDictionary certFieldDic = certField.Dictionary;
        try
        {
            PdfDictionary val;
            // The field value may be stored inline or as a reference; both forms are resolved
            // here. A missing value returns false.
            if (certFieldDic["V"] is PdfReference)
            {
                val = (certFieldDic["V"] as PdfReference).Object as PdfDictionary;
            }
            else
            {
                val = certFieldDic["V"] as PdfDictionary;
            }
            if (val == null)
            {
                return false;
            }
            PdfArray array = val["ByteRange"] as PdfArray;
            // Only the byte ranges listed in the value dictionary are read and passed to the
            // verifier. The bytes outside those ranges are excluded from what gets verified.
            byte[] content = ReadByteRanges(array);
            bool isValid = SignatureVerifier.Create(val).Verify(content);
            if (isValid)
            {
                // A cryptographically valid signature must also cover the file up to its last
                // byte. Example: ranges 0 100 200 50 end at 250; with a stream length of 260 the
                // result becomes false.
                int coveredLength = 0;
                if (array.Count >= 2)
                {
                    int start = (array[array.Count - 2] as PdfNumber).IntValue;
                    int length = (array[array.Count - 1] as PdfNumber).IntValue;
                    coveredLength = start + length;
                }
                if (stream.Length != coveredLength)
                {
                    isValid = false;
                }
            }
            return isValid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("Field {0} is'nt signed field", certName));
        }
    }
    internal bool IsSignatureInvalid(string certName)
    {
        // Exceptions from VerifySignature propagate instead of being turned into true.
        return !VerifySignature(certName);
    }
    internal bool IsCertified()
    {
        // True as soon as a signature field's reference array holds an entry with a particular
        // transform value. Otherwise the result depends on whether the catalog's permissions
        // dictionary has a particular key.
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(""))
                continue;
            PdfArray references = ObjectResolver.Resolve(dictionary[""]) as PdfArray;
            // Every element of the reference array is cast to PdfDictionary as it is enumerated.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey("") && (ObjectResolver.Resolve(reference[""]) as PdfString).Value == "")
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = ObjectResolver.Resolve(Catalog[""]) as PdfDictionary;
        if (permissions == null || !permissions.ContainsKey(""))
        {
            return false;
        }
        return true;
    }
    internal void RemoveCertification()
    {
        // Removes from the form each signature field whose reference array matches the same entry
        // IsCertified looks for. It then drops the corresponding key from the catalog permissions
        // dictionary if present.
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(""))
                continue;
            PdfArray references = ObjectResolver.Resolve(dictionary[""]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey("") && (ObjectResolver.Resolve(reference[""]) as PdfString).Value == "")
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary permissions = ObjectResolver.Resolve(Catalog[""]) as PdfDictionary;
        if (permissions == null || !permissions.ContainsKey(""))
        {
            return;
        }
        permissions.Remove("");
    }
    internal byte[] GetSignatureCertificate(string certName)
    {
        // Returns null when no field matches, when the signature value is PdfNull, or when
        // extracting the certificate throws. Unlike GetSignatureContents, it never raises for a
        // malformed signature.
        PdfDictionary signature = GetSignatureDictionary(certName);
        if (signature == null)
        {
            return null;
        }
        try
        {
            if (signature[""] is PdfNull)
            {
                return null;
            }
            return SignatureVerifier.Create(signature).GetCertificateData();
        }
        catch
        {
            return null;
        }
    }
    internal byte[] GetSignatureContents(string certName)
    {
        PdfDictionary signature = GetSignatureDictionary(certName);
        if (signature == null)
        {
            return null;
        }
        try
        {
            // A missing or non-string entry causes an exception, which is reported as
            // ArgumentException for the given name.
            return (signature[""] as PdfString).Bytes;
        }
        catch
        {
            throw new ArgumentException(string.Format("", certName));
        }
    }
    internal PdfDictionary GetSignatureDictionary(string certName)
    {
        // Fields are matched on a string entry of their own dictionary, not on the parsed
        // Signature object that FindCertificationField also accepts. The first match's value is
        // resolved one level and returned; null means no field matched.
        if (certName == null || certName == "")
        {
            throw new ArgumentException("");
        }
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary[""] == null)
                continue;
            if ((dictionary[""] as PdfString).Value != certName)
                continue;
            if (dictionary["V"] is PdfReference)
            {
                return (dictionary["V"] as PdfReference).Object as PdfDictionary;
            }
            return dictionary["V"] as PdfDictionary;
        }
        return null;
    }
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        // An empty form is created only when there is at least one field to add. Fields are then
        // added in list order, each tied to the given page.
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }
        int i, j;
        i = 0;
        j = fields.Count;
        while (i < j)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
            i++;
        }
    }
    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase templatePage,
        List<PdfArray> rawList)
    {
        // Delegates to the page collection, which copies the template page into this document.
        return Pages.Add(doc, templatePage, rawList);
    }
    internal override PdfForm GetForm()
    {
        // Guarantees a form by creating an empty AcroForm when the lazy lookup produced none.
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
        {
            CreateForm();
        }
        return Form;
    }
    internal void ApplyPageNumbers()
    {
        // Rebuilds the label number array from scratch on every call, creating the labels
        // dictionary in the catalog if it is missing.
        PdfDictionary labels = Catalog[""] as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetProperty("", labels);
        }
        PdfArray nums = new PdfArray();
        labels.SetProperty("", nums);
        IPdfPrimitive pagesEntry = Catalog[""];
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages[""] as PdfArray;
        int pageIndex = 0;
        // For each child of the page tree root, a start index and then a label are appended, and
        // the index advances by that child's own page count. Example: children with 3 and 2 pages
        // give [0, label0, 3, label1].
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = pageNumbers[i];
            // A child with no stored label gets a default PdfPageNumber.
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            nums.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids[i] as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid[""] as PdfArray;
            pageIndex += kidPages.Count;
            nums.Add(((IPdfWrapper)number).Element);
        }
    }
    #endregion

    #region MethodPrivate
    private void Dispose(bool disposing)
    {
        // Makes repeated calls harmless; only the first call does any work.
        if (disposed)
        {
            return;
        }
        disposed = true;
        // Page renderers are released only on an explicit Dispose; the finalizer path skips them.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                var renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        if (ownsStream && stream != null)
        {
            stream.Close();
            stream.Dispose();
        }
        // Cached references are dropped, so pages, form and bookmarks are unavailable after
        // disposal.
        stream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }
    private void BuildForm()
    {
        // Used when the catalog has no AcroForm and AllowCreateForm is off. The temporary form
        // only turns annotations into field objects; the real form is created and registered at
        // the first annotation that yields a field.
        PdfFormWidget tempForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // The early return comes after the temporary form is constructed, so SkipFormFields leaves
        // the form field null.
        if (PdfPageBase.SkipFormFields)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            if (page == null)
                continue;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = tempForm.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.RegisterWrapper(form);
                }
                // Each recognized annotation is kept both as a terminal field dictionary and as a
                // field widget.
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.Add(field);
            }
        }
    }
    private PdfSignatureFieldWidget FindCertificationField(PdfFormWidget form, string certName)
    {
        // A field matches when either its parsed Signature name or a string entry in its
        // dictionary equals certName. The first match in field order wins.
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == certName)
            {
                return field;
            }
            if (dictionary != null && dictionary[""] != null && (dictionary[""] as PdfString).Value == certName)
            {
                return field;
            }
        }
        return null;
    }
    private byte[] ReadByteRanges(PdfArray byteRange)
    {
        long total = 0;
        long streamLength = stream.Length;
        // Entries are read as start and length pairs; an odd trailing element is ignored. Each
        // pair must lie inside the stream, and so must the sum of lengths, or PdfException is
        // thrown.
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            long start = (byteRange[2 * i] as PdfNumber).IntValue;
            long length = (byteRange[2 * i + 1] as PdfNumber).IntValue;
            if (start < 0 || length < 0 || start + length > streamLength)
            {
                throw new PdfException("Invalid ByteRange");
            }
            total += length;
        }
        if (total > streamLength)
        {
            throw new PdfException("Invalid ByteRange");
        }
        // With ranges 0 100 200 50, the result is 150 bytes: bytes 0–99 followed by bytes 200–249.
        int offset = 0;
        byte[] content = new byte[(int)total];
        offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            ReadFromStream(content, (byteRange[2 * i] as PdfNumber).IntValue, offset, (byteRange[2 * i + 1] as PdfNumber).IntValue);
            offset = (byteRange[2 * i + 1] as PdfNumber).IntValue;
        }
        return content;
    }
    private int ReadFromStream(byte[] buffer, int position, int offset, int count)
    {
        // The previous stream position is restored, so this read does not move the position other
        // readers of the shared stream depend on. The return value can be less than count.
        long oldPosition = stream.Position;
        stream.Seek(position, SeekOrigin.Begin);
        int read = stream.Read(buffer, offset, count);
        stream.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }
    private PdfDictionary GetAcroForm()
    {
        DocumentCatalog catalog = Catalog;
        PdfDictionary acroForm = ObjectResolver.Resolve(catalog["AcroForm"]) as PdfDictionary;
        // An AcroForm with no entries in its fields array, or no AcroForm at all, falls back to
        // another catalog entry when the catalog has one.
        PdfArray fields = new PdfArray();
        if (acroForm != null && acroForm.ContainsKey(""))
        {
            fields = acroForm[""] as PdfArray;
        }
        if (catalog.ContainsKey("") && fields.Count == 0)
        {
            acroForm = ObjectResolver.Resolve(catalog[""]) as PdfDictionary;
        }
        return acroForm;
    }
    private PdfDictionary GetAttachmentsDictionary()
    {
        DocumentCatalog catalog = Catalog;
        // Returns null when the entry is absent or not a dictionary, which makes Attachments
        // create a new collection.
        return ObjectResolver.Resolve(catalog[""]) as PdfDictionary;
    }

    #region Save method
    private void SaveToStream(PdfStreamWriter writer)
    {
        // Page labels are applied before the cross table is written, so they are included in the
        // output. The cross-reference writer is installed only after the table has been saved.
        writer.SetDocument(this);
        if (pageNumbersDirty)
        {
            ApplyPageNumbers();
        }
        CrossTable.Save(writer);
        SetCrossReferenceWriter(new CrossReferenceWriter(writer));
    }

    private void CopyOriginal(PdfStreamWriter writer)
    {
        // The whole original is buffered and read in one call; the cast to int limits this to
        // lengths that fit in an int.
        long length = stream.Length;
        byte[] buffer = new byte[length];
        stream.Position = 0;
        stream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    private Stream RemoveDataFromStream(Stream inputStream)
    {
        // The source must support Length and Position. It is read in a single Read call.
        byte[] buffer = new byte[inputStream.Length];
        inputStream.Position = 0;
        inputStream.Read(buffer, 0, buffer.Length);
        int endPosition = buffer.Length - 1;
        // Walks back from the end past zero bytes. Example: 10 bytes ending in three zeros give a
        // 7-byte copy; an all-zero input gives an empty stream.
        while (endPosition >= 0)
        {
            if (buffer[endPosition] == 0)
            {
                endPosition--;
                continue;
            }
            else break;
        }
        byte[] ret = new byte[endPosition + 1];
        System.Array.Copy(buffer, ret, endPosition + 1);
        buffer = null;
        MemoryStream stream = new MemoryStream();
        stream.Write(ret, 0, ret.Length);
        ret = null;
        return stream;
    }
    #endregion

    #region init
    private void LoadFile(Stream stream)
    {
        // The parser needs random access, so non-seekable or unreadable streams are rejected
        // before any state is set.
        if ((!stream.CanSeek) || (!stream.CanRead))
        {
            throw new System.ArgumentException("file stream invalid", "stream");
        }
        this.stream = stream;
        DocumentTrailer trailer = new DocumentTrailer();
        SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver crossTable = new ObjectResolver(stream, (PdfDocumentBase)this);
        // When the cross-reference data is invalid, the stream is scanned for objects and the
        // table is rebuilt from the offsets found.
        if (!crossTable.Parser.IsCrossReferenceValid)
        {
            StreamParser parser = new StreamParser(stream, crossTable.Parser);
            var offsets = parser.ScanObjects();
            crossTable.Parser.RebuildCrossReference(offsets, crossTable);
        }
        SetCrossTable(crossTable);
        // The encryptor is installed before the catalog and info dictionary are read, so those
        // objects are read with the handler in place.
        encryptionEnabled = LoadEncryptor();
        SetCatalog(LoadCatalog());
        LoadDocumentInformation();
        LoadVersion();
        LoadTaggedPdf();
    }
    private PdfVersion GetFileVersion(bool isLoadFile)
    {
        // Version 1.5 is returned when the first line lacks the header prefix, when there is no
        // second line, or when no known version matches.
        PdfVersion ret = PdfVersion.Version1_5;
        PdfStreamReader head = new PdfStreamReader(stream);
        head.Seek(0);
        string line = head.ReadLine();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey("Version"))
        {
            IPdfPrimitive version = Catalog["Version"];
            if (version is PdfReference)
            {
                version = (version as PdfReference).Object;
            }
            catalogVersion = string.Concat("", (version as PdfName).Value);
        }
        if (!line.StartsWith(""))
        {
            return ret;
        }
        line = head.ReadLine();
        if (line == null)
        {
            return ret;
        }
        // The catalog's Version entry replaces the line read from the file when it sorts after
        // that line, so the higher of the two is used.
        if (catalogVersion != string.Empty && string.Compare(line, catalogVersion) < 0)
        {
            line = catalogVersion;
        }
        if (String.Compare(line, LanvoDex.Xmp.Schemas.PdfADocumentProperty.Version1_0) == 0)
        {
            ret = PdfVersion.Version1_0;
        }
        else if (String.Compare(line, LanvoDex.Xmp.Schemas.PdfADocumentProperty.Version1_1) == 0)
        {
            ret = PdfVersion.Version1_1;
        }
        else if (String.Compare(line, LanvoDex.Xmp.Schemas.PdfADocumentProperty.Version1_2) == 0)
        {
            ret = PdfVersion.Version1_2;
            // A 1.2 file found while loading turns off incremental updates, which forces later
            // saves to rewrite the whole file.
            if (isLoadFile)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (String.Compare(line, LanvoDex.Xmp.Schemas.PdfADocumentProperty.Version1_3) == 0)
        {
            ret = PdfVersion.Version1_3;
        }
        else if (String.Compare(line, LanvoDex.Xmp.Schemas.PdfADocumentProperty.Version1_4) == 0)
        {
            ret = PdfVersion.Version1_4;
        }
        else if (String.Compare(line, LanvoDex.Xmp.Schemas.PdfADocumentProperty.Version1_5) == 0)
        {
            ret = PdfVersion.Version1_5;
        }
        else if (String.Compare(line, LanvoDex.Xmp.Schemas.PdfADocumentProperty.Version1_6) == 0)
        {
            ret = PdfVersion.Version1_6;
        }
        else if (String.Compare(line, LanvoDex.Xmp.Schemas.PdfADocumentProperty.Version1_7) == 0)
        {
            ret = PdfVersion.Version1_7;
        }
        return ret;
    }
    #endregion

    #region LoadMethods
    private void LoadVersion()
    {
        // The LoadFile flag is raised only while the version is assigned, marking that assignment
        // as coming from the file.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetFileVersion(true);
        FileStructure.LoadFile = false;
    }
    private void LoadTaggedPdf()
    {
        // Copies the marked flag into FileStructure.TaggedPdf; an absent entry leaves the existing
        // value.
        PdfDictionary markInfo = CrossTable.CatalogDictionary[""] as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfBoolean marked = markInfo[""] as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }
    private DocumentCatalog LoadCatalog()
    {
        DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.CatalogDictionary);
        // Registers the wrapper against the raw catalog dictionary, so later lookups of that
        // dictionary find the wrapper.
        PdfObjects.SetObject(CrossTable.CatalogDictionary, catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            CheckRestrictions(dictionary);
        }
        return catalog;
    }
    private void CheckRestrictions(PdfDictionary catalog)
    {
        // A catalog entry that holds certain keys, whether stored as a reference or inline, marks
        // the document read-only. A second entry is only examined when that has not already
        // happened.
        if (catalog.ContainsKey(""))
        {
            if (catalog[""] is PdfReference)
            {
                PdfDictionary dictionary = (catalog[""] as PdfReference).Object as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(""))
                {
                    IsReadOnly = true;
                }
            }
            else if (catalog[""] is PdfDictionary)
            {
                PdfDictionary dictionary = catalog[""] as PdfDictionary;
                if (dictionary.ContainsKey("") || dictionary.ContainsKey(""))
                {
                    IsReadOnly = true;
                }
            }
        }
        if (IsReadOnly || !catalog.ContainsKey(""))
        {
            return;
        }
        PdfDictionary entry;
        if (catalog[""] is PdfReference)
        {
            entry = (catalog[""] as PdfReference).Object as PdfDictionary;
        }
        else
        {
            entry = catalog[""] as PdfDictionary;
        }
        if (entry != null && (entry.ContainsKey("") || entry.ContainsKey("")))
        {
            IsReadOnly = true;
        }
    }
    private void LoadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.Trailer["Info"];
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = ObjectResolver.Resolve(infoEntry) as PdfDictionary;
            }
            else
            {
                // An inline Info dictionary is wrapped in a reference and added to the object
                // collection, so it is treated like an indirect object from then on.
                PdfReference reference = new PdfReference(infoEntry);
                info = ObjectResolver.Resolve(reference) as PdfDictionary;
                CrossTable.ObjectCollection.Add(info);
            }
        }
        // For encrypted files with XMP metadata, each Info entry that exists is overwritten with
        // the XMP value when that value is non-empty and differs. Dates are written in the "r"
        // (RFC 1123) format.
        if (info != null && encryptionEnabled && Catalog.Metadata != null)
        {
            XmpMetadata xmpData = Catalog.Metadata;
            if (info.ContainsKey("Producer") && xmpData.PDFSchema != null
                && xmpData.PDFSchema.Producer != string.Empty
                && xmpData.PDFSchema.Producer != (info["Producer"] as PdfString).Value)
            {
                info.SetProperty("Producer", new PdfString(xmpData.PDFSchema.Producer));
            }
            if (info.ContainsKey("Subject") && xmpData.DublinCoreSchema.Subject.Value != null
                && xmpData.DublinCoreSchema.Subject.Value[0] != string.Empty
                && xmpData.DublinCoreSchema.Subject.Value[0] != (info["Subject"] as PdfString).Value)
            {
                info.SetProperty("Subject", new PdfString(xmpData.DublinCoreSchema.Subject.Value[0]));
            }
            if (info.ContainsKey("Title") && xmpData.DublinCoreSchema != null
                && xmpData.DublinCoreSchema.Title.AlternativeText != string.Empty
                && xmpData.DublinCoreSchema.Title.AlternativeText != (info["Title"] as PdfString).Value)
            {
                info.SetProperty("Title", new PdfString(xmpData.DublinCoreSchema.Title.AlternativeText));
            }
            if (info.ContainsKey("Creator") && xmpData.BasicSchema != null
                && xmpData.BasicSchema.CreatorTool != string.Empty
                && xmpData.BasicSchema.CreatorTool != (info["Creator"] as PdfString).Value)
            {
                info.SetProperty("Creator", new PdfString(xmpData.BasicSchema.CreatorTool));
            }
            if (info.ContainsKey("CreationDate") && xmpData.BasicSchema != null
                && xmpData.BasicSchema.CreateDate.ToString() != string.Empty
                && xmpData.BasicSchema.CreateDate.ToString() != (info["CreationDate"] as PdfString).Value)
            {
                info.SetProperty("CreationDate", new PdfString(xmpData.BasicSchema.CreateDate.ToString("r")));
            }
            if (info.ContainsKey("ModDate") && xmpData.BasicSchema != null
                && xmpData.BasicSchema.ModifyDate.ToString() != string.Empty
                && xmpData.BasicSchema.ModifyDate.ToString() != (info["ModDate"] as PdfString).Value)
            {
                info.SetProperty("ModDate", new PdfString(xmpData.BasicSchema.ModifyDate.ToString("r")));
            }
        }
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            // Maps the raw Info dictionary to the wrapper's element, so later lookups of it
            // resolve to the wrapper.
            PdfObjects.SetObject(info, ((IPdfWrapper)documentInformation).Element);
        }
    }
    private bool LoadEncryptor()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;
        // Without an encrypt dictionary the file is treated as plain and false is returned.
        if (encryptDictionary != null)
        {
            if (userPassword == null)
            {
                userPassword = string.Empty;
            }
            // A trailer ID is required, and its first element is the file identifier used in
            // authentication. A missing ID throws.
            IPdfPrimitive id = trailer["ID"];
            if (id == null)
            {
                throw new PdfDocumentException("");
            }
            PdfArray ids = id as PdfArray;
            PdfString fileId = ids[0] as PdfString;
            encrypted = true;
            EncryptionHandler handler = new EncryptionHandler();
            if (encryptDictionary.ContainsKey(""))
            {
                handler.EncryptMetadata = (encryptDictionary[""] as PdfBoolean).Value;
            }
            handler.Load(encryptDictionary);
            // A wrong password throws PdfDocumentException, so the constructor fails instead of
            // leaving a half-loaded document.
            if (!handler.Authenticate(userPassword, fileId))
            {
                throw new PdfDocumentException("");
            }
            // The encrypt dictionary itself is flagged as not encrypted. The handler is then
            // shared by Security and the cross table, so later object reads go through it.
            encryptDictionary.IsEncrypted = false;
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = handler;
            SetSecurity(security);
            CrossTable.Encryptor = handler;
        }
        return encrypted;
    }
    #endregion
    #endregion
}
