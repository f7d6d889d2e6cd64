/*
 * Opens a PDF from a file path, byte array or stream by copying the input into an in-memory stream
 * with its trailing zero bytes removed, then handing that copy to oft for parsing. Attachments,
 * the form and the optional-content manager are built lazily on first use and registered on
 * Catalog. Saving either copies the original bytes into the writer and appends the document after
 * them, when the incremental-update conditions hold, or rewrites everything through a fresh
 * cross-reference table that is swapped in only for the write. Disposal closes the working stream
 * oen only when oes is set, and always clears the cached references.
 */
using System;
using System.Collections.Generic;
using System.IO;

partial class PdfFileDocument : LanvoDex.PdfDocumentBase, IDisposable
{

    internal bool Changed
    {
        get { return ofc; }
        set { ofc = value; }
    }

    public override LanvoDex.PdfPageNumber PageNumbering
    {
        get { return oez; }
        set
        {
            // The collection is created on first assignment, so each later assignment adds one
            // more entry instead of replacing the previous one.
            if (ofa == null)
            { ofa = new LanvoDex.PdfPageNumberCollection(); }
            // ofb tells WriteDocument to call ofz before the cross table is written.
            ofb = true;
            ofa.Add(value);
        }
    }

    internal string Password
    {
        get { return oey; }
        set { oey = value; }
    }

