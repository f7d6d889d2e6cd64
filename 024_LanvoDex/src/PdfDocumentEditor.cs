/*
 * Opens a PDF from a path, a byte array or a stream, and edits it through lazily built wrappers
 * around its catalog. Every constructor first copies the input into a new MemoryStream with
 * trailing zero bytes removed, and Load then reads that copy. Load sets up the cross-reference
 * writer, encryption, catalog, document information, file version and tagged flag, in an order
 * where each step relies on the one before. Form, bookmarks, attachments and document information
 * are built on first access and cached in fields. Save either appends an incremental update after
 * the original bytes or rewrites the whole file. Signature checks read byte ranges back from the
 * same in-memory copy.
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

internal class PdfDocumentEditor : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password used to decrypt while loading; LoadEncryption replaces null with an empty string
    /// before use.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// The trimmed in-memory copy of the input, not the caller's stream; signature checks, version
    /// detection and incremental saves all read from it.
    /// </summary>
    private Stream sourceStream;
    private bool isEncrypted;
    /// <summary>
    /// Cached form, filled by Form, EnsureFormWidget or an annotation scan; ReleaseResources sets
    /// it back to null.
    /// </summary>
    private PdfFormWidget form;
    /// <summary>
    /// Makes the annotation scan in Form run at most once, even when it finds no fields and the
    /// form stays null.
    /// </summary>
    private bool annotationFieldsLoaded;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, ReleaseResources closes sourceStream; the file and byte-array constructors and
    /// the one-argument stream constructor set it.
    /// </summary>
    private bool ownsStream;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Target of the non-incremental branch of SaveToFile.
    /// </summary>
    private MemoryStream bufferStream = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string password;
    private PdfPageNumber currentPageNumber;
    /// <summary>
    /// Entries appended by SetCurrentPageNumber; BuildPageIndex reads them by kid index.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by SetCurrentPageNumber so that Write rebuilds the page index before output.
    /// </summary>
    private bool pageNumbersChanged;
    /// <summary>
    /// Set to true by DetectIncrementalFeatures during loading; no shown code sets it back to
    /// false.
    /// </summary>
    private bool incremental;
    private string fileName;
    /// <summary>
    /// Cache for ConformanceLevel; None means it has not been detected yet, so detection runs
    /// again.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    private bool savedIncrementally;
    private bool dirty;
    /// <summary>
    /// Created on first use by GetOrCreateDocumentState and then reused.
    /// </summary>
    private spr8762 documentState;

    internal bool IsIncremental()
    {
        return incremental;
    }

    internal void SetIncremental(bool value)
    {
        incremental = value;
    }

    public override PdfPageNumber CurrentPageNumber()
    {
        return currentPageNumber;
    }

    public override void SetCurrentPageNumber(PdfPageNumber value)
    {
        // The collection is created on first use, so a document with no page numbers set never
        // allocates it.
        if (pageNumbers == null)
        {
            pageNumbers = new PdfPageNumberCollection();
        }
        // Each call appends rather than replaces, so calling this twice adds two entries.
        pageNumbersChanged = true;
        pageNumbers.Add(value);
    }

    internal string GetPassword()
    {
        return password;
    }

    internal void SetPassword(string value)
    {
        password = value;
    }

    public override PdfAttachmentCollection Attachments()
    {
        // The collection is cached after the first call, so a later change to the catalog is not
        // picked up.
        if (attachments == null)
        {
            PdfDictionary attachmentDictionary = GetAttachmentDictionary();
            if (attachmentDictionary == null)
            {
                // With no existing dictionary, CreateAttachments builds an empty collection and
                // stores it in the attachments field itself.
                CreateAttachments();
            }
            else
            {
                attachments = new PdfAttachmentCollection(attachmentDictionary, CrossTable);
                Catalog.aksm(attachments);
            }
        }
        return attachments;
    }

    public override PdfColorSpace ColorSpace()
    {
        // Only RGB, CMYK and GrayScale are reported; any other stored value reads back as RGB.
        if (colorSpace == PdfColorSpace.RGB
            || colorSpace == PdfColorSpace.CMYK
            || colorSpace == PdfColorSpace.GrayScale)
        {
            return colorSpace;
        }
        return PdfColorSpace.RGB;
    }

    public override void SetColorSpace(PdfColorSpace value)
    {
        // A value outside the three supported spaces is stored as RGB, so setting any other enum
        // member and reading ColorSpace back gives RGB.
        if (value == PdfColorSpace.RGB
            || value == PdfColorSpace.CMYK
            || value == PdfColorSpace.GrayScale)
        {
            colorSpace = value;
            return;
        }
        colorSpace = PdfColorSpace.RGB;
    }

    public bool IsDirty()
    {
        return dirty;
    }

    public void SetDirtyFlag(bool value)
    {
        dirty = value;
    }

    /// <summary>
    /// The form is resolved in three stages: an existing dictionary found by GetAcroFormDictionary,
    /// then a new empty form when the document is dirty, then a one-time scan of page annotations.
    /// Whatever is found is cached in form.
    /// </summary>
    public override PdfForm Form()
    {
        if (form != null)
        {
            return form;
        }
        PdfDictionary acroForm = GetAcroFormDictionary();
        if (acroForm != null)
        {
            form = new PdfFormWidget(acroForm, CrossTable);
            Catalog.aksm(form);
            // Unless PdfPageBase.cod is set, every page of the owning document that is a
            // PdfPageWidget gets crs called once the form is attached; other page types are
            // skipped.
            if (!PdfPageBase.cod)
            {
                PdfDocumentEditor owner = form.CrossTable.GetDocument() as PdfDocumentEditor;
                for (int i = 0; i < owner.Pages.Count; i++)
                {
                    PdfPageWidget page = owner.Pages[i] as PdfPageWidget;
                    if (page != null)
                    {
                        page.crs();
                    }
                }
            }
        }
        else if (IsDirty())
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.jer(PdfNamedAction.b("", 3), new PdfReference((IDestination)form));
            Catalog.aksm(form);
        }
        // When the scan finds nothing, form stays null, and later calls return null without
        // scanning again.
        if (form == null && !annotationFieldsLoaded)
        {
            annotationFieldsLoaded = true;
            LoadFieldsFromAnnotations();
        }
        return form;
    }

    private void LoadFieldsFromAnnotations()
    {
        // A throwaway widget turns annotations into fields; the real form is created only when the
        // first field turns up.
        PdfFormWidget widget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // When PdfPageBase.cod is set, the scan is skipped and form stays null.
        if (PdfPageBase.cod)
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
            // Every terminal annotation on each PdfPageWidget page is tried; annotations that
            // yield no field are skipped, and matching ones are added to both the terminal field
            // list and the fields collection.
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = widget.FieldsWidget.atmx(annotation);
                if (field == null)
                {
                    continue;
                }
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.aksm(form);
                }
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.atmx(field);
            }
        }
    }

    public override PdfBookmarkCollection Bookmarks()
    {
        if (bookmarks == null)
        {
            // If the catalog already has the entry, its resolved dictionary is wrapped and aqwa is
            // run on it. Otherwise CreateBookmarks makes a new collection and adds a catalog
            // reference to it.
            if (Catalog.jeu(PdfNamedAction.b("", 1)))
            {
                PdfDictionary outlines = PdfFileWriter.ResolveObject(Catalog.jej(PdfNamedAction.b("", 1))) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.aqwa();
            }
            else
            {
                bookmarks = CreateBookmarks();
            }
        }
        return bookmarks;
    }

    internal spr8762 GetOrCreateDocumentState()
    {
        if (documentState == null)
        {
            documentState = new spr8762(this);
        }
        return documentState;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// A level that is set explicitly, or cached from an earlier detection, is returned at once.
    /// Otherwise the array from the catalog is checked first, and the XMP metadata second.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel()
    {
        if (conformanceLevel != PdfConformanceLevel.None)
        {
            return conformanceLevel;
        }
        PdfArray outputIntents = Catalog.jej(PdfNamedAction.b("", 2)) as PdfArray;
        if (outputIntents != null)
        {
            // Entries that are not dictionaries are skipped; the first entry that matches a branch
            // fixes the level and ends the loop.
            for (int i = 0; i < outputIntents.akrx(); i++)
            {
                PdfDictionary intent = outputIntents.akrw(i) as PdfDictionary;
                if (intent == null)
                {
                    continue;
                }
                PdfName subtype = intent.jej(PdfNamedAction.b("", 2)) as PdfName;
                if (subtype.aaxi() == PdfNamedAction.b("", 2))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                // The second branch also needs a string in the document information dictionary to
                // match before the level becomes Pdf_X1A2001.
                if (subtype.aaxi() == PdfNamedAction.b("", 2)
                    && DocumentInfo().Dictionary.jeu(PdfNamedAction.b("", 2)))
                {
                    PdfString version = DocumentInfo().Dictionary.jej(PdfNamedAction.b("", 2)) as PdfString;
                    if (version.ljk() == PdfNamedAction.b("", 2))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }
        // Any level other than Pdf_A1B that comes from a present array is returned at once, None
        // included. Pdf_A1B goes on to the XMP check and is reset to None there unless the XMP
        // also confirms it.
        if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
        {
            return conformanceLevel;
        }

        string partName = PdfNamedAction.b("", 2);
        string conformanceName = PdfNamedAction.b("", 2);
        XmlElement xmpMeta = DocumentInfo().XmpMetadata.Xmpmeta;
        bool found = false;
        // Walks the children of each child of the XMP root. The two values can be attributes or
        // child elements, and the first match ends both loops.
        foreach (XmlNode node in xmpMeta.ChildNodes)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlAttribute partAttribute = child.Attributes[partName];
                XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                if (partAttribute != null && conformanceAttribute != null
                    && partAttribute.Value == PdfNamedAction.b("", 2)
                    && conformanceAttribute.Value == PdfNamedAction.b("", 2))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }
                // Children whose inner XML lacks the marker text are skipped before the
                // element-form checks.
                if (!child.InnerXml.Contains(PdfNamedAction.b("", 2)))
                {
                    continue;
                }
                if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", 2)
                    && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", 2))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }
                if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", 2)
                    && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", 2))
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
        // With no XMP match the result is None even if the array had given Pdf_A1B, so that level
        // needs both sources to agree.
        if (!found)
        {
            conformanceLevel = PdfConformanceLevel.None;
        }
        return conformanceLevel;
    }

    /// <summary>
    /// The file stream is opened by OpenFile and disposed as soon as its bytes are copied, so the
    /// file is not held open afterward. ownsStream then covers the in-memory copy.
    /// </summary>
    public PdfDocumentEditor(string fileName) : this(OpenFile(fileName), true)
    {
        ownsStream = true;
        this.fileName = fileName;
    }

    /// <summary>
    /// Chains to the public stream-and-password constructor, so a null password throws
    /// ArgumentNullException there.
    /// </summary>
    public PdfDocumentEditor(string fileName, string password) : this(OpenFile(fileName), password)
    {
        ownsStream = true;
        SetPassword(password);
        this.fileName = fileName;
    }

    /// <summary>
    /// OpenBytes wraps the array, and the constructor it chains to disposes that wrapper after the
    /// trimmed copy is made.
    /// </summary>
    public PdfDocumentEditor(byte[] data) : this(OpenBytes(data), true)
    {
        ownsStream = true;
    }

    public PdfDocumentEditor(byte[] data, string password) : this(OpenBytes(data), password)
    {
        SetPassword(password);
        ownsStream = true;
    }

    /// <summary>
    /// The copy is taken before the source is disposed, so Load only ever reads the new
    /// MemoryStream.
    /// </summary>
    internal PdfDocumentEditor(Stream stream, bool disposeSource)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        Stream content = TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        Load(content);
    }

    internal PdfDocumentEditor(Stream stream, string password, bool disposeSource)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        Stream content = TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        // The password must be stored before Load, because LoadEncryption reads it during loading.
        openPassword = password;
        Load(content);
    }

    /// <summary>
    /// The caller's stream is not disposed here; ownsStream refers to the internal copy that Load
    /// keeps.
    /// </summary>
    public PdfDocumentEditor(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        Stream content = TrimTrailingZeros(stream);
        Load(content);
        ownsStream = true;
    }

    public PdfDocumentEditor(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        // Unlike the internal overload, this one rejects a null password instead of leaving
        // LoadEncryption to substitute an empty one.
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        openPassword = password;
        Stream content = TrimTrailingZeros(stream);
        Load(content);
    }

    /// <summary>
    /// The finalizer passes false, so ReleaseResources skips the page render objects and only
    /// handles the owned stream and the field resets.
    /// </summary>
    ~PdfDocumentEditor()
    {
        ReleaseResources(false);
    }

    private static Stream OpenFile(string path)
    {
        // A null path throws ArgumentNullException and a missing file throws ArgumentException,
        // both before any stream is opened.
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14));
        }
        FileInfo info = new FileInfo(path);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        // A file with the read-only attribute is opened with OpenRead directly.
        if (readOnly)
        {
            return info.OpenRead();
        }
        FileStream stream;
        try
        {
            // Read access with read sharing; an IOException falls back to OpenRead.
            stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }
        return stream;
    }

    private static Stream OpenBytes(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves back into the loaded data. The same conditions as Save choose an in-place incremental
    /// write; otherwise the output goes to bufferStream and, when the document came from a path, on
    /// to that file.
    /// </summary>
    public void SaveToFile()
    {
        sourceStream.Position = 0L;
        // Throws PdfException when the in-memory copy cannot be written.
        if (!sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 11));
        }
        using (PdfOutputStream output = new PdfOutputStream(sourceStream))
        {
            // The incremental branch needs an unchanged encryption state, an encryptor whose amfz
            // is false when encrypted, IncrementalUpdate enabled, and a writable source.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.amfz())
                && FileStructure.IncrementalUpdate
                && sourceStream.CanWrite)
            {
                output.abzn(0L);
                Save(sourceStream);
                return;
            }
            Save(bufferStream);
            // Documents opened from bytes or a stream have no file name, so they stop after saving
            // to bufferStream.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Write))
            {
                int length = (int)sourceStream.Length;
                sourceStream.Position = 0L;
                byte[] data = new byte[length];
                sourceStream.Read(data, 0, length);
                file.Write(data, 0, length);
                file.Flush();
            }
        }
    }

    public void EnsureFormWidget()
    {
        // Does nothing when a form already exists; otherwise it creates an empty form, puts a
        // reference to it in the catalog and registers it.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.jer(PdfNamedAction.b("", 7), new PdfReference((IDestination)form));
            Catalog.aksm(form);
        }
    }

    /// <summary>
    /// Returns whether the named signature verifies over its byte ranges and covers the whole
    /// current source. An empty name throws ArgumentException; a form with no fields or no matching
    /// field throws ApplicationException.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 16));
        }
        PdfFormWidget widget = (PdfFormWidget)Form();
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 16));
        }
        PdfSignatureFieldWidget field = FindSignatureField(widget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 16), signatureName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            // The signature value may sit in the field directly or behind a reference; it is
            // resolved either way, and a missing one gives false.
            if (fieldDictionary.jej(PdfNamedAction.b("", 16)) is PdfReference)
            {
                signature = (fieldDictionary.jej(PdfNamedAction.b("", 16)) as PdfReference).Target() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.jej(PdfNamedAction.b("", 16)) as PdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            PdfArray byteRange = signature.jej(PdfNamedAction.b("", 16)) as PdfArray;
            byte[] signedBytes = ReadByteRanges(byteRange);
            // The bytes from every listed range, joined in order, are what the signature is
            // checked against.
            bool valid = spr3563.oeb(signature).__nef2d127de37b942baad06145(signedBytes);
            if (valid)
            {
                int coveredLength = 0;
                // Coverage is the end of the last range. For example, ranges [0 840 960 240] end
                // at 1200, so a 1300-byte source, such as one with a later appended revision,
                // gives false even when the signature itself verifies.
                if (byteRange.akrx() >= 2)
                {
                    int lastOffset = (byteRange.akrw(byteRange.akrx() - 2) as PdfNumber).aaww();
                    int lastLength = (byteRange.akrw(byteRange.akrx() - 1) as PdfNumber).aaww();
                    coveredLength = lastOffset + lastLength;
                }
                if (sourceStream.Length != coveredLength)
                {
                    valid = false;
                }
            }
            return valid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 16), signatureName));
        }
    }

    /// <summary>
    /// Exceptions from VerifySignature propagate unchanged; only a clean false result becomes true
    /// here.
    /// </summary>
    internal bool HasInvalidSignature(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget widget, string signatureName)
    {
        // Non-signature fields are skipped. A field matches on its Signature's name first, then on
        // a string entry in its dictionary, and the first match in field order wins.
        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (fieldDictionary != null
                && fieldDictionary.jej(PdfNamedAction.b("", 2)) != null
                && (fieldDictionary.jej(PdfNamedAction.b("", 2)) as PdfString).ljk() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as any reference dictionary of any signature field has the matching
    /// string value. Otherwise the result depends on whether the resolved catalog dictionary has
    /// the entry, and false if that dictionary is absent.
    /// </summary>
    internal bool HasSignedFields()
    {
        PdfFormWidget widget = (PdfFormWidget)Form();
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 1));
        }
        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.jeu(PdfNamedAction.b("", 1)))
            {
                continue;
            }
            PdfArray references = PdfFileWriter.ResolveObject(fieldDictionary.jej(PdfNamedAction.b("", 1))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jeu(PdfNamedAction.b("", 1))
                    && (PdfFileWriter.ResolveObject(reference.jej(PdfNamedAction.b("", 1))) as PdfString).ljk() == PdfNamedAction.b("", 1))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = PdfFileWriter.ResolveObject(Catalog.jej(PdfNamedAction.b("", 1))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.jeu(PdfNamedAction.b("", 1));
    }

    /// <summary>
    /// Removes each signature field that has a matching reference dictionary, then removes the
    /// entry from the resolved catalog dictionary when it is present.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget widget = (PdfFormWidget)Form();
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 0));
        }
        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.jeu(PdfNamedAction.b("", 0)))
            {
                continue;
            }
            PdfArray references = PdfFileWriter.ResolveObject(fieldDictionary.jej(PdfNamedAction.b("", 0))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jeu(PdfNamedAction.b("", 0))
                    && (PdfFileWriter.ResolveObject(reference.jej(PdfNamedAction.b("", 0))) as PdfString).ljk() == PdfNamedAction.b("", 0))
                {
                    widget.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary permissions = PdfFileWriter.ResolveObject(Catalog.jej(PdfNamedAction.b("", 0))) as PdfDictionary;
        if (permissions.jeu(PdfNamedAction.b("", 0)))
        {
            permissions.jev(PdfNamedAction.b("", 0));
        }
    }

    /// <summary>
    /// Returns null when no signature dictionary matches the name; if reading its contents fails,
    /// that becomes ArgumentException naming the signature.
    /// </summary>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        PdfDictionary signature = FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        byte[] contents;
        try
        {
            contents = (signature.jej(PdfNamedAction.b("", 17)) as PdfString).ljp();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 17), signatureName));
        }
        return contents;
    }

    /// <summary>
    /// Fields whose string entry differs from the name are skipped. The first match returns its
    /// dictionary value, resolving a reference when needed.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 3));
        }
        PdfFormWidget widget = (PdfFormWidget)Form();
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 3));
        }
        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.jej(PdfNamedAction.b("", 3)) == null)
            {
                continue;
            }
            if ((fieldDictionary.jej(PdfNamedAction.b("", 3)) as PdfString).ljk() != signatureName)
            {
                continue;
            }
            if (fieldDictionary.jej(PdfNamedAction.b("", 3)) is PdfReference)
            {
                return (fieldDictionary.jej(PdfNamedAction.b("", 3)) as PdfReference).Target() as PdfDictionary;
            }
            return fieldDictionary.jej(PdfNamedAction.b("", 3)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Treats the array as offset and length pairs; with an odd count, the last element is ignored.
    /// For example, [0 100 200 50] gives 150 bytes: source bytes 0 to 99, then 200 to 249.
    /// </summary>
    private byte[] ReadByteRanges(PdfArray byteRange)
    {
        long sourceLength = sourceStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.akrx() / 2; i++)
        {
            int start = (byteRange.akrw(2 * i) as PdfNumber).aaww();
            int rangeLength = (byteRange.akrw(2 * i + 1) as PdfNumber).aaww();
            // Each pair must lie within the source. The comparison is written as start > length -
            // rangeLength so the check does not need start + rangeLength.
            if (start < 0 || rangeLength < 0 || start > sourceLength - rangeLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            // The running total is also capped at the source length, so the int cast of total
            // below cannot exceed it.
            total += rangeLength;
            if (total > sourceLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }
        byte[] buffer = new byte[(int)total];
        int offset = 0;
        for (int i = 0; i < byteRange.akrx() / 2; i++)
        {
            int length = (byteRange.akrw(2 * i + 1) as PdfNumber).aaww();
            ReadSourceBytes(buffer, (byteRange.akrw(2 * i) as PdfNumber).aaww(), offset, length);
            offset += length;
        }
        return buffer;
    }

    /// <summary>
    /// The stream position is saved and restored around the read, so reading ranges leaves other
    /// users of sourceStream where they were.
    /// </summary>
    private int ReadSourceBytes(byte[] buffer, int position, int offset, int count)
    {
        long previousPosition = sourceStream.Position;
        sourceStream.Seek(position, SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, offset, count);
        sourceStream.Seek(previousPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and hands it to the catalog through aksw
    /// and aksp().rfa.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.aksw();
        Catalog.aksp().rfa(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached collection and puts a reference to the new one in the catalog.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.jer(PdfNamedAction.b("", 6), new PdfReference((IDestination)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Chooses an append or a full rewrite. Appending needs the encryption state to match the
    /// loaded one, an encryptor whose amfz is false when encrypted, IncrementalUpdate enabled, and
    /// a version equal to the one read from the source.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfOutputStream output = new PdfOutputStream(stream))
        {
            cku();
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.amfz())
                && FileStructure.IncrementalUpdate
                && GetFileVersion(false) == FileStructure.Version)
            {
                // The original bytes go out first, so Write appends its update after them.
                CopySource(output);
                savedIncrementally = true;
                Write(output);
            }
            else
            {
                // For a full rewrite, a new PdfFileWriter built from the current xref position and
                // encryption dictionary is handed to cki. The finally passes the loaded writer
                // back to cki whether or not Write throws.
                PdfFileWriter writer = CrossTable;
                this.cki(new PdfFileWriter(writer.ComputeXrefPosition(), writer.LoadEncryptionDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    Write(output);
                }
                finally
                {
                    this.cki(writer);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is at least one field to add. Each field is then added
        // to Form().Fields with the given page.
        if (fields.Count > 0 && Form() == null)
        {
            EnsureFormWidget();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form().Fields.etz(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
    {
        PdfPageBase clone = Pages.Add(document, page, annotations);
        return clone;
    }

    public override PdfDocumentInformation DocumentInfo()
    {
        // Cached after the first call; LoadDocumentInfo usually fills the cache during loading,
        // and this branch handles the case where it did not.
        if (documentInformation == null)
        {
            PdfDictionary catalog = CrossTable.GetCatalog();
            PdfDictionary info = PdfFileWriter.ResolveObject(catalog.jej(PdfNamedAction.b("", 13))) as PdfDictionary;
            // With no resolved dictionary, the base class supplies the document information.
            if (info == null)
            {
                documentInformation = base.DocumentInfo();
            }
            else
            {
                documentInformation = new PdfDocumentInformation(info, Catalog);
            }
        }
        return documentInformation;
    }

    internal override PdfForm GetForm()
    {
        // Unlike Form, this never returns null after the first step: a missing form is created by
        // EnsureFormWidget.
        PdfFormWidget widget = Form() as PdfFormWidget;
        if (widget == null)
        {
            EnsureFormWidget();
        }
        return Form();
    }

    public override void Dispose4()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes repeated calls, including a finalizer run after Dispose4, do
    /// nothing.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        // Page render objects are disposed only on the explicit path, not when the finalizer calls
        // in.
        if (disposing)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPage renderPage = page.RenderPage;
                if (renderPage != null)
                {
                    renderPage.Dispose();
                }
            }
        }
        // Only a stream this instance owns is closed; the references below are cleared either way.
        if (ownsStream && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }
        sourceStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool disposing)
    {
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    /// <summary>
    /// A shallow copy: the clone shares sourceStream and every cached wrapper, so releasing one
    /// instance closes the owned stream that the other still uses.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page index from scratch: a fresh array replaces the old one in the dictionary,
    /// which is created first if the catalog lacks it.
    /// </summary>
    internal void BuildPageIndex()
    {
        PdfDictionary pageLabels = Catalog.jej(PdfNamedAction.b("", 14)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.jei(PdfNamedAction.b("", 14), pageLabels);
        }
        PdfArray numbers = new PdfArray();
        pageLabels.jei(PdfNamedAction.b("", 14), numbers);
        PdfObject pagesObject = Catalog.jej(PdfNamedAction.b("", 14));
        PdfDictionary pagesDictionary = CrossTable.WriteObject(pagesObject) as PdfDictionary;
        PdfArray kids = pagesDictionary.jej(PdfNamedAction.b("", 14)) as PdfArray;
        int pageIndex = 0;
        // For each kid, the running start index is written, followed by the primitive of
        // pageNumbers at that kid's position, or of a default PdfPageNumber when that entry is
        // null. For kid arrays of length 3 and 2, the start indexes written are 0 and 3.
        for (int i = 0; i < kids.akrx(); i++)
        {
            PdfPageNumber pageNumber = pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.akrw(i) as PdfReference;
            PdfDictionary kid = CrossTable.WriteObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.jej(PdfNamedAction.b("", 14)) as PdfArray;
            pageIndex += kidPages.akrx();
            numbers.Add(((IDestination)pageNumber).__n6b86b273ff34fce19d6b804e());
        }
    }

    internal override bool IsEncrypted()
    {
        return isEncrypted;
    }

    /// <summary>
    /// Throws ArgumentException unless the stream can both read and seek.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));
        }
        // The source is stored first because later steps, GetFileVersion among them, read it.
        sourceStream = stream;
        ObjectInfo objectInfo = new ObjectInfo();
        this.cki(objectInfo);
        m_sections = new PdfSectionCollection(this);
        PdfFileWriter writer = new PdfFileWriter(stream, this);
        // When the reader's gkz is false, offsets parsed from the raw stream by spr5860 are handed
        // back to the reader before the writer is used.
        if (!writer.GetReader().gkz)
        {
            spr5860 parser = new spr5860(stream, writer.GetReader());
            Dictionary<long, PdfObjectReader.ar> offsets = parser.gmh();
            writer.GetReader().gli(offsets, writer);
        }
        this.cki(writer);
        // Encryption is loaded before the catalog, so the encryptor is already set with
        // CrossTable.SetContent when the catalog and document information are read.
        isEncrypted = LoadEncryption();
        this.cki(LoadCatalog());
        LoadDocumentInfo();
        // The version is read after the catalog because GetFileVersion also checks a version value
        // in it.
        ReadFileVersion();
        ReadTaggedFlag();
        if (!Catalog.jeu(PdfNamedAction.b("", 12)))
        {
            return;
        }
        // OnFlagSet runs only when the catalog holds this entry as a PdfBoolean whose yrl is true.
        PdfObject flag = Catalog.jej(PdfNamedAction.b("", 12));
        if (flag is PdfBoolean && (flag as PdfBoolean).yrl())
        {
            OnFlagSet();
        }
    }

    private void OnFlagSet()
    {
    }

    private void ReadTaggedFlag()
    {
        // Reads a dictionary from the trailer and, when it has the entry, copies that boolean into
        // FileStructure.TaggedPdf.
        PdfDictionary markInfo = CrossTable.GetTrailer().jej(PdfNamedAction.b("", 6)) as PdfDictionary;
        if (markInfo != null && markInfo.jeu(PdfNamedAction.b("", 6)))
        {
            PdfBoolean marked = markInfo.jej(PdfNamedAction.b("", 6)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.yrl();
        }
    }

    private void ReadFileVersion()
    {
        // LoadFile is true only while the version is read here, and the loading argument lets a
        // 1.2 file turn off incremental updates.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetFileVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to Version1_5, which is returned when the first line lacks the expected prefix,
    /// when the second read gives null, or when no string matches.
    /// </summary>
    private PdfVersion GetFileVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        spr1333 reader = new spr1333(sourceStream);
        reader.abzu(0L);
        string line = reader.abzw();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.jeu(PdfNamedAction.b("", 2)))
        {
            PdfObject versionObject = Catalog.jej(PdfNamedAction.b("", 2));
            if (versionObject is PdfReference)
            {
                versionObject = (versionObject as PdfReference).Target();
            }
            // The catalog's version name is joined to the prefix so it can be compared with the
            // line read from the file.
            catalogVersion = string.Concat(PdfNamedAction.b("", 2), (versionObject as PdfName).aaxi());
        }
        if (!line.StartsWith(PdfNamedAction.b("", 2)))
        {
            return version;
        }
        line = reader.abzw();
        if (line == null)
        {
            return version;
        }
        // When the catalog's string sorts after the one from the file, the catalog wins, so a
        // later in-document version overrides the header.
        if (catalogVersion != string.Empty && string.Compare(line, catalogVersion) < 0)
        {
            line = catalogVersion;
        }
        if (line == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_0;
        }
        else if (line == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_1;
        }
        else if (line == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_2;
            // Only during loading does a 1.2 file disable IncrementalUpdate; the call from Save
            // leaves it alone.
            if (loading)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (line == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_3;
        }
        else if (line == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_4;
        }
        else if (line == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_5;
        }
        else if (line == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_6;
        }
        else if (line == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    /// <summary>
    /// Builds the catalog from the trailer and registers it with PdfObjects.jfk before
    /// DetectIncrementalFeatures looks at it.
    /// </summary>
    private PdfCatalogDictionary LoadCatalog()
    {
        PdfCatalogDictionary catalog = new PdfCatalogDictionary(this, CrossTable.GetTrailer());
        PdfObjects.jfk(CrossTable.GetTrailer(), catalog);
        DetectIncrementalFeatures(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets the incremental flag when a catalog entry, whether a direct dictionary or a reference,
    /// holds one of the checked nested entries. The second group of checks runs only if the first
    /// left the flag unset.
    /// </summary>
    private void DetectIncrementalFeatures(PdfDictionary catalog)
    {
        if (catalog.jeu(PdfNamedAction.b("", 11)))
        {
            if (catalog.jej(PdfNamedAction.b("", 11)) is PdfReference)
            {
                PdfReference reference = catalog.jej(PdfNamedAction.b("", 11)) as PdfReference;
                PdfDictionary target = reference.Target() as PdfDictionary;
                if (target != null && target.jeu(PdfNamedAction.b("", 11)))
                {
                    SetIncremental(true);
                }
            }
            else if (catalog.jej(PdfNamedAction.b("", 11)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.jej(PdfNamedAction.b("", 11)) as PdfDictionary;
                if (dictionary.jeu(PdfNamedAction.b("", 11)))
                {
                    SetIncremental(true);
                }
                else if (dictionary.jeu(PdfNamedAction.b("", 11)))
                {
                    SetIncremental(true);
                }
            }
        }
        if (IsIncremental() || !catalog.jeu(PdfNamedAction.b("", 11)))
        {
            return;
        }
        if (catalog.jej(PdfNamedAction.b("", 11)) is PdfReference)
        {
            PdfReference reference = catalog.jej(PdfNamedAction.b("", 11)) as PdfReference;
            PdfDictionary target = reference.Target() as PdfDictionary;
            if (target != null && target.jeu(PdfNamedAction.b("", 11)))
            {
                SetIncremental(true);
            }
            else if (target != null && target.jeu(PdfNamedAction.b("", 11)))
            {
                SetIncremental(true);
            }
        }
        else if (catalog.jej(PdfNamedAction.b("", 11)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.jej(PdfNamedAction.b("", 11)) as PdfDictionary;
            if (dictionary.jeu(PdfNamedAction.b("", 11)))
            {
                SetIncremental(true);
            }
            else if (dictionary.jeu(PdfNamedAction.b("", 11)))
            {
                SetIncremental(true);
            }
        }
    }

    /// <summary>
    /// Reads the information dictionary before wrapping it. A direct dictionary is wrapped in a new
    /// reference and registered with jfl.
    /// </summary>
    private void LoadDocumentInfo()
    {
        PdfDictionary info = null;
        PdfObject infoObject = CrossTable.GetCatalog().jej(PdfNamedAction.b("", 9));
        if (infoObject != null)
        {
            if (infoObject is PdfReference)
            {
                info = PdfFileWriter.ResolveObject(infoObject) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoObject);
                info = PdfFileWriter.ResolveObject(reference) as PdfDictionary;
                if (info != null)
                {
                    CrossTable.GetObjects().jfl(info);
                }
            }
        }
        // For encrypted files that have XMP metadata, each dictionary value is replaced by the
        // matching non-empty XMP value whenever the two differ; the dates are written with a
        // format string.
        if (info != null && isEncrypted && Catalog.aksv() != null)
        {
            XmpMetadata metadata = Catalog.aksv();
            if (info.jeu(PdfNamedAction.b("", 9))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ahtw() != string.Empty
                && metadata.PDFSchema.ahtw() != (info.jej(PdfNamedAction.b("", 9)) as PdfString).ljk())
            {
                info.jei(PdfNamedAction.b("", 9), new PdfString(metadata.PDFSchema.ahtw()));
            }
            if (info.jeu(PdfNamedAction.b("", 9))
                && metadata.DublinCoreSchema.odr().afxd() != null
                && metadata.DublinCoreSchema.odr().afxd()[0] != string.Empty
                && metadata.DublinCoreSchema.odr().afxd()[0] != (info.jej(PdfNamedAction.b("", 9)) as PdfString).ljk())
            {
                info.jei(PdfNamedAction.b("", 9), new PdfString(metadata.DublinCoreSchema.odr().afxd()[0]));
            }
            if (info.jeu(PdfNamedAction.b("", 9))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.odz().akpr() != string.Empty
                && metadata.DublinCoreSchema.odz().akpr() != (info.jej(PdfNamedAction.b("", 9)) as PdfString).ljk())
            {
                info.jei(PdfNamedAction.b("", 9), new PdfString(metadata.DublinCoreSchema.odz().akpr()));
            }
            if (info.jeu(PdfNamedAction.b("", 9))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.akpk() != string.Empty
                && metadata.BasicSchema.akpk() != (info.jej(PdfNamedAction.b("", 9)) as PdfString).ljk())
            {
                info.jei(PdfNamedAction.b("", 9), new PdfString(metadata.BasicSchema.akpk()));
            }
            if (info.jeu(PdfNamedAction.b("", 9))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.akpl().ToString() != string.Empty
                && metadata.BasicSchema.akpl().ToString() != (info.jej(PdfNamedAction.b("", 9)) as PdfString).ljk())
            {
                DateTime creationDate = metadata.BasicSchema.akpl();
                info.jei(PdfNamedAction.b("", 9), new PdfString(creationDate.ToString(PdfNamedAction.b("", 9))));
            }
            if (info.jeu(PdfNamedAction.b("", 9))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.akpn().ToString() != string.Empty
                && metadata.BasicSchema.akpn().ToString() != (info.jej(PdfNamedAction.b("", 9)) as PdfString).ljk())
            {
                DateTime modifyDate = metadata.BasicSchema.akpn();
                info.jei(PdfNamedAction.b("", 9), new PdfString(modifyDate.ToString(PdfNamedAction.b("", 9))));
            }
        }
        // A missing dictionary leaves documentInformation null, so DocumentInfo resolves it again
        // later.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.jfk(info, ((IDestination)documentInformation).__n6b86b273ff34fce19d6b804e());
        }
    }

    /// <summary>
    /// Returns false, without touching security, when there is no encryption dictionary.
    /// </summary>
    private bool LoadEncryption()
    {
        bool encrypted = false;
        PdfDictionary catalog = CrossTable.GetCatalog();
        PdfDictionary encryptDictionary = CrossTable.LoadEncryptionDictionary();
        if (encryptDictionary == null)
        {
            return encrypted;
        }
        if (openPassword == null)
        {
            openPassword = string.Empty;
        }
        PdfObject ids = catalog.jej(PdfNamedAction.b("", 14));
        // An encrypted file without the array throws PdfDocumentException, and the first element
        // of the array is passed to the password check.
        if (ids == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 14));
        }
        PdfArray idArray = ids as PdfArray;
        PdfString firstId = idArray.akrw(0) as PdfString;
        encrypted = true;
        PdfStreamData encryptor = new PdfStreamData();
        if (encryptDictionary.jeu(PdfNamedAction.b("", 14)))
        {
            encryptor.amgb((encryptDictionary.jej(PdfNamedAction.b("", 14)) as PdfBoolean).yrl());
        }
        encryptor.amgb(encryptDictionary);
        // A wrong password throws PdfDocumentException. On success the encryptor is put into a new
        // PdfSecurity and also handed to CrossTable.SetContent.
        if (!encryptor.amfh(openPassword, firstId))
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 14));
        }
        encryptDictionary.jep(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        this.cki(security);
        CrossTable.SetContent(encryptor);
        return encrypted;
    }

    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalogDictionary catalog = Catalog;
        PdfDictionary acroForm = PdfFileWriter.ResolveObject(catalog.jej(PdfNamedAction.b("", 3))) as PdfDictionary;
        // Starts from an empty array, so when the entry is missing the count check below sees
        // zero.
        PdfArray fields = new PdfArray();
        if (acroForm != null && acroForm.jeu(PdfNamedAction.b("", 3)))
        {
            fields = acroForm.jej(PdfNamedAction.b("", 3)) as PdfArray;
        }
        // When the resolved dictionary's array is empty and the catalog has the entry, the
        // dictionary is resolved again before it is returned.
        if (catalog.jeu(PdfNamedAction.b("", 3)) && fields.akrx() == 0)
        {
            acroForm = PdfFileWriter.ResolveObject(catalog.jej(PdfNamedAction.b("", 3))) as PdfDictionary;
        }
        return acroForm;
    }

    private PdfDictionary GetAttachmentDictionary()
    {
        PdfCatalogDictionary catalog = Catalog;
        // Gives null when the entry is absent or does not resolve to a dictionary, which makes
        // Attachments create a new collection.
        PdfDictionary dictionary = PdfFileWriter.ResolveObject(catalog.jej(PdfNamedAction.b("", 8))) as PdfDictionary;
        return dictionary;
    }

    private void Write(PdfOutputStream output)
    {
        output.__n4e07408562bedb8b60ce05c1(this);
        // The page index is rebuilt only after SetCurrentPageNumber has been called.
        if (pageNumbersChanged)
        {
            BuildPageIndex();
        }
        CrossTable.WriteDocument(output);
        spr9887 writer = new spr9887(output);
        this.cki(writer);
    }

    private void CopySource(PdfOutputStream output)
    {
        // Copies the whole source to the output in one block, so the update that follows starts
        // right after the original bytes.
        long length = sourceStream.Length;
        byte[] data = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(data, 0, (int)length);
        output.abzm(data);
    }

    /// <summary>
    /// Reads the whole stream from position zero, walks back over trailing zero bytes and copies
    /// the rest into a new MemoryStream. For example, 1000 bytes ending in 24 zeros give a 976-byte
    /// stream.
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
}
