/*
 * Loads an existing PDF from a file path, byte array or stream, exposes its form, attachments,
 * bookmarks, document information, conformance level and signatures, and writes it back out. Every
 * constructor first copies the input into an in-memory stream with trailing zero bytes cut off;
 * InitDocument then builds the object resolver, checks the password, and wraps the catalog before
 * reading document information, file version and mark info, in that order. Forms, attachments,
 * bookmarks and page labels are built on first request and cached in fields. Save either appends
 * an incremental update after the loaded bytes or rewrites everything through a temporary
 * resolver, and FlushToFile pushes the result toward the source file.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal class ManagedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by DetectFlagState while the catalog is loaded, when certain catalog or form
    /// entries are present; it is never cleared in this class.
    /// </summary>
    private bool flagState;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by AddPageNumber; WriteDocument rebuilds the page-label tree only while this is true.
    /// </summary>
    private bool pageNumbersChanged;
    private string filePath;
    private PdfAttachmentCollection attachments;
    private PdfColorSpace colorSpace;
    /// <summary>
    /// Read by GetForm2: when no form dictionary exists and this is true, an empty form is created
    /// and registered instead of scanning page annotations.
    /// </summary>
    private bool pendingChanges;
    private PdfFormWidget form;
    /// <summary>
    /// Makes the annotation scan in GetForm2 run at most once, even when it finds no fields and
    /// form stays null.
    /// </summary>
    private bool formFieldsLoaded;
    private PdfBookmarkCollection bookmarks;
    private PageLabelAccessor pageLabelAccessor;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Decides whether ReleaseResources closes documentStream. The path, byte-array and
    /// single-stream constructors set it; the stream-and-password constructor does not.
    /// </summary>
    private bool ownsStream;
    private string fileName;
    /// <summary>
    /// Target of Save in FlushToFile when the document cannot be updated in place.
    /// </summary>
    private MemoryStream saveBuffer = new MemoryStream();
    /// <summary>
    /// Password tried by CheckEncryption; it must be set before InitDocument runs, and a null value
    /// is treated there as an empty string.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// In-memory copy produced by TrimTrailingZeros, not the caller's stream. Version reading,
    /// byte-range reads, incremental copies and flushing all work on this copy.
    /// </summary>
    private Stream documentStream;
    /// <summary>
    /// Result of CheckEncryption. Save and FlushToFile compare it with Security.Enabled so that
    /// turning encryption on or off forces a full rewrite.
    /// </summary>
    private bool encrypted;
    private bool savedIncrementally;
    private PdfDocumentInformation documentInformation;
    private bool disposed;

    internal bool GetFlagState()
    {
        return flagState;
    }

    internal void SetFlagState(bool value)
    {
        flagState = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// The collection is created on the first call. Setting the changed flag is what makes the next
    /// save rebuild the page-label tree from these entries.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber number)
    {
        if (pageNumbers == null)
        {
            pageNumbers = new PdfPageNumberCollection();
        }
        pageNumbersChanged = true;
        pageNumbers.Add(number);
    }

    internal string GetFilePath()
    {
        return filePath;
    }

    internal void SetFilePath(string value)
    {
        filePath = value;
    }

    /// <summary>
    /// Built once and cached. An existing attachments dictionary is wrapped and registered on the
    /// catalog; if there is none, CreateAttachments makes an empty collection and adds a name
    /// dictionary for it.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        if (attachments == null)
        {
            PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
            if (attachmentsDictionary == null)
            {
                CreateAttachments();
            }
            else
            {
                attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                if (attachments != null)
                {
                    Catalog.SetAttachments(attachments);
                }
            }
        }
        return attachments;
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are returned as stored; any other value reads as RGB, which
    /// matches the normalisation in SetColorSpace.
    /// </summary>
    public override PdfColorSpace GetColorSpace()
    {
        if (colorSpace != PdfColorSpace.RGB && colorSpace != PdfColorSpace.CMYK && colorSpace != PdfColorSpace.GrayScale)
        {
            return PdfColorSpace.RGB;
        }
        return colorSpace;
    }

    /// <summary>
    /// A value outside RGB, CMYK and GrayScale is stored as RGB, so the field only holds one of
    /// those three.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value != PdfColorSpace.RGB && value != PdfColorSpace.CMYK && value != PdfColorSpace.GrayScale)
        {
            colorSpace = PdfColorSpace.RGB;
            return;
        }
        colorSpace = value;
    }

    public bool HasPendingChanges()
    {
        return pendingChanges;
    }

    public void SetPendingChanges(bool value)
    {
        pendingChanges = value;
    }

    /// <summary>
    /// Resolved once and cached. There are three sources, tried in order: an existing form
    /// dictionary, then a fresh empty form when changes are pending, then a one-time scan of page
    /// annotations through LoadFormFields.
    /// </summary>
    public override PdfForm GetForm2()
    {
        if (form == null)
        {
            PdfDictionary formDictionary = GetFormDictionary();
            if (formDictionary != null)
            {
                form = new PdfFormWidget(formDictionary, CrossTable);
                if (form != null)
                {
                    Catalog.SetForm(form);
                    // When widgets are not ignored, each page that is a PdfPageWidget in the
                    // document owning the form's cross table loads its widgets, so they are tied
                    // to the newly wrapped form.
                    if (!PdfPageBase.IgnoreWidgets)
                    {
                        for (int i = 0; i < (form.CrossTable.GetDocument() as ManagedDocument).Pages.Count; i++)
                        {
                            if ((form.CrossTable.GetDocument() as ManagedDocument).Pages[i] is PdfPageWidget)
                            {
                                ((form.CrossTable.GetDocument() as ManagedDocument).Pages[i] as PdfPageWidget).LoadWidgets();
                            }
                        }
                    }
                }
            }
            else if (HasPendingChanges())
            {
                form = new PdfFormWidget(CrossTable);
                Catalog.SetItem("", new PdfReferenceHolder((IPdfWrapper)form));
                Catalog.SetForm(form);
            }

            // Reached only when there is no form dictionary and no pending changes. A document
            // that has widget annotations but no form entry still gets a form, built by the scan
            // below.
            if (form == null && !formFieldsLoaded)
            {
                formFieldsLoaded = true;
                LoadFormFields();
            }
        }
        return form;
    }

    /// <summary>
    /// Builds a form from terminal widget annotations on loaded pages. The form is created and
    /// registered on the catalog only when the first annotation yields a field, so pages without
    /// field annotations leave form null.
    /// </summary>
    private void LoadFormFields()
    {
        // Used only as a factory for turning annotation dictionaries into PdfField objects; it is
        // never registered on the catalog.
        PdfFormWidget fieldFactory = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.IgnoreWidgets)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                // Annotations that CreateField cannot turn into a field return null and are
                // skipped.
                field = fieldFactory.FieldsWidget.CreateField(annotation);
                if (field == null)
                {
                    continue;
                }
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.SetForm(form);
                }
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.AddField(field);
            }
        }
    }

    /// <summary>
    /// If the catalog has an outline entry, it is resolved and loaded into a collection on the
    /// first call. Otherwise CreateBookmarks makes an empty collection that is referenced from the
    /// catalog, so later saves include it.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        if (Catalog.ContainsKey("") && bookmarks == null)
        {
            PdfDictionary outlines = ObjectResolver.GetFrom(Catalog.GetItem("")) as PdfDictionary;
            bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
            bookmarks.Load();
            return bookmarks;
        }
        if (bookmarks == null)
        {
            bookmarks = CreateBookmarks();
        }
        return bookmarks;
    }

    /// <summary>
    /// Lazily creates one PageLabelAccessor bound to this document and returns the same instance on
    /// every later call.
    /// </summary>
    internal PageLabelAccessor GetObjectResolver()
    {
        if (pageLabelAccessor == null)
        {
            pageLabelAccessor = new PageLabelAccessor(this);
        }
        return pageLabelAccessor;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// A level that is set, or found earlier, is returned directly. Otherwise it is worked out from
    /// the output-intent array and then from XMP metadata, and the result is cached in the field.
    /// </summary>
    public override PdfConformanceLevel GetConformanceLevel()
    {
        if (conformanceLevel != PdfConformanceLevel.None)
        {
            return conformanceLevel;
        }

        PdfArrayObject outputIntents = Catalog.GetItem("") as PdfArrayObject;
        if (outputIntents != null)
        {
            // Non-dictionary entries are skipped. A matching intent subtype gives Pdf_A1B. The
            // second subtype gives Pdf_X1A2001 only if the document-information dictionary also
            // holds a matching version string.
            for (int i = 0; i < outputIntents.GetCount(); i++)
            {
                PdfDictionary intent = outputIntents.GetAt(i) as PdfDictionary;
                if (intent == null)
                {
                    continue;
                }
                PdfName subtype = intent.GetItem("") as PdfName;
                if (subtype.GetValue() == "")
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.GetValue() == "" && DocumentInformation.Dictionary.ContainsKey(""))
                {
                    PdfStringValue version = DocumentInformation.Dictionary.GetItem("") as PdfStringValue;
                    if (version.GetValue() == "")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // An A-1b result from an output intent still has to be confirmed by XMP. If no XMP node
        // matches, the level ends as None. When intents exist but none matched, the level stays
        // None and XMP is not checked.
        if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            string partName = "";
            string conformanceName = "";
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Scans the children of every description node under xmpmeta. The part and conformance
            // values are accepted either as attributes of the node or as child elements; the
            // element form can give A-1b or A-1a.
            foreach (XmlNode description in xmpMeta.ChildNodes)
            {
                foreach (XmlNode node in description.ChildNodes)
                {
                    XmlAttribute partAttribute = node.Attributes[partName];
                    XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == "" && conformanceAttribute.Value == "")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    // The element-form checks run only for nodes whose inner XML contains the
                    // marker text.
                    if (!node.InnerXml.Contains(""))
                    {
                        continue;
                    }
                    if (node[partName] != null && node[partName].InnerText == "" && node[conformanceName] != null && node[conformanceName].InnerText == "")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (node[partName] != null && node[partName].InnerText == "" && node[conformanceName] != null && node[conformanceName].InnerText == "")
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

    /// <summary>
    /// Opens the PDF from the specified file.
    /// </summary>
    public ManagedDocument(string file)
        : this(OpenFile(file), true)
    {
        // The file stream passed to the chained constructor is disposed there after its bytes are
        // copied; what this instance owns is the in-memory copy.
        ownsStream = true;
        fileName = file;
    }

    /// <summary>
    /// Opens the PDF with the specified path and password.
    /// </summary>
    public ManagedDocument(string file, string password)
        : this(OpenFile(file), password)
    {
        // Chains to the public stream-and-password constructor, which requires a non-null password
        // and does not dispose the opened file stream.
        ownsStream = true;
        SetFilePath(password);
        fileName = file;
    }

    /// <summary>
    /// Opens the PDF from memory.
    /// </summary>
    public ManagedDocument(byte[] buffer)
        : this(OpenFile(buffer), true)
    {
        // The MemoryStream wrapping the buffer is disposed by the chained constructor after
        // TrimTrailingZeros has copied it.
        ownsStream = true;
    }

    /// <summary>
    /// Opens a PDF with the specified password.
    /// </summary>
    public ManagedDocument(byte[] buffer, string password)
        : this(OpenFile(buffer), password)
    {
        SetFilePath(password);
        ownsStream = true;
    }

    internal ManagedDocument(Stream package, bool closeStream)
    {
        if (package == null)
        {
            throw new ArgumentNullException("package");
        }
        // The copy is taken before the source may be disposed, so closing the caller's stream does
        // not affect the loaded document.
        Stream stream = TrimTrailingZeros(package);
        if (closeStream)
        {
            package.Dispose();
        }
        InitDocument(stream);
    }

    internal ManagedDocument(Stream package, string password, bool closeStream)
    {
        if (package == null)
        {
            throw new ArgumentNullException("package");
        }
        Stream stream = TrimTrailingZeros(package);
        if (closeStream)
        {
            package.Dispose();
        }
        // Set after trimming but before InitDocument, because CheckEncryption inside InitDocument
        // reads it.
        openPassword = password;
        InitDocument(stream);
    }

    /// <summary>
    /// Opens the PDF from the specified Stream.
    /// </summary>
    public ManagedDocument(Stream package)
    {
        if (package == null)
        {
            throw new ArgumentNullException("package");
        }
        Stream stream = TrimTrailingZeros(package);
        InitDocument(stream);
        // ownsStream is set only after InitDocument returns, so if loading throws, the field is
        // still false.
        ownsStream = true;
    }

    /// <summary>
    /// Opens a PDF from the specified Stream with the specified password.
    /// </summary>
    public ManagedDocument(Stream package, string password)
    {
        if (package == null)
        {
            throw new ArgumentNullException("package");
        }
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        // Stored before InitDocument, which reads it while checking encryption.
        openPassword = password;
        Stream stream = TrimTrailingZeros(package);
        InitDocument(stream);
    }

    /// <summary>
    /// Runs only when Dispose was not called, because Dispose suppresses finalization. Passing
    /// false skips the page renderers, which are other managed objects.
    /// </summary>
    ~ManagedDocument()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException. A file
    /// with the read-only attribute is opened with OpenRead. Otherwise it is opened for reading
    /// with read sharing, and an IOException from that falls back to OpenRead.
    /// </summary>
    private static Stream OpenFile(string file)
    {
        if (file == null)
        {
            throw new ArgumentNullException("file");
        }
        if (!File.Exists(file))
        {
            throw new ArgumentException("", "");
        }
        FileInfo fileInfo = new FileInfo(file);
        bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (flag)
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
    /// Wraps the caller's array without copying it at this point; TrimTrailingZeros copies the
    /// bytes right afterwards.
    /// </summary>
    private static Stream OpenFile(byte[] buffer)
    {
        if (buffer == null) throw new ArgumentNullException("buffer");
        return new MemoryStream(buffer);
    }

    /// <summary>
    /// Saves in place into documentStream when the security state is unchanged, the encryptor needs
    /// no rewrite and incremental updates are allowed. Otherwise it saves into saveBuffer and, for
    /// documents opened from a path, copies all of documentStream into that file.
    /// </summary>
    public void FlushToFile()
    {
        // Rewinds before the writability check and before creating the writer, so the writer
        // starts at offset zero.
        documentStream.Position = 0L;
        if (!documentStream.CanWrite)
        {
            throw new PdfException("");
        }
        using (DocumentWriter writer = new DocumentWriter(documentStream))
        {
            bool saveInPlace = Security.Enabled == encrypted
                && (!encrypted || !Security.Encryptor.RequiresRewrite())
                && FileStructure.IncrementalUpdate
                && documentStream.CanWrite;
            if (saveInPlace)
            {
                writer.SetPosition(0L);
                Save(documentStream);
            }
            else
            {
                Save(saveBuffer);
                if (!string.IsNullOrEmpty(fileName))
                {
                    using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Write))
                    {
                        // The length is cast to int and read in one call, so this branch assumes
                        // documentStream fits in a single array.
                        int num = (int)documentStream.Length;
                        documentStream.Position = 0L;
                        byte[] array = new byte[num];
                        documentStream.Read(array, 0, num);
                        stream.Write(array, 0, num);
                        stream.Flush();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates an empty form only when none is cached. It is stored in the catalog as an indirect
    /// reference and registered with SetForm, so the form is written with the document.
    /// </summary>
    public void EnsureForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetItem("", new PdfReferenceHolder((IPdfWrapper)form));
            Catalog.SetForm(form);
        }
    }

    internal override bool VerifySignature(string name)
    {
        return ValidateSignature(name, false);
    }

    internal bool VerifyNamedSignature(string name)
    {
        return ValidateSignature(name, true);
    }

    /// <summary>
    /// Finds the signature field by name, reads the bytes covered by its byte range from
    /// documentStream, and verifies them with SignatureHelper. An empty or null name throws
    /// ArgumentException, and so does any failure inside the try block. A missing signature
    /// dictionary gives false.
    /// </summary>
    internal bool ValidateSignature(string name, bool byRange)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException("");
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        // A form that exists but has no fields throws ApplicationException here, before any
        // lookup. A name that is not found throws further down, outside the try block.
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }

        PdfSignatureFieldWidget formField = FindSigField(formWidget, name);
        if (formField == null)
        {
            throw new ApplicationException(string.Format("", name));
        }

        PdfDictionary dictionary = formField.Dictionary;
        try
        {
            PdfDictionary signature;
            // The signature value may be stored as an indirect reference or as a direct
            // dictionary; both shapes are handled.
            if (dictionary.GetItem("") is PdfReferenceHolder)
            {
                signature = (dictionary.GetItem("") as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            else
            {
                signature = dictionary.GetItem("") as PdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }

            PdfArrayObject byteRange = signature.GetItem("") as PdfArrayObject;
            // When the first key holds no array, a second key is tried. A null result from both
            // reaches ReadByteRange unchecked and ends up as the ArgumentException from the catch
            // block.
            if (byteRange == null)
            {
                byteRange = signature.GetItem("") as PdfArrayObject;
            }
            byte[] signedBytes = ReadByteRange(byteRange);

            PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, name);
            PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
            // When the field after this one has a different name and its own byte range, that
            // range is read and verified instead of this field's range.
            if (nextDictionary != null && nextDictionary.GetItem("") != null && (nextDictionary.GetItem("") as PdfStringValue).GetValue() != name)
            {
                PdfArrayObject nextRange = nextDictionary.GetItem("") as PdfArrayObject;
                if (nextRange == null)
                {
                    nextRange = nextDictionary.GetItem("") as PdfArrayObject;
                }
                if (nextRange != null)
                {
                    byte[] nextBytes = ReadByteRange(nextRange);
                    return SignatureHelper.Create(signature, byRange).Verify(nextBytes);
                }
            }
            return SignatureHelper.Create(signature, byRange).Verify(signedBytes);
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("", name));
        }
    }

    /// <summary>
    /// Returns the first signature field whose signature object has the given name or whose
    /// dictionary string entry equals it. Non-signature fields are skipped, and null means no
    /// match.
    /// </summary>
    private PdfSignatureFieldWidget FindSigField(PdfFormWidget form, string name)
    {
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == name)
            {
                return field;
            }
            if (dictionary != null && dictionary.GetItem("") != null && (dictionary.GetItem("") as PdfStringValue).GetValue() == name)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true when any signature field has a kid whose entry holds the tested value.
    /// Otherwise the result depends only on whether the catalog's permissions dictionary contains
    /// the tested key; a missing dictionary gives false.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(""))
            {
                continue;
            }
            // The kids entry is resolved through ObjectResolver.GetFrom, so both direct and
            // indirect arrays are read.
            PdfArrayObject kids = ObjectResolver.GetFrom(dictionary.GetItem("")) as PdfArrayObject;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey("") && (ObjectResolver.GetFrom(kid.GetItem("")) as PdfStringValue).GetValue() == "")
                {
                    return true;
                }
            }
        }

        PdfDictionary permissions = ObjectResolver.GetFrom(Catalog.GetItem("")) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ContainsKey("");
    }

    /// <summary>
    /// Walks the same kids test as HasSignatures and removes the matching signature fields from the
    /// form's field list. It then drops the tested key from the catalog's permissions dictionary.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(""))
            {
                continue;
            }
            PdfArrayObject kids = ObjectResolver.GetFrom(dictionary.GetItem("")) as PdfArrayObject;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey("") && (ObjectResolver.GetFrom(kid.GetItem("")) as PdfStringValue).GetValue() == "")
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary permissions = ObjectResolver.GetFrom(Catalog.GetItem("")) as PdfDictionary;
        if (permissions.ContainsKey(""))
        {
            permissions.Remove("");
        }
    }

    /// <summary>
    /// Returns the signature field that follows the one matching the name, or the match itself when
    /// it is the last field. With no match, it returns whatever the final list entry cast to, which
    /// is null when that entry is not a signature field.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string name)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            // Matching here checks the dictionary name first and the signature object's name
            // second, the reverse of FindSigField.
            bool matches = dictionary != null && dictionary.GetItem("") != null && (dictionary.GetItem("") as PdfStringValue).GetValue() == name;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == name;
            }
            if (matches)
            {
                if (i != form.FieldsWidget.Count - 1)
                {
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }
                return field;
            }
        }
        return field;
    }

    /// <summary>
    /// Returns the contents of the first field matching the name whose signature can be read. A
    /// null contents object gives null. Exceptions for one field move the search to the next field,
    /// and no match at all gives null.
    /// </summary>
    internal byte[] GetSignatureContent(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException("");
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null && dictionary.GetItem("") != null && (dictionary.GetItem("") as PdfStringValue).GetValue() == name;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == name;
            }
            if (!matches)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (dictionary.GetItem("") is PdfReferenceHolder)
                {
                    signature = (dictionary.GetItem("") as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.GetItem("") as PdfDictionary;
                }
                PdfObjectBase contents = signature.GetItem("");
                if (contents is PdfNullObject)
                {
                    return null;
                }
                return SignatureHelper.Create(signature).GetContents();
            }
            catch
            {
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches only on the field dictionary's string entry, not on the signature object's name, and
    /// returns the raw bytes of a string entry in the signature dictionary. A read failure throws
    /// ArgumentException, and no match returns null.
    /// </summary>
    internal byte[] GetSignedBytes(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException("");
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetItem("") == null || (dictionary.GetItem("") as PdfStringValue).GetValue() != name)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (dictionary.GetItem("") is PdfReferenceHolder)
                {
                    signature = (dictionary.GetItem("") as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.GetItem("") as PdfDictionary;
                }
                return (signature.GetItem("") as PdfStringValue).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format("", name));
            }
        }
        return null;
    }

    /// <summary>
    /// Reads (start, count) pairs from the array and joins them into one buffer; with an odd
    /// element count, the last element is ignored. For [0, 100, 300, 50] on a 400-byte stream, the
    /// result is 150 bytes: offsets 0 to 99, then 300 to 349.
    /// </summary>
    private byte[] ReadByteRange(PdfArrayObject byteRange)
    {
        long streamLength = documentStream.Length;
        long length = 0;
        // The first pass only validates: each start and count must be non-negative, each span must
        // end within the stream, and the running total must not exceed the stream length. This
        // happens before anything is allocated.
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetAt(2 * i) as PdfIntegerObject).GetValue();
            int count = (byteRange.GetAt(2 * i + 1) as PdfIntegerObject).GetValue();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new PdfException("");
            }
            length += count;
            if (length > streamLength)
            {
                throw new PdfException("");
            }
        }

        byte[] result = new byte[(int)length];
        int offset = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int count = (byteRange.GetAt(2 * i + 1) as PdfIntegerObject).GetValue();
            ReadStreamBytes(result, (byteRange.GetAt(2 * i) as PdfIntegerObject).GetValue(), offset, count);
            offset += count;
        }
        return result;
    }

    /// <summary>
    /// Saves and restores the stream position around the read, so callers that rely on
    /// documentStream's position are unaffected. The returned count is the number of bytes Read
    /// reported.
    /// </summary>
    private int ReadStreamBytes(byte[] buffer, int position, int offset, int count)
    {
        int result = 0;
        long previous = this.documentStream.Position;
        this.documentStream.Seek((long)position, SeekOrigin.Begin);
        result = this.documentStream.Read(buffer, offset, count);
        this.documentStream.Seek(previous, SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Marks the catalog for creation and attaches the new collection through the catalog's name
    /// dictionary; the collection is also cached in attachments.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        this.attachments = new PdfAttachmentCollection();
        Catalog.MarkToBeCreated();
        Catalog.CreateNameDictionary().AddAttachments(attachments);
        return attachments;
    }

    /// <summary>
    /// The new collection is stored in the catalog as an indirect reference, so an empty outline
    /// tree is written out on save.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem("", new PdfReferenceHolder((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// The incremental path also requires that the version read now from documentStream matches
    /// FileStructure.Version. ReadVersion(false) is used so this check does not change
    /// FileStructure.IncrementalUpdate.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (DocumentWriter writer = new DocumentWriter(stream))
        {
            BeforeSave();
            bool incremental = Security.Enabled == encrypted
                && (!encrypted || !Security.Encryptor.RequiresRewrite())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // The loaded bytes are written first, so WriteDocument's output follows them as an
                // appended update.
                CopyOriginalBytes(writer);
                savedIncrementally = true;
                WriteDocument(writer);
            }
            else
            {
                // A full rewrite swaps in a fresh resolver over the same stream and encrypt
                // dictionary. The finally block puts the loaded resolver back, even when writing
                // throws.
                ObjectResolver old = CrossTable;
                base.SetCrossTable(new ObjectResolver(old.GetStream(), old.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.SetCrossTable(old);
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there are fields to add. Each field is then attached to the
    /// given page through Form.Fields; the doc parameter is not used.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fieldWidgets)
    {
        if (fieldWidgets.Count > 0 && Form == null)
        {
            EnsureForm();
        }
        int num = 0;
        int num2 = fieldWidgets.Count;
        while (num < num2)
        {
            PdfField pdfField = fieldWidgets[num];
            Form.Fields.AddFieldWidget(pdfField, page);
            num++;
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayObject> arrays)
    {
        PdfPageBase result = Pages.Clone(document, page, arrays);
        return result;
    }

    /// <summary>
    /// Resolved once from the trailer's Info entry. When no Info dictionary exists, the base
    /// class's information object is cached and returned.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        if (documentInformation == null)
        {
            PdfDictionary trailer = CrossTable.GetTrailer();
            PdfDictionary info = ObjectResolver.GetFrom(trailer.GetItem("Info")) as PdfDictionary;
            if (info == null)
            {
                documentInformation = base.DocumentInformation;
            }
            else
            {
                documentInformation = new PdfDocumentInformation(info, Catalog);
            }
        }
        return documentInformation;
    }

    /// <summary>
    /// Creates an empty form through EnsureForm when Form is not a PdfFormWidget, then returns
    /// Form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureForm();
        }
        return Form;
    }

    /// <summary>
    /// Releases the resources used by the document.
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
    /// The disposed flag makes repeated calls, from Dispose and then the finalizer, do nothing.
    /// Renderers are disposed only on the explicit path. The stream is closed only when owned, but
    /// the references are cleared either way.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        disposed = true;

        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }

        if (ownsStream && documentStream != null)
        {
            documentStream.Close();
            documentStream.Dispose();
        }

        documentStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Closes the document and releases its resources.
    /// </summary>
    public override void Close(bool deleteTempletFile)
    {
        // Sections are cleared before the base close, and Dispose then releases the stream and
        // cached parts.
        m_sections = null;
        base.Close(deleteTempletFile);
        Dispose();
    }

    /// <summary>
    /// Creates a shallow copy of the document.
    /// </summary>
    public override object Clone()
    {
        // MemberwiseClone copies field references, so the copy shares documentStream, the cached
        // form and other parts with the original.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Rewrites the catalog's page-label number array from scratch. Each top-level kid of the page
    /// tree gets its start index and the label at the same position in pageNumbers. Kids with 3 and
    /// 2 pages give [0, label0, 3, label1].
    /// </summary>
    internal void BuildPageTree()
    {
        PdfDictionary pageLabels = Catalog.GetItem("") as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetValue("", pageLabels);
        }

        PdfArrayObject nums = new PdfArrayObject();
        pageLabels.SetValue("", nums);
        PdfObjectBase pagesReference = Catalog.GetItem("");
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArrayObject kids = pages.GetItem("") as PdfArrayObject;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            // Labels are indexed by top-level kid position, not by page, so pageNumbers needs an
            // entry for each kid. A null entry becomes a default PdfPageNumber.
            PdfPageNumber label = pageNumbers[i];
            if (label == null)
            {
                label = new PdfPageNumber();
            }
            nums.Add(new PdfIntegerObject(pageIndex));
            PdfReferenceHolder kidReference = kids.GetAt(i) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArrayObject kidPages = kid.GetItem("") as PdfArrayObject;
            // The start index moves by the size of the kid's own kids array, so nested page-tree
            // levels below that are not counted.
            pageIndex += kidPages.GetCount();
            nums.Add(((IPdfWrapper)label).GetElement());
        }
    }

    internal override bool GetEncryptionEnabled()
    {
        return encrypted;
    }

    /// <summary>
    /// The stream must be readable and seekable, or ArgumentException is thrown. The steps after
    /// SetCrossTable depend on their order: encryption is checked before the catalog is read, and
    /// the catalog is loaded before information, version and mark info, which all read from it.
    /// </summary>
    private void InitDocument(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException("", "");
        }

        documentStream = stream;
        XRefTable xrefTable = new XRefTable();
        base.SetXRefTable(xrefTable);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver resolver = new ObjectResolver(stream, this);
        // When the parser has not loaded the cross-reference data itself, a ReferenceWriter reads
        // the entries from the stream and feeds them to the parser.
        if (!resolver.GetParser().IsLoaded)
        {
            ReferenceWriter referenceWriter = new ReferenceWriter(stream, resolver.GetParser());
            resolver.GetParser().Load(referenceWriter.ReadEntries(), resolver);
        }

        base.SetCrossTable(resolver);
        encrypted = this.CheckEncryption();
        base.SetCatalog(LoadCatalog());
        LoadDocumentInformation();
        LoadFileVersion();
        LoadMarkInfo();

        if (Catalog.ContainsKey(""))
        {
            PdfObjectBase needsRendering = Catalog.GetItem("");
            // The handler runs only when the catalog entry is a PdfBooleanObject whose value is
            // true; other object types are ignored.
            if (needsRendering is PdfBooleanObject && (needsRendering as PdfBooleanObject).GetValue())
            {
                HandleNeedsRendering();
            }
        }
    }

    private void HandleNeedsRendering()
    {
    }

    /// <summary>
    /// Reads the mark-info dictionary from the raw catalog and copies its boolean into
    /// FileStructure.TaggedPdf. The flag is left unchanged when the dictionary or the key is
    /// missing.
    /// </summary>
    private void LoadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.GetCatalog().GetItem("") as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfBooleanObject marked = markInfo.GetItem("") as PdfBooleanObject;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// LoadFile is true only while ReadVersion runs, and ReadVersion(true) may also switch off
    /// incremental updates.
    /// </summary>
    private void LoadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the header tokens from the start of documentStream. If the catalog's version name
    /// compares greater than the header token, the catalog version wins. A header that does not
    /// match, a missing second token, or an unknown token gives Version1_5.
    /// </summary>
    private PdfVersion ReadVersion(bool checkIncremental)
    {
        PdfVersion fileVersion = PdfVersion.Version1_5;
        TokenReader reader = new TokenReader(documentStream);
        reader.SetPosition(0L);
        string token = reader.ReadToken();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(""))
        {
            PdfObjectBase versionObject = Catalog.GetItem("");
            if (versionObject is PdfReferenceHolder)
            {
                versionObject = (versionObject as PdfReferenceHolder).GetObject();
            }
            catalogVersion = string.Concat("", (versionObject as PdfName).GetValue());
        }

        if (!token.StartsWith(""))
        {
            return fileVersion;
        }
        token = reader.ReadToken();
        if (token == null)
        {
            return fileVersion;
        }
        if (catalogVersion != string.Empty && string.Compare(token, catalogVersion) < 0)
        {
            token = catalogVersion;
        }

        if (token == "")
        {
            fileVersion = PdfVersion.Version1_0;
        }
        else if (token == "")
        {
            fileVersion = PdfVersion.Version1_1;
        }
        else if (token == "")
        {
            fileVersion = PdfVersion.Version1_2;
            // Only the load-time call passes true, so this version disables incremental updates
            // when the file is opened, while the check in Save leaves the setting alone.
            if (checkIncremental)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (token == "")
        {
            fileVersion = PdfVersion.Version1_3;
        }
        else if (token == "")
        {
            fileVersion = PdfVersion.Version1_4;
        }
        else if (token == "")
        {
            fileVersion = PdfVersion.Version1_5;
        }
        else if (token == "")
        {
            fileVersion = PdfVersion.Version1_6;
        }
        else if (token == "")
        {
            fileVersion = PdfVersion.Version1_7;
        }
        return fileVersion;
    }

    /// <summary>
    /// The raw catalog dictionary is replaced in PdfObjects by its PdfCatalog wrapper, so later
    /// lookups of that object return the wrapper. The flag detection then runs on the wrapper.
    /// </summary>
    private PdfCatalog LoadCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetCatalog());
        PdfObjects.Replace(CrossTable.GetCatalog(), catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
        {
            DetectFlagState(catalogDictionary);
        }
        return catalog;
    }

    /// <summary>
    /// Sets the flag from two sources. The first is a catalog entry, direct or referenced,
    /// containing the tested keys. The second, checked only when the flag is still false and the
    /// next catalog key exists, is the form dictionary holding either of two keys.
    /// </summary>
    private void DetectFlagState(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(""))
        {
            if (catalog.GetItem("") is PdfReferenceHolder)
            {
                PdfReferenceHolder reference = catalog.GetItem("") as PdfReferenceHolder;
                PdfDictionary referenced = reference.GetObject() as PdfDictionary;
                if (referenced != null && referenced.ContainsKey(""))
                {
                    SetFlagState(true);
                }
            }
            else if (catalog.GetItem("") is PdfDictionary)
            {
                PdfDictionary direct = catalog.GetItem("") as PdfDictionary;
                if (direct.ContainsKey(""))
                {
                    SetFlagState(true);
                }
                else if (direct.ContainsKey(""))
                {
                    SetFlagState(true);
                }
            }
        }

        if (GetFlagState() || !catalog.ContainsKey(""))
        {
            return;
        }

        if (catalog.GetItem("") is PdfReferenceHolder)
        {
            PdfReferenceHolder formReference = catalog.GetItem("") as PdfReferenceHolder;
            PdfDictionary formDictionary = formReference.GetObject() as PdfDictionary;
            if (formDictionary != null)
            {
                if (formDictionary.ContainsKey(""))
                {
                    SetFlagState(true);
                    return;
                }
                if (formDictionary.ContainsKey(""))
                {
                    SetFlagState(true);
                }
            }
        }
        else if (catalog.GetItem("") is PdfDictionary)
        {
            PdfDictionary formDictionary = catalog.GetItem("") as PdfDictionary;
            if (formDictionary.ContainsKey(""))
            {
                SetFlagState(true);
                return;
            }
            if (formDictionary.ContainsKey(""))
            {
                SetFlagState(true);
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's Info entry, wrapping a direct value in a reference holder and adding
    /// it to the object collection. For encrypted files with XMP metadata, non-empty XMP values
    /// that differ from the Info entries overwrite them before the dictionary is wrapped.
    /// </summary>
    private void LoadDocumentInformation()
    {
        PdfDictionary info = null;
        PdfObjectBase infoObject = CrossTable.GetTrailer().GetItem("Info");
        if (infoObject != null)
        {
            if (infoObject is PdfReferenceHolder)
            {
                info = ObjectResolver.GetFrom(infoObject) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder reference = new PdfReferenceHolder(infoObject);
                info = ObjectResolver.GetFrom(reference) as PdfDictionary;
                CrossTable.GetObjectCollection().Add(info);
            }
        }

        if (info != null && encrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            // Each block below only updates a key that Info already has; a missing key is not
            // added.
            if (info.ContainsKey("") && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetItem("") as PdfStringValue).GetValue())
            {
                info.SetValue("", new PdfStringValue(metadata.PDFSchema.GetProducer()));
            }

            if (info.ContainsKey("") && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetItem("") as PdfStringValue).GetValue())
            {
                info.SetValue("", new PdfStringValue(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
            }

            if (info.ContainsKey("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetText() != (info.GetItem("") as PdfStringValue).GetValue())
            {
                info.SetValue("", new PdfStringValue(metadata.DublinCoreSchema.GetCreator().GetText()));
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetItem("") as PdfStringValue).GetValue())
            {
                info.SetValue("", new PdfStringValue(metadata.BasicSchema.GetCreatorTool()));
            }

            // Dates are compared through DateTime.ToString but written with a format string, so a
            // formatted Info date can differ from that text and be rewritten on each load.
            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem("") as PdfStringValue).GetValue())
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info.SetValue("", new PdfStringValue(createDate.ToString("")));
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem("") as PdfStringValue).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetValue("", new PdfStringValue(modifyDate.ToString("")));
            }
        }

        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            // The raw Info dictionary is replaced in PdfObjects by the wrapper's element, so
            // saving writes the wrapped version.
            PdfObjects.Replace(info, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Without an encrypt dictionary, the result is false and no security is installed. Otherwise
    /// the trailer must have an ID array, whose first element is used with the password. A missing
    /// ID or a wrong password throws PdfDocumentException.
    /// </summary>
    private bool CheckEncryption()
    {
        bool result = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        if (encryptDictionary == null)
        {
            return result;
        }

        if (openPassword == null)
        {
            openPassword = string.Empty;
        }

        PdfObjectBase idObject = trailer.GetItem("");
        if (idObject == null)
        {
            throw new PdfDocumentException("");
        }

        PdfArrayObject ids = idObject as PdfArrayObject;
        PdfStringValue firstId = ids.GetAt(0) as PdfStringValue;
        result = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary != null && encryptDictionary.ContainsKey(""))
        {
            encryptor.SetEncryptMetadata((encryptDictionary.GetItem("") as PdfBooleanObject).GetValue());
        }
        encryptor.Load(encryptDictionary);
        if (!encryptor.CheckPassword(openPassword, firstId))
        {
            throw new PdfDocumentException("");
        }

        // After the password is accepted, the encrypt dictionary is flagged as not encrypted. The
        // encryptor is then shared by the new PdfSecurity and the cross table.
        encryptDictionary.SetEncrypt(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return result;
    }

    /// <summary>
    /// Resolves the form dictionary from the catalog. If it has no field array, or an empty one,
    /// and the catalog holds the key tested next, the dictionary is re-read from that entry.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary formDictionary = ObjectResolver.GetFrom(catalog.GetItem("")) as PdfDictionary;
        PdfArrayObject fields = new PdfArrayObject();
        if (formDictionary != null && formDictionary.ContainsKey(""))
        {
            fields = formDictionary.GetItem("") as PdfArrayObject;
        }
        if (catalog.ContainsKey("") && fields.GetCount() == 0)
        {
            formDictionary = ObjectResolver.GetFrom(catalog.GetItem("")) as PdfDictionary;
        }
        return formDictionary;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary attachmentsDictionary = ObjectResolver.GetFrom(catalog.GetItem("")) as PdfDictionary;
        return attachmentsDictionary;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table is saved, so the new number array is part of
    /// the written objects. The writer's result is then stored through SetSaveResult.
    /// </summary>
    private void WriteDocument(DocumentWriter writer)
    {
        writer.SetDocument(this);
        if (pageNumbersChanged)
        {
            BuildPageTree();
        }
        CrossTable.Save(writer);
        SaveResult saveResult = new SaveResult(writer);
        base.SetSaveResult(saveResult);
    }

    /// <summary>
    /// Copies all of documentStream from offset zero into the writer; the length is cast to int for
    /// a single read.
    /// </summary>
    private void CopyOriginalBytes(DocumentWriter writer)
    {
        long length = documentStream.Length;
        byte[] data = new byte[length];
        documentStream.Position = 0L;
        documentStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole stream from offset zero and keeps the bytes up to the last non-zero byte. A
    /// 10-byte input ending in two zero bytes gives an 8-byte copy. The returned MemoryStream is
    /// left positioned at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream package)
    {
        byte[] array = new byte[package.Length];
        package.Position = 0L;
        package.Read(array, 0, array.Length);

        int i = array.Length - 1;
        while (true)
        {
            if (array[i] != 0)
            {
                break;
            }
            i = i - 1;
        }

        byte[] res = new byte[i + 1];
        System.Array.Copy(array, res, i + 1);
        array = null;

        MemoryStream stream = new MemoryStream();
        stream.Write(res, 0, res.Length);
        res = null;
        return stream;
    }
}