    /// <summary>
    /// On first read the attachment dictionary is looked up. If none exists, CreateAttachments
    /// builds an empty collection; otherwise the existing dictionary is wrapped and stored on
    /// Catalog. Every later read returns the cached oex.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
    {
        get
        {
            PdfDictionary attachments;
            if (oex == null)
            {
                attachments = this.__n5feceb66ffc86f38d952786c();
                if (attachments == null)
                {
                    CreateAttachments();
                }
                else
                {
                    oex = new LanvoDex.Attachments.PdfAttachmentCollection(attachments, CrossTable);
                    Catalog.Attachments = oex;
                }
            }
            return oex;
        }
    }

    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        get
        {
            // Any value other than GrayScale or CMYK reads back as RGB, and the setter normalises
            // the same way, so RGB is the fallback in both directions.
            if ((this.oew != LanvoDex.Graphics.PdfColorSpace.GrayScale) && (this.oew != LanvoDex.Graphics.PdfColorSpace.CMYK))
                return LanvoDex.Graphics.PdfColorSpace.RGB;
            else
                return this.oew;
        }
        set
        {
            if (value != LanvoDex.Graphics.PdfColorSpace.GrayScale && value != LanvoDex.Graphics.PdfColorSpace.CMYK)
                this.oew = LanvoDex.Graphics.PdfColorSpace.RGB;
            else
                this.oew = value;
        }
    }

    public bool AutoCreateForm
    {
        get { return ofh; }
        set { ofh = value; }
    }

    /// <summary>
    /// Three sources are tried in order: an existing fields dictionary from oga, then a new empty
    /// form registered under "AcroForm" when AutoCreateForm is set, then a one-time scan of page
    /// annotations. The result stays null if all three give nothing.
    /// </summary>
    public override LanvoDex.Fields.PdfForm EnsureForm()
    {
        PdfDictionary fieldsCollection;
        if (oep == null)
        {
            fieldsCollection = oga();
            if (fieldsCollection != null)
            {
                oep = new LanvoDex.Widget.PdfFormWidget(fieldsCollection, CrossTable);
                Catalog.FormWidget = oep;
                // Only when PdfPageBase.cqt is false does each PdfPageWidget page get cun called,
                // after the form has been attached to Catalog.
                if (!LanvoDex.PdfPageBase.cqt)
                {
                    for (int i = 0; i < (oep.CrossTable.Document as PdfFileDocument).Pages.Count; i++)
                    {
                        if ((oep.CrossTable.Document as PdfFileDocument).Pages[i] is LanvoDex.PdfPageWidget)
                        {
                            ((oep.CrossTable.Document as PdfFileDocument).Pages[i] as LanvoDex.PdfPageWidget).cun();
                        }
                    }
                }
            }
            else if (AutoCreateForm)
            {
                oep = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                Catalog.izz("AcroForm", new IndirectObjectHolder(oep));
                Catalog.FormWidget = oep;
            }

            // oeq is set before the scan, so later calls that still find no form do not scan the
            // annotations again.
            if (oep == null && !oeq)
            {
                oeq = true;
                CreateFormFromAnnotations();
            }
        }

        return oep;

    }

    /// <summary>
    /// A scratch PdfFormWidget turns each terminal annotation dictionary into a field through atkq.
    /// The real form oep is created only when the first field is produced, so a document whose
    /// annotations yield no fields keeps oep null.
    /// </summary>
    void CreateFormFromAnnotations()
    {
        LanvoDex.Widget.PdfFormWidget FieldsWidget = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        LanvoDex.Fields.PdfField lastPrntField = null;
        if (LanvoDex.PdfPageBase.cqt)
        {
            return;
        }
        for (int i = 0; i < this.Pages.Count; i++)
        {
            if (!(this.Pages[i] is LanvoDex.PdfPageWidget))
            {
                continue;
            }
            LanvoDex.PdfPageWidget page = (this.Pages[i] as LanvoDex.PdfPageWidget);
            foreach (PdfDictionary element in page.TerminalAnnotation)
            {
                lastPrntField = FieldsWidget.FieldsWidget.atkq(element);
                if (lastPrntField != null)
                {
                    if (oep == null)
                    {
                        oep = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                        Catalog.FormWidget = oep;
                    }
                    // Both the annotation dictionary and the field built from it are registered on
                    // oep.
                    oep.TerminalFields.Add(element);
                    oep.FieldsWidget.atkq(lastPrntField);
                }
            }
        }
    }

    /// <summary>
    /// A single manager is created on first call and reused afterwards.
    /// </summary>
    internal OptionalContentManager GetDocumentHelper()
    {
        if(ofi == null)
        {
            ofi = new OptionalContentManager(this);
        }
        return ofi;
    }

    public override LanvoDex.PdfConformanceLevel Conformance
    {
        set { ofe = value; }
    }

    #region Constructors

    /// <summary>
    /// Opens PDF document from file
    /// </summary>
    /// <param name="A_0">File path</param>
    public PdfFileDocument(string A_0)
    : this(OpenFileStream(A_0), true)
    {
        // The true argument above disposes the file stream once its bytes are in memory. oes lets
        // Dispose close the in-memory copy, and ofd keeps the path that FlushToFile writes back
        // to.
        oes = true;
        ofd = A_0;
    }

    /// <summary>
    /// Same as the path constructor, but the password goes to the stream constructor as oem before
    /// parsing and is also kept in Password.
    /// </summary>
    public PdfFileDocument(string A_0, string A_1)
    : this(OpenFileStream(A_0), A_1, true)
    {
        oes = true;
        Password = A_1;
        ofd = A_0;
    }

    /// <summary>
    /// The array's content is copied by TrimStream into a new stream; the wrapping stream is
    /// disposed right after.
    /// </summary>
    public PdfFileDocument(byte[] A_0)
    : this(CreateMemoryStream(A_0), true)
    {
        oes = true;
    }

    /// <summary>
    /// Passes through the public password constructor, so a null password throws
    /// ArgumentNullException there.
    /// </summary>
    public PdfFileDocument(byte[] A_0, string A_1)
    : this(CreateMemoryStream(A_0), A_1)
    {
        Password = A_1;
        oes = true;
    }


    /// <summary>
    /// When A_1 is true the caller's stream is disposed after its bytes are copied, so the document
    /// never holds the input open. oev is the buffer that FlushToFile saves into.
    /// </summary>
    internal PdfFileDocument(System.IO.Stream A_0, bool A_1)
    {
        oev = new System.IO.MemoryStream();
        if (A_0 == null)
        { throw new System.ArgumentNullException("pdfStream"); }
        System.IO.Stream pdfMemoryStream = this.TrimStream(A_0);
        if (A_1)
            A_0.Dispose();
        oft(pdfMemoryStream);
    }

    internal PdfFileDocument(System.IO.Stream A_0, string A_1, bool A_2)
    {
        oev = new System.IO.MemoryStream();
        if (A_0 == null)
        { throw new System.ArgumentNullException("pdfStream"); }
        System.IO.Stream pdfMemoryStream = this.TrimStream(A_0);
        if (A_2)
            A_0.Dispose();
        // The password has to be in oem before oft runs, because parsing happens inside oft.
        oem = A_1;
        oft(pdfMemoryStream);
    }

    /// <summary>
    /// The caller's stream is left open and stays owned by the caller; only the trimmed copy
    /// belongs to the document.
    /// </summary>
    public PdfFileDocument(System.IO.Stream A_0)
    {
        oev = new System.IO.MemoryStream();
        if (A_0 == null)
        { throw new System.ArgumentNullException("stream"); }
        System.IO.Stream pdfMemoryStream = this.TrimStream(A_0);
        oft(pdfMemoryStream);
        oes = true;
    }

    public PdfFileDocument(System.IO.Stream A_0, string A_1)
    {
        oev = new System.IO.MemoryStream();
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        if (A_1 == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        oem = A_1;
        System.IO.Stream pdfMemoryStream = this.TrimStream(A_0);
        oft(pdfMemoryStream);
    }
    #endregion

    /// <summary>
    /// Passing false skips the page cleanup, which touches other managed objects, and still
    /// releases the stream.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Read-only files are opened with OpenRead directly. Other files are opened read-only while
    /// allowing other readers, and fall back to OpenRead if that raises an IOException. A missing
    /// file throws ArgumentException.
    /// </summary>
    private static System.IO.Stream OpenFileStream(string A_0)
    {
        System.IO.Stream inputStream;

        if (A_0 == null)
        {
            throw new System.ArgumentNullException("inputStream");
        }

        if (System.IO.File.Exists(A_0))
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(A_0);
            // attributes is true when the ReadOnly flag is present.
            bool attributes = !((fi.Attributes & FileAttributes.ReadOnly) == 0);

            if (attributes)
            {
                inputStream = fi.OpenRead();
                return inputStream;
            }

            try
            {
                inputStream = fi.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            }
            catch (System.IO.IOException)
            {
                inputStream = fi.OpenRead();
            }
            return inputStream;
        }

        throw new System.ArgumentException("File not found", "inputStream");
    }


    private static System.IO.Stream CreateMemoryStream(byte[] A_0)
    {
        System.IO.MemoryStream memoryStream;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("inputStream");
        }
        memoryStream = new System.IO.MemoryStream(A_0);
        return memoryStream;
    }

    /// <summary>
    /// oen must be writable, otherwise a PdfException is thrown.
    /// </summary>
    public void FlushToFile()
    {
        oen.Position = 0;
        if (!oen.CanWrite)
        {
            Exception error = new LanvoDex.Exceptions.PdfException("This document is opened for reading");
            throw error;
        }
        using (ObjectWriter document = new ObjectWriter(oen))
        {
            // The same guard as in Save: the security state must match oeo, and either the
            // document is not encrypted or amcw returns false, and IncrementalUpdate must be
            // requested. In that case Save writes straight into oen.
            if (Security.Enabled == oeo
                && (!oeo || !Security.Encryptor.amcw())
                && FileStructure.IncrementalUpdate
                && oen.CanWrite)
            {
                document.abxp(0L);
                Save(oen);
                return;
            }

            Save(oev);
            // ofd is set only by the path constructors, so documents opened from bytes or streams
            // stop after saving into oev.
            if (!string.IsNullOrEmpty(ofd))
            {
                using (System.IO.FileStream file = new System.IO.FileStream(ofd, System.IO.FileMode.Open, System.IO.FileAccess.Write))
                {
                    int length = (int)oen.Length;
                    oen.Position = 0;
                    byte[] content = new byte[length];
                    oen.Read(content, 0, length);
                    file.Write(content, 0, length);
                    file.Flush();
                }
            }
        }
    }

    public void InitializeForm()
    {
        if (oep == null)
        {
            oep = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.izz("AcroForm", new IndirectObjectHolder(oep));
            Catalog.FormWidget = oep;
        }
    }

    /// <summary>
    /// Returns the negation of VerifySignature for the same name.
    /// </summary>
    internal bool HasInvalidSignature(string A_0)
    {
        return !VerifySignature(A_0);
    }

    /// <summary>
    /// A_0 holds flat offset/length pairs; an odd trailing entry is ignored. The first pass checks
    /// every pair against oen's length and sums the lengths, and the second pass reads each range
    /// into one buffer. Example: [0, 100, 200, 50] gives a 150-byte buffer holding bytes 0–99 and
    /// then bytes 200–249 at index 100.
    /// </summary>
    private byte[] ReadByteRanges(PdfArray A_0)
    {
        byte[] array = null;
        int num2 = 0;
        int i = 0;

        long total = 0;
        while (i < A_0.akog() / 2)
        {
            int offset = (A_0[2 * i] as PdfNumber).IntValue;
            int length = (A_0[2 * i + 1] as PdfNumber).IntValue;
            // The long cast keeps offset + length from overflowing int before it is compared with
            // the stream length.
            if (offset < 0 || length < 0 || (long)offset + length > oen.Length)
            {
                throw new LanvoDex.Exceptions.PdfException("Invalid signature byte range");
            }
            total += length;
            i++;
        }
        // The total is capped by the stream length, so the later int cast cannot overflow.
        if (total > oen.Length)
        {
            throw new LanvoDex.Exceptions.PdfException("Invalid signature byte range");
        }
        num2 = (int)total;
        array = new byte[num2];
        num2 = 0;
        i = 0;
        while (i < A_0.akog() / 2)
        {
            this.ReadBytes(array, (A_0[2 * i] as PdfNumber).IntValue, num2, (A_0[2 * i + 1] as PdfNumber).IntValue);
            num2 = (A_0[2 * i + 1] as PdfNumber).IntValue;
            i++;
        }
        return array;
    }

    /// <summary>
    /// Restores oen's position afterwards, so callers reading sequentially are not disturbed. It
    /// returns the count Read reported, which can be less than A_3.
    /// </summary>
    private int ReadBytes(byte[] A_0, int A_1, int A_2, int A_3)
    {
        long lastPosition = oen.Position;
        oen.Seek(A_1, System.IO.SeekOrigin.Begin);
        int count = oen.Read(A_0, A_2, A_3);
        oen.Seek(lastPosition, System.IO.SeekOrigin.Begin);
        return count;
    }

    /// <summary>
    /// Each call replaces oex with a new empty collection and registers it through Catalog.Layers
    /// after EnsureLayers has made sure the layers exist.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
    {
        oex = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.EnsureLayers();
        Catalog.Layers.rbl(oex);
        return oex;
    }

    /// <summary>
    /// Each call creates a new collection and replaces the catalog's "Outlines" entry with it.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection GetBookmarks()
    {
        oer = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.izz("Outlines", new IndirectObjectHolder(oer));
        return oer;
    }


    /// <summary>
    /// cnr runs first on both paths. The incremental path also requires that the version read by
    /// __n5feceb66ffc86f38d952786c(false) equals FileStructure.Version; it then copies the original
    /// bytes, sets ofg, and appends.
    /// </summary>
    public override void Save(System.IO.Stream A_0)
    {
        using (ObjectWriter document = new ObjectWriter(A_0))
        {
            cnr();
            if (Security.Enabled == oeo
                && (!oeo || !Security.Encryptor.amcw())
                && FileStructure.IncrementalUpdate
                && this.__n5feceb66ffc86f38d952786c(false) == FileStructure.Version)
            {
                this.WriteOriginalContent(document);
                ofg = true;
                WriteDocument(document);
                return;
            }

            // The full rewrite swaps in a fresh cross table built from the current one's aeci and
            // aecp. The finally block restores the original even if writing throws, so the loaded
            // document stays usable.
            CrossReferenceTable3 crossTable = CrossTable;
            this.cne(new CrossReferenceTable3(crossTable.aeci(), crossTable.aecp()));
            CrossTable.Document = this;
            try
            {
                WriteDocument(document);
            }
            finally
            {
                this.cne(crossTable);
            }
        }

    }
    internal override void AddFields(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, List<LanvoDex.Fields.PdfField> A_2)
    {
        // A form is created only when there is at least one field to add.
        if (A_2.Count > 0 && Form == null)
        { InitializeForm(); }

        for (int i = 0; i < A_2.Count; i++)
        {
            LanvoDex.Fields.PdfField prnField = A_2[i];
            Form.Fields.evu(prnField, A_1);
        }
    }

    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, List<PdfArray> A_2) { LanvoDex.PdfPageBase page = Pages.Add(A_0, A_1, A_2); return page; }


    /// <summary>
    /// InitializeForm runs when Form is not a PdfFormWidget; it creates a form only if oep is still
    /// null.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        {
            LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
            if (form == null)
            {
                InitializeForm();
            }
            return Form;
        }
    }

    /// <summary>
    /// Clean up
    /// </summary>
    public override void Dispose2()
    {
        // Suppressing finalization stops the finalizer's Dispose(false) from running later; the
        // oet guard already makes repeated calls do nothing.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// oet makes this run once. With A_0 true, each page's RenderPage is fetched and disposed by
    /// the empty using block. The stream is closed only when oes is set, and the references are
    /// cleared on both paths.
    /// </summary>
    private void Dispose(bool A_0)
    {
        if (oet == false)
        {
            oet = true;
            if (A_0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    LanvoDex.PdfPageBase page = Pages[i];

                    using (PdfPageRenderer renderer = page.RenderPage) { }
                }
            }

            if (oes && oen != null)
            {
                oen.Close();
                oen.Dispose();
            }

            oen = null;
            oep = null;
            MPages = null;
            oer = null;
        }
    }

    /// <summary>
    /// Closes PDF document
    /// </summary>
    /// <param name="A_0">Clears resources</param>
    public override void Close(bool A_0)
    {
        // m_sections is cleared before the base close, and Dispose runs last.
        m_sections = null;
        base.Close(A_0);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares oen, the cross table and the caches;
        // disposing either one can close the shared stream when oes is set.
        return this.MemberwiseClone();
    }
    internal override bool IsEncrypted { get { return oeo; } }

    private void LoadDocument()
    {
    }

    private void ReadFileVersion()
    {
        // LoadFile is set only for the duration of the version read.
        FileStructure.LoadFile = true;
        FileStructure.Version = this.__n5feceb66ffc86f38d952786c(true);
        FileStructure.LoadFile = false;
    }
    private PdfCatalogSettings CreateCatalog()
    {
        PdfCatalogSettings catalog;
        // The catalog is built from the trailer, registered with it through PdfObjects.jas, and
        // then passed to the dictionary overload.
        catalog = new PdfCatalogSettings(this, CrossTable.Trailer);
        PdfObjects.jas(CrossTable.Trailer, catalog);
        PdfDictionary catalogDictionary = catalog;
        this.__n5feceb66ffc86f38d952786c(catalogDictionary);
        return catalog;
    }

    private void WriteDocument(ObjectWriter A_0)
    {
        // Order matters: the writer is bound to this document, pending page numbering is applied
        // when ofb is set, the cross table writes through aecn, and finally a DocumentSaver on the
        // same writer is passed to cne.
        A_0.__n4e07408562bedb8b60ce05c1(this);
        if (ofb == true)
        {
            ofz();
        }
        CrossTable.aecn(A_0);
        DocumentSaver trailerNodes = new DocumentSaver(A_0);

        this.cne(trailerNodes);
    }

    private void WriteOriginalContent(ObjectWriter A_0)
    {
        // The whole of oen, from position 0, is handed to the writer before the new content is
        // appended.
        long streamLength = oen.Length;
        byte[] streamContent = new byte[streamLength];
        oen.Position = 0;
        oen.Read(streamContent, 0, (int)streamLength);
        A_0.abxo(streamContent);
    }

    /// <summary>
    /// Reads the entire input from position 0, drops trailing zero bytes and returns a new
    /// MemoryStream with the rest. Example: 10 bytes whose last three are zero stops the scan at
    /// index 6, so 7 bytes are kept.
    /// </summary>
    private System.IO.Stream TrimStream(System.IO.Stream A_0)
    {
        byte[] array = new byte[A_0.Length];
        A_0.Position = 0;
        A_0.Read(array, 0, array.Length);

        int i = array.Length;
        // The empty loop walks back from the last byte until it finds a nonzero one; i ends on
        // that byte's index.
        for (i = array.Length - 1; array[i] == 0; i--)
        {
        }

        byte[] array2 = new byte[i + 1];
        Array.Copy(array, array2, i + 1);

        array = null;

        System.IO.MemoryStream memoryStream;
        memoryStream = new System.IO.MemoryStream();
        memoryStream.Write(array2, 0, array2.Length);

        array2 = null;
        return memoryStream;
    }

}
