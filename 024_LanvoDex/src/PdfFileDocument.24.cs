/*
 * Loads an existing PDF from a file path, byte array or stream into a private in-memory copy, then
 * builds the object resolver, security, catalog, document information, version and tagged flag in
 * that fixed order. Attachments, Form, Bookmarks and DocumentInformation are built on first access
 * from catalog or trailer entries and cached in fields; Attachments and Bookmarks, and Form when
 * allowed, create new empty structures when no entry exists. The signature helpers find signature
 * fields in the form, read the bytes their byte ranges cover from the loaded copy, and check them.
 * Save either writes the original bytes followed by the updated document or rewrites everything
 * through a temporary resolver, and Dispose releases page renderers and the stream.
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

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Holds only RGB, CMYK or GrayScale; the ColorSpace setter replaces any other value with RGB.
    /// </summary>
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string password;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter and read by WriteDocument, which rebuilds the page label array
    /// only when this is true.
    /// </summary>
    private bool pageNumbersChanged;
    private bool catalogFeatureDetected;
    private string filePath;
    private PdfConformanceLevel conformance;
    /// <summary>
    /// Set to true when Save takes the incremental branch.
    /// </summary>
    private bool savedIncrementally;
    /// <summary>
    /// Lets the Form getter create a new empty form when the catalog yields no AcroForm dictionary.
    /// </summary>
    private bool allowCreateForm;
    private FormsHelper formsHelper;
    /// <summary>
    /// Passed with the first trailer ID to the encryptor in InitializeSecurity; a null value is
    /// turned into an empty string there.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// The in-memory copy made by CopyStream. Every later read, signature check and SaveChanges
    /// works on this copy, never on the caller's stream.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Result of InitializeSecurity. Save and SaveChanges compare it with Security.Enabled when
    /// deciding whether an incremental save is possible.
    /// </summary>
    private bool isEncrypted;
    private PdfFormWidget form;
    /// <summary>
    /// Makes the field scan in CollectFormFields run at most once per document.
    /// </summary>
    private bool formFieldsCollected;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, ReleaseResources closes and disposes the internal stream.
    /// </summary>
    private bool closeStream;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Receives the full, non-incremental output of SaveChanges.
    /// </summary>
    private MemoryStream saveBuffer = new MemoryStream();

    internal bool CatalogFeatureDetected
    {
        get { return catalogFeatureDetected; }
        set { catalogFeatureDetected = value; }
    }

    /// <summary>
    /// The getter returns the pageNumber field. Each set appends the value to pageNumbers and marks
    /// the labels for rewriting on the next save, so several assignments build a list.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        set
        {
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    /// <summary>
    /// Built once. Without a names dictionary, CreateAttachments makes an empty collection and
    /// attaches it to the catalog. Otherwise the existing dictionary is wrapped and the collection
    /// is handed to Catalog.aksl.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary names = GetNamesDictionary();
                if (names == null)
                {
                    CreateAttachments();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.aksl(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// The getter checks the value again, so it returns RGB for anything other than the three
    /// supported spaces.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
                return colorSpace;
            return PdfColorSpace.RGB;
        }
        set
        {
            // Example: assigning any space other than RGB, CMYK or GrayScale stores RGB.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                colorSpace = value;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool AllowCreateForm
    {
        get { return allowCreateForm; }
        set { allowCreateForm = value; }
    }

    /// <summary>
    /// Resolved once and cached. An existing AcroForm dictionary is wrapped. Failing that, a new
    /// form is created if AllowCreateForm is set. Failing that, the pages are scanned once for
    /// field annotations, so the result can still be null.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form == null)
            {
                PdfDictionary acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    form = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.aksl(form);
                    // When PdfPageBase.cou is false, csn is called on every page widget of the
                    // document reached through form.CrossTable.aeei(). Pages of other types are
                    // skipped.
                    if (!PdfPageBase.cou)
                    {
                        for (int i = 0; i < (form.CrossTable.aeei() as PdfFileDocument).Pages.Count; i++)
                        {
                            PdfPageWidget page = (form.CrossTable.aeei() as PdfFileDocument).Pages[i] as PdfPageWidget;
                            if (page != null)
                                page.csn();
                        }
                    }
                }
                else if (AllowCreateForm)
                {
                    form = new PdfFormWidget(CrossTable);
                    // The new form is stored in the catalog by reference and registered with
                    // Catalog.aksl, as with a loaded form.
                    Catalog.jds(PdfNamedAction.b("", 12), new PdfReference((IPdfWrapper)form));
                    Catalog.aksl(form);
                }
                // Runs only when neither branch produced a form. Because formFieldsCollected is
                // set first, later reads that still find no form return null without scanning
                // again.
                if (form == null && !formFieldsCollected)
                {
                    formFieldsCollected = true;
                    CollectFormFields();
                }
            }
            return form;
        }
    }

    /// <summary>
    /// A scratch form is used only to ask FieldsWidget.atki whether an annotation yields a field.
    /// The real form is created and registered on the first match, so a document without field
    /// annotations keeps form null. Nothing is scanned when PdfPageBase.cou is true.
    /// </summary>
    private void CollectFormFields()
    {
        PdfFormWidget scratch = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.cou)
            return;
        for (int i = 0; i < Pages.Count; i++)
        {
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            if (page == null)
                continue;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = scratch.FieldsWidget.atki(annotation);
                if (field == null)
                    continue;
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.aksl(form);
                }
                // Each matching annotation is added to the terminal fields and its field to the
                // form's field list, in page and annotation order.
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.atki(field);
            }
        }
    }

    /// <summary>
    /// When the catalog has the outline entry, the collection is built from the resolved dictionary
    /// and aqvs is called on it. Otherwise CreateBookmarks is used, so reading this property on a
    /// document without outlines adds a new, empty entry to the catalog.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (Catalog.jdv(PdfNamedAction.b("", 9)) && bookmarks == null)
            {
                PdfDictionary outlines = ObjectResolver.aeej(Catalog.jdk(PdfNamedAction.b("", 9))) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.aqvs();
            }
            if (bookmarks == null)
                bookmarks = CreateBookmarks();
            return bookmarks;
        }
    }

    /// <summary>
    /// Created on first use and bound to this document for its lifetime.
    /// </summary>
    internal FormsHelper Forms
    {
        get
        {
            if (formsHelper == null)
                formsHelper = new FormsHelper(this);
            return formsHelper;
        }
    }

    /// <summary>
    /// Only a level other than None is cached. A document with no detected conformance is inspected
    /// again on every read, first through the output intents array and then through the XMP
    /// metadata.
    /// </summary>
    public override PdfConformanceLevel Conformance
    {
        get
        {
            if (conformance != PdfConformanceLevel.None)
                return conformance;

            PdfArray outputIntents = Catalog.jdk(PdfNamedAction.b("", 12)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.akrv(); i++)
                {
                    PdfDictionary intent = outputIntents.akru(i) as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName subtype = intent.jdk(PdfNamedAction.b("", 12)) as PdfName;
                    // The first intent whose subtype matches sets Pdf_A1B and ends the loop. Later
                    // intents are not examined.
                    if (subtype.aawm() == PdfNamedAction.b("", 12))
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second case also needs a matching string in the document information
                    // dictionary before Pdf_X1A2001 is chosen.
                    if (subtype.aawm() == PdfNamedAction.b("", 12) && DocumentInformation.Dictionary.jdv(PdfNamedAction.b("", 12)))
                    {
                        FontNameUtil version = DocumentInformation.Dictionary.jdk(PdfNamedAction.b("", 12)) as FontNameUtil;
                        if (version.lik() == PdfNamedAction.b("", 12))
                        {
                            conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP scan runs when there is no intents array or the intents gave Pdf_A1B.
            // Because a miss resets the result to None, an A1B found in the intents survives only
            // if XMP confirms it, while Pdf_X1A2001 is kept without this check.
            if (outputIntents == null | conformance == PdfConformanceLevel.Pdf_A1B)
            {
                string partKey = PdfNamedAction.b("", 12);
                string levelKey = PdfNamedAction.b("", 12);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Two levels are searched: each child of xmpmeta and then each of its children.
                // Attributes are checked first, and child elements only when the inner XML
                // contains the marker string.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        XmlAttribute partAttribute = child.Attributes[partKey];
                        XmlAttribute levelAttribute = child.Attributes[levelKey];
                        if (partAttribute != null && levelAttribute != null
                            && partAttribute.Value == PdfNamedAction.b("", 12)
                            && levelAttribute.Value == PdfNamedAction.b("", 12))
                        {
                            conformance = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (!child.InnerXml.Contains(PdfNamedAction.b("", 12)))
                            continue;
                        if (child[partKey] != null && child[partKey].InnerText == PdfNamedAction.b("", 12)
                            && child[levelKey] != null && child[levelKey].InnerText == PdfNamedAction.b("", 12))
                        {
                            conformance = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        // The same element pair with another set of expected values selects
                        // Pdf_A1A instead of Pdf_A1B.
                        if (child[partKey] != null && child[partKey].InnerText == PdfNamedAction.b("", 12)
                            && child[levelKey] != null && child[levelKey].InnerText == PdfNamedAction.b("", 12))
                        {
                            conformance = PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
                if (!found)
                    conformance = PdfConformanceLevel.None;
            }
            return conformance;
        }
        // Assigning None makes the next read run detection again.
        set { conformance = value; }
    }

    /// <summary>
    /// The file stream from OpenFile is disposed once copied, because true is passed to the
    /// internal constructor. filePath is kept so SaveChanges can write back to the file.
    /// </summary>
    public PdfFileDocument(string filename) : this(OpenFile(filename), true)
    {
        closeStream = true;
        filePath = filename;
    }

    /// <summary>
    /// Goes through the public stream-and-password constructor, which rejects a null password.
    /// Password is stored here as well as the openPassword set by that constructor.
    /// </summary>
    public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        closeStream = true;
        Password = password;
        filePath = filename;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, copied and then disposed. No path is kept, so
    /// SaveChanges does not write back to a file.
    /// </summary>
    public PdfFileDocument(byte[] data) : this(OpenData(data), true)
    {
        closeStream = true;
    }

    public PdfFileDocument(byte[] data, string password) : this(OpenData(data), password)
    {
        Password = password;
        closeStream = true;
    }

    /// <summary>
    /// The document works only on the copy returned by CopyStream, so the source can be disposed
    /// straight after copying when disposeSource is true.
    /// </summary>
    internal PdfFileDocument(Stream source, bool disposeSource)
    {
        if (source == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        Stream copy = CopyStream(source);
        if (disposeSource)
            source.Dispose();
        LoadDocument(copy);
    }

    /// <summary>
    /// openPassword is set before LoadDocument, because InitializeSecurity reads it during loading.
    /// </summary>
    internal PdfFileDocument(Stream source, string password, bool disposeSource)
    {
        if (source == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        Stream copy = CopyStream(source);
        if (disposeSource)
            source.Dispose();
        openPassword = password;
        LoadDocument(copy);
    }

    /// <summary>
    /// The caller keeps ownership of source, which is not disposed here. closeStream refers only to
    /// the internal copy.
    /// </summary>
    public PdfFileDocument(Stream source)
    {
        if (source == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        Stream copy = CopyStream(source);
        LoadDocument(copy);
        closeStream = true;
    }

    /// <summary>
    /// Both arguments must be non-null. closeStream stays false here, so ReleaseResources leaves
    /// the internal copy open.
    /// </summary>
    public PdfFileDocument(Stream source, string password)
    {
        if (source == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        openPassword = password;
        Stream copy = CopyStream(source);
        LoadDocument(copy);
    }

    /// <summary>
    /// Passes false so page renderers are not touched during finalization. Only the stream release
    /// and field clearing run.
    /// </summary>
    ~PdfFileDocument()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// A null name throws ArgumentNullException and a missing file throws ArgumentException.
    /// Read-only files are opened with OpenRead. Other files are opened for reading with
    /// FileShare.Read, falling back to OpenRead if that open throws IOException.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        if (!File.Exists(filename))
            throw new ArgumentException(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));

        FileInfo fileInfo = new FileInfo(filename);
        bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
            return fileInfo.OpenRead();

        FileStream fileStream;
        try
        {
            fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            fileStream = fileInfo.OpenRead();
        }
        return fileStream;
    }

    /// <summary>
    /// No copy is made here. The constructors then copy the bytes through CopyStream.
    /// </summary>
    private static Stream OpenData(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        return new MemoryStream(data);
    }

    /// <summary>
    /// Writes into the internal copy, which must be writable. An incremental save needs the current
    /// security state to match the loaded one, Encryptor.amfy to be false for encrypted documents,
    /// and FileStructure.IncrementalUpdate to be enabled.
    /// </summary>
    public void SaveChanges()
    {
        stream.Position = 0L;
        if (!stream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 16));

        using (PdfWriter writer = new PdfWriter(stream))
        {
            bool incremental = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.amfy())
                && FileStructure.IncrementalUpdate
                && stream.CanWrite;
            if (incremental)
            {
                writer.__n5feceb66ffc86f38d952786c(0L);
                Save(stream);
                return;
            }

            // Full saves go into saveBuffer instead of the internal stream.
            Save(saveBuffer);
            // Documents opened from bytes or a stream have no filePath, so they stop here.
            if (string.IsNullOrEmpty(filePath))
                return;

            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                int length = (int)stream.Length;
                stream.Position = 0L;
                byte[] buffer = new byte[length];
                stream.Read(buffer, 0, length);
                file.Write(buffer, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Does nothing if a form already exists. Otherwise a new empty form is referenced from the
    /// catalog and registered with Catalog.aksl.
    /// </summary>
    public void CreateForm()
    {
        if (form != null)
            return;
        form = new PdfFormWidget(CrossTable);
        Catalog.jds(PdfNamedAction.b("", 8), new PdfReference((IPdfWrapper)form));
        Catalog.aksl(form);
    }

    /// <summary>
    /// Returns true only when the signed bytes verify and the last byte range ends exactly at the
    /// end of the stream. A null or empty name, a form without fields, or an unknown signature name
    /// throws, and any failure during checking becomes an ArgumentException naming the signature.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 14));

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 14));

        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
        if (field == null)
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 14), signatureName));

        PdfDictionary fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            PdfDictionary signature;
            // The signature value may be an indirect reference, resolved with ahuf, or a
            // dictionary stored directly in the field.
            if (fieldDictionary.jdk(PdfNamedAction.b("", 14)) is PdfReference)
                signature = (fieldDictionary.jdk(PdfNamedAction.b("", 14)) as PdfReference).ahuf() as PdfDictionary;
            else
                signature = fieldDictionary.jdk(PdfNamedAction.b("", 14)) as PdfDictionary;

            if (signature == null)
            {
                result = false;
            }
            else
            {
                PdfArray byteRange = signature.jdk(PdfNamedAction.b("", 14)) as PdfArray;
                byte[] signedData = ReadByteRange(byteRange);
                // The bytes covered by the byte range are passed to the object that
                // PdfStreamReader.odb builds from the signature dictionary.
                bool valid = PdfStreamReader.odb(signature).__n5feceb66ffc86f38d952786c(signedData);
                if (valid)
                {
                    int coveredLength = 0;
                    // Example: byte range [0 840 960 2040] covers up to 960 + 2040 = 3000. A
                    // 3000-byte stream passes, but a 3200-byte stream, with bytes added after the
                    // covered range, makes the result false. With fewer than two entries
                    // coveredLength stays 0, so any non-empty stream fails.
                    if (byteRange.akrv() >= 2)
                    {
                        int lastStart = (byteRange.akru(byteRange.akrv() - 2) as PdfNumber).aawa();
                        int lastLength = (byteRange.akru(byteRange.akrv() - 1) as PdfNumber).aawa();
                        coveredLength = lastStart + lastLength;
                    }
                    if (stream.Length != coveredLength)
                        valid = false;
                }
                result = valid;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 14), signatureName));
        }
        return result;
    }

    /// <summary>
    /// Plain negation of VerifySignature, so it throws in the same cases.
    /// </summary>
    internal bool IsSignatureInvalid(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field in field order whose Signature.SignatureName matches, or
    /// whose dictionary holds a matching name string. Returns null when none matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;
            if (fieldDictionary == null || fieldDictionary.jdk(PdfNamedAction.b("", 15)) == null)
                continue;
            if ((fieldDictionary.jdk(PdfNamedAction.b("", 15)) as FontNameUtil).lik() == signatureName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// True if any signature field's reference array has an entry whose resolved value matches the
    /// expected string. Otherwise it is true only when the catalog resolves to a permissions
    /// dictionary containing the entry.
    /// </summary>
    internal bool HasSignaturePermissions()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 7));

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.jdv(PdfNamedAction.b("", 7)))
                continue;
            PdfArray references = ObjectResolver.aeej(fieldDictionary.jdk(PdfNamedAction.b("", 7))) as PdfArray;
            // foreach casts every element of the array to PdfDictionary.
            foreach (PdfDictionary reference in references)
            {
                if (reference.jdv(PdfNamedAction.b("", 7))
                    && (ObjectResolver.aeej(reference.jdk(PdfNamedAction.b("", 7))) as FontNameUtil).lik() == PdfNamedAction.b("", 7))
                    return true;
            }
        }

        PdfDictionary permissions = ObjectResolver.aeej(Catalog.jdk(PdfNamedAction.b("", 7))) as PdfDictionary;
        if (permissions == null)
            return false;
        if (!permissions.jdv(PdfNamedAction.b("", 7)))
            return false;
        return true;
    }

    /// <summary>
    /// Removes each signature field whose reference entries match, then removes the entry from the
    /// catalog permissions dictionary if present.
    /// </summary>
    internal void RemoveSignaturePermissions()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 6));

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.jdv(PdfNamedAction.b("", 6)))
                continue;
            PdfArray references = ObjectResolver.aeej(fieldDictionary.jdk(PdfNamedAction.b("", 6))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jdv(PdfNamedAction.b("", 6))
                    && (ObjectResolver.aeej(reference.jdk(PdfNamedAction.b("", 6))) as FontNameUtil).lik() == PdfNamedAction.b("", 6))
                    formWidget.FieldsWidget.Remove(field);
            }
        }

        PdfDictionary permissions = ObjectResolver.aeej(Catalog.jdk(PdfNamedAction.b("", 6))) as PdfDictionary;
        if (permissions.jdv(PdfNamedAction.b("", 6)))
            permissions.jdw(PdfNamedAction.b("", 6));
    }

    /// <summary>
    /// Returns null when no signature dictionary is found, when the entry is a PdfNullObject, or
    /// when reading the content throws.
    /// </summary>
    internal byte[] GetSignatureContent(string signatureName)
    {
        PdfDictionary signature = GetSignatureDictionary(signatureName);
        if (signature == null)
            return null;
        byte[] content;
        try
        {
            IPdfPrimitive entry = signature.jdk(PdfNamedAction.b("", 2));
            if (entry is PdfNullObject)
                content = null;
            else
                content = PdfStreamReader.odb(signature).__n4b227777d4dd1fc61c6f884f();
        }
        catch
        {
            return null;
        }
        return content;
    }

    /// <summary>
    /// Unlike GetSignatureContent, a failure while reading the value throws an ArgumentException
    /// naming the signature instead of returning null.
    /// </summary>
    internal byte[] GetSignatureValue(string signatureName)
    {
        PdfDictionary signature = GetSignatureDictionary(signatureName);
        if (signature == null)
            return null;
        byte[] value;
        try
        {
            value = (signature.jdk(PdfNamedAction.b("", 18)) as FontNameUtil).lip();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 18), signatureName));
        }
        return value;
    }

    /// <summary>
    /// Returns the signature dictionary of the first signature field whose name string matches,
    /// resolving an indirect reference with ahuf. Returns null when no field matches.
    /// </summary>
    internal PdfDictionary GetSignatureDictionary(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 7));

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 7));

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.jdk(PdfNamedAction.b("", 7)) == null)
                continue;
            if (!((fieldDictionary.jdk(PdfNamedAction.b("", 7)) as FontNameUtil).lik() == signatureName))
                continue;
            if (fieldDictionary.jdk(PdfNamedAction.b("", 7)) is PdfReference)
                return (fieldDictionary.jdk(PdfNamedAction.b("", 7)) as PdfReference).ahuf() as PdfDictionary;
            return fieldDictionary.jdk(PdfNamedAction.b("", 7)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Reads the array as start/length pairs. A trailing odd entry is ignored. All pairs are
    /// checked before anything is allocated, so a bad range cannot cause a huge allocation.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        int pairs = byteRange.akrv() / 2;
        long streamLength = stream.Length;
        long total = 0;
        for (int i = 0; i < pairs; i++)
        {
            int start = (byteRange.akru(2 * i) as PdfNumber).aawa();
            int length = (byteRange.akru(2 * i + 1) as PdfNumber).aawa();
            // Example: on a 300-byte stream, [0 100 200 50] passes, since 200 + 50 = 250 ≤ 300 and
            // the total is 150. [250 100] throws, because 350 > 300.
            if (start < 0 || length < 0 || (long)start + length > streamLength)
                throw new InvalidDataException();
            total += length;
            if (total > streamLength)
                throw new InvalidDataException();
        }

        byte[] data = new byte[total];
        int offset = 0;
        // Ranges are joined in array order into one buffer, each placed after the previous one.
        for (int i = 0; i < pairs; i++)
        {
            int start = (byteRange.akru(2 * i) as PdfNumber).aawa();
            int length = (byteRange.akru(2 * i + 1) as PdfNumber).aawa();
            ReadAt(data, start, offset, length);
            offset += length;
        }
        return data;
    }

    /// <summary>
    /// The stream position is saved and restored so callers relying on it are unaffected. The
    /// returned count can be smaller than count if the stream ends early.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long current = stream.Position;
        stream.Seek((long)position, SeekOrigin.Begin);
        int read = stream.Read(buffer, offset, count);
        stream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection and attaches the new one to the catalog through aksv and
    /// akso().rdy.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.aksv();
        Catalog.akso().rdy(attachments);
        return attachments;
    }

    /// <summary>
    /// The new, empty collection is referenced from the catalog and cached.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.jds(PdfNamedAction.b("", 6), new PdfReference((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// clh is called before the choice is made. An incremental save also needs the version read now
    /// from the header and catalog to equal FileStructure.Version, so a version change forces a
    /// full rewrite.
    /// </summary>
    public override void Save(Stream target)
    {
        ObjectResolver originalCrossTable = null;
        using (PdfWriter writer = new PdfWriter(target))
        {
            clh();
            bool incremental = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.amfy())
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // The original bytes are written first so the output starts with the unchanged
                // file, followed by the new content.
                WriteOriginalContent(writer);
                savedIncrementally = true;
                WriteDocument(writer);
            }
            else
            {
                // A full rewrite swaps in a fresh resolver built from the original's aeeh and
                // aeeo. The finally block restores the original resolver even if writing throws.
                originalCrossTable = CrossTable;
                this.ckv(new ObjectResolver(originalCrossTable.aeeh(), originalCrossTable.aeeo()));
                CrossTable.aeej(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    this.ckv(originalCrossTable);
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there are fields to add and none exists. Each field is then
    /// added together with its page through Form.Fields.etx.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
            CreateForm();
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.etx(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> references)
    {
        return Pages.atlh(document, page, references);
    }

    /// <summary>
    /// Usually already set by SyncMetadataToInfo during loading. Otherwise it is built from the
    /// trailer's info dictionary, or taken from the base class when that dictionary is missing.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.aeel();
                PdfDictionary info = ObjectResolver.aeej(trailer.jdk(PdfNamedAction.b("", 17))) as PdfDictionary;
                if (info == null)
                    documentInformation = base.DocumentInformation;
                else
                    documentInformation = new PdfDocumentInformation(info, Catalog);
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Guarantees a form: an empty one is created when Form yields nothing usable, and Form is read
    /// again for the result.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
            CreateForm();
        return Form;
    }

    public override void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes repeated calls no-ops. Page renderers are disposed only on an
    /// explicit Dispose. The stream is closed only when closeStream is set, but the references are
    /// cleared in every case.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (disposed)
            return;
        disposed = true;

        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }

        if (closeStream && stream != null)
        {
            stream.Close();
            stream.Dispose();
        }

        stream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Sections are cleared before the base close, and Dispose runs last.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow. The clone shares the stream, catalog and cached collections, so
    /// releasing one can close the stream used by both.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Gets or creates the labels dictionary in the catalog and replaces its array. For each kid of
    /// the root pages node it appends the starting page index and then that kid's page number
    /// object.
    /// </summary>
    internal void WritePageNumbers()
    {
        PdfDictionary labels = Catalog.jdk(PdfNamedAction.b("", 1)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.jdj(PdfNamedAction.b("", 1), labels);
        }

        PdfArray nums = new PdfArray();
        labels.jdj(PdfNamedAction.b("", 1), nums);
        IPdfPrimitive pagesEntry = Catalog.jdk(PdfNamedAction.b("", 1));
        PdfDictionary pagesDictionary = CrossTable.aeeq(pagesEntry) as PdfDictionary;
        PdfArray kids = pagesDictionary.jdk(PdfNamedAction.b("", 1)) as PdfArray;

        int pageIndex = 0;
        for (int i = 0; i < kids.akrv(); i++)
        {
            // A null entry gets a default PdfPageNumber, so every kid still has a pair.
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
                number = new PdfPageNumber();
            nums.__n4e07408562bedb8b60ce05c1(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.akru(i) as PdfReference;
            PdfDictionary kid = CrossTable.aeeq(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.jdk(PdfNamedAction.b("", 1)) as PdfArray;
            // Example: kids with 3 and 5 pages give entries 0, first label, 3, second label. Page
            // counts come from each kid's own array, one level deep.
            pageIndex += kidPages.akrv();
            nums.__n4e07408562bedb8b60ce05c1(((IPdfWrapper)number).__n5feceb66ffc86f38d952786c());
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    /// <summary>
    /// Needs a readable, seekable stream, which CopyStream's MemoryStream provides. When the
    /// resolver's aeeg().gka is false, object offsets are rebuilt with CrossReferenceWriter.gli and
    /// handed to gkj before the resolver is installed.
    /// </summary>
    private void LoadDocument(Stream source)
    {
        if (!source.CanRead || !source.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));

        stream = source;
        PdfTrailer trailer = new PdfTrailer();
        this.ckv(trailer);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver resolver = new ObjectResolver(source, this);
        if (!resolver.aeeg().gka)
        {
            CrossReferenceWriter offsetReader = new CrossReferenceWriter(source, resolver.aeeg());
            Dictionary<long, ObjectOffset> offsets = offsetReader.gli();
            resolver.aeeg().gkj(offsets, resolver);
        }

        this.ckv(resolver);
        // Security runs before CreateCatalog so the encryptor is handed to the resolver before
        // catalog objects are read through it. GetVersion needs the catalog, so ReadVersion comes
        // after.
        isEncrypted = InitializeSecurity();
        this.ckv(CreateCatalog());
        SyncMetadataToInfo();
        ReadVersion();
        ReadTaggedFlag();
    }

    /// <summary>
    /// Changes FileStructure.TaggedPdf only when the dictionary and its entry exist. Otherwise the
    /// flag is left as it was.
    /// </summary>
    private void ReadTaggedFlag()
    {
        PdfDictionary markInfo = CrossTable.aeed().jdk(PdfNamedAction.b("", 10)) as PdfDictionary;
        if (markInfo == null)
            return;
        if (!markInfo.jdv(PdfNamedAction.b("", 10)))
            return;
        PdfBoolean marked = markInfo.jdk(PdfNamedAction.b("", 10)) as PdfBoolean;
        FileStructure.TaggedPdf = marked.yqo();
    }

    private void ReadVersion()
    {
        // LoadFile is set only for the duration of the version read.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to Version1_5. The first token must start with the expected prefix. If the catalog
    /// version compares greater than the second header token, it replaces it, so the later of the
    /// two wins. Unknown strings also give 1.5.
    /// </summary>
    private PdfVersion GetVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfTokenReader reader = new PdfTokenReader(stream);
        reader.abyy(0L);
        string header = reader.abza();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.jdv(PdfNamedAction.b("", 5)))
        {
            IPdfPrimitive entry = Catalog.jdk(PdfNamedAction.b("", 5));
            if (entry is PdfReference)
                entry = (entry as PdfReference).ahuf();
            catalogVersion = string.Concat(PdfNamedAction.b("", 5), (entry as PdfName).aawm());
        }

        if (!header.StartsWith(PdfNamedAction.b("", 5)))
            return version;
        header = reader.abza();
        if (header == null)
            return version;
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;

        if (header == PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_0;
        else if (header == PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_1;
        else if (header == PdfNamedAction.b("", 5))
        {
            version = PdfVersion.Version1_2;
            // During loading only, a 1.2 document turns off IncrementalUpdate, so later saves
            // rewrite the whole file.
            if (loading)
                FileStructure.IncrementalUpdate = false;
        }
        else if (header == PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_3;
        else if (header == PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_4;
        else if (header == PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_5;
        else if (header == PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_6;
        else if (header == PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_7;
        return version;
    }

    /// <summary>
    /// Wraps the resolver's aeed dictionary, registers the pair with PdfObjects.jel, and runs
    /// feature detection once.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.aeed());
        PdfObjects.jel(CrossTable.aeed(), catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
            DetectCatalogFeatures(catalogDictionary);
        return catalog;
    }

    /// <summary>
    /// Each checked entry may be a reference resolved with ahuf or a dictionary stored directly.
    /// The second block is skipped once the first sets the flag, and this method never sets the
    /// flag back to false.
    /// </summary>
    private void DetectCatalogFeatures(PdfDictionary catalog)
    {
        if (catalog.jdv(PdfNamedAction.b("", 2)))
        {
            if (catalog.jdk(PdfNamedAction.b("", 2)) is PdfReference)
            {
                PdfReference reference = catalog.jdk(PdfNamedAction.b("", 2)) as PdfReference;
                PdfDictionary referenced = reference.ahuf() as PdfDictionary;
                if (referenced != null && referenced.jdv(PdfNamedAction.b("", 2)))
                    CatalogFeatureDetected = true;
            }
            else if (catalog.jdk(PdfNamedAction.b("", 2)) is PdfDictionary)
            {
                PdfDictionary direct = catalog.jdk(PdfNamedAction.b("", 2)) as PdfDictionary;
                if (direct.jdv(PdfNamedAction.b("", 2)))
                    CatalogFeatureDetected = true;
                else if (direct.jdv(PdfNamedAction.b("", 2)))
                    CatalogFeatureDetected = true;
            }
        }

        if (CatalogFeatureDetected || !catalog.jdv(PdfNamedAction.b("", 2)))
            return;

        if (catalog.jdk(PdfNamedAction.b("", 2)) is PdfReference)
        {
            PdfReference reference = catalog.jdk(PdfNamedAction.b("", 2)) as PdfReference;
            PdfDictionary referenced = reference.ahuf() as PdfDictionary;
            if (referenced != null && referenced.jdv(PdfNamedAction.b("", 2)))
                CatalogFeatureDetected = true;
            else if (referenced != null && referenced.jdv(PdfNamedAction.b("", 2)))
                CatalogFeatureDetected = true;
        }
        else if (catalog.jdk(PdfNamedAction.b("", 2)) is PdfDictionary)
        {
            PdfDictionary direct = catalog.jdk(PdfNamedAction.b("", 2)) as PdfDictionary;
            if (direct.jdv(PdfNamedAction.b("", 2)))
                CatalogFeatureDetected = true;
            else if (direct.jdv(PdfNamedAction.b("", 2)))
                CatalogFeatureDetected = true;
        }
    }

    /// <summary>
    /// Finds the trailer info dictionary. A direct dictionary is wrapped in a PdfReference,
    /// resolved, and passed to CrossTable.aeek().jem. For encrypted documents with XMP metadata,
    /// info entries are overwritten where XMP holds a non-empty, different value.
    /// </summary>
    private void SyncMetadataToInfo()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.aeel().jdk(PdfNamedAction.b("", 6));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = ObjectResolver.aeej(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                info = ObjectResolver.aeej(reference) as PdfDictionary;
                if (info != null)
                    CrossTable.aeek().jem(info);
            }
        }

        if (info != null && isEncrypted && Catalog.aksu() != null)
        {
            XmpMetadata metadata = Catalog.aksu();

            if (info.jdv(PdfNamedAction.b("", 6)) && metadata.PDFSchema != null
                && metadata.PDFSchema.ahts() != string.Empty
                && metadata.PDFSchema.ahts() != (info.jdk(PdfNamedAction.b("", 6)) as FontNameUtil).lik())
                info.jdj(PdfNamedAction.b("", 6), new FontNameUtil(metadata.PDFSchema.ahts()));

            if (info.jdv(PdfNamedAction.b("", 6)) && metadata.DublinCoreSchema.ocr().afwu() != null
                && metadata.DublinCoreSchema.ocr().afwu()[0] != string.Empty
                && metadata.DublinCoreSchema.ocr().afwu()[0] != (info.jdk(PdfNamedAction.b("", 6)) as FontNameUtil).lik())
                info.jdj(PdfNamedAction.b("", 6), new FontNameUtil(metadata.DublinCoreSchema.ocr().afwu()[0]));

            if (info.jdv(PdfNamedAction.b("", 6)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ocz().akpp() != string.Empty
                && metadata.DublinCoreSchema.ocz().akpp() != (info.jdk(PdfNamedAction.b("", 6)) as FontNameUtil).lik())
                info.jdj(PdfNamedAction.b("", 6), new FontNameUtil(metadata.DublinCoreSchema.ocz().akpp()));

            if (info.jdv(PdfNamedAction.b("", 6)) && metadata.BasicSchema != null
                && metadata.BasicSchema.akpi() != string.Empty
                && metadata.BasicSchema.akpi() != (info.jdk(PdfNamedAction.b("", 6)) as FontNameUtil).lik())
                info.jdj(PdfNamedAction.b("", 6), new FontNameUtil(metadata.BasicSchema.akpi()));

            if (info.jdv(PdfNamedAction.b("", 6)) && metadata.BasicSchema != null)
            {
                // Dates are written to info using a format string from PdfNamedAction.b, not their
                // default ToString form.
                DateTime created = metadata.BasicSchema.akpj();
                if (created.ToString() != string.Empty
                    && metadata.BasicSchema.akpj().ToString() != (info.jdk(PdfNamedAction.b("", 6)) as FontNameUtil).lik())
                {
                    DateTime value = metadata.BasicSchema.akpj();
                    info.jdj(PdfNamedAction.b("", 6), new FontNameUtil(value.ToString(PdfNamedAction.b("", 6))));
                }
            }

            if (info.jdv(PdfNamedAction.b("", 6)) && metadata.BasicSchema != null)
            {
                DateTime modified = metadata.BasicSchema.akpl();
                if (modified.ToString() != string.Empty
                    && metadata.BasicSchema.akpl().ToString() != (info.jdk(PdfNamedAction.b("", 6)) as FontNameUtil).lik())
                {
                    DateTime value = metadata.BasicSchema.akpl();
                    info.jdj(PdfNamedAction.b("", 6), new FontNameUtil(value.ToString(PdfNamedAction.b("", 6))));
                }
            }
        }

        // documentInformation is built here, so the DocumentInformation getter reuses it instead
        // of reading the trailer again.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.jel(info, ((IPdfWrapper)documentInformation).__n5feceb66ffc86f38d952786c());
        }
    }

    /// <summary>
    /// Returns false and installs no security when there is no encrypt dictionary. A missing
    /// trailer ID, or a password the encryptor rejects, throws PdfDocumentException.
    /// </summary>
    private bool InitializeSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.aeel();
        PdfDictionary encryptDictionary = CrossTable.aeeo();
        if (encryptDictionary == null)
            return encrypted;

        if (openPassword == null)
            openPassword = string.Empty;

        IPdfPrimitive idEntry = trailer.jdk(PdfNamedAction.b("", 2));
        if (idEntry == null)
            throw new PdfDocumentException(PdfNamedAction.b("", 2));

        PdfArray ids = idEntry as PdfArray;
        // Only the first element of the ID array is passed, with the password, to amfg.
        FontNameUtil firstId = ids.akru(0) as FontNameUtil;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary.jdv(PdfNamedAction.b("", 2)))
            encryptor.amga((encryptDictionary.jdk(PdfNamedAction.b("", 2)) as PdfBoolean).yqo());
        encryptor.amga(encryptDictionary);
        if (!encryptor.amfg(openPassword, firstId))
            throw new PdfDocumentException(PdfNamedAction.b("", 2));

        // After a successful check, the security object takes the encryptor and the resolver
        // receives it through aeec.
        encryptDictionary.jdq(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        this.ckv(security);
        CrossTable.aeec(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Returns the resolved AcroForm dictionary, or null when the catalog entry does not resolve to
    /// a dictionary.
    /// </summary>
    internal PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary acroForm = ObjectResolver.aeej(catalog.jdk(PdfNamedAction.b("", 0))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (acroForm != null && acroForm.jdv(PdfNamedAction.b("", 0)))
            fields = acroForm.jdk(PdfNamedAction.b("", 0)) as PdfArray;
        if (catalog.jdv(PdfNamedAction.b("", 0)) && fields.akrv() == 0)
            acroForm = ObjectResolver.aeej(catalog.jdk(PdfNamedAction.b("", 0))) as PdfDictionary;
        return acroForm;
    }

    /// <summary>
    /// The as cast yields null when the resolved entry is not a dictionary.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        return ObjectResolver.aeej(catalog.jdk(PdfNamedAction.b("", 9))) as PdfDictionary;
    }

    /// <summary>
    /// WritePageNumbers runs before CrossTable.aeem(writer), so the labels it puts in the catalog
    /// exist when the cross table is written. A PdfIncrementalWriter is installed at the end.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.abyq(this);
        if (pageNumbersChanged)
            WritePageNumbers();
        CrossTable.aeem(writer);
        PdfIncrementalWriter incrementalWriter = new PdfIncrementalWriter(writer);
        this.ckv(incrementalWriter);
    }

    /// <summary>
    /// Copies the whole internal stream from position 0 into the writer. The length is cast to int
    /// for the read.
    /// </summary>
    private void WriteOriginalContent(PdfWriter writer)
    {
        long length = stream.Length;
        byte[] content = new byte[length];
        stream.Position = 0L;
        stream.Read(content, 0, (int)length);
        writer.abyq(content);
    }

    /// <summary>
    /// Reads the entire source from position 0 and drops trailing zero bytes. Example: 1000 bytes
    /// whose last 24 are zero become a 976-byte copy. The returned MemoryStream is left positioned
    /// at its end.
    /// </summary>
    private Stream CopyStream(Stream source)
    {
        byte[] data = new byte[source.Length];
        source.Position = 0L;
        source.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
            last--;
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        MemoryStream copy = new MemoryStream();
        copy.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return copy;
    }
}
