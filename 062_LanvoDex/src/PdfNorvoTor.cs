/*
 * Loads an existing PDF from a file path, a byte array or a stream, and exposes its parts: form,
 * bookmarks, attachments, document information, conformance level and signatures. Every
 * constructor ends in Load, which installs a new cross table over the input. Load then runs
 * ReadSecurity before the catalog is built, so the encryptor already sits in the cross table when
 * later objects are read. Saving either appends to a copy of the original bytes or rewrites
 * everything through a temporary resolver. m_stream is the shared source for loading, signature
 * byte ranges, version reads and incremental copies. Dispose closes it only when m_ownsStream is
 * set.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
/// this class represents a PDF document
/// it offers functionality to load pdf document,
/// document is closed after this class instance is disposed
/// </summary>
internal class PdfNorvoTor : PdfDocumentBase, IDisposable
{
    #region Fields
    private string m_password;                                      //Password
    /// <summary>
    /// The stream Load reads from. In most constructors this is the in-memory copy made by
    /// BufferStream, not the caller's stream. Signature byte ranges, the version header and
    /// incremental saves all read from here.
    /// </summary>
    private Stream m_stream;                                        //PdfFileStream
    /// <summary>
    /// Set by ReadSecurity during Load. Save compares it with Security.Enabled to decide whether an
    /// appended save is still possible.
    /// </summary>
    private bool m_isEncrypted;                                     //IsEncrypted
    private PdfFormWidget m_form;                                   //Form
    private PdfBookmarkCollection m_bookmarks;                      //Bookmarks
    /// <summary>
    /// Only when this is true does ReleaseResources close m_stream. The public constructors set it
    /// after Load has returned, so a failure inside Load leaves it false.
    /// </summary>
    private bool m_ownsStream;                                      //true when the document is loaded by file, bytes or stream
    /// <summary>
    /// Guards ReleaseResources so that Dispose, Close and the finalizer release resources at most
    /// once.
    /// </summary>
    private bool m_disposed;                                        //IsDisposed
    private PdfDocumentInformation m_info;                          //DocumentInformation
    /// <summary>
    /// SaveToFile saves into this private buffer first, before touching m_stream.
    /// </summary>
    private MemoryStream m_saveBuffer;
    private PdfColorSpace m_colorSpace;                             //ColorSpace
    private PdfAttachmentCollection m_attachments;                  //Attachments
    private string m_description;
    /// <summary>
    /// Returned by PageLabel; the setter writes to m_pageNumbers instead.
    /// </summary>
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Created on the first PageLabel assignment. RebuildPageResources indexes it by page-tree kid
    /// position.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;                  //PageNumberCollection
    /// <summary>
    /// When true, WriteDocument rebuilds the page label array before the cross table is written.
    /// </summary>
    private bool m_pageNumbersChanged;                              //IsPageNumbersChanged
    private bool m_isModified;
    /// <summary>
    /// Set only by the file-path constructors. SaveToFile copies the saved stream back to this path
    /// when it is not empty.
    /// </summary>
    private string m_filePath;
    /// <summary>
    /// None means "not yet determined", so the Conformance getter keeps rescanning until it finds a
    /// level or is given one.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// Lets the Form getter create an empty form when the catalog has none.
    /// </summary>
    private bool m_autoFieldRendering;
    #endregion

    #region Properties
    internal bool IsModified
    {
        get
        {
            return m_isModified;
        }
        set
        {
            m_isModified = value;
        }
    }

    /// <summary>
    /// get or set document page numbers.
    /// </summary>
    public override PdfPageNumber PageLabel
    {
        get
        {
            return m_pageNumber;
        }
        set
        {
            // Each assignment appends the label to the collection rather than replacing it.
            // Setting two labels gives a collection of two, used in order by RebuildPageResources.
            if (m_pageNumbers == null)
                m_pageNumbers = new PdfPageNumberCollection();

            // This flag is what makes WriteDocument call RebuildPageResources on the next save.
            m_pageNumbersChanged = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string Description
    {
        get
        {
            return m_description;
        }
        set
        {
            m_description = value;
        }
    }

    /// <summary>
    /// get document attachments, creates them when the document has none
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Lazily built once. The collection is created on first access and reused until
            // CreateAttachments replaces it.
            if (m_attachments == null)
            {
                PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
                // With no attachments dictionary in the catalog, an empty collection is created
                // and attached through CreateAttachments, so the getter never returns null.
                if (attachmentsDictionary == null)
                {
                    CreateAttachments();
                }
                else
                {
                    m_attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    Catalog.ᜀ(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    /// <summary>
    /// get or set document color space, unsupported values fall back to RGB
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are reported. Any other stored value reads back as RGB.
            if (m_colorSpace == PdfColorSpace.RGB
                || m_colorSpace == PdfColorSpace.CMYK
                || m_colorSpace == PdfColorSpace.GrayScale)
                return m_colorSpace;

            return PdfColorSpace.RGB;
        }
        set
        {
            // Unsupported values are normalised on write as well. For example, assigning any
            // fourth enum member stores RGB.
            if (value == PdfColorSpace.RGB
                || value == PdfColorSpace.CMYK
                || value == PdfColorSpace.GrayScale)
                m_colorSpace = value;
            else
                m_colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool AutoFieldRendering
    {
        get
        {
            return m_autoFieldRendering;
        }
        set
        {
            m_autoFieldRendering = value;
        }
    }

    /// <summary>
    /// get document interactive form
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // The form is built once. A later call returns the cached widget, or null again if no
            // form dictionary exists and AutoFieldRendering is off.
            if (m_form == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    m_form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.ᜀ(m_form);

                    // When the static flag qgh is false, every page of the document owning the
                    // form's cross table gets qhn called. Pages that are not PdfPageWidget are
                    // skipped.
                    if (!PdfPageBase.qgh)
                    {
                        for (int i = 0; i < (m_form.CrossTable.ᜍ() as PdfNorvoTor).Pages.Count; i++)
                        {
                            PdfPageWidget page = (m_form.CrossTable.ᜍ() as PdfNorvoTor).Pages[i] as PdfPageWidget;
                            if (page != null)
                                page.qhn();
                        }
                    }
                }
                else if (AutoFieldRendering)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 15), (IPdfPrimitive)new spr᳸((sprᷦ)m_form));
                    Catalog.ᜀ(m_form);
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// get document bookmarks
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // If the catalog holds an outline entry, the collection is loaded from it once and ᜈ
            // is called on it. Otherwise a new, empty collection is registered through
            // CreateBookmarks.
            if (Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            {
                if (m_bookmarks == null)
                {
                    PdfDictionary outlines = ObjectResolver.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13))) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.ᜈ();
                }
            }
            else if (m_bookmarks == null)
            {
                m_bookmarks = CreateBookmarks();
            }
            return m_bookmarks;
        }
    }

    /// <summary>
    /// get or set document conformance level
    /// </summary>
    public override PdfConformanceLevel Conformance
    {
        get
        {
            // A cached level other than None is returned at once. None triggers a fresh scan on
            // every get.
            if (m_conformanceLevel != PdfConformanceLevel.None)
                return m_conformanceLevel;

            // First source of evidence: the output intents array in the catalog. Entries that are
            // not dictionaries are skipped.
            PdfArray outputIntents = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.ᜈ(); i++)
                {
                    PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
                    if (intent == null)
                        continue;

                    sprិ subtype = intent.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as sprិ;
                    // An intent whose subtype matches the first fixed name sets Pdf_A1B and ends
                    // the scan.
                    if (subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 17))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    // The second case needs both a matching subtype and a matching string in the
                    // document information dictionary before Pdf_X1A2001 is chosen.
                    if (subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 17)
                        && DocumentInformation.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 17)))
                    {
                        PdfStringValue value = DocumentInformation.Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfStringValue;
                        if (value.ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 17))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // A level taken from output intents other than Pdf_A1B is returned here. Pdf_A1B, or a
            // document with no output intents, goes on to the XMP check below. If that check finds
            // nothing, the level is reset to None.
            if (outputIntents != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return m_conformanceLevel;

            string partName = LanvoDex.Actions.PdfNamedAction.b("", 17);
            string conformanceName = LanvoDex.Actions.PdfNamedAction.b("", 17);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;

            // Walks two levels of the XMP tree. A match counts in attribute form (both attributes
            // present with the expected values) or in element form (child elements holding those
            // values).
            foreach (XmlNode node in xmpMeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute partAttribute = child.Attributes[partName];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceName];

                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 17)
                        && conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 17))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (child.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 17))
                        && child[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 17)
                        && child[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 17))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }

                // The inner break leaves only the child loop, so this flag stops the outer loop as
                // well.
                if (found)
                    break;
            }

            if (!found)
                m_conformanceLevel = PdfConformanceLevel.None;

            return m_conformanceLevel;
        }
        set
        {
            m_conformanceLevel = value;
        }
    }

    /// <summary>
    /// evaluate document information and returns it
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Built once. If the referenced entry in the cross table's dictionary does not resolve
            // to a dictionary, the base class's information object is used instead.
            if (m_info == null)
            {
                PdfDictionary dictionary;
                PdfDictionary innerDictionary;

                dictionary = CrossTable.ᜋ();
                innerDictionary = ObjectResolver.ᜂ(dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13))) as PdfDictionary;
                if (innerDictionary == null)
                    m_info = base.DocumentInformation;
                else
                    m_info = new PdfDocumentInformation(innerDictionary, Catalog);
            }
            return m_info;
        }
    }

    /// <summary>
    /// get is encryption dictionary exists
    /// </summary>
    internal override bool WasEncrypted
    {
        get
        {
            return m_isEncrypted;
        }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// constructor, loads the entire PDF document by file path
    /// </summary>
    public PdfNorvoTor(string filePath)
        : this(OpenFileStream(filePath), true)
    {
        // The delegated constructor disposes the file stream after copying it into memory, so the
        // file is not held open; m_stream is the memory copy.
        m_ownsStream = true;
        m_filePath = filePath;
    }

    /// <summary>
    /// constructor, loads the entire PDF document by file path with password
    /// </summary>
    public PdfNorvoTor(string filePath, string password)
        : this(OpenFileStream(filePath), password)
    {
        m_ownsStream = true;
        Description = password;
        m_filePath = filePath;
    }

    /// <summary>
    /// constructor, loads the entire PDF document by byte array
    /// </summary>
    public PdfNorvoTor(byte[] inputData)
        : this(OpenByteStream(inputData), true)
    {
        // The byte array is copied through BufferStream, so later changes to the caller's array do
        // not affect the loaded document.
        m_ownsStream = true;
    }

    /// <summary>
    /// constructor, loads the entire PDF document by byte array with password
    /// </summary>
    public PdfNorvoTor(byte[] inputData, string password)
        : this(OpenByteStream(inputData), password)
    {
        Description = password;
        m_ownsStream = true;
    }

    /// <summary>
    /// constructor, loads the entire PDF document by stream
    /// </summary>
    internal PdfNorvoTor(Stream inputPdfStream, bool forAttachment)
    {
        m_saveBuffer = new MemoryStream();
        Stream inputStream;

        if (inputPdfStream == null)
            throw new ArgumentNullException(" inputPdfStream ");
        else
        {
            // The document is read from the trimmed in-memory copy. With forAttachment true the
            // source is disposed right after copying, which is how the file-path and byte-array
            // constructors release their streams.
            inputStream = BufferStream(inputPdfStream);
            if (forAttachment)
                inputPdfStream.Dispose();
        }
        Load(inputStream);

    }

    /// <summary>
    /// Same as the other internal constructor, but m_password is set before Load so ReadSecurity
    /// can use it on an encrypted document.
    /// </summary>
    internal PdfNorvoTor(Stream inputPdfStream, string password, bool forAttachment)
    {
        m_saveBuffer = new MemoryStream();
        Stream inputStream;

        if (inputPdfStream == null)
            throw new ArgumentNullException(" inputPdfStream ");
        else
        {
            inputStream = BufferStream(inputPdfStream);

            if (forAttachment)
                inputPdfStream.Dispose();
        }
        m_password = password;
        Load(inputStream);
    }

    /// <summary>
    /// constructor, loads the entire PDF document by input stream
    /// </summary>
    public PdfNorvoTor(Stream inputPdfStream)
    {
        m_saveBuffer = new MemoryStream();
        if (inputPdfStream == null)
            throw new ArgumentNullException(" inputPdfStream ");

        // The caller's stream is only copied, never kept. The owned stream closed on dispose is
        // the in-memory copy, and the caller still has to dispose its own stream.
        Stream inputStream = BufferStream(inputPdfStream);
        Load(inputStream);
        m_ownsStream = true;
    }

    /// <summary>
    /// constructor, loads the entire PDF document by input stream with password
    /// </summary>
    public PdfNorvoTor(Stream inputPdfStream, string password)
    {
        // A null password is rejected here, so ReadSecurity only replaces a null password with an
        // empty one for the other constructors.
        m_saveBuffer = new MemoryStream();
        if (inputPdfStream == null)
            throw new ArgumentNullException(" inputPdfStream ");
        else if (password != null)
            m_password = password;
        else
            throw new ArgumentNullException(" inputPdfStream ");

        // The stream is used directly, without BufferStream, so it must stay open, readable and
        // seekable for the document's lifetime. m_ownsStream stays false, so Dispose does not
        // close it.
        Load(inputPdfStream);

    }
    #endregion

    #region Methods
    /// <summary>
    /// overides Finalize
    /// </summary>
    ~PdfNorvoTor()
    {
        // Finalizer path: render pages are not touched, only the owned stream is closed.
        ReleaseResources(false);
    }

    #region Static Methods
    /// <summary>
    /// load file as read only
    /// </summary>
    /// <param name="filePath">file full name</param>
    /// <returns>Stream</returns>
    private static Stream OpenFileStream(string filePath)
    {
        FileInfo fileInfo;
        bool readOnly;

        if (filePath == null)
            throw new ArgumentNullException(" filePath ");

        if (!File.Exists(filePath))
            throw new ArgumentException(" filePath does not exist ", " filePath ");

        fileInfo = new FileInfo(filePath);
        // A file marked read-only is opened for reading only and is never tried for writing.
        readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;

        if (readOnly)
            return fileInfo.OpenRead();

        try
        {
            // Read/write access allows later saving into the stream. FileShare.Read lets other
            // readers open the file meanwhile.
            return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            // Any IOException on the read/write attempt, such as another process holding the file
            // for writing, falls back to read-only access.
            return fileInfo.OpenRead();
        }
    }

    /// <summary>
    /// loads byte array as  stream
    /// </summary>
    /// <param name="inputData">byte array input</param>
    /// <returns>Stream</returns>
    private static Stream OpenByteStream(byte[] inputData)
    {
        if (inputData == null)
            throw new ArgumentNullException(" inputData ");

        // MemoryStream wraps the array without copying it. Its length is fixed to the array size.
        return new MemoryStream(inputData);
    }
    #endregion

    /// <summary>
    /// saves the document back into its stream and into its file when it was loaded by file
    /// </summary>
    public void SaveToFile()
    {
        // The document is first saved into the private buffer. That run goes through Save's full
        // logic before m_stream is written.
        Save(m_saveBuffer);

        // Saving back needs a writable m_stream. A stream opened read-only makes this throw
        // PdfException.
        if (!m_stream.CanWrite)
            throw new PdfException(LanvoDex.Actions.PdfNamedAction.b("", 6));

        PdfWriter writer = new PdfWriter(m_stream);
        try
        {
            // With incremental updates, only WriteDocument's output follows the writer call.
            // Otherwise Save writes the complete document again.
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                Save(m_stream);
            }

            // For documents loaded by path, the whole stream is copied back to the file. The
            // length is cast to int, so the document must stay below int.MaxValue bytes.
            if (!string.IsNullOrEmpty(m_filePath))
            {
                using (FileStream fs = new FileStream(m_filePath, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)m_stream.Length;
                    m_stream.Position = 0L;
                    byte[] bytes = new byte[length];
                    m_stream.Read(bytes, 0, length);
                    fs.Write(bytes, 0, length);
                    fs.Flush();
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
    /// creates the form of the document when it does not exist
    /// </summary>
    public void EnsureFormWidget()
    {
        // Idempotent: an existing form, loaded or created, is kept. Only a missing one is created,
        // stored in the catalog and registered.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 12), (IPdfPrimitive)new spr᳸((sprᷦ)m_form));
            Catalog.ᜀ(m_form);
        }
    }

    /// <summary>
    /// verifies document signature.
    /// </summary>
    /// <param name="signatureName">the name of signature field dictionary</param>
    /// <returns>if document is verified return true;else return false.</returns>
    internal override bool VerifySignature(string signatureName)
    {
        bool result = false;

        // An empty or null name is rejected before the form is touched.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            // A form with no fields throws, because no signature can be looked up.
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        PdfSignatureFieldWidget widget = FindSignatureWidget(form, signatureName);
        if (widget == null)
            throw new ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 17), signatureName));

        PdfDictionary dictionary = widget.Dictionary;

        try
        {
            PdfDictionary signature;
            // The signature value may be stored as an spr᳸ wrapper, whose ᜅ() yields the
            // dictionary, or as a direct dictionary. Both forms are accepted.
            if (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) is spr᳸)
                signature = (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as spr᳸).ᜅ() as PdfDictionary;
            else
                signature = dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfDictionary;

            // A field without a signature dictionary is reported as unverified, not as an error.
            if (signature == null)
            {
                result = false;
                return result;
            }

            // The byte range is taken from one of two keys, the second used only when the first
            // does not hold an array.
            PdfArray byteRange = signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
            if (byteRange == null)
                byteRange = signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;

            byte[] checkBytes = GetSignedBytes(byteRange);
            // When a later signature field exists under a different name, verification uses that
            // field's byte range instead. For fields [sigA, sigB] and name sigA, sigB's range is
            // checked. For the last field, FindNextSignatureWidget returns the same widget, so its
            // own range is used.
            PdfSignatureFieldWidget nextWidget = FindNextSignatureWidget(form, signatureName);
            PdfDictionary nextDictionary = nextWidget == null ? null : nextWidget.Dictionary;

            if (nextDictionary != null
                && nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) != null
                && (nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfStringValue).ᜆ() != signatureName)
            {
                byteRange = nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
                if (byteRange == null)
                    byteRange = nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;

                byte[] finalBytes = GetSignedBytes(byteRange);
                result = SignatureVerifier.ᜀ(signature).ᜀ(finalBytes);
            }
            else
            {
                result = SignatureVerifier.ᜀ(signature).ᜀ(checkBytes);
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 17), signatureName));
        }

        return result;
    }

    /// <summary>
    /// obtain the PdfSignatureFieldWidget specified by signature name
    /// </summary>
    /// <param name="form">form in document</param>
    /// <param name="signatureName">signature name specified</param>
    /// <returns>PdfSignatureFieldWidget</returns>
    private PdfSignatureFieldWidget FindSignatureWidget(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget widget = null;

        // Returns the first signature field matching either by its Signature object's name or by
        // the text of its FT entry. Other field types are skipped.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            widget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;

            PdfDictionary dictionary = widget.Dictionary;

            if (widget.Signature != null && widget.Signature.SignatureName == signatureName)
                return widget;

            if (dictionary != null && dictionary.ᜈ("FT") != null
                && (dictionary.ᜈ("FT") as PdfStringValue).ᜆ() == signatureName)
                return widget;
        }

        return null;
    }

    /// <summary>
    /// determine wether document is DSS doucument
    /// </summary>
    /// <returns></returns>
    internal bool HasSignatures()
    {
        // True if a signature field's V array holds a dictionary whose FT is Sig, or if the
        // catalog's DSS dictionary has a VRI entry. A form without fields throws instead of
        // returning false.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("there is no signature of document");
        }

        PdfSignatureFieldWidget widget = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            widget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;

            PdfDictionary item = widget.Dictionary;
            if (!item.ᜆ("V"))
                continue;

            PdfArray signBytes = ObjectResolver.ᜂ(item.ᜈ("V")) as PdfArray;
            // The resolved V entry is enumerated as dictionaries, so each element is expected to
            // be a dictionary.
            foreach (PdfDictionary entry in signBytes)
            {
                if (entry.ᜆ("FT")
                    && (ObjectResolver.ᜂ(entry.ᜈ("FT")) as PdfStringValue).ᜆ() == "Sig")
                {
                    return true;
                }
            }
        }

        PdfDictionary dic = ObjectResolver.ᜂ(Catalog.ᜈ("DSS")) as PdfDictionary;
        if (dic == null)
            return false;

        if (dic.ᜆ("VRI"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// removes the signature fields of the document
    /// </summary>
    internal void RemoveSignatureFields()
    {
        // Removes signature fields whose FT array holds a dictionary with FT equal to Sig, then
        // deletes one entry from a catalog dictionary.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("there is no signature of document");
        }

        PdfSignatureFieldWidget widget = null;

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            widget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;

            PdfDictionary item = widget.Dictionary;
            if (!item.ᜆ("FT"))
                continue;

            PdfArray types = ObjectResolver.ᜂ(item.ᜈ("FT")) as PdfArray;
            foreach (PdfDictionary type in types)
            {
                if (type.ᜆ("FT")
                    && (ObjectResolver.ᜂ(type.ᜈ("FT")) as PdfStringValue).ᜆ() == "Sig")
                {
                    form.FieldsWidget.Remove(widget);
                }
            }
        }

        // The catalog entry is dereferenced without a null check, so the catalog must contain it.
        PdfDictionary catalogEntry = ObjectResolver.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 7))) as PdfDictionary;
        if (catalogEntry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 7)))
            catalogEntry.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// obtain the signature widget following the one specified by signature name
    /// </summary>
    /// <param name="form">form in document</param>
    /// <param name="signatureName">signature name specified</param>
    /// <returns>PdfSignatureFieldWidget</returns>
    private PdfSignatureFieldWidget FindNextSignatureWidget(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget widget = null;

        // Matching uses the FT text first and the Signature name second, just as
        // FindSignatureWidget does.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            widget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;

            PdfDictionary dictionary = widget.Dictionary;
            bool matched = dictionary != null && dictionary.ᜈ("FT") != null
                && (dictionary.ᜈ("FT") as PdfStringValue).ᜆ() == signatureName;

            if (!matched)
            {
                if (widget.Signature == null || widget.Signature.SignatureName != signatureName)
                    continue;
            }

            // For a match that is not last, the following field is returned cast to a signature
            // widget, which is null when it is another field type. For a match in last position,
            // the match itself is returned.
            if (i != form.FieldsWidget.Count - 1)
                return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;

            return widget;
        }

        // With no match, this is the last cast result. For fields [sigA, text, sigB] that is sigB;
        // for fields ending in a text field it is null.
        return widget;
    }

    internal byte[] GetSignatureContents(string signatureName)
    {

        // Same lookup as FindNextSignatureWidget, but only the first matching field is used. When
        // nothing matches, the result is null.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("signature name cannot be empty or null!");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("there is no signature of document");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget widget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;

            PdfDictionary dictionary = widget.Dictionary;
            bool matched = dictionary != null && dictionary.ᜈ("FT") != null
                && (dictionary.ᜈ("FT") as PdfStringValue).ᜆ() == signatureName;

            if (!matched)
            {
                if (widget.Signature == null || widget.Signature.SignatureName != signatureName)
                    continue;
            }

            try
            {
                PdfDictionary dicv;
                // The V entry is either an spr᳸ whose ᜅ() yields the dictionary or the dictionary
                // itself.
                if (dictionary.ᜈ("V") is spr᳸)
                    dicv = (dictionary.ᜈ("V") as spr᳸).ᜅ() as PdfDictionary;
                else
                    dicv = dictionary.ᜈ("V") as PdfDictionary;

                PdfDictionary dic = dicv;
                IPdfPrimitive contentsObj = dic.ᜈ("Contents");
                // A Contents entry stored as a name token means there are no signature bytes, so
                // null is returned.
                if (contentsObj is PdfNameToken)
                    return null;

                return SignatureVerifier.ᜀ(dic).ᜄ();
            }
            catch
            {
                throw new ArgumentException(string.Format("No singature is founded by signature name {0}!", signatureName));
            }
        }

        return null;
    }

    internal byte[] GetSignedData(string signatureName)
    {

        if (signatureName == null || signatureName == "")
            throw new ArgumentException("signatureName");
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("there is no signature of document");
        }

        // Unlike GetSignatureContents, fields match here only by the text of their FT entry; the
        // Signature object's name is ignored.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget widget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;

            PdfDictionary dictionary = widget.Dictionary;
            if (dictionary == null || dictionary.ᜈ("FT") == null
                || (dictionary.ᜈ("FT") as PdfStringValue).ᜆ() != signatureName)
                continue;

            try
            {
                PdfDictionary dic;
                if (dictionary.ᜈ("FT") is spr᳸)
                {
                    dic = (dictionary.ᜈ("FT") as spr᳸).ᜅ() as PdfDictionary;
                }
                else
                    dic = dictionary.ᜈ("FT") as PdfDictionary;

                PdfDictionary d = dic;
                byte[] b = (d.ᜈ("FT") as PdfStringValue).ᜎ();
                return b;
            }
            catch
            {
                throw new ArgumentException(string.Format("signature name  {0} is not found", signatureName));
            }
        }

        return null;
    }


    /// <summary>
    /// obtain the bytes covered by a signature byte range
    /// </summary>
    /// <param name="byteRange">pairs of offset and length</param>
    /// <returns>bytecollection </returns>
    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        long streamLength = m_stream.Length;
        long total = 0;
        // First pass: validates every (offset, length) pair against the stream length and sums the
        // lengths, so the buffer can be sized before any read. An odd trailing element is ignored
        // because the count is halved.
        for (int pair = 0; pair < byteRange.ᜈ() / 2; pair++)
        {
            int offset = (byteRange.ᜂ(2 * pair) as PdfNumber).ᜀ();
            int length = (byteRange.ᜂ(2 * pair + 1) as PdfNumber).ᜀ();
            if (offset < 0 || length < 0 || (long)offset + length > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");

            // The running total is checked too, so covered ranges whose sum exceeds the stream
            // length are rejected.
            total += length;
            if (total > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }

        byte[] inBytes = new byte[total];
        int first = 0;
        // Second pass: copies each range into the buffer. For range [0, 100, 200, 50] on a
        // 300-byte stream, the buffer is 150 bytes. Bytes 0 to 99 fill index 0, and the 50 bytes
        // from offset 200 land at index 100.
        for (int second = 0; second < byteRange.ᜈ() / 2; second++)
        {
            int length = (byteRange.ᜂ(2 * second + 1) as PdfNumber).ᜀ();
            if ((long)first + length > inBytes.Length)
                throw new ArgumentOutOfRangeException("byteRange");

            ReadAt(inBytes, (byteRange.ᜂ(2 * second) as PdfNumber).ᜀ(), first, length);
            first = length;
        }
        return inBytes;
    }

    private int ReadAt(byte[] bytes, int start, int first, int len)
    {
        // The current position is saved and restored, so reading a range does not disturb other
        // readers of m_stream.
        long pointer = m_stream.Position;
        m_stream.Seek(start, SeekOrigin.Begin);
        int readLen = m_stream.Read(bytes, first, len);
        m_stream.Seek(pointer, SeekOrigin.Begin);
        return readLen;
    }

    /// <summary>
    /// creates attachments collection for the document
    /// </summary>
    /// <returns>PdfAttachmentCollection instance</returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection with a new empty one and hands it to an object obtained
        // from the catalog.
        m_attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// creates bookmarks collection for the document
    /// </summary>
    /// <returns>PdfBookmarkCollection instance</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        // Stored in the catalog as an spr᳸ wrapper around the new collection. The Bookmarks getter
        // uses it only while the catalog lacks the entry it checks first.
        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 2), (IPdfPrimitive)new spr᳸((sprᷦ)m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// save document into the stream, incrementally when the document allows it
    /// </summary>
    /// <param name="stream">the Pdf Stream</param>
    public override void Save(Stream stream)
    {
        ObjectResolver crossTable = null;
        PdfWriter writer = new PdfWriter(stream);
        try
        {
            // Save needs a full rewrite when the encryption state changes, when the encryptor
            // reports nrz, when incremental updates are off, or when the header version differs
            // from FileStructure.Version. For example, loading a 1.4 file and setting Version to
            // 1.7 forces a rewrite.
            ᜣ();

            if (Security.Enabled != m_isEncrypted
                || (m_isEncrypted && Security.Encryptor.nrz())
                || !FileStructure.IncrementalUpdate
                || ReadVersion(false) != FileStructure.Version)
            {
                // A temporary resolver built from the current one is installed and bound to this
                // document, so the rewrite does not alter the loaded cross table.
                crossTable = CrossTable;
                base.ᜀ(new ObjectResolver(crossTable.ᜉ(), crossTable.ᜇ()));
                CrossTable.ᜂ((PdfDocumentBase)this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // The original resolver is restored even when writing throws, so the loaded
                    // document stays usable after a failed save.
                    base.ᜀ(crossTable);
                }
            }
            else
            {
                // Incremental path: the original bytes are written unchanged first, and the new
                // objects are appended after them.
                CopyOriginalDocument(writer);
                WriteDocument(writer);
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

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there are fields to add. An empty list leaves the document
        // unchanged.
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                EnsureFormWidget();
            }
        }
        int index = 0;
        int count = fields.Count;
        while (index < count)
        {
            PdfField field = fields[index];
            Form.Fields.ᜀ(field, page);
            index++;
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page,
        List<PdfArray> references)
    {
        // Page copying is delegated to the page collection; the references list is passed through
        // unchanged.
        PdfPageBase loadedPage = Pages.ᜀ(document, page, references);
        return loadedPage;
    }

    #region IDisposable/Finalize Members
    /// <summary>
    /// evaluate document forms
    /// </summary>
    /// <returns>PdfForm object</returns>
    internal override PdfForm GetForm()
    {
        // Ensures the returned form is never null when the stored form is missing. An existing
        // form is returned as is.
        if (Form as PdfFormWidget == null)
            EnsureFormWidget();
        return Form;
    }

    /// <summary>
    /// releases all resources uses by this object
    /// </summary>
    public override void Dispose()
    {
        ReleaseResources(true);
        // The finalizer is skipped after an explicit dispose, since ReleaseResources has already
        // run.
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// releases resources 
    /// </summary>
    /// <param name="disposing">is true when IDispose is called</param>
    private void ReleaseResources(bool disposing)
    {
        if (m_disposed)
            return;

        m_disposed = true;

        // Render pages are managed objects, so they are disposed only on an explicit dispose,
        // never from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                sprẌ renderPage = page.RenderPage;
                if (renderPage != null)
                    renderPage.Dispose();
            }
        }

        // Only an owned stream is closed. A caller-supplied stream kept directly, as in the
        // stream-and-password constructor, is left open.
        if (m_ownsStream && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }

        // References are cleared whether or not the stream was closed. After release, members that
        // read m_stream or Pages cannot be used.
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// close the document
    /// </summary>
    /// <param name="dispose"></param>
    public override void Close(bool dispose)
    {
        // Sections are cleared before the base close, and the document is disposed afterwards, so
        // a closed document also releases its stream.
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// clone document
    /// </summary>
    /// <returns>PdfDocument instance</returns>
    public override object Clone()
    {
        // Shallow copy: the clone shares m_stream, the catalog and the cached collections.
        // Disposing either one releases the shared stream when it is owned.
        return MemberwiseClone();
    }

    #endregion

    #endregion

    #region Private Methods

    /// <summary>
    /// evaluate PdfPageNUmberArray
    /// </summary>
    internal void RebuildPageResources()
    {
        PdfArray pageNumberList;
        PdfArray kids;
        PdfDictionary catalogDictionary;
        PdfDictionary innerPages;
        int curSum;
        PdfPageNumber pageNumber;

        // Gets or creates the catalog dictionary that receives a fresh number array, replacing any
        // previous one on every rebuild.
        catalogDictionary = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfDictionary;

        if (catalogDictionary == null)
        {
            catalogDictionary = new PdfDictionary();
            Catalog.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 19), (IPdfPrimitive)catalogDictionary);
        }

        pageNumberList = new PdfArray();
        catalogDictionary.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 19), (IPdfPrimitive)pageNumberList);

        IPdfPrimitive pagesEntry = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19));
        innerPages = CrossTable.ᜄ(pagesEntry) as PdfDictionary;
        kids = innerPages.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfArray;
        curSum = 0;

        // For each kid of the page tree root, a start index and a label are appended. Kids holding
        // 3 and 2 pages give [0, label0, 3, label1]; a null label is replaced by a default
        // PdfPageNumber.
        for (int parentPageIndex = 0; parentPageIndex < kids.ᜈ(); parentPageIndex++)
        {
            // Only reached when a label was assigned, so m_pageNumbers exists. Labels are matched
            // to kids by position.
            pageNumber = m_pageNumbers[parentPageIndex];
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();

            pageNumberList.ᜃ((IPdfPrimitive)new PdfNumber(curSum));

            spr᳸ kidReference = kids.ᜂ(parentPageIndex) as spr᳸;
            PdfDictionary kid = CrossTable.ᜄ((IPdfPrimitive)kidReference) as PdfDictionary;
            PdfArray kidPages = kid.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfArray;
            curSum += kidPages.ᜈ();

            pageNumberList.ᜃ(((sprᷦ)pageNumber).ᜀ());
        }
    }

    /// <summary>
    /// reads the document structure from the input stream
    /// </summary>
    /// <param name="stream">input stream</param>
    private void Load(Stream stream)
    {
        // Both reading and seeking are required, because signature ranges, the version header and
        // copying all reposition the stream.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));

        m_stream = stream;

        // The order matters: the cross table is installed before ReadSecurity, and ReadSecurity
        // hands the encryptor to the cross table before CreateCatalog reads any objects.
        base.ᜀ(new sprḺ());
        m_sections = new PdfSectionCollection(this);

        ObjectResolver crossTable = new ObjectResolver(stream);
        crossTable.ᜂ((PdfDocumentBase)this);
        base.ᜀ(crossTable);

        m_isEncrypted = ReadSecurity();
        base.ᜀ(CreateCatalog());

        // Document information runs after the catalog exists and m_isEncrypted is set, because it
        // syncs with the catalog's XMP only for encrypted documents.
        ReadDocumentInformation();
        ReadDocumentVersion();
        ReadTaggedState();
    }

    /// <summary>
    /// evaluate whether the document is tagged
    /// </summary>
    private void ReadTaggedState()
    {
        PdfDictionary dict = CrossTable.ᜊ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfDictionary;
        // The tagged flag is read only when the dictionary and its entry exist. Otherwise
        // FileStructure.TaggedPdf keeps its current value.
        if (dict != null && dict.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18)))
        {
            sprំ marked = dict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as sprំ;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    /// <summary>
    /// evaluate document version
    /// </summary>
    private void ReadDocumentVersion()
    {
        // Passing true lets a 1.2 header turn off incremental updates for later saves.
        FileStructure.Version = ReadVersion(true);
    }

    /// <summary>
    /// evaluate document version from the file header
    /// </summary>
    private PdfVersion ReadVersion(bool updateStructure)
    {
        // Version1_5 is the default when the header's first token lacks the expected prefix, when
        // no second token follows, or when no known name matches.
        PdfVersion version = PdfVersion.Version1_5;
        string documentText;
        sprᰶ header;

        header = new sprᰶ(m_stream);
        header.ᜁ(0L);
        documentText = header.ᜂ();

        if (!documentText.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            return version;

        documentText = header.ᜂ();
        if (documentText == null)
            return version;

        if (documentText == LanvoDex.Actions.PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_0;
        else if (documentText == LanvoDex.Actions.PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_1;
        else if (documentText == LanvoDex.Actions.PdfNamedAction.b("", 5))
        {
            version = PdfVersion.Version1_2;
            // Only the load-time call changes the structure. Save's check passes false, so
            // comparing versions never turns off incremental updates.
            if (updateStructure)
                FileStructure.IncrementalUpdate = false;
        }
        else if (documentText == LanvoDex.Actions.PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_3;
        else if (documentText == LanvoDex.Actions.PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_4;
        else if (documentText == LanvoDex.Actions.PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_5;
        else if (documentText == LanvoDex.Actions.PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_6;
        else if (documentText == LanvoDex.Actions.PdfNamedAction.b("", 5))
            version = PdfVersion.Version1_7;

        return version;
    }

    /// <summary>
    /// creates the document catalog
    /// </summary>
    /// <returns></returns>
    private spr᪽ CreateCatalog()
    {
        // The catalog is built from the cross table's dictionary and registered against it in
        // PdfObjects before its entries are inspected.
        spr᪽ catalog = new spr᪽(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
        CheckCatalogEntries(catalog);
        return catalog;
    }

    /// <summary>
    /// inspects catalog entries and marks the document as modified when they are present
    /// </summary>
    /// <param name="catalog">catalog dictionary</param>
    private void CheckCatalogEntries(PdfDictionary catalog)
    {
        // Each of two catalog entries is read as an spr᳸ (dictionary taken from ᜅ()) or as a
        // direct dictionary. Finding either of two keys inside marks the document as modified.
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)))
        {
            if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) is spr᳸)
            {
                PdfDictionary originalObject = (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as spr᳸).ᜅ() as PdfDictionary;
                if (originalObject != null
                    && (originalObject.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))
                        || originalObject.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))))
                {
                    IsModified = true;
                }
            }
            else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfDictionary)
            {
                PdfDictionary originalObject = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfDictionary;
                if (originalObject.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))
                    || originalObject.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                {
                    IsModified = true;
                }
            }
        }

        // Once the first check has marked the document, the second one is skipped.
        if (IsModified)
            return;

        if (!catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)))
            return;

        if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) is spr᳸)
        {
            PdfDictionary entry = (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as spr᳸).ᜅ() as PdfDictionary;
            if (entry != null
                && (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))
                    || entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))))
            {
                IsModified = true;
            }
        }
        else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfDictionary;
            if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))
                || entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)))
            {
                IsModified = true;
            }
        }
    }

    /// <summary>
    /// initializes document information and synchronizes it with the xmp metadata of encrypted documents
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.ᜋ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16));

        if (infoEntry != null)
        {
            // A direct entry is wrapped in spr᳸ before resolving, so both forms go through
            // ObjectResolver.ᜂ.
            if (infoEntry is spr᳸)
                info = ObjectResolver.ᜂ(infoEntry) as PdfDictionary;
            else
                info = ObjectResolver.ᜂ((IPdfPrimitive)new spr᳸(infoEntry)) as PdfDictionary;
        }

        // XMP sync applies only to encrypted documents that have metadata. Each information entry
        // that exists is overwritten when the matching XMP value is non-empty and differs.
        if (info != null && m_isEncrypted && Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = Catalog.ᜊ();

            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringValue).ᜆ())
            {
                info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfPrimitive)new PdfStringValue(metadata.PDFSchema.ᜅ()));
            }

            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringValue).ᜆ())
            {
                info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfPrimitive)new PdfStringValue(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringValue).ᜆ())
            {
                info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfPrimitive)new PdfStringValue(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringValue).ᜆ())
            {
                info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfPrimitive)new PdfStringValue(metadata.BasicSchema.ᜌ()));
            }

            // Dates are compared through their ToString text and written back using a fixed format
            // string.
            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringValue).ᜆ())
            {
                DateTime createDate = metadata.BasicSchema.ᜅ();
                info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16),
                    (IPdfPrimitive)new PdfStringValue(createDate.ToString(LanvoDex.Actions.PdfNamedAction.b("", 16))));
            }

            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringValue).ᜆ())
            {
                DateTime modifyDate = metadata.BasicSchema.ᜋ();
                info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16),
                    (IPdfPrimitive)new PdfStringValue(modifyDate.ToString(LanvoDex.Actions.PdfNamedAction.b("", 16))));
            }
        }

        if (info != null)
        {
            // The information wrapper is registered against the raw dictionary, so both map to the
            // same object.
            m_info = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ((IPdfPrimitive)info, ((sprᷦ)m_info).ᜀ());
        }
    }

    /// <summary>
    /// determines wether document is encrypted and initializes its security
    /// </summary>
    /// <returns></returns>
    private bool ReadSecurity()
    {
        bool isEncrypt = false;
        PdfDictionary dictionary;
        PdfDictionary encryptDictionary;

        dictionary = CrossTable.ᜋ();
        encryptDictionary = CrossTable.ᜇ();

        if (encryptDictionary != null)
        {
            // A null password becomes empty, so a document without a user password opens without
            // one being supplied.
            if (m_password == null)
                m_password = string.Empty;

            // An encrypted document must have an ID entry; its first element is used in the
            // password check.
            IPdfPrimitive idEntry = dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2));
            if (idEntry == null)
                throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));

            PdfArray idArray = idEntry as PdfArray;
            PdfStringValue firstId = idArray.ᜂ(0) as PdfStringValue;
            isEncrypt = true;
            sprᵀ encryptor = new sprᵀ();

            if (encryptDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                encryptor.ᜁ((encryptDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as sprំ).ᜃ());

            encryptor.ᜁ(encryptDictionary);

            // A wrong password closes the document before throwing, so no partly loaded state is
            // left in use.
            if (!encryptor.ᜀ(m_password, firstId))
            {
                Close(true);
                throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));
            }

            // After a successful check, the security object and the cross table's encryptor are
            // set, so the catalog and later objects are read with it.
            encryptDictionary.ᜃ(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.ᜀ(security);
            CrossTable.ᜀ(encryptor);
        }

        return isEncrypt;
    }

    /// <summary>
    /// get the form dictionary of the document catalog
    /// </summary>
    /// <returns>form dictionary</returns>
    private PdfDictionary GetFormDictionary()
    {
        spr᪽ catalog;
        PdfDictionary dictionary;
        PdfArray innerArray;

        catalog = Catalog;
        dictionary = ObjectResolver.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfDictionary;
        // Defaults to an empty array, so the count check works when the dictionary lacks the inner
        // entry.
        innerArray = new PdfArray();

        if (dictionary != null && dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            innerArray = dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfArray;

        // When the catalog has the entry but the inner array is empty or missing, the dictionary
        // is resolved again from the catalog. A form without that array is still returned.
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 3)) && innerArray.ᜈ() == 0)
            dictionary = ObjectResolver.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfDictionary;

        return dictionary;
    }

    /// <summary>
    /// get the attachments dictionary of the document catalog
    /// </summary>
    /// <returns>attachments dictionary</returns>
    private PdfDictionary GetAttachmentsDictionary()
    {
        spr᪽ catalog;
        PdfDictionary dictionary;

        catalog = Catalog;
        // Null when the catalog lacks the entry or it does not resolve to a dictionary. The
        // Attachments getter then creates an empty collection.
        dictionary = ObjectResolver.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4))) as PdfDictionary;

        return dictionary;
    }

    /// <summary>
    /// writes the document objects and cross reference
    /// </summary>
    /// <param name="writer">document writer</param>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ((PdfDocumentBase)this);

        // Labels are rebuilt before the cross table writes its objects, so the new label array is
        // part of this save.
        if (m_pageNumbersChanged)
        {
            RebuildPageResources();
        }

        CrossTable.ᜅ(writer);
        // The xref stream writer is created after the objects are written and handed to the base
        // class.
        XrefStreamWriter xrefWriter = new XrefStreamWriter(writer);
        base.ᜀ(xrefWriter);
    }

    /// <summary>
    /// copies the loaded document into the writer
    /// </summary>
    /// <param name="writer">externel stream to be written into</param>
    private void CopyOriginalDocument(PdfWriter writer)
    {
        // The whole loaded stream is read in one call from position 0. The length cast to int
        // limits this to documents under int.MaxValue bytes.
        long length = m_stream.Length;
        byte[] dataArray = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(dataArray, 0, (int)length);
        writer.ᜀ(dataArray);
    }

    /// <summary>
    /// copies the source into memory without its trailing zero bytes
    /// </summary>
    /// <param name="source">source stream</param>
    /// <returns>buffered stream</returns>
    private Stream BufferStream(Stream source)
    {
        byte[] dataArray;
        int index;
        byte[] temp;
        MemoryStream tm;

        // Reads the entire source from position 0, so it must be seekable and report Length.
        dataArray = new byte[source.Length];
        source.Position = 0;
        source.Read(dataArray, 0, dataArray.Length);

        // Trailing zero bytes are dropped. For 10 bytes ending in two zeros, index stops at 7 and
        // 8 bytes are kept.
        index = dataArray.Length - 1;

        while (dataArray[index] == 0)
            index--;

        temp = new byte[index + 1];

        Array.Copy(dataArray, temp, index + 1);

        // After Write the memory stream's position is at its end, so readers of the returned
        // stream must seek before reading.
        tm = new MemoryStream();

        tm.Write(temp, 0, temp.Length);

        dataArray = null;
        temp = null;


        return tm;
    }

    #endregion
}
