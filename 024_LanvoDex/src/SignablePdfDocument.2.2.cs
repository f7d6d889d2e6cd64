/*
 * Implements the document's file I/O and signature handling: opening sources, loading and
 * decrypting the cross table and catalog, saving either as an incremental append or a full
 * rewrite, and verifying or reading the signatures held in form fields. Load is the entry point
 * the constructors use. It fills inputStream, the cross table, encryption, catalog, document
 * information and version in that order, and everything later reads from that state. The signature
 * methods reach signature fields by name through Form and read their signed byte ranges back out
 * of inputStream. Disposal releases page renderers and, when the document owns it, the input
 * stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class SignablePdfDocument
{
    /// <summary>
    /// Runs only when Dispose was never called. It passes false, so page renderers are skipped, but
    /// an owned input stream is still closed.
    /// </summary>
    ~SignablePdfDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException. A
    /// read-only file is opened with OpenRead. Any other file is opened for reading with read
    /// sharing, and if that throws IOException the method falls back to OpenRead.
    /// </summary>
    private static Stream OpenFile(string filePath)
    {
        if (filePath == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 8));
        }
        if (!File.Exists(filePath))
        {
            throw new ArgumentException(Pdf3DAnnotation.b("", 8), Pdf3DAnnotation.b("", 8));
        }
        FileInfo fileInfo = new FileInfo(filePath);
        bool isReadonly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadonly)
            return fileInfo.OpenRead();

        FileStream stream;

        try
        {
            // open the file
            stream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = fileInfo.OpenRead();
        }
        return stream;
    }

    /// <summary>
    /// Wraps the array in a MemoryStream without copying it; a null array throws
    /// ArgumentNullException.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 17));
        }

        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves the document to disk.
    /// </summary>
    public void SaveToFile()
    {
        // Saving into tempStream first runs the full Save logic, including BeginSave, before
        // anything is written to inputStream.
        Save(tempStream);

        // The trimmed MemoryStream that Load stored is the usual inputStream; a stream that
        // reports CanWrite false throws PdfException here.
        if (!inputStream.CanWrite)
            throw new PdfException(Pdf3DAnnotation.b("", 16));

        using (PdfFileWriter writer = new PdfFileWriter(inputStream))
        {
            // Incremental mode seeks to the current end and appends what WriteDocument produces,
            // leaving the earlier bytes untouched.
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength()); //to the end

                WriteDocument(writer);
            }
            else
            {
                // Otherwise the writer is rewound to 0 and the whole document is saved over
                // inputStream from the start.
                writer.SetPosition(0);
                Save(inputStream);
            }

            // Only documents opened from a path have filePath set. For those, the whole of
            // inputStream is read from position 0 and written to the file, which must still exist
            // because FileMode.Open is used.
            if (!(string.IsNullOrEmpty(filePath)))
            {
                using (var file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)inputStream.Length;
                    inputStream.Position = 0;
                    byte[] buffer = new byte[length];

                    //Read data into buffer
                    inputStream.Read(buffer, 0, length);

                    //Write buffer data to collected file
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Reads the formWidget field directly instead of Form, so it never starts the lazy catalog or
    /// annotation loading. It creates and links a form only when none is cached.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetEntry(Pdf3DAnnotation.b("", 6), new PdfReference((IPdfReferenceHolder)formWidget));
            Catalog.SetForm(formWidget);
        }
    }

    /// <summary>
    /// Standard verification: delegates with false as the hasher option.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        return VerifySignatureCore(signatureName, false);
    }

    /// <summary>
    /// Same lookup as VerifySignature, but passes true as the hasher option.
    /// </summary>
    internal bool VerifySignatureExtended(string signatureName)
    {
        return VerifySignatureCore(signatureName, true);
    }

    /// <summary>
    /// A null or empty name throws ArgumentException. A form with no fields, or a name that matches
    /// no signature field, throws ApplicationException. The signature dictionary is taken from the
    /// matched field, following an indirect reference when there is one, and its byte range is read
    /// from inputStream and checked by PdfSignatureHasher.
    /// </summary>
    internal bool VerifySignatureCore(string signatureName, bool flag)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DAnnotation.b("", 11));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 11));

        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
            throw new ApplicationException(string.Format(Pdf3DAnnotation.b("", 11), signatureName));

        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signatureDictionary;
            if (fieldDictionary.GetItem(Pdf3DAnnotation.b("", 11)) is PdfReference)
                signatureDictionary = (fieldDictionary.GetItem(Pdf3DAnnotation.b("", 11)) as PdfReference).GetObject() as PdfDictionary;
            else
                signatureDictionary = fieldDictionary.GetItem(Pdf3DAnnotation.b("", 11)) as PdfDictionary;

            // A field without a signature dictionary reports false instead of throwing.
            if (signatureDictionary == null)
                return false;

            PdfArray byteRange = signatureDictionary.GetItem(Pdf3DAnnotation.b("", 11)) as PdfArray;
            if (byteRange == null)
                byteRange = signatureDictionary.GetItem(Pdf3DAnnotation.b("", 11)) as PdfArray;

            byte[] signedData = ReadByteRange(byteRange);
            // The field after the match in FieldsWidget is looked up, because its byte range can
            // replace the one being checked.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
            PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;

            // When the next field's name string differs from the requested one and it has a byte
            // range, the bytes of that later range are checked against this field's signature
            // dictionary instead.
            if (nextDictionary != null
                && nextDictionary.GetItem(Pdf3DAnnotation.b("", 11)) != null
                && (nextDictionary.GetItem(Pdf3DAnnotation.b("", 11)) as PdfString).GetValue() != signatureName)
            {
                PdfArray nextRange = nextDictionary.GetItem(Pdf3DAnnotation.b("", 11)) as PdfArray;
                if (nextRange == null)
                    nextRange = nextDictionary.GetItem(Pdf3DAnnotation.b("", 11)) as PdfArray;
                if (nextRange != null)
                {
                    byte[] nextData = ReadByteRange(nextRange);
                    return PdfSignatureHasher.Create(signatureDictionary, flag).Verify(nextData);
                }
            }

            return PdfSignatureHasher.Create(signatureDictionary, flag).Verify(signedData);
        }
        catch (Exception)
        {
            // Any failure inside the try, whether in resolving, reading the range or hashing,
            // becomes an ArgumentException that names the signature.
            throw new ArgumentException(string.Format(Pdf3DAnnotation.b("", 11), signatureName));
        }
    }

    /// <summary>
    /// Returns the first signature field whose loaded Signature carries the name, or whose
    /// dictionary string entry equals it. Fields that are not signature fields are skipped, and
    /// null is returned when nothing matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;

            if (dictionary != null
                && dictionary.GetItem(Pdf3DAnnotation.b("", 5)) != null
                && (dictionary.GetItem(Pdf3DAnnotation.b("", 5)) as PdfString).GetValue() == signatureName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Matches first on the dictionary string, then on Signature.SignatureName, and returns the
    /// field after the match cast to a signature field. For example, with fields [A signature, B
    /// text, C signature] and a match on A, the result is null because B is not a signature field.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.GetItem(Pdf3DAnnotation.b("", 2)) != null
                && (dictionary.GetItem(Pdf3DAnnotation.b("", 2)) as PdfString).GetValue() == signatureName;
            if (!matches)
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;

            if (matches)
            {
                // A match in the last slot has no successor, so the matched field itself is
                // returned.
                if (i != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                return field;
            }
        }
        // With no match the result is the last field's cast, or null when the last field is not a
        // signature field or the form has no fields.
        return field;
    }

    /// <summary>
    /// Throws ApplicationException for a form without fields. Returns true at the first signature
    /// field whose array under the checked key holds a dictionary with the expected string value.
    /// Otherwise the result is whether the dictionary resolved from the catalog contains the
    /// checked key.
    /// </summary>
    internal bool HasValidSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 3));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(Pdf3DAnnotation.b("", 3)))
                continue;

            PdfArray references = PdfObjectResolver.Resolve(dictionary.GetItem(Pdf3DAnnotation.b("", 3))) as PdfArray;
            // foreach casts each element to PdfDictionary, so an element of another type throws
            // InvalidCastException.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(Pdf3DAnnotation.b("", 3))
                    && (PdfObjectResolver.Resolve(reference.GetItem(Pdf3DAnnotation.b("", 3))) as PdfString).GetValue() == Pdf3DAnnotation.b("", 3))
                    return true;
            }
        }

        // Fallback used when no field matched; a catalog entry that does not resolve to a
        // dictionary gives false.
        PdfDictionary permissions = PdfObjectResolver.Resolve(Catalog.GetItem(Pdf3DAnnotation.b("", 3))) as PdfDictionary;
        if (permissions == null)
            return false;
        return permissions.ContainsKey(Pdf3DAnnotation.b("", 3));
    }

    /// <summary>
    /// Uses the same scan as HasValidSignatures, but removes each matching signature field from
    /// FieldsWidget. It then drops the checked key from the dictionary resolved from the catalog,
    /// if that key is present.
    /// </summary>
    internal void RemoveEmptySignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 9));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(Pdf3DAnnotation.b("", 9)))
                continue;

            PdfArray references = PdfObjectResolver.Resolve(dictionary.GetItem(Pdf3DAnnotation.b("", 9))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(Pdf3DAnnotation.b("", 9))
                    && (PdfObjectResolver.Resolve(reference.GetItem(Pdf3DAnnotation.b("", 9))) as PdfString).GetValue() == Pdf3DAnnotation.b("", 9))
                {
                    form.FieldsWidget.Remove(field);
                    // Removal shifts later fields down by one; decrementing keeps the loop on the
                    // same slot. For example, removing index 2 of 5 moves the old index 3 into 2,
                    // and i-- followed by ++i checks 2 again.
                    i--;
                    break;
                }
            }
        }

        PdfDictionary permissions = PdfObjectResolver.Resolve(Catalog.GetItem(Pdf3DAnnotation.b("", 9))) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(Pdf3DAnnotation.b("", 9)))
            permissions.Remove(Pdf3DAnnotation.b("", 9));
    }

    /// <summary>
    /// A null or empty name throws ArgumentException and a form without fields throws
    /// ApplicationException. Fields match on the dictionary string first, then on the Signature
    /// name. The first matching field whose signature dictionary resolves returns the hasher's
    /// digest.
    /// </summary>
    internal byte[] GetSignatureHash(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DAnnotation.b("", 19));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 19));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.GetItem(Pdf3DAnnotation.b("", 19)) != null
                && (dictionary.GetItem(Pdf3DAnnotation.b("", 19)) as PdfString).GetValue() == signatureName;
            if (!matches)
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
            if (!matches)
                continue;

            try
            {
                PdfDictionary signatureDictionary;
                if (dictionary.GetItem(Pdf3DAnnotation.b("", 19)) is PdfReference)
                    signatureDictionary = (dictionary.GetItem(Pdf3DAnnotation.b("", 19)) as PdfReference).GetObject() as PdfDictionary;
                else
                    signatureDictionary = dictionary.GetItem(Pdf3DAnnotation.b("", 19)) as PdfDictionary;

                // When the signature's content entry is a stream object, the method returns null
                // for the whole call rather than trying later fields.
                IPdfObject contents = signatureDictionary.GetItem(Pdf3DAnnotation.b("", 19));
                if (contents is PdfStreamObject)
                    return null;

                return PdfSignatureHasher.Create(signatureDictionary).GetDigest();
            }
            catch
            {
                // A failure on one matching field moves on to the next match; null is returned
                // when no field succeeds.
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches fields only by the dictionary string, never by Signature.SignatureName, and returns
    /// the raw bytes of the signature dictionary's string entry. No match returns null.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DAnnotation.b("", 13));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 13));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null
                || dictionary.GetItem(Pdf3DAnnotation.b("", 13)) == null
                || (dictionary.GetItem(Pdf3DAnnotation.b("", 13)) as PdfString).GetValue() != signatureName)
                continue;

            try
            {
                PdfDictionary signatureDictionary;
                if (dictionary.GetItem(Pdf3DAnnotation.b("", 13)) is PdfReference)
                    signatureDictionary = (dictionary.GetItem(Pdf3DAnnotation.b("", 13)) as PdfReference).GetObject() as PdfDictionary;
                else
                    signatureDictionary = dictionary.GetItem(Pdf3DAnnotation.b("", 13)) as PdfDictionary;

                // A missing or wrongly typed entry fails here, and the catch turns that failure
                // into an ArgumentException naming the signature.
                return (signatureDictionary.GetItem(Pdf3DAnnotation.b("", 13)) as PdfString).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DAnnotation.b("", 13), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the array as (start, length) pairs; an odd trailing element is ignored. For example,
    /// [0 100 300 50] on a 350-byte stream gives 150 bytes: 100 taken from offset 0 followed by 50
    /// from offset 300.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = inputStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            // Every pair is checked against inputStream's length before anything is allocated. A
            // negative value, a pair ending past the end, or a running total longer than the
            // stream throws ArgumentOutOfRangeException.
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
            total += count;
            if (total > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }

        // The buffer is allocated once, at the validated total.
        byte[] data = new byte[(int)total];
        int offset = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            // Pairs are copied in array order and packed end to end, so the output offset is the
            // sum of the earlier lengths.
            ReadAt(data, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), offset, count);
            offset += count;
        }
        return data;
    }

    /// <summary>
    /// Seeks to the absolute position, reads into the buffer at the given offset, then returns the
    /// stream to its previous position so other readers of inputStream keep their place.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long currentPosition = inputStream.Position;
        inputStream.Seek((long)position, SeekOrigin.Begin);
        int read = inputStream.Read(buffer, offset, count);
        inputStream.Seek(currentPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Makes sure the catalog has a names dictionary before installing the new empty collection as
    /// its embedded files. This replaces any cached collection.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.EnsureNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and links it into the catalog as an
    /// indirect reference.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetEntry(Pdf3DAnnotation.b("", 4), new PdfReference((IPdfReferenceHolder)bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfFileWriter writer = new PdfFileWriter(stream))
        {
            BeginSave();

            // A full rewrite is needed when the security setting no longer matches the loaded
            // encryption, when the encryptor has changed, when incremental update is off, or when
            // the header version no longer matches FileStructure.Version. Passing false keeps this
            // version check from switching off incremental updates.
            bool rewrite = Security.Enabled != encrypted
                || (encrypted && Security.Encryptor.HasChanged())
                || !FileStructure.IncrementalUpdate
                || ReadVersion(false) != FileStructure.Version;

            // Incremental path: the original bytes are copied unchanged and the document is
            // written after them.
            if (!rewrite)
            {
                CopyOriginalData(writer);
                WriteDocument(writer);
                return;
            }

            // For a rewrite a fresh resolver over the same stream and encryption dictionary
            // temporarily replaces the cross table and is bound to this document.
            PdfObjectResolver crossTable = CrossTable;
            base.SetCrossTable(new PdfObjectResolver(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
            CrossTable.SetDocument((PdfDocumentBase)this);
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // The original cross table is restored even when writing throws, so the loaded
                // document stays usable afterwards.
                base.SetCrossTable(crossTable);
            }
        }
    }

    /// <summary>
    /// Adds the fields.
    /// </summary>
    /// <param name="doc">The doc.</param>
    /// <param name="page">The page.</param>
    /// <param name="list">The list.</param>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> list)
    {
        // A form is created only when there are fields to add. Each field is then added to
        // Form.Fields together with the target page.
        if (list.Count > 0)
        {
            if (Form == null)
            {
                EnsureFormWidget();
            }
        }

        for (int i = 0, count = list.Count; i < count; ++i)
        {
            var field = list[i];
            Form.Fields.Add(field, page);
        }
    }

    /// <summary>
    /// Clones the page in the Doc.
    /// </summary>
    /// <param name="doc">The Doc.</param>
    /// <param name="page">The Page.</param>
    /// <param name="list">The List.</param>
    /// <returns></returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> list)
    {
        // Importing is delegated to the page collection, which receives the source document, the
        // page and the list.
        PdfPageBase clonedPage = Pages.ImportPage(doc, page, list);

        return clonedPage;
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    /// <value>The document information.</value>
    public override PdfDocumentInformation DocumentInformation
    {
        // On first read this uses the trailer's info dictionary when it resolves, otherwise the
        // base class's information object. LoadDocumentInformation may already have filled the
        // cache.
        get
        {
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary info = PdfObjectResolver.Resolve(trailer.GetItem(Pdf3DAnnotation.b("", 8))) as PdfDictionary;
                if (info == null)
                    documentInformation = base.DocumentInformation;
                else
                    documentInformation = new PdfDocumentInformation(info, Catalog);
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Gets form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        // Unlike Form, this does not return null for a missing form: EnsureFormWidget creates one
        // and Form is read again to return it.
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
        {
            EnsureFormWidget();
        }
        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        // Suppressing finalization stops the finalizer from running Dispose(false) after an
        // explicit dispose.
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// The disposed flag makes repeated calls do nothing. Page renderers are disposed only on an
    /// explicit dispose, while the input stream is closed whenever the document owns it. Cached
    /// form, pages and bookmarks are cleared in both cases.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
            return;

        disposed = true;

        // Pages is read before its cache is cleared below, so renderers are reached while the page
        // list still exists.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase pb = Pages[i];
                PdfPageRenderer ps = pb.RenderPage;
                if (ps != null)
                    ps.Dispose();
            }
        }

        if (closeStream)
        {
            if (inputStream != null)
            {
                inputStream.Close();
                inputStream.Dispose();
            }
        }

        inputStream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections and lets the base class close before disposing; the disposed flag makes
    /// a second call harmless.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow. The clone shares inputStream, the caches and the base class's
    /// references with this document, so disposing one closes the stream the other still holds.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Fills the dictionary under the catalog key, created if missing, with a fresh array built
    /// from pageNumbers. Each top-level kid of the page tree adds two entries: the running page
    /// index where that kid starts, then the element of its PdfPageNumber. A null slot gets a
    /// default PdfPageNumber.
    /// </summary>
    internal void RebuildPageTree()
    {
        var labels = Catalog.GetItem(Pdf3DAnnotation.b("", 1)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetItem(Pdf3DAnnotation.b("", 1), labels);
        }

        var numbers = new PdfArray();
        labels.SetItem(Pdf3DAnnotation.b("", 1), numbers);
        IPdfObject pagesObject = Catalog.GetItem(Pdf3DAnnotation.b("", 1));
        var pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
        var kids = pages.GetItem(Pdf3DAnnotation.b("", 1)) as PdfArray;
        var index = 0;
        for (var i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber nextOffset = pageNumbers[i];
            if (nextOffset == null)
                nextOffset = new PdfPageNumber();

            numbers.Add(new PdfNumber(index));
            var numberObj = kids.GetItem(i) as PdfReference;
            var ns = CrossTable.GetObject(numberObj) as PdfDictionary;
            var refNumbers = ns.GetItem(Pdf3DAnnotation.b("", 1)) as PdfArray;
            // The index advances by the length of the kid's child array. For example, kids holding
            // 3 and 2 entries start at 0 and 3.
            index += refNumbers.GetCount();
            numbers.Add(((IPdfReferenceHolder)nextOffset).GetElement());
        }
    }

    /// <summary>
    /// Reports the state found by LoadEncryption, which is separate from the settable IsEncrypted
    /// flag.
    /// </summary>
    internal override bool IsEncryptedFile
    {
        get
        {
            return encrypted;
        }
    }

    #region Import
    /// <summary>
    /// Loads the document.
    /// </summary>
    /// <param name="stream"></param>
    private void Load(Stream stream)
    {
        // Load needs random access, so a stream that cannot both read and seek throws
        // ArgumentException.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(Pdf3DAnnotation.b("", 8), Pdf3DAnnotation.b("", 8));
        }

        inputStream = stream;
        base.SetCrossReferenceTable(new PdfCrossReferenceTable());
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(stream, (PdfDocumentBase)this);
        // When the resolver's object cache is incomplete, entries read from the cross-reference
        // data are merged in before the resolver is installed.
        if (!crossTable.GetObjectCache().IsComplete)
        {
            PdfXrefStreamWriter xrefReader = new PdfXrefStreamWriter(stream, crossTable.GetObjectCache());
            Dictionary<long, PdfObjectCache.CacheEntry> entries = xrefReader.ReadEntries();
            crossTable.GetObjectCache().Merge(entries, crossTable);
        }
        base.SetCrossTable(crossTable);

        // Encryption is set up before the catalog is loaded, so the encryptor is already attached
        // to the cross table when catalog objects are read. Document information, version and the
        // tagged flag follow in that order.
        encrypted = LoadEncryption();

        //Encrypt processing
        base.SetCatalog(LoadCatalog());
        LoadDocumentInformation();
        LoadVersion();
        LoadMarkInfo();
    }

    /// <summary>
    /// When the dictionary taken from the catalog contains the key, its boolean value is copied
    /// into FileStructure.TaggedPdf.
    /// </summary>
    private void LoadMarkInfo()
    {
        PdfDictionary catalog = CrossTable.GetDocumentCatalog().GetItem(Pdf3DAnnotation.b("", 12)) as PdfDictionary;

        if (catalog != null && catalog.ContainsKey(Pdf3DAnnotation.b("", 12)))
        {
            var element = catalog.GetItem(Pdf3DAnnotation.b("", 12)) as PdfStreamReader;
            FileStructure.TaggedPdf = element.GetBoolValue();
        }
    }

    /// <summary>
    /// Wraps the version read in FileStructure.LoadFile, and allows ReadVersion to switch off
    /// incremental updates for one header version.
    /// </summary>
    private void LoadVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads header tokens from the start of inputStream. A missing prefix on the first token, or
    /// no second token, yields the 1.5 default. The catalog's version string replaces the header
    /// token when it compares greater.
    /// </summary>
    private PdfVersion ReadVersion(bool disableIncrementalUpdate)
    {
        var version = PdfVersion.Version1_5;
        var reader = new PdfHeaderReader(inputStream);
        reader.SetPosition(0);
        string top = reader.ReadToken(), catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(Pdf3DAnnotation.b("", 1)))
        {
            IPdfObject obj = Catalog.GetItem(Pdf3DAnnotation.b("", 1));
            if (obj is PdfReference)
                obj = (obj as PdfReference).GetObject();
            catalogVersion = string.Concat(Pdf3DAnnotation.b("", 1), (obj as PdfName).GetValue());
        }

        if (!top.StartsWith(Pdf3DAnnotation.b("", 1)))
            return version;

        top = reader.ReadToken();
        if (top == null)
            return version;

        if (catalogVersion != string.Empty && string.Compare(top, catalogVersion) < 0)
            top = catalogVersion;

        // The shared version map is built once, on first use, and reused by every document after
        // that.
        if (PdfVersionMap.Versions == null)
        {
            var dic = new Dictionary<string, int>(8);
            dic.Add(Pdf3DAnnotation.b("", 1), 0);
            dic.Add(Pdf3DAnnotation.b("", 1), 1);
            dic.Add(Pdf3DAnnotation.b("", 1), 2);
            dic.Add(Pdf3DAnnotation.b("", 1), 3);
            dic.Add(Pdf3DAnnotation.b("", 1), 4);
            dic.Add(Pdf3DAnnotation.b("", 1), 5);
            dic.Add(Pdf3DAnnotation.b("", 1), 6);
            dic.Add(Pdf3DAnnotation.b("", 1), 7);
            PdfVersionMap.Versions = dic;
        }

        int pos;
        // Map slots 0 to 7 become versions 1.0 through 1.7; a token not in the map keeps the 1.5
        // default.
        if (!PdfVersionMap.Versions.TryGetValue(top, out pos))
            return version;

        switch (pos)
        {
            case 0:
                version = PdfVersion.Version1_0;
                break;
            case 1:
                version = PdfVersion.Version1_1;
                break;
            case 2:
                version = PdfVersion.Version1_2;
                // Only the slot-2 version (1.2) can switch off incremental updates, and only when
                // the caller allows it, as LoadVersion does during loading.
                if (disableIncrementalUpdate)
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
    /// Wraps the cross table's catalog dictionary, registers the wrapper for that dictionary, then
    /// checks whether a pending save is flagged.
    /// </summary>
    private PdfCatalog LoadCatalog()
    {
        var catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Register(CrossTable.GetDocumentCatalog(), catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
        {
            DetectPendingSave(catalogDictionary);
        }

        return catalog;
    }

    /// <summary>
    /// Inspects two catalog entries in turn, resolving indirect references. HasPendingSave is
    /// raised when a resolved dictionary holds either of its two keys.
    /// </summary>
    private void DetectPendingSave(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(Pdf3DAnnotation.b("", 16)))
        {
            PdfDictionary entry;
            if (catalog.GetItem(Pdf3DAnnotation.b("", 16)) is PdfReference)
                entry = (catalog.GetItem(Pdf3DAnnotation.b("", 16)) as PdfReference).GetObject() as PdfDictionary;
            else
                entry = catalog.GetItem(Pdf3DAnnotation.b("", 16)) as PdfDictionary;

            if (entry != null && (entry.ContainsKey(Pdf3DAnnotation.b("", 16)) || entry.ContainsKey(Pdf3DAnnotation.b("", 16))))
                HasPendingSave = true;
        }

        // The second entry is inspected only when the first did not already raise the flag.
        if (HasPendingSave)
            return;

        if (catalog.ContainsKey(Pdf3DAnnotation.b("", 16)))
        {
            PdfDictionary entry;
            if (catalog.GetItem(Pdf3DAnnotation.b("", 16)) is PdfReference)
                entry = (catalog.GetItem(Pdf3DAnnotation.b("", 16)) as PdfReference).GetObject() as PdfDictionary;
            else
                entry = catalog.GetItem(Pdf3DAnnotation.b("", 16)) as PdfDictionary;

            if (entry != null && (entry.ContainsKey(Pdf3DAnnotation.b("", 16)) || entry.ContainsKey(Pdf3DAnnotation.b("", 16))))
                HasPendingSave = true;
        }
    }

    /// <summary>
    /// Loads the document information.
    /// </summary>
    private void LoadDocumentInformation()
    {
        // Resolves the trailer's info entry. A direct dictionary is wrapped in a new reference and
        // added to the cross table's object collection so it can be written as an object.
        PdfDictionary info = null;
        IPdfObject o = CrossTable.GetTrailer().GetItem(Pdf3DAnnotation.b("", 19));
        if (o != null)
        {
            if (o is PdfReference)
            {
                info = PdfObjectResolver.Resolve(o) as PdfDictionary;
            }
            else
            {
                var infoReference = new PdfReference(o);
                info = PdfObjectResolver.Resolve(infoReference) as PdfDictionary;
                CrossTable.GetObjectCollection().Add(info);
            }
        }

        // Only for encrypted files with XMP metadata: each info entry that exists is overwritten
        // with the matching XMP value from the PDF, Dublin Core or basic schema, when that value
        // is non-empty and differs.
        if (info != null && encrypted && Catalog.GetXmpMetadata() != null)
        {
            XmpMetadata xmpGet = Catalog.GetXmpMetadata();

            if (info.ContainsKey(Pdf3DAnnotation.b("", 19))
                && xmpGet.PDFSchema != null
                && xmpGet.PDFSchema.GetProducer() != string.Empty
                && xmpGet.PDFSchema.GetProducer() != (info.GetItem(Pdf3DAnnotation.b("", 19)) as PdfString).GetValue())
                info.SetItem(Pdf3DAnnotation.b("", 19), new PdfString(xmpGet.PDFSchema.GetProducer()));

            if (info.ContainsKey(Pdf3DAnnotation.b("", 19))
                && xmpGet.DublinCoreSchema.GetCreator().GetItems() != null
                && xmpGet.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && xmpGet.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetItem(Pdf3DAnnotation.b("", 19)) as PdfString).GetValue())
                info.SetItem(Pdf3DAnnotation.b("", 19), new PdfString(xmpGet.DublinCoreSchema.GetCreator().GetItems()[0]));

            if (info.ContainsKey(Pdf3DAnnotation.b("", 19))
                && xmpGet.DublinCoreSchema != null
                && xmpGet.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && xmpGet.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetItem(Pdf3DAnnotation.b("", 19)) as PdfString).GetValue())
                info.SetItem(Pdf3DAnnotation.b("", 19), new PdfString(xmpGet.DublinCoreSchema.GetTitle().GetDefaultText()));

            if (info.ContainsKey(Pdf3DAnnotation.b("", 19))
                && xmpGet.BasicSchema != null
                && xmpGet.BasicSchema.GetCreatorTool() != string.Empty
                && xmpGet.BasicSchema.GetCreatorTool() != (info.GetItem(Pdf3DAnnotation.b("", 19)) as PdfString).GetValue())
                info.SetItem(Pdf3DAnnotation.b("", 19), new PdfString(xmpGet.BasicSchema.GetCreatorTool()));

            // Dates are compared through DateTime.ToString() but written with a separate format
            // string.
            if (info.ContainsKey(Pdf3DAnnotation.b("", 19))
                && xmpGet.BasicSchema != null
                && xmpGet.BasicSchema.GetModifyDate().ToString() != string.Empty
                && xmpGet.BasicSchema.GetModifyDate().ToString() != (info.GetItem(Pdf3DAnnotation.b("", 19)) as PdfString).GetValue())
            {
                DateTime ModTime = xmpGet.BasicSchema.GetModifyDate();
                info.SetItem(Pdf3DAnnotation.b("", 19), new PdfString(ModTime.ToString(Pdf3DAnnotation.b("", 19))));
            }

            if (info.ContainsKey(Pdf3DAnnotation.b("", 19))
                && xmpGet.BasicSchema != null
                && xmpGet.BasicSchema.GetCreateDate().ToString() != string.Empty
                && xmpGet.BasicSchema.GetCreateDate().ToString() != (info.GetItem(Pdf3DAnnotation.b("", 19)) as PdfString).GetValue())
            {
                DateTime CreateTime = xmpGet.BasicSchema.GetCreateDate();
                info.SetItem(Pdf3DAnnotation.b("", 19), new PdfString(CreateTime.ToString(Pdf3DAnnotation.b("", 19))));
            }
        }

        // The info dictionary is wrapped and registered against its element, so the saved document
        // writes the wrapper's dictionary.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            //addReference for write
            PdfObjects.Register(info, ((IPdfReferenceHolder)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Loads the encryption settings.
    /// </summary>
    /// <returns></returns>
    private bool LoadEncryption()
    {
        // Returns false without changing anything when the cross table has no encryption
        // dictionary. A null password becomes empty, and a trailer without the identifier entry
        // throws PdfDocumentException.
        bool result = false;
        var trailer = CrossTable.GetTrailer();
        PdfDictionary id = CrossTable.GetEncryptionDictionary();

        if (id != null)
        {
            if (password == null)
            {
                password = string.Empty;
            }

            IPdfObject identifierObject = trailer.GetItem(Pdf3DAnnotation.b("", 12));
            if (identifierObject == null)
                throw new PdfDocumentException(Pdf3DAnnotation.b("", 12));

            var array = identifierObject as PdfArray;
            var identifier = array.GetItem(0) as PdfString;
            result = true;
            var encryptor = new PdfEncryptor();

            if (id.ContainsKey(Pdf3DAnnotation.b("", 12)))
                encryptor.SetEncryptMetadata((id.GetItem(Pdf3DAnnotation.b("", 12)) as PdfStreamReader).GetBoolValue());

            encryptor.ReadFromDictionary(id);

            // The password is checked against the first identifier string using the encryptor read
            // from the dictionary; a wrong password throws PdfDocumentException.
            if (!encryptor.CheckPassword(password, identifier))
                throw new PdfDocumentException(Pdf3DAnnotation.b("", 12));

            // After a successful check, the encryption dictionary is marked not encrypted. The
            // same encryptor is installed in a new PdfSecurity for the document and on the cross
            // table.
            id.SetEncrypted(false);
            var popo = new PdfSecurity();
            popo.Encryptor = encryptor;
            base.SetSecurity(popo);
            CrossTable.SetEncryptor(encryptor);
        }
        return result;
    }

    /// <summary>
    /// Returns the dictionary resolved from the catalog's form entry, or null when that entry does
    /// not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        var document = Catalog;
        var trailer = PdfObjectResolver.Resolve(document.GetItem(Pdf3DAnnotation.b("", 5))) as PdfDictionary;
        var array = new PdfArray();

        if (trailer != null && trailer.ContainsKey(Pdf3DAnnotation.b("", 5)))
        {
            array = trailer.GetItem(Pdf3DAnnotation.b("", 5)) as PdfArray;
        }

        if (document.ContainsKey(Pdf3DAnnotation.b("", 5)) && array.GetCount() == 0)
        {
            trailer = PdfObjectResolver.Resolve(document.GetItem(Pdf3DAnnotation.b("", 5))) as PdfDictionary;
        }
        return trailer;
    }

    /// <summary>
    /// Returns the dictionary resolved from the catalog entry, or null when it is absent or not a
    /// dictionary; Attachments treats null as no existing attachments.
    /// </summary>
    private PdfDictionary GetEmbeddedFilesDictionary()
    {
        var document = Catalog;
        var trailer = PdfObjectResolver.Resolve(document.GetItem(Pdf3DAnnotation.b("", 2))) as PdfDictionary;
        return trailer;
    }

    /// <summary>
    /// Binds the writer to this document and saves the cross table through it. It then records a
    /// PdfIncrementalUpdate for that writer on the base class.
    /// </summary>
    private void WriteDocument(PdfFileWriter writer)
    {
        writer.SetDocument((PdfDocumentBase)this);

        // Page numbers assigned since loading are turned into catalog entries before the cross
        // table is written.
        if (pageNumbersChanged)
        {
            RebuildPageTree();
        }

        CrossTable.Save(writer);
        base.SetIncrementalUpdate(new PdfIncrementalUpdate(writer));
    }

    /// <summary>
    /// Copies all of inputStream from its start into the writer, so an incremental update is
    /// appended after the unchanged original bytes.
    /// </summary>
    private void CopyOriginalData(PdfFileWriter writer)
    {
        long length = inputStream.Length;
        byte[] inputData = new byte[length];

        //copy origin input data to document
        inputStream.Position = 0;
        inputStream.Read(inputData, 0, (int)length);

        writer.Write(inputData);
    }

    /// <summary>
    /// Copies a stream without its trailing zero bytes.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    private Stream TrimTrailingZeros(Stream stream)
    {
        //Read data from a stream.
        byte[] buffer = new byte[stream.Length];
        // Reads the whole source from position 0. The source is neither closed nor rewound
        // afterwards.
        stream.Position = 0;
        stream.Read(buffer, 0, buffer.Length);

        //get the last efficient index.
        int length = buffer.Length - 1;
        // Scans backwards to the last non-zero byte. For example, bytes 7 9 0 0 keep length 2, and
        // a stream of only zero bytes gives an empty copy. The returned MemoryStream is left
        // positioned at its end.
        while (length >= 0)
        {
            if (buffer[length] != 0)
                break;

            length--;
        }

        //copy valid bytes.
        byte[] validBuf = new byte[length + 1];
        Array.Copy(buffer, validBuf, length + 1);

        buffer = null;

        //return stretched stream.
        MemoryStream result = new MemoryStream();
        result.Write(validBuf, 0, validBuf.Length);
        validBuf = null;
        return result;
    }
    #endregion
}
