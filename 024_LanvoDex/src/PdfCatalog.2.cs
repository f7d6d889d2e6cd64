/*
 * Represents a document catalog dictionary and the objects hung from it: pages, viewer
 * preferences, forms, attachments and XMP metadata. The loading constructor wraps an existing
 * dictionary. It decides whether an AcroForm dictionary is present, then parses the metadata
 * stream through OpenDocument. Most setters store the object and write a reference to it into the
 * matching catalog entry. Lazy helpers such as EnsureAcroForm and GetOrCreateDictionary add
 * entries only when they are first needed.
 */
using System;
using System.IO;
using System.Xml;

using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class PdfCatalog : PdfDictionary
{
    PdfSectionCollection m_sections;
    PdfAttachmentCollection m_attachmentCollection;
    PdfViewerPreferences m_viewerPreferences;
    PdfAcroForm m_acroForm;
    XmpMetadata m_xmpMetadata;
    PdfForm m_form;
    private PdfFormWidget m_formWidget;
    bool m_newcatalog;
    /// <summary>
    /// Working dictionary used by the ViewerPreferences setter to hold the previous entry.
    /// </summary>
    PdfDictionary m_catalog = new PdfDictionary();

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfCatalog"/> class.
    /// </summary>
    internal PdfCatalog()
    {
        SetProperty("MDP", new PdfName("MDP"));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfCatalog"/> class.
    /// </summary>
    /// <param name="document">The loaded document.</param>
    /// <param name="dictionary">The dictionary.</param>
    internal PdfCatalog(SignedPdfDocument document, PdfDictionary dictionary)
        : base(dictionary)
    {
        m_loadedDocument = document;
        PdfDictionary form = PdfReferenceResolver.Resolve(GetItem("Metadata")) as PdfDictionary;
        // With no dictionary found, the catalog is flagged as new, and the AcroForm getter then
        // returns m_acroForm without creating one.
        if (form == null)
            m_newcatalog = true;
        else
            m_acroForm = new PdfAcroForm(form);
        OpenDocument();
        Bind(this);
    }

    #endregion

    #region Helpers
    public PdfViewerPreferences ViewerPreferences
    {
        get
        {
            return m_viewerPreferences;
        }
        set
        {
            if (m_viewerPreferences == value)
                return;
            m_viewerPreferences = value;
            // A missing entry, or a catalog that does not belong to a loaded document, just gets a
            // reference to the new preferences.
            if (GetItem("ViewerPreferences") == null || LoadedDocument == null)
            {
                SetProperty("ViewerPreferences", new PdfReference(value));
                return;
            }
            m_catalog = GetItem("ViewerPreferences") as PdfDictionary;
            PdfReference reference = GetItem("ViewerPreferences") as PdfReference;
            SetProperty("ViewerPreferences", new PdfReference(value));
            // For a loaded document, the entry is finally written as a copy of the previous
            // dictionary, or as the previous reference if the old entry was not a dictionary.
            if (m_catalog != null)
                SetItem("ViewerPreferences", new PdfDictionary(m_catalog));
            else
                SetItem("ViewerPreferences", reference);
        }
    }

    internal SignedPdfDocument LoadedDocument
    {
        get
        {
            return m_loadedDocument;
        }
    }

    public PdfForm Form
    {
        get
        {
            return m_form;
        }
        set
        {
            if (m_form == value)
                return;
            m_form = value;
            SetProperty("AcroForm", new PdfReference(m_form));
        }
    }

    /// <summary>
    /// On a catalog that is not flagged as new, reading this property creates and registers an
    /// empty AcroForm the first time.
    /// </summary>
    public PdfAcroForm AcroForm
    {
        get
        {
            if (!m_newcatalog)
                EnsureAcroForm();
            return m_acroForm;
        }
    }

    /// <summary>
    /// Gives null both when the entry is absent and when it resolves to something other than a
    /// dictionary; it never adds anything.
    /// </summary>
    internal PdfDictionary FindDictionary
    {
        get
        {
            PdfDictionary dictionary = null;
            if (ContainsKey(""))
                dictionary = PdfReferenceResolver.Resolve(GetItem("")) as PdfDictionary;
            return dictionary;
        }
    }

    internal PdfDictionary GetOrCreateDictionary()
    {
        PdfDictionary dictionary = null;
        // An existing entry that resolves to a non-dictionary makes this return null rather than
        // replacing it.
        if (ContainsKey(""))
        {
            dictionary = PdfReferenceResolver.Resolve(GetItem("")) as PdfDictionary;
        }
        else
        {
            dictionary = new PdfDictionary();
            SetProperty("", dictionary);
            // The catalog is marked modified only when a new dictionary has been added.
            SetModified(true);
        }
        return dictionary;
    }

    internal PdfFormWidget FormWidget
    {
        get
        {
            return m_formWidget;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");

            m_formWidget = value;
        }

    }

    internal PdfSectionCollection Sections
    {
        get
        {
            return m_sections;
        }
        set
        {
            if (m_sections != value)
            {
                m_sections = value;
                SetProperty("Pages", new PdfReference(value));
            }
        }
    }

    internal PdfAttachmentCollection Attachments
    {
        get
        {
            return m_attachmentCollection;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_attachmentCollection = value;
        }
    }

    internal XmpMetadata Metadata
    {
        get
        {
            return m_xmpMetadata;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_xmpMetadata = value;
        }
    }

    /// <summary>
    /// Creates the form only once; later calls leave the existing m_acroForm and catalog entry
    /// alone.
    /// </summary>
    internal void EnsureAcroForm()
    {
        if (m_acroForm == null)
        {
            m_acroForm = new PdfAcroForm();
            PdfReference field = new PdfReference(m_acroForm);
            SetProperty("AcroForm", field);
        }
    }

    /// <summary>
    /// Reads the XMP metadata stream of the catalog.
    /// </summary>
    private void OpenDocument()
    {
        PdfObject item = GetItem("Metadata");
        MetadataStream stream = PdfReferenceResolver.Resolve(item) as MetadataStream;
        if (stream == null)
            return;
        // Compressed metadata is inflated before its bytes are handed to the XML parser.
        if (stream.IsCompressed)
            stream.Decompress();
        MemoryStream ms = new MemoryStream(stream.Data);
        XmlDocument doc = new XmlDocument();
        // With no resolver, the XML loader does not fetch external entities or DTDs referenced by
        // the metadata.
        doc.XmlResolver = null;
        try
        {
            doc.Load(ms);
        }
        catch (XmlException)
        {
            try
            {
                stream.Decompress();
                ms = new MemoryStream(stream.Data);
                doc.Load(ms);
            }
            catch (Exception)
            {
                return;
            }
        }
        m_xmpMetadata = new XmpMetadata(doc);
        m_xmpMetadata.XmpStream = stream;
        // The parsed metadata keeps its source stream and is flagged as changed.
        m_xmpMetadata.Changed = true;
    }

    /// <summary>
    /// Builds one dictionary of six name and string entries, places it as the only element of a new
    /// array, and stores that array in the catalog. This replaces any array already held under that
    /// key.
    /// </summary>
    internal void BuildDefaultEntries()
    {
        PdfDictionary entry = new PdfDictionary();
        entry.SetProperty("", new PdfName(""));
        entry.SetProperty("", new PdfString(""));
        entry.SetProperty("", new PdfString(string.Empty));
        entry.SetProperty("", new PdfString(""));
        entry.SetProperty("", new PdfName(""));
        entry.SetProperty("", new PdfString(""));
        PdfArray entries = new PdfArray();
        entries.Insert(0, entry);
        SetProperty("", entries);
    }
    #endregion
}
