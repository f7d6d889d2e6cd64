/*
 * Loads an existing PDF from a file path, a byte array or a readable, seekable stream into an
 * editable document. Every constructor first copies the input into an in-memory stream without its
 * trailing zero bytes, then Load builds the cross-reference resolver, decrypts when an encryption
 * dictionary is present, and creates the catalog and document information in a fixed order.
 * Attachments, bookmarks, the AcroForm, document information and the conformance level are built
 * on first access and cached in fields. The signature members look up signature fields by name and
 * read signed byte ranges back from the in-memory copy. Save either appends an incremental update
 * to the original bytes or rewrites the whole file, and disposal releases render pages and the
 * owned stream.
 */
#region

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

#endregion

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password checked by Decrypt during Load, so it must be assigned before Load runs; a null
    /// value is turned into an empty string there.
    /// </summary>
    private string m_openPassword;
    /// <summary>
    /// The trimmed in-memory copy made by TrimTrailingZeros, not the caller's stream; signature
    /// byte ranges, version detection and saving all read from it.
    /// </summary>
    private Stream m_stream;
    private bool m_isEncrypted;
    private PdfFormWidget m_form;
    /// <summary>
    /// Ensures the page scan for loose field annotations in AcroForm runs at most once, even when
    /// it finds nothing and m_form stays null.
    /// </summary>
    private bool m_formFieldsLoaded;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// True when this instance owns m_stream and DisposeCore should close it.
    /// </summary>
    private bool m_closeStream;
    private bool m_disposed;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Receives the output of the first Save call inside SaveToFile.
    /// </summary>
    private MemoryStream m_saveBuffer = new MemoryStream();
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachments;
    private string m_password;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set by AddPageNumber; makes WriteDocument rebuild the page label entries before the cross
    /// table is written.
    /// </summary>
    private bool m_hasPageNumbers;
    /// <summary>
    /// Set to true by InspectDictionary when the catalog, or its parent, has an appearance entry
    /// with the BTN or Ch key; it is never reset there.
    /// </summary>
    private bool m_isLoaded;
    private string m_fileName;
    /// <summary>
    /// None doubles as "not determined yet", so the ConformanceLevel getter scans again on every
    /// call while no level has been found.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// When true, reading AcroForm on a document without a form dictionary creates an empty form
    /// instead of returning null.
    /// </summary>
    private bool m_modified;
    private PageTree m_pageTree;

    /// <summary>
    /// Goes through the private constructor with disposeSource true, so the file handle is released
    /// right after its bytes are copied into memory.
    /// </summary>
    public PdfFileDocument(string fileName) : this(OpenFile(fileName), true)
    {
        m_closeStream = true;
        m_fileName = fileName;
    }

    /// <summary>
    /// Goes through the public stream-and-password constructor, which stores the open password
    /// before Load so Decrypt can use it; Password is then set only after loading.
    /// </summary>
    public PdfFileDocument(string fileName, string password) : this(OpenFile(fileName), password)
    {
        m_closeStream = true;
        Password = password;
        m_fileName = fileName;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream and then copied again by TrimTrailingZeros, so the
    /// document does not keep the caller's array. No file name is stored, so SaveToFile never
    /// writes to disk for this instance.
    /// </summary>
    public PdfFileDocument(byte[] data) : this(CreateStream(data), true)
    {
        m_closeStream = true;
    }

    public PdfFileDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        Password = password;
        m_closeStream = true;
    }

    /// <summary>
    /// Shared by the path and byte-array constructors; the source stream is disposed only after
    /// TrimTrailingZeros has copied it.
    /// </summary>
    private PdfFileDocument(Stream stream, bool disposeSource)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }

        Stream trimmed = TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        Load(trimmed);
    }

    /// <summary>
    /// The caller's stream is copied and left open; m_closeStream refers to the internal copy, not
    /// to the stream passed in.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }

        Stream trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
        m_closeStream = true;
    }

    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        if (password == null)
        {
            throw new ArgumentNullException("");
        }

        // Must come before Load, because Decrypt reads m_openPassword while the document is being
        // loaded.
        m_openPassword = password;
        Stream trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
    }

    ~PdfFileDocument()
    {
        // Passes false, so render pages are not touched from the finalizer; only the owned stream
        // and the cached references are released.
        DisposeCore(false);
    }

    internal bool IsLoaded
    {
        get { return m_isLoaded; }
        set { m_isLoaded = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return m_pageNumber; }
    }

    /// <summary>
    /// The collection is created on first use. Setting the flag means every later WriteDocument
    /// call runs BuildPageEntries.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber pageNumber)
    {
        if (m_pageNumbers == null)
        {
            m_pageNumbers = new PdfPageNumberCollection();
        }

        m_hasPageNumbers = true;
        m_pageNumbers.Add(pageNumber);
    }

    internal string Password
    {
        get { return m_password; }
        set { m_password = value; }
    }

    /// <summary>
    /// The first access wraps the catalog's Names dictionary when there is one; otherwise it calls
    /// CreateAttachments, which changes the catalog even if nothing is ever attached.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (m_attachments == null)
            {
                PdfDictionary names = GetNamesDictionary();

                if (names != null)
                {
                    m_attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.ᜀ(m_attachments);
                }
                else
                {
                    CreateAttachments();
                }
            }

            return m_attachments;
        }
    }

    /// <summary>
    /// Only GrayScale and CMYK are kept. Any other value is stored and reported as RGB, so setting
    /// some other color space and reading it back gives RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (m_colorSpace == PdfColorSpace.GrayScale || m_colorSpace == PdfColorSpace.CMYK)
            {
                return m_colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            {
                m_colorSpace = value;
                return;
            }
            m_colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool Modified
    {
        get { return m_modified; }
        set { m_modified = value; }
    }

    /// <summary>
    /// The form is resolved once, in this order: the catalog form dictionary, then a new empty
    /// AcroForm entry when Modified is true, then a single scan of the pages for field annotations.
    /// A document with none of these returns null on every read, and the scan is not repeated.
    /// </summary>
    public override PdfForm AcroForm
    {
        get
        {
            if (m_form == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();

                if (formDictionary != null)
                {
                    m_form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.ᜀ(m_form);

                    // Unless PdfPageBase.rcr is set, every page of the form's owning document that
                    // is a PdfPageWidget gets rdx called once the form is built.
                    if (!PdfPageBase.rcr)
                    {
                        PdfFileDocument owner = m_form.CrossTable.ᜍ() as PdfFileDocument;
                        for (int i = 0; i < owner.Pages.Count; i++)
                        {
                            PdfPageWidget page = owner.Pages[i] as PdfPageWidget;
                            if (page != null)
                            {
                                page.rdx();
                            }
                        }
                    }
                }
                else if (Modified)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.ᜁ("AcroForm", (sprẽ)new sprᬄ((spr.IPdfWrapper)m_form));
                    Catalog.ᜀ(m_form);
                }

                if (m_form == null && !m_formFieldsLoaded)
                {
                    m_formFieldsLoaded = true;
                    LoadTerminalFields();
                }
            }

            return m_form;
        }
    }

    /// <summary>
    /// A temporary form turns each terminal annotation into a field. The real m_form is created
    /// only when the first annotation gives a non-null field, so documents without field
    /// annotations keep a null form.
    /// </summary>
    private void LoadTerminalFields()
    {
        PdfFormWidget collected = new PdfFormWidget(CrossTable);

        if (PdfPageBase.rcr)
        {
            return;
        }

        for (int i = 0; i < Pages.Count; i++)
        {
            if (Pages[i] is PdfPageWidget)
            {
                PdfPageWidget page = Pages[i] as PdfPageWidget;

                foreach (PdfDictionary annotation in page.TerminalAnnotation)
                {
                    // Annotations that give no field are skipped and are not added to
                    // TerminalFields.
                    PdfField field = collected.FieldsWidget.ᜀ(annotation);
                    if (field == null)
                    {
                        continue;
                    }

                    if (m_form == null)
                    {
                        m_form = new PdfFormWidget(CrossTable);
                        Catalog.ᜀ(m_form);
                    }

                    m_form.TerminalFields.Add(annotation);
                    m_form.FieldsWidget.ᜀ(field);
                }
            }
        }
    }

    /// <summary>
    /// If the catalog has Outlines, the resolved dictionary is wrapped and cached. Otherwise
    /// CreateBookmarks adds a new Outlines entry, so reading this property can change the catalog.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (m_bookmarks == null)
            {
                if (Catalog.ᜆ("Outlines"))
                {
                    PdfDictionary outlines = ObjectResolver.ᜂ(Catalog.ᜈ("Outlines")) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.ᜈ();
                }
                else
                {
                    m_bookmarks = CreateBookmarks();
                }
            }
            return m_bookmarks;
        }
    }

    /// <summary>
    /// Built on first call and reused afterward.
    /// </summary>
    internal PageTree GetPageTree()
    {
        if (m_pageTree == null)
        {
            m_pageTree = new PageTree(this);
        }
        return m_pageTree;
    }

    /// <summary>
    /// Output intents are checked first. If that array exists and gives anything other than
    /// Pdf_A1B, the result is returned at once. A Pdf_A1B found there is kept only if the XMP scan
    /// below also matches; otherwise the level is reset to None.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (m_conformanceLevel != PdfConformanceLevel.None)
            {
                return m_conformanceLevel;
            }

            PdfArray outputIntents = Catalog.ᜈ("") as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.ᜈ(); i++)
                {
                    PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }

                    // Each intent must carry this entry as a name object; the subtype is compared
                    // against the two levels in order, and the first match stops the loop.
                    sprỠ subtype = intent.ᜈ("") as sprỠ;
                    if (subtype.ᜅ() == "")
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    // The second level also needs a matching version entry in the document
                    // information dictionary.
                    if (subtype.ᜅ() == "" && DocumentInformation.Dictionary.ᜆ(""))
                    {
                        sprᮩ version = DocumentInformation.Dictionary.ᜈ("") as sprᮩ;
                        if (version.ᜆ() == "")
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }

                if (m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                {
                    return m_conformanceLevel;
                }
            }

            string partKey = "";
            string conformanceKey = "";
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;

            // Walks two levels below the xmpmeta element. The part and conformance values may be
            // attributes or child elements. The found flag carries the first match out of both
            // loops.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute part = child.Attributes[partKey];
                    XmlAttribute conformance = child.Attributes[conformanceKey];

                    if (part != null && conformance != null && part.Value == "" && conformance.Value == "")
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (child.InnerXml.Contains("")
                        && child[partKey] != null && child[partKey].InnerText == ""
                        && child[conformanceKey] != null && child[conformanceKey].InnerText == "")
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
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
                m_conformanceLevel = PdfConformanceLevel.None;
            }
            return m_conformanceLevel;
        }
        set
        {
            m_conformanceLevel = value;
        }
    }

    /// <summary>
    /// Read-only files are opened with OpenRead. Other files are opened with FileShare.Read first,
    /// and OpenRead is tried again if that open throws IOException. A missing file raises
    /// ArgumentException before anything is opened.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException("");
        }
        if (!File.Exists(fileName))
        {
            throw new ArgumentException("", "");
        }

        FileInfo info = new FileInfo(fileName);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }

        try
        {
            return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return info.OpenRead();
        }
    }

    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves into m_saveBuffer first, then writes into m_stream, which is writable because it is
    /// the in-memory copy. The two branches differ in the first value given to the writer (0 or the
    /// writer's own current value) and in whether the full Save path or only WriteDocument runs.
    /// Finally, when the document came from a path, the whole of m_stream is copied back to that
    /// file.
    /// </summary>
    public void SaveToFile()
    {
        Save(m_saveBuffer);

        if (!m_stream.CanWrite)
        {
            throw new PdfException("");
        }

        using (PdfWriter writer = new PdfWriter(m_stream))
        {
            if (!FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(0L);
                Save(m_stream);
            }
            else
            {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }

            // Documents loaded from bytes or streams have no file name, so they stop here with the
            // result held only in memory.
            if (string.IsNullOrEmpty(m_fileName))
            {
                return;
            }

            // FileMode.Open requires the file to still exist. The int cast limits this copy to
            // streams shorter than 2 GB.
            using (FileStream file = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
            {
                int length = (int)m_stream.Length;
                m_stream.Position = 0L;
                byte[] data = new byte[length];
                m_stream.Read(data, 0, length);
                file.Write(data, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists. Otherwise it adds an empty AcroForm entry pointing
    /// at the new form.
    /// </summary>
    public void EnsureForm()
    {
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ("AcroForm", (sprẽ)new sprᬄ((spr.IPdfWrapper)m_form));
            Catalog.ᜀ(m_form);
        }
    }

    #region internal methods

    internal override bool VerifySignature(string name)
    {
        return VerifySignatureCore(name, false);
    }

    internal bool VerifySignatureStrict(string name)
    {
        return VerifySignatureCore(name, true);
    }

    /// <summary>
    /// Finds the signature field by name, takes its V dictionary (direct or by reference) and reads
    /// the bytes its byte range covers. If the next signature field has a Filter value different
    /// from this name, that field's byte range is used instead. Any exception inside the check is
    /// rethrown as ArgumentException saying the signature is invalid, while a missing V dictionary
    /// returns false.
    /// </summary>
    internal bool VerifySignatureCore(string name, bool strict)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException("");
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        // A form that exists but has no fields counts as "no signature" and throws, instead of
        // returning false.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("There is no signature in this document!");
        }

        PdfSignatureFieldWidget field = FindSignatureField(form, name);
        if (field == null)
        {
            throw new ApplicationException(string.Format("The signature \"{0}\" hasn't been signed!", name));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        bool result;

        try
        {
            PdfDictionary signature;
            if (fieldDictionary.ᜈ("V") is sprᬄ)
            {
                signature = (fieldDictionary.ᜈ("V") as sprᬄ).ᜅ() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.ᜈ("V") as PdfDictionary;
            }

            if (signature == null)
            {
                result = false;
            }
            else
            {
                // Prefers the R entry and falls back to a second key when R is not an array.
                PdfArray byteRange = signature.ᜈ("R") as PdfArray;
                if (byteRange == null)
                {
                    byteRange = signature.ᜈ("") as PdfArray;
                }

                byte[] signedData = ReadByteRanges(byteRange);
                // For fields [A, B], verifying A returns B here. When A is the last field, A
                // itself is returned, and its Filter value equals the name whenever it was matched
                // by Filter, so its own range is kept.
                PdfSignatureFieldWidget next = FindNextSignatureField(form, name);
                PdfDictionary nextDictionary = next != null ? next.Dictionary : null;

                if (nextDictionary != null
                    && nextDictionary.ᜈ("Filter") != null
                    && (nextDictionary.ᜈ("Filter") as sprᮩ).ᜆ() != name)
                {
                    PdfArray nextRange = nextDictionary.ᜈ("R") as PdfArray;
                    if (nextRange == null)
                    {
                        nextRange = nextDictionary.ᜈ("") as PdfArray;
                    }

                    if (nextRange != null)
                    {
                        signedData = ReadByteRanges(nextRange);
                    }
                }

                // strict selects between VerifySignature (false) and VerifySignatureStrict (true).
                result = spr᭬.ᜀ(signature, strict).ᜀ(signedData);
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("The signature \"{0}\" is invalid!", name));
        }

        return result;
    }

    /// <summary>
    /// Non-signature fields are skipped. The first field whose signature name, or whose Filter
    /// string, equals the name is returned; null means none matched.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
    {
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;

            if (field.Signature != null && field.Signature.SignatureName == name)
            {
                return field;
            }

            if (fieldDictionary != null
                && fieldDictionary.ᜈ("Filter") != null
                && (fieldDictionary.ᜈ("Filter") as sprᮩ).ᜆ() == name)
            {
                return field;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true on the first signature field whose Filter array holds a dictionary with the
    /// Adobe.PPKLite filter. Otherwise the result depends only on whether the catalog's Perms
    /// dictionary has a Filter key. The foreach casts every array element to PdfDictionary.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("There are no signatures in this document!");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ("Filter"))
            {
                continue;
            }

            PdfArray references = ObjectResolver.ᜂ(fieldDictionary.ᜈ("Filter")) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ("Filter")
                    && (ObjectResolver.ᜂ(reference.ᜈ("Filter")) as sprᮩ).ᜆ() == "Adobe.PPKLite")
                {
                    return true;
                }
            }
        }

        PdfDictionary permissions = ObjectResolver.ᜂ(Catalog.ᜈ("Perms")) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ᜆ("Filter");
    }

    /// <summary>
    /// Removes from FieldsWidget each signature field whose Filter array refers to Adobe.PPKLite,
    /// then drops the Filter key from the catalog's Perms dictionary if present.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("There are no signatures in this document!");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ("Filter"))
            {
                continue;
            }

            PdfArray references = ObjectResolver.ᜂ(fieldDictionary.ᜈ("Filter")) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (!reference.ᜆ("Filter"))
                {
                    continue;
                }

                if ((ObjectResolver.ᜂ(reference.ᜈ("Filter")) as sprᮩ).ᜆ() == "Adobe.PPKLite")
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary permissions = ObjectResolver.ᜂ(Catalog.ᜈ("Perms")) as PdfDictionary;
        if (permissions != null && permissions.ᜆ("Filter"))
        {
            permissions.ᜇ("Filter");
        }
    }

    /// <summary>
    /// Matches by Filter string first, then by signature name. On a match it returns the following
    /// field (null if that one is not a signature field), or the matched field when it is last.
    /// With no match it returns whatever the final loop iteration left in field.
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

            PdfDictionary fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null
                && fieldDictionary.ᜈ("Filter") != null
                && (fieldDictionary.ᜈ("Filter") as sprᮩ).ᜆ() == name;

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

    #endregion

    /// <summary>
    /// Uses the same name matching as FindNextSignatureField. Returns null when the signature
    /// dictionary's V entry is of type sprἘ or no field matches. Any exception for one field moves
    /// on to the next match instead of failing.
    /// </summary>
    internal byte[] GetSignatureBytes(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException("");
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("There is no signature in this document!");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null
                && fieldDictionary.ᜈ("Filter") != null
                && (fieldDictionary.ᜈ("Filter") as sprᮩ).ᜆ() == name;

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
                if (fieldDictionary.ᜈ("V") is sprᬄ)
                {
                    signature = (fieldDictionary.ᜈ("V") as sprᬄ).ᜅ() as PdfDictionary;
                }
                else
                {
                    signature = fieldDictionary.ᜈ("V") as PdfDictionary;
                }

                sprẽ contents = signature.ᜈ("V");
                if (contents is sprἘ)
                {
                    return null;
                }
                return spr᭬.ᜀ(signature).ᜄ();
            }
            catch
            {
                continue;
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike the other lookups, this one matches only by the Filter string, not by signature name.
    /// The first match returns the V string's bytes, and any failure there becomes an
    /// ArgumentException saying the signature was not made by Adobe.PPKLite.
    /// </summary>
    internal byte[] GetSignatureContents(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException("");
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("There is no signature in this document!");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null
                || fieldDictionary.ᜈ("Filter") == null
                || (fieldDictionary.ᜈ("Filter") as sprᮩ).ᜆ() != name)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (fieldDictionary.ᜈ("V") is sprᬄ)
                {
                    signature = (fieldDictionary.ᜈ("V") as sprᬄ).ᜅ() as PdfDictionary;
                }
                else
                {
                    signature = fieldDictionary.ᜈ("V") as PdfDictionary;
                }

                return (signature.ᜈ("V") as sprᮩ).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format("The signature \"{0}\" isn't created by Adobe.PPKLite!", name));
            }
        }

        return null;
    }

    /// <summary>
    /// Reads (start, count) pairs. A trailing odd element is ignored because of the integer
    /// division. The first pass rejects negative values, any range past the stream end and a total
    /// longer than the stream before anything is allocated. For [0, 100, 300, 50] on a 400-byte
    /// stream, the result is 150 bytes: offsets 0–99 followed by 300–349.
    /// </summary>
    private byte[] ReadByteRanges(PdfArray ranges)
    {
        long streamLength = m_stream.Length;
        long total = 0;

        for (int i = 0; i < ranges.ᜈ() / 2; i++)
        {
            int start = (ranges.ᜂ(2 * i) as PdfNumber).ᜀ();
            int count = (ranges.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new PdfException("");
            }

            total += count;
            if (total > streamLength)
            {
                throw new PdfException("");
            }
        }

        byte[] data = new byte[total];
        int offset = 0;

        for (int i = 0; i < ranges.ᜈ() / 2; i++)
        {
            ReadAt(data, (ranges.ᜂ(2 * i) as PdfNumber).ᜀ(), offset,
                (ranges.ᜂ(2 * i + 1) as PdfNumber).ᜀ());
            offset += (ranges.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
        }

        return data;
    }

    /// <summary>
    /// Saves and restores the stream position, so reading byte ranges does not disturb code that
    /// depends on where m_stream is positioned.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long previous = m_stream.Position;
        m_stream.Seek(position, SeekOrigin.Begin);
        int read = m_stream.Read(buffer, offset, count);
        m_stream.Seek(previous, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and hands it to the catalog.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Overwrites the catalog's Outlines entry with a reference to a new, empty collection.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ("Outlines", (sprẽ)new sprᬄ((spr.IPdfWrapper)m_bookmarks));
        return m_bookmarks;
    }

    #region public methods

    /// <summary>
    /// Appends an incremental update only when four things hold: the security state matches how the
    /// file was loaded, an encrypted file's encryptor reports false from omb, incremental update is
    /// enabled, and the version in the file equals FileStructure.Version. For example, a 1.4 file
    /// whose version is set to 1.7 is rewritten in full.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            ᜨ();

            bool incremental = Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.omb())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version;

            if (incremental)
            {
                CopyOriginalData(writer);
                WriteDocument(writer);
            }
            else
            {
                // A full rewrite uses a fresh resolver built from the current one. The finally
                // block restores the previous resolver even when writing fails, so the document
                // stays usable afterward.
                ObjectResolver previousCrossTable = CrossTable;
                base.ᜀ(new ObjectResolver(previousCrossTable.ᜉ(), previousCrossTable.ᜇ()));
                CrossTable.ᜂ(this);

                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.ᜀ(previousCrossTable);
                }
            }
        }
    }

    /// <summary>
    /// An empty list never creates a form; otherwise the form is created before the first field is
    /// added.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            EnsureForm();
        }

        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
    {
        PdfPageBase clone = Pages.ᜀ(document, page, arrays);
        return clone;
    }

    /// <summary>
    /// Load normally fills this already through SyncInformationWithMetadata. The trailer lookup and
    /// the base default are used only when that did not happen.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (m_documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.ᜋ();
                PdfDictionary information = ObjectResolver.ᜂ(trailer.ᜈ("Info")) as PdfDictionary;

                if (information == null)
                {
                    m_documentInformation = base.DocumentInformation;
                }
                else
                {
                    m_documentInformation = new PdfDocumentInformation(information, Catalog);
                }
            }
            return m_documentInformation;
        }
    }

    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureForm();
        }
        return Form;
    }

    public override void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// The flag is set before any cleanup, so a second call, or the finalizer after an explicit
    /// dispose, does nothing. Render pages are disposed only when disposing is true. The stream is
    /// closed only when it is owned, but the cached references are always cleared.
    /// </summary>
    private void DisposeCore(bool disposing)
    {
        if (m_disposed)
        {
            return;
        }

        m_disposed = true;

        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                sprἲ renderPage = page.RenderPage;
                if (renderPage != null)
                {
                    renderPage.Dispose();
                }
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
    /// Clears the sections and runs the base close before disposing, so this instance cannot be
    /// used afterward.
    /// </summary>
    public override void Close(bool closeStream)
    {
        m_sections = null;
        base.Close(closeStream);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow. The clone shares the stream, cross table and cached collections,
    /// so disposing one closes the stream the other uses.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Makes sure the catalog has a PageLabels dictionary and gives it a new Nums array. Each loop
    /// step appends a pair to that array: the running page index, then the label object from
    /// m_pageNumbers at the same position, or a default PdfPageNumber when that slot is null. The
    /// index then grows by the length of the Nums array of the dictionary that the i-th kids
    /// element refers to.
    /// </summary>
    internal void BuildPageEntries()
    {
        PdfDictionary pageLabels = Catalog.ᜈ("PageLabels") as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.ᜀ("PageLabels", (sprẽ)pageLabels);
        }

        PdfArray numbers = new PdfArray();
        pageLabels.ᜀ("Nums", (sprẽ)numbers);
        sprẽ pagesEntry = Catalog.ᜈ("PageLabels");
        PdfDictionary pages = CrossTable.ᜄ(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.ᜈ("Nums") as PdfArray;
        int pageIndex = 0;

        for (int i = 0; i < kids.ᜈ(); i++)
        {
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }

            numbers.ᜃ((sprẽ)new PdfNumber(pageIndex));
            sprᬄ kidReference = kids.ᜂ(i) as sprᬄ;
            PdfDictionary kid = CrossTable.ᜄ((sprẽ)kidReference) as PdfDictionary;
            PdfArray kidPages = kid.ᜈ("Nums") as PdfArray;
            pageIndex += kidPages.ᜈ();
            numbers.ᜃ(((spr.IPdfWrapper)pageNumber).ᜀ());
        }
    }

    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }

    #endregion
    #region private methods

    /// <summary>
    /// Order matters here. The cross table must exist before Decrypt, and Decrypt hands its
    /// settings to the cross table before CreateCatalog reads the catalog.
    /// SyncInformationWithMetadata needs both the catalog and m_isEncrypted. DetectVersion reads
    /// the catalog's Version entry.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException("", "");
        }

        m_stream = stream;
        sprᾔ structure = new sprᾔ();
        base.ᜀ(structure);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver crossTable = new ObjectResolver(stream, this);

        // When the resolver's flag is false, the entries parsed from the cross-reference stream
        // are merged into it before it is installed.
        if (!crossTable.ᜌ().ᜍ)
        {
            XrefStreamParser parser = new XrefStreamParser(stream, crossTable.ᜌ());
            Dictionary<long, ai.ObjectEntry> entries = parser.ᜀ();
            crossTable.ᜌ().ᜀ(entries, crossTable);
        }

        base.ᜀ(crossTable);
        m_isEncrypted = Decrypt();
        base.ᜀ(CreateCatalog());
        SyncInformationWithMetadata();
        DetectVersion();
        DetectTaggedPdf();
    }

    /// <summary>
    /// Only a Marked entry in MarkInfo changes TaggedPdf; without one, the current setting is left
    /// as it is.
    /// </summary>
    private void DetectTaggedPdf()
    {
        PdfDictionary markInfo = CrossTable.ᜊ().ᜈ("MarkInfo") as PdfDictionary;
        if (markInfo != null && markInfo.ᜆ("Marked"))
        {
            PdfBoolean marked = markInfo.ᜈ("Marked") as PdfBoolean;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    /// <summary>
    /// LoadFile is true only while the version is read at load time.
    /// </summary>
    private void DetectVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to 1.5. Returns that default when the first line read does not start with "%", when
    /// the second read gives null, or when the result is not in the lookup table. The lookup is
    /// built once into the static VersionLookup.pkr. For example, "PDF-1.4" maps to index 4 and
    /// gives Version1_4. Only a load-time read of 1.2 turns incremental update off.
    /// </summary>
    private PdfVersion ReadVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(m_stream);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.ᜆ("Version"))
        {
            sprẽ entry = Catalog.ᜈ("Version");
            if (entry is sprᬄ)
            {
                entry = (entry as sprᬄ).ᜅ();
            }
            catalogVersion = "%PDF-" + (entry as sprỠ).ᜅ();
        }

        if (!header.StartsWith("%"))
        {
            return version;
        }

        header = reader.ᜂ();
        if (header == null)
        {
            return version;
        }

        // A catalog version that compares higher than the header read from the file replaces it.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }

        if (VersionLookup.pkr == null)
        {
            Dictionary<string, int> versions = new Dictionary<string, int>(8);
            versions.Add("PDF-1.0", 0);
            versions.Add("PDF-1.1", 1);
            versions.Add("PDF-1.2", 2);
            versions.Add("PDF-1.3", 3);
            versions.Add("PDF-1.4", 4);
            versions.Add("PDF-1.5", 5);
            versions.Add("PDF-1.6", 6);
            versions.Add("PDF-1.7", 7);
            VersionLookup.pkr = versions;
        }

        int index;
        if (!VersionLookup.pkr.TryGetValue(header, out index))
        {
            return version;
        }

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
                if (loading)
                {
                    FileStructure.IncrementalUpdate = false;
                }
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

    /// <summary>
    /// Builds the catalog from the dictionary the cross table returns, passes both objects to
    /// PdfObjects.ᜀ, and then sets IsLoaded through InspectDictionary.
    /// </summary>
    private DocumentCatalog CreateCatalog()
    {
        DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((sprẽ)CrossTable.ᜊ(), (sprẽ)catalog);
        InspectDictionary(catalog);
        return catalog;
    }

    /// <summary>
    /// The AP and Parent entries may be direct dictionaries or references, and both forms are
    /// resolved. The Parent check is skipped once IsLoaded is already true.
    /// </summary>
    private void InspectDictionary(PdfDictionary dictionary)
    {
        if (dictionary.ᜆ("AP"))
        {
            PdfDictionary appearance;
            if (dictionary.ᜈ("AP") is sprᬄ)
            {
                appearance = (dictionary.ᜈ("AP") as sprᬄ).ᜅ() as PdfDictionary;
            }
            else
            {
                appearance = dictionary.ᜈ("AP") as PdfDictionary;
            }

            if (appearance != null && (appearance.ᜆ("BTN") || appearance.ᜆ("Ch")))
            {
                IsLoaded = true;
            }
        }

        if (IsLoaded)
        {
            return;
        }

        if (!dictionary.ᜆ("Parent"))
        {
            return;
        }

        PdfDictionary parent;
        if (dictionary.ᜈ("Parent") is sprᬄ)
        {
            parent = (dictionary.ᜈ("Parent") as sprᬄ).ᜅ() as PdfDictionary;
        }
        else
        {
            parent = dictionary.ᜈ("Parent") as PdfDictionary;
        }

        if (parent != null && (parent.ᜆ("BTN") || parent.ᜆ("Ch")))
        {
            IsLoaded = true;
        }
    }

    /// <summary>
    /// A direct Info dictionary is wrapped in a new reference and passed to CrossTable.loa().ᜃ. For
    /// encrypted files with XMP metadata, each Info entry that already exists is overwritten by its
    /// XMP value when that value is non-empty and different; missing entries are not added.
    /// </summary>
    private void SyncInformationWithMetadata()
    {
        PdfDictionary information = null;
        sprẽ entry = CrossTable.ᜋ().ᜈ("Info");

        if (entry != null)
        {
            if (entry is sprᬄ)
            {
                information = ObjectResolver.ᜂ(entry) as PdfDictionary;
            }
            else
            {
                sprᬄ reference = new sprᬄ(entry);
                information = ObjectResolver.ᜂ((sprẽ)reference) as PdfDictionary;
                CrossTable.loa().ᜃ(information);
            }
        }

        if (information != null && m_isEncrypted && Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = Catalog.ᜊ();

            if (information.ᜆ("Keywords")
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (information.ᜈ("Keywords") as sprᮩ).ᜆ())
            {
                information.ᜀ("Keywords", (sprẽ)new sprᮩ(metadata.PDFSchema.ᜅ()));
            }

            if (information.ᜆ("Author")
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (information.ᜈ("Author") as sprᮩ).ᜆ())
            {
                information.ᜀ("Author", (sprẽ)new sprᮩ(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (information.ᜆ("Title")
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (information.ᜈ("Title") as sprᮩ).ᜆ())
            {
                information.ᜀ("Title", (sprẽ)new sprᮩ(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (information.ᜆ("CreationDate")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (information.ᜈ("CreationDate") as sprᮩ).ᜆ())
            {
                information.ᜀ("CreationDate", (sprẽ)new sprᮩ(metadata.BasicSchema.ᜌ()));
            }

            if (information.ᜆ("ModDate")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (information.ᜈ("ModDate") as sprᮩ).ᜆ())
            {
                DateTime modified = metadata.BasicSchema.ᜅ();
                // Dates are written with a literal D: prefix followed by the formatted digits.
                information.ᜀ("ModDate", (sprẽ)new sprᮩ(modified.ToString("\"D\":yyyyMMddhhmmss")));
            }

            if (information.ᜆ("MetadataDate")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (information.ᜈ("MetadataDate") as sprᮩ).ᜆ())
            {
                DateTime metadataDate = metadata.BasicSchema.ᜋ();
                information.ᜀ("MetadataDate", (sprẽ)new sprᮩ(metadataDate.ToString("\"D\":yyyyMMddhhmmss")));
            }
        }

        if (information != null)
        {
            m_documentInformation = new PdfDocumentInformation(information, Catalog);
            PdfObjects.ᜀ((sprẽ)information, ((spr.IPdfWrapper)m_documentInformation).ᜀ());
        }
    }

    /// <summary>
    /// Returns false without touching security when there is no encryption dictionary. An encrypted
    /// file must have a trailer ID, and only its first element is used to check the password. A
    /// wrong password throws before any security settings are installed.
    /// </summary>
    private bool Decrypt()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.ᜋ();
        PdfDictionary encryptDictionary = CrossTable.ᜇ();

        if (encryptDictionary == null)
        {
            return encrypted;
        }

        if (m_openPassword == null)
        {
            m_openPassword = string.Empty;
        }

        sprẽ id = trailer.ᜈ("ID");
        if (id == null)
        {
            throw new PdfDocumentException("");
        }

        PdfArray ids = id as PdfArray;
        sprᮩ firstId = ids.ᜂ(0) as sprᮩ;
        encrypted = true;
        EncryptionSettings settings = new EncryptionSettings();

        if (encryptDictionary.ᜆ("Encrypt"))
        {
            settings.ᜁ((encryptDictionary.ᜈ("Encrypt") as PdfBoolean).ᜃ());
        }

        settings.ᜁ(encryptDictionary);

        if (!settings.ᜀ(m_openPassword, firstId))
        {
            throw new PdfDocumentException("Please, Enter the Password to open this File.");
        }

        encryptDictionary.ᜃ(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = settings;
        base.ᜀ(security);
        CrossTable.ᜀ(settings);
        return encrypted;
    }

    /// <summary>
    /// When the AcroForm dictionary does not give a non-empty fields array and the catalog has the
    /// fallback key, the form dictionary is taken from that fallback entry instead.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        DocumentCatalog catalog = Catalog;
        PdfDictionary form = ObjectResolver.ᜂ(catalog.ᜈ("AcroForm")) as PdfDictionary;
        PdfArray fields = new PdfArray();

        if (form != null && form.ᜆ(""))
        {
            fields = form.ᜈ("") as PdfArray;
        }

        if (catalog.ᜆ("") && fields.ᜈ() == 0)
        {
            form = ObjectResolver.ᜂ(catalog.ᜈ("")) as PdfDictionary;
        }

        return form;
    }

    private PdfDictionary GetNamesDictionary()
    {
        DocumentCatalog catalog = Catalog;
        PdfDictionary names = ObjectResolver.ᜂ(catalog.ᜈ("Names")) as PdfDictionary;
        return names;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table is written so they are included in the
    /// output. The file structure is then replaced by one tied to this writer.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);

        if (m_hasPageNumbers)
        {
            BuildPageEntries();
        }

        CrossTable.ᜅ(writer);
        sprṫ structure = new sprṫ(writer);
        base.ᜀ(structure);
    }

    /// <summary>
    /// Copies the entire original in-memory file so the incremental update is appended after it.
    /// The int cast limits this to streams shorter than 2 GB.
    /// </summary>
    private void CopyOriginalData(PdfWriter writer)
    {
        long length = m_stream.Length;
        byte[] data = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(data, 0, (int)length);
        writer.ᜀ(data);
    }

    /// <summary>
    /// Reads the whole stream from position 0 and steps back past trailing zero bytes. For a
    /// 10-byte stream ending in three zero bytes, last becomes 6 and 7 bytes are copied. The
    /// returned stream is left positioned at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);

        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;

        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;

        return result;
    }

    #endregion
}
