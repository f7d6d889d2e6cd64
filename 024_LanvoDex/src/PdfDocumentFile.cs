/*
 * Loads an existing PDF from a path, byte array or stream into a private in-memory copy. It then
 * resolves that copy's cross-reference data, security and catalog, and builds forms, bookmarks,
 * attachments and conformance level on demand. Every constructor reaches Initialize, which must
 * finish before any member that reads Catalog or CrossTable. The copied stream is shared by
 * version reading, signature checks and saving. Saving either copies the loaded bytes and appends
 * new objects, when security, the IncrementalUpdate flag and the version allow it, or rewrites
 * everything through a temporary resolver that is swapped back afterwards.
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
/// Implements PdfDocumentBase over parsed existing content; it is disposable because it owns the
/// copied file stream and the scratch prototype stream until InternalDispose releases them.
/// </summary>
internal class PdfDocumentFile : PdfDocumentBase, IDisposable
{
    private string m_password;
    /// <summary>
    /// In-memory copy made by CloneStream; the header read, signed byte ranges and incremental
    /// copies all read from it, and InternalDispose closes it only when m_isLoaded is set.
    /// </summary>
    private Stream m_fileStream;
    /// <summary>
    /// Result of Security.dpz during Initialize; Save and CommitToFile compare it with
    /// Security.Enabled to decide whether an incremental update is possible.
    /// </summary>
    private bool m_isEncrypted;
    private PdfFormWidget m_form;
    /// <summary>
    /// Keeps AppendDefaultFields to at most one page scan, however often FormWidget is read while
    /// no form exists.
    /// </summary>
    private bool m_formFieldsLoaded;
    private PdfBookmarkCollection m_bookmarks;
    private bool m_isLoaded;
    private bool m_isDisposed;
    /// <summary>
    /// Created in every constructor; CommitToFile saves into it when the incremental path is not
    /// taken.
    /// </summary>
    private MemoryStream m_prototypeStream;
    /// <summary>
    /// Holds only RGB, CMYK or GrayScale; the ColorSpace setter maps any other value to RGB.
    /// </summary>
    private PdfColorSpace m_defaultColor;
    private PdfAttachmentCollection m_attachments;
    private string m_identifier;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Filled in assignment order by the PageNumber setter and read by index in WriteTrailer, one
    /// entry per kid of the page tree.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    private bool m_hasPageNumbers;
    /// <summary>
    /// Set by DetectModifiedCatalog while the catalog is created.
    /// </summary>
    private bool m_dirty;
    private string m_fileName;
    /// <summary>
    /// None means not yet detected; the ConformanceLevel getter caches whatever it finds here, so
    /// assigning None forces detection on the next read.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;
    private bool m_incrementalSaved;
    private bool m_validated;
    /// <summary>
    /// Created on first use by GetDocumentWriter, so one LayerManager serves the whole document.
    /// </summary>
    private LayerManager m_layerManager;

    internal bool Dirty
    {
        get { return m_dirty; }
        set { m_dirty = value; }
    }

    /// <summary>
    /// The setter appends each value to m_pageNumbers instead of replacing it and raises
    /// m_hasPageNumbers, which makes WriteDocument call WriteTrailer; the getter reads the separate
    /// m_pageNumber field.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get { return m_pageNumber; }
        set
        {
            if (m_pageNumbers == null)
                m_pageNumbers = new PdfPageNumberCollection();
            m_hasPageNumbers = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string Identifier
    {
        get { return m_identifier; }
        set { m_identifier = value; }
    }

    /// <summary>
    /// Built once. If GetCatalogDictionary finds no dictionary, CreateAttachments makes an empty
    /// collection and attaches it to the page tree; otherwise the existing dictionary is wrapped
    /// and also assigned to Catalog.Attachments.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (m_attachments == null)
            {
                PdfDictionary dictionary = GetCatalogDictionary();
                if (dictionary == null)
                {
                    CreateAttachments();
                }
                else
                {
                    m_attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    if (m_attachments != null)
                        Catalog.Attachments = m_attachments;
                }
            }
            return m_attachments;
        }
    }

    /// <summary>
    /// Reads and writes are both clamped to the three supported spaces, so an unsupported value
    /// reads back as RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (m_defaultColor == PdfColorSpace.RGB || m_defaultColor == PdfColorSpace.CMYK || m_defaultColor == PdfColorSpace.GrayScale)
                return m_defaultColor;
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                m_defaultColor = value;
            else
                m_defaultColor = PdfColorSpace.RGB;
        }
    }

    public bool Validated
    {
        get { return m_validated; }
        set { m_validated = value; }
    }

    /// <summary>
    /// Lookup order: the cached form; a wrapper over the dictionary from GetPageTreeRoot; an empty
    /// form registered in the catalog when Validated is set; and finally, once only, a scan of page
    /// annotations.
    /// </summary>
    public override PdfForm FormWidget
    {
        get
        {
            int key = 3;
            if (m_form != null)
                return m_form;
            PdfDictionary formDictionary = GetPageTreeRoot();
            if (formDictionary != null)
            {
                m_form = new PdfFormWidget(formDictionary, CrossTable);
                if (m_form != null)
                    Catalog.FormWidget = m_form;
            }
            else if (Validated)
            {
                m_form = new PdfFormWidget(CrossTable);
                Catalog.SetValue(PdfNamedAction.b("", key), new PdfReference((DestinationObject)m_form));
                Catalog.FormWidget = m_form;
            }
            // Reached when neither the catalog nor Validated produced a form; the flag is set
            // before the scan so a document without fields is not rescanned on later reads.
            if (m_form == null && !m_formFieldsLoaded)
            {
                m_formFieldsLoaded = true;
                AppendDefaultFields();
            }
            // Only a form loaded from an existing dictionary takes this flag from it, and only
            // when the entry is a PdfBoolean; in every other case cic receives false.
            if (formDictionary != null && m_form != null)
            {
                if (formDictionary.HasKey(PdfNamedAction.b("", key)) && formDictionary.kjc(PdfNamedAction.b("", key)) is PdfBoolean)
                    m_form.cic((formDictionary.kjc(PdfNamedAction.b("", key)) as PdfBoolean).abxd());
                else
                    m_form.cic(false);
            }
            return m_form;
        }
    }

    /// <summary>
    /// Creates m_form lazily on the first annotation that FieldsWidget.cml turns into a field, so a
    /// document with no such annotations keeps m_form null. Nothing is scanned when the static
    /// PdfPageBase.bme flag is set.
    /// </summary>
    private void AppendDefaultFields()
    {
        // This temporary widget only runs cml on each annotation; recognised annotations and their
        // fields go into m_form.
        PdfFormWidget widget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.bme)
            return;
        for (int i = 0; i < Pages.Count; i++)
        {
            // Only PdfPageWidget pages expose TerminalAnnotation, so other page types are skipped.
            if (!(Pages[i] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = widget.FieldsWidget.cml(annotation);
                if (field == null)
                    continue;
                if (m_form == null)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.FormWidget = m_form;
                }
                m_form.TerminalFields.Add(annotation);
                m_form.FieldsWidget.cml(field);
            }
        }
    }

    /// <summary>
    /// An outline entry in the catalog is resolved and wrapped on first read, and abw is called on
    /// the new collection. Without the entry, CreateBookmarks adds a new empty collection to the
    /// catalog, so reading this property can change the catalog.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            int key = 15;
            if (Catalog.HasKey(PdfNamedAction.b("", key)) && m_bookmarks == null)
            {
                PdfDictionary outlines = ObjectResolver.aibr(Catalog.kjc(PdfNamedAction.b("", key))) as PdfDictionary;
                m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                m_bookmarks.abw();
            }
            if (m_bookmarks == null)
                m_bookmarks = CreateBookmarks();
            return m_bookmarks;
        }
    }

    internal LayerManager GetDocumentWriter()
    {
        if (m_layerManager == null)
            m_layerManager = new LayerManager(this);
        return m_layerManager;
    }

    /// <summary>
    /// A non-None value, whether assigned or detected earlier, is returned without inspecting the
    /// file. Detection first walks the catalog array of dictionaries, then falls back to XMP
    /// metadata and stores the result.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        set
        {
            m_conformanceLevel = value;
        }
        get
        {
            int key = 6;
            if (m_conformanceLevel != PdfConformanceLevel.None)
                return m_conformanceLevel;

            PdfObject2 intents = Catalog.kjc(PdfNamedAction.b("", key));
            // The catalog entry may be indirect, so a reference is resolved with amal before the
            // array cast.
            if (intents is PdfReference)
                intents = (intents as PdfReference).amal();
            PdfArray intentArray = intents as PdfArray;
            if (intentArray != null)
            {
                for (int i = 0; i < intentArray.GetCount(); i++)
                {
                    // Array items may be direct dictionaries or references to them; items that are
                    // neither are skipped.
                    PdfDictionary intent = intentArray.apov(i) as PdfDictionary;
                    if (intent == null && intentArray.apov(i) is PdfReference)
                        intent = (intentArray.apov(i) as PdfReference).amal() as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName2 subtype = intent.kjc(PdfNamedAction.b("", key)) as PdfName2;
                    if (subtype.aeem() == PdfNamedAction.b("", key))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // This branch also needs a matching string in the document information
                    // dictionary before it reports Pdf_X1A2001.
                    if (subtype.aeem() == PdfNamedAction.b("", key) && DocumentInformation.Dictionary.HasKey(PdfNamedAction.b("", key)))
                    {
                        PdfString value = DocumentInformation.Dictionary.kjc(PdfNamedAction.b("", key)) as PdfString;
                        if (value.mqn() == PdfNamedAction.b("", key))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The non-short-circuit | evaluates both operands. The XMP scan runs when there is no
            // array, or when the array pass found Pdf_A1B; if the scan finds nothing, the level is
            // reset to None.
            if (intentArray == null | m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string string_5 = PdfNamedAction.b("xmlns", key);
                string string_6 = PdfNamedAction.b("rdf", key);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Walks two levels of children below xmpmeta; found stops both loops at the first
                // match.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        // Attribute matching is tried first; child elements named by string_5 and
                        // string_6 are checked only when the child's InnerXml contains the marker
                        // text.
                        XmlAttribute firstAttribute = child.Attributes[string_5];
                        XmlAttribute secondAttribute = child.Attributes[string_6];
                        if (firstAttribute != null && secondAttribute != null
                            && firstAttribute.Value == PdfNamedAction.b("", key)
                            && secondAttribute.Value == PdfNamedAction.b("", key))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (!child.InnerXml.Contains(PdfNamedAction.b("", key)))
                            continue;
                        if (child[string_5] != null && child[string_5].InnerText == PdfNamedAction.b("", key)
                            && child[string_6] != null && child[string_6].InnerText == PdfNamedAction.b("", key))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (child[string_5] != null && child[string_5].InnerText == PdfNamedAction.b("", key)
                            && child[string_6] != null && child[string_6].InnerText == PdfNamedAction.b("", key))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                        if (child[string_5] != null && child[string_5].InnerText == PdfNamedAction.b("", key)
                            && child[string_6] != null && child[string_6].InnerText == PdfNamedAction.b("", key))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A2A;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
                if (!found)
                    m_conformanceLevel = PdfConformanceLevel.None;
            }
            return m_conformanceLevel;
        }
    }

    #region Constructors

    /// <summary>
    /// The opened file stream is disposed once it has been copied, because closeStream is true;
    /// m_fileName is kept so CommitToFile can write back to the same path.
    /// </summary>
    public PdfDocumentFile(string fileName)
        : this(InitialiseStream(fileName), true)
    {
        m_isLoaded = true;
        m_fileName = fileName;
    }

    /// <summary>
    /// The password is stored both in m_password, through the chained constructor, and in
    /// Identifier.
    /// </summary>
    public PdfDocumentFile(string fileName, string password)
        : this(InitialiseStream(fileName), password)
    {
        m_isLoaded = true;
        Identifier = password;
        m_fileName = fileName;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, copied and then disposed by the chained constructor.
    /// </summary>
    public PdfDocumentFile(byte[] data)
        : this(InitialiseStream(data), true)
    {
        m_isLoaded = true;
    }

    public PdfDocumentFile(byte[] data, string password)
        : this(InitialiseStream(data), password)
    {
        Identifier = password;
        m_isLoaded = true;
    }

    /// <summary>
    /// Works on a copy made by CloneStream, so later reads never touch the caller's stream;
    /// closeStream decides whether that stream is disposed here.
    /// </summary>
    internal PdfDocumentFile(Stream stream, bool closeStream)
    {
        // Created before the null check, so the field is set even when the constructor throws.
        m_prototypeStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("stream", 16));
        Stream newStream = CloneStream(stream);
        if (closeStream)
            stream.Dispose();
        Initialize(newStream);
    }

    /// <summary>
    /// m_password must be set before Initialize because Security.dpz reads it there.
    /// </summary>
    internal PdfDocumentFile(Stream stream, string password, bool closeStream)
    {
        m_prototypeStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("stream", 11));
        Stream newStream = CloneStream(stream);
        if (closeStream)
            stream.Dispose();
        m_password = password;
        Initialize(newStream);
    }

    /// <summary>
    /// The caller keeps ownership of the given stream; only the copy belongs to this instance, and
    /// m_isLoaded lets InternalDispose close it.
    /// </summary>
    public PdfDocumentFile(System.IO.Stream stream)
    {
        m_prototypeStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("stream", 9));
        Stream newStream = CloneStream(stream);

        Initialize(newStream);
        m_isLoaded = true;
    }

    /// <summary>
    /// Rejects a null password as well as a null stream.
    /// </summary>
    public PdfDocumentFile(System.IO.Stream stream, string password)
    {
        m_prototypeStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("stream", 2));
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("stream", 2));
        m_password = password;
        Stream newStream = CloneStream(stream);

        Initialize(newStream);
    }
    #endregion

    /// <summary>
    /// Runs InternalDispose(false), which skips the page renderers; m_isDisposed keeps this from
    /// repeating work already done by Dispose3.
    /// </summary>
    ~PdfDocumentFile()
    {
        InternalDispose(false);
    }

    /// <summary>
    /// Rejects null or missing paths. Read-only files are opened with OpenRead; other files are
    /// opened with FileShare.Read first, with OpenRead as the fallback when that share mode throws
    /// an IOException.
    /// </summary>
    private static Stream InitialiseStream(string fileName)
    {
        int key = 18;
        if (fileName == null)
            throw new ArgumentNullException(PdfNamedAction.b("fileName", key));
        if (!File.Exists(fileName))
            throw new ArgumentException(PdfNamedAction.b("fileName", key), PdfNamedAction.b("", key));
        FileInfo fi = new FileInfo(fileName);
        // b is true when the ReadOnly attribute bit is set.
        bool b = !((fi.Attributes & FileAttributes.ReadOnly) == 0);
        if (b)
            return fi.OpenRead();
        try
        {
            return fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return fi.OpenRead();
        }
    }

    private static Stream InitialiseStream(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("data", 8));
        MemoryStream ms = new MemoryStream(data);
        return ms;
    }

    /// <summary>
    /// Needs a writable m_fileStream. If the incremental conditions hold, the document is saved
    /// back into m_fileStream; otherwise it is saved into m_prototypeStream, and when a file name
    /// is known the bytes of m_fileStream are then written to that file.
    /// </summary>
    public void CommitToFile()
    {
        int key = 7;
        m_fileStream.Position = 0L;
        if (!m_fileStream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", key));
        using (PdfEncryptingWriter writer = new PdfEncryptingWriter(m_fileStream))
        {
            // Same test as in Save: the security state is unchanged since loading, the Encryptor's
            // argb check is false whenever the file is encrypted, and IncrementalUpdate is
            // enabled.
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.argb())
                && FileStructure.IncrementalUpdate
                && m_fileStream.CanWrite)
            {
                writer.afmu(0L);
                Save(m_fileStream);
                return;
            }
            Save(m_prototypeStream);
            if (string.IsNullOrEmpty(m_fileName))
                return;
            // FileMode.Open requires the file to exist and starts writing at offset 0 without
            // truncating it.
            using (FileStream file = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
            {
                int length = (int)m_fileStream.Length;
                m_fileStream.Position = 0L;
                byte[] data = new byte[length];
                m_fileStream.Read(data, 0, length);
                file.Write(data, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Has no effect when a form already exists; otherwise a new form is referenced from the
    /// catalog and assigned to Catalog.FormWidget.
    /// </summary>
    public void CreateFormWidget()
    {
        int key = 19;
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetValue(PdfNamedAction.b("", key), new PdfReference((DestinationObject)m_form));
            Catalog.FormWidget = m_form;
        }
    }

    /// <summary>
    /// Needs a non-empty name and a form with fields. It finds the named field, reads its signature
    /// dictionary (direct or referenced), gathers the bytes listed in its range array and checks
    /// them through spr9977. A cryptographically valid signature is still reported invalid unless
    /// its last range ends exactly at the end of the stream, so bytes appended after signing fail.
    /// </summary>
    internal override bool VerifySignature(String sigName)
    {
        int key = 16;
        if (sigName == null || sigName == "")
            throw new ArgumentException(PdfNamedAction.b("", key));
        PdfFormWidget widget = (PdfFormWidget)Form;
        if (widget == null || widget.FieldsWidget == null)
            throw new ApplicationException(PdfNamedAction.b("", key));
        if (widget.FieldsWidget.Count == 0)
            throw new ApplicationException(PdfNamedAction.b("", key));
        PdfSignatureFieldWidget signatureField = GetTheSignature(widget, sigName);
        if (signatureField == null)
            throw new ApplicationException(string.Format(PdfNamedAction.b("", key), sigName));
        PdfDictionary dict = signatureField.Dictionary;
        try
        {
            PdfDictionary dicSig;
            if (dict.kjc(PdfNamedAction.b("", key)) is PdfReference)
                dicSig = (dict.kjc(PdfNamedAction.b("", key)) as PdfReference).amal() as PdfDictionary;
            else
                dicSig = dict.kjc(PdfNamedAction.b("", key)) as PdfDictionary;
            if (dicSig == null)
                return false;
            PdfArray byteArray = dicSig.kjc(PdfNamedAction.b("", key)) as PdfArray;
            byte[] signedData = GetSignedBytes(byteArray);
            bool isValid = spr9977.pqk(dicSig).__nef2d127de37b942baad06145(signedData);
            if (!isValid)
                return isValid;
            int startCert = 0;
            // Example: range [0, 840, 960, 240] gives startCert 960 + 240 = 1200, so the stream
            // must be exactly 1200 bytes long. With fewer than two items startCert stays 0.
            if (byteArray.GetCount() >= 2)
            {
                int startPos = (byteArray.apov(byteArray.GetCount() - 2) as PdfNumber).aeea();
                int number = (byteArray.apov(byteArray.GetCount() - 1) as PdfNumber).aeea();
                startCert = startPos + number;
            }
            if (m_fileStream.Length != startCert)
                isValid = false;
            return isValid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", key), sigName));
        }
    }

    /// <summary>
    /// Exceptions from VerifySignature pass through unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string sigName)
    {
        return !VerifySignature(sigName);
    }

    /// <summary>
    /// Returns the first signature field whose Signature.SignatureName matches, or whose dictionary
    /// string entry matches; non-signature fields and fields without that entry are skipped.
    /// </summary>
    private PdfSignatureFieldWidget GetTheSignature(PdfFormWidget widget, string signatureName)
    {
        int key = 19;
        PdfSignatureFieldWidget getEmbeddedSignature = null;
        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            getEmbeddedSignature = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (getEmbeddedSignature == null)
                continue;
            PdfDictionary dictionary = getEmbeddedSignature.Dictionary;
            if (getEmbeddedSignature.Signature != null && getEmbeddedSignature.Signature.SignatureName == signatureName)
                return getEmbeddedSignature;
            if (dictionary == null || dictionary.kjc(PdfNamedAction.b("", key)) == null)
                continue;
            if ((dictionary.kjc(PdfNamedAction.b("", key)) as PdfString).mqn() == signatureName)
                return getEmbeddedSignature;
        }
        return null;
    }

    /// <summary>
    /// Throws when there is no form or no fields. Returns true if a signature field holds an array
    /// of dictionaries and one of them has a string entry equal to a fixed name, or if a dictionary
    /// resolved from the catalog has a given key.
    /// </summary>
    internal bool HasSignatures()
    {
        int key = 18;
        PdfFormWidget widget = (PdfFormWidget)Form;
        if (widget == null || widget.FieldsWidget == null)
            throw new ApplicationException(PdfNamedAction.b("", key));
        if (widget.FieldsWidget.Count == 0)
            throw new ApplicationException(PdfNamedAction.b("", key));
        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            PdfDictionary dictionary = signatureField.Dictionary;
            if (!dictionary.HasKey(PdfNamedAction.b("", key)))
                continue;
            PdfArray references = ObjectResolver.aibr(dictionary.kjc(PdfNamedAction.b("", key))) as PdfArray;
            // Each array item is cast to PdfDictionary by foreach after the entry is resolved with
            // aibr.
            foreach (PdfDictionary reference in references)
            {
                if (reference.HasKey(PdfNamedAction.b("", key))
                    && (ObjectResolver.aibr(reference.kjc(PdfNamedAction.b("", key))) as PdfString).mqn() == PdfNamedAction.b("", key))
                    return true;
            }
        }
        PdfDictionary permissions = ObjectResolver.aibr(Catalog.kjc(PdfNamedAction.b("", key))) as PdfDictionary;
        if (permissions == null)
            return false;
        if (!permissions.HasKey(PdfNamedAction.b("", key)))
            return false;
        return true;
    }

    /// <summary>
    /// Uses the same matching as HasSignatures, but removes each matching field from FieldsWidget
    /// and then deletes the key from the catalog-resolved dictionary.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        int key = 4;
        PdfFormWidget widget = (PdfFormWidget)Form;
        if (widget == null || widget.FieldsWidget == null)
            throw new ApplicationException(PdfNamedAction.b("", key));
        if (widget.FieldsWidget.Count == 0)
            throw new ApplicationException(PdfNamedAction.b("", key));
        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            PdfDictionary dictionary = signatureField.Dictionary;
            if (!dictionary.HasKey(PdfNamedAction.b("", key)))
                continue;
            PdfArray references = ObjectResolver.aibr(dictionary.kjc(PdfNamedAction.b("", key))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.HasKey(PdfNamedAction.b("", key))
                    && (ObjectResolver.aibr(reference.kjc(PdfNamedAction.b("", key))) as PdfString).mqn() == PdfNamedAction.b("", key))
                    widget.FieldsWidget.Remove(signatureField);
            }
        }
        PdfDictionary permissions = ObjectResolver.aibr(Catalog.kjc(PdfNamedAction.b("", key))) as PdfDictionary;
        if (permissions != null && permissions.HasKey(PdfNamedAction.b("", key)))
            permissions.RemoveKey(PdfNamedAction.b("", key));
    }

    /// <summary>
    /// Returns null when no signature dictionary is found, when the entry is an ObjectState, or
    /// when extraction throws, so callers never see an exception from the extraction step.
    /// </summary>
    internal byte[] GetSignatureContents(string sigName)
    {
        int key = 17;
        PdfDictionary signature = FindSignatureDictionary(sigName);
        if (signature == null)
            return null;
        byte[] contents;
        try
        {
            PdfObject2 value = signature.kjc(PdfNamedAction.b("", key));
            if (value is ObjectState)
                contents = null;
            else
                contents = spr9977.pqk(signature).__n19581e27de7ced00ff1ce50b();
        }
        catch
        {
            return null;
        }
        return contents;
    }

    /// <summary>
    /// Unlike GetSignatureContents, a failed cast or read is reported as an ArgumentException
    /// naming the signature.
    /// </summary>
    internal byte[] GetSignatureData(String sigName)
    {
        int key = 17;
        PdfDictionary signature = FindSignatureDictionary(sigName);
        if (signature == null)
            return null;
        byte[] signData;
        try
        {
            signData = (signature.kjc(PdfNamedAction.b("", key)) as PdfString).mqu();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", key), sigName));
        }
        return signData;
    }

    /// <summary>
    /// Matches only on the field dictionary's string entry, not on Signature.SignatureName, and
    /// returns the nested signature dictionary, resolving a reference if needed. Null means no
    /// field matched.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string sigName)
    {
        int key = 10;
        if (sigName == null || sigName == "")
            throw new ArgumentException(PdfNamedAction.b("", key));
        PdfFormWidget widget = (PdfFormWidget)Form;
        if (widget == null || widget.FieldsWidget == null)
            throw new ApplicationException(PdfNamedAction.b("", key));
        if (widget.FieldsWidget.Count == 0)
            throw new ApplicationException(PdfNamedAction.b("", key));
        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            PdfDictionary dictionary = signatureField.Dictionary;
            if (dictionary == null || dictionary.kjc(PdfNamedAction.b("", key)) == null)
                continue;
            if (!((dictionary.kjc(PdfNamedAction.b("", key)) as PdfString).mqn() == sigName))
                continue;
            if (dictionary.kjc(PdfNamedAction.b("", key)) is PdfReference)
                return (dictionary.kjc(PdfNamedAction.b("", key)) as PdfReference).amal() as PdfDictionary;
            return dictionary.kjc(PdfNamedAction.b("", key)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// The range array holds (start, count) pairs; every pair is validated before anything is
    /// allocated. Example: for a 1200-byte stream, pairs (0,840) and (960,240) give 1080 bytes:
    /// 0–839 followed by 960–1199. An odd trailing item is ignored because of GetCount()/2.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        long fileLength = m_fileStream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.apov(2 * i) as PdfNumber).aeea();
            int count = (byteRange.apov(2 * i + 1) as PdfNumber).aeea();
            // Comparing start with fileLength - count avoids computing start + count, which could
            // overflow int.
            if (start < 0 || count < 0 || start > fileLength - count)
                throw new PdfException("Invalid signature byte range.");
            length += count;
            if (length > fileLength)
                throw new PdfException("Invalid signature byte range.");
        }
        byte[] data = new byte[length];
        int offset = 0;
        // The pieces are copied back to back; offset advances by each count, so the output keeps
        // range order.
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int count = (byteRange.apov(2 * i + 1) as PdfNumber).aeea();
            ReadAt(data, (byteRange.apov(2 * i) as PdfNumber).aeea(), offset, count);
            offset += count;
        }
        return data;
    }

    /// <summary>
    /// Restores the original stream position, so signature checks do not move the position other
    /// readers depend on.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long current = m_fileStream.Position;
        m_fileStream.Seek((long)position, SeekOrigin.Begin);
        int read = m_fileStream.Read(buffer, offset, count);
        m_fileStream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection; EnsurePageTree runs first so Catalog.Pages exists when ted
    /// receives the collection.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.EnsurePageTree();
        Catalog.Pages.ted(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Any existing collection and catalog entry are replaced by a new empty collection.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        int key = 18;
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetValue(PdfNamedAction.b("", key), new PdfReference((DestinationObject)m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// bjb runs first. For an incremental save the version re-read from the file must also equal
    /// FileStructure.Version; passing false keeps this re-read from changing IncrementalUpdate.
    /// </summary>
    public override void Save(Stream stream)
    {
        int key = 14;
        using (PdfEncryptingWriter writer = new PdfEncryptingWriter(stream))
        {
            bjb();
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.argb())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version)
            {
                // The loaded bytes are written first, and WriteDocument then appends after them.
                CopyOriginalContent(writer);
                m_incrementalSaved = true;
                WriteDocument(writer);
                return;
            }
            // For a full rewrite a fresh ObjectResolver is built from the current one's aibp and
            // aibw, and selected trailer entries are copied into it. The original is kept in
            // resolver and handed back to bik in finally, even if WriteDocument throws.
            ObjectResolver resolver = CrossTable;
            bik(new ObjectResolver(resolver.aibp(), resolver.aibw()));
            CrossTable.aibr((PdfDocumentBase)this);
            if (resolver.aibt() != null)
            {
                foreach (KeyValuePair<PdfName2, PdfObject2> entry in resolver.aibt().Entries)
                {
                    // The name is compared in lower case, so entries differing only in case are
                    // copied as well.
                    if (entry.Key != null && entry.Key.aeem().ToLower() == PdfNamedAction.b("", key))
                        CrossTable.aibt().Entries.Add(entry.Key, entry.Value);
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                bik(resolver);
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field; fields are added to that page in
    /// list order.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
            CreateFormWidget();
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.cnb(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase destination, PdfPageBase page, List<PdfArray> forms)
    {
        PdfPageBase newPage = Pages.Add(destination, page, forms);
        return newPage;
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    /// <summary>
    /// Guarantees a non-null form by creating one when Form is not a PdfFormWidget.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            CreateFormWidget();
        return Form;
    }

    public override void Dispose3()
    {
        InternalDispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// m_isDisposed makes repeat calls return at once. Page renderers are released only on the
    /// explicit path, the copied file stream only when m_isLoaded is set, and the cached objects
    /// are cleared afterwards.
    /// </summary>
    private void InternalDispose(bool disposing)
    {
        if (m_isDisposed)
            return;
        m_isDisposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                DocumentHost renderPage = page.RenderPage;
                if (renderPage != null)
                    renderPage.Dispose();
            }
        }
        if (m_isLoaded && m_fileStream != null)
        {
            m_fileStream.Close();
            m_fileStream.Dispose();
        }
        if (m_prototypeStream != null)
        {
            m_prototypeStream.Close();
            m_prototypeStream = null;
        }
        m_fileStream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Clears m_sections before base.Close and then disposes this instance.
    /// </summary>
    public override void Close(bool closeStream)
    {
        m_sections = null;
        base.Close(closeStream);
        Dispose();
    }

    /// <summary>
    /// A memberwise copy shares m_fileStream, the caches and the catalog with this instance.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds a catalog dictionary's array from scratch. For each kid of the page tree it adds
    /// the running page index and then the serialized page number, using a default PdfPageNumber
    /// when an entry is null. Example: kids holding 3 and 2 pages give [0, n0, 3, n1].
    /// </summary>
    internal void WriteTrailer()
    {
        int key = 19;
        PdfDictionary labels = Catalog.kjc(PdfNamedAction.b("", key)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.kjb(PdfNamedAction.b("", key), (PdfObject2)labels);
        }
        PdfArray nums = new PdfArray();
        labels.kjb(PdfNamedAction.b("", key), (PdfObject2)nums);
        PdfObject2 pagesReference = Catalog.kjc(PdfNamedAction.b("", key));
        PdfDictionary pages = CrossTable.aibv(pagesReference) as PdfDictionary;
        PdfArray kids = pages.kjc(PdfNamedAction.b("", key)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();
            nums.Add((PdfObject2)new PdfNumber(pageIndex));
            PdfReference kidReference = kids.apov(i) as PdfReference;
            PdfDictionary kid = CrossTable.aibv(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.kjc(PdfNamedAction.b("", key)) as PdfArray;
            // pageIndex advances by the number of items in each kid's array, so each pair starts
            // at that kid's first page.
            pageIndex += kidPages.GetCount();
            nums.Add(((DestinationObject)pageNumber).__n6b86b273ff34fce19d6b804e());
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
    /// Needs a readable, seekable stream. The steps must run in order: the registry and sections,
    /// then the resolver (rebuilt from offsets read by spr6269 when aibo().hkb is false), then
    /// security, then the catalog, the version and the mark info, because each step reads state set
    /// by the steps before it.
    /// </summary>
    private void Initialize(Stream stream)
    {
        int key = 17;
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        m_fileStream = stream;
        PrimitiveRegistry registry = new PrimitiveRegistry();
        bik(registry);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver resolver = new ObjectResolver(stream, (PdfDocumentBase)this);
        if (!resolver.aibo().hkb)
        {
            spr6269 reader = new spr6269(stream, resolver.aibo());
            Dictionary<long, spr7840.bb> offsets = reader.hlj();
            resolver.aibo().hkk(offsets, resolver);
        }
        bik(resolver);
        // m_password is passed by ref, so dpz may replace it.
        m_isEncrypted = Security.dpz(ref m_password);
        bik(CreateCatalog());
        ReadFileVersion();
        ReadMarkInfo();
        if (Catalog.HasKey(PdfNamedAction.b("", key)))
        {
            PdfObject2 value = Catalog.kjc(PdfNamedAction.b("", key));
            if (value is PdfBoolean && (value as PdfBoolean).abxd())
                ApplyCatalogFlag();
        }
    }

    private void ApplyCatalogFlag()
    {
    }

    /// <summary>
    /// Sets FileStructure.TaggedPdf only when both the dictionary and its entry exist; otherwise
    /// the flag is left unchanged.
    /// </summary>
    private void ReadMarkInfo()
    {
        int key = 13;
        PdfDictionary markInfo = CrossTable.aibl().kjc(PdfNamedAction.b("", key)) as PdfDictionary;
        if (markInfo == null || !markInfo.HasKey(PdfNamedAction.b("", key)))
            return;
        PdfBoolean marked = markInfo.kjc(PdfNamedAction.b("", key)) as PdfBoolean;
        FileStructure.TaggedPdf = marked.abxd();
    }

    /// <summary>
    /// LoadFile is true only while the version is read during loading.
    /// </summary>
    private void ReadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to Version1_5. A first line without the expected prefix also returns the default.
    /// When the catalog's version string sorts after the header value under string.Compare, the
    /// catalog value is used. Unmatched strings keep the default.
    /// </summary>
    private PdfVersion ReadVersion(bool checkIncremental)
    {
        int key = 18;
        PdfVersion version = PdfVersion.Version1_5;
        ContentStreamReader reader = new ContentStreamReader(m_fileStream);
        reader.afnc(0L);
        string header = reader.afng();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.HasKey(PdfNamedAction.b("", key)))
        {
            PdfObject2 value = Catalog.kjc(PdfNamedAction.b("", key));
            if (value is PdfReference)
                value = (value as PdfReference).amal();
            catalogVersion = string.Concat(PdfNamedAction.b("", key), (value as PdfName2).aeem());
        }
        if (!header.StartsWith(PdfNamedAction.b("", key)))
            return version;
        header = reader.afng();
        if (header == null)
            return version;
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;

        if (header == PdfNamedAction.b("", key))
            version = PdfVersion.Version1_0;
        else if (header == PdfNamedAction.b("", key))
            version = PdfVersion.Version1_1;
        else if (header == PdfNamedAction.b("", key))
        {
            version = PdfVersion.Version1_2;
            // Only the load-time call, with checkIncremental true, turns off IncrementalUpdate for
            // this version.
            if (checkIncremental)
                FileStructure.IncrementalUpdate = false;
        }
        else if (header == PdfNamedAction.b("", key))
            version = PdfVersion.Version1_3;
        else if (header == PdfNamedAction.b("", key))
            version = PdfVersion.Version1_4;
        else if (header == PdfNamedAction.b("", key))
            version = PdfVersion.Version1_5;
        else if (header == PdfNamedAction.b("", key))
            version = PdfVersion.Version1_6;
        else if (header == PdfNamedAction.b("", key))
            version = PdfVersion.Version1_7;
        return version;
    }

    /// <summary>
    /// ReplacePrimitive swaps the raw dictionary from aibl for the catalog object; the modification
    /// check then runs on the new catalog.
    /// </summary>
    private DocumentCatalog CreateCatalog()
    {
        DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.aibl());
        PdfObjects.ReplacePrimitive((PdfObject2)CrossTable.aibl(), (PdfObject2)catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
            DetectModifiedCatalog(dictionary);
        return catalog;
    }

    /// <summary>
    /// Checks two catalog entries, each of which may be a reference or a direct dictionary. The
    /// second check is skipped once the first has set Dirty.
    /// </summary>
    private void DetectModifiedCatalog(PdfDictionary catalog)
    {
        int key = 5;
        if (catalog.HasKey(PdfNamedAction.b("", key)))
        {
            if (catalog.kjc(PdfNamedAction.b("", key)) is PdfReference)
            {
                PdfReference reference = catalog.kjc(PdfNamedAction.b("", key)) as PdfReference;
                PdfDictionary entry = reference.amal() as PdfDictionary;
                if (entry != null && entry.HasKey(PdfNamedAction.b("", key)))
                    Dirty = true;
            }
            else if (catalog.kjc(PdfNamedAction.b("", key)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.kjc(PdfNamedAction.b("", key)) as PdfDictionary;
                if (entry.HasKey(PdfNamedAction.b("", key)) || entry.HasKey(PdfNamedAction.b("", key)))
                    Dirty = true;
            }
        }
        if (Dirty || !catalog.HasKey(PdfNamedAction.b("", key)))
            return;
        if (catalog.kjc(PdfNamedAction.b("", key)) is PdfReference)
        {
            PdfReference reference = catalog.kjc(PdfNamedAction.b("", key)) as PdfReference;
            PdfDictionary entry = reference.amal() as PdfDictionary;
            if (entry != null && (entry.HasKey(PdfNamedAction.b("", key)) || entry.HasKey(PdfNamedAction.b("", key))))
                Dirty = true;
        }
        else if (catalog.kjc(PdfNamedAction.b("", key)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.kjc(PdfNamedAction.b("", key)) as PdfDictionary;
            if (entry.HasKey(PdfNamedAction.b("", key)) || entry.HasKey(PdfNamedAction.b("", key)))
                Dirty = true;
        }
    }

    /// <summary>
    /// Resolves a catalog entry. If the result lacks an array entry, or that array is empty, and
    /// the catalog has the fallback entry, that fallback is resolved instead. FormWidget relies on
    /// the result.
    /// </summary>
    internal PdfDictionary GetPageTreeRoot()
    {
        int key = 6;
        DocumentCatalog catalog = Catalog;
        PdfDictionary root = ObjectResolver.aibr(catalog.kjc(PdfNamedAction.b("", key))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (root != null && root.HasKey(PdfNamedAction.b("", key)))
            fields = root.kjc(PdfNamedAction.b("", key)) as PdfArray;
        if (catalog.HasKey(PdfNamedAction.b("", key)) && fields.GetCount() == 0)
            root = ObjectResolver.aibr(catalog.kjc(PdfNamedAction.b("", key))) as PdfDictionary;
        return root;
    }

    /// <summary>
    /// Null when the entry is missing or does not resolve to a dictionary; Attachments then creates
    /// a new collection.
    /// </summary>
    private PdfDictionary GetCatalogDictionary()
    {
        int key = 6;
        DocumentCatalog catalog = Catalog;
        PdfDictionary dictionary = ObjectResolver.aibr(catalog.kjc(PdfNamedAction.b("", key))) as PdfDictionary;
        return dictionary;
    }

    /// <summary>
    /// Page numbers are written through WriteTrailer before CrossTable.aibx receives the writer; a
    /// new spr10394 is then passed to bik.
    /// </summary>
    private void WriteDocument(PdfEncryptingWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1((PdfDocumentBase)this);
        if (m_hasPageNumbers)
            WriteTrailer();
        CrossTable.aibx(writer);
        spr10394 documentWriter = new spr10394(writer);
        bik(documentWriter);
    }

    /// <summary>
    /// Reads the whole loaded stream into one array, so an incremental save starts with exactly the
    /// loaded bytes.
    /// </summary>
    private void CopyOriginalContent(PdfEncryptingWriter writer)
    {
        long length = m_fileStream.Length;
        byte[] data = new byte[length];
        m_fileStream.Position = 0L;
        m_fileStream.Read(data, 0, (int)length);
        writer.afmu(data);
    }

    /// <summary>
    /// Reads the whole source from position 0, so the source must be seekable. Trailing zero bytes
    /// are dropped: a 10-byte source ending in two zeros yields an 8-byte copy. The returned stream
    /// is left positioned at its end.
    /// </summary>
    private Stream CloneStream(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
            last--;
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }
}
