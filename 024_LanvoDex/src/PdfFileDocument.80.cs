/*
 * Properties and constructors of a loaded PDF document. Most getters build a wrapper from catalog
 * or trailer dictionaries on first use and cache it in a field, so later reads return the same
 * object. The stream constructor loads a trimmed in-memory copy, while the password constructor
 * keeps the caller's stream. The PageNumber setter queues labels that ApplyPageNumbers writes into
 * the catalog during save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Widget;

internal partial class PdfFileDocument : PdfDocumentBase, System.IDisposable
{
    #region Properties

    /// <summary>
    /// Reads and writes the isClosed field; CheckForm sets it to true during load.
    /// </summary>
    internal bool IsExternalSecurityManagerSet
    {
        get { return isClosed; }
        set { isClosed = value; }
    }

    /// <summary>
    /// Each assignment appends to the label collection rather than replacing it and marks labels
    /// for the next save. The getter returns the separate pageNumber field, which the setter does
    /// not change.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        set
        {
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();
            pageNumbersModified = true;
            pageNumbers.Add(value);
        }
        get
        {
            return pageNumber;
        }
    }

    /// <summary>
    /// Stored in the subject field; the password constructors in the other partial assign the
    /// password to it.
    /// </summary>
    internal string Path
    {
        get { return subject; }
        set { subject = value; }
    }

    /// <summary>
    /// Returns collection of file attachments.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
    {
        // Built only when the catalog has a names dictionary; otherwise it returns null until
        // CreateAttachmentsCollection is called.
        get
        {
            if (attachments == null)
            {
                ObjectDictionary documentNamesObject = GetNamesDictionary();
                if (documentNamesObject != null)
                {
                    attachments = new LanvoDex.Attachments.PdfAttachmentCollection(documentNamesObject, CrossTable);
                    Catalog.SetAttachments(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Any value other than CMYK or GrayScale is stored and reported as RGB.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        get 
        {
            if (colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale)
            {
                return LanvoDex.Graphics.PdfColorSpace.GrayScale;
            }
            else if (colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK)
            {
                return LanvoDex.Graphics.PdfColorSpace.CMYK;
            }
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        set 
        {
            if (value == LanvoDex.Graphics.PdfColorSpace.CMYK)
            {                    
                colorSpace = LanvoDex.Graphics.PdfColorSpace.CMYK;
            }
            else if (value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
            {                    
                colorSpace = LanvoDex.Graphics.PdfColorSpace.GrayScale;
            }
            else
            {
                colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
            }
                            
        }
    }

    /// <summary>
    /// Returns interactive form.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form
    {
        // Returns null when the catalog has no form dictionary. Otherwise the widget is built once
        // and, unless widgets are suppressed globally, every page of the document that owns the
        // cross table that is a PdfPageWidget gets its widgets initialized.
        get
        {
            if (formWidget == null)
            {
                ObjectDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    formWidget = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(formWidget);
                    if (!PdfPageBase.SuppressWidgets)
                    {
                        for (int i = 0; i < (formWidget.CrossTable.Document as PdfFileDocument).Pages.Count; i++)
                        {
                            PdfPageWidget pageWidget = (formWidget.CrossTable.Document as PdfFileDocument).Pages[i] as PdfPageWidget;
                            if (pageWidget != null)
                                pageWidget.InitializeWidgets();
                        }
                    }
                }
            }
            return formWidget;
        }
    }

    /// <summary>
    /// Gets bookmarks of this document.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
    {
        // An existing Outlines entry is loaded and initialized once. Without one, reading this
        // property creates an empty collection and adds an entry to the catalog, so a mere read
        // changes the document.
        get
        {
            if (Catalog.ContainsKey("Outlines") && bookmarks == null)
            {
                ObjectDictionary outline = CrossTableReader.Dereference(Catalog["Outlines"]) as ObjectDictionary;
                bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outline, CrossTable);
                bookmarks.InitBookmarks();
                return bookmarks;
            }
            if (bookmarks == null)
            {
                bookmarks = CreateBookmarkCollection();
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Gets PDF conformance level of this document.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel ConformanceLevel
    {
        // A cached non-None level is returned at once. Otherwise output intents are scanned: the
        // first matching subtype gives Pdf_A1B, and a GTS_PDFX intent whose information entry
        // matches gives Pdf_X1A2001.
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;
            PdfArray mdobject = Catalog["OutputIntents"] as PdfArray;
            if (mdobject != null)
            {
                for (int id = 0; id < mdobject.Count; id++)
                {
                    ObjectDictionary idobject = mdobject[id] as ObjectDictionary;
                    if (idobject == null)
                        continue;
                    PdfName subtype = idobject["S"] as PdfName;
                    if (subtype.Value == PdfNamedAction.b("", 1))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == "GTS_PDFX" && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 1)))
                    {
                        PdfString version = DocumentInformation.Dictionary[PdfNamedAction.b("", 1)] as PdfString;
                        if (version.Value == PdfNamedAction.b("", 1))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // With output intents present, any result except Pdf_A1B (None included) is returned
            // as is. A Pdf_A1B match still goes on to the XMP check below, and it can be reset to
            // None there.
            if (mdobject != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return conformanceLevel;

            string str = "pdfaid:part";
            string pStr = "pdfaid:conformance";
            XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isFindA = false;
            // Searches two levels below the XMP root for part "1" and conformance "B", given
            // either as attributes or as child elements; the first hit ends both loops.
            foreach (XmlNode node in root.ChildNodes)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    XmlAttribute keyNode = childNode.Attributes[str];
                    XmlAttribute attribute = childNode.Attributes[pStr];
                    if ((keyNode != null) && attribute != null && (keyNode.Value == "1") && attribute.Value == "B")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isFindA = true;
                        break;
                    }
                    if (childNode.InnerXml.Contains("pdfaid:1B") && childNode[str].InnerText == "1" && childNode[pStr].InnerText == "B")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isFindA = true;
                        break;
                    }
                }
                if (isFindA)
                    break;
            }
            if (!isFindA)
                conformanceLevel = PdfConformanceLevel.None;
            return conformanceLevel;
        }
    }

    /// <summary>
    /// Normally already set by ReadDocumentInformation during load; when it is not, the trailer
    /// entry is wrapped, or the base class information is used if that entry is absent.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                ObjectDictionary trailer = CrossTable.Trailer;
                ObjectDictionary info = CrossTableReader.Dereference(trailer[PdfNamedAction.b("", 11)]) as ObjectDictionary;
                if (info == null)
                    documentInformation = base.DocumentInformation;
                else
                    documentInformation = new PdfDocumentInformation(info, Catalog);
            }
            return documentInformation;
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// The buffer exists before the null check. The caller's stream is disposed by ReadStrem, and
    /// the document keeps only the trimmed memory copy.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        buffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream str = ReadStrem(stream);
        ReadCrossTable(str);
    }

    /// <summary>
    /// The password must be non-null and is stored before loading so InitSecurityStatus can check
    /// it. The caller's stream is used directly without trimming.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        buffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (password == null)
            throw new ArgumentNullException("password");
        this.password = password;
        ReadCrossTable(stream);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Releases all resources used.
    /// </summary>
    ~PdfFileDocument()
    {
        // Dispose(bool) ignores its flag, so the finalizer runs the same cleanup as Dispose,
        // guarded by isDisposed.
        Dispose(false);
    }

    #region Internal

    /// <summary>
    /// Add form fields directly to final document page.
    /// </summary>
    /// <param name="parentDocument">parent document.</param>
    /// <param name="page">Final page.</param>
    /// <param name="stamps">List of fields.</param>
    internal override void AddFields(PdfDocumentBase parentDocument, PdfPageBase page, List<PdfField> stamps)
    {
        // A form is created only if there is at least one field and none exists yet; an empty list
        // changes nothing. Each field is added to the given page.
        if (stamps.Count > 0 && Form == null)
            CreateForm();
        for (int i = 0; i < stamps.Count; i++)
        {
            PdfField field = stamps[i];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase parentDocument, PdfPageBase page, List<PdfArray> destinations)
    {
        PdfPageBase clonedPage = Pages.ClonePage(parentDocument, page, destinations);
        return clonedPage;
    }

    /// <summary>
    /// Creates the form whenever the current one is not a PdfFormWidget, including when it is null,
    /// then reads Form again.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
            CreateForm();
        return Form;
    }

    /// <summary>
    /// Ensures the catalog holds the label dictionary, then gives it a fresh number array each
    /// call, so earlier entries are dropped.
    /// </summary>
    internal void ApplyPageNumbers()
    {
        ObjectDictionary pageLabels = Catalog[PdfNamedAction.b("", 14)] as ObjectDictionary;
        if (pageLabels == null)
        {
            pageLabels = new ObjectDictionary();
            Catalog[PdfNamedAction.b("", 14)] = pageLabels;
        }
        PdfArray numbers = new PdfArray();
        pageLabels[PdfNamedAction.b("", 14)] = numbers;
        IPdfPrimitive pagesObject = Catalog[PdfNamedAction.b("", 14)];
        ObjectDictionary pages = CrossTable.GetObject(pagesObject) as ObjectDictionary;
        PdfArray kids = pages[PdfNamedAction.b("", 14)] as PdfArray;
        int start = 0;
        // For each kid of the page tree's root, the running start index is added, followed by that
        // kid's label, or a default PdfPageNumber if there is none. Start then advances by the
        // kid's own kid count; for kids of 3 and 5 pages this gives 0, label, 3, label.
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
                number = new PdfPageNumber();
            numbers.Add(new PdfInteger(start));
            PdfReference reference = kids[i] as PdfReference;
            ObjectDictionary section = CrossTable.GetObject(reference) as ObjectDictionary;
            PdfArray sectionKids = section[PdfNamedAction.b("", 14)] as PdfArray;
            start += sectionKids.Count;
            numbers.Add(((IPdfElement)number).Element);
        }
    }

    #endregion

    #endregion
}
