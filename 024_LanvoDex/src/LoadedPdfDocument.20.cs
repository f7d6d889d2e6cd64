/*
 * Opens an existing PDF from a path, a byte array or a stream, and exposes its pages, form,
 * attachments, bookmarks, metadata, signatures and conformance level, then saves it back. Most
 * constructors first copy the input through Preprocess into an in-memory stream. Load then runs a
 * fixed sequence on that source stream: cross-reference parsing, encryption check, catalog,
 * document information, header version and tagged state. Each later step depends on state set by
 * the earlier ones, such as the cross table, the security handler and FileStructure. Properties
 * build their objects lazily from the catalog on first read and cache them in fields. Save either
 * rewrites the whole document with a temporary cross table or appends an incremental update after
 * the original bytes, and Dispose releases page renderers and, when owned, the source stream.
 */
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
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
    #region Properties
    /// <summary>
    /// Backed by the modified field; during load CheckModified sets it to true when certain catalog
    /// entries are present.
    /// </summary>
    internal bool IsModified
    {
        get
        {
            return modified;
        }
        set
        {
            modified = value;
        }
    }

    /// <summary>
    /// Setting does not change what the getter returns: each assignment is appended to pageNumbers
    /// (created on first use) and sets pageNumbersAdded. That flag makes WriteDocument call
    /// BuildPageTree, which reads the queued entries by position, so two assignments queue two
    /// entries for the first two page-tree kids.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersAdded = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Stored for reference only; the string-password constructors assign it after loading, while
    /// decryption during Load reads openPassword.
    /// </summary>
    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    /// <summary>
    /// Built once from the catalog's names dictionary. When that dictionary is missing, the
    /// property returns null and retries on the next read, because the field stays null.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionaryObject names = GetNamesDictionary();
                if (names != null)
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.ᜀ(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale survive; any other value is stored as RGB, and an unexpected
    /// stored value also reads back as RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
            }
            else
            {
                colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    /// <summary>
    /// Wraps the existing AcroForm dictionary on first read and returns null when the document has
    /// none, so callers that need a form go through InitializeForm or GetForm.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form == null)
            {
                PdfDictionaryObject acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    form = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.ᜀ(form);
                    // Unless the static PdfPageBase.qly flag is set, the new form is followed by a
                    // qnl call on every page of the document that owns the form's cross table;
                    // pages that are not PdfPageWidget are skipped.
                    if (!PdfPageBase.qly)
                    {
                        for (int i = 0; i < (form.CrossTable.ᜍ() as LoadedPdfDocument).Pages.Count; i++)
                        {
                            PdfPageWidget pageWidget = (form.CrossTable.ᜍ() as LoadedPdfDocument).Pages[i] as PdfPageWidget;
                            if (pageWidget != null)
                            {
                                pageWidget.qnl();
                            }
                        }
                    }
                }
            }
            return form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // When the catalog already holds the outline entry, it is resolved and wrapped the
            // first time only. When the entry is absent, CreateBookmarks adds a new empty
            // collection to the catalog. Once the field is set, neither branch runs again.
            if (Catalog.ᜆ(PdfNamedAction.b("", 10)) && bookmarks == null)
            {
                PdfDictionaryObject outlines = CrossReferenceWriter.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 10))) as PdfDictionaryObject;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.ᜈ();
            }
            else if (bookmarks == null)
            {
                bookmarks = CreateBookmarks();
            }
            return bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level other than None is cached and returned at once; None is not cached, so the
            // output intents and XMP are scanned again on every read.
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            PdfArrayObject outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 10)) as PdfArrayObject;
            if (outputIntents != null)
            {
                // Entries that are not dictionaries are skipped. The first intent whose subtype
                // matches one name yields Pdf_A1B. A second subtype, together with a matching
                // version string in the info dictionary, yields Pdf_X1A2001.
                for (int i = 0; i < outputIntents.ᜈ(); i++)
                {
                    PdfDictionaryObject intent = outputIntents.ᜂ(i) as PdfDictionaryObject;
                    if (intent == null)
                    {
                        continue;
                    }
                    sprắ subtype = intent.ᜈ(PdfNamedAction.b("", 10)) as sprắ;
                    if (subtype.ᜅ() == PdfNamedAction.b("", 10))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.ᜅ() == PdfNamedAction.b("", 10) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 10)))
                    {
                        PdfStringObject version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfStringObject;
                        if (version.ᜆ() == PdfNamedAction.b("", 10))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The non-short-circuit | evaluates both sides. XMP is consulted when there are no
            // output intents, or to confirm a Pdf_A1B found in them. If XMP does not confirm it,
            // the result resets to None, so an intent match alone returns None. A Pdf_X1A2001
            // result skips the XMP check.
            if (outputIntents == null | conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string partAttribute = PdfNamedAction.b("", 10);
                string conformanceAttribute = PdfNamedAction.b("", 10);
                XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Searches two levels below the xmpmeta element; the found flag lets the inner
                // break also end the outer loop.
                foreach (XmlNode node in xmpMeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        // First form of the match: the part and conformance values stored as
                        // attributes of a child node.
                        XmlAttribute part = child.Attributes[partAttribute];
                        XmlAttribute conformance = child.Attributes[conformanceAttribute];
                        if (part != null && conformance != null
                            && part.Value == PdfNamedAction.b("", 10)
                            && conformance.Value == PdfNamedAction.b("", 10))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        // Second form of the match: the same values stored as child elements,
                        // compared by their inner text; the indexer returns the first child
                        // element with that name.
                        if (child.InnerXml.Contains(PdfNamedAction.b("", 10))
                            && child[partAttribute].InnerText == PdfNamedAction.b("", 10)
                            && child[conformanceAttribute].InnerText == PdfNamedAction.b("", 10))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                if (!found)
                {
                    conformanceLevel = PdfConformanceLevel.None;
                }
            }
            return conformanceLevel;
        }
        set
        {
            conformanceLevel = value;
        }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Normally ReadDocumentInformation has already set this during Load. Otherwise the
            // trailer's info entry is resolved, and the base class's information is used when the
            // entry is missing or is not a dictionary.
            if (documentInformation == null)
            {
                PdfDictionaryObject trailer = CrossTable.ᜋ();
                PdfDictionaryObject info = CrossReferenceWriter.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 12))) as PdfDictionaryObject;
                if (info != null)
                {
                    documentInformation = new PdfDocumentInformation(info, Catalog);
                }
                else
                {
                    documentInformation = base.DocumentInformation;
                }
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Set once by CheckEncryption during Load and not changed afterwards; Save compares it with
    /// Security.Enabled.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    #endregion

    #region Constructor
    /// <summary>
    /// closeFile is true, so the private constructor disposes the file stream once Preprocess has
    /// copied it. ownsStream therefore covers the in-memory copy. filePath is kept so
    /// SaveToSourceFile can write back to the file.
    /// </summary>
    public LoadedPdfDocument(string fileName)
        : this(OpenFile(fileName), true)
    {
        ownsStream = true;
        filePath = fileName;
    }

    /// <summary>
    /// This path skips Preprocess: the opened FileStream itself becomes sourceStream and stays open
    /// until Dispose closes it, because ownsStream is set.
    /// </summary>
    public LoadedPdfDocument(string fileName, string password)
        : this(OpenFile(fileName), password)
    {
        ownsStream = true;
        Password = password;
        filePath = fileName;
    }

    /// <summary>
    /// The array is wrapped, then copied again by Preprocess, and the wrapper is disposed; later
    /// changes to the caller's array do not reach the loaded document.
    /// </summary>
    public LoadedPdfDocument(byte[] data)
        : this(CreateStream(data), true)
    {
        ownsStream = true;
    }

    /// <summary>
    /// Here the MemoryStream over the caller's array becomes sourceStream directly, without the
    /// Preprocess copy or trailing-zero trim.
    /// </summary>
    public LoadedPdfDocument(byte[] data, string password)
        : this(CreateStream(data), password)
    {
        Password = password;
        ownsStream = true;
    }

    private LoadedPdfDocument(Stream inputStream, bool closeFile)
    {
        // memoryBuffer must exist before any save, because SaveToSourceFile writes into it first.
        memoryBuffer = new MemoryStream();
        if (inputStream != null)
        {
            Stream stream = Preprocess(inputStream);
            if (closeFile)
            {
                inputStream.Dispose();
            }
            Load(stream);
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
    }

    /// <summary>
    /// The caller's stream is copied and left open; ownsStream is not set here, so Dispose leaves
    /// the stream to the caller.
    /// </summary>
    public LoadedPdfDocument(Stream inputStream)
    {
        memoryBuffer = new MemoryStream();
        if (inputStream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        else
        {
            Stream tempStream = Preprocess(inputStream);
            Load(tempStream);
        }
    }

    /// <summary>
    /// The caller's stream is used directly as sourceStream and must be readable and seekable, or
    /// Load throws. openPassword must be assigned before Load, because CheckEncryption reads it.
    /// Unlike the other password constructors, a null password is rejected here.
    /// </summary>
    public LoadedPdfDocument(Stream inputStream, string password)
    {
        memoryBuffer = new MemoryStream();
        if (inputStream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        else if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        else
        {
            openPassword = password;
            Load(inputStream);
        }
    }

    /// <summary>
    /// Finalization skips page renderer disposal but still closes an owned source stream.
    /// </summary>
    ~LoadedPdfDocument()
    {
        Dispose(false);
    }

    #endregion

    #region Methods

    //Открыли файл, если только для чтения, то открываем с FileMode.Open, FileAccess.Read, ShareMode.Read, тот нормально откроется.
    //Если же не только для чтения, то открываем с FileMode.Open, FileAccess.ReadWrite, ShareMode.Read, он выбросит IOException и
    // мы откроем его с FileMode.Open, FileAccess.Read, ShareMode.Read.
    private static Stream OpenFile(string fileName)
    {
        if (null == fileName)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        // A missing file is rejected before any open attempt, with an ArgumentException rather
        // than a FileNotFoundException.
        if (!System.IO.File.Exists(fileName))
            throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));

        FileInfo finfo = new FileInfo(fileName);
        bool isReadonly = ((finfo.Attributes & FileAttributes.ReadOnly) != 0);

        if (isReadonly)
        {
            return finfo.OpenRead();
        }
        FileStream fs;
        try
        {
            fs = finfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            fs = finfo.OpenRead();
        }
        return fs;
    }

    /// <summary>
    /// MemoryStream(byte[]) wraps the caller's array without copying it.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        if (null == data)
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        return new MemoryStream(data);
    }

    /// <summary>
    /// Save document to the origin stream.
    /// </summary>
    public void SaveToSourceFile()
    {
        Save(memoryBuffer);

        // Fails with PdfException when the source cannot be written, for example a FileStream that
        // OpenFile opened read-only in the password constructor.
        if (!sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 2));
        }
        spr៝ writer = new spr៝(sourceStream);
        try
        {
            // With incremental update, new objects are written through WriteDocument after what
            // the source stream already holds; otherwise Save regenerates the whole document into
            // sourceStream.
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                Save(sourceStream);
            }
            // Only documents opened from a path are copied back. The whole source stream is read
            // from position 0 and written over the file, and SetLength truncates any old tail. For
            // example, a 10,000-byte file saved as 8,000 bytes ends at 8,000.
            if (!String.IsNullOrEmpty(filePath))
            {
                FileStream _s = new FileStream(filePath, FileMode.Open, FileAccess.Write);
                try
                {
                    int fsize = (int)sourceStream.Length;
                    sourceStream.Position = 0;
                    byte[] file = new byte[fsize];
                    sourceStream.Read(file, 0, fsize);
                    _s.Write(file, 0, fsize);
                    _s.SetLength(fsize);
                    _s.Flush();
                }
                finally
                {
                    if (_s != null)
                    {
                        ((IDisposable)_s).Dispose();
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

    /// <summary>
    /// Create form.
    /// </summary>
    public void InitializeForm()
    {
        // Tests the field, not the Form property, so callers read Form first (as AddFields and
        // GetForm do) to load an existing AcroForm before a new empty one is created and
        // registered in the catalog.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 5), new PdfReference((sprῥ)form));
            Catalog.ᜀ(form);
        }
    }

    //Verify whether signature is valid either after incremental updating or unaltered
    internal override bool VerifySignature(string widgetName)
    {
        // An empty name is rejected like null, with the same message.
        if (widgetName == null || widgetName == "")
        {
            throw new ArgumentException("the argument of VerifySignatureFieldName should not be null");
        }

        // Reading Form loads the AcroForm; a form with no fields is reported as an
        // ApplicationException before any name lookup.
        PdfFormWidget lformWidget = (PdfFormWidget)Form;
        if (lformWidget != null)
        {
            if (lformWidget.FieldsWidget == null || lformWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException("There is no form field!");
            }
        }
        PdfSignatureFieldWidget signatureFieldWidget = GetField(lformWidget, widgetName);
        if (signatureFieldWidget == null)
        {
            throw new ApplicationException("There is no widget form with the given name " + widgetName);
        }
        PdfDictionaryObject signatureFormDic = signatureFieldWidget.Dictionary;
        bool ret = false;
        try
        {
            PdfDictionaryObject signatureDic;
            // The signature value may be stored as an indirect reference or as an inline
            // dictionary; both forms end up as signatureDic.
            if (signatureFormDic.ᜈ(PdfNamedAction.b("", 14)) is PdfReference)
            {
                signatureDic = (signatureFormDic.ᜈ(PdfNamedAction.b("", 14)) as PdfReference).ᜅ() as PdfDictionaryObject;
            }
            else
            {
                signatureDic = signatureFormDic.ᜈ(PdfNamedAction.b("", 14)) as PdfDictionaryObject;
            }
            PdfArrayObject signatureArr = signatureDic.ᜈ(PdfNamedAction.b("", 14)) as PdfArrayObject;
            if (signatureArr == null)
            {
                signatureArr = signatureDic.ᜈ(PdfNamedAction.b("", 14)) as PdfArrayObject;
            }
            // handle tryVerify stream file
            byte[] _fileStream = GetFileContentExceptSignature(signatureArr);
            // GetNextField returns the signature field after the named one, or the named one when
            // it is last. When the next field carries a different name, the bytes covered by that
            // field's byte range are checked against this field's signature dictionary; otherwise
            // this field's own range is used.
            PdfSignatureFieldWidget resultSigWidget = GetNextField(lformWidget, widgetName);
            PdfDictionaryObject resultSigDic = resultSigWidget.Dictionary;
            // there is subsequent signature
            if (resultSigDic != null
                && resultSigDic.ᜈ(PdfNamedAction.b("", 14)) != null
                && (resultSigDic.ᜈ(PdfNamedAction.b("", 14)) as PdfStringObject).ᜆ() != widgetName)
            {
                signatureArr = resultSigDic.ᜈ(PdfNamedAction.b("", 14)) as PdfArrayObject;
                if (signatureArr == null)
                {
                    signatureArr = resultSigDic.ᜈ(PdfNamedAction.b("", 14)) as PdfArrayObject;
                }
                byte[] pdfByte = GetFileContentExceptSignature(signatureArr);
                ret = PdfSignatureVerifier.ᜀ(signatureDic).ᜀ(pdfByte);
            }
            else
            {
                ret = PdfSignatureVerifier.ᜀ(signatureDic).ᜀ(_fileStream);
            }
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 14), widgetName));
        }
        return ret;
    }

    //get form by name
    private PdfSignatureFieldWidget GetField(PdfFormWidget form, string fieldName)
    {
        PdfSignatureFieldWidget sigForm = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            sigForm = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sigForm != null)
            {
                PdfDictionaryObject widget = sigForm.Dictionary;
                // get signature with fieldName
                if (widget != null
                    && widget.ᜈ(PdfNamedAction.b("", 19)) != null
                    && (widget.ᜈ(PdfNamedAction.b("", 19)) as PdfStringObject).ᜆ() == fieldName)
                {
                    return sigForm;
                }
            }
        }
        return null;
    }

    // get next widget form (by widget name)
    private PdfSignatureFieldWidget GetNextField(PdfFormWidget form, string fieldName)
    {
        PdfSignatureFieldWidget sigForm = null;
        // After the loop, sigForm holds the last cast result, which is null if the final field is
        // not a signature. For fields [sigA, text, sigB] and name sigA, the match is at index 0
        // and the cast of text returns null.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            sigForm = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sigForm != null)
            {
                PdfDictionaryObject widget = sigForm.Dictionary;
                // find by name(fieldName) the right form,and then give back the next sig form(subsequent form) by index
                if (widget != null
                    && widget.ᜈ(PdfNamedAction.b("", 9)) != null
                    && (widget.ᜈ(PdfNamedAction.b("", 9)) as PdfStringObject).ᜆ() == fieldName)
                {
                    if (i != (form.FieldsWidget.Count - 1))
                    {
                        return (form.FieldsWidget[i + 1] as PdfSignatureFieldWidget);
                    }
                    else
                    {
                        return sigForm;
                    }
                }
            }
        }
        return sigForm;
    }

    /// <summary>
    /// Uses the same name lookup and validation as VerifySignature, but returns the byte array that
    /// the verifier built from the matching field's signature dictionary produces. Returns null
    /// when no field matches, and wraps any failure in ArgumentException.
    /// </summary>
    internal byte[] GetSignedBytes(string fieldName)
    {
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 16));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 16));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            PdfDictionaryObject widget = signatureField.Dictionary;
            if (widget == null
                || widget.ᜈ(PdfNamedAction.b("", 16)) == null
                || (widget.ᜈ(PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ() != fieldName)
            {
                continue;
            }
            try
            {
                PdfDictionaryObject signatureDic;
                if (widget.ᜈ(PdfNamedAction.b("", 16)) is PdfReference)
                {
                    signatureDic = (widget.ᜈ(PdfNamedAction.b("", 16)) as PdfReference).ᜅ() as PdfDictionaryObject;
                }
                else
                {
                    signatureDic = widget.ᜈ(PdfNamedAction.b("", 16)) as PdfDictionaryObject;
                }
                return PdfSignatureVerifier.ᜀ(signatureDic).ᜄ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 16), fieldName));
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetSignedBytes. It returns the bytes of a string entry in the matching
    /// field's signature dictionary, and null when no field has the name.
    /// </summary>
    internal byte[] GetSignatureContents(string fieldName)
    {
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 2));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 2));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
            {
                continue;
            }
            PdfDictionaryObject widget = signatureField.Dictionary;
            if (widget == null
                || widget.ᜈ(PdfNamedAction.b("", 2)) == null
                || (widget.ᜈ(PdfNamedAction.b("", 2)) as PdfStringObject).ᜆ() != fieldName)
            {
                continue;
            }
            try
            {
                PdfDictionaryObject signatureDic;
                if (widget.ᜈ(PdfNamedAction.b("", 2)) is PdfReference)
                {
                    signatureDic = (widget.ᜈ(PdfNamedAction.b("", 2)) as PdfReference).ᜅ() as PdfDictionaryObject;
                }
                else
                {
                    signatureDic = widget.ᜈ(PdfNamedAction.b("", 2)) as PdfDictionaryObject;
                }
                return (signatureDic.ᜈ(PdfNamedAction.b("", 2)) as PdfStringObject).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 2), fieldName));
            }
        }
        return null;
    }

    /// <summary>
    /// Gets file content except signature.
    /// </summary>
    /// <param name="V_signatureArr"></param>
    /// <returns></returns>
    private byte[] GetFileContentExceptSignature(PdfArrayObject V_signatureArr)
    {
        byte[] _fileStream;
        long length = 0;
        // The byte range array holds start/count pairs; integer division ignores an odd trailing
        // element.
        long fileLength = sourceStream.Length;
        // get total length of file (except signature subsection)
        for (int i = 0; i < V_signatureArr.ᜈ() / 2; i++)
        {
            int start = (V_signatureArr.ᜂ(2 * i) as PdfNumber).ᜀ();
            int count = (V_signatureArr.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            if (start < 0 || count < 0 || (long)start + count > fileLength)
            {
                throw new PdfException("The signature byte range is out of the file bounds.");
            }
            length += count;
            if (length > int.MaxValue)
            {
                throw new PdfException("The signature byte range is out of the file bounds.");
            }
        }
        _fileStream = new byte[length];
        int index = 0;
        // combine contents together
        for (int i = 0; i < V_signatureArr.ᜈ() / 2; i++)
        {
            int count = (V_signatureArr.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            ReadfStream(_fileStream, (V_signatureArr.ᜂ(2 * i) as PdfNumber).ᜀ(), index, count);
            index += count;
        }
        return _fileStream;
    }

    /// <summary>
    /// The last parameter is a byte count, not an end offset. The saved position is restored
    /// afterwards, so other readers of sourceStream keep their place; the return value is ignored
    /// by the caller.
    /// </summary>
    private int ReadfStream(byte[] _fileStream, int start, int index, int end)
    {
        long pos = sourceStream.Position;
        sourceStream.Seek(start, SeekOrigin.Begin);
        int num = sourceStream.Read(_fileStream, index, end);
        sourceStream.Seek(pos, SeekOrigin.Begin);
        return num;
    }

    /// <summary>
    /// Replaces the cached collection, so later reads of Attachments return this new empty one
    /// instead of any loaded from the names dictionary.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces the cached collection and points a catalog entry at it; the Bookmarks getter also
    /// calls this when the catalog has no outline entry.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 7), new PdfReference((sprῥ)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Save document to the stream.
    /// </summary>
    /// <param name="outputStream">The output stream.</param>
    public override void Save(Stream outputStream)
    {
        spr៝ writer = new spr៝(outputStream);
        try
        {
            ᜠ();
            // A full rewrite is chosen when the security setting differs from the loaded state,
            // when the encryptor's nyr reports true, when incremental update is off, or when the
            // header version differs from FileStructure.Version. For example, a 1.2 file always
            // takes this path, because ReadVersion turned incremental update off.
            if (Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.nyr())
                || !FileStructure.IncrementalUpdate
                || GetVersion(false) != FileStructure.Version)
            {
                CrossReferenceWriter cTable = CrossTable;
                // A fresh CrossReferenceWriter is built from the current one's values for this
                // write. The finally block restores the original, so the loaded document stays
                // usable after Save even if writing throws.
                base.ᜀ(new CrossReferenceWriter(cTable.ᜉ(), cTable.ᜇ()));
                CrossTable.ᜂ(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.ᜀ(cTable);
                }
            }
            else
            {
                // Incremental path: the original bytes are copied unchanged, and the new objects
                // and cross-reference section follow them.
                AppendSourceBytes(writer);
                WriteDocument(writer);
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

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is at least one field to add, so an empty list leaves
        // a form-less document unchanged.
        if (fields.Count > 0 && Form == null)
        {
            InitializeForm();
        }
        for (int i = 0, len = fields.Count; i < len; i++)
        {
            PdfField pdfField = fields[i];
            Form.Fields.ᜀ(pdfField, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayObject> arrays)
    {
        return Pages.ᜀ(document, page, arrays);
    }

    #endregion

    #region 方法
    /// <summary>
    /// Reading Form first loads any existing AcroForm, and InitializeForm creates one only when the
    /// field is still null; unlike the Form property, this method does not return null when the
    /// document had no form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            InitializeForm();
        }
        return Form;
    }
    #endregion

    #region IDisposable Members

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The explicit interface implementation forwards to the public override, so both paths share
    /// the isDisposed guard.
    /// </summary>
    void System.IDisposable.Dispose()
    {
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        // The flag makes repeated calls no-ops; it is set before any release, so a throw partway
        // through is not retried.
        if (!isDisposed)
        {
            isDisposed = true;
            // Page renderers are disposed only on explicit disposal, not from the finalizer,
            // following the standard dispose pattern.
            if (disposing && this.Pages.Count > 0)
            {
                for (int i = 0; i < this.Pages.Count; i++)
                {
                    PdfPageBase page = this.Pages[i];
                    PdfPageRenderer renderPage = page.RenderPage;
                    if (renderPage != null)
                    {
                        renderPage.Dispose();
                    }
                }
            }
            // The source stream is closed only when this instance owns it; the references below
            // are cleared either way.
            if (ownsStream && sourceStream != null)
            {
                sourceStream.Close();
                sourceStream.Dispose();
            }
            sourceStream = null;
            form = null;
            MPages = null;
            bookmarks = null;
        }
    }

    #endregion

    /// <summary>
    /// Also reached from CheckEncryption on a wrong password, which releases the source stream
    /// before the constructor throws.
    /// </summary>
    public override void Close(bool A_0)
    {
        m_sections = null;
        base.Close(A_0);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow: the clone shares sourceStream, CrossTable, form and pages, so
    /// disposing either copy can close an owned stream that the other still uses.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }

    internal void BuildPageTree()
    {
        // Reuses or creates a catalog dictionary and puts a new numbers array into it, replacing
        // any previous array.
        PdfDictionaryObject labels = Catalog.ᜈ(PdfNamedAction.b("", 14)) as PdfDictionaryObject;
        if (labels == null)
        {
            labels = new PdfDictionaryObject();
            Catalog.ᜀ(PdfNamedAction.b("", 14), labels);
        }
        PdfArrayObject nums = new PdfArrayObject();
        labels.ᜀ(PdfNamedAction.b("", 14), nums);
        PdfObject pagesObject = Catalog.ᜈ(PdfNamedAction.b("", 14));
        PdfDictionaryObject pages = CrossTable.ᜄ(pagesObject) as PdfDictionaryObject;
        PdfArrayObject kids = pages.ᜈ(PdfNamedAction.b("", 14)) as PdfArrayObject;
        int pos = 0;
        // Each kid of the root pages node contributes its starting page index followed by its page
        // number object. pos accumulates each kid's own kid count, so kids holding 3 and 5 pages
        // yield starts 0 and 3.
        for (int count = 0; count < kids.ᜈ(); count++)
        {
            PdfPageNumber pdfPageNumber = pageNumbers[count];
            // A null entry falls back to a default PdfPageNumber, so the array keeps one pair per
            // root kid.
            if (pdfPageNumber == null)
            {
                pdfPageNumber = new PdfPageNumber();
            }
            nums.ᜃ(new PdfNumber(pos));
            PdfReference kid = kids.ᜂ(count) as PdfReference;
            PdfDictionaryObject node = CrossTable.ᜄ(kid) as PdfDictionaryObject;
            PdfArrayObject nodeKids = node.ᜈ(PdfNamedAction.b("", 14)) as PdfArrayObject;
            pos = pos + nodeKids.ᜈ();
            nums.ᜃ(((sprῥ)pdfPageNumber).ᜀ());
        }
    }

    #region 数据读写

    private void Load(System.IO.Stream stream)
    {
        // Reading the header and resolving objects require random access, so non-seekable streams
        // are rejected here.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
        sourceStream = stream;
        // Order matters: the cross table must exist before CheckEncryption reads the trailer, and
        // the catalog is built only after the security handler has been handed to the cross table.
        // Version and tagged state come last, writing into FileStructure.
        ObjectTable objects = new ObjectTable();
        base.ᜀ(objects);
        m_sections = new PdfSectionCollection(this);

        CrossReferenceWriter tableParser = new CrossReferenceWriter(stream);
        tableParser.ᜂ(this);
        base.ᜀ(tableParser);
        isEncrypted = CheckEncryption();
        base.ᜀ(CreateCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadTaggedState();
    }

    private void ReadTaggedState()
    {
        // FileStructure.TaggedPdf is changed only when the dictionary and its key exist; otherwise
        // the default is kept.
        PdfDictionaryObject dict = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 1)) as PdfDictionaryObject;
        if (dict != null && dict.ᜆ(PdfNamedAction.b("", 1)))
        {
            sprᰵ marked = dict.ᜈ(PdfNamedAction.b("", 1)) as sprᰵ;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    private void ReadVersion()
    {
        // updateStructure is true only here, so only loading can switch off incremental update;
        // Save calls GetVersion(false).
        FileStructure.Version = this.GetVersion(true);
    }

    private PdfVersion GetVersion(bool updateStructure)
    {
        // Defaults to 1.5. Only the second line from the reader is looked up, after the first is
        // checked to start with "%". Unknown headers such as "%PDF-2.0", or a missing second line,
        // return 1.5.
        PdfVersion version2 = PdfVersion.Version1_5;
        PdfLineReader reader = new PdfLineReader(sourceStream);
        reader.ᜀ(0L);
        string line = reader.ᜂ();
        if (!line.StartsWith("%"))
        {
            return version2;
        }
        line = reader.ᜂ();
        if (line == null)
        {
            return version2;
        }
        // The lookup table is built on first use and cached in the static VersionNames.owt for
        // later documents.
        if (VersionNames.owt == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
            dictionary.Add("%PDF-1.0", 0);
            dictionary.Add("%PDF-1.1", 1);
            dictionary.Add("%PDF-1.2", 2);
            dictionary.Add("%PDF-1.3", 3);
            dictionary.Add("%PDF-1.4", 4);
            dictionary.Add("%PDF-1.5", 5);
            dictionary.Add("%PDF-1.6", 6);
            dictionary.Add("%PDF-1.7", 7);
            VersionNames.owt = dictionary;
        }
        int num;
        if (VersionNames.owt.TryGetValue(line, out num))
        {
            switch (num)
            {
                case 0:
                    version2 = PdfVersion.Version1_0;
                    break;

                case 1:
                    version2 = PdfVersion.Version1_1;
                    break;

                case 2:
                    version2 = PdfVersion.Version1_2;
                    // A 1.2 header is the only case that turns off incremental update, which sends
                    // every later Save down the full-rewrite path.
                    if (updateStructure)
                    {
                        FileStructure.IncrementalUpdate = false;
                    }
                    break;

                case 3:
                    version2 = PdfVersion.Version1_3;
                    break;

                case 4:
                    version2 = PdfVersion.Version1_4;
                    break;

                case 5:
                    version2 = PdfVersion.Version1_5;
                    break;

                case 6:
                    version2 = PdfVersion.Version1_6;
                    break;

                case 7:
                    version2 = PdfVersion.Version1_7;
                    break;
            }
        }
        return version2;
    }

    private sprᷟ CreateCatalog()
    {
        // The catalog wraps the root dictionary and is registered in PdfObjects; CheckModified
        // then inspects it.
        sprᷟ catalog = new sprᷟ(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        CheckModified(catalog);
        return catalog;
    }

    private void CheckModified(PdfDictionaryObject catalog)
    {
        // Each of the two catalog entries may be a reference or an inline dictionary. If the
        // resolved dictionary has either of two keys, IsModified becomes true, and the second
        // entry is checked only when the first did not already set it.
        if (catalog.ᜆ(PdfNamedAction.b("", 9)))
        {
            PdfDictionaryObject first = null;
            if (catalog.ᜈ(PdfNamedAction.b("", 9)) is PdfReference)
            {
                first = (catalog.ᜈ(PdfNamedAction.b("", 9)) as PdfReference).ᜅ() as PdfDictionaryObject;
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", 9)) is PdfDictionaryObject)
            {
                first = catalog.ᜈ(PdfNamedAction.b("", 9)) as PdfDictionaryObject;
            }
            if (first != null && (first.ᜆ(PdfNamedAction.b("", 9)) || first.ᜆ(PdfNamedAction.b("", 9))))
            {
                IsModified = true;
            }
        }
        if (IsModified)
        {
            return;
        }
        if (catalog.ᜆ(PdfNamedAction.b("", 9)))
        {
            PdfDictionaryObject second = null;
            if (catalog.ᜈ(PdfNamedAction.b("", 9)) is PdfReference)
            {
                second = (catalog.ᜈ(PdfNamedAction.b("", 9)) as PdfReference).ᜅ() as PdfDictionaryObject;
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", 9)) is PdfDictionaryObject)
            {
                second = catalog.ᜈ(PdfNamedAction.b("", 9)) as PdfDictionaryObject;
            }
            if (second != null && (second.ᜆ(PdfNamedAction.b("", 9)) || second.ᜆ(PdfNamedAction.b("", 9))))
            {
                IsModified = true;
            }
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionaryObject info = null;
        PdfObject infoObject = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 16));
        if (infoObject != null)
        {
            // A direct object is wrapped in a new PdfReference so both forms resolve through the
            // same call.
            if (infoObject is PdfReference)
            {
                info = CrossReferenceWriter.ᜂ(infoObject) as PdfDictionaryObject;
            }
            else
            {
                PdfReference reference = new PdfReference(infoObject);
                info = CrossReferenceWriter.ᜂ(reference) as PdfDictionaryObject;
            }
        }
        // Only for encrypted documents with catalog XMP metadata, each info string that exists is
        // overwritten by the XMP value when that value is non-empty and differs. Dates are written
        // back using a format string.
        if (info != null && isEncrypted && Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = Catalog.ᜊ();
            if (info.ᜆ(PdfNamedAction.b("", 16))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 16), new PdfStringObject(metadata.PDFSchema.ᜅ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 16))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 16), new PdfStringObject(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (info.ᜆ(PdfNamedAction.b("", 16))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 16), new PdfStringObject(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 16), new PdfStringObject(metadata.BasicSchema.ᜌ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ())
            {
                DateTime date = metadata.BasicSchema.ᜅ();
                info.ᜀ(PdfNamedAction.b("", 16), new PdfStringObject(date.ToString(PdfNamedAction.b("", 16))));
            }
            if (info.ᜆ(PdfNamedAction.b("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ())
            {
                DateTime date = metadata.BasicSchema.ᜋ();
                info.ᜀ(PdfNamedAction.b("", 16), new PdfStringObject(date.ToString(PdfNamedAction.b("", 16))));
            }
        }
        // The info dictionary is also registered in PdfObjects with the new information object, so
        // later writes go through that wrapper.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ(info, ((sprῥ)documentInformation).ᜀ());
        }
    }

    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionaryObject trailer = CrossTable.ᜋ();
        PdfDictionaryObject encryptDictionary = CrossTable.ᜇ();
        if (encryptDictionary != null)
        {
            // A null password is treated as the empty string before the handler tries it.
            if (openPassword == null)
            {
                openPassword = string.Empty;
            }
            // Encrypted files must carry a trailer ID array; its first element is passed to the
            // password check.
            PdfObject idObject = trailer.ᜈ(PdfNamedAction.b("", 11));
            if (idObject == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 11));
            }
            PdfArrayObject ids = idObject as PdfArrayObject;
            PdfStringObject id = ids.ᜂ(0) as PdfStringObject;
            encrypted = true;
            SecurityHandler handler = new SecurityHandler();
            if (encryptDictionary.ᜆ(PdfNamedAction.b("", 11)))
            {
                handler.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 11)) as sprᰵ).ᜃ());
            }
            handler.ᜁ(encryptDictionary);
            // On a wrong password the document is closed first, so an owned stream is released
            // before the exception leaves the constructor.
            if (!handler.ᜀ(openPassword, id))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 11));
            }
            encryptDictionary.ᜃ(false);
            // On success, the handler becomes both the document's encryptor and the cross table's
            // handler, so objects resolved from now on, including the catalog, go through it.
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = handler;
            base.ᜀ(security);
            CrossTable.ᜀ(handler);
        }
        return encrypted;
    }

    /// <summary>
    /// Resolves the catalog's form entry and reads its fields array. When that array is empty or
    /// the entry is missing, it re-resolves from the catalog key so a dictionary is still returned.
    /// </summary>
    private PdfDictionaryObject GetAcroFormDictionary()
    {
        sprᷟ catalog = Catalog;
        PdfDictionaryObject acroForm = CrossReferenceWriter.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 19))) as PdfDictionaryObject;
        PdfArrayObject fields = new PdfArrayObject();
        if (acroForm != null && acroForm.ᜆ(PdfNamedAction.b("", 19)))
        {
            fields = acroForm.ᜈ(PdfNamedAction.b("", 19)) as PdfArrayObject;
        }
        if (catalog.ᜆ(PdfNamedAction.b("", 19)) && fields.ᜈ() == 0)
        {
            acroForm = CrossReferenceWriter.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 19))) as PdfDictionaryObject;
        }
        return acroForm;
    }

    /// <summary>
    /// Returns null when the entry is absent or does not resolve to a dictionary; Attachments
    /// relies on that null.
    /// </summary>
    private PdfDictionaryObject GetNamesDictionary()
    {
        sprᷟ catalog = Catalog;
        PdfDictionaryObject names = CrossReferenceWriter.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 12))) as PdfDictionaryObject;
        return names;
    }

    #endregion

    private void WriteDocument(spr៝ writer)
    {
        writer.ᜀ(this);
        // BuildPageTree runs before the cross table is written, so the catalog changes it makes
        // are included in this write.
        if (pageNumbersAdded)
        {
            BuildPageTree();
        }
        CrossTable.ᜅ(writer);
        sprḻ table = new sprḻ(writer);
        base.ᜀ(table);
    }

    private void AppendSourceBytes(spr៝ writer)
    {
        // The whole original file is read from position 0 and passed to the writer first, so the
        // incremental section follows the original bytes. A 50,000-byte source yields output
        // starting with those same 50,000 bytes.
        long len = sourceStream.Length;
        byte[] file = new byte[len];
        sourceStream.Position = 0;
        sourceStream.Read(file, 0, (int)len);
        writer.ᜀ(file);
    }

    private Stream Preprocess(Stream inputStream)
    {
        // Reads the whole input from position 0 into memory, so the caller's stream must support
        // Length and seeking.
        byte[] buffer = new byte[inputStream.Length];
        inputStream.Position = 0;
        inputStream.Read(buffer, 0, buffer.Length);
        // Trailing zero bytes are dropped. For 1,000 bytes ending in 24 zeros, the new stream
        // holds 976 bytes, and its position is left at the end after the write.
        int pos = buffer.Length - 1;
        while (buffer[pos] == 0)
        {
            pos--;
        }
        byte[] newbufer = new byte[pos + 1];
        Array.Copy(buffer, newbufer, pos + 1);
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(newbufer, 0, newbufer.Length);
        return memoryStream;
    }
}
