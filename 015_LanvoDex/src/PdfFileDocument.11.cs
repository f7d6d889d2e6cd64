/*
 * Opens an existing PDF from a file path, a byte array or a seekable stream, and wraps it as a
 * document whose form, bookmarks, attachments, page labels and conformance level are read lazily
 * from the catalog. LoadFile reads everything in a fixed order: the cross table, then encryption,
 * the catalog, document information, the header version and the tagged flag. The loaded stream
 * stays in m_fileStream so that saving and version reading can go back to the original bytes. Save
 * either appends new objects after the original bytes or rewrites the document through a temporary
 * fresh cross table. SaveToFile pushes the result back into the loaded stream and the source file,
 * and Dispose closes that stream only when this class opened it.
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
/// Represent PDF document.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// Source stream of the loaded document. It stays open after loading because ReadFileVersion,
    /// AppendOriginal and SaveToFile all read it again from position 0.
    /// </summary>
    private Stream m_fileStream;
    /// <summary>
    /// Password checked by CheckEncryption while loading. If it is null when the file is encrypted,
    /// it is replaced by an empty string before the check.
    /// </summary>
    private string m_openPassword;
    private bool m_isEncrypted;
    private PdfFormWidget m_form;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// True only when the stream was opened here from a filename or byte array. Dispose closes
    /// m_fileStream only in that case, so a caller-supplied stream stays open.
    /// </summary>
    private bool m_closeStream;
    /// <summary>
    /// Makes Dispose(bool) run its cleanup once, however many times Close or Dispose are called.
    /// </summary>
    private bool disposed;
    private PdfDocumentInformation m_info;
    /// <summary>
    /// In-memory target for the first Save call inside SaveToFile.
    /// </summary>
    private MemoryStream m_mems = new MemoryStream();
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachmentCollection;
    /// <summary>
    /// Set by the password constructors. Opening the file uses m_openPassword instead.
    /// </summary>
    private string m_password;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Page label entries in the order they were assigned through PageNumber. RebuildPageNumbers
    /// pairs entry i with section i.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter. SaveToWriter rebuilds the page labels only when this is true.
    /// </summary>
    private bool pageNumbersUsed;
    private bool m_isModified;
    private string m_filename;
    private PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// Maps header version tokens to small ids for ReadFileVersion. It is built on first use and
    /// shared by all instances.
    /// </summary>
    private static Dictionary<string, int> s_versionTable;
    #endregion

    #region Contructor
    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class.
    /// </summary>
    /// <param name="filename">The filename of the document.</param>
    public PdfFileDocument(string filename)
        : this(GetStreamFromFile(filename))
    {
        // Set after the chained constructor returns. If that constructor throws, for example on a
        // bad password, this flag is still false at that point.
        m_closeStream = true;
        m_filename = filename;
    }
    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class.
    /// </summary>
    /// <param name="filename">The filename of the document.</param>
    /// <param name="password">The password.</param>
    public PdfFileDocument(string filename, string password)
        : this(GetStreamFromFile(filename), password)
    {
        m_closeStream = true;
        // Keeps the password on the Password property. The chained stream constructor has already
        // used it to open the document.
        Password = password;
        m_filename = filename;
    }
    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class from a byte array.
    /// </summary>
    /// <param name="filename">The data of the document.</param>
    public PdfFileDocument(Byte[] filename)
        : this(GetStreamFromStreamArray(filename))
    {
        // The byte array is wrapped in a MemoryStream owned by this instance, so Dispose may close
        // it.
        m_closeStream = true;
    }
    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class from a byte array.
    /// </summary>
    /// <param name="filename">The data of the document.</param>
    /// <param name="password">The password.</param>
    public PdfFileDocument(Byte[] filename, string password)
        : this(GetStreamFromStreamArray(filename), password)
    {
        // This path goes through the stream-and-password constructor, so the data is not passed
        // through Preprocess and keeps any trailing zero bytes.
        Password = password;
        m_closeStream = true;
    }
    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class.
    /// </summary>
    /// <param name="stream">The stream of the document.</param>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        // Preprocess copies the data into a new MemoryStream without trailing zero bytes and
        // disposes the input stream. The document is then loaded from the copy, not from the
        // stream the caller passed.
        Stream document = Preprocess(stream);
        LoadFile(document);
    }
    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class, and load exist stream.
    /// </summary>
    /// <param name="stream">The stream of the document.</param>
    /// <param name="password">The password.</param>
    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (password == null)
            throw new ArgumentNullException("password");
        // Must be set before LoadFile, because CheckEncryption reads m_openPassword during
        // loading.
        m_openPassword = password;
        // Unlike the single-argument constructor, the caller's stream is loaded directly without
        // Preprocess.
        LoadFile(stream);
    }
    #endregion

    #region override
    /// <summary>
    /// Releases the resources of the document.
    /// </summary>
    protected override void ReleaseManagedResources()
    {
        // Dispose(bool) ignores its argument, so this does the same cleanup as Dispose(): close
        // the owned stream and drop the cached form, pages and bookmarks.
        Dispose(false);
    }
    /// <summary>
    /// Implement Close() function of inherit class.
    /// </summary>
    /// <param name="disposing">Determine free the resource or not.</param>
    public override void Close(bool disposing)
    {
        m_sections = null;
        // The sections are cleared before the base class closes. The local cleanup in Dispose runs
        // last.
        base.Close(disposing);
        Dispose();
    }
    /// <summary>
    /// Create a copy of PdfFileDocument instance.
    /// </summary>
    /// <returns>Return PdfFileDocument instance copy.</returns>
    public override object Clone()
    {
        // The copy is shallow, so it shares the stream, cross table and cached wrappers with this
        // instance. Disposing either one with m_closeStream set closes the stream for both.
        return MemberwiseClone();
    }
    #endregion

    #region public function
    /// <summary>
    /// Saves the changes back to the loaded stream and, if known, to the source file.
    /// </summary>
    public void SaveToFile()
    {
        // Runs a full Save into the in-memory buffer first. This fires OnSaving and the page-label
        // rebuild before the loaded stream itself is touched.
        Save(m_mems);
        // The stream is read-only when the file has the read-only attribute, or when
        // GetStreamFromFile fell back to OpenRead after an IOException.
        if (!m_fileStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.DecryptString("x礼罰愃㢅㐇戉㤋䠍䬏挑䌓倕", 4));
        }
        using (PdfWriter writer = new PdfWriter(m_fileStream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                // Incremental mode appends only the new cross table and changed objects after the
                // existing bytes, leaving the original content in place.
                writer.Position = writer.Length;
                SaveToWriter(writer);
            }
            else
            {
                writer.Position = 0L;
                // Non-incremental mode writes the whole document again from the start of the
                // loaded stream.
                Save(m_fileStream);
            }
            if (string.IsNullOrEmpty(m_filename))
            {
                // Documents loaded from a byte array or a stream have no filename, so only the
                // loaded stream is updated.
                return;
            }
            using (FileStream file = new FileStream(m_filename, FileMode.Open, FileAccess.Write))
            {
                // The whole stream is copied into a buffer from position 0 and written to the
                // source file. The cast to int limits this copy to streams shorter than 2 GB.
                int fileLength = (int)m_fileStream.Length;
                m_fileStream.Position = 0L;
                byte[] fileBytes = new byte[fileLength];
                m_fileStream.Read(fileBytes, 0, fileLength);
                file.Write(fileBytes, 0, fileLength);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Create form.
    /// </summary>
    public void CreateForm()
    {
        // Only the first call builds a form. Later calls keep the existing widget so that fields
        // already added are not lost.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            // Registers the new form in the catalog by reference and also hands it to the catalog
            // wrapper, so that saving writes it out.
            Catalog[PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 13)] = new PdfReferenceObject(m_form);
            Catalog.Form = m_form;
        }
    }

    /// <summary>
    /// Create document level attachments.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Always replaces any cached collection with a new empty one. The catalog's names tree is
        // created if needed, and the collection is registered as its embedded files.
        m_attachmentCollection = new PdfAttachmentCollection();
        Catalog.AddNames();
        Catalog.Names.AddEmbeddedFiles(m_attachmentCollection);
        return m_attachmentCollection;
    }

    /// <summary>
    /// Create PdfBookmarkCollection.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        // The new, empty collection is stored in the catalog by reference. Any bookmarks already
        // loaded into m_bookmarks are no longer reachable from it.
        Catalog[PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 9)] = new PdfReferenceObject(m_bookmarks);
        return m_bookmarks;
    }
    /// <summary>
    /// Saves the PDF document to a stream.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            OnSaving();
            // Appending is used only when three things hold: the encryption state is unchanged
            // since loading, an encrypted file keeps its original encryptor, and incremental
            // update is enabled. Otherwise the whole file must be rewritten so that every object
            // is written with the current security settings.
            if (Security.Enabled == m_isEncrypted
                && !(m_isEncrypted && Security.Encryptor.Changed)
                && FileStructure.IncrementalUpdate)
            {
                // The original bytes go first, so the objects and cross table written next form an
                // update section after them.
                AppendOriginal(writer);
                SaveToWriter(writer);
            }
            else
            {
                PdfCrossTable crossTable = CrossTable;
                // A fresh table with the same object count and encryptor dictionary collects the
                // full rewrite. The loaded table stays untouched for later reads.
                SetCrossTable(new PdfCrossTable(crossTable.Count, crossTable.EncryptorDictionary));
                CrossTable.Document = this;
                try
                {
                    SaveToWriter(writer);
                }
                finally
                {
                    // Restored in finally so the document keeps using its loaded cross table even
                    // if writing throws.
                    SetCrossTable(crossTable);
                }
            }
        }
    }
    #endregion

    #region Internal function

    /// <summary>
    /// Adds every field in the list to this document's form on the given page. A form is created
    /// first only when there is at least one field and no form exists yet. An empty list changes
    /// nothing.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }
        int i = 0;
        int bound = fields.Count;
        while (i < bound)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
            i++;
        }
    }
    /// <summary>
    /// Clone the template doc page to this instance.
    /// </summary>
    /// <param name="docToClone">The document as a template.</param>
    /// <param name="pageToClone">The page in doc as a template.</param>
    /// <param name="widgetToClone">The widget in doc as a template.</param>
    /// <returns>Return the clone result page.</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase docToClone, PdfPageBase pageToClone, List<PdfArray> widgetToClone)
    {
        // Delegates to the page collection, which copies the page and the given widget arrays from
        // the other document.
        return this.Pages.ClonePage(docToClone, pageToClone, widgetToClone);
    }

    /// <summary>
    /// Get form
    /// </summary>
    /// <returns>Return the task result form.</returns>
    internal override PdfForm GetForm()
    {
        // Any form that is not a PdfFormWidget, including null, triggers CreateForm. CreateForm
        // does nothing when m_form is already set, so in that case Form is returned as it was.
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            CreateForm();
        }
        return Form;
    }

    /// <summary>
    /// Writes the page labels of the document.
    /// </summary>
    internal void RebuildPageNumbers()
    {
        // Rebuilds the page labels from scratch on every save. The labels dictionary is created in
        // the catalog if it is missing, and its number array is replaced with a new one.
        PdfDictionary pageLabels = Catalog[PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 5)] as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty(PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 5), pageLabels);
        }
        PdfArray pageNumbersArray = new PdfArray();
        pageLabels.SetProperty(PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 5), pageNumbersArray);
        IPdfPrimitive pagesPrimitive = Catalog[PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 5)];
        // Each section is dereferenced as a dictionary through the cross table, and its page array
        // length moves the running start index forward.
        PdfDictionary pages = CrossTable.GetObject(pagesPrimitive) as PdfDictionary;
        PdfArray sections = pages[PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 5)] as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < sections.Count; i++)
        {
            // Assumes m_pageNumbers has at least as many entries as there are sections. A null
            // entry is written as a default PdfPageNumber.
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            // Writes one start-index and label pair per section. Example: sections holding 3 and 2
            // pages give [0, label0, 3, label1].
            pageNumbersArray.Add(new PdfNumber(pageIndex));
            PdfReferenceObject sectionReference = sections[i] as PdfReferenceObject;
            PdfDictionary section = CrossTable.GetObject(sectionReference) as PdfDictionary;
            PdfArray sectionPages = section[PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 5)] as PdfArray;
            pageIndex += sectionPages.Count;
            pageNumbersArray.Add(((IPdfWrapper)pageNumber).Element);
        }
    }

    #endregion

    #region Property

    /// <summary>
    /// Set by CheckAcroForm while the catalog loads, when the form dictionary contains either of
    /// the two checked keys.
    /// </summary>
    internal bool IsModified
    {
        get { return m_isModified; }
        set { m_isModified = value; }
    }

    internal string Password
    {
        get { return m_password; }
        set { m_password = value; }
    }

    /// <summary>
    /// Fixed at load time by CheckEncryption. Save compares it with Security.Enabled to decide
    /// whether appending is allowed.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }

    #endregion

    #region override property

    /// <summary>
    /// Get or set the page number.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            // Returns m_pageNumber, which the setter below does not assign.
            return m_pageNumber;
        }
        set
        {
            // Each assignment appends to the collection instead of replacing a single value. The
            // nth value becomes the label of the nth section when RebuildPageNumbers runs.
            if (m_pageNumbers == null) m_pageNumbers = new PdfPageNumberCollection();
            pageNumbersUsed = true;
            m_pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Get the attachments of the document.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Loaded on first access from the catalog's names dictionary. When the catalog has
            // none, this stays null and null is returned until CreateAttachments is called.
            if (m_attachmentCollection == null)
            {
                PdfDictionary names = GetNamesDictionary();
                if (names != null)
                {
                    m_attachmentCollection = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.Attachments = m_attachmentCollection;
                }
            }
            return m_attachmentCollection;
        }
    }

    /// <summary>
    /// Get or set color space.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are kept. Any other stored value is reported as RGB.
            if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
            {
                return m_colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                m_colorSpace = value;
            }
            else
            {
                // Unsupported values are stored as RGB rather than rejected.
                m_colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    /// <summary>
    /// Get the form of the document.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // The existing form dictionary is wrapped on first access. If the catalog has none,
            // null is returned and nothing is created.
            if (m_form == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    m_form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.Form = m_form;
                    // Unless widget updates are suppressed globally, each page widget of the
                    // form's owning document rebuilds its parent links against the newly wrapped
                    // form.
                    if (!PdfPageBase.SuppressWidgetUpdate)
                    {
                        PdfFileDocument document = m_form.CrossTable.Document as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            PdfPageWidget pageWidget = document.Pages[i] as PdfPageWidget;
                            if (pageWidget != null)
                            {
                                pageWidget.ReCreateParent();
                            }
                        }
                    }
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// Get the bookmarks of the document.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            string outlinesKey = PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 18);
            // An existing outline tree is loaded only once. When the catalog has none, a new empty
            // collection is created and registered, so this getter never returns null.
            if (Catalog.ContainsKey(outlinesKey) && m_bookmarks == null)
            {
                PdfDictionary outlines = PdfCrossTable.Dereference(Catalog[outlinesKey]) as PdfDictionary;
                m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                m_bookmarks.LoadBookmarks();
            }
            else if (m_bookmarks == null)
            {
                m_bookmarks = CreateBookmarks();
            }
            return m_bookmarks;
        }
    }

    /// <summary>
    /// Get conformance level of current pdf document.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Only a level other than None is cached. A document detected as None is scanned again
            // on every read.
            if (m_conformanceLevel != PdfConformanceLevel.None)
            {
                return m_conformanceLevel;
            }
            PdfArray outputIntents = Catalog[PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14)] as PdfArray;
            if (outputIntents != null)
            {
                // Output intents are checked in order. Entries that are not direct dictionaries
                // are skipped, and the first match ends the loop.
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents[i] as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent[PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14)] as PdfName;
                    if (subtype.Value == PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second subtype needs the document information entry to match a specific
                    // version string before Pdf_X1A2001 is reported.
                    if (subtype.Value == PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14)))
                    {
                        PdfStringObject version = DocumentInformation.Dictionary[PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14)] as PdfStringObject;
                        if (version.Value == PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The XMP metadata is checked when there are no output intents, or to confirm a
            // Pdf_A1B found from them. If the XMP check fails, a Pdf_A1B found in the output
            // intents is reset to None.
            if (outputIntents == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string pdfaIDPart = PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14);
                string pdfaIDConformance = PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool flag = false;

                // Walks two levels below the xmpmeta element. The part and conformance values are
                // accepted either as attributes of a description node or as its child elements.
                foreach (XmlNode rdfNode in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode descriptionNode in rdfNode.ChildNodes)
                    {
                        XmlAttribute partAttribute = descriptionNode.Attributes[pdfaIDPart];
                        XmlAttribute conformanceAttribute = descriptionNode.Attributes[pdfaIDConformance];
                        if (partAttribute != null && conformanceAttribute != null
                            && partAttribute.Value == PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14)
                            && conformanceAttribute.Value == PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                        // Child-element form: the node's inner XML must contain the marker text,
                        // and the two named child elements must hold the expected values.
                        if (descriptionNode.InnerXml.Contains(PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14))
                            && descriptionNode[pdfaIDPart].InnerText == PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14)
                            && descriptionNode[pdfaIDConformance].InnerText == PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                }
                if (!flag)
                {
                    // Also runs after Pdf_X1A2001 was found, in the case where outputIntents is
                    // null. In practice that case cannot occur, because Pdf_X1A2001 is only set
                    // when output intents exist.
                    m_conformanceLevel = PdfConformanceLevel.None;
                }
            }

            return m_conformanceLevel;
        }
    }

    /// <summary>
    /// Get a object that represents the document information.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Usually already set by ReadDocumentInformation during loading. Otherwise the trailer
            // entry is wrapped here, falling back to the base class's information object when the
            // entry is missing.
            if (m_info == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary dic = PdfCrossTable.Dereference(trailer[PdfNamedAction.DecryptString("x礼罰愃愅㢇戉", 18)]) as PdfDictionary;
                if (dic == null)
                {
                    m_info = base.DocumentInformation;
                }
                else
                {
                    m_info = new PdfDocumentInformation(dic, Catalog);
                }
            }

            return m_info;
        }
    }

    #endregion

    #region Inherited_private_function
    private static Stream GetStreamFromFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("x礼罰愃㢅㐇戉㤋䠍䬏挑䌓倕", 7));
        }
        // A missing file raises ArgumentException, and a null name raises ArgumentNullException,
        // both before any stream is opened.
        if (File.Exists(filename))
        {
            FileInfo file = new FileInfo(filename);
            // A file with the read-only attribute is opened for reading only, which makes
            // SaveToFile throw later.
            bool readOnly = ((file.Attributes & FileAttributes.ReadOnly) != 0);
            if (readOnly)
            {
                return file.OpenRead();
            }
            else
            {
                try
                {
                    // Read-write access with FileShare.Read lets other readers open the file but
                    // not writers.
                    return file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    // If the file cannot be opened for writing, for example because another
                    // process holds it, it is opened read-only instead.
                    return file.OpenRead();
                }
            }
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("x礼罰愃㢅㐇戉㤋䠍䬏挑䌓倕", 7), PdfNamedAction.DecryptString("x礼罰愃㢅㐇戉㤋䠍䬏挑䌓倕", 7));
        }
    }

    private static Stream GetStreamFromStreamArray(byte[] filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("x礼罰愃㢅㐇戉㤋䠍䬏挑䌓倕", 17));
        }
        // The MemoryStream wraps the caller's array directly, so writes through the stream change
        // that array.
        return new MemoryStream(filename);
    }

    /// <summary>
    /// Copies the stream into memory without its trailing zero bytes.
    /// </summary>
    private Stream Preprocess(Stream stream)
    {
        // Reads the whole stream from position 0 into memory. This needs a stream that supports
        // Length and Position.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        // Walks back from the last byte while it is zero. Example: 10 bytes ending in two zeros
        // keep 8 bytes.
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        // The input stream is disposed here, even when the caller supplied it. Only the trimmed
        // copy is used afterwards.
        stream.Dispose();
        return result;
    }

    void LoadFile(Stream stream)
    {
        // The cross table and the later header and append reads move the stream position, so the
        // stream must be both seekable and readable.
        if (!stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.DecryptString("x礼罰愃", 10), PdfNamedAction.DecryptString("x礼罰愃", 10));
        if (!stream.CanRead)
            throw new ArgumentException(PdfNamedAction.DecryptString("x礼罰愃", 10), PdfNamedAction.DecryptString("x礼罰愃", 10));

        m_fileStream = stream;
        PdfMainObjectCollection objects = new PdfMainObjectCollection();
        SetMainObjectCollection(objects);
        // The object collection and sections must exist before the cross table is built. The cross
        // table gets a back-reference to this document.
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable table = new PdfCrossTable(stream);
        table.Document = this;
        SetCrossTable(table);
        // Must come before the catalog is read, because on success it installs the encryptor on
        // the cross table that later reads go through.
        m_isEncrypted = CheckEncryption();
        SetCatalog(GetCatalog());
        // Needs the catalog set just above, because it reads Catalog.Metadata.
        ReadDocumentInformation();
        ReadFileVersion();
        CheckTaggedPdf();
    }

    private void CheckTaggedPdf()
    {
        PdfDictionary markInfo = CrossTable.DocumentCatalog[PdfNamedAction.DecryptString("x押愐䋒", 10)] as PdfDictionary;
        // The flag is copied only when the mark-info dictionary exists and contains the key.
        // Otherwise TaggedPdf keeps its existing value.
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.DecryptString("x押愐䋒", 10)))
        {
            PdfBooleanObject tagged = markInfo[PdfNamedAction.DecryptString("x押愐䋒", 10)] as PdfBooleanObject;
            FileStructure.TaggedPdf = tagged.Value;
        }
    }

    /// <summary>
    /// Reads the version from the file header.
    /// </summary>
    private void ReadFileVersion()
    {
        PdfReader reader = new PdfReader(m_fileStream);
        reader.Position = 0L;
        // A separate reader rewinds the loaded stream to its start. The first token must carry the
        // header prefix, or the version is left unchanged.
        string line = reader.GetNextToken();
        if (!line.StartsWith(PdfNamedAction.DecryptString("x押愐䋒", 10)))
        {
            return;
        }
        line = reader.GetNextToken();
        if (line == null)
        {
            return;
        }
        if (s_versionTable == null)
        {
            Dictionary<string, int> temp = new Dictionary<string, int>(7);
            temp.Add(PdfNamedAction.DecryptString("x礼", 10), 0);
            temp.Add(PdfNamedAction.DecryptString("x礼罰愃", 10), 1);
            temp.Add(PdfNamedAction.DecryptString("x礼罰愃愅", 10), 2);
            temp.Add(PdfNamedAction.DecryptString("x礼罰愃愅㢇戉", 10), 3);
            temp.Add(PdfNamedAction.DecryptString("x礼罰愃愅㢇戉㤋", 10), 4);
            temp.Add(PdfNamedAction.DecryptString("x礼罰愃愅㢇戉㤋䠍", 10), 5);
            temp.Add(PdfNamedAction.DecryptString("x礼罰愃愅㢇戉㤋䠍䬏", 10), 6);
            s_versionTable = temp;
        }
        int id;
        // Tokens missing from the table leave FileStructure.Version unchanged.
        if (s_versionTable.TryGetValue(line, out id))
        {
            switch (id)
            {
                case 0:
                    // Ids map to versions in a fixed but not sequential order: id 0 is Version1_4,
                    // and ids 1 to 6 run through the other versions.
                    FileStructure.Version = PdfVersion.Version1_4;
                    return;
                case 1:
                    FileStructure.Version = PdfVersion.Version1_0;
                    return;
                case 2:
                    FileStructure.Version = PdfVersion.Version1_1;
                    return;
                case 3:
                    FileStructure.Version = PdfVersion.Version1_2;
                    // Files with this version are always saved by full rewrite, because
                    // incremental update is switched off for them.
                    FileStructure.IncrementalUpdate = false;
                    return;
                case 4:
                    FileStructure.Version = PdfVersion.Version1_3;
                    return;
                case 5:
                    FileStructure.Version = PdfVersion.Version1_5;
                    return;
                case 6:
                    FileStructure.Version = PdfVersion.Version1_6;
                    return;
            }
        }
    }

    private PdfCatalog GetCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        // Re-registers the catalog dictionary under the new wrapper, so that references to the
        // original dictionary resolve to the PdfCatalog.
        PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, catalog);
        CheckAcroForm(catalog);
        return catalog;
    }

    /// <summary>
    /// Marks the document as modified when its form needs to be regenerated.
    /// </summary>
    private void CheckAcroForm(PdfDictionary catalog)
    {
        string formKey = PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 2);
        if (!catalog.ContainsKey(formKey))
        {
            return;
        }
        PdfDictionary acroForm;
        // The form entry may be a reference or a direct dictionary. Any other kind of value is
        // ignored.
        if (catalog[formKey] is PdfReferenceObject)
        {
            PdfReferenceObject reference = catalog[formKey] as PdfReferenceObject;
            acroForm = reference.Object as PdfDictionary;
        }
        else if (catalog[formKey] is PdfDictionary)
        {
            acroForm = catalog[formKey] as PdfDictionary;
        }
        else
        {
            return;
        }
        // When either of the two checked keys is present, the document is flagged as modified.
        if (acroForm != null
            && (acroForm.ContainsKey(PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 2))
                || acroForm.ContainsKey(PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 2))))
        {
            IsModified = true;
        }
    }

    /// <summary>
    /// Reads the document information and updates it from the XMP metadata.
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionary docInfo = null;
        IPdfPrimitive infoPrimitive = CrossTable.Trailer[PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 14)];
        if (infoPrimitive != null)
        {
            PdfReferenceObject holder = new PdfReferenceObject(infoPrimitive);
            docInfo = PdfCrossTable.Dereference(holder) as PdfDictionary;
        }

        // Only encrypted files that have both an information dictionary and XMP metadata are
        // reconciled. In that case each information entry that already exists is overwritten with
        // the XMP value when that value is non-empty and differs.
        if (docInfo != null && m_isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata doc = Catalog.Metadata;
            string dateFormat = PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 14);

            string producerKey = PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 14);
            if (docInfo.ContainsKey(producerKey) && doc.PDFSchema != null
                && doc.PDFSchema.Producer != string.Empty
                && doc.PDFSchema.Producer != (docInfo[producerKey] as PdfStringObject).Value)
            {
                docInfo.SetProperty(producerKey, new PdfStringObject(doc.PDFSchema.Producer));
            }

            string authorKey = PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 14);
            // Only the first XMP creator entry is used for this key.
            if (docInfo.ContainsKey(authorKey) && doc.DublinCoreSchema.Creator.Items != null
                && doc.DublinCoreSchema.Creator.Items[0] != string.Empty
                && doc.DublinCoreSchema.Creator.Items[0] != (docInfo[authorKey] as PdfStringObject).Value)
            {
                docInfo.SetProperty(authorKey, new PdfStringObject(doc.DublinCoreSchema.Creator.Items[0]));
            }

            string titleKey = PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 14);
            if (docInfo.ContainsKey(titleKey) && doc.DublinCoreSchema != null
                && doc.DublinCoreSchema.Title.DefaultText != string.Empty
                && doc.DublinCoreSchema.Title.DefaultText != (docInfo[titleKey] as PdfStringObject).Value)
            {
                docInfo.SetProperty(titleKey, new PdfStringObject(doc.DublinCoreSchema.Title.DefaultText));
            }

            string creatorKey = PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 14);
            if (docInfo.ContainsKey(creatorKey) && doc.BasicSchema != null
                && doc.BasicSchema.CreatorTool != string.Empty
                && doc.BasicSchema.CreatorTool != (docInfo[creatorKey] as PdfStringObject).Value)
            {
                docInfo.SetProperty(creatorKey, new PdfStringObject(doc.BasicSchema.CreatorTool));
            }

            string creationDateKey = PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 14);
            // The XMP dates are compared by their default ToString form, then written back using
            // the format string read above.
            if (docInfo.ContainsKey(creationDateKey) && doc.BasicSchema != null
                && doc.BasicSchema.CreateDate.ToString() != string.Empty
                && doc.BasicSchema.CreateDate.ToString() != (docInfo[creationDateKey] as PdfStringObject).Value)
            {
                DateTime creationDate = doc.BasicSchema.CreateDate;
                docInfo.SetProperty(creationDateKey, new PdfStringObject(creationDate.ToString(dateFormat)));
            }

            string modDateKey = PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 14);
            if (docInfo.ContainsKey(modDateKey) && doc.BasicSchema != null
                && doc.BasicSchema.ModifyDate.ToString() != string.Empty
                && doc.BasicSchema.ModifyDate.ToString() != (docInfo[modDateKey] as PdfStringObject).Value)
            {
                DateTime modifyDate = doc.BasicSchema.ModifyDate;
                docInfo.SetProperty(modDateKey, new PdfStringObject(modifyDate.ToString(dateFormat)));
            }
        }

        if (docInfo != null)
        {
            // Wraps the dictionary and re-registers it, so that references to it resolve to the
            // wrapper's element.
            m_info = new PdfDocumentInformation(docInfo, Catalog);
            PdfObjects.ReregisterReference(docInfo, ((IPdfWrapper)m_info).Element);
        }
    }

    /// <summary>
    /// Checks the encryption of the document and prepares its decryption.
    /// </summary>
    private bool CheckEncryption()
    {
        bool blnResult = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptorDictionary;
        bool blnEncrypt = true;

        // An encrypt dictionary whose boolean entry under this key is false is treated as
        // unencrypted. If the key is absent, the dictionary is treated as active.
        if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 18)))
        {
            blnEncrypt = (encryptDictionary[PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 18)] as PdfBooleanObject).Value;
        }

        if (encryptDictionary != null && blnEncrypt)
        {
            if (m_openPassword == null)
            {
                m_openPassword = string.Empty;
            }
            // Encrypted files must carry the trailer's ID array. Its first element goes to the
            // password check together with the password.
            IPdfPrimitive id = trailer[PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 18)];
            if (id == null)
            {
                throw new PdfDocumentException(PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 18));
            }
            PdfArray idArray = id as PdfArray;
            PdfStringObject docID = idArray[0] as PdfStringObject;

            blnResult = true;

            PdfEncryptor encryptor = new PdfEncryptor();
            encryptor.ReadFromDictionary(encryptDictionary);
            if (!encryptor.CheckPassword(m_openPassword, docID))
            {
                // On a wrong password the document is closed before the exception is thrown.
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.DecryptString("x押愐䋒㚔㞖", 18));
            }
            // The dictionary itself is marked as not encrypted, and the checked encryptor is
            // shared by the security settings and the cross table.
            encryptDictionary.Encrypt = false;
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            SetSecurity(security);
            CrossTable.Encryptor = encryptor;
        }
        return blnResult;
    }

    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Dereferences the catalog entry and returns null when it is missing or is not a
        // dictionary. GetNamesDictionary below works the same way for its own key.
        PdfDictionary obj = PdfCrossTable.Dereference(catalog[PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 14)]) as PdfDictionary;
        return obj;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary obj = PdfCrossTable.Dereference(catalog[PdfNamedAction.DecryptString("x押愐䋒㚔愖㢘㠚䰜挞䐠漢Ⰴ渦■ⶪ", 13)]) as PdfDictionary;
        return obj;
    }

    /// <summary>
    /// Save document.
    /// </summary>
    private void SaveToWriter(PdfWriter writer)
    {
        // The writer gets the document first. Page labels are rebuilt before the cross table
        // writes, so the new label array is included in the output.
        writer.Document = this;
        if (pageNumbersUsed)
        {
            RebuildPageNumbers();
        }
        CrossTable.Save(writer);
        DocumentSavedEventArgs args = new DocumentSavedEventArgs(writer);
        // Saved listeners are notified only after the cross table has been written.
        OnDocumentSaved(args);
    }

    /// <summary>
    /// Writes the original file content.
    /// </summary>
    private void AppendOriginal(PdfWriter writer)
    {
        // Copies the whole loaded stream from position 0 into the writer, so the new section
        // follows the untouched original bytes.
        long fileLength = m_fileStream.Length;
        byte[] fileBytes = new byte[fileLength];
        m_fileStream.Position = 0L;
        m_fileStream.Read(fileBytes, 0, (int)fileLength);
        writer.Write(fileBytes);
    }

    #endregion

    #region IDisposable Members

    public override void Dispose()
    {
        // Cleanup runs once and finalization is suppressed. Calling this again, or calling Close
        // later, does nothing more here.
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    void IDisposable.Dispose()
    {
        Dispose();
    }
    private void Dispose(bool disposing)
    {
        if (disposed)
            return;

        disposed = true;
        if (m_closeStream)
        {
            // m_fileStream is null after the first cleanup. The disposed flag above is what keeps
            // a second call from reaching this line.
            m_fileStream.Close();
        }
        m_fileStream = null;
        m_form = null;
        // The cached form, pages and bookmarks are dropped. They cannot be rebuilt afterwards,
        // because the stream reference is cleared too.
        MPages = null;
        m_bookmarks = null;
    }

    #endregion
}
