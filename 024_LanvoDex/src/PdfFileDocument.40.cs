/*
 * Loads an existing PDF from a file path, byte array or stream, parses its cross-reference table,
 * security, catalog, document information and version, and then serves lazily built views such as
 * the form, bookmarks, attachments and conformance level. Every constructor passes the input
 * through TrimTrailingZeros and then Load, so the document reads from its own in-memory copy
 * rather than the caller's stream. Saving either appends an incremental update after the original
 * bytes or rewrites the whole document through a temporary cross table. The signature helpers find
 * signature fields by name and read the byte ranges they cover from that same copy. Dispose
 * releases rendered pages and the held stream.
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
/// Holds the parsed state of one loaded PDF; most public members build their value on first access
/// and cache it in the fields below.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set only by the stream-and-password constructor; InitializeSecurity replaces null with an
    /// empty string before checking it against the encryption dictionary.
    /// </summary>
    private string m_password;
    /// <summary>
    /// The trimmed in-memory copy the document was loaded from; signature byte ranges, version
    /// detection and saving all read from it, so it has to stay open and seekable for the
    /// document's lifetime.
    /// </summary>
    private Stream m_stream;
    private bool m_isEncrypted;
    private PdfFormWidget m_form;
    /// <summary>
    /// Makes the annotation scan in InteractiveForm a one-time step when the catalog has no form
    /// dictionary.
    /// </summary>
    private bool m_formFieldsLoaded;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// When true, Dispose closes m_stream; every public constructor sets it except the one taking a
    /// stream and a password.
    /// </summary>
    private bool m_closeStream;
    private bool m_disposed;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Receives a full Save at the start of SaveToFile, before the real write to m_stream.
    /// </summary>
    private MemoryStream m_saveStream = new MemoryStream();
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachments;
    private string m_sourcePath;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set once PageNumber is assigned; WriteDocument then rebuilds the page label entries from
    /// m_pageNumbers.
    /// </summary>
    private bool m_hasPageNumbers;
    private bool m_isInitialized;
    private string m_filePath;
    /// <summary>
    /// Cached result of ConformanceLevel; None means no level has been found yet, so detection runs
    /// again on each read until one is found or assigned.
    /// </summary>
    private PdfConformanceLevel m_conformance;
    /// <summary>
    /// When set and the catalog has no form dictionary, InteractiveForm creates and registers an
    /// empty form instead of scanning annotations.
    /// </summary>
    private bool m_formDirty;
    private PdfPageTree m_pageTree;

    internal bool IsInitialized
    {
        get { return m_isInitialized; }
        set { m_isInitialized = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return m_pageNumber; }
        set
        {
            // Each assignment appends one entry, so the n-th value assigned is later paired with
            // the n-th page tree kid by BuildPageReferences.
            if (m_pageNumbers == null)
                m_pageNumbers = new PdfPageNumberCollection();
            m_hasPageNumbers = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string SourcePath
    {
        get { return m_sourcePath; }
        set { m_sourcePath = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // On first access an existing attachment dictionary from the catalog is wrapped and
            // registered with the catalog; otherwise an empty collection is created and wired into
            // the catalog's names tree.
            if (m_attachments == null)
            {
                PdfDictionary attachmentDictionary = GetAttachmentDictionary();
                if (attachmentDictionary == null)
                {
                    // CreateAttachments stores the new collection in m_attachments itself, so the
                    // return below sees it.
                    CreateAttachments();
                }
                else
                {
                    m_attachments = new PdfAttachmentCollection(attachmentDictionary, CrossTable);
                    if (m_attachments != null)
                        Catalog.SetAttachments(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are kept; any other value reads back as RGB, and the
            // setter below stores RGB in its place.
            if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
                return m_colorSpace;
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                m_colorSpace = value;
            else
                m_colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool FormDirty
    {
        get { return m_formDirty; }
        set { m_formDirty = value; }
    }

    public override PdfForm InteractiveForm
    {
        get
        {
            int key = 4;
            // Resolution order: wrap the catalog's form dictionary when there is one; else, if
            // FormDirty, create an empty form and register it under a catalog entry; else scan the
            // page annotations once for fields.
            if (m_form == null)
            {
                PdfDictionary formDictionary = GetAcroFormDictionary();
                if (formDictionary != null)
                {
                    m_form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(m_form);
                    // After an existing form is wrapped, each page widget of the document found
                    // through the form's cross table reloads its fields; skipped when
                    // SkipFormFields is set.
                    if (!PdfPageBase.SkipFormFields)
                    {
                        PdfFileDocument document = m_form.CrossTable.GetDocument() as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            PdfPageWidget page = document.Pages[i] as PdfPageWidget;
                            if (page != null)
                                page.ReloadFields();
                        }
                    }
                }
                else if (FormDirty)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetValue(PdfNamedAction.DecryptString("", key), new PdfReference((IPdfWrapper)m_form));
                    Catalog.SetForm(m_form);
                }

                // Reached only when neither branch produced a form; m_formFieldsLoaded keeps this
                // fallback to a single run even when it finds no fields.
                if (m_form == null && !m_formFieldsLoaded)
                {
                    m_formFieldsLoaded = true;
                    CreateFormFromAnnotations();
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// Turns the terminal annotations of every page widget into fields. The local form only serves
    /// to call CreateField; m_form is created and registered with the catalog when the first
    /// annotation yields a field, so a document without such annotations keeps m_form null.
    /// </summary>
    private void CreateFormFromAnnotations()
    {
        PdfFormWidget form = new PdfFormWidget(CrossTable);
        if (PdfPageBase.SkipFormFields)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            if (page == null)
                continue;

            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                PdfField field = form.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;

                if (m_form == null)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetForm(m_form);
                }
                m_form.TerminalFields.Add(annotation);
                m_form.FieldsWidget.AddField(field);
            }
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            int key = 16;
            // On first access, wraps the outline dictionary that the catalog entry resolves to and
            // loads its bookmarks; without that entry, CreateBookmarkCollection adds an empty
            // collection to the catalog.
            if (m_bookmarks == null)
            {
                if (Catalog.ContainsKey(PdfNamedAction.DecryptString("", key)))
                {
                    PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.Get(PdfNamedAction.DecryptString("", key))) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.LoadBookmarks();
                }
                else
                {
                    m_bookmarks = CreateBookmarkCollection();
                }
            }
            return m_bookmarks;
        }
    }

    internal PdfPageTree GetPageTree()
    {
        // Built once on first request and reused.
        if (m_pageTree == null)
            m_pageTree = new PdfPageTree(this);
        return m_pageTree;
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            int key = 3;
            // A level already stored, whether found earlier or assigned through the setter, is
            // returned without inspecting the document.
            if (m_conformance != PdfConformanceLevel.None)
                return m_conformance;

            // First pass over the output intent dictionaries: one subtype value sets Pdf_A1B,
            // while another sets Pdf_X1A2001 only when the document information also holds a
            // matching string value.
            PdfArray outputIntents = Catalog.Get(PdfNamedAction.DecryptString("", key)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.GetCount(); i++)
                {
                    PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                    if (intent == null)
                        continue;

                    PdfName subtype = intent.Get(PdfNamedAction.DecryptString("", key)) as PdfName;
                    if (subtype.GetValue() == PdfNamedAction.DecryptString("", key))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.GetValue() == PdfNamedAction.DecryptString("", key)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.DecryptString("", key)))
                    {
                        PdfString value = DocumentInformation.Dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString;
                        if (value.GetValue() == PdfNamedAction.DecryptString("", key))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP metadata is consulted when there are no output intents or when they already
            // gave Pdf_A1B, so an intent-based Pdf_A1B can be kept, turned into Pdf_A1A, or reset
            // to None here.
            if (outputIntents == null | m_conformance == PdfConformanceLevel.Pdf_A1B)
            {
                string partKey = PdfNamedAction.DecryptString("", key);
                string conformanceKey = PdfNamedAction.DecryptString("", key);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;

                // Walks two levels below the xmpmeta element; each child is tested first by its
                // attributes, then by child elements holding the part and conformance values, and
                // the first match ends both loops.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        XmlAttribute part = child.Attributes[partKey];
                        XmlAttribute conformance = child.Attributes[conformanceKey];
                        if (part != null && conformance != null
                            && part.Value == PdfNamedAction.DecryptString("", key)
                            && conformance.Value == PdfNamedAction.DecryptString("", key))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }

                        // Children whose inner XML lacks the marker string skip the element-based
                        // checks.
                        if (!child.InnerXml.Contains(PdfNamedAction.DecryptString("", key)))
                            continue;

                        if (child[partKey] != null && child[partKey].InnerText == PdfNamedAction.DecryptString("", key)
                            && child[conformanceKey] != null && child[conformanceKey].InnerText == PdfNamedAction.DecryptString("", key))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }

                        if (child[partKey] != null && child[partKey].InnerText == PdfNamedAction.DecryptString("", key)
                            && child[conformanceKey] != null && child[conformanceKey].InnerText == PdfNamedAction.DecryptString("", key))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }

                // No child matched, so the result is None even if the output intents had set a
                // level.
                if (!found)
                    m_conformance = PdfConformanceLevel.None;
            }
            return m_conformance;
        }
        set
        {
            m_conformance = value;
        }
    }

    /// <summary>
    /// Opens the file and hands it to the private constructor, which copies it into memory and
    /// disposes the file stream at once; the path is kept so SaveToFile can write back to it.
    /// </summary>
    public PdfFileDocument(string filename)
        : this(OpenFileStream(filename), true)
    {
        m_closeStream = true;
        m_filePath = filename;
    }

    /// <summary>
    /// The password reaches InitializeSecurity through the stream-and-password constructor;
    /// SourcePath receives the same password value.
    /// </summary>
    public PdfFileDocument(string filename, string password)
        : this(OpenFileStream(filename), password)
    {
        m_closeStream = true;
        SourcePath = password;
        m_filePath = filename;
    }

    /// <summary>
    /// The bytes are wrapped in a MemoryStream that the private constructor copies, trims and then
    /// disposes.
    /// </summary>
    public PdfFileDocument(byte[] data)
        : this(CreateStream(data), true)
    {
        m_closeStream = true;
    }

    public PdfFileDocument(byte[] data, string password)
        : this(CreateStream(data), password)
    {
        SourcePath = password;
        m_closeStream = true;
    }

    /// <summary>
    /// The source is read whole and copied before any parsing, so disposing it when disposeSource
    /// is true does not affect the loaded document.
    /// </summary>
    private PdfFileDocument(Stream stream, bool disposeSource)
    {
        int key = 13;
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));

        Stream content = TrimTrailingZeros(stream);
        if (disposeSource)
            stream.Dispose();
        Load(content);
    }

    /// <summary>
    /// The caller's stream is copied and not kept or disposed; m_closeStream is set after Load, so
    /// it governs only the internal copy.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        int key = 5;
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));

        Stream content = TrimTrailingZeros(stream);
        Load(content);
        m_closeStream = true;
    }

    /// <summary>
    /// Both arguments are required here: a null password throws, whereas the other constructors
    /// leave m_password null and InitializeSecurity turns it into an empty string.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        int key = 2;
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));

        m_password = password;
        Stream content = TrimTrailingZeros(stream);
        Load(content);
    }

    /// <summary>
    /// The finalizer passes false so rendered pages are not touched; the stream is still closed
    /// when m_closeStream is set.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Throws for a null path or a missing file. Read-only files are opened with OpenRead; others
    /// are opened for reading with read sharing, falling back to OpenRead when that open throws an
    /// IOException.
    /// </summary>
    private static Stream OpenFileStream(string filename)
    {
        int key = 11;
        if (filename == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
        if (!File.Exists(filename))
            throw new ArgumentException(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));

        FileInfo info = new FileInfo(filename);
        bool isReadOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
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

    private static Stream CreateStream(byte[] data)
    {
        int key = 8;
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
        return new MemoryStream(data);
    }

    /// <summary>
    /// Writes a full copy into m_saveStream, then requires m_stream to be writable, throwing before
    /// anything is written to it. Incremental mode appends the update after the current end of
    /// m_stream; otherwise the whole document is saved again from position 0. When the document was
    /// opened from a path, the contents of m_stream are then copied over that file.
    /// </summary>
    public void SaveToFile()
    {
        int key = 3;
        Save((Stream)m_saveStream);
        if (!m_stream.CanWrite)
            throw new PdfException(PdfNamedAction.DecryptString("", key));

        using (PdfWriter writer = new PdfWriter(m_stream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                WriteDocument(writer);
            }
            else
            {
                writer.SetPosition(0L);
                Save(m_stream);
            }

            if (string.IsNullOrEmpty(m_filePath))
                return;

            using (FileStream file = new FileStream(m_filePath, FileMode.Open, FileAccess.Write))
            {
                // The whole stream goes through one buffer, and the int cast bounds its length at
                // int.MaxValue bytes.
                int length = (int)m_stream.Length;
                m_stream.Position = 0L;
                byte[] buffer = new byte[length];
                m_stream.Read(buffer, 0, length);
                file.Write(buffer, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Creates an empty form and records it in the catalog both as an entry referencing it and
    /// through SetForm; does nothing when a form already exists.
    /// </summary>
    public void EnsureFormWidget()
    {
        int key = 16;
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetValue(PdfNamedAction.DecryptString("", key), new PdfReference((IPdfWrapper)m_form));
            Catalog.SetForm(m_form);
        }
    }

    /// <summary>
    /// Both this and ValidatePassword delegate to CheckPassword and differ only in the validate
    /// flag passed to PdfSignatureVerifier.Create.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        return CheckPassword(signatureName, false);
    }

    internal bool ValidatePassword(string signatureName)
    {
        return CheckPassword(signatureName, true);
    }

    /// <summary>
    /// Verifies a named signature: finds its field, resolves the signature dictionary directly or
    /// through a reference, gathers the bytes its byte range covers from m_stream and passes them
    /// to a verifier. When the next signature field carries a different name and its own byte
    /// range, that range is verified instead, still against this field's signature dictionary. Any
    /// failure inside the try becomes an ArgumentException naming the signature.
    /// </summary>
    internal bool CheckPassword(string signatureName, bool validate)
    {
        int key = 10;
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.DecryptString("", key));

        PdfFormWidget form = (PdfFormWidget)Form;
        // A form that exists but holds no fields is rejected before any search.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.DecryptString("", key));

        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
            throw new ApplicationException(string.Format(PdfNamedAction.DecryptString("", key), signatureName));

        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signatureDictionary;
            if (fieldDictionary.Get(PdfNamedAction.DecryptString("", key)) is PdfReference)
                signatureDictionary = (fieldDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfReference).GetObject() as PdfDictionary;
            else
                signatureDictionary = fieldDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfDictionary;

            if (signatureDictionary == null)
                return false;

            PdfArray byteRange = signatureDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfArray;
            if (byteRange == null)
                byteRange = signatureDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfArray;

            byte[] signedBytes = GetSignedBytes(byteRange);
            // Example: with fields A named s1 and B named s2, asking for s1 gives B, whose name
            // differs, so B's range is verified; asking for s2 gives B itself, the names match,
            // and s2's own range is used.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
            PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;

            if (nextDictionary != null
                && nextDictionary.Get(PdfNamedAction.DecryptString("", key)) != null
                && (nextDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue() != signatureName)
            {
                PdfArray nextByteRange = nextDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfArray;
                if (nextByteRange == null)
                    nextByteRange = nextDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfArray;

                if (nextByteRange != null)
                    return PdfSignatureVerifier.Create(signatureDictionary, validate).Verify(GetSignedBytes(nextByteRange));
            }
            return PdfSignatureVerifier.Create(signatureDictionary, validate).Verify(signedBytes);
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", key), signatureName));
        }
    }

    /// <summary>
    /// Matches either the name on the field's Signature object or a string entry in the field
    /// dictionary; the first match in field order wins, and null means nothing matched.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        int key = 0;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;

            if (dictionary != null
                && dictionary.Get(PdfNamedAction.DecryptString("", key)) != null
                && (dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue() == signatureName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Returns true when any signature field's referenced dictionaries hold an entry with a given
    /// string value, else reports whether the catalog dictionary under a lookup entry contains a
    /// given entry; false when that catalog dictionary does not resolve.
    /// </summary>
    internal bool HasNamedSignature()
    {
        int key = 1;
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.DecryptString("", key));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.DecryptString("", key)))
                continue;

            PdfArray references = PdfCrossTable.Dereference(dictionary.Get(PdfNamedAction.DecryptString("", key))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.DecryptString("", key))
                    && (PdfCrossTable.Dereference(reference.Get(PdfNamedAction.DecryptString("", key))) as PdfString).GetValue() == PdfNamedAction.DecryptString("", key))
                    return true;
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.Get(PdfNamedAction.DecryptString("", key))) as PdfDictionary;
        if (permissions == null)
            return false;
        return permissions.ContainsKey(PdfNamedAction.DecryptString("", key));
    }

    /// <summary>
    /// Performs the same checks as HasNamedSignature, but removes each matching field from the form
    /// and deletes the entry from the catalog dictionary.
    /// </summary>
    internal void RemoveSignatureField()
    {
        int key = 18;
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.DecryptString("", key));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.DecryptString("", key)))
                continue;

            PdfArray references = PdfCrossTable.Dereference(dictionary.Get(PdfNamedAction.DecryptString("", key))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.DecryptString("", key))
                    && (PdfCrossTable.Dereference(reference.Get(PdfNamedAction.DecryptString("", key))) as PdfString).GetValue() == PdfNamedAction.DecryptString("", key))
                    form.FieldsWidget.Remove(field);
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.Get(PdfNamedAction.DecryptString("", key))) as PdfDictionary;
        if (permissions.ContainsKey(PdfNamedAction.DecryptString("", key)))
            permissions.Remove(PdfNamedAction.DecryptString("", key));
    }

    /// <summary>
    /// For the first signature field that matches signatureName, by dictionary string or Signature
    /// name, returns the item right after it cast to a signature field, which is null when that
    /// neighbour is not one; a match in the last position returns the match itself.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        int key = 12;
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.Get(PdfNamedAction.DecryptString("", key)) != null
                && (dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue() == signatureName;

            if (!matches)
            {
                if (field.Signature == null || field.Signature.SignatureName != signatureName)
                    continue;
            }

            if (i != form.FieldsWidget.Count - 1)
                return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            return field;
        }
        return field;
    }

    /// <summary>
    /// Returns the digest computed by the verifier for the named signature, or null when its
    /// contents entry is a PDF null or no field yields a result; exceptions inside the loop are
    /// swallowed and the search moves on to later fields.
    /// </summary>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        int key = 12;
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.DecryptString("", key));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.DecryptString("", key));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.Get(PdfNamedAction.DecryptString("", key)) != null
                && (dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue() == signatureName;

            if (!matches)
            {
                if (field.Signature == null || field.Signature.SignatureName != signatureName)
                    continue;
            }

            try
            {
                PdfDictionary signatureDictionary;
                if (dictionary.Get(PdfNamedAction.DecryptString("", key)) is PdfReference)
                    signatureDictionary = (dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfReference).GetObject() as PdfDictionary;
                else
                    signatureDictionary = dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfDictionary;

                IPdfPrimitive contents = signatureDictionary.Get(PdfNamedAction.DecryptString("", key));
                if (contents is PdfNull)
                    return null;
                return PdfSignatureVerifier.Create(signatureDictionary).GetDigest();
            }
            catch
            {
            }
        }
        return null;
    }

    /// <summary>
    /// Matches only on the field dictionary's string entry, never on the Signature object, and
    /// returns the raw bytes of a string from the signature dictionary; any failure while resolving
    /// it becomes an ArgumentException naming the signature.
    /// </summary>
    internal byte[] GetSignatureDigest(string signatureName)
    {
        int key = 9;
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.DecryptString("", key));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.DecryptString("", key));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null
                || dictionary.Get(PdfNamedAction.DecryptString("", key)) == null
                || (dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue() != signatureName)
                continue;

            try
            {
                PdfDictionary signatureDictionary;
                if (dictionary.Get(PdfNamedAction.DecryptString("", key)) is PdfReference)
                    signatureDictionary = (dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfReference).GetObject() as PdfDictionary;
                else
                    signatureDictionary = dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfDictionary;

                return (signatureDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", key), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// The byte range is read as pairs of start and length. The first pass checks every pair and
    /// sums the lengths, rejecting negative values, a start past the end of m_stream, or a total
    /// longer than the stream; the second pass copies the ranges back to back. For example, [0 100
    /// 300 50] on a 400-byte stream yields 150 bytes, 0 to 99 then 300 to 349. An odd trailing item
    /// is dropped by the integer division.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        long streamLength = m_stream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
            int rangeLength = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            if (start < 0 || rangeLength < 0 || start > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
            length += rangeLength;
            if (length > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }

        byte[] data = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            ReadBytes(data, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), offset, count);
            offset += count;
        }
        return data;
    }

    /// <summary>
    /// Restores the stream position afterwards so other readers of m_stream keep their place, and
    /// returns the number of bytes read.
    /// </summary>
    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        long savedPosition = m_stream.Position;
        m_stream.Seek((long)position, SeekOrigin.Begin);
        int read = m_stream.Read(buffer, offset, count);
        m_stream.Seek(savedPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and registers it as the embedded files of
    /// the catalog's names tree, which CreateNames prepares first.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Replaces any cached bookmarks with an empty collection and points a catalog entry at it by
    /// reference.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarkCollection()
    {
        int key = 3;
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetValue(PdfNamedAction.DecryptString("", key), new PdfReference((IPdfWrapper)m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        PdfCrossTable crossTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PreSave();
            // Incremental save needs the encryption state to match how the file was loaded, an
            // unchanged encryptor for an encrypted file, incremental update enabled, and a
            // detected version equal to FileStructure.Version; false is passed so detection cannot
            // switch incremental update off here.
            bool incremental = Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && DetectVersion(false) == FileStructure.Version;

            if (incremental)
            {
                // The original bytes are copied first so the new objects and cross table are
                // appended after them.
                CopyOriginalData(writer);
                WriteDocument(writer);
            }
            else
            {
                // Full rewrite: a fresh cross table with the same merging flag and encryption
                // dictionary writes the document, and the original cross table is restored in
                // finally even when writing throws.
                crossTable = CrossTable;
                SetCrossTable(new PdfCrossTable(crossTable.GetIsMerging(), crossTable.GetEncryptorDictionary()));
                CrossTable.SetDocument((PdfDocumentBase)this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    SetCrossTable(crossTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // An empty form is created first only when there are fields to add and no form yet; fields
        // are then added against the given page in list order.
        if (fields.Count > 0 && Form == null)
            EnsureFormWidget();

        for (int i = 0, count = fields.Count; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.AddField(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
    {
        return Pages.ImportPage(document, page, destinations);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            int key = 0;
            // Cached after first access; SyncXmpMetadata may already have filled it during Load,
            // and otherwise the trailer's info dictionary is used when it resolves, else the base
            // class's information.
            if (m_documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary info = PdfCrossTable.Dereference(trailer.Get(PdfNamedAction.DecryptString("", key))) as PdfDictionary;
                if (info == null)
                    m_documentInformation = base.DocumentInformation;
                else
                    m_documentInformation = new PdfDocumentInformation(info, Catalog);
            }
            return m_documentInformation;
        }
    }

    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        // Makes sure a form exists so the returned Form is not null.
        if (form == null)
            EnsureFormWidget();
        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    private void Dispose(bool disposing)
    {
        // Runs once; m_disposed ends later calls from Close, the finalizer or repeated Dispose.
        if (m_disposed)
            return;
        m_disposed = true;

        // Rendered pages are released only on the explicit Dispose path, not from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfRenderedPage renderedPage = page.RenderPage;
                if (renderedPage != null)
                    renderedPage.Dispose();
            }
        }

        if (m_closeStream && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }

        // The references are cleared whether or not the stream was closed, so the document no
        // longer holds the stream, form, pages or bookmarks.
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    public override void Close(bool dispose)
    {
        // Clears the sections, lets the base class close, then disposes this document.
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone shares every field with the original, including m_stream and the cached
        // form, so disposing either copy closes the stream the other reads from when m_closeStream
        // is set.
        return MemberwiseClone();
    }

    /// <summary>
    /// Rewrites the catalog's page label dictionary, creating it when absent, with a fresh numbers
    /// array of alternating start index and label entries, one pair per kid of the root pages node.
    /// Each start index is the running total of the item counts of earlier kids' arrays, e.g. kids
    /// holding 3 and 2 items give starts 0 and 3. A null entry in m_pageNumbers gets a default
    /// PdfPageNumber.
    /// </summary>
    internal void BuildPageReferences()
    {
        int key = 4;
        PdfDictionary pageLabels = Catalog.Get(PdfNamedAction.DecryptString("", key)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty(PdfNamedAction.DecryptString("", key), (IPdfPrimitive)pageLabels);
        }

        PdfArray numbers = new PdfArray();
        pageLabels.SetProperty(PdfNamedAction.DecryptString("", key), (IPdfPrimitive)numbers);
        IPdfPrimitive pagesReference = Catalog.Get(PdfNamedAction.DecryptString("", key));
        PdfDictionary pagesDictionary = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pagesDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfArray;

        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();

            numbers.Add((IPdfPrimitive)new PdfNumber(pageIndex));
            PdfReference kidReference = kids.GetItem(i) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject((IPdfPrimitive)kidReference) as PdfDictionary;
            PdfArray kidPages = kid.Get(PdfNamedAction.DecryptString("", key)) as PdfArray;
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfWrapper)pageNumber).GetElement());
        }
    }

    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }

    /// <summary>
    /// Order matters: the cross table is set before security is read, security installs the
    /// encryptor on the cross table before the catalog is loaded, and the catalog exists before XMP
    /// sync and version detection, which both read it.
    /// </summary>
    private void Load(Stream stream)
    {
        int key = 1;
        // A reader cache left from an earlier document is cleared and dropped before parsing.
        if (PdfReaderCache.Cache != null)
        {
            PdfReaderCache.Cache.Clear();
            PdfReaderCache.Cache = null;
        }

        // The MemoryStream produced by TrimTrailingZeros is both readable and seekable.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));

        m_stream = stream;
        PdfTrailer trailer = new PdfTrailer();
        SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream, (PdfDocumentBase)this);

        // When the object table read from the stream is not valid, PdfXrefLoader recovers entries
        // by reading the stream and the table is rebuilt from them.
        if (!crossTable.GetObjectTable().IsValid)
        {
            PdfXrefLoader loader = new PdfXrefLoader(stream, crossTable.GetObjectTable());
            Dictionary<long, PdfObjectTable.PdfObjectEntry> entries = loader.Load();
            crossTable.GetObjectTable().Rebuild(entries, crossTable);
        }

        SetCrossTable(crossTable);
        m_isEncrypted = InitializeSecurity();
        SetCatalog(LoadCatalog());
        SyncXmpMetadata();
        ReadVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Copies a boolean flag from the catalog's mark information dictionary into
    /// FileStructure.TaggedPdf; the flag stays unchanged when the dictionary or entry is absent.
    /// </summary>
    private void ReadMarkInfo()
    {
        int key = 18;
        PdfDictionary markInfo = CrossTable.GetDocumentCatalog().Get(PdfNamedAction.DecryptString("", key)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.DecryptString("", key)))
        {
            PdfBoolean marked = markInfo.Get(PdfNamedAction.DecryptString("", key)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void ReadVersion()
    {
        // LoadFile is raised only around detection, and true is passed so a version 1.2 result can
        // switch incremental update off.
        FileStructure.LoadFile = true;
        FileStructure.Version = DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the first line of m_stream and, when it starts with the expected marker, takes the
    /// next line as the version string; the catalog's version replaces it when that line sorts
    /// before it under string.Compare. The result defaults to Version1_5 when the marker check
    /// fails, no second line exists, or the string matches none of the listed values.
    /// </summary>
    private PdfVersion DetectVersion(bool updateIncremental)
    {
        int key = 17;
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(m_stream);
        reader.SetPosition(0L);
        string header = reader.ReadLine();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.DecryptString("", key)))
        {
            IPdfPrimitive value = Catalog.Get(PdfNamedAction.DecryptString("", key));
            if (value is PdfReference)
                value = (value as PdfReference).GetObject();
            catalogVersion = string.Concat(PdfNamedAction.DecryptString("", key), (value as PdfName).GetValue());
        }

        if (!header.StartsWith(PdfNamedAction.DecryptString("", key)))
            return version;

        header = reader.ReadLine();
        if (header == null)
            return version;

        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;

        if (header == null)
            return version;

        if (header == PdfNamedAction.DecryptString("", key))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.DecryptString("", key))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.DecryptString("", key))
        {
            version = PdfVersion.Version1_2;
            if (updateIncremental)
                FileStructure.IncrementalUpdate = false;
        }
        else if (header == PdfNamedAction.DecryptString("", key))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.DecryptString("", key))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.DecryptString("", key))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.DecryptString("", key))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.DecryptString("", key))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private PdfCatalog LoadCatalog()
    {
        // Wraps the cross table's catalog dictionary in a PdfCatalog and puts the wrapper in place
        // of the original through PdfObjects.ReplaceObject before inspecting it.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.ReplaceObject((IPdfPrimitive)CrossTable.GetDocumentCatalog(), (IPdfPrimitive)catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
            InspectCatalog(catalogDictionary);
        return catalog;
    }

    /// <summary>
    /// Sets IsInitialized when either of two catalog entries resolves, directly or through a
    /// reference, to a dictionary holding one of two keys; the second entry is checked only if the
    /// first did not set the flag, and the flag is never cleared here.
    /// </summary>
    private void InspectCatalog(PdfDictionary catalog)
    {
        int key = 16;
        if (catalog.ContainsKey(PdfNamedAction.DecryptString("", key)))
        {
            PdfDictionary dictionary = null;
            if (catalog.Get(PdfNamedAction.DecryptString("", key)) is PdfReference)
                dictionary = (catalog.Get(PdfNamedAction.DecryptString("", key)) as PdfReference).GetObject() as PdfDictionary;
            else if (catalog.Get(PdfNamedAction.DecryptString("", key)) is PdfDictionary)
                dictionary = catalog.Get(PdfNamedAction.DecryptString("", key)) as PdfDictionary;

            if (dictionary != null
                && (dictionary.ContainsKey(PdfNamedAction.DecryptString("", key)) || dictionary.ContainsKey(PdfNamedAction.DecryptString("", key))))
                IsInitialized = true;
        }

        if (IsInitialized)
            return;

        if (catalog.ContainsKey(PdfNamedAction.DecryptString("", key)))
        {
            PdfDictionary dictionary = null;
            if (catalog.Get(PdfNamedAction.DecryptString("", key)) is PdfReference)
                dictionary = (catalog.Get(PdfNamedAction.DecryptString("", key)) as PdfReference).GetObject() as PdfDictionary;
            else if (catalog.Get(PdfNamedAction.DecryptString("", key)) is PdfDictionary)
                dictionary = catalog.Get(PdfNamedAction.DecryptString("", key)) as PdfDictionary;

            if (dictionary != null
                && (dictionary.ContainsKey(PdfNamedAction.DecryptString("", key)) || dictionary.ContainsKey(PdfNamedAction.DecryptString("", key))))
                IsInitialized = true;
        }
    }

    private void SyncXmpMetadata()
    {
        int key = 5;
        PdfDictionary info = null;
        // A direct info dictionary in the trailer is wrapped in a new reference and added to the
        // cross table's objects; a reference is simply resolved.
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().Get(PdfNamedAction.DecryptString("", key));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                info = PdfCrossTable.Dereference((IPdfPrimitive)reference) as PdfDictionary;
                CrossTable.GetObjects().Add(info);
            }
        }

        // Only for encrypted documents with catalog XMP metadata: each existing info entry that
        // differs from a non-empty XMP value is overwritten with that value, the producer, first
        // title, author, creator tool, create date and modify date in turn.
        if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey(PdfNamedAction.DecryptString("", key)) && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue())
                info.SetProperty(PdfNamedAction.DecryptString("", key), (IPdfPrimitive)new PdfString(metadata.PDFSchema.GetProducer()));

            if (info.ContainsKey(PdfNamedAction.DecryptString("", key))
                && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue())
                info.SetProperty(PdfNamedAction.DecryptString("", key), (IPdfPrimitive)new PdfString(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));

            if (info.ContainsKey(PdfNamedAction.DecryptString("", key)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetAuthor().GetValue() != string.Empty
                && metadata.DublinCoreSchema.GetAuthor().GetValue() != (info.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue())
                info.SetProperty(PdfNamedAction.DecryptString("", key), (IPdfPrimitive)new PdfString(metadata.DublinCoreSchema.GetAuthor().GetValue()));

            if (info.ContainsKey(PdfNamedAction.DecryptString("", key)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue())
                info.SetProperty(PdfNamedAction.DecryptString("", key), (IPdfPrimitive)new PdfString(metadata.BasicSchema.GetCreatorTool()));

            if (info.ContainsKey(PdfNamedAction.DecryptString("", key)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue())
            {
                // The date is written with a fixed format string; DateTime's default ToString is
                // used only in the comparison above.
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info.SetProperty(PdfNamedAction.DecryptString("", key), (IPdfPrimitive)new PdfString(createDate.ToString(PdfNamedAction.DecryptString("", key))));
            }

            if (info.ContainsKey(PdfNamedAction.DecryptString("", key)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.Get(PdfNamedAction.DecryptString("", key)) as PdfString).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetProperty(PdfNamedAction.DecryptString("", key), (IPdfPrimitive)new PdfString(modifyDate.ToString(PdfNamedAction.DecryptString("", key))));
            }
        }

        // Whenever an info dictionary was found it becomes m_documentInformation and is swapped in
        // PdfObjects for the wrapper's element, which is why the DocumentInformation getter then
        // skips the trailer.
        if (info != null)
        {
            m_documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReplaceObject((IPdfPrimitive)info, ((IPdfWrapper)m_documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Returns false at once when the cross table has no encryption dictionary. Otherwise the
    /// trailer must carry an ID array whose first string is checked together with the password,
    /// empty when none was given; a missing ID or a rejected password throws PdfDocumentException.
    /// On success the encryption dictionary is marked as not itself encrypted and the handler is
    /// installed in the document's security and on the cross table.
    /// </summary>
    private bool InitializeSecurity()
    {
        int key = 1;
        bool isEncrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptorDictionary();
        if (encryptDictionary == null)
            return isEncrypted;

        if (m_password == null)
            m_password = string.Empty;

        IPdfPrimitive idEntry = trailer.Get(PdfNamedAction.DecryptString("", key));
        if (idEntry == null)
            throw new PdfDocumentException(PdfNamedAction.DecryptString("", key));

        PdfArray ids = idEntry as PdfArray;
        PdfString documentId = ids.GetItem(0) as PdfString;
        isEncrypted = true;
        PdfSecurityHandler handler = new PdfSecurityHandler();

        // An optional boolean is passed to SetEncryptMetadata before the handler reads the rest of
        // the dictionary.
        if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfNamedAction.DecryptString("", key)))
            handler.SetEncryptMetadata((encryptDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfBoolean).GetValue());

        handler.ReadFromDictionary(encryptDictionary);
        if (!handler.CheckPassword(m_password, documentId))
            throw new PdfDocumentException(PdfNamedAction.DecryptString("", key));

        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = handler;
        SetSecurity(security);
        CrossTable.SetEncryptor(handler);
        return isEncrypted;
    }

    /// <summary>
    /// Resolves the form dictionary from a catalog entry; when it has no fields array, so the count
    /// stays at the empty array's zero, and the catalog contains the checked entry, the dictionary
    /// is resolved again from the catalog.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        int key = 15;
        PdfCatalog catalog = Catalog;
        PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.DecryptString("", key))) as PdfDictionary;
        PdfArray fields = new PdfArray();

        if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.DecryptString("", key)))
            fields = formDictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfArray;

        if (catalog.ContainsKey(PdfNamedAction.DecryptString("", key)) && fields.GetCount() == 0)
            formDictionary = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.DecryptString("", key))) as PdfDictionary;

        return formDictionary;
    }

    private PdfDictionary GetAttachmentDictionary()
    {
        int key = 11;
        PdfCatalog catalog = Catalog;
        // Null when the resolved catalog entry is not a dictionary.
        PdfDictionary attachmentDictionary = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.DecryptString("", key))) as PdfDictionary;
        return attachmentDictionary;
    }

    /// <summary>
    /// Binds the writer to this document, rebuilds the page labels when PageNumber was ever
    /// assigned, saves the cross table, then installs a new PdfIncrementalSaver over the same
    /// writer.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument((PdfDocumentBase)this);
        if (m_hasPageNumbers)
            BuildPageReferences();

        CrossTable.Save(writer);
        PdfIncrementalSaver saver = new PdfIncrementalSaver(writer);
        SetIncrementalSaver(saver);
    }

    private void CopyOriginalData(PdfWriter writer)
    {
        // Copies all of m_stream from position 0 into the writer so the incremental update lands
        // after the original bytes.
        long length = m_stream.Length;
        byte[] data = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole source from position 0 and returns a new MemoryStream holding the bytes up
    /// to and including the last non-zero byte; a 10-byte input ending in three zero bytes yields 7
    /// bytes. The returned stream's position is left at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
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
