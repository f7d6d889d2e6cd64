/*
 * Loads a PDF from a file, a byte array or a stream by copying its bytes, with trailing zero bytes
 * removed, into an in-memory source stream. From that copy it builds the object resolver and then,
 * in a fixed order, the security handler, the catalog, the document information, the version and
 * the tagged flag. Attachments, form, bookmarks, page list and conformance level are built on
 * first access and cached in fields. Signature checks read signed byte ranges from the same source
 * copy. Saving either copies the source bytes and appends changes, or rewrites the whole file
 * through a temporary resolver.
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
/// <para>Represents a PDF document loaded from a file, a byte array or a stream.</para>
/// </summary>
internal class LoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by CheckModified while the catalog is being created, when certain catalog
    /// entries are present; it can also be set from outside.
    /// </summary>
    private bool isModified;
    /// <summary>
    /// Returned by the PageNumber getter; the PageNumber setter leaves this field unchanged and
    /// appends to m_pageNumbers instead.
    /// </summary>
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Created on the first PageNumber assignment; BuildPageNumbers reads it by the index of each
    /// top-level kid of the page tree.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Once true it is never reset here, so every later WriteDocument call rebuilds the page label
    /// tree.
    /// </summary>
    private bool hasCompositePageLabels;
    private string password;
    /// <summary>
    /// Cache for Attachments; it is filled either from the existing names dictionary or by
    /// CreateAttachments.
    /// </summary>
    private PdfAttachmentCollection attachmentsCollection;
    /// <summary>
    /// Stored after being narrowed to GrayScale, RGB or CMYK by the ColorSpace setter.
    /// </summary>
    private PdfColorSpace pdfColorSpace;
    /// <summary>
    /// When true, the Form getter creates and registers an empty form if the catalog has no form
    /// dictionary.
    /// </summary>
    private bool isReadOnly;
    /// <summary>
    /// Cached form; it stays null when the file has neither a form dictionary nor any annotations
    /// that CollectFields recognizes as fields. Dispose clears it.
    /// </summary>
    private PdfFormWidget m_formWidget;
    /// <summary>
    /// Makes sure the page scan in CollectFields runs at most once per instance, even when repeated
    /// Form reads keep finding no form.
    /// </summary>
    private bool fieldsCollected;
    /// <summary>
    /// Cached outline collection, either parsed from the catalog or new from CreateBookmarks;
    /// Dispose clears it.
    /// </summary>
    private PdfBookmarkCollection modifiedBookmarkCollection;
    private PdfPageList pageList;
    /// <summary>
    /// Cached conformance level; the value None means not determined, so the ConformanceLevel
    /// getter computes it again on each read while it is None.
    /// </summary>
    private PdfConformanceLevel level;
    /// <summary>
    /// Dispose closes sourceStream only when this is true; several constructors set it after the
    /// chained load has finished.
    /// </summary>
    private bool autoClose;
    /// <summary>
    /// Only set by the file constructors; SaveToFile writes back to disk only when it holds a path.
    /// </summary>
    private string openedFileName;
    /// <summary>
    /// Target of the non-incremental branch of SaveToFile; created in every stream constructor
    /// before the null check.
    /// </summary>
    private MemoryStream pdfStream;
    /// <summary>
    /// Read by InitializeSecurity during loading, so it has to be set before LoadFromStream runs; a
    /// null value is turned into an empty string there.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// The trimmed in-memory copy produced by RemoveTrailingZeros, never the caller's stream;
    /// signature byte ranges, version reading and incremental saves all read from it.
    /// </summary>
    private Stream sourceStream;
    /// <summary>
    /// Result of InitializeSecurity; Save and SaveToFile compare it with Security.Enabled to decide
    /// whether an incremental save is allowed.
    /// </summary>
    private bool isEncrypted;
    private bool isSaved;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Shared by all instances and built on the first ReadVersion call; it maps eight header
    /// strings to the indices 0 to 7 used by the switch there.
    /// </summary>
    private static Dictionary<string, int> versionIndices;

    /// <summary>
    /// Gets or sets a bool value indicating whether the loaded document has been modified.
    /// </summary>
    internal bool IsModified
    {
        get { return isModified; }
        set { isModified = value; }
    }

    /// <summary>
    /// Gets or sets a PdfPageNumber value indicating a page number, from which to start page numbering in this section.
    /// </summary>
    /// <value>A PdfPageNumber value indicating a page number, from which to start page numbering in this section.</value>
    public override PdfPageNumber PageNumber
    {
        // Only this field is read here; assignments go to the page label list instead.
        get { return pageNumber; }
        set
        {
            // The list is created on the first assignment, so m_pageNumbers is null until
            // PageNumber has been set at least once.
            if(null == m_pageNumbers)
                m_pageNumbers = new PdfPageNumberCollection();
            // Makes WriteDocument call BuildPageNumbers on the next save.
            hasCompositePageLabels = true;
            // Each assignment appends, so the labels are matched to page tree kids in the order
            // they were set.
            m_pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the password the document was opened with.
    /// </summary>
    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    /// <summary>
    /// Gets a <see cref="PdfAttachmentCollection"/>, which represents the attached files that are in the document.
    /// </summary>
    /// <value>A <see cref="PdfAttachmentCollection"/>, that represents the attached files that are in the document.</value>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built on first access only; later reads return the same collection.
            if(null == attachmentsCollection)
            {
                // The names dictionary is null when the catalog has no such entry.
                PdfDictionary dictionary = GetNamesDictionary();
                if(null != dictionary)
                {
                    // Wraps the existing names entries so the attachments already in the file
                    // appear in the collection.
                    attachmentsCollection = new PdfAttachmentCollection(dictionary, this.CrossTable);
                    // Registering with the catalog links the collection to the catalog so changes
                    // to it are written with the document.
                    Catalog.SetAttachments(attachmentsCollection);
                }
                else
                {
                    // CreateAttachments assigns attachmentsCollection itself, so both branches
                    // leave the field non-null before the return.
                    CreateAttachments();
                }
            }
            return attachmentsCollection;
        }
    }

    /// <summary>
    /// Gets or sets a <see cref="PdfColorSpace"/> object that specifies the color space.
    /// </summary>
    /// <value>A <see cref="PdfColorSpace"/> object that specifies the color space.</value>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value other than these three is reported as RGB.
            if (pdfColorSpace != PdfColorSpace.GrayScale && pdfColorSpace != PdfColorSpace.RGB && pdfColorSpace != PdfColorSpace.CMYK)
                return PdfColorSpace.RGB;
            return pdfColorSpace;
        }
        set
        {
            // Any value other than these three is stored as RGB, so the getter and the field
            // always agree after a set.
            if (value != PdfColorSpace.GrayScale && value != PdfColorSpace.RGB && value != PdfColorSpace.CMYK)
                value = PdfColorSpace.RGB;
            this.pdfColorSpace = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether an empty form is created when the document has none.
    /// </summary>
    public bool IsReadOnly
    {
        get { return isReadOnly; }
        set { isReadOnly = value; }
    }

    /// <summary>
    /// Gets the interactive form of the document.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // A cached form is returned as is, whether it came from the file, from IsReadOnly,
            // from EnsureForm or from CollectFields.
            if (null != m_formWidget)
                return m_formWidget;
            // GetAcroFormDictionary returns null when the catalog has no form entry, which leads
            // to the IsReadOnly branch or to the field scan.
            PdfDictionary dictionary = GetAcroFormDictionary();
            if (null != dictionary)
            {
                m_formWidget = new PdfFormWidget(dictionary, this.CrossTable);
                Catalog.SetForm(m_formWidget);
                // With annotations enabled, every page widget resets its annotation collection
                // once the form object exists.
                if (!PdfPageBase.SuppressAnnotations)
                {
                    // The document is taken from the form's resolver and cast to LoadedDocument
                    // before its pages are walked.
                    LoadedDocument document = m_formWidget.CrossTable.Document as LoadedDocument;
                    for (int index = 0; index < document.Pages.Count; index++)
                    {
                        if (document.Pages[index] is PdfPageWidget)
                        {
                            (document.Pages[index] as PdfPageWidget).ResetAnnotationsCollection();
                        }
                    }
                }
            }
            else if (IsReadOnly)
            {
                // The new empty form is both stored in the catalog as an indirect reference and
                // registered with Catalog.SetForm.
                m_formWidget = new PdfFormWidget(this.CrossTable);
                Catalog.SetProperty(PdfNamedAction.b("", 14), new PdfReferenceHolder((IPdfWrapper)m_formWidget));
                Catalog.SetForm(m_formWidget);
            }
            // Reached only when no form dictionary exists and IsReadOnly is false, or the form is
            // still null; the flag is set before the scan, so a failing scan is not repeated.
            if (null == m_formWidget && !fieldsCollected)
            {
                fieldsCollected = true;
                CollectFields();
            }
            return m_formWidget;
        }
    }

    /// <summary>
    /// Builds a form from page annotations when the catalog has no form dictionary. A scratch form
    /// widget is used only to recognize which terminal annotations are fields; the real form is
    /// created on the first recognized field, so a document without field annotations keeps a null
    /// form. Each match adds the annotation to TerminalFields and the field to FieldsWidget, in
    /// page order and then annotation order.
    /// </summary>
    private void CollectFields()
    {
        PdfFormWidget formWidget = new PdfFormWidget(this.CrossTable);
        PdfField field = null;
        // With annotations suppressed nothing is scanned, and Form then returns null.
        if (PdfPageBase.SuppressAnnotations)
            return;
        for (int index = 0; index < Pages.Count; index++)
        {
            // Only page widgets carry the terminal annotation list read below; other page types
            // are skipped.
            if (!(Pages[index] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[index] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = formWidget.FieldsWidget.GetField(annotation);
                if (field == null)
                    continue;
                // The form is registered with the catalog only once, on the first field found.
                if (m_formWidget == null)
                {
                    m_formWidget = new PdfFormWidget(this.CrossTable);
                    Catalog.SetForm(m_formWidget);
                }
                m_formWidget.TerminalFields.Add(annotation);
                m_formWidget.FieldsWidget.AddField(field);
            }
        }
    }

    /// <summary>
    /// Gets a <see cref="PdfBookmarkCollection"/>, which represents the bookmarks that are in the document.
    /// </summary>
    /// <value>A <see cref="PdfBookmarkCollection"/>, that represents the bookmarks that are in the document.</value>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // Built once; the outline in the file is parsed only on the first read.
            if (modifiedBookmarkCollection == null)
            {
                // An existing outline entry is dereferenced and parsed; otherwise CreateBookmarks
                // makes an empty collection and stores it in the catalog.
                if (Catalog.ContainsKey(PdfNamedAction.b("", 4)))
                {
                    PdfDictionary dictionary = PdfObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.b("", 4))) as PdfDictionary;
                    modifiedBookmarkCollection = new PdfBookmarkCollection(dictionary, this.CrossTable);
                    modifiedBookmarkCollection.ParseOutline();
                }
                else
                {
                    modifiedBookmarkCollection = CreateBookmarks();
                }
            }
            return modifiedBookmarkCollection;
        }
    }

    /// <summary>
    /// Creates the page list on first call and returns the same instance afterwards.
    /// </summary>
    internal PdfPageList GetPageList()
    {
        if (pageList == null)
        {
            pageList = new PdfPageList(this);
        }
        return pageList;
    }

    /// <summary>
    /// Gets or sets the pdf conformance level.
    /// </summary>
    /// <value>Pdf Conformance Level.</value>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level found earlier or set through the setter is returned without reading the file
            // again.
            if (level != PdfConformanceLevel.None)
                return level;

            // The output intents array is checked first; entries that are not dictionaries are
            // skipped.
            PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.b("", 19)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary outputIntent = outputIntents.GetItem(i) as PdfDictionary;
                    if (outputIntent == null)
                        continue;
                    PdfStringValue subtype = outputIntent.GetValue(PdfNamedAction.b("", 19)) as PdfStringValue;
                    // The first matching subtype gives PDF/A-1B at once.
                    if (subtype.Value == PdfNamedAction.b("", 19))
                    {
                        level = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second match also requires an entry in the document information
                    // dictionary whose name value matches before PDF/X-1a:2001 is chosen.
                    if (subtype.Value == PdfNamedAction.b("", 19)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 19)))
                    {
                        PdfName value = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 19)) as PdfName;
                        if (value.Value == PdfNamedAction.b("", 19))
                        {
                            level = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When the file has output intents and they did not give PDF/A-1B, the result,
            // possibly None, is returned without reading the XMP metadata.
            if (outputIntents != null && level != PdfConformanceLevel.Pdf_A1B)
                return level;

            // The XMP check accepts the PDF/A identification either as attributes on a description
            // node or as child elements of it.
            string pathI = "pdfaid:part", pathII = "pdfaid:conformance";
            XmlElement element = DocumentInformation.XmpMetadata.Xmpmeta;
            bool exist = false;
            foreach (XmlNode node in element.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute part = child.Attributes[pathI];
                    XmlAttribute conformance = child.Attributes[pathII];
                    // Attribute form: part "1" with conformance "B" means PDF/A-1B.
                    if (part != null && conformance != null && part.Value == "1" && conformance.Value == "B")
                    {
                        level = PdfConformanceLevel.Pdf_A1B;
                        exist = true;
                        break;
                    }
                    // The element form is only inspected on nodes whose inner XML contains a
                    // marker string; other nodes are skipped.
                    if (!child.InnerXml.Contains(PdfNamedAction.b("", 19)))
                        continue;
                    if (child[pathI] != null && child[pathI].InnerText == "1"
                        && child[pathII] != null && child[pathII].InnerText == "B")
                    {
                        level = PdfConformanceLevel.Pdf_A1B;
                        exist = true;
                        break;
                    }
                    // Part "1" with conformance "A" gives PDF/A-1A.
                    if (child[pathI] != null && child[pathI].InnerText == "1"
                        && child[pathII] != null && child[pathII].InnerText == "A")
                    {
                        level = PdfConformanceLevel.Pdf_A1A;
                        exist = true;
                        break;
                    }
                }
                // Leaves the outer loop as soon as the inner loop has found a match.
                if (exist)
                    break;
            }
            // When the XMP has no match the level becomes None, so a PDF/A-1B result from the
            // output intents stands only if the XMP confirms it.
            if (!exist)
                level = PdfConformanceLevel.None;
            return level;
        }
        set
        {
            // A value set here is returned by later reads unless it is None.
            this.level = value;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadedDocument"/> class from the specified file.
    /// </summary>
    /// <param name="fileName">The file to load.</param>
    public LoadedDocument(string fileName)
        : this(OpenFile(fileName), true)
    {
        // The chained constructor disposes the opened file stream after copying it; autoClose then
        // lets Dispose close the in-memory copy.
        autoClose = true;
        openedFileName = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadedDocument"/> class from the specified file.
    /// </summary>
    /// <param name="fileName">The file to load.</param>
    /// <param name="password">Password for the encrypted PDF.</param>
    public LoadedDocument(string fileName, string password)
        : this(OpenFile(fileName), password)
    {
        // This chains to the public stream-and-password overload, which throws on a null password
        // and does not dispose the opened file stream.
        autoClose = true;
        Password = password;
        openedFileName = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadedDocument"/> class from the specified byte array.
    /// </summary>
    /// <param name="fileData">The byte array to be loaded.</param>
    public LoadedDocument(byte[] fileData)
        : this(CreateMemoryStreamFromBytes(fileData), true)
    {
        // The chained constructor disposes the temporary memory stream over fileData once its
        // bytes have been copied.
        autoClose = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadedDocument"/> class from the specified byte array.
    /// </summary>
    /// <param name="fileData">The byte array to be loaded.</param>
    /// <param name="password">Password for the encrypted PDF.</param>
    public LoadedDocument(byte[] fileData, string password)
        : this(CreateMemoryStreamFromBytes(fileData), password)
    {
        // As with the file overload, the chain goes to the public stream-and-password constructor,
        // so a null password throws there.
        Password = password;
        autoClose = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadedDocument"/> class from the specified stream.
    /// </summary>
    /// <param name="stream">The stream to load.</param>
    /// <param name="disposeStream">Whether the given stream is disposed after it has been copied.</param>
    internal LoadedDocument(Stream stream, bool disposeStream)
    {
        // Created before the null check, so every instance has a target for the non-incremental
        // branch of SaveToFile.
        pdfStream = new MemoryStream();
        if (null == stream)
        {
            throw new ArgumentNullException("stream");
        }

        // RemoveTrailingZeros copies the bytes into a new stream, which is why the input can be
        // disposed right after this line.
        Stream fileStream = RemoveTrailingZeros(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }
        // Everything after this line works on the copy; the caller's stream is no longer used.
        LoadFromStream(fileStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadedDocument"/> class from the specified stream.
    /// </summary>
    /// <param name="stream">The stream to load.</param>
    /// <param name="password">Password for the encrypted PDF.</param>
    /// <param name="disposeStream">Whether the given stream is disposed after it has been copied.</param>
    internal LoadedDocument(Stream stream, string password, bool disposeStream)
    {
        pdfStream = new MemoryStream();
        if (null == stream)
        {
            throw new ArgumentNullException("stream");
        }

        Stream fileStream = RemoveTrailingZeros(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }
        // Must come before LoadFromStream, because InitializeSecurity reads openPassword while
        // loading.
        openPassword = password;
        LoadFromStream(fileStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadedDocument"/> class from the specified stream.
    /// </summary>
    /// <param name="stream">The stream to load.</param>
    public LoadedDocument(Stream stream)
    {
        // The caller's stream is only read here and is neither disposed nor stored.
        pdfStream = new MemoryStream();
        if (null == stream)
            throw new ArgumentNullException("stream");

        Stream fileStream = RemoveTrailingZeros(stream);
        LoadFromStream(fileStream);
        // autoClose affects only the internal copy, so Dispose does not close the caller's stream.
        autoClose = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadedDocument"/> class from the specified stream.
    /// </summary>
    /// <param name="stream">The stream to load.</param>
    /// <param name="password">Password for the encrypted PDF.</param>
    public LoadedDocument(Stream stream, string password)
    {
        pdfStream = new MemoryStream();
        if (null == stream)
        {
            throw new ArgumentNullException("stream");
        }
        // Unlike the other paths, a null password is rejected here instead of becoming an empty
        // string in InitializeSecurity.
        if (null == password)
        {
            throw new ArgumentNullException("password");
        }
        // Set before loading so InitializeSecurity can authenticate with it; autoClose stays false
        // in this constructor.
        openPassword = password;

        Stream fileStream = RemoveTrailingZeros(stream);
        LoadFromStream(fileStream);
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="LoadedDocument"/>.
    /// </summary>
    ~LoadedDocument()
    {
        // Skips disposing the page renderers but still closes the source copy when autoClose is
        // set.
        Dispose(false);
    }

    /// <summary>
    /// Opens a path for reading after checking that it is not null and that the file exists. A
    /// read-only file is opened with OpenRead directly; otherwise a read with shared read access is
    /// tried first, and an IOException falls back to OpenRead.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        if (!File.Exists(fileName))
            throw new ArgumentException("File don't exsit", "fileName");
        FileInfo info = new FileInfo(fileName);
        // Tests the ReadOnly attribute bit of the file.
        bool isReadOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
            return info.OpenRead();
        Stream file;
        try
        {
            file = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            file = info.OpenRead();
        }
        return file;
    }

    private static Stream CreateMemoryStreamFromBytes(byte[] data)
    {
        // The parameter name matches the public byte-array constructors, which are the callers.
        if (null == data)
            throw new ArgumentNullException("fileData");
        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves the document back to its source.
    /// </summary>
    public void SaveToFile()
    {
        // Saves over the in-memory source stream, which is writable because it was created by
        // RemoveTrailingZeros. When the security state is as it was at load time, there is no user
        // password and incremental update is on, the whole save goes into sourceStream from
        // position zero. Otherwise the document is saved into pdfStream, and when a file path is
        // known the current bytes of sourceStream are written over that file.
        sourceStream.Position = 0L;
        if (!sourceStream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 8));
        using (DocumentWriter writer = new DocumentWriter(sourceStream))
        {
            // These are the same conditions Save uses for its incremental branch, except that
            // writability of the source is checked instead of the version.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasUserPassword())
                && FileStructure.IncrementalUpdate
                && sourceStream.CanWrite)
            {
                writer.SetPosition(0L);
                Save(sourceStream);
                return;
            }

            Save(pdfStream);
            // For stream or byte-array documents there is no file to write back to, so the method
            // ends after the save into pdfStream.
            if (string.IsNullOrEmpty(openedFileName))
                return;
            using (FileStream fileStream = new FileStream(openedFileName, FileMode.Open, FileAccess.Write))
            {
                // The whole source is read into one buffer, so its length has to fit in an int.
                int length = (int)sourceStream.Length;
                sourceStream.Position = 0L;
                byte[] data = new byte[length];
                sourceStream.Read(data, 0, length);
                fileStream.Write(data, 0, length);
                fileStream.Flush();
            }
        }
    }

    /// <summary>
    /// Creates the interactive form if the document has none.
    /// </summary>
    public void EnsureForm()
    {
        // Only the cached field is checked, not the catalog; AddFields and GetForm call this after
        // Form has returned null.
        if (m_formWidget == null)
        {
            m_formWidget = new PdfFormWidget(this.CrossTable);
            // The empty form is stored in the catalog as an indirect reference and registered with
            // the catalog.
            Catalog.SetProperty(PdfNamedAction.b("", 2), new PdfReferenceHolder((IPdfWrapper)m_formWidget));
            Catalog.SetForm(m_formWidget);
        }
    }

    /// <summary>
    /// Verify the value of the signature.
    /// </summary>
    /// <param name="signatureName">A signature name.</param>
    /// <returns>True if the signature covers the whole file and is mathematically correct, false otherwise.</returns>
    internal override bool VerifySignature(string signatureName)
    {
        // Null or empty names are rejected before the form is read.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 3));
        // Reading Form can trigger CollectFields, so verification also finds signature fields in
        // files without a form dictionary.
        PdfFormWidget aform = (PdfFormWidget)Form;
        // A form that exists but has no fields throws here rather than returning false.
        if (aform != null)
        {
            if (aform.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.b("", 3));
            if (aform.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 3));
        }
        // The first signature field in form order whose name matches is used; no match throws with
        // the name in the message.
        PdfSignatureFieldWidget field = FindSignatureField(aform, signatureName);
        if (field == null)
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 3), signatureName));
        PdfDictionary dictionary = field.Dictionary;
        bool result;
        try
        {
            PdfDictionary signature;
            // The signature value may be stored as an indirect reference or inline, so both forms
            // are handled.
            if (dictionary.GetValue(PdfNamedAction.b("", 3)) is PdfReferenceHolder)
                signature = (dictionary.GetValue(PdfNamedAction.b("", 3)) as PdfReferenceHolder).Object as PdfDictionary;
            else
                signature = dictionary.GetValue(PdfNamedAction.b("", 3)) as PdfDictionary;

            // A field without a signature dictionary counts as not valid instead of raising an
            // error.
            if (signature == null)
            {
                result = false;
            }
            else
            {
                PdfArray byteRange = signature.GetValue(PdfNamedAction.b("", 3)) as PdfArray;
                // GetSignedBytes joins the byte range sections of the source copy into one buffer
                // for the verifier.
                byte[] data = GetSignedBytes(byteRange);
                bool valid = PdfSignatureVerifier.Create(signature).Verify(data);
                // A signature that verifies is still reported false unless its byte range covers
                // the whole file, as checked by CoversWholeFile.
                if (valid && !CoversWholeFile(byteRange))
                    valid = false;
                result = valid;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 3), signatureName));
        }
        return result;
    }

    /// <summary>
    /// Checks whether the signature is invalid.
    /// </summary>
    /// <param name="signatureName">A signature name.</param>
    internal bool IsSignatureInvalid(string signatureName)
    {
        // Any exception from VerifySignature propagates unchanged.
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field whose parsed signature has the given name, or whose
    /// dictionary carries a matching name entry. Fields that are not signature fields are skipped,
    /// and null is returned when nothing matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget aform, string signatureName)
    {
        for (int i = 0; i < aform.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = aform.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;
            if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", 12)) == null)
                continue;
            if ((dictionary.GetValue(PdfNamedAction.b("", 12)) as PdfName).Value == signatureName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Checks whether some signature fields exist.
    /// </summary>
    internal bool HasSignatureFields()
    {
        // Reports whether any signature field has a reference dictionary whose dereferenced name
        // value matches, and otherwise whether the catalog's permissions dictionary holds a
        // certain key. A form without fields throws instead of returning false.
        PdfFormWidget aform = (PdfFormWidget)Form;
        if (aform != null)
        {
            if (aform.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.b("", 17));
            if (aform.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 17));
        }
        for (int i = 0; i < aform.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = aform.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 17)))
                continue;
            PdfArray references = PdfObjectResolver.Dereference(dictionary.GetValue(PdfNamedAction.b("", 17))) as PdfArray;
            // Each item of the reference array is treated as a dictionary; only items that contain
            // the key are compared.
            foreach (PdfDictionary reference in references)
            {
                if (!reference.ContainsKey(PdfNamedAction.b("", 17)))
                    continue;
                if ((PdfObjectResolver.Dereference(reference.GetValue(PdfNamedAction.b("", 17))) as PdfName).Value == PdfNamedAction.b("", 17))
                    return true;
            }
        }
        // Fallback when no field matched: the result depends only on whether the permissions
        // dictionary exists and has the key.
        PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.b("", 17))) as PdfDictionary;
        if (permissions == null)
            return false;
        if (!permissions.ContainsKey(PdfNamedAction.b("", 17)))
            return false;
        return true;
    }

    /// <summary>
    /// Removes the signature fields that carry a reference of the given kind.
    /// </summary>
    internal void RemoveSignatureField()
    {
        // Removes every signature field that has a reference dictionary with a matching name
        // value, then removes the matching key from the catalog's permissions dictionary. A form
        // without fields throws before anything is removed.
        PdfFormWidget aform = (PdfFormWidget)Form;
        if (aform != null)
        {
            if (aform.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.b("", 1));
            if (aform.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 1));
        }
        for (int i = 0; i < aform.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = aform.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 1)))
                continue;
            PdfArray references = PdfObjectResolver.Dereference(dictionary.GetValue(PdfNamedAction.b("", 1))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (!reference.ContainsKey(PdfNamedAction.b("", 1)))
                    continue;
                if ((PdfObjectResolver.Dereference(reference.GetValue(PdfNamedAction.b("", 1))) as PdfName).Value == PdfNamedAction.b("", 1))
                    aform.FieldsWidget.Remove(field);
            }
        }
        PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.b("", 1))) as PdfDictionary;
        // The key is removed only when it is present.
        if (permissions.ContainsKey(PdfNamedAction.b("", 1)))
            permissions.Remove(PdfNamedAction.b("", 1));
    }

    /// <summary>
    /// Gets the content of the signature.
    /// </summary>
    /// <param name="signatureName">A signature name.</param>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        // Returns the signature contents of the first field that matches by its dictionary name
        // entry or by its parsed signature name. A null contents value gives null, and so does
        // finding no matching field.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 14));
        PdfFormWidget aform = (PdfFormWidget)Form;
        if (aform != null)
        {
            if (aform.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.b("", 14));
            if (aform.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 14));
        }
        for (int i = 0; i < aform.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = aform.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.GetValue(PdfNamedAction.b("", 14)) != null
                && (dictionary.GetValue(PdfNamedAction.b("", 14)) as PdfName).Value == signatureName;
            // A field is used when either the dictionary entry or the parsed signature name
            // matches.
            if (!matches && (field.Signature == null || field.Signature.SignatureName != signatureName))
                continue;
            try
            {
                PdfDictionary signature;
                if (dictionary.GetValue(PdfNamedAction.b("", 14)) is PdfReferenceHolder)
                    signature = (dictionary.GetValue(PdfNamedAction.b("", 14)) as PdfReferenceHolder).Object as PdfDictionary;
                else
                    signature = dictionary.GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
                IPdfPrimitive contents = signature.GetValue(PdfNamedAction.b("", 14));
                // An explicit null contents value gives null without asking the verifier.
                if (contents is PdfNullValue)
                    return null;
                return PdfSignatureVerifier.Create(signature).GetContents();
            }
            catch
            {
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the signed data of the signature.
    /// </summary>
    /// <param name="signatureName">A signature name.</param>
    internal byte[] GetSignedData(string signatureName)
    {
        // Returns the bytes of a name value in the signature dictionary of the first field whose
        // dictionary name entry matches. Unlike GetSignatureBytes, the parsed signature name is
        // not consulted, and an error stops the search with an ArgumentException.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 7));
        PdfFormWidget aform = (PdfFormWidget)Form;
        if (aform != null)
        {
            if (aform.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.b("", 7));
            if (aform.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 7));
        }
        for (int i = 0; i < aform.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = aform.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", 7)) == null)
                continue;
            if ((dictionary.GetValue(PdfNamedAction.b("", 7)) as PdfName).Value != signatureName)
                continue;
            try
            {
                PdfDictionary signature;
                if (dictionary.GetValue(PdfNamedAction.b("", 7)) is PdfReferenceHolder)
                    signature = (dictionary.GetValue(PdfNamedAction.b("", 7)) as PdfReferenceHolder).Object as PdfDictionary;
                else
                    signature = dictionary.GetValue(PdfNamedAction.b("", 7)) as PdfDictionary;
                return (signature.GetValue(PdfNamedAction.b("", 7)) as PdfName).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 7), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Joins the sections named by a byte range array of start and length pairs into one buffer.
    /// Every pair is validated against the source length before anything is allocated. For example,
    /// [0 100 200 50] on a 250-byte source gives 150 bytes: bytes 0 to 99, then bytes 200 to 249.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        // An odd count means a start without a length, so it is rejected along with a null array.
        if (byteRange == null || byteRange.Count % 2 != 0)
            throw new ArgumentException("Invalid byte range.", "byteRange");
        long streamLength = sourceStream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            long start = (byteRange.GetItem(2 * i) as PdfNumber).IntValue;
            long count = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue;
            // Comparing count with streamLength minus start avoids overflow in start plus count
            // while still rejecting ranges that run past the end.
            if (start < 0 || count < 0 || start > streamLength || count > streamLength - start)
                throw new ArgumentException("Invalid byte range.", "byteRange");
            length += count;
            // The running total is checked before allocation because a byte array is limited to
            // int indices.
            if (length > int.MaxValue)
                throw new ArgumentException("Invalid byte range.", "byteRange");
        }
        byte[] data = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue;
            // Sections are placed one after another in array order, with offset advancing by each
            // section's length.
            ReadSource(data, (byteRange.GetItem(2 * i) as PdfNumber).IntValue, offset, count);
            offset += count;
        }
        return data;
    }

    /// <summary>
    /// Accepts one or two start and length pairs. The first must start at zero, a second must start
    /// after the end of the first, and the last end must equal the source length. For example, [0
    /// 100 200 50] on a 250-byte source is accepted, while the same array on a 300-byte source is
    /// not, since its end is 250.
    /// </summary>
    private bool CoversWholeFile(PdfArray byteRange)
    {
        if (byteRange == null || byteRange.Count < 2 || byteRange.Count > 4 || byteRange.Count % 2 != 0)
            return false;
        long end = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            long start = (byteRange.GetItem(2 * i) as PdfNumber).IntValue;
            long length = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue;
            if (length < 0)
                return false;
            // A gap between the two sections is allowed, but overlap or touching is not, because
            // start must be greater than the previous end.
            if (i == 0 ? start != 0 : start <= end)
                return false;
            end = start + length;
        }
        return end == sourceStream.Length;
    }

    /// <summary>
    /// Reads count bytes from an absolute position into buffer at offset, then restores the
    /// previous position so other readers of sourceStream see no change.
    /// </summary>
    private int ReadSource(byte[] buffer, int position, int offset, int count)
    {
        long current = sourceStream.Position;
        sourceStream.Seek((long)position, SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, offset, count);
        sourceStream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Initialization for new attachments
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached attachments with an empty collection and creates the catalog's names
        // dictionary to hold it.
        attachmentsCollection = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.Names.SetAttachments(attachmentsCollection);
        return attachmentsCollection;
    }

    /// <summary>
    /// Initialization for new bookmarks
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached outline with an empty one and stores it in the catalog as an
        // indirect reference.
        modifiedBookmarkCollection = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 13), new PdfReferenceHolder((IPdfWrapper)modifiedBookmarkCollection));
        return modifiedBookmarkCollection;
    }

    /// <summary>
    /// Saves the document to the given stream, incrementally when possible.
    /// </summary>
    /// <param name="stream">The target stream.</param>
    public override void Save(Stream stream)
    {
        // BeforeSave runs first in both branches. The incremental branch requires the same
        // security state as at load time, no user password, incremental update enabled, and a
        // header version equal to FileStructure.Version. It copies the original bytes and appends
        // the changes. Otherwise the document is written in full through a fresh resolver over the
        // same source and encryption dictionary.
        PdfObjectResolver crossTable = null;
        using (DocumentWriter writer = new DocumentWriter(stream))
        {
            BeforeSave();
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasUserPassword())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version)
            {
                CopySource(writer);
                // Set before writing, so it is already true when WriteDocument runs on the
                // incremental path.
                isSaved = true;
                WriteDocument(writer);
                return;
            }

            crossTable = CrossTable;
            // The fresh resolver is attached to this document so the full rewrite collects objects
            // from scratch.
            SetCrossTable(new PdfObjectResolver(crossTable.SourceStream, crossTable.EncryptDictionary));
            CrossTable.SetDocument(this);
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // The original resolver is restored even when writing throws, so the instance
                // keeps reading objects through its own table.
                SetCrossTable(crossTable);
            }
        }
    }

    /// <summary>
    /// <para>Adds the fields.</para>
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is something to add, and only if Form still returns
        // null.
        if (fields.Count > 0 && Form == null)
        {
            EnsureForm();
        }
        int controlIndex = 0;
        int controlsCount = fields.Count;
        // Fields are added to the form in list order, each together with the target page.
        while (controlIndex < controlsCount)
        {
            PdfField pdfField = fields[controlIndex];
            Form.Fields.Add(pdfField, page);
            ++controlIndex;
        }
    }

    /// <summary>
    /// Clones a page of another document into this one.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
    {
        // Cloning is delegated to the page collection, which also receives the annotation arrays.
        PdfPageBase result = Pages.ModifyClonePage(document, page, annotations);
        return result;
    }

    /// <summary>
    /// Gets the <see cref="PdfDocumentInformation">PdfDocumentInformation</see> associated with this document.
    /// </summary>
    /// <value>An instance of a <see cref="PdfDocumentInformation">PdfDocumentInformation</see> which contains the information about PDF file.</value>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Usually already set by LoadDocumentInformation during loading; otherwise it is
            // looked up again from the trailer on first read.
            if (null != documentInformation)
                return documentInformation;
            PdfDictionary trailer = CrossTable.Trailer;
            PdfDictionary information = PdfObjectResolver.Dereference(trailer.GetValue(PdfNamedAction.b("", 10))) as PdfDictionary;
            // Without an information dictionary in the trailer, the base class's information
            // object is used and cached.
            if (null == information)
                documentInformation = base.DocumentInformation;
            else
                documentInformation = new PdfDocumentInformation(information, this.Catalog);
            return documentInformation;
        }
    }

    /// <summary>
    /// Unlike Form, this never returns null: when no form is found, EnsureForm creates and
    /// registers an empty one.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (null == formWidget)
        {
            EnsureForm();
        }
        return this.Form;
    }

    #region IDisposable implementation

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        // The finalizer is suppressed because Dispose(true) has already released everything it
        // would release.
        System.GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// Runs once, guarded by the disposed flag. Page renderers are disposed only on an explicit
    /// Dispose, not from the finalizer. The source copy is closed only when autoClose is set, and
    /// cached objects are dropped in every case.
    /// </summary>
    private void Dispose(bool isDisposing)
    {
        if (disposed)
            return;
        disposed = true;

        if (isDisposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }

        // Without autoClose the source copy is left open and only the reference to it is dropped.
        if (autoClose && null != sourceStream)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }

        sourceStream = null;
        m_formWidget = null;
        MPages = null;
        modifiedBookmarkCollection = null;
    }

    #endregion IDisposable implementation

    /// <summary>
    /// Closes the current stream and releases all resources associated with PDF document.
    /// </summary>
    /// <param name="closeStream">Closes the stream of the given document.</param>
    public override void Close(bool closeStream)
    {
        // Sections are cleared before the base close, and Dispose runs last, so the source copy is
        // still open while the base close runs.
        m_sections = null;
        base.Close(closeStream);
        Dispose();
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>A new object that is a copy of this instance</returns>
    public override object Clone()
    {
        // MemberwiseClone is a shallow copy: the clone shares the source stream, the resolver and
        // the cached collections, and disposing either one with autoClose set closes the shared
        // stream.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page label number tree from m_pageNumbers. For each top-level kid of the page
    /// tree it adds a pair made of the index of that kid's first page and its label. The index is
    /// the running total of the kids' page arrays before it, so kids holding 3 and 5 pages give [0,
    /// label0, 3, label1].
    /// </summary>
    internal void BuildPageNumbers()
    {
        PdfDictionary labels = Catalog.GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
        if (labels == null)
        {
            // A missing labels dictionary is created and stored in the catalog, so the numbers
            // array always has a parent.
            labels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.b("", 14), labels);
        }
        PdfArray numsArray = new PdfArray();
        // A new numbers array replaces any existing one, so labels from the file are not kept.
        labels.SetValue(PdfNamedAction.b("", 14), numsArray);
        IPdfPrimitive pages = Catalog.GetValue(PdfNamedAction.b("", 14));
        PdfDictionary pagesDictionary = CrossTable.GetObject(pages) as PdfDictionary;
        PdfArray kids = pagesDictionary.GetValue(PdfNamedAction.b("", 14)) as PdfArray;
        int number = 0;
        int index = 0;
        while (index < kids.Count)
        {
            PdfPageNumber label = m_pageNumbers[index];
            // A null entry gets a default label, so every kid still gets a pair.
            if (label == null)
                label = new PdfPageNumber();
            numsArray.Add(new PdfNumber(number));
            PdfReferenceHolder holder = kids.GetItem(index) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(holder) as PdfDictionary;
            PdfArray kidPages = kid.GetValue(PdfNamedAction.b("", 14)) as PdfArray;
            // Only the direct entries of the kid's array are counted, not the pages under nested
            // nodes.
            number += kidPages.Count;
            numsArray.Add(((IPdfWrapper)label).GetElement());
            index++;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the document is encrypted.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    /// <summary>
    /// Builds the document from the trimmed copy, which has to be readable and seekable. The
    /// structure info and sections exist before the resolver is created. When the cross-reference
    /// table could not be loaded, it is rebuilt by scanning all objects in the stream. Security is
    /// set up before the catalog is created, so encrypted objects are read through the encryptor;
    /// the version is read after the catalog, because ReadVersion looks at a catalog entry.
    /// </summary>
    private void LoadFromStream(Stream stream)
    {
        if (!stream.CanRead)
            throw new ArgumentException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
        if (!stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));

        sourceStream = stream;
        PdfStructureInfo structure = new PdfStructureInfo();
        SetFileStructure(structure);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(stream, this);
        if (!crossTable.CrossReference.IsLoaded)
        {
            PdfStreamReader reader = new PdfStreamReader(stream, crossTable.CrossReference);
            Dictionary<long, PdfCrossReference.Entry> objects = reader.ReadObjects();
            // The object map found by the scan replaces the unreadable table, so damaged files can
            // still be opened.
            crossTable.CrossReference.Rebuild(objects, crossTable);
        }
        SetCrossTable(crossTable);
        isEncrypted = InitializeSecurity();
        SetCatalog(CreateCatalog());
        LoadDocumentInformation();
        LoadVersion();
        LoadTaggedPdf();
    }

    private void LoadTaggedPdf()
    {
        // Sets TaggedPdf from a boolean in the root's mark information dictionary; the flag is
        // left unchanged when that dictionary or its entry is missing.
        PdfDictionary markInfo = CrossTable.RootObject.GetValue(PdfNamedAction.b("", 0)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 0)))
        {
            PdfBoolean marked = markInfo.GetValue(PdfNamedAction.b("", 0)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void LoadVersion()
    {
        // LoadFile is true only while Version is set during loading.
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Returns the version named by the file header, or 1.5 when the header is missing or unknown.
    /// A version string from the catalog replaces the header line when it sorts after it by string
    /// comparison. Only when updateStructure is true can version 1.2 turn off incremental update,
    /// so the check made during saving never changes the structure.
    /// </summary>
    private PdfVersion ReadVersion(bool updateStructure)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfLexer lexer = new PdfLexer(sourceStream);
        lexer.SetPosition(0L);
        // The first line is read from position zero of the source copy.
        string firstLine = lexer.ReadLine();
        string versionInFile = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 10)))
        {
            IPdfPrimitive value = Catalog.GetValue(PdfNamedAction.b("", 10));
            if (value is PdfReferenceHolder)
                value = (value as PdfReferenceHolder).Object;
            // The catalog value may be indirect; it is prefixed so it can be compared with the
            // header line.
            versionInFile = string.Concat(PdfNamedAction.b("", 10), (value as PdfStringValue).Value);
        }

        // A first line without the expected prefix means the default version is returned.
        if (!firstLine.StartsWith(PdfNamedAction.b("", 10)))
            return version;
        // The string looked up in the table is the line read after the first one.
        firstLine = lexer.ReadLine();
        if (firstLine == null)
            return version;
        if (versionInFile != string.Empty && string.Compare(firstLine, versionInFile) < 0)
            firstLine = versionInFile;

        // Built lazily once; later instances reuse the same static table.
        if (versionIndices == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(8);
            table.Add(PdfNamedAction.b("", 10), 0);
            table.Add(PdfNamedAction.b("", 10), 1);
            table.Add(PdfNamedAction.b("", 10), 2);
            table.Add(PdfNamedAction.b("", 10), 3);
            table.Add(PdfNamedAction.b("", 10), 4);
            table.Add(PdfNamedAction.b("", 10), 5);
            table.Add(PdfNamedAction.b("", 10), 6);
            table.Add(PdfNamedAction.b("", 10), 7);
            versionIndices = table;
        }

        int index;
        // A string not in the table keeps the default version.
        if (!versionIndices.TryGetValue(firstLine, out index))
            return version;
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
                // Only version 1.2 disables incremental saving, and only when called with
                // updateStructure set.
                if (updateStructure)
                    FileStructure.IncrementalUpdate = false;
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

    private PdfCatalog CreateCatalog()
    {
        // Registering the catalog with the root object maps the root dictionary to this catalog,
        // and the modified check runs on the new catalog.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.RootObject);
        PdfObjects.Add(CrossTable.RootObject, catalog);
        CheckModified(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets IsModified when a certain catalog entry, held either by reference or inline, contains
    /// one of the checked keys. The second group of checks runs only when the first did not already
    /// set the flag.
    /// </summary>
    private void CheckModified(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.b("", 9)))
        {
            if (catalog.GetValue(PdfNamedAction.b("", 9)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog.GetValue(PdfNamedAction.b("", 9)) as PdfReferenceHolder;
                PdfDictionary dictionary = holder.Object as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 9)))
                    IsModified = true;
            }
            else if (catalog.GetValue(PdfNamedAction.b("", 9)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 9)) as PdfDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.b("", 9)) || dictionary.ContainsKey(PdfNamedAction.b("", 9)))
                    IsModified = true;
            }
        }

        if (IsModified)
            return;
        if (!catalog.ContainsKey(PdfNamedAction.b("", 9)))
            return;

        if (catalog.GetValue(PdfNamedAction.b("", 9)) is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = catalog.GetValue(PdfNamedAction.b("", 9)) as PdfReferenceHolder;
            PdfDictionary dictionary = holder.Object as PdfDictionary;
            if (dictionary != null
                && (dictionary.ContainsKey(PdfNamedAction.b("", 9)) || dictionary.ContainsKey(PdfNamedAction.b("", 9))))
                IsModified = true;
        }
        else if (catalog.GetValue(PdfNamedAction.b("", 9)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 9)) as PdfDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.b("", 9)) || dictionary.ContainsKey(PdfNamedAction.b("", 9)))
                IsModified = true;
        }
    }

    /// <summary>
    /// Reads the information dictionary from the trailer. An inline dictionary is wrapped in a
    /// reference holder and added to the resolver's new objects. For encrypted files with XMP
    /// metadata, each information entry whose XMP value is not empty and differs is replaced by the
    /// XMP value: producer, creator, title, creator tool, and the two dates formatted with a fixed
    /// pattern. The result is then wrapped in a PdfDocumentInformation and registered against its
    /// dictionary.
    /// </summary>
    private void LoadDocumentInformation()
    {
        PdfDictionary information = null;
        IPdfPrimitive value = CrossTable.Trailer.GetValue(PdfNamedAction.b("", 10));
        if (value != null)
        {
            if (value is PdfReferenceHolder)
            {
                information = PdfObjectResolver.Dereference(value) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(value);
                information = PdfObjectResolver.Dereference(holder) as PdfDictionary;
                // Adding the dereferenced dictionary to the new objects makes it an object in its
                // own right when the document is written.
                CrossTable.GetNewObjects().Add(information);
            }
        }

        if (information != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();
            if (information.ContainsKey(PdfNamedAction.b("", 10))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (information.GetValue(PdfNamedAction.b("", 10)) as PdfName).Value)
            {
                information.SetValue(PdfNamedAction.b("", 10), new PdfName(metadata.PDFSchema.GetProducer()));
            }
            if (information.ContainsKey(PdfNamedAction.b("", 10))
                && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (information.GetValue(PdfNamedAction.b("", 10)) as PdfName).Value)
            {
                information.SetValue(PdfNamedAction.b("", 10), new PdfName(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
            }
            if (information.ContainsKey(PdfNamedAction.b("", 10))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (information.GetValue(PdfNamedAction.b("", 10)) as PdfName).Value)
            {
                information.SetValue(PdfNamedAction.b("", 10), new PdfName(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }
            if (information.ContainsKey(PdfNamedAction.b("", 10))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (information.GetValue(PdfNamedAction.b("", 10)) as PdfName).Value)
            {
                information.SetValue(PdfNamedAction.b("", 10), new PdfName(metadata.BasicSchema.GetCreatorTool()));
            }
            if (information.ContainsKey(PdfNamedAction.b("", 10))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (information.GetValue(PdfNamedAction.b("", 10)) as PdfName).Value)
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                information.SetValue(PdfNamedAction.b("", 10), new PdfName(createDate.ToString(PdfNamedAction.b("", 10))));
            }
            if (information.ContainsKey(PdfNamedAction.b("", 10))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (information.GetValue(PdfNamedAction.b("", 10)) as PdfName).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                information.SetValue(PdfNamedAction.b("", 10), new PdfName(modifyDate.ToString(PdfNamedAction.b("", 10))));
            }
        }

        // Without an information dictionary, documentInformation stays null and the
        // DocumentInformation getter falls back to the base class.
        if (information != null)
        {
            documentInformation = new PdfDocumentInformation(information, Catalog);
            PdfObjects.Add(information, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Returns false without any security setup when the file has no encryption dictionary.
    /// Otherwise the first element of the trailer's ID array is used with the password to
    /// authenticate, and a failed authentication throws. On success the encryption dictionary
    /// itself is marked as not encrypted, and the encryptor is installed both in the document
    /// security and in the resolver.
    /// </summary>
    private bool InitializeSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;
        if (encryptDictionary == null)
            return encrypted;
        if (openPassword == null)
            openPassword = string.Empty;

        IPdfPrimitive id = trailer.GetValue(PdfNamedAction.b("", 6));
        // Encrypted files without an ID array are rejected, because the first ID element is needed
        // for authentication.
        if (id == null)
            throw new PdfDocumentException(PdfNamedAction.b("", 6));
        PdfArray idArray = id as PdfArray;
        PdfName firstId = idArray.GetItem(0) as PdfName;
        encrypted = true;
        PdfStandardEncryptor encryptor = new PdfStandardEncryptor();
        // The metadata encryption setting is read from the dictionary only when the entry exists.
        if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 6)))
            encryptor.SetEncryptMetadata((encryptDictionary.GetValue(PdfNamedAction.b("", 6)) as PdfBoolean).Value);
        encryptor.ReadFrom(encryptDictionary);
        if (!encryptor.Authenticate(openPassword, firstId))
            throw new PdfDocumentException(PdfNamedAction.b("", 6));

        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Dereferences the catalog's form entry and returns null when it is absent. The fields array
    /// starts empty so the count check works when the dictionary has no fields entry.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary dictionary = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 10))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 10)))
            fields = dictionary.GetValue(PdfNamedAction.b("", 10)) as PdfArray;
        if (catalog.ContainsKey(PdfNamedAction.b("", 10)) && fields.Count == 0)
            dictionary = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 10))) as PdfDictionary;
        return dictionary;
    }

    /// <summary>
    /// Returns null when the catalog has no names entry or it does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary dictionary = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 2))) as PdfDictionary;
        return dictionary;
    }

    /// <summary>
    /// Page labels are rebuilt before the resolver writes the objects, so they are part of the
    /// output; the write state is set afterwards.
    /// </summary>
    private void WriteDocument(DocumentWriter writer)
    {
        writer.SetDocument(this);
        if (hasCompositePageLabels)
            BuildPageNumbers();
        CrossTable.Save(writer);
        PdfWriteState state = new PdfWriteState(writer);
        SetWriteState(state);
    }

    /// <summary>
    /// Writes the whole source copy into the writer ahead of the incremental part; the read length
    /// is cast to int.
    /// </summary>
    private void CopySource(DocumentWriter writer)
    {
        long length = sourceStream.Length;
        byte[] data = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Copies the whole stream from its start and drops the trailing zero bytes. The input must
    /// support Length and Position. For example, ten bytes whose last three are zero give a
    /// seven-byte result; an empty or all-zero input gives an empty stream. The returned
    /// MemoryStream is positioned at its end after the write.
    /// </summary>
    private Stream RemoveTrailingZeros(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int i = data.Length - 1;
        // Scans backwards to the last non-zero byte; i ends at -1 when every byte is zero.
        while (i >= 0 && data[i] == 0)
        {
            i--;
        }
        byte[] bytes = new byte[i + 1];
        Array.Copy(data, bytes, i + 1);
        data = null;
        MemoryStream output = new MemoryStream();
        output.Write(bytes, 0, bytes.Length);
        bytes = null;
        return output;
    }
}
