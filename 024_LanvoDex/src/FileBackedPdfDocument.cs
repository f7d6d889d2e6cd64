/*
 * Loads a PDF from a file path, a byte array or a stream and keeps the source stream in fbt, which
 * later signature checks, header reads and saves read from again. Every constructor ends in one of
 * the two stream constructors, which call Load. Load sets up the cross table, security, catalog,
 * document information, version and tagged flag in that order, because each step reads objects the
 * earlier steps installed. Form, bookmarks, attachments, document information and conformance
 * level are built from the catalog on first access and cached in fields. Save either copies the
 * original bytes and appends, or rewrites with a fresh PdfReader swapped in, and DisposeCore
 * closes fbt only when fbx was set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Security;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Bookmarks;
using LanvoDex.Fields;
using LanvoDex.Xmp;
using LanvoDex.Attachments;


/// <summary>
/// The document is backed by a seekable source stream. Load stores that stream in fbt, and it has
/// to stay open until disposal because ReadAt, ReadHeaderVersion, CopyOriginal and SaveToFile all
/// read it again.
/// </summary>
internal class FileBackedPdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// OpenFileStream opens the file, and the one-argument stream constructor then replaces that
    /// stream with a trimmed MemoryStream copy and disposes the file stream. fci keeps the path so
    /// SaveToFile can write back to it, and fbx lets DisposeCore close fbt.
    /// </summary>
    public FileBackedPdfDocument(string filename)
        : this(OpenFileStream(filename))
    {
        fbx = true;
        fci = filename;
    }
    /// <summary>
    /// This goes through the two-argument stream constructor, which does not trim, so fbt is the
    /// opened file stream itself and stays open until disposal. The password is also stored through
    /// SetTitle, so GetTitle returns it.
    /// </summary>
    public FileBackedPdfDocument(string filename, string password)
        : this(OpenFileStream(filename), password)
    {
        fbx = true;
        SetTitle(password);
        fci = filename;
    }

    /// <summary>
    /// The MemoryStream that wraps data is replaced by a trimmed copy in the stream constructor, so
    /// later changes to the caller's array do not reach the document.
    /// </summary>
    public FileBackedPdfDocument(byte[] data)
        : this(CreateMemoryStream(data))
    {
        fbx = true;
    }
    /// <summary>
    /// Here no trimming happens and fbt wraps data directly, so the caller's array backs the
    /// document for its whole lifetime.
    /// </summary>
    public FileBackedPdfDocument(byte[] data, string password)
        : this(CreateMemoryStream(data), password)
    {
        SetTitle(password);
        fbx = true;
    }

    /// <summary>
    /// fca is a scratch stream that only SaveToFile writes into. fbx is not set here, so a stream
    /// passed in directly is not closed by DisposeCore, but TrimTrailingZeros disposes it anyway.
    /// </summary>
    public FileBackedPdfDocument(Stream stream)
    {
        fca = new MemoryStream();
        if (stream == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        // TrimTrailingZeros reads the whole stream from position 0. For example, a 10-byte stream
        // whose last 3 bytes are zero becomes a 7-byte MemoryStream. The caller's stream is
        // disposed, so the caller must not use it afterwards.
        Stream tempStream = this.TrimTrailingZeros(stream);
        Load(tempStream);
    }

    /// <summary>
    /// A null password is rejected together with a null stream, and both cases report the parameter
    /// name "stream".
    /// </summary>
    public FileBackedPdfDocument(Stream stream, string password)
    {
        fca = new MemoryStream();
        if (stream == null || password == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        // fbs has to be assigned before Load, because InitializeSecurity inside Load reads fbs to
        // open an encrypted file.
        this.fbs = password;
        Load(stream);
    }

    /// <summary>
    /// fch only becomes true through CheckIncremental while the catalog is created. Nothing shown
    /// here sets it back to false.
    /// </summary>
    internal bool GetIncremental()
    {
        return this.fch;
    }
    internal void SetIncremental(bool value)
    {
        this.fch = value;
    }

    /// <summary>
    /// The finalizer passes false, which skips disposing page renders, but it still closes fbt when
    /// fbx is set.
    /// </summary>
    ~FileBackedPdfDocument()
    {
        this.DisposeCore(false);
    }

    internal string GetTitle()
    {
        return this.fcd;
    }
    internal void SetTitle(string value)
    {
        this.fcd = value;
    }

    /// <summary>
    /// A file with the read-only attribute is opened for reading only. Otherwise a read-write open
    /// with FileShare.Read is tried first. The CanWrite value of the returned stream later decides
    /// whether SaveToFile can write into it.
    /// </summary>
    private static Stream OpenFileStream(string filename)
    {
        if (filename == null)
        {
            throw new System.ArgumentNullException("file");
        }
        if (!System.IO.File.Exists(filename))
        {
            // A missing file raises ArgumentException rather than FileNotFoundException, so
            // callers catching IO exceptions will not see it.
            throw new System.ArgumentException("Specified file does not exist.", PdfNamedAction.b("", 11));
        }
        System.IO.FileInfo fi = new System.IO.FileInfo(filename);
        // The ReadOnly bit is tested directly on the attribute flags. Any nonzero result of the
        // mask means the file is read-only.
        bool readonlyfile = !((fi.Attributes & System.IO.FileAttributes.ReadOnly) == 0);
        if (readonlyfile)
        {
            return fi.OpenRead();
        }
        else
        {
            try
            {
                return fi.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
            }
            catch (System.IO.IOException)
            {
                // An IOException from the read-write open, for example when another process holds
                // the file for writing, falls back to a read-only stream instead of failing.
                return fi.OpenRead();
            }
        }
    }

    /// <summary>
    /// A null array is rejected here, before the chained constructor runs. MemoryStream(byte[])
    /// wraps the array without copying it.
    /// </summary>
    private static Stream CreateMemoryStream(byte[] data)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException("file");
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// The document is saved into fca first, then fbt must be writable, or a PdfException is
    /// thrown. With FileStructure.IncrementalUpdate set, the writer is given its own ᜅ() result and
    /// WriteDocument appends the changed objects. Otherwise the writer is given 0 and Save rewrites
    /// fbt.
    /// </summary>
    public void SaveToFile()
    {
        // This Save into fca runs before the writability check, so even a read-only source goes
        // through one full Save pass before the exception is thrown.
        this.Save(this.fca);
        if (!this.fbt.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 15));
        }
        using (spr៎ writer = new spr៎(this.fbt))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                this.WriteDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                this.Save(this.fbt);
            }
            // When the document came from a path, the whole content of fbt is copied over that
            // file. Length is cast to int, so this copy handles at most int.MaxValue bytes.
            if (!string.IsNullOrEmpty(this.fci))
            {
                using (FileStream fs = new FileStream(this.fci, FileMode.Open, FileAccess.Write))
                {
                    int Length = (int)this.fbt.Length;
                    this.fbt.Position = 0;
                    Byte[] Buffer = new byte[Length];
                    this.fbt.Read(Buffer, 0, Length);
                    fs.Write(Buffer, 0, Length);
                    // SetLength truncates the file to the new length. A result shorter than the
                    // old file therefore leaves none of the old trailing bytes behind.
                    fs.SetLength(Length);
                    fs.Flush();
                }
            }
        }
    }

    /// <summary>
    /// The method does nothing when a form already exists, so repeated calls are harmless. A new
    /// empty form widget is created on the cross table and registered in the catalog, once as a
    /// spr᫂ wrapper under a key and once through ᜀ.
    /// </summary>
    public void CreateFormField()
    {
        if (fbv == null)
        {
            fbv = new PdfFormWidget(this.CrossTable);
            this.Catalog.ᜁ(PdfNamedAction.b("", 10), new spr᫂(fbv));
            this.Catalog.ᜀ(this.fbv);
        }
    }

    /// <summary>
    /// Test if the digital SIGNATURE is signed by the registered signer.
    /// </summary>
    /// <param name="signature"> The name of the signature field. </param>
    /// <returns> true means correct. </returns>
    internal override bool VerifySignature(string signature)
    {
        // A null name and an empty name are both rejected with the same ArgumentException.
        if (signature == null)
        {
            throw new System.ArgumentException("The fully qualified name of the signature field to validate.");
        }
        if (signature == "")
        {
            throw new System.ArgumentException("The fully qualified name of the signature field to validate.");
        }
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null)
        {
            // When a form exists but has no field widgets, an ApplicationException is thrown
            // before any lookup.
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new System.ApplicationException("The PDF document does not contain a form.");
            }
        }
        // FindSignatureField returns the first signature widget, in FieldsWidget order, whose
        // named string entry equals signature, or null if there is none.
        PdfSignatureFieldWidget signatureFieldWidget = FindSignatureField(formWidget, signature);
        if (signatureFieldWidget == null)
        {
            throw new System.ApplicationException(string.Format("preg.error_not_signature", signature));
        }
        PdfDictionary fieldDictionary = signatureFieldWidget.Dictionary;
        // Any failure inside this block is rethrown as the same ArgumentException. That covers a
        // missing entry, a null cast result and an error from the verifier, so callers cannot tell
        // these causes apart.
        try
        {
            PdfDictionary signatureDictionary;
            // An entry that is a spr᫂ is resolved through its ᜅ() result. Any other entry has to
            // be a PdfDictionary itself, or the as cast yields null.
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", 9)) is spr᫂)
            {
                signatureDictionary = (fieldDictionary.ᜈ(PdfNamedAction.b("", 9)) as spr᫂).ᜅ() as PdfDictionary;
            }
            else
            {
                signatureDictionary = fieldDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfDictionary;
            }
            PdfArray byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;
            if (byteRange == null)
            {
                byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;
            }
            // The bytes covered by the byte-range array are read from fbt and joined in array
            // order.
            byte[] signedBytes = this.GetByteRangeContent(byteRange);
            PdfSignatureFieldWidget nextField = this.FindNextSignatureField(formWidget, signature);
            PdfDictionary nextDictionary = nextField.Dictionary;
            // When the field after the match carries a different name, its byte range is read
            // instead. Those bytes are then verified with the matched field's signature
            // dictionary.
            if (nextDictionary != null
                && nextDictionary.ᜈ(PdfNamedAction.b("", 9)) != null
                && (nextDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfString).ᜆ() != signature)
            {
                byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;
                if (byteRange == null)
                {
                    byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;
                }
                byte[] nextBytes = this.GetByteRangeContent(byteRange);
                return PdfSignatureVerifier.ᜀ(signatureDictionary).ᜀ(nextBytes);
            }
            return PdfSignatureVerifier.ᜀ(signatureDictionary).ᜀ(signedBytes);
        }
        catch
        {
            throw new System.ArgumentException(string.Format("preg.error_ruined_pkcs7", signature));
        }
    }
    /// <summary>
    /// Non-signature widgets and widgets without the name entry are skipped. The first match wins,
    /// and null is returned when nothing matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget fields, string name)
    {
        PdfSignatureFieldWidget tempSignatureField = null;
        PdfDictionary tempDic;
        for (int k = 0; k < fields.FieldsWidget.Count; k++)
        {
            tempSignatureField = fields.FieldsWidget[k] as PdfSignatureFieldWidget;
            if (tempSignatureField != null)
            {
                tempDic = tempSignatureField.Dictionary;
                if (tempDic != null && tempDic.ᜈ(PdfNamedAction.b("", 11)) != null)
                {
                    if ((tempDic.ᜈ(PdfNamedAction.b("", 11)) as PdfString).ᜆ() == name)
                    {
                        return tempSignatureField;
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// On a match this returns the entry after it, or the match itself when the match is last.
    /// Without a match it returns the cast of the last entry. For example, with [A sig "s1", B
    /// text, C sig "s2"], the name "s1" gives null because B is not a signature, "s2" gives C, and
    /// "x" gives C.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget fields, string name)
    {
        PdfSignatureFieldWidget tempSignatureField = null;
        PdfDictionary tempDic;
        for (int k = 0; k < fields.FieldsWidget.Count; k++)
        {
            tempSignatureField = fields.FieldsWidget[k] as PdfSignatureFieldWidget;
            if (tempSignatureField != null)
            {
                tempDic = tempSignatureField.Dictionary;
                if (tempDic != null && tempDic.ᜈ(PdfNamedAction.b("", 10)) != null)
                {
                    if ((tempDic.ᜈ(PdfNamedAction.b("", 10)) as PdfString).ᜆ() == name)
                    {
                        if (k != fields.FieldsWidget.Count - 1)
                        {
                            return fields.FieldsWidget[k + 1] as PdfSignatureFieldWidget;
                        }
                        else
                        {
                            return tempSignatureField;
                        }
                    }
                }
            }
        }
        return tempSignatureField;
    }

    /// <summary>
    /// This uses the same name checks and lookup as VerifySignature, but inline. It returns the ᜄ()
    /// result of the verifier built from the first matching field's signature dictionary. It
    /// returns null when no field matches.
    /// </summary>
    internal byte[] GetSignedBytes(string signature)
    {
        if (signature == null)
        {
            throw new System.ArgumentException("The fully qualified name of the signature field to validate.");
        }
        if (signature == "") { throw new System.ArgumentException("The fully qualified name of the signature field to validate."); }
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new System.ApplicationException("The PDF document does not contain a form.");
            }
        }
        for (int k = 0; k < formWidget.FieldsWidget.Count; k++)
        {
            PdfSignatureFieldWidget fieldWidget = formWidget.FieldsWidget[k] as PdfSignatureFieldWidget;
            if (fieldWidget == null)
            {
                continue;
            }
            PdfDictionary tempDic = fieldWidget.Dictionary;
            if (tempDic == null || tempDic.ᜈ(PdfNamedAction.b("", 9)) == null)
            {
                continue;
            }
            if ((tempDic.ᜈ(PdfNamedAction.b("", 9)) as PdfString).ᜆ() != signature)
            {
                continue;
            }
            // A failure while reading the dictionary or building the verifier becomes an
            // ArgumentException. Its message is formatted from a stored string with signature as
            // the argument.
            try
            {
                PdfDictionary dic;
                if (tempDic.ᜈ(PdfNamedAction.b("", 9)) is spr᫂)
                {
                    dic = (tempDic.ᜈ(PdfNamedAction.b("", 9)) as spr᫂).ᜅ() as PdfDictionary;
                }
                else
                {
                    dic = tempDic.ᜈ(PdfNamedAction.b("", 9)) as PdfDictionary;
                }
                return PdfSignatureVerifier.ᜀ(dic).ᜄ();
            }
            catch
            {
                throw new System.ArgumentException(string.Format(PdfNamedAction.b("", 9), signature));
            }
        }
        return null;
    }

    /// <summary>
    /// For the first signature field whose name entry equals signature, this returns the raw bytes
    /// (ᜎ()) of a PdfString entry in its signature dictionary. It returns null when no field
    /// matches.
    /// </summary>
    internal byte[] GetSignatureContents(string signature)
    {
        if (signature == null)
        {
            throw new System.ArgumentException("The fully qualified name of the signature field to validate.");
        }
        if (signature == "") { throw new System.ArgumentException("The fully qualified name of the signature field to validate."); }
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new System.ApplicationException("The PDF document does not contain a form.");
            }
        }
        for (int k = 0; k < formWidget.FieldsWidget.Count; k++)
        {
            PdfSignatureFieldWidget fieldWidget = formWidget.FieldsWidget[k] as PdfSignatureFieldWidget;
            if (fieldWidget == null)
            {
                continue;
            }
            PdfDictionary tempDic = fieldWidget.Dictionary;
            if (tempDic == null || tempDic.ᜈ(PdfNamedAction.b("", 2)) == null)
            {
                continue;
            }
            if ((tempDic.ᜈ(PdfNamedAction.b("", 2)) as PdfString).ᜆ() != signature)
            {
                continue;
            }
            try
            {
                PdfDictionary dic;
                if (tempDic.ᜈ(PdfNamedAction.b("", 2)) is spr᫂)
                {
                    dic = (tempDic.ᜈ(PdfNamedAction.b("", 2)) as spr᫂).ᜅ() as PdfDictionary;
                }
                else
                {
                    dic = tempDic.ᜈ(PdfNamedAction.b("", 2)) as PdfDictionary;
                }
                byte[] b = (dic.ᜈ(PdfNamedAction.b("", 2)) as PdfString).ᜎ();
                return b;
            }
            catch
            {
                throw new System.ArgumentException(string.Format(PdfNamedAction.b("", 2), signature));
            }
        }
        return null;
    }

    /// <summary>
    /// The byte range is read as (start, count) pairs. A trailing odd element is ignored because of
    /// the division by 2. All pairs are checked before anything is allocated, so the buffer can
    /// never be larger than fbt. For example, [0, 100, 300, 50] on a 400-byte stream gives 150
    /// bytes: bytes 0–99 followed by bytes 300–349.
    /// </summary>
    private byte[] GetByteRangeContent(PdfArray byteRange)
    {
        long streamLength = fbt.Length;
        long length = 0;
        for (int k = 0; k < byteRange.ᜈ() / 2; k++)
        {
            int start = (byteRange.ᜂ(2 * k) as PdfInteger).ᜀ();
            int count = (byteRange.ᜂ(2 * k + 1) as PdfInteger).ᜀ();
            // start is widened to long before count is added, so two large ints cannot overflow
            // and slip past the bounds check.
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new System.ArgumentException("The byte range lies outside the document.");
            }
            length += count;
            // The running total is checked as well, so overlapping ranges that together exceed the
            // stream length are rejected too.
            if (length > streamLength)
            {
                throw new System.ArgumentException("The byte range lies outside the document.");
            }
        }
        byte[] content = new byte[length];
        int offset = 0;
        for (int k = 0; k < byteRange.ᜈ() / 2; k++)
        {
            int count = (byteRange.ᜂ(2 * k + 1) as PdfInteger).ᜀ();
            this.ReadAt(content, (byteRange.ᜂ(2 * k) as PdfInteger).ᜀ(), offset, count);
            offset += count;
        }
        return content;
    }

    /// <summary>
    /// The previous position of fbt is restored after the read, so other code reading the same
    /// stream is not disturbed. The return value is whatever Read returned, which may be less than
    /// count.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long oldPosition = fbt.Position;
        fbt.Seek(position, SeekOrigin.Begin);
        int read = fbt.Read(buffer, offset, count);
        fbt.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }

    #region attach And bookmark

    /// <summary>
    /// Any existing fcc is replaced by a new empty collection, which is then registered with the
    /// catalog. Calling this twice drops the first collection.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        fcc = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(fcc);

        return fcc;
    }

    /// <summary>
    /// A new empty collection is stored in the catalog under a key as a spr᫂ wrapper, replacing
    /// whatever was in fbw.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        fbw = new PdfBookmarkCollection();
        this.Catalog.ᜁ(PdfNamedAction.b("", 6), new spr᫂(fbw));
        return fbw;
    }

    #endregion

    #region save

    public override void Save(Stream stream)
    {
        using (var wo = new spr៎(stream))
        {
            // The document is rewritten from scratch in four cases: the encryption state differs
            // from the state at load (fbu), the document is encrypted and nbv() holds, incremental
            // update is off, or the header version differs from FileStructure.Version. Passing
            // false to ReadHeaderVersion keeps this check from turning off incremental update.
            ᜠ();
            bool rewrite = Security.Enabled != fbu
                || (fbu && Security.Encryptor.nbv())
                || !FileStructure.IncrementalUpdate
                || this.ReadHeaderVersion(false) != FileStructure.Version;
            // In the append path, the untouched original bytes are copied first and WriteDocument
            // then adds the new objects after them.
            if (!rewrite)
            {
                this.CopyOriginal(wo);
                WriteDocument(wo);
            }
            else
            {
                // For a full rewrite, a new PdfReader is built from the current one's ᜉ() and ᜇ()
                // results and installed as the cross table. The finally block puts the original
                // back, so the document stays usable even if writing throws.
                PdfReader tempCrossTable = this.CrossTable;
                base.ᜀ(new PdfReader(tempCrossTable.ᜉ(), tempCrossTable.ᜇ()));
                this.CrossTable.ᜂ(this);
                try
                {
                    WriteDocument(wo);
                }
                finally
                {
                    base.ᜀ(tempCrossTable);
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field to add. Each field is then added to
    /// Form.Fields together with the page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> field)
    {
        if (field.Count > 0 && Form == null)
        {
            CreateFormField();
        }
        for (int k = 0; k < field.Count; k++)
        {
            Form.Fields.ᜀ(field[k], page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> Field)
    {
        return this.Pages.ᜀ(doc, page, Field);
    }
    #endregion

    #region property

    /// <summary>
    /// The getter returns fce. The setter appends each assigned value to fcf, creating fcf on first
    /// use, and sets fcg, which makes WriteDocument call BuildPageTree.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return fce;
        }
        set
        {
            if (fcf == null)
            {
                fcf = new PdfPageNumberCollection();
            }
            fcg = true;
            fcf.Add(value);
        }
    }

    /// <summary>
    /// The collection is built from the catalog's names dictionary on first access and cached. The
    /// result is null while the catalog has no such dictionary, and the lookup is repeated on each
    /// access until one exists.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (fcc == null)
            {
                PdfDictionary names = this.GetNamesDictionary();
                if (names != null)
                {
                    fcc = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.ᜀ(fcc);
                }
            }
            return fcc;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept. Any other value is stored and returned as RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (fcb == PdfColorSpace.RGB || fcb == PdfColorSpace.CMYK || fcb == PdfColorSpace.GrayScale)
            {
                return fcb;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                fcb = value;
            }
            else
            {
                fcb = PdfColorSpace.RGB;
            }
        }
    }

    /// <summary>
    /// The form is built from the AcroForm dictionary on first access. When PdfPageBase.pkt is
    /// false, pme() is then called on every PdfPageWidget page of the document that owns the form's
    /// cross table. The result is null when the catalog has no such dictionary.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (fbv == null)
            {
                PdfDictionary acroForm = this.GetAcroFormDictionary();
                if (acroForm != null)
                {
                    fbv = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.ᜀ(fbv);
                    if (!PdfPageBase.pkt)
                    {
                        for (int k = 0; k < (fbv.CrossTable.ᜍ() as FileBackedPdfDocument).Pages.Count; k++)
                        {
                            PdfPageWidget pageWidget = (fbv.CrossTable.ᜍ() as FileBackedPdfDocument).Pages[k] as PdfPageWidget;
                            if (pageWidget != null)
                            {
                                pageWidget.pme();
                            }
                        }
                    }
                }
            }
            return fbv;
        }
    }

    /// <summary>
    /// If the catalog has the outline entry and nothing is cached, the existing outline is loaded
    /// and ᜈ() is called on it. Otherwise CreateBookmarks runs, which also adds an outline entry to
    /// the catalog, so this getter never returns null.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (Catalog.ᜆ(PdfNamedAction.b("", 15)) && fbw == null)
            {
                PdfDictionary outlines = PdfReader.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 15))) as PdfDictionary;
                fbw = new PdfBookmarkCollection(outlines, CrossTable);
                fbw.ᜈ();
                return fbw;
            }
            if (fbw == null)
            {
                fbw = CreateBookmarks();
            }
            return fbw;
        }
    }

    /// <summary>
    /// A value other than None, set explicitly or found earlier, is returned directly. Otherwise
    /// the level is derived from the output intents and then from the XMP metadata. Because None is
    /// not kept, a document without a match is scanned again on every call.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (fcj != PdfConformanceLevel.None)
            {
                return fcj;
            }
            PdfArray outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 15)) as PdfArray;
            if (outputIntents != null)
            {
                for (int k = 0; k < outputIntents.ᜈ(); k++)
                {
                    PdfDictionary intent = outputIntents.ᜂ(k) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    sprṙ subtype = intent.ᜈ(PdfNamedAction.b("", 15)) as sprṙ;
                    if (subtype.ᜅ() == PdfNamedAction.b("", 15))
                    {
                        fcj = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.ᜅ() == PdfNamedAction.b("", 15)
                        && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 15)))
                    {
                        PdfString value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfString;
                        if (value.ᜆ() == PdfNamedAction.b("", 15))
                        {
                            fcj = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The XMP scan runs when there are no output intents or when Pdf_A1B was found. If the
            // scan finds no match, fcj becomes None, even if the output intents had set Pdf_A1B.
            if (outputIntents == null || fcj == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = PdfNamedAction.b("", 15);
                string conformanceName = PdfNamedAction.b("", 15);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Only the children of the top-level XMP nodes are checked. A match is accepted
                // either from two attributes or from two child elements, and the first match ends
                // both loops.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        XmlAttribute part = child.Attributes[partName];
                        XmlAttribute conformance = child.Attributes[conformanceName];
                        if (part != null && conformance != null
                            && part.Value == PdfNamedAction.b("", 15)
                            && conformance.Value == PdfNamedAction.b("", 15))
                        {
                            fcj = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (child.InnerXml.Contains(PdfNamedAction.b("", 15))
                            && child[partName].InnerText == PdfNamedAction.b("", 15)
                            && child[conformanceName].InnerText == PdfNamedAction.b("", 15))
                        {
                            fcj = PdfConformanceLevel.Pdf_A1B;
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
                    fcj = PdfConformanceLevel.None;
                }
            }
            return fcj;
        }
        set
        {
            fcj = value;
        }
    }

    /// <summary>
    /// The cached fbz is usually filled during load by SyncDocumentInformation. Otherwise the
    /// information dictionary is resolved from the trailer-side dictionary, and
    /// base.DocumentInformation is used when that dictionary is missing.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (fbz != null)
                return fbz;

            PdfDictionary sd = CrossTable.ᜋ();
            PdfDictionary sdd = PdfReader.ᜂ(sd.ᜈ(PdfNamedAction.b("", 6))) as PdfDictionary;
            if (sdd != null)
            {
                fbz = new PdfDocumentInformation(sdd, this.Catalog);
            }
            else
            {
                fbz = base.DocumentInformation;
            }
            return fbz;
        }
    }

    /// <summary>
    /// Unlike the Form property, this never returns null for lack of a form, because an empty form
    /// is created when none exists.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = this.Form as PdfFormWidget;
        if (formWidget == null)
        {
            CreateFormField();
        }
        return this.Form;
    }

    /// <summary>
    /// The value is the result of InitializeSecurity at load time. Later changes to Security do not
    /// change it.
    /// </summary>
    internal override bool IsEncrypted
    {
        get
        {
            return fbu;
        }
    }

    #endregion


    #region IDisposable 成员

    /// <summary>
    /// DisposeCore(true) also disposes page renders. Suppressing the finalizer afterwards keeps
    /// DisposeCore from running a second time without the disposing flag.
    /// </summary>
    public override void Dispose()
    {
        this.DisposeCore(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The explicit interface implementation forwards here, so a using block and a direct call
    /// follow the same path.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose();
    }

    #endregion

    /// <summary>
    /// fby makes every call after the first a no-op. The references to fbt, fbv, MPages and fbw are
    /// cleared in every case, but fbt is closed only when fbx is set, so a caller-supplied stream
    /// stays open.
    /// </summary>
    private void DisposeCore(bool disposing)
    {
        if (this.fby)
        {
            return;
        }
        this.fby = true;
        if (disposing)
        {
            if (this.Pages.Count > 0)
            {
                for (int k = 0; k < this.Pages.Count; k++)
                {
                    PdfPageBase page = this.Pages[k];
                    sprẤ renderPage = page.RenderPage;
                    if (renderPage != null)
                    {
                        renderPage.Dispose();
                    }
                }
            }
        }
        if (this.fbx && this.fbt != null)
        {
            this.fbt.Close();
            this.fbt.Dispose();
        }
        this.fbt = null;
        this.fbv = null;
        this.MPages = null;
        this.fbw = null;
    }

    /// <summary>
    /// Close ends with Dispose, so a closed document cannot be used again. InitializeSecurity also
    /// calls this on a wrong password, while construction is still running.
    /// </summary>
    public override void Close(bool completely)
    {
        m_sections = null;
        base.Close(completely);
        this.Dispose();
    }

    /// <summary>
    /// MemberwiseClone gives a shallow copy. The clone shares fbt, the catalog, the cross table and
    /// all cached collections with the original, so disposing one closes a stream the other still
    /// reads.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// A dictionary is ensured in the catalog, and a fresh array is put into it. For each kid of
    /// the pages dictionary, the array receives a running offset and that kid's page-number
    /// element, and the offset grows by the size of the kid's array. For example, kids with 3 and 2
    /// entries give [0, n0, 3, n1].
    /// </summary>
    internal void BuildPageTree()
    {
        PdfDictionary dic = Catalog.ᜈ(PdfNamedAction.b("", 17)) as PdfDictionary;
        if (dic == null)
        {
            dic = new PdfDictionary();
            Catalog.ᜀ(PdfNamedAction.b("", 17), dic);
        }

        PdfArray arr = new PdfArray();
        dic.ᜀ(PdfNamedAction.b("", 17), arr);

        sprḼ nr = Catalog.ᜈ(PdfNamedAction.b("", 17));
        PdfDictionary pages = CrossTable.ᜄ(nr) as PdfDictionary;
        PdfArray kArr = pages.ᜈ(PdfNamedAction.b("", 17)) as PdfArray;

        int offs = 0;
        PdfPageNumber pageNumber;
        for (int k = 0; k < kArr.ᜈ(); k++)
        {
            // fcf is indexed by kid position, so it is expected to hold an entry for every kid. A
            // null entry is replaced by a default PdfPageNumber.
            pageNumber = fcf[k];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            arr.ᜃ(new PdfInteger(offs));
            spr᫂ sre = kArr.ᜂ(k) as spr᫂;
            PdfDictionary pgII = CrossTable.ᜄ(sre) as PdfDictionary;
            PdfArray pgI = pgII.ᜈ(PdfNamedAction.b("", 17)) as PdfArray;
            offs += pgI.ᜈ();
            arr.ᜃ(((IPdfElement)pageNumber).ᜀ());
        }
    }

    #region function private

    private void Load(Stream stream)
    {
        // Seeking is required because the header, the byte ranges and the original bytes are all
        // read from fixed positions later.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new System.ArgumentException("Arguments invalid: File IO error!", PdfNamedAction.b("", 14));
        }
        fbt = stream;
        sprỿ objects = new sprỿ();
        base.ᜀ(objects);
        m_sections = new PdfSectionCollection(this);
        PdfReader reader = new PdfReader(stream);
        reader.ᜂ(this);
        base.ᜀ(reader);
        // InitializeSecurity runs before CreateCatalog because it hands the encryptor to the cross
        // table before any catalog object is read. Its result is kept in fbu.
        fbu = InitializeSecurity();
        base.ᜀ(CreateCatalog());
        SyncDocumentInformation();
        ReadVersion();
        ReadTaggedFlag();
    }
    /// <summary>
    /// FileStructure.TaggedPdf changes only when the dictionary and its flag entry both exist.
    /// Otherwise it keeps its previous value.
    /// </summary>
    private void ReadTaggedFlag()
    {
        PdfDictionary TaggedField = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 0)) as PdfDictionary;
        if (TaggedField == null || !TaggedField.ᜆ(PdfNamedAction.b("", 0)))
        {
            return;
        }
        PdfMarkedContentFlag flag = TaggedField.ᜈ(PdfNamedAction.b("", 0)) as PdfMarkedContentFlag;
        FileStructure.TaggedPdf = flag.ᜃ();
    }

    /// <summary>
    /// Passing true means a header that maps to version 1.2 also turns off
    /// FileStructure.IncrementalUpdate during load.
    /// </summary>
    private void ReadVersion()
    {
        FileStructure.Version = ReadHeaderVersion(true);
    }

    /// <summary>
    /// The line reader starts at offset 0. If the first ᜂ() result lacks the expected prefix, or
    /// the second ᜂ() result is null or not in the table, the method returns Version1_5.
    /// </summary>
    private PdfVersion ReadHeaderVersion(bool anyway)
    {
        PdfVersion tempResult = PdfVersion.Version1_5;
        PdfLineReader reader = new PdfLineReader(fbt);
        reader.ᜀ(0L);
        string ret = reader.ᜂ();
        if (!ret.StartsWith(PdfNamedAction.b("", 19)))
        {
            return tempResult;
        }
        ret = reader.ᜂ();
        if (ret == null)
        {
            return tempResult;
        }
        // The lookup table is built once and kept in the static sprᾃ.nzl, so every document shares
        // it. Its eight entries map to 0 through 7, and the switch turns those into Version1_0
        // through Version1_7.
        if (sprᾃ.nzl == null)
        {
            var versionDic = new Dictionary<string, int>(8) {
            {
                PdfNamedAction.b("", 19),
                0},
            {
                PdfNamedAction.b("", 19),
                1},
            {
                PdfNamedAction.b("", 19),
                2},
            {
                PdfNamedAction.b("", 19),
                3},
            {
                PdfNamedAction.b("", 19),
                4},
            {
                PdfNamedAction.b("", 19),
                5},
            {
                PdfNamedAction.b("", 19),
                6},
            {
                PdfNamedAction.b("", 19),
                7}
        };
            sprᾃ.nzl = versionDic;
        }
        int ival;
        if (!sprᾃ.nzl.TryGetValue(ret, out ival))
        {
            return tempResult;
        }
        switch (ival)
        {
            case 0:
                tempResult = PdfVersion.Version1_0;
                break;
            case 1:
                tempResult = PdfVersion.Version1_1;
                break;
            case 2:
                tempResult = PdfVersion.Version1_2;
                // With anyway set, a 1.2 header turns off incremental update. Save then takes the
                // full-rewrite path.
                if (anyway)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3:
                tempResult = PdfVersion.Version1_3;
                break;
            case 4:
                tempResult = PdfVersion.Version1_4;
                break;
            case 5:
                tempResult = PdfVersion.Version1_5;
                break;
            case 6:
                tempResult = PdfVersion.Version1_6;
                break;
            case 7:
                tempResult = PdfVersion.Version1_7;
                break;
        }
        return tempResult;
    }

    /// <summary>
    /// The root dictionary is wrapped in a PdfCatalog and registered with PdfObjects next to the
    /// original dictionary, so lookups of either can find the wrapper.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog dic = new PdfCatalog(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), dic);
        PdfDictionary dicm = dic;
        if (dicm != null)
        {
            this.CheckIncremental(dicm);
        }
        return dic;
    }

    /// <summary>
    /// Each entry checked here may be a spr᫂, resolved through ᜅ(), or a direct dictionary. The
    /// method only ever sets the flag to true, and the second block runs only when the first did
    /// not already set it.
    /// </summary>
    private void CheckIncremental(PdfDictionary dic)
    {
        if (dic.ᜆ(PdfNamedAction.b("", 2)))
        {
            if (dic.ᜈ(PdfNamedAction.b("", 2)) is spr᫂)
            {
                PdfDictionary inner = (dic.ᜈ(PdfNamedAction.b("", 2)) as spr᫂).ᜅ() as PdfDictionary;
                if (inner != null && inner.ᜆ(PdfNamedAction.b("", 2)))
                {
                    SetIncremental(true);
                }
                else if (inner != null && inner.ᜆ(PdfNamedAction.b("", 2)))
                {
                    SetIncremental(true);
                }
            }
            else if (dic.ᜈ(PdfNamedAction.b("", 2)) is PdfDictionary)
            {
                PdfDictionary inner = dic.ᜈ(PdfNamedAction.b("", 2)) as PdfDictionary;
                if (inner.ᜆ(PdfNamedAction.b("", 2)))
                {
                    SetIncremental(true);
                }
                else if (inner.ᜆ(PdfNamedAction.b("", 2)))
                {
                    SetIncremental(true);
                }
            }
        }
        if (GetIncremental() || !dic.ᜆ(PdfNamedAction.b("", 2)))
        {
            return;
        }
        if (dic.ᜈ(PdfNamedAction.b("", 2)) is spr᫂)
        {
            PdfDictionary inner = (dic.ᜈ(PdfNamedAction.b("", 2)) as spr᫂).ᜅ() as PdfDictionary;
            if (inner != null && inner.ᜆ(PdfNamedAction.b("", 2)))
            {
                SetIncremental(true);
            }
            else if (inner != null && inner.ᜆ(PdfNamedAction.b("", 2)))
            {
                SetIncremental(true);
            }
        }
        else if (dic.ᜈ(PdfNamedAction.b("", 2)) is PdfDictionary)
        {
            PdfDictionary inner = dic.ᜈ(PdfNamedAction.b("", 2)) as PdfDictionary;
            if (inner.ᜆ(PdfNamedAction.b("", 2)))
            {
                SetIncremental(true);
            }
            else if (inner.ᜆ(PdfNamedAction.b("", 2)))
            {
                SetIncremental(true);
            }
        }
    }

    /// <summary>
    /// The information dictionary is resolved, wrapping a direct value in a spr᫂ first. For an
    /// encrypted document with XMP metadata, each information entry is overwritten by its XMP value
    /// when that value is non-empty and differs. Finally fbz is built from the dictionary and
    /// registered with PdfObjects.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionary dID = null;
        sprḼ val = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 0));
        if (val != null)
        {
            if (val is spr᫂)
            {
                dID = PdfReader.ᜂ(val) as PdfDictionary;
            }
            else
            {
                dID = PdfReader.ᜂ(new spr᫂(val)) as PdfDictionary;
            }
        }
        if (dID != null && fbu && Catalog.ᜉ() != null)
        {
            XmpMetadata xmpMetadata = Catalog.ᜉ();

            if (dID.ᜆ(PdfNamedAction.b("", 0)) && xmpMetadata.PDFSchema != null
                && xmpMetadata.PDFSchema.ᜅ() != string.Empty
                && xmpMetadata.PDFSchema.ᜅ() != (dID.ᜈ(PdfNamedAction.b("", 0)) as PdfString).ᜆ())
            {
                dID.ᜀ(PdfNamedAction.b("", 0), new PdfString(xmpMetadata.PDFSchema.ᜅ()));
            }

            if (dID.ᜆ(PdfNamedAction.b("", 0)) && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (dID.ᜈ(PdfNamedAction.b("", 0)) as PdfString).ᜆ())
            {
                dID.ᜀ(PdfNamedAction.b("", 0), new PdfString(xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (dID.ᜆ(PdfNamedAction.b("", 0)) && xmpMetadata.DublinCoreSchema != null
                && xmpMetadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && xmpMetadata.DublinCoreSchema.ᜂ().ᜀ() != (dID.ᜈ(PdfNamedAction.b("", 0)) as PdfString).ᜆ())
            {
                dID.ᜀ(PdfNamedAction.b("", 0), new PdfString(xmpMetadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (dID.ᜆ(PdfNamedAction.b("", 0)) && xmpMetadata.BasicSchema != null
                && xmpMetadata.BasicSchema.ᜌ() != string.Empty
                && xmpMetadata.BasicSchema.ᜌ() != (dID.ᜈ(PdfNamedAction.b("", 0)) as PdfString).ᜆ())
            {
                dID.ᜀ(PdfNamedAction.b("", 0), new PdfString(xmpMetadata.BasicSchema.ᜌ()));
            }

            if (dID.ᜆ(PdfNamedAction.b("", 0)) && xmpMetadata.BasicSchema != null)
            {
                DateTime createDate = xmpMetadata.BasicSchema.ᜅ();
                if (createDate.ToString() != string.Empty
                    && createDate.ToString() != (dID.ᜈ(PdfNamedAction.b("", 0)) as PdfString).ᜆ())
                {
                    // The dates are written with a stored format string, not with the default
                    // ToString, so the saved text can differ from the string used in the
                    // comparison above.
                    dID.ᜀ(PdfNamedAction.b("", 0), new PdfString(xmpMetadata.BasicSchema.ᜅ().ToString(PdfNamedAction.b("", 0))));
                }
            }

            if (dID.ᜆ(PdfNamedAction.b("", 0)) && xmpMetadata.BasicSchema != null)
            {
                DateTime modifyDate = xmpMetadata.BasicSchema.ᜋ();
                if (modifyDate.ToString() != string.Empty
                    && modifyDate.ToString() != (dID.ᜈ(PdfNamedAction.b("", 0)) as PdfString).ᜆ())
                {
                    dID.ᜀ(PdfNamedAction.b("", 0), new PdfString(xmpMetadata.BasicSchema.ᜋ().ToString(PdfNamedAction.b("", 0))));
                }
            }
        }
        if (dID != null)
        {
            fbz = new PdfDocumentInformation(dID, this.Catalog);
            PdfObjects.ᜀ(dID, ((IPdfElement)fbz).ᜀ());
        }
    }

    /// <summary>
    /// If CrossTable.ᜇ() returns null, the document counts as unencrypted and false is returned. A
    /// null fbs becomes an empty string, so constructors without a password try an empty one.
    /// </summary>
    private bool InitializeSecurity()
    {
        bool nRet = false;
        PdfDictionary ddc = CrossTable.ᜋ();
        PdfDictionary trailher = CrossTable.ᜇ();
        if (trailher == null)
        {
            return nRet;
        }
        if (fbs == null)
        {
            fbs = string.Empty;
        }
        sprḼ idEntry = ddc.ᜈ(PdfNamedAction.b("", 13));
        // An encrypted document needs the ID array, and its first string is what the password is
        // checked against. A missing ID array throws PdfDocumentException.
        if (idEntry == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 13));
        }
        PdfArray ids = idEntry as PdfArray;
        PdfString firstId = ids.ᜂ(0) as PdfString;
        nRet = true;
        sprᮬ o = new sprᮬ();
        if (trailher.ᜆ(PdfNamedAction.b("", 13)))
        {
            o.ᜁ((trailher.ᜈ(PdfNamedAction.b("", 13)) as PdfMarkedContentFlag).ᜃ());
        }
        o.ᜁ(trailher);
        // Close(true) runs before the exception, so the document is already marked disposed when a
        // wrong password ends construction.
        if (!o.ᜀ(this.fbs, firstId))
        {
            this.Close(true);
            throw new PdfDocumentException("Cannot open encrypted PDF file, the password is incorrect!");
        }
        trailher.ᜃ(false);
        // On success, a new PdfSecurity holding the encryptor replaces the document's security,
        // and the cross table receives the same encryptor.
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = o;
        base.ᜀ(security);
        CrossTable.ᜀ(o);
        return nRet;
    }

    /// <summary>
    /// The catalog entry is resolved to a dictionary, which is null when the entry is absent or not
    /// a dictionary. When the array entry is missing or empty, the catalog entry is resolved once
    /// more.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog cdc = Catalog;
        PdfDictionary sdd = PdfReader.ᜂ(cdc.ᜈ(PdfNamedAction.b("", 9))) as PdfDictionary;
        PdfArray ary = new PdfArray();
        if (sdd != null && sdd.ᜆ(PdfNamedAction.b("", 9)))
        {
            ary = sdd.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;
        }
        if (cdc.ᜆ(PdfNamedAction.b("", 9)) && ary.ᜈ() == 0)
        {
            sdd = PdfReader.ᜂ(cdc.ᜈ(PdfNamedAction.b("", 9))) as PdfDictionary;
        }
        return sdd;
    }

    /// <summary>
    /// The result is null when the catalog has no entry under this key or the entry does not
    /// resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog cdc = Catalog;
        PdfDictionary sdd = PdfReader.ᜂ(cdc.ᜈ(PdfNamedAction.b("", 2))) as PdfDictionary;
        return sdd;
    }

    private void WriteDocument(spr៎ t)
    {
        t.ᜀ(this);
        // The page-label tree is rebuilt only after the PageNumber setter has set fcg.
        if (fcg)
        {
            BuildPageTree();
        }
        CrossTable.ᜅ(t);
        // The writer is wrapped in a new sprᷮ, which is handed to the base class after the cross
        // table has written through t.
        sprᷮ strl = new sprᷮ(t);
        base.ᜀ(strl);
    }
    /// <summary>
    /// The whole source is read from position 0 into one buffer, which leaves fbt positioned at its
    /// end. The int cast limits this to int.MaxValue bytes.
    /// </summary>
    private void CopyOriginal(spr៎ writer)
    {
        long length = fbt.Length;
        byte[] bytes = new byte[length];
        fbt.Position = 0;
        fbt.Read(bytes, 0, (int)length);
        writer.ᜀ(bytes);
    }

    /// <summary>
    /// The scan starts at the last byte and walks back over zero bytes. Only the bytes up to the
    /// last nonzero one are copied into the new stream. The input stream is disposed, and the
    /// returned stream is left positioned at its end, which is why later readers seek to 0 before
    /// reading.
    /// </summary>
    private Stream TrimTrailingZeros(Stream s)
    {
        byte[] data = new byte[s.Length];
        s.Position = 0;
        s.Read(data, 0, data.Length);

        int pos = data.Length - 1;
        while (true)
        {
            if (data[pos] != 0)
            {
                break;
            }
            pos--;
        }

        byte[] buf2 = new byte[pos + 1];
        System.Array.Copy(data, buf2, pos + 1);

        MemoryStream new_stream = new MemoryStream();
        new_stream.Write(buf2, 0, buf2.Length);
        s.Dispose();
        return new_stream;
    }
    #endregion

}
