/*
 * Loads an existing PDF from a file path, byte array or stream into an in-memory copy, then parses
 * its cross-reference data, authenticates encryption and builds the catalog and document
 * information in a fixed order before any other member is used. Form, attachments, bookmarks,
 * conformance level and document information are read from the catalog or trailer on first access
 * and cached in fields. Saving either appends an incremental update after a copy of the original
 * bytes or rewrites the whole document through a temporary reference resolver, depending on
 * encryption and file-structure settings. Signature helpers locate signature fields in the form,
 * read the signed byte ranges back from the source stream and pass them to a verifier.
 */
#nullable disable

using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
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

internal partial class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true only by DetectModifications while the catalog is being built during loading;
    /// nothing here clears it afterwards.
    /// </summary>
    internal bool IsModified { get; set; }

    /// <summary>
    /// The getter reads the base PageNumber, while the setter appends to a collection created on
    /// first use, so each assignment adds another entry instead of replacing one. Setting
    /// pageNumbersChanged makes WriteDocument rebuild the page-label array through
    /// WriteIncrementalUpdate on the next save.
    /// </summary>
    public override PdfPageNumber DocumentPageNumber
    {
        get
        {
            return PageNumber;
        }
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Only the file-path and byte-array constructors that take a password assign it, and they
    /// store the password itself; the stream constructors leave it null.
    /// </summary>
    internal string Description { get; set; }

    /// <summary>
    /// The result is cached in attachments. With no attachments dictionary in the catalog,
    /// CreateAttachmentCollection builds an empty collection and registers it with the catalog's
    /// names; otherwise the existing dictionary is wrapped and attached to the catalog so it is
    /// written back on save.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments != null)
            {
                return attachments;
            }
            PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
            if (attachmentsDictionary == null)
            {
                CreateAttachmentCollection();
                return attachments;
            }
            attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
            Catalog.Attach(attachments);
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB, and
            // the setter turns any other value into RGB, so the getter never returns anything
            // outside these three.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
                return;
            }
            colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// The Form getter reads this flag to decide whether to create an empty form when the catalog
    /// holds no form dictionary.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            return readOnly;
        }
        set
        {
            readOnly = value;
        }
    }

    /// <summary>
    /// Resolution order is: cached formField; then a form dictionary from the catalog, wrapped and
    /// attached, after which every page widget loads its widgets unless widget loading is skipped;
    /// otherwise, in read-only mode, a new empty form referenced from the catalog. If formField is
    /// still null, LoadFormFromPages runs once, guarded by formCreated, so a document with no
    /// fields anywhere returns null on later calls without rescanning its pages.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (formField != null)
            {
                return formField;
            }
            PdfDictionary formDictionary = GetFormDictionary();
            if (formDictionary != null)
            {
                formField = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.Attach(formField);
                if (!PdfPageBase.SkipWidgetLoading)
                {
                    // The pages are walked through the document obtained from the form's cross
                    // table, and only pages that are PdfPageWidget instances load widgets.
                    PdfLoadedDocument document = formField.CrossTable.GetDocument() as PdfLoadedDocument;
                    for (int i = 0; i < document.Pages.Count; i++)
                    {
                        if (document.Pages[i] is PdfPageWidget)
                        {
                            (document.Pages[i] as PdfPageWidget).LoadWidgets();
                        }
                    }
                }
            }
            else if (IsReadOnly)
            {
                formField = new PdfFormWidget(CrossTable);
                Catalog.SetReference(PdfNamedAction.b("", 16), new PdfIndirectReference(formField));
                Catalog.Attach(formField);
            }
            if (formField == null && !formCreated)
            {
                formCreated = true;
                LoadFormFromPages();
            }
            return formField;
        }
    }

    /// <summary>
    /// pageForm is a scratch form used only to turn each terminal annotation into a field; the real
    /// form is created and attached on the first annotation that yields a field, so documents whose
    /// annotations produce no fields keep formField null. Each accepted annotation is recorded in
    /// the real form both as a terminal field dictionary and as a field.
    /// </summary>
    private void LoadFormFromPages()
    {
        PdfFormWidget pageForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.SkipWidgetLoading)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            if (page == null)
            {
                continue;
            }
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = pageForm.FieldsWidget.AddField(annotation);
                if (field == null)
                {
                    continue;
                }
                if (formField == null)
                {
                    formField = new PdfFormWidget(CrossTable);
                    Catalog.Attach(formField);
                }
                formField.TerminalFields.Add(annotation);
                formField.FieldsWidget.AddField(field);
            }
        }
    }

    /// <summary>
    /// When the catalog has its outline entry and nothing is cached, the dereferenced dictionary is
    /// wrapped and initialized; otherwise CreateBookmarks builds an empty collection and references
    /// it from the catalog. Both branches cache the result, so later calls return the same
    /// collection.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (Catalog.ContainsKey(PdfNamedAction.b("", 14)) && bookmarks == null)
            {
                PdfDictionary outlines = PdfReferenceResolver.Dereference(Catalog.GetItem(PdfNamedAction.b("", 14))) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.Initialize();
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
    /// Created on first access and bound to this document; the same tracker is returned afterwards.
    /// </summary>
    internal StateTracker StateTracker
    {
        get
        {
            if (stateTracker == null)
            {
                stateTracker = new StateTracker(this);
            }
            return stateTracker;
        }
    }

    /// <summary>
    /// Any value other than None, whether assigned or found earlier, is returned without detection,
    /// so detection repeats on each read only while the level stays None. Detection first checks
    /// the catalog's output-intent array, then scans the XMP metadata.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            // Each dictionary in the array has its subtype compared with one value, giving
            // Pdf_A1B, or with another value together with a version string in the document
            // information, giving Pdf_X1A2001; non-dictionary items are skipped.
            PdfArray outputIntents = Catalog.GetItem(PdfNamedAction.b("", 2)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.GetCount(); i++)
                {
                    PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.GetItem(PdfNamedAction.b("", 2)) as PdfName;
                    if (subtype.GetValue() == PdfNamedAction.b("", 2))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.GetValue() == PdfNamedAction.b("", 2) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        PdfString version = DocumentInformation.Dictionary.GetItem(PdfNamedAction.b("", 2)) as PdfString;
                        if (version.GetValue() == PdfNamedAction.b("", 2))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // With an output-intent array present, any result other than Pdf_A1B, including None,
            // is returned here. A Pdf_A1B found from the intents still falls through to the XMP
            // scan below, which sets the level to None when the scan matches nothing.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return conformanceLevel;
            }
            string partName = PdfNamedAction.b("", 2);
            string conformanceName = PdfNamedAction.b("", 2);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // The scan goes two levels below the xmpmeta element. Each child is tested first for
            // the two values as attributes, whose names are held in partName and conformanceName,
            // and then, if its inner XML contains a marker string, as child elements; the first
            // match ends both loops through the found flag.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute partAttribute = child.Attributes[partName];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.b("", 2)
                        && conformanceAttribute.Value == PdfNamedAction.b("", 2))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (!child.InnerXml.Contains(PdfNamedAction.b("", 2)))
                    {
                        continue;
                    }
                    if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", 2)
                        && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", 2))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", 2)
                        && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", 2))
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
            return conformanceLevel;
        }
        set
        {
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// The stream from OpenFile goes to the constructor that disposes its input, so the file is
    /// closed once its bytes are copied to memory. isNewDocument makes Dispose close the in-memory
    /// copy, and fileName lets WriteToStream write back to the file.
    /// </summary>
    public PdfLoadedDocument(string filename)
        : this(OpenFile(filename), true)
    {
        isNewDocument = true;
        fileName = filename;
    }

    /// <summary>
    /// Delegates to the public stream-and-password constructor, which requires a non-null password
    /// and stores it before loading.
    /// </summary>
    public PdfLoadedDocument(string filename, string password)
        : this(OpenFile(filename), password)
    {
        isNewDocument = true;
        Description = password;
        fileName = filename;
    }

    /// <summary>
    /// OpenBytes wraps the array in a MemoryStream that is disposed after TrimStream has copied its
    /// contents.
    /// </summary>
    public PdfLoadedDocument(byte[] data)
        : this(OpenBytes(data), true)
    {
        isNewDocument = true;
    }

    public PdfLoadedDocument(byte[] data, string password)
        : this(OpenBytes(data), password)
    {
        Description = password;
        isNewDocument = true;
    }

    /// <summary>
    /// TrimStream must run before the optional disposal because Load only ever sees the trimmed
    /// copy. A null stream throws ArgumentNullException before anything is read.
    /// </summary>
    internal PdfLoadedDocument(Stream stream, bool disposeStream)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        Stream trimmed = TrimStream(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }
        Load(trimmed);
    }

    /// <summary>
    /// The password is stored before Load because CheckEncryption reads it while authenticating
    /// against the encryption dictionary.
    /// </summary>
    internal PdfLoadedDocument(Stream stream, string password, bool disposeStream)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        Stream trimmed = TrimStream(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }
        this.password = password;
        Load(trimmed);
    }

    /// <summary>
    /// The caller's stream is never disposed here, only repositioned and read; setting
    /// isNewDocument after loading means Dispose closes only the in-memory copy.
    /// </summary>
    public PdfLoadedDocument(Stream stream)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        Stream trimmed = TrimStream(stream);
        Load(trimmed);
        isNewDocument = true;
    }

    /// <summary>
    /// Unlike the other stream constructors, a null password is rejected here; it is stored before
    /// loading so CheckEncryption can authenticate. isNewDocument stays false, so Dispose leaves
    /// the source stream open.
    /// </summary>
    public PdfLoadedDocument(Stream stream, string password)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        this.password = password;
        Stream trimmed = TrimStream(stream);
        Load(trimmed);
    }

    /// <summary>
    /// Dispose(false) skips the page renderer cleanup but still clears references and, for
    /// isNewDocument, closes the source stream.
    /// </summary>
    ~PdfLoadedDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A null name throws ArgumentNullException and a missing file throws ArgumentException. Files
    /// with the read-only attribute open through OpenRead; otherwise the file is opened for reading
    /// with read sharing, with OpenRead tried again if that raises an IOException.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        if (!File.Exists(filename))
        {
            throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        }
        FileInfo fileInfo = new FileInfo(filename);
        bool isReadOnlyFile = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnlyFile)
        {
            return fileInfo.OpenRead();
        }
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
    /// A null array throws ArgumentNullException; otherwise the array is wrapped in a MemoryStream
    /// for TrimStream to read.
    /// </summary>
    private static Stream OpenBytes(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// The source stream is rewound and must be writable. When encryption state, encryptor and
    /// incremental-update settings allow it, the document is saved straight over sourceStream from
    /// offset 0. Otherwise it is saved into memoryBuffer, and if a file name is known the current
    /// contents of sourceStream, read from position 0, are written to that file opened for writing.
    /// </summary>
    public void WriteToStream()
    {
        sourceStream.Position = 0L;
        if (!sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 15));
        }
        using (PdfWriterContext writer = new PdfWriterContext(sourceStream))
        {
            bool saveToBuffer = Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.HasChanged())
                || !FileStructure.IncrementalUpdate
                || !sourceStream.CanWrite;
            if (!saveToBuffer)
            {
                writer.SetPosition(0L);
                Save(sourceStream);
                return;
            }
            Save(memoryBuffer);
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Write))
            {
                int length = (int)sourceStream.Length;
                sourceStream.Position = 0L;
                byte[] buffer = new byte[length];
                sourceStream.Read(buffer, 0, length);
                fileStream.Write(buffer, 0, length);
                fileStream.Flush();
            }
        }
    }

    /// <summary>
    /// Acts only when formField is null, so repeated calls create at most one form; the new form is
    /// referenced from the catalog and attached so it is written on save.
    /// </summary>
    public void EnsureFormCreated()
    {
        if (formField == null)
        {
            formField = new PdfFormWidget(CrossTable);
            Catalog.SetReference(PdfNamedAction.b("", 18), new PdfIndirectReference(formField));
            Catalog.Attach(formField);
        }
    }

    /// <summary>
    /// A null or empty name throws ArgumentException, and a missing or empty form or an unknown
    /// name throws ApplicationException before the try block. Inside it, the signature dictionary
    /// is resolved whether stored inline or by reference, and a missing one returns false. Reading
    /// Form here can trigger the page scan done by the Form getter.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 8));
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException(PdfNamedAction.b("", 8));
        }
        PdfSignatureFieldWidget signatureField = FindSignatureField(form, signatureName);
        if (signatureField == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 8), signatureName));
        }
        PdfDictionary fieldDictionary = signatureField.Dictionary;
        try
        {
            PdfDictionary signatureDictionary;
            if (fieldDictionary.GetItem(PdfNamedAction.b("", 8)) is PdfIndirectReference)
            {
                signatureDictionary = (fieldDictionary.GetItem(PdfNamedAction.b("", 8)) as PdfIndirectReference).GetObject() as PdfDictionary;
            }
            else
            {
                signatureDictionary = fieldDictionary.GetItem(PdfNamedAction.b("", 8)) as PdfDictionary;
            }
            if (signatureDictionary == null)
            {
                return false;
            }
            PdfArray byteRange = signatureDictionary.GetItem(PdfNamedAction.b("", 8)) as PdfArray;
            byte[] signedData = ReadByteRange(byteRange);
            // A valid signature must also cover the end of the document: the last offset plus last
            // length of the byte range must equal the source length. For example, a range of 0,
            // 840, 960, 240 covers 1200 bytes, so a 1200-byte stream stays valid, while 1500 bytes
            // (data appended after signing) makes it false. The length is that of the trimmed
            // copy, so trailing zero bytes in the input do not count.
            bool isValid = PdfSignatureVerifier.FromDictionary(signatureDictionary).Verify(signedData);
            if (isValid)
            {
                int coveredLength = 0;
                if (byteRange.GetCount() >= 2)
                {
                    int lastOffset = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).IntValue();
                    int lastLength = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).IntValue();
                    coveredLength = lastOffset + lastLength;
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
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 8), signatureName));
        }
    }

    /// <summary>
    /// Negates VerifySignature, so its exceptions for bad names, missing forms or unreadable
    /// signatures propagate unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field whose Signature has the given name or whose dictionary
    /// holds a string entry equal to it; other field types are skipped, and null means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (fieldDictionary != null && fieldDictionary.GetItem(PdfNamedAction.b("", 3)) != null
                && (fieldDictionary.GetItem(PdfNamedAction.b("", 3)) as PdfString).GetValue() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// A missing or empty form throws ApplicationException. For each signature field with a child
    /// array, any child whose string entry equals a fixed value yields true at once. Otherwise the
    /// answer depends on whether a dictionary resolved from the catalog contains a particular key,
    /// and false when that dictionary is absent.
    /// </summary>
    internal bool HasSignedFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException(PdfNamedAction.b("", 2));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 2)))
            {
                continue;
            }
            PdfArray kids = PdfReferenceResolver.Dereference(fieldDictionary.GetItem(PdfNamedAction.b("", 2))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.b("", 2))
                    && (PdfReferenceResolver.Dereference(kid.GetItem(PdfNamedAction.b("", 2))) as PdfString).GetValue() == PdfNamedAction.b("", 2))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = PdfReferenceResolver.Dereference(Catalog.GetItem(PdfNamedAction.b("", 2))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ContainsKey(PdfNamedAction.b("", 2));
    }

    /// <summary>
    /// Uses the same traversal as HasSignedFields and the same preconditions, removing from the
    /// form each signature field that has a child matching the fixed value, then removing a key
    /// from the catalog dictionary when it is present.
    /// </summary>
    internal void RemoveUnsignedFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException(PdfNamedAction.b("", 8));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 8)))
            {
                continue;
            }
            PdfArray kids = PdfReferenceResolver.Dereference(fieldDictionary.GetItem(PdfNamedAction.b("", 8))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.b("", 8))
                    && (PdfReferenceResolver.Dereference(kid.GetItem(PdfNamedAction.b("", 8))) as PdfString).GetValue() == PdfNamedAction.b("", 8))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary permissions = PdfReferenceResolver.Dereference(Catalog.GetItem(PdfNamedAction.b("", 8))) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 8)))
        {
            permissions.Remove(PdfNamedAction.b("", 8));
        }
    }

    /// <summary>
    /// Returns null when no signature dictionary matches, when its entry is a PdfNull, or when
    /// reading the bytes throws; GetSignatureDictionary still throws for an empty name or form,
    /// because that call sits outside the try.
    /// </summary>
    internal byte[] GetSignatureData(string signatureName)
    {
        PdfDictionary signatureDictionary = GetSignatureDictionary(signatureName);
        if (signatureDictionary == null)
        {
            return null;
        }
        try
        {
            IPdfPrimitive entry = signatureDictionary.GetItem(PdfNamedAction.b("", 18));
            if (entry is PdfNull)
            {
                return null;
            }
            return PdfSignatureVerifier.FromDictionary(signatureDictionary).GetSignatureBytes();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// A missing or non-string entry makes the as-cast yield null and GetBytes throw, which is
    /// reported as ArgumentException naming the signature.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        PdfDictionary signatureDictionary = GetSignatureDictionary(signatureName);
        if (signatureDictionary == null)
        {
            return null;
        }
        try
        {
            return (signatureDictionary.GetItem(PdfNamedAction.b("", 16)) as PdfString).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 16), signatureName));
        }
    }

    /// <summary>
    /// Matches signature fields only by a string entry in the field dictionary, not by
    /// Signature.SignatureName as FindSignatureField also does. The matching entry is resolved
    /// whether inline or referenced; null means no field matched.
    /// </summary>
    internal PdfDictionary GetSignatureDictionary(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 19));
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException(PdfNamedAction.b("", 19));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.GetItem(PdfNamedAction.b("", 19)) == null)
            {
                continue;
            }
            if ((fieldDictionary.GetItem(PdfNamedAction.b("", 19)) as PdfString).GetValue() != signatureName)
            {
                continue;
            }
            if (fieldDictionary.GetItem(PdfNamedAction.b("", 19)) is PdfIndirectReference)
            {
                return (fieldDictionary.GetItem(PdfNamedAction.b("", 19)) as PdfIndirectReference).GetObject() as PdfDictionary;
            }
            return fieldDictionary.GetItem(PdfNamedAction.b("", 19)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// The array holds offset and length pairs, and an odd trailing element is ignored by the
    /// integer division. A first pass rejects negative values, ranges past the stream end and
    /// totals above int.MaxValue before anything is allocated; a second pass copies the ranges back
    /// to back. For example, 0, 100, 300, 50 on a 400-byte stream gives 150 bytes, with bytes 300
    /// to 349 starting at index 100, while 0, 100, 350, 60 throws because 350 + 60 exceeds 400.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = sourceStream.Length;
        long total = 0L;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumber).IntValue();
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            total += count;
            if (total > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }
        byte[] data = new byte[(int)total];
        int length = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            ReadSource(data, (byteRange.GetItem(2 * i) as PdfNumber).IntValue(), length, (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue());
            length += (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue();
        }
        return data;
    }

    /// <summary>
    /// The stream position is saved and restored so reading a range does not move the position
    /// other readers of sourceStream rely on; the return value is the count Read reports.
    /// </summary>
    private int ReadSource(byte[] buffer, int offset, int index, int count)
    {
        long position = sourceStream.Position;
        sourceStream.Seek(offset, SeekOrigin.Begin);
        int result = sourceStream.Read(buffer, index, count);
        sourceStream.Seek(position, SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Replaces any cached collection, makes sure the catalog has a names dictionary, and registers
    /// the new collection as its embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Any existing catalog reference under this key is replaced by one to the new, empty
    /// collection, which is also cached in bookmarks.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetReference(PdfNamedAction.b("", 7), new PdfIndirectReference(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// PrepareSave runs first. An incremental save needs an unchanged encryption state, an
    /// unchanged encryptor if encrypted, IncrementalUpdate enabled, and a version recomputed from
    /// the header and catalog that still equals FileStructure.Version, so raising the version
    /// forces a full rewrite. GetFileVersion(false) is used so this check does not alter
    /// FileStructure.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfWriterContext writer = new PdfWriterContext(stream))
        {
            PrepareSave();
            bool incremental = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && GetFileVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // The original bytes are copied first so the update written by WriteDocument
                // follows them, and isSaving is set before writing.
                CopySourceTo(writer);
                isSaving = true;
                WriteDocument(writer);
            }
            else
            {
                // A full rewrite runs through a new resolver over the same stream and encryption
                // dictionary; the finally block restores the loaded resolver even when writing
                // throws.
                PdfReferenceResolver crossTable = CrossTable;
                CrossTable = new PdfReferenceResolver(crossTable.GetStream(), crossTable.GetEncryptDictionary());
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    CrossTable = crossTable;
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there are fields to add and none exists; the fields are then
    /// added in list order, each bound to the given page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            EnsureFormCreated();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.AddField(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, which receives the source document, the page and the
    /// shared resource arrays.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> resources)
    {
        return Pages.Add(document, page, resources);
    }

    /// <summary>
    /// Usually already set during loading by SyncDocumentInformation. Otherwise the trailer's
    /// information entry is dereferenced, and when it is not a dictionary the base implementation's
    /// information object is used instead; either result is cached.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInfo != null)
            {
                return documentInfo;
            }
            PdfDictionary trailer = CrossTable.GetTrailer();
            PdfDictionary info = PdfReferenceResolver.Dereference(trailer.GetItem(PdfNamedAction.b("", 0))) as PdfDictionary;
            if (info == null)
            {
                documentInfo = base.DocumentInformation;
            }
            else
            {
                documentInfo = new PdfDocumentInformation(info, Catalog);
            }
            return documentInfo;
        }
    }

    /// <summary>
    /// Unlike Form, this never returns null: when Form yields no PdfFormWidget, EnsureFormCreated
    /// supplies an empty one.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureFormCreated();
        }
        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// isDisposed makes repeated calls no-ops. Page renderers are disposed only when disposing is
    /// true, so the finalizer path does not touch those objects. The source stream is closed only
    /// for isNewDocument instances, and the cached references are cleared in every case.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;
        if (disposing)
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
        if (isNewDocument && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }
        sourceStream = null;
        formField = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Dispose always runs after the base close, whatever the dispose argument is.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares the source stream, cross table,
    /// catalog and cached collections with this instance, and disposing either one affects both.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Gets or creates a dictionary in the catalog and replaces its number array with a fresh one.
    /// For each kid of the page-tree root, it appends the running page index followed by that kid's
    /// page-number element, with a default PdfPageNumber filling any null slot. The index grows by
    /// the size of each kid's own array, so kids holding 3 and 2 pages give 0, label0, 3, label1.
    /// pageNumbers is indexed by kid position and exists only after the DocumentPageNumber setter
    /// has run.
    /// </summary>
    internal void WriteIncrementalUpdate()
    {
        PdfDictionary labels = Catalog.GetItem(PdfNamedAction.b("", 6)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetItem(PdfNamedAction.b("", 6), labels);
        }
        PdfArray numbers = new PdfArray();
        labels.SetItem(PdfNamedAction.b("", 6), numbers);
        IPdfPrimitive pagesEntry = Catalog.GetItem(PdfNamedAction.b("", 6));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetItem(PdfNamedAction.b("", 6)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber pageNumber = pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.Add(new PdfNumber(pageIndex));
            PdfIndirectReference kidReference = kids.GetItem(i) as PdfIndirectReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetItem(PdfNamedAction.b("", 6)) as PdfArray;
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfObjectWrapper)pageNumber).GetElement());
        }
    }

    /// <summary>
    /// Fixed during loading by CheckEncryption.
    /// </summary>
    internal override bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
    }

    /// <summary>
    /// The stream must be readable and seekable, which the MemoryStream from TrimStream always is.
    /// Order matters: PdfObjects and sections are reset first; the cross-reference data is parsed
    /// explicitly if the resolver did not parse it; CrossTable must exist before CheckEncryption
    /// reads the trailer; the encryptor is registered before the catalog is built; and
    /// SyncDocumentInformation and the version check both need Catalog.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
        }
        sourceStream = stream;
        PdfXrefTable objects = new PdfXrefTable();
        PdfObjects = objects;
        m_sections = new PdfSectionCollection(this);
        PdfReferenceResolver crossTable = new PdfReferenceResolver(stream, this);
        if (!crossTable.GetCrossReference().IsParsed)
        {
            PdfParser parser = new PdfParser(stream, crossTable.GetCrossReference());
            var entries = parser.ReadCrossReference();
            crossTable.GetCrossReference().Load(entries, crossTable);
        }
        CrossTable = crossTable;
        isEncrypted = CheckEncryption();
        Catalog = CreateCatalog();
        SyncDocumentInformation();
        ReadFileVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// When the catalog has this dictionary with the boolean entry, its value sets TaggedPdf;
    /// otherwise TaggedPdf keeps its current value.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.GetCatalog().GetItem(PdfNamedAction.b("", 8)) as PdfDictionary;
        if (markInfo == null || !markInfo.ContainsKey(PdfNamedAction.b("", 8)))
        {
            return;
        }
        PdfBoolean marked = markInfo.GetItem(PdfNamedAction.b("", 8)) as PdfBoolean;
        FileStructure.TaggedPdf = marked.GetValue();
    }

    /// <summary>
    /// LoadFile is true only while the version is computed, and GetFileVersion(true) may switch off
    /// IncrementalUpdate for one version.
    /// </summary>
    private void ReadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = GetFileVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to 1.5 when the first line lacks the expected prefix, when no further line follows
    /// it, or when the text matches none of the fixed strings. When the catalog names a version, a
    /// prefixed form of it replaces the line read from the file if string.Compare ranks it higher.
    /// One matched branch also disables incremental updates, but only when updateStructure is true.
    /// </summary>
    private LanvoDex.PdfVersion GetFileVersion(bool updateStructure)
    {
        LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(sourceStream);
        reader.Seek(0L);
        string header = reader.ReadLine();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 18)))
        {
            IPdfPrimitive versionEntry = Catalog.GetItem(PdfNamedAction.b("", 18));
            if (versionEntry is PdfIndirectReference)
            {
                versionEntry = (versionEntry as PdfIndirectReference).GetObject();
            }
            catalogVersion = string.Concat(PdfNamedAction.b("", 18), (versionEntry as PdfName).GetValue());
        }
        if (!header.StartsWith(PdfNamedAction.b("", 18)))
        {
            return version;
        }
        header = reader.ReadLine();
        if (header == null)
        {
            return version;
        }
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        if (header == PdfNamedAction.b("", 18))
        {
            version = LanvoDex.PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", 18))
        {
            version = LanvoDex.PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", 18))
        {
            version = LanvoDex.PdfVersion.Version1_2;
            if (updateStructure)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.b("", 18))
        {
            version = LanvoDex.PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", 18))
        {
            version = LanvoDex.PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", 18))
        {
            version = LanvoDex.PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", 18))
        {
            version = LanvoDex.PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", 18))
        {
            version = LanvoDex.PdfVersion.Version1_7;
        }
        return version;
    }

    /// <summary>
    /// The raw catalog dictionary is replaced in PdfObjects by its SignatureHandler wrapper, so
    /// later lookups and writes go through the wrapper.
    /// </summary>
    private SignatureHandler CreateCatalog()
    {
        SignatureHandler catalog = new SignatureHandler(this, CrossTable.GetCatalog());
        PdfObjects.Replace(CrossTable.GetCatalog(), catalog);
        DetectModifications(catalog);
        return catalog;
    }

    /// <summary>
    /// Looks up a catalog entry, inline or referenced, and sets IsModified when the resolved
    /// dictionary holds particular keys. The second block repeats a similar check only when the
    /// flag is still false and the catalog has the entry.
    /// </summary>
    private void DetectModifications(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.b("", 17)))
        {
            if (catalog.GetItem(PdfNamedAction.b("", 17)) is PdfIndirectReference)
            {
                PdfIndirectReference reference = catalog.GetItem(PdfNamedAction.b("", 17)) as PdfIndirectReference;
                PdfDictionary entry = reference.GetObject() as PdfDictionary;
                if (entry != null && entry.ContainsKey(PdfNamedAction.b("", 17)))
                {
                    IsModified = true;
                }
            }
            else if (catalog.GetItem(PdfNamedAction.b("", 17)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.GetItem(PdfNamedAction.b("", 17)) as PdfDictionary;
                if (entry.ContainsKey(PdfNamedAction.b("", 17)) || entry.ContainsKey(PdfNamedAction.b("", 17)))
                {
                    IsModified = true;
                }
            }
        }
        if (IsModified || !catalog.ContainsKey(PdfNamedAction.b("", 17)))
        {
            return;
        }
        if (catalog.GetItem(PdfNamedAction.b("", 17)) is PdfIndirectReference)
        {
            PdfIndirectReference reference = catalog.GetItem(PdfNamedAction.b("", 17)) as PdfIndirectReference;
            PdfDictionary entry = reference.GetObject() as PdfDictionary;
            if (entry != null && (entry.ContainsKey(PdfNamedAction.b("", 17)) || entry.ContainsKey(PdfNamedAction.b("", 17))))
            {
                IsModified = true;
            }
        }
        else if (catalog.GetItem(PdfNamedAction.b("", 17)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.GetItem(PdfNamedAction.b("", 17)) as PdfDictionary;
            if (entry.ContainsKey(PdfNamedAction.b("", 17)) || entry.ContainsKey(PdfNamedAction.b("", 17)))
            {
                IsModified = true;
            }
        }
    }

    /// <summary>
    /// An inline information dictionary is wrapped in a new indirect reference and registered with
    /// the cross table's objects, while a referenced one is simply dereferenced.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetItem(PdfNamedAction.b("", 13));
        if (infoEntry != null)
        {
            if (infoEntry is PdfIndirectReference)
            {
                info = PdfReferenceResolver.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfIndirectReference reference = new PdfIndirectReference(infoEntry);
                info = PdfReferenceResolver.Dereference(reference) as PdfDictionary;
                CrossTable.GetObjects().Register(info);
            }
        }
        // Only for encrypted documents with XMP metadata, each information string that exists and
        // differs from a non-empty XMP value (producer, title, creator, creator tool, modify and
        // create dates) is overwritten by the XMP value; the dates are formatted with a fixed
        // pattern.
        if (info != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();
            if (info.ContainsKey(PdfNamedAction.b("", 13)) && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.b("", 13)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", 13), new PdfString(metadata.PDFSchema.GetProducer()));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 13)) && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetItem(PdfNamedAction.b("", 13)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", 13), new PdfString(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 13)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetText() != (info.GetItem(PdfNamedAction.b("", 13)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", 13), new PdfString(metadata.DublinCoreSchema.GetCreator().GetText()));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 13)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.b("", 13)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", 13), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 13)) && metadata.BasicSchema != null)
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                if (modifyDate.ToString() != string.Empty
                    && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.b("", 13)) as PdfString).GetValue())
                {
                    DateTime value = metadata.BasicSchema.GetModifyDate();
                    info.SetItem(PdfNamedAction.b("", 13), new PdfString(value.ToString(PdfNamedAction.b("", 13))));
                }
            }
            if (info.ContainsKey(PdfNamedAction.b("", 13)) && metadata.BasicSchema != null)
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                if (createDate.ToString() != string.Empty
                    && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.b("", 13)) as PdfString).GetValue())
                {
                    DateTime value = metadata.BasicSchema.GetCreateDate();
                    info.SetItem(PdfNamedAction.b("", 13), new PdfString(value.ToString(PdfNamedAction.b("", 13))));
                }
            }
        }
        // The raw dictionary is replaced in PdfObjects by the wrapper's element, so changes made
        // through DocumentInformation are what gets written.
        if (info != null)
        {
            documentInfo = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfObjectWrapper)documentInfo).GetElement());
        }
    }

    /// <summary>
    /// Returns false when there is no encryption dictionary. A null password becomes an empty
    /// string before authentication. The trailer must hold an ID array whose first element serves
    /// as the document ID, or PdfDocumentException is thrown.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        if (encryptDictionary == null)
        {
            return encrypted;
        }
        if (password == null)
        {
            password = string.Empty;
        }
        IPdfPrimitive id = trailer.GetItem(PdfNamedAction.b("", 1));
        if (id == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 1));
        }
        PdfArray idArray = id as PdfArray;
        PdfString documentId = idArray.GetItem(0) as PdfString;
        encrypted = true;
        SecurityHandler handler = new SecurityHandler();
        // The optional boolean in the encryption dictionary is applied before ReadDictionary, and
        // failed authentication throws PdfDocumentException.
        if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 1)))
        {
            handler.SetEncryptMetadata((encryptDictionary.GetItem(PdfNamedAction.b("", 1)) as PdfBoolean).GetValue());
        }
        handler.ReadDictionary(encryptDictionary);
        if (!handler.Authenticate(password, documentId))
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 1));
        }
        // After authentication the encryption dictionary is marked as not encrypted, Security is
        // replaced by a new object holding the handler, and the handler is given to the cross
        // table for later object reads.
        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = handler;
        Security = security;
        CrossTable.SetEncryptor(handler);
        return encrypted;
    }

    /// <summary>
    /// When the resolved form dictionary has no usable entry and the catalog contains the key, the
    /// form is resolved again from the catalog. The result is null when the resolved value is not a
    /// dictionary, which makes the Form getter try its other paths.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        SignatureHandler catalog = Catalog;
        PdfDictionary form = PdfReferenceResolver.Dereference(catalog.GetItem(PdfNamedAction.b("", 13))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (form != null && form.ContainsKey(PdfNamedAction.b("", 13)))
        {
            fields = form.GetItem(PdfNamedAction.b("", 13)) as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.b("", 13)) && fields.GetCount() == 0)
        {
            form = PdfReferenceResolver.Dereference(catalog.GetItem(PdfNamedAction.b("", 13))) as PdfDictionary;
        }
        return form;
    }

    /// <summary>
    /// Yields null when the resolved catalog entry is not a dictionary, which makes the Attachments
    /// getter create an empty collection.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        SignatureHandler catalog = Catalog;
        return PdfReferenceResolver.Dereference(catalog.GetItem(PdfNamedAction.b("", 12))) as PdfDictionary;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table writes, so label changes are part of the
    /// output; SaveContext is replaced only after writing has finished.
    /// </summary>
    private void WriteDocument(PdfWriterContext writer)
    {
        writer.SetDocument(this);
        if (pageNumbersChanged)
        {
            WriteIncrementalUpdate();
        }
        CrossTable.Write(writer);
        PdfSaveContext saveContext = new PdfSaveContext(writer);
        SaveContext = saveContext;
    }

    /// <summary>
    /// Copies the whole source into the writer so an incremental update is appended after the
    /// original bytes; the int cast limits a single read to int.MaxValue bytes.
    /// </summary>
    private void CopySourceTo(PdfWriterContext writer)
    {
        long length = sourceStream.Length;
        byte[] buffer = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    /// <summary>
    /// Reads the whole input from position 0, drops trailing zero bytes and returns a new
    /// MemoryStream with the rest, so sourceStream is always a private, writable, seekable copy and
    /// the caller's stream is only repositioned and read. For example, a 1000-byte input ending in
    /// 24 zero bytes becomes a 976-byte stream.
    /// </summary>
    private Stream TrimStream(Stream stream)
    {
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(buffer, 0, buffer.Length);
        int length = buffer.Length - 1;
        while (buffer[length] == 0)
        {
            length--;
        }
        byte[] trimmed = new byte[length + 1];
        Array.Copy(buffer, trimmed, length + 1);
        buffer = null;
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return memoryStream;
    }
}
