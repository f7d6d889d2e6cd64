/*
 * Loads an existing PDF from a path, byte array or stream and keeps a trimmed in-memory copy of it
 * in sourceStream. Every constructor passes its input through TrimTrailingZeros and then Load,
 * which parses the cross-reference data, decrypts when an encryption dictionary is present, and
 * builds the catalog, document information and file version. The form, attachments, bookmarks and
 * document information are created on first access and cached in fields, and new objects are
 * registered on the catalog. Save either rewrites the whole document through a temporary object
 * reader or copies the original bytes and appends the changes. Signature lookup and checks read
 * the same sourceStream. DisposeDocument runs at most once and clears the cached state.
 */
using LanvoDex;
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Xmp;
using System.Xml;
using LanvoDex.Security;
using LanvoDex.Fields;

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set only by CheckForPendingChanges while Load builds the catalog; nothing in this class
    /// clears it again.
    /// </summary>
    private bool hasPendingChanges;

    private PdfPageNumber pageNumber;

    /// <summary>
    /// Created by the first AddPageNumber call; RebuildPageIndex reads its entries by position, so
    /// entry i is paired with element i of the array it walks.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;

    /// <summary>
    /// Once true, every later WriteDocument rebuilds the page index before the cross table is
    /// written.
    /// </summary>
    private bool pageNumbersChanged;

    /// <summary>
    /// The password constructors copy the password here as well as into the password field.
    /// </summary>
    private string documentId;

    private PdfAttachmentCollection attachments;

    /// <summary>
    /// Holds only RGB, CMYK or GrayScale when assigned through SetColorSpace.
    /// </summary>
    private PdfColorSpace colorSpace;

    /// <summary>
    /// Read by GetFormWidget, which creates an empty form only when this is true and the catalog
    /// yields no form dictionary.
    /// </summary>
    private bool renderingEnabled;

    /// <summary>
    /// Filled by GetFormWidget, LoadTerminalFields or EnsureForm, and set back to null by
    /// DisposeDocument.
    /// </summary>
    private PdfFormWidget form;

    /// <summary>
    /// Makes the annotation scan in LoadTerminalFields run at most once, even when it finds no
    /// fields and form stays null.
    /// </summary>
    private bool formLoaded;

    private PdfFormFieldHolder formFieldHolder;

    /// <summary>
    /// None means the level has not been determined yet: ReadConformanceLevel returns any other
    /// stored value without rescanning.
    /// </summary>
    private PdfConformanceLevel conformanceLevel = PdfConformanceLevel.None;

    /// <summary>
    /// When true, DisposeDocument closes sourceStream; the path, byte-array and single-stream
    /// public constructors set it.
    /// </summary>
    private bool closeStream;

    /// <summary>
    /// Set only by the path constructors; SaveToSourceFile writes back to this file when it is
    /// non-empty.
    /// </summary>
    private string filePath;

    /// <summary>
    /// Each constructor creates a fresh empty stream; SaveToSourceFile saves into it when it does
    /// not take the incremental path.
    /// </summary>
    private MemoryStream outputStream;

    /// <summary>
    /// Read by Decrypt during Load, so constructors must assign it before calling Load; Decrypt
    /// replaces null with an empty string.
    /// </summary>
    private string password;

    /// <summary>
    /// The trimmed MemoryStream from TrimTrailingZeros, assigned in Load; version reading,
    /// signature reads, incremental saves and SaveToSourceFile all use it.
    /// </summary>
    private Stream sourceStream;

    /// <summary>
    /// Result of Decrypt; Save and SaveToSourceFile compare it with Security.Enabled to choose
    /// between a full rewrite and an incremental update.
    /// </summary>
    private bool isEncrypted;

    private PdfBookmarkCollection bookmarks;

    /// <summary>
    /// Assigned by SyncXmpMetadata during Load when the trailer has an information dictionary;
    /// otherwise GetDocumentInformation fills it lazily.
    /// </summary>
    private PdfDocumentInformation documentInformation;

    /// <summary>
    /// Set at the start of DisposeDocument so that repeated or nested calls return immediately.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Set by Save when it takes the incremental path.
    /// </summary>
    private bool incrementalSaved;

    /// <summary>
    /// Created in Load and cleared in Close.
    /// </summary>
    private PdfSectionCollection m_sections = null;

    internal bool HasPendingChanges
    {
        get
        {
            return this.hasPendingChanges;
        }
        set
        {
            this.hasPendingChanges = value;
        }
    }

    public override PdfPageNumber GetPageNumber()
    {
        return this.pageNumber;
    }

    /// <summary>
    /// Numbers are appended in call order. Setting the flag makes the next WriteDocument call
    /// RebuildPageIndex, which uses the collection's entries by index.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber number)
    {
        if (this.pageNumbers == null)
        {
            this.pageNumbers = new PdfPageNumberCollection();
        }
        this.pageNumbersChanged = true;
        this.pageNumbers.Add(number);
    }

    internal string DocumentId
    {
        get
        {
            return this.documentId;
        }
        set
        {
            this.documentId = value;
        }
    }

    /// <summary>
    /// On the first call, looks up the attachments dictionary in the catalog. If there is none,
    /// CreateAttachments builds an empty collection and registers it. Otherwise the existing
    /// dictionary is wrapped together with the cross table and handed to the catalog. Later calls
    /// return the cached collection, even if the catalog has changed since.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        if (this.attachments == null)
        {
            PdfDictionary attachmentsDictionary = this.GetAttachmentsDictionary();
            if (attachmentsDictionary == null)
            {
                this.CreateAttachments();
            }
            else
            {
                this.attachments = new PdfAttachmentCollection(attachmentsDictionary, base.CrossTable);
                if (this.attachments != null)
                {
                    base.Catalog.ᜀ(this.attachments);
                }
            }
        }
        return this.attachments;
    }

    /// <summary>
    /// Any stored value other than the three supported spaces reads back as RGB, so callers never
    /// see another value.
    /// </summary>
    public override PdfColorSpace GetColorSpace()
    {
        if (this.colorSpace == PdfColorSpace.RGB
            || this.colorSpace == PdfColorSpace.CMYK
            || this.colorSpace == PdfColorSpace.GrayScale)
        {
            return this.colorSpace;
        }
        return PdfColorSpace.RGB;
    }

    /// <summary>
    /// An unsupported value is stored as RGB rather than rejected. For example, passing any other
    /// enum member and then calling GetColorSpace returns RGB.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value == PdfColorSpace.RGB
            || value == PdfColorSpace.CMYK
            || value == PdfColorSpace.GrayScale)
        {
            this.colorSpace = value;
            return;
        }
        this.colorSpace = PdfColorSpace.RGB;
    }

    public bool IsRenderingEnabled()
    {
        return this.renderingEnabled;
    }

    /// <summary>
    /// Affects only later GetFormWidget calls that find no form dictionary; a form that has already
    /// been cached is not touched.
    /// </summary>
    public void SetRenderingEnabled(bool value)
    {
        this.renderingEnabled = value;
    }

    /// <summary>
    /// Builds the form on first use in up to three steps. First, if GetPagesDictionary returns a
    /// dictionary, it is wrapped in a PdfFormWidget and registered. Second, when there is no
    /// dictionary but rendering is enabled, an empty form is created and stored in the catalog
    /// under a key. Third, if form is still null and no scan has run yet, LoadTerminalFields builds
    /// a form from page annotations. The result can be null when none of these steps produces a
    /// form.
    /// </summary>
    public override PdfForm GetFormWidget()
    {
        PdfDictionary pdfDictionary = null;
        int num = 8;
        if ((this.form == null))
        {
            pdfDictionary = this.GetPagesDictionary();
            if ((pdfDictionary != null))
            {
                this.form = new PdfFormWidget(pdfDictionary, base.CrossTable);
                base.Catalog.ᜀ(this.form);
                // Unless PdfPageBase.cvd is set, each page of the document reached through the
                // form's cross table that is a PdfPageWidget gets cwt called on it; pages of other
                // types are skipped.
                if (!PdfPageBase.cvd)
                {
                    for (int i = 0; i < (this.form.CrossTable.ᜍ() as PdfFileDocument).Pages.Count; i++)
                    {
                        if ((this.form.CrossTable.ᜍ() as PdfFileDocument).Pages[i] is PdfPageWidget)
                        {
                            ((this.form.CrossTable.ᜍ() as PdfFileDocument).Pages[i] as PdfPageWidget).cwt();
                        }
                    }
                }
            }
            else if (this.IsRenderingEnabled())
            {
                this.form = new PdfFormWidget(base.CrossTable);
                base.Catalog.ᜁ(PdfNamedAction.b("", num), (IPdfPrimitive)new sprᵷ((IPdfWrapper)this.form));
                base.Catalog.ᜀ(this.form);
            }
            // Reached only when both branches above left form null. formLoaded ensures a document
            // without fields is scanned once, and later calls then return null without scanning
            // again.
            if (this.form == null && !this.formLoaded)
            {
                this.formLoaded = true;
                this.LoadTerminalFields();
            }
        }
        return this.form;
    }

    /// <summary>
    /// Turns each terminal annotation dictionary into a PdfField by using a scratch PdfFormWidget
    /// that is never registered. The real form is created and registered only when the first field
    /// converts, so a document whose annotations yield no fields keeps form null. Each accepted
    /// dictionary goes into TerminalFields and its field into FieldsWidget, in page order and then
    /// annotation order.
    /// </summary>
    private void LoadTerminalFields()
    {
        PdfFormWidget pdfFormWidget = new PdfFormWidget(base.CrossTable);
        PdfField field = null;
        // When PdfPageBase.cvd is set, no page is scanned and form is left unchanged.
        if (PdfPageBase.cvd)
        {
            return;
        }
        for (int pageIndex = 0; (pageIndex < this.Pages.Count); pageIndex++)
        {
            if (this.Pages[pageIndex] is PdfPageWidget)
            {
                PdfPageWidget page = this.Pages[pageIndex] as PdfPageWidget;
                foreach (PdfDictionary current in page.TerminalAnnotation)
                {
                    field = pdfFormWidget.FieldsWidget.ᜀ(current);
                    if ((field != null))
                    {
                        // Creating the form here, rather than before the loop, keeps form null
                        // when no annotation yields a field.
                        if ((this.form == null))
                        {
                            this.form = new PdfFormWidget(base.CrossTable);
                            base.Catalog.ᜀ(this.form);
                        }
                        this.form.TerminalFields.Add(current);
                        this.form.FieldsWidget.ᜀ(field);
                    }
                }
            }
        }
    }

    /// <summary>
    /// If the catalog has the outline entry, the first call resolves it, wraps the dictionary in a
    /// collection and calls ᜈ on the collection. If the catalog lacks the entry, CreateBookmarks
    /// makes an empty collection and stores it in the catalog. In both cases later calls return the
    /// cached collection.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        PdfDictionary pdfDictionary2 = null;
        int num = 0;
        if (base.Catalog.ᜆ(PdfNamedAction.b("", num)))
        {
            if ((this.bookmarks == null))
            {
                pdfDictionary2 = PdfObjectReader.ᜂ(base.Catalog.ᜈ(PdfNamedAction.b("", num))) as PdfDictionary;
                this.bookmarks = new PdfBookmarkCollection(pdfDictionary2, base.CrossTable);
                this.bookmarks.ᜈ();
            }
        }
        else if ((this.bookmarks == null))
        {
            this.bookmarks = this.CreateBookmarks();
        }
        return this.bookmarks;
    }

    /// <summary>
    /// Created on first request with this document as its owner, then reused for later calls.
    /// </summary>
    internal PdfFormFieldHolder GetFormFieldHolder()
    {
        if (this.formFieldHolder == null)
        {
            this.formFieldHolder = new PdfFormFieldHolder(this);
        }
        return this.formFieldHolder;
    }

    /// <summary>
    /// Any value other than None short-circuits detection in ReadConformanceLevel; assigning None
    /// makes the next read detect the level again.
    /// </summary>
    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        this.conformanceLevel = value;
    }

    /// <summary>
    /// Returns a stored non-None level without scanning. Otherwise it walks an array of
    /// dictionaries from the catalog. A matching string entry gives Pdf_A1B. A second string match,
    /// together with a matching name in the document information, gives Pdf_X1A2001. The walk stops
    /// at the first hit. When the array exists and the result is not A1B, that result is returned,
    /// including None. Otherwise the XMP scan below decides.
    /// </summary>
    public override PdfConformanceLevel ReadConformanceLevel()
    {
        int num = 6;
        if ((this.conformanceLevel != PdfConformanceLevel.None))
        {
            return this.conformanceLevel;
        }
        PdfArray pdfArray = base.Catalog.ᜈ(PdfNamedAction.b("", num)) as PdfArray;
        sprὓ pdfString = null;
        PdfDictionary pdfDictionary2 = null;
        if (pdfArray != null)
        {
            for (int i = 0; i < pdfArray.ᜉ(); i++)
            {
                pdfDictionary2 = pdfArray.ᜂ(i) as PdfDictionary;
                if (pdfDictionary2 != null)
                {
                    // The string entry of each dictionary is compared against two literals; the
                    // first comparison is tested before the second.
                    pdfString = pdfDictionary2.ᜈ(PdfNamedAction.b("", num)) as sprὓ;
                    if ((pdfString.ᜅ() == PdfNamedAction.b("", num)))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if ((pdfString.ᜅ() == PdfNamedAction.b("", num))
                        && base.DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", num)))
                    {
                        PdfNameValue version = base.DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", num)) as PdfNameValue;
                        if (version.ᜆ() == PdfNamedAction.b("", num))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
        }
        // Worked cases: when the array exists and nothing matched, the level stays None and is
        // returned here without the XMP scan. When the array is missing, or it produced A1B,
        // execution continues into the XMP scan.
        if (!(pdfArray == null || this.conformanceLevel == PdfConformanceLevel.Pdf_A1B))
        {
            return this.conformanceLevel;
        }
        string key = PdfNamedAction.b("", num);
        string a_ = PdfNamedAction.b("", num);
        // Walks only two levels below the xmpmeta element: its children and their children.
        XmlElement xmp = base.DocumentInformation.XmpMetadata.Xmpmeta;
        bool flag = false;
        foreach (XmlNode xmlNode in xmp.ChildNodes)
        {
            foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
            {
                // First test: both attributes are present on the element and each has its expected
                // value, which gives Pdf_A1B.
                XmlAttribute xmlAttribute = xmlNode2.Attributes[key];
                XmlAttribute xmlAttribute2 = xmlNode2.Attributes[a_];
                if (((xmlAttribute != null) && (xmlAttribute2 != null)
                    && (xmlAttribute.Value == PdfNamedAction.b("", num))
                    && (xmlAttribute2.Value == PdfNamedAction.b("", num))))
                {
                    this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    flag = true;
                    break;
                }
                // Second test, applied only when the element's inner XML contains a marker string:
                // the text of two child elements is compared against two sets of values, which
                // give Pdf_A1B and Pdf_A1A respectively.
                if (xmlNode2.InnerXml.Contains(PdfNamedAction.b("", num)))
                {
                    if (((xmlNode2[key] != null) && (xmlNode2[key].InnerText == PdfNamedAction.b("", num))
                        && (xmlNode2[a_] != null) && (xmlNode2[a_].InnerText == PdfNamedAction.b("", num))))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag = true;
                        break;
                    }
                    if (((xmlNode2[key] != null) && (xmlNode2[key].InnerText == PdfNamedAction.b("", num))
                        && (xmlNode2[a_] != null) && (xmlNode2[a_].InnerText == PdfNamedAction.b("", num))))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        flag = true;
                        break;
                    }
                }
            }
            // The inner break leaves only the loop over grandchildren; this flag also ends the
            // loop over children after a match.
            if (flag)
            {
                break;
            }
        }
        // With no XMP match the level goes back to None. An A1B result from the catalog array is
        // therefore kept only when the XMP scan also matches.
        if (!flag)
        {
            this.conformanceLevel = PdfConformanceLevel.None;
        }
        return this.conformanceLevel;
    }

    /// <summary>
    /// OpenFileStream opens the file, and the chained constructor copies its trimmed bytes into
    /// memory and disposes the file stream. The loaded document therefore does not keep the file
    /// open, and closeStream governs the in-memory copy.
    /// </summary>
    public PdfFileDocument(string path) : this(OpenFileStream(path), true)
    {
        this.closeStream = true;
        this.filePath = path;
    }

    /// <summary>
    /// Chains to the public stream-and-password constructor, which throws ArgumentNullException for
    /// a null password and does not dispose the opened file stream itself.
    /// </summary>
    public PdfFileDocument(string path, string password) : this(OpenFileStream(path), password)
    {
        this.closeStream = true;
        this.DocumentId = password;
        this.filePath = path;
    }

    /// <summary>
    /// CreateStream throws for a null array. The wrapping stream is disposed after the trimmed copy
    /// is made.
    /// </summary>
    public PdfFileDocument(byte[] data) : this(CreateStream(data), true)
    {
        this.closeStream = true;
    }

    /// <summary>
    /// Goes through the public stream-and-password constructor, so a null password throws
    /// ArgumentNullException there.
    /// </summary>
    public PdfFileDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        this.DocumentId = password;
        this.closeStream = true;
    }

    /// <summary>
    /// The trimmed copy is taken before the input is optionally disposed, so closing the caller's
    /// stream does not affect the loaded document. password stays null here, and Decrypt treats it
    /// as an empty string.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool closeInput)
    {
        this.outputStream = new MemoryStream();
        int num = 2;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        else
        {
            Stream data = this.TrimTrailingZeros(stream);
            if (closeInput)
            {
                stream.Dispose();
            }
            this.Load(data);
        }
    }

    /// <summary>
    /// Identical to the constructor above except that the password is stored before Load, because
    /// Decrypt reads it during Load.
    /// </summary>
    internal PdfFileDocument(Stream stream, string password, bool closeInput)
    {
        this.outputStream = new MemoryStream();
        int num = 5;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        else
        {
            Stream data = this.TrimTrailingZeros(stream);
            if (closeInput)
            {
                stream.Dispose();
            }
            this.password = password;
            this.Load(data);
        }
    }

    /// <summary>
    /// The caller's stream is read but never disposed. closeStream only makes DisposeDocument close
    /// the internal trimmed copy, and it is set after Load, so it stays false if Load throws.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        this.outputStream = new MemoryStream();
        int num = 16;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        Stream data = this.TrimTrailingZeros(stream);
        this.Load(data);
        this.closeStream = true;
    }

    /// <summary>
    /// Both arguments are checked before any reading. closeStream stays false, so DisposeDocument
    /// drops sourceStream without closing it.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        this.outputStream = new MemoryStream();
        int num = 6;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        this.password = password;
        Stream data = this.TrimTrailingZeros(stream);
        this.Load(data);
    }

    /// <summary>
    /// Calls DisposeDocument without the disposing flag, so page render data is left alone; the
    /// stream is still closed when closeStream is set.
    /// </summary>
    protected override void ReleaseResources()
    {
        this.DisposeDocument(false);
    }

    /// <summary>
    /// A null path throws ArgumentNullException, and a path that does not exist throws
    /// ArgumentException. In every other case the file is opened for reading only.
    /// </summary>
    private static Stream OpenFileStream(string path)
    {
        int num = 6;
        if ((path == null))
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
        }

        FileInfo dinfo = new FileInfo(path);
        // True when the file carries the ReadOnly attribute; such files go straight to OpenRead.
        bool flag = !((dinfo.Attributes & FileAttributes.ReadOnly) == 0);
        if (!flag)
        {
            // For writable files this tries a read open that allows other readers, and falls back
            // to OpenRead if that open raises an IOException.
            try
            {
                FileStream s = dinfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                return s;
            }
            catch (IOException)
            {
                return dinfo.OpenRead();
            }
        }
        return dinfo.OpenRead();
    }

    /// <summary>
    /// The MemoryStream uses the given array as its buffer without copying it. TrimTrailingZeros
    /// then reads it once into its own copy.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        int num = 9;
        if ((data == null))
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// Rewinds sourceStream and throws PdfException if it cannot be written. The test below repeats
    /// the incremental conditions that Save uses, except for the version comparison, and Save
    /// checks them all again. When they hold, the document is saved back into sourceStream.
    /// Otherwise it is saved into outputStream, and when filePath is set, the whole content of
    /// sourceStream is written over the file.
    /// </summary>
    public void SaveToSourceFile()
    {
        int num = 6;
        this.sourceStream.Position = 0L;
        if ((!this.sourceStream.CanWrite))
        {
            throw new PdfException(PdfNamedAction.b("", num));
        }
        PdfWriter writer = new PdfWriter(this.sourceStream);
        try
        {
            if (Security.Enabled == this.isEncrypted
                && (!this.isEncrypted || !Security.Encryptor.sbx())
                && base.FileStructure.IncrementalUpdate
                && this.sourceStream.CanWrite)
            {
                writer.ᜁ(0L);
                this.Save(this.sourceStream);
            }
            else
            {
                this.Save(this.outputStream);
                if (!string.IsNullOrEmpty(this.filePath))
                {
                    using (FileStream stream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write))
                    {
                        // The length is cast to int, so the copy covers at most int.MaxValue
                        // bytes.
                        int length = ((int)this.sourceStream.Length);
                        this.sourceStream.Position = 0L;
                        byte[] buffer = new byte[length];
                        this.sourceStream.Read(buffer, 0, length);
                        stream.Write(buffer, 0, length);
                        stream.Flush();
                    }
                }
            }
        }
        finally
        {
            ((IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// Does nothing when a form already exists. Otherwise it creates an empty form, stores it in
    /// the catalog under a key and registers it, as the rendering branch of GetFormWidget does.
    /// </summary>
    public void EnsureForm()
    {
        int num = 1;
        if (this.form == null)
        {
            this.form = new PdfFormWidget(base.CrossTable);
            base.Catalog.ᜁ(PdfNamedAction.b("", num), (IPdfPrimitive)new sprᵷ((IPdfWrapper)this.form));
            base.Catalog.ᜀ(this.form);
        }
    }

    /// <summary>
    /// A null or empty name throws ArgumentException. A form that exists but has no fields throws
    /// ApplicationException, and so does a name that matches no signature field. The signature
    /// dictionary is taken from the field, following the reference wrapper when there is one. A
    /// missing signature dictionary gives false rather than an exception.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        int num = 3;
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", num));
        }
        PdfFormWidget formWidget = (PdfFormWidget)base.Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", num));
            }
        }
        PdfSignatureFieldWidget signatureField = this.FindSignatureField(formWidget, signatureName);
        if (signatureField == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", num), signatureName));
        }
        PdfDictionary fieldDictionary = signatureField.Dictionary;
        bool result;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", num)) is sprᵷ)
            {
                signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", num)) as sprᵷ).ᜅ() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.ᜈ(PdfNamedAction.b("", num)) as PdfDictionary;
            }
            if (signature == null)
            {
                result = false;
            }
            else
            {
                // The array is read as offset/length pairs, and ReadByteRange joins the bytes it
                // covers; a verifier built from the signature dictionary then checks those bytes.
                PdfArray byteRange = signature.ᜈ(PdfNamedAction.b("", num)) as PdfArray;
                byte[] signedData = this.ReadByteRange(byteRange);
                bool valid = PdfDecryptor.ᜀ(signature).ᜀ(signedData);
                if (valid)
                {
                    int coveredLength = 0;
                    // Even when the check passes, the signature counts as valid only if the last
                    // pair ends exactly at the end of the source. For example, with pairs (0,100)
                    // and (300,700) the covered end is 1000: a 1000-byte source stays valid, while
                    // a 1200-byte source, with bytes appended after signing, gives false.
                    if (byteRange.ᜉ() >= 2)
                    {
                        int offset = (byteRange.ᜂ(byteRange.ᜉ() - 2) as PdfNumber).ᜀ();
                        int length = (byteRange.ᜂ(byteRange.ᜉ() - 1) as PdfNumber).ᜀ();
                        coveredLength = offset + length;
                    }
                    if (this.sourceStream.Length != coveredLength)
                    {
                        valid = false;
                    }
                }
                result = valid;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", num), signatureName));
        }
        return result;
    }

    /// <summary>
    /// Returns the inverse of VerifySignature, and any exception it throws propagates unchanged.
    /// </summary>
    internal bool HasInvalidSignature(string signatureName)
    {
        return !this.VerifySignature(signatureName);
    }

    /// <summary>
    /// Scans the fields in order and skips those that are not signature fields. A field matches
    /// when its Signature.SignatureName equals the name, or failing that, when a name entry in its
    /// dictionary does. The first match wins, so among duplicate names the earliest field is
    /// returned; null means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        int num = 14;
        PdfSignatureFieldWidget signatureField = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = signatureField.Dictionary;
            if (signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName)
            {
                return signatureField;
            }
            if (fieldDictionary != null
                && fieldDictionary.ᜈ(PdfNamedAction.b("", num)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", num)) as PdfNameValue).ᜆ() == signatureName)
            {
                return signatureField;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as a signature field's array entry holds a dictionary whose name entry
    /// equals a fixed value. Signature fields whose dictionary lacks the entry are skipped. When no
    /// field matches, the result depends only on whether a catalog dictionary contains a particular
    /// key; a missing dictionary gives false.
    /// </summary>
    internal bool VerifyAllSignatures()
    {
        int num = 8;
        PdfFormWidget formWidget = (PdfFormWidget)base.Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", num));
            }
        }
        PdfSignatureFieldWidget signatureField = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = signatureField.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", num)))
            {
                continue;
            }
            PdfArray entries = PdfObjectReader.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", num))) as PdfArray;
            // Each array element is cast to PdfDictionary by the foreach, so an element of another
            // type throws InvalidCastException.
            foreach (PdfDictionary entry in entries)
            {
                if (entry.ᜆ(PdfNamedAction.b("", num))
                    && (PdfObjectReader.ᜂ(entry.ᜈ(PdfNamedAction.b("", num))) as PdfNameValue).ᜆ() == PdfNamedAction.b("", num))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = PdfObjectReader.ᜂ(base.Catalog.ᜈ(PdfNamedAction.b("", num))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        if (!permissions.ᜆ(PdfNamedAction.b("", num)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses the same field scan as VerifyAllSignatures, but removes each signature field whose
    /// array holds a matching dictionary instead of returning. Afterwards it deletes one key from a
    /// catalog dictionary when that key is present.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        int num = 19;
        PdfFormWidget formWidget = (PdfFormWidget)base.Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", num));
            }
        }
        PdfSignatureFieldWidget signatureField = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = signatureField.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", num)))
            {
                continue;
            }
            PdfArray entries = PdfObjectReader.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", num))) as PdfArray;
            foreach (PdfDictionary entry in entries)
            {
                if (entry.ᜆ(PdfNamedAction.b("", num))
                    && (PdfObjectReader.ᜂ(entry.ᜈ(PdfNamedAction.b("", num))) as PdfNameValue).ᜆ() == PdfNamedAction.b("", num))
                {
                    formWidget.FieldsWidget.Remove(signatureField);
                }
            }
        }
        PdfDictionary permissions = PdfObjectReader.ᜂ(base.Catalog.ᜈ(PdfNamedAction.b("", num))) as PdfDictionary;
        if (permissions.ᜆ(PdfNamedAction.b("", num)))
        {
            permissions.ᜇ(PdfNamedAction.b("", num));
        }
    }

    /// <summary>
    /// Returns null when no signature dictionary is found, when its contents entry is a stream
    /// object, or when reading fails. Otherwise the bytes come from the PdfDecryptor built on the
    /// signature dictionary. Argument and field checks in FindSignatureDictionary happen before the
    /// try block, so their exceptions still reach the caller.
    /// </summary>
    internal byte[] GetSignatureData(string signatureName)
    {
        int num = 16;
        PdfDictionary signature = this.FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        byte[] data = null;
        try
        {
            IPdfPrimitive contents = signature.ᜈ(PdfNamedAction.b("", num));
            if (contents is PdfStreamObject)
            {
                data = null;
            }
            else
            {
                data = PdfDecryptor.ᜀ(signature).ᜄ();
            }
        }
        catch
        {
            return null;
        }
        return data;
    }

    /// <summary>
    /// Returns null when no signature dictionary matches. If the entry is missing or is not a
    /// PdfNameValue, the resulting failure is rethrown as an ArgumentException naming the
    /// signature.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        int num = 8;
        PdfDictionary signature = this.FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        byte[] contents;
        try
        {
            contents = (signature.ᜈ(PdfNamedAction.b("", num)) as PdfNameValue).ᜎ();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", num), signatureName));
        }
        return contents;
    }

    /// <summary>
    /// Applies the same argument and form checks as VerifySignature. Unlike FindSignatureField, it
    /// matches only on the name entry in the field dictionary and ignores Signature.SignatureName.
    /// Fields with no dictionary or no name entry are skipped. The first match returns its
    /// signature dictionary, with the reference wrapper resolved; with no match the result is null.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        int num = 14;
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", num));
        }
        PdfFormWidget formWidget = (PdfFormWidget)base.Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", num));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = signatureField.Dictionary;
            if (fieldDictionary == null || fieldDictionary.ᜈ(PdfNamedAction.b("", num)) == null)
            {
                continue;
            }
            if ((fieldDictionary.ᜈ(PdfNamedAction.b("", num)) as PdfNameValue).ᜆ() != signatureName)
            {
                continue;
            }
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", num)) is sprᵷ)
            {
                return (fieldDictionary.ᜈ(PdfNamedAction.b("", num)) as sprᵷ).ᜅ() as PdfDictionary;
            }
            return fieldDictionary.ᜈ(PdfNamedAction.b("", num)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// First validates every offset/length pair against the source length, then allocates a buffer
    /// of the total length and fills it pair by pair through ReadAt. A trailing unpaired element is
    /// ignored because the pair count is length / 2; for example, a five-element array gives two
    /// pairs.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long sourceLength = this.sourceStream.Length;
        long total = 0L;
        for (int i = 0; i < byteRange.ᜉ() / 2; i++)
        {
            long rangeOffset = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
            long rangeLength = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            // Rejects negative values and any pair that runs past the end. For example, with a
            // 1000-byte source, pair (300,700) passes because 300+700 = 1000, while pair (300,701)
            // throws.
            if (rangeOffset < 0L || rangeLength < 0L || rangeOffset + rangeLength > sourceLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            total += rangeLength;
        }
        // The sum of all lengths must also fit in the source. For pairs (0,100) and (300,700) the
        // total is 800, so an 800-byte buffer is allocated.
        if (total > sourceLength)
        {
            throw new ArgumentOutOfRangeException("byteRange");
        }
        byte[] data = new byte[(int)total];
        int position = 0;
        for (int i = 0; i < byteRange.ᜉ() / 2; i++)
        {
            this.ReadAt(data, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), position, (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ());
            position = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
        }
        return data;
    }

    /// <summary>
    /// Seeks to the absolute offset, reads, and then restores the earlier position so callers that
    /// rely on the stream's current position are not disturbed. As with Stream.Read, the count
    /// returned can be smaller than requested.
    /// </summary>
    private int ReadAt(byte[] buffer, int offset, int index, int count)
    {
        long position = this.sourceStream.Position;
        this.sourceStream.Seek((long)offset, SeekOrigin.Begin);
        int read = this.sourceStream.Read(buffer, index, count);
        this.sourceStream.Seek(position, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Always replaces the cached collection with a new empty one and registers it on the catalog,
    /// including when GetAttachments has already loaded existing attachments.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        this.attachments = new PdfAttachmentCollection();
        base.Catalog.ᜇ();
        base.Catalog.ᜁ().ᜀ(this.attachments);
        return this.attachments;
    }

    /// <summary>
    /// Always creates a new empty collection and stores it in the catalog under the outline key,
    /// replacing whatever entry was there before.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        int num = 4;
        this.bookmarks = new PdfBookmarkCollection();
        base.Catalog.ᜁ(PdfNamedAction.b("", num), (IPdfPrimitive)new sprᵷ((IPdfWrapper)this.bookmarks));
        return this.bookmarks;
    }

    /// <summary>
    /// A full rewrite happens when the encryption state differs from Security.Enabled, when an
    /// encrypted document's encryptor reports sbx, when incremental update is off, or when the
    /// version read from the source differs from FileStructure.Version. ReadVersion is called with
    /// false so that this check never clears IncrementalUpdate. Otherwise the original bytes are
    /// copied first and the changes are written after them. The writer is disposed in either case.
    /// </summary>
    public override void Save(Stream stream)
    {
        PdfObjectReader G_0 = null;
        PdfWriter G_1 = new PdfWriter(stream);
        try
        {
            this.ᜨ();
            if (Security.Enabled != this.isEncrypted
                || (this.isEncrypted && Security.Encryptor.sbx())
                || !base.FileStructure.IncrementalUpdate
                || this.ReadVersion(false) != base.FileStructure.Version)
            {
                // A new object reader built from the current one's parts is swapped in for the
                // write, and the finally block restores the original. The document therefore keeps
                // its own reader after the save, even when writing throws.
                G_0 = base.CrossTable;
                base.ᜀ(new PdfObjectReader(G_0.ᜉ(), G_0.ᜇ()));
                base.CrossTable.ᜂ((PdfDocumentBase)this);
                try
                {
                    this.WriteDocument(G_1);
                }
                finally
                {
                    base.ᜀ(G_0);
                }
            }
            else
            {
                // The copy has to come first so that the written objects and cross table follow
                // the unchanged original bytes.
                this.CopySourceTo(G_1);
                this.incrementalSaved = true;
                this.WriteDocument(G_1);
            }
        }
        finally
        {
            ((IDisposable)G_1).Dispose();
        }
    }

    /// <summary>
    /// The form is ensured only when there is at least one field, so an empty list changes nothing.
    /// Fields are added in list order, each tied to the given page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        int num = default(int);
        int num2 = default(int);
        PdfField pdfField = null;
        if ((fields.Count > 0))
        {
            if ((base.Form == null))
            {
                this.EnsureForm();
            }
        }
        for (num = 0, num2 = fields.Count; (num < num2); num = (num + 1))
        {
            pdfField = fields[num];
            base.Form.Fields.ᜀ(pdfField, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, passing along the source document and its annotation
    /// arrays.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
    {
        PdfPageBase A_3 = base.Pages.ᜀ(document, page, annotations);
        return A_3;
    }

    /// <summary>
    /// Usually already filled by SyncXmpMetadata during Load. Otherwise the trailer's information
    /// entry is resolved; when it is not a dictionary, the base class's document information is
    /// used instead. The result is cached for later calls.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        PdfDictionary pdfDictionary = null;
        int num = 8;
        if ((this.documentInformation == null))
        {
            PdfDictionary trailer = base.CrossTable.ᜋ();
            pdfDictionary = (PdfObjectReader.ᜂ(trailer.ᜈ(PdfNamedAction.b("", num))) as PdfDictionary);
            if (pdfDictionary == null)
            {
                this.documentInformation = base.DocumentInformation;
            }
            else
            {
                this.documentInformation = new PdfDocumentInformation(pdfDictionary, this.Catalog);
            }
        }
        return this.documentInformation;
    }

    /// <summary>
    /// EnsureForm runs when base.Form is not a PdfFormWidget, including when it is null. It does
    /// nothing if this instance already holds a form, and the value returned is always base.Form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = base.Form as PdfFormWidget;
        if ((formWidget == null))
        {
            this.EnsureForm();
        }
        return base.Form;
    }

    /// <summary>
    /// Runs the full cleanup, including page render data, and then suppresses finalization because
    /// nothing is left to release.
    /// </summary>
    public override void Dispose()
    {
        this.DisposeDocument(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// The flag is set before any work, so a second call or a call made during cleanup returns at
    /// once. The stream is closed only when closeStream is set, but the references below are
    /// cleared in every case. After this, methods that read sourceStream, such as Save and the
    /// signature checks, can no longer be used.
    /// </summary>
    private void DisposeDocument(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        this.disposed = true;
        if (disposing && this.Pages.Count > 0)
        {
            for (int i = 0; i < this.Pages.Count; i++)
            {
                PdfPageBase page = this.Pages[i];
                spr᳢ renderPage = page.RenderPage;
                if (renderPage != null)
                {
                    renderPage.Dispose();
                }
            }
        }
        if (this.closeStream && this.sourceStream != null)
        {
            this.sourceStream.Close();
            this.sourceStream.Dispose();
        }
        this.sourceStream = null;
        this.form = null;
        this.MPages = null;
        this.bookmarks = null;
    }

    /// <summary>
    /// Clears the sections, lets the base class close, and then disposes. The disposed guard makes
    /// any later Dispose call do nothing.
    /// </summary>
    public override void Close(bool A_0)
    {
        this.m_sections = null;
        base.Close(A_0);
        this.Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares sourceStream, the form, bookmarks,
    /// attachments and the disposed flag with the original. Disposing one closes the stream both
    /// use when closeStream is set.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Gets or creates a dictionary in the catalog and gives it a fresh array, which replaces any
    /// earlier one. Then, for each element of the array in the dictionary resolved from another
    /// catalog entry, it appends a running start index followed by the matching page number's
    /// primitive. Worked example: child arrays of sizes 3 and 2 produce 0, label0, 3, label1.
    /// </summary>
    internal void RebuildPageIndex()
    {
        int num = 18;
        PdfDictionary G_5 = base.Catalog.ᜈ(PdfNamedAction.b("", num)) as PdfDictionary;
        if ((G_5 == null))
        {
            G_5 = new PdfDictionary();
            base.Catalog.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive)G_5);
        }
        PdfArray G_0 = new PdfArray();
        G_5.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive)G_0);
        IPdfPrimitive G_6 = base.Catalog.ᜈ(PdfNamedAction.b("", num));
        PdfDictionary G_7 = base.CrossTable.ᜄ(G_6) as PdfDictionary;
        PdfArray G_10 = G_7.ᜈ(PdfNamedAction.b("", num)) as PdfArray;
        int G_1 = 0;
        for (int G_3 = 0; (G_3 < G_10.ᜉ()); G_3++)
        {
            PdfPageNumber G_4 = this.pageNumbers[G_3];
            // A null entry gets a default PdfPageNumber, so every element of the array still
            // receives a label.
            if (G_4 == null)
            {
                G_4 = new PdfPageNumber();
            }
            G_0.ᜃ((IPdfPrimitive)new PdfNumber(G_1));
            sprᵷ G_8 = G_10.ᜂ(G_3) as sprᵷ;
            PdfDictionary G_9 = base.CrossTable.ᜄ((IPdfPrimitive)G_8) as PdfDictionary;
            PdfArray G_2 = G_9.ᜈ(PdfNamedAction.b("", num)) as PdfArray;
            // The running index grows by the size of each element's array, so each start index is
            // the sum of the sizes before it.
            G_1 = (G_1 + G_2.ᜉ());
            G_0.ᜃ(((IPdfWrapper)G_4).ᜀ());
        }
    }

    internal override bool GetEncryptionState()
    {
        return this.isEncrypted;
    }

    /// <summary>
    /// Rejects a stream that cannot be read or seeked. The order of steps matters. Decrypt needs
    /// the installed reader and trailer. SyncXmpMetadata reads isEncrypted and the catalog, so both
    /// must exist before it runs. ReadFileVersion consults a catalog entry, so it comes after
    /// CreateCatalog.
    /// </summary>
    private void Load(Stream stream)
    {
        int num = 16;
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
        }
        this.sourceStream = stream;
        PdfTrailer trailer = new PdfTrailer();
        base.ᜀ(trailer);
        this.m_sections = new PdfSectionCollection(this);
        PdfObjectReader reader = new PdfObjectReader(stream, (PdfDocumentBase)this);
        // When the reader's state reports ᜍ as false, cross-reference entries are read by a
        // separate PdfXrefReader and merged into the reader before it is installed.
        if (!reader.ᜌ().ᜍ)
        {
            PdfXrefReader xrefReader = new PdfXrefReader(stream, reader.ᜌ());
            Dictionary<long, spr៝.at> entries = xrefReader.ᜀ();
            reader.ᜌ().ᜀ(entries, reader);
        }
        base.ᜀ(reader);
        this.isEncrypted = this.Decrypt();
        base.ᜀ(this.CreateCatalog());
        this.SyncXmpMetadata();
        this.ReadFileVersion();
        this.ReadTaggedFlag();
        // When a boolean entry in the catalog is true, OnCatalogFlagSet is called.
        if (base.Catalog.ᜆ(PdfNamedAction.b("", num)))
        {
            IPdfPrimitive flag = base.Catalog.ᜈ(PdfNamedAction.b("", num));
            if (flag is PdfBooleanValue && (flag as PdfBooleanValue).ᜃ())
            {
                this.OnCatalogFlagSet();
            }
        }
    }

    private void OnCatalogFlagSet()
    {
    }

    /// <summary>
    /// Leaves TaggedPdf unchanged when the dictionary or its entry is absent; otherwise TaggedPdf
    /// takes the boolean's value.
    /// </summary>
    private void ReadTaggedFlag()
    {
        PdfBooleanValue pdfBoolean2 = null;
        int num = 2;
        PdfDictionary pdfDictionary = base.CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", num)) as PdfDictionary;
        if (pdfDictionary != null)
        {
            if (pdfDictionary.ᜆ(PdfNamedAction.b("", num)))
            {
                pdfBoolean2 = (pdfDictionary.ᜈ(PdfNamedAction.b("", num)) as PdfBooleanValue);
                base.FileStructure.TaggedPdf = pdfBoolean2.ᜃ();
            }
        }
    }

    /// <summary>
    /// LoadFile is set only around this read. Passing true lets a version that maps to 1.2 turn off
    /// incremental update for the loaded file.
    /// </summary>
    private void ReadFileVersion()
    {
        base.FileStructure.LoadFile = true;
        base.FileStructure.Version = this.ReadVersion(true);
        base.FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to Version1_5. The first token of the file is read from offset 0. If it lacks the
    /// expected prefix, or if no second token follows, the default is returned.
    /// </summary>
    private PdfVersion ReadVersion(bool checkIncremental)
    {
        PdfVersion pdfVersion = PdfVersion.Version1_5;
        int num = 0;
        PdfTextReader indirectNumberParser = new PdfTextReader(this.sourceStream);
        indirectNumberParser.ᜁ(0L);
        string value = indirectNumberParser.ᜂ();
        string C_0 = string.Empty;
        // When the catalog has a version entry, a candidate string is built from a prefix and that
        // entry's value, following the reference wrapper when there is one.
        if (base.Catalog != null && base.Catalog.ᜆ(PdfNamedAction.b("", num)))
        {
            IPdfPrimitive versionEntry = base.Catalog.ᜈ(PdfNamedAction.b("", num));
            if (versionEntry is sprᵷ)
            {
                versionEntry = (versionEntry as sprᵷ).ᜅ();
            }
            C_0 = string.Concat(PdfNamedAction.b("", num), (versionEntry as sprὓ).ᜅ());
        }
        if (!value.StartsWith(PdfNamedAction.b("", num)))
        {
            return pdfVersion;
        }
        value = indirectNumberParser.ᜂ();
        if (value == null)
        {
            return pdfVersion;
        }
        // If the header's token sorts before the catalog-derived string under string.Compare, the
        // catalog string is looked up instead.
        if (C_0 != string.Empty && string.Compare(value, C_0) < 0)
        {
            value = C_0;
        }
        // The eight-entry table is built once and cached in a static field, so later calls and
        // other documents reuse it.
        if (spr᳕.tct == null)
        {
            Dictionary<string, int> versions = new Dictionary<string, int>(8);
            versions.Add(PdfNamedAction.b("", num), 0);
            versions.Add(PdfNamedAction.b("", num), 1);
            versions.Add(PdfNamedAction.b("", num), 2);
            versions.Add(PdfNamedAction.b("", num), 3);
            versions.Add(PdfNamedAction.b("", num), 4);
            versions.Add(PdfNamedAction.b("", num), 5);
            versions.Add(PdfNamedAction.b("", num), 6);
            versions.Add(PdfNamedAction.b("", num), 7);
            spr᳕.tct = versions;
        }
        int versionIndex;
        // A string that is not in the table falls back to Version1_5.
        if (!spr᳕.tct.TryGetValue(value, out versionIndex))
        {
            return pdfVersion;
        }
        switch (versionIndex)
        {
            case 0:
                pdfVersion = PdfVersion.Version1_0;
                break;
            case 1:
                pdfVersion = PdfVersion.Version1_1;
                break;
            case 2:
                pdfVersion = PdfVersion.Version1_2;
                // Only the 1.2 case has a side effect: during load, it turns off incremental
                // update, so Save later takes the full-rewrite path.
                if (checkIncremental)
                {
                    base.FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3:
                pdfVersion = PdfVersion.Version1_3;
                break;
            case 4:
                pdfVersion = PdfVersion.Version1_4;
                break;
            case 5:
                pdfVersion = PdfVersion.Version1_5;
                break;
            case 6:
                pdfVersion = PdfVersion.Version1_6;
                break;
            case 7:
                pdfVersion = PdfVersion.Version1_7;
                break;
        }
        return pdfVersion;
    }

    /// <summary>
    /// Wraps the root dictionary and records a mapping from the original dictionary to the wrapper
    /// in PdfObjects, then checks the catalog for entries that set HasPendingChanges.
    /// </summary>
    private sprᲅ CreateCatalog()
    {
        sprᲅ catalog = new sprᲅ(this, base.CrossTable.ᜊ());
        base.PdfObjects.ᜀ((IPdfPrimitive)base.CrossTable.ᜊ(), (IPdfPrimitive)catalog);
        PdfDictionary G_0 = catalog;
        if (G_0 != null)
        {
            this.CheckForPendingChanges(G_0);
        }
        return catalog;
    }

    /// <summary>
    /// Inspects a catalog entry, either a direct dictionary or one reached through a reference, and
    /// sets HasPendingChanges when it contains certain keys. A second entry is checked the same way
    /// only while the flag is still false. The method never sets the flag back to false.
    /// </summary>
    private void CheckForPendingChanges(PdfDictionary catalog)
    {
        int num2 = 4;
        if (catalog.ᜆ(PdfNamedAction.b("", num2)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("", num2)) is sprᵷ)
            {
                sprᵷ reference = catalog.ᜈ(PdfNamedAction.b("", num2)) as sprᵷ;
                PdfDictionary target = reference.ᜅ() as PdfDictionary;
                if (target != null && target.ᜆ(PdfNamedAction.b("", num2)))
                {
                    this.HasPendingChanges = true;
                }
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", num2)) is PdfDictionary)
            {
                PdfDictionary target = catalog.ᜈ(PdfNamedAction.b("", num2)) as PdfDictionary;
                if (target.ᜆ(PdfNamedAction.b("", num2)))
                {
                    this.HasPendingChanges = true;
                }
                else if (target.ᜆ(PdfNamedAction.b("", num2)))
                {
                    this.HasPendingChanges = true;
                }
            }
        }
        // Once the first check has set the flag, the second check would change nothing, so the
        // method returns early.
        if (this.HasPendingChanges)
        {
            return;
        }
        if (!catalog.ᜆ(PdfNamedAction.b("", num2)))
        {
            return;
        }
        if (catalog.ᜈ(PdfNamedAction.b("", num2)) is sprᵷ)
        {
            sprᵷ refPages = catalog.ᜈ(PdfNamedAction.b("", num2)) as sprᵷ;
            PdfDictionary oldPages = refPages.ᜅ() as PdfDictionary;
            if (oldPages != null && oldPages.ᜆ(PdfNamedAction.b("", num2)))
            {
                this.HasPendingChanges = true;
                return;
            }
            if (oldPages != null && oldPages.ᜆ(PdfNamedAction.b("", num2)))
            {
                this.HasPendingChanges = true;
            }
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", num2)) is PdfDictionary)
        {
            PdfDictionary oldPages = catalog.ᜈ(PdfNamedAction.b("", num2)) as PdfDictionary;
            if (oldPages.ᜆ(PdfNamedAction.b("", num2)))
            {
                this.HasPendingChanges = true;
                return;
            }
            if (oldPages.ᜆ(PdfNamedAction.b("", num2)))
            {
                this.HasPendingChanges = true;
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's information entry. A direct value is wrapped in a new reference and
    /// the resolved dictionary is registered with the cross table. For encrypted files that have
    /// XMP metadata, XMP values are copied into the information dictionary. A value is copied only
    /// when its key already exists and the XMP value is non-empty and different. Finally, the
    /// information dictionary is wrapped and mapped in PdfObjects.
    /// </summary>
    private void SyncXmpMetadata()
    {
        int num = 2;
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = base.CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", num));
        if (infoEntry != null)
        {
            if (infoEntry is sprᵷ)
            {
                info = PdfObjectReader.ᜂ(infoEntry) as PdfDictionary;
            }
            else
            {
                sprᵷ reference = new sprᵷ(infoEntry);
                info = PdfObjectReader.ᜂ((IPdfPrimitive)reference) as PdfDictionary;
                if (info != null)
                {
                    base.CrossTable.ott().ᜃ(info);
                }
            }
        }
        if (info != null && this.isEncrypted && base.Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = base.Catalog.ᜊ();
            if (info.ᜆ(PdfNamedAction.b("", num))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", num)) as PdfNameValue).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive)new PdfNameValue(metadata.PDFSchema.ᜅ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", num))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", num)) as PdfNameValue).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive)new PdfNameValue(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (info.ᜆ(PdfNamedAction.b("", num))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", num)) as PdfNameValue).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive)new PdfNameValue(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", num))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", num)) as PdfNameValue).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive)new PdfNameValue(metadata.BasicSchema.ᜌ()));
            }
            // Dates are compared through their default ToString form and written back with a
            // format string, so the stored value can differ in form from the value it was compared
            // with.
            if (info.ᜆ(PdfNamedAction.b("", num)) && metadata.BasicSchema != null)
            {
                DateTime createDate = metadata.BasicSchema.ᜅ();
                if (createDate.ToString() != string.Empty)
                {
                    DateTime currentCreateDate = metadata.BasicSchema.ᜅ();
                    if (currentCreateDate.ToString() != (info.ᜈ(PdfNamedAction.b("", num)) as PdfNameValue).ᜆ())
                    {
                        DateTime newCreateDate = metadata.BasicSchema.ᜅ();
                        info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive)new PdfNameValue(newCreateDate.ToString(PdfNamedAction.b("", num))));
                    }
                }
            }
            if (info.ᜆ(PdfNamedAction.b("", num)) && metadata.BasicSchema != null)
            {
                DateTime modifyDate = metadata.BasicSchema.ᜋ();
                if (modifyDate.ToString() != string.Empty)
                {
                    DateTime currentModifyDate = metadata.BasicSchema.ᜋ();
                    if (currentModifyDate.ToString() != (info.ᜈ(PdfNamedAction.b("", num)) as PdfNameValue).ᜆ())
                    {
                        DateTime newModifyDate = metadata.BasicSchema.ᜋ();
                        info.ᜀ(PdfNamedAction.b("", num), (IPdfPrimitive)new PdfNameValue(newModifyDate.ToString(PdfNamedAction.b("", num))));
                    }
                }
            }
        }
        // Without an information dictionary, documentInformation stays null and
        // GetDocumentInformation decides later.
        if (info != null)
        {
            this.documentInformation = new PdfDocumentInformation(info, base.Catalog);
            base.PdfObjects.ᜀ((IPdfPrimitive)info, ((IPdfWrapper)this.documentInformation).ᜀ());
        }
    }

    /// <summary>
    /// Returns false and changes nothing when there is no encryption dictionary. Otherwise a null
    /// password becomes an empty string, and the trailer's ID entry is required. The first ID
    /// element and the password go to the encryptor, and a rejected password throws
    /// PdfDocumentException. On success, security is installed both on the document and on the
    /// cross table, and the method returns true.
    /// </summary>
    private bool Decrypt()
    {
        int num = 0;
        bool encrypted = false;
        PdfDictionary trailer = base.CrossTable.ᜋ();
        PdfDictionary encryptDictionary = base.CrossTable.ᜇ();
        if (encryptDictionary == null)
        {
            return encrypted;
        }
        if (this.password == null)
        {
            this.password = string.Empty;
        }
        IPdfPrimitive idEntry = trailer.ᜈ(PdfNamedAction.b("", num));
        // A missing ID entry throws PdfDocumentException before any key check is attempted.
        if (idEntry == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", num));
        }
        PdfArray ids = idEntry as PdfArray;
        PdfNameValue firstId = ids.ᜂ(0) as PdfNameValue;
        encrypted = true;
        sprᰭ encryptor = new sprᰭ();
        // An optional boolean in the encryption dictionary is passed to the encryptor before the
        // dictionary itself.
        if (encryptDictionary.ᜆ(PdfNamedAction.b("", num)))
        {
            encryptor.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", num)) as PdfBooleanValue).ᜃ());
        }
        encryptor.ᜁ(encryptDictionary);
        if (!encryptor.ᜀ(this.password, firstId))
        {
            throw new PdfDocumentException(PdfNamedAction.b("", num));
        }
        encryptDictionary.ᜃ(false);
        PdfSecurity pdfSecurity = new PdfSecurity();
        pdfSecurity.Encryptor = encryptor;
        base.ᜀ(pdfSecurity);
        base.CrossTable.ᜀ(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Resolves a catalog dictionary and reads an array entry from it, which stays an empty array
    /// when the entry is absent. When that array is empty and the catalog has an alternative key,
    /// the result is the dictionary resolved from that key instead. For example, a dictionary with
    /// zero entries in its array plus the alternative key returns the alternative dictionary.
    /// </summary>
    internal PdfDictionary GetPagesDictionary()
    {
        int num = 2;
        sprᲅ catalog = base.Catalog;
        PdfDictionary result = PdfObjectReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", num))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (result != null && result.ᜆ(PdfNamedAction.b("", num)))
        {
            fields = result.ᜈ(PdfNamedAction.b("", num)) as PdfArray;
        }
        if (catalog.ᜆ(PdfNamedAction.b("", num)) && fields.ᜉ() == 0)
        {
            result = PdfObjectReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", num))) as PdfDictionary;
        }
        return result;
    }

    /// <summary>
    /// Returns null when the catalog entry is absent or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        int num = 10;
        sprᲅ catalog = base.Catalog;
        PdfDictionary result = PdfObjectReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", num))) as PdfDictionary;
        return result;
    }

    /// <summary>
    /// The page index is rebuilt before the cross table is written, so the new array is included in
    /// the output. The trailer built from the writer then replaces the document's current trailer.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ((PdfDocumentBase)this);
        if (this.pageNumbersChanged)
        {
            this.RebuildPageIndex();
        }
        base.CrossTable.ᜅ(writer);
        sprỐ writtenTrailer = new sprỐ(writer);
        base.ᜀ(writtenTrailer);
    }

    /// <summary>
    /// Reads the whole source from offset 0 into one buffer and writes it out, which leaves the
    /// source stream positioned at its end.
    /// </summary>
    private void CopySourceTo(PdfWriter writer)
    {
        long num = this.sourceStream.Length;
        byte[] buffer = new byte[num];
        this.sourceStream.Position = 0L;
        this.sourceStream.Read(buffer, 0, (int)num);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Reads the whole input from position 0, so the stream must support Length and Position, which
    /// non-seekable streams do not. It then drops trailing zero bytes and writes the rest into a
    /// new MemoryStream whose position is left at its end. Example: 10 bytes whose last three are
    /// zero give index 6 and a 7-byte stream; an all-zero input gives index -1 and an empty stream.
    /// </summary>
    private Stream TrimTrailingZeros(Stream input)
    {
        byte[] buffer;
        int index;
        byte[] buffer2;
        MemoryStream stream;
        buffer = new byte[input.Length];
        input.Position = 0L;
        input.Read(buffer, 0, buffer.Length);
        for (index = (buffer.Length - 1); (index >= 0) && (buffer[index] == 0); index--)
        {
        }
        buffer2 = new byte[(index + 1)];
        Array.Copy(buffer, buffer2, (index + 1));
        buffer = null;
        stream = new MemoryStream();
        stream.Write(buffer2, 0, buffer2.Length);
        buffer2 = null;
        return stream;
    }
}
