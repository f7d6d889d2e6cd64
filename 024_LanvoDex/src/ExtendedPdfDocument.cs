/*
 * Loads an existing PDF from a path, byte array or stream, then lets callers read and change it
 * and write it back. Every constructor first copies the input into a new MemoryStream with
 * trailing zero bytes removed, then LoadDocument builds the trailer, the cross-reference table,
 * the security state, the catalog, the version and the tagging flag, in that order. The
 * attachments, bookmarks and form are created on first request and cached in fields. Signature
 * queries read byte ranges straight from the copied source stream. Save either appends to a copy
 * of the original bytes or rewrites through a temporary fresh cross-reference table, and
 * ReleaseResources is shared by Dispose and the finalizer.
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

internal class ExtendedPdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Shared by all instances and built on the first DetectVersion call; maps a version string
    /// read from the file to a case index from 0 to 7.
    /// </summary>
    private static Dictionary<string, int> versionMap;

    /// <summary>
    /// Passed by reference to Security.Initialize during loading, so that call may replace the
    /// value given to the constructor.
    /// </summary>
    private string password;
    /// <summary>
    /// Holds the trimmed in-memory copy from TrimTrailingZeros, not the caller's stream; signature
    /// checks, version detection and incremental saves all read from it.
    /// </summary>
    private Stream sourceStream;
    /// <summary>
    /// Result of Security.Initialize at load time; saving compares it with Security.Enabled to
    /// decide whether the original bytes can be kept and appended to.
    /// </summary>
    private bool isEncrypted;
    private PdfFormWidget form;
    /// <summary>
    /// Makes sure the page annotation scan in LoadFormFields runs at most once per document, even
    /// when it finds no fields.
    /// </summary>
    private bool formFieldsLoaded;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, ReleaseResources closes sourceStream; every public constructor sets it.
    /// </summary>
    private bool ownsSource;
    private bool isDisposed;
    /// <summary>
    /// Target of the full rewrite in SaveToFile; created first in every stream constructor and
    /// closed on release.
    /// </summary>
    private MemoryStream memoryStream;
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string sourceName;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by AddPageNumber; WriteDocument checks it to decide whether page labels must be rebuilt
    /// before the cross table is written.
    /// </summary>
    private bool hasPageNumbers;
    private bool isInitialized;
    private string filePath;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Set only after an incremental save has copied the original bytes and appended the update.
    /// </summary>
    private bool isSaved;
    private bool isLinearized;
    private PdfDocumentHelper helper;

    internal bool IsInitialized()
    {
        return isInitialized;
    }

    internal void SetInitialized(bool A_0)
    {
        isInitialized = A_0;
    }

    public override PdfPageNumber PageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// The collection is created on first use, and the flag makes the next save rewrite page labels
    /// through RebuildPageTree.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber A_0)
    {
        if (pageNumbers == null)
        {
            pageNumbers = new PdfPageNumberCollection();
        }
        hasPageNumbers = true;
        pageNumbers.Add(A_0);
    }

    internal string SourceName()
    {
        return sourceName;
    }

    internal void SetSourceName(string A_0)
    {
        sourceName = A_0;
    }

    /// <summary>
    /// Cached after the first call: when the catalog has no names dictionary, CreateAttachments
    /// builds an empty collection and registers it; otherwise the existing dictionary is wrapped
    /// and handed to the catalog.
    /// </summary>
    public override PdfAttachmentCollection Attachments()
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
                Catalog.SetAttachments(attachments);
            }
        }
        return attachments;
    }

    /// <summary>
    /// Only CMYK and GrayScale are reported as stored; any other value, including the field's
    /// default, reads back as RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace()
    {
        if (colorSpace != PdfColorSpace.CMYK)
        {
            if (colorSpace != PdfColorSpace.GrayScale)
            {
                return PdfColorSpace.RGB;
            }
        }
        return colorSpace;
    }

    /// <summary>
    /// Stores values the same way ColorSpace reads them: any value other than CMYK or GrayScale is
    /// stored as RGB.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace A_0)
    {
        if (A_0 != PdfColorSpace.CMYK && A_0 != PdfColorSpace.GrayScale)
        {
            colorSpace = PdfColorSpace.RGB;
        }
        else
        {
            colorSpace = A_0;
        }
    }

    public bool IsLinearized()
    {
        return isLinearized;
    }

    public void SetLinearized(bool A_0)
    {
        isLinearized = A_0;
    }

    /// <summary>
    /// Resolves the form in up to three steps: wrap an existing dictionary found through
    /// FindPagesDictionary; else, for a linearized document, create and register an empty form;
    /// else scan page annotations once through LoadFormFields. The result is cached, so later calls
    /// skip all of this.
    /// </summary>
    public override PdfForm GetOrCreateFormWidget()
    {
        if (form == null)
        {
            PdfDictionary formDictionary = FindPagesDictionary();
            if (formDictionary != null)
            {
                form = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.SetForm(form);
            }
            else if (IsLinearized())
            {
                form = new PdfFormWidget(CrossTable);
                Catalog.SetProperty(PdfNamedAction.b("", 6), new PdfReferenceHolder(form));
                Catalog.SetForm(form);
            }
            // Reached only when neither earlier branch produced a form; LoadFormFields creates the
            // form itself on the first annotation it turns into a field.
            if (form == null && !formFieldsLoaded)
            {
                formFieldsLoaded = true;
                LoadFormFields();
            }
            // NeedAppearances is copied only when the form came from an existing dictionary; a
            // missing or non-boolean entry is treated as false.
            if (formDictionary != null && form != null)
            {
                if (formDictionary.ContainsKey(PdfNamedAction.b("", 6)) && formDictionary.GetValue(PdfNamedAction.b("", 6)) is PdfBoolean)
                {
                    form.SetNeedAppearances((formDictionary.GetValue(PdfNamedAction.b("", 6)) as PdfBoolean).GetValue());
                }
                else
                {
                    form.SetNeedAppearances(false);
                }
            }
        }
        return form;
    }

    /// <summary>
    /// The local widget serves only as a factory for CreateField; fields are attached to the
    /// document's form. If no annotation yields a field, form stays null.
    /// </summary>
    private void LoadFormFields()
    {
        PdfFormWidget pdfFormWidget = new PdfFormWidget(CrossTable);
        PdfField pdfField = null;
        // When form loading is switched off globally, the scan is skipped, but the caller has
        // already marked it as done.
        if (PdfPageBase.IsFormLoadingDisabled)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            // Pages that are not PdfPageWidget carry no terminal annotations to scan and are
            // skipped.
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            if (page == null)
            {
                continue;
            }
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                pdfField = pdfFormWidget.FieldsWidget.CreateField(annotation);
                if (pdfField == null)
                {
                    continue;
                }
                // The form is created and registered with the catalog lazily, so documents without
                // field annotations get no form entry.
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.SetForm(form);
                }
                // Each recognized annotation is recorded twice: as a terminal field dictionary and
                // as a field object.
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.AddField(pdfField);
            }
        }
    }

    /// <summary>
    /// An existing outline entry is dereferenced and parsed through Initialize. Without one,
    /// CreateBookmarks registers a new empty collection in the catalog. Either way the result is
    /// cached.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks()
    {
        if (bookmarks == null)
        {
            if (Catalog.ContainsKey(PdfNamedAction.b("", 0)))
            {
                PdfDictionary outlines = PdfCrossReferenceTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 0))) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.Initialize();
            }
            else
            {
                bookmarks = CreateBookmarks();
            }
        }
        return bookmarks;
    }

    /// <summary>
    /// Created once on demand and bound to this document.
    /// </summary>
    internal PdfDocumentHelper HelperInstance()
    {
        if (helper == null)
        {
            helper = new PdfDocumentHelper(this);
        }
        return helper;
    }

    public override void SetConformanceLevel(PdfConformanceLevel A_0)
    {
        conformanceLevel = A_0;
    }

    /// <summary>
    /// An explicitly set level is returned at once. Otherwise the level is detected from the output
    /// intents and then from the XMP metadata, and the result is stored, so a None result triggers
    /// detection again on the next call.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel()
    {
        if (conformanceLevel != PdfConformanceLevel.None)
        {
            return conformanceLevel;
        }
        PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.b("", 0)) as PdfArray;
        if (outputIntents != null)
        {
            for (int i = 0; i < outputIntents.GetCount(); i++)
            {
                // Output intent entries may be direct dictionaries or references; both forms are
                // resolved, and anything else is skipped.
                PdfDictionary intent = outputIntents.GetElement(i) as PdfDictionary;
                if (intent == null && outputIntents.GetElement(i) is PdfReferenceHolder)
                {
                    intent = (outputIntents.GetElement(i) as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                if (intent == null)
                {
                    continue;
                }
                PdfName subtype = intent.GetValue(PdfNamedAction.b("", 0)) as PdfName;
                // The first intent whose subtype matches this value ends the scan with Pdf_A1B.
                if (subtype.GetValue() == PdfNamedAction.b("", 0))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                // A second subtype value yields Pdf_X1A2001 only when the document information
                // dictionary also holds a matching string entry.
                if (subtype.GetValue() == PdfNamedAction.b("", 0) && DocumentInformation().Dictionary.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    PdfString value = DocumentInformation().Dictionary.GetValue(PdfNamedAction.b("", 0)) as PdfString;
                    if (value.GetValue() == PdfNamedAction.b("", 0))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }
        // A detected X-1a level, or None from a present intents array, is returned here. An A1B
        // result, or a missing array, falls through to the XMP check, which can confirm A1B,
        // report A1A, or reset the result to None.
        if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
        {
            return conformanceLevel;
        }
        string str = PdfNamedAction.b("", 0);
        string str2 = PdfNamedAction.b("", 0);
        XmlElement xmpMeta = DocumentInformation().XmpMetadata.Xmpmeta;
        bool found = false;
        // Only grandchildren of the xmpmeta element are examined, first for two attributes and
        // then for two child elements with matching text.
        foreach (XmlNode node in xmpMeta.ChildNodes)
        {
            foreach (XmlNode xmlNode in node.ChildNodes)
            {
                XmlAttribute xmlAttribute = xmlNode.Attributes[str];
                XmlAttribute xmlAttribute2 = xmlNode.Attributes[str2];
                if (xmlAttribute != null && xmlAttribute2 != null
                    && xmlAttribute.Value == PdfNamedAction.b("", 0)
                    && xmlAttribute2.Value == PdfNamedAction.b("", 0))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }
                // Nodes whose inner XML lacks this marker cannot hold the element form and are
                // skipped before the element checks.
                if (!xmlNode.InnerXml.Contains(PdfNamedAction.b("", 0)))
                {
                    continue;
                }
                if (xmlNode[str] != null && xmlNode[str].InnerText == PdfNamedAction.b("", 0)
                    && xmlNode[str2] != null && xmlNode[str2].InnerText == PdfNamedAction.b("", 0))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }
                if (xmlNode[str] != null && xmlNode[str].InnerText == PdfNamedAction.b("", 0)
                    && xmlNode[str2] != null && xmlNode[str2].InnerText == PdfNamedAction.b("", 0))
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
        // When the XMP scan finds nothing, the result becomes None, even if the output intents had
        // suggested A1B.
        if (!found)
        {
            conformanceLevel = PdfConformanceLevel.None;
        }
        return conformanceLevel;
    }

    /// <summary>
    /// Opens the file read-only and chains to the stream constructor with disposal enabled, so the
    /// file handle is released once its bytes are copied. The path is kept so SaveToFile can write
    /// back.
    /// </summary>
    public ExtendedPdfDocument(string A_0)
        : this(OpenFileStream(A_0), true)
    {
        ownsSource = true;
        filePath = A_0;
    }

    /// <summary>
    /// Chains to the public stream-and-password constructor, which requires a non-null password.
    /// </summary>
    public ExtendedPdfDocument(string A_0, string A_1)
        : this(OpenFileStream(A_0), A_1)
    {
        ownsSource = true;
        SetSourceName(A_1);
        filePath = A_0;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream and disposed after copying; the document then works
    /// on its own trimmed copy.
    /// </summary>
    public ExtendedPdfDocument(byte[] A_0)
        : this(CreateMemoryStream(A_0), true)
    {
        ownsSource = true;
    }

    public ExtendedPdfDocument(byte[] A_0, string A_1)
        : this(CreateMemoryStream(A_0), A_1)
    {
        SetSourceName(A_1);
        ownsSource = true;
    }

    /// <summary>
    /// A_1 chooses whether the caller's stream is disposed; doing so is possible because
    /// LoadDocument only ever sees the trimmed copy.
    /// </summary>
    internal ExtendedPdfDocument(Stream A_0, bool A_1)
    {
        memoryStream = new MemoryStream();
        if (A_0 == null)
        {
            // The null check comes after memoryStream is allocated, so the save target exists even
            // on this failure path.
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        Stream stream = TrimTrailingZeros(A_0);
        if (A_1)
        {
            A_0.Dispose();
        }
        LoadDocument(stream);
    }

    /// <summary>
    /// Same as the two-argument internal constructor, but stores the password before LoadDocument
    /// so Security.Initialize can use it.
    /// </summary>
    internal ExtendedPdfDocument(Stream A_0, string A_1, bool A_2)
    {
        memoryStream = new MemoryStream();
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Stream stream = TrimTrailingZeros(A_0);
        if (A_2)
        {
            A_0.Dispose();
        }
        password = A_1;
        LoadDocument(stream);
    }

    /// <summary>
    /// The caller's stream is left open; ownsSource refers to the internal copy that this document
    /// creates.
    /// </summary>
    public ExtendedPdfDocument(Stream A_0)
    {
        memoryStream = new MemoryStream();
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        Stream stream = TrimTrailingZeros(A_0);
        LoadDocument(stream);
        ownsSource = true;
    }

    /// <summary>
    /// Both the stream and the password are required. The caller's stream is left open, and
    /// ownsSource stays false, so the copy is not closed on release.
    /// </summary>
    public ExtendedPdfDocument(Stream A_0, string A_1)
    {
        memoryStream = new MemoryStream();
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        password = A_1;
        Stream stream = TrimTrailingZeros(A_0);
        LoadDocument(stream);
    }

    /// <summary>
    /// Passes false so that page renderers, which are other managed objects, are not touched during
    /// finalization.
    /// </summary>
    ~ExtendedPdfDocument()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// Throws ArgumentNullException for a null path and ArgumentException for a missing file, and
    /// returns a read-only stream.
    /// </summary>
    private static Stream OpenFileStream(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        if (!File.Exists(A_0))
        {
            throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        }
        FileInfo fileInfo = new FileInfo(A_0);
        // The flag is true when the file carries the ReadOnly attribute; such files go straight to
        // OpenRead.
        bool flag = !((fileInfo.Attributes & FileAttributes.ReadOnly) == 0);
        if (!flag)
        {
            try
            {
                // Writable files are opened with read sharing; if that open fails with an
                // IOException, OpenRead is tried instead.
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
    /// Throws ArgumentNullException for a null array; otherwise wraps the array without copying it.
    /// </summary>
    private static Stream CreateMemoryStream(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        MemoryStream stream = new MemoryStream(A_0);
        return stream;
    }

    /// <summary>
    /// The source copy must be writable, which holds for the MemoryStream built by
    /// TrimTrailingZeros.
    /// </summary>
    public void SaveToFile()
    {
        sourceStream.Position = 0L;
        if (!sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 1));
        }
        using (PdfWriter writer = new PdfWriter(sourceStream))
        {
            // Takes the incremental path only when the encryption state is unchanged since
            // loading, the encryptor was not modified, and incremental update is enabled.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsModified())
                && FileStructure.IncrementalUpdate
                && sourceStream.CanWrite)
            {
                writer.SetPosition(0L);
                Save(sourceStream);
                return;
            }
            // Otherwise the document is fully rewritten into memoryStream; without a stored file
            // path, nothing is written to disk.
            Save(memoryStream);
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                int length = (int)sourceStream.Length;
                sourceStream.Position = 0L;
                byte[] array = new byte[length];
                sourceStream.Read(array, 0, length);
                fileStream.Write(array, 0, length);
                fileStream.Flush();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists; otherwise creates an empty one and registers it
    /// both as a catalog entry and as the catalog's form.
    /// </summary>
    public void InitializeForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 19), new PdfReferenceHolder(form));
            Catalog.SetForm(form);
        }
    }

    /// <summary>
    /// Throws ArgumentException for a null or empty name, and ApplicationException when a form
    /// exists but has no fields or when no signature field matches. Any failure while checking the
    /// signature is rethrown as ArgumentException naming the field.
    /// </summary>
    internal override bool VerifySignature(string A_0)
    {
        if (A_0 == null || A_0 == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 19));
        }
        PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
        if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 19));
        }
        PdfSignatureFieldWidget pdfSignatureFieldWidget = FindSignatureField(pdfFormWidget, A_0);
        if (pdfSignatureFieldWidget == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 19), A_0));
        }
        PdfDictionary fieldDictionary = pdfSignatureFieldWidget.Dictionary;
        try
        {
            PdfDictionary signature;
            // The signature value may be stored by reference or directly; a missing or
            // non-dictionary value makes the method return false.
            if (fieldDictionary.GetValue(PdfNamedAction.b("", 19)) is PdfReferenceHolder)
            {
                signature = (fieldDictionary.GetValue(PdfNamedAction.b("", 19)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.GetValue(PdfNamedAction.b("", 19)) as PdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            PdfArray byteRange = signature.GetValue(PdfNamedAction.b("", 19)) as PdfArray;
            byte[] data = ReadByteRange(byteRange);
            bool valid = PdfSignatureValidator.Create(signature).Verify(data);
            // A cryptographically valid signature must also cover the file up to its last byte.
            // For a byte range [0 840 960 240], the end is 960 + 240 = 1200, so the source stream
            // must be exactly 1200 bytes long, and any bytes appended after signing make the
            // result false.
            if (valid)
            {
                int length = 0;
                if (byteRange.GetCount() >= 2)
                {
                    int start = (byteRange.GetElement(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
                    int count = (byteRange.GetElement(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                    length = start + count;
                }
                if (sourceStream.Length != length)
                {
                    valid = false;
                }
            }
            return valid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), A_0));
        }
    }

    /// <summary>
    /// Negates VerifySignature, so that method's exceptions reach the caller unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string A_0)
    {
        return !VerifySignature(A_0);
    }

    /// <summary>
    /// Returns the first signature field, in collection order, whose signature name matches;
    /// failing that, the first whose dictionary string entry equals the name. Returns null when
    /// none match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget A_0, string A_1)
    {
        for (int i = 0; i < A_0.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdfSignatureFieldWidget = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (pdfSignatureFieldWidget == null)
            {
                continue;
            }
            PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
            if (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == A_1)
            {
                return pdfSignatureFieldWidget;
            }
            if (dictionary != null && dictionary.GetValue(PdfNamedAction.b("", 17)) != null
                && (dictionary.GetValue(PdfNamedAction.b("", 17)) as PdfString).GetValue() == A_1)
            {
                return pdfSignatureFieldWidget;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks through each signature field's array of reference dictionaries for a string entry
    /// equal to a fixed value; the first hit returns true. Otherwise the answer depends on whether
    /// a catalog dictionary, when present, contains a particular key.
    /// </summary>
    internal bool HasSignatureFields()
    {
        PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
        if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 13));
        }
        for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (pdfSignatureFieldWidget == null)
            {
                continue;
            }
            PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 13)))
            {
                continue;
            }
            PdfArray references = PdfCrossReferenceTable.Dereference(dictionary.GetValue(PdfNamedAction.b("", 13))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (!reference.ContainsKey(PdfNamedAction.b("", 13)))
                {
                    continue;
                }
                if ((PdfCrossReferenceTable.Dereference(reference.GetValue(PdfNamedAction.b("", 13))) as PdfString).GetValue() == PdfNamedAction.b("", 13))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = PdfCrossReferenceTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 13))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ContainsKey(PdfNamedAction.b("", 13));
    }

    /// <summary>
    /// Walks the signature fields with the same test as HasSignatureFields and removes each match
    /// from the field collection, then deletes the same key from the catalog dictionary if it is
    /// there.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
        if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 14));
        }
        for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (pdfSignatureFieldWidget == null)
            {
                continue;
            }
            PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 14)))
            {
                continue;
            }
            PdfArray references = PdfCrossReferenceTable.Dereference(dictionary.GetValue(PdfNamedAction.b("", 14))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (!reference.ContainsKey(PdfNamedAction.b("", 14)))
                {
                    continue;
                }
                if ((PdfCrossReferenceTable.Dereference(reference.GetValue(PdfNamedAction.b("", 14))) as PdfString).GetValue() == PdfNamedAction.b("", 14))
                {
                    pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
                }
            }
        }
        PdfDictionary permissions = PdfCrossReferenceTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 14))) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 14)))
        {
            permissions.Remove(PdfNamedAction.b("", 14));
        }
    }

    /// <summary>
    /// After finding the first matching signature field, returns the field after it, or null when
    /// that next field is not a signature field; a match in last position returns itself. For
    /// example, with fields [A signature, B text] and A matching, the result is null.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget A_0, string A_1)
    {
        for (int i = 0; i < A_0.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdfSignatureFieldWidget = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (pdfSignatureFieldWidget == null)
            {
                continue;
            }
            PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
            bool matches = dictionary != null && dictionary.GetValue(PdfNamedAction.b("", 0)) != null
                && (dictionary.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetValue() == A_1;
            if (!matches)
            {
                matches = pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == A_1;
            }
            if (!matches)
            {
                continue;
            }
            if (i == A_0.FieldsWidget.Count - 1)
            {
                return pdfSignatureFieldWidget;
            }
            return A_0.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
        }
        return null;
    }

    /// <summary>
    /// Returns null when no dictionary matches, when the entry is PdfNull, or when reading the
    /// contents throws; it never throws for those cases.
    /// </summary>
    internal byte[] GetSignatureContents(string A_0)
    {
        PdfDictionary signature = FindSignatureDictionary(A_0);
        if (signature == null)
        {
            return null;
        }
        try
        {
            IPdfPrimitive contents = signature.GetValue(PdfNamedAction.b("", 5));
            if (contents is PdfNull)
            {
                return null;
            }
            return PdfSignatureValidator.Create(signature).GetContents();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Unlike GetSignatureContents, a failure while reading the string is rethrown as
    /// ArgumentException naming the field.
    /// </summary>
    internal byte[] GetSignatureValue(string A_0)
    {
        PdfDictionary signature = FindSignatureDictionary(A_0);
        if (signature == null)
        {
            return null;
        }
        try
        {
            return (signature.GetValue(PdfNamedAction.b("", 5)) as PdfString).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 5), A_0));
        }
    }

    /// <summary>
    /// Throws the same way as VerifySignature for an empty name or an empty form. Matches on a
    /// string entry in the field dictionary and returns the linked dictionary, resolving a
    /// reference when needed, or null when nothing matches.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string A_0)
    {
        if (A_0 == null || A_0 == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 1));
        }
        PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
        if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 1));
        }
        for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (pdfSignatureFieldWidget == null)
            {
                continue;
            }
            PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
            if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", 1)) == null)
            {
                continue;
            }
            if ((dictionary.GetValue(PdfNamedAction.b("", 1)) as PdfString).GetValue() != A_0)
            {
                continue;
            }
            if (dictionary.GetValue(PdfNamedAction.b("", 1)) is PdfReferenceHolder)
            {
                return (dictionary.GetValue(PdfNamedAction.b("", 1)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            return dictionary.GetValue(PdfNamedAction.b("", 1)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Treats the array as (offset, length) pairs and ignores a trailing odd element. The first
    /// pass sizes the buffer from the lengths; the second reads each segment. For [0 100 300 50],
    /// the buffer is 150 bytes: bytes 0–99 fill positions 0–99, and 50 bytes from offset 300 fill
    /// positions 100–149.
    /// </summary>
    private byte[] ReadByteRange(PdfArray A_0)
    {
        int length = 0;
        for (int i = 0; i < A_0.GetCount() / 2; i++)
        {
            length += (A_0.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
        }
        byte[] data = new byte[length];
        int offset = 0;
        for (int i = 0; i < A_0.GetCount() / 2; i++)
        {
            ReadBytes(data, (A_0.GetElement(2 * i) as PdfNumber).GetIntValue(), offset, (A_0.GetElement(2 * i + 1) as PdfNumber).GetIntValue());
            offset = (A_0.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
        }
        return data;
    }

    /// <summary>
    /// Saves and restores the stream position so other code reading sourceStream is unaffected. The
    /// return value is the count actually read, which may be less than A_3.
    /// </summary>
    private int ReadBytes(byte[] A_0, int A_1, int A_2, int A_3)
    {
        long position = sourceStream.Position;
        sourceStream.Seek(A_1, SeekOrigin.Begin);
        int num = sourceStream.Read(A_0, A_2, A_3);
        sourceStream.Seek(position, SeekOrigin.Begin);
        return num;
    }

    /// <summary>
    /// The catalog's names tree is initialized first so that the embedded files entry has a parent
    /// to attach to.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.InitializeNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Registers the new collection in the catalog through a reference holder, so it is written as
    /// an indirect object.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 0), new PdfReferenceHolder(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// PrepareToSave runs before either path. The incremental path also requires the version
    /// detected now to equal the loaded version, and it passes false so detection cannot switch
    /// incremental update off as a side effect.
    /// </summary>
    public override void Save(Stream A_0)
    {
        using (PdfWriter writer = new PdfWriter(A_0))
        {
            PrepareToSave();
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsModified())
                && FileStructure.IncrementalUpdate
                && DetectVersion(false) == FileStructure.Version)
            {
                // The original bytes are written first and the update is appended, which keeps
                // existing objects and any signed byte ranges unchanged.
                CopySourceTo(writer);
                isSaved = true;
                WriteDocument(writer);
                return;
            }
            // The full rewrite swaps in a fresh cross table over the same stream and document; the
            // finally block restores the original, so the document stays usable even if writing
            // throws.
            PdfCrossReferenceTable crossTable = CrossTable;
            base.SetCrossTable(new PdfCrossReferenceTable(crossTable.GetStream(), crossTable.GetDocument()));
            CrossTable.SetDocument(this);
            if (crossTable.GetObjectDictionary() != null)
            {
                foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in crossTable.GetObjectDictionary().GetItems())
                {
                    // Only object-dictionary entries whose lower-cased key equals this value are
                    // carried into the fresh table.
                    if (entry.Key != null && entry.Key.GetValue().ToLower() == PdfNamedAction.b("", 3))
                    {
                        CrossTable.GetObjectDictionary().GetItems().Add(entry.Key, entry.Value);
                    }
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                base.SetCrossTable(crossTable);
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field to import; each field is then
    /// imported onto page A_1.
    /// </summary>
    internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
    {
        if (A_2.Count > 0 && Form == null)
        {
            InitializeForm();
        }
        for (int i = 0; i < A_2.Count; i++)
        {
            PdfField field = A_2[i];
            Form.Fields.ImportField(field, A_1);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfArray> A_2)
    {
        return Pages.ImportPage(A_0, A_1, A_2);
    }

    public override PdfDocumentInformation DocumentInformation()
    {
        return base.DocumentInformation();
    }

    /// <summary>
    /// When Form is not a PdfFormWidget, InitializeForm is asked to create one before Form is
    /// returned.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
        if (pdfFormWidget == null)
        {
            InitializeForm();
        }
        return Form;
    }

    /// <summary>
    /// Suppressing finalization after an explicit release keeps the finalizer from running
    /// ReleaseResources a second time.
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
    /// The isDisposed flag makes repeated calls harmless. Renderers are disposed only when A_0 is
    /// true, the source copy is closed only when owned, and memoryStream is always closed.
    /// </summary>
    private void ReleaseResources(bool A_0)
    {
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;
        if (A_0 && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase pdfPageBase = Pages[i];
                PdfPageRenderer renderer = pdfPageBase.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
                pdfPageBase = null;
            }
        }
        if (ownsSource && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }
        if (memoryStream != null)
        {
            memoryStream.Close();
            memoryStream = null;
        }
        sourceStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections before the base close, then releases this document's own streams and
    /// caches.
    /// </summary>
    public override void Close(bool A_0)
    {
        m_sections = null;
        base.Close(A_0);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares the streams, cross table, form and
    /// collections with this instance.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Replaces the number array of the catalog's page-label dictionary, creating the dictionary if
    /// needed. Each root kid adds a start index followed by its label, and the index advances by
    /// the length of that kid's array. With kids holding 3 and 2 pages, nums becomes [0, label0, 3,
    /// label1].
    /// </summary>
    internal void RebuildPageTree()
    {
        PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.b("", 0)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.b("", 0), pageLabels);
        }
        PdfArray nums = new PdfArray();
        pageLabels.SetValue(PdfNamedAction.b("", 0), nums);
        IPdfPrimitive pagesReference = Catalog.GetValue(PdfNamedAction.b("", 0));
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.b("", 0)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber pdfPageNumber = pageNumbers[i];
            // A missing label at this position is replaced with a default PdfPageNumber so every
            // start index still has a label.
            if (pdfPageNumber == null)
            {
                pdfPageNumber = new PdfPageNumber();
            }
            nums.Add(new PdfNumber(pageIndex));
            PdfReferenceHolder kidReference = kids.GetElement(i) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetValue(PdfNamedAction.b("", 0)) as PdfArray;
            pageIndex += kidPages.GetCount();
            nums.Add(((IPdfElement)pdfPageNumber).GetPrimitive());
        }
    }

    internal override bool IsEncrypted()
    {
        return isEncrypted;
    }

    /// <summary>
    /// The stream must be readable and seekable, because the cross table and version detection move
    /// around in it.
    /// </summary>
    private void LoadDocument(Stream A_0)
    {
        if (!A_0.CanRead)
        {
            throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        }
        if (!A_0.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        }
        sourceStream = A_0;
        PdfTrailer trailer = new PdfTrailer();
        base.SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfCrossReferenceTable crossTable = new PdfCrossReferenceTable(A_0, this);
        // When the cross-reference data was not loaded when the table was built, its entries are
        // parsed directly from the stream and loaded into it.
        if (!crossTable.GetCrossReference().IsLoaded)
        {
            PdfCrossTableParser parser = new PdfCrossTableParser(A_0, crossTable.GetCrossReference());
            Dictionary<long, XrefEntry> entries = parser.Parse();
            crossTable.GetCrossReference().Load(entries, crossTable);
        }
        base.SetCrossTable(crossTable);
        // Security needs the cross table set first; the catalog then reads through the possibly
        // decrypting table, and ReadVersion needs the catalog.
        isEncrypted = Security.Initialize(ref password);
        base.SetCatalog(CreateCatalog());
        ReadVersion();
        ReadMarkInfo();
        if (Catalog.ContainsKey(PdfNamedAction.b("", 4)))
        {
            IPdfPrimitive value = Catalog.GetValue(PdfNamedAction.b("", 4));
            if (value is PdfBoolean && (value as PdfBoolean).GetValue())
            {
                HandleExtendedFeatures();
            }
        }
    }

    private void HandleExtendedFeatures()
    {
    }

    /// <summary>
    /// Sets the tagged-PDF flag from a boolean inside a dictionary read from the trailer, when both
    /// are present.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 16)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 16)))
        {
            PdfBoolean marked = markInfo.GetValue(PdfNamedAction.b("", 16)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// LoadFile is true only during this detection call, and passing true lets detection switch off
    /// incremental update.
    /// </summary>
    private void ReadVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Returns Version1_5 when the header does not start with the expected marker, when no further
    /// line exists, or when the version string is not in the map.
    /// </summary>
    private PdfVersion DetectVersion(bool A_0)
    {
        PdfVersion pdfVersion = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(sourceStream);
        reader.SetPosition(0L);
        string text = reader.ReadLine();
        string value = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 0)))
        {
            IPdfPrimitive version = Catalog.GetValue(PdfNamedAction.b("", 0));
            if (version is PdfReferenceHolder)
            {
                version = (version as PdfReferenceHolder).GetObject();
            }
            // A catalog version, direct or referenced, is prefixed so it can be compared with the
            // header value.
            value = string.Concat(PdfNamedAction.b("", 0), (version as PdfName).GetValue());
        }
        if (!text.StartsWith(PdfNamedAction.b("", 0)))
        {
            return pdfVersion;
        }
        text = reader.ReadLine();
        if (text == null)
        {
            return pdfVersion;
        }
        // When the catalog's version string sorts after the value read from the file, the
        // catalog's value is used.
        if (value != string.Empty && string.Compare(text, value) < 0)
        {
            text = value;
        }
        if (versionMap == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
            dictionary.Add(PdfNamedAction.b("", 0), 0);
            dictionary.Add(PdfNamedAction.b("", 0), 1);
            dictionary.Add(PdfNamedAction.b("", 0), 2);
            dictionary.Add(PdfNamedAction.b("", 0), 3);
            dictionary.Add(PdfNamedAction.b("", 0), 4);
            dictionary.Add(PdfNamedAction.b("", 0), 5);
            dictionary.Add(PdfNamedAction.b("", 0), 6);
            dictionary.Add(PdfNamedAction.b("", 0), 7);
            versionMap = dictionary;
        }
        int num;
        if (!versionMap.TryGetValue(text, out num))
        {
            return pdfVersion;
        }
        switch (num)
        {
            case 0:
                pdfVersion = PdfVersion.Version1_0;
                break;
            case 1:
                pdfVersion = PdfVersion.Version1_1;
                break;
            case 2:
                pdfVersion = PdfVersion.Version1_2;
                // A version 1.2 file found during loading disables incremental update, so its
                // later saves are full rewrites.
                if (A_0)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3:
                pdfVersion = PdfVersion.Version1_3;
                break;
            case 4:
                pdfVersion = PdfVersion.Version1_4;
                break;
            case 5:
                pdfVersion = PdfVersion.Version1_5;
                break;
            case 6:
                pdfVersion = PdfVersion.Version1_6;
                break;
            case 7:
                pdfVersion = PdfVersion.Version1_7;
                break;
        }
        return pdfVersion;
    }

    /// <summary>
    /// The catalog is built from the trailer and replaces the trailer object in PdfObjects;
    /// CheckPermissions then sets the initialized flag from catalog contents.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetTrailer());
        PdfObjects.ReplaceObject(CrossTable.GetTrailer(), catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            CheckPermissions(dictionary);
        }
        return catalog;
    }

    /// <summary>
    /// Sets the initialized flag when a catalog entry, stored directly or by reference, contains
    /// certain keys. The second group of checks runs only if the first did not set the flag.
    /// </summary>
    private void CheckPermissions(PdfDictionary A_0)
    {
        if (A_0.ContainsKey(PdfNamedAction.b("", 2)))
        {
            if (A_0.GetValue(PdfNamedAction.b("", 2)) is PdfReferenceHolder)
            {
                PdfDictionary dictionary = (A_0.GetValue(PdfNamedAction.b("", 2)) as PdfReferenceHolder).GetObject() as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 2)))
                {
                    SetInitialized(true);
                }
            }
            else if (A_0.GetValue(PdfNamedAction.b("", 2)) is PdfDictionary)
            {
                PdfDictionary dictionary = A_0.GetValue(PdfNamedAction.b("", 2)) as PdfDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.b("", 2)) || dictionary.ContainsKey(PdfNamedAction.b("", 2)))
                {
                    SetInitialized(true);
                }
            }
        }
        if (IsInitialized() || !A_0.ContainsKey(PdfNamedAction.b("", 2)))
        {
            return;
        }
        if (A_0.GetValue(PdfNamedAction.b("", 2)) is PdfReferenceHolder)
        {
            PdfDictionary dictionary = (A_0.GetValue(PdfNamedAction.b("", 2)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            if (dictionary != null && (dictionary.ContainsKey(PdfNamedAction.b("", 2)) || dictionary.ContainsKey(PdfNamedAction.b("", 2))))
            {
                SetInitialized(true);
            }
        }
        else if (A_0.GetValue(PdfNamedAction.b("", 2)) is PdfDictionary)
        {
            PdfDictionary dictionary = A_0.GetValue(PdfNamedAction.b("", 2)) as PdfDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.b("", 2)) || dictionary.ContainsKey(PdfNamedAction.b("", 2)))
            {
                SetInitialized(true);
            }
        }
    }

    /// <summary>
    /// Dereferences a catalog entry and reads an array from it; when that array is empty and the
    /// catalog contains the entry, the catalog entry is dereferenced again.
    /// </summary>
    internal PdfDictionary FindPagesDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary dictionary = PdfCrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 10))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 10)))
        {
            fields = dictionary.GetValue(PdfNamedAction.b("", 10)) as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.b("", 10)) && fields.GetCount() == 0)
        {
            dictionary = PdfCrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 10))) as PdfDictionary;
        }
        return dictionary;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfCrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 2))) as PdfDictionary;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table is saved so they are included in the output,
    /// and the saved event fires only after writing finishes.
    /// </summary>
    private void WriteDocument(PdfWriter A_0)
    {
        A_0.SetDocument(this);
        if (hasPageNumbers)
        {
            RebuildPageTree();
        }
        CrossTable.Save(A_0);
        DocumentSavedEventArgs args = new DocumentSavedEventArgs(A_0);
        base.OnDocumentSaved(args);
    }

    /// <summary>
    /// Buffers the whole source stream from position zero and writes it to the writer in one call.
    /// </summary>
    private void CopySourceTo(PdfWriter A_0)
    {
        long length = sourceStream.Length;
        byte[] array = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(array, 0, (int)length);
        A_0.Write(array);
    }

    /// <summary>
    /// Reads the entire input from position zero, walks back over trailing zero bytes, and copies
    /// the rest into a new MemoryStream. A 1000-byte input whose last 24 bytes are zero gives a
    /// 976-byte stream.
    /// </summary>
    private Stream TrimTrailingZeros(Stream A_0)
    {
        byte[] array = new byte[A_0.Length];
        A_0.Position = 0L;
        A_0.Read(array, 0, array.Length);
        int num2 = array.Length - 1;
        while (array[num2] == 0)
        {
            num2--;
        }
        byte[] array2 = new byte[num2 + 1];
        Array.Copy(array, array2, num2 + 1);
        array = null;
        MemoryStream stream = new MemoryStream();
        stream.Write(array2, 0, array2.Length);
        array2 = null;
        return stream;
    }
}
