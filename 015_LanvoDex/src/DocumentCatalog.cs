/*
 * Wraps the PDF catalog dictionary: it either builds a fresh one tagged as a Catalog or adopts a
 * parsed dictionary from an editable document. It exposes the catalog's sub-objects (page
 * sections, form, viewer preferences, attachment name tree, XMP metadata) as properties. The
 * Sections, Form and ViewerPreferences setters also write an indirect reference into the
 * dictionary, while the other setters only cache the value. When it adopts a parsed dictionary,
 * the constructor sets up the name tree and parses the metadata before it calls MarkClean.
 */
using System;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal class DocumentCatalog : PdfObjectDictionary
{

    #region fields

    PdfSectionCollection m_sections;
    PdfAttachmentCollection m_attachment;
    PdfViewerPreferences m_viewerPreferences;
    AttachmentNameTree m_attachmentNames;
    XmpMetadata m_xmpMetadata;
    PdfForm m_fm;
    PdfFormWidget m_pdfFormWidget;
    /// <summary>
    /// Set only by the loading constructor, when Pages does not resolve to a dictionary; while it
    /// is false, reading AttachmentNames creates a tree if none exists.
    /// </summary>
    bool m_namesMissing;
    /// <summary>
    /// Starts empty and is overwritten by the ViewerPreferences setter with the existing entry when
    /// that entry is a direct dictionary.
    /// </summary>
    PdfObjectDictionary m_viewerPreferencesDictionary = new PdfObjectDictionary();
    EditablePdfDocument m_document;
    #endregion

    #region constructors

    internal DocumentCatalog()
    {
        this.SetItem("Type", new PdfName("Catalog"));
    }

    internal DocumentCatalog(EditablePdfDocument document, PdfObjectDictionary dictionary)
        : base(dictionary)
    {
        m_document = document;
        // The entry goes through ResolveObject and is cast; if the result is not a dictionary, no
        // name tree is built and the missing flag is set instead, leaving m_attachmentNames null.
        PdfObjectDictionary treeDictionary = PdfFileWriter.ResolveObject(this.GetItem("Pages")) as PdfObjectDictionary;
        if (treeDictionary != null)
        {
            m_attachmentNames = new AttachmentNameTree(treeDictionary);
        }
        else
        {
            m_namesMissing = true;
        }
        // LoadMetadata may call WriteReferencedObjects on the metadata stream, so it runs before
        // MarkClean below.
        LoadMetadata();
        MarkClean(this);
    }
    #endregion

    #region properties
    /// <summary>
    /// Represents PDF file view preferences.
    /// </summary>
    public PdfViewerPreferences ViewerPreferences
    {
        get
        {
            return m_viewerPreferences;
        }
        set
        {
            // Assigning the same instance again does nothing, so no new indirect entry is written.
            if (m_viewerPreferences != value)
            {
                m_viewerPreferences = value;
                // With no existing entry, or with no owning document (the parameterless
                // constructor leaves it null), the value is simply referenced and PutEntry is not
                // called.
                if (GetItem("ViewerPreferences") == null || Document == null)
                {
                    SetItem("ViewerPreferences", new IndirectObjectEntry(value));
                    return;
                }
                // The old entry is captured under two casts before SetItem replaces it: one keeps
                // it if it is a direct dictionary, the other if it is an indirect entry.
                m_viewerPreferencesDictionary = GetItem("ViewerPreferences") as PdfObjectDictionary;
                IndirectObjectEntry previous = GetItem("ViewerPreferences") as IndirectObjectEntry;
                SetItem("ViewerPreferences", new IndirectObjectEntry(value));
                // PutEntry gets the previous indirect entry when the old value was not a direct
                // dictionary, otherwise a new dictionary built from the old one.
                if (m_viewerPreferencesDictionary == null)
                {
                    PutEntry("ViewerPreferences", previous);
                }
                else
                {
                    PutEntry("ViewerPreferences", new PdfObjectDictionary(m_viewerPreferencesDictionary));
                }
            }
        }
    }

    internal EditablePdfDocument Document
    {
        get
        {
            return m_document;
        }
    }

    internal PdfFormWidget PdfFormWidget
    {
        get
        {
            return m_pdfFormWidget;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("Widget");
            else
                m_pdfFormWidget = value;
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
                // Pages is replaced by a reference to the new collection only when the instance
                // changes.
                SetItem("Pages", new IndirectObjectEntry(m_sections));
            }
        }
    }
    internal PdfAttachmentCollection Attachment
    {
        get
        {
            return m_attachment;
        }
        set
        {
            if (null == value)
                throw new ArgumentNullException("Attachment");
            else
                m_attachment = value;
        }
    }

    internal XmpMetadata XmpMetadata
    {
        get
        {
            return m_xmpMetadata;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("Metadata");
            else
                m_xmpMetadata = value;
        }
    }

    public AttachmentNameTree AttachmentNames
    {
        get
        {
            // While the flag is false, reading can add a new tree to the catalog; when it is set,
            // the getter returns the null field the constructor left.
            if (!m_namesMissing)
            {
                CreateAttachmentNames();
            }
            return m_attachmentNames;
        }
    }

    internal PdfObjectDictionary LookupDictionary
    {
        get
        {
            PdfObjectDictionary dictionary = null;
            // Returns null both when the key is absent and when it does not resolve to a
            // dictionary; unlike GetOrCreateDictionary it never adds an entry.
            if (ContainsName(""))
            {
                dictionary = PdfFileWriter.ResolveObject(GetItem("")) as PdfObjectDictionary;
            }
            return dictionary;
        }
    }
    #endregion

    #region Form

    public PdfForm Form
    {
        get
        {
            return this.m_fm;
        }
        set
        {
            if (this.m_fm != value)
            {
                this.m_fm = value;
                this.SetItem("AcroForm", new IndirectObjectEntry(this.m_fm));
            }
        }
    }

    internal PdfObjectDictionary GetOrCreateDictionary()
    {
        PdfObjectDictionary dictionary = null;
        // A key that exists but resolves to a non-dictionary yields null, and no dictionary is
        // created.
        if (ContainsName(""))
        {
            dictionary = PdfFileWriter.ResolveObject(GetItem("")) as PdfObjectDictionary;
        }
        else
        {
            dictionary = new PdfObjectDictionary();
            this.SetItem("", dictionary);
            // Only this creation path calls SetIsDirty; CreateAttachmentNames below calls SetItem
            // without it.
            SetIsDirty(true);
        }
        return dictionary;
    }

    internal void CreateAttachmentNames()
    {
        // A tree already loaded or created earlier is kept, so repeated calls add no entry.
        if (m_attachmentNames == null)
        {
            m_attachmentNames = new AttachmentNameTree();
            IndirectObjectEntry entry = new IndirectObjectEntry(m_attachmentNames);
            this.SetItem("", entry);
        }
    }

    private void LoadMetadata()
    {
        IEnabledState item = GetItem("Metadata");
        PdfStream stream = PdfFileWriter.ResolveObject(item) as PdfStream;
        if (stream == null)
        {
            return;
        }
        // A dirty stream runs WriteReferencedObjects before its Bytes are read.
        if (stream.IsDirty)
        {
            stream.WriteReferencedObjects();
        }
        MemoryStream ms = new MemoryStream(stream.Bytes);
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, XmlDocument does not fetch external DTDs or entities while parsing.
        xmlDoc.XmlResolver = null;
        try
        {
            xmlDoc.Load(ms);
        }
        catch (XmlException)
        {
            // On malformed XML the stream's objects are written, its bytes reread, and the parse
            // retried once; if that also fails, the method returns with no metadata set.
            try
            {
                stream.WriteReferencedObjects();
                ms = new MemoryStream(stream.Bytes);
                xmlDoc.Load(ms);
            }
            catch (Exception)
            {
                return;
            }
        }
        // Metadata is attached only after a successful parse; it keeps the source stream and flags
        // its schema information for update.
        m_xmpMetadata = new XmpMetadata(xmlDoc);
        m_xmpMetadata.XmlStreamValue = stream;
        m_xmpMetadata.UpdateXmpMetaSchemaInformation = true;
    }

    /// <summary>
    /// Fills a dictionary through six SetItem calls, places it as the only element of a new array
    /// at index 0, and sets the array on the catalog.
    /// </summary>
    internal void AddDefaultArrayEntry()
    {
        PdfObjectDictionary entry = new PdfObjectDictionary();
        entry.SetItem("", new PdfName(""));
        entry.SetItem("", new PdfString(""));
        entry.SetItem("", new PdfString(string.Empty));
        entry.SetItem("", new PdfString(""));
        entry.SetItem("", new PdfName(""));
        entry.SetItem("", new PdfString(""));
        PdfArray2 array = new PdfArray2();
        array.Insert(0, entry);
        this.SetItem("", array);
    }
    #endregion
}
