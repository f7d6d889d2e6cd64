/*
 * Wraps the document catalog dictionary and keeps typed objects (sections, form, viewer
 * preferences, attachment name tree, XMP metadata) beside its entries. Some setters also write a
 * PdfReference under a key, but only when the value changes. The loading constructor wraps an
 * existing dictionary, resolves the name-tree entry or records that it is absent, then parses the
 * stored XMP metadata. Lock(this) is called only after both of these steps.
 */
using System;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Xmp;

/// <summary>
/// Represents the pdf document's catalog dictionary.
/// </summary>
internal class DocumentCatalog : PdfDictionary
{
    /// <summary>
    /// Only the sections, form and viewer-preference setters, together with
    /// InitializeFormDictionary, write into the dictionary. Attachments, form widget and XMP
    /// metadata are only held in their fields.
    /// </summary>
    PdfSectionCollection sections;

    PdfAttachmentCollection attachments;

    PdfViewerPreferences viewerPreferences;

    AttachmentNameTree nameTree;

    XmpMetadata xmpMetadata;

    PdfForm form;

    PdfFormWidget formWidget;

    /// <summary>
    /// Set only by the loading constructor when the entry does not resolve to a dictionary.
    /// GetFormDictionary then returns null instead of creating a tree.
    /// </summary>
    bool nameTreeMissing = false;
    PdfDictionary previousViewerPreferences = new PdfDictionary();
    internal DocumentCatalog()
    {
        int stringId = 14;
        kkp(PdfNamedAction.b("", stringId), new PdfName(PdfNamedAction.b("", stringId)));
    }

    internal DocumentCatalog(SignedPdfDocument secondaryDoc, PdfDictionary dic) : base(dic)
    {
        previousViewerPreferences = new PdfDictionary();
        int stringId = 17;
        appy = secondaryDoc;
        PdfDictionary form = ObjectResolver2.aicp(kkq(PdfNamedAction.b("", stringId))) as PdfDictionary;
        if (form == null)
        {
            nameTreeMissing = true;
        }
        else
        {
            nameTree = new AttachmentNameTree(form);
        }
        LoadXmpMetadata();
        Lock(this);
    }

    public PdfViewerPreferences GetViewerPreferences()
    {
        return viewerPreferences;
    }

    public void SetViewerPreferences(PdfViewerPreferences value)
    {
        int stringId = 2;
        if (viewerPreferences != value)
        {
            viewerPreferences = value;
            // With no existing entry, or no owning document, the new reference is simply written.
            // Otherwise the old entry is captured first: a dictionary entry is copied, and a
            // reference entry is kept as is. That captured value is passed to kko after the new
            // reference is stored.
            if (kkq(PdfNamedAction.b("", stringId)) == null || GetOwner() == null)
            {
                kkp(PdfNamedAction.b("", stringId), new PdfReference(value));
            }
            else
            {
                previousViewerPreferences = kkq(PdfNamedAction.b("", stringId)) as PdfDictionary;

                PdfReference oldValue = kkq(PdfNamedAction.b("", stringId)) as PdfReference;
                kkp(PdfNamedAction.b("", stringId), new PdfReference(value));
                if (previousViewerPreferences == null)
                {
                    kko(PdfNamedAction.b("", stringId), oldValue);
                }
                else
                {
                    kko(PdfNamedAction.b("", stringId), new PdfDictionary(previousViewerPreferences));
                }
            }
        }
    }

    internal SignedPdfDocument GetOwner()
    {
        return appy;
    }

    public PdfForm GetForm()
    {
        return form;
    }

    public void SetForm(PdfForm value)
    {
        int stringId = 5;
        if (form != value)
        {
            form = value;
            kkp(PdfNamedAction.b("", stringId), new PdfReference(form));
        }
    }

    /// <summary>
    /// Lazily creates and registers an empty name tree on first call, unless the loaded catalog
    /// lacked the entry.
    /// </summary>
    public AttachmentNameTree GetFormDictionary()
    {
        if (!nameTreeMissing)
        {
            InitializeFormDictionary();
        }
        return nameTree;
    }

    /// <summary>
    /// Returns null both when the key is absent and when the resolved value is not a dictionary.
    /// </summary>
    internal PdfDictionary GetPagesNode()
    {
        int stringId = 8;
        if (kla(PdfNamedAction.b("", stringId)))
        {
            return ObjectResolver2.aicp(kkq(PdfNamedAction.b("", stringId))) as PdfDictionary;
        }

        return null;
    }

