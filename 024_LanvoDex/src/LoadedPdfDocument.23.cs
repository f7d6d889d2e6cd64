/*
 * Loads an existing PDF from a path, a byte array or a stream and builds the cross-reference
 * table, catalog and document information over one seekable source stream. Open attaches the file
 * header, sections and cross table, then checks encryption before it reads the catalog, so the
 * encryptor is on the cross table by then. After that it syncs the information dictionary, version
 * and tagged flag. Forms, bookmarks, attachments and conformance level are wrapped or detected on
 * first access and cached in fields. Saving either appends an incremental update after a copy of
 * the source bytes or rewrites everything through a temporary cross table, and the signature
 * helpers read signed byte ranges back from the same source stream.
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
/// Wraps a parsed PDF that stays bound to its source stream for its whole lifetime; Catalog,
/// CrossTable, Security and FileStructure come from PdfDocumentBase and are set up by Open.
/// </summary>
internal class LoadedPdfDocument : PdfDocumentBase, IDisposable
    {
    #region Fields

    /// <summary>
    /// Password checked by CheckEncryption; a null value is replaced there by an empty string, so a
    /// document opened without a password is tried with the empty password.
    /// </summary>
    string m_userpassword;
    /// <summary>
    /// Source stream kept open after loading, because CopySource, GetVersion, ReadByteRange and
    /// SaveToFile all read or write it again later.
    /// </summary>
    Stream m_stream;
    /// <summary>
    /// Set once during Open from CheckEncryption; Save compares it with Security.Enabled to decide
    /// whether an incremental update is still possible.
    /// </summary>
    bool m_IsEncrypted;
    /// <summary>
    /// Cached form wrapper, created either from the existing form dictionary by GetOrCreateForm or
    /// as a new empty form by AddFormWidget.
    /// </summary>
    PdfFormWidget m_widget;
    PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// True only in the filename and buffer constructors, where this class created the stream, so
    /// DisposeCore closes m_stream only in those cases.
    /// </summary>
    bool m_IsDisposeFileStream;
    /// <summary>
    /// Guards DisposeCore so that a finalizer run after an explicit Dispose does nothing.
    /// </summary>
    bool m_IsDisposed;
    /// <summary>
    /// Cached document information, normally filled by SyncDocumentInformation during Open and
    /// otherwise created lazily by GetDocumentInformation.
    /// </summary>
    PdfDocumentInformation documentInformation;
    /// <summary>
    /// Target of the first Save call in SaveToFile, before the result is written to the source
    /// stream.
    /// </summary>
    MemoryStream m_saveStream = new MemoryStream();
    /// <summary>
    /// Holds only RGB, CMYK or GrayScale; SetColorSpace stores any other value as RGB.
    /// </summary>
    PdfColorSpace m_colorSpace;
    PdfAttachmentCollection m_attachments;
    string m_fileName;
    PdfPageNumber m_pageNumber;
    /// <summary>
    /// Page numbers matched by position to the kids of the root page node when BuildPageTree runs.
    /// </summary>
    PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set by AddPageNumber; WriteDocument rebuilds the page labels only when it is true.
    /// </summary>
    bool m_pageNumbersChanged;
    /// <summary>
    /// Marked by CheckForChanges while the catalog is read; this class only stores and returns it.
    /// </summary>
    bool m_isDirty;
    /// <summary>
    /// Path given to the filename constructors; SaveToFile copies the saved bytes back to this file
    /// when it is set.
    /// </summary>
    string m_FilePath;
    /// <summary>
    /// None means the level has not been set or detected yet, so GetConformanceLevel runs its
    /// detection again on each call while it stays None.
    /// </summary>
    PdfConformanceLevel m_ConformanceLevel;

    #endregion

    /// <summary>
    /// GetStream opens the file, and the single-argument stream constructor then copies it into
    /// memory and disposes the file stream through TrimTrailingZeros. m_stream is therefore an
    /// in-memory copy, and saved results reach the disk only through m_FilePath.
    /// </summary>
    public LoadedPdfDocument(string filename): this(GetStream(filename))
        {
        this.m_IsDisposeFileStream = true;
        m_FilePath = filename;
        }

    /// <summary>
    /// The password constructor does not trim, so here m_stream is the file stream itself, opened
    /// read/write when possible. SaveToFile needs it to be writable.
    /// </summary>
    public LoadedPdfDocument(string filename, string password) : this(GetStream(filename), password)
        {
        this.m_IsDisposeFileStream = true;
        SetFileName(password);
        m_FilePath = filename;
        }

    /// <summary>
    /// The buffer is wrapped in a MemoryStream and then copied again by trimming; with no file
    /// path, SaveToFile only updates the in-memory stream.
    /// </summary>
    public LoadedPdfDocument(byte[] buffer): this(GetStream(buffer))
        {
        this.m_IsDisposeFileStream = true;
        }

    public LoadedPdfDocument(byte[] buffer, string password) : this(GetStream(buffer), password)
        {
        SetFileName(password);
        this.m_IsDisposeFileStream = true;
        }

    /// <summary>
    /// The caller's stream is read from position 0, disposed and replaced by a trimmed in-memory
    /// copy, so the caller must not use it after this call.
    /// </summary>
    public LoadedPdfDocument(Stream stream)
        {
        if (stream == null)
            throw new ArgumentNullException("stream");

        Stream rstream = TrimTrailingZeros(stream);
        Open(rstream);
        }

    /// <summary>
    /// Unlike the single-argument constructor, the stream is used as given without trimming, and
    /// this instance does not close it on dispose.
    /// </summary>
    public LoadedPdfDocument(Stream stream, string password)
        {
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (password == null)
            throw new ArgumentNullException("password");
        m_userpassword = password;
        Open(stream);
        }

    #region Properties

    internal bool GetDirtyFlag()
        {
        return m_isDirty;
        }

    internal void SetDirtyFlag(bool value)
        {
        m_isDirty = value;
        }

    public override PdfPageNumber GetPageNumber()
        {
        return m_pageNumber;
        }

    /// <summary>
    /// Numbers are stored in the order they are added, and BuildPageTree reads entry i for kid i of
    /// the root page node, so they must be added in that order.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber pageNumber)
        {
        if ( m_pageNumbers == null )
            {
            m_pageNumbers = new PdfPageNumberCollection();
            }
        m_pageNumbersChanged = true;
        m_pageNumbers.Add(pageNumber);
        }

    internal string GetFileName()
        {
        return m_fileName;
        }

    internal void SetFileName(string value)
        {
        m_fileName = value;
        }

    /// <summary>
    /// Returns null when the catalog has no attachments dictionary; CreateAttachments builds a new
    /// collection instead. The loaded collection is registered with the catalog so that later saves
    /// write it.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
        {
        if ( m_attachments == null )
            {
            PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
            if ( attachmentsDictionary != null )
                {
                m_attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                Catalog.SetAttachments(m_attachments);
                }
            }
        return m_attachments;
        }

    /// <summary>
    /// Any stored value outside the three supported spaces is reported as RGB.
    /// </summary>
    public override PdfColorSpace GetColorSpace()
        {
        if ( m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale )
            {
            return m_colorSpace;
            }
        return PdfColorSpace.RGB;
        }

    public override void SetColorSpace(PdfColorSpace value)
        {
        if ( value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale )
            {
            m_colorSpace = value;
            return;
            }
        m_colorSpace = PdfColorSpace.RGB;
        }

    /// <summary>
    /// Returns null when the catalog has no AcroForm dictionary. The wrapper is built only once and
    /// set as the catalog's form.
    /// </summary>
    public override PdfForm GetOrCreateForm()
        {
        if ( m_widget == null )
            {
            PdfDictionary formDictionary = GetAcroFormDictionary();
            if ( formDictionary != null )
                {
                m_widget = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.SetForm(m_widget);
                // Unless SkipWidgetLoading is set, each page that is a PdfPageWidget loads its
                // widgets now, so that field widgets are attached to their pages. Pages are
                // reached through the document owning the form's cross table.
                if ( !PdfPageBase.SkipWidgetLoading )
                    {
                    for (int i = 0; i < (m_widget.CrossTable.GetDocument() as LoadedPdfDocument).Pages.Count; i++ )
                        {
                        PdfPageWidget pageWidget = (m_widget.CrossTable.GetDocument() as LoadedPdfDocument).Pages[ i] as PdfPageWidget;
                        if ( pageWidget != null )
                            {
                            pageWidget.LoadWidgets();
                            }
                        }
                    }
                }
            }
        return m_widget;
        }

    /// <summary>
    /// When the catalog has Outlines, the tree is loaded once from the dereferenced outline
    /// dictionary. Otherwise a new empty collection is created through CreateBookmarks, which also
    /// registers it in the catalog.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
        {
        if ( Catalog.ContainsKey("Outlines") )
            {
            if ( m_bookmarks == null )
                {
                PdfDictionary firstOutLine = PdfCrossTable.Dereference(Catalog.GetValue("Outlines")) as PdfDictionary;
                m_bookmarks = new PdfBookmarkCollection(firstOutLine, CrossTable);
                m_bookmarks.Load();
                }
            }
        else if ( m_bookmarks == null )
            {
            m_bookmarks = CreateBookmarks();
            }
        return m_bookmarks;
        }

    public override void SetConformanceLevel(PdfConformanceLevel value)
        {
        m_ConformanceLevel = value;
        }

    /// <summary>
    /// An explicitly set level is returned first. Otherwise detection runs in two stages: output
    /// intents in the catalog, then the XMP metadata of the document information.
    /// </summary>
    public override PdfConformanceLevel GetConformanceLevel()
        {
        if ( m_ConformanceLevel != PdfConformanceLevel.None )
            {
            return m_ConformanceLevel;
            }

        PdfArray outputIntents = Catalog.GetValue("OutputIntents") as PdfArray;
        if ( outputIntents != null )
            {
            // Entries that are not dictionaries are skipped. The first subtype match sets Pdf_A1B
            // and stops the scan; the X1A2001 case also needs a matching version string in the
            // information dictionary.
            for (int n = 0; n < outputIntents.GetCount(); n++ )
                {
                PdfDictionary intent = outputIntents.GetItem(n) as PdfDictionary;
                if ( intent == null )
                    {
                    continue;
                    }
                PdfName subtype = intent.GetValue(PdfNamedAction.b("", 4)) as PdfName;
                if ( subtype.GetValue() == PdfNamedAction.b("", 4) )
                    {
                    m_ConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                    }
                if ( subtype.GetValue() == PdfNamedAction.b("", 4) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 4)) )
                    {
                    PdfString version = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 4)) as PdfString;
                    if ( version.GetValue() == PdfNamedAction.b("", 4) )
                        {
                        m_ConformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                        }
                    }
                }
            // Any outcome other than Pdf_A1B ends here, including None when no intent matched.
            // Pdf_A1B still has to be confirmed by the XMP scan below.
            if ( m_ConformanceLevel != PdfConformanceLevel.Pdf_A1B )
                {
                return m_ConformanceLevel;
                }
            }

        // Each grandchild of the xmpmeta element is checked for the two names, either as
        // attributes or as child elements, and the first node whose values match sets Pdf_A1B.
        string idStr = PdfNamedAction.b("", 4);
        string str3 = PdfNamedAction.b("", 4);
        XmlElement xmpMetaData = DocumentInformation.XmpMetadata.Xmpmeta;
        bool flag = false;
        foreach (XmlNode childNode in xmpMetaData.ChildNodes )
            {
            foreach (XmlNode node2 in childNode.ChildNodes )
                {
                XmlAttribute attribute = node2.Attributes[ idStr];
                XmlAttribute attribute2 = node2.Attributes[ str3];
                if ( attribute != null && attribute2 != null && attribute.Value == PdfNamedAction.b("", 4) && attribute2.Value == PdfNamedAction.b("", 4) )
                    {
                    m_ConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    flag = true;
                    break;
                    }
                if ( node2.InnerXml.Contains(PdfNamedAction.b("", 4)) && node2[ idStr].InnerText == PdfNamedAction.b("", 4) && node2[ str3].InnerText == PdfNamedAction.b("", 4) )
                    {
                    m_ConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    flag = true;
                    break;
                    }
                }
            if ( flag )
                {
                break;
                }
            }
        // With no XMP match, the level becomes None, which also overrides a Pdf_A1B found among
        // the output intents.
        if ( !flag )
            {
            m_ConformanceLevel = PdfConformanceLevel.None;
            }
        return m_ConformanceLevel;
        }

    /// <summary>
    /// When the trailer has no Info dictionary, the base class's information object is used and
    /// cached.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
        {
        if ( documentInformation == null )
            {
            PdfDictionary trailDictionary = CrossTable.GetTrailer();
            PdfDictionary info = PdfCrossTable.Dereference(trailDictionary.GetValue("Info")) as PdfDictionary;
            if ( info == null )
                {
                documentInformation = base.DocumentInformation;
                }
            else
                {
                documentInformation = new PdfDocumentInformation(info, Catalog);
                }
            }
        return documentInformation;
        }

    internal override bool GetIsEncrypted()
        {
        return m_IsEncrypted;
        }

    #endregion

    #region Dispose
    /// <summary>
    /// Finalizer path: disposing is false, so page renderers are left alone. The base release still
    /// runs, even if DisposeCore throws.
    /// </summary>
    protected override void ReleaseUnmanaged()
        {
        try
            {
            DisposeCore(false);
            }
        finally
            {
            base.ReleaseUnmanaged();
            }
        }

    /// <summary>
    /// Disposes managed parts as well and stops finalization, so ReleaseUnmanaged does not run
    /// later.
    /// </summary>
    public override void Dispose()
        {
        DisposeCore(true);
        GC.SuppressFinalize(this);
        }

    void System.IDisposable.Dispose()
        {
        Dispose();
        }

    /// <summary>
    /// The flag is set before any work, so a second call, or a call from the finalizer, returns at
    /// once.
    /// </summary>
    private void DisposeCore(bool disposing)
        {
        if ( m_IsDisposed )
            {
            return;
            }
        m_IsDisposed = true;
        if ( disposing )
            {
            // Renderers are disposed only on the managed path, because during finalization the
            // page objects may already have been collected.
            for (int i = 0; i < Pages.Count; i++ )
                {
                PdfPageBase page = Pages[ i];
                PageRenderer renderer = page.RenderPage;
                if ( renderer != null )
                    {
                    renderer.Dispose();
                    }
                }
            }
        // The stream is closed only when this instance created it; the references are cleared in
        // both paths.
        if ( m_IsDisposeFileStream && m_stream != null )
            {
            m_stream.Close();
            m_stream.Dispose();
            }
        m_stream = null;
        m_widget = null;
        MPages = null;
        m_bookmarks = null;
        }

    /// <summary>
    /// Clears the sections and lets the base close run before Dispose. CheckEncryption calls this
    /// with true before it throws on a wrong password.
    /// </summary>
    public override void Close(bool A_0)
        {
        m_sections = null;
        base.Close(A_0);
        Dispose();
        }
    #endregion

    #region IClonebale Members
    /// <summary>
    /// Shallow copy: the clone shares m_stream, the cross table and every cached wrapper, so
    /// disposing one copy affects the other.
    /// </summary>
    public override object Clone()
        {
        return this.MemberwiseClone();
        }
    #endregion

    #region Helper method(s)

    /// <summary>
    /// Read-only files are opened for reading only. Other files are opened read/write with
    /// FileShare.Read, and if that raises an IOException, for example because another process has
    /// the file open for writing, the file is opened read-only instead.
    /// </summary>
    private static Stream GetStream(string filename)
        {
        if ( filename == null )
            {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
            }
        if ( !File.Exists(filename) )
            {
            throw new ArgumentException(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
            }
        FileInfo fileInfo = new FileInfo(filename);
        bool readOnly = ( fileInfo.Attributes & FileAttributes.ReadOnly ) != 0;
        if ( readOnly )
            {
            return fileInfo.OpenRead();
            }
        try
            {
            return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
        catch ( IOException )
            {
            return fileInfo.OpenRead();
            }
        }

    /// <summary>
    /// Only a null buffer is rejected; an empty buffer is still wrapped in a stream.
    /// </summary>
    private static Stream GetStream(byte[] buffer)
        {
        if ( buffer == null )
            {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
            }
        return new MemoryStream(buffer);
        }

    /// <summary>
    /// Reads the whole stream from position 0, drops trailing zero bytes and returns them as a new
    /// MemoryStream. For example, a file ending in 'F',0,0 loses its two zeros. The input stream is
    /// disposed, and the result is left positioned at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
        {
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(buffer, 0, buffer.Length);
        int length = buffer.Length - 1;
        while ( buffer[length] == 0 )
            {
            length--;
            }
        byte[] array = new byte[length + 1];
        Array.Copy(buffer, array, length + 1);
        MemoryStream result = new MemoryStream();
        result.Write(array, 0, array.Length);
        stream.Dispose();
        return result;
        }

    #endregion

    #region Save Changes

    /// <summary>
    /// Saves to the scratch stream, then requires the source stream to be writable. With
    /// incremental update, the new objects are appended after the existing bytes. Otherwise the
    /// document is rewritten from offset 0.
    /// </summary>
    public void SaveToFile()
        {
        Save((Stream)m_saveStream);
        if ( !m_stream.CanWrite )
            {
            throw new PdfException(PdfNamedAction.b("", 5));
            }
        using (PdfStreamWriter writer = new PdfStreamWriter(m_stream))
            {
            if ( FileStructure.IncrementalUpdate )
                {
                writer.SetPosition(writer.GetLength());
                WriteDocument(writer);
                }
            else
                {
                writer.SetPosition(0L);
                Save(m_stream);
                }
            // When the document came from a path, the whole source stream is read from offset 0
            // and written over the start of that file.
            if ( !string.IsNullOrEmpty(m_FilePath) )
                {
                using (FileStream fileStream = new FileStream(m_FilePath, FileMode.Open, FileAccess.Write))
                    {
                    int length = (int)m_stream.Length;
                    m_stream.Position = 0L;
                    byte[] buffer = new byte[length];
                    m_stream.Read(buffer, 0, length);
                    fileStream.Write(buffer, 0, length);
                    fileStream.Flush();
                    }
                }
            }
        }

    /// <summary>
    /// An incremental update is used only when all of these hold: the security state has not
    /// changed since loading, the encryption is not AES v3, incremental update is enabled, and the
    /// header version still equals FileStructure.Version. A changed version therefore forces a full
    /// rewrite.
    /// </summary>
    public override void Save(Stream stream)
        {
        PdfCrossTable table = null;
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
            {
            PrepareSave();
            bool incremental = Security.Enabled == m_IsEncrypted
                && ( !m_IsEncrypted || !Security.Encryptor.IsAesV3() )
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version;
            if ( incremental )
                {
                // For an incremental save, the original bytes are copied first so that the
                // appended objects and xref follow them.
                CopySource(writer);
                WriteDocument(writer);
                }
            else
                {
                // A full rewrite builds a temporary cross table from the current objects and the
                // encrypt dictionary. The loaded table is restored in the finally block, so the
                // document keeps using it even if writing throws.
                table = CrossTable;
                base.SetCrossTable(new PdfCrossTable(table.GetObjects(), table.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                    {
                    WriteDocument(writer);
                    }
                finally
                    {
                    base.SetCrossTable(table);
                    }
                }
            }
        }

    /// <summary>
    /// The writer is bound to the document before the objects are written. Page labels are rebuilt
    /// only when page numbers were added. The xref writer is created after the objects are saved.
    /// </summary>
    private void WriteDocument(PdfStreamWriter writer)
        {
        writer.SetDocument(this);
        if ( m_pageNumbersChanged )
            {
            BuildPageTree();
            }
        CrossTable.Save(writer);
        PdfXrefWriter xrefWriter = new PdfXrefWriter(writer);
        base.SetXrefWriter(xrefWriter);
        }

    /// <summary>
    /// Copies the entire source stream into the writer; afterwards the source stream is positioned
    /// at its end.
    /// </summary>
    private void CopySource(PdfStreamWriter writer)
        {
        long length = m_stream.Length;
        byte[] buffer = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
        }

    /// <summary>
    /// Rebuilds the number array of the label dictionary, creating that dictionary if it is missing
    /// and replacing any existing array. For each kid of the root page node, the array gets the
    /// kid's starting page index followed by its page-number element. For example, kids holding 3
    /// and 2 pages give [0, label0, 3, label1].
    /// </summary>
    internal void BuildPageTree()
        {
        PdfDictionary labels = Catalog.GetValue(PdfNamedAction.b("", 15)) as PdfDictionary;
        if ( labels == null )
            {
            labels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.b("", 15), labels);
            }
        PdfArray numbers = new PdfArray();
        labels.SetValue(PdfNamedAction.b("", 15), numbers);
        IPdfPrimitive pagesEntry = Catalog.GetValue(PdfNamedAction.b("", 15));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.b("", 15)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++ )
            {
            PdfPageNumber pageNumber = m_pageNumbers[ i];
            // A null entry is replaced by a default PdfPageNumber, so every kid still gets a pair.
            if ( pageNumber == null )
                {
                pageNumber = new PdfPageNumber();
                }
            numbers.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.GetItem(i) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetValue(PdfNamedAction.b("", 15)) as PdfArray;
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfWrapper)pageNumber).GetElement());
            }
        }

    #endregion

    #region Form, Bookmarks, Attachments

    /// <summary>
    /// Does nothing if a form already exists. Otherwise a new form is referenced from the catalog's
    /// AcroForm entry and set as the catalog's form.
    /// </summary>
    public void AddFormWidget()
        {
        if ( m_widget != null )
            {
            return;
            }
        m_widget = new PdfFormWidget(CrossTable);
        Catalog.SetProperty("AcroForm", new PdfReference((IPdfWrapper)m_widget));
        Catalog.SetForm(m_widget);
        }

    /// <summary>
    /// Creates a form when the current one is not a PdfFormWidget, and then returns Form.
    /// </summary>
    internal override PdfForm GetForm()
        {
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if ( formWidget == null )
            {
            AddFormWidget();
            }
        return Form;
        }

    /// <summary>
    /// A form is created only when there are fields to add; each field is added together with its
    /// page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
        {
        if ( fields.Count > 0 && Form == null )
            {
            AddFormWidget();
            }
        int count = fields.Count;
        for (int i = 0; i < count; i++ )
            {
            PdfField field = fields[ i];
            Form.Fields.AddField(field, page);
            }
        }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
        {
        return Pages.AddPage(document, page, destinations);
        }

    /// <summary>
    /// Replaces any cached collection, makes sure the catalog has a names dictionary and sets the
    /// new collection as its embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
        {
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
        }

    /// <summary>
    /// Always creates a new empty collection and overwrites the catalog property with a reference
    /// to it.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
        {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 10), new PdfReference((IPdfWrapper)m_bookmarks));
        return m_bookmarks;
        }

    /// <summary>
    /// Dereferencing accepts both direct and indirect entries; the result is null when the entry is
    /// absent or is not a dictionary.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
        {
        PdfCatalog catalog = Catalog;
        return PdfCrossTable.Dereference(catalog.GetValue("AcroForm")) as PdfDictionary;
        }

    private PdfDictionary GetAttachmentsDictionary()
        {
        PdfCatalog catalog = Catalog;
        return PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 17))) as PdfDictionary;
        }

    #endregion

    #region Signatures

    /// <summary>
    /// Checks the name and requires a form with fields, then finds the named signature field and
    /// resolves its signature dictionary, whether indirect or direct. The signed bytes are read
    /// from the source stream. Any failure in that part is rethrown as an ArgumentException that
    /// carries the name.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
        {
        if ( signatureName == null || signatureName == "" )
            {
            throw new ArgumentException(PdfNamedAction.b("", 19));
            }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if ( formWidget != null && ( formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0 ) )
            {
            throw new ApplicationException(PdfNamedAction.b("", 19));
            }
        PdfSignatureFieldWidget signatureField = FindSignatureField(formWidget, signatureName);
        if ( signatureField == null )
            {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 19), signatureName));
            }
        PdfDictionary fieldDictionary = signatureField.Dictionary;
        try
            {
            PdfDictionary signature;
            if ( fieldDictionary.GetValue(PdfNamedAction.b("", 19)) is PdfReference )
                {
                signature = ( fieldDictionary.GetValue(PdfNamedAction.b("", 19)) as PdfReference ).GetObject() as PdfDictionary;
                }
            else
                {
                signature = fieldDictionary.GetValue(PdfNamedAction.b("", 19)) as PdfDictionary;
                }
            // If the first lookup gives no array, a second lookup on the same dictionary is tried.
            PdfArray byteRange = signature.GetValue(PdfNamedAction.b("", 19)) as PdfArray;
            if ( byteRange == null )
                {
                byteRange = signature.GetValue(PdfNamedAction.b("", 19)) as PdfArray;
                }
            byte[] signedBytes = ReadByteRange(byteRange);
            // When the following signature field carries a value different from the requested
            // name, verification uses that field's byte range instead of the requested field's
            // own.
            PdfSignatureFieldWidget nextField = GetNextSignatureField(formWidget, signatureName);
            PdfDictionary nextDictionary = nextField.Dictionary;
            if ( nextDictionary != null
                && nextDictionary.GetValue(PdfNamedAction.b("", 19)) != null
                && ( nextDictionary.GetValue(PdfNamedAction.b("", 19)) as PdfString ).GetValue() != signatureName )
                {
                PdfArray nextRange = nextDictionary.GetValue(PdfNamedAction.b("", 19)) as PdfArray;
                if ( nextRange == null )
                    {
                    nextRange = nextDictionary.GetValue(PdfNamedAction.b("", 19)) as PdfArray;
                    }
                byte[] nextBytes = ReadByteRange(nextRange);
                return PdfSignatureInfo.Create(signature).Verify(nextBytes);
                }
            return PdfSignatureInfo.Create(signature).Verify(signedBytes);
            }
        catch
            {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), signatureName));
            }
        }

    /// <summary>
    /// Linear search over the form's widgets that skips anything not a signature field. It returns
    /// the first field whose string value equals the name, or null when none does.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
        {
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++ )
            {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[ i] as PdfSignatureFieldWidget;
            if ( field == null )
                {
                continue;
                }
            PdfDictionary dictionary = field.Dictionary;
            if ( dictionary != null
                && dictionary.GetValue(PdfNamedAction.b("", 15)) != null
                && ( dictionary.GetValue(PdfNamedAction.b("", 15)) as PdfString ).GetValue() == signatureName )
                {
                return field;
                }
            }
        return null;
        }

    /// <summary>
    /// Returns the widget after the matching field, cast to a signature field. If the match is the
    /// last widget, the match itself is returned. If nothing matches, the result is the cast of the
    /// final widget.
    /// </summary>
    private PdfSignatureFieldWidget GetNextSignatureField(PdfFormWidget formWidget, string signatureName)
        {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++ )
            {
            field = formWidget.FieldsWidget[ i] as PdfSignatureFieldWidget;
            if ( field == null )
                {
                continue;
                }
            PdfDictionary dictionary = field.Dictionary;
            if ( dictionary != null
                && dictionary.GetValue(PdfNamedAction.b("", 16)) != null
                && ( dictionary.GetValue(PdfNamedAction.b("", 16)) as PdfString ).GetValue() == signatureName )
                {
                if ( i != formWidget.FieldsWidget.Count - 1 )
                    {
                    return formWidget.FieldsWidget[ i + 1] as PdfSignatureFieldWidget;
                    }
                return field;
                }
            }
        return field;
        }

    /// <summary>
    /// Returns the bytes built by PdfSignatureInfo for the first matching signature field, or null
    /// when no field matches. A failure while resolving the dictionary becomes an
    /// ArgumentException.
    /// </summary>
    internal byte[] GetSignatureBytes(string signatureName)
        {
        if ( signatureName == null || signatureName == "" )
            {
            throw new ArgumentException(PdfNamedAction.b("", 18));
            }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if ( formWidget != null && ( formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0 ) )
            {
            throw new ApplicationException(PdfNamedAction.b("", 18));
            }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++ )
            {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[ i] as PdfSignatureFieldWidget;
            if ( field == null )
                {
                continue;
                }
            PdfDictionary fieldDictionary = field.Dictionary;
            if ( fieldDictionary == null
                || fieldDictionary.GetValue(PdfNamedAction.b("", 18)) == null
                || ( fieldDictionary.GetValue(PdfNamedAction.b("", 18)) as PdfString ).GetValue() != signatureName )
                {
                continue;
                }
            try
                {
                PdfDictionary signature;
                if ( fieldDictionary.GetValue(PdfNamedAction.b("", 18)) is PdfReference )
                    {
                    signature = ( fieldDictionary.GetValue(PdfNamedAction.b("", 18)) as PdfReference ).GetObject() as PdfDictionary;
                    }
                else
                    {
                    signature = fieldDictionary.GetValue(PdfNamedAction.b("", 18)) as PdfDictionary;
                    }
                return PdfSignatureInfo.Create(signature).GetBytes();
                }
            catch
                {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 18), signatureName));
                }
            }
        return null;
        }

    /// <summary>
    /// Same search as GetSignatureBytes, but returns the raw bytes of a string entry in the
    /// signature dictionary.
    /// </summary>
    internal byte[] GetSignatureValue(string signatureName)
        {
        if ( signatureName == null || signatureName == "" )
            {
            throw new ArgumentException(PdfNamedAction.b("", 10));
            }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if ( formWidget != null && ( formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0 ) )
            {
            throw new ApplicationException(PdfNamedAction.b("", 10));
            }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++ )
            {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[ i] as PdfSignatureFieldWidget;
            if ( field == null )
                {
                continue;
                }
            PdfDictionary fieldDictionary = field.Dictionary;
            if ( fieldDictionary == null
                || fieldDictionary.GetValue(PdfNamedAction.b("", 10)) == null
                || ( fieldDictionary.GetValue(PdfNamedAction.b("", 10)) as PdfString ).GetValue() != signatureName )
                {
                continue;
                }
            try
                {
                PdfDictionary signature;
                if ( fieldDictionary.GetValue(PdfNamedAction.b("", 10)) is PdfReference )
                    {
                    signature = ( fieldDictionary.GetValue(PdfNamedAction.b("", 10)) as PdfReference ).GetObject() as PdfDictionary;
                    }
                else
                    {
                    signature = fieldDictionary.GetValue(PdfNamedAction.b("", 10)) as PdfDictionary;
                    }
                return ( signature.GetValue(PdfNamedAction.b("", 10)) as PdfString ).GetBytes();
                }
            catch
                {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 10), signatureName));
                }
            }
        return null;
        }

    /// <summary>
    /// The first pass checks each start/count pair against the stream length before anything is
    /// allocated. Each start and count must be non-negative, each range must end inside the stream,
    /// and the running total must not exceed the length.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
        {
        long streamLength = m_stream.Length;
        long total = 0L;
        for (int i = 0; i < byteRange.GetCount() / 2; i++ )
            {
            int start = ( byteRange.GetItem(2 * i) as PdfNumber ).GetIntValue();
            int count = ( byteRange.GetItem(2 * i + 1) as PdfNumber ).GetIntValue();
            if ( start < 0 || count < 0 || (long)start + count > streamLength )
                {
                throw new ArgumentOutOfRangeException("byteRange");
                }
            total += count;
            if ( total > streamLength )
                {
                throw new ArgumentOutOfRangeException("byteRange");
                }
            }
        int length = (int)total;
        byte[] buffer = new byte[length];
        int offset = 0;
        // The second pass copies each range into the buffer. For [0,100,200,50], bytes 0..99 land
        // at offset 0, offset becomes 100, and bytes 200..249 land at 100..149.
        for (int i = 0; i < byteRange.GetCount() / 2; i++ )
            {
            ReadAt(buffer, ( byteRange.GetItem(2 * i) as PdfNumber ).GetIntValue(), offset, ( byteRange.GetItem(2 * i + 1) as PdfNumber ).GetIntValue());
            offset = ( byteRange.GetItem(2 * i + 1) as PdfNumber ).GetIntValue();
            }
        return buffer;
        }

    /// <summary>
    /// The caller's stream position is restored after the read, so interleaved readers of m_stream
    /// keep their place.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
        {
        long current = m_stream.Position;
        m_stream.Seek((long)position, SeekOrigin.Begin);
        int read = m_stream.Read(buffer, offset, count);
        m_stream.Seek(current, SeekOrigin.Begin);
        return read;
        }

    #endregion

    #region Open

    /// <summary>
    /// The stream must be readable and seekable, because parsing and later saves jump around in it.
    /// </summary>
    private void Open(Stream stream)
        {
        if ( !stream.CanRead || !stream.CanSeek )
            {
            throw new ArgumentException(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
            }
        m_stream = stream;
        PdfFileHeader header = new PdfFileHeader();
        base.SetFileStructure(header);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable table = new PdfCrossTable(stream);
        table.SetDocument(this);
        base.SetCrossTable(table);
        // Encryption is checked before the catalog is read, so a wrong password fails before any
        // object is parsed through the catalog.
        m_IsEncrypted = CheckEncryption();
        base.SetCatalog(ReadCatalog());
        SyncDocumentInformation();
        ReadVersion();
        ReadTaggedPdf();
        }

    /// <summary>
    /// If MarkInfo has a Marked entry, it sets TaggedPdf; otherwise the flag keeps its default.
    /// </summary>
    private void ReadTaggedPdf()
        {
        PdfDictionary dictionary = CrossTable.GetDocumentCatalog();
        string str = "MarkInfo";

        PdfDictionary dictionary2 = dictionary.GetValue(str) as PdfDictionary;
        str = "Marked";
        if ( dictionary2 != null && dictionary2.ContainsKey(str) )
            {
            PdfBoolean boolean2 = dictionary2.GetValue(str) as PdfBoolean;
            FileStructure.TaggedPdf = boolean2.GetValue();
            }
        }

    private void ReadVersion()
        {
        FileStructure.Version = GetVersion(true);
        }

    /// <summary>
    /// Defaults to 1.5 when the first line lacks the expected prefix or the next token is not a
    /// digit from 0 to 7. Only Open's call passes true, so only loading a 1.2 file turns
    /// incremental update off; Save passes false just to compare versions.
    /// </summary>
    private PdfVersion GetVersion(bool resetIncrementalUpdate)
        {
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(m_stream);
        reader.SetPosition(0L);
        string str = reader.ReadLine();
        if ( !str.StartsWith(PdfNamedAction.b("", 18)) )
            {
            return version;
            }
        str = reader.ReadLine();
        switch ( str )
            {
             case "0":
                version = PdfVersion.Version1_0;
                break;
             case "1":
                version = PdfVersion.Version1_1;
                break;
             case "2":
                version = PdfVersion.Version1_2;
                if ( resetIncrementalUpdate )
                    {
                    FileStructure.IncrementalUpdate = false;
                    }
                break;
             case "3":
                version = PdfVersion.Version1_3;
                break;
             case "4":
                version = PdfVersion.Version1_4;
                break;
             case "5":
                version = PdfVersion.Version1_5;
                break;
             case "6":
                version = PdfVersion.Version1_6;
                break;
             case "7":
                version = PdfVersion.Version1_7;
                break;
            }
        return version;
        }

    /// <summary>
    /// The raw catalog dictionary is replaced in the object list by its wrapper, so later writes
    /// emit the wrapper's contents.
    /// </summary>
    private PdfCatalog ReadCatalog()
        {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);
        CheckForChanges(catalog);
        return catalog;
        }

    /// <summary>
    /// Marks the document dirty when the catalog entry, whether referenced or direct, holds either
    /// of the two keys; no catalog entry means no change.
    /// </summary>
    private void CheckForChanges(PdfDictionary catalog)
        {
        if ( !catalog.ContainsKey(PdfNamedAction.b("", 17)) )
            {
            return;
            }
        if ( catalog.GetValue(PdfNamedAction.b("", 17)) is PdfReference )
            {
            PdfReference reference = catalog.GetValue(PdfNamedAction.b("", 17)) as PdfReference;
            PdfDictionary dictionary = reference.GetObject() as PdfDictionary;
            if ( dictionary != null && ( dictionary.ContainsKey(PdfNamedAction.b("", 17)) || dictionary.ContainsKey(PdfNamedAction.b("", 17)) ) )
                {
                SetDirtyFlag(true);
                }
            }
        else if ( catalog.GetValue(PdfNamedAction.b("", 17)) is PdfDictionary )
            {
            PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 17)) as PdfDictionary;
            if ( dictionary.ContainsKey(PdfNamedAction.b("", 17)) || dictionary.ContainsKey(PdfNamedAction.b("", 17)) )
                {
                SetDirtyFlag(true);
                }
            }
        }

    /// <summary>
    /// Finds the trailer's Info entry, dereferencing a reference directly and wrapping a direct
    /// value in a reference first. With no information dictionary, the method returns and leaves
    /// documentInformation for GetDocumentInformation to fill later.
    /// </summary>
    private void SyncDocumentInformation()
        {
        PdfDictionary catalog = null;
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetValue("Info");
        if ( infoEntry != null )
            {
            if ( infoEntry is PdfReference )
                {
                catalog = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
                }
            else
                {
                PdfReference reference = new PdfReference(infoEntry);
                catalog = PdfCrossTable.Dereference(reference) as PdfDictionary;
                }
            }
        if ( catalog == null )
            {
            return;
            }

        // For encrypted files with XMP metadata, each existing information entry is overwritten
        // with the XMP value when that value is non-empty and differs. Entries that are absent are
        // never added.
        if ( m_IsEncrypted && Catalog.GetMetadata() != null )
            {
            XmpMetadata metadata = Catalog.GetMetadata();
            string key = PdfNamedAction.b("", 0);
            if ( catalog.ContainsKey(key)
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != ( catalog.GetValue(key) as PdfString ).GetValue() )
                {
                catalog.SetValue(key, new PdfString(metadata.PDFSchema.GetProducer()));
                }

            key = PdfNamedAction.b("", 0);
            if ( catalog.ContainsKey(key)
                && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[ 0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[ 0] != ( catalog.GetValue(key) as PdfString ).GetValue() )
                {
                catalog.SetValue(key, new PdfString(metadata.DublinCoreSchema.GetCreator().GetItems()[ 0]));
                }

            key = PdfNamedAction.b("", 0);
            if ( catalog.ContainsKey(key)
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != ( catalog.GetValue(key) as PdfString ).GetValue() )
                {
                catalog.SetValue(key, new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
                }

            key = PdfNamedAction.b("", 0);
            if ( catalog.ContainsKey(key)
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != ( catalog.GetValue(key) as PdfString ).GetValue() )
                {
                catalog.SetValue(key, new PdfString(metadata.BasicSchema.GetCreatorTool()));
                }

            key = PdfNamedAction.b("", 0);
            if ( catalog.ContainsKey(key)
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != ( catalog.GetValue(key) as PdfString ).GetValue() )
                {
                DateTime createdDate = metadata.BasicSchema.GetCreateDate();
                // Dates are written in PDF date form, the "D:" prefix followed by fourteen digits
                // from year to second.
                catalog.SetValue(key, new PdfString(createdDate.ToString("D:yyyyMMddHHmmss")));
                }

            key = PdfNamedAction.b("", 0);
            if ( catalog.ContainsKey(key)
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != ( catalog.GetValue(key) as PdfString ).GetValue() )
                {
                DateTime modifiedDate = metadata.BasicSchema.GetModifyDate();
                catalog.SetValue(key, new PdfString(modifiedDate.ToString("D:yyyyMMddHHmmss")));
                }
            }

        // The wrapper replaces the raw information dictionary in the object list, so saves write
        // the wrapper's contents.
        documentInformation = new PdfDocumentInformation(catalog, Catalog);
        PdfObjects.Replace(catalog, ((IPdfWrapper)documentInformation).GetElement());
        }

    /// <summary>
    /// Returns false when there is no encrypt dictionary. Otherwise the trailer must have an ID
    /// array, whose first element is used together with the password to check access.
    /// </summary>
    private bool CheckEncryption()
        {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary dictionary = CrossTable.GetEncryptDictionary();
        if ( dictionary == null )
            {
            return encrypted;
            }
        if ( m_userpassword == null )
            {
            m_userpassword = string.Empty;
            }
        IPdfPrimitive idEntry = trailer.GetValue(PdfNamedAction.b("", 1));
        if ( idEntry == null )
            {
            throw new PdfDocumentException(PdfNamedAction.b("", 1));
            }
        PdfArray idArray = idEntry as PdfArray;
        PdfString firstId = idArray.GetItem(0) as PdfString;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if ( dictionary.ContainsKey(PdfNamedAction.b("", 1)) )
            {
            encryptor.SetEncryptMetadata(( dictionary.GetValue(PdfNamedAction.b("", 1)) as PdfBoolean ).GetValue());
            }
        encryptor.ReadFromDictionary(dictionary);
        // On a wrong password the document is closed before the exception is thrown, so an owned
        // stream is released.
        if ( !encryptor.CheckPassword(m_userpassword, firstId) )
            {
            Close(true);
            throw new PdfDocumentException(PdfNamedAction.b("", 1));
            }
        dictionary.SetEncrypted(false);
        // The encryptor is shared by the security object and the cross table, so objects read
        // later are decrypted with it.
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return encrypted;
        }

    #endregion
    }
