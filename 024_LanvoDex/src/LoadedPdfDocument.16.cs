/*
 * Loads an existing PDF from a path, a byte array or a stream by copying the input into a
 * MemoryStream without its trailing zero bytes, then parsing that copy into a cross table,
 * catalog, document information, version and mark-info settings. Form, attachments, bookmarks and
 * document information are resolved lazily on first access, cached in fields, and new objects are
 * linked into the catalog when the file has none. Saving either appends a new section after the
 * original bytes, when incremental update is requested and the header version still matches, or
 * rewrites everything through a temporary cross table that is restored afterwards. The parsed copy
 * is kept in aht until disposal, and it is closed then only when a public constructor set ahy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

/// <summary>
///     <para>Represents Portable Document Format (PDF) document.</para>
/// </summary>
internal class LoadedPdfDocument : PdfDocumentBase
{
    /// <summary>
    /// Reads aii; CheckTaggedPages turns it on through ᜄ during parsing, and nothing in this class
    /// sets it back to false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ᜐ()
    {
        return aii;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void ᜄ(bool value)
    {
        aii = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PdfPageNumber __n72e339a6c48df2d7f70e5ceb()
    {
        return aif;
    }

    /// <summary>
    /// Each assignment appends to aig, created on first use, instead of replacing a single value,
    /// and sets aih so that every later WriteDocument runs ais, which reads aig back by index.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void ᜀ(PdfPageNumber value)
    {
        if (aig == null)
        {
            aig = new PdfPageNumberCollection();
        }

        // Once true, aih stays true for the rest of the document's life.
        aih = true;
        aig.Add(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string ᜎ()
    {
        return aie;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void ᜁ(string value)
    {
        aie = value;
    }

    /// <summary>
    ///     <para>Represents collection of attachments of file.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfAttachmentCollection ᜑ()
    {
        // Built once and cached in aid: from the catalog's names dictionary when one resolves,
        // otherwise air creates an empty collection and registers it, so later calls skip the
        // lookup.
        if (aid == null)
        {
            var namesDict = GetNamesDictionary();

            if (namesDict != null)
            {
                aid = new PdfAttachmentCollection(namesDict, CrossTable);
                Catalog.ᜀ(aid);
            }

            else
            {
                air();
            }
        }

        return aid;
    }

    /// <summary>
    ///     Gets the color space used for images; any value other than RGB, GrayScale or CMYK is reported as RGB.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfColorSpace ᜉ()
    {
        // The guard covers aic values that never passed through the setter below; only the three
        // supported spaces are reported as they are.
        if (aic != PdfColorSpace.RGB && aic != PdfColorSpace.GrayScale && aic != PdfColorSpace.CMYK)
        {
            return PdfColorSpace.RGB;
        }

        return aic;
    }

    /// <summary>
    ///     Sets the color space used for images; any value other than RGB, GrayScale or CMYK is stored as RGB.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void ᜀ(PdfColorSpace value)
    {
        if (value != PdfColorSpace.RGB && value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
        {
            aic = PdfColorSpace.RGB;
            return;
        }

        aic = value;
    }

    /// <summary>
    /// Reads aim; when it is true, the form getter creates an empty form for a document whose
    /// catalog yields no form dictionary.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool aio()
    {
        return aim;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ᜃ(bool value)
    {
        aim = value;
    }

    /// <summary>
    ///     <para>Gets AcroForm of this <see cref="LoadedPdfDocument" />.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfForm __ndaa8f60f065c43639695d66b()
    {
        // Resolved once: from the catalog's form dictionary when present, otherwise created empty
        // when aio() is true, otherwise assembled by CollectWidgetFields from page annotations.
        if (ahv == null)
        {
            var acroformNamesDic = GetAcroFormDictionary();

            if (acroformNamesDic != null)
            {
                ahv = new PdfFormWidget(acroformNamesDic, CrossTable);
                Catalog.ᜀ(ahv);

                // When PdfPageBase.gv is false, each page of the document behind the form's cross
                // table that is a PdfPageWidget has ᜏ called; that document is fetched again on
                // every iteration.
                if (!PdfPageBase.gv)
                {
                    for (var i = 0; i < (ahv.CrossTable.ᜋ() as LoadedPdfDocument).Pages.Count; i++)
                    {
                        if ((ahv.CrossTable.ᜋ() as LoadedPdfDocument).Pages[i] is PdfPageWidget)
                        {
                            ((ahv.CrossTable.ᜋ() as LoadedPdfDocument).Pages[i] as PdfPageWidget).ᜏ();
                        }
                    }
                }
            }

            else if (aio())
            {
                ahv = new PdfFormWidget(CrossTable);
                Catalog.ᜁ(PdfNamedAction.b("\x33\x32\x8", 18), new PdfReference(ahv));
                Catalog.ᜀ(ahv);
            }

            // ahw ensures the annotation scan runs at most once even when it finds nothing, so
            // later calls with no form return null without rescanning.
            if (ahv == null && !ahw)
            {
                ahw = true;
                CollectWidgetFields();
            }
        }

        return ahv;
    }

    /// <summary>
    /// A scratch PdfFormWidget fw tests each terminal annotation of each widget page, and only
    /// annotations for which fw.FieldsWidget.ᜀ returns an item are kept. The real form ahv is
    /// created and registered in the catalog on the first match only, so a document without
    /// matching annotations keeps ahv null.
    /// </summary>
    private void CollectWidgetFields()
    {
        var fw = new PdfFormWidget(CrossTable);

        // The scratch form is already built when this early return is taken, so setting
        // PdfPageBase.gv skips the scan but not that construction.
        if (PdfPageBase.gv)
        {
            return;
        }

        for (int i = 0; i < Pages.Count; i++)
        {
            if (Pages[i] is PdfPageWidget)
            {
                var pw = Pages[i] as PdfPageWidget;

                foreach (var aw in pw.TerminalAnnotation)
                {
                    var item = fw.FieldsWidget.ᜀ(aw);

                    if (item != null)
                    {
                        if (ahv == null)
                        {
                            ahv = new PdfFormWidget(CrossTable);
                            Catalog.ᜀ(ahv);
                        }

                        ahv.TerminalFields.Add(aw);
                        ahv.FieldsWidget.ᜀ(item);
                    }
                }
            }
        }
    }

    /// <summary>
    ///     <para>Gets collection of bookmarks.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfBookmarkCollection __n844e20388dd97f9e974f1348()
    {
        // When the catalog holds the checked key, its resolved dictionary is wrapped and ahx.ᜈ()
        // is called once on the new collection; otherwise ᜏ creates an empty collection and links
        // it into the catalog. Either way ahx is cached for later calls.
        if (ahx == null && Catalog.ᜆ(PdfNamedAction.b("\x32\x30\x8", 15)))
        {
            var outlines = sprᝓ.ᜁ(Catalog.ᜈ(PdfNamedAction.b("\x32\x30\x8", 15))) as PdfDictionary;
            ahx = new PdfBookmarkCollection(outlines, CrossTable);
            ahx.ᜈ();
        }
        else if (ahx == null)
        {
            ahx = ᜏ();
        }

        return ahx;
    }

    /// <summary>
    /// One PdfPageTreeCache per document, bound to this instance and created on first request.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal PdfPageTreeCache aip()
    {
        if (ain == null)
        {
            ain = new PdfPageTreeCache(this);
        }

        return ain;
    }

    /// <summary>
    ///     Gets a value indicating document Conformance Level
    /// </summary>
    /// <value>Document Conformance Level</value>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfConformanceLevel ᜍ()
    {
        // The level comes from the static PdfNewDocument.ConformanceLevel, not from anything
        // parsed out of this file.
        return PdfNewDocument.ConformanceLevel;
    }

    /// <summary>
    ///     <para>Loads a PDF file from the specified path.</para>
    /// </summary>
    /// <param name="path">PDF file name</param>
    [System.Security.SecurityCritical]
    public LoadedPdfDocument(string path)
        : this(OpenFile(path), true)
    {
        // Set only after the chained constructor has parsed the file, so that Dispose closes the
        // retained copy aht; the path itself is kept in aij.
        ahy = true;
        aij = path;
    }

    /// <summary>
    ///     <para>Loads a PDF file from a byte array.</para>
    /// </summary>
    /// <param name="fileBytes">The PDF file bytes.</param>
    public LoadedPdfDocument(byte[] fileBytes)
        : this(CreateStream(fileBytes), true)
    {
        ahy = true;
    }

    /// <summary>
    /// The caller's stream is copied by TrimTrailingZeros before anything else, so it can be
    /// disposed right away when closeStream is true; parsing works only on the copy. A null stream
    /// throws ArgumentNullException before any reading. This overload never sets ahy, so Dispose
    /// leaves aht open.
    /// </summary>
    internal LoadedPdfDocument(Stream stream, bool closeStream)
    {
        aib = new MemoryStream();

        if (stream != null)
        {
            Stream localStream = TrimTrailingZeros(stream);

            if (closeStream)
            {
                stream.Dispose();
            }

            Parse(localStream);
            return;
        }

        throw new ArgumentNullException(PdfNamedAction.b("\x36\x37\x36\x35\x8", 15));
    }

    /// <summary>
    /// Same flow as the overload above, with the password stored for encryption handling.
    /// </summary>
    internal LoadedPdfDocument(Stream stream, string password, bool closeStream)
    {
        aib = new MemoryStream();

        if (stream != null)
        {
            Stream localStream = TrimTrailingZeros(stream);

            if (closeStream)
            {
                stream.Dispose();
            }

            // The password has to be stored before Parse, because LoadEncryption runs inside Parse
            // and replaces a null ahs with an empty string.
            ahs = password;
            Parse(localStream);
            return;
        }

        throw new ArgumentNullException(PdfNamedAction.b("\x33\x32\x33\x30\x33\x9", 7));
    }

    /// <summary>
    ///     Loads a PDF file from a stream.
    /// </summary>
    /// <param name="stream">PDF file stream.</param>
    public LoadedPdfDocument(Stream stream)
    {
        // The caller's stream is neither disposed nor kept; only its trimmed copy is parsed and
        // held, and ahy is set after parsing so Dispose will close that copy.
        aib = new MemoryStream();

        if (stream != null)
        {
            Stream localStream1 = TrimTrailingZeros(stream);
            Parse(localStream1);
            ahy = true;
        }

        else
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x38\x33\x38\x34\x8", 6));
        }
    }

    /// <summary>
    /// Runs the same cleanup as Dispose; Dispose(bool) ignores its argument, so both paths release
    /// aht identically.
    /// </summary>
    ~LoadedPdfDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Rejects a null or nonexistent path, then opens for reading: a file with the ReadOnly
    /// attribute goes straight to OpenRead, any other first tries Read access with FileShare.Read
    /// and falls back to OpenRead if that throws IOException.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x31\x33\x8", 13));
        }

        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("\x32\x33\x20\x8", 13), PdfNamedAction.b("\x32\x33\x20\x8", 13));
        }

        var fileInfo = new FileInfo(path);
        // Masks the ReadOnly bit out of the attributes; a nonzero result means the flag is set.
        var readOnly = !(((int) fileInfo.Attributes & (int) FileAttributes.ReadOnly) == 0);

        if (readOnly)
        {
            return fileInfo.OpenRead();
        }
        else
        {
            try
            {
                FileStream file = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                return file;
            }

            catch (IOException)
            {
                FileStream file = fileInfo.OpenRead();
                return file;
            }
        }
    }

    /// <summary>
    /// MemoryStream wraps the array without copying it, but TrimTrailingZeros then copies its
    /// contents, so later changes to the caller's array do not reach the parsed document.
    /// </summary>
    private static Stream CreateStream(byte[] fileBytes)
    {
        if (fileBytes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x31\x32\x32\x38\x8", 8));
        }

        var result = new MemoryStream(fileBytes);

        return result;
    }

    /// <summary>
    /// Acts only when ahv is null: creates an empty form, stores a reference to it in the catalog
    /// and registers it; AddFields and GetForm depend on this to have a form to add into.
    /// </summary>
    public void aiq()
    {
        if (ahv == null)
        {
            ahv = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("\x33\x32\x8", 14), new PdfReference(ahv));
            Catalog.ᜀ(ahv);
        }
    }

    /// <summary>
    ///     Creates attachments collection and adds it to document catalog.
    /// </summary>
    /// <returns>Created collection.</returns>
    public PdfAttachmentCollection air()
    {
        // Replaces aid unconditionally, so calling this when a collection is already cached drops
        // that one.
        aid = new PdfAttachmentCollection();
        Catalog.ᜆ();
        Catalog.ᜀ().ᜀ(aid);
        return aid;
    }

    /// <summary>
    ///     Creates collection of bookmarks and adds it to document catalog.
    /// </summary>
    /// <returns>Created collection.</returns>
    public PdfBookmarkCollection ᜏ()
    {
        // Replaces ahx unconditionally with an empty collection and links a reference to it into
        // the catalog.
        ahx = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("\x32\x30\x8", 13), new PdfReference(ahx));

        return ahx;
    }

    /// <summary>
    ///     Saves the document to the specified stream.
    /// </summary>
    public override void Save(Stream stream)
    {
        sprᝓ preDocumentCrossTable = null;
        var writer = new PdfWriter(stream);

        try
        {
            ᜣ();

            // Incremental mode needs both the structure flag and a header version equal to
            // FileStructure.Version; the original bytes are written first and ail marks the mode
            // before the new section follows. ReadVersion(false) here never alters
            // IncrementalUpdate.
            if (FileStructure.IncrementalUpdate && (ReadVersion(false) == FileStructure.Version))
            {
                WriteOriginalData(writer);
                ail = true;
                WriteDocument(writer);
            }

            else
            {
                // A fresh cross table is built from the current one's ᜇ() and ᜅ() results and
                // installed for this write; the finally block reinstalls the original even when
                // writing throws, so later saves start from the parsed table.
                preDocumentCrossTable = CrossTable;
                base.ᜀ(new sprᝓ(preDocumentCrossTable.ᜇ(), preDocumentCrossTable.ᜅ()));
                CrossTable.ᜂ(this);

                try
                {
                    WriteDocument(writer);
                }

                finally
                {
                    base.ᜀ(preDocumentCrossTable);
                }
            }
        }
        finally
        {
            // The writer is disposed on every path, including failed writes.
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// With at least one field and no form, aiq creates one first so Form is set inside the loop;
    /// fields are then added with their page in list order, and an empty list changes nothing.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            aiq();
        }

        for (var i = 0; i < fields.Count; i++)
        {
            var field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> pages)
    {
        var newPageBase = Pages.ᜀ(document, page, pages);

        return newPageBase;
    }

    /// <summary>
    ///     <para>Gets document meta information.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfDocumentInformation __n31947bfb9e0da96472aaac41()
    {
        // Resolved once: the dictionary under the trailer key is wrapped together with the
        // catalog, else the base class's information object is used. When LoadDocumentInformation
        // already filled aia during parsing, this lookup is skipped.
        if (aia == null)
        {
            var trailerDict = CrossTable.ᜉ();
            var infoDict = sprᝓ.ᜁ(trailerDict.ᜈ(PdfNamedAction.b("\x33\x32\x8", 11))) as PdfDictionary;

            if (infoDict != null)
            {
                aia = new PdfDocumentInformation(infoDict, Catalog);
            }

            else
            {
                aia = base.DocumentInformation;
            }
        }

        return aia;
    }

    /// <summary>
    /// Any form that is not a PdfFormWidget, null included, leads to aiq; aiq only acts when ahv is
    /// null, so an existing form is returned unchanged.
    /// </summary>
    internal override PdfForm GetForm()
    {
        var widgetFormInternal = Form as PdfFormWidget;

        if (widgetFormInternal == null)
        {
            aiq();
        }

        return Form;
    }

    /// <summary>
    ///     <para>Releases all resources used by this <see cref="LoadedPdfDocument" />.</para>
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// ahz lets the cleanup run once, whether reached through Dispose, Close or the finalizer. aht
    /// is closed only when ahy is set; the form, page collection and bookmarks are dropped in every
    /// case.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (ahz)
        {
            return;
        }

        ahz = true;

        if (ahy && (aht != null))
        {
            aht.Close();
            aht.Dispose();
        }

        aht = null;
        ahv = null;
        MPages = null;
        ahx = null;
    }

    /// <summary>
    ///     Close and release the resources that are used by the current instance of the <see cref="LoadedPdfDocument" /> class.
    /// </summary>
    public override void Close(bool completing)
    {
        // m_sections is cleared before the base close runs, and Dispose follows it, releasing the
        // parsed stream last.
        m_sections = null;
        base.Close(completing);
        Dispose();
    }

    /// <summary>
    ///     Create a clone object for document.
    /// </summary>
    public override object Clone()
    {
        // MemberwiseClone copies field references only, so the clone shares aht, the cross table,
        // the catalog and every cached collection with this document; disposing either one with
        // ahy set closes the stream the other still holds.
        return MemberwiseClone();
    }

    /// <summary>
    /// Fills a new array k1 stored in n1: for each index below Kids1.ᜉ() it appends the running
    /// total sum, then the primitive of aig at that index, using a fresh PdfPageNumber when that
    /// slot is null. Example: if the first two entries resolve to arrays whose ᜉ() values are 3 and
    /// 5, k1 receives 0, first number, 3, second number. aig is indexed directly, so it must hold
    /// at least as many entries as the loop runs.
    /// </summary>
    internal void ais()
    {
        var n1 = Catalog.ᜈ(PdfNamedAction.b("\x32\x33\x8", 17)) as PdfDictionary;
        PdfArray k1 = null;

        if (n1 == null)
        {
            n1 = new PdfDictionary();
            Catalog.ᜀ(PdfNamedAction.b("\x32\x33\x8", 17), n1);
        }

        k1 = new PdfArray();
        n1.ᜀ(PdfNamedAction.b("\x32\x33\x8", 17), k1);

        var fw = Catalog.ᜈ(PdfNamedAction.b("\x32\x33\x8", 17));
        var w = CrossTable.ᜃ(fw) as PdfDictionary;
        var Kids1 = w.ᜈ(PdfNamedAction.b("\x32\x33\x8", 17)) as PdfArray;
        var sum = 0;

        for (int i = 0; i < Kids1.ᜉ(); i++)
        {
            var pn = aig[i];

            if (pn == null)
            {
                pn = new PdfPageNumber();
            }

            k1.ᜃ(new PdfNumber(sum));
            var tmpObject = Kids1.ᜂ(i) as PdfReference;

            var rd = CrossTable.ᜃ(tmpObject) as PdfDictionary;
            var tmpPg = rd.ᜈ(PdfNamedAction.b("\x32\x33\x8", 17)) as PdfArray;
            var count = tmpPg.ᜉ();
            sum = sum + count;
            k1.ᜃ(((IPdfWrapper) pn).ᜀ());
        }
    }

    /// <summary>
    /// Returns ahu, which Parse sets from LoadEncryption: true only when the cross table supplied
    /// an encryption dictionary.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool __nb90eea43b1018d208bd0d121()
    {
        return ahu;
    }

    /// <summary>
    ///     Parse an existing stream.
    /// </summary>
    private void Parse(Stream stream)
    {
        // The stream must be readable and seekable because it is kept as aht and WriteOriginalData
        // later seeks it back to position zero.
        if (!stream.CanRead)
        {
            throw new ArgumentException(PdfNamedAction.b("\x31\x32\x8", 10), PdfNamedAction.b("\x31\x32\x8", 10));
        }

        if (!stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("\x31\x39\x8", 10), PdfNamedAction.b("\x31\x39\x8", 10));
        }

        // aht holds the stream for the document's lifetime; ReadVersion and WriteOriginalData read
        // it again after parsing.
        aht = stream;

        var trailer = new PdfTrailer();

        base.ᜀ(trailer);

        m_sections = new PdfSectionCollection(this);

        // When the flag reached through ᜊ() is false, spr័ scans the stream for a map of entries
        // keyed by long, which is loaded back into the table before it is installed. The table is
        // installed first because every later step reads from it, and the catalog is set before
        // document information and version, which both consult it.
        var crossTable = new sprᝓ(stream, this);

        if (!crossTable.ᜊ().ᜌ)
        {
            var xrefRebuilder = new spr័(stream, crossTable.ᜊ());
            Dictionary<long, PdfXrefEntry> xrefEntries = xrefRebuilder.ᜀ();
            crossTable.ᜊ().ᜀ(xrefEntries, crossTable);
        }

        base.ᜀ(crossTable);

        ahu = LoadEncryption();

        base.ᜀ(LoadCatalog());

        LoadDocumentInformation();
        LoadVersion();
        LoadMarkInfo();

        if (Catalog.ᜆ(PdfNamedAction.b("\x32\x30\x8", 10)))
        {
            var markInfo = Catalog.ᜈ(PdfNamedAction.b("\x32\x30\x8", 10));

            if (markInfo is PdfMarkInfo && (markInfo as PdfMarkInfo).ᜃ())
            {
                ProcessMarkedContent();
            }
        }
    }

    private void ProcessMarkedContent()
    {
    }

    /// <summary>
    /// TaggedPdf is copied from the mark-info object only when the dictionary from the cross table
    /// exists and holds the key; otherwise it stays unchanged.
    /// </summary>
    private void LoadMarkInfo()
    {
        var markInfoDict = CrossTable.ᜈ().ᜈ(PdfNamedAction.b("\x33\x32\x8", 1)) as PdfDictionary;

        if (markInfoDict != null && markInfoDict.ᜆ(PdfNamedAction.b("\x33\x32\x8", 1)))
        {
            var markInfo = markInfoDict.ᜈ(PdfNamedAction.b("\x33\x32\x8", 1)) as PdfMarkInfo;
            this.FileStructure.TaggedPdf = markInfo.ᜃ();
        }
    }

    /// <summary>
    /// LoadFile is true only while the parsed version is assigned; passing true lets ReadVersion
    /// clear IncrementalUpdate for one version.
    /// </summary>
    private void LoadVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads from the start of aht; if the first read lacks the prefix, the second read returns
    /// null, or the text is missing from the lookup table, Version1_5 is returned. A version named
    /// in the catalog replaces the header text when the header sorts lower under string.Compare, so
    /// the later-sorting text is the one looked up.
    /// </summary>
    private PdfVersion ReadVersion(bool resetIncrementalUpdate)
    {
        IPdfPrimitive item = null;
        int state;

        PdfVersion fileversion = PdfVersion.Version1_5;

        var reader = new PdfLineReader(aht);
        reader.ᜁ(0);

        var str = reader.ᜂ();

        var compare = string.Empty;

        if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("\x31\x30\x8", 9)))
        {
            item = Catalog.ᜈ(PdfNamedAction.b("\x31\x30\x8", 9));

            if (item is PdfReference)
            {
                item = (item as PdfReference).ᜅ();
            }

            compare = PdfNamedAction.b("\x32\x30\x8", 9) + (item as PdfNameObject).ᜅ();
        }

        if (!str.StartsWith(PdfNamedAction.b("\x32\x30\x8", 9)))
        {
            return fileversion;
        }

        str = reader.ᜂ();

        if (str == null)
        {
            return fileversion;
        }

        if (compare != string.Empty && string.Compare(str, compare) < 0)
        {
            str = compare;
        }

        // Built once and cached in the static PdfVersionTable.bhk, shared by all instances; states
        // 0 to 7 map to Version1_0 through Version1_7 in the switch below.
        if (PdfVersionTable.bhk == null)
        {
            var stateDic = new Dictionary<string, int>(8);

            stateDic.Add(PdfNamedAction.b("\x32\x30\x8", 9), 0);
            stateDic.Add(PdfNamedAction.b("\x32\x30\x8", 9), 1);
            stateDic.Add(PdfNamedAction.b("\x32\x30\x8", 9), 2);
            stateDic.Add(PdfNamedAction.b("\x32\x30\x8", 9), 3);
            stateDic.Add(PdfNamedAction.b("\x32\x30\x8", 9), 4);
            stateDic.Add(PdfNamedAction.b("\x32\x30\x8", 9), 5);
            stateDic.Add(PdfNamedAction.b("\x32\x30\x8", 9), 6);
            stateDic.Add(PdfNamedAction.b("\x32\x30\x8", 9), 7);

            PdfVersionTable.bhk = stateDic;
        }

        if (!PdfVersionTable.bhk.TryGetValue(str, out state))
        {
            return fileversion;
        }

        switch (state)
        {
            case 0:
                fileversion = PdfVersion.Version1_0;
                break;
            case 1:
                fileversion = PdfVersion.Version1_1;
                break;
            case 2:
                fileversion = PdfVersion.Version1_2;

                // Only state 2 can turn incremental update off, and only from LoadVersion; Save
                // passes false, so its version check never alters the setting.
                if (resetIncrementalUpdate)
                {
                    FileStructure.IncrementalUpdate = false;
                }

                break;
            case 3:
                fileversion = PdfVersion.Version1_3;
                break;
            case 4:
                fileversion = PdfVersion.Version1_4;
                break;
            case 5:
                fileversion = PdfVersion.Version1_5;
                break;
            case 6:
                fileversion = PdfVersion.Version1_6;
                break;
            case 7:
                fileversion = PdfVersion.Version1_7;
                break;
        }

        return fileversion;
    }

    /// <summary>
    /// Wraps the dictionary from CrossTable.ᜈ() in PdfIndirectObjects, passes the pair to
    /// PdfObjects.ᜀ, and runs CheckTaggedPages on the wrapper before it becomes the catalog.
    /// </summary>
    private PdfIndirectObjects LoadCatalog()
    {
        var wx = new PdfIndirectObjects(this, CrossTable.ᜈ());
        PdfObjects.ᜀ(CrossTable.ᜈ(), wx);
        CheckTaggedPages(wx);

        return wx;
    }

    /// <summary>
    /// Sets the aii flag when the catalog entry under the checked key, either a reference resolving
    /// to a dictionary or a direct dictionary, contains one of two keys. The second block runs only
    /// if the first left the flag false, and there a referenced dictionary holding the second key
    /// also counts; the flag is never cleared here.
    /// </summary>
    private void CheckTaggedPages(PdfDictionary catalog)
    {
        if (catalog.ᜆ(PdfNamedAction.b("\x32\x30\x8", 15)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("\x32\x30\x8", 15)) is PdfReference)
            {
                var leftChild = catalog.ᜈ(PdfNamedAction.b("\x32\x30\x8", 15)) as PdfReference;
                var sisterNode = leftChild.ᜅ() as PdfDictionary;

                if (sisterNode != null && sisterNode.ᜆ(PdfNamedAction.b("\x31\x30", 15)))
                {
                    ᜄ(true);
                }
            }

            else if (catalog.ᜈ(PdfNamedAction.b("\x32\x30\x8", 15)) is PdfDictionary)
            {
                var pageTree = catalog.ᜈ(PdfNamedAction.b("\x32\x30\x8", 15)) as PdfDictionary;

                if (pageTree.ᜆ(PdfNamedAction.b("\x31\x30", 15)))
                {
                    ᜄ(true);
                }

                else if (pageTree.ᜆ(PdfNamedAction.b("\x32\x30\x8", 15)))
                {
                    ᜄ(true);
                }
            }
        }

        if (!ᜐ() && catalog.ᜆ(PdfNamedAction.b("\x32\x30\x8", 15)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("\x32\x30\x8", 15)) is PdfReference)
            {
                var leftChild = catalog.ᜈ(PdfNamedAction.b("\x32\x30\x8", 15)) as PdfReference;
                var sisterNode = leftChild.ᜅ() as PdfDictionary;

                if (sisterNode != null && sisterNode.ᜆ(PdfNamedAction.b("\x31\x30", 15)))
                {
                    ᜄ(true);
                }

                else if (sisterNode != null && sisterNode.ᜆ(PdfNamedAction.b("\x32\x30\x8", 15)))
                {
                    ᜄ(true);
                }
            }

            else if (catalog.ᜈ(PdfNamedAction.b("\x32\x30\x8", 15)) is PdfDictionary)
            {
                var pageTree = catalog.ᜈ(PdfNamedAction.b("\x32\x30\x8", 15)) as PdfDictionary;

                if (pageTree.ᜆ(PdfNamedAction.b("\x31\x30", 15)))
                {
                    ᜄ(true);
                }

                else if (pageTree.ᜆ(PdfNamedAction.b("\x32\x30\x8", 15)))
                {
                    ᜄ(true);
                }
            }
        }
    }

    /// <summary>
    /// A trailer entry that is already a reference is resolved directly; any other primitive is
    /// wrapped in a new PdfReference first, and the result is passed to CrossTable.ᜐ().ᜃ. With no
    /// entry or a non-dictionary result, aia stays unset and the information getter falls back
    /// later.
    /// </summary>
    private void LoadDocumentInformation()
    {
        PdfDictionary infoDict = null;
        IPdfPrimitive item = null;
        PdfReference leftChild;

        item = CrossTable.ᜉ().ᜈ(PdfNamedAction.b("\x33\x32\x8", 7));

        if (item != null)
        {
            if (item is PdfReference)
            {
                infoDict = sprᝓ.ᜁ(item) as PdfDictionary;
            }

            else
            {
                leftChild = new PdfReference(item);
                infoDict = sprᝓ.ᜁ(leftChild) as PdfDictionary;
                CrossTable.ᜐ().ᜃ(infoDict);
            }
        }

        if (infoDict != null)
        {
            this.aia = new PdfDocumentInformation(infoDict, Catalog);

            PdfObjects.ᜀ(infoDict, ((IPdfWrapper) aia).ᜀ());
        }
    }

    /// <summary>
    /// Returns false with nothing else done when the cross table has no encryption dictionary.
    /// Otherwise a null password becomes empty, the trailer must hold the checked entry or
    /// PdfDocumentException is thrown, its first element is read, and true is returned.
    /// </summary>
    private bool LoadEncryption()
    {
        IPdfPrimitive item = null;
        bool readFlag = false;
        PdfDictionary trailerDict = null;
        PdfDictionary encryptDict = null;

        trailerDict = CrossTable.ᜉ();
        encryptDict = CrossTable.ᜅ();

        if (encryptDict == null)
        {
            return readFlag;
        }

        if (ahs == null)
        {
            ahs = string.Empty;
        }

        item = trailerDict.ᜈ(PdfNamedAction.b("\x31\x30", 1));

        if (item == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("\x32\x31\x8", 1));
        }

        (item as PdfArray).ᜂ(0);

        readFlag = true;

        return readFlag;
    }

    /// <summary>
    /// array starts as a new PdfArray and is replaced only when the resolved form dictionary holds
    /// the key; when the catalog has the entry and array.ᜉ() is zero, the entry is resolved again
    /// and that result is returned.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        var catObj = Catalog;
        var acroForm = sprᝓ.ᜁ(catObj.ᜈ(PdfNamedAction.b("\x33\x32\x8", 17))) as PdfDictionary;
        var array = new PdfArray();

        if (acroForm != null && acroForm.ᜆ(PdfNamedAction.b("\x33\x32\x8", 17)))
        {
            array = acroForm.ᜈ(PdfNamedAction.b("\x33\x32\x8", 17)) as PdfArray;
        }

        if (catObj.ᜆ(PdfNamedAction.b("\x33\x32\x8", 17)) && array.ᜉ() == 0)
        {
            acroForm = sprᝓ.ᜁ(catObj.ᜈ(PdfNamedAction.b("\x33\x32\x8", 17))) as PdfDictionary;
        }

        return acroForm;
    }

    /// <summary>
    /// Yields null when the catalog entry resolves to something other than a dictionary, which
    /// makes the attachments getter create an empty collection.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        var catObj = Catalog;
        var names = sprᝓ.ᜁ(catObj.ᜈ(PdfNamedAction.b("\x33\x32\x8", 16))) as PdfDictionary;

        return names;
    }

    /// <summary>
    /// Steps run in a fixed order: the writer is bound to this document, ais runs only if a page
    /// number was ever assigned, CrossTable.ᜅ receives the writer, and finally a PdfXrefWriter over
    /// the same writer is handed to the base class.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);

        if (aih)
        {
            ais();
        }

        CrossTable.ᜅ(writer);

        var xrefTable = new PdfXrefWriter(writer);
        base.ᜀ(xrefTable);
    }

    /// <summary>
    /// Copies all of aht from position zero into the writer, so the incremental section follows the
    /// unchanged original bytes.
    /// </summary>
    private void WriteOriginalData(PdfWriter writer)
    {
        long fileLen = aht.Length;
        byte[] buffer = new byte[fileLen];
        aht.Position = 0;
        aht.Read(buffer, 0, (int) fileLen);

        writer.ᜀ(buffer);
    }

    /// <param name="stream"> stream </param>
    private Stream TrimTrailingZeros(Stream stream)
    {
        // Reads the whole stream from position zero and copies it without trailing 0x00 bytes into
        // a new MemoryStream. Example: 10 bytes ending in three zeros give pos 6 and a 7-byte
        // copy; an empty or all-zero stream gives pos -1 and an empty copy. The returned stream's
        // position is left at its end.
        byte[] buffer = new byte[stream.Length];

        stream.Position = 0;
        stream.Read(buffer, 0, buffer.Length);

        var pos = buffer.Length - 1;

        while (pos >= 0 && buffer[pos] == 0)
        {
            pos--;
        }

        var buf = new byte[pos + 1];

        System.Array.Copy(buffer, buf, pos + 1);
        buffer = null;

        var nst = new MemoryStream();
        nst.Write(buf, 0, buf.Length);
        buf = null;

        return nst;
    }
}
