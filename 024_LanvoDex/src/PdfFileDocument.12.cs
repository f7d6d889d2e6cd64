/*
 * Loads an existing PDF from a file path, byte array or stream and exposes views over it that are
 * built on first use: form fields, bookmarks, attachments, page labels and a conformance level
 * read from output intents or XMP metadata. Every constructor copies the input into a memory
 * stream with its trailing zero bytes removed and hands that copy to LoadDocument. LoadDocument
 * installs the cross table, queries Security with the stored password, builds the catalog, and
 * then reads the file version and tagged state, in that order. Saving either appends an
 * incremental update after the original bytes or rewrites the whole document through a fresh cross
 * table. The signature helpers find signature fields by name and check a signature against the
 * bytes its byte range covers.
 */
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

/// <summary>
/// Keeps the trimmed copy of the source bytes in fileStream for the object's whole life, because
/// signature checks and incremental saves read the original bytes back from it.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Maps each of eight ASCII version strings to an index from 0 to 7. ReadVersion looks the
    /// header string up here and switches on the index, so a string that is not in the table leaves
    /// the default version.
    /// </summary>
    private static readonly Dictionary<string, int> versionIndices = new Dictionary<string, int>(8)
    {
        { Encoding.ASCII.GetString(new byte[]
        {
          49,
          46,
          48
        }), 0 },
        { Encoding.ASCII.GetString(new byte[]
        {
          49,
          46,
          49
        }), 1 },
        { Encoding.ASCII.GetString(new byte[]
        {
          49,
          46,
          50
        }), 2 },
        { Encoding.ASCII.GetString(new byte[]
        {
          49,
          46,
          51
        }), 3 },
        { Encoding.ASCII.GetString(new byte[]
        {
          49,
          46,
          52
        }), 4 },
        { Encoding.ASCII.GetString(new byte[]
        {
          49,
          46,
          53
        }), 5 },
        { Encoding.ASCII.GetString(new byte[]
        {
          49,
          46,
          54
        }), 6 },
        { Encoding.ASCII.GetString(new byte[]
        {
          49,
          46,
          55
        }), 7 }
    };

    /// <summary>
    /// Passed by reference to Security during LoadDocument, so it must be assigned before
    /// LoadDocument runs, and the call may replace it.
    /// </summary>
    private string password;
    /// <summary>
    /// Trimmed in-memory copy of the source. ReadAt, ReadVersion, WriteOriginalBytes and Save2 all
    /// read from it.
    /// </summary>
    private Stream fileStream;
    private bool isEncrypted;
    private PdfFormWidget formWidget;
    /// <summary>
    /// Guards CollectPageFields so the page scan runs at most once, even when the scan finds no
    /// fields and Form keeps returning null.
    /// </summary>
    private bool pageFieldsCollected;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Set by every public constructor except the stream-and-password one; Dispose closes
    /// fileStream only when this is true.
    /// </summary>
    private bool isNewDocument;
    private bool isDisposed;
    /// <summary>
    /// Output target of a full (non-incremental) rewrite in Save2.
    /// </summary>
    private MemoryStream memoryStream = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string title;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Once set, WriteDocument rebuilds the page-label dictionary from pageNumbers on every later
    /// save.
    /// </summary>
    private bool pageNumbersModified;
    private bool isDirty;
    private string filePath;
    /// <summary>
    /// None doubles as "not yet computed": the getter recomputes until it finds a level or a caller
    /// assigns one.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Set only after an incremental save has copied the original bytes and appended the update.
    /// </summary>
    private bool isSaved;
    private bool isLinearized;
    private XmpMetadataHolder xmpMetadata;

    internal bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        // Each assignment appends another label to pageNumbers rather than replacing one;
        // BuildPageNumbers later pairs them with the page-tree kids by index.
        set
        {
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();
            pageNumbersModified = true;
            pageNumbers.Add(value);
        }
    }

    internal string Title
    {
        get { return title; }
        set { title = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built once. Without a names dictionary in the catalog, CreateAttachments makes an
            // empty collection and registers it. Otherwise the existing dictionary is wrapped and
            // registered with the catalog.
            if (attachments == null)
            {
                ContentWriter names = GetAttachmentNames();
                if (names == null)
                {
                    CreateAttachments();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    if (attachments != null)
                        Catalog.ᜀ(attachments);
                }
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are kept; the getter and setter both fall back to RGB
            // for any other value.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
                return colorSpace;
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                colorSpace = value;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool IsLinearized
    {
        get { return isLinearized; }
        set { isLinearized = value; }
    }

    public override PdfForm Form
    {
        get
        {
            // The steps run in order: return the cached widget; else wrap the catalog's form
            // dictionary; else, for a linearized file, create an empty form and store it in the
            // catalog. Only when all of these leave no form are the page annotations scanned, and
            // that scan happens once.
            int key = 1;
            if (formWidget != null)
                return formWidget;
            ContentWriter formDictionary = GetCatalogDictionary();
            if (formDictionary != null)
            {
                formWidget = new PdfFormWidget(formDictionary, CrossTable);
                if (formWidget != null)
                    Catalog.ᜀ(formWidget);
            }
            else if (IsLinearized)
            {
                formWidget = new PdfFormWidget(CrossTable);
                Catalog.ᜁ(PdfNamedAction.b("", key), new PdfArray(formWidget));
                Catalog.ᜀ(formWidget);
            }
            if (formWidget == null && !pageFieldsCollected)
            {
                pageFieldsCollected = true;
                CollectPageFields();
            }
            // The interactive flag is copied from a boolean entry of the form dictionary; when the
            // entry is missing or is not a PdfBoolean, false is set.
            if (formDictionary != null && formWidget != null)
            {
                if (formDictionary.ᜆ(PdfNamedAction.b("", key)) && formDictionary.ᜈ(PdfNamedAction.b("", key)) is PdfBoolean)
                    formWidget.ᜄ((formDictionary.ᜈ(PdfNamedAction.b("", key)) as PdfBoolean).ᜃ());
                else
                    formWidget.ᜄ(false);
            }
            return formWidget;
        }
    }

    /// <summary>
    /// Uses a throwaway pageForm only to turn each terminal annotation of a PdfPageWidget into a
    /// field. The real formWidget is created and registered on the first annotation that yields a
    /// field, so a document without field annotations keeps a null form. No pages are scanned while
    /// the static flag PdfPageBase.egf is set.
    /// </summary>
    private void CollectPageFields()
    {
        PdfFormWidget pageForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.egf)
            return;
        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (ContentWriter annotation in page.TerminalAnnotation)
            {
                field = pageForm.FieldsWidget.ᜀ(annotation);
                if (field == null)
                    continue;
                if (formWidget == null)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.ᜀ(formWidget);
                }
                formWidget.TerminalFields.Add(annotation);
                formWidget.FieldsWidget.ᜀ(field);
            }
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            int key = 15;
            // An existing outline entry in the catalog is wrapped and initialised through ᜈ() the
            // first time only. After that the cached collection is returned. Without the entry,
            // CreateBookmarks adds a new collection to the catalog.
            if (Catalog.ᜆ(PdfNamedAction.b("", key)) && bookmarks == null)
            {
                ContentWriter outlines = biy.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", key))) as ContentWriter;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.ᜈ();
                return bookmarks;
            }
            if (bookmarks == null)
                bookmarks = CreateBookmarks();
            return bookmarks;
        }
    }

    internal XmpMetadataHolder XmpMetadata
    {
        get
        {
            if (xmpMetadata == null)
                xmpMetadata = new XmpMetadataHolder(this);
            return xmpMetadata;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            int key = 13;
            // A level that a caller assigned, or that an earlier call found, is returned without
            // reading the catalog or metadata again.
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;
            IWritable outputIntents = Catalog.ᜈ(PdfNamedAction.b("", key));
            // The output-intents value and each of its items may come wrapped in a PdfArray; ᜅ()
            // unwraps them before the dictionary casts.
            if (outputIntents is PdfArray)
                outputIntents = (outputIntents as PdfArray).ᜅ();
            PdfObjectArray intents = outputIntents as PdfObjectArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.ᜊ(); i++)
                {
                    ContentWriter intent = intents.ᜂ(i) as ContentWriter;
                    if (intent == null && intents.ᜂ(i) is PdfArray)
                        intent = (intents.ᜂ(i) as PdfArray).ᜅ() as ContentWriter;
                    if (intent == null)
                        continue;
                    NameObject subtype = intent.ᜈ(PdfNamedAction.b("", key)) as NameObject;
                    if (subtype.ᜅ() == PdfNamedAction.b("", key))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.ᜅ() == PdfNamedAction.b("", key) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", key)))
                    {
                        PdfString value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", key)) as PdfString;
                        if (value.ᜆ() == PdfNamedAction.b("", key))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The XMP packet is searched when there is no intents array, and also when the intents
            // gave Pdf_A1B. If the search finds nothing, the level is reset to None, so an
            // output-intent match alone does not survive without XMP support.
            if (intents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = PdfNamedAction.b("", key);
                string conformanceName = PdfNamedAction.b("", key);
                XmlElement metadata = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                foreach (XmlNode description in metadata.ChildNodes)
                {
                    foreach (XmlNode node in description.ChildNodes)
                    {
                        // Each node is checked first for part and conformance attributes, then, if
                        // its inner XML contains a marker string, for child elements of the same
                        // names. The first match ends both loops.
                        XmlAttribute partAttribute = node.Attributes[partName];
                        XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
                        if (partAttribute != null && conformanceAttribute != null
                            && partAttribute.Value == PdfNamedAction.b("", key)
                            && conformanceAttribute.Value == PdfNamedAction.b("", key))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (!node.InnerXml.Contains(PdfNamedAction.b("", key)))
                            continue;
                        if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", key)
                            && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", key))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", key)
                            && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", key))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
                if (!found)
                    conformanceLevel = PdfConformanceLevel.None;
            }
            return conformanceLevel;
        }
        // Assigning any value other than None makes the getter return it directly.
        set { conformanceLevel = value; }
    }

    /// <summary>
    /// OpenFile's stream goes through the disposing constructor, so the file handle is closed once
    /// its bytes are copied. filePath is kept so Save2 can write back to the file.
    /// </summary>
    public PdfFileDocument(string filename) : this(OpenFile(filename), true)
    {
        isNewDocument = true;
        filePath = filename;
    }

    /// <summary>
    /// Routes through the public stream-and-password constructor, which rejects a null password.
    /// </summary>
    public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        isNewDocument = true;
        Title = password;
        filePath = filename;
    }

    public PdfFileDocument(byte[] data) : this(ToStream(data), true)
    {
        isNewDocument = true;
    }

    public PdfFileDocument(byte[] data, string password) : this(ToStream(data), password)
    {
        Title = password;
        isNewDocument = true;
    }

    /// <summary>
    /// The caller's stream can be disposed right after TrimTrailingZeros, because every later read
    /// uses the independent in-memory copy.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool disposeSource)
    {
        int key = 3;
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        Stream content = TrimTrailingZeros(stream);
        if (disposeSource)
            stream.Dispose();
        LoadDocument(content);
    }

    internal PdfFileDocument(Stream stream, string password, bool disposeSource)
    {
        int key = 15;
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        Stream content = TrimTrailingZeros(stream);
        if (disposeSource)
            stream.Dispose();
        this.password = password;
        LoadDocument(content);
    }

    /// <summary>
    /// The caller's stream is left open. The copy becomes fileStream, and Dispose closes it because
    /// isNewDocument is set.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        int key = 14;
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        Stream content = TrimTrailingZeros(stream);
        LoadDocument(content);
        isNewDocument = true;
    }

    public PdfFileDocument(Stream stream, string password)
    {
        int key = 16;
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        // With this constructor isNewDocument stays false, so Dispose leaves fileStream open.
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        this.password = password;
        Stream content = TrimTrailingZeros(stream);
        LoadDocument(content);
    }

    /// <summary>
    /// Runs with disposing false, so page render objects are not touched from the finalizer thread.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A missing file fails early with ArgumentException. Read-only files open with OpenRead. Other
    /// files open for reading with read sharing, and an IOException there falls back to OpenRead.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        int key = 19;
        if (filename == null)
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        if (!File.Exists(filename))
            throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        FileInfo info = new FileInfo(filename);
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

    private static Stream ToStream(byte[] data)
    {
        int key = 6;
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        return new MemoryStream(data);
    }

    /// <summary>
    /// Requires a writable fileStream; the MemoryStream made by TrimTrailingZeros is writable. The
    /// incremental test matches the one in Save, except that it checks writability instead of the
    /// file version.
    /// </summary>
    public void Save2()
    {
        int key = 2;
        fileStream.Position = 0L;
        if (!fileStream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", key));
        using (PdfWriter writer = new PdfWriter(fileStream))
        {
            bool incremental = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.vii())
                && FileStructure.IncrementalUpdate
                && fileStream.CanWrite;
            // In the incremental case, the writer position is reset to 0 and Save writes straight
            // into fileStream, so the update lands in the in-memory copy.
            if (incremental)
            {
                writer.ᜁ(0L);
                Save(fileStream);
                return;
            }
            Save(memoryStream);
            // Documents opened from bytes or a stream have no filePath, so the rewritten output
            // stays in memoryStream.
            if (string.IsNullOrEmpty(filePath))
                return;
            // FileMode.Open requires the file to still exist at filePath.
            using (FileStream output = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                int length = (int)fileStream.Length;
                fileStream.Position = 0L;
                byte[] buffer = new byte[length];
                fileStream.Read(buffer, 0, length);
                output.Write(buffer, 0, length);
                output.Flush();
            }
        }
    }

    /// <summary>
    /// Tests the cached field rather than the Form property, so no page scan is triggered. It
    /// stores a new empty form in the catalog and registers it.
    /// </summary>
    public void CreateSignatureForm()
    {
        int key = 14;
        if (formWidget != null)
            return;
        formWidget = new PdfFormWidget(CrossTable);
        Catalog.ᜁ(PdfNamedAction.b("", key), new PdfArray(formWidget));
        Catalog.ᜀ(formWidget);
    }

    /// <summary>
    /// Errors are reported in three ways. An empty name throws ArgumentException. A form with no
    /// fields throws ApplicationException. An unknown name throws ApplicationException with the
    /// name formatted in. Any failure while reading or checking the signature is rethrown as
    /// ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string signName)
    {
        int key = 6;
        if (signName == null || signName == "")
            throw new ArgumentException(PdfNamedAction.b("", key));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", key));
        PdfSignatureFieldWidget field = FindSignatureField(form, signName);
        if (field == null)
            throw new ApplicationException(string.Format(PdfNamedAction.b("", key), signName));
        ContentWriter fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            ContentWriter signature;
            // The signature value may be held in a PdfArray, in which case ᜅ() yields the
            // dictionary, or it may be the dictionary itself. A missing dictionary gives false
            // rather than an exception.
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", key)) is PdfArray)
                signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", key)) as PdfArray).ᜅ() as ContentWriter;
            else
                signature = fieldDictionary.ᜈ(PdfNamedAction.b("", key)) as ContentWriter;
            if (signature == null)
            {
                result = false;
            }
            else
            {
                PdfObjectArray byteRange = signature.ᜈ(PdfNamedAction.b("", key)) as PdfObjectArray;
                byte[] signedBytes = ReadByteRange(byteRange);
                bool valid = tq.ᜀ(signature).ᜀ(signedBytes);
                if (valid)
                {
                    // A cryptographic pass is not enough: the last range pair must end exactly at
                    // the file length. For byte range [0, 100, 200, 300], 0+100 and 200+300 make
                    // the covered end 500. A 500-byte file passes, and a 600-byte file with
                    // appended data fails.
                    int coveredLength = 0;
                    if (byteRange.ᜊ() >= 2)
                    {
                        int offset = (byteRange.ᜂ(byteRange.ᜊ() - 2) as IntegerObject).ᜀ();
                        int length = (byteRange.ᜂ(byteRange.ᜊ() - 1) as IntegerObject).ᜀ();
                        coveredLength = offset + length;
                    }
                    if (fileStream.Length != coveredLength)
                        valid = false;
                }
                result = valid;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", key), signName));
        }
        return result;
    }

    /// <summary>
    /// Plain negation of VerifySignature, so it throws in the same cases.
    /// </summary>
    internal bool IsSignatureInvalid(string signName)
    {
        return !VerifySignature(signName);
    }

    /// <summary>
    /// Returns the first signature field in form order whose Signature name, or else whose name
    /// string in the field dictionary, equals signName. Returns null when none match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signName)
    {
        int key = 18;
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            ContentWriter fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signName)
                return field;
            if (fieldDictionary != null && fieldDictionary.ᜈ(PdfNamedAction.b("", key)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", key)) as PdfString).ᜆ() == signName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Looks at each signature field's array entry of dictionaries and returns true as soon as one
    /// holds a string equal to a fixed value. Failing that, it returns true only when the catalog's
    /// resolved permissions dictionary contains a particular key.
    /// </summary>
    internal bool HasSignatures()
    {
        int key = 5;
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", key));
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            ContentWriter fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", key)))
                continue;
            PdfObjectArray references = biy.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", key))) as PdfObjectArray;
            foreach (ContentWriter reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", key))
                    && (biy.ᜂ(reference.ᜈ(PdfNamedAction.b("", key))) as PdfString).ᜆ() == PdfNamedAction.b("", key))
                    return true;
            }
        }
        ContentWriter permissions = biy.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", key))) as ContentWriter;
        if (permissions == null || !permissions.ᜆ(PdfNamedAction.b("", key)))
            return false;
        return true;
    }

    /// <summary>
    /// Applies the same test as HasSignatures, removing each matching field from the form. It then
    /// deletes the same key from the catalog's permissions dictionary when that key is present.
    /// </summary>
    internal void ResetSignatureFields()
    {
        int key = 7;
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", key));
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            ContentWriter fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", key)))
                continue;
            PdfObjectArray references = biy.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", key))) as PdfObjectArray;
            foreach (ContentWriter reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", key))
                    && (biy.ᜂ(reference.ᜈ(PdfNamedAction.b("", key))) as PdfString).ᜆ() == PdfNamedAction.b("", key))
                    form.FieldsWidget.Remove(field);
            }
        }
        ContentWriter permissions = biy.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", key))) as ContentWriter;
        if (permissions != null && permissions.ᜆ(PdfNamedAction.b("", key)))
            permissions.ᜇ(PdfNamedAction.b("", key));
    }

    /// <summary>
    /// Matches on the dictionary name first, then on the Signature name. Returns the entry after
    /// the match, cast to a signature field, or the match itself when it is last. With fields [A,
    /// B, C], name B gives C and name C gives C. With no match, the result of the last cast is
    /// returned, and that is null when the last entry is not a signature field.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signName)
    {
        int key = 10;
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            ContentWriter fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null && fieldDictionary.ᜈ(PdfNamedAction.b("", key)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", key)) as PdfString).ᜆ() == signName;
            if (!matches)
                matches = field.Signature != null && field.Signature.SignatureName == signName;
            if (!matches)
                continue;
            if (i != form.FieldsWidget.Count - 1)
                return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            return field;
        }
        return field;
    }

    /// <summary>
    /// Null means no signature dictionary was found for the name. A missing or non-string contents
    /// entry turns into ArgumentException.
    /// </summary>
    internal byte[] GetSignatureContents(string signName)
    {
        int key = 8;
        ContentWriter signature = GetSignatureDictionary(signName);
        if (signature == null)
            return null;
        byte[] contents;
        try
        {
            contents = (signature.ᜈ(PdfNamedAction.b("", key)) as PdfString).ᜎ();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", key), signName));
        }
        return contents;
    }

    /// <summary>
    /// Unlike FindSignatureField, this matches only the name string in the field dictionary, never
    /// the Signature object.
    /// </summary>
    internal ContentWriter GetSignatureDictionary(string signName)
    {
        int key = 11;
        if (signName == null || signName == "")
            throw new ArgumentException(PdfNamedAction.b("", key));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", key));
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            ContentWriter fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.ᜈ(PdfNamedAction.b("", key)) == null)
                continue;
            if ((fieldDictionary.ᜈ(PdfNamedAction.b("", key)) as PdfString).ᜆ() != signName)
                continue;
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", key)) is PdfArray)
                return (fieldDictionary.ᜈ(PdfNamedAction.b("", key)) as PdfArray).ᜅ() as ContentWriter;
            return fieldDictionary.ᜈ(PdfNamedAction.b("", key)) as ContentWriter;
        }
        return null;
    }

    /// <summary>
    /// The array is read as (start, count) pairs, and a trailing odd element is ignored by the
    /// Count/2 bound. The first pass rejects negative values, and any range or total past the file
    /// length, before anything is allocated. Example: on a 500-byte file, [0, 100, 200, 300]
    /// allocates 400 bytes, while a pair (450, 100) throws because 550 &gt; 500.
    /// </summary>
    private byte[] ReadByteRange(PdfObjectArray byteRange)
    {
        long fileLength = fileStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.ᜊ() / 2; i++)
        {
            int start = (byteRange.ᜂ(2 * i) as IntegerObject).ᜀ();
            int count = (byteRange.ᜂ(2 * i + 1) as IntegerObject).ᜀ();
            // The long cast keeps start + count from overflowing int before the comparison.
            if (start < 0 || count < 0 || (long)start + count > fileLength)
                throw new PdfException("Invalid byte range.");
            total += count;
        }
        if (total > fileLength)
            throw new PdfException("Invalid byte range.");
        byte[] buffer = new byte[total];
        int offset = 0;
        for (int i = 0; i < byteRange.ᜊ() / 2; i++)
        {
            int count = (byteRange.ᜂ(2 * i + 1) as IntegerObject).ᜀ();
            if ((long)offset + count > buffer.Length)
                throw new PdfException("Invalid byte range.");
            ReadAt(buffer, (byteRange.ᜂ(2 * i) as IntegerObject).ᜀ(), offset, count);
            offset = count;
        }
        return buffer;
    }

    /// <summary>
    /// Saves and restores the stream position, so callers that read from fileStream elsewhere keep
    /// their place. Read may return fewer than count bytes.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long current = fileStream.Position;
        fileStream.Seek(position, SeekOrigin.Begin);
        int read = fileStream.Read(buffer, offset, count);
        fileStream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection and attaches the new, empty one to the catalog.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    /// <summary>
    /// Stores the new collection in the catalog wrapped in a PdfArray, which the Bookmarks getter
    /// later finds under the same entry.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        int key = 18;
        bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", key), new PdfArray(bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        int key = 17;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // Incremental saving needs three things: the encryption state is unchanged since
            // loading, incremental update is still allowed, and the file's version, re-read with
            // checkIncremental false so the flag is not changed, still equals
            // FileStructure.Version. Changing Version forces a full rewrite.
            ᜪ();
            bool incremental = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.vii())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // Copies every original byte first, so the appended objects and cross-reference
                // section follow the untouched file.
                WriteOriginalBytes(writer);
                isSaved = true;
                WriteDocument(writer);
                return;
            }
            // A full rewrite swaps in a fresh cross table built from the old one. It copies over
            // the old table's entries whose lowercased name equals a fixed value. The finally
            // block puts the old table back, so the document stays usable even if writing throws.
            biy crossTable = CrossTable;
            base.ᜀ(new biy(crossTable.ᜉ(), crossTable.ᜇ()));
            CrossTable.ᜂ(this);
            if (crossTable.ᜋ() != null)
            {
                foreach (KeyValuePair<NameObject, IWritable> entry in crossTable.ᜋ().hpz())
                {
                    if (entry.Key != null && entry.Key.ᜅ().ToLower() == PdfNamedAction.b("", key))
                        CrossTable.ᜋ().hpz().Add(entry.Key, entry.Value);
                }
            }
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

    /// <summary>
    /// A form is created only when there are fields to add; the page passed in goes to each field's
    /// registration.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
            CreateSignatureForm();
        for (int i = 0, count = fields.Count; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfObjectArray> references)
    {
        return Pages.ᜀ(document, page, references);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get { return base.DocumentInformation; }
    }

    /// <summary>
    /// Ensures a form exists, creating and registering an empty one if needed, before returning
    /// Form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            CreateSignatureForm();
        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Idempotent through isDisposed. Page render objects are disposed only on an explicit Dispose.
    /// memoryStream is closed in both paths. References are cleared, so any later use of pages,
    /// forms or bookmarks fails.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
            return;
        isDisposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                apv renderPage = page.RenderPage;
                if (renderPage != null)
                    renderPage.Dispose();
            }
        }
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
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool dispose)
    {
        // Sections are cleared before the base close, and Dispose follows, so a closed document
        // cannot be reused.
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow: the clone shares the streams, cross table and cached widgets, so
    /// disposing either copy closes streams the other still uses.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Gets or creates the page-label dictionary in the catalog and replaces its number array. For
    /// each direct kid of the root page node, it writes the kid's starting page index and then the
    /// label object. Kids holding 3 and 2 pages give 0, label0, 3, label1. A missing label is
    /// written as a default PdfPageNumber.
    /// </summary>
    internal void BuildPageNumbers()
    {
        int key = 2;
        ContentWriter labels = Catalog.ᜈ(PdfNamedAction.b("", key)) as ContentWriter;
        if (labels == null)
        {
            labels = new ContentWriter();
            Catalog.ᜀ(PdfNamedAction.b("", key), labels);
        }
        PdfObjectArray numbers = new PdfObjectArray();
        labels.ᜀ(PdfNamedAction.b("", key), numbers);
        IWritable pagesReference = Catalog.ᜈ(PdfNamedAction.b("", key));
        ContentWriter pagesDictionary = CrossTable.ᜄ(pagesReference) as ContentWriter;
        PdfObjectArray kids = pagesDictionary.ᜈ(PdfNamedAction.b("", key)) as PdfObjectArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜊ(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
                number = new PdfPageNumber();
            numbers.ᜃ(new IntegerObject(pageIndex));
            PdfArray kid = kids.ᜂ(i) as PdfArray;
            ContentWriter kidDictionary = CrossTable.ᜄ(kid) as ContentWriter;
            PdfObjectArray kidKids = kidDictionary.ᜈ(PdfNamedAction.b("", key)) as PdfObjectArray;
            // Advances by the size of the kid's own kids array, so only one level below the root
            // is counted.
            pageIndex += kidKids.ᜊ();
            numbers.ᜃ(((k)number).ᜀ());
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    /// <summary>
    /// The source must be readable and seekable. When the cross table's ᜌ().ᜍ flag is false, the
    /// objects found by a ba parser over the stream are handed to it. The cross table must be
    /// installed before Security and CreateCatalog use it. LoadFileVersion reads Catalog, so it
    /// must come after CreateCatalog.
    /// </summary>
    private void LoadDocument(Stream stream)
    {
        int key = 14;
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        fileStream = stream;
        sprᩋ writerSettings = new sprᩋ();
        base.ᜀ(writerSettings);
        m_sections = new PdfSectionCollection(this);
        biy crossTable = new biy(stream, this);
        if (!crossTable.ᜌ().ᜍ)
        {
            ba parser = new ba(stream, crossTable.ᜌ());
            Dictionary<long, at.aw> objects = parser.ᜀ();
            crossTable.ᜌ().ᜀ(objects, crossTable);
        }
        base.ᜀ(crossTable);
        isEncrypted = Security.ᜀ(ref password);
        base.ᜀ(CreateCatalog());
        LoadFileVersion();
        LoadTaggedState();
    }

    /// <summary>
    /// Tagged state changes only when the mark-info dictionary has the boolean entry; otherwise
    /// FileStructure keeps its default.
    /// </summary>
    private void LoadTaggedState()
    {
        int key = 8;
        ContentWriter markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", key)) as ContentWriter;
        if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", key)))
        {
            PdfBoolean marked = markInfo.ᜈ(PdfNamedAction.b("", key)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    /// <summary>
    /// LoadFile is raised only while the version is stored, so a Version assignment during loading
    /// can be told apart from one made by a caller.
    /// </summary>
    private void LoadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to 1.5 when the first token lacks the expected prefix, no second token follows, or
    /// the string is not in versionIndices. When the catalog declares a version that compares
    /// greater than the header string, the catalog's version is used.
    /// </summary>
    private PdfVersion ReadVersion(bool checkIncremental)
    {
        int key = 0;
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(fileStream);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("", key)))
        {
            IWritable value = Catalog.ᜈ(PdfNamedAction.b("", key));
            if (value is PdfArray)
                value = (value as PdfArray).ᜅ();
            catalogVersion = string.Concat(PdfNamedAction.b("", key), (value as NameObject).ᜅ());
        }
        if (!header.StartsWith(PdfNamedAction.b("", key)))
            return version;
        header = reader.ᜂ();
        if (header == null)
            return version;
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;
        int index;
        if (!versionIndices.TryGetValue(header, out index))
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
                // When called during loading, a file of index 2 turns off incremental update,
                // which Save and Save2 then respect.
                if (checkIncremental)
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

    /// <summary>
    /// Registers the catalog against the cross table's root object, and then scans its entries to
    /// decide IsDirty.
    /// </summary>
    private PdfObjectTable CreateCatalog()
    {
        PdfObjectTable catalog = new PdfObjectTable(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        ContentWriter catalogDictionary = catalog;
        if (catalogDictionary != null)
            CheckDocumentChanges(catalogDictionary);
        return catalog;
    }

    /// <summary>
    /// Sets IsDirty when one catalog entry, held directly or in a PdfArray, contains either of two
    /// keys. The second entry is examined only when the first did not already set the flag.
    /// </summary>
    private void CheckDocumentChanges(ContentWriter catalog)
    {
        int key = 13;
        if (catalog.ᜆ(PdfNamedAction.b("", key)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("", key)) is PdfArray)
            {
                PdfArray reference = catalog.ᜈ(PdfNamedAction.b("", key)) as PdfArray;
                ContentWriter entry = reference.ᜅ() as ContentWriter;
                if (entry != null && entry.ᜆ(PdfNamedAction.b("", key)))
                    IsDirty = true;
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", key)) is ContentWriter)
            {
                ContentWriter entry = catalog.ᜈ(PdfNamedAction.b("", key)) as ContentWriter;
                if (entry.ᜆ(PdfNamedAction.b("", key)))
                    IsDirty = true;
                else if (entry.ᜆ(PdfNamedAction.b("", key)))
                    IsDirty = true;
            }
        }
        if (IsDirty || !catalog.ᜆ(PdfNamedAction.b("", key)))
            return;
        if (catalog.ᜈ(PdfNamedAction.b("", key)) is PdfArray)
        {
            PdfArray reference = catalog.ᜈ(PdfNamedAction.b("", key)) as PdfArray;
            ContentWriter entry = reference.ᜅ() as ContentWriter;
            if (entry != null && entry.ᜆ(PdfNamedAction.b("", key)))
            {
                IsDirty = true;
                return;
            }
            if (entry != null && entry.ᜆ(PdfNamedAction.b("", key)))
                IsDirty = true;
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", key)) is ContentWriter)
        {
            ContentWriter entry = catalog.ᜈ(PdfNamedAction.b("", key)) as ContentWriter;
            if (entry.ᜆ(PdfNamedAction.b("", key)))
                IsDirty = true;
            else if (entry.ᜆ(PdfNamedAction.b("", key)))
                IsDirty = true;
        }
    }

    /// <summary>
    /// Returns the resolved form dictionary. When that dictionary has no fields (a missing fields
    /// entry counts as an empty array) and the catalog has the other entry, the dictionary resolved
    /// from that entry is used instead.
    /// </summary>
    internal ContentWriter GetCatalogDictionary()
    {
        int key = 9;
        PdfObjectTable catalog = Catalog;
        ContentWriter form = biy.ᜂ(catalog.ᜈ(PdfNamedAction.b("", key))) as ContentWriter;
        PdfObjectArray fields = new PdfObjectArray();
        if (form != null && form.ᜆ(PdfNamedAction.b("", key)))
            fields = form.ᜈ(PdfNamedAction.b("", key)) as PdfObjectArray;
        if (catalog.ᜆ(PdfNamedAction.b("", key)) && fields.ᜊ() == 0)
            form = biy.ᜂ(catalog.ᜈ(PdfNamedAction.b("", key))) as ContentWriter;
        return form;
    }

    private ContentWriter GetAttachmentNames()
    {
        int key = 9;
        PdfObjectTable catalog = Catalog;
        return biy.ᜂ(catalog.ᜈ(PdfNamedAction.b("", key))) as ContentWriter;
    }

    /// <summary>
    /// The order is fixed: the writer is bound to this document, page labels are rebuilt if
    /// changed, the cross table writes its objects, and finally the trailer writer is handed to the
    /// base class.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);
        if (pageNumbersModified)
            BuildPageNumbers();
        CrossTable.ᜅ(writer);
        sprᬡ trailerWriter = new sprᬡ(writer);
        base.ᜀ(trailerWriter);
    }

    /// <summary>
    /// Reads the whole of fileStream from position 0 into a single buffer before writing it out.
    /// </summary>
    private void WriteOriginalBytes(PdfWriter writer)
    {
        long length = fileStream.Length;
        byte[] buffer = new byte[length];
        fileStream.Position = 0L;
        fileStream.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Reads the source from position 0, whatever position the caller left it at, and drops
    /// trailing zero bytes: a 10-byte stream ending in three zeros becomes a 7-byte copy. The
    /// returned MemoryStream is left positioned at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(buffer, 0, buffer.Length);
        int last = buffer.Length - 1;
        while (buffer[last] == 0)
            last--;
        byte[] content = new byte[last + 1];
        Array.Copy(buffer, content, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(content, 0, content.Length);
        return result;
    }
}
