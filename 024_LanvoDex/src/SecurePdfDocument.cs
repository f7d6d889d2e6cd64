/*
 * Loads a PDF from a path, byte array or stream into an in-memory copy with trailing zero bytes
 * removed, then builds the cross-reference resolver, the security state and the trailer in order.
 * The cached accessors (form, bookmarks, attachments and conformance level) are built on first use
 * from catalog entries, and each one creates and registers a fresh object when nothing usable is
 * found. The signature helpers find signature fields through Form and check signed byte ranges
 * against the same `source` copy that was loaded. Saving either appends an incremental update
 * after the original bytes or writes a full copy through a temporary resolver that is swapped in
 * and then restored. Disposal is guarded so it runs once, and it closes the in-memory copy only
 * when `ownsStream` is set.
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


internal class SecurePdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Returned by the PageNumber getter. The setter never assigns it: values written there go into
    /// `pageNumbers` instead.
    /// </summary>
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Page labels in the order they were set. BuildPageTree reads entry i for the i-th kid of the
    /// root page tree.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter. WriteDocument rebuilds the page labels only when this is true,
    /// so an unchanged document keeps its existing labels.
    /// </summary>
    private bool pageNumbersChanged;
    private bool modified;
    /// <summary>
    /// Set only by the path-based constructors. SaveDocument skips writing back to disk when it is
    /// null or empty.
    /// </summary>
    private string fileName;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Set after Save takes the incremental path. Nothing shown in this class reads it.
    /// </summary>
    private bool incrementalSaved;
    private bool isRepaired;
    private ActionHandler actionHandler;
    /// <summary>
    /// Passed by ref into Security.dnv during Load, so the call may replace it. It stays null for
    /// the constructors that take no password.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// Always the trimmed MemoryStream built by TrimTrailingZeros, never the caller's stream.
    /// Signature checks, version detection and saving all read from it.
    /// </summary>
    private Stream source;
    /// <summary>
    /// Result of Security.dnv at load time. Save and SaveDocument compare it with Security.Enabled
    /// to decide whether an incremental update is allowed.
    /// </summary>
    private bool encrypted;
    private PdfFormWidget form;
    /// <summary>
    /// Guards LoadFieldsFromPages so the page scan runs at most once, even when it finds no fields
    /// and `form` stays null.
    /// </summary>
    private bool fieldsLoadedFromPages;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, DisposeCore closes `source`. The byte-array constructors, the path constructors
    /// and the public single-stream constructor set it. The other stream constructors leave it
    /// false.
    /// </summary>
    private bool ownsStream;
    private bool disposed;
    /// <summary>
    /// Target of the full save in SaveDocument's non-incremental path. DisposeCore closes it and
    /// sets it to null.
    /// </summary>
    private MemoryStream output = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string password;

    internal bool Modified
    {
        get
        {
            return this.modified;
        }
        set
        {
            this.modified = value;
        }
    }

    /// <summary>
    /// The setter appends rather than replaces: setting the property twice adds two labels, and the
    /// first one is read for the first kid in BuildPageTree.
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
            {
                this.pageNumbers = new PdfPageNumberCollection();
            }
            this.pageNumbersChanged = true;
            this.pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get
        {
            return this.password;
        }
        set
        {
            this.password = value;
        }
    }

    /// <summary>
    /// Built lazily on first use. An existing catalog dictionary is wrapped and passed to
    /// Catalog.anvp. When there is none, CreateAttachments makes and registers an empty collection,
    /// so the getter never returns null.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (this.attachments == null)
            {
                PdfDictionary attachmentsDictionary = this.GetAttachmentsDictionary();
                if (attachmentsDictionary == null)
                {
                    this.CreateAttachments();
                }
                else
                {
                    this.attachments = new PdfAttachmentCollection(attachmentsDictionary, base.CrossTable);
                    Catalog.anvp(this.attachments);
                }
            }
            return this.attachments;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept. Any other value is stored as RGB and also read back
    /// as RGB. For example, setting a fourth enum value then reading the property yields RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (this.colorSpace == PdfColorSpace.RGB || this.colorSpace == PdfColorSpace.CMYK || this.colorSpace == PdfColorSpace.GrayScale)
            {
                return this.colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                this.colorSpace = value;
            }
            else
            {
                this.colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public bool IsRepaired
    {
        get
        {
            return this.isRepaired;
        }
        set
        {
            this.isRepaired = value;
        }
    }

    /// <summary>
    /// Resolves the form in three stages. First it wraps the dictionary from
    /// GetOrCreateNamesDictionary. If there is none and the document is repaired, it creates a new
    /// form and links it into the catalog. As a last resort it scans the pages once for terminal
    /// fields. The cached `form` is returned directly on later calls, so the boolean entry passed
    /// to azo is only applied when the form is first built from an existing dictionary.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            int key = 11;
            if (this.form != null)
            {
                return this.form;
            }
            PdfDictionary formDictionary = this.GetOrCreateNamesDictionary();
            if (formDictionary != null)
            {
                this.form = new PdfFormWidget(formDictionary, base.CrossTable);
                Catalog.anvp(this.form);
            }
            else if (this.IsRepaired)
            {
                this.form = new PdfFormWidget(base.CrossTable);
                Catalog.jlz(PdfNamedAction.b("", key), new PdfReference(this.form));
                Catalog.anvp(this.form);
            }
            // Runs only when neither stage above produced a form, and only on the first such call
            // because the flag is set before the scan.
            if (this.form == null && !this.fieldsLoadedFromPages)
            {
                this.fieldsLoadedFromPages = true;
                this.LoadFieldsFromPages();
            }
            // A missing entry, or one that is not a PdfBoolean, leaves azo called with false.
            if (formDictionary != null && this.form != null)
            {
                if (formDictionary.jmc(PdfNamedAction.b("", key)) && formDictionary.jlr(PdfNamedAction.b("", key)) is PdfBoolean)
                {
                    this.form.azo((formDictionary.jlr(PdfNamedAction.b("", key)) as PdfBoolean).aanf());
                }
                else
                {
                    this.form.azo(false);
                }
            }
            return this.form;
        }
    }

    /// <summary>
    /// Builds a form from widget annotations found on the pages. A throwaway PdfFormWidget is used
    /// only to turn each terminal annotation dictionary into a PdfField through awwx. The real form
    /// is created on the first field that converts, so a document without such fields leaves `form`
    /// null. The scan is skipped entirely while PdfPageBase.cxi is set, and pages that are not
    /// PdfPageWidget are ignored.
    /// </summary>
    private void LoadFieldsFromPages()
    {
        PdfFormWidget formWidget = new PdfFormWidget(this.CrossTable);
        if (PdfPageBase.cxi)
        {
            return;
        }
        for (int i = 0; i < base.Pages.Count; i++)
        {
            PdfPageWidget pageWidget = base.Pages[i] as PdfPageWidget;
            if (pageWidget == null)
            {
                continue;
            }
            foreach (PdfDictionary terminalField in pageWidget.TerminalAnnotation)
            {
                PdfField field = formWidget.FieldsWidget.awwx(terminalField);
                if (field == null)
                {
                    continue;
                }
                if (this.form == null)
                {
                    this.form = new PdfFormWidget(base.CrossTable);
                    Catalog.anvp(this.form);
                }
                // Each matching field adds both its raw dictionary to TerminalFields and the
                // converted field to the form's field list, keeping the two collections in step.
                this.form.TerminalFields.Add(terminalField);
                this.form.FieldsWidget.awwx(field);
            }
        }
    }

    /// <summary>
    /// When the catalog holds the entry and nothing is cached, the referenced dictionary is
    /// resolved, wrapped, and augu is called on it. Otherwise CreateBookmarks registers a new empty
    /// collection in the catalog, so this getter never returns null.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            int key = 8;
            if (Catalog.jmc(PdfNamedAction.b("", key)) && this.bookmarks == null)
            {
                PdfDictionary outlines = ObjectResolver.agoy(Catalog.jlr(PdfNamedAction.b("", key))) as PdfDictionary;
                this.bookmarks = new PdfBookmarkCollection(outlines, base.CrossTable);
                this.bookmarks.augu();
            }
            if (this.bookmarks == null)
            {
                this.bookmarks = this.CreateBookmarks();
            }
            return this.bookmarks;
        }
    }

    /// <summary>
    /// Created on first access and reused afterwards, with this document passed in.
    /// </summary>
    internal ActionHandler ActionHandler
    {
        get
        {
            if (this.actionHandler == null)
            {
                this.actionHandler = new ActionHandler(this);
            }
            return this.actionHandler;
        }
    }

    /// <summary>
    /// The result is cached once it is anything other than None. A None result is recomputed on
    /// every read. The output-intent array is checked first. If no match there gives Pdf_A1B, the
    /// getter returns straight away, possibly None, and skips the XMP metadata. A Pdf_A1B match
    /// falls through to the XMP scan, which can still reset the level to None when the metadata has
    /// no matching part and conformance values.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            int key = 9;
            if (this.conformanceLevel != PdfConformanceLevel.None)
            {
                return this.conformanceLevel;
            }
            PdfArray outputIntents = Catalog.jlr(PdfNamedAction.b("", key)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.anva(); i++)
                {
                    PdfDictionary outputIntent = outputIntents.anuz(i) as PdfDictionary;
                    if (outputIntent == null)
                    {
                        continue;
                    }
                    NameToken subtype = outputIntent.jlr(PdfNamedAction.b("", key)) as NameToken;
                    if (subtype.acuc() == PdfNamedAction.b("", key))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second branch also needs the document information dictionary to hold the
                    // entry tested, and it compares that entry's string with the expected value
                    // before choosing Pdf_X1A2001.
                    if (subtype.acuc() == PdfNamedAction.b("", key) && this.DocumentInformation.Dictionary.jmc(PdfNamedAction.b("", key)))
                    {
                        PdfString version = this.DocumentInformation.Dictionary.jlr(PdfNamedAction.b("", key)) as PdfString;
                        if (version.lrr() == PdfNamedAction.b("", key))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
                if (this.conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                {
                    return this.conformanceLevel;
                }
            }
            string partName = PdfNamedAction.b("", key);
            string conformanceName = PdfNamedAction.b("", key);
            XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Walks two levels of the XMP root. A node matches either through attributes named
            // `partName` and `conformanceName` or through child elements with those names. The
            // `found` flag breaks out of both loops at the first match.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute partAttribute = child.Attributes[partName];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == PdfNamedAction.b("", key) && conformanceAttribute.Value == PdfNamedAction.b("", key))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    // The child-element checks run only when the node's inner XML contains the
                    // searched text, which avoids indexing children of unrelated nodes.
                    if (!child.InnerXml.Contains(PdfNamedAction.b("", key)))
                    {
                        continue;
                    }
                    if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", key) && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", key))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", key) && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", key))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            if (!found)
            {
                this.conformanceLevel = PdfConformanceLevel.None;
            }
            return this.conformanceLevel;
        }
        set
        {
            this.conformanceLevel = value;
        }
    }

    /// <summary>
    /// The file stream is read into a trimmed in-memory copy and then closed by the chained
    /// constructor. `ownsStream` therefore refers to that copy, and the file is not held open after
    /// construction.
    /// </summary>
    public SecurePdfDocument(string fileName)
        : this(SecurePdfDocument.OpenFileStream(fileName), true)
    {
        this.ownsStream = true;
        this.fileName = fileName;
    }

    /// <summary>
    /// Chains to the public stream-and-password constructor, which does not close the file stream
    /// it is given.
    /// </summary>
    public SecurePdfDocument(string fileName, string password)
        : this(SecurePdfDocument.OpenFileStream(fileName), password)
    {
        this.ownsStream = true;
        this.Password = password;
        this.fileName = fileName;
    }

    public SecurePdfDocument(byte[] bytes)
        : this(SecurePdfDocument.CreateMemoryStream(bytes), true)
    {
        this.ownsStream = true;
    }

    public SecurePdfDocument(byte[] bytes, string password)
        : this(SecurePdfDocument.CreateMemoryStream(bytes), password)
    {
        this.Password = password;
        this.ownsStream = true;
    }

    /// <summary>
    /// `closeStream` only controls the caller's stream, which is safe to dispose here because
    /// TrimTrailingZeros has already copied all of its bytes.
    /// </summary>
    internal SecurePdfDocument(Stream stream, bool closeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        Stream trimmedStream = this.TrimTrailingZeros(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        this.Load(trimmedStream);
    }

    internal SecurePdfDocument(Stream stream, string password, bool closeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        Stream trimmedStream = this.TrimTrailingZeros(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        this.openPassword = password;
        this.Load(trimmedStream);
    }

    /// <summary>
    /// The caller's stream is left open and is not used after the copy. `ownsStream` is set after
    /// Load, so the trimmed copy is closed on dispose.
    /// </summary>
    public SecurePdfDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        Stream trimmedStream = this.TrimTrailingZeros(stream);
        this.Load(trimmedStream);
        this.ownsStream = true;
    }

    /// <summary>
    /// A null password is rejected here, unlike the internal overload, which passes any value
    /// through to Load.
    /// </summary>
    public SecurePdfDocument(Stream stream, string password)
    {
        int key = 17;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        this.openPassword = password;
        Stream trimmedStream = this.TrimTrailingZeros(stream);
        this.Load(trimmedStream);
    }

    ~SecurePdfDocument()
    {
        this.DisposeCore(false);
    }

    /// <summary>
    /// Throws ArgumentNullException for null and ArgumentException when the file does not exist.
    /// Read-only files are opened with OpenRead. Others are first opened for reading while still
    /// allowing other readers, and an IOException from that attempt falls back to OpenRead.
    /// </summary>
    private static Stream OpenFileStream(string fileName)
    {
        int key = 15;
        if (fileName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        if (!File.Exists(fileName))
        {
            throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        }
        FileInfo fileInfo = new FileInfo(fileName);
        bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return fileInfo.OpenRead();
        }
        FileStream result;
        try
        {
            result = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            result = fileInfo.OpenRead();
        }
        return result;
    }

    private static Stream CreateMemoryStream(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Has two paths. When the security state is the same as at load, the file is not encrypted or
    /// Encryptor.apmc is false, incremental update is on and `source` is writable, the update is
    /// written into `source` itself. Otherwise a full copy goes to `output`, and the bytes of
    /// `source` are then written over the file named at construction. Streams and byte arrays are
    /// never written back to a file.
    /// </summary>
    public void SaveDocument()
    {
        this.source.Position = 0L;
        if (!this.source.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 8));
        }
        using (PdfStreamWriter writer = new PdfStreamWriter(this.source))
        {
            if (base.Security.Enabled == this.encrypted && (!this.encrypted || !Security.Encryptor.apmc()) && FileStructure.IncrementalUpdate && this.source.CanWrite)
            {
                writer.aebw(0L);
                this.Save(this.source);
                return;
            }
            this.Save(this.output);
            if (string.IsNullOrEmpty(this.fileName))
            {
                return;
            }
            using (FileStream fileStream = new FileStream(this.fileName, FileMode.Open, FileAccess.Write))
            {
                int length = (int)this.source.Length;
                this.source.Position = 0L;
                byte[] buffer = new byte[length];
                this.source.Read(buffer, 0, length);
                fileStream.Write(buffer, 0, length);
                fileStream.Flush();
            }
        }
    }

    /// <summary>
    /// Creates and links a form into the catalog only when none is cached. Note that it does not
    /// consult the Form getter first.
    /// </summary>
    public void EnsureForm()
    {
        int key = 3;
        if (this.form == null)
        {
            this.form = new PdfFormWidget(base.CrossTable);
            Catalog.jlz(PdfNamedAction.b("", key), new PdfReference(this.form));
            Catalog.anvp(this.form);
        }
    }

    /// <summary>
    /// Returns true only when the validator accepts the signed bytes and the byte range ends
    /// exactly at the end of `source`. For example, with the range [0, 840, 960, 240] the covered
    /// length is 960 + 240 = 1200. A 1200-byte source passes, while a 1500-byte source fails
    /// because 300 bytes follow the signed part. A missing signature dictionary returns false, and
    /// any exception inside the check is rethrown as ArgumentException naming the signature.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        int key = 15;
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        // A form that exists but has no fields is reported as ApplicationException before any
        // lookup.
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", key));
        }
        PdfSignatureFieldWidget field = this.FindSignatureField(formWidget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", key), signatureName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.jlr(PdfNamedAction.b("", key)) is PdfReference)
            {
                signature = (fieldDictionary.jlr(PdfNamedAction.b("", key)) as PdfReference).akkt() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.jlr(PdfNamedAction.b("", key)) as PdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            PdfArray byteRange = signature.jlr(PdfNamedAction.b("", key)) as PdfArray;
            byte[] signedBytes = this.ReadSignedBytes(byteRange);
            bool valid = SignatureValidator.opu(signature).__nef2d127de37b942baad06145(signedBytes);
            if (valid)
            {
                int coveredLength = 0;
                // Only the last offset/length pair is used, because it marks the end of the signed
                // region.
                if (byteRange.anva() >= 2)
                {
                    int offset = (byteRange.anuz(byteRange.anva() - 2) as NumberToken).actq();
                    int length = (byteRange.anuz(byteRange.anva() - 1) as NumberToken).actq();
                    coveredLength = offset + length;
                }
                if (this.source.Length != coveredLength)
                {
                    valid = false;
                }
            }
            return valid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", key), signatureName));
        }
    }

    internal bool IsSignatureInvalid(string signatureName)
    {
        return !this.VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field whose parsed Signature has the given name or whose
    /// dictionary holds a string entry equal to it. Fields of other types are skipped. If nothing
    /// matches, it returns null.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        int key = 16;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (fieldDictionary != null && fieldDictionary.jlr(PdfNamedAction.b("", key)) != null && (fieldDictionary.jlr(PdfNamedAction.b("", key)) as PdfString).lrr() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true at the first signature field whose referenced dictionaries contain a string
    /// entry equal to the expected value. If no field matches, the answer depends only on whether
    /// the resolved catalog dictionary holds the tested entry, and it is false when that dictionary
    /// is missing.
    /// </summary>
    internal bool HasSignatures()
    {
        int key = 19;
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", key));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.jmc(PdfNamedAction.b("", key)))
            {
                continue;
            }
            PdfArray references = ObjectResolver.agoy(fieldDictionary.jlr(PdfNamedAction.b("", key))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jmc(PdfNamedAction.b("", key)) && (ObjectResolver.agoy(reference.jlr(PdfNamedAction.b("", key))) as PdfString).lrr() == PdfNamedAction.b("", key))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = ObjectResolver.agoy(Catalog.jlr(PdfNamedAction.b("", key))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.jmc(PdfNamedAction.b("", key));
    }

    /// <summary>
    /// Removes matching signature fields and then deletes the entry from the resolved catalog
    /// dictionary.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        int key = 9;
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", key));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.jmc(PdfNamedAction.b("", key)))
            {
                continue;
            }
            PdfArray references = ObjectResolver.agoy(fieldDictionary.jlr(PdfNamedAction.b("", key))) as PdfArray;
            int countBefore = formWidget.FieldsWidget.Count;
            // Remove may run more than once for the same field if several referenced dictionaries
            // match. Only the change in Count is used afterwards.
            foreach (PdfDictionary reference in references)
            {
                if (reference.jmc(PdfNamedAction.b("", key)) && (ObjectResolver.agoy(reference.jlr(PdfNamedAction.b("", key))) as PdfString).lrr() == PdfNamedAction.b("", key))
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
            // Stepping the index back keeps the field that moved into slot i from being skipped.
            // For example, removing the field at index 2 of 5 shifts the old index 3 to 2, and the
            // loop revisits 2.
            if (formWidget.FieldsWidget.Count < countBefore)
            {
                i--;
            }
        }
        PdfDictionary permissions = ObjectResolver.agoy(Catalog.jlr(PdfNamedAction.b("", key))) as PdfDictionary;
        if (permissions != null && permissions.jmc(PdfNamedAction.b("", key)))
        {
            permissions.jmd(PdfNamedAction.b("", key));
        }
    }

    /// <summary>
    /// Returns null when the signature is not found, when its contents token is a
    /// PdfDictionaryMarker, or when anything throws. Callers therefore cannot tell these cases
    /// apart from the null result.
    /// </summary>
    internal byte[] ComputeSignatureHash(string signatureName)
    {
        int key = 2;
        PdfDictionary signature = this.FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        try
        {
            IStreamToken contents = signature.jlr(PdfNamedAction.b("", key));
            if (contents is PdfDictionaryMarker)
            {
                return null;
            }
            return SignatureValidator.opu(signature).__n19581e27de7ced00ff1ce50b();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Returns null for an unknown signature. A contents entry that is missing or not a PdfString
    /// makes the cast yield null, which throws inside the try and is reported as ArgumentException
    /// with the name.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        int key = 0;
        PdfDictionary signature = this.FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        byte[] contents;
        try
        {
            contents = (signature.jlr(PdfNamedAction.b("", key)) as PdfString).lrw();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", key), signatureName));
        }
        return contents;
    }

    /// <summary>
    /// Uses the same name, empty-form and field checks as VerifySignature, but matches only by the
    /// string entry in the field dictionary. The signature value is resolved when it is a reference
    /// and returned directly when it is a dictionary.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        int key = 17;
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", key));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.jlr(PdfNamedAction.b("", key)) == null)
            {
                continue;
            }
            if ((fieldDictionary.jlr(PdfNamedAction.b("", key)) as PdfString).lrr() != signatureName)
            {
                continue;
            }
            if (fieldDictionary.jlr(PdfNamedAction.b("", key)) is PdfReference)
            {
                return (fieldDictionary.jlr(PdfNamedAction.b("", key)) as PdfReference).akkt() as PdfDictionary;
            }
            return fieldDictionary.jlr(PdfNamedAction.b("", key)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Validates every offset/length pair before allocating anything, so an out-of-range pair
    /// throws before any read. The pairs are then concatenated in order. For example, [0, 100, 300,
    /// 50] against a 400-byte source gives 150 bytes: positions 0–99, then 300–349 placed at buffer
    /// offset 100. With an odd element count the trailing element is ignored, because the loop runs
    /// over Count / 2 pairs.
    /// </summary>
    private byte[] ReadSignedBytes(PdfArray byteRange)
    {
        long sourceLength = this.source.Length;
        long totalLength = 0;
        for (int i = 0; i < byteRange.anva() / 2; i++)
        {
            int start = (byteRange.anuz(2 * i) as NumberToken).actq();
            int length = (byteRange.anuz(2 * i + 1) as NumberToken).actq();
            if (start < 0 || length < 0 || (long)start + length > sourceLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            totalLength += length;
        }
        // The total is capped by the source length and by int.MaxValue because the buffer is
        // allocated with an int length.
        if (totalLength > sourceLength || totalLength > int.MaxValue)
        {
            throw new ArgumentOutOfRangeException("byteRange");
        }
        byte[] buffer = new byte[(int)totalLength];
        int offset = 0;
        for (int i = 0; i < byteRange.anva() / 2; i++)
        {
            int start = (byteRange.anuz(2 * i) as NumberToken).actq();
            int length = (byteRange.anuz(2 * i + 1) as NumberToken).actq();
            this.ReadSourceBytes(buffer, start, offset, length);
            offset += length;
        }
        return buffer;
    }

    /// <summary>
    /// Saves and restores the stream position so that reading a range does not disturb other
    /// readers of `source`. The returned count is not checked by ReadSignedBytes.
    /// </summary>
    private int ReadSourceBytes(byte[] buffer, int position, int offset, int count)
    {
        long savedPosition = this.source.Position;
        this.source.Seek(position, SeekOrigin.Begin);
        int read = this.source.Read(buffer, offset, count);
        this.source.Seek(savedPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection and hands the new one to the catalog through anvz and
    /// anvs().sbk.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        this.attachments = new PdfAttachmentCollection();
        Catalog.anvz();
        Catalog.anvs().sbk(this.attachments);
        return this.attachments;
    }

    /// <summary>
    /// Replaces any cached collection and stores a reference to it in the catalog, so the next save
    /// writes it.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        int key = 11;
        this.bookmarks = new PdfBookmarkCollection();
        Catalog.jlz(PdfNamedAction.b("", key), new PdfReference(this.bookmarks));
        return this.bookmarks;
    }

    /// <summary>
    /// The incremental path uses the same conditions as SaveDocument, plus a check that the version
    /// detected now matches the one recorded at load. It copies the original bytes and then appends
    /// the document's objects. The full-save path installs a new resolver built from the current
    /// one, copies over trailer entries whose lower-cased name matches, writes, and always puts the
    /// original resolver back in the finally block. That restore keeps the document usable even
    /// when writing throws.
    /// </summary>
    public override void Save(Stream stream)
    {
        int key = 4;
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
        {
            cuc();
            // DetectVersion is passed false here, so this check cannot switch off
            // IncrementalUpdate.
            if (base.Security.Enabled == this.encrypted && (!this.encrypted || !Security.Encryptor.apmc()) && FileStructure.IncrementalUpdate && this.DetectVersion(false) == FileStructure.Version)
            {
                this.CopySourceTo(writer);
                this.incrementalSaved = true;
                this.WriteDocument(writer);
                return;
            }
            ObjectResolver crossTable = base.CrossTable;
            this.ctl(new ObjectResolver(crossTable.agow(), crossTable.agpd()));
            base.CrossTable.agoy(this);
            if (crossTable.agpa() != null)
            {
                foreach (KeyValuePair<NameToken, IStreamToken> item in crossTable.agpa().jmb())
                {
                    if (item.Key != null && item.Key.acuc().ToLower() == PdfNamedAction.b("", key))
                    {
                        base.CrossTable.agpa().jmb().Add(item.Key, item.Value);
                    }
                }
            }
            try
            {
                this.WriteDocument(writer);
            }
            finally
            {
                this.ctl(crossTable);
            }
        }
    }

    /// <summary>
    /// Makes sure a form exists before adding, so the first field added to a formless document does
    /// not hit a null form. Each field is attached to the given page through baj.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> collection)
    {
        if (collection.Count > 0 && this.Form == null)
        {
            this.EnsureForm();
        }
        int count = collection.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField pField = collection[i];
            this.Form.Fields.baj(pField, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase insertPage, List<PdfArray> list)
    {
        return this.Pages.Add(doc, insertPage, list);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    /// <summary>
    /// Unlike the Form property, this never returns a missing form, because EnsureForm fills one in
    /// first.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget pDFFormWidget = this.Form as PdfFormWidget;
        if (pDFFormWidget == null)
        {
            this.EnsureForm();
        }
        return this.Form;
    }

    public override void Dispose3()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The `disposed` flag makes repeated calls no-ops. Page renderers are disposed only on an
    /// explicit dispose, because the finalizer path must not touch other managed objects. The
    /// references are cleared afterwards so the pages, form and bookmarks are not kept alive.
    /// </summary>
    private void DisposeCore(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        this.disposed = true;
        if (disposing)
        {
            for (int i = 0; i < this.Pages.Count; i++)
            {
                PageRenderer renderer = this.Pages[i].RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        if (this.ownsStream && this.source != null)
        {
            this.source.Close();
            this.source.Dispose();
        }
        if (this.output != null)
        {
            this.output.Close();
            this.output = null;
        }
        this.source = null;
        this.form = null;
        MPages = null;
        this.bookmarks = null;
    }

    /// <summary>
    /// Clears the sections before base.Close and then disposes, so the document cannot be reused
    /// after Close.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// A shallow copy: the clone shares `source`, `output`, the form and every other reference
    /// field with this instance, so disposing either one closes streams the other still uses.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page-label number array from scratch. Each kid of the root page tree adds its
    /// starting page index and then its label, and the index advances by the size of that kid's own
    /// kids array. For example, kids holding 3 and 2 pages give 0, label0, 3, label1. Missing
    /// labels use a default PdfPageNumber.
    /// </summary>
    internal void BuildPageTree()
    {
        int key = 10;
        PdfDictionary pageLabels = Catalog.jlr(PdfNamedAction.b("", key)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.jlq(PdfNamedAction.b("", key), pageLabels);
        }
        PdfArray numbers = new PdfArray();
        pageLabels.jlq(PdfNamedAction.b("", key), numbers);
        IStreamToken pagesToken = Catalog.jlr(PdfNamedAction.b("", key));
        PdfDictionary pagesDictionary = base.CrossTable.agpf(pagesToken) as PdfDictionary;
        PdfArray kids = pagesDictionary.jlr(PdfNamedAction.b("", key)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.anva(); i++)
        {
            PdfPageNumber number = this.pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            numbers.Add(new NumberToken(pageIndex));
            PdfReference kidReference = kids.anuz(i) as PdfReference;
            PdfDictionary kid = base.CrossTable.agpf(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.jlr(PdfNamedAction.b("", key)) as PdfArray;
            pageIndex += kidPages.anva();
            numbers.Add(((IPdfElement)number).__n6b86b273ff34fce19d6b804e());
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return this.encrypted;
        }
    }

    /// <summary>
    /// The order of steps matters. The stream must be readable and seekable. The resolver is built
    /// next, with the cross-reference entries parsed separately when agov().gou is false. It is
    /// installed before Security.dnv and CreateTrailer, which read through base.CrossTable. Version
    /// and mark info are read last.
    /// </summary>
    private void Load(Stream stream)
    {
        int key = 3;
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        }
        this.source = stream;
        DocumentState state = new DocumentState();
        this.ctl(state);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver crossTable = new ObjectResolver(stream, this);
        if (!crossTable.agov().gou)
        {
            XRefParser parser = new XRefParser(stream, crossTable.agov());
            Dictionary<long, XRefTable.XRefEntry> entries = parser.gqc();
            crossTable.agov().gpd(entries, crossTable);
        }
        this.ctl(crossTable);
        this.encrypted = Security.dnv(ref this.openPassword);
        this.ctl(this.CreateTrailer());
        this.ReadFileVersion();
        this.ReadMarkInfo();
    }

    /// <summary>
    /// Copies the boolean from the trailer-level dictionary into FileStructure.TaggedPdf. A missing
    /// entry leaves the current setting unchanged.
    /// </summary>
    private void ReadMarkInfo()
    {
        int key = 2;
        PdfDictionary markInfo = base.CrossTable.agos().jlr(PdfNamedAction.b("", key)) as PdfDictionary;
        if (markInfo != null && markInfo.jmc(PdfNamedAction.b("", key)))
        {
            PdfBoolean marked = markInfo.jlr(PdfNamedAction.b("", key)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.aanf();
        }
    }

    /// <summary>
    /// LoadFile is raised only for the duration of detection and lowered again afterwards.
    /// </summary>
    private void ReadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = this.DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Starts from Version1_5 and returns that whenever the header does not start with the expected
    /// prefix, the following token is missing, or the token is not in the table. A catalog version
    /// that sorts after the file's token replaces it. The lookup table is built once and shared
    /// through VersionTable.asgw. When loading, a match at index 2 also turns off incremental
    /// updates for later saves.
    /// </summary>
    private PdfVersion DetectVersion(bool loading)
    {
        int key = 10;
        PdfVersion version = PdfVersion.Version1_5;
        ByteReader reader = new ByteReader(this.source);
        reader.aecd(0L);
        string header = reader.aecf();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.jmc(PdfNamedAction.b("", key)))
        {
            IStreamToken versionToken = Catalog.jlr(PdfNamedAction.b("", key));
            if (versionToken is PdfReference)
            {
                versionToken = (versionToken as PdfReference).akkt();
            }
            catalogVersion = PdfNamedAction.b("", key) + (versionToken as NameToken).acuc();
        }
        if (!header.StartsWith(PdfNamedAction.b("", key)))
        {
            return version;
        }
        header = reader.aecf();
        if (header == null)
        {
            return version;
        }
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        if (VersionTable.asgw == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(8);
            table.Add(PdfNamedAction.b("", key), 0);
            table.Add(PdfNamedAction.b("", key), 1);
            table.Add(PdfNamedAction.b("", key), 2);
            table.Add(PdfNamedAction.b("", key), 3);
            table.Add(PdfNamedAction.b("", key), 4);
            table.Add(PdfNamedAction.b("", key), 5);
            table.Add(PdfNamedAction.b("", key), 6);
            table.Add(PdfNamedAction.b("", key), 7);
            VersionTable.asgw = table;
        }
        int index;
        if (!VersionTable.asgw.TryGetValue(header, out index))
        {
            return version;
        }
        switch (index)
        {
            case 0:
                version = PdfVersion.Version1_0;
                break;
            case 1:
                version = PdfVersion.Version1_1;
                break;
            case 2:
                version = PdfVersion.Version1_2;
                if (loading)
                {
                    FileStructure.IncrementalUpdate = false;
                }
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

    /// <summary>
    /// Wraps the resolver's trailer dictionary, registers it with PdfObjects.jms, and sets Modified
    /// from its contents before returning it for installation.
    /// </summary>
    private DocumentTrailer CreateTrailer()
    {
        DocumentTrailer trailer = new DocumentTrailer(this, base.CrossTable.agos());
        PdfObjects.jms(base.CrossTable.agos(), trailer);
        this.DetectModifications(trailer);
        return trailer;
    }

    /// <summary>
    /// Checks two entries of the trailer, each either inline or by reference, for the presence of
    /// particular keys. The second check is skipped once the first has set Modified. A dictionary
    /// that lacks both entries leaves Modified unchanged.
    /// </summary>
    private void DetectModifications(PdfDictionary dictionary)
    {
        int key = 17;
        if (dictionary.jmc(PdfNamedAction.b("", key)))
        {
            if (dictionary.jlr(PdfNamedAction.b("", key)) is PdfReference)
            {
                PdfDictionary resolved = (dictionary.jlr(PdfNamedAction.b("", key)) as PdfReference).akkt() as PdfDictionary;
                if (resolved != null && resolved.jmc(PdfNamedAction.b("", key)))
                {
                    this.Modified = true;
                }
            }
            else if (dictionary.jlr(PdfNamedAction.b("", key)) is PdfDictionary)
            {
                PdfDictionary entry = dictionary.jlr(PdfNamedAction.b("", key)) as PdfDictionary;
                if (entry.jmc(PdfNamedAction.b("", key)) || entry.jmc(PdfNamedAction.b("", key)))
                {
                    this.Modified = true;
                }
            }
        }
        if (this.Modified || !dictionary.jmc(PdfNamedAction.b("", key)))
        {
            return;
        }
        if (dictionary.jlr(PdfNamedAction.b("", key)) is PdfReference)
        {
            PdfDictionary resolved = (dictionary.jlr(PdfNamedAction.b("", key)) as PdfReference).akkt() as PdfDictionary;
            if (resolved != null && (resolved.jmc(PdfNamedAction.b("", key)) || resolved.jmc(PdfNamedAction.b("", key))))
            {
                this.Modified = true;
            }
        }
        else if (dictionary.jlr(PdfNamedAction.b("", key)) is PdfDictionary)
        {
            PdfDictionary entry = dictionary.jlr(PdfNamedAction.b("", key)) as PdfDictionary;
            if (entry.jmc(PdfNamedAction.b("", key)) || entry.jmc(PdfNamedAction.b("", key)))
            {
                this.Modified = true;
            }
        }
    }

    /// <summary>
    /// Resolves a catalog entry and keeps it when it holds a non-empty array. If the array is empty
    /// or absent and the catalog has the alternative entry, that entry is resolved and returned
    /// instead. No new dictionary is built, so null comes back when neither entry resolves to one.
    /// </summary>
    internal PdfDictionary GetOrCreateNamesDictionary()
    {
        int key = 17;
        DocumentTrailer catalog = Catalog;
        PdfDictionary result = ObjectResolver.agoy(catalog.jlr(PdfNamedAction.b("", key))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (result != null && result.jmc(PdfNamedAction.b("", key)))
        {
            fields = result.jlr(PdfNamedAction.b("", key)) as PdfArray;
        }
        if (catalog.jmc(PdfNamedAction.b("", key)) && fields.anva() == 0)
        {
            result = ObjectResolver.agoy(catalog.jlr(PdfNamedAction.b("", key))) as PdfDictionary;
        }
        return result;
    }

    /// <summary>
    /// Returns the resolved catalog entry, or null when it is missing or not a dictionary. The
    /// Attachments getter treats null as a signal to create a new collection.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        int key = 3;
        DocumentTrailer catalog = Catalog;
        return ObjectResolver.agoy(catalog.jlr(PdfNamedAction.b("", key))) as PdfDictionary;
    }

    /// <summary>
    /// The page labels are rebuilt before the cross-reference data is written, so changes made
    /// through PageNumber are included in the output.
    /// </summary>
    private void WriteDocument(PdfStreamWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1(this);
        if (this.pageNumbersChanged)
        {
            this.BuildPageTree();
        }
        base.CrossTable.agpb(writer);
        WriterState state = new WriterState(writer);
        this.ctl(state);
    }

    /// <summary>
    /// Copies the whole original document into the writer from position 0, so an incremental save
    /// starts with the unchanged bytes.
    /// </summary>
    private void CopySourceTo(PdfStreamWriter writer)
    {
        long length = this.source.Length;
        byte[] buffer = new byte[length];
        this.source.Position = 0L;
        this.source.Read(buffer, 0, (int)length);
        writer.aebv(buffer);
    }

    /// <summary>
    /// Copies the whole stream from its start into memory and drops trailing zero bytes. For
    /// example, 10 bytes whose last 3 are zero become a 7-byte stream. The returned MemoryStream is
    /// writable and is left positioned at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] array = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(array, 0, array.Length);
        int num = array.Length - 1;
        while (array[num] == 0)
        {
            num--;
        }
        byte[] array2 = new byte[num + 1];
        Array.Copy(array, array2, num + 1);
        array = null;
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(array2, 0, array2.Length);
        array2 = null;
        return memoryStream;
    }
}
