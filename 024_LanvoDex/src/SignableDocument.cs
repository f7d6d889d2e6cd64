/*
 * Loads an existing PDF from a path, a byte array or a stream into a MemoryStream copy with
 * trailing zero bytes removed, then builds the object resolver, applies any encryption and wraps
 * the catalog. Form, bookmarks, attachments, document information and conformance level are built
 * from catalog entries on first access and cached in fields. The signature methods find signature
 * fields among the form's fields, read the byte ranges those fields name from the loaded copy, and
 * hand the bytes to PdfSignatureVerifier. Saving either appends an incremental update after the
 * original bytes or rewrites the whole document, and SaveToFile copies the result back to the
 * source path.
 */
using LanvoDex;
using LanvoDex.Annotations;

using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Security;
using LanvoDex.Xmp;

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using LanvoDex.Attachments;

/// <summary>
/// Document type used for reading and checking signatures. It works on its own trimmed copy of the
/// input and reaches catalog entries through the inherited Catalog and CrossTable members.
/// </summary>
internal class SignableDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Used only by ReadEncryption. When an encryption dictionary is present, a null value is
    /// replaced there with an empty string before it is checked.
    /// </summary>
    private string password;
    /// <summary>
    /// Set by Load to the trimmed MemoryStream. Version detection, CopyOriginal, ReadByteRange and
    /// SaveToFile all read from it, and ReleaseResources sets it to null.
    /// </summary>
    private Stream documentStream;
    /// <summary>
    /// Result of ReadEncryption. Save compares it with Security.Enabled to decide whether an
    /// incremental update is still possible.
    /// </summary>
    private bool encrypted;
    private PdfFormWidget form;
    /// <summary>
    /// Makes the Form getter run CollectFormFields at most once, even when that scan finds no
    /// fields and the form stays null.
    /// </summary>
    private bool formFieldsCollected;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, ReleaseResources closes documentStream. That is the trimmed copy, never the
    /// caller's stream.
    /// </summary>
    private bool closeStream;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Created fresh by every constructor. SaveToFile saves the document into it before writing to
    /// documentStream.
    /// </summary>
    private MemoryStream buffer;
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string sourcePath;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter. WriteDocument rebuilds the page labels through WritePageTree
    /// only while this is true.
    /// </summary>
    private bool pageNumbersChanged;
    /// <summary>
    /// Set during load by CheckModified when certain catalog entries are present.
    /// </summary>
    private bool modified;
    private string filePath;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// When true, the Form getter creates a new form and adds it to the catalog if the catalog has
    /// no form dictionary.
    /// </summary>
    private bool locked;
    /// <summary>
    /// Created on the first call to GetSecurityHandler and reused after that.
    /// </summary>
    private PdfStreamCache streamCache;

    internal bool IsModified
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
    /// The setter appends each assigned value to pageNumbers rather than storing it. WritePageTree
    /// later reads them by index, one per child of the page tree root. The getter returns the
    /// separate pageNumber field.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return this.pageNumber;
        }
        set
        {
            // The collection is created on the first assignment, so WritePageTree runs only after
            // at least one value has been set.
            if (this.pageNumbers == null)
            {
                this.pageNumbers = new PdfPageNumberCollection();
            }
            this.pageNumbersChanged = true;
            this.pageNumbers.Add(value);
        }
    }

    internal string SourcePath
    {
        get
        {
            return this.sourcePath;
        }
        set
        {
            this.sourcePath = value;
        }
    }

    /// <summary>
    /// Built on first access. If the catalog has a names dictionary, its attachments are wrapped
    /// and registered with the catalog through ktm. Otherwise CreateAttachments makes an empty
    /// collection, which also assigns the field.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (this.attachments == null)
            {
                PdfDictionary names = this.GetNamesDictionary();
                if (names != null)
                {
                    this.attachments = new PdfAttachmentCollection(names, this.CrossTable);
                    this.Catalog.ktm(this.attachments);
                }
                else
                {
                    this.CreateAttachments();
                }
            }
            return this.attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        // Only GrayScale, CMYK and RGB are reported. Any other stored value, including the field's
        // default, reads back as RGB.
        get
        {
            if (this.colorSpace == PdfColorSpace.GrayScale || this.colorSpace == PdfColorSpace.CMYK || this.colorSpace == PdfColorSpace.RGB)
            {
                return this.colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            // The setter applies the same rule: assigning any other color space stores RGB, so the
            // getter and setter always agree.
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK || value == PdfColorSpace.RGB)
            {
                this.colorSpace = value;
            }
            else
            {
                this.colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public bool IsLocked
    {
        get
        {
            return this.locked;
        }
        set
        {
            this.locked = value;
        }
    }

    /// <summary>
    /// Builds the form once and caches it. A form dictionary in the catalog is wrapped directly.
    /// Failing that, a locked document gets a new empty form. Failing both, page annotations are
    /// scanned for fields. Only the annotation scan is limited to one attempt; after it, an
    /// unlocked document with no form keeps returning null.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (this.form == null)
            {
                PdfDictionary formDictionary = this.GetFormDictionary();
                if (formDictionary != null)
                {
                    this.form = new PdfFormWidget(formDictionary, this.CrossTable);
                    this.Catalog.ktm(this.form);
                    // Unless PdfPageBase.zz is set, every PdfPageWidget page of the document
                    // returned by the cross table's bwv gets adn called. This runs once, right
                    // after the form is wrapped.
                    if (!PdfPageBase.zz)
                    {
                        for (int i = 0; i < (this.form.CrossTable.bwv() as SignableDocument).Pages.Count; i++)
                        {
                            if ((this.form.CrossTable.bwv() as SignableDocument).Pages[i] is PdfPageWidget)
                            {
                                ((this.form.CrossTable.bwv() as SignableDocument).Pages[i] as PdfPageWidget).adn();
                            }
                        }
                    }
                }
                else if (this.IsLocked)
                {
                    // The new form is both stored in the catalog as an indirect reference and
                    // registered through ktm, so it is written out on save.
                    this.form = new PdfFormWidget(this.CrossTable);
                    this.Catalog.SetEntry(LanvoDex.Annotations.Pdf3DActivation.b("", 0), new PdfReference(this.form));
                    this.Catalog.ktm(this.form);
                }
                // Reached when neither branch above produced a form. The flag is set before the
                // scan so that a scan that throws or finds nothing is not repeated.
                if (this.form == null && !this.formFieldsCollected)
                {
                    this.formFieldsCollected = true;
                    this.CollectFormFields();
                }
            }
            return this.form;
        }
    }

    /// <summary>
    /// Builds a form from terminal page annotations when the catalog has no usable form dictionary.
    /// Each annotation is offered to a scratch form's FieldsWidget.alsn. The real form is created
    /// on the first annotation that yields a field, and every such annotation and its field are
    /// added to it. The method does nothing while PdfPageBase.zz is set.
    /// </summary>
    private void CollectFormFields()
    {
        PdfFormWidget fieldReader = new PdfFormWidget(this.CrossTable);
        PdfField field = null;
        if (PdfPageBase.zz)
        {
            return;
        }
        for (int i = 0; i < this.Pages.Count; i++)
        {
            if (this.Pages[i] is PdfPageWidget)
            {
                PdfPageWidget page = this.Pages[i] as PdfPageWidget;

                foreach (PdfDictionary annotation in page.TerminalAnnotation)
                {
                    field = fieldReader.FieldsWidget.alsn(annotation);
                    if (field != null)
                    {
                        if (this.form == null)
                        {
                            this.form = new PdfFormWidget(this.CrossTable);
                            this.Catalog.ktm(this.form);
                        }
                        // Both the raw annotation dictionary and the parsed field are kept, so the
                        // form records the terminal entry alongside the field object.
                        this.form.TerminalFields.Add(annotation);
                        this.form.FieldsWidget.alsn(field);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cached on first access. If the catalog has an outline entry, the resolved dictionary is
    /// wrapped and airn is called on it. Otherwise CreateBookmarks adds a new empty collection to
    /// the catalog, so reading this property can change the catalog.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (this.bookmarks == null)
            {
                if (this.Catalog.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 5)))
                {
                    PdfDictionary outlines = PdfObjectResolver.bww(this.Catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 5))) as PdfDictionary;

                    this.bookmarks = new PdfBookmarkCollection(outlines, this.CrossTable);
                    this.bookmarks.airn();
                }
                else
                {
                    this.bookmarks = this.CreateBookmarks();
                }
            }
            return this.bookmarks;
        }
    }

    /// <summary>
    /// Creates the PdfStreamCache lazily on the first call, so all callers share one instance tied
    /// to this document.
    /// </summary>
    internal PdfStreamCache GetSecurityHandler()
    {
        if (this.streamCache == null)
        {
            this.streamCache = new PdfStreamCache(this);
        }
        return this.streamCache;
    }

    /// <summary>
    /// Detection runs only while the cached value is None, and each successful detection is kept
    /// until the setter overrides it. Output intents are checked first. The XMP metadata is then
    /// checked when there are no output intents or when they gave Pdf_A1B. A non-None value
    /// assigned through the setter stops all detection.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (this.conformanceLevel == PdfConformanceLevel.None)
            {
                PdfArray outputIntents = this.Catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 6)) as PdfArray;
                if (outputIntents != null)
                {
                    // Only dictionary entries of the output intent array are inspected, and the
                    // first entry that decides a level ends the loop.
                    for (int i = 0; i < outputIntents.krq(); ++i)
                    {
                        PdfDictionary intent = outputIntents.krp(i) as PdfDictionary;
                        if (intent == null)
                        {
                            continue;
                        }
                        PdfName subtype = intent.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 6)) as PdfName;
                        if (subtype.xax() == LanvoDex.Annotations.Pdf3DActivation.b("", 6))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        // The second level also needs a matching string in the document
                        // information dictionary, so an output intent alone is not enough for it.
                        if (subtype.xax() == LanvoDex.Annotations.Pdf3DActivation.b("", 6)
                            && this.DocumentInformation.Dictionary.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 6)))
                        {
                            PdfString version = this.DocumentInformation.Dictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 6)) as PdfString;
                            if (version.abwf() == LanvoDex.Annotations.Pdf3DActivation.b("", 6))
                            {
                                this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // The XMP check decides between Pdf_A1B and Pdf_A1A. It also clears an
                // output-intent result of Pdf_A1B back to None when no XMP node confirms it.
                if (outputIntents == null || this.conformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    string firstName = LanvoDex.Annotations.Pdf3DActivation.b("", 6);
                    string secondName = LanvoDex.Annotations.Pdf3DActivation.b("", 6);

                    XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
                    bool found = false;

                    // Only the children of the Xmpmeta root's child nodes are examined, two levels
                    // deep. Each candidate node is checked first for a pair of attributes and
                    // then, if its inner XML contains a marker, for a pair of child elements.
                    foreach (XmlNode node in xmpmeta.ChildNodes)
                    {
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            XmlAttribute firstAttribute = child.Attributes[firstName];
                            XmlAttribute secondAttribute = child.Attributes[secondName];
                            if (firstAttribute != null && secondAttribute != null
                                && firstAttribute.Value == LanvoDex.Annotations.Pdf3DActivation.b("", 6)
                                && secondAttribute.Value == LanvoDex.Annotations.Pdf3DActivation.b("", 6))
                            {
                                this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                            if (child.InnerXml.Contains(LanvoDex.Annotations.Pdf3DActivation.b("", 6)))
                            {
                                if (child[firstName] != null
                                    && child[firstName].InnerText == LanvoDex.Annotations.Pdf3DActivation.b("", 6)
                                    && child[secondName] != null
                                    && child[secondName].InnerText == LanvoDex.Annotations.Pdf3DActivation.b("", 6))
                                {
                                    this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                    found = true;
                                    break;
                                }
                                if (child[firstName] != null
                                    && child[firstName].InnerText == LanvoDex.Annotations.Pdf3DActivation.b("", 6)
                                    && child[secondName] != null
                                    && child[secondName].InnerText == LanvoDex.Annotations.Pdf3DActivation.b("", 6))
                                {
                                    this.conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                    // When nothing matched, None is stored again, so the whole scan repeats on the
                    // next read of the property.
                    if (!found)
                    {
                        this.conformanceLevel = PdfConformanceLevel.None;
                    }
                }
            }
            return this.conformanceLevel;
        }
        set
        {
            this.conformanceLevel = value;
        }
    }

    /// <summary>
    /// The file stream from OpenStream is disposed as soon as its bytes have been copied, because
    /// disposeSource is true. The document then owns only the trimmed copy, which closeStream lets
    /// ReleaseResources close. filePath is recorded for SaveToFile.
    /// </summary>
    public SignableDocument(string path)
        : this(OpenStream(path), true)
    {
        this.closeStream = true;
        this.filePath = path;
    }

    /// <summary>
    /// Chains to the public (Stream, string) constructor, which rejects a null password and does
    /// not dispose the stream it is given.
    /// </summary>
    public SignableDocument(string path, string password)
        : this(OpenStream(path), password)
    {
        this.closeStream = true;
        this.SourcePath = password;
        this.filePath = path;
    }

    /// <summary>
    /// OpenStream wraps the array in a MemoryStream, which is disposed after the trimmed copy is
    /// made.
    /// </summary>
    public SignableDocument(byte[] data)
        : this(OpenStream(data), true)
    {
        this.closeStream = true;
    }

    public SignableDocument(byte[] data, string password)
        : this(OpenStream(data), password)
    {
        this.SourcePath = password;
        this.closeStream = true;
    }

    /// <summary>
    /// The source is read completely by TrimTrailingZeros before it is optionally disposed, so
    /// disposing it cannot affect the loaded document. A null stream throws before anything is
    /// read.
    /// </summary>
    internal SignableDocument(Stream stream, bool disposeSource)
    {
        this.buffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        }
        Stream content = this.TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        this.Load(content);
    }

    /// <summary>
    /// Same steps as the two-argument internal constructor. The password must be stored before
    /// Load, because Load calls ReadEncryption, which reads it.
    /// </summary>
    internal SignableDocument(Stream stream, string password, bool disposeSource)
    {
        this.buffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 12));
        }
        Stream content = this.TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        this.password = password;
        this.Load(content);
    }

    /// <summary>
    /// The caller's stream is never disposed here. closeStream is set after Load and applies to the
    /// trimmed copy.
    /// </summary>
    public SignableDocument(Stream stream)
    {
        this.buffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 18));
        }
        Stream content = this.TrimTrailingZeros(stream);
        this.Load(content);
        this.closeStream = true;
    }

    /// <summary>
    /// Both arguments are required. closeStream stays false, so ReleaseResources leaves the trimmed
    /// copy open.
    /// </summary>
    public SignableDocument(Stream stream, string password)
    {
        this.buffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 4));
        }
        else if (password == null)
        {
            throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 4));
        }
        this.password = password;
        Stream content = this.TrimTrailingZeros(stream);
        this.Load(content);
    }

    /// <summary>
    /// The finalizer passes false, so pages are not touched, but documentStream is still closed
    /// when closeStream is set.
    /// </summary>
    ~SignableDocument()
    {
        this.ReleaseResources(false);
    }

    /// <summary>
    /// Fails early on a null or missing path. A read-only file is opened with OpenRead. Any other
    /// file is opened for reading with FileShare.Read, falling back to OpenRead if that open throws
    /// IOException.
    /// </summary>
    private static Stream OpenStream(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 19));
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException(LanvoDex.Annotations.Pdf3DActivation.b("", 19), LanvoDex.Annotations.Pdf3DActivation.b("", 19));
        }

        var fileInfo = new FileInfo(path);
        var isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;

        if (isReadOnly)
        {
            var readOnlyStream = fileInfo.OpenRead();
            return readOnlyStream;
        }
        else
        {
            try
            {
                var sharedStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                return sharedStream;
            }
            catch (IOException)
            {
                var fallbackStream = fileInfo.OpenRead();
                return fallbackStream;
            }
        }
    }

    /// <summary>
    /// Wraps the array without copying it; the constructors then make their own trimmed copy.
    /// </summary>
    private static Stream OpenStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 14));
        }
        var memoryStream = new MemoryStream(data);
        return memoryStream;
    }

    /// <summary>
    /// Saves into the scratch buffer first, then writes into documentStream. The incremental branch
    /// positions the writer through krz using the value returned by __n4b227777d4dd1fc61c6f884f and
    /// appends the update. The full branch passes 0 to krz and saves the whole document into
    /// documentStream. If a file path was recorded, the whole documentStream is then copied over
    /// that file.
    /// </summary>
    public void SaveToFile()
    {
        PdfWriter2 writer = null;
        FileStream file = null;
        this.Save(this.buffer);
        // documentStream is the MemoryStream created by TrimTrailingZeros, so this check fails
        // only if that stream has been replaced with one that cannot be written.
        if (!this.documentStream.CanWrite)
        {
            throw new PdfException(LanvoDex.Annotations.Pdf3DActivation.b("", 6));
        }
        writer = new PdfWriter2(this.documentStream);
        try
        {
            if (this.FileStructure.IncrementalUpdate)
            {
                writer.krz(writer.__n4b227777d4dd1fc61c6f884f());
                this.WriteDocument(writer);
            }
            else
            {
                writer.krz(0L);
                this.Save(this.documentStream);
            }

            if (!string.IsNullOrEmpty(this.filePath))
            {
                file = new FileStream(this.filePath, FileMode.Open, FileAccess.Write);
                try
                {
                    // The entire stream is read into one array from position 0, so the file
                    // receives everything in documentStream, including the original bytes in the
                    // incremental case.
                    int length = (int)this.documentStream.Length;
                    this.documentStream.Position = 0;

                    byte[] data = new byte[length];

                    this.documentStream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
                finally
                {
                    if (file != null)
                    {
                        file.Dispose();
                    }
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// Creates a form only when none is cached, adds it to the catalog as an indirect reference and
    /// registers it through ktm. Callers such as GetForm and AddFields check Form first, so an
    /// existing form dictionary in the catalog is used before this runs.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (this.form == null)
        {
            this.form = new PdfFormWidget(this.CrossTable);
            this.Catalog.SetEntry(LanvoDex.Annotations.Pdf3DActivation.b("", 1), new PdfReference(this.form));
            this.Catalog.ktm(this.form);
        }
    }

    /// <summary>
    /// Non-strict check; the flag is passed through to PdfSignatureVerifier.vlv.
    /// </summary>
    internal override bool VerifySignature(string name)
    {
        return this.VerifySignature(name, false);
    }

    /// <summary>
    /// Same check with strict set to true.
    /// </summary>
    internal bool VerifyNamedSignature(string name)
    {
        return this.VerifySignature(name, true);
    }

    /// <summary>
    /// Finds the named signature field and resolves its signature dictionary, whether it is stored
    /// indirectly or directly. It reads the bytes named by the dictionary's byte range array and
    /// verifies them. If the following signature field carries a different name and its own range,
    /// the current signature is verified against that field's bytes instead. Any failure after the
    /// field is found, including an out-of-range byte range, is rethrown as ArgumentException.
    /// </summary>
    internal bool VerifySignature(string name, bool strict)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException(LanvoDex.Annotations.Pdf3DActivation.b("", 13));
        }
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null)
        {
            // A form with no fields throws ApplicationException before any lookup, separately from
            // the not-found case below.
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(LanvoDex.Annotations.Pdf3DActivation.b("", 13));
            }
        }

        PdfSignatureFieldWidget signatureField = this.FindSignatureField(formWidget, name);
        if (signatureField == null)
        {
            throw new ApplicationException(String.Format(LanvoDex.Annotations.Pdf3DActivation.b("", 13), name));
        }

        PdfDictionary fieldDictionary = signatureField.Dictionary;
        try
        {
            PdfDictionary signatureDictionary;
            if (fieldDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) is PdfReference)
            {
                signatureDictionary = (fieldDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfReference).nan() as PdfDictionary;
            }
            else
            {
                signatureDictionary = fieldDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfDictionary;
            }
            // A field with no signature dictionary is reported as not valid rather than as an
            // error.
            if (signatureDictionary == null)
            {
                return false;
            }

            // The byte range is looked up under a second key when the first gives no array.
            PdfArray byteRange = signatureDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfArray;
            if (byteRange == null)
            {
                byteRange = signatureDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfArray;
            }
            byte[] signedBytes = this.ReadByteRange(byteRange);

            PdfSignatureFieldWidget nextField = this.FindNextSignatureField(formWidget, name);
            PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;

            // The next field is used only when it has a name entry that differs from name. When
            // FindNextSignatureField returns the matched field itself, it is the last field and
            // its entry equals name, so verification falls back to its own range.
            if (nextDictionary != null
                && nextDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) != null
                && (nextDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfString).abwf() != name)
            {
                PdfArray nextRange = nextDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfArray;
                if (nextRange == null)
                {
                    nextRange = nextDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfArray;
                }
                if (nextRange != null)
                {
                    byte[] nextBytes = this.ReadByteRange(nextRange);
                    return PdfSignatureVerifier.vlv(signatureDictionary, strict).__nef2d127de37b942baad06145(nextBytes);
                }
            }

            bool isByteValid = PdfSignatureVerifier.vlv(signatureDictionary, strict).__nef2d127de37b942baad06145(signedBytes);

            return isByteValid;
        }
        catch (Exception)
        {
            throw new ArgumentException(String.Format(LanvoDex.Annotations.Pdf3DActivation.b("", 13), name));
        }
    }

    /// <summary>
    /// Returns the first field, in field order, whose Signature.SignatureName equals name or whose
    /// dictionary string entry equals name. The Signature name is checked first for each field.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string name)
    {
        PdfSignatureFieldWidget signatureField = null;

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;

            if (signatureField == null)
            {
                continue;
            }
            PdfDictionary signatureDictionary = signatureField.Dictionary;

            if (signatureField.Signature != null && signatureField.Signature.SignatureName == name)
            {
                return signatureField;
            }

            if (signatureDictionary != null
                && signatureDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 12)) != null
                && (signatureDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 12)) as PdfString).abwf() == name)
            {
                return signatureField;
            }
        }

        return signatureField;
    }

    /// <summary>
    /// Returns true as soon as a signature field's reference array holds a dictionary whose string
    /// entry has a given value. If no field qualifies, the result depends on whether a dictionary
    /// in the catalog contains a given key, and is false when that catalog dictionary is absent. A
    /// form with no fields throws.
    /// </summary>
    internal bool HasSignatureField()
    {
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(LanvoDex.Annotations.Pdf3DActivation.b("", 15));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = signatureField.Dictionary;
            if (!fieldDictionary.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 15)))
            {
                continue;
            }
            // Each element of the resolved array is treated as a dictionary and checked for a
            // string entry with a given value.
            foreach (PdfDictionary reference in PdfObjectResolver.bww(fieldDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15))) as PdfArray)
            {
                if (reference.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 15))
                    && (PdfObjectResolver.bww(reference.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15))) as PdfString).abwf() == LanvoDex.Annotations.Pdf3DActivation.b("", 15))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = PdfObjectResolver.bww(this.Catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 15));
    }

    /// <summary>
    /// Removes each signature field whose reference array has a dictionary with the given string
    /// value. It then removes a key from a catalog dictionary when both are present. A form with no
    /// fields throws ApplicationException.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(LanvoDex.Annotations.Pdf3DActivation.b("", 7));
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            PdfDictionary signatureDictionary = signatureField.Dictionary;
            if (signatureDictionary.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 7)))
            {
                PdfArray references = PdfObjectResolver.bww(signatureDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 7)))
                    as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 7))
                        && (PdfObjectResolver.bww(reference.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 7))) as PdfString).abwf() == LanvoDex.Annotations.Pdf3DActivation.b("", 7))
                    {
                        formWidget.FieldsWidget.Remove(signatureField);
                    }
                }
            }
        }

        // This catalog cleanup runs even when no field was removed.
        PdfDictionary permissions = PdfObjectResolver.bww(this.Catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 7))) as PdfDictionary;
        if (permissions != null && permissions.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 7)))
        {
            permissions.RemoveByName(LanvoDex.Annotations.Pdf3DActivation.b("", 7));
        }
    }

    /// <summary>
    /// Locates the field matching name by dictionary entry or by Signature name, as
    /// FindSignatureField does, and returns the element right after it. That element is null if it
    /// is not a signature field. A match in the last position returns the matched field itself.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string name)
    {
        PdfSignatureFieldWidget signatureField = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;

            if (signatureField == null)
            {
                continue;
            }
            PdfDictionary signatureDictionary = signatureField.Dictionary;
            bool matches = signatureDictionary != null
                && signatureDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 2)) != null
                && (signatureDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 2)) as PdfString).abwf() == name;

            if (!matches && signatureField.Signature != null && signatureField.Signature.SignatureName == name)
            {
                matches = true;
            }

            if (matches)
            {
                if (i != formWidget.FieldsWidget.Count - 1)
                {
                    return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }
                return signatureField;
            }
        }
        return signatureField;
    }

    /// <summary>
    /// Returns the signature contents of the first field whose dictionary entry or Signature name
    /// equals name. It returns null when no field matches or when the contents entry is PdfEmpty. A
    /// field that throws while its dictionary is resolved or read is skipped, and the search
    /// continues with later fields.
    /// </summary>
    internal byte[] GetSignatureContents(string name)
    {
        if (name == null || name == string.Empty)
        {
            throw new ArgumentException(LanvoDex.Annotations.Pdf3DActivation.b("", 15));
        }
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(LanvoDex.Annotations.Pdf3DActivation.b("", 15));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = signatureField.Dictionary;
            bool matches = fieldDictionary != null
                && fieldDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15)) != null
                && (fieldDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15)) as PdfString).abwf() == name;
            if (!matches)
            {
                if (signatureField.Signature == null || signatureField.Signature.SignatureName != name)
                {
                    continue;
                }
            }
            try
            {
                PdfDictionary signatureDictionary;
                if (fieldDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15)) is PdfReference)
                {
                    signatureDictionary = (fieldDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15)) as PdfReference).nan() as PdfDictionary;
                }
                else
                {
                    signatureDictionary = fieldDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15)) as PdfDictionary;
                }
                PdfObject contents = signatureDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15));
                if (contents is PdfEmpty)
                {
                    return null;
                }
                // The signature dictionary is handed to PdfSignatureVerifier.vlv with no strict
                // flag, and the bytes come from its __n19581e27de7ced00ff1ce50b.
                return PdfSignatureVerifier.vlv(signatureDictionary).__n19581e27de7ced00ff1ce50b();
            }
            catch
            {
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetSignatureContents, this matches only on the field dictionary's string entry and
    /// ignores Signature.SignatureName. A read failure on the matching field throws
    /// ArgumentException instead of moving on. It returns null when no field matches.
    /// </summary>
    internal byte[] GetSignatureValue(string name)
    {
        if (name == null || name == string.Empty)
        {
            throw new ArgumentException(LanvoDex.Annotations.Pdf3DActivation.b("", 17));
        }
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(LanvoDex.Annotations.Pdf3DActivation.b("", 17));
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            PdfDictionary signDic = signatureField.Dictionary;

            if (signDic == null
                || signDic.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 17)) == null
                || (signDic.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 17)) as PdfString).abwf() != name)
            {
                continue;
            }
            try
            {
                PdfDictionary dictionary;
                if (signDic.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 17)) is PdfReference)
                {
                    dictionary = (signDic.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 17)) as PdfReference).nan() as PdfDictionary;
                }
                else
                {
                    dictionary = signDic.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 17)) as PdfDictionary;
                }
                // The bytes come from abwm on the string entry of the resolved dictionary.
                byte[] digest = (dictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 17)) as PdfString).abwm();
                return digest;
            }
            catch
            {
                throw new ArgumentException(String.Format(LanvoDex.Annotations.Pdf3DActivation.b("", 17), name));
            }
        }
        return null;
    }

    /// <summary>
    /// Reads (start, count) pairs from the array, so an odd trailing element is ignored. The first
    /// pass checks every pair against the stream length and sums the counts. The second pass copies
    /// each range into one buffer. For example, [0, 100, 300, 50] on a 400-byte stream passes both
    /// checks (100 ≤ 400, 350 ≤ 400) and gives a 150-byte buffer: bytes 0–99 fill positions 0–99
    /// and bytes 300–349 fill positions 100–149.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = this.documentStream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.krq() / 2; i++)
        {
            int start = ((PdfNumber)byteRange.krp(i * 2)).lxk();
            int count = ((PdfNumber)byteRange.krp(i * 2 + 1)).lxk();
            // The long cast keeps start plus count from overflowing int before the comparison.
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            length += count;
            // The running total is checked as well, so the buffer size later cast to int can never
            // exceed the stream length.
            if (length > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }
        byte[] data_bytes = new byte[(int)length];
        int offset = 0;
        for (int i = 0; i < (byteRange.krq() / 2); i++)
        {
            int count = ((PdfNumber)byteRange.krp(i * 2 + 1)).lxk();
            // Each copy is checked against the buffer before ReadAt writes into it.
            if ((long)offset + count > data_bytes.Length)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            this.ReadAt(data_bytes, ((PdfNumber)byteRange.krp(i * 2)).lxk(),
                offset, count);
            offset = count;
        }
        return data_bytes;
    }

    /// <summary>
    /// Seeks to position, reads, and seeks back to where the stream was, so callers that rely on
    /// the current stream position are not disturbed. The returned read count is not used by
    /// ReadByteRange.
    /// </summary>
    private Int32 ReadAt(byte[] target, Int32 position, Int32 offset, Int32 count)
    {
        long savedPosition = this.documentStream.Position;
        this.documentStream.Seek(position, SeekOrigin.Begin);
        int read = this.documentStream.Read(target, offset, count);
        this.documentStream.Seek(savedPosition, SeekOrigin.Begin);

        return read;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one. ktw is called on the catalog before the
    /// collection is passed to pit on the object returned by ktp, so a later read of Attachments
    /// returns this collection.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        this.attachments = new PdfAttachmentCollection();
        this.Catalog.ktw();
        this.Catalog.ktp().pit(this.attachments);
        return this.attachments;
    }

    /// <summary>
    /// Replaces any cached collection and stores it in the catalog as an indirect reference, so it
    /// is written on the next save.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        this.bookmarks = new PdfBookmarkCollection();
        this.Catalog.SetEntry(LanvoDex.Annotations.Pdf3DActivation.b("", 12), new PdfReference(this.bookmarks));
        return this.bookmarks;
    }

    /// <summary>
    /// tf runs first. An incremental update is used only when the security state matches what was
    /// loaded, an encrypted document's encryptor does not report bqf, IncrementalUpdate is set, and
    /// the header version is unchanged. Otherwise the whole document is rewritten through a
    /// temporary resolver.
    /// </summary>
    public override void Save(Stream stream)
    {
        PdfWriter2 writer = new PdfWriter2(stream);
        try
        {
            this.tf();
            if (this.Security.Enabled == this.encrypted
                && (!this.encrypted || !this.Security.Encryptor.bqf())
                && this.FileStructure.IncrementalUpdate
                && this.GetVersion(false) == this.FileStructure.Version)
            {
                // The original bytes are copied first, so the update written next is appended
                // after them.
                this.CopyOriginal(writer);
                this.WriteDocument(writer);
            }
            else
            {
                // A new resolver is built from the current one's bwu and bxb, and bww(this) is
                // called on it. The finally block puts the loaded resolver back, so later reads
                // still resolve objects against the original stream.
                PdfObjectResolver crossTable = this.CrossTable;
                this.sl(new PdfObjectResolver(crossTable.bwu(), crossTable.bxb()));
                this.CrossTable.bww(this);
                try
                {
                    this.WriteDocument(writer);
                }
                finally
                {
                    this.sl(crossTable);
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// A form is made only when there is at least one field to add. Each field is then added to the
    /// form's field collection through alsz together with the target page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0)
        {
            if (this.Form == null)
            {
                this.EnsureFormWidget();
            }
        }
        for (int i = 0, count = fields.Count; i < count; i++)
        {
            PdfField field = fields[i];
            this.Form.Fields.alsz(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, which receives the source document, the page and the
    /// annotation arrays.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
    {
        PdfPageBase clonedPage = Pages.Add(document, page, annotations);
        return clonedPage;
    }

    /// <summary>
    /// Load normally fills this field through LoadDocumentInformation. The trailer lookup here
    /// covers a null field, and when the trailer has no information dictionary the base
    /// implementation supplies one.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (this.documentInformation == null)
            {
                PdfDictionary trailer = this.CrossTable.bwy();
                PdfDictionary info = PdfObjectResolver.bww(trailer.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 12))) as PdfDictionary;
                if (info != null)
                {
                    this.documentInformation = new PdfDocumentInformation(info, this.Catalog);
                }
                else
                {
                    this.documentInformation = base.DocumentInformation;
                }
            }
            return this.documentInformation;
        }
    }

    /// <summary>
    /// Makes sure a PdfFormWidget exists before returning Form, so callers always get a form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        if (this.Form as PdfFormWidget == null)
        {
            this.EnsureFormWidget();
        }
        return this.Form;
    }

    /// <summary>
    /// Runs the full release path, then suppresses the finalizer because the work is already done.
    /// </summary>
    public override void Dispose2()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Guarded by disposed, so repeated calls do nothing. Render pages are disposed only on the
    /// explicit path, because a finalizer should not touch other managed objects. The cached form,
    /// pages and bookmarks are cleared either way.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
            if (disposing && Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    PdfPage renderPage = page.RenderPage;
                    if (renderPage != null)
                    {
                        renderPage.Dispose();
                    }
                }
            }
            if (this.closeStream && this.documentStream != null)
            {
                this.documentStream.Close();
                this.documentStream.Dispose();
            }
            this.documentStream = null;
            this.form = null;
            this.MPages = null;
            this.bookmarks = null;
        }
    }

    /// <summary>
    /// Clears the sections before the base close, then disposes the document.
    /// </summary>
    public override void Close(bool disposeStreams)
    {
        this.m_sections = null;
        base.Close(disposeStreams);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares documentStream, the cached form,
    /// bookmarks, attachments and every other reference field with this instance.
    /// </summary>
    public override Object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page labels number array from scratch. Each child of the page tree root
    /// contributes two entries: its starting page index and its label. For example, two children
    /// holding 3 and 2 pages give [0, label0, 3, label1]. pageNumbers must hold at least one entry
    /// per child, and a null entry gets a default PdfPageNumber.
    /// </summary>
    internal void WritePageTree()
    {
        PdfDictionary pageLabels = Catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 12)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.bsl(LanvoDex.Annotations.Pdf3DActivation.b("", 12), pageLabels);
        }
        // A fresh array replaces any existing one, so labels from the loaded file are discarded.
        PdfArray nums = new PdfArray();
        pageLabels.bsl(LanvoDex.Annotations.Pdf3DActivation.b("", 12), nums);

        PdfObject pagesEntry = Catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 12));

        PdfDictionary pages = CrossTable.bxa(pagesEntry) as PdfDictionary;

        PdfArray kids = pages.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 12)) as PdfArray;
        Int32 pageIndex = 0;
        int i = 0;
        while (i < kids.krq())
        {
            PdfPageNumber number = this.pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            nums.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.krp(i) as PdfReference;
            PdfDictionary kid = CrossTable.bxa(kidReference) as PdfDictionary;

            PdfArray kidPages = kid.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 12)) as PdfArray;
            // The running index grows by the length of the child's own array entry, so each child
            // is treated as a node listing its pages.
            pageIndex += kidPages.krq();
            nums.Add(((IPdfWrapper)number).__n6b86b273ff34fce19d6b804e());
            i++;
        }
    }

    /// <summary>
    /// True only when ReadEncryption found an encryption dictionary and the password was accepted.
    /// </summary>
    internal override bool IsEncrypted
    {
        get
        {
            return this.encrypted;
        }
    }

    /// <summary>
    /// The order matters. The resolver must be installed before ReadEncryption reads the trailer.
    /// Encryption must be set up and handed to the resolver before the catalog is wrapped. The
    /// catalog must exist before the document information, version and mark information are read.
    /// If the resolver reports that aajd is not set, offsets from PdfXrefReader are passed to aajm
    /// before the resolver is used.
    /// </summary>
    private void Load(Stream stream)
    {
        // The stream is always the MemoryStream from TrimTrailingZeros, so this check passes for
        // every public constructor.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(LanvoDex.Annotations.Pdf3DActivation.b("", 9), LanvoDex.Annotations.Pdf3DActivation.b("", 9));
        }
        this.documentStream = stream;
        PdfFileTrailer trailer = new PdfFileTrailer();
        this.sl(trailer);
        this.m_sections = new PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(stream, this);
        if (!crossTable.bwt().aajd)
        {
            PdfXrefReader xrefReader = new PdfXrefReader(stream, crossTable.bwt());
            Dictionary<long, PdfObjectOffsets.ObjectOffset> offsets = xrefReader.aakl();
            crossTable.bwt().aajm(offsets, crossTable);
        }

        this.sl(crossTable);

        this.encrypted = this.ReadEncryption();

        this.sl(this.CreateCatalog());

        this.LoadDocumentInformation();
        this.ReadVersion();
        this.ReadMarkInfo();
    }

    /// <summary>
    /// Sets FileStructure.TaggedPdf from a boolean inside a dictionary entry of the dictionary
    /// returned by bwq, the same dictionary CreateCatalog wraps. Nothing changes if the entry or
    /// the key is missing.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = this.CrossTable.bwq().bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 15)))
        {
            PdfBoolean marked = markInfo.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 15)) as PdfBoolean;
            this.FileStructure.TaggedPdf = marked.rqj();
        }
    }

    /// <summary>
    /// Sets LoadFile only for the duration of the version assignment. The true argument lets
    /// GetVersion switch off IncrementalUpdate.
    /// </summary>
    private void ReadVersion()
    {
        this.FileStructure.LoadFile = true;
        this.FileStructure.Version = this.GetVersion(true);
        this.FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the first token of documentStream through ksh(0) and ksl(). If that token has the
    /// expected prefix, the next token is mapped to a PdfVersion. A catalog version that compares
    /// greater than the header token replaces it. Any unrecognized case returns Version1_5. Save
    /// calls this again to see whether the version has changed since loading.
    /// </summary>
    private PdfVersion GetVersion(bool updateIncremental)
    {
        PdfVersion version = PdfVersion.Version1_5;

        PdfTokenReader reader = new PdfTokenReader(this.documentStream);
        reader.ksh(0);
        string token = reader.ksl();
        string catalogVersion = string.Empty;
        if (this.Catalog != null && this.Catalog.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
        {
            PdfObject entry = this.Catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 12));
            if (entry is PdfReference)
            {
                entry = (entry as PdfReference).nan();
            }
            catalogVersion = LanvoDex.Annotations.Pdf3DActivation.b("", 12) + (entry as PdfName).xax();
        }
        if (token.StartsWith(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
        {
            token = reader.ksl();

            if (token != null)
            {
                if (catalogVersion != string.Empty && string.Compare(token, catalogVersion) < 0)
                {
                    token = catalogVersion;
                }

                if (token == LanvoDex.Annotations.Pdf3DActivation.b("", 12))
                {
                    version = PdfVersion.Version1_0;
                }
                else if (token == LanvoDex.Annotations.Pdf3DActivation.b("", 12))
                {
                    version = PdfVersion.Version1_1;
                }
                else if (token == LanvoDex.Annotations.Pdf3DActivation.b("", 12))
                {
                    version = PdfVersion.Version1_2;
                    // Only this version turns off incremental updates, and only when called at
                    // load time. Save then takes the full-rewrite branch for such files.
                    if (updateIncremental)
                    {
                        this.FileStructure.IncrementalUpdate = false;
                    }
                }
                else if (token == LanvoDex.Annotations.Pdf3DActivation.b("", 12))
                {
                    version = PdfVersion.Version1_3;
                }
                else if (token == LanvoDex.Annotations.Pdf3DActivation.b("", 12))
                {
                    version = PdfVersion.Version1_4;
                }
                else if (token == LanvoDex.Annotations.Pdf3DActivation.b("", 12))
                {
                    version = PdfVersion.Version1_5;
                }
                else if (token == LanvoDex.Annotations.Pdf3DActivation.b("", 12))
                {
                    version = PdfVersion.Version1_6;
                }
                else if (token == LanvoDex.Annotations.Pdf3DActivation.b("", 12))
                {
                    version = PdfVersion.Version1_7;
                }
            }
        }
        return version;
    }

    /// <summary>
    /// Wraps the dictionary returned by bwq in PdfInfoWriter, links the two through PdfObjects.bvk,
    /// and checks the catalog for entries that set IsModified.
    /// </summary>
    private PdfInfoWriter CreateCatalog()
    {
        PdfInfoWriter catalog = new PdfInfoWriter(this, this.CrossTable.bwq());
        PdfObjects.bvk((PdfObject)this.CrossTable.bwq(), (PdfObject)catalog);

        this.CheckModified(catalog);
        return catalog;
    }

    /// <summary>
    /// Runs two similar checks on catalog entries. Each check handles the entry both as an indirect
    /// reference to a dictionary and as a direct dictionary, and sets IsModified when that
    /// dictionary holds the listed keys. The second check is skipped once the first has set the
    /// flag or when its key is absent.
    /// </summary>
    private void CheckModified(PdfDictionary catalog)
    {
        if (catalog.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13)))
        {
            if (catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) is PdfReference)
            {
                PdfReference reference = catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfReference;
                PdfDictionary referenced = reference.nan() as PdfDictionary;
                if (referenced != null && referenced.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13)))
                {
                    this.IsModified = true;
                }
            }
            else if (catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfDictionary;
                if (entry.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13))
                    || entry.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13)))
                {
                    this.IsModified = true;
                }
            }
        }
        if (this.IsModified || !catalog.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13)))
        {
            return;
        }
        if (catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) is PdfReference)
        {
            PdfReference reference = catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfReference;
            PdfDictionary referenced = reference.nan() as PdfDictionary;
            if (referenced != null
                && (referenced.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13))
                    || referenced.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13))))
            {
                this.IsModified = true;
            }
        }
        else if (catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfDictionary;
            if (entry.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13))
                || entry.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13)))
            {
                this.IsModified = true;
            }
        }
    }

    /// <summary>
    /// Finds the information dictionary in the trailer. A direct dictionary is wrapped in a new
    /// reference, resolved and registered through bwx().bvl. For encrypted documents with catalog
    /// XMP metadata, the dictionary's entries are updated from the metadata. The result is then
    /// wrapped and linked as documentInformation.
    /// </summary>
    private void LoadDocumentInformation()
    {
        PdfDictionary info = null;
        PdfObject infoEntry = this.CrossTable.bwy().bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = PdfObjectResolver.bww(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                info = PdfObjectResolver.bww(reference) as PdfDictionary;
                this.CrossTable.bwx().bvl(info);
            }
        }

        // Each of the six updates replaces an existing entry only when the matching XMP value is
        // non-empty and differs from it. The values come from PDFSchema, two from DublinCoreSchema
        // and three from BasicSchema, two of which are dates formatted with a format string.
        if (info != null && this.encrypted && this.Catalog.ktv() != null)
        {
            XmpMetadata metadata = this.Catalog.ktv();

            if (info.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.abuo() != string.Empty
                && metadata.PDFSchema.abuo() != (info.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfString).abwf())
            {
                info.bsl(LanvoDex.Annotations.Pdf3DActivation.b("", 13), new PdfString(metadata.PDFSchema.abuo()));
            }
            if (info.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13))
                && metadata.DublinCoreSchema.abvj().lxb() != null
                && metadata.DublinCoreSchema.abvj().lxb()[0] != string.Empty
                && metadata.DublinCoreSchema.abvj().lxb()[0] != (info.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfString).abwf())
            {
                info.bsl(LanvoDex.Annotations.Pdf3DActivation.b("", 13), new PdfString(metadata.DublinCoreSchema.abvj().lxb()[0]));
            }
            if (info.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.abvr().lwv() != string.Empty
                && metadata.DublinCoreSchema.abvr().lwv() != (info.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfString).abwf())
            {
                info.bsl(LanvoDex.Annotations.Pdf3DActivation.b("", 13), new PdfString(metadata.DublinCoreSchema.abvr().lwv()));
            }
            if (info.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.qtd() != string.Empty
                && metadata.BasicSchema.qtd() != (info.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfString).abwf())
            {
                info.bsl(LanvoDex.Annotations.Pdf3DActivation.b("", 13), new PdfString(metadata.BasicSchema.qtd()));
            }
            if (info.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.qtb().ToString() != string.Empty
                && metadata.BasicSchema.qtb().ToString() != (info.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfString).abwf())
            {
                DateTime created = metadata.BasicSchema.qtb();
                info.bsl(LanvoDex.Annotations.Pdf3DActivation.b("", 13), new PdfString(created.ToString(LanvoDex.Annotations.Pdf3DActivation.b("", 13))));
            }
            if (info.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 13))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.qtf().ToString() != string.Empty
                && metadata.BasicSchema.qtf().ToString() != (info.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 13)) as PdfString).abwf())
            {
                DateTime modifiedDate = metadata.BasicSchema.qtf();
                info.bsl(LanvoDex.Annotations.Pdf3DActivation.b("", 13), new PdfString(modifiedDate.ToString(LanvoDex.Annotations.Pdf3DActivation.b("", 13))));
            }
        }

        if (info != null)
        {
            this.documentInformation = new PdfDocumentInformation(info, this.Catalog);
            PdfObjects.bvk((PdfObject)info, ((IPdfWrapper)this.documentInformation).__n6b86b273ff34fce19d6b804e());
        }
    }

    /// <summary>
    /// Returns false without touching the password when there is no encryption dictionary.
    /// Otherwise the trailer must have an identifier array, whose first element is used. An
    /// optional boolean and the dictionary itself configure a PdfEncryptor, and a password check
    /// with that identifier must succeed or PdfDocumentException is thrown. The encryptor is then
    /// installed in a new PdfSecurity through sl and handed to the cross table through bwp.
    /// </summary>
    private bool ReadEncryption()
    {
        PdfDictionary trailer = CrossTable.bwy();
        PdfDictionary encryptDictionary = CrossTable.bxb();
        if (encryptDictionary == null)
        {
            return false;
        }
        if (this.password == null)
        {
            this.password = string.Empty;
        }
        PdfObject idEntry = trailer.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 4));
        if (idEntry == null)
        {
            throw new PdfDocumentException(LanvoDex.Annotations.Pdf3DActivation.b("", 4));
        }
        PdfArray ids = idEntry as PdfArray;
        PdfString firstId = ids.krp(0) as PdfString;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 4)))
        {
            encryptor.bpm((encryptDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 4)) as PdfBoolean).rqj());
        }
        encryptor.bpm(encryptDictionary);
        if (!encryptor.bpm(this.password, firstId))
        {
            throw new PdfDocumentException(LanvoDex.Annotations.Pdf3DActivation.b("", 4));
        }
        // SetLoaded(false) is called on the encryption dictionary once the encryptor is configured
        // from it.
        encryptDictionary.SetLoaded(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        this.sl(security);
        CrossTable.bwp(encryptor);
        return true;
    }

    /// <summary>
    /// Resolves the form dictionary from the catalog. A dictionary without a field array is treated
    /// as having an empty one, and in that case the catalog entry is resolved again. The result is
    /// null when the catalog has no such entry.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfInfoWriter catalog = this.Catalog;
        PdfDictionary formDictionary = PdfObjectResolver.bww(catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 0))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (formDictionary != null && formDictionary.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 0)))
        {
            fields = formDictionary.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 0)) as PdfArray;
        }
        if (catalog.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 0)) && fields.krq() == 0)
        {
            formDictionary = PdfObjectResolver.bww(catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 0))) as PdfDictionary;
        }
        return formDictionary;
    }

    /// <summary>
    /// Resolves the names entry of the catalog and returns null when it is missing or not a
    /// dictionary.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfInfoWriter catalog = this.Catalog;
        PdfDictionary names = PdfObjectResolver.bww(catalog.bsm(LanvoDex.Annotations.Pdf3DActivation.b("", 11))) as PdfDictionary;
        return names;
    }

    /// <summary>
    /// Writes the document, then the page labels when page numbers were set, then the cross table
    /// through bxc. The labels must go into the catalog before the cross table is written. A new
    /// PdfCrossRefWriter for this writer is then installed through sl.
    /// </summary>
    private void WriteDocument(PdfWriter2 writer)
    {
        writer.__n4e07408562bedb8b60ce05c1(this);
        if (this.pageNumbersChanged)
        {
            this.WritePageTree();
        }
        CrossTable.bxc(writer);
        PdfCrossRefWriter crossRefWriter = new PdfCrossRefWriter(writer);
        this.sl(crossRefWriter);
    }

    /// <summary>
    /// Copies the whole loaded stream into the writer from position 0. An incremental update can
    /// then be appended after an unchanged copy of the original file.
    /// </summary>
    private void CopyOriginal(PdfWriter2 writer)
    {
        var length = this.documentStream.Length;
        byte[] data = new byte[length];
        this.documentStream.Position = 0;
        this.documentStream.Read(data, 0, (int)length);
        writer.krz(data);
    }

    /// <summary>
    /// Reads the whole source from position 0 and drops trailing zero bytes. For example, a 10-byte
    /// input ending in 0x0A, 0, 0 stops at index 7 and keeps 8 bytes. An empty input, or one made
    /// only of zeros, gives an empty stream. The source must be seekable and report Length.
    /// </summary>
    private Stream TrimTrailingZeros(Stream source)
    {
        byte[] data = new byte[source.Length];

        source.Position = 0;
        source.Read(data, 0, data.Length);

        int last = data.Length - 1;

        while (last >= 0)
        {
            if (data[last] != 0)
            {
                break;
            }
            last--;
        }

        byte[] trimmed = new byte[last + 1];

        Array.Copy(data, trimmed, last + 1);

        // The returned stream's Position is left at its end after Write, and readers that need the
        // start must seek there.
        MemoryStream result = new MemoryStream();

        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
