/*
 * Opens a PDF from a path, a byte array or a stream, copies it into an in-memory stream with
 * trailing zero bytes cut off, and in Load builds the cross table, reader, security, catalog,
 * document information and file version from that copy. Form, Attachments, Bookmarks,
 * DocumentInformation and ConformanceLevel read catalog entries on first access and cache what
 * they find in fields. The signature methods find signature field widgets through Form and read
 * signed bytes out of the loaded stream by byte range. Save either copies the original bytes and
 * appends newly written objects, or rewrites everything against a temporary cross table. Load has
 * to finish before any other member is used, because it sets m_stream and Catalog.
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

internal class PdfFile : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Shared by every instance and built on the first call to GetVersion; maps each recognised
    /// header string to an index from 0 to 7, which the switch in GetVersion turns into a
    /// PdfVersion.
    /// </summary>
    private static Dictionary<string, int> m_versionIndex;

    private MemoryStream m_saveBuffer = new MemoryStream();
    /// <summary>
    /// CheckCatalog sets this to true while the catalog is being created if certain catalog entries
    /// are present.
    /// </summary>
    private bool m_isDirty;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; WriteDocument calls RebuildPageNumbers only when this is true.
    /// </summary>
    private bool m_hasPageNumbers;
    private string m_password;
    private PdfAttachmentCollection m_attachments;
    private PdfColorSpace m_colorSpace;
    private bool m_isClosed;
    private PdfFormWidget m_form;
    private bool m_formCreated;
    private PdfBookmarkCollection m_bookmarks;
    private PageCollection m_pageCollection;
    private PdfConformanceLevel m_conformance;
    /// <summary>
    /// The trimmed MemoryStream produced by TrimStream and set in Load; signature byte reads,
    /// version detection, CopyOriginal and SaveToFile all read it.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Read by CheckEncryption during Load, so it must be set before Load runs; the password
    /// constructors set it through the Stream/password constructor.
    /// </summary>
    private string m_openPassword;
    private bool m_isEncrypted;
    /// <summary>
    /// Release closes m_stream only when this is true; the public Stream/password constructor is
    /// the only path that leaves it false.
    /// </summary>
    private bool m_closeStream;
    private bool m_disposed;
    private PdfDocumentInformation m_documentInformation;
    private string m_fileName;

    internal bool IsDirty
    {
        get
        {
            return m_isDirty;
        }
        set
        {
            m_isDirty = value;
        }
    }

    /// <summary>
    /// Each assignment adds the value to m_pageNumbers instead of replacing earlier ones, so
    /// RebuildPageNumbers later reads the values in the order they were assigned, one for each
    /// page-tree kid.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return m_pageNumber;
        }
        set
        {
            if (m_pageNumbers == null)
                m_pageNumbers = new PdfPageNumberCollection();
            m_hasPageNumbers = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get
        {
            return m_password;
        }
        set
        {
            m_password = value;
        }
    }

    /// <summary>
    /// On first read this wraps the catalog's names dictionary if there is one; otherwise
    /// CreateAttachments makes and registers an empty collection, so the getter never returns null.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (m_attachments == null)
            {
                // Get attachment names dictionary
                PdfDictionary namesDictionary = GetNamesDictionary();
                if (namesDictionary != null)
                {
                    m_attachments = new PdfAttachmentCollection(namesDictionary, CrossTable);
                    Catalog.ᜀ(m_attachments);
                }
                else
                    CreateAttachments();
            }
            return m_attachments;
        }
    }

    /// <summary>
    /// Only GrayScale, CMYK and RGB are kept, and any other value falls back to RGB in both the
    /// getter and the setter; assigning any other colour space therefore stores RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (m_colorSpace == PdfColorSpace.GrayScale || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.RGB)
                return this.m_colorSpace;
            else
                return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK || value == PdfColorSpace.RGB)
                this.m_colorSpace = value;
            else
                this.m_colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool IsClosed
    {
        get
        {
            return m_isClosed;
        }
        set
        {
            m_isClosed = value;
        }
    }

    /// <summary>
    /// Tries three sources in order: an existing form dictionary, which is wrapped and has qoi run
    /// on each PdfPageWidget unless PdfPageBase.qmz is set; a new empty widget added to the catalog
    /// when IsClosed; otherwise a single BuildForm scan of the page annotations. Because
    /// m_formCreated stops BuildForm from running again, a document with no field annotations keeps
    /// returning null.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (m_form == null)
            {
                // get form dictionary.
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    m_form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.ᜀ(m_form);
                    if (!PdfPageBase.qmz)
                    {
                        // The pages are reached through the document that the form's cross table
                        // points back to, cast to PdfFile, rather than through this instance.
                        PdfFile document = m_form.CrossTable.ᜍ() as PdfFile;
                        for (int idx = 0; idx < document.Pages.Count; idx++)
                        {
                            if (document.Pages[idx] is PdfPageWidget)
                                (document.Pages[idx] as PdfPageWidget).qoi();
                        }
                    }
                }
                else if (IsClosed)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 3), (IPdfPrimitive)new PdfReference((spr᷍)m_form));
                    Catalog.ᜀ(m_form);
                }
                if (m_form == null && !m_formCreated)
                {
                    m_formCreated = true;
                    BuildForm();
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// The local widget exists only to test annotations through FieldsWidget.ᜀ. The real m_form is
    /// created and registered in the catalog only when the first annotation yields a field, so
    /// pages without field annotations leave m_form null. Nothing happens when PdfPageBase.qmz is
    /// set.
    /// </summary>
    private void BuildForm()
    {
        PdfFormWidget form = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.qmz)
            return;
        for (int idx = 0; idx < Pages.Count; idx++)
        {
            if (Pages[idx] is PdfPageWidget)
            {
                PdfPageWidget page = Pages[idx] as PdfPageWidget;
                foreach (PdfDictionary annotation in page.TerminalAnnotation)
                {
                    field = form.FieldsWidget.ᜀ(annotation);
                    if (field != null)
                    {
                        if (m_form == null)
                        {
                            m_form = new PdfFormWidget(CrossTable);
                            Catalog.ᜀ(m_form);
                        }
                        // Both the raw annotation dictionary and the field built from it are
                        // added, which keeps TerminalFields and FieldsWidget in step.
                        m_form.TerminalFields.Add(annotation);
                        m_form.FieldsWidget.ᜀ(field);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves the catalog entry with spr᪼.ᜂ when it exists and wraps it; otherwise
    /// CreateBookmarks puts a new collection into the catalog. The result is cached in m_bookmarks
    /// in either case.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (m_bookmarks == null)
            {
                if (Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                {
                    PdfDictionary outlineDictionary = spr᪼.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2))) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlineDictionary, CrossTable);
                    m_bookmarks.ᜈ();
                }
                else
                    m_bookmarks = CreateBookmarks();
            }
            return m_bookmarks;
        }
    }

    internal PageCollection PageCollection
    {
        get
        {
            if (m_pageCollection == null)
            {
                m_pageCollection = new PageCollection(this);
            }
            return m_pageCollection;
        }
    }

    /// <summary>
    /// Any value other than None, whether set explicitly or found earlier, is returned without
    /// checking again. Otherwise the output intents are scanned and Pdf_X1A2001 is chosen on a
    /// matching condition, or on a condition together with a matching document-information entry.
    /// The XMP metadata is checked for Pdf_A1B only when there are no output intents.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (m_conformance != PdfConformanceLevel.None)
                return m_conformance;

            sprệ outputIntents = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as sprệ;
            if (outputIntents != null)
            {
                for (int idx = 0; idx < outputIntents.ᜈ(); idx++)
                {
                    PdfDictionary outputIntent = outputIntents.ᜂ(idx) as PdfDictionary;
                    if (outputIntent == null)
                        continue;
                    spr᳘ outputcond = outputIntent.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as spr᳘;
                    if (outputcond.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 17))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                    if (outputcond.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 17)
                        && DocumentInformation.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 17)))
                    {
                        spr᪰ version = DocumentInformation.Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as spr᪰;
                        if (version.ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 17))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // Trace: with no output-intent array the XMP scan runs; with an array but no match,
            // m_conformance is still None, which is not Pdf_A1B, so None is returned without
            // looking at the XMP.
            if (!(outputIntents == null || m_conformance == PdfConformanceLevel.Pdf_A1B))
                return m_conformance;

            string GTSPDFAType = LanvoDex.Actions.PdfNamedAction.b("", 17);
            string GTSAType = LanvoDex.Actions.PdfNamedAction.b("", 17);
            XmlElement element = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isNodeFind = false;

            // Only the children and grandchildren of the xmpmeta element are looked at; isNodeFind
            // lets the first match break out of both loops.
            foreach (XmlNode node in element.ChildNodes)
            {
                foreach (XmlNode cNote in node.ChildNodes)
                {
                    XmlAttribute partAttribute = cNote.Attributes[GTSPDFAType];
                    XmlAttribute conformanceAttribute = cNote.Attributes[GTSAType];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 17)
                        && conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 17))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        isNodeFind = true;
                        break;
                    }
                    // The same two values are also accepted as child elements, compared by inner
                    // text, instead of as attributes.
                    if (cNote.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 17))
                        && cNote[GTSPDFAType] != null
                        && cNote[GTSPDFAType].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 17)
                        && cNote[GTSAType] != null
                        && cNote[GTSAType].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 17))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        isNodeFind = true;
                        break;
                    }
                }
                if (isNodeFind)
                    break;
            }
            if (!isNodeFind)
                m_conformance = PdfConformanceLevel.None;

            return m_conformance;
        }
        // Setting a value other than None skips detection on every later read; setting None turns
        // detection back on.
        set
        {
            m_conformance = value;
        }
    }

    /// <summary>
    /// The chained constructor copies the file into memory and then disposes the file stream, so
    /// the file handle is released once loading is done. The file name is kept so that SaveToFile
    /// can write back to it.
    /// </summary>
    public PdfFile(string fileName) : this(OpenFile(fileName), true)
    {
        m_closeStream = true;
        m_fileName = fileName;
    }

    /// <summary>
    /// Chains to the Stream/password constructor, which stores the open password before Load so
    /// that CheckEncryption can use it; Password keeps a second copy for this instance.
    /// </summary>
    public PdfFile(string fileName, string password) : this(OpenFile(fileName), password)
    {
        m_closeStream = true;
        Password = password;
        m_fileName = fileName;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, which is disposed after TrimStream has copied it.
    /// </summary>
    public PdfFile(byte[] data) : this(OpenBytes(data), true)
    {
        m_closeStream = true;
    }

    public PdfFile(byte[] data, string password) : this(OpenBytes(data), password)
    {
        Password = password;
        m_closeStream = true;
    }

    /// <summary>
    /// TrimStream copies the data before the source is disposed, so Load never touches the source
    /// stream.
    /// </summary>
    private PdfFile(Stream stream, bool disposeSource)
    {
        if (stream == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        Stream trimmed = TrimStream(stream);
        if (disposeSource)
            stream.Dispose();
        Load(trimmed);
    }

    /// <summary>
    /// The caller's stream is copied and left open; m_closeStream applies only to the in-memory
    /// copy that Load keeps.
    /// </summary>
    public PdfFile(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        Stream trimmed = TrimStream(stream);
        Load(trimmed);
        m_closeStream = true;
    }

    /// <summary>
    /// Null for either argument throws. The password is stored before Load because CheckEncryption,
    /// called from Load, reads m_openPassword.
    /// </summary>
    public PdfFile(Stream stream, string password)
    {
        if (stream == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        if (password == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        m_openPassword = password;
        Stream trimmed = TrimStream(stream);
        Load(trimmed);
    }

    /// <summary>
    /// The finalizer passes false, so page renderers are not disposed, but m_stream is still closed
    /// if m_closeStream is set.
    /// </summary>
    ~PdfFile()
    {
        Release(false);
    }

    /// <summary>
    /// A null name throws ArgumentNullException and a file that does not exist throws
    /// ArgumentException. Read-only files are opened with OpenRead; other files are first opened
    /// with FileShare.Read, and an IOException falls back to OpenRead.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        if (!File.Exists(fileName))
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Actions.PdfNamedAction.b("", 2));
        FileInfo info = new FileInfo(fileName);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
            return info.OpenRead();
        try
        {
            return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return info.OpenRead();
        }
    }

    private static Stream OpenBytes(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        return new MemoryStream(data);
    }

    /// <summary>
    /// m_stream must be writable; the MemoryStream from TrimStream is. In incremental mode the
    /// writer is positioned with writer.ᜅ() and the objects are appended through WriteDocument;
    /// otherwise the writer is set to 0 and Save rewrites m_stream. When a file name is known, the
    /// whole of m_stream is then copied into that file.
    /// </summary>
    public void SaveToFile()
    {
        Save(m_saveBuffer);
        if (!m_stream.CanWrite)
            throw new PdfException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        using (PdfWriter writer = new PdfWriter(m_stream))
        {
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
            if (!string.IsNullOrEmpty(m_fileName))
            {
                using (FileStream file = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
                {
                    // The stream length is cast to int, so the copy back to the file assumes the
                    // content fits in a single byte array.
                    int length = (int)m_stream.Length;
                    m_stream.Position = 0L;
                    byte[] buffer = new byte[length];
                    m_stream.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists; otherwise it creates an empty widget, stores a
    /// reference to it in the catalog and registers it.
    /// </summary>
    public void CreateFormWidget()
    {
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 13), (IPdfPrimitive)new PdfReference((spr᷍)m_form));
            Catalog.ᜀ(m_form);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        return VerifySignatureCore(signatureName, false);
    }

    internal bool VerifySignatureStrict(string signatureName)
    {
        return VerifySignatureCore(signatureName, true);
    }

    /// <summary>
    /// The name must not be null or empty, and a form without fields throws ApplicationException.
    /// The signature dictionary is resolved whether it is stored directly or through a reference,
    /// then its byte ranges are read from m_stream and passed with strict to SignatureHelper. Any
    /// exception inside the try is rethrown as an ArgumentException that carries the name.
    /// </summary>
    internal bool VerifySignatureCore(string signatureName, bool strict)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
            throw new ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 12), signatureName));
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) is PdfReference)
                signature = (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfReference).ᜅ() as PdfDictionary;
            else
                signature = fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfDictionary;
            if (signature == null)
                return false;

            sprệ byteRange = signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as sprệ;
            // When the first lookup does not give an array, a second lookup is tried before the
            // ranges are read.
            if (byteRange == null)
                byteRange = signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as sprệ;
            byte[] signedBytes = ReadByteRanges(byteRange);

            PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
            PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
            // FindNextSignatureField returns the following field, or the matched field itself when
            // it is last. Example: with fields A and B, verifying A uses B's byte ranges with A's
            // signature dictionary if B's entry string differs from A. Verifying B finds B last,
            // its string equals the name, and B's own ranges are used.
            if (nextDictionary != null
                && nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) != null
                && (nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as spr᪰).ᜆ() != signatureName)
            {
                sprệ nextRange = nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as sprệ;
                if (nextRange == null)
                    nextRange = nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as sprệ;
                if (nextRange != null)
                {
                    byte[] nextBytes = ReadByteRanges(nextRange);
                    return SignatureHelper.ᜀ(signature, strict).ᜀ(nextBytes);
                }
            }
            return SignatureHelper.ᜀ(signature, strict).ᜀ(signedBytes);
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 12), signatureName));
        }
    }

    /// <summary>
    /// Returns the first signature field whose Signature.SignatureName equals the name, or whose
    /// entry string does; non-signature fields are skipped, and null is returned when nothing
    /// matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        for (int idx = 0; idx < form.FieldsWidget.Count; idx++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[idx] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;
            if (dictionary != null
                && dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13)) != null
                && (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13)) as spr᪰).ᜆ() == signatureName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as a signature field's reference array holds a dictionary whose
    /// resolved entry equals a fixed value. Otherwise the result depends only on whether the
    /// catalog's permissions dictionary contains a given key. A form without fields throws
    /// ApplicationException.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        for (int idx = 0; idx < form.FieldsWidget.Count; idx++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[idx] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 7)))
                continue;
            sprệ references = spr᪼.ᜂ(dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 7))) as sprệ;
            // Every element of the array is cast to PdfDictionary by the foreach, so an element of
            // any other type throws InvalidCastException.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 7))
                    && (spr᪼.ᜂ(reference.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 7))) as spr᪰).ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 7))
                    return true;
            }
        }
        PdfDictionary permissions = spr᪼.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 7))) as PdfDictionary;
        if (permissions == null)
            return false;
        if (!permissions.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 7)))
            return false;
        return true;
    }

    /// <summary>
    /// Uses the same matching test as HasSignatures, but removes each matching field from
    /// FieldsWidget instead of returning, and then deletes the key from the catalog's permissions
    /// dictionary if it is there.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        for (int idx = 0; idx < form.FieldsWidget.Count; idx++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[idx] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10)))
                continue;
            sprệ references = spr᪼.ᜂ(dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10))) as sprệ;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))
                    && (spr᪼.ᜂ(reference.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10))) as spr᪰).ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 10))
                    form.FieldsWidget.Remove(field);
            }
        }
        PdfDictionary permissions = spr᪼.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfDictionary;
        if (permissions != null && permissions.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10)))
            permissions.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    /// <summary>
    /// On a match, returns the field at the next index, or the matched field itself when it is the
    /// last one. When nothing matches, it returns whatever the last entry cast to, which is null if
    /// that entry is not a signature widget.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int idx = 0; idx < form.FieldsWidget.Count; idx++)
        {
            field = form.FieldsWidget[idx] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 7)) != null
                && (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 7)) as spr᪰).ᜆ() == signatureName;
            if (!matches)
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
            if (matches)
            {
                if (idx != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[idx + 1] as PdfSignatureFieldWidget;
                return field;
            }
        }
        return field;
    }

    /// <summary>
    /// Matches on the entry string first and on Signature.SignatureName second. Returns null when
    /// the contents entry is an sprᵺ. An exception for one field is swallowed and the search moves
    /// on; null is returned when no field gives bytes.
    /// </summary>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        for (int idx = 0; idx < form.FieldsWidget.Count; idx++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[idx] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) != null
                && (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as spr᪰).ᜆ() == signatureName;
            if (!matches)
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
            if (!matches)
                continue;
            try
            {
                PdfDictionary signature;
                if (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) is PdfReference)
                    signature = (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfReference).ᜅ() as PdfDictionary;
                else
                    signature = dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfDictionary;
                IPdfPrimitive contents = signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14));
                if (contents is sprᵺ)
                    return null;
                return SignatureHelper.ᜀ(signature).ᜄ();
            }
            catch
            {
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike the other lookups, this matches on the entry string only, with no SignatureName
    /// fallback. An error while reading becomes an ArgumentException, and null means that no field
    /// matched.
    /// </summary>
    internal byte[] ReadSignatureBytes(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        for (int idx = 0; idx < form.FieldsWidget.Count; idx++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[idx] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null
                || dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) == null
                || (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as spr᪰).ᜆ() != signatureName)
                continue;
            try
            {
                PdfDictionary signature;
                if (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfReference)
                    signature = (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfReference).ᜅ() as PdfDictionary;
                else
                    signature = dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfDictionary;
                return (signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as spr᪰).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 19), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the array as (start, count) pairs, and integer division drops an odd last element.
    /// Each pair and the running total are checked against the stream length before the buffer is
    /// allocated. Example: [0, 100, 200, 50] with a length of 300 gives 150 bytes, made of bytes
    /// 0–99 followed by bytes 200–249.
    /// </summary>
    private byte[] ReadByteRanges(sprệ byteRange)
    {
        long streamLength = m_stream.Length;
        long total = 0;
        for (int idx = 0; idx < byteRange.ᜈ() / 2; idx++)
        {
            int start = (byteRange.ᜂ(2 * idx) as PdfInteger).ᜀ();
            int count = (byteRange.ᜂ(2 * idx + 1) as PdfInteger).ᜀ();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
            total += count;
            if (total > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }
        byte[] buffer = new byte[total];
        int offset = 0;
        for (int idx = 0; idx < byteRange.ᜈ() / 2; idx++)
        {
            int count = (byteRange.ᜂ(2 * idx + 1) as PdfInteger).ᜀ();
            ReadAt(buffer, (byteRange.ᜂ(2 * idx) as PdfInteger).ᜀ(), offset, count);
            offset += count;
        }
        return buffer;
    }

    /// <summary>
    /// The earlier stream position is restored afterwards, so this read does not disturb any other
    /// code that is reading m_stream.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int index, int count)
    {
        long current = m_stream.Position;
        m_stream.Seek((long)position, SeekOrigin.Begin);
        int read = m_stream.Read(buffer, index, count);
        m_stream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any existing collection with a new empty one and registers it through Catalog.ᜁ()
    /// after calling Catalog.ᜇ().
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Any existing collection is replaced, and a reference to the new one is stored in the
    /// catalog.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 11), (IPdfPrimitive)new PdfReference((spr᷍)m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// A rebuild is needed when security is turned on or off compared with the loaded file, when
    /// the encryptor reports nwm, when incremental update is off, or when the header version no
    /// longer matches FileStructure.Version. Otherwise the original bytes are copied and the new
    /// objects appended. For example, a loaded 1.2 file has incremental update turned off in
    /// GetVersion, so it is always rebuilt.
    /// </summary>
    public override void Save(Stream stream)
    {
        spr᪼ crossTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            ᜨ();
            bool rebuild = Security.Enabled != m_isEncrypted
                || (m_isEncrypted && Security.Encryptor.nwm())
                || !FileStructure.IncrementalUpdate
                || GetVersion(false) != FileStructure.Version;
            if (!rebuild)
            {
                CopyOriginal(writer);
                WriteDocument(writer);
            }
            else
            {
                crossTable = CrossTable;
                // The base cross table is swapped for a new one built from the old one's parts
                // while writing; the finally block puts the original back even if WriteDocument
                // throws.
                base.ᜀ(new spr᪼(crossTable.ᜉ(), crossTable.ᜇ()));
                CrossTable.ᜂ((PdfDocumentBase)this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.ᜀ(crossTable);
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field to add; each field is then added to
    /// Form.Fields together with the given page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
            CreateFormWidget();
        int count = fields.Count;
        for (int idx = 0; idx < count; idx++)
        {
            PdfField field = fields[idx];
            Form.Fields.ᜀ(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<sprệ> references)
    {
        return Pages.ᜀ(document, page, references);
    }

    /// <summary>
    /// Usually already set by ReadDocumentInformation during Load; when the trailer has no info
    /// dictionary, it falls back to the base implementation.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (m_documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.ᜋ();
                PdfDictionary infoDictionary = spr᪼.ᜂ(trailer.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 9))) as PdfDictionary;
                if (infoDictionary == null)
                    m_documentInformation = base.DocumentInformation;
                else
                    m_documentInformation = new PdfDocumentInformation(infoDictionary, Catalog);
            }
            return m_documentInformation;
        }
    }

    /// <summary>
    /// Makes sure a form exists before returning it, so callers get a non-null form unless creating
    /// one fails.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            CreateFormWidget();
        return Form;
    }

    public override void Dispose()
    {
        // The finalizer is suppressed only after Release has run, so a failing Release still
        // leaves the finalizer as a fallback.
        Release(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    /// <summary>
    /// m_disposed makes later calls do nothing. Page renderers are disposed only when Dispose is
    /// called explicitly, not from the finalizer. The stream is closed only when this instance owns
    /// it, and the stream, form, pages and bookmarks references are then cleared.
    /// </summary>
    private void Release(bool disposing)
    {
        if (m_disposed)
            return;
        m_disposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int idx = 0; idx < Pages.Count; idx++)
            {
                PdfPageBase page = Pages[idx];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }
        if (m_closeStream && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Sections are cleared before the base close runs, and Dispose then releases the stream, so
    /// the instance cannot be used after Close.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone copies fields shallowly, so the clone shares m_stream and the cached
    /// collections; disposing either one can close the stream that both use.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Makes sure the catalog has a page-label dictionary and puts a new number array into it. For
    /// each kid of the page tree it adds the starting page index and then that kid's label.
    /// Example: kids with 3 and 2 pages give 0, label0, 3, label1. A null label is replaced with a
    /// default PdfPageNumber.
    /// </summary>
    internal void RebuildPageNumbers()
    {
        PdfDictionary pageLabels = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 4), (IPdfPrimitive)pageLabels);
        }
        sprệ nums = new sprệ();
        pageLabels.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 4), (IPdfPrimitive)nums);
        IPdfPrimitive pagesReference = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4));
        PdfDictionary pages = CrossTable.ᜄ(pagesReference) as PdfDictionary;
        sprệ kids = pages.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as sprệ;
        int pageIndex = 0;
        for (int idx = 0; idx < kids.ᜈ(); idx++)
        {
            PdfPageNumber pageNumber = m_pageNumbers[idx];
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();
            nums.ᜃ((IPdfPrimitive)new PdfInteger(pageIndex));
            PdfReference kid = kids.ᜂ(idx) as PdfReference;
            PdfDictionary kidDictionary = CrossTable.ᜄ((IPdfPrimitive)kid) as PdfDictionary;
            sprệ kidPages = kidDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as sprệ;
            pageIndex += kidPages.ᜈ();
            nums.ᜃ(((spr᷍)pageNumber).ᜀ());
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return m_isEncrypted;
        }
    }

    /// <summary>
    /// The stream must be readable and seekable. The steps are ordered: cross table, sections and
    /// reader first; then xref entries through XRefReader when reader.ᜌ().ᜍ is false; then
    /// CheckEncryption, because ReadDocumentInformation uses m_isEncrypted. GetVersion reads
    /// Catalog, so the version is read only after CreateCatalog.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Actions.PdfNamedAction.b("", 2));
        m_stream = stream;
        PdfCrossTable crossTable = new PdfCrossTable();
        base.ᜀ(crossTable);
        m_sections = new PdfSectionCollection(this);
        spr᪼ reader = new spr᪼(stream, (PdfDocumentBase)this);
        if (!reader.ᜌ().ᜍ)
        {
            XRefReader xrefReader = new XRefReader(stream, reader.ᜌ());
            Dictionary<long, XRefTable.XRefEntry> entries = xrefReader.ᜀ();
            reader.ᜌ().ᜀ(entries, reader);
        }
        base.ᜀ(reader);
        m_isEncrypted = CheckEncryption();
        base.ᜀ(CreateCatalog());
        ReadDocumentInformation();
        ReadFileVersion();
        ReadMarkInfo();
        if (Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2)))
        {
            IPdfPrimitive flag = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2));
            if (flag is sprᬀ && (flag as sprᬀ).ᜃ())
                HandleCatalogFlag();
        }
    }

    private void HandleCatalogFlag()
    {
        return;
    }

    /// <summary>
    /// FileStructure.TaggedPdf is changed only when the entry is present; otherwise it keeps its
    /// current value.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfDictionary;
        if (markInfo != null && markInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2)))
        {
            sprᬀ pdfbol = markInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as sprᬀ;
            FileStructure.TaggedPdf = pdfbol.ᜃ();
        }
    }

    /// <summary>
    /// LoadFile is set to true only while the version is read. Passing true lets a version 1.2
    /// header turn off incremental update.
    /// </summary>
    private void ReadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Starts from 1.5 and returns it when the first line lacks the expected prefix, when the next
    /// read gives null, or when the string is not in m_versionIndex. A version entry in the catalog
    /// is turned into a string of the same form and used instead whenever the header string sorts
    /// before it.
    /// </summary>
    private PdfVersion GetVersion(bool resetIncremental)
    {
        PdfVersion value = PdfVersion.Version1_5;

        StreamLineReader stream = new StreamLineReader(m_stream);
        stream.ᜁ(0L);
        string firstLine = stream.ᜂ();
        string _default = string.Empty;

        if (Catalog != null && Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 4)))
        {
            IPdfPrimitive version = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4));
            if (version is PdfReference)
                version = (version as PdfReference).ᜅ();
            _default = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 4), (version as spr᳘).ᜅ());
        }

        if (!firstLine.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            return value;
        firstLine = stream.ᜂ();
        if (firstLine == null)
            return value;
        if (_default != string.Empty)
        {
            // string.Compare here uses culture-sensitive ordering; a negative result means the
            // header sorts before the catalog string, which then replaces it.
            int num = string.Compare(firstLine, _default);
            if (num < 0)
                firstLine = _default;
        }

        if (m_versionIndex == null)
        {
            Dictionary<string, int> versions = new Dictionary<string, int>(8);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 0);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 1);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 2);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 3);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 4);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 5);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 6);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 7);
            m_versionIndex = versions;
        }

        int tmpver;
        if (m_versionIndex.TryGetValue(firstLine, out tmpver))
        {
            switch (tmpver)
            {
                case 0:
                    {
                        value = PdfVersion.Version1_0;
                        break;
                    }
                case 1:
                    {
                        value = PdfVersion.Version1_1;
                        break;
                    }
                case 2:
                    {
                        value = PdfVersion.Version1_2;
                        if (resetIncremental)
                            FileStructure.IncrementalUpdate = false;
                        break;
                    }
                case 3:
                    {
                        value = PdfVersion.Version1_3;
                        break;
                    }
                case 4:
                    {
                        value = PdfVersion.Version1_4;
                        break;
                    }
                case 5:
                    {
                        value = PdfVersion.Version1_5;
                        break;
                    }
                case 6:
                    {
                        value = PdfVersion.Version1_6;
                        break;
                    }
                case 7:
                    {
                        value = PdfVersion.Version1_7;
                        break;
                    }
            }
        }
        return value;
    }

    /// <summary>
    /// The cross table's catalog dictionary is wrapped in an ObjectStore and the pair is registered
    /// with PdfObjects; CheckCatalog then inspects the wrapped dictionary.
    /// </summary>
    private ObjectStore CreateCatalog()
    {
        ObjectStore catalog = new ObjectStore(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
            CheckCatalog(dictionary);
        return catalog;
    }

    /// <summary>
    /// For each of two catalog entries, resolves the value whether direct or a reference and sets
    /// IsDirty if it has either of two keys; the second check is skipped once IsDirty is true.
    /// </summary>
    private void CheckCatalog(PdfDictionary catalog)
    {
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)))
        {
            PdfDictionary entry;
            if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfReference)
                entry = (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfReference).ᜅ() as PdfDictionary;
            else
                entry = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfDictionary;
            if (entry != null
                && (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)) || entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))))
                IsDirty = true;
        }
        if (!IsDirty && catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)))
        {
            PdfDictionary entry;
            if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfReference)
                entry = (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfReference).ᜅ() as PdfDictionary;
            else
                entry = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfDictionary;
            if (entry != null
                && (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)) || entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))))
                IsDirty = true;
        }
    }

    /// <summary>
    /// Finds the info entry in the trailer. A direct dictionary is wrapped in a new PdfReference
    /// and registered through CrossTable.kyg().ᜃ. When the file is encrypted and has XMP metadata,
    /// each info entry that is present is overwritten by the matching non-empty XMP value when the
    /// two differ. The result is wrapped in a PdfDocumentInformation.
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionary infoDictionary = null;
        IPdfPrimitive info = CrossTable.ᜋ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (info != null)
        {
            if (info is PdfReference)
                infoDictionary = spr᪼.ᜂ(info) as PdfDictionary;
            else
            {
                PdfReference reference = new PdfReference(info);
                infoDictionary = spr᪼.ᜂ((IPdfPrimitive)reference) as PdfDictionary;
                CrossTable.kyg().ᜃ(infoDictionary);
            }
        }

        if (infoDictionary != null && m_isEncrypted && Catalog.ᜊ() != null)
        {
            XmpMetadata xmpdata = Catalog.ᜊ();

            if (infoDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)) && xmpdata.PDFSchema != null)
            {
                if (xmpdata.PDFSchema.ᜅ() != string.Empty)
                {
                    if (xmpdata.PDFSchema.ᜅ() != (infoDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as spr᪰).ᜆ())
                        infoDictionary.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 19), (IPdfPrimitive)new spr᪰(xmpdata.PDFSchema.ᜅ()));
                }
            }

            if (infoDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)))
            {
                // Only the first element of the list is compared and copied into the info entry.
                if (xmpdata.DublinCoreSchema.ᜍ().ᜄ() != null)
                {
                    if (xmpdata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty)
                    {
                        if (xmpdata.DublinCoreSchema.ᜍ().ᜄ()[0] != (infoDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as spr᪰).ᜆ())
                            infoDictionary.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 19), (IPdfPrimitive)new spr᪰(xmpdata.DublinCoreSchema.ᜍ().ᜄ()[0]));
                    }
                }
            }

            if (infoDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)) && xmpdata.DublinCoreSchema != null)
            {
                if (xmpdata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty)
                {
                    if (xmpdata.DublinCoreSchema.ᜂ().ᜀ() != (infoDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as spr᪰).ᜆ())
                        infoDictionary.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 19), (IPdfPrimitive)new spr᪰(xmpdata.DublinCoreSchema.ᜂ().ᜀ()));
                }
            }

            if (infoDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)) && xmpdata.BasicSchema != null)
            {
                if (xmpdata.BasicSchema.ᜌ() != string.Empty)
                {
                    if (xmpdata.BasicSchema.ᜌ() != (infoDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as spr᪰).ᜆ())
                        infoDictionary.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 19), (IPdfPrimitive)new spr᪰(xmpdata.BasicSchema.ᜌ()));
                }
            }

            if (infoDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)) && xmpdata.BasicSchema != null)
            {
                DateTime temp0 = xmpdata.BasicSchema.ᜅ();
                // Dates are compared using their default ToString text, but the new value is
                // written using a format string, so the stored text can differ from the text that
                // was compared.
                if (temp0.ToString() != string.Empty)
                {
                    DateTime temp1 = xmpdata.BasicSchema.ᜅ();
                    if (temp1.ToString() != (infoDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as spr᪰).ᜆ())
                        infoDictionary.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 19), (IPdfPrimitive)new spr᪰(xmpdata.BasicSchema.ᜅ().ToString(LanvoDex.Actions.PdfNamedAction.b("", 19))));
                }
            }

            if (infoDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)) && xmpdata.BasicSchema != null)
            {
                DateTime temp0 = xmpdata.BasicSchema.ᜋ();
                if (temp0.ToString() != string.Empty)
                {
                    DateTime temp1 = xmpdata.BasicSchema.ᜋ();
                    if (temp1.ToString() != (infoDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as spr᪰).ᜆ())
                        infoDictionary.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 19), (IPdfPrimitive)new spr᪰(xmpdata.BasicSchema.ᜋ().ToString(LanvoDex.Actions.PdfNamedAction.b("", 19))));
                }
            }
        }

        if (infoDictionary != null)
        {
            m_documentInformation = new PdfDocumentInformation(infoDictionary, Catalog);
            PdfObjects.ᜀ((IPdfPrimitive)infoDictionary, ((spr᷍)m_documentInformation).ᜀ());
        }
    }

    /// <summary>
    /// Does nothing and returns false when there is no encrypt dictionary. A null password is
    /// treated as empty. The trailer ID is required, and its first element is used with the
    /// password; a missing ID or a failed password check throws PdfDocumentException. On success
    /// the encryptor is installed in a new PdfSecurity and in the cross table.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.ᜋ();
        PdfDictionary encrypt = CrossTable.ᜇ();
        if (encrypt != null)
        {
            if (m_openPassword == null)
                m_openPassword = string.Empty;
            IPdfPrimitive id = trailer.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4));
            if (id == null)
                throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
            sprệ ids = id as sprệ;
            spr᪰ firstId = ids.ᜂ(0) as spr᪰;
            encrypted = true;
            spr᪱ encryptor = new spr᪱();
            if (encrypt.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                encryptor.ᜁ((encrypt.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as sprᬀ).ᜃ());
            encryptor.ᜁ(encrypt);
            if (!encryptor.ᜀ(m_openPassword, firstId))
                throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
            encrypt.ᜃ(false);
            PdfSecurity sec = new PdfSecurity();
            sec.Encryptor = encryptor;
            base.ᜀ(sec);
            CrossTable.ᜀ(encryptor);
        }
        return encrypted;
    }

    private PdfDictionary GetFormDictionary()
    {
        ObjectStore catalog = Catalog;
        PdfDictionary form = spr᪼.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14))) as PdfDictionary;
        // Starts as an empty array, so a missing form dictionary or a missing key counts as having
        // zero fields.
        sprệ fields = new sprệ();
        if (form != null && form.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            fields = form.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as sprệ;
        // When the catalog has the entry and the fields array is empty, the catalog entry is
        // resolved again and that result is returned instead.
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 14)) && fields.ᜈ() == 0)
            form = spr᪼.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14))) as PdfDictionary;
        return form;
    }

    private PdfDictionary GetNamesDictionary()
    {
        ObjectStore catalog = Catalog;
        PdfDictionary names;
        // Returns null when the entry is missing or does not resolve to a dictionary; the
        // Attachments getter then creates a new collection.
        names = spr᪼.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfDictionary;
        return names;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table is written, so that the new label array is
    /// part of the output; a DocumentStreamReader over the writer is then installed on the base.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);
        if (m_hasPageNumbers)
            RebuildPageNumbers();
        CrossTable.ᜅ(writer);
        DocumentStreamReader section = new DocumentStreamReader(writer);
        base.ᜀ(section);
    }

    /// <summary>
    /// Copies the whole loaded stream from position 0 into the writer; in incremental mode the new
    /// objects are appended after these bytes.
    /// </summary>
    private void CopyOriginal(PdfWriter writer)
    {
        long length = m_stream.Length;
        byte[] buffer = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Reads the whole input from position 0, so the input must support Length and Position.
    /// Trailing zero bytes are dropped and the rest is copied into a new MemoryStream, whose
    /// position is left at its end; the readers here set Position or seek before they read.
    /// Example: 10 bytes whose last 3 are zero give 7 bytes, and an input of all zeros gives an
    /// empty stream.
    /// </summary>
    private Stream TrimStream(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (last >= 0 && data[last] == 0)
            last--;
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
