/*
 * Loads a PDF from a file path, byte array or stream by first copying the source into a private
 * in-memory stream (readerStream); LoadDocument then builds the object reader, security state,
 * catalog, document information, file version and tagged flag from it, in a fixed order. Form,
 * attachments, bookmarks, links, conformance level and document information are built lazily from
 * the catalog on first access and cached in fields. Save either appends an incremental update
 * after the original bytes or rewrites everything through a temporary object reader, and
 * SaveToFile drives it for readerStream or filePath. The signature helpers find signature
 * dictionaries among the form's fields and check signed byte ranges against readerStream. Cleanup,
 * reached from Dispose3 or the finalizer, releases page renderers and streams exactly once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex.Actions;

/// <summary>
/// Represents a PDF document loaded from an existing source.
/// </summary>
internal class LoadedDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
    /// <summary>
    /// Only DetectClosedState sets this to true during load; nothing in this class resets it to
    /// false.
    /// </summary>
    private bool isClosed;
    private LanvoDex.PdfPageNumber pageNumber;
    /// <summary>
    /// Every PageNumber assignment is appended here, and BuildPageNumberTree reads the entries by
    /// index.
    /// </summary>
    private LanvoDex.PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// When true, WriteDocument rebuilds the page number tree before the cross table is written.
    /// </summary>
    private bool pageNumbersChanged;
    private string sourceName;
    private LanvoDex.Attachments.PdfAttachmentCollection attachments;
    private LanvoDex.Graphics.PdfColorSpace colorSpace;
    private bool isTagged;
    private LanvoDex.Widget.PdfFormWidget form;
    /// <summary>
    /// Makes CollectPageFields run at most once, even when it finds no fields and form stays null.
    /// </summary>
    private bool pageFieldsCollected;
    private LanvoDex.Bookmarks.PdfBookmarkCollection bookmarks;
    private DocumentLinks documentLinks;
    private LanvoDex.PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Cleanup closes readerStream only when this is true, so a document that does not own its copy
    /// leaves it open.
    /// </summary>
    private bool closeReaderStream;
    /// <summary>
    /// Set only by the path constructors, so SaveToFile's rewrite-to-file step is skipped for byte
    /// and stream sources.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Target of the non-incremental branch of SaveToFile, and closed and cleared by Cleanup.
    /// </summary>
    private MemoryStream saveBuffer;
    /// <summary>
    /// Passed by reference to Security.dfb during LoadDocument, so it must be assigned before
    /// LoadDocument runs.
    /// </summary>
    private string password;
    /// <summary>
    /// The in-memory copy made by CopyToMemory, which the version check, signature checks and
    /// incremental saves all read.
    /// </summary>
    private Stream readerStream;
    private bool isEncrypted;
    /// <summary>
    /// Set to true when Save takes the incremental path that appends to the original bytes.
    /// </summary>
    private bool incrementalSaved;
    /// <summary>
    /// Guards Cleanup so that repeated calls, or the finalizer after Dispose3, do nothing.
    /// </summary>
    private bool isDisposed;
    private LanvoDex.PdfDocumentInformation documentInformation;

    #region internalProperties

    internal bool IsClosed
    {
        get
        {
            return isClosed;
        }
        set
        {
            isClosed = value;
        }
    }

    /// <summary>
    /// Each assignment appends to pageNumbers rather than replacing a value, so assigning twice
    /// adds two entries for BuildPageNumberTree.
    /// </summary>
    public override LanvoDex.PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            if (pageNumbers == null)
                pageNumbers = new LanvoDex.PdfPageNumberCollection();
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    internal string SourceName
    {
        get
        {
            return sourceName;
        }
        set
        {
            sourceName = value;
        }
    }

    /// <summary>
    /// When the catalog yields an attachments dictionary, the existing entries are wrapped and
    /// registered with Catalog.anev; otherwise CreateAttachmentCollection builds an empty
    /// collection and assigns the field itself. Either way the result is cached.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary names = GetAttachmentsDictionary();
                if (names != null)
                {
                    attachments = new LanvoDex.Attachments.PdfAttachmentCollection(names, CrossTable);
                    Catalog.anev(attachments);
                }
                else
                    CreateAttachmentCollection();
            }
            return attachments;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept, and any other value both reads and stores as RGB, so
    /// setting a different color space leaves RGB in the field.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB || colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK || colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale)
                return colorSpace;
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        set
        {
            if (value == LanvoDex.Graphics.PdfColorSpace.RGB || value == LanvoDex.Graphics.PdfColorSpace.CMYK || value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
                colorSpace = value;
            else
                colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
        }
    }

    public bool IsTagged
    {
        get
        {
            return isTagged;
        }
        set
        {
            isTagged = value;
        }
    }

    /// <summary>
    /// Tries three sources in order: the dictionary from GetPageTree, then a new empty widget
    /// stored in the catalog when IsTagged is true, then a single scan of page annotations by
    /// CollectPageFields. The getter can still return null when none of them produces a form.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form
    {
        get
        {
            if (form == null)
            {
                PdfDictionary acroForm = GetPageTree();
                if (acroForm != null)
                {
                    form = new LanvoDex.Widget.PdfFormWidget(acroForm, CrossTable);
                    Catalog.anev(form);
                }
                else if (IsTagged)
                {
                    form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.jmt(PdfNamedAction.b("", 18), new PdfReferenceHolder((PdfElement)form));
                    Catalog.anev(form);
                }

                // The flag is set before the scan, so a scan that finds nothing is never repeated
                // on later reads.
                if (form == null && !pageFieldsCollected)
                {
                    pageFieldsCollected = true;
                    CollectPageFields();
                }
            }
            return form;
        }
    }

    /// <summary>
    /// An existing outline entry is resolved through PdfObjectReader.agcr, wrapped and passed to
    /// atmu; without one, CreateBookmarks assigns and registers a new empty collection.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.jmw(PdfNamedAction.b("", 0)))
                {
                    PdfDictionary outlines = PdfObjectReader.agcr(Catalog.jml(PdfNamedAction.b("", 0))) as PdfDictionary;
                    bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.atmu();
                }
                else
                    bookmarks = CreateBookmarks();
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Created on first access with this document as its owner, then reused.
    /// </summary>
    internal DocumentLinks DocumentLinks
    {
        get
        {
            if (documentLinks == null)
                documentLinks = new DocumentLinks(this);
            return documentLinks;
        }
    }

    public override LanvoDex.PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Only a level other than None is cached, so a document with no detected level is
            // scanned again on every read.
            if (conformanceLevel != LanvoDex.PdfConformanceLevel.None)
                return conformanceLevel;

            // First pass: each dictionary in the catalog array is tested by its name entry, and
            // the first match sets Pdf_A1B, or Pdf_X1A2001 when the info dictionary also has a
            // matching string entry.
            PdfArray metadataArray = Catalog.jml(PdfNamedAction.b("", 15)) as PdfArray;
            if (metadataArray != null)
            {
                for (int i = 0; i < metadataArray.aneg(); i++)
                {
                    PdfDictionary entry = metadataArray.anef(i) as PdfDictionary;
                    if (entry == null)
                        continue;
                    PdfName type = entry.jml(PdfNamedAction.b("", 15)) as PdfName;
                    if (type.ackx() == PdfNamedAction.b("", 15))
                    {
                        conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (type.ackx() == PdfNamedAction.b("", 15) && DocumentInformation.Dictionary.jmw(PdfNamedAction.b("", 15)))
                    {
                        FontTextHelper trapped = DocumentInformation.Dictionary.jml(PdfNamedAction.b("", 15)) as FontTextHelper;
                        if (trapped.lsh() == PdfNamedAction.b("", 15))
                        {
                            conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // Second pass over the XMP metadata runs when the catalog array is absent or the first
            // pass chose Pdf_A1B. It looks at grandchildren of Xmpmeta, first in their attributes
            // and then in child elements.
            if (metadataArray == null || conformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1B)
            {
                string partKey = PdfNamedAction.b("", 15);
                string conformanceKey = PdfNamedAction.b("", 15);
                XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                foreach (XmlNode child in xmpMeta.ChildNodes)
                {
                    foreach (XmlNode node in child.ChildNodes)
                    {
                        XmlAttribute partAttr = node.Attributes[partKey];
                        XmlAttribute conformanceAttr = node.Attributes[conformanceKey];
                        //Pdf type and pdf version defined in attributes
                        if (partAttr != null && conformanceAttr != null && partAttr.Value == PdfNamedAction.b("", 15) && conformanceAttr.Value == PdfNamedAction.b("", 15))
                        {
                            conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        // Child-element matching is tried only for nodes whose inner XML contains
                        // the marker string, which skips unrelated nodes cheaply.
                        if (!node.InnerXml.Contains(PdfNamedAction.b("", 15)))
                            continue;
                        //Pdf type and pdf version defined in child nodes
                        if (node[partKey] != null && node[partKey].InnerText == PdfNamedAction.b("", 15) && node[conformanceKey] != null && node[conformanceKey].InnerText == PdfNamedAction.b("", 15))
                        {
                            conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (node[partKey] != null && node[partKey].InnerText == PdfNamedAction.b("", 15) && node[conformanceKey] != null && node[conformanceKey].InnerText == PdfNamedAction.b("", 15))
                        {
                            conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
                // If the XMP scan matches nothing, the result becomes None, which also overrides a
                // Pdf_A1B found in the first pass.
                if (!found)
                    conformanceLevel = LanvoDex.PdfConformanceLevel.None;
            }
            return conformanceLevel;
        }
        set
        {
            conformanceLevel = value;
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
    }

    /// <summary>
    /// LoadInformation normally fills this during load; the lazy path reads the trailer's info
    /// entry and falls back to the base implementation when it does not resolve to a dictionary.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.agct();
                PdfDictionary info = PdfObjectReader.agcr(trailer.jml(PdfNamedAction.b("", 16))) as PdfDictionary;
                if (info == null)
                    documentInformation = base.DocumentInformation;
                else
                    documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
            }
            return documentInformation;
        }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance from a file.
    /// </summary>
    /// <param name="fileName">The absolute file path.</param>
    public LoadedDocument(string fileName) : this(LoadFromFile(fileName), true)
    {
        // The chained constructor disposes the FileStream returned by LoadFromFile after copying
        // it, and the memory copy is owned and later closed by Cleanup.
        closeReaderStream = true;
        filePath = fileName;
    }

    /// <summary>
    /// Initializes a new instance from a file.
    /// </summary>
    /// <param name="path">The absolute file path.</param>
    /// <param name="password">A user password to open the pdf document with.</param>
    public LoadedDocument(string path, string password)
        : this(LoadFromFile(path), password)
    {
        closeReaderStream = true;
        SourceName = password;
        filePath = path;
    }

    /// <summary>
    /// Initializes a new instance from a byte array.
    /// </summary>
    public LoadedDocument(byte[] bytes)
        : this(LoadFromBytes(bytes), true)
    {
        // The MemoryStream wrapping the caller's array is disposed after copying, so the document
        // keeps no reference to that array through readerStream.
        closeReaderStream = true;
    }

    /// <summary>
    /// Initializes a new instance from a byte array.
    /// </summary>
    /// <param name="bytes">A byte array.</param>
    /// <param name="password">A user password to open the pdf document with.</param>
    public LoadedDocument(byte[] bytes, string password)
        : this(LoadFromBytes(bytes), password)
    {
        SourceName = password;
        closeReaderStream = true;
    }

    /// <summary>
    /// Reads the pdf document from a stream.
    /// </summary>
    internal LoadedDocument(Stream stream, bool closeSource)
    {
        // saveBuffer is created before the null check, so every constructed instance has one for
        // SaveToFile.
        this.saveBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        // The copy is taken before the source may be disposed, and it drops trailing zero bytes,
        // so later offsets refer to the trimmed content.
        Stream copy = CopyToMemory(stream);
        if (closeSource)
            stream.Dispose();
        LoadDocument(copy);
    }

    /// <summary>
    /// Reads the pdf document from a stream.
    /// </summary>
    internal LoadedDocument(Stream stream, string password, bool closeSource)
    {
        this.saveBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        Stream copy = CopyToMemory(stream);
        if (closeSource)
            stream.Dispose();
        // Stored before LoadDocument because Security.dfb reads it by reference there.
        this.password = password;
        LoadDocument(copy);
    }

    /// <summary>
    /// Reads the pdf document from a stream.
    /// </summary>
    public LoadedDocument(Stream stream)
    {
        this.saveBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        Stream copy = CopyToMemory(stream);
        LoadDocument(copy);
        // Set only after LoadDocument succeeds; the caller's stream itself is never disposed by
        // this constructor.
        closeReaderStream = true;
    }

    /// <summary>
    /// Reads the pdf document from a stream.
    /// </summary>
    public LoadedDocument(Stream stream, string password)
    {
        this.saveBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        // Unlike the internal overload, a null password is rejected here. closeReaderStream stays
        // false, so Cleanup leaves readerStream open.
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        this.password = password;
        Stream copy = CopyToMemory(stream);
        LoadDocument(copy);
    }

    /// <summary>
    /// Passes false, so page renderers are not touched from the finalizer, but owned streams are
    /// still closed.
    /// </summary>
    ~LoadedDocument()
    {
        Cleanup(false);
    }

    #region StaticMethods

    /// <summary>
    /// Loads a pdf document from a file.
    /// </summary>
    /// <param name="fileName">The absolute file path.</param>
    /// <returns>A stream containing the loaded document.</returns>
    private static Stream LoadFromFile(string fileName)
    {
        if (fileName == null)
            throw new System.ArgumentNullException(PdfNamedAction.b("", 7));
        // A missing file is reported as ArgumentException rather than FileNotFoundException.
        if (!System.IO.File.Exists(fileName))
        {
            throw new System.ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        }
        else
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
            // A nonzero ReadOnly bit means the file carries the read-only attribute.
            bool isReadOnly = !((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) == 0);
            if (isReadOnly)
            {
                return fileInfo.OpenRead();
            }
            else
            {
                try
                {
                    // Writable files are opened read-only while other readers are still allowed;
                    // if that sharing mode raises IOException, OpenRead is tried instead. Every
                    // branch returns a read-only stream, and the constructor disposes it after
                    // copying.
                    return fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                }
                catch (System.IO.IOException)
                {
                    return fileInfo.OpenRead();
                }
            }
        }
    }

    private static Stream LoadFromBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        // MemoryStream(byte[]) uses the array without copying, but the constructor copies it again
        // through CopyToMemory.
        MemoryStream ms = new System.IO.MemoryStream(bytes);
        return ms;
    }

    #endregion

    /// <summary>
    /// Uses a throwaway widget to test whether each terminal annotation is a field. On the first
    /// hit, form is created and registered, and every matching annotation and field is then added
    /// to it.
    /// </summary>
    private void CollectPageFields()
    {
        LanvoDex.Widget.PdfFormWidget pageForm = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        LanvoDex.Fields.PdfField field = null;
        // When the static PdfPageBase.cot flag is set, no pages are scanned and form stays null.
        if (LanvoDex.PdfPageBase.cot)
            return;
        for (int i = 0; i < Pages.Count; i++)
        {
            // Pages that are not PdfPageWidget instances have no terminal annotations to check and
            // are skipped.
            LanvoDex.PdfPageWidget page = Pages[i] as LanvoDex.PdfPageWidget;
            if (page == null)
                continue;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = pageForm.FieldsWidget.awec(annotation);
                if (field == null)
                    continue;
                if (form == null)
                {
                    form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.anev(form);
                }
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.awec(field);
            }
        }
    }

    /// <summary>
    /// Saves the document back to its source.
    /// </summary>
    public void SaveToFile()
    {
        // Requires a writable readerStream; the MemoryStream built by CopyToMemory is writable, so
        // this check only matters if readerStream was replaced.
        readerStream.Position = 0L;
        if (!readerStream.CanWrite)
            throw new LanvoDex.Exceptions.PdfException(PdfNamedAction.b("", 11));

        using (PdfWriter writer = new PdfWriter(readerStream))
        {
            // Incremental in-place save needs the security state to match the one detected at
            // load, the encryptor check not to block it, incremental update to be enabled, and a
            // writable stream. Otherwise the document is saved to saveBuffer.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.aovi())
                && FileStructure.IncrementalUpdate
                && readerStream.CanWrite)
            {
                writer.adsn(0L);
                Save(readerStream);
                return;
            }

            Save(saveBuffer);
            // Only path-based instances have filePath, so byte and stream documents stop after
            // writing saveBuffer.
            if (string.IsNullOrEmpty(filePath))
                return;
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                int length = (int)readerStream.Length;
                readerStream.Position = 0L;
                byte[] buffer = new byte[length];
                readerStream.Read(buffer, 0, length);
                fileStream.Write(buffer, 0, length);
                fileStream.Flush();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists; otherwise the new empty widget is stored by
    /// reference in the catalog and registered with Catalog.anev, so later Form reads return it.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (form == null)
        {
            form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.jmt(PdfNamedAction.b("", 4), new PdfReferenceHolder((PdfElement)form));
            Catalog.anev(form);
        }
    }

    internal override bool VerifySignature(string sFieldName)
    {
        if (sFieldName == null || sFieldName == "")
            throw new ArgumentException(PdfNamedAction.b("", 11));
        // Reading Form may trigger the lazy form discovery, including the page annotation scan.
        LanvoDex.Widget.PdfFormWidget pForm = (LanvoDex.Widget.PdfFormWidget)Form;
        // A form that exists but has no fields is reported as ApplicationException rather than as
        // an invalid signature.
        if (pForm != null && (pForm.FieldsWidget == null || pForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 11));
        LanvoDex.Widget.PdfSignatureFieldWidget psign = FindSignatureField(pForm, sFieldName);
        if (psign == null)
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 11), sFieldName));
        PdfDictionary pDictionary = psign.Dictionary;
        bool pRet;
        try
        {
            PdfDictionary sign;
            // The signature entry may be an indirect reference, resolved with ajvi, or a direct
            // dictionary; anything else yields false.
            if (pDictionary.jml(PdfNamedAction.b("", 11)) is PdfReferenceHolder)
                sign = (pDictionary.jml(PdfNamedAction.b("", 11)) as PdfReferenceHolder).ajvi() as PdfDictionary;
            else
                sign = pDictionary.jml(PdfNamedAction.b("", 11)) as PdfDictionary;
            if (sign == null)
                return false;

            PdfArray pByteRange = sign.jml(PdfNamedAction.b("", 11)) as PdfArray;
            // GetSignedBytes validates the byte range before reading it, and the security handler
            // built from the signature dictionary checks those bytes.
            byte[] fileCont = GetSignedBytes(pByteRange);
            bool valid = PdfSecurityHandler.ony(sign).__nef2d127de37b942baad06145(fileCont);
            if (valid)
            {
                // A cryptographically valid signature is also required to cover the stream to its
                // end. For example, byte range 0 100 300 50 ends at 350, so a 400-byte
                // readerStream makes the result false, as happens after bytes are appended
                // following signing.
                int pTail = 0;
                if (pByteRange.aneg() >= 2)
                {
                    int start = (pByteRange.anef(pByteRange.aneg() - 2) as PdfNumber).ackl();
                    int length = (pByteRange.anef(pByteRange.aneg() - 1) as PdfNumber).ackl();
                    pTail = start + length;
                }
                if (readerStream.Length != pTail)
                    valid = false;
            }
            pRet = valid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 11), sFieldName));
        }
        return pRet;
    }

    /// <summary>
    /// Simply negates VerifySignature, so its exceptions for empty names, empty forms and unknown
    /// fields propagate unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string sFieldName)
    {
        return !VerifySignature(sFieldName);
    }

    /// <summary>
    /// Returns the first signature field whose Signature.SignatureName matches, or whose dictionary
    /// string entry matches; non-signature fields are skipped, and null means no match.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget pForm, string sName)
    {
        for (int j = 0; j < pForm.FieldsWidget.Count; j++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget pSign = pForm.FieldsWidget[j] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (pSign == null)
                continue;
            PdfDictionary pDic = pSign.Dictionary;
            if (pSign.Signature != null && pSign.Signature.SignatureName == sName)
                return pSign;
            if (pDic != null && pDic.jml(PdfNamedAction.b("", 10)) != null
                && (pDic.jml(PdfNamedAction.b("", 10)) as FontTextHelper).lsh() == sName)
                return pSign;
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as a signature field's kids array holds a kid whose resolved string
    /// entry equals the constant. Failing that, it returns true only when the catalog entry
    /// resolves to a dictionary that contains the key.
    /// </summary>
    internal bool HasAnySignature()
    {
        LanvoDex.Widget.PdfFormWidget pForm = (LanvoDex.Widget.PdfFormWidget)Form;
        if (pForm != null && (pForm.FieldsWidget == null || pForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 17));
        for (int i = 0; i < pForm.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget pSign = pForm.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (pSign == null)
                continue;
            PdfDictionary pDic = pSign.Dictionary;
            if (!pDic.jmw(PdfNamedAction.b("", 17)))
                continue;
            PdfArray kids = PdfObjectReader.agcr(pDic.jml(PdfNamedAction.b("", 17))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.jmw(PdfNamedAction.b("", 17))
                    && (PdfObjectReader.agcr(kid.jml(PdfNamedAction.b("", 17))) as FontTextHelper).lsh() == PdfNamedAction.b("", 17))
                    return true;
            }
        }
        PdfDictionary acroForm = PdfObjectReader.agcr(Catalog.jml(PdfNamedAction.b("", 17))) as PdfDictionary;
        if (acroForm == null || !acroForm.jmw(PdfNamedAction.b("", 17)))
            return false;
        return true;
    }

    /// <summary>
    /// Removes from the form each signature field that has a kid matching the same test as
    /// HasAnySignature, then deletes the key from the resolved catalog dictionary when present.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        LanvoDex.Widget.PdfFormWidget pForm = (LanvoDex.Widget.PdfFormWidget)Form;
        if (pForm != null && (pForm.FieldsWidget == null || pForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 16));
        for (int i = 0; i < pForm.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget pSign = pForm.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (pSign == null)
                continue;
            PdfDictionary pDic = pSign.Dictionary;
            if (!pDic.jmw(PdfNamedAction.b("", 16)))
                continue;
            PdfArray kids = PdfObjectReader.agcr(pDic.jml(PdfNamedAction.b("", 16))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.jmw(PdfNamedAction.b("", 16))
                    && (PdfObjectReader.agcr(kid.jml(PdfNamedAction.b("", 16))) as FontTextHelper).lsh() == PdfNamedAction.b("", 16))
                    pForm.FieldsWidget.Remove(pSign);
            }
        }
        PdfDictionary acroForm = PdfObjectReader.agcr(Catalog.jml(PdfNamedAction.b("", 16))) as PdfDictionary;
        if (acroForm.jmw(PdfNamedAction.b("", 16)))
            acroForm.jmx(PdfNamedAction.b("", 16));
    }

    /// <summary>
    /// Get Signature Content
    /// </summary>
    internal byte[] GetSignatureContents(string fieldName)
    {
        // Returns null when the field is not found, when its content entry is a stream object, or
        // when the security handler call throws.
        PdfDictionary pSign = FindSignatureDictionary(fieldName);
        if (pSign == null)
            return null;
        try
        {
            IPdfPrimitive content = pSign.jml(PdfNamedAction.b("", 0));
            if (content is PdfStreamObject)
                return null;
            return PdfSecurityHandler.ony(pSign).__n19581e27de7ced00ff1ce50b();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Null is returned only when no dictionary is found; a missing or non-string entry makes lsm
    /// fail, and that failure surfaces as ArgumentException with the field name.
    /// </summary>
    internal byte[] GetSignatureData(string fieldName)
    {
        PdfDictionary pSign = FindSignatureDictionary(fieldName);
        if (pSign == null)
            return null;
        byte[] result;
        try
        {
            result = (pSign.jml(PdfNamedAction.b("", 10)) as FontTextHelper).lsm();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 10), fieldName));
        }
        return result;
    }

    /// <summary>
    /// Matches the field whose dictionary string entry equals fieldName exactly, then returns the
    /// referenced dictionary via ajvi or the direct dictionary; null when no field matches.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string fieldName)
    {
        if (fieldName == null || fieldName == "")
            throw new ArgumentException(PdfNamedAction.b("", 12));
        LanvoDex.Widget.PdfFormWidget pForm = (LanvoDex.Widget.PdfFormWidget)Form;
        if (pForm != null && (pForm.FieldsWidget == null || pForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 12));
        for (int i = 0; i < pForm.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget pSign = pForm.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (pSign == null)
                continue;
            PdfDictionary pDic = pSign.Dictionary;
            if (pDic == null || pDic.jml(PdfNamedAction.b("", 12)) == null)
                continue;
            if ((pDic.jml(PdfNamedAction.b("", 12)) as FontTextHelper).lsh() != fieldName)
                continue;
            if (pDic.jml(PdfNamedAction.b("", 12)) is PdfReferenceHolder)
                return (pDic.jml(PdfNamedAction.b("", 12)) as PdfReferenceHolder).ajvi() as PdfDictionary;
            return pDic.jml(PdfNamedAction.b("", 12)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// All pairs are validated before the buffer is allocated: each start and count must be
    /// non-negative, each segment must lie inside readerStream, and the running total may not
    /// exceed its length. For 0 100 300 50 on a 400-byte stream, total is 150. An odd trailing
    /// element is ignored because the loop runs length / 2 times.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        long streamLength = readerStream.Length;
        long total = 0;
        for (int j = 0; j < byteRange.aneg() / 2; j++)
        {
            int start = (byteRange.anef(2 * j) as PdfNumber).ackl();
            int count = (byteRange.anef(2 * j + 1) as PdfNumber).ackl();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
            total += count;
            if (total > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }
        int length = 0;
        byte[] signContent = new byte[total];
        length = 0;
        // For 0 100 300 50, the first segment fills offsets 0 to 99, length becomes 100, and the
        // second segment is written starting at offset 100.
        for (int j = 0; j < byteRange.aneg() / 2; j++)
        {
            ReadSegment(signContent, (byteRange.anef(2 * j) as PdfNumber).ackl(), length, (byteRange.anef(2 * j + 1) as PdfNumber).ackl());
            length = (byteRange.anef(2 * j + 1) as PdfNumber).ackl();
        }
        return signContent;
    }

    /// <summary>
    /// Saves and restores the stream position so callers keep their place. The returned count can
    /// be less than count, and GetSignedBytes does not check it.
    /// </summary>
    private int ReadSegment(byte[] buff, int index, int offset, int count)
    {
        long streamPos = readerStream.Position;
        readerStream.Seek(index, System.IO.SeekOrigin.Begin);
        int result = readerStream.Read(buff, offset, count);
        readerStream.Seek(streamPos, System.IO.SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Adds an attachment collection to the PDF document.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachmentCollection()
    {
        // Replaces any cached collection and registers the new one through Catalog.anff and
        // Catalog.aney().rxe, so calling it on a document with attachments discards the loaded
        // wrapper.
        attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.anff();
        Catalog.aney().rxe(attachments);
        return attachments;
    }

    /// <summary>
    /// Add bookmarks collection to the PDF document.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached collection and stores a reference to the new one in the catalog, so
        // it is written on save.
        bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.jmt(PdfNamedAction.b("", 6), new PdfReferenceHolder((PdfElement)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Save a PDF document to the stream.
    /// </summary>
    /// <param name="stream">Destination stream, where document will be saved.</param>
    public override void Save(Stream stream)
    {
        using (PdfWriter fileWriter = new PdfWriter(stream))
        {
            // cln runs before either save path.
            cln();
            // The incremental path also needs the header version to still equal
            // FileStructure.Version. Passing false means this re-read never turns
            // IncrementalUpdate off.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.aovi())
                && FileStructure.IncrementalUpdate
                && GetPdfVersion(false) == FileStructure.Version)
            {
                // The original bytes are copied first and the changes are appended after them, so
                // earlier byte ranges, including signed ones, stay intact.
                WriteOriginalContent(fileWriter);
                incrementalSaved = true;
                WriteDocument(fileWriter);
                return;
            }

            // The full rewrite temporarily swaps in a fresh object reader built from the
            // original's agcp and agcw results; the finally block restores the original even when
            // writing throws.
            PdfObjectReader originalTable = CrossTable;
            this.ckz(new PdfObjectReader(originalTable.agcp(), originalTable.agcw()));
            CrossTable.agcr(this);
            if (originalTable.agct() != null)
            {
                foreach (KeyValuePair<PdfName, IPdfPrimitive> firstTrailerEntry in originalTable.agct().jmv())
                {
                    // Only trailer entries whose lower-cased key equals the constant are carried
                    // into the new reader's trailer.
                    if (firstTrailerEntry.Key != null && firstTrailerEntry.Key.ackx().ToLower() == PdfNamedAction.b("", 3))
                        CrossTable.agct().jmv().Add(firstTrailerEntry.Key, firstTrailerEntry.Value);
                }
            }
            try
            {
                WriteDocument(fileWriter);
            }
            finally
            {
                this.ckz(originalTable);
            }
        }
    }

    internal override void AddFields(LanvoDex.PdfDocumentBase doc, LanvoDex.PdfPageBase page, List<LanvoDex.Fields.PdfField> Fields)
    {
        // An empty list adds nothing and creates no form; otherwise a form is ensured first,
        // because Form.Fields is used for every field.
        if (Fields.Count > 0 && Form == null)
            EnsureFormWidget();
        int start = 0, end = Fields.Count;
        while (start < end)
        {
            LanvoDex.Fields.PdfField field = Fields[start];
            Form.Fields.exu(field, page);
            start++;
        }
    }

    /// <summary>
    /// Delegates to Pages.Add, which receives the source document, page and annotation arrays.
    /// </summary>
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase doc, LanvoDex.PdfPageBase page, List<PdfArray> annotations)
    {
        return Pages.Add(doc, page, annotations);
    }

    /// <summary>
    /// Whenever Form yields no widget, EnsureFormWidget creates and registers one, so callers
    /// always receive a form.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        LanvoDex.Widget.PdfFormWidget formWidget = Form as LanvoDex.Widget.PdfFormWidget;
        if (formWidget == null)
            EnsureFormWidget();
        return Form;
    }

    /// <summary>
    /// Disposes allocated resources.
    /// </summary>
    public override void Dispose3()
    {
        // Performs the full cleanup, including page renderers, and then stops the finalizer from
        // running Cleanup again.
        Cleanup(true);
        GC.SuppressFinalize(this);
    }

    private void Cleanup(bool shouldDispose)
    {
        if (isDisposed)
            return;
        isDisposed = true;

        // Managed objects are touched only on explicit disposal; each page's RenderPage renderer
        // is disposed if present.
        if (shouldDispose && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                LanvoDex.PdfPageBase page = Pages[i];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
                page = null;
            }
        }

        // readerStream is closed only when this instance owns it, while saveBuffer is always
        // closed.
        if (closeReaderStream && readerStream != null)
        {
            readerStream.Close();
            readerStream.Dispose();
        }

        if (saveBuffer != null)
        {
            saveBuffer.Close();
            saveBuffer = null;
        }

        readerStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool disposing)
    {
        // Sections are cleared before the base close runs, and disposal follows it.
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares readerStream, saveBuffer, the form and
        // the catalog objects, and disposing either instance closes streams the other still
        // references.
        return MemberwiseClone();
    }

    /// <summary>
    /// Gets or creates the catalog dictionary and gives it a fresh numbers array, replacing any
    /// previous one. For each kid of the page tree root it appends the running start page and the
    /// matching pageNumbers entry, so kids with 3 and 2 entries give 0, n0, 3, n1.
    /// </summary>
    internal void BuildPageNumberTree()
    {
        PdfDictionary tree = Catalog.jml(PdfNamedAction.b("", 4)) as PdfDictionary;
        if (tree == null)
        {
            tree = new PdfDictionary();
            Catalog.jmk(PdfNamedAction.b("", 4), tree);
        }

        PdfArray numbers = new PdfArray();
        tree.jmk(PdfNamedAction.b("", 4), numbers);
        IPdfPrimitive pagesEntry = Catalog.jml(PdfNamedAction.b("", 4));
        PdfDictionary pages = CrossTable.agcy(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.jml(PdfNamedAction.b("", 4)) as PdfArray;
        int pageCount = 0;
        for (int i = 0; i < kids.aneg(); i++)
        {
            LanvoDex.PdfPageNumber number = pageNumbers[i];
            // A null entry is replaced by a default PdfPageNumber so every kid still gets a pair.
            if (number == null)
                number = new LanvoDex.PdfPageNumber();
            numbers.Add(new PdfNumber(pageCount));
            PdfReferenceHolder kidReference = kids.anef(i) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.agcy(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.jml(PdfNamedAction.b("", 4)) as PdfArray;
            // The running start advances by the size of the kid's own array, not by one.
            pageCount += kidPages.aneg();
            numbers.Add(((PdfElement)number).__n6b86b273ff34fce19d6b804e());
        }
    }

    private void LoadDocument(Stream stream)
    {
        // The object reader seeks around the stream, so non-seekable input is refused before any
        // state is set.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));

        // Assigned first because later steps, such as the version check in SetFileVersion, read
        // readerStream directly.
        readerStream = stream;
        PdfFileTrailer trailer = new PdfFileTrailer();
        this.ckz(trailer);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        PdfObjectReader reader = new PdfObjectReader(stream, this);
        // When the reader's agco().gpp is false, offsets are rebuilt with PdfXrefTableReader and
        // handed back through gpy before the reader is installed.
        if (!reader.agco().gpp)
        {
            PdfXrefTableReader xrefReader = new PdfXrefTableReader(stream, reader.agco());
            Dictionary<long, XrefOffsetMap.XrefOffsetEntry> offsets = xrefReader.gqx();
            reader.agco().gpy(offsets, reader);
        }
        this.ckz(reader);
        // Security runs before the catalog and information are loaded, because LoadInformation
        // branches on isEncrypted.
        isEncrypted = Security.dfb(ref password);
        // The catalog must exist before SetFileVersion, because GetPdfVersion reads a version
        // entry from Catalog.
        this.ckz(CreateTrailerObject());
        LoadInformation();
        SetFileVersion();
        LoadTaggedState();
    }

    /// <summary>
    /// Sets FileStructure.TaggedPdf from the root's boolean entry when present; it does not change
    /// the IsTagged property that Form consults.
    /// </summary>
    private void LoadTaggedState()
    {
        PdfDictionary root = CrossTable.agcl().jml(PdfNamedAction.b("", 17)) as PdfDictionary;
        if (root != null && root.jmw(PdfNamedAction.b("", 17)))
        {
            PdfBoolean marked = root.jml(PdfNamedAction.b("", 17)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.aaea();
        }
    }

    /// <summary>
    /// LoadFile is raised only around this call, and isLoading true lets a version mapped to 2
    /// disable incremental updates.
    /// </summary>
    private void SetFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = GetPdfVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Checks the pdf version.
    /// </summary>
    private LanvoDex.PdfVersion GetPdfVersion(bool isLoading)
    {
        LanvoDex.PdfVersion result = LanvoDex.PdfVersion.Version1_5;
        PdfLexer fileReader = new PdfLexer(readerStream);
        fileReader.adsu(0L);
        string version = fileReader.adsw();
        string docVersionNumber = string.Empty;

        // The catalog's version entry, resolved first if indirect, is prefixed and used instead of
        // the header version when the header string compares lower.
        if (Catalog != null && Catalog.jmw(PdfNamedAction.b("", 0)))
        {
            IPdfPrimitive objVal = Catalog.jml(PdfNamedAction.b("", 0));
            if (objVal is PdfReferenceHolder)
                objVal = (objVal as PdfReferenceHolder).ajvi();
            docVersionNumber = string.Concat(PdfNamedAction.b("", 0), (objVal as PdfName).ackx());
        }

        if (!version.StartsWith(PdfNamedAction.b("", 0)))
            return result;
        version = fileReader.adsw();
        if (version == null)
            return result;
        if (docVersionNumber != string.Empty && string.Compare(version, docVersionNumber) < 0)
            version = docVersionNumber;

        // The eight-entry map from version strings to 0 through 7 is built once and cached in the
        // static VersionMap.arnh for all instances.
        if (VersionMap.arnh == null)
        {
            Dictionary<string, int> versionDictionary = new Dictionary<string, int>(8);
            versionDictionary.Add(PdfNamedAction.b("", 0), 0);
            versionDictionary.Add(PdfNamedAction.b("", 0), 1);
            versionDictionary.Add(PdfNamedAction.b("", 0), 2);
            versionDictionary.Add(PdfNamedAction.b("", 0), 3);
            versionDictionary.Add(PdfNamedAction.b("", 0), 4);
            versionDictionary.Add(PdfNamedAction.b("", 0), 5);
            versionDictionary.Add(PdfNamedAction.b("", 0), 6);
            versionDictionary.Add(PdfNamedAction.b("", 0), 7);
            VersionMap.arnh = versionDictionary;
        }

        int intVer;
        if (!VersionMap.arnh.TryGetValue(version, out intVer))
            return result;
        switch (intVer)
        {
            case 0:
                result = LanvoDex.PdfVersion.Version1_0;
                break;
            case 1:
                result = LanvoDex.PdfVersion.Version1_1;
                break;
            case 2:
                result = LanvoDex.PdfVersion.Version1_2;
                // Only during loading, Version1_2 turns incremental update off, so later saves
                // take the full rewrite path.
                if (isLoading)
                    FileStructure.IncrementalUpdate = false;
                break;
            case 3:
                result = LanvoDex.PdfVersion.Version1_3;
                break;
            case 4:
                result = LanvoDex.PdfVersion.Version1_4;
                break;
            case 5:
                result = LanvoDex.PdfVersion.Version1_5;
                break;
            case 6:
                result = LanvoDex.PdfVersion.Version1_6;
                break;
            case 7:
                result = LanvoDex.PdfVersion.Version1_7;
                break;
        }
        return result;
    }

    /// <summary>
    /// Wraps the dictionary from CrossTable.agcl() as the catalog, records the mapping with
    /// PdfObjects.jnm, and checks it for the closed state before returning.
    /// </summary>
    private PdfTrailerObject CreateTrailerObject()
    {
        PdfTrailerObject crossTable = new PdfTrailerObject(this, CrossTable.agcl());
        PdfObjects.jnm(CrossTable.agcl(), crossTable);
        DetectClosedState(crossTable);
        return crossTable;
    }

    /// <summary>
    /// Runs two lookups of the same shape: an indirect entry is resolved with ajvi, while a direct
    /// dictionary is checked as is. A matching key sets IsClosed, and the second lookup is skipped
    /// once it is set.
    /// </summary>
    private void DetectClosedState(PdfDictionary dictionary)
    {
        if (dictionary.jmw(PdfNamedAction.b("", 1)))
        {
            if (dictionary.jml(PdfNamedAction.b("", 1)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = dictionary.jml(PdfNamedAction.b("", 1)) as PdfReferenceHolder;
                PdfDictionary entry = holder.ajvi() as PdfDictionary;
                if (entry != null && entry.jmw(PdfNamedAction.b("", 1)))
                    IsClosed = true;
            }
            else if (dictionary.jml(PdfNamedAction.b("", 1)) is PdfDictionary)
            {
                PdfDictionary entry = dictionary.jml(PdfNamedAction.b("", 1)) as PdfDictionary;
                if (entry.jmw(PdfNamedAction.b("", 1)) || entry.jmw(PdfNamedAction.b("", 1)))
                    IsClosed = true;
            }
        }

        if (IsClosed || !dictionary.jmw(PdfNamedAction.b("", 1)))
            return;

        if (dictionary.jml(PdfNamedAction.b("", 1)) is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = dictionary.jml(PdfNamedAction.b("", 1)) as PdfReferenceHolder;
            PdfDictionary entry = holder.ajvi() as PdfDictionary;
            if (entry != null && (entry.jmw(PdfNamedAction.b("", 1)) || entry.jmw(PdfNamedAction.b("", 1))))
                IsClosed = true;
        }
        else if (dictionary.jml(PdfNamedAction.b("", 1)) is PdfDictionary)
        {
            PdfDictionary entry = dictionary.jml(PdfNamedAction.b("", 1)) as PdfDictionary;
            if (entry.jmw(PdfNamedAction.b("", 1)) || entry.jmw(PdfNamedAction.b("", 1)))
                IsClosed = true;
        }
    }

    /// <summary>
    /// Loads the document information.
    /// </summary>
    private void LoadInformation()
    {
        PdfDictionary info = null;
        // A direct info entry is wrapped in a reference holder and, once it resolves to a
        // dictionary, registered with CrossTable.agcs().jnn, so it is handled like an indirect
        // one.
        IPdfPrimitive infoEntry = CrossTable.agct().jml(PdfNamedAction.b("", 11));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceHolder)
            {
                info = PdfObjectReader.agcr(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(infoEntry);
                info = PdfObjectReader.agcr(holder) as PdfDictionary;
                if (info != null)
                    CrossTable.agcs().jnn(info);
            }
        }

        // For encrypted documents with XMP metadata, each block copies one XMP value into an
        // existing info entry when that value is non-empty and differs from the stored string.
        if (info != null && isEncrypted && Catalog.anfe() != null)
        {
            LanvoDex.Xmp.XmpMetadata xmp = Catalog.anfe();

            if (info.jmw(PdfNamedAction.b("", 11)) && xmp.PDFSchema != null
                && xmp.PDFSchema.ajuv() != string.Empty
                && xmp.PDFSchema.ajuv() != (info.jml(PdfNamedAction.b("", 11)) as FontTextHelper).lsh())
                info.jmk(PdfNamedAction.b("", 11), new FontTextHelper(xmp.PDFSchema.ajuv()));

            if (info.jmw(PdfNamedAction.b("", 11)) && xmp.DublinCoreSchema.ono().ahtg() != null
                && xmp.DublinCoreSchema.ono().ahtg()[0] != string.Empty
                && xmp.DublinCoreSchema.ono().ahtg()[0] != (info.jml(PdfNamedAction.b("", 11)) as FontTextHelper).lsh())
                info.jmk(PdfNamedAction.b("", 11), new FontTextHelper(xmp.DublinCoreSchema.ono().ahtg()[0]));

            if (info.jmw(PdfNamedAction.b("", 11)) && xmp.DublinCoreSchema != null
                && xmp.DublinCoreSchema.onw().anca() != string.Empty
                && xmp.DublinCoreSchema.onw().anca() != (info.jml(PdfNamedAction.b("", 11)) as FontTextHelper).lsh())
                info.jmk(PdfNamedAction.b("", 11), new FontTextHelper(xmp.DublinCoreSchema.onw().anca()));

            if (info.jmw(PdfNamedAction.b("", 11)) && xmp.BasicSchema != null
                && xmp.BasicSchema.anbt() != string.Empty
                && xmp.BasicSchema.anbt() != (info.jml(PdfNamedAction.b("", 11)) as FontTextHelper).lsh())
                info.jmk(PdfNamedAction.b("", 11), new FontTextHelper(xmp.BasicSchema.anbt()));

            if (info.jmw(PdfNamedAction.b("", 11)) && xmp.BasicSchema != null)
            {
                DateTime created = xmp.BasicSchema.anbu();
                // Dates are compared as default DateTime.ToString text, but they are stored using
                // the format string.
                if (created.ToString() != string.Empty
                    && created.ToString() != (info.jml(PdfNamedAction.b("", 11)) as FontTextHelper).lsh())
                    info.jmk(PdfNamedAction.b("", 11), new FontTextHelper(created.ToString(PdfNamedAction.b("", 11))));
            }

            if (info.jmw(PdfNamedAction.b("", 11)) && xmp.BasicSchema != null)
            {
                DateTime modified = xmp.BasicSchema.anbw();
                if (modified.ToString() != string.Empty
                    && modified.ToString() != (info.jml(PdfNamedAction.b("", 11)) as FontTextHelper).lsh())
                    info.jmk(PdfNamedAction.b("", 11), new FontTextHelper(modified.ToString(PdfNamedAction.b("", 11))));
            }
        }

        if (info != null)
        {
            // The information object wraps the dictionary and is mapped to it with PdfObjects.jnm,
            // so the DocumentInformation getter returns this cached instance.
            documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
            PdfObjects.jnm(info, ((PdfElement)documentInformation).__n6b86b273ff34fce19d6b804e());
        }
    }

    /// <summary>
    /// Resolves one catalog entry to a dictionary and reads its array. When the array is missing or
    /// empty and the catalog has the alternative entry, that entry's dictionary is returned
    /// instead; the result may be null.
    /// </summary>
    internal PdfDictionary GetPageTree()
    {
        PdfTrailerObject catalog = Catalog;
        PdfDictionary result = PdfObjectReader.agcr(catalog.jml(PdfNamedAction.b("", 1))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (result != null && result.jmw(PdfNamedAction.b("", 1)))
            fields = result.jml(PdfNamedAction.b("", 1)) as PdfArray;
        if (catalog.jmw(PdfNamedAction.b("", 1)) && fields.aneg() == 0)
            result = PdfObjectReader.agcr(catalog.jml(PdfNamedAction.b("", 1))) as PdfDictionary;
        return result;
    }

    /// <summary>
    /// Null when the catalog entry is missing or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfTrailerObject catalog = Catalog;
        return PdfObjectReader.agcr(catalog.jml(PdfNamedAction.b("", 3))) as PdfDictionary;
    }

    private void WriteDocument(PdfWriter fileWriter)
    {
        // The page number tree is rebuilt before the cross table is written, so the new numbers
        // array goes into this save.
        fileWriter.__n4e07408562bedb8b60ce05c1(this);
        if (pageNumbersChanged)
            BuildPageNumberTree();
        CrossTable.agcu(fileWriter);
        PdfXrefSection xrefSection = new PdfXrefSection(fileWriter);
        // A new xref section bound to this writer is installed through ckz after writing.
        this.ckz(xrefSection);
    }

    /// <summary>
    /// Copies the whole readerStream into the writer and leaves its position at the end; the length
    /// is cast to int for Read.
    /// </summary>
    private void WriteOriginalContent(PdfWriter fileWriter)
    {
        long length = readerStream.Length;
        byte[] buffer = new byte[length];
        readerStream.Position = 0L;
        readerStream.Read(buffer, 0, (int)length);
        fileWriter.adsm(buffer);
    }

    /// <summary>
    /// Copies the source into memory, dropping trailing zero bytes.
    /// </summary>
    private Stream CopyToMemory(Stream source)
    {
        byte[] buffer = new byte[source.Length];
        source.Position = 0L;
        source.Read(buffer, 0, buffer.Length);
        // Trailing zero bytes are trimmed, so a 10-byte source ending in three zeros yields 7
        // bytes. The returned stream's position is at its end after Write.
        int last = buffer.Length - 1;
        while (buffer[last] == 0)
            last--;
        byte[] content = new byte[last + 1];
        Array.Copy(buffer, content, last + 1);
        buffer = null;
        MemoryStream result = new MemoryStream();
        result.Write(content, 0, content.Length);
        content = null;
        return result;
    }
}
