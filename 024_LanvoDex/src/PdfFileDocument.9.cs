/*
 * Loads a PDF from a path, a byte array or a stream into a trimmed in-memory copy, then builds the
 * cross-reference table, security state, catalog, version and tagged flag from that copy. Every
 * constructor passes its input through an EncodeWorker overload and ends in Init, which fills
 * these in a fixed order. The form, bookmarks, attachments and conformance level are built lazily
 * from the catalog and cached in fields. Saving either appends a new section after the original
 * bytes or rewrites the whole file through a temporary cross table. The signature methods read
 * signed byte ranges back out of sourceStream, and Dispose releases page renderers and both
 * streams.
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

/// <summary>
/// represent PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Passed by ref into Security.Initialize inside Init, so it must be assigned before Init runs.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// The in-memory copy made by EncodeWorker(Stream). Version parsing, signature checks,
    /// incremental saves and SaveToFile all read it.
    /// </summary>
    private Stream sourceStream;
    /// <summary>
    /// Result of Security.Initialize. Save and SaveToFile compare it with Security.Enabled to
    /// decide whether an incremental append is allowed.
    /// </summary>
    private bool isEncrypted;
    private PdfFormWidget form;
    /// <summary>
    /// Makes the annotation scan in the Form getter run at most once when the catalog has no form
    /// dictionary.
    /// </summary>
    private bool fieldsLoaded;
    private PdfBookmarkCollection bookmarks;
    private bool isOpened;
    private bool isDisposed;
    /// <summary>
    /// Target of the full rewrite in SaveToFile. Dispose closes it and sets it to null.
    /// </summary>
    private MemoryStream outputStream = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string password;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumberCollection;
    /// <summary>
    /// Set by the PageNumbers setter. While true, WriteDocument rebuilds the page label tree before
    /// each write.
    /// </summary>
    private bool hasPageLabels;
    private bool isModified;
    private string filePath;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Set only on the incremental branch of Save.
    /// </summary>
    private bool isSaved;
    private bool isTagged;
    private PdfSecurityHandler securityHandler;

    #region Constructors

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="path">the name of a file</param>
    public PdfFileDocument(string path) : this(EncodeWorker(path), true)
    {
        // Set after the chained constructor returns, so Dispose also closes sourceStream. filePath
        // is the only thing that lets SaveToFile write back to disk.
        isOpened = true;
        filePath = path;
    }

    /// <summary>
    /// Class constructor with password.
    /// </summary>
    /// <param name="path">the name of a file</param>
    /// <param name="password">the password of a file</param>
    public PdfFileDocument(string path, string password) : this(EncodeWorker(path), password)
    {
        // These run after the chained Stream/password constructor has already called Init with the
        // password.
        isOpened = true;
        Password = password;
        filePath = path;
    }

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="byteArray">a byte array with the pdf data</param>
    public PdfFileDocument(byte[] byteArray) : this(EncodeWorker(byteArray), true)
    {
        // Without this flag Dispose would leave sourceStream open.
        isOpened = true;
    }

    /// <summary>
    /// Chains to the public Stream/password constructor, which copies the MemoryStream again and
    /// sets openPassword before Init.
    /// </summary>
    public PdfFileDocument(byte[] byteArray, string password) : this(EncodeWorker(byteArray), password)
    {
        Password = password;
        isOpened = true;
    }

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="stream">a stream containing the data</param>
    /// <param name="closeStream">if true the stream won't be useful anymore</param>
    internal PdfFileDocument(Stream stream, bool closeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        // The copy is independent of the caller's stream, so the original can be disposed right
        // away. The path and byte-array constructors that take no password pass true here, which
        // releases the FileStream opened by EncodeWorker(path).
        Stream newStream = EncodeWorker(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        Init(newStream);
    }

    /// <summary>
    /// Class constructor with password.
    /// </summary>
    /// <param name="stream">a stream containing the data</param>
    /// <param name="password">the password of a file</param>
    /// <param name="closeStream">if true the stream won't be useful anymore</param>
    internal PdfFileDocument(Stream stream, string password, bool closeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        Stream newStream = EncodeWorker(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        // Must be set before Init, because Init hands this field by ref to Security.Initialize.
        openPassword = password;
        Init(newStream);
    }

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="stream">a stream containing the data</param>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream newStream = EncodeWorker(stream);
        Init(newStream);
        // Marks the copy as owned, so Dispose will close it.
        isOpened = true;
    }

    /// <summary>
    /// Class constructor with password.
    /// </summary>
    /// <param name="stream">a stream containing the data</param>
    /// <param name="password">the password of a file</param>
    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        // Assigned before Init for the same reason as in the internal password constructor. Unlike
        // the public Stream constructor, this one leaves isOpened false.
        openPassword = password;
        Stream newStream = EncodeWorker(stream);
        Init(newStream);
    }

    #endregion

    #region Properties

    internal bool IsModified
    {
        get { return isModified; }
        set { isModified = value; }
    }

    public override PdfPageNumber PageNumbers
    {
        get { return pageNumber; }
        // Each assignment appends to pageNumberCollection rather than replacing it.
        // BuildPageLabelTree later reads the entries by index, one per child of the page-tree
        // root.
        set
        {
            if (pageNumberCollection == null)
            {
                pageNumberCollection = new PdfPageNumberCollection();
            }
            hasPageLabels = true;
            pageNumberCollection.Add(value);
        }
    }

    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    /// <summary>
    /// Gets the attachments of the document.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built once. When the catalog has no names dictionary, an empty collection is created
            // and registered; otherwise the existing embedded-files dictionary is wrapped and
            // attached to the catalog.
            if (attachments == null)
            {
                PdfDictionary embeddedFiles = GetNamesDictionary();
                if (embeddedFiles == null)
                {
                    CreateAttachmentCollection();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                    Catalog.Attach(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Gets or sets the color space.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale count as valid. Any other stored value, such as an
            // unset enum value, reads back as RGB.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            // The setter applies the same rule, so an unsupported value is stored as RGB rather
            // than rejected.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
            }
            else
            {
                colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public bool IsTagged
    {
        get { return isTagged; }
        set { isTagged = value; }
    }

    /// <summary>
    /// Form
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // The cached form is returned as is, so the appearance flag below is applied only on
            // the first successful build.
            if (form != null)
            {
                return form;
            }
            // GetPageTree returns the catalog dictionary used as the form source, or null when
            // neither candidate entry resolves to a dictionary.
            PdfDictionary formDictionary = GetPageTree();
            if (formDictionary != null)
            {
                form = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.Attach(form);
            }
            else if (IsTagged)
            {
                form = new PdfFormWidget(CrossTable);
                Catalog.SetProperty(PdfNamedAction.b("", 4), new PdfReference(form));
                Catalog.Attach(form);
            }
            // Last resort: build the form from page annotations. fieldsLoaded stops a document
            // without fields from rescanning every page on every call.
            if (form == null && !fieldsLoaded)
            {
                fieldsLoaded = true;
                LoadFieldsFromAnnotations();
            }
            if (formDictionary != null && form != null)
            {
                // Copies a boolean entry of the form dictionary into SetNeedAppearances. A missing
                // entry or one of another type gives false.
                if (formDictionary.ContainsKey(PdfNamedAction.b("", 4)) && formDictionary.GetValue(PdfNamedAction.b("", 4)) is PdfBoolean)
                {
                    form.SetNeedAppearances(((PdfBoolean)formDictionary.GetValue(PdfNamedAction.b("", 4))).GetValue());
                }
                else
                {
                    form.SetNeedAppearances(false);
                }
            }
            return form;
        }
    }

    /// <summary>
    /// Bookmarks of the document.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // When the catalog has an outline entry, it is wrapped and its tree is built once.
            // Otherwise CreateBookmarks creates and registers an empty collection.
            if (Catalog.ContainsKey(PdfNamedAction.b("", 10)) && bookmarks == null)
            {
                PdfDictionary outlines = PdfCrossTable.DereferenceObject(Catalog.GetValue(PdfNamedAction.b("", 10))) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.BookmarkBuild();
                return bookmarks;
            }
            if (bookmarks == null)
            {
                bookmarks = CreateBookmarks();
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// PDF/A + PDF/X conformance level.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Only a level other than None is cached. A document that resolves to None is scanned
            // again on every get.
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            // The entry may be stored directly or as an indirect reference. Array items are
            // resolved the same way below, and items that are not dictionaries are skipped.
            IPdfPrimitive intentsEntry = Catalog.GetValue(PdfNamedAction.b("", 17));
            if (intentsEntry is PdfReference)
            {
                intentsEntry = ((PdfReference)intentsEntry).GetObject();
            }
            PdfArray intents = intentsEntry as PdfArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.GetCount(); i++)
                {
                    PdfDictionary intent = intents.GetItem(i) as PdfDictionary;
                    if (intent == null && intents.GetItem(i) is PdfReference)
                    {
                        intent = ((PdfReference)intents.GetItem(i)).GetObject() as PdfDictionary;
                    }
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.GetValue(PdfNamedAction.b("", 17)) as PdfName;
                    // The first intent that matches stops the loop, so its subtype wins over later
                    // entries.
                    if (subtype.GetName() == PdfNamedAction.b("", 17))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second match also needs a text entry in the document information
                    // dictionary before it yields the PDF/X level.
                    if (subtype.GetName() == PdfNamedAction.b("", 17)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 17)))
                    {
                        FontNameChecker conformance = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 17)) as FontNameChecker;
                        if (conformance.GetText() == PdfNamedAction.b("", 17))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The XMP metadata decides whenever the catalog has no intents array, and it also
            // confirms an A1B result from the intents. If no XMP node matches, the level drops
            // back to None even when the intents suggested A1B.
            if (intents == null | conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string conformanceName = PdfNamedAction.b("", 17);
                string partName = PdfNamedAction.b("", 17);
                XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Walks two levels, description nodes and then their children. Conformance and
                // part are accepted either as attributes of a node or as its child elements; the
                // attribute form is checked first.
                foreach (XmlNode description in xmpMeta.ChildNodes)
                {
                    foreach (XmlNode node in description.ChildNodes)
                    {
                        XmlAttribute conformance = node.Attributes[conformanceName];
                        XmlAttribute part = node.Attributes[partName];
                        if (conformance != null && part != null
                            && conformance.Value == PdfNamedAction.b("", 17)
                            && part.Value == PdfNamedAction.b("", 17))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        // Nodes whose inner XML lacks the marker text cannot match the element
                        // form, so they are skipped.
                        if (!node.InnerXml.Contains(PdfNamedAction.b("", 17)))
                        {
                            continue;
                        }
                        if (node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 17)
                            && node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 17))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 17)
                            && node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 17))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1A;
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
                    conformanceLevel = PdfConformanceLevel.None;
                }
            }
            return conformanceLevel;
        }
        set
        {
            // A value other than None set here is returned by the getter without any scan.
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    #endregion

    internal PdfSecurityHandler GetSecurityHandler()
    {
        // One handler is created lazily and reused for the lifetime of the document.
        if (securityHandler == null)
        {
            securityHandler = new PdfSecurityHandler(this);
        }
        return securityHandler;
    }

    private void LoadFieldsFromAnnotations()
    {
        // This widget only serves as a factory for CreateField. Recognised fields are moved into
        // the real form, which is created on the first match.
        PdfFormWidget widget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // The static flag turns off annotation-based field loading for every document, so the Form
        // getter can return null.
        if (PdfPageBase.SkipFieldLoading)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            // Only PdfPageWidget pages expose TerminalAnnotation, so pages of any other type
            // contribute no fields.
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = widget.FieldsWidget.CreateField(annotation);
                if (field == null)
                {
                    continue;
                }
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.Attach(form);
                }
                // The annotation dictionary and its field are appended together, keeping
                // TerminalFields and FieldsWidget in the same order.
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.Add(field);
            }
        }
    }

    /// <summary>
    /// A static method that creates a System.IO.Stream that contains the specified file.
    /// </summary>
    /// <param name="path">a path of the file for that we want to get the stream.</param>
    /// <returns>a stream which have read access to the desired file</returns>
    private static Stream EncodeWorker(string path)
    {
        // A null path throws ArgumentNullException. A path that does not exist throws
        // ArgumentException before any open is attempted.
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
        }
        FileInfo fInfo = new FileInfo(path);

        // Check is file read only
        bool isFileReadOnly = (fInfo.Attributes & FileAttributes.ReadOnly) != 0;
        // A read-only file is opened with OpenRead. Any other file is first opened for shared
        // reading, and if that throws IOException the open is retried with OpenRead.
        if (isFileReadOnly)
        {
            return fInfo.OpenRead();
        }
        try
        {
            return fInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return fInfo.OpenRead();
        }
    }

    /// <summary>
    /// A static method that creates a System.IO.Stream from an array of bytes.
    /// </summary>
    /// <param name="array">an array of bytes with a desired document</param>
    /// <returns>a stream with read access for a desired array of bytes</returns>
    private static Stream EncodeWorker(byte[] array)
    {
        // MemoryStream over the array is later copied again by EncodeWorker(Stream) inside the
        // chained constructor.
        if (array == null)
        {
            throw new ArgumentNullException("stream");
        }
        return new MemoryStream(array);
    }

    /// <summary>
    /// Copies the stream into memory without its trailing zero bytes.
    /// </summary>
    private Stream EncodeWorker(Stream stream)
    {
        // The input must report Length and allow setting Position. The whole stream is read from
        // offset 0, whatever its current position.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        // Drops trailing zero bytes. For example, 1000 bytes whose last three are zero give last =
        // 996 and a 997-byte copy. The signature coverage check compares against this trimmed
        // length.
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        // The returned stream is writable and seekable, which Init and SaveToFile require, and its
        // position is left at the end after Write.
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }

    /// <summary>
    /// save the document
    /// </summary>
    public void SaveToFile()
    {
        // The source copy must be writable. It always is when it came from EncodeWorker(Stream).
        sourceStream.Position = 0L;
        if (!sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 10));
        }
        using (PdfWriter writer = new PdfWriter(sourceStream))
        {
            // The incremental branch needs all of these: the security setting unchanged from load,
            // no encryptor that is already encrypting, and incremental update enabled. The new
            // data then goes straight into sourceStream.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsEncrypted)
                && FileStructure.IncrementalUpdate
                && sourceStream.CanWrite)
            {
                writer.SetPosition(0L);
                Save(sourceStream);
                return;
            }
            // Otherwise the full rewrite goes to outputStream. Documents built from bytes or a
            // stream have no filePath, so the method ends here for them.
            Save(outputStream);
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            // FileMode.Open requires the file to still exist at filePath.
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                // Cache the file data to a byte array
                int length = (int)sourceStream.Length;
                sourceStream.Position = 0L;
                byte[] cachedData = new byte[length];
                sourceStream.Read(cachedData, 0, length);
                // Write the file data from the byte array to disk
                fileStream.Write(cachedData, 0, length);
                fileStream.Flush();
            }
        }
    }

    public void EnsureFormWidget()
    {
        // Creates an empty form only when none is cached, references it from the catalog and
        // attaches it. AddFields and GetForm call this.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 17), new PdfReference(form));
            Catalog.Attach(form);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        // Lookup order: a name check, a check that the form has fields, a search for the named
        // field, then the signature dictionary, direct or indirect. A field without a signature
        // dictionary returns false rather than throwing.
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 1));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        // The ApplicationException thrown for a form with no fields is outside the try, so it
        // reaches the caller unchanged.
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 1));
        }
        PdfSignatureFieldWidget field = FindSignatureWidget(formWidget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 1), signatureName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.GetValue(PdfNamedAction.b("", 1)) is PdfReference)
            {
                signature = ((PdfReference)fieldDictionary.GetValue(PdfNamedAction.b("", 1))).GetObject() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.GetValue(PdfNamedAction.b("", 1)) as PdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            PdfArray byteRange = signature.GetValue(PdfNamedAction.b("", 1)) as PdfArray;
            // Only the bytes named by the byte range are hashed, and GetSignedBytes checks every
            // range against the source length first.
            byte[] signedData = GetSignedBytes(byteRange);
            bool isValid = SignatureVerifier.Create(signature).Verify(signedData);
            if (isValid)
            {
                int coveredLength = 0;
                // The last offset/length pair must end exactly at the end of the loaded file. For
                // example, [0 840 960 240] ends at 960 + 240 = 1200, so the source must be 1200
                // bytes long; any bytes appended after the signed revision make the result false.
                if (byteRange.GetCount() >= 2)
                {
                    int offset = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
                    int length = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                    coveredLength = offset + length;
                }
                if (sourceStream.Length != coveredLength)
                {
                    isValid = false;
                }
            }
            return isValid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 1), signatureName));
        }
    }

    internal bool IsSignatureInvalid(string signatureName)
    {
        // Negates VerifySignature, so its exceptions propagate unchanged.
        return !VerifySignature(signatureName);
    }

    private PdfSignatureFieldWidget FindSignatureWidget(PdfFormWidget formWidget, string signatureName)
    {
        // Non-signature fields are skipped. The first field in FieldsWidget order that matches the
        // name, either through its Signature object or through a text entry in its dictionary, is
        // returned.
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (dictionary != null
                && dictionary.GetValue(PdfNamedAction.b("", 13)) != null
                && (dictionary.GetValue(PdfNamedAction.b("", 13)) as FontNameChecker).GetText() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    internal bool HasSignatures()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        // Throws ApplicationException when the form has no fields instead of returning false.
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 14));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 14)))
            {
                continue;
            }
            // Checks each kid dictionary of a signature field. The first kid whose text entry
            // equals the expected value makes the method return true at once.
            PdfArray kids = PdfCrossTable.DereferenceObject(fieldDictionary.GetValue(PdfNamedAction.b("", 14))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.b("", 14))
                    && (PdfCrossTable.DereferenceObject(kid.GetValue(PdfNamedAction.b("", 14))) as FontNameChecker).GetText() == PdfNamedAction.b("", 14))
                {
                    return true;
                }
            }
        }
        // If no kid matched, the result depends only on whether the catalog's form dictionary
        // contains a particular entry.
        PdfDictionary acroForm = PdfCrossTable.DereferenceObject(Catalog.GetValue(PdfNamedAction.b("", 14))) as PdfDictionary;
        if (acroForm == null || !acroForm.ContainsKey(PdfNamedAction.b("", 14)))
        {
            return false;
        }
        return true;
    }

    internal void RemoveSignatureWidgets()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 2));
        }
        // Uses the same kid test as HasSignatures, but a match removes the whole field from
        // FieldsWidget instead of returning.
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 2)))
            {
                continue;
            }
            PdfArray kids = PdfCrossTable.DereferenceObject(fieldDictionary.GetValue(PdfNamedAction.b("", 2))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.b("", 2))
                    && (PdfCrossTable.DereferenceObject(kid.GetValue(PdfNamedAction.b("", 2))) as FontNameChecker).GetText() == PdfNamedAction.b("", 2))
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }
        // After the fields are scanned, the matching entry is also removed from the catalog's form
        // dictionary.
        PdfDictionary acroForm = PdfCrossTable.DereferenceObject(Catalog.GetValue(PdfNamedAction.b("", 2))) as PdfDictionary;
        if (acroForm.ContainsKey(PdfNamedAction.b("", 2)))
        {
            acroForm.Remove(PdfNamedAction.b("", 2));
        }
    }

    internal byte[] GetSignatureContents(string signatureName)
    {
        // Returns null when no field matches. A field whose entry is missing or cannot be read as
        // bytes throws ArgumentException naming the signature.
        PdfDictionary signature = FindSignatureField(signatureName);
        if (signature == null)
        {
            return null;
        }
        try
        {
            return (signature.GetValue(PdfNamedAction.b("", 9)) as FontNameChecker).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 9), signatureName));
        }
    }

    internal PdfDictionary FindSignatureField(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            // An empty or null name throws before the form is touched.
            throw new ArgumentException(PdfNamedAction.b("", 6));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 6));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            // Fields without a dictionary or without the entry are skipped. The first field whose
            // entry text equals the name is returned, and its value is resolved when it is an
            // indirect reference.
            if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", 6)) == null)
            {
                continue;
            }
            if ((dictionary.GetValue(PdfNamedAction.b("", 6)) as FontNameChecker).GetText() != signatureName)
            {
                continue;
            }
            if (dictionary.GetValue(PdfNamedAction.b("", 6)) is PdfReference)
            {
                return ((PdfReference)dictionary.GetValue(PdfNamedAction.b("", 6))).GetObject() as PdfDictionary;
            }
            return dictionary.GetValue(PdfNamedAction.b("", 6)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Reads the bytes covered by the signature byte range.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        // An odd trailing element is ignored, because only whole pairs are counted.
        int pairs = byteRange.GetCount() / 2;
        long sourceLength = sourceStream.Length;
        long total = 0;
        for (int i = 0; i < pairs; i++)
        {
            int offset = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
            int length = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            // The first pass checks every pair before anything is allocated. Casting to long keeps
            // offset + length from overflowing int, so a range reaching past the source throws
            // instead of wrapping.
            if (offset < 0 || length < 0 || (long)offset + length > sourceLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            total += length;
        }
        // The summed length must fit both the source and an int-sized array.
        if (total > sourceLength || total > int.MaxValue)
        {
            throw new ArgumentOutOfRangeException("byteRange");
        }
        byte[] data = new byte[(int)total];
        int index = 0;
        // Copies the ranges back to back. With [0 840 960 240], 840 bytes come from offset 0 into
        // index 0, then 240 bytes from offset 960 into index 840, giving 1080 bytes.
        for (int i = 0; i < pairs; i++)
        {
            int offset = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
            int length = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            ReadAt(data, offset, index, length);
            index += length;
        }
        return data;
    }

    private int ReadAt(byte[] buffer, int sourceOffset, int bufferIndex, int count)
    {
        // Saves and restores the stream position so that other readers of sourceStream are not
        // moved by the signature check.
        long position = sourceStream.Position;
        sourceStream.Seek(sourceOffset, SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, bufferIndex, count);
        sourceStream.Seek(position, SeekOrigin.Begin);
        return read;
    }

    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        // Replaces any cached collection with a new empty one, creates the catalog names
        // dictionary and registers the collection there as embedded files.
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Create Bookmark
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces the cached bookmarks with a new empty collection and points the catalog's
        // outline entry at it.
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 13), new PdfReference(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// A public method that saves pdf document into stream in binary format.
    /// </summary>
    /// <param name="stream">a writable stream to save to</param>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // Metadata is refreshed before either branch, so both save paths write the updated
            // information.
            UpdateMetadata();
            // Besides the checks made in SaveToFile, an incremental save also needs the version
            // read from the file header to equal FileStructure.Version, so a version change forces
            // a full rewrite.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsEncrypted)
                && FileStructure.IncrementalUpdate
                && ReadFileVersion(false) == FileStructure.Version)
            {
                // The original bytes are written first, and WriteDocument then appends the changes
                // after them.
                CopySourceTo(writer);
                isSaved = true;
                WriteDocument(writer);
                return;
            }
            PdfCrossTable crossTable = CrossTable;
            // A full rewrite uses a new cross table over the same source stream and document, so
            // objects are written out afresh rather than appended.
            SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetDocument()));
            CrossTable.SetDocument(this);
            if (crossTable.Trailer != null)
            {
                // Only trailer entries whose lowercased name equals one specific value are carried
                // over into the new table's trailer.
                foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in crossTable.Trailer.GetItems())
                {
                    if (entry.Key != null && entry.Key.GetName().ToLower() == PdfNamedAction.b("", 5))
                    {
                        CrossTable.Trailer.GetItems().Add(entry.Key, entry.Value);
                    }
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // The original cross table is put back even if writing fails, so the loaded
                // document stays usable for later edits and saves.
                SetCrossTable(crossTable);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fieldsWithoutKids)
    {
        // Makes sure a form exists before any field is prepared. The count is cached because the
        // list is not changed inside the loop.
        if (fieldsWithoutKids.Count > 0 && Form == null)
        {
            EnsureFormWidget();
        }

        for (int i = 0, count = fieldsWithoutKids.Count; i < count; i++)
        {
            PdfField field = fieldsWithoutKids[i];
            Form.Fields.PrepareForNewPage(field, page);
        }
    }

    /// <summary>
    /// Clone page.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <param name="sourcePage">The source page.</param>
    /// <param name="firstListChildren">The first list children.</param>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase sourcePage, List<PdfArray> firstListChildren)
    {
        // Delegates to the page collection, which copies sourcePage into this document.
        return Pages.Add(document, sourcePage, firstListChildren);
    }

    /// <summary>
    /// Gets the form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        // The Form getter can return null, for example when there is no form dictionary, the
        // document is not tagged and no annotation gives a field. In that case an empty form is
        // created first, so this method never returns null from that path.
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureFormWidget();
        }
        return Form;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing,
    /// or resetting unmanaged resources.
    /// </summary>
    public override void Dispose3()
    {
        // The finalizer is suppressed because all cleanup has already run here.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Release the resource
    /// </summary>
    /// <param name="isDisposing">
    /// Indicate if there is need to dispose the managed resource
    /// </param>
    private void Dispose(bool isDisposing)
    {
        // Repeated calls return at once, so the streams are closed only once.
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;

        // Page renderers are disposed only on an explicit dispose and never from the finalizer,
        // where other managed objects may already have been finalized.
        if (isDisposing && Pages.Count > 0)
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

        // sourceStream is closed only by constructors that set isOpened. outputStream is closed in
        // every case.
        if (isOpened && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }

        if (outputStream != null)
        {
            outputStream.Close();
            outputStream = null;
        }

        sourceStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    ~PdfFileDocument()
    {
        // Passes false so the page renderers are skipped during finalization.
        Dispose(false);
    }

    /// <summary>
    /// Close the file.true to completely release all resources held by the
    /// underlying streams, FileStreams, and readers.
    /// </summary>
    /// <param name="closeStreams">True to completely close the underlying streams.</param>
    public override void Close(bool closeStreams)
    {
        // The sections are dropped before the base class closes the document.
        m_sections = null;
        base.Close(closeStreams);
        Dispose();
    }

    /// <summary>
    /// Clone the document
    /// </summary>
    public override object Clone()
    {
        // The copy is shallow. Both instances share sourceStream, the cross table, the catalog and
        // the cached form and bookmarks, so disposing either one closes the stream for both.
        return MemberwiseClone();
    }

    internal void BuildPageLabelTree()
    {
        // Reuses the catalog's label dictionary or creates one. Its number array is replaced each
        // time, so rebuilding does not add duplicate entries.
        PdfDictionary labels = Catalog.GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.b("", 14), labels);
        }
        PdfArray nums = new PdfArray();
        labels.SetValue(PdfNamedAction.b("", 14), nums);
        IPdfPrimitive pagesEntry = Catalog.GetValue(PdfNamedAction.b("", 14));
        PdfDictionary pages = CrossTable.ResolveObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.b("", 14)) as PdfArray;
        int pageIndex = 0;
        // For each child of the page-tree root, the array gets the index of its first page and
        // then its label. Children holding 3 and 2 pages give [0, label0, 3, label1]. A null
        // collection entry gets a default PdfPageNumber.
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = pageNumberCollection[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            nums.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.GetItem(i) as PdfReference;
            PdfDictionary kid = CrossTable.ResolveObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetValue(PdfNamedAction.b("", 14)) as PdfArray;
            // The running index grows by the size of the child's own kids array, not by one.
            pageIndex += kidPages.GetCount();
            nums.Add(((PdfElement)number).GetElement());
        }
    }

    private void Init(Stream stream)
    {
        // The source must be readable and seekable, because the cross table, the version reader
        // and the signature checks all seek in it.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
        }
        sourceStream = stream;
        PdfStructureHandler structureHandler = new PdfStructureHandler();
        SetStructureHandler(structureHandler);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream, this);
        if (!crossTable.GetXrefTable().IsValid)
        {
            // When the stored xref table is not valid, the file is parsed for object entries,
            // which are merged into the table before it is installed.
            PdfXrefParser parser = new PdfXrefParser(stream, crossTable.GetXrefTable());
            Dictionary<long, PdfXrefTable.PdfXrefEntry> entries = parser.Parse();
            crossTable.GetXrefTable().Merge(entries, crossTable);
        }
        // Catalog creation and the tagged-flag read both go through CrossTable, so it must be
        // installed before they run.
        SetCrossTable(crossTable);
        isEncrypted = Security.Initialize(ref openPassword);
        // The catalog is set before ReadVersion, because ReadFileVersion lets a catalog version
        // entry take precedence over the file header.
        SetCatalog(CreateCatalog());
        ReadVersion();
        ReadTaggedFlag();
        if (Catalog.ContainsKey(PdfNamedAction.b("", 16)))
        {
            IPdfPrimitive entry = Catalog.GetValue(PdfNamedAction.b("", 16));
            if (entry is PdfBoolean && ((PdfBoolean)entry).GetValue())
            {
                OnCatalogFlagSet();
            }
        }
    }

    private void OnCatalogFlagSet()
    {
    }

    private void ReadTaggedFlag()
    {
        // Copies the boolean from the catalog's mark-info dictionary into FileStructure.TaggedPdf.
        // If the entry is absent, the setting is left unchanged.
        PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 14)))
        {
            PdfBoolean marked = markInfo.GetValue(PdfNamedAction.b("", 14)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void ReadVersion()
    {
        // LoadFile is true only while the version is read at load time. The true argument also
        // lets this read disable incremental updates.
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadFileVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion ReadFileVersion(bool updateStructure)
    {
        // Version 1.5 is the result when the header does not start with the expected prefix, when
        // no second token follows, or when the token matches no branch.
        PdfVersion version = PdfVersion.Version1_5;
        PdfTokenReader reader = new PdfTokenReader(sourceStream);
        reader.SetPosition(0L);
        string header = reader.ReadToken();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 14)))
        {
            IPdfPrimitive entry = Catalog.GetValue(PdfNamedAction.b("", 14));
            if (entry is PdfReference)
            {
                entry = ((PdfReference)entry).GetObject();
            }
            catalogVersion = string.Concat(PdfNamedAction.b("", 14), (entry as PdfName).GetName());
        }
        if (!header.StartsWith(PdfNamedAction.b("", 14)))
        {
            return version;
        }
        header = reader.ReadToken();
        if (header == null)
        {
            return version;
        }
        // When the catalog gives a version that compares higher than the header token, the catalog
        // value is used instead.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_2;
            // Only the load-time read turns off incremental updates for this version. The check in
            // Save passes false and leaves the structure alone.
            if (updateStructure)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetCatalogDictionary());
        // Replaces the raw catalog dictionary in PdfObjects with the wrapper, and then checks for
        // signs of later modification.
        PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
        DetectModifications(catalog);
        return catalog;
    }

    private void DetectModifications(PdfDictionary catalog)
    {
        // The entry may be an indirect reference or a direct dictionary. Either form sets
        // IsModified when it contains the tested keys.
        if (catalog.ContainsKey(PdfNamedAction.b("", 16)))
        {
            if (catalog.GetValue(PdfNamedAction.b("", 16)) is PdfReference)
            {
                PdfReference reference = catalog.GetValue(PdfNamedAction.b("", 16)) as PdfReference;
                PdfDictionary entry = reference.GetObject() as PdfDictionary;
                if (entry != null && entry.ContainsKey(PdfNamedAction.b("", 16)))
                {
                    IsModified = true;
                }
            }
            else if (catalog.GetValue(PdfNamedAction.b("", 16)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.GetValue(PdfNamedAction.b("", 16)) as PdfDictionary;
                if (entry.ContainsKey(PdfNamedAction.b("", 16)) || entry.ContainsKey(PdfNamedAction.b("", 16)))
                {
                    IsModified = true;
                }
            }
        }
        // The second entry is checked only if the first did not already mark the document as
        // modified.
        if (IsModified || !catalog.ContainsKey(PdfNamedAction.b("", 16)))
        {
            return;
        }
        if (catalog.GetValue(PdfNamedAction.b("", 16)) is PdfReference)
        {
            PdfReference reference = catalog.GetValue(PdfNamedAction.b("", 16)) as PdfReference;
            PdfDictionary entry = reference.GetObject() as PdfDictionary;
            if (entry != null && (entry.ContainsKey(PdfNamedAction.b("", 16)) || entry.ContainsKey(PdfNamedAction.b("", 16))))
            {
                IsModified = true;
            }
        }
        else if (catalog.GetValue(PdfNamedAction.b("", 16)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.GetValue(PdfNamedAction.b("", 16)) as PdfDictionary;
            if (entry.ContainsKey(PdfNamedAction.b("", 16)) || entry.ContainsKey(PdfNamedAction.b("", 16)))
            {
                IsModified = true;
            }
        }
    }

    internal PdfDictionary GetPageTree()
    {
        PdfCatalog catalog = Catalog;
        // Prefers the first catalog dictionary when it holds a non-empty array. A missing
        // dictionary, a missing array or an empty array falls back to a second catalog entry,
        // which is still null when that entry is absent.
        PdfDictionary dictionary = PdfCrossTable.DereferenceObject(catalog.GetValue(PdfNamedAction.b("", 14))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 14)))
        {
            fields = dictionary.GetValue(PdfNamedAction.b("", 14)) as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.b("", 14)) && fields.GetCount() == 0)
        {
            dictionary = PdfCrossTable.DereferenceObject(catalog.GetValue(PdfNamedAction.b("", 14))) as PdfDictionary;
        }
        return dictionary;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Null when the entry is absent or does not resolve to a dictionary, which leads the
        // Attachments getter to create a new collection.
        return PdfCrossTable.DereferenceObject(catalog.GetValue(PdfNamedAction.b("", 2))) as PdfDictionary;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        // Labels are built before CrossTable.Save so that the new number array is part of what
        // gets written.
        if (hasPageLabels)
        {
            BuildPageLabelTree();
        }
        CrossTable.Save(writer);
        // The xref writer is created and stored after the cross table has been saved.
        PdfXrefWriter xrefWriter = new PdfXrefWriter(writer);
        SetXrefWriter(xrefWriter);
    }

    private void CopySourceTo(PdfWriter writer)
    {
        // Writes the whole loaded file into the writer first, so the incremental section that
        // follows lands after the original bytes.
        long length = sourceStream.Length;
        byte[] data = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(data, 0, (int)length);
        writer.Write(data);
    }
}