    internal PdfDictionary GetOrAddDictionary()
    {
        int stringId = 10;
        // A new empty dictionary is stored and kld(true) is called only on this path. An existing
        // entry is resolved and returned, or null if it is not a dictionary.
        if (!kla(PdfNamedAction.b("", stringId)))
        {
            PdfDictionary di = new PdfDictionary();
            kkp(PdfNamedAction.b("", stringId), di);
            kld(true);
            return di;
        }

        return ObjectResolver2.aicp(kkq(PdfNamedAction.b("", stringId))) as PdfDictionary;
    }

    internal PdfFormWidget GetFormWidget()
    {
        return formWidget;
    }

    internal void SetFormWidget(PdfFormWidget value)
    {
        int stringId = 16;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", stringId));
        }
        formWidget = value;
    }

    internal PdfSectionCollection GetSections()
    {
        return sections;
    }

    internal void SetSections(PdfSectionCollection value)
    {
        int stringId = 11;
        if (sections != value)
        {
            sections = value;
            kkp(PdfNamedAction.b("", stringId), new PdfReference(value));
        }
    }

    internal PdfAttachmentCollection GetAttachments()
    {
        return attachments;
    }

    internal void SetAttachments(PdfAttachmentCollection value)
    {
        int stringId = 14;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", stringId));
        }

        attachments = value;
    }

    internal XmpMetadata GetXmpMetadata()
    {
        return xmpMetadata;
    }

    internal void SetXmpMetadata(XmpMetadata value)
    {
        int stringId = 12;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", stringId));
        }

        xmpMetadata = value;
    }

    internal void InitializeFormDictionary()
    {
        if (nameTree == null)
        {
            nameTree = new AttachmentNameTree();
            PdfReference createFormObj = new PdfReference(nameTree);
            int stringId = 16;
            kkp(PdfNamedAction.b("", stringId), createFormObj);
        }
    }

    void LoadXmpMetadata()
    {
        MemoryStream ms = null;
        int stringId = 13;
        // With no stream under the key, xmpMetadata stays null. A failed second parse also leaves
        // it null.
        PdfStream _xmp = ObjectResolver2.aicp(kkq(PdfNamedAction.b("", stringId))) as PdfStream;
        if (_xmp != null)
        {
            if (_xmp.thn())
            {
                _xmp.thp();
            }
            ms = new MemoryStream(_xmp.thl());
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities that the metadata
            // refers to.
            doc.XmlResolver = null;
            try
            {
                doc.Load(ms);
            }
            catch (XmlException)
            {
                try
                {
                    _xmp.thp();
                    ms = new MemoryStream(_xmp.thl());
                    doc.Load(ms);
                }
                catch (Exception)
                {
                    return;
                }
            }
            xmpMetadata = new XmpMetadata(doc);
            xmpMetadata.afe(_xmp);
            xmpMetadata.aeu = true;
        }
    }
    /// <summary>
    /// Builds one dictionary with six entries (five named or string values and one empty string).
    /// It places that dictionary at index 0 of a new array and stores the array in the catalog.
    /// </summary>
    internal void BuildDictionaryEntries()
    {
        int stringId = 7;
        PdfDictionary acObj = new PdfDictionary();
        acObj.kkp(PdfNamedAction.b("", stringId), new PdfName(PdfNamedAction.b("", stringId)));
        acObj.kkp(PdfNamedAction.b("", stringId), new PdfString(PdfNamedAction.b("", stringId)));
        acObj.kkp(PdfNamedAction.b("", stringId), new PdfString(string.Empty));
        acObj.kkp(PdfNamedAction.b("", stringId), new PdfString(PdfNamedAction.b("", stringId)));
        acObj.kkp(PdfNamedAction.b("", stringId), new PdfName(PdfNamedAction.b("", stringId)));
        acObj.kkp(PdfNamedAction.b("", stringId), new PdfString(PdfNamedAction.b("", stringId)));
        PdfArray arry = new PdfArray();
        arry.__n5feceb66ffc86f38d952786c(0, acObj);
        kkp(PdfNamedAction.b("", stringId), arry);
    }
}
