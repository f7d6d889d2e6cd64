/*
 * Opens an existing PDF from a path, a byte array or a stream, keeps it in memory, and serves
 * cached views of it (form, bookmarks, attachments, page list) to the rest of the library. Each
 * constructor passes its input through StreamToPdf, which copies it into a new MemoryStream
 * without trailing zero bytes. It then calls Open, which installs the cross table and reference
 * holder, runs Security.dor with the owner password, and builds the catalog, the recorded file
 * version and the tagged flag, in that order. Each view is built on first request from catalog
 * entries, or created empty and registered with the catalog when those entries are absent. Save
 * either appends an incremental update after the original bytes or rewrites the whole document
 * through a temporary reference holder, which is then swapped back. The signature helpers find
 * signature fields in the form and check their byte ranges against fileStream, and
 * ReleaseResources runs at most once, from Dispose3 or the finalizer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Bookmarks;
using LanvoDex.Attachments;
using LanvoDex.Exceptions;

/// <summary>
/// Represents a PDF document loaded from a file, a byte array or a stream
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region private member variables

    /// <summary>
    /// password used to open the document
    /// </summary>
    private string ownerPassword;

    /// <summary>
    /// the stream containing the document
    /// </summary>
    private Stream fileStream;

    /// <summary>
    /// flag shows whether the document was encrypted when opened
    /// </summary>
    private bool isEncrypted;

    /// <summary>
    /// the pdf form
    /// </summary>
    private PdfFormWidget form;

    /// <summary>
    /// Set the first time GetForm2 falls back to InitializeFormFields, so the page annotation scan
    /// is not repeated when it found no field.
    /// </summary>
    private bool isFormInitialized;

    /// <summary>
    /// Cached bookmark collection. GetBookmarks fills it from the catalog outline entry, or
    /// GetBookmarkCollection creates it empty; ReleaseResources clears it.
    /// </summary>
    private PdfBookmarkCollection bookmarks;

    /// <summary>
    /// Set by the path, byte array and single-stream public constructors. ReleaseResources closes
    /// fileStream only when this is true; the internal and (Stream, string) constructors leave it
    /// false unless a chaining constructor sets it.
    /// </summary>
    private bool isLoaded;

    /// <summary>
    /// flag shows whether the document is disposed
    /// </summary>
    private bool isDisposed;

    /// <summary>
    /// the stream used in saving the document
    /// </summary>
    private MemoryStream tempStream = new MemoryStream();

    /// <summary>
    /// Holds only RGB, CMYK or GrayScale, because SetColorSpace maps any other value to RGB;
    /// GetColorSpace applies the same fallback when it reads the field.
    /// </summary>
    private PdfColorSpace colorSpace;

    /// <summary>
    /// Cached attachment collection, built on the first GetAttachments call or replaced by each
    /// GetAttachmentCollection call.
    /// </summary>
    private PdfAttachmentCollection attachments;

    /// <summary>
    /// Stored by the path and byte array password constructors. It is separate from ownerPassword,
    /// which is the value Open passes to Security.dor.
    /// </summary>
    private string password;

    /// <summary>
    /// Returned by GetPageNumber. SetPageNumber never assigns it, because it appends to pageNumbers
    /// instead.
    /// </summary>
    private PdfPageNumber pageNumber;

    /// <summary>
    /// Label objects that BuildPageTree reads by kid index of the page tree, not by page index.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;

    /// <summary>
    /// Becomes true on the first SetPageNumber call. While it is true, every WriteDocument call
    /// runs BuildPageTree before writing the cross table.
    /// </summary>
    private bool hasPageNumbers;

    /// <summary>
    /// Set by CheckLoadingFile while CreateCatalog runs during Open; it is never reset here.
    /// </summary>
    private bool isLoadingFile;

    /// <summary>
    /// file name of the document
    /// </summary>
    private string filePath;

    /// <summary>
    /// None means not yet determined, so GetConformanceLevel inspects the catalog and XMP metadata
    /// and caches any level it finds.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;

    /// <summary>
    /// flag shows whether the document is changed after open
    /// </summary>
    private bool hasChanges;

    /// <summary>
    /// When true and no form dictionary is found, GetForm2 creates an empty form and links it from
    /// the catalog.
    /// </summary>
    private bool isFlattened;

    /// <summary>
    /// Created on the first GetPageList call and reused afterwards.
    /// </summary>
    private PdfPageList pageList;

    #endregion

    #region properties

    internal bool IsLoadingFile()
    {
        return isLoadingFile;
    }

    internal void SetLoadingFile(bool value)
    {
        isLoadingFile = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// Each call appends to pageNumbers rather than replacing an entry, creating the collection on
    /// first use. Setting hasPageNumbers makes every later save rebuild page labels through
    /// BuildPageTree.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        if (pageNumbers == null)
        {
            pageNumbers = new PdfPageNumberCollection();
        }
        hasPageNumbers = true;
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

    /// <summary>
    /// Gets attachment collections of this PDF file.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        // The collection is built only while the cached field is null, so later calls return the
        // same instance.
        if (attachments == null)
        {
            PdfDictionary names = GetNamesDictionary();
            // With no names dictionary, GetAttachmentCollection assigns the attachments field
            // itself, so the return below sees its new empty collection.
            if (names == null)
            {
                GetAttachmentCollection();
            }
            else
            {
                attachments = new PdfAttachmentCollection(names, CrossTable);
                if (attachments != null)
                {
                    // The loaded collection is handed to the catalog's apdj, as GetForm2 does with
                    // a loaded form.
                    Catalog.apdj(attachments);
                }
            }
        }
        return attachments;
    }

    public override PdfColorSpace GetColorSpace()
    {
        // Any stored value other than the three supported ones is reported as RGB, matching the
        // rule in SetColorSpace.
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
        if (value == PdfColorSpace.RGB
            || value == PdfColorSpace.CMYK
            || value == PdfColorSpace.GrayScale)
        {
            colorSpace = value;
            return;
        }
        colorSpace = PdfColorSpace.RGB;
    }

    public bool IsFlattened()
    {
        return isFlattened;
    }

    public void SetFlattened(bool value)
    {
        isFlattened = value;
    }

    /// <summary>
    /// Gets the Form of this PDF document.
    /// </summary>
    public override PdfForm GetForm2()
    {
        // The form is resolved only while the cache is empty; once any path below assigns it,
        // later calls return the cached widget.
        if (form == null)
        {
            // GetPagesTree returns the catalog dictionary that this method treats as the form
            // source.
            PdfDictionary formDictionary = GetPagesTree();
            if (formDictionary != null)
            {
                form = new PdfFormWidget(formDictionary, CrossTable);
                if (form != null)
                {
                    Catalog.apdj(form);
                }
            }
            else if (IsFlattened())
            {
                form = new PdfFormWidget(CrossTable);
                Catalog.jvm(PdfNamedAction.b("", 6), new PdfReference(form));
                Catalog.apdj(form);
            }

            // When no form could be built from the catalog, the page annotations are scanned once
            // for fields. isFormInitialized stops the scan from running again if it also finds
            // nothing.
            if (form == null && !isFormInitialized)
            {
                isFormInitialized = true;
                InitializeFormFields();
            }

            // A boolean entry in the form dictionary is passed to form.azj. An absent or
            // non-boolean entry passes false.
            if (formDictionary != null && form != null)
            {
                if (formDictionary.jvp(PdfNamedAction.b("", 6))
                    && formDictionary.jve(PdfNamedAction.b("", 6)) is PdfBoolean)
                {
                    form.azj((formDictionary.jve(PdfNamedAction.b("", 6)) as PdfBoolean).abkk());
                }
                else
                {
                    form.azj(false);
                }
            }
        }
        return form;
    }

    /// <summary>
    /// collect the terminal annotations of the pages as form fields
    /// </summary>
    private void InitializeFormFields()
    {
        // formWidget is used only for its FieldsWidget.aycz, which turns an annotation dictionary
        // into a field or returns null for annotations that are not fields.
        PdfFormWidget formWidget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // When the static PdfPageBase.cxu flag is set, no scan happens and form stays null.
        if (PdfPageBase.cxu)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            // Only PdfPageWidget pages expose TerminalAnnotation, so other page types are skipped.
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = formWidget.FieldsWidget.aycz(annotation);
                if (field == null)
                {
                    continue;
                }
                // The form is created and registered with the catalog only when the first field is
                // found. A document whose annotations yield no field keeps form null.
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.apdj(form);
                }
                // Each matching annotation is recorded both as a terminal field dictionary and as
                // a parsed field on the shared form.
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.aycz(field);
            }
        }
    }

    /// <summary>
    /// Gets the bookmarks collection of the document
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        // The catalog outline entry is read only while nothing is cached. The resolved dictionary
        // is wrapped and then loaded through avrb.
        if (Catalog.jvp(PdfNamedAction.b("", 16)) && bookmarks == null)
        {
            PdfDictionary outline = PdfReferenceHolder.ahpa(Catalog.jve(PdfNamedAction.b("", 16))) as PdfDictionary;
            bookmarks = new PdfBookmarkCollection(outline, CrossTable);
            bookmarks.avrb();
        }
        // Without a catalog entry, GetBookmarkCollection creates an empty collection and links it
        // from the catalog, so this call always returns a non-null collection.
        if (bookmarks == null)
        {
            bookmarks = GetBookmarkCollection();
        }
        return bookmarks;
    }

    internal PdfPageList GetPageList()
    {
        if (pageList == null)
        {
            pageList = new PdfPageList(this);
        }
        return pageList;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    public override PdfConformanceLevel GetConformanceLevel()
    {
        // An explicit value from SetConformanceLevel, or a level cached by an earlier call, is
        // returned without inspecting the document.
        if (conformanceLevel != PdfConformanceLevel.None)
        {
            return conformanceLevel;
        }

        // OutputIntents may be stored directly or as an indirect reference, so a reference is
        // resolved through alns before the array check.
        IEnabledState outputIntents = Catalog.jve("OutputIntents");
        if (outputIntents is PdfReference)
        {
            outputIntents = ((PdfReference)outputIntents).alns();
        }
        PdfArray intents = outputIntents as PdfArray;
        if (intents != null)
        {
            for (int i = 0; i < intents.apcu(); i++)
            {
                PdfDictionary intent = intents.apct(i) as PdfDictionary;
                // Array items may also be indirect references. Items that resolve to neither form
                // of dictionary are skipped.
                if (intent == null && intents.apct(i) is PdfReference)
                {
                    intent = (intents.apct(i) as PdfReference).alns() as PdfDictionary;
                }
                if (intent == null)
                {
                    continue;
                }
                PdfName name = intent.jve("S") as PdfName;
                // The first intent whose S name matches gives Pdf_A1B and stops the scan.
                if (name.adry() == PdfNamedAction.b("", 17))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                // A GTS_PDFX intent gives Pdf_X1A2001 only when the document information
                // dictionary also holds the matching string entry.
                if (name.adry() == "GTS_PDFX"
                    && DocumentInformation.Dictionary.jvp(PdfNamedAction.b("", 17)))
                {
                    PdfString info = DocumentInformation.Dictionary.jve(PdfNamedAction.b("", 17)) as PdfString;
                    if (info.mcz() == PdfNamedAction.b("", 17))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // The XMP check runs when there is no OutputIntents array, or when the intents already
        // gave Pdf_A1B. A Pdf_X1A2001 result found through intents skips it.
        if (intents == null | conformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            string part = "pdfaid:part";
            string conformance = "pdfaid:conformance";
            XmlElement metadata = DocumentInformation.XmpMetadata.Xmpmeta;
            bool find = false;
            // The search covers two levels under the xmpmeta element: each description node and
            // that node's children. The first match ends both loops.
            foreach (XmlNode description in metadata.ChildNodes)
            {
                foreach (XmlNode nodeNew in description.ChildNodes)
                {
                    // First the attribute form is tried. For example, pdfaid:part="1" with
                    // pdfaid:conformance="B" gives Pdf_A1B.
                    XmlAttribute partAttribute = nodeNew.Attributes[part];
                    XmlAttribute conformanceAttribute = nodeNew.Attributes[conformance];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == "1" && conformanceAttribute.Value == "B")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        find = true;
                        break;
                    }
                    // Children whose inner XML lacks the marker text are skipped before the child
                    // element form is examined.
                    if (!nodeNew.InnerXml.Contains(PdfNamedAction.b("", 17)))
                    {
                        continue;
                    }
                    if (nodeNew[part] != null && nodeNew[part].InnerText == "1"
                        && nodeNew[conformance] != null && nodeNew[conformance].InnerText == "B")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        find = true;
                        break;
                    }
                    // Child elements with part 1 and conformance A give Pdf_A1A, the only path
                    // that reports that level.
                    if (nodeNew[part] != null && nodeNew[part].InnerText == "1"
                        && nodeNew[conformance] != null && nodeNew[conformance].InnerText == "A")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        find = true;
                        break;
                    }
                }
                if (find)
                {
                    break;
                }
            }
            // A Pdf_A1B level found through output intents is cleared back to None here unless the
            // XMP metadata also matches. Because None is not cached, the next call repeats the
            // whole detection.
            if (!find)
            {
                conformanceLevel = PdfConformanceLevel.None;
            }
        }
        return conformanceLevel;
    }

    #endregion

    #region constructor and deconstructor
    /// <summary>
    /// constructor from file
    /// </summary>
    /// <param name="filePath">file name of the document</param>
    public PdfFileDocument(string filePath)
        : this(FileToStream(filePath), true)
    {
        // The chained constructor has already copied and opened the file stream; the path is kept
        // so that SaveToFile can write back to it.
        isLoaded = true;
        this.filePath = filePath;
    }

    /// <summary>
    /// constructor from file
    /// </summary>
    /// <param name="filePath">file name of the document</param>
    /// <param name="password">password of the document</param>
    public PdfFileDocument(string filePath, string password)
        : this(FileToStream(filePath), password)
    {
        isLoaded = true;
        // The password is stored separately here, after the chained stream constructor has already
        // used it as the owner password during Open.
        SetPassword(password);
        this.filePath = filePath;
    }

    /// <summary>
    /// constructor from a byte array
    /// </summary>
    /// <param name="byteArr">byte array containing the document</param>
    public PdfFileDocument(byte[] byteArr)
        : this(ByteArrToStream(byteArr), true)
    {
        isLoaded = true;
    }

    /// <summary>
    /// constructor from a byte array
    /// </summary>
    /// <param name="byteArr">byte array containing the document</param>
    /// <param name="password">the password of the document</param>
    public PdfFileDocument(byte[] byteArr, string password)
        : this(ByteArrToStream(byteArr), password)
    {
        SetPassword(password);
        isLoaded = true;
    }

    /// <summary>
    /// The input is copied by StreamToPdf before it is disposed, so closeStream lets the path and
    /// byte array constructors drop their temporary streams while the document keeps its own copy.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool closeStream)
    {
        if (stream != null)
        {
            Stream newstream = StreamToPdf(stream);

            if (closeStream)
            {
                stream.Dispose();
            }
            Open(newstream);
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
    }

    internal PdfFileDocument(Stream stream, string password, bool closeStream)
    {
        if (stream != null)
        {
            Stream newstream = StreamToPdf(stream);

            if (closeStream)
            {
                stream.Dispose();
            }
            // ownerPassword must be set before Open, because Open passes it by reference to
            // Security.dor.
            this.ownerPassword = password;
            Open(newstream);
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
    }

    /// <summary>
    /// constructor from a stream
    /// </summary>
    /// <param name="stream">the stream containing the document</param>        
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        // The caller's stream is copied and left open. Only the copy becomes fileStream.
        Stream newstream = StreamToPdf(stream);
        Open(newstream);

        isLoaded = true;
    }

    /// <summary>
    /// constructor from a stream
    /// </summary>
    /// <param name="stream">the stream containing the document</param>
    /// <param name="password">the password of the document</param>
    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        // Unlike the byte array overload, a null password is rejected here before any reading
        // happens.
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        this.ownerPassword = password;
        Stream newstream = StreamToPdf(stream);
        Open(newstream);
    }

    /// <summary>
    /// release system resources when garbage collection
    /// </summary>
    ~PdfFileDocument()
    {
        ReleaseResources(false);
    }

    #endregion

    #region PDF document construction

    /// <summary>
    /// open a file as a stream
    /// </summary>
    /// <param name="filename">the file containing the document</param>
    /// <returns>the opened stream</returns>
    private static Stream FileToStream(string filename)
    {
        // A null name and a path that does not exist are both rejected before any stream is
        // opened.
        if (filename == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        if (!File.Exists(filename))
        {
            throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        }

        FileInfo info = new FileInfo(filename);
        // Files without the read-only attribute are first opened for reading with FileShare.Read.
        // If that throws IOException, OpenRead is tried instead; read-only files go straight to
        // OpenRead.
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        Stream file;

        if (!readOnly)
        {
            try
            {
                file = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                file = info.OpenRead();
            }
        }
        else
        {
            file = info.OpenRead();
        }

        return file;
    }

    /// <summary>
    /// convert a byte array to stream
    /// </summary>
    /// <param name="byteArr">the byte array containing the document</param>
    /// <returns>the converted stream</returns>
    private static Stream ByteArrToStream(byte[] byteArr)
    {
        Stream stream;
        if (byteArr != null)
        {
            // The array is wrapped in a MemoryStream, which the chaining constructor disposes once
            // StreamToPdf has copied it.
            stream = new MemoryStream(byteArr);
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        return stream;

    }


    /// <summary>
    /// remove the trailing zero bytes of given stream and
    /// convert it to Memory stream
    /// </summary>
    /// <returns></returns>        
    private Stream StreamToPdf(Stream stream)
    {
        // The whole stream is read from position 0, whatever its current position, so the caller's
        // position is not honoured.
        byte[] readByteArr = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(readByteArr, 0, readByteArr.Length);
        // Trailing zero bytes are dropped. For example, a 10-byte input whose last two bytes are
        // zero gives pos 7 and an 8-byte copy.
        int pos = readByteArr.Length-1;
        while (readByteArr[pos] == 0)
        {
            pos--;
        }

        byte[] byteArr = new byte[pos + 1];
        System.Array.Copy(readByteArr, byteArr, pos + 1);
        readByteArr = null;
        // The result is a separate writable MemoryStream. After Write, its position is at the end
        // of the copied data.
        MemoryStream memStized = new MemoryStream();
        memStized.Write(byteArr, 0, byteArr.Length);
        byteArr = null;

        return memStized;
    }

    /// <summary>
    /// open stream
    /// </summary>
    /// <param name="stream">pdfstream</param>
    private void Open(Stream stream)
    {
        // Later reads, the version check and signature verification all seek within the stream, so
        // it must be both readable and seekable.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
        }

        // The stream is kept as fileStream for the version read, incremental saves, SaveToFile and
        // signature byte ranges.
        fileStream = stream;
        PdfCrossTable crossTable = new PdfCrossTable();
        this.ctw(crossTable);
        m_sections = new PdfSectionCollection(this);
        // The reference holder is built over the stream. When its ahox().gwd flag is false,
        // PdfEncryptor produces xref entries that are handed back through gwm before the holder is
        // installed.
        PdfReferenceHolder holder = new PdfReferenceHolder(stream, this);
        if (!holder.ahox().gwd)
        {
            PdfEncryptor encryptor = new PdfEncryptor(stream, holder.ahox());
            Dictionary<long, PdfXrefTable.XrefEntry> entries = encryptor.gxl();
            holder.ahox().gwm(entries, holder);
        }

        this.ctw(holder);
        // Security.dor takes ownerPassword by reference. Its result becomes isEncrypted, which
        // Save and SaveToFile compare with Security.Enabled to choose incremental writing.
        isEncrypted = Security.dor(ref ownerPassword);
        // The catalog can be created only after the holder is installed, because CreateCatalog
        // builds it from CrossTable.ahou().
        this.ctw(CreateCatalog());
        // The version is read after the catalog exists, because GetFileVersion also consults a
        // version entry in the catalog.
        SetFileStructureVersion();
        ReadTaggedPdf();

        // ApplyCatalogOption is called only when that catalog entry is a PdfBoolean whose abkk
        // value is true.
        if (Catalog.jvp(PdfNamedAction.b("", 0)))
        {
            IEnabledState value = Catalog.jve(PdfNamedAction.b("", 0));
            if (value is PdfBoolean && (value as PdfBoolean).abkk())
            {
                ApplyCatalogOption();
            }
        }
    }

    private void ApplyCatalogOption()
    {
    }

    private void ReadTaggedPdf()
    {
        // FileStructure.TaggedPdf changes only when the looked-up dictionary exists and holds the
        // entry, so an untagged file keeps the default.
        PdfDictionary dictionary = CrossTable.ahou().jve(PdfNamedAction.b("", 19)) as PdfDictionary;
        if (dictionary != null && dictionary.jvp(PdfNamedAction.b("", 19)))
        {
            PdfBoolean flag = dictionary.jve(PdfNamedAction.b("", 19)) as PdfBoolean;
            FileStructure.TaggedPdf = flag.abkk();
        }
    }

    private void SetFileStructureVersion()
    {
        // LoadFile is raised only for the duration of the version read. Passing true lets a 1.2
        // header disable incremental updates.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetFileVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion GetFileVersion(bool record)
    {
        // Version1_5 is returned when the header is not recognized or cannot be read.
        PdfVersion result = PdfVersion.Version1_5;
        PdfReaderStream reader = new PdfReaderStream(fileStream);
        reader.afap(0L);
        // The first afar result must start with the expected prefix; the value actually switched
        // on is the second afar result.
        string version = reader.afar();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.jvp(PdfNamedAction.b("", 12)))
        {
            IEnabledState value = Catalog.jve(PdfNamedAction.b("", 12));
            if (value is PdfReference)
            {
                value = ((PdfReference)value).alns();
            }
            // The catalog's name value is prefixed to match the header form. For example, a
            // catalog name 1.7 becomes "%PDF-1.7".
            catalogVersion = "%PDF-" + (value as PdfName).adry();
        }

        if (!version.StartsWith(PdfNamedAction.b("", 12)))
        {
            return result;
        }
        version = reader.afar();
        if (version == null)
        {
            return result;
        }
        if (catalogVersion != string.Empty)
        {
            // The catalog version wins only when it compares greater than the header. For example,
            // header "%PDF-1.4" with catalog "%PDF-1.6" gives Version1_6, and a lower catalog
            // value is ignored.
            int compareCode = string.Compare(version, catalogVersion);
            if (compareCode < 0)
            {
                version = catalogVersion;
            }
        }

        switch (version)
        {
            case "%PDF-1.0":
                result = PdfVersion.Version1_0;
                break;
            case "%PDF-1.1":
                result = PdfVersion.Version1_1;
                break;
            case "%PDF-1.2":
                result = PdfVersion.Version1_2;
                // For 1.2 files, recording turns off incremental updates, so Save rewrites the
                // whole document. Save's own check passes false to avoid this side effect.
                if (record)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case "%PDF-1.3":
                result = PdfVersion.Version1_3;
                break;
            case "%PDF-1.4":
                result = PdfVersion.Version1_4;
                break;
            case "%PDF-1.5":
                result = PdfVersion.Version1_5;
                break;
            case "%PDF-1.6":
                result = PdfVersion.Version1_6;
                break;
            case "%PDF-1.7":
                result = PdfVersion.Version1_7;
                break;
            // Unlisted strings, such as 2.0 headers, keep the Version1_5 default.
            default:
                break;
        }
        return result;
    }

    private PdfCatalog CreateCatalog()
    {
        // The catalog wraps the trailer object returned by CrossTable.ahou(), and both are passed
        // to PdfObjects.jwf before the loading check runs.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.ahou());
        PdfObjects.jwf(CrossTable.ahou(), catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            CheckLoadingFile(dictionary);
        }
        return catalog;
    }

    private void CheckLoadingFile(PdfDictionary catalog)
    {
        // The catalog entry may be an indirect reference or a direct dictionary. In either form,
        // the presence of the inner entry marks the document as loading a file.
        if (catalog.jvp(PdfNamedAction.b("", 3)))
        {
            if (catalog.jve(PdfNamedAction.b("", 3)) is PdfReference)
            {
                PdfReference reference = catalog.jve(PdfNamedAction.b("", 3)) as PdfReference;
                PdfDictionary dictionary = reference.alns() as PdfDictionary;
                if (dictionary != null && dictionary.jvp(PdfNamedAction.b("", 3)))
                {
                    SetLoadingFile(true);
                }
            }
            else if (catalog.jve(PdfNamedAction.b("", 3)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.jve(PdfNamedAction.b("", 3)) as PdfDictionary;
                if (dictionary.jvp(PdfNamedAction.b("", 3)))
                {
                    SetLoadingFile(true);
                }
                else if (dictionary.jvp(PdfNamedAction.b("", 3)))
                {
                    SetLoadingFile(true);
                }
            }
        }

        // The second pass runs only when the first did not already set the flag and the catalog
        // has the entry.
        if (IsLoadingFile() || !catalog.jvp(PdfNamedAction.b("", 3)))
        {
            return;
        }

        if (catalog.jve(PdfNamedAction.b("", 3)) is PdfReference)
        {
            PdfReference reference = catalog.jve(PdfNamedAction.b("", 3)) as PdfReference;
            PdfDictionary dictionary = reference.alns() as PdfDictionary;
            if (dictionary != null && dictionary.jvp(PdfNamedAction.b("", 3)))
            {
                SetLoadingFile(true);
                return;
            }
            if (dictionary != null && dictionary.jvp(PdfNamedAction.b("", 3)))
            {
                SetLoadingFile(true);
            }
        }
        else if (catalog.jve(PdfNamedAction.b("", 3)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.jve(PdfNamedAction.b("", 3)) as PdfDictionary;
            if (dictionary.jvp(PdfNamedAction.b("", 3)))
            {
                SetLoadingFile(true);
                return;
            }
            if (dictionary.jvp(PdfNamedAction.b("", 3)))
            {
                SetLoadingFile(true);
            }
        }
    }

    #endregion

    #region Save PDF document

    /// <summary>
    /// Save the document back to its own stream or file
    /// </summary>
    public void SaveToFile()
    {
        // Writing goes into the in-memory copy made at open time. StreamToPdf's MemoryStream is
        // writable, so the CanWrite check passes for every constructor path.
        fileStream.Position = 0L;
        if (!fileStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 18));
        }

        using (PdfWriter writer = new PdfWriter(fileStream))
        {
            // An incremental save is allowed when the encryption state is the same as at open, an
            // encrypted document's Security.Encryptor.aqtx is false, and
            // FileStructure.IncrementalUpdate is still on; Save then appends to fileStream itself.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.aqtx())
                && FileStructure.IncrementalUpdate
                && fileStream.CanWrite)
            {
                writer.afai(0L);
                Save(fileStream);
                return;
            }

            // Otherwise the document is first saved into tempStream. Documents opened without a
            // path stop after that.
            Save(tempStream);
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // FileMode.Open requires the file to still exist, and the write starts at offset 0 of
            // that file.
            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                // fileSizeToSave bytes, taken from position 0 of fileStream, are what is written
                // to the file.
                int fileSizeToSave = (int)fileStream.Length;
                fileStream.Position = 0L;
                byte[] pdfContent = new byte[fileSizeToSave];
                fileStream.Read(pdfContent, 0, fileSizeToSave);
                file.Write(pdfContent, 0, fileSizeToSave);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// saving pdf document
    /// </summary>
    /// <param name="stream">the stream to save the document to</param>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // cul runs before the incremental or full-rewrite choice, on both paths.
            cul();

            // Same conditions as SaveToFile, plus the current header version must equal the one
            // recorded at open. GetFileVersion(false) reads it without touching IncrementalUpdate.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.aqtx())
                && FileStructure.IncrementalUpdate
                && GetFileVersion(false) == FileStructure.Version)
            {
                // Incremental path: the original bytes are written first, hasChanges is set, then
                // WriteDocument appends the new objects, cross table and trailer after them.
                WriteOriginal(writer);
                hasChanges = true;
                WriteDocument(writer);
                return;
            }

            // Full rewrite: the current holder is kept aside and replaced by a fresh one built
            // from its ahoy and ahpf values, bound to this document through ahpa.
            PdfReferenceHolder holder = CrossTable;
            this.ctw(new PdfReferenceHolder(holder.ahoy(), holder.ahpf()));
            CrossTable.ahpa(this);

            if (holder.ahpc() != null)
            {
                // Entries of the old holder's ahpc dictionary whose lowercased name matches the
                // key are copied into the new holder's dictionary, so they survive the rewrite.
                foreach (KeyValuePair<PdfName, IEnabledState> pair in holder.ahpc().jvo())
                {
                    if (pair.Key != null && pair.Key.adry().ToLower() == PdfNamedAction.b("", 6))
                    {
                        CrossTable.ahpc().jvo().Add(pair.Key, pair.Value);
                    }
                }
            }

            try
            {
                WriteDocument(writer);
            }
            finally
            {
                this.ctw(holder);
            }
        }
    }

    private void WriteDocument(PdfWriter writer)
    {
        // Order matters: the writer is bound to the document, page labels are rebuilt if
        // SetPageNumber was called, then the cross table is written, and the trailer is created
        // last and installed through ctw.
        writer.__n4e07408562bedb8b60ce05c1(this);
        if (hasPageNumbers)
        {
            BuildPageTree();
        }
        CrossTable.ahpd(writer);
        PdfTrailer trailer = new PdfTrailer(writer);
        this.ctw(trailer);
    }

    /// <summary>
    /// write the original content of the document
    /// </summary>
    private void WriteOriginal(PdfWriter writer)
    {
        // The entire loaded stream, from position 0, is read and handed to the writer through afah
        // ahead of the incremental update.
        long length = fileStream.Length;
        byte[] content = new byte[length];
        fileStream.Position = 0L;
        fileStream.Read(content, 0, (int)length);
        writer.afah(content);
    }

    #endregion

    #region verify signature
    /// <summary>
    /// verify signature in pdfFormWidget
    /// </summary>
    /// <param name="signatureName"></param>
    /// <returns></returns>
    internal override bool VerifySignature(string signatureName)
    {
        // A null or empty signature name is rejected before the form is touched.
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 19));
        }

        PdfSignatureFieldWidget signature;
        PdfFormWidget pdfForm = (PdfFormWidget)Form;
        if (pdfForm != null)
        {
            // A form that exists but has no fields is reported as an ApplicationException, not as
            // a failed verification.
            if (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 19));
            }
        }

        signature = FindSignatureField(pdfForm, signatureName);
        if (signature == null)
        {
            // When no field matches the name, an ApplicationException is thrown; false is returned
            // only when the field has no signature dictionary.
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 19), signatureName));
        }

        PdfDictionary fieldDict = signature.Dictionary;
        try
        {
            PdfDictionary signatureDict;
            // The field's signature value may be an indirect reference or a direct dictionary;
            // both resolve to signatureDict.
            if (fieldDict.jve(PdfNamedAction.b("", 19)) is PdfReference)
            {
                signatureDict = (fieldDict.jve(PdfNamedAction.b("", 19)) as PdfReference).alns() as PdfDictionary;
            }
            else
            {
                signatureDict = fieldDict.jve(PdfNamedAction.b("", 19)) as PdfDictionary;
            }

            if (signatureDict == null)
            {
                return false;
            }

            PdfArray byteRange = signatureDict.jve("ByteRange") as PdfArray;
            // GetSignedContent reads the bytes covered by ByteRange, and the verifier built by
            // PdfSignatureHelper.pcm from the signature dictionary checks them.
            byte[] signatureContent = GetSignedContent(byteRange);
            bool isVerify = PdfSignatureHelper.pcm(signatureDict).__nef2d127de37b942baad06145(signatureContent);
            if (!isVerify)
            {
                return isVerify;
            }

            // The last two ByteRange numbers, added together, give the offset where the signed
            // data ends. For [0, 840, 960, 240] that is 960 + 240 = 1200, so the loaded stream
            // must be exactly 1200 bytes long, with nothing appended after signing.
            long uBLength = 0;
            if (byteRange.apcu() >= 2)
            {
                int length1 = (byteRange.apct(byteRange.apcu() - 2) as PdfNumber).adrm();
                int length2 = (byteRange.apct(byteRange.apcu() - 1) as PdfNumber).adrm();
                uBLength = (long)length1 + length2;
            }
            if (fileStream.Length != uBLength)
            {
                isVerify = false;
            }
            return isVerify;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), signatureName));
        }
    }

    internal bool IsSignatureInvalid(string signatureName)
    {
        // Exceptions from VerifySignature pass through unchanged; only its boolean result is
        // negated.
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// find the signatureWidget from the pdfFormWidget
    /// </summary>
    /// <param name="pdfForm"></param>
    /// <param name="signatureName"></param>
    /// <returns></returns>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget pdfForm, string signatureName)
    {
        // Fields are searched in order, and the first match wins. A loaded Signature's
        // SignatureName is checked before the string entry in the field dictionary.
        for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signature = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signature == null)
            {
                continue;
            }
            PdfDictionary fieldDict = signature.Dictionary;
            if (signature.Signature != null && signature.Signature.SignatureName == signatureName)
            {
                return signature;
            }
            if (fieldDict != null
                && fieldDict.jve(PdfNamedAction.b("", 7)) != null
                && (fieldDict.jve(PdfNamedAction.b("", 7)) as PdfString).mcz() == signatureName)
            {
                return signature;
            }
        }
        return null;
    }

    internal bool HasSignedFields()
    {
        PdfFormWidget pdfForm = (PdfFormWidget)Form;
        if (pdfForm != null)
        {
            if (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 3));
            }
        }

        // Signature fields holding the array entry are checked element by element. Any element
        // whose resolved string equals the expected value makes the document count as signed.
        for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signature = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signature == null)
            {
                continue;
            }
            PdfDictionary fieldDict = signature.Dictionary;
            if (!fieldDict.jvp(PdfNamedAction.b("", 3)))
            {
                continue;
            }
            PdfArray references = PdfReferenceHolder.ahpa(fieldDict.jve(PdfNamedAction.b("", 3))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jvp(PdfNamedAction.b("", 3))
                    && (PdfReferenceHolder.ahpa(reference.jve(PdfNamedAction.b("", 3))) as PdfString).mcz() == PdfNamedAction.b("", 3))
                {
                    return true;
                }
            }
        }

        // When no field matched, the result depends only on whether the catalog's Perms dictionary
        // has a DocMDP entry. A missing Perms gives false.
        PdfDictionary perms = PdfReferenceHolder.ahpa(Catalog.jve("Perms")) as PdfDictionary;
        if (perms == null)
        {
            return false;
        }
        return perms.jvp("DocMDP");
    }

    internal void RemoveSignatureFields()
    {
        PdfFormWidget pdfForm = (PdfFormWidget)Form;
        if (pdfForm != null)
        {
            if (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 10));
            }
        }

        // Uses the same element test as HasSignedFields, and each signature field that matches is
        // removed from FieldsWidget.
        for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signature = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signature == null)
            {
                continue;
            }
            PdfDictionary fieldDict = signature.Dictionary;
            if (!fieldDict.jvp(PdfNamedAction.b("", 10)))
            {
                continue;
            }
            PdfArray references = PdfReferenceHolder.ahpa(fieldDict.jve(PdfNamedAction.b("", 10))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jvp(PdfNamedAction.b("", 10))
                    && (PdfReferenceHolder.ahpa(reference.jve(PdfNamedAction.b("", 10))) as PdfString).mcz() == PdfNamedAction.b("", 10))
                {
                    pdfForm.FieldsWidget.Remove(signature);
                }
            }
        }

        // After the fields are processed, an existing DocMDP entry in the Perms dictionary is
        // passed to perms.jvq.
        PdfDictionary perms = PdfReferenceHolder.ahpa(Catalog.jve("Perms")) as PdfDictionary;
        if (perms != null && perms.jvp("DocMDP"))
        {
            perms.jvq("DocMDP");
        }
    }

    /// <summary>
    /// Get signature bytes of the named signature
    /// </summary>
    /// <param name="signatureName"></param>
    /// <returns></returns>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        // A missing signature dictionary gives null rather than an exception.
        PdfDictionary signatureDict = FindSignatureDictionary(signatureName);
        if (signatureDict == null)
        {
            return null;
        }
        byte[] content;
        try
        {
            // The entry is read as a PdfString and its bytes are taken through mde. A missing or
            // differently typed entry surfaces as an ArgumentException naming the signature.
            content = (signatureDict.jve(PdfNamedAction.b("", 3)) as PdfString).mde();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 3), signatureName));
        }
        return content;
    }

    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 3));
        }

        PdfFormWidget pdfForm = (PdfFormWidget)Form;
        if (pdfForm != null)
        {
            if (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 3));
            }
        }

        for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signature = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signature == null)
            {
                continue;
            }
            PdfDictionary fieldDict = signature.Dictionary;
            // Unlike FindSignatureField, only the string entry in the field dictionary is matched;
            // a loaded Signature object's name is not consulted.
            if (fieldDict == null || fieldDict.jve(PdfNamedAction.b("", 3)) == null)
            {
                continue;
            }
            if ((fieldDict.jve(PdfNamedAction.b("", 3)) as PdfString).mcz() != signatureName)
            {
                continue;
            }
            // The matching field's value may be a reference, which is resolved, or a direct
            // dictionary. Any other type gives null.
            if (fieldDict.jve(PdfNamedAction.b("", 3)) is PdfReference)
            {
                return (fieldDict.jve(PdfNamedAction.b("", 3)) as PdfReference).alns() as PdfDictionary;
            }
            return fieldDict.jve(PdfNamedAction.b("", 3)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// read the bytes covered by the byte range of a signature
    /// </summary>
    private byte[] GetSignedContent(PdfArray byteRange)
    {
        // All pairs are validated before anything is allocated. Each (start, count) pair must lie
        // inside the stream, and the counts together must not exceed its length. An odd trailing
        // element is ignored because of the division by 2.
        long fileLength = fileStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.apcu() / 2; i++)
        {
            int start = (byteRange.apct(2 * i) as PdfNumber).adrm();
            int count = (byteRange.apct(2 * i + 1) as PdfNumber).adrm();
            if (start < 0 || count < 0 || (long)start + count > fileLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            total += count;
        }
        if (total > fileLength)
        {
            throw new ArgumentOutOfRangeException("byteRange");
        }

        // The second pass copies each range to the end of the previous one. For [0, 100, 200, 50]
        // on a 300-byte stream, bytes 0–99 fill content[0..99] and bytes 200–249 fill
        // content[100..149].
        byte[] content = new byte[total];
        int length = 0;
        for (int i = 0; i < byteRange.apcu() / 2; i++)
        {
            int count = (byteRange.apct(2 * i + 1) as PdfNumber).adrm();
            ReadBytes(content, (byteRange.apct(2 * i) as PdfNumber).adrm(), length, count);
            length += count;
        }
        return content;
    }

    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        // The stream position is saved and restored, so signature reads do not disturb other
        // readers of fileStream.
        long oldPosition = fileStream.Position;
        fileStream.Seek(position, SeekOrigin.Begin);
        int read = fileStream.Read(buffer, offset, count);
        fileStream.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }
    #endregion

    #region Override members from PdfDocumentBase

    public void EnsureForm()
    {
        // Only the cached form field is checked. A new empty form is linked from the catalog
        // through a reference and passed to apdj.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.jvm(PdfNamedAction.b("", 3), new PdfReference(form));
            Catalog.apdj(form);
        }
    }

    public PdfAttachmentCollection GetAttachmentCollection()
    {
        // Each call replaces the cached collection with an empty one, then registers it through
        // the catalog's apdt and apdm().sps.
        attachments = new PdfAttachmentCollection();
        Catalog.apdt();
        Catalog.apdm().sps(attachments);
        return attachments;
    }

    public PdfBookmarkCollection GetBookmarkCollection()
    {
        // Each call replaces the cached bookmarks with an empty collection linked from the catalog
        // through a reference.
        bookmarks = new PdfBookmarkCollection();
        Catalog.jvm(PdfNamedAction.b("", 4), new PdfReference(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Add fields
    /// </summary>
    /// <param name="document">the document containing the page</param>
    /// <param name="page">the page of the document</param>
    /// <param name="widgetList">the list containing the field</param>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> widgetList)
    {
        // A form is created only when there are fields to add, so an empty list leaves a formless
        // document unchanged.
        if (widgetList.Count > 0)
        {
            if (Form == null)
            {
                EnsureForm();
            }
        }
        for (int i = 0; i < widgetList.Count; i++)
        {
            PdfField field = widgetList[i];
            // Each field is added to the form together with the page it belongs to.
            Form.Fields.bae(field, page);
        }
    }

    /// <summary>
    /// clone a page in the document
    /// </summary>
    /// <param name="fromDocument">the document containing this page</param>
    /// <param name="fromPage">the page to be cloned</param>
    /// <param name="widgetList">the annotation of the page</param>
    /// <returns>the cloned page</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase fromDocument, PdfPageBase fromPage, List<PdfArray> widgetList)
    {
        // Cloning delegates to the page collection, which adds the copy to this document and
        // returns it.
        PdfPageBase newPage = Pages.Add(fromDocument, fromPage, widgetList);
        return newPage;
    }

    /// <summary>
    /// Gets the document information
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        return base.DocumentInformation;
    }

    /// <summary>
    /// Gets the Form of this PDF document.
    /// </summary>
    /// <returns>the resulting PdfForm</returns>
    internal override PdfForm GetForm()
    {
        // If Form is not a PdfFormWidget, EnsureForm creates one, so the result is a form for any
        // document that has not been released.
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureForm();
        }
        return Form;
    }

    public override void Dispose3()
    {
        // The finalizer is suppressed because the release work has already run with disposing set.
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    private void ReleaseResources(bool disposing)
    {
        // The flag is set before any cleanup, so repeated calls from Dispose3, Close or the
        // finalizer do nothing.
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;

        // Page renderers are disposed only on the explicit dispose path. The finalizer path skips
        // the page collection.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
                page = null;
            }
        }

        // fileStream is closed only for documents marked isLoaded; in every case the reference is
        // cleared below.
        if (isLoaded && fileStream != null)
        {
            fileStream.Close();
            fileStream.Dispose();
        }

        if (tempStream != null)
        {
            tempStream.Close();
            tempStream = null;
        }

        // Once these references are cleared, methods that read fileStream, the form or the pages
        // cannot be used on this instance.
        fileStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Close the current document
    /// </summary>
    /// <param name="disposing">release all the resources or not</param>
    public override void Close(bool disposing)
    {
        // Sections are dropped before the base close runs, and Dispose is called last.
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns> A new object that is a copy of this instance.</returns>
    public override object Clone()
    {
        // MemberwiseClone makes a shallow copy. The clone shares fileStream, tempStream and every
        // cached view, so releasing either instance closes the shared stream when isLoaded is set.
        return MemberwiseClone();
    }

    internal override bool IsEncryptionEnabled()
    {
        return isEncrypted;
    }
    #endregion

    #region page count
    internal void BuildPageTree()
    {
        // The labels dictionary is created in the catalog if it is missing. A fresh array then
        // replaces any earlier one, so labels are rebuilt on every save.
        PdfDictionary labels = Catalog.jve(PdfNamedAction.b("", 9)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.jvd(PdfNamedAction.b("", 9), labels);
        }

        PdfArray nums = new PdfArray();
        labels.jvd(PdfNamedAction.b("", 9), nums);
        IEnabledState pagesReference = Catalog.jve(PdfNamedAction.b("", 9));
        PdfDictionary pages = CrossTable.ahph(pagesReference) as PdfDictionary;
        PdfArray kids = pages.jve(PdfNamedAction.b("", 9)) as PdfArray;

        int pageIndex = 0;
        // Each kid of the page tree adds a pair: its starting page index, then its label from
        // pageNumbers. For kids holding 3 and 2 pages, the array becomes [0, label0, 3, label1].
        for (int i = 0; i < kids.apcu(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                // A null entry in pageNumbers is replaced by a default PdfPageNumber, so every kid
                // still gets a label object.
                number = new PdfPageNumber();
            }
            nums.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.apct(i) as PdfReference;
            PdfDictionary kid = CrossTable.ahph(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.jve(PdfNamedAction.b("", 9)) as PdfArray;
            // The next start index advances by the number of entries in the kid's own array, not
            // by one.
            pageIndex += kidPages.apcu();
            nums.Add(((IPdfWrapper)number).__n6b86b273ff34fce19d6b804e());
        }
    }
    #endregion

    #region catalog entries
    internal PdfDictionary GetPagesTree()
    {
        PdfCatalog catalog = Catalog;
        // The catalog entry is resolved to a dictionary whose array is checked. A missing
        // dictionary or missing array leaves entries empty.
        PdfDictionary dictionary = PdfReferenceHolder.ahpa(catalog.jve(PdfNamedAction.b("", 17))) as PdfDictionary;
        PdfArray entries = new PdfArray();
        if (dictionary != null && dictionary.jvp(PdfNamedAction.b("", 17)))
        {
            entries = dictionary.jve(PdfNamedAction.b("", 17)) as PdfArray;
        }
        // When the catalog has the entry but the array is empty, the dictionary is resolved again
        // from the catalog, and that result is returned.
        if (catalog.jvp(PdfNamedAction.b("", 17)) && entries.apcu() == 0)
        {
            dictionary = PdfReferenceHolder.ahpa(catalog.jve(PdfNamedAction.b("", 17))) as PdfDictionary;
        }
        return dictionary;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // The catalog entry is resolved through PdfReferenceHolder.ahpa. Anything that is not a
        // dictionary gives null, which GetAttachments treats as having no names dictionary.
        PdfDictionary dictionary = PdfReferenceHolder.ahpa(catalog.jve(PdfNamedAction.b("", 10))) as PdfDictionary;
        return dictionary;
    }
    #endregion
}
