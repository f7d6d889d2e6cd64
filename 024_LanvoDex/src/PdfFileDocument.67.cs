/*
 * Opens an existing PDF from a path, a byte array or a stream, and exposes its catalog-backed
 * parts: attachments, form, bookmarks, document information and conformance level. Each part is
 * built on first access and cached in a field. Construction funnels into loadDocument, which keeps
 * the seekable source in ezq and then reads the cross table, security, catalog, document
 * information, header and file structure, in that order. Save either rewrites the whole document
 * through a temporary PdfReader, or copies the original bytes and appends to them. Signature
 * lookups read byte ranges back out of ezq, so it must stay open until Dispose clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by checkFormChanges when the loaded AcroForm dictionary has a NeedAppearances or
    /// Fields entry.
    /// </summary>
    internal bool hasChanges;
    /// <summary>
    /// Set only by the path constructors. When it is non-empty, SaveToFile copies the saved bytes
    /// back to this path.
    /// </summary>
    internal string filePath = null;

    /// <summary>
    /// The path and byte-array constructors that take a password also store that password here,
    /// through DocumentTitle.
    /// </summary>
    internal string documentTitle = null;

    internal PdfPageNumber pageNumber;
    /// <summary>
    /// Created on the first PageNumber assignment. RebuildPageTree reads it by position, one entry
    /// per array element it walks.
    /// </summary>
    internal PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// saveDocument checks this flag and, when it is set, calls RebuildPageTree before the cross
    /// table is written.
    /// </summary>
    internal bool pageNumbersChanged;
    /// <summary>
    /// Acts as a cache for the getter. While it is None the getter runs detection again on every
    /// read.
    /// </summary>
    internal PdfConformanceLevel conformanceLevel;

    internal bool HasChanges
    {
        get
        {
            return this.hasChanges;
        }
        set
        {
            this.hasChanges = value;
        }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return this.pageNumber;
        }
        set
        {
            // Each assignment appends to the collection instead of replacing an entry, so repeated
            // sets pile up in order, and the flag makes the next save rebuild.
            if (this.pageNumbers == null)
            {
                this.pageNumbers = new PdfPageNumberCollection();
            }
            this.pageNumbersChanged = true;
            this.pageNumbers.Add(value);
        }
    }

    internal string DocumentTitle
    {
        get
        {
            return this.documentTitle;
        }
        set
        {
            this.documentTitle = value;
        }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built from the catalog's Names dictionary on first access. When there is no such
            // dictionary the result is null, and the next read tries again.
            bool flag7 = this.ezz == null;
            if (flag7)
            {
                PdfDictionary namesDictionary = this.getNamesDictionary();
                bool flag8 = namesDictionary != null;
                if (flag8)
                {
                    this.ezz = new PdfAttachmentCollection(namesDictionary, this.CrossTable);
                    if (this.ezz != null)
                    {
                        // The new collection is also passed to the catalog, so the catalog and
                        // this cache refer to the same object.
                        this.Catalog.ᜀ(this.ezz);
                    }
                }
            }
            return this.ezz;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only GrayScale and CMYK are kept as they are. Any other stored or assigned value
            // reads back as RGB; for example, setting RGB or an unlisted value stores RGB.
            bool flag = this.ezy == PdfColorSpace.GrayScale || this.ezy == PdfColorSpace.CMYK;
            PdfColorSpace result;
            if (flag)
            {
                result = this.ezy;
            }
            else
            {
                result = PdfColorSpace.RGB;
            }
            return result;
        }
        set
        {
            bool flag = value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK;
            if (flag)
            {
                this.ezy = value;
            }
            else
            {
                this.ezy = PdfColorSpace.RGB;
            }
        }
    }

    public override PdfForm InteractiveForm
    {
        get
        {
            // Wraps the catalog's AcroForm dictionary on first access. The result stays null when
            // the catalog has none; EnsureFormWidget creates an empty form instead.
            bool flag = this.ezs == null;
            if (flag)
            {
                PdfDictionary formDictionary = this.getFormDictionary();
                bool flag4 = formDictionary != null;
                if (flag4)
                {
                    this.ezs = new PdfFormWidget(formDictionary, this.CrossTable);
                    if (this.ezs != null)
                    {
                        this.Catalog.ᜀ(this.ezs);
                        // Unless PdfPageBase.pca is set, pdm is called on every page of the owning
                        // document, reached through the form's cross table, that is a
                        // PdfPageWidget.
                        bool flag3 = !PdfPageBase.pca;
                        if (flag3)
                        {
                            for (int i = 0; i < (this.ezs.CrossTable.ᜍ() as PdfFileDocument).Pages.Count; i++)
                            {
                                bool flag2 = (this.ezs.CrossTable.ᜍ() as PdfFileDocument).Pages[i] is PdfPageWidget;
                                if (flag2)
                                {
                                    ((this.ezs.CrossTable.ᜍ() as PdfFileDocument).Pages[i] as PdfPageWidget).pdm();
                                }
                            }
                        }
                    }
                }
            }
            return this.ezs;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // An existing Outlines entry is resolved and wrapped. Otherwise CreateBookmarks builds
            // an empty collection and registers it under Outlines, so the getter never returns
            // null.
            bool flag = this.ezt == null;
            if (flag)
            {
                bool flag2 = this.Catalog.ᜆ("Outlines");
                if (flag2)
                {
                    PdfDictionary crossTableDictionaryFromReference = PdfReader.ᜂ(this.Catalog.ᜈ("Outlines")) as PdfDictionary;
                    this.ezt = new PdfBookmarkCollection(crossTableDictionaryFromReference, this.CrossTable);
                    this.ezt.ᜇ();
                }
                else
                {
                    this.ezt = this.CreateBookmarks();
                }
            }
            return this.ezt;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A value other than None, whether detected earlier or assigned through the setter, is
            // returned without scanning again.
            bool flag2 = this.conformanceLevel != PdfConformanceLevel.None;
            if (flag2)
            {
                return this.conformanceLevel;
            }
            PdfArray outputIntents = this.Catalog.ᜈ("") as PdfArray;
            if (outputIntents != null)
            {
                // Output intents that are not dictionaries are skipped. The first intent that
                // matches sets the level and stops the scan.
                for (int i = 0; i < outputIntents.ᜈ(); i++)
                {
                    PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    sprḖ subtype = intent.ᜈ("") as sprḖ;
                    if (subtype.ᜅ() == "")
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.ᜅ() == "" && this.DocumentInformation.Dictionary.ᜆ(""))
                    {
                        sprᬿ version = this.DocumentInformation.Dictionary.ᜈ("") as sprᬿ;
                        if (version.ᜆ() == "")
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When output intents exist and did not give Pdf_A1B, their result is returned, even
            // if it is still None. Otherwise the XMP metadata below decides the value.
            bool flag3 = outputIntents == null || this.conformanceLevel == PdfConformanceLevel.Pdf_A1B;
            if (!flag3)
            {
                return this.conformanceLevel;
            }
            XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
            bool flag = false;
            // Walks the grandchildren of the xmpmeta element. A node matches when part is "3" and
            // conformance is "B", given either as attributes or as child elements of a node whose
            // XML mentions PDF/A-3B. The first match ends both loops.
            foreach (XmlNode xmlNode in xmpmeta.ChildNodes)
            {
                foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
                {
                    XmlAttribute xmlAttribute = xmlNode2.Attributes["pdfaid:part"];
                    XmlAttribute xmlAttribute2 = xmlNode2.Attributes["pdfaid:conformance"];
                    bool flag5 = xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == "3" && xmlAttribute2.Value == "B";
                    if (flag5)
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag = true;
                        break;
                    }
                    bool flag7 = xmlNode2.InnerXml.Contains("PDF/A-3B") && xmlNode2["pdfaid:part"].InnerText == "3" && xmlNode2["pdfaid:conformance"].InnerText == "B";
                    if (flag7)
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    break;
                }
            }
            // With no XMP match the level is reset to None, so the next read runs the whole
            // detection again.
            if (!flag)
            {
                this.conformanceLevel = PdfConformanceLevel.None;
            }
            return this.conformanceLevel;
        }
        set
        {
            this.conformanceLevel = value;
        }
    }

    /// <summary>
    /// OpenFile gives a FileStream, and the chained stream constructor copies it into memory
    /// through ChgStream and disposes it. Setting ezu lets Dispose close ezq.
    /// </summary>
    public PdfFileDocument(string file) : this(PdfFileDocument.OpenFile(file))
    {
        this.ezu = true;
        this.filePath = file;
    }

    /// <summary>
    /// Unlike the single-argument form, the chained password constructor loads the FileStream
    /// directly, without copying it into memory first.
    /// </summary>
    public PdfFileDocument(string file, string password) : this(PdfFileDocument.OpenFile(file), password)
    {
        this.ezu = true;
        this.DocumentTitle = password;
        this.filePath = file;
    }

    public PdfFileDocument(byte[] file) : this(PdfFileDocument.OpenByteFile(file))
    {
        this.ezu = true;
    }

    public PdfFileDocument(byte[] file, string password) : this(PdfFileDocument.OpenByteFile(file), password)
    {
        this.DocumentTitle = password;
        this.ezu = true;
    }

    /// <summary>
    /// ezx is a separate in-memory target that SaveToFile saves into before it writes back to ezq.
    /// </summary>
    public PdfFileDocument(Stream file)
    {
        this.ezx = new MemoryStream();
        bool flag = file == null;
        if (flag)
        {
            throw new ArgumentNullException("file");
        }
        // ChgStream replaces the caller's stream with an in-memory copy that has its trailing zero
        // bytes removed, and disposes the caller's stream. ezu stays false here, so Dispose does
        // not close the copy.
        Stream stream = this.ChgStream(file);
        this.loadDocument(stream);
    }

    public PdfFileDocument(Stream file, string password)
    {
        this.ezx = new MemoryStream();
        bool flag = file == null;
        if (flag)
        {
            throw new ArgumentNullException("file");
        }
        bool flag2 = password == null;
        if (flag2)
        {
            throw new ArgumentNullException("password");
        }
        // The password must be in ezp before loadDocument runs, because readSecurity uses it to
        // authenticate. A null ezp would be replaced by an empty password.
        this.ezp = password;
        this.loadDocument(file);
    }

    ~PdfFileDocument()
    {
        // From the finalizer, page render cleanup is skipped, but ezq is still closed when ezu is
        // set.
        this.Dispose(false);
    }

    private static Stream OpenFile(string FilePath)
    {
        bool flag = FilePath == null;
        if (flag)
        {
            throw new ArgumentNullException("FilePath");
        }
        bool flag2 = !File.Exists(FilePath);
        if (flag2)
        {
            throw new ArgumentException("File doesn't exist", "FilePath");
        }
        FileInfo fi = new FileInfo(FilePath);
        // Read-only files are opened only for reading. Other files are tried for read/write with
        // read sharing, and an IOException, such as a sharing violation, falls back to a read-only
        // open.
        bool flag3 = (fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        Stream result;
        if (!flag3)
        {
            try
            {
                result = fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                result = fi.OpenRead();
            }
        }
        else
        {
            result = fi.OpenRead();
        }
        return result;
    }

    private static Stream OpenByteFile(byte[] FileBytes)
    {
        bool flag = FileBytes == null;
        if (flag)
        {
            throw new ArgumentNullException("file");
        }
        return new MemoryStream(FileBytes);
    }

    public void SaveToFile()
    {
        // The whole document is first saved into ezx. Only after that is ezq required to be
        // writable; a read-only source fails here with PdfException.
        this.Save((Stream)this.ezx);
        bool canWrite = this.ezq.CanWrite;
        if (!canWrite)
        {
            throw new PdfException("Invalid save operation");
        }
        spr៌ writer = new spr៌(this.ezq);
        try
        {
            // With incremental update, only saveDocument runs on the writer over ezq. Otherwise
            // the writer is given 0 and Save writes the full document to ezq through its own
            // writer.
            bool flag3 = this.FileStructure.IncrementalUpdate;
            if (flag3)
            {
                writer.ᜁ(writer.ᜅ());
                this.saveDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                this.Save(this.ezq);
            }
            // When the document came from a path, the entire content of ezq is read into one
            // buffer and written to that file. FileMode.Open requires the file to still exist, and
            // the int cast limits the size to int.MaxValue bytes.
            bool flag4 = !string.IsNullOrEmpty(this.filePath);
            if (flag4)
            {
                FileStream fileStream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write);
                try
                {
                    int num0 = (int)this.ezq.Length;
                    this.ezq.Position = 0L;
                    byte[] array = new byte[num0];
                    this.ezq.Read(array, 0, num0);
                    fileStream.Write(array, 0, num0);
                    fileStream.Flush();
                }
                finally
                {
                    if (fileStream != null)
                    {
                        ((IDisposable)fileStream).Dispose();
                    }
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }

    public void EnsureFormWidget()
    {
        // Does nothing when a form is already cached, whether from InteractiveForm or from an
        // earlier call. Otherwise an empty form is created, stored under AcroForm as an indirect
        // object and passed to the catalog.
        bool flag = this.ezs == null;
        if (flag)
        {
            this.ezs = new PdfFormWidget(this.CrossTable);
            this.Catalog.ᜁ("AcroForm", (spr᷽)new PdfIndirectObject((sprἻ)this.ezs));
            this.Catalog.ᜀ(this.ezs);
        }
    }

    internal override bool VerifySignature(string signName)
    {
        // Looks up the signature field whose T entry equals signName, resolves its V dictionary,
        // and passes the bytes named by its ByteRange to the signature object for checking.
        bool flag4 = signName == null || signName == "";
        if (flag4)
        {
            throw new ArgumentException("The signature name is invalid!");
        }
        PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
        bool flag = pdfFormWidget != null;
        if (flag)
        {
            bool flag2 = pdfFormWidget.FieldsWidget == null;
            if (flag2)
            {
                throw new ApplicationException("The document doesn't contain any signature field!");
            }
            bool flag3 = pdfFormWidget.FieldsWidget.Count == 0;
            if (flag3)
            {
                throw new ApplicationException("The document doesn't contain any signature field!");
            }
        }
        // Fields that are not signature widgets, or that have no T entry, are skipped. The first
        // field with a matching name decides the result.
        for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            bool flag5 = pdfSignatureFieldWidget != null;
            if (flag5)
            {
                PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
                bool flag6 = dictionary != null && dictionary.ᜈ("T") != null;
                if (flag6)
                {
                    bool flag7 = (dictionary.ᜈ("T") as sprᬿ).ᜆ() != signName;
                    if (!flag7)
                    {
                        try
                        {
                            PdfDictionary pdfDictionary;
                            // V may be an indirect reference or an inline dictionary, and both
                            // forms are resolved to the same dictionary.
                            bool flag8 = dictionary.ᜈ("V") is PdfIndirectObject;
                            if (flag8)
                            {
                                pdfDictionary = (dictionary.ᜈ("V") as PdfIndirectObject).ᜅ() as PdfDictionary;
                            }
                            else
                            {
                                pdfDictionary = dictionary.ᜈ("V") as PdfDictionary;
                            }
                            PdfDictionary pdfDictionary2 = pdfDictionary;
                            byte[] array = this.ExtractContents(pdfDictionary2.ᜈ("ByteRange") as PdfArray);
                            return PdfSignatureUtil.ᜀ(pdfDictionary2).ᜀ(array);
                        }
                        catch
                        {
                            throw new ArgumentException(string.Format("", signName));
                        }
                    }
                }
            }
        }
        // Reached only when no signature field carries the requested name.
        throw new ApplicationException(string.Format("There is no certificate under name << {0} >>.", signName));
    }

    /// <summary>
    /// Uses the same name lookup as VerifySignature, but returns the signature object's ᜄ bytes
    /// without checking them against the document content.
    /// </summary>
    internal byte[] GetSignatureBytes(string signName)
    {
        bool flag4 = signName == null || signName == "";
        if (flag4)
        {
            throw new ArgumentException("The signature name is invalid!");
        }
        PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
        bool flag = pdfFormWidget != null;
        if (flag)
        {
            bool flag2 = pdfFormWidget.FieldsWidget == null;
            if (flag2)
            {
                throw new ApplicationException("The document doesn't contain any signature field!");
            }
            bool flag3 = pdfFormWidget.FieldsWidget.Count == 0;
            if (flag3)
            {
                throw new ApplicationException("The document doesn't contain any signature field!");
            }
        }
        for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            bool flag5 = pdfSignatureFieldWidget != null;
            if (flag5)
            {
                PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
                bool flag6 = dictionary != null && dictionary.ᜈ("T") != null;
                if (flag6)
                {
                    bool flag7 = (dictionary.ᜈ("T") as sprᬿ).ᜆ() != signName;
                    if (!flag7)
                    {
                        try
                        {
                            PdfDictionary pdfDictionary;
                            bool flag8 = dictionary.ᜈ("V") is PdfIndirectObject;
                            if (flag8)
                            {
                                pdfDictionary = (dictionary.ᜈ("V") as PdfIndirectObject).ᜅ() as PdfDictionary;
                            }
                            else
                            {
                                pdfDictionary = dictionary.ᜈ("V") as PdfDictionary;
                            }
                            PdfDictionary pdfDictionary2 = pdfDictionary;
                            return PdfSignatureUtil.ᜀ(pdfDictionary2).ᜄ();
                        }
                        catch
                        {
                            throw new ArgumentException(string.Format("", signName));
                        }
                    }
                }
            }
        }
        // Unlike VerifySignature, a name with no matching field gives null instead of an
        // exception.
        return null;
    }

    private byte[] ExtractContents(PdfArray range)
    {
        // ByteRange holds pairs of start and length. The first pass rejects any negative value,
        // any pair running past the end of ezq, and any total longer than ezq. For example, [0,
        // 100, 300, 50] on a 400-byte stream passes with a total of 150.
        long streamLength = this.ezq.Length;
        long total = 0L;
        int num = 0;
        // Integer division by two means an unpaired last element is ignored.
        while (num < range.ᜈ() / 2)
        {
            int start = (range.ᜂ(2 * num) as PdfNumber).ᜀ();
            int length = (range.ᜂ(2 * num + 1) as PdfNumber).ᜀ();
            if (start < 0 || length < 0 || (long)start + (long)length > streamLength)
            {
                throw new PdfException("Invalid signature byte range");
            }
            total += length;
            if (total > streamLength)
            {
                throw new PdfException("Invalid signature byte range");
            }
            num++;
        }
        int num0 = (int)total;
        byte[] bytes = new byte[num0];
        int num2 = 0;
        int num3 = 0;
        // The second pass reads each pair through ReadAt into a single buffer sized to the
        // validated total.
        while (num3 < range.ᜈ() / 2)
        {
            this.ReadAt(bytes, (range.ᜂ(2 * num3) as PdfNumber).ᜀ(), num2, (range.ᜂ(2 * num3 + 1) as PdfNumber).ᜀ());
            num2 = (range.ᜂ(2 * num3 + 1) as PdfNumber).ᜀ();
            num3++;
        }
        return bytes;
    }

    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        // The caller's stream position is saved and restored, so reading a signature range does
        // not disturb other sequential reads of ezq. The returned count may be lower than
        // requested.
        long position2 = this.ezq.Position;
        this.ezq.Seek((long)position, SeekOrigin.Begin);
        int result = this.ezq.Read(buffer, offset, count);
        this.ezq.Seek(position2, SeekOrigin.Begin);
        return result;
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached attachment collection with a new empty one and links it into the
        // catalog, dropping the link to attachments already in the file.
        this.ezz = new PdfAttachmentCollection();
        this.Catalog.ᜇ();
        this.Catalog.ᜁ().ᜀ(this.ezz);
        return this.ezz;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces the cached collection and writes a new indirect Outlines entry, so bookmarks
        // already in the file are no longer reachable from this document.
        this.ezt = new PdfBookmarkCollection();
        this.Catalog.ᜁ("Outlines", (spr᷽)new PdfIndirectObject((sprἻ)this.ezt));
        return this.ezt;
    }

    public override void Save(Stream file)
    {
        spr៌ writer = new spr៌(file);
        try
        {
            this.ᜠ();
            // A full rewrite is needed when the security state differs from what was loaded, when
            // the loaded encryptor reports mrn, or when incremental update is off. Otherwise the
            // original bytes are copied and the new content is appended after them.
            bool flag = this.Security.Enabled != this.ezr
                || (this.ezr && this.Security.Encryptor.mrn())
                || !this.FileStructure.IncrementalUpdate;
            if (flag)
            {
                // A temporary reader built from the current cross table's parts is attached to
                // this document for the rewrite. The finally block puts the original reader back
                // even if saveDocument throws.
                PdfReader crossTable = this.CrossTable;
                base.ᜀ(new PdfReader(crossTable.ᜉ(), crossTable.ᜇ()));
                this.CrossTable.ᜂ((PdfDocumentBase)this);
                try
                {
                    this.saveDocument(writer);
                }
                finally
                {
                    base.ᜀ(crossTable);
                }
            }
            else
            {
                this.copyOriginal(writer);
                this.saveDocument(writer);
            }
        }
        finally
        {
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase p, List<PdfField> fields)
    {
        // A form is created only when there is at least one field to add; an empty list changes
        // nothing.
        bool flag = fields.Count > 0 && this.Form == null;
        if (flag)
        {
            this.EnsureFormWidget();
        }
        int i = 0;
        int num = fields.Count;
        while (i < num)
        {
            PdfField field = fields[i];
            this.Form.Fields.ᜀ(field, p);
            i++;
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase sp, List<PdfArray> protoPins)
    {
        return this.Pages.ᜀ(doc, sp, protoPins);
    }

    public override PdfDocumentInformation DocumentInfo
    {
        get
        {
            // Built from the trailer's Info dictionary. When there is none, the base
            // DocumentInformation is used. updateDocumentInformation may already have filled ezw
            // during loading.
            bool flag = this.ezw == null;
            if (flag)
            {
                PdfDictionary trailer = this.CrossTable.ᜋ();
                PdfDictionary pdfDictionary = PdfReader.ᜂ(trailer.ᜈ("Info")) as PdfDictionary;
                bool flag2 = pdfDictionary == null;
                if (flag2)
                {
                    this.ezw = base.DocumentInformation;
                }
                else
                {
                    this.ezw = new PdfDocumentInformation(pdfDictionary, this.Catalog);
                }
            }
            return this.ezw;
        }
    }

    internal override PdfForm GetForm()
    {
        // When Form is not a PdfFormWidget, EnsureFormWidget is called; it does nothing if ezs is
        // already set.
        PdfFormWidget o = this.Form as PdfFormWidget;
        bool flag = o == null;
        if (flag)
        {
            this.EnsureFormWidget();
        }
        return this.Form;
    }

    public override void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    private void Dispose(bool disposing)
    {
        // ezv makes every call after the first a no-op, so Dispose, Close and the finalizer can
        // all run without repeating cleanup.
        if (this.ezv)
        {
            return;
        }
        this.ezv = true;
        if (disposing)
        {
            // Render pages are released only on an explicit dispose, not from the finalizer.
            if (this.Pages.Count > 0)
            {
                for (int i = 0; i < this.Pages.Count; i++)
                {
                    PdfPageBase pdfPageBase = this.Pages[i];
                    sprṞ renderPage = pdfPageBase.RenderPage;
                    if (renderPage != null)
                    {
                        renderPage.ᜈ();
                    }
                }
            }
        }
        // The stream is closed only when a path or byte-array constructor opened it. A stream
        // passed in by the caller is left open, but the reference is still dropped.
        if (this.ezu && this.ezq != null)
        {
            this.ezq.Close();
            this.ezq.Dispose();
        }
        this.ezq = null;
        this.ezs = null;
        this.MPages = null;
        this.ezt = null;
    }

    public override void Close(bool disposing)
    {
        // Sections are cleared before the base close, and Dispose runs last. readSecurity also
        // calls this method after a failed password check.
        this.m_sections = null;
        base.Close(disposing);
        this.Dispose();
    }

    public override object Clone()
    {
        // This is a shallow copy, so the clone shares ezq, the catalog and every cached collection
        // with the source, and disposing either one affects both.
        return base.MemberwiseClone();
    }

    internal void RebuildPageTree()
    {
        // Ensures the catalog has an EmbeddedFiles dictionary and gives it a fresh number array.
        // The array read back is then walked to fill the new array with pairs.
        PdfDictionary pdfDictionary = this.Catalog.ᜈ("EmbeddedFiles") as PdfDictionary;
        bool flag = pdfDictionary == null;
        if (flag)
        {
            pdfDictionary = new PdfDictionary();
            this.Catalog.ᜀ("EmbeddedFiles", (spr᷽)pdfDictionary);
        }
        PdfArray pdfArray2 = new PdfArray();
        pdfDictionary.ᜀ("EmbeddedFiles", (spr᷽)pdfArray2);
        spr᷽ reference = this.Catalog.ᜈ("EmbeddedFiles");
        PdfDictionary pdfDictionary2 = this.CrossTable.ᜄ(reference) as PdfDictionary;
        PdfArray pdfArray = pdfDictionary2.ᜈ("EmbeddedFiles") as PdfArray;
        int num5 = 0;
        int num = 0;
        // Each pair is a running start count followed by the page-number object, with a default
        // PdfPageNumber when an entry is null. The count grows by the size of each entry's FS
        // array, so FS sizes of 2 and 3 give starts of 0 and 2.
        while (num < pdfArray.ᜈ())
        {
            PdfPageNumber pdfPageNumber = this.pageNumbers[num];
            if (pdfPageNumber == null)
            {
                pdfPageNumber = new PdfPageNumber();
            }
            pdfArray2.ᜃ((spr᷽)new PdfNumber(num5));
            PdfIndirectObject pdfIndirectObject = pdfArray.ᜂ(num) as PdfIndirectObject;
            PdfDictionary pdfDictionary3 = this.CrossTable.ᜄ((spr᷽)pdfIndirectObject) as PdfDictionary;
            PdfArray pdfArray3 = pdfDictionary3.ᜈ("FS") as PdfArray;
            num5 += pdfArray3.ᜈ();
            pdfArray2.ᜃ(((sprἻ)pdfPageNumber).ᜀ());
            num++;
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return this.ezr;
        }
    }

    private void loadDocument(Stream stream)
    {
        // The parser and signature extraction both jump around ezq, so the stream must be readable
        // and seekable.
        bool flag = !stream.CanRead || !stream.CanSeek;
        if (flag)
        {
            throw new ArgumentException("Incorrect stream", "stream");
        }
        this.ezq = stream;
        sprẽ objects = new sprẽ();
        base.ᜀ(objects);
        this.m_sections = new PdfSectionCollection(this);
        // The reader is attached to this document and ᜊ is called before it is installed as the
        // cross table, so the steps below read through it.
        PdfReader reader = new PdfReader(stream);
        reader.ᜂ((PdfDocumentBase)this);
        reader.ᜊ();
        base.ᜀ(reader);
        // Security is read before the catalog and document information are built, so the
        // encryption handler is already attached to the cross table when they are read.
        this.ezr = this.readSecurity();
        base.ᜀ(this.createCatalog());
        this.updateDocumentInformation();
        this.readPdfHeader();
        this.setFileStructure();
    }

    private void setFileStructure()
    {
        // TaggedPdf is set only when a StructTreeRoot dictionary with a Type entry exists.
        // Otherwise the file structure keeps its default.
        PdfDictionary pdfDictionary = this.CrossTable.ᜊ().ᜈ("StructTreeRoot") as PdfDictionary;
        bool flag = pdfDictionary != null && pdfDictionary.ᜆ("Type");
        if (flag)
        {
            PdfBoolean pdfBoolean = pdfDictionary.ᜈ("Type") as PdfBoolean;
            this.FileStructure.TaggedPdf = pdfBoolean.ᜃ();
        }
    }

    private void readPdfHeader()
    {
        PdfHeaderReader pdfStreamReader = new PdfHeaderReader(this.ezq);
        // Reads from offset 0 of ezq. A first line that does not start with %PDF-1. leaves the
        // file structure unchanged.
        pdfStreamReader.ᜀ(0L);
        string result = pdfStreamReader.ᜂ();
        bool flag2 = result.StartsWith("%PDF-1.");
        if (!flag2)
        {
            return;
        }
        result = pdfStreamReader.ᜂ();
        if (result == null)
        {
            return;
        }
        // The lookup table is static and built once, on the first header that gets this far, and
        // every document then shares it.
        if (PdfVersionMap.nod == null)
        {
            Dictionary<string, int> value = new Dictionary<string, int>(7)
            {
                { "%PDF-1.7", 0 },
                { "%PDF-1.6", 1 },
                { "%PDF-1.5", 2 },
                { "%PDF-1.4", 3 },
                { "%PDF-1.3", 4 },
                { "%PDF-1.2", 5 },
                { "%PDF-1.1", 6 }
            };
            PdfVersionMap.nod = value;
        }
        int num;
        // Strings that are not in the table leave Version unchanged. Only the %PDF-1.4 entry also
        // turns IncrementalUpdate off, which sends the next Save down the full-rewrite path.
        if (PdfVersionMap.nod.TryGetValue(result, out num))
        {
            switch (num)
            {
                case 0:
                    this.FileStructure.Version = PdfVersion.Version1_4;
                    break;
                case 1:
                    this.FileStructure.Version = PdfVersion.Version1_0;
                    break;
                case 2:
                    this.FileStructure.Version = PdfVersion.Version1_1;
                    break;
                case 3:
                    this.FileStructure.Version = PdfVersion.Version1_2;
                    this.FileStructure.IncrementalUpdate = false;
                    break;
                case 4:
                    this.FileStructure.Version = PdfVersion.Version1_3;
                    break;
                case 5:
                    this.FileStructure.Version = PdfVersion.Version1_5;
                    break;
                case 6:
                    this.FileStructure.Version = PdfVersion.Version1_6;
                    break;
            }
        }
    }

    private PdfCatalogRef createCatalog()
    {
        // The catalog wraps the dictionary returned by ᜊ, and PdfObjects maps that dictionary to
        // the wrapper.
        PdfCatalogRef catalog = new PdfCatalogRef(this, this.CrossTable.ᜊ());
        this.PdfObjects.ᜀ((spr᷽)this.CrossTable.ᜊ(), (spr᷽)catalog);
        PdfDictionary pdfDictionary = catalog;
        if (pdfDictionary != null)
        {
            this.checkFormChanges(pdfDictionary);
        }
        return catalog;
    }

    private void checkFormChanges(PdfDictionary catalog)
    {
        // AcroForm may be stored inline or as an indirect reference, and both forms are checked
        // the same way. A catalog without AcroForm leaves HasChanges unchanged.
        bool hasItemName = catalog.ᜆ("AcroForm");
        if (!hasItemName)
        {
            return;
        }
        bool flag = catalog.ᜈ("AcroForm") is PdfIndirectObject;
        if (flag)
        {
            PdfIndirectObject pdfReference = catalog.ᜈ("AcroForm") as PdfIndirectObject;
            PdfDictionary formDictionary = pdfReference.ᜅ() as PdfDictionary;
            bool flag2 = formDictionary != null && (formDictionary.ᜆ("NeedAppearances") || formDictionary.ᜆ("Fields"));
            if (flag2)
            {
                this.HasChanges = true;
            }
        }
        else if (catalog.ᜈ("AcroForm") is PdfDictionary)
        {
            PdfDictionary formDictionary2 = catalog.ᜈ("AcroForm") as PdfDictionary;
            bool flag3 = formDictionary2.ᜆ("NeedAppearances") || formDictionary2.ᜆ("Fields");
            if (flag3)
            {
                this.HasChanges = true;
            }
        }
    }

    private void updateDocumentInformation()
    {
        PdfDictionary pdfDictionary = null;
        spr᷽ infoReference = this.CrossTable.ᜋ().ᜈ("Info");
        if (infoReference != null)
        {
            PdfIndirectObject pdfIndirectObject = new PdfIndirectObject(infoReference);
            pdfDictionary = PdfReader.ᜂ((spr᷽)pdfIndirectObject) as PdfDictionary;
        }
        // XMP values are copied into Info only for encrypted documents whose catalog has XMP
        // metadata. Each copy replaces a key already present in Info, and only when the XMP value
        // is non-empty and differs.
        bool flag = pdfDictionary != null && this.ezr && this.Catalog.ᜉ() != null;
        if (flag)
        {
            XmpMetadata metadata = this.Catalog.ᜉ();
            if (pdfDictionary.ᜆ("Producer") && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (pdfDictionary.ᜈ("Producer") as sprᬿ).ᜆ())
            {
                pdfDictionary.ᜀ("Producer", (spr᷽)new sprᬿ(metadata.PDFSchema.ᜅ()));
            }
            if (pdfDictionary.ᜆ("") && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (pdfDictionary.ᜈ("") as sprᬿ).ᜆ())
            {
                pdfDictionary.ᜀ("", (spr᷽)new sprᬿ(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (pdfDictionary.ᜆ("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (pdfDictionary.ᜈ("") as sprᬿ).ᜆ())
            {
                pdfDictionary.ᜀ("", (spr᷽)new sprᬿ(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (pdfDictionary.ᜆ("") && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (pdfDictionary.ᜈ("") as sprᬿ).ᜆ())
            {
                pdfDictionary.ᜀ("", (spr᷽)new sprᬿ(metadata.BasicSchema.ᜌ()));
            }
            if (pdfDictionary.ᜆ("CreationDate") && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (pdfDictionary.ᜈ("CreationDate") as sprᬿ).ᜆ())
            {
                DateTime creationDate = metadata.BasicSchema.ᜅ();
                pdfDictionary.ᜀ("CreationDate", (spr᷽)new sprᬿ(creationDate.ToString("")));
            }
            if (pdfDictionary.ᜆ("ModDate") && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (pdfDictionary.ᜈ("ModDate") as sprᬿ).ᜆ())
            {
                DateTime modifyDate = metadata.BasicSchema.ᜋ();
                pdfDictionary.ᜀ("ModDate", (spr᷽)new sprᬿ(modifyDate.ToString("")));
            }
        }
        // When an Info dictionary was found, the document information is built from it and
        // registered in PdfObjects in place of the raw dictionary.
        if (pdfDictionary != null)
        {
            this.ezw = new PdfDocumentInformation(pdfDictionary, this.Catalog);
            this.PdfObjects.ᜀ((spr᷽)pdfDictionary, ((sprἻ)this.ezw).ᜀ());
        }
    }

    private bool readSecurity()
    {
        bool result = false;
        PdfDictionary trailer = this.CrossTable.ᜋ();
        PdfDictionary encryptDictionary = this.CrossTable.ᜇ();
        bool flag = true;
        // Encryption is applied by default when the cross table has an encryption dictionary. A
        // boolean entry in that dictionary, when present, can switch it off.
        if (encryptDictionary != null && encryptDictionary.ᜆ(""))
        {
            flag = (encryptDictionary.ᜈ("") as PdfBoolean).ᜃ();
        }
        if (encryptDictionary != null && flag)
        {
            if (this.ezp == null)
            {
                this.ezp = string.Empty;
            }
            spr᷽ id = trailer.ᜈ("");
            if (id == null)
            {
                throw new PdfDocumentException("");
            }
            // The first element of the trailer's ID array is passed with the password to the
            // handler for authentication.
            PdfArray idArray = id as PdfArray;
            sprᬿ firstId = idArray.ᜂ(0) as sprᬿ;
            result = true;
            PdfEncryptionHandler handler = new PdfEncryptionHandler();
            handler.ᜁ(encryptDictionary);
            // On a failed authentication the document is closed, releasing ezq when the document
            // opened it, before the exception is thrown.
            if (!handler.ᜀ(this.ezp, firstId))
            {
                this.Close(true);
                throw new PdfDocumentException("");
            }
            encryptDictionary.ᜃ(false);
            // On success the handler is installed both as the document's security encryptor and on
            // the cross table, and the method returns true, which becomes ezr.
            PdfSecurity value = new PdfSecurity();
            value.Encryptor = handler;
            base.ᜀ(value);
            this.CrossTable.ᜀ(handler);
        }
        return result;
    }

    private PdfDictionary getFormDictionary()
    {
        PdfCatalogRef catalog = this.Catalog;
        // The catalog entry is resolved through PdfReader.ᜂ. The result is null when the entry is
        // absent or is not a dictionary.
        return PdfReader.ᜂ(catalog.ᜈ("AcroForm")) as PdfDictionary;
    }

    private PdfDictionary getNamesDictionary()
    {
        PdfCatalogRef catalog = this.Catalog;
        return PdfReader.ᜂ(catalog.ᜈ("Names")) as PdfDictionary;
    }

    private void saveDocument(spr៌ cycle)
    {
        // The document is written first; the page tree is rebuilt only if PageNumber was set. Then
        // the cross table is written, and the xref writer is handed to the base class.
        cycle.ᜀ((PdfDocumentBase)this);
        bool flag = this.pageNumbersChanged;
        if (flag)
        {
            this.RebuildPageTree();
        }
        this.CrossTable.ᜅ(cycle);
        PdfXrefWriter xrefWriter = new PdfXrefWriter(cycle);
        base.ᜀ(xrefWriter);
    }

    private void copyOriginal(spr៌ cycle)
    {
        // The whole of ezq is read into memory in a single Read call, which leaves ezq positioned
        // at its end. The int cast limits this to int.MaxValue bytes.
        long length = this.ezq.Length;
        byte[] array = new byte[length];
        this.ezq.Position = 0L;
        this.ezq.Read(array, 0, (int)length);
        cycle.ᜀ(array);
    }

    private Stream ChgStream(Stream stream)
    {
        // Reads the entire input and then steps back from the last byte over zero bytes. For
        // example, content ending in "%%EOF\n" followed by two zero bytes is cut to end at the
        // newline.
        byte[] array = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(array, 0, array.Length);
        int i = array.Length - 1;
        while (array[i] == 0)
        {
            i--;
        }
        byte[] trimmed = new byte[i + 1];
        Array.Copy(array, trimmed, i + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        // The input stream is disposed here, so the caller cannot use it after constructing the
        // document.
        stream.Dispose();
        return result;
    }
}
