/*
 * Wraps a loaded PDF and exposes cached views of its catalog: attachments, the interactive form,
 * bookmarks, conformance level and colour space. Each accessor builds its object on first use,
 * keeps it in a private field, and in several cases registers it with the catalog so a later save
 * writes it. Every public constructor takes a path, byte array or stream and passes it through
 * TrimTrailingZeros and then Load, which installs the cross table and catalog that all the
 * accessors read. The accessors therefore work only after a constructor has finished loading. The
 * path and byte-array constructors that take a password also store it as the signature name.
 */
using System;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal partial class SignablePdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password read by LoadEncryption during Load; only the stream-and-password constructor
    /// assigns it, and LoadEncryption replaces a null with an empty string when the file turns out
    /// to be encrypted.
    /// </summary>
    private string password;
    /// <summary>
    /// The trimmed in-memory copy that Load stores; signature byte ranges, the version header,
    /// CopyOriginalData and SaveToFile all read from or write to it.
    /// </summary>
    private Stream inputStream;
    /// <summary>
    /// Result of LoadEncryption; Save compares it with Security.Enabled, and a difference forces a
    /// full rewrite instead of an incremental append.
    /// </summary>
    private bool encrypted;
    private PdfFormWidget formWidget;
    /// <summary>
    /// Set once LoadFormFromAnnotations has run, so Form scans the page annotations at most once
    /// even when that scan finds no fields.
    /// </summary>
    private bool formLoaded;
    private PdfBookmarkCollection bookmarks;
    private bool closeStream;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Scratch target that SaveToFile saves into before it touches inputStream; every constructor
    /// creates it before loading.
    /// </summary>
    private MemoryStream tempStream;
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string signatureName;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; WriteDocument then calls RebuildPageTree before the cross
    /// table is saved.
    /// </summary>
    private bool pageNumbersChanged;
    /// <summary>
    /// Raised by DetectPendingSave while the catalog is loaded, when either of the catalog entries
    /// it inspects holds one of its keys.
    /// </summary>
    private bool pendingSave;
    private string filePath;
    private PdfConformanceLevel conformance;
    private bool isEncrypted;
    /// <summary>
    /// Created on first request by GetPageCollectionAccessor and reused after that.
    /// </summary>
    private PdfPageCollectionAccessor pageCollectionAccessor;

    internal bool HasPendingSave
    {
        get
        {
            return pendingSave;
        }
        set
        {
            pendingSave = value;
        }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        // Each assignment appends to pageNumbers instead of replacing an entry; RebuildPageTree
        // later reads that collection by page index, so the order of assignments decides which
        // page each entry belongs to.
        set
        {
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    internal string GetSignatureName()
    {
        return signatureName;
    }

    internal void SetSignatureName(string value)
    {
        signatureName = value;
    }

    /// <summary>
    /// Gets the collection of attachments.
    /// </summary>
    /// <value>The attachments.</value>
    public override PdfAttachmentCollection Attachments
    {
        // On first read the collection wraps the resolved embedded-files dictionary. If the
        // catalog has none, CreateAttachments builds an empty collection, stores it and registers
        // it with the catalog's names dictionary.
        get
        {
            if (attachments == null)
            {
                var array = GetEmbeddedFilesDictionary();
                if (array == null)
                {
                    CreateAttachments();
                    return attachments;
                }

                // The loaded collection is handed back to the catalog so it is written on save
                // like a newly created one.
                attachments = new PdfAttachmentCollection(array, CrossTable);
                if (attachments != null)
                    Catalog.SetAttachments(attachments);
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only GrayScale and CMYK are kept. Any other stored value, including the field's
            // default, reads back as RGB.
            if ((colorSpace == PdfColorSpace.GrayScale)
         || (colorSpace == PdfColorSpace.CMYK))
                return colorSpace;
            else
                return PdfColorSpace.RGB;
        }
        set
        {
            // Setting any value other than GrayScale or CMYK stores RGB, so the field never holds
            // a value the getter would translate.
            if ((value == PdfColorSpace.GrayScale)
             || (value == PdfColorSpace.CMYK))
            {
                colorSpace = value;
            }
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
        set
        {
            isEncrypted = value;
        }
    }

    /// <summary>
    /// Gets the <see cref="PdfFormWidget"/> object.
    /// </summary>
    /// <value>The form.</value>
    public override PdfForm Form
    {
        // Resolution order: the cached widget, then the catalog's form dictionary, then the
        // one-time annotation scan. A null result means none of these produced a form.
        get
        {
            // A cached widget is returned as is, without looking at the catalog again.
            if (formWidget != null)
                return formWidget;

            PdfDictionary formDictionary = GetFormDictionary();
            // With no form dictionary, a new empty form is created and linked into the catalog
            // only when IsEncrypted is set. Otherwise formWidget stays null and the annotation
            // fallback below gets its chance.
            if (formDictionary == null)
            {
                if (IsEncrypted)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.SetEntry(Pdf3DAnnotation.b("", 12), new PdfReference((IPdfReferenceHolder)formWidget));
                    Catalog.SetForm(formWidget);
                }
            }
            else
            {
                formWidget = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.SetForm(formWidget);
                // Unless field loading is switched off globally, each page that is a PdfPageWidget
                // initializes its fields. The page list is reached through the document that owns
                // the form's cross table.
                if (!PdfPageBase.SkipFieldLoading)
                {
                    int pageIndex = 0;
                    while (pageIndex < (formWidget.CrossTable.GetDocument() as SignablePdfDocument).Pages.Count)
                    {
                        PdfPageWidget pageWidget = (formWidget.CrossTable.GetDocument() as SignablePdfDocument).Pages[pageIndex] as PdfPageWidget;
                        if (pageWidget != null)
                            pageWidget.InitializeFields();
                        ++pageIndex;
                    }
                }
            }

            // The fallback runs at most once per document because formLoaded is set first, even
            // when the scan adds nothing.
            if (formWidget == null && !formLoaded)
            {
                formLoaded = true;
                LoadFormFromAnnotations();
            }
            return formWidget;
        }
    }

    /// <summary>
    /// Builds a form from the terminal annotations of each widget page when the catalog has no form
    /// dictionary. The throwaway widget only acts as the factory for CreateField. The real form is
    /// created and linked into the catalog when the first annotation yields a field, and then
    /// receives each later field together with its annotation.
    /// </summary>
    private void LoadFormFromAnnotations()
    {
        PdfFormWidget new_widget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // When field loading is switched off, the method returns before any scan and formWidget
        // stays null.
        if (PdfPageBase.SkipFieldLoading)
            return;
        for (int pageIndex = 0; pageIndex < Pages.Count; ++pageIndex)
        {
            if (Pages[pageIndex] is PdfPageWidget)
            {
                PdfPageWidget pageWidget = Pages[pageIndex] as PdfPageWidget;
                foreach (PdfDictionary annotation in pageWidget.TerminalAnnotation)
                {
                    field = new_widget.FieldsWidget.CreateField(annotation);
                    if (field != null)
                    {
                        if (formWidget != null)
                        {
                            formWidget.TerminalFields.Add(annotation);
                            formWidget.FieldsWidget.Add(field);
                        }
                        else
                        {
                            formWidget = new PdfFormWidget(CrossTable);
                            Catalog.SetForm(formWidget);
                            formWidget.TerminalFields.Add(annotation);
                            formWidget.FieldsWidget.Add(field);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Gets the Bookmark.
    /// </summary>
    /// <value>The bookmarks.</value>
    public override PdfBookmarkCollection GetBookmarks()
    {
        // On first call the outline is loaded from the catalog entry when it exists and then
        // initialized. Otherwise CreateBookmarks makes an empty collection and links it into the
        // catalog. The result is cached for later calls.
        if (bookmarks == null)
        {
            if (Catalog.ContainsKey(Pdf3DAnnotation.b("", 17)))
            {
                var array = PdfObjectResolver.Resolve(Catalog.GetItem(Pdf3DAnnotation.b("", 17))) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(array, CrossTable);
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
    /// One accessor per document, created lazily and reused.
    /// </summary>
    internal PdfPageCollectionAccessor GetPageCollectionAccessor()
    {
        if (pageCollectionAccessor == null)
        {
            pageCollectionAccessor = new PdfPageCollectionAccessor(this);
        }
        return pageCollectionAccessor;
    }

    /// <summary>
    /// Gets the conformance level.
    /// </summary>
    /// <value>The conformance level.</value>
    public override PdfConformanceLevel Conformance
    {
        // A level that is not None, whether found earlier or assigned through the setter, is
        // returned at once without rescanning.
        get
        {
            if (conformance != PdfConformanceLevel.None)
                return conformance;

            // First source: an array in the catalog. Each dictionary element is checked by its
            // name entry. One match sets Pdf_A1B. Another match that also needs a matching string
            // in the document information sets Pdf_X1A2001. The first hit stops the loop.
            var catalog = Catalog.GetItem(Pdf3DAnnotation.b("", 18)) as PdfArray;
            if (catalog != null)
            {
                for (var i = 0; i < catalog.GetCount(); i++)
                {
                    var reference = catalog.GetItem(i) as PdfDictionary;
                    if (reference == null)
                        continue;

                    var d = reference.GetItem(Pdf3DAnnotation.b("", 18)) as PdfName;
                    if (d.GetValue() == Pdf3DAnnotation.b("", 18))
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (d.GetValue() == Pdf3DAnnotation.b("", 18)
                        && DocumentInformation.Dictionary.ContainsKey(Pdf3DAnnotation.b("", 18)))
                    {
                        var meta = DocumentInformation.Dictionary.GetItem(Pdf3DAnnotation.b("", 18)) as PdfString;
                        if (meta.GetValue() == Pdf3DAnnotation.b("", 18))
                        {
                            conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When the catalog array exists and its scan gave anything but Pdf_A1B (including
            // None), that result is returned and XMP is not read.
            if (catalog != null && conformance != PdfConformanceLevel.Pdf_A1B)
                return conformance;

            // Second source: the XMP packet, searched two levels deep for a node whose two named
            // attributes, or two named child elements, carry the expected values. The first hit
            // sets Pdf_A1B and leaves both loops.
            var display = Pdf3DAnnotation.b("", 18);
            var mode = Pdf3DAnnotation.b("", 18);
            var xmpm = DocumentInformation.XmpMetadata.Xmpmeta;
            bool has_display = false;
            foreach (XmlNode node in xmpm.ChildNodes)
            {
                foreach (XmlNode child_node in node.ChildNodes)
                {
                    var attribute = child_node.Attributes[display];
                    var attribute1 = child_node.Attributes[mode];
                    if (attribute != null && attribute1 != null
                        && attribute.Value == Pdf3DAnnotation.b("", 18)
                        && attribute1.Value == Pdf3DAnnotation.b("", 18))
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        has_display = true;
                        break;
                    }
                    if (child_node.InnerXml.Contains(Pdf3DAnnotation.b("", 18))
                        && child_node[display] != null && child_node[display].InnerText == Pdf3DAnnotation.b("", 18)
                        && child_node[mode] != null && child_node[mode].InnerText == Pdf3DAnnotation.b("", 18))
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        has_display = true;
                        break;
                    }
                }

                if (has_display)
                    break;
            }

            // Without an XMP hit the level becomes None. A Pdf_A1B from the catalog scan is
            // therefore kept only when the XMP search confirms it.
            if (!has_display)
                conformance = PdfConformanceLevel.None;

            return conformance;
        }
        // An assigned level other than None short-circuits every later read of the getter.
        set
        {
            conformance = value;
        }
    }

    /// <summary>
    /// Chains to the private constructor, which disposes the opened file stream once its bytes are
    /// copied. closeStream then makes Dispose close the in-memory copy, and filePath lets
    /// SaveToFile write back to the same file.
    /// </summary>
    public SignablePdfDocument(string filePath) : this(OpenFile(filePath), true)
    {
        closeStream = true;
        this.filePath = filePath;
    }

    /// <summary>
    /// Chains to the stream-and-password constructor, so the password is checked during Load. It is
    /// also kept as the signature name.
    /// </summary>
    public SignablePdfDocument(string filePath, string password) : this(OpenFile(filePath), password)
    {
        closeStream = true;
        SetSignatureName(password);
        this.filePath = filePath;
    }

    /// <summary>
    /// Creates the document from the binary array.
    /// </summary>
    /// <param name="data">The PDF binary array.</param>
    public SignablePdfDocument(byte[] data) : this(CreateStream(data), true)
    {
        // The MemoryStream around the array is disposed by the private constructor after trimming.
        // closeStream applies to the trimmed copy.
        closeStream = true;
    }

    /// <summary>
    /// Creates the document from the binary array.
    /// </summary>
    /// <param name="data">The PDF binary array.</param>
    /// <param name="password">The password.</param>
    public SignablePdfDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        // Same path as the byte-array overload, but the password reaches LoadEncryption and is
        // also kept as the signature name.
        SetSignatureName(password);
        closeStream = true;
    }

    /// <summary>
    /// Throws ArgumentNullException on a null stream before reading anything. Otherwise it copies
    /// the input without trailing zero bytes, disposes the original when asked, and loads from the
    /// copy.
    /// </summary>
    private SignablePdfDocument(Stream stream, bool disposeStream)
    {
        tempStream = new MemoryStream();
        Stream stretchedStream;
        if (stream == null)
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 10));

        // Trimming comes first, so the source can be disposed before Load reads from the copy.
        stretchedStream = TrimTrailingZeros(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }
        Load(stretchedStream);

    }
    /// <summary>
    /// The caller's stream is only read and is never disposed here. closeStream, set after Load
    /// succeeds, refers to the trimmed copy that Load stored.
    /// </summary>
    public SignablePdfDocument(Stream stream)
    {
        tempStream = new MemoryStream();
        Stream stretchedStream;

        if (stream == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 4));
        }

        stretchedStream = TrimTrailingZeros(stream);
        Load(stretchedStream);
        closeStream = true;
    }
    /// <summary>
    /// Both arguments are required and each null throws ArgumentNullException. closeStream stays
    /// false unless an overload that chains here sets it afterwards.
    /// </summary>
    public SignablePdfDocument(Stream stream, string password)
    {
        tempStream = new MemoryStream();
        Stream stretchedStream;

        if (stream == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 16));
        }

        if (password == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 16));
        }
        // Must be assigned before Load, because LoadEncryption checks this password against the
        // file's encryption dictionary.
        this.password = password;

        stretchedStream = TrimTrailingZeros(stream);
        Load(stretchedStream);
    }
}
