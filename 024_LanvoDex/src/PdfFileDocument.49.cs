/*
 * Loads an existing PDF from a path, byte array or stream, and exposes its form, bookmarks,
 * attachments, document information and signatures for reading and writing. The path, byte-array
 * and single-argument stream constructors copy the input into an in-memory stream with trailing
 * zero bytes removed. The stream-plus-password constructors load their stream as given. Load then
 * attaches a cross table to the stream, checks encryption and the password, builds the catalog,
 * syncs the information dictionary, and reads the header version and tagged flag. Form, Bookmarks,
 * Attachments and DocumentInformation are built from the catalog or trailer on first access and
 * cached in fields. Save either appends changes after a byte copy of the original data, or
 * rewrites everything through a temporary cross table.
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
    /// Password handed to ReadEncryption during Load. ReadEncryption replaces null with an empty
    /// string before checking it.
    /// </summary>
    protected string password;
    /// <summary>
    /// The seekable stream given to Load. ReadVersion, ReadByteRange, ReadStream, CopyOriginalData
    /// and SaveToFile all read it. Dispose sets it to null.
    /// </summary>
    protected Stream documentStream;
    /// <summary>
    /// Result of ReadEncryption. Save compares it with Security.Enabled to decide whether an
    /// incremental save is still possible.
    /// </summary>
    protected bool isEncrypted;
    protected PdfFormWidget form;
    protected PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, Dispose closes documentStream. The path, byte-array and single-argument stream
    /// constructors set it after Load returns. The stream-plus-password constructor leaves it
    /// false.
    /// </summary>
    protected bool closeStream;
    protected bool isDisposed;
    protected PdfDocumentInformation documentInformation;
    /// <summary>
    /// Created in every constructor. SaveToFile serializes into it first, before writing to
    /// documentStream.
    /// </summary>
    protected MemoryStream saveStream;
    protected PdfColorSpace colorSpace;
    protected PdfAttachmentCollection attachments;
    protected string caption;
    /// <summary>
    /// Returned by the PageNumber getter. The setter does not assign it.
    /// </summary>
    protected PdfPageNumber pageNumber;
    /// <summary>
    /// Labels appended by the PageNumber setter. UpdatePageLabels reads them by page index.
    /// </summary>
    protected PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter. WriteDocument rebuilds page labels only while it is true.
    /// </summary>
    protected bool pageNumbersChanged;
    /// <summary>
    /// Set during Load by CheckChanges when certain catalog dictionaries contain either of two
    /// keys.
    /// </summary>
    protected bool hasChanges;
    protected string fileName;
    /// <summary>
    /// Cached conformance result. None means the ConformanceLevel getter repeats its detection on
    /// every read.
    /// </summary>
    protected PdfConformanceLevel conformance;
    /// <summary>
    /// The Form getter creates an empty form for a document without a form dictionary only when
    /// this is true.
    /// </summary>
    protected bool isLoaded;

    internal bool HasChanges
    {
        get { return this.hasChanges; }
        set { this.hasChanges = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return this.pageNumber; }
        // Setting does not replace the getter's value. It appends the label to pageNumbers,
        // creating the collection on first use, and flags labels for rewriting on the next
        // WriteDocument.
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

    /// <summary>
    /// Both password constructors store the password here as well.
    /// </summary>
    internal string Caption
    {
        get { return this.caption; }
        set { this.caption = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built once. An existing catalog dictionary is wrapped and registered with the
            // catalog. Without one, CreateAttachments makes an empty collection under the
            // catalog's names.
            if (this.attachments == null)
            {
                PdfDictionary a = this.GetAttachmentsDictionary();
                if (a != null)
                {
                    this.attachments = new PdfAttachmentCollection(a, CrossTable);
                    Catalog.SetAttachments(this.attachments);
                }
                else this.CreateAttachments();
            }
            return this.attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        // Only GrayScale and CMYK are kept as they are; every other value reads and stores as RGB.
        // This holds in both directions, so an unset field also reads as RGB.
        get { return ((colorSpace == PdfColorSpace.GrayScale) || (colorSpace == PdfColorSpace.CMYK)) ? colorSpace : PdfColorSpace.RGB; }
        set { this.colorSpace = ((value == PdfColorSpace.GrayScale) || (value == PdfColorSpace.CMYK)) ? value : PdfColorSpace.RGB; }
    }

    public bool IsLoaded
    {
        get { return this.isLoaded; }
        set { this.isLoaded = value; }
    }

    public override PdfForm Form
    {
        get
        {
            // Lazily created and cached; a null result is retried on each access.
            if (this.form == null)
            {
                PdfDictionary acroForm = this.GetAcroFormDictionary();
                if (acroForm != null)
                {
                    this.form = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.SetForm(this.form);
                    // When annotations were not loaded for pages in general, each page of the
                    // owning document that is a PdfPageWidget loads its annotations right after
                    // the form is attached. Other page types are skipped.
                    if (!PdfPageBase.AnnotationsLoaded)
                    {
                        for (int i = 0; i < (this.form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
                        {
                            PdfPageWidget pageWidget = (this.form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget;
                            if (pageWidget != null)
                                pageWidget.LoadAnnotations();
                        }
                    }
                }
                else if (this.IsLoaded)
                {
                    this.form = new PdfFormWidget(CrossTable);
                    Catalog.SetItem("", (IPdfPrimitive)(new PdfReference((IPdfWrapper)this.form)));
                    Catalog.SetForm(this.form);
                }
            }
            return this.form;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            PdfArray a;
            PdfDictionary b;
            PdfName c;
            PdfString d;

            // A cached non-None level is returned without rechecking the catalog or the XMP
            // metadata.
            if (conformance != PdfConformanceLevel.None)
            {
                return conformance;
            }

            // Walks a catalog array of dictionaries, skipping entries that are not dictionaries,
            // and reads each one's S name.
            a = Catalog.GetValue("") as PdfArray;
            if (a != null)
            {
                for (int i = 0; i < a.GetCount(); i++)
                {
                    b = a.GetItem(i) as PdfDictionary;
                    if (b == null)
                        continue;
                    c = b.GetValue("S") as PdfName;
                    // An S name of GTS_PDFA1 sets Pdf_A1B and ends the array scan.
                    if (c.GetValue() == "GTS_PDFA1")
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (c.GetValue() == "" && DocumentInformation.Dictionary.ContainsKey(""))
                    {
                        d = DocumentInformation.Dictionary.GetValue("") as PdfString;
                        if (d.GetValue() == "PDF/A-1b")
                        {
                            conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When the array existed, any result other than Pdf_A1B, including None, is returned
            // without looking at XMP. A Pdf_A1B result goes on to the XMP scan, which either
            // confirms it or resets it to None.
            if (a != null && conformance != PdfConformanceLevel.Pdf_A1B)
            {
                return conformance;
            }

            // Scans the grandchildren of the XMP root element. The first node that matches by its
            // attribute pair, or by its child element texts, sets Pdf_A1B and stops both loops.
            bool b1b_Found = false;
            string prefix = "";
            string rdf = "";
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            foreach (XmlNode xmlNode in xmpmeta.ChildNodes)
            {
                foreach (XmlNode xmlChildNode in xmlNode.ChildNodes)
                {
                    XmlAttribute attrPrefix = xmlChildNode.Attributes[prefix];
                    XmlAttribute attrRdf = xmlChildNode.Attributes[rdf];
                    if (attrPrefix != null && attrRdf != null && attrPrefix.Value == "" && attrRdf.Value == "")
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        b1b_Found = true;
                        break;
                    }
                    if (xmlChildNode.InnerXml.Contains("http://www.aiim.org/pdfa/ns/id/")
                        && xmlChildNode[prefix].InnerText == "http://www.aiim.org/pdfa/ns/id/"
                        && xmlChildNode[rdf].InnerText == "http://pdfa-ids.example/pdfa-id/1/b")
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        b1b_Found = true;
                        break;
                    }
                }
                if (b1b_Found)
                    break;
            }
            if (b1b_Found)
            {
                return conformance;
            }

            // Storing None means the next read repeats the whole detection.
            conformance = PdfConformanceLevel.None;
            return conformance;
        }
        set { this.conformance = value; }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // With the catalog entry present, the collection wraps the dereferenced dictionary and
            // is initialized only once. Without it, CreateBookmarks builds an empty collection and
            // references it from the catalog.
            if (Catalog.ContainsKey(""))
            {
                if (bookmarks == null)
                {
                    PdfDictionary catDict = PdfCrossTable.Dereference(Catalog.GetValue("")) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(catDict, CrossTable);
                    bookmarks.Initialize();
                }
            }
            else if (bookmarks == null)
            {
                bookmarks = CreateBookmarks();
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// The file stream goes through the private constructor, which trims it into memory and
    /// disposes the file stream. fileName is kept so SaveToFile can copy the result back to the
    /// path.
    /// </summary>
    public PdfFileDocument(string fileName) : this(OpenFile(fileName), true)
    {
        closeStream = true;
        this.fileName = fileName;
    }

    /// <summary>
    /// With a password, the file stream itself is loaded untrimmed and becomes documentStream.
    /// closeStream is set only after Load returns.
    /// </summary>
    public PdfFileDocument(string fileName, string password) : this(OpenFile(fileName), password)
    {
        closeStream = true;
        Caption = password;
        this.fileName = fileName;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream and then trimmed into a second in-memory copy, which
    /// the document owns.
    /// </summary>
    public PdfFileDocument(byte[] bytes) : this(CreateStream(bytes), true)
    {
        closeStream = true;
    }

    /// <summary>
    /// Same as the byte-only constructor, except that the wrapped array is loaded directly and
    /// Caption records the password.
    /// </summary>
    public PdfFileDocument(byte[] bytes, string password) : this(CreateStream(bytes), password)
    {
        Caption = password;
        closeStream = true;
    }

    /// <summary>
    /// TrimStream runs before the source is disposed, so the document reads only the in-memory
    /// copy. isClosing lets the path and byte-array constructors give up a stream they no longer
    /// need.
    /// </summary>
    private PdfFileDocument(Stream stream, bool isClosing)
    {
        saveStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream docStream = this.TrimStream(stream);
        if (isClosing)
        {
            stream.Dispose();
        }
        Load(docStream);
    }

    /// <summary>
    /// The caller's stream is copied and left open. closeStream then applies only to the in-memory
    /// copy that Load keeps.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        saveStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream docStream = this.TrimStream(stream);
        Load(docStream);
        closeStream = true;
    }

    /// <summary>
    /// Loads the caller's stream directly without trimming. Load requires it to be readable and
    /// seekable. closeStream stays false, so disposal leaves this stream open.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        saveStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        this.password = password;
        Load(stream);
    }

    /// <summary>
    /// The finalizer path skips page render resources but still closes documentStream when it is
    /// owned.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A read-only file opens for reading only. A writable file opens read-write with shared
    /// reading, and falls back to read-only if that open throws IOException. A path that does not
    /// exist throws ArgumentException.
    /// </summary>
    private static Stream OpenFile(string A_0)
    {
        FileInfo a; bool b;

        if (A_0 == null)
        {
            throw new ArgumentNullException("path");
        }
        if (File.Exists(A_0))
        {
            a = new FileInfo(A_0);
            b = (a.Attributes & FileAttributes.ReadOnly) == 0;
            if (!b)
            {
                return a.OpenRead();
            }
            try
            {
                return a.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                return a.OpenRead();
            }
        }
        throw new ArgumentException("file", "file");
    }

    private static Stream CreateStream(byte[] A_0)
    {
        MemoryStream memStr;
        if (A_0 == null)
        {
            throw new ArgumentNullException("bytes");
        }
        // The MemoryStream uses the array as its backing store rather than a copy, and cannot grow
        // beyond it.
        memStr = new MemoryStream(A_0);
        return memStr;
    }

    public void SaveToFile()
    {
        PdfWriter a = null;
        // The document is serialized into saveStream first. The writability check comes after
        // that, so the serialization work is already done when the exception is thrown.
        Save(saveStream);
        if (!documentStream.CanWrite)
        {
            throw new PdfException("protected document is not supported.");
        }
        a = new PdfWriter(documentStream);
        try
        {
            // With incremental update, WriteDocument appends after the current end of
            // documentStream. Otherwise the full document is written again from position 0.
            if (FileStructure.IncrementalUpdate)
            {
                a.SetPosition(a.GetLength());
                WriteDocument(a);
            }
            else
            {
                a.SetPosition(0L);
                Save(documentStream);
            }
            // For documents opened from a path, the whole documentStream is read into one buffer
            // sized from Length cast to int. The buffer is then written from the start of the
            // file.
            if (!string.IsNullOrEmpty(fileName))
            {
                FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Write);
                try
                {
                    int docLength = (int)documentStream.Length;
                    documentStream.Position = 0;
                    byte[] docBytes = new byte[docLength];
                    documentStream.Read(docBytes, 0, docLength);
                    stream.Write(docBytes, 0, docLength);
                    stream.Flush();
                }
                finally
                {
                    if (stream != null)
                        stream.Dispose();
                }
            }
        }
        finally
        {
            if (a != null)
                ((IDisposable)a).Dispose();
        }
    }

    public void CreateForm()
    {
        // Creates the form only once. Later calls keep the existing form and its catalog entry.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetItem("", (IPdfPrimitive)(new PdfReference((IPdfWrapper)this.form)));
            Catalog.SetForm(form);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        PdfFormWidget formWidget;
        PdfSignatureFieldWidget fieldWidget;
        PdfDictionary fieldDic;

        // A null or empty name throws. A form that exists but has no fields throws before any
        // lookup.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("Signature name cannot be null.");

        formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException("No signature in the collection.");

        fieldWidget = FindSignatureField(formWidget, signatureName);
        if (fieldWidget == null)
            throw new ApplicationException(string.Format("No signature {0} in the collection.", signatureName));

        fieldDic = fieldWidget.Dictionary;

        try
        {
            PdfDictionary downCat;
            // The field's value entry may be a reference or an inline dictionary. Either way it is
            // resolved to the signature dictionary, and a missing one returns false.
            if (fieldDic.GetValue("") is PdfReference)
                downCat = (fieldDic.GetValue("") as PdfReference).GetObject() as PdfDictionary;
            else
                downCat = fieldDic.GetValue("") as PdfDictionary;

            if (downCat == null)
                return false;

            PdfArray annots = downCat.GetValue("") as PdfArray;
            // The byte-range array of the named signature is read into one buffer.
            byte[] oldDigestValue = this.ReadByteRange(annots);
            PdfSignatureFieldWidget signatureField = this.FindNextSignatureField(formWidget, signatureName);
            PdfDictionary signatureFieldDic = signatureField != null ? signatureField.Dictionary : null;
            // If a following signature field exists under a different name, its byte range is
            // verified against the named signature's dictionary. For example, with fields SigA
            // then SigB, verifying SigA hashes SigB's byte range. A last or lone signature
            // verifies its own range.
            if (signatureFieldDic != null && signatureFieldDic.GetValue("") != null
                && (signatureFieldDic.GetValue("") as PdfString).GetValue() != signatureName)
            {
                PdfArray nextAnnots = signatureFieldDic.GetValue("") as PdfArray;
                return PdfSignatureUtility.Create(downCat).Verify(this.ReadByteRange(nextAnnots));
            }
            return PdfSignatureUtility.Create(downCat).Verify(oldDigestValue);
        }
        catch (Exception)
        {
            // Every exception inside the try, including invalid byte ranges, is reported as this
            // ArgumentException.
            throw new ArgumentException(string.Format("No signature {0} contains document digest.", signatureName));
        }
    }

    /// <summary>
    /// Skips non-signature fields. A field matches first by its Signature's name, then by a string
    /// in its dictionary. The first match wins, and null is returned when nothing matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget A_0, string A_1)
    {
        PdfSignatureFieldWidget a;
        PdfDictionary b;
        int c;
        for (c = 0; c < A_0.FieldsWidget.Count; c++)
        {
            a = A_0.FieldsWidget[c] as PdfSignatureFieldWidget;
            if (a == null)
                continue;
            b = a.Dictionary;
            if (a.Signature != null && a.Signature.SignatureName == A_1)
                return a;
            if (b != null && b.GetValue("") != null && (b.GetValue("") as PdfString).GetValue() == A_1)
                return a;
        }
        return null;
    }

    /// <summary>
    /// Throws when a form exists but has no fields. Returns true as soon as any kid of a signature
    /// field has a V entry that dereferences to the string Sig. Otherwise the result depends on the
    /// catalog's Annots entry being a dictionary that contains Type.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget formWidget;
        PdfSignatureFieldWidget signatureFieldWidget;
        PdfDictionary field, acroForm;
        PdfArray kids;
        formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException("No signature in the collection.");
            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException("No signature in the collection.");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureFieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureFieldWidget == null)
                continue;
            field = signatureFieldWidget.Dictionary;
            if (!field.ContainsKey("Kids"))
                continue;
            kids = PdfCrossTable.Dereference(field.GetValue("Kids")) as PdfArray;
            foreach (PdfDictionary al in kids)
            {
                if (al.ContainsKey("V"))
                {
                    if ((PdfCrossTable.Dereference(al.GetValue("V")) as PdfString).GetValue() == "Sig")
                        return true;
                }
            }
        }

        acroForm = PdfCrossTable.Dereference(Catalog.GetValue("Annots")) as PdfDictionary;
        if (acroForm == null)
            return false;
        return acroForm.ContainsKey("Type");
    }

    /// <summary>
    /// Uses the same walk as HasSignatures. Each signature field with a kid whose V is Sig is
    /// removed from the field collection. Afterwards the AcroForm key is removed from the
    /// dictionary under the catalog's Annots entry.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget formWidget;
        PdfSignatureFieldWidget signatureFieldWidget;
        PdfDictionary field, acroForm;
        PdfArray kids;
        formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException("No signature in the collection.");
            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException("No signature in the collection.");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureFieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureFieldWidget == null)
                continue;
            field = signatureFieldWidget.Dictionary;
            if (!field.ContainsKey("Kids"))
                continue;
            kids = PdfCrossTable.Dereference(field.GetValue("Kids")) as PdfArray;
            foreach (PdfDictionary al in kids)
            {
                if (al.ContainsKey("V"))
                {
                    if ((PdfCrossTable.Dereference(al.GetValue("V")) as PdfString).GetValue() == "Sig")
                    {
                        formWidget.FieldsWidget.Remove(signatureFieldWidget);
                    }
                }
            }
        }

        acroForm = PdfCrossTable.Dereference(Catalog.GetValue("Annots")) as PdfDictionary;
        if (acroForm.ContainsKey("AcroForm"))
            acroForm.Remove("AcroForm");
    }

    /// <summary>
    /// Returns the field that follows the named one, cast to a signature field. A non-signature
    /// successor therefore yields null, and a named field in last place is returned itself.
    /// Example: with fields Text, SigA, SigB, asking for SigA returns SigB, and asking for SigB
    /// returns SigB.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget A_0, string A_1)
    {
        PdfSignatureFieldWidget a;
        PdfDictionary b;
        int c;
        a = null;
        for (c = 0; c < A_0.FieldsWidget.Count; c++)
        {
            a = A_0.FieldsWidget[c] as PdfSignatureFieldWidget;
            if (a == null)
                continue;
            b = a.Dictionary;
            bool matches = b != null && b.GetValue("") != null && (b.GetValue("") as PdfString).GetValue() == A_1;
            if (!matches)
                matches = a.Signature != null && a.Signature.SignatureName == A_1;
            if (!matches)
                continue;
            if (c == A_0.FieldsWidget.Count - 1)
                return a;
            return A_0.FieldsWidget[c + 1] as PdfSignatureFieldWidget;
        }
        // When no name matches, a holds the cast of the last field scanned. That is null if the
        // last field is not a signature field or the collection is empty.
        return a;
    }

    /// <summary>
    /// The first signature field whose dictionary string or Signature name equals the name is used.
    /// A PdfNull Filter in its value dictionary gives null; otherwise the signed data comes from
    /// PdfSignatureUtility. No match returns null.
    /// </summary>
    internal byte[] GetSignatureData(string A_0)
    {
        if (A_0 == null || A_0 == "")
            throw new ArgumentException("Signature name cannot be null.");

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException("No signature in the collection.");
            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException("No signature in the collection.");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget fieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (fieldWidget == null)
                continue;
            PdfDictionary fieldDic = fieldWidget.Dictionary;
            bool matches = fieldDic != null && fieldDic.GetValue("") != null && (fieldDic.GetValue("") as PdfString).GetValue() == A_0;
            if (!matches)
                matches = fieldWidget.Signature != null && fieldWidget.Signature.SignatureName == A_0;
            if (!matches)
                continue;

            try
            {
                PdfDictionary downCat;
                if (fieldDic.GetValue("V") is PdfReference)
                    downCat = (fieldDic.GetValue("V") as PdfReference).GetObject() as PdfDictionary;
                else
                    downCat = fieldDic.GetValue("V") as PdfDictionary;

                IPdfPrimitive value = downCat.GetValue("Filter");
                if (value is PdfNull)
                    return null;

                return PdfSignatureUtility.Create(downCat).GetSignedData();
            }
            catch
            {
                // Failures while resolving the value dictionary or building the utility are all
                // reported as this ArgumentException.
                throw new ArgumentException(string.Format("No signature {0} in the collection.", A_0));
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetSignatureData, this matches only by the string in the field dictionary and ignores
    /// Signature names. It returns the raw bytes of the value dictionary's Contents string.
    /// </summary>
    internal byte[] GetSignatureValue(string A_0)
    {
        if (A_0 == null || A_0 == "")
            throw new ArgumentException("Signature name cannot be null.");

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException("No signature in the collection.");
            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException("No signature in the collection.");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget fieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (fieldWidget == null)
                continue;
            PdfDictionary fieldDic = fieldWidget.Dictionary;
            if (fieldDic == null || fieldDic.GetValue("") == null)
                continue;
            if ((fieldDic.GetValue("") as PdfString).GetValue() != A_0)
                continue;

            try
            {
                PdfDictionary downCat;
                if (fieldDic.GetValue("V") is PdfReference)
                    downCat = (fieldDic.GetValue("V") as PdfReference).GetObject() as PdfDictionary;
                else
                    downCat = fieldDic.GetValue("V") as PdfDictionary;

                return (downCat.GetValue("Contents") as PdfString).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format("No signature {0} contains byte range.", A_0));
            }
        }
        return null;
    }

    /// <summary>
    /// The array holds start/length pairs; integer division ignores an odd trailing item. The first
    /// pass checks that each pair is non-negative and fits in the stream, and that the total length
    /// does not exceed the stream. Example: [0, 100, 300, 50] over a 400-byte stream gives a
    /// 150-byte buffer.
    /// </summary>
    private byte[] ReadByteRange(PdfArray A_0)
    {
        byte[] lastDocsByteRange;
        int newLength, i, k;

        long streamLength = documentStream.Length;
        long totalLength = 0;
        for (k = 0; k < A_0.GetCount() / 2; k++)
        {
            int start = (A_0.GetItem(2 * k) as PdfNumber).GetIntValue();
            int length = (A_0.GetItem(2 * k + 1) as PdfNumber).GetIntValue();
            if (start < 0 || length < 0 || (long)start + length > streamLength)
            {
                throw new PdfException("Invalid byte range.");
            }
            totalLength += length;
            if (totalLength > streamLength)
            {
                throw new PdfException("Invalid byte range.");
            }
        }
        newLength = (int)totalLength;

        lastDocsByteRange = new byte[newLength];
        newLength = 0;

        // Each segment is read into the buffer at the current offset. The offset then becomes the
        // previous pair's length: for [0, 100, 300, 50], the second segment lands at offset 100.
        for (i = 0; i < A_0.GetCount() / 2; i++)
        {
            this.ReadStream(lastDocsByteRange, (A_0.GetItem(2 * i) as PdfNumber).GetIntValue(), newLength, (A_0.GetItem(2 * i + 1) as PdfNumber).GetIntValue());
            newLength = (A_0.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
        }

        return lastDocsByteRange;
    }

    /// <summary>
    /// Seeks to A_1, reads A_3 bytes into A_0 at A_2, and restores the previous position, so the
    /// stream position is unchanged afterwards. Returns the count Read reported, which can be less
    /// than requested.
    /// </summary>
    private int ReadStream(byte[] A_0, int A_1, int A_2, int A_3)
    {
        long init = documentStream.Position;
        documentStream.Seek(A_1, SeekOrigin.Begin);
        int returnedContent = documentStream.Read(A_0, A_2, A_3);
        documentStream.Seek(init, SeekOrigin.Begin);
        return returnedContent;
    }

    /// <summary>
    /// Replaces any cached collection. Creates the catalog's names dictionary and registers the new
    /// collection as its embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and stores a reference to it in the
    /// catalog.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem("", (IPdfPrimitive)(new PdfReference((IPdfWrapper)this.bookmarks)));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        PdfCrossTable trailer = null;
        PdfWriter sprwr = new PdfWriter(stream);

        try
        {
            BeginSave();

            // The incremental path requires four things: the security state matches the original
            // encryption, an encrypted document's encryptor is unmodified, incremental update is
            // on, and the header version equals FileStructure.Version. ReadVersion(false) re-reads
            // the header without changing the incremental setting.
            if (Security.Enabled == isEncrypted
                && !(isEncrypted && Security.Encryptor.IsModified())
                && FileStructure.IncrementalUpdate
                && this.ReadVersion(false) == FileStructure.Version)
            {
                // The original bytes are copied into the output first, so WriteDocument's output
                // follows them.
                this.CopyOriginalData(sprwr);
                WriteDocument(sprwr);
            }
            else
            {
                // A fresh cross table over the same stream and encryption dictionary is swapped in
                // for the full rewrite. The loaded table is restored in finally, so later reads
                // and saves still use it even if writing throws.
                trailer = CrossTable;
                base.SetCrossTable(new PdfCrossTable(trailer.GetStream(), trailer.GetEncryptionDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(sprwr);
                }
                finally
                {
                    base.SetCrossTable(trailer);
                }
            }
        }
        finally
        {
            if (sprwr != null) ((IDisposable)sprwr).Dispose();
        }
    }

    #region Internal Methods
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        int i, count;

        // The form is created only when there are fields to add. Fields are then added against the
        // given page in list order.
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                CreateForm();
            }
        }

        i = 0;
        count = fields.Count;
        while (i < count)
        {
            var field = fields[i];
            Form.Fields.Add(field, page);
            ++i;
        }
    }
    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> blockedReferences) { return Pages.ClonePage(doc, page, blockedReferences); }
    #endregion
    #region PdfDocumentBase_Members
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            PdfDictionary trailer, info;
            // Cached. Built from the trailer's information dictionary when it dereferences to one;
            // otherwise the base implementation's object is used. SyncDocumentInformation may
            // already have set it during Load.
            if (this.documentInformation == null)
            {
                trailer = CrossTable.GetTrailer();
                info = PdfCrossTable.Dereference(trailer.GetValue("")) as PdfDictionary;
                if (info == null)
                {
                    this.documentInformation = base.DocumentInformation;
                }
                else
                {
                    this.documentInformation = new PdfDocumentInformation(info, Catalog);
                }
            }
            return this.documentInformation;
        }
    }

    /// <summary>
    /// Gets the AcroForm.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget;

        // Form returns a PdfFormWidget or null. A null result leads CreateForm to add an empty
        // form before it is returned.
        formWidget = this.Form as PdfFormWidget;
        if (formWidget == null)
        {
            this.CreateForm();
        }

        return this.Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// isDisposed makes repeat calls do nothing. Only explicit disposal touches each page's render
    /// resources, since the finalizer path should not reach other managed objects. The stream is
    /// closed only when owned, and the cached references are cleared in both paths.
    /// </summary>
    private void Dispose(bool A_0)
    {
        if (isDisposed)
        {
            return;
        }

        isDisposed = true;
        if (A_0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase item = Pages[i];
                var resources = item.RenderPage;
                if (resources != null)
                {
                    resources.Dispose();
                }
            }
        }

        if (closeStream && documentStream != null)
        {
            documentStream.Close();
            documentStream.Dispose();
        }

        documentStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    // Closes and releases any resources used by the document.
    public override void Close(bool closeStreams)
    {
        // Sections are cleared before the base close runs, and this document is then disposed.
        m_sections = null;
        base.Close(closeStreams);
        this.Dispose();
    }

    /// <summary>
    /// Creates a shallow copy of the document.
    /// </summary>
    /// <returns>A shallow copy of the document.</returns>
    public override object Clone()
    {
        // The copy shares the stream and other referenced objects with this instance. Disposing
        // either one closes that shared stream when it is owned.
        return MemberwiseClone();
    }

    /// <summary>
    /// Finds or creates a catalog dictionary and installs a new array in it. For each kid in the
    /// page tree dictionary, it adds the running start index followed by that page's label, using a
    /// default label when none was set. Example: two pages whose looked-up arrays hold 4 items each
    /// give 0, label0, 4, label1.
    /// </summary>
    internal void UpdatePageLabels()
    {
        PdfDictionary catDict = Catalog.GetValue("") as PdfDictionary;
        if (catDict == null)
        {
            catDict = new PdfDictionary();
            Catalog.SetProperty("", (IPdfPrimitive)catDict);
        }
        PdfArray pagesArray = new PdfArray();
        catDict.SetProperty("", (IPdfPrimitive)pagesArray);
        IPdfPrimitive pageRefKidsObj = Catalog.GetValue("");
        PdfDictionary kidsCat = CrossTable.GetObject(pageRefKidsObj) as PdfDictionary;
        PdfArray oldPagesArray = kidsCat.GetValue("") as PdfArray;
        int tmpLen = 0;
        for (int pagesCount = 0; pagesCount < oldPagesArray.GetCount(); pagesCount++)
        {
            PdfPageNumber currentPageNumbers = pageNumbers[pagesCount];
            if (currentPageNumbers == null)
            {
                currentPageNumbers = new PdfPageNumber();
            }
            pagesArray.Add((IPdfPrimitive)new PdfNumber(tmpLen));
            PdfReference pageRef = oldPagesArray.GetItem(pagesCount) as PdfReference;
            PdfDictionary page = CrossTable.GetObject((IPdfPrimitive)pageRef) as PdfDictionary;
            PdfArray midsizeBox = page.GetValue("") as PdfArray;
            // The start index grows by the item count of an array read from each page dictionary.
            tmpLen += midsizeBox.GetCount();
            pagesArray.Add(((IPdfWrapper)currentPageNumbers).GetElement());
        }
    }
    #endregion

    #region Private Methods

    internal override bool IsEncrypted
    {
        get { return this.isEncrypted; }
    }

    private void Load(Stream A_0)
    {
        IPdfPrimitive root;

        // The cross table and later header reads seek in the stream, so a read-only or
        // forward-only stream is rejected here.
        if (!A_0.CanRead || !A_0.CanSeek)
        {
            throw new ArgumentException("The stream must be readable.", "stream");
        }

        documentStream = A_0;

        base.SetTrailer(new PdfTrailer());

        m_sections = new PdfSectionCollection(this);

        // Order matters. ReadEncryption needs the cross table, and installs the encryptor on it
        // before CreateCatalog reads the catalog. SyncDocumentInformation needs both isEncrypted
        // and Catalog. ReadFileVersion may turn off incremental update.
        PdfCrossTable crossTable = new PdfCrossTable(A_0);
        crossTable.SetDocument(this);
        base.SetCrossTable(crossTable);

        isEncrypted = this.ReadEncryption();
        base.SetCatalog(CreateCatalog());
        SyncDocumentInformation();
        ReadFileVersion();
        ReadMarkInfo();

        if (Catalog.ContainsKey(""))
        {
            root = Catalog.GetValue("");
            if (root is PdfBoolean && (root as PdfBoolean).GetValue())
            {
                ProcessCatalogFlag();
            }
        }
    }

    private void ProcessCatalogFlag()
    {
    }

    /// <summary>
    /// Acts only when the catalog holds a dictionary under the looked-up key. Its boolean entry
    /// then sets FileStructure.TaggedPdf; otherwise the setting is left unchanged.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary catDict;

        catDict = CrossTable.GetDocumentCatalog().GetValue("") as PdfDictionary;
        if (catDict == null)
            return;

        if (catDict.ContainsKey(""))
        {
            PdfBoolean flag = catDict.GetValue("") as PdfBoolean;
            FileStructure.TaggedPdf = flag.GetValue();
        }
    }

    private void ReadFileVersion()
    {
        FileStructure.Version = this.ReadVersion(true);
    }

    /// <summary>
    /// Defaults to 1.5. If the first line from the reader starts with %PDF-, the next line is
    /// compared with "1.0" through "1.7", and any other text keeps the default. Passing true lets a
    /// 1.2 file turn off incremental update. Save passes false so that comparing versions changes
    /// nothing.
    /// </summary>
    private PdfVersion ReadVersion(bool A_0)
    {
        PdfVersion bVersion;
        PdfLineReader tokener;
        string header;

        bVersion = PdfVersion.Version1_5;
        tokener = new PdfLineReader(documentStream);
        tokener.SetPosition(0L);
        header = tokener.ReadLine();
        if (header.StartsWith("%PDF-"))
        {
            header = tokener.ReadLine();
            if (header != null)
            {
                switch (header)
                {
                    case "1.0":
                        bVersion = PdfVersion.Version1_0;
                        break;
                    case "1.1":
                        bVersion = PdfVersion.Version1_1;
                        break;
                    case "1.2":
                        bVersion = PdfVersion.Version1_2;
                        if (A_0)
                        {
                            FileStructure.IncrementalUpdate = false;
                        }
                        break;
                    case "1.3":
                        bVersion = PdfVersion.Version1_3;
                        break;
                    case "1.4":
                        bVersion = PdfVersion.Version1_4;
                        break;
                    case "1.5":
                        bVersion = PdfVersion.Version1_5;
                        break;
                    case "1.6":
                        bVersion = PdfVersion.Version1_6;
                        break;
                    case "1.7":
                        bVersion = PdfVersion.Version1_7;
                        break;
                }
            }
        }

        return bVersion;
    }

    private PdfCatalog CreateCatalog()
    {
        PdfCatalog cat;
        PdfDictionary catCat;

        // Wraps the cross table's catalog dictionary and re-registers the reference from the raw
        // dictionary to the wrapper before checking it for changes.
        cat = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.ReregisterReference((IPdfPrimitive)CrossTable.GetDocumentCatalog(), (IPdfPrimitive)cat);
        catCat = cat;

        if (catCat != null)
        {
            this.CheckChanges(catCat);
        }
        return cat;
    }

    /// <summary>
    /// Sets HasChanges when a catalog entry, held either directly or through a reference, is a
    /// dictionary containing either of two keys. A second catalog entry is examined the same way
    /// only if the first did not set the flag.
    /// </summary>
    private void CheckChanges(PdfDictionary A_0)
    {
        PdfDictionary viewerPreferences;

        if (A_0.ContainsKey(""))
        {
            if (A_0.GetValue("") is PdfReference)
            {
                PdfReference pagemode = A_0.GetValue("") as PdfReference;
                viewerPreferences = pagemode.GetObject() as PdfDictionary;
                if (viewerPreferences != null && viewerPreferences.ContainsKey(""))
                {
                    this.HasChanges = true;
                }
                else if (viewerPreferences != null && viewerPreferences.ContainsKey(""))
                {
                    this.HasChanges = true;
                }
            }
            else if (A_0.GetValue("") is PdfDictionary)
            {
                viewerPreferences = A_0.GetValue("") as PdfDictionary;
                if (viewerPreferences.ContainsKey(""))
                {
                    this.HasChanges = true;
                }
                else if (viewerPreferences.ContainsKey(""))
                {
                    this.HasChanges = true;
                }
            }
        }

        if (this.HasChanges)
        {
            return;
        }

        if (A_0.ContainsKey(""))
        {
            if (A_0.GetValue("") is PdfReference)
            {
                PdfReference recordcatalog = A_0.GetValue("") as PdfReference;
                PdfDictionary recCat = recordcatalog.GetObject() as PdfDictionary;
                if (recCat != null && recCat.ContainsKey(""))
                {
                    this.HasChanges = true;
                }
                else if (recCat != null && recCat.ContainsKey(""))
                {
                    this.HasChanges = true;
                }
            }
            else if (A_0.GetValue("") is PdfDictionary)
            {
                PdfDictionary recCat = A_0.GetValue("") as PdfDictionary;
                if (recCat.ContainsKey(""))
                {
                    this.HasChanges = true;
                }
                else if (recCat.ContainsKey(""))
                {
                    this.HasChanges = true;
                }
            }
        }
    }

    private void SyncDocumentInformation()
    {
        XmpMetadata xMetaData;
        PdfDictionary info;
        IPdfPrimitive infoObj;

        info = null;
        // The trailer's information entry is dereferenced when it is a reference. Otherwise it is
        // wrapped in a new reference first and then dereferenced.
        infoObj = CrossTable.GetTrailer().GetValue("");
        if (infoObj != null)
        {
            if (infoObj is PdfReference)
            {
                info = PdfCrossTable.Dereference(infoObj) as PdfDictionary;
            }
            else
            {
                PdfReference info1 = new PdfReference(infoObj);
                info = PdfCrossTable.Dereference((IPdfPrimitive)info1) as PdfDictionary;
            }
        }

        // Runs only for encrypted documents with XMP metadata. Each existing information entry
        // that differs from its non-empty XMP counterpart is overwritten with the XMP value. The
        // counterparts are producer, first creator, default title, creator tool, create date and
        // modify date.
        if (info != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            xMetaData = Catalog.GetMetadata();
            if (info.ContainsKey("") && xMetaData.PDFSchema != null
                && xMetaData.PDFSchema.GetProducer() != string.Empty
                && xMetaData.PDFSchema.GetProducer() != (info.GetValue("") as PdfString).GetValue())
            {
                info.SetProperty("", (IPdfPrimitive)new PdfString(xMetaData.PDFSchema.GetProducer()));
            }
            if (info.ContainsKey("") && xMetaData.DublinCoreSchema.GetCreator().GetItems() != null
                && xMetaData.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && xMetaData.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetValue("") as PdfString).GetValue())
            {
                info.SetProperty("", (IPdfPrimitive)new PdfString(xMetaData.DublinCoreSchema.GetCreator().GetItems()[0]));
            }
            if (info.ContainsKey("") && xMetaData.DublinCoreSchema != null
                && xMetaData.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && xMetaData.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetValue("") as PdfString).GetValue())
            {
                info.SetProperty("", (IPdfPrimitive)new PdfString(xMetaData.DublinCoreSchema.GetTitle().GetDefaultText()));
            }
            if (info.ContainsKey("") && xMetaData.BasicSchema != null
                && xMetaData.BasicSchema.GetCreatorTool() != string.Empty
                && xMetaData.BasicSchema.GetCreatorTool() != (info.GetValue("") as PdfString).GetValue())
            {
                info.SetProperty("", (IPdfPrimitive)new PdfString(xMetaData.BasicSchema.GetCreatorTool()));
            }
            // Dates are compared through DateTime.ToString and written back with a format string,
            // so the comparison and the stored text can use different formats.
            if (info.ContainsKey("") && xMetaData.BasicSchema != null
                && xMetaData.BasicSchema.GetCreateDate().ToString() != string.Empty
                && xMetaData.BasicSchema.GetCreateDate().ToString() != (info.GetValue("") as PdfString).GetValue())
            {
                DateTime confine = xMetaData.BasicSchema.GetCreateDate();
                info.SetProperty("", (IPdfPrimitive)new PdfString(confine.ToString("")));
            }
            if (info.ContainsKey("") && xMetaData.BasicSchema != null
                && xMetaData.BasicSchema.GetModifyDate().ToString() != string.Empty
                && xMetaData.BasicSchema.GetModifyDate().ToString() != (info.GetValue("") as PdfString).GetValue())
            {
                DateTime confine1 = xMetaData.BasicSchema.GetModifyDate();
                info.SetProperty("", (IPdfPrimitive)new PdfString(confine1.ToString("")));
            }
        }

        // The information dictionary is wrapped once here. Its reference is re-registered to the
        // wrapper's element, and the DocumentInformation getter later returns this cached object.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReregisterReference((IPdfPrimitive)info, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Acts only when the cross table has an encryption dictionary. A missing trailer ID throws,
    /// and the first ID string goes into the password check. A wrong password calls Close(true)
    /// before throwing. On success the encryption dictionary is marked not encrypted, and the
    /// encryptor is installed in a new PdfSecurity and on the cross table. Returns whether the
    /// document was encrypted.
    /// </summary>
    private bool ReadEncryption()
    {
        IPdfPrimitive obj;
        PdfString id;
        PdfEncryptor sh;
        bool board;
        PdfDictionary auDOb, coDOb;
        PdfArray arr;
        PdfSecurity sec;

        board = false;
        auDOb = CrossTable.GetTrailer();
        coDOb = CrossTable.GetEncryptionDictionary();

        if (coDOb != null)
        {
            if (password == null)
            {
                password = string.Empty;
            }
            obj = auDOb.GetValue("");
            if (obj == null)
            {
                throw new PdfDocumentException("Can not find file ID in trailer dictionary.");
            }
            arr = obj as PdfArray;
            id = arr.GetItem(0) as PdfString;
            board = true;
            sh = new PdfEncryptor();
            if (coDOb.ContainsKey(""))
            {
                sh.SetEncryptMetadata((coDOb.GetValue("") as PdfBoolean).GetValue());
            }
            sh.ReadFromDictionary(coDOb);
            if (!sh.CheckPassword(password, id))
            {
                Close(true);
                throw new PdfDocumentException("The password is incorrect.");
            }
            coDOb.SetEncrypted(false);

            sec = new PdfSecurity();
            sec.Encryptor = sh;
            base.SetSecurity(sec);

            CrossTable.SetEncryptor(sh);
        }

        return board;
    }

    /// <summary>
    /// Takes a dictionary from the catalog and reads an array from it, using an empty array when
    /// the key is absent. If the catalog has the second key and that array is empty, the result is
    /// replaced by another dereferenced catalog entry, which may be null.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog cat;
        PdfDictionary catCat;
        PdfArray kidsArray;

        cat = Catalog;
        catCat = PdfCrossTable.Dereference(cat.GetValue("")) as PdfDictionary;
        kidsArray = new PdfArray();

        if (catCat != null && catCat.ContainsKey(""))
        {
            kidsArray = catCat.GetValue("") as PdfArray;
        }
        if (cat.ContainsKey("") && kidsArray.GetCount() == 0)
        {
            catCat = PdfCrossTable.Dereference(cat.GetValue("")) as PdfDictionary;
        }
        return catCat;
    }

    /// <summary>
    /// Returns the dereferenced catalog entry, or null when it is missing or not a dictionary.
    /// Attachments then falls back to an empty collection.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog cat;
        PdfDictionary catCat;

        cat = Catalog;
        catCat = PdfCrossTable.Dereference(cat.GetValue("")) as PdfDictionary;
        return catCat;
    }

    private void WriteDocument(PdfWriter A_0)
    {
        PdfSavePass reference;

        // Binds the writer to this document. Page labels are rebuilt only after PageNumber was
        // set. The cross table then writes through the writer, and a save pass for this writer is
        // recorded on the base.
        A_0.SetDocument(this);

        if (this.pageNumbersChanged)
        {
            this.UpdatePageLabels();
        }

        CrossTable.Save(A_0);
        reference = new PdfSavePass(A_0);
        base.SetSavePass(reference);
    }

    /// <summary>
    /// Reads the whole stream from position 0 with one Read into a buffer sized from its length. It
    /// writes that buffer first, so incremental output begins with the unchanged original bytes.
    /// </summary>
    private void CopyOriginalData(PdfWriter A_0)
    {
        long length = this.documentStream.Length;
        byte[] bytes = new byte[length];
        this.documentStream.Position = 0;
        this.documentStream.Read(bytes, 0, (int)length);

        A_0.Write(bytes);
    }

    /// <summary>
    /// Copies the stream into memory without its trailing zero bytes. Example: 10 bytes ending in
    /// three zeros give a 7-byte MemoryStream. The returned stream's position is left at its end.
    /// </summary>
    private Stream TrimStream(Stream A_0)
    {
        byte[] arrBytes = new byte[A_0.Length];
        A_0.Position = 0;
        A_0.Read(arrBytes, 0, arrBytes.Length);
        int i = arrBytes.Length - 1;
        while (arrBytes[i] == 0)
        {
            i -= 1;
        }
        byte[] newByte = new byte[i + 1];
        Array.Copy(arrBytes, newByte, i + 1);
        var stream = new MemoryStream();
        stream.Write(newByte, 0, newByte.Length);
        arrBytes = null;
        newByte = null;
        return stream;
    }

    #endregion
}
