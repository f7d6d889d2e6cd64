/*
 * Opens an existing PDF from a path, a byte array or a seekable stream and exposes its form,
 * bookmarks, attachments, document information, conformance level and signatures, building most of
 * them lazily on first access. Every constructor ends in Load, which builds the object registry,
 * sections and cross-reference table, then security, then the catalog and information dictionary,
 * in that order, because each later step reads what the earlier ones set. Save either appends
 * changes to a copy of the source bytes or writes through a temporary fresh cross-reference table.
 * SaveToFile also writes the result back into fileStream and, for path-opened documents, into the
 * file. The signature methods find a signature field by its T value and read the signed byte
 * ranges straight from fileStream.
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

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password handed to the encryptor in InitializeSecurity; it is set before Load runs and
    /// becomes an empty string when the file is encrypted and none was given.
    /// </summary>
    private string userPassword;
    /// <summary>
    /// Source stream kept for the object's lifetime: ReadByteRange, CopySourceTo and GetFileVersion
    /// read from it, and SaveToFile writes to it.
    /// </summary>
    private Stream fileStream;
    private bool isEncrypted;
    private PdfFormWidget formWidget;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Set by the path and byte-array constructors only after the chained constructor has run Load;
    /// ReleaseResources closes fileStream only when this is true.
    /// </summary>
    private bool ownsStream;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Created by both stream constructors; SaveToFile saves into it before writing to fileStream.
    /// </summary>
    private MemoryStream saveBuffer;
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Only stored and returned; decryption in InitializeSecurity uses userPassword instead.
    /// </summary>
    private string password;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by SetPageNumber so that WriteDocument rebuilds the page label entries on the next save.
    /// </summary>
    private bool pageNumbersChanged;
    private bool isModified;
    private string fileName;
    /// <summary>
    /// A value of None means "not determined yet", so ConformanceLevel recomputes it on each call
    /// until something other than None is set or found.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;

    /// <summary>
    /// The chained stream constructor copies the opened file into memory and disposes it through
    /// TrimTrailingZeros, so fileName is what SaveToFile later uses to reach the file.
    /// </summary>
    public PdfFileDocument(string fileName) : this(OpenFileStream(fileName))
    {
        ownsStream = true;
        this.fileName = fileName;
    }

    /// <summary>
    /// This chain goes to the password stream constructor, which skips trailing-zero trimming, so
    /// fileStream stays the opened FileStream; decryption has already used the password by the time
    /// SetPassword runs.
    /// </summary>
    public PdfFileDocument(string fileName, string password) : this(OpenFileStream(fileName), password)
    {
        ownsStream = true;
        SetPassword(password);
        this.fileName = fileName;
    }

    public PdfFileDocument(byte[] buffer) : this(CreateMemoryStream(buffer))
    {
        ownsStream = true;
    }

    public PdfFileDocument(byte[] buffer, string password) : this(CreateMemoryStream(buffer), password)
    {
        SetPassword(password);
        ownsStream = true;
    }

    /// <summary>
    /// Trailing zero bytes are stripped first, so Load parses a new MemoryStream rather than the
    /// caller's stream, which TrimTrailingZeros disposes.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        saveBuffer = new MemoryStream();
        if (stream == null)
        { throw new ArgumentNullException("stream"); }
        Stream trimmed = this.TrimTrailingZeros(stream);
        Load(trimmed);
    }

    /// <summary>
    /// userPassword must be set before Load because InitializeSecurity reads it while the catalog
    /// is still unbuilt.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        saveBuffer = new MemoryStream();
        if (stream == null)
        { throw new ArgumentNullException("stream"); }
        if (password == null)
        { throw new ArgumentNullException("password"); }
        this.userPassword = password;
        this.Load(stream);
    }

    /// <summary>
    /// Runs with disposing false, so page render resources are left alone and only an owned stream
    /// is closed.
    /// </summary>
    ~PdfFileDocument()
    {
        this.ReleaseResources(false);
    }

    internal bool IsModified()
    {
        return isModified;
    }

    internal void SetIsModified(bool value)
    {
        isModified = value;
    }

    public override PdfPageNumber PageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// Each call appends to pageNumbers rather than replacing an entry; RebuildPageReferences later
    /// reads them by page-tree child index.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        if (pageNumbers == null)
            pageNumbers = new PdfPageNumberCollection();
        pageNumbersChanged = true;
        pageNumbers.Add(value);
    }

    internal string Password()
    {
        return password;
    }

    internal void SetPassword(string value)
    {
        password = value;
    }

    /// <summary>
    /// Built once from the catalog's Names dictionary; when there is none the result is null and
    /// the lookup is tried again on the next call.
    /// </summary>
    public override PdfAttachmentCollection Attachments()
    {
        if (attachments == null)
        {
            sprᾂ nameDictionary = GetNamesDictionary();
            if (nameDictionary != null)
            {
                attachments = new PdfAttachmentCollection(nameDictionary, CrossTable);
                if (attachments != null)
                    Catalog.ᜀ(attachments);
            }
        }
        return attachments;
    }

    /// <summary>
    /// Any stored value other than GrayScale or CMYK reads back as RGB, including the field's
    /// default.
    /// </summary>
    public override PdfColorSpace ColorSpace()
    {
        if (colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.CMYK)
        { return colorSpace; }
        return PdfColorSpace.RGB;
    }

    /// <summary>
    /// Values outside the three supported spaces are stored as RGB rather than rejected.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value != PdfColorSpace.RGB && value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
        {
            colorSpace = PdfColorSpace.RGB;
        }
        else
            colorSpace = value;
    }

    /// <summary>
    /// Built once from the AcroForm dictionary; returns null when the catalog has none, and
    /// EnsureForm or GetForm create one in that case.
    /// </summary>
    public override PdfForm Form()
    {
        if (formWidget == null)
        {
            sprᾂ formDict = GetAcroFormDictionary();
            if (formDict != null)
            {
                formWidget = new PdfFormWidget(formDict, CrossTable);
                Catalog.ᜀ(formWidget);

                //delete the widget annotation from the pages of the document
                if (!PdfPageBase.otx)
                {
                    // The document is reached through the form widget's cross table rather than
                    // through this, and ovm is called on every page that is a PdfPageWidget.
                    PdfFileDocument document = formWidget.CrossTable.ᜍ() as PdfFileDocument;
                    for (int i = 0; i < document.Pages.Count; i++)
                    {
                        if (document.Pages[i] is PdfPageWidget)
                            (document.Pages[i] as PdfPageWidget).ovm();
                    }
                }
            }
        }
        return formWidget;
    }

    /// <summary>
    /// With an Outlines entry and nothing cached, the collection is built from that outline;
    /// otherwise CreateBookmarks makes an empty collection and puts an Outlines reference into the
    /// catalog, so merely reading bookmarks of an outline-free document adds one.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks()
    {
        if (Catalog.ᜆ("Outlines") && bookmarks == null)
        {
            sprᾂ outline = CrossReferenceTable.ᜂ(Catalog.ᜈ("Outlines")) as sprᾂ;
            bookmarks = new PdfBookmarkCollection(outline, CrossTable);
            bookmarks.ᜇ();
            return bookmarks;
        }

        if (bookmarks == null)
            bookmarks = this.CreateBookmarks();
        return bookmarks;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// An explicitly set level wins; otherwise the level comes first from the output intents array
    /// and then from the XMP pdfaid properties.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel()
    {
        if (conformanceLevel != PdfConformanceLevel.None)
            return conformanceLevel;

        sprṆ outputIntents = Catalog.ᜈ(PdfResetAction.b("", 7)) as sprṆ;
        if (outputIntents != null)
        {
            for (int index = 0; index < outputIntents.ᜈ(); index++)
            {
                sprᾂ intent = outputIntents.ᜂ(index) as sprᾂ;
                if (intent == null)
                    continue;

                sprᲄ subtype = intent.ᜈ(PdfResetAction.b("", 7)) as sprᲄ;
                // The first intent whose subtype matches sets PDF/A-1b and ends the scan.
                if (subtype.ᜅ() == PdfResetAction.b("", 7))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }

                // PDF/X-1a:2001 is chosen only when the information dictionary also has a Trapped
                // entry whose text is "1".
                if (subtype.ᜅ() == PdfResetAction.b("", 7) && DocumentInfo().Dictionary.ᜆ("Trapped"))
                {
                    PdfString trapped = DocumentInfo().Dictionary.ᜈ("Trapped") as PdfString;
                    if (trapped.ᜆ() == "1")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // XMP is checked when there are no output intents or when PDF/A-1b was found, and if it
        // does not confirm part 1, conformance B, the level resets to None, so an intent-derived
        // PDF/A-1b survives only with matching XMP.
        if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            string partName = "pdfaid:part";
            string conformanceName = "pdfaid:conformance";
            XmlElement xmpmeta = DocumentInfo().XmpMetadata.Xmpmeta;
            bool conformanceDefine = false;

            // Scans two levels below xmpmeta, trying each node's attributes first and then its
            // child elements; for example a description with pdfaid:part="1" and
            // pdfaid:conformance="B" as attributes yields Pdf_A1B.
            foreach (XmlNode rdf in xmpmeta.ChildNodes)
            {
                foreach (XmlNode rdfNode in rdf.ChildNodes)
                {
                    XmlAttribute partAttibute = rdfNode.Attributes[partName];
                    XmlAttribute conformanceAttribute = rdfNode.Attributes[conformanceName];

                    if (partAttibute != null && conformanceAttribute != null
                        && partAttibute.Value == "1" && conformanceAttribute.Value == "B")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        conformanceDefine = true;
                        break;
                    }

                    // Element form of the same properties, where part and conformance are child
                    // elements whose text is "1" and "B".
                    if (rdfNode.InnerXml.Contains("1")
                        && rdfNode[partName].InnerText == "1"
                        && rdfNode[conformanceName].InnerText == "B")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        conformanceDefine = true;
                        break;
                    }
                }

                if (conformanceDefine)
                    break;
            }

            if (!conformanceDefine)
                conformanceLevel = PdfConformanceLevel.None;
        }
        return conformanceLevel;
    }

    /// <summary>
    /// Throws ArgumentNullException for null and ArgumentException when the file does not exist;
    /// writable files are opened read-write with read sharing, falling back to read-only when that
    /// open raises IOException.
    /// </summary>
    private static Stream OpenFileStream(string fileName)
    {
        if (fileName == null)
        { throw new ArgumentNullException("filename"); }
        Stream stream;
        if (File.Exists(fileName))
        {
            FileInfo file_info = new FileInfo(fileName);
            bool readOnly = ((file_info.Attributes & FileAttributes.ReadOnly) != 0);
            if (!readOnly)
            {
                try
                {
                    stream = file_info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    stream = file_info.OpenRead();
                }
            }
            else
            {
                stream = file_info.OpenRead();
            }
        }
        else
        {
            throw new ArgumentException("Can not find the given PDF document.", "filename");
        }
        return stream;
    }

    /// <summary>
    /// MemoryStream over a byte array uses that array as its fixed-size backing store, so the
    /// caller's buffer is what gets parsed.
    /// </summary>
    private static Stream CreateMemoryStream(byte[] buffer)
    {
        if (buffer == null)
        { throw new ArgumentNullException("buffer"); }
        MemoryStream stream = new MemoryStream(buffer);
        return stream;
    }

    /// <summary>
    /// Throws PdfException when fileStream is not writable, which happens for read-only files and
    /// fallback read-only opens.
    /// </summary>
    public void SaveToFile()
    {
        Save(saveBuffer);
        if (!fileStream.CanWrite)
            throw new PdfException(PdfResetAction.b("", 18));

        PdfWriter writer = new PdfWriter(fileStream);
        try
        {
            // With incremental update the writer is positioned through its own ᜁ and ᜅ calls
            // before WriteDocument appends to fileStream; otherwise it is positioned at 0 and the
            // whole document is saved into fileStream.
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                Save(fileStream);
            }

            // Only path-opened documents have a fileName, so byte-array and stream sources stop
            // here with the result only in fileStream.
            if (string.IsNullOrEmpty(fileName))
                return;

            // Copies all of fileStream, from position 0, into the named file.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Write))
            {
                int fileLen = (int)fileStream.Length;
                fileStream.Position = 0;
                byte[] bytes = new byte[fileLen];
                fileStream.Read(bytes, 0, fileLen);
                fs.Write(bytes, 0, fileLen);
                fs.Flush();
            }
        }
        finally
        {
            if (writer != null)
                ((IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached; otherwise creates an empty form and places an
    /// AcroForm reference to it in the catalog. It checks only the field, so callers run Form()
    /// first to load any existing AcroForm instead of replacing it.
    /// </summary>
    public void EnsureForm()
    {
        if (this.formWidget == null)
        {
            this.formWidget = new PdfFormWidget(this.CrossTable);
            this.Catalog.ᜁ("AcroForm", new PdfReference(this.formWidget));
            Catalog.ᜀ(this.formWidget);
        }
    }

    /// <summary>
    /// Throws ArgumentException for a null or empty name and ApplicationException when there are no
    /// fields or no signature field with that T value; validation runs on the signed bytes that
    /// ReadByteRange collects.
    /// </summary>
    internal override bool VerifySignature(string fieldName)
    {
        if (fieldName == null || fieldName == "")
            throw new ArgumentException(PdfResetAction.b("", 7));

        PdfFormWidget form = (PdfFormWidget)this.Form();
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
            throw new ApplicationException("This document does not contain a signature field.");

        PdfSignatureFieldWidget field = this.FindSignatureField(form, fieldName);
        if (field == null)
            throw new ApplicationException(string.Format("The name {0} does not specify a signature field.", fieldName));

        sprᾂ fieldDictionary = field.Dictionary;
        try
        {
            sprᾂ signature;
            // The V entry may be an indirect reference or an inline dictionary; both are resolved
            // to the signature dictionary.
            if (fieldDictionary.ᜈ("V") is PdfReference)
                signature = (fieldDictionary.ᜈ("V") as PdfReference).ᜅ() as sprᾂ;
            else
                signature = fieldDictionary.ᜈ("V") as sprᾂ;

            sprṆ byteRange = signature.ᜈ("ByteRange") as sprṆ;
            if (byteRange == null)
                byteRange = signature.ᜈ(PdfResetAction.b("", 7)) as sprṆ;

            byte[] range = this.ReadByteRange(byteRange);
            // When the following signature field's dictionary has the checked entry with a string
            // different from fieldName, the bytes come from that field's byte range but are still
            // verified against this field's signature.
            PdfSignatureFieldWidget nextField = this.GetNextSignatureField(form, fieldName);
            sprᾂ nextDictionary = nextField.Dictionary;
            if (nextDictionary != null
                && nextDictionary.ᜈ(PdfResetAction.b("", 7)) != null
                && (nextDictionary.ᜈ(PdfResetAction.b("", 7)) as PdfString).ᜆ() != fieldName)
            {
                byteRange = nextDictionary.ᜈ(PdfResetAction.b("", 7)) as sprṆ;
                if (byteRange == null)
                    byteRange = nextDictionary.ᜈ(PdfResetAction.b("", 7)) as sprṆ;

                byte[] nextRange = this.ReadByteRange(byteRange);
                return PdfSignatureValidator.ᜀ(signature).ᜀ(nextRange);
            }

            return PdfSignatureValidator.ᜀ(signature).ᜀ(range);
        }
        catch
        {
            // Any failure inside, including a null from a failed cast, is reported as
            // ArgumentException naming the field.
            throw new ArgumentException(string.Format("Invalid signature for field name {0}", fieldName));
        }
    }

    /// <summary>
    /// Returns the first signature field whose dictionary has FT and whose T string equals
    /// fieldName, skipping fields that are not signature widgets; null when none match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string fieldName)
    {
        PdfSignatureFieldWidget retVal = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            retVal = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (retVal == null)
                continue;

            sprᾂ dic = retVal.Dictionary;
            if (dic != null && dic.ᜈ("FT") != null && (dic.ᜈ("T") as PdfString).ᜆ() == fieldName)
                return retVal;
        }
        return null;
    }

    /// <summary>
    /// Returns the field right after the match, as a signature widget or null, or the match itself
    /// when it is last; for signature fields [A, B], "A" and "B" both give B. With no match it
    /// returns whatever the final iteration cast.
    /// </summary>
    private PdfSignatureFieldWidget GetNextSignatureField(PdfFormWidget form, string fieldName)
    {
        PdfSignatureFieldWidget retVal = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            retVal = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (retVal == null)
                continue;

            sprᾂ dic = retVal.Dictionary;
            if (dic == null || dic.ᜈ("FT") == null || (dic.ᜈ("T") as PdfString).ᜆ() != fieldName)
                continue;

            if (i == form.FieldsWidget.Count - 1)
                return retVal;

            return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
        }
        return retVal;
    }

    /// <summary>
    /// Returns the validator's hash for the first matching signature field, or null when no field
    /// matches; lookup failures become ArgumentException.
    /// </summary>
    internal byte[] GetSignatureHash(string fieldName)
    {
        if (fieldName == null || fieldName == "")
            throw new ArgumentException(PdfResetAction.b("", 7));

        PdfFormWidget form = (PdfFormWidget)this.Form();
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
            throw new ApplicationException("'There are no fields in the document.'");

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            sprᾂ dic = field.Dictionary;
            if (dic == null || dic.ᜈ("FT") == null || (dic.ᜈ("T") as PdfString).ᜆ() != fieldName)
                continue;

            try
            {
                sprᾂ signature;
                if (dic.ᜈ("V") is PdfReference)
                    signature = (dic.ᜈ("V") as PdfReference).ᜅ() as sprᾂ;
                else
                    signature = dic.ᜈ("V") as sprᾂ;

                return PdfSignatureValidator.ᜀ(signature).ᜄ();
            }
            catch
            {
                throw new ArgumentException(string.Format("Invalid signature for field name {0}", fieldName));
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the raw bytes of the signature's Contents string for the first matching field, or
    /// null when none matches.
    /// </summary>
    internal byte[] GetSignatureData(string fieldName)
    {
        if (fieldName == null || fieldName == "")
            throw new ArgumentException(PdfResetAction.b("", 10));

        PdfFormWidget form = (PdfFormWidget)this.Form();
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
            throw new ApplicationException("'There are no fields in the document.'");

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            sprᾂ dic = field.Dictionary;
            if (dic == null || dic.ᜈ("FT") == null || (dic.ᜈ("T") as PdfString).ᜆ() != fieldName)
                continue;

            try
            {
                sprᾂ signature;
                if (dic.ᜈ("V") is PdfReference)
                    signature = (dic.ᜈ("V") as PdfReference).ᜅ() as sprᾂ;
                else
                    signature = dic.ᜈ("V") as sprᾂ;

                return (signature.ᜈ("Contents") as PdfString).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format("Invalid signature for field name {0}", fieldName));
            }
        }
        return null;
    }

    /// <summary>
    /// The array holds start,length pairs; every pair and the running total must fit inside
    /// fileStream. For [0, 100, 200, 50] on a 300-byte stream, the total is 150 and the second
    /// segment is copied in at offset 100.
    /// </summary>
    private byte[] ReadByteRange(sprṆ byteRange)
    {
        long streamLength = this.fileStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            int start = (byteRange.ᜂ(2 * i) as sprὑ).ᜀ();
            int length = (byteRange.ᜂ(2 * i + 1) as sprὑ).ᜀ();
            // Casting to long keeps start plus length from overflowing int before the bounds
            // check.
            if (start < 0 || length < 0 || (long)start + length > streamLength)
                throw new PdfException("The byte range lies outside the document.");
            total += length;
            if (total > streamLength)
                throw new PdfException("The byte range lies outside the document.");
        }

        int position = (int)total;
        byte[] retVal = new byte[position];
        position = 0;
        for (int i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            this.ReadAt(retVal, (byteRange.ᜂ(2 * i) as sprὑ).ᜀ(), position, (byteRange.ᜂ(2 * i + 1) as sprὑ).ᜀ());
            position = (byteRange.ᜂ(2 * i + 1) as sprὑ).ᜀ();
        }
        return retVal;
    }

    /// <summary>
    /// Seeks to sourceOffset, reads, then restores the previous position so other readers of
    /// fileStream are unaffected; the return value is what Stream.Read reported, which may be fewer
    /// than count.
    /// </summary>
    private int ReadAt(byte[] buffer, int sourceOffset, int offset, int count)
    {
        long currentPos = this.fileStream.Position;
        this.fileStream.Seek(sourceOffset, SeekOrigin.Begin);
        int readLen = this.fileStream.Read(buffer, offset, count);
        this.fileStream.Seek(currentPos, SeekOrigin.Begin);
        return readLen;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and registers it through the catalog, so
    /// existing attachments are no longer reached through this object.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        this.attachments = new PdfAttachmentCollection();
        this.Catalog.ᜇ();
        this.Catalog.ᜁ().ᜀ(attachments);
        return this.attachments;
    }

    /// <summary>
    /// Replaces any cached bookmarks with an empty collection and points the catalog's Outlines
    /// entry at it.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        this.bookmarks = new PdfBookmarkCollection();
        this.Catalog.ᜁ("Outlines", new PdfReference(this.bookmarks));
        return this.bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            ᜣ();
            // The incremental path needs the security setting to match how the file was opened,
            // the encryptor's cru check to be false when encrypted, incremental update on, and the
            // header version to equal FileStructure.Version; any mismatch forces a full rewrite.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.cru())
                && FileStructure.IncrementalUpdate
                && this.GetFileVersion(false) == FileStructure.Version)
            {
                // Copies the original bytes first so WriteDocument appends only the changes after
                // them.
                this.CopySourceTo(writer);
                WriteDocument(writer);
            }
            else
            {
                CrossReferenceTable tuple = CrossTable;
                // A temporary cross-reference table is built from the current table's data for the
                // full rewrite, and the finally block puts the original back even when writing
                // throws.
                base.ᜀ(new CrossReferenceTable(tuple.ᜉ(), tuple.ᜇ()));
                this.CrossTable.ᜂ(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.ᜀ(tuple);
                }
            }
        }
    }

    /// <summary>
    /// Form() runs before EnsureForm so an existing AcroForm is loaded rather than replaced; with
    /// no fields nothing is created.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form() == null)
        {
            EnsureForm();
        }

        for (int i = 0, count = fields.Count; i < count; i++)
        {
            Form().Fields.ᜀ(fields[i], page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase sour_Page, List<sprṆ> references)
    {
        return Pages.ᜀ(document, sour_Page, references);
    }

    /// <summary>
    /// Cached after the first call; built from the trailer's Info dictionary, falling back to the
    /// base implementation when that is missing. SyncDocumentInformation may already have filled
    /// the cache during Load.
    /// </summary>
    public override PdfDocumentInformation DocumentInfo()
    {
        if (documentInformation == null)
        {
            sprᾂ info = this.CrossTable.ᜋ();
            sprᾂ infoDic = CrossReferenceTable.ᜂ(info.ᜈ("Info")) as sprᾂ;
            if (infoDic == null)
            {
                documentInformation = base.DocumentInfo();
            }
            else
            {
                documentInformation = new PdfDocumentInformation(infoDic, this.Catalog);
            }
        }
        return documentInformation;
    }

    /// <summary>
    /// Never returns a missing form for lack of an AcroForm: the existing one is loaded or a new
    /// empty one is created and registered.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = this.Form() as PdfFormWidget;
        if (form == null)
            this.EnsureForm();
        return this.Form();
    }

    public override void Dispose()
    {
        this.ReleaseResources(true);
        // Finalization is suppressed because ReleaseResources has already run with disposing true.
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// Idempotent: the flag is set first, so repeated Dispose, Close or finalizer calls return at
    /// once.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (disposed)
            return;

        disposed = true;
        // Page render resources are managed objects, so they are disposed only on an explicit
        // Dispose and never from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                IDisposableResource template = page.RenderPage;
                if (template != null)
                    template.Dispose();
            }
        }

        // Streams supplied by the caller are not closed; only an owned fileStream is.
        if (ownsStream && fileStream != null)
        {
            fileStream.Close();
            fileStream.Dispose();
        }
        fileStream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Ends with Dispose, so the document cannot be used after Close, whatever completely is.
    /// </summary>
    public override void Close(bool completely)
    {
        m_sections = null;
        base.Close(completely);
        this.Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares fileStream, the cross table and every cached
    /// collection with this instance.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Writes a fresh Nums array into the page-label dictionary: for each page-tree child it adds
    /// the running page index followed by that child's label. Children with 3 and 2 entries give
    /// [0, label0, 3, label1].
    /// </summary>
    internal void RebuildPageReferences()
    {
        sprᾂ pageLabels = Catalog.ᜈ("PageLabels") as sprᾂ;
        if (pageLabels == null)
        {
            // When the catalog has no page-label dictionary, a new one is added to the catalog.
            pageLabels = new sprᾂ();
            Catalog.ᜀ(PdfResetAction.b("", 6), pageLabels);
        }

        sprṆ nums = new sprṆ();
        pageLabels.ᜀ("Nums", nums);
        FileSpecificationItem treeEntry = Catalog.ᜈ(PdfResetAction.b("", 6));
        sprᾂ tree = CrossTable.ᜄ(treeEntry) as sprᾂ;
        sprṆ children = tree.ᜈ(PdfResetAction.b("", 6)) as sprṆ;
        int length = 0;
        for (int index = 0; index < children.ᜈ(); index++)
        {
            // pageNumbers is read with the same index as the page-tree children, so it needs an
            // entry for each child.
            PdfPageNumber page = pageNumbers[index];
            // A missing label falls back to a default PdfPageNumber so every child still
            // contributes a pair.
            if (page == null)
                page = new PdfPageNumber();

            nums.ᜃ(new sprὑ(length));
            PdfReference item = children.ᜂ(index) as PdfReference;
            sprᾂ child = CrossTable.ᜄ(item) as sprᾂ;
            sprṆ childEntries = child.ᜈ(PdfResetAction.b("", 6)) as sprṆ;
            length += childEntries.ᜈ();
            nums.ᜃ(((sprᵣ)page).ᜀ());
        }
    }

    internal override bool IsEncrypted()
    {
        return isEncrypted;
    }

    private void Load(Stream stream)
    {
        // Later code seeks in the stream (version reading, signature byte ranges), so unreadable
        // or unseekable streams are rejected here.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfResetAction.b("", 1), PdfResetAction.b("", 1));

        fileStream = stream;
        PdfObjectRegistry registry = new PdfObjectRegistry();
        base.ᜀ(registry);
        m_sections = new PdfSectionCollection(this);
        CrossReferenceTable table = new CrossReferenceTable(stream);
        table.ᜂ(this);
        base.ᜀ(table);
        // Security must be ready before the catalog is created, since InitializeSecurity hands the
        // encryptor to the cross table.
        isEncrypted = this.InitializeSecurity();
        base.ᜀ(CreateCatalog());
        // Runs after the catalog is set and isEncrypted is known, since it reads the catalog's XMP
        // metadata only for encrypted files.
        SyncDocumentInformation();
        InitializeVersion();
        ReadTaggedStatus();
    }

    private void ReadTaggedStatus()
    {
        // Sets FileStructure.TaggedPdf from a boolean in a sub-dictionary of the catalog; without
        // that dictionary or entry the setting is left unchanged.
        sprᾂ markInfo = CrossTable.ᜊ().ᜈ(PdfResetAction.b("", 0)) as sprᾂ;
        if (markInfo != null && markInfo.ᜆ(PdfResetAction.b("", 0)))
        {
            spr᫇ marked = markInfo.ᜈ(PdfResetAction.b("", 0)) as spr᫇;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    private void InitializeVersion()
    {
        // Passing true lets a version 1.2 header also turn incremental update off.
        FileStructure.Version = this.GetFileVersion(true);
    }

    /// <summary>
    /// Reads the first token of fileStream and, when it starts with %PDF-, looks up the next token;
    /// for example "1.4" maps to 4 and gives Version1_4. A missing header, missing token or
    /// unlisted version such as "2.0" returns Version1_5.
    /// </summary>
    private PdfVersion GetFileVersion(bool initialize)
    {
        PdfVersion version = PdfVersion.Version1_5;
        sprὴ reader = new sprὴ(fileStream);
        reader.ᜀ(0L);
        string pdfString = reader.ᜂ();
        if (!pdfString.StartsWith("%PDF-"))
            return version;

        pdfString = reader.ᜂ();
        if (pdfString == null)
            return version;

        // The version map is built once and stored in a static field shared by all documents.
        if (OperatorTable.ᠫ == null)
        {
            Dictionary<string, int> versionDict = new Dictionary<string, int>(8);
            versionDict.Add("1.0", 0);
            versionDict.Add("1.1", 1);
            versionDict.Add("1.2", 2);
            versionDict.Add("1.3", 3);
            versionDict.Add("1.4", 4);
            versionDict.Add("1.5", 5);
            versionDict.Add("1.6", 6);
            versionDict.Add("1.7", 7);
            OperatorTable.ᠫ = versionDict;
        }

        int versionIndex;
        if (!OperatorTable.ᠫ.TryGetValue(pdfString, out versionIndex))
            return version;

        switch (versionIndex)
        {
            case 0:
                version = PdfVersion.Version1_0;
                break;
            case 1:
                version = PdfVersion.Version1_1;
                break;
            case 2:
                version = PdfVersion.Version1_2;
                // Only the load-time call changes FileStructure; the call from Save passes false
                // and just compares versions.
                if (initialize)
                    FileStructure.IncrementalUpdate = false;
                break;
            case 3:
                version = PdfVersion.Version1_3;
                break;
            case 4:
                version = PdfVersion.Version1_4;
                break;
            case 5:
                version = PdfVersion.Version1_5;
                break;
            case 6:
                version = PdfVersion.Version1_6;
                break;
            case 7:
                version = PdfVersion.Version1_7;
                break;
        }
        return version;
    }

    /// <summary>
    /// Wraps the dictionary from CrossTable.ᜊ(), registers the pair with PdfObjects, then checks it
    /// for modification markers.
    /// </summary>
    private spr᯳ CreateCatalog()
    {
        spr᯳ catalog = new spr᯳(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        DetectModifications(catalog);
        return catalog;
    }

    /// <summary>
    /// The checked entry may be a reference or an inline dictionary; in either form, having one of
    /// the two checked keys sets isModified, and otherwise the flag is left as it was.
    /// </summary>
    private void DetectModifications(sprᾂ catalog)
    {
        if (!catalog.ᜆ(PdfResetAction.b("", 19)))
            return;

        if (catalog.ᜈ(PdfResetAction.b("", 19)) is PdfReference)
        {
            PdfReference reference = catalog.ᜈ(PdfResetAction.b("", 19)) as PdfReference;
            sprᾂ entry = reference.ᜅ() as sprᾂ;
            if (entry != null && (entry.ᜆ(PdfResetAction.b("", 19)) || entry.ᜆ(PdfResetAction.b("", 19))))
                SetIsModified(true);
        }
        else if (catalog.ᜈ(PdfResetAction.b("", 19)) is sprᾂ)
        {
            sprᾂ entry = catalog.ᜈ(PdfResetAction.b("", 19)) as sprᾂ;
            if (entry.ᜆ(PdfResetAction.b("", 19)) || entry.ᜆ(PdfResetAction.b("", 19)))
                SetIsModified(true);
        }
    }

    /// <summary>
    /// Returns without caching anything when the trailer has no information dictionary, leaving
    /// DocumentInfo to fall back to the base implementation.
    /// </summary>
    private void SyncDocumentInformation()
    {
        sprᾂ info = null;
        FileSpecificationItem entry = CrossTable.ᜋ().ᜈ(PdfResetAction.b("", 4));
        if (entry != null)
        {
            PdfReference reference = new PdfReference(entry);
            info = CrossReferenceTable.ᜂ(reference) as sprᾂ;
        }

        if (info == null)
            return;

        // Only for encrypted documents with XMP metadata: each non-empty XMP value that differs
        // from the matching information entry overwrites it.
        if (isEncrypted && Catalog.ᜉ() != null)
        {
            XmpMetadata metadata = Catalog.ᜉ();

            if (info.ᜆ(PdfResetAction.b("", 4))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfResetAction.b("", 4)) as PdfString).ᜆ())
            {
                info.ᜀ(PdfResetAction.b("", 4), new PdfString(metadata.PDFSchema.ᜅ()));
            }

            if (info.ᜆ(PdfResetAction.b("", 4))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfResetAction.b("", 4)) as PdfString).ᜆ())
            {
                info.ᜀ(PdfResetAction.b("", 4), new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (info.ᜆ(PdfResetAction.b("", 4))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfResetAction.b("", 4)) as PdfString).ᜆ())
            {
                info.ᜀ(PdfResetAction.b("", 4), new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (info.ᜆ(PdfResetAction.b("", 4))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfResetAction.b("", 4)) as PdfString).ᜆ())
            {
                info.ᜀ(PdfResetAction.b("", 4), new PdfString(metadata.BasicSchema.ᜌ()));
            }

            // Dates are compared by their ToString text and stored as strings in the format passed
            // to DateTime.ToString.
            if (info.ᜆ(PdfResetAction.b("", 4))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfResetAction.b("", 4)) as PdfString).ᜆ())
            {
                DateTime date = metadata.BasicSchema.ᜅ();
                info.ᜀ(PdfResetAction.b("", 4), new PdfString(date.ToString(PdfResetAction.b("", 4))));
            }

            if (info.ᜆ(PdfResetAction.b("", 4))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfResetAction.b("", 4)) as PdfString).ᜆ())
            {
                DateTime date = metadata.BasicSchema.ᜋ();
                info.ᜀ(PdfResetAction.b("", 4), new PdfString(date.ToString(PdfResetAction.b("", 4))));
            }
        }

        documentInformation = new PdfDocumentInformation(info, Catalog);
        PdfObjects.ᜀ(info, ((sprᵣ)documentInformation).ᜀ());
    }

    /// <summary>
    /// Returns false and sets nothing up when there is no encryption dictionary.
    /// </summary>
    private bool InitializeSecurity()
    {
        bool encrypted = false;
        sprᾂ trailer = CrossTable.ᜋ();
        sprᾂ encryptDictionary = CrossTable.ᜇ();
        if (encryptDictionary != null)
        {
            if (userPassword == null)
                userPassword = string.Empty;

            // The trailer must have this entry; the first element of the array is passed with the
            // password to the encryptor's check.
            FileSpecificationItem idEntry = trailer.ᜈ(PdfResetAction.b("", 0));
            if (idEntry == null)
                throw new PdfDocumentException(PdfResetAction.b("", 0));

            sprṆ ids = idEntry as sprṆ;
            PdfString id = ids.ᜂ(0) as PdfString;
            encrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            if (encryptDictionary.ᜆ(PdfResetAction.b("", 0)))
                encryptor.ᜁ((encryptDictionary.ᜈ(PdfResetAction.b("", 0)) as spr᫇).ᜃ());

            encryptor.ᜁ(encryptDictionary);
            // A failed check closes the document before throwing, so no half-loaded object is left
            // open.
            if (!encryptor.ᜀ(userPassword, id))
            {
                Close(true);
                throw new PdfDocumentException(PdfResetAction.b("", 0));
            }

            encryptDictionary.ᜃ(false);
            // The security object and the cross table both get the same encryptor.
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.ᜀ(security);
            CrossTable.ᜀ(encryptor);
        }
        return encrypted;
    }

    /// <summary>
    /// Returns null when the resolved AcroForm entry is not a dictionary.
    /// </summary>
    private sprᾂ GetAcroFormDictionary()
    {
        spr᯳ catalog = Catalog;
        return CrossReferenceTable.ᜂ(catalog.ᜈ("AcroForm")) as sprᾂ;
    }

    /// <summary>
    /// Returns null when the resolved Names entry is not a dictionary.
    /// </summary>
    private sprᾂ GetNamesDictionary()
    {
        spr᯳ catalog = Catalog;
        return CrossReferenceTable.ᜂ(catalog.ᜈ("Names")) as sprᾂ;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);
        // Page labels are rebuilt before the cross table is written, so the new Nums array is part
        // of this save.
        if (pageNumbersChanged)
            RebuildPageReferences();
        CrossTable.ᜅ(writer);
        PdfObjectsWriter objectsWriter = new PdfObjectsWriter(writer);
        base.ᜀ(objectsWriter);
    }

    /// <summary>
    /// Reads the whole source stream from position 0 in a single Read call and hands the bytes to
    /// the writer.
    /// </summary>
    private void CopySourceTo(PdfWriter writer)
    {
        long length = fileStream.Length;
        byte[] bytes = new byte[length];
        fileStream.Position = 0L;
        fileStream.Read(bytes, 0, (int)length);
        writer.ᜀ(bytes);
    }

    /// <summary>
    /// Loads the whole stream into memory, drops trailing zero bytes, and returns them in a new
    /// MemoryStream while disposing the input; a 10-byte stream ending in two zero bytes becomes 8
    /// bytes.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(buffer, 0, buffer.Length);
        int last = buffer.Length - 1;
        while (buffer[last] == 0)
            last--;

        byte[] stream_buffer = new byte[last + 1];
        Array.Copy(buffer, stream_buffer, last + 1);
        MemoryStream new_stream = new MemoryStream();
        new_stream.Write(stream_buffer, 0, stream_buffer.Length);
        stream.Dispose();
        return new_stream;
    }
}
