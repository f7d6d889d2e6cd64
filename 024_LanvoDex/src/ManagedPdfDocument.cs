/*
 * Loads a PDF from a path, a byte array or a stream by first copying the input into a private
 * memory stream with trailing zero bytes removed. Load then builds the object resolver, runs the
 * security step with the supplied password, wraps the catalog and records the file version and
 * tagged state. Attachments, form, bookmarks, security handler and conformance level are built on
 * first access and cached in fields. When no form dictionary exists, the form getter may scan
 * pages for terminal field annotations. Signature queries read the signed byte ranges back out of
 * the loaded copy. Save either replays the original bytes and appends changes, or rewrites
 * everything through a temporary resolver that is swapped back afterwards; disposal releases page
 * canvases and the streams.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class ManagedPdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set by CheckCatalogEntries during load; nothing in this class clears it.
    /// </summary>
    internal bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    /// <summary>
    /// The setter appends each assigned label to pageNumbers, creating the collection on first use.
    /// It also sets isModified, so the next WriteDocument rebuilds the label array through
    /// InitializeOutlines.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            isModified = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Stored by the password constructors after loading; opening itself uses permissionKey, not
    /// this property.
    /// </summary>
    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    /// <summary>
    /// Built once. When the catalog has no names dictionary, CreateAttachments makes an empty
    /// collection and registers it. Otherwise the existing dictionary is wrapped and the collection
    /// handed to the catalog. Later calls return the cached collection.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary namesDictionary = GetNamesDictionary();
                if (namesDictionary == null)
                {
                    CreateAttachments();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(namesDictionary, CrossTable);
                    Catalog.ᜀ(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept. The setter stores any other value as RGB, and the
    /// getter reports RGB for anything outside those three.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            {
                colorSpace = value;
                return;
            }
            colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Read by the Form getter when no form dictionary is found: a linearized document then gets a
    /// new empty form registered in the catalog, while a non-linearized one falls back to scanning
    /// pages.
    /// </summary>
    public bool IsLinearized
    {
        get { return isLinearized; }
        set { isLinearized = value; }
    }

    /// <summary>
    /// The cached form is returned as soon as one exists, so the lookups below run only until a
    /// form is found or created.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form != null)
            {
                return form;
            }
            PdfDictionary formDictionary = FindPagesDictionary();
            if (formDictionary != null)
            {
                form = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.ᜀ(form);
            }
            else if (IsLinearized)
            {
                form = new PdfFormWidget(CrossTable);
                Catalog.ᜁ(PdfNamedAction.b("", 3), (IPdfObject)new spr᷺((j)form));
                Catalog.ᜀ(form);
            }
            // iwm makes the page scan run at most once per document, even when it finds no fields
            // and form stays null.
            if (form == null && !iwm)
            {
                iwm = true;
                CollectTerminalFields();
            }
            // The value handed to the form comes from a boolean entry of the form dictionary; a
            // missing entry, or one that is not a PdfBoolean, yields false.
            if (formDictionary != null && form != null)
            {
                PdfBoolean needAppearances = formDictionary.ᜆ(PdfNamedAction.b("", 3))
                    ? formDictionary.ᜈ(PdfNamedAction.b("", 3)) as PdfBoolean
                    : null;
                form.ᜄ(needAppearances != null && needAppearances.ᜃ());
            }
            return form;
        }
    }

    /// <summary>
    /// Builds a form from field annotations when the document has no form dictionary. A throwaway
    /// PdfFormWidget resolves each terminal annotation of every PdfPageWidget into a field. The
    /// real form is created and registered only on the first successful match, so a document with
    /// no matching annotations keeps form null. Nothing is scanned while PdfPageBase.dkd is set.
    /// </summary>
    private void CollectTerminalFields()
    {
        PdfFormWidget lookupForm = new PdfFormWidget(CrossTable);
        if (PdfPageBase.dkd)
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
                PdfField field = lookupForm.FieldsWidget.ᜀ(annotation);
                if (field == null)
                {
                    continue;
                }
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.ᜀ(form);
                }
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.ᜀ(field);
            }
        }
    }

    /// <summary>
    /// When the catalog holds the outline entry, the referenced dictionary is resolved and wrapped,
    /// and the new collection's ᜈ() is called. Otherwise CreateBookmarks makes an empty collection
    /// and links it into the catalog. Either way the result is cached.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ᜆ(PdfNamedAction.b("", 15)))
                {
                    PdfDictionary outlines = ObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 15))) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.ᜈ();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Created on first access with this document and kept for the document's lifetime.
    /// </summary>
    internal biu SecurityHandler
    {
        get
        {
            if (securityHandler == null)
            {
                securityHandler = new biu(this);
            }
            return securityHandler;
        }
    }

    /// <summary>
    /// A stored level other than None is returned directly. None triggers a fresh detection, so
    /// assigning None through the setter forces the next read to inspect the document again.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            // The output intents entry may be a reference or a direct array. Each element is
            // likewise resolved from a reference when needed and skipped when it is not a
            // dictionary.
            IPdfObject intentsObject = Catalog.ᜈ(PdfNamedAction.b("", 4));
            if (intentsObject is spr᷺)
            {
                intentsObject = ((spr᷺)intentsObject).ᜅ();
            }
            sprᤳ outputIntents = intentsObject as sprᤳ;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.ᜊ(); i++)
                {
                    PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
                    if (intent == null && outputIntents.ᜂ(i) is spr᷺)
                    {
                        intent = ((spr᷺)outputIntents.ᜂ(i)).ᜅ() as PdfDictionary;
                    }
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.ᜈ(PdfNamedAction.b("", 4)) as PdfName;
                    if (subtype.ᜅ() == PdfNamedAction.b("", 4))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.ᜅ() == PdfNamedAction.b("", 4) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 4)))
                    {
                        PdfString version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 4)) as PdfString;
                        if (version.ᜆ() == PdfNamedAction.b("", 4))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
                // When output intents are present, any outcome other than Pdf_A1B ends here,
                // including None when no intent matched. A Pdf_A1B result continues into the XMP
                // scan below, which can replace it.
                if (conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                {
                    return conformanceLevel;
                }
            }
            string partName = PdfNamedAction.b("", 4);
            string conformanceName = PdfNamedAction.b("", 4);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Each child of each description node is tested in order. The first test uses its two
            // attributes; then, if its inner XML contains a marker, child elements are checked for
            // Pdf_A1B, Pdf_A1A and Pdf_A2A. The first match stops both loops.
            foreach (XmlNode description in xmpMeta.ChildNodes)
            {
                foreach (XmlNode node in description.ChildNodes)
                {
                    XmlAttribute partAttribute = node.Attributes[partName];
                    XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.b("", 4)
                        && conformanceAttribute.Value == PdfNamedAction.b("", 4))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (!node.InnerXml.Contains(PdfNamedAction.b("", 4)))
                    {
                        continue;
                    }
                    if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 4)
                        && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 4))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 4)
                        && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 4))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                    if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 4)
                        && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 4))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A2A;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            // When no XMP node matches, the level is reset to None, which also discards a Pdf_A1B
            // found from output intents.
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
    /// The chained constructor is told to dispose the opened file, so the file handle is closed
    /// right after its bytes are copied. filePath is kept so SaveToFile can write back to it.
    /// </summary>
    public ManagedPdfDocument(string filename) : this(OpenFile(filename), true)
    {
        isNewDocument = true;
        filePath = filename;
    }

    /// <summary>
    /// Same as the path constructor, except that the password also reaches the security step during
    /// load.
    /// </summary>
    public ManagedPdfDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        isNewDocument = true;
        Password = password;
        filePath = filename;
    }

    /// <summary>
    /// CreateStream wraps the array, and the wrapper is disposed after copying. No path is stored,
    /// so SaveToFile stops before writing to any file.
    /// </summary>
    public ManagedPdfDocument(byte[] data) : this(CreateStream(data), true)
    {
        isNewDocument = true;
    }

    public ManagedPdfDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        Password = password;
        isNewDocument = true;
    }

    /// <summary>
    /// Shared by the path and byte-array constructors. memoryStream is created before the null
    /// check and later receives the output of a full save in SaveToFile. The input is copied before
    /// disposal, so the document never reads the caller's stream after construction.
    /// </summary>
    internal ManagedPdfDocument(Stream stream, bool disposeStream)
    {
        memoryStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        Stream copy = CopyStream(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }
        Load(copy);
    }

    /// <summary>
    /// permissionKey is assigned before Load because Load passes it by reference into the security
    /// step that sets isEncrypted.
    /// </summary>
    internal ManagedPdfDocument(Stream stream, string password, bool disposeStream)
    {
        memoryStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        Stream copy = CopyStream(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }
        permissionKey = password;
        Load(copy);
    }

    /// <summary>
    /// Unlike the internal overloads, this one leaves the caller's stream open; the caller keeps
    /// ownership while the document works on its own copy.
    /// </summary>
    public ManagedPdfDocument(Stream stream)
    {
        memoryStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        Stream copy = CopyStream(stream);
        Load(copy);
        isNewDocument = true;
    }

    /// <summary>
    /// Both arguments are required; a null password throws instead of being treated as no password.
    /// </summary>
    public ManagedPdfDocument(Stream stream, string password)
    {
        memoryStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        permissionKey = password;
        Stream copy = CopyStream(stream);
        Load(copy);
    }

    /// <summary>
    /// Runs only when Dispose was never called. It passes false so page canvases are left alone,
    /// since other managed objects may already have been finalized.
    /// </summary>
    ~ManagedPdfDocument()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// A null path or a missing file throws before anything is opened. A file that is not read-only
    /// is first opened for reading with read sharing, falling back to OpenRead on an IOException. A
    /// read-only file goes straight to OpenRead.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        if (!File.Exists(filename))
        {
            throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        }
        FileInfo fileInfo = new FileInfo(filename);
        bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (!isReadOnly)
        {
            try
            {
                return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                return fileInfo.OpenRead();
            }
        }
        return fileInfo.OpenRead();
    }

    /// <summary>
    /// A MemoryStream over an array wraps the array without copying it; the later CopyStream makes
    /// the copy the document actually uses.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        MemoryStream stream = new MemoryStream(data);
        return stream;
    }

    /// <summary>
    /// Writes the document back either into the loaded stream or to the original path. Throws
    /// PdfException when the loaded stream is not writable.
    /// </summary>
    public void SaveToFile()
    {
        fileStream.Position = 0;
        if (!fileStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 9));
        }
        using (PdfWriter writer = new PdfWriter(fileStream))
        {
            // A full save is needed in three cases: encryption was switched on or off since
            // loading, the encryptor's uhr() returns true for an encrypted document, or
            // incremental update is disabled, for example by a version 1.2 header found at load.
            bool fullSave = Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.uhr())
                || !FileStructure.IncrementalUpdate
                || !fileStream.CanWrite;
            // Otherwise Save writes straight into fileStream. Save then applies its own test,
            // including a version check, to choose between appending and rewriting.
            if (!fullSave)
            {
                writer.ᜁ(0L);
                Save(fileStream);
                return;
            }
            // The full rewrite goes into memoryStream. When the document came from a stream or
            // byte array there is no filePath, and the method stops here.
            Save((Stream)memoryStream);
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                int length = (int)fileStream.Length;
                fileStream.Position = 0;
                byte[] buffer = new byte[length];
                fileStream.Read(buffer, 0, length);
                file.Write(buffer, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists. Otherwise it creates an empty form, stores a
    /// reference to it in the catalog and registers it, so repeated calls never add a second form.
    /// </summary>
    public void CreateForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 17), (IPdfObject)new spr᷺((j)form));
            Catalog.ᜀ(form);
        }
    }

    /// <summary>
    /// Throws ArgumentException for a null or empty name. Throws ApplicationException when the form
    /// has no fields or when no signature field carries the name. Returns false when the field has
    /// no signature dictionary.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (string.IsNullOrEmpty(signatureName))
        {
            throw new ArgumentException(PdfNamedAction.b("", 12));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 12));
        }
        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 12), signatureName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        bool isValid;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", 12)) is spr᷺)
            {
                signature = ((spr᷺)fieldDictionary.ᜈ(PdfNamedAction.b("", 12))).ᜅ() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            sprᤳ byteRange = signature.ᜈ(PdfNamedAction.b("", 12)) as sprᤳ;
            // Example: a range array of 0, 100, 200, 50 in a 250-byte file yields 150 signed
            // bytes: the first 100 from offset 0 and the next 50 from offset 200. The last pair
            // ends at 200 + 50 = 250.
            byte[] signedBytes = GetSignedBytes(byteRange);
            isValid = sprᢆ.ᜀ(signature).ᜀ(signedBytes);
            if (isValid)
            {
                int coveredLength = 0;
                if (byteRange.ᜊ() >= 2)
                {
                    int start = (byteRange.ᜂ(byteRange.ᜊ() - 2) as PdfNumber).ᜀ();
                    int length = (byteRange.ᜂ(byteRange.ᜊ() - 1) as PdfNumber).ᜀ();
                    coveredLength = start + length;
                }
                // Even after sprᢆ accepts the bytes, the result becomes false unless the last
                // range ends exactly at the stream length, so any bytes after the signed part make
                // the check fail.
                if (fileStream.Length != coveredLength)
                {
                    isValid = false;
                }
            }
        }
        catch (Exception)
        {
            // Any failure inside the try, including a malformed byte range, surfaces as
            // ArgumentException naming the signature.
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 12), signatureName));
        }
        return isValid;
    }

    /// <summary>
    /// The inverse of VerifySignature, so its exceptions propagate instead of being reported as an
    /// invalid signature.
    /// </summary>
    internal bool IsSignatureInvalid(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field whose Signature object carries the name, or whose
    /// dictionary holds a matching string entry. Non-signature fields are skipped, and null means
    /// no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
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
            if (fieldDictionary != null && fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfString).ᜆ() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as a signature field's reference array contains a dictionary whose
    /// resolved string entry equals a fixed value. Failing that, it returns true when the catalog's
    /// permissions dictionary holds its entry. Throws ApplicationException when the form has no
    /// fields.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 5));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", 5)))
            {
                continue;
            }
            sprᤳ references = ObjectResolver.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", 5))) as sprᤳ;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 5))
                    && (ObjectResolver.ᜂ(reference.ᜈ(PdfNamedAction.b("", 5))) as PdfString).ᜆ() == PdfNamedAction.b("", 5))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = ObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 5))) as PdfDictionary;
        if (permissions != null && permissions.ᜆ(PdfNamedAction.b("", 5)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes signature fields whose reference array passes the same test as in HasSignatures. It
    /// then deletes the entry from the catalog's permissions dictionary when that entry is present.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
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
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", 14)))
            {
                continue;
            }
            sprᤳ references = ObjectResolver.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", 14))) as sprᤳ;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 14))
                    && (ObjectResolver.ᜂ(reference.ᜈ(PdfNamedAction.b("", 14))) as PdfString).ᜆ() == PdfNamedAction.b("", 14))
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary permissions = ObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 14))) as PdfDictionary;
        if (permissions.ᜆ(PdfNamedAction.b("", 14)))
        {
            permissions.ᜇ(PdfNamedAction.b("", 14));
        }
    }

    /// <summary>
    /// Finds the signature field named in its dictionary string entry or by its Signature object,
    /// and returns the entry after it cast to a signature field, so a following non-signature field
    /// yields null. When the match is the last entry, the match itself is returned. When nothing
    /// matches, the last entry cast to a signature field is returned.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            bool nameMatches = fieldDictionary != null
                && fieldDictionary.ᜈ(PdfNamedAction.b("", 4)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", 4)) as PdfString).ᜆ() == signatureName;
            if (!nameMatches && (field.Signature == null || field.Signature.SignatureName != signatureName))
            {
                continue;
            }
            if (i != formWidget.FieldsWidget.Count - 1)
            {
                return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            }
            return field;
        }
        return field;
    }

    /// <summary>
    /// Returns null when no signature dictionary has the name, when its entry is an spr⃥ value, or
    /// when the computation throws. Otherwise the bytes come from the sprᢆ object built from the
    /// dictionary. The lookup sits outside the try, so its exceptions for an empty name or a form
    /// without fields still propagate.
    /// </summary>
    internal byte[] GetSignatureHash(string signatureName)
    {
        PdfDictionary signature = FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        byte[] hash;
        try
        {
            IPdfObject contents = signature.ᜈ(PdfNamedAction.b("", 5));
            if (contents is spr⃥)
            {
                hash = null;
            }
            else
            {
                hash = sprᢆ.ᜀ(signature).ᜄ();
            }
        }
        catch
        {
            return null;
        }
        return hash;
    }

    /// <summary>
    /// Unlike GetSignatureHash, a failure here is rethrown as ArgumentException. A missing or
    /// non-string entry fails through the null result of the cast.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        PdfDictionary signature = FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        byte[] contents;
        try
        {
            contents = (signature.ᜈ(PdfNamedAction.b("", 2)) as PdfString).ᜎ();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 2), signatureName));
        }
        return contents;
    }

    /// <summary>
    /// Walks the signature fields in order and returns the first whose string entry equals the
    /// name, resolving the stored value from a reference when needed. Null means no field matched.
    /// Throws ArgumentException for a null or empty name and ApplicationException for a form
    /// without fields.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        if (string.IsNullOrEmpty(signatureName))
        {
            throw new ArgumentException(PdfNamedAction.b("", 18));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 18));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) == null)
            {
                continue;
            }
            if ((fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfString).ᜆ() != signatureName)
            {
                continue;
            }
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) is spr᷺)
            {
                return ((spr᷺)fieldDictionary.ᜈ(PdfNamedAction.b("", 18))).ᜅ() as PdfDictionary;
            }
            return fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Reads the range pairs, each a start offset followed by a count, and concatenates those
    /// slices of fileStream. Every pair is checked before allocation: a negative value, a slice
    /// running past the end, or a total longer than the stream throws PdfException, so the buffer
    /// never exceeds the stream length. The integer division ignores an odd trailing element.
    /// </summary>
    private byte[] GetSignedBytes(sprᤳ byteRange)
    {
        long fileLength = fileStream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.ᜊ() / 2; i++)
        {
            int start = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
            int count = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            // The comparison subtracts count from fileLength, computed as a long, instead of
            // adding two ints, so a large start and count cannot overflow the test.
            if (start < 0 || count < 0 || start > fileLength - count)
            {
                throw new PdfException("Invalid signature byte range.");
            }
            length += count;
            if (length > fileLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
        }
        byte[] data = new byte[length];
        int position = 0;
        for (int i = 0; i < byteRange.ᜊ() / 2; i++)
        {
            int count = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            ReadBytes(data, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), position, count);
            position += count;
        }
        return data;
    }

    /// <summary>
    /// Reads count bytes from offset into buffer at index, then restores the previous stream
    /// position, so other readers of fileStream see no change in position. The return value is the
    /// number of bytes actually read, which can be fewer than requested.
    /// </summary>
    private int ReadBytes(byte[] buffer, int offset, int index, int count)
    {
        long position = fileStream.Position;
        fileStream.Seek(offset, SeekOrigin.Begin);
        int read = fileStream.Read(buffer, index, count);
        fileStream.Seek(position, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection with a new empty one and hands it to the catalog.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached collection with a new empty one and stores a reference to it in the
    /// catalog.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 3), (IPdfObject)new spr᷺((j)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// ᜣ() runs before the save decision. Incremental saving requires the same conditions
    /// SaveToFile checks, plus a match between the version read from the stream now and
    /// FileStructure.Version. GetFileVersion is called with false, so this check never turns
    /// incremental update off.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            ᜣ();
            bool incremental = Security.Enabled == isEncrypted
                && !(isEncrypted && Security.Encryptor.uhr())
                && FileStructure.IncrementalUpdate
                && GetFileVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // Incremental save: the original bytes are written unchanged first, and
                // WriteDocument appends after them. isSaved is set before the write.
                CopyOriginal(writer);
                isSaved = true;
                WriteDocument(writer);
                return;
            }
            // Full rewrite: a fresh ObjectResolver built from two values of the current one
            // replaces the table for the duration of the write. The finally block reinstates the
            // original even if writing throws, so the document stays usable for further edits and
            // saves.
            ObjectResolver originalTable = CrossTable;
            base.ᜀ(new ObjectResolver(originalTable.ᜉ(), originalTable.ᜇ()));
            CrossTable.ᜂ((PdfDocumentBase)this);
            if (originalTable.ᜋ() != null)
            {
                // Only entries whose lower-cased key equals a fixed name are carried into the new
                // resolver's dictionary; all others are left behind.
                foreach (KeyValuePair<PdfName, IPdfObject> entry in originalTable.ᜋ().gql())
                {
                    if (entry.Key != null && entry.Key.ᜅ().ToLower() == PdfNamedAction.b("", 11))
                    {
                        CrossTable.ᜋ().gql().Add(entry.Key, entry.Value);
                    }
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                base.ᜀ(originalTable);
            }
        }
    }

    /// <summary>
    /// The form is created only when there is at least one field to add; then every field is added
    /// against the given page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }
        for (int i = 0; i < fields.Count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, passing the source document and the reference arrays
    /// through.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<sprᤳ> references)
    {
        PdfPageBase clonedPage = Pages.ᜀ(document, page, references);
        return clonedPage;
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get { return base.DocumentInformation; }
    }

    /// <summary>
    /// Guarantees a form by creating one when the Form getter finds none.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            CreateForm();
        }
        return Form;
    }

    /// <summary>
    /// Releases resources on the managed path and suppresses the finalizer, since nothing is left
    /// for it to do.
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
    /// isDisposed makes the body run once, whichever of Dispose and the finalizer comes first.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;
        // Page canvases are disposed only on the Dispose path, where they are still reachable.
        if (disposing)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                sprᵑ canvas = Pages[i].RenderPage;
                if (canvas != null)
                {
                    canvas.Dispose();
                }
            }
        }
        // fileStream is closed only when isNewDocument is set, which the path, byte-array and
        // single-stream constructors do. The references below are cleared in every case.
        if (isNewDocument && fileStream != null)
        {
            fileStream.Close();
            fileStream.Dispose();
        }
        if (memoryStream != null)
        {
            memoryStream.Close();
            memoryStream = null;
        }
        fileStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears sections and runs the base close before Dispose, which then releases streams and
    /// cached objects.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares fileStream, memoryStream, the
    /// form, the bookmarks and the catalog with this instance. Disposing either one closes the
    /// memory stream both use.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Builds the label number array from pageNumbers. For each kid of the pages dictionary, it
    /// appends the running page index and then the kid's label object, using a default
    /// PdfPageNumber where none is set. Example: kids holding 3 and 2 pages give 0, label 0, 3,
    /// label 1. The array replaces any earlier one in the labels dictionary, which is created in
    /// the catalog when absent.
    /// </summary>
    internal void InitializeOutlines()
    {
        PdfDictionary labels = Catalog.ᜈ(PdfNamedAction.b("", 7)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.ᜀ(PdfNamedAction.b("", 7), (IPdfObject)labels);
        }
        sprᤳ numbers = new sprᤳ();
        labels.ᜀ(PdfNamedAction.b("", 7), (IPdfObject)numbers);
        IPdfObject pagesReference = Catalog.ᜈ(PdfNamedAction.b("", 7));
        PdfDictionary pages = CrossTable.ᜄ(pagesReference) as PdfDictionary;
        sprᤳ kids = pages.ᜈ(PdfNamedAction.b("", 7)) as sprᤳ;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜊ(); i++)
        {
            PdfPageNumber label = pageNumbers[i];
            if (label == null)
            {
                label = new PdfPageNumber();
            }
            numbers.ᜃ((IPdfObject)new PdfNumber(pageIndex));
            spr᷺ kidReference = kids.ᜂ(i) as spr᷺;
            PdfDictionary kid = CrossTable.ᜄ((IPdfObject)kidReference) as PdfDictionary;
            sprᤳ kidPages = kid.ᜈ(PdfNamedAction.b("", 7)) as sprᤳ;
            pageIndex += kidPages.ᜊ();
            numbers.ᜃ(((j)label).ᜀ());
        }
    }

    /// <summary>
    /// Set by the security step in Load. Save and SaveToFile compare it with Security.Enabled to
    /// detect a change of encryption.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    /// <summary>
    /// The stream must be readable and seekable, since parsing and later signature reads seek in
    /// it; it becomes fileStream for the document's lifetime. CrossReferenceReader runs only when
    /// resolver.ᜌ().ᜍ is false. The resolver is handed to the base before the security step, the
    /// catalog and the version check that follow.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }
        fileStream = stream;
        gv mainTables = new gv();
        base.ᜀ(mainTables);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver resolver = new ObjectResolver(stream, (PdfDocumentBase)this);
        if (!resolver.ᜌ().ᜍ)
        {
            CrossReferenceReader reader = new CrossReferenceReader(stream, resolver.ᜌ());
            Dictionary<long, av.ba> entries = reader.ᜀ();
            resolver.ᜌ().ᜀ(entries, resolver);
        }
        base.ᜀ(resolver);
        // permissionKey is passed by reference, so the security step can replace it; the step's
        // result decides IsEncrypted.
        isEncrypted = Security.ᜀ(ref permissionKey);
        base.ᜀ(ReadCatalog());
        // The version check consults the catalog's version entry, so it runs only after the
        // catalog is set.
        ReadFileVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Sets FileStructure.TaggedPdf from a boolean entry of a dictionary inside the catalog. When
    /// the dictionary or the entry is absent, the setting keeps its previous value.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 4)) as PdfDictionary;
        if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 4)))
        {
            PdfBoolean marked = markInfo.ᜈ(PdfNamedAction.b("", 4)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    /// <summary>
    /// LoadFile is raised only around the version read. Passing true lets a version 1.2 file switch
    /// off incremental update.
    /// </summary>
    private void ReadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = GetFileVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Starts from Version1_5, which is also the result in three cases: the first header token
    /// lacks the expected prefix, the second token is missing, or no known version matches. When
    /// the catalog carries a version name that sorts after the header's, the catalog's value is
    /// used instead.
    /// </summary>
    private PdfVersion GetFileVersion(bool updateStructure)
    {
        PdfVersion version = PdfVersion.Version1_5;
        sprᝠ reader = new sprᝠ(fileStream);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("", 11)))
        {
            IPdfObject versionObject = Catalog.ᜈ(PdfNamedAction.b("", 11));
            if (versionObject is spr᷺)
            {
                versionObject = ((spr᷺)versionObject).ᜅ();
            }
            catalogVersion = PdfNamedAction.b("", 11) + (versionObject as PdfName).ᜅ();
        }
        if (!header.StartsWith(PdfNamedAction.b("", 11)))
        {
            return version;
        }
        header = reader.ᜂ();
        if (header == null)
        {
            return version;
        }
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        if (header == PdfNamedAction.b("", 11))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", 11))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", 11))
        {
            version = PdfVersion.Version1_2;
            // Only here, and only when called from load, does a version 1.2 file disable
            // incremental update.
            if (updateStructure)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.b("", 11))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", 11))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", 11))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", 11))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", 11))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    /// <summary>
    /// Wraps the cross-reference table's catalog dictionary in sprᳲ, records the pair with
    /// PdfObjects, then runs CheckCatalogEntries on the wrapper.
    /// </summary>
    private sprᳲ ReadCatalog()
    {
        sprᳲ catalog = new sprᳲ(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfObject)CrossTable.ᜊ(), (IPdfObject)catalog);
        CheckCatalogEntries(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets IsDirty when certain entries exist under either of two catalog keys, accepting each
    /// value as a reference or as a direct dictionary. The second check is skipped once the first
    /// has set the flag.
    /// </summary>
    private void CheckCatalogEntries(PdfDictionary catalog)
    {
        if (catalog.ᜆ(PdfNamedAction.b("", 18)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("", 18)) is spr᷺)
            {
                PdfDictionary entry = ((spr᷺)catalog.ᜈ(PdfNamedAction.b("", 18))).ᜅ() as PdfDictionary;
                if (entry != null && entry.ᜆ(PdfNamedAction.b("", 18)))
                {
                    IsDirty = true;
                }
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", 18)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
                if (entry.ᜆ(PdfNamedAction.b("", 18)) || entry.ᜆ(PdfNamedAction.b("", 18)))
                {
                    IsDirty = true;
                }
            }
        }
        if (IsDirty || !catalog.ᜆ(PdfNamedAction.b("", 18)))
        {
            return;
        }
        if (catalog.ᜈ(PdfNamedAction.b("", 18)) is spr᷺)
        {
            PdfDictionary entry = ((spr᷺)catalog.ᜈ(PdfNamedAction.b("", 18))).ᜅ() as PdfDictionary;
            if (entry != null && (entry.ᜆ(PdfNamedAction.b("", 18)) || entry.ᜆ(PdfNamedAction.b("", 18))))
            {
                IsDirty = true;
            }
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", 18)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
            if (entry.ᜆ(PdfNamedAction.b("", 18)) || entry.ᜆ(PdfNamedAction.b("", 18)))
            {
                IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Resolves a catalog entry to a dictionary. When that dictionary is missing or its array is
    /// empty and the catalog has the fallback entry, the fallback is resolved and returned instead.
    /// The array starts empty, so a missing dictionary counts as zero entries.
    /// </summary>
    internal PdfDictionary FindPagesDictionary()
    {
        sprᳲ catalog = Catalog;
        PdfDictionary result = ObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 7))) as PdfDictionary;
        sprᤳ fields = new sprᤳ();
        if (result != null && result.ᜆ(PdfNamedAction.b("", 7)))
        {
            fields = result.ᜈ(PdfNamedAction.b("", 7)) as sprᤳ;
        }
        if (catalog.ᜆ(PdfNamedAction.b("", 7)) && fields.ᜊ() == 0)
        {
            result = ObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 7))) as PdfDictionary;
        }
        return result;
    }

    /// <summary>
    /// Returns null when the catalog lacks the entry or it does not resolve to a dictionary, which
    /// the Attachments getter treats as having no attachments.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        sprᳲ catalog = Catalog;
        PdfDictionary names = ObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 18))) as PdfDictionary;
        return names;
    }

    /// <summary>
    /// The writer is bound to the document first. The label array is rebuilt only after a
    /// PageNumber assignment. Then the cross-reference table writes its objects, and a trailer
    /// writer finishes through the base.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ((PdfDocumentBase)this);
        if (isModified)
        {
            InitializeOutlines();
        }
        CrossTable.ᜅ(writer);
        sprὪ trailerWriter = new sprὪ(writer);
        base.ᜀ(trailerWriter);
    }

    /// <summary>
    /// Reads the whole loaded stream from the start and writes it verbatim, so an incremental save
    /// begins with the exact original bytes; the length is cast to int for the read.
    /// </summary>
    private void CopyOriginal(PdfWriter writer)
    {
        long length = fileStream.Length;
        byte[] buffer = new byte[length];
        fileStream.Position = 0;
        fileStream.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Reads the entire stream from position 0 and drops trailing zero bytes before copying into a
    /// new MemoryStream. Example: a 10-byte input ending in two zero bytes yields an 8-byte copy.
    /// The returned stream is left positioned at its end after the write.
    /// </summary>
    private Stream CopyStream(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0x00)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream copy = new MemoryStream();
        copy.Write(trimmed, 0, trimmed.Length);
        return copy;
    }
}
