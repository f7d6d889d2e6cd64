/*
 * Opens an existing PDF from a path, byte array or readable, seekable stream and keeps that stream
 * for the document's lifetime. InitializeV2 parses the cross-reference table, authenticates any
 * encryption, then builds the catalog, document information, file version and tagged flag, in that
 * order. Form, bookmarks, attachments, document information and conformance level are built on
 * first access and cached in fields, and the first three are also registered on the catalog. Save
 * either appends an incremental update after a byte copy of the original or rewrites everything
 * through a temporary cross-reference table. Signature helpers find signature fields by name and
 * read signed byte ranges straight from the held stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Annotations;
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
    /// Password handed to the encryption handler in hasEncryption. Only the (Stream, password)
    /// constructor sets it before initialization; when the file is encrypted and this is still
    /// null, it becomes the empty string.
    /// </summary>
    private string jobV2;
    /// <summary>
    /// Source stream read by version detection, signature byte ranges and CopyOriginalDocument.
    /// SaveToFile also writes into it, so it must stay open until the document is disposed.
    /// </summary>
    private Stream streamV2;
    /// <summary>
    /// Result of hasEncryption at load time. Save compares it with Security.Enabled to decide
    /// whether an incremental update is still possible.
    /// </summary>
    private bool securedV2;
    private PdfFormWidget formV2;
    private PdfBookmarkCollection bookmarksV2;
    /// <summary>
    /// True only for documents opened from a path or byte array, where this class created the
    /// stream. Dispose closes streamV2 only in that case.
    /// </summary>
    private bool readOnly;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Scratch stream that SaveToFile saves into before it writes the real output.
    /// </summary>
    private MemoryStream ms;
    private LanvoDex.Graphics.PdfColorSpace colorSpaceV2;
    private PdfAttachmentCollection attachmentsV2;
    /// <summary>
    /// Stored by the path and byte-array password constructors and exposed through Password.
    /// </summary>
    private string password;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Every value assigned to PageNumber is appended here. RebuildPageTree reads the entries by
    /// position.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter. WriteDocument rebuilds the page numbering only when this is
    /// true.
    /// </summary>
    private bool pageNumbersChanged;
    /// <summary>
    /// Set to true by CheckModification during load and never cleared there.
    /// </summary>
    private bool modified;
    /// <summary>
    /// Path given to the path constructors. SaveToFile copies the saved stream back to this file
    /// when it is non-empty.
    /// </summary>
    private string fileNameV2;
    /// <summary>
    /// Cached conformance level. None means either not determined yet or determined as none, so a
    /// None value makes the getter run its checks again.
    /// </summary>
    private PdfConformanceLevel pdfa1bV2;

    internal bool IsModified
    {
        get { return this.modified; }
        set { this.modified = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return this.pageNumber; }
        // Each assignment appends to the collection rather than replacing an earlier value. The
        // setter also marks the numbering as changed, so the next write rebuilds it.
        set
        {
            if (this.pageNumbers == null)
            {
                this.pageNumbers = new PdfPageNumberCollection();
            }
            this.pageNumbersChanged = true;
            this.pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { 
            return this.password; 
        }
        set { this.password = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        // Stays null while the catalog has no names dictionary, and then every access looks it up
        // again. CreateAttachments is the way to start a new collection.
        get
        {
            if (this.attachmentsV2 == null)
            {
                ObjectDictionary dict = GetNamesDictionary();
                if (dict != null)
                {
                    this.attachmentsV2 = new PdfAttachmentCollection(dict, this.CrossTable);
                    this.Catalog.SetAttachments(this.attachmentsV2);
                }
            }
            return this.attachmentsV2;
        }
    }

    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        // Any value other than CMYK or GrayScale is reported as RGB. For example, setting some
        // third enum value and reading it back yields RGB.
        get
        {
            if (this.colorSpaceV2 != LanvoDex.Graphics.PdfColorSpace.CMYK && this.colorSpaceV2 != LanvoDex.Graphics.PdfColorSpace.GrayScale)
                return LanvoDex.Graphics.PdfColorSpace.RGB;
			return this.colorSpaceV2;
        }
        set
        {
            // The setter normalizes the value the same way the getter does, so the field only ever
            // holds CMYK, GrayScale or RGB after an assignment.
            if (value != LanvoDex.Graphics.PdfColorSpace.CMYK && value != LanvoDex.Graphics.PdfColorSpace.GrayScale)
                this.colorSpaceV2 = LanvoDex.Graphics.PdfColorSpace.RGB;
            else
				this.colorSpaceV2 = value;
        }
    }

    public override PdfForm Form
    {
        get
        {
            // Built once from the AcroForm dictionary. When the file has none this returns null,
            // and the lookup is repeated on the next access.
            if (this.formV2 == null)
            {
                ObjectDictionary dict = GetAcroFormDictionary();
                if (dict != null)
                {
                    this.formV2 = new PdfFormWidget(dict, this.CrossTable);
                    this.Catalog.SetForm(this.formV2);
                    // Unless PdfPageBase.IgnoreFormFields is set, every page that is a
                    // PdfPageWidget creates its form fields as soon as the form is loaded. This
                    // links page widgets to the new form.
                    if (!PdfPageBase.IgnoreFormFields)
                    {
                        // CrossTable.Document is set to this document in InitializeV2, so this
                        // loop walks this document's own pages.
                        for (int i = 0; i < (this.CrossTable.Document as PdfFileDocument).Pages.Count; i++)
                        {
                            if ((this.CrossTable.Document as PdfFileDocument).Pages[i] is PdfPageWidget)
                            {
                                ((this.CrossTable.Document as PdfFileDocument).Pages[i] as PdfPageWidget).CreateAcroFormField();
                            }
                        }
                    }
                }
            }
            return this.formV2;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // An existing outline tree is parsed only the first time. Later calls return the
            // cached collection.
            if (this.Catalog.ContainsKey("Outlines") && this.bookmarksV2 == null)
            {
                ObjectDictionary dict = CrossReferenceTable.Dereference(this.Catalog.GetValue("Outlines")) as ObjectDictionary;
                this.bookmarksV2 = new PdfBookmarkCollection(dict, this.CrossTable);
                this.bookmarksV2.parseOutlines();
                return this.bookmarksV2;
            }
            // With no outline entry in the catalog, reading this property creates an empty
            // collection and writes an outline reference into the catalog through CreateBookmarks.
            if (this.bookmarksV2 == null)
            {
                this.bookmarksV2 = CreateBookmarks();
            }
            return this.bookmarksV2;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A previously found level is returned without inspecting the file again.
            if (this.pdfa1bV2 != PdfConformanceLevel.None)
                return this.pdfa1bV2;
            // Scans the output-intent dictionaries in order. An S value of GTS_PDFA1 selects
            // Pdf_A1B. Another S value, together with a matching document information entry,
            // selects Pdf_X1A2001. Entries that are not dictionaries are skipped.
            ObjectArray outputIntents = this.Catalog.GetValue(Pdf3DRendermode.b("", 7)) as ObjectArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    ObjectDictionary outputintent = outputIntents.GetItem(i) as ObjectDictionary;
                    if (outputintent == null)
                        continue;
                    ObjectEntry id = outputintent.GetValue("S") as ObjectEntry;
                    if (id.Value == "GTS_PDFA1")
                    {
                        this.pdfa1bV2 = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (id.Value == Pdf3DRendermode.b("", 7) && this.DocumentInformation.Dictionary.ContainsKey(Pdf3DRendermode.b("", 7)))
                    {
                        PdfStringValue version = this.DocumentInformation.Dictionary.GetValue(Pdf3DRendermode.b("", 7)) as PdfStringValue;
                        if (version.Value == Pdf3DRendermode.b("", 7))
                        {
                            this.pdfa1bV2 = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The XMP check runs when the catalog has no output-intent array, or when the scan
            // found Pdf_A1B. An Pdf_X1A2001 result skips it. A Pdf_A1B result from the scan is
            // kept only if the XMP check also matches, because a failed check resets the level to
            // None.
            if (outputIntents == null | this.pdfa1bV2 == PdfConformanceLevel.Pdf_A1B)
            {
                string xmpmetaString = "xmpmeta";
                string xmpNsString = "xmlns:x";
                XmlElement xmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
                bool is_pdf1A1B = false;
                // Only grandchildren of the xmpmeta element are inspected. The first node that
                // matches either test stops both loops.
                foreach (XmlNode node in xmeta.ChildNodes)
                {
                    foreach (XmlNode xmpnode in node.ChildNodes)
                    {
                        XmlAttribute att = xmpnode.Attributes[xmpmetaString];
                        XmlAttribute attns = xmpnode.Attributes[xmpNsString];
                        // A node matches when both named attributes exist and both hold the
                        // namespace string shown.
                        if (att != null && attns != null && att.Value == "w3.org/1999/02/22-rdf-syntax-ns#" && attns.Value == "w3.org/1999/02/22-rdf-syntax-ns#")
                        {
                            this.pdfa1bV2 = PdfConformanceLevel.Pdf_A1B;
                            is_pdf1A1B = true;
                            break;
                        }
                        // The second test matches on the node's inner XML and on the text of its
                        // child elements with the same two names.
                        if (xmpnode.InnerXml.Contains(Pdf3DRendermode.b("", 7))
                            && xmpnode[xmpmetaString].InnerText == Pdf3DRendermode.b("", 7)
                            && xmpnode[xmpNsString].InnerText == Pdf3DRendermode.b("", 7))
                        {
                            this.pdfa1bV2 = PdfConformanceLevel.Pdf_A1B;
                            is_pdf1A1B = true;
                            break;
                        }
                    }
                    if (is_pdf1A1B) break;
                }
                if (!is_pdf1A1B)
                    this.pdfa1bV2 = PdfConformanceLevel.None;
            }
            return this.pdfa1bV2;
        }
        set
        {
            // Setting None makes the next read recompute the level from the file.
            this.pdfa1bV2 = value;
        }
    }

    /// <summary>
    /// Opens the file through createStreamV2, then the Stream constructor copies it into memory.
    /// readOnly and fileNameV2 are assigned only after the chained constructor returns, so they
    /// still hold their defaults while InitializeV2 runs.
    /// </summary>
    public PdfFileDocument(string fileName):this(createStreamV2(fileName))
    {
        readOnly = true;
        fileNameV2 = fileName;
    }

    /// <summary>
    /// This overload passes the FileStream itself to the (Stream, password) constructor, which does
    /// not copy it. streamV2 is therefore the file stream, and Dispose closes it because readOnly
    /// is set.
    /// </summary>
    public PdfFileDocument(string fileName, string password):this(createStreamV2(fileName), password)
    {
        readOnly = true;
        Password = password;
        fileNameV2 = fileName;
    }

    /// <summary>
    /// Wraps the bytes in a MemoryStream, which the Stream constructor then copies again with
    /// trailing zero bytes removed.
    /// </summary>
    public PdfFileDocument(byte[] data): this(createStreamV2(data))
    {
        readOnly = true;
    }
    /// <summary>
    /// The MemoryStream over data is used directly, without trimming, and the password is used to
    /// authenticate.
    /// </summary>
    public PdfFileDocument(byte[] data, string password):this(createStreamV2(data), password)
    {
        Password = password;
        readOnly = true;
    }

    public PdfFileDocument(Stream stream)
    {
        // Allocated before the argument check, so ms exists on every constructed instance.
        this.ms = new MemoryStream();
        if(stream == null)
        {
            throw new System.ArgumentNullException("stream");
        }
		// Replaces the caller's stream with a trimmed in-memory copy and disposes the original.
		// The caller's stream can't be used after this constructor runs.
		Stream trimmedStream = checkIsStreamByte(stream);
        InitializeV2(trimmedStream);
    }

    public PdfFileDocument(Stream stream, string password)
    {
        this.ms = new MemoryStream();
        // Rejects a null stream or a null password. The stream is used as given, not copied, and
        // must already be readable and seekable.
        if( (stream == null) || (password == null) )
        {
            throw new System.ArgumentNullException("stream");
        }
        // Must be assigned before InitializeV2, because hasEncryption authenticates with jobV2
        // during initialization.
        jobV2 = password;
		InitializeV2(stream);
    }

    ~PdfFileDocument()
    {
        // Passes false so page renderers are not touched from the finalizer thread. A stream that
        // this class opened is still closed.
        Dispose(false);
    }

    /// <summary>
    /// Rejects a null or nonexistent path before any file is opened.
    /// </summary>
    private static Stream createStreamV2(string fileName)
    {
        if (null == fileName)
            throw new System.ArgumentNullException("file");
        if (!File.Exists(fileName))
            throw new
                System.ArgumentException(Pdf3DRendermode.b("", 15),
                Pdf3DRendermode.b("", 15));

        FileInfo iSW = new System.IO.FileInfo(fileName);
        // A file with the read-only attribute is opened read-only at once. Otherwise read-write
        // access is tried with FileShare.Read, so other processes can still read the file.
        bool iSR = (iSW.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
        if (iSR)
        {
            return iSW.OpenRead();
        }
        try
        {
            return iSW.Open(System.IO.FileMode.Open,
                System.IO.FileAccess.ReadWrite,
                System.IO.FileShare.Read);
        }
        catch (System.IO.IOException) // File used by another process or read-only
        {
            return iSW.OpenRead();
        }
    }

    private static Stream createStreamV2(byte[] data)
    {
        // Throws on null; otherwise the array is wrapped in a MemoryStream without copying it
        // first.
        if (null == data)
        {
            throw new System.ArgumentNullException("file");
        }
        return new MemoryStream(data);
    }

    public void SaveToFile()
    {
        // The document is first saved into the scratch stream ms. Only after that does the method
        // check that the source stream is writable; a file opened read-only by createStreamV2
        // fails here with PdfException.
        this.Save((Stream)this.ms);
        if (!this.streamV2.CanWrite)
        {
            throw new PdfException(Pdf3DRendermode.b("", 3));
        }

        using (DocumentWriter writer = new DocumentWriter(this.streamV2))
        {
            // An incremental update appends the new objects after the existing bytes. Otherwise
            // the whole document is saved over streamV2, starting at position 0.
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0L;
                this.Save(this.streamV2);
            }

            // For documents opened from a path, the complete contents of streamV2 are read from
            // offset 0 and written to the file. The int cast limits this copy to streams no longer
            // than int.MaxValue bytes.
            if (!string.IsNullOrEmpty(this.fileNameV2))
            {
                using (FileStream file = new FileStream(this.fileNameV2, System.IO.FileMode.Open, System.IO.FileAccess.Write))
                {
                    int len = (int)this.streamV2.Length;
                    this.streamV2.Position = 0;
                    byte[] dataBytes = new byte[len];
                    this.streamV2.Read(dataBytes, 0, len);
                    file.Write(dataBytes, 0, len);
                    file.Flush();
                }
            }
        }
    }

    public void CreateDefaultForm()
    {
        // Checks only the cached field. An AcroForm in the file that Form has not loaded yet is
        // not looked at, so callers read Form first, as AddFields and GetForm do.
        if (this.formV2 == null)
        {
            this.formV2 = new PdfFormWidget(this.CrossTable);
            // Points the catalog's AcroForm entry at the new form through an indirect reference
            // and registers the form on the catalog.
            Catalog.SetProperty("AcroForm", new IndirectReference((StoredObject)this.formV2));
            Catalog.SetForm(this.formV2);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        // Null and empty names are both rejected before the form is loaded.
        if (signatureName == null)
            throw new ArgumentException(Pdf3DRendermode.b("", 8));
        if (signatureName == "")
            throw new ArgumentException(Pdf3DRendermode.b("", 8));

        // Reading Form loads the AcroForm on first use. A form with no fields is rejected with
        // ApplicationException.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException(Pdf3DRendermode.b("", 8));
        }

        // Uses the first signature field whose name entry equals signatureName.
        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
            throw new ApplicationException(string.Format(Pdf3DRendermode.b("", 8), signatureName));

        ObjectDictionary fieldDictionary = field.Dictionary;
        try
        {
            // The signature dictionary may be stored directly in the field or behind an indirect
            // reference; both forms are accepted.
            ObjectDictionary signature;
            if (fieldDictionary.GetValue(Pdf3DRendermode.b("", 8)) is IndirectReference)
                signature = (fieldDictionary.GetValue(Pdf3DRendermode.b("", 8)) as IndirectReference).Target as ObjectDictionary;
            else
                signature = fieldDictionary.GetValue(Pdf3DRendermode.b("", 8)) as ObjectDictionary;

            ObjectArray byteRange = signature.GetValue(Pdf3DRendermode.b("", 8)) as ObjectArray;
            if (byteRange == null)
                byteRange = signature.GetValue(Pdf3DRendermode.b("", 8)) as ObjectArray;
            // Collects the bytes covered by the signature's byte-range array from the source
            // stream, concatenated in order.
            byte[] signedBytes = ReadByteRange(byteRange);

            PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
            ObjectDictionary nextDictionary = nextField.Dictionary;
            // When the field after the named one carries a different name, the bytes from that
            // field's range are verified with this signature's verifier instead of its own range.
            if (nextDictionary != null
                && nextDictionary.GetValue(Pdf3DRendermode.b("", 8)) != null
                && (nextDictionary.GetValue(Pdf3DRendermode.b("", 8)) as PdfStringValue).Value != signatureName)
            {
                ObjectArray nextRange = nextDictionary.GetValue(Pdf3DRendermode.b("", 8)) as ObjectArray;
                if (nextRange == null)
                    nextRange = nextDictionary.GetValue(Pdf3DRendermode.b("", 8)) as ObjectArray;
                byte[] nextBytes = ReadByteRange(nextRange);
                return SignatureVerifier.Create(signature).Verify(nextBytes);
            }
            return SignatureVerifier.Create(signature).Verify(signedBytes);
        }
        catch
        {
            // Any failure inside the try block, including a missing dictionary or a failed cast,
            // is reported as ArgumentException naming the signature.
            throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 8), signatureName));
        }
    }

    /// <summary>
    /// Linear scan in field order. Non-signature fields and fields without the name entry are
    /// skipped, and null is returned when nothing matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            ObjectDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetValue(Pdf3DRendermode.b("", 0)) == null)
                continue;
            if ((dictionary.GetValue(Pdf3DRendermode.b("", 0)) as PdfStringValue).Value == signatureName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Returns the field after the match, cast to a signature field, so a non-signature neighbour
    /// yields null. A match in the last position returns the match itself. Without a match, the
    /// result is the last field's cast. Example: with signature fields A, B and C, name A gives B,
    /// name C gives C, and an unknown name gives C.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            ObjectDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetValue(Pdf3DRendermode.b("", 14)) == null)
                continue;
            if ((dictionary.GetValue(Pdf3DRendermode.b("", 14)) as PdfStringValue).Value == signatureName)
            {
                if (i != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                return field;
            }
        }
        return field;
    }

    /// <summary>
    /// Same lookup as FindSignatureField, done inline. It returns the verifier's signature data for
    /// the first matching field, or null when no field matches.
    /// </summary>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        if (signatureName == null)
            throw new ArgumentException(Pdf3DRendermode.b("", 4));
        if (signatureName == "")
            throw new ArgumentException(Pdf3DRendermode.b("", 4));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException(Pdf3DRendermode.b("", 4));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            ObjectDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetValue(Pdf3DRendermode.b("", 4)) == null)
                continue;
            if ((dictionary.GetValue(Pdf3DRendermode.b("", 4)) as PdfStringValue).Value != signatureName)
                continue;
            // Extraction errors are wrapped in ArgumentException naming the signature, so the
            // original exception type is not passed on.
            try
            {
                ObjectDictionary signature;
                if (dictionary.GetValue(Pdf3DRendermode.b("", 4)) is IndirectReference)
                    signature = (dictionary.GetValue(Pdf3DRendermode.b("", 4)) as IndirectReference).Target as ObjectDictionary;
                else
                    signature = dictionary.GetValue(Pdf3DRendermode.b("", 4)) as ObjectDictionary;
                return SignatureVerifier.Create(signature).GetSignatureData();
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 4), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Same field lookup as GetSignatureBytes. It returns the raw bytes of a string entry from the
    /// signature dictionary instead of asking the verifier.
    /// </summary>
    internal byte[] GetSignatureContent(string signatureName)
    {
        if (signatureName == null)
            throw new ArgumentException(Pdf3DRendermode.b("", 11));
        if (signatureName == "")
            throw new ArgumentException(Pdf3DRendermode.b("", 11));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException(Pdf3DRendermode.b("", 11));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            ObjectDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetValue(Pdf3DRendermode.b("", 11)) == null)
                continue;
            if ((dictionary.GetValue(Pdf3DRendermode.b("", 11)) as PdfStringValue).Value != signatureName)
                continue;
            try
            {
                ObjectDictionary signature;
                if (dictionary.GetValue(Pdf3DRendermode.b("", 11)) is IndirectReference)
                    signature = (dictionary.GetValue(Pdf3DRendermode.b("", 11)) as IndirectReference).Target as ObjectDictionary;
                else
                    signature = dictionary.GetValue(Pdf3DRendermode.b("", 11)) as ObjectDictionary;
                // GetBytes returns the string's bytes as stored.
                return (signature.GetValue(Pdf3DRendermode.b("", 11)) as PdfStringValue).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 11), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// byteRange holds start/count pairs, and an odd trailing item is ignored because of the Count
    /// / 2 bound. The first pass validates every pair; the second pass copies the bytes.
    /// </summary>
    private byte[] ReadByteRange(ObjectArray byteRange)
    {
        long streamLength = this.streamV2.Length;
        long total = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as NumberValue).IntValue;
            int count = (byteRange.GetItem(2 * i + 1) as NumberValue).IntValue;
            // Bounds are checked in long arithmetic, so start + count can't overflow int. Example:
            // in a 1000-byte stream, the pairs (0,100) and (300,700) pass, since 300 + 700 = 1000,
            // and the total becomes 800.
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
            total += count;
            if (total > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }
        int length = (int)total;
        byte[] data = new byte[length];
        length = 0;
        // Ranges are placed back to back in the buffer. For the example above, 100 bytes go to
        // offset 0 and 700 bytes to offset 100.
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            ReadRange(data, (byteRange.GetItem(2 * i) as NumberValue).IntValue, length, (byteRange.GetItem(2 * i + 1) as NumberValue).IntValue);
            length += (byteRange.GetItem(2 * i + 1) as NumberValue).IntValue;
        }
        return data;
    }

    private int ReadRange(byte[] buffer, int position, int offset, int count)
    {
        // The stream position is restored after reading, so this read does not disturb other code
        // reading streamV2. A single Read call is made.
        long oldPosition = this.streamV2.Position;
        this.streamV2.Seek((long)position, SeekOrigin.Begin);
        int read = this.streamV2.Read(buffer, offset, count);
        this.streamV2.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection with an empty one and installs it in the catalog's names
        // dictionary. EnsureObject runs first so the catalog object exists.
        this.attachmentsV2 = new PdfAttachmentCollection();
        this.Catalog.EnsureObject();
        this.Catalog.NamesDictionary.AttachmentCollection = attachmentsV2;
        return this.attachmentsV2;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Overwrites the catalog's outline entry with a reference to the new empty collection,
        // replacing any existing outline tree.
        this.bookmarksV2 = new PdfBookmarkCollection();
        Catalog.SetProperty("Outlines", new IndirectReference((StoredObject)bookmarksV2));
        return bookmarksV2;
    }


    public override void Save(Stream stream)
    {
        CrossReferenceTable originalTable = null;
        using (DocumentWriter writer = new DocumentWriter(stream))
        {
            // Prepare runs before the save mode is chosen, on both paths.
            Prepare();

            // Incremental saving requires all of the following: the security setting is unchanged
            // since load, the encryptor has not changed for a secured file,
            // FileStructure.IncrementalUpdate is true, and the header version matches
            // FileStructure.Version. Passing false leaves FileStructure untouched during this
            // check.
            if (Security.Enabled == this.securedV2
                && (!this.securedV2 || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && this.GetFileVersion(false) == FileStructure.Version)
            {
                // The original bytes are copied first, so the new objects and cross-reference
                // section follow the unchanged file.
                CopyOriginalDocument(writer);
                WriteDocument(writer);
            }
            else
            {
                originalTable = CrossTable;
                // A full rewrite uses a temporary table sized from the old object count, with the
                // same encryption dictionary. Its Document is set so objects written through it
                // resolve against this document.
                base.SetCrossTable(new CrossReferenceTable(originalTable.ObjectCount, originalTable.EncryptDictionary));
                CrossTable.Document = this;
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // The original table is restored even when writing throws, so the document
                    // keeps reading its objects through the parsed file.
                    base.SetCrossTable(originalTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // An empty list leaves the form untouched. Otherwise the existing form is loaded, or a
        // default one is created, before each field is added with the page.
        if (fields.Count > 0)
        {
            if (this.Form == null)
            {
                CreateDefaultForm();
            }

            for (int i = 0; i < fields.Count; i++)
            {
				Form.Fields.Add(fields[i], page);
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ObjectArray> arrays)
	{
		// Page cloning is done entirely by the page collection.
		return Pages.ClonePage(document, page, arrays);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Normally ReadDocumentInformation has already filled this during load. When the
            // trailer has no Info dictionary, the base class's information object is used and
            // cached.
            if (this.documentInformation == null)
            {
                ObjectDictionary trailer = this.CrossTable.Trailer;
                ObjectDictionary dict = CrossReferenceTable.Dereference(trailer.GetValue("Info")) as ObjectDictionary;
                if (dict == null)
                {
                    this.documentInformation = base.DocumentInformation;
                }
                else
                {
                    this.documentInformation = new PdfDocumentInformation(dict, this.Catalog);
                }
            }
            return this.documentInformation;
        }
    }
    internal override PdfForm GetForm()
    {
        // Reading Form first loads any existing AcroForm, so CreateDefaultForm only runs when the
        // file has none. The second Form read then returns the cached formV2.
        PdfFormWidget formWidget = this.Form as PdfFormWidget;

        if (null == formWidget)
        {
            CreateDefaultForm();
        }

        return Form;
    }

    public override void Dispose()
    {
        // Both the public and the explicit interface Dispose end up here. The finalizer is
        // suppressed because cleanup has already run.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        // The flag is set before any cleanup, so repeated calls, including the one made from
        // Close, do nothing.
        if (disposed)
        {
            return;
        }
        disposed = true;
        // Page renderers are disposed only on explicit disposal, never from the finalizer.
        if (disposing)
        {
            for (int i = 0; i < this.Pages.Count; i++)
            {
                PdfPageBase ret = this.Pages[i];
                PageRenderer renderer = ret.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        // Only streams this class opened itself are closed. A stream passed with a password is
        // left to its owner.
        if (readOnly)
        {
            if (this.streamV2 != null)
            {
                this.streamV2.Close();
                this.streamV2.Dispose();
            }
        }
        streamV2 = null;
        formV2 = null;
        MPages = null;
        bookmarksV2 = null;
    }

    public override void Close(bool disposing)
    {
        // Clears sections before base.Close runs, then disposes. Because Dispose is idempotent,
        // calling Close again is harmless.
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    public override object Clone()
    {
        // Shallow copy: the clone shares the stream, cross-reference table, catalog and cached
        // form, so disposing either copy closes a shared stream when readOnly is set.
        return MemberwiseClone();
    }

    /// <summary>
    /// Called only when the page numbering has changed, so pageNumbers is non-null here. It creates
    /// the catalog dictionary if needed and replaces its number array with a new one built from the
    /// root page node's kids.
    /// </summary>
    internal void RebuildPageTree()
    {
        ObjectDictionary labels = Catalog.GetValue(Pdf3DRendermode.b("", 6)) as ObjectDictionary;
        if (labels == null)
        {
            labels = new ObjectDictionary();
            Catalog.SetValue(Pdf3DRendermode.b("", 6), labels);
        }

        ObjectArray numbers = new ObjectArray();
        labels.SetValue(Pdf3DRendermode.b("", 6), numbers);
        IPdfValue pagesValue = Catalog.GetValue(Pdf3DRendermode.b("", 6));
        ObjectDictionary pages = CrossTable.GetObject(pagesValue) as ObjectDictionary;
        ObjectArray kids = pages.GetValue(Pdf3DRendermode.b("", 6)) as ObjectArray;
        int pageIndex = 0;
        // Each kid contributes a start index and then its number element. The index advances by
        // the count of that kid's own array. Example: kids holding 3 and 5 entries give [0, n0, 3,
        // n1].
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = this.pageNumbers[i];
            // A missing entry for a kid falls back to a default PdfPageNumber.
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            numbers.Add(new NumberValue(pageIndex));
            IndirectReference kidReference = kids.GetItem(i) as IndirectReference;
            ObjectDictionary kid = CrossTable.GetObject(kidReference) as ObjectDictionary;
            ObjectArray kidPages = kid.GetValue(Pdf3DRendermode.b("", 6)) as ObjectArray;
            pageIndex += kidPages.Count;
            numbers.Add(((StoredObject)number).Element);
        }
    }

    internal override bool IsEncrypted
    {
        // Reflects only what hasEncryption found at load. It is not updated when Security settings
        // change later.
        get { return this.securedV2; }
    }

    private void InitializeV2(Stream stream)
    {
        // Both reading and seeking are required because the parser, the version reader and the
        // signature helpers all reposition this stream.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(Pdf3DRendermode.b("", 1), Pdf3DRendermode.b("", 1));
        }
        this.streamV2 = stream;

        base.SetTrailerInfo(new TrailerInfo());
        m_sections = new PdfSectionCollection(this);
        // The cross-reference table parses the stream and gets a back-reference to this document
        // before it is installed on the base class.
        CrossReferenceTable table = new CrossReferenceTable(stream);
        table.Document = this;
        base.SetCrossTable(table);
        // Encryption is checked before the catalog is created, so the encryptor is already set on
        // the cross-reference table when the catalog and document information are read. A failed
        // password closes the document and throws from here.
        this.securedV2 = hasEncryption();
        base.SetCatalog(CreateCatalog());
        // Must follow SetCatalog, because it reads Catalog.XmpMetadata and passes the catalog to
        // PdfDocumentInformation.
        ReadDocumentInformation();
        // Reads the header version into FileStructure.Version and may turn off incremental
        // updates.
        ReadFileVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // Copies the boolean value into FileStructure.TaggedPdf only when the catalog dictionary
        // exists and contains the entry; otherwise the current setting is kept.
        ObjectDictionary markInfo = CrossTable.CatalogDictionary.GetValue(Pdf3DRendermode.b("", 4)) as ObjectDictionary;
        if (markInfo != null && markInfo.ContainsKey(Pdf3DRendermode.b("", 4)))
        {
            MarkInformation marked = markInfo.GetValue(Pdf3DRendermode.b("", 4)) as MarkInformation;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadFileVersion()
    {
        FileStructure.Version = GetFileVersion(true);
    }

    /// <summary>
    /// Reads the header from offset 0. If the first token lacks the expected prefix, there is no
    /// second token, or the version string is not recognized, the result is Version1_5.
    /// </summary>
    private PdfVersion GetFileVersion(bool updateStructure)
    {
        PdfVersion version = PdfVersion.Version1_5;
        HeaderReader reader = new HeaderReader(this.streamV2);
        reader.Position = 0L;
        string versionString = reader.ReadToken();
        if (!versionString.StartsWith(Pdf3DRendermode.b("", 15)))
            return version;
        versionString = reader.ReadToken();
        if (versionString == null)
            return version;

        if (versionString == Pdf3DRendermode.b("", 15))
            version = PdfVersion.Version1_0;
        else if (versionString == Pdf3DRendermode.b("", 15))
            version = PdfVersion.Version1_1;
        else if (versionString == Pdf3DRendermode.b("", 15))
        {
            version = PdfVersion.Version1_2;
            // Only a Version1_2 header, and only when updateStructure is true, turns off
            // incremental updates. Later saves of such a file therefore take the full-rewrite path
            // in Save.
            if (updateStructure)
                FileStructure.IncrementalUpdate = false;
        }
        else if (versionString == Pdf3DRendermode.b("", 15))
            version = PdfVersion.Version1_3;
        else if (versionString == Pdf3DRendermode.b("", 15))
            version = PdfVersion.Version1_4;
        else if (versionString == Pdf3DRendermode.b("", 15))
            version = PdfVersion.Version1_5;
        else if (versionString == Pdf3DRendermode.b("", 15))
            version = PdfVersion.Version1_6;
        else if (versionString == Pdf3DRendermode.b("", 15))
            version = PdfVersion.Version1_7;
        return version;
    }

    private DocumentCatalog CreateCatalog()
    {
        // Registering the catalog dictionary maps it to its wrapper, so later lookups of that
        // dictionary resolve to this DocumentCatalog.
        DocumentCatalog catalog = new DocumentCatalog(this, this.CrossTable.CatalogDictionary);
        PdfObjects.Register(this.CrossTable.CatalogDictionary, catalog);
        CheckModification(catalog);
        return catalog;
    }

    /// <summary>
    /// Runs two checks on catalog entries. Each check accepts either an indirect reference or a
    /// direct dictionary and sets IsModified when the resolved dictionary contains one of the
    /// tested keys. A reference whose target is not a dictionary is ignored.
    /// </summary>
    private void CheckModification(ObjectDictionary catalog)
    {
        if (catalog.ContainsKey(Pdf3DRendermode.b("", 15)))
        {
            if (catalog.GetValue(Pdf3DRendermode.b("", 15)) is IndirectReference)
            {
                IndirectReference reference = catalog.GetValue(Pdf3DRendermode.b("", 15)) as IndirectReference;
                ObjectDictionary dictionary = reference.Target as ObjectDictionary;
                if (dictionary != null && dictionary.ContainsKey(Pdf3DRendermode.b("", 15)))
                    IsModified = true;
                else if (dictionary != null && dictionary.ContainsKey(Pdf3DRendermode.b("", 15)))
                    IsModified = true;
            }
            else if (catalog.GetValue(Pdf3DRendermode.b("", 15)) is ObjectDictionary)
            {
                ObjectDictionary dictionary = catalog.GetValue(Pdf3DRendermode.b("", 15)) as ObjectDictionary;
                if (dictionary.ContainsKey(Pdf3DRendermode.b("", 15)))
                    IsModified = true;
                else if (dictionary.ContainsKey(Pdf3DRendermode.b("", 15)))
                    IsModified = true;
            }
        }

        // The second check is skipped once the first has set the flag, or when its catalog entry
        // is absent.
        if (IsModified || !catalog.ContainsKey(Pdf3DRendermode.b("", 15)))
            return;

        if (catalog.GetValue(Pdf3DRendermode.b("", 15)) is IndirectReference)
        {
            IndirectReference reference = catalog.GetValue(Pdf3DRendermode.b("", 15)) as IndirectReference;
            ObjectDictionary dictionary = reference.Target as ObjectDictionary;
            if (dictionary != null && dictionary.ContainsKey(Pdf3DRendermode.b("", 15)))
                IsModified = true;
            else if (dictionary != null && dictionary.ContainsKey(Pdf3DRendermode.b("", 15)))
                IsModified = true;
        }
        else if (catalog.GetValue(Pdf3DRendermode.b("", 15)) is ObjectDictionary)
        {
            ObjectDictionary dictionary = catalog.GetValue(Pdf3DRendermode.b("", 15)) as ObjectDictionary;
            if (dictionary.ContainsKey(Pdf3DRendermode.b("", 15)))
                IsModified = true;
            else if (dictionary.ContainsKey(Pdf3DRendermode.b("", 15)))
                IsModified = true;
        }
    }

    private void ReadDocumentInformation()
    {
        ObjectDictionary info = null;
        // A direct Info value is wrapped in an IndirectReference before dereferencing, so both
        // stored forms produce a dictionary.
        IPdfValue infoValue = this.CrossTable.Trailer.GetValue(Pdf3DRendermode.b("", 7));
        if (infoValue != null)
        {
            if (infoValue is IndirectReference)
                info = CrossReferenceTable.Dereference(infoValue) as ObjectDictionary;
            else
                info = CrossReferenceTable.Dereference(new IndirectReference(infoValue)) as ObjectDictionary;
        }

        // Runs only for encrypted documents that have XMP metadata. In that case Info entries are
        // overwritten with the XMP values.
        if (info != null && this.securedV2 && Catalog.XmpMetadata != null)
        {
            XmpMetadata metadata = Catalog.XmpMetadata;

            // Each entry is replaced only when Info already has the key, the XMP value is
            // non-empty, and it differs. Example: Info holds "A" and XMP holds "B", so Info
            // becomes "B"; an empty XMP value leaves "A" in place.
            if (info.ContainsKey(Pdf3DRendermode.b("", 7))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetValue(Pdf3DRendermode.b("", 7)) as PdfStringValue).Value)
            {
                info.SetValue(Pdf3DRendermode.b("", 7), new PdfStringValue(metadata.PDFSchema.GetProducer()));
            }

            if (info.ContainsKey(Pdf3DRendermode.b("", 7))
                && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetValue(Pdf3DRendermode.b("", 7)) as PdfStringValue).Value)
            {
                info.SetValue(Pdf3DRendermode.b("", 7), new PdfStringValue(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
            }

            if (info.ContainsKey(Pdf3DRendermode.b("", 7))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetValue() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetValue() != (info.GetValue(Pdf3DRendermode.b("", 7)) as PdfStringValue).Value)
            {
                info.SetValue(Pdf3DRendermode.b("", 7), new PdfStringValue(metadata.DublinCoreSchema.GetCreator().GetValue()));
            }

            if (info.ContainsKey(Pdf3DRendermode.b("", 7))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetValue(Pdf3DRendermode.b("", 7)) as PdfStringValue).Value)
            {
                info.SetValue(Pdf3DRendermode.b("", 7), new PdfStringValue(metadata.BasicSchema.GetCreatorTool()));
            }

            // Date values are compared through DateTime.ToString() but written back with a
            // specific format string, so the two forms of the date can differ in text.
            if (info.ContainsKey(Pdf3DRendermode.b("", 7))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(Pdf3DRendermode.b("", 7)) as PdfStringValue).Value)
            {
                DateTime created = metadata.BasicSchema.GetCreateDate();
                info.SetValue(Pdf3DRendermode.b("", 7), new PdfStringValue(created.ToString(Pdf3DRendermode.b("", 7))));
            }

            if (info.ContainsKey(Pdf3DRendermode.b("", 7))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(Pdf3DRendermode.b("", 7)) as PdfStringValue).Value)
            {
                DateTime modifiedDate = metadata.BasicSchema.GetModifyDate();
                info.SetValue(Pdf3DRendermode.b("", 7), new PdfStringValue(modifiedDate.ToString(Pdf3DRendermode.b("", 7))));
            }
        }

        // When Info is missing, documentInformation stays null and the DocumentInformation
        // property falls back to the base implementation.
        if (info != null)
        {
            this.documentInformation = new PdfDocumentInformation(info, this.Catalog);
            PdfObjects.Register(info, ((StoredObject)this.documentInformation).Element);
        }
    }

    private bool hasEncryption()
    {
        bool encrypted = false;
        ObjectDictionary trailer = this.CrossTable.Trailer;
        ObjectDictionary encrypt = this.CrossTable.EncryptDictionary;
        // Without an encryption dictionary, the method returns false and leaves security and the
        // cross-reference table unchanged.
        if (encrypt != null)
        {
            if (this.jobV2 == null)
            {
                this.jobV2 = string.Empty;
            }
            // The trailer's ID array is required, and its first element is the document id used
            // for authentication. A missing ID throws PdfDocumentException.
            IPdfValue idValue = trailer.GetValue(Pdf3DRendermode.b("", 14));
            if (idValue == null)
            {
                throw new PdfDocumentException(Pdf3DRendermode.b("", 14));
            }
            ObjectArray ids = idValue as ObjectArray;
            PdfStringValue documentId = ids.GetItem(0) as PdfStringValue;
            encrypted = true;
            EncryptionHandler handler = new EncryptionHandler();
            // The optional metadata flag is passed to the handler before ReadDictionary reads the
            // rest of the dictionary.
            if (encrypt.ContainsKey(Pdf3DRendermode.b("", 14)))
            {
                handler.SetEncryptMetadata((encrypt.GetValue(Pdf3DRendermode.b("", 14)) as MarkInformation).Value);
            }
            handler.ReadDictionary(encrypt);
            // On a wrong password the document is closed before the exception is thrown, so a
            // half-initialized instance does not keep running.
            if (!handler.Authenticate(this.jobV2, documentId))
            {
                Close(true);
                throw new PdfDocumentException(Pdf3DRendermode.b("", 14));
            }
            // After authentication succeeds, the encryption dictionary is marked as not encrypted.
            // The handler is then installed both as document security and on the cross-reference
            // table.
            encrypt.SetEncrypted(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = handler;
            base.SetSecurity(security);
            this.CrossTable.SetEncryptor(handler);
        }
        return encrypted;
    }

    private ObjectDictionary GetAcroFormDictionary()
    {
        DocumentCatalog catalog = Catalog;
        // Returns the AcroForm dictionary, or null. When the catalog has the entry but its field
        // array is empty, the entry is dereferenced once more.
        ObjectDictionary acroForm = CrossReferenceTable.Dereference(catalog.GetValue(Pdf3DRendermode.b("", 0))) as ObjectDictionary;
        ObjectArray fields = new ObjectArray();
        if (acroForm != null && acroForm.ContainsKey(Pdf3DRendermode.b("", 0)))
        {
            fields = acroForm.GetValue(Pdf3DRendermode.b("", 0)) as ObjectArray;
        }
        if (catalog.ContainsKey(Pdf3DRendermode.b("", 0)) && fields.Count == 0)
        {
            acroForm = CrossReferenceTable.Dereference(catalog.GetValue(Pdf3DRendermode.b("", 0))) as ObjectDictionary;
        }
        return acroForm;
    }

    private ObjectDictionary GetNamesDictionary()
    {
        DocumentCatalog catalog = Catalog;
        // Returns null when the catalog lacks the entry or it does not resolve to a dictionary.
        ObjectDictionary names = CrossReferenceTable.Dereference(catalog.GetValue(Pdf3DRendermode.b("", 4))) as ObjectDictionary;
        return names;
    }

    private void WriteDocument(DocumentWriter writer)
    {
        // The writer is bound to this document before anything is written. The page numbering is
        // rebuilt before the table is saved so the rebuilt objects are included in the output.
        writer.SetDocument(this);
        if (this.pageNumbersChanged)
        {
            RebuildPageTree();
        }
        // The cross-reference table writes the objects. An ObjectStreamWriter on the same writer
        // is then installed on the base class.
        this.CrossTable.Save(writer);
        ObjectStreamWriter objectWriter = new ObjectStreamWriter(writer);
        base.SetObjectStreamWriter(objectWriter);
    }

    private void CopyOriginalDocument(DocumentWriter writer)
    {
        // Reads the whole source stream from offset 0 into memory in a single Read call and writes
        // it out unchanged.
        long length = this.streamV2.Length;
        byte[] data = new byte[length];
        this.streamV2.Position = 0L;
        this.streamV2.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole stream into memory and drops trailing zero bytes. Example: 10 bytes ending
    /// in three zeros give a 7-byte copy. The input stream is disposed, and the returned
    /// MemoryStream is left positioned at its end.
    /// </summary>
    private Stream checkIsStreamByte(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        stream.Dispose();
        return result;
    }
}
