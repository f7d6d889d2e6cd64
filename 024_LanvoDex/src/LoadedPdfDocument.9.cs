/*
 * Loads a PDF from a path, byte array or stream into a private MemoryStream copy with trailing
 * zero bytes removed. Load then builds the cross-reference resolver, encryption state, catalog,
 * file version and tagged flag, in that order. Attachments, Form, Bookmarks and ConformanceLevel
 * are computed from the catalog on first read and cached in fields. The signature helpers find
 * signature fields through Form and read signed byte ranges from sourceStream. Save either appends
 * changes after the original bytes or rewrites through a temporary resolver, and ReleaseResources,
 * shared by Dispose3 and the finalizer, runs its cleanup once.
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
using LanvoDex.Widget;

internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable {

    internal bool GetEncrypted() {
        return encrypted;
    }
    internal void SetEncrypted(bool value) {
        encrypted = value;
    }
    /// <summary>
    /// The getter returns the pageNumber field, while the setter appends to the separate
    /// pageNumbers collection, so a value that is set is not what the getter reads back.
    /// </summary>
    public override PdfPageNumber PageNumber {
        get { return pageNumber; }
        set {
            if (pageNumbers == null) {
                pageNumbers = new PdfPageNumberCollection();
            }
            // The flag makes WriteDocument call BuildPageTree on the next save; without a set,
            // page labels are not rewritten.
            pageNumbersModified = true;
            pageNumbers.Add(value);
        }
    }
    internal string GetPassword() {
        return password;
    }
    internal void SetPassword(string value) {
        password = value;
    }
    public override PdfAttachmentCollection Attachments {
        get {
            // Built once and cached. With no names dictionary in the catalog, CreateAttachments
            // makes an empty collection and links it into a new names tree; otherwise the existing
            // dictionary is wrapped and registered with the catalog.
            if (attachments == null) {
                PdfDictionary names = GetNamesDictionary();
                if (names == null) {
                    CreateAttachments();
                }
                else {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    if (attachments != null) {
                        Catalog.RegisterWrapper(attachments);
                    }
                }
            }
            return attachments;
        }
    }
    public override PdfColorSpace ColorSpace {
        get {
            // Only CMYK and GrayScale are kept as they are. Every other stored value reads back as
            // RGB.
            if (colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale) {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set {
            // Any other value is stored as RGB, so the field only ever holds CMYK, GrayScale or
            // RGB.
            if (value != PdfColorSpace.CMYK && value != PdfColorSpace.GrayScale) {
                value = PdfColorSpace.RGB;
            }
            colorSpace = value;
        }
    }
    public bool GetHasFormFields() {
        return hasFormFields;
    }
    public void SetHasFormFields(bool value) {
        hasFormFields = value;
    }
    public override PdfForm Form {
        get {
            // The form is resolved in order: wrap the dictionary that FindPagesDictionary returns;
            // otherwise, if hasFormFields is set, create a new form and link it into the catalog;
            // otherwise scan the page annotations once with updateForm. While the result stays
            // null, each read repeats this lookup.
            if (form == null) {
                PdfDictionary acroForm = FindPagesDictionary();
                if (acroForm != null)
                {
                    form = new PdfFormWidget(acroForm, CrossTable);
                    if (form != null)
                        Catalog.RegisterWrapper(form);
                }
                else if (GetHasFormFields())
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty(PdfNamedAction.b("", 6), new PdfReference((PdfReferenceHolder)form));
                    Catalog.RegisterWrapper(form);
                }

                if (form == null && !formLoaded)
                {
                    // The flag is set before the scan, so updateForm runs at most once even when
                    // it finds no fields.
                    formLoaded = true;
                    updateForm();
                }

                if (acroForm != null && form != null)
                {
                    // Copies a boolean entry from the source dictionary onto the form. A missing
                    // entry, or one of another type, gives false.
                    if (acroForm.ContainsKey(PdfNamedAction.b("", 6)) && acroForm.GetValue(PdfNamedAction.b("", 6)) is PdfBoolean)
                        form.SetNeedAppearances((acroForm.GetValue(PdfNamedAction.b("", 6)) as PdfBoolean).GetValue());
                    else
                        form.SetNeedAppearances(false);
                }
            }
            return form;
        }
    }

    /// <summary>
    /// Adds the fields found in the annotations of the widget pages to the form.
    /// </summary>
    private void updateForm()
    {
        // This widget only serves as a field factory through FieldsWidget.CreateField. The
        // document's form is created lazily, only when the first annotation yields a field, so
        // pages with no such annotations leave form null.
        PdfFormWidget format = new PdfFormWidget(CrossTable);
        PdfField widget = null;

        // A static switch. When it is set, the scan is skipped for every document and Form can
        // stay null.
        if (PdfPageBase.IgnoreWidgetFields)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            if (Pages[i] is PdfPageWidget)
            {
                var sigPage = Pages[i] as PdfPageWidget;

                foreach (PdfDictionary annotation in sigPage.TerminalAnnotation)
                {
                    widget = format.FieldsWidget.CreateField(annotation);
                    if (widget != null)
                    {
                        if (form == null)
                        {
                            form = new PdfFormWidget(CrossTable);
                            Catalog.RegisterWrapper(form);
                        }
                        // The raw annotation and its field object are added together, which keeps
                        // TerminalFields and the field list in the same order.
                        form.TerminalFields.Add(annotation);
                        form.FieldsWidget.AddField(widget);
                    }
                }
            }
        }
    }

    public override PdfBookmarkCollection Bookmarks {
        get {
            if (bookmarks == null) {
                // An existing outline entry in the catalog is dereferenced and its items loaded.
                // Otherwise CreateBookmarks makes an empty collection and stores a reference to it
                // in the catalog.
                if (Catalog.ContainsKey(PdfNamedAction.b("", 7))) {
                    PdfDictionary obj = PdfReferenceResolver.Dereference(Catalog.GetValue(PdfNamedAction.b("", 7))) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(obj, CrossTable);
                    bookmarks.LoadItems();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    internal PdfEncryptionHandler GetEncryptor() {
        // One handler is created lazily per document and then reused.
        if (encryptor == null) {
            encryptor = new PdfEncryptionHandler(this);
        }
        return encryptor;
    }

    public override PdfConformanceLevel ConformanceLevel {
        get {
            // Any value other than None, whether set or found earlier, is returned without
            // rescanning. A None result is computed again on each read.
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;

            // First pass: checks each dictionary in the catalog's output-intent array.
            // Non-dictionary items are skipped. The first matching subtype sets Pdf_A1B, or,
            // together with a matching document information entry, sets Pdf_X1A2001.
            ItemList2 outputIntents = Catalog.GetValue(PdfNamedAction.b("", 4)) as ItemList2;
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.GetCount(); index++)
                {
                    PdfDictionary intent = outputIntents.GetItem(index) as PdfDictionary;
                    if (intent == null)
                        continue;
                    NameToken subtype = intent.GetValue(PdfNamedAction.b("", 4)) as NameToken;
                    if (subtype.GetValue() == PdfNamedAction.b("", 4))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.GetValue() == PdfNamedAction.b("", 4) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 4)))
                    {
                        ByteArrayItem entry = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 4)) as ByteArrayItem;
                        if (entry.GetText() == PdfNamedAction.b("", 4))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
                // When the output-intent array exists, a Pdf_A1B result goes on to the XMP check,
                // and any other result, including None, is returned here.
                if (conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                    return conformanceLevel;
            }

            string partKey = PdfNamedAction.b("", 4);
            string conformanceKey = PdfNamedAction.b("", 4);
            // Second pass: searches two levels of children below the XMP root. Each node is
            // checked first for the two values as attributes and then, if its inner XML contains a
            // marker, as child elements. The first hit sets Pdf_A1B or Pdf_A1A.
            XmlElement rdfElement = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isFound = false;

            foreach (XmlNode child in rdfElement.ChildNodes)
            {
                foreach (XmlNode node in child.ChildNodes)
                {
                    XmlAttribute attr = node.Attributes[partKey];
                    XmlAttribute attr1 = node.Attributes[conformanceKey];

                    if (attr != null && attr1 != null && attr.Value == PdfNamedAction.b("", 4) && attr1.Value == PdfNamedAction.b("", 4))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isFound = true;
                        // This break ends only the inner loop. isFound ends the outer loop after
                        // it.
                        break;
                    }

                    // Nodes whose inner XML lacks the marker skip the child-element checks, which
                    // saves two element lookups per node.
                    if (!node.InnerXml.Contains(PdfNamedAction.b("", 4)))
                        continue;

                    if (node[partKey] != null && node[partKey].InnerText == PdfNamedAction.b("", 4)
                        && node[conformanceKey] != null && node[conformanceKey].InnerText == PdfNamedAction.b("", 4))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isFound = true;
                        break;
                    }
                    if (node[partKey] != null && node[partKey].InnerText == PdfNamedAction.b("", 4)
                        && node[conformanceKey] != null && node[conformanceKey].InnerText == PdfNamedAction.b("", 4))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        isFound = true;
                        break;
                    }
                }
                if (isFound)
                    break;
            }

            // A miss here resets the level to None. This also overrides a Pdf_A1B found in the
            // output intents.
            if (!isFound)
                conformanceLevel = PdfConformanceLevel.None;
            return conformanceLevel;
        }
        set {
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// The file stream is opened here and handed over with ownStream true, so it is closed once
    /// TrimStream has copied it. isLoaded lets ReleaseResources close the in-memory copy.
    /// </summary>
    public LoadedPdfDocument(string filename)
        : this(OpenFile(filename), true) {
        isLoaded = true;
        filePath = filename;
    }

    public LoadedPdfDocument(string filename, string password)
        : this(OpenFile(filename), password) {
        isLoaded = true;
        // The password is kept by SetPassword after loading. openPassword, which Load uses, was
        // already set by the delegated constructor.
        SetPassword(password);
        filePath = filename;
    }
    /// <summary>
    /// OpenBytes wraps the array in a MemoryStream. TrimStream still copies it, so later changes to
    /// the array do not reach the document.
    /// </summary>
    public LoadedPdfDocument(byte[] data)
        : this(OpenBytes(data), true) {
        isLoaded = true;
    }
    public LoadedPdfDocument(byte[] data, string password)
        : this(OpenBytes(data), password) {
        SetPassword(password);
        isLoaded = true;
    }
    internal LoadedPdfDocument(Stream stream, bool ownStream) {
        // memoryBuffer is created before the null check, so it exists even when the constructor
        // throws.
        memoryBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        // The trimmed copy is taken before the caller's stream is closed. All later reads and
        // writes go to the copy, so the source stream is not needed afterwards. With ownStream
        // false, the stream is left open for the caller.
        Stream trimmed = TrimStream(stream);
        if (ownStream)
            stream.Close();
        Load(trimmed);
    }
    internal LoadedPdfDocument(Stream stream, string password, bool ownStream) {
        memoryBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        Stream trimmed = TrimStream(stream);
        if (ownStream)
            stream.Close();
        // The password has to be stored before Load, which passes openPassword by ref to
        // Security.LoadEncryption.
        openPassword = password;
        Load(trimmed);
    }

    /// <summary>
    /// The caller's stream is read in full by TrimStream but never closed here. Its position ends
    /// where the read stopped.
    /// </summary>
    public LoadedPdfDocument(Stream stream) {
        memoryBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));

        Stream trimmed = TrimStream(stream);
        Load(trimmed);

        isLoaded = true;
    }
    public LoadedPdfDocument(Stream stream, string password) {
        memoryBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        // A null password is rejected. An empty string is passed on to Load unchanged.
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 13));

        openPassword = password;
        Stream trimmed = TrimStream(stream);

        Load(trimmed);
    }

    /// <summary>
    /// Releases unmanaged resources and performs other cleanup operations before the
    /// <see cref="PdfDocument"/> is reclaimed by garbage collection.
    /// </summary>
    ~LoadedPdfDocument()
    {
        // The finalizer passes false, so the page renderers are left alone and only the streams
        // and cached fields are released.
        ReleaseResources(false);
    }

    private static Stream OpenFile(string filename) {
        if (filename == null)
           throw new ArgumentNullException(PdfNamedAction.b("", 15));
        // A missing file gives an ArgumentException, and a null name gives an
        // ArgumentNullException.
        if (File.Exists(filename))
        {
            FileInfo fi = new FileInfo(filename);
            bool isReadonly = ((fi.Attributes & FileAttributes.ReadOnly) != 0);
            // Read-only files are opened with OpenRead. Other files first try read access with
            // FileShare.Read, and fall back to OpenRead when that open throws an IOException.
            if (isReadonly)
                return fi.OpenRead();
            else
            {
                try
                {
                    return fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (IOException)
                {
                    return fi.OpenRead();
                }
            }
        }
        throw new ArgumentException(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
    }

    private static Stream OpenBytes(byte[] data) {
        if (data == null)
           throw new ArgumentNullException(PdfNamedAction.b("", 10));
        MemoryStream outStream = new MemoryStream(data);
        return outStream;
    }

    /// <summary>
    /// Saves the document.
    /// </summary>
    public void WriteToFile()
    {
        // sourceStream is the MemoryStream made by TrimStream, so it is writable and seekable
        // unless it has been released.
        sourceStream.Position = 0;
        if (!sourceStream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 7));

        using (PdfWriter writer = new PdfWriter(sourceStream))
        {
            // The same incremental test as in Save, except that it checks CanWrite instead of
            // comparing versions. When it holds, Save writes into sourceStream itself, starting
            // from position 0.
            if (Security.Enabled == isSecured
                && (!isSecured || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && sourceStream.CanWrite)
            {
                writer.SetPosition(0);
                Save(sourceStream);
            }
            else
            {
                // Otherwise the output goes to memoryBuffer. When the document came from a path,
                // the file is then overwritten from sourceStream's bytes, read from position 0 to
                // its length.
                Save(memoryBuffer);
                if (!string.IsNullOrEmpty(filePath))
                {
                    using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                    {
                        int fileLength = (int)sourceStream.Length;
                        sourceStream.Position = 0;
                        byte[] data = new byte[fileLength];
                        sourceStream.Read(data, 0, fileLength);
                        fileStream.Write(data, 0, fileLength);
                        fileStream.Flush();
                    }
                }
            }
        }
    }

    public void EnsureFormWidget()
    {
        // Does nothing when a form is already cached. A new form is also linked into the catalog
        // by reference and registered, so it gets written on save.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 10), new PdfReference((PdfReferenceHolder)form));
            Catalog.RegisterWrapper(form);
        }
    }

    internal override bool VerifySignature(string SignaturedFieldName)
    {
        if (SignaturedFieldName == null || SignaturedFieldName == "")
            throw new System.ArgumentException(PdfNamedAction.b("", 11));

        // Reading Form may create the form or scan pages. A form without fields throws before the
        // search starts.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
                throw new System.ApplicationException(PdfNamedAction.b("", 11));
        }

        // The exceptions thrown above the try block come out as they are. Any failure inside the
        // try is turned into an ArgumentException that carries the field name.
        PdfSignatureFieldWidget signatureFieldWidget = this.FindSignatureField(formWidget, SignaturedFieldName);
        if (signatureFieldWidget == null)
            throw new System.ApplicationException(string.Format(PdfNamedAction.b("", 11), SignaturedFieldName));

        PdfDictionary signatureOject = signatureFieldWidget.Dictionary;
        try
        {
            PdfDictionary signaturedict;
            if (signatureOject.GetValue(PdfNamedAction.b("", 11)) is PdfReference)
                signaturedict = ((PdfReference)signatureOject.GetValue(PdfNamedAction.b("", 11))).Resolve() as PdfDictionary;
            else
                signaturedict = signatureOject.GetValue(PdfNamedAction.b("", 11)) as PdfDictionary;

            if (signaturedict == null)
                return false;

            // The signed data is the concatenation of the byte ranges listed in the signature
            // dictionary. PdfHashVerifier checks it against that dictionary.
            ItemList2 toBeSigned = signaturedict.GetValue(PdfNamedAction.b("", 11)) as ItemList2;
            byte[] data = this.ReadRanges(toBeSigned);
            bool isValid = PdfHashVerifier.Create(signaturedict).Verify(data);
            if (!isValid)
                return false;

            // The signature also has to cover the end of the file. With ranges [0, 100, 300, 500],
            // signedLength is 300 + 500 = 800, so the result is true only if sourceStream is
            // exactly 800 bytes, with nothing appended after the signed span.
            int signedLength = 0;
            if (toBeSigned.GetCount() >= 2)
            {
                int offset = (toBeSigned.GetItem(toBeSigned.GetCount() - 2) as IntegerItem).GetIntValue();
                int length = (toBeSigned.GetItem(toBeSigned.GetCount() - 1) as IntegerItem).GetIntValue();
                signedLength = offset + length;
            }

            return sourceStream.Length == signedLength;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 11), SignaturedFieldName));
        }
    }

    internal bool IsSignatureInvalid(string SignaturedFieldName)
    {
        // The exceptions from VerifySignature pass through unchanged. Only a false result becomes
        // true.
        return !VerifySignature(SignaturedFieldName);
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string fieldName)
    {
        // Fields are searched in list order and the first match wins. A field matches on its
        // Signature.SignatureName, or else on a text entry in its dictionary. Non-signature fields
        // are skipped, and null comes back when nothing matches.
        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget fieldWidget = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (fieldWidget == null)
                continue;
            PdfDictionary fieldDictionary = fieldWidget.Dictionary;
            if (fieldWidget.Signature != null && fieldWidget.Signature.SignatureName == fieldName)
                return fieldWidget;
            if (fieldDictionary == null || fieldDictionary.GetValue(PdfNamedAction.b("", 13)) == null)
                continue;
            if ((fieldDictionary.GetValue(PdfNamedAction.b("", 13)) as ByteArrayItem).GetText() == fieldName)
                return fieldWidget;
        }
        return null;
    }

    internal bool HasSignedFields()
    {
        // Like VerifySignature, an existing form with no fields throws instead of returning false.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
                throw new System.ApplicationException(PdfNamedAction.b("", 9));
        }

        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget signatureFieldWidget = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureFieldWidget == null)
                continue;
            PdfDictionary fieldDictionary = signatureFieldWidget.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 9)))
                continue;
            // Each signature field that has a child array is checked. The first child whose text
            // entry equals the fixed value makes the result true.
            ItemList2 kids = PdfReferenceResolver.Dereference(fieldDictionary.GetValue(PdfNamedAction.b("", 9))) as ItemList2;
            foreach (PdfDictionary kid in kids)
            {
                if (!kid.ContainsKey(PdfNamedAction.b("", 9)))
                    continue;
                if ((PdfReferenceResolver.Dereference(kid.GetValue(PdfNamedAction.b("", 9))) as ByteArrayItem).GetText() == PdfNamedAction.b("", 9))
                    return true;
            }
        }

        // Without such a child, the result depends only on whether the catalog's form dictionary
        // has a given key. A missing or non-dictionary entry gives false.
        PdfDictionary acroForm = PdfReferenceResolver.Dereference(Catalog.GetValue(PdfNamedAction.b("", 9))) as PdfDictionary;
        if (acroForm == null)
            return false;
        return acroForm.ContainsKey(PdfNamedAction.b("", 9));
    }

    internal void RemoveSignatureFields()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
                throw new System.ApplicationException(PdfNamedAction.b("", 13));
        }

        // Signature fields are removed when one of their children carries the same fixed value
        // tested in HasSignedFields.
        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget signatureFieldWidget = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureFieldWidget == null)
                continue;
            PdfDictionary fieldDictionary = signatureFieldWidget.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 13)))
                continue;
            ItemList2 kids = PdfReferenceResolver.Dereference(fieldDictionary.GetValue(PdfNamedAction.b("", 13))) as ItemList2;
            foreach (PdfDictionary kid in kids)
            {
                if (!kid.ContainsKey(PdfNamedAction.b("", 13)))
                    continue;
                if ((PdfReferenceResolver.Dereference(kid.GetValue(PdfNamedAction.b("", 13))) as ByteArrayItem).GetText() == PdfNamedAction.b("", 13))
                    formWidget.FieldsWidget.Remove(signatureFieldWidget);
            }
        }

        // Afterwards, one entry is removed from the catalog's form dictionary when it is present.
        PdfDictionary acroForm = PdfReferenceResolver.Dereference(Catalog.GetValue(PdfNamedAction.b("", 13))) as PdfDictionary;
        if (acroForm.ContainsKey(PdfNamedAction.b("", 13)))
            acroForm.Remove(PdfNamedAction.b("", 13));
    }

    internal byte[] GetSignatureContents(string SignaturedFieldName)
    {
        // Returns null in three cases: no matching signature dictionary, a null contents entry, or
        // an exception while extracting. This differs from GetSignatureValue, which rethrows.
        PdfDictionary signatureObject = this.FindSignatureDictionary(SignaturedFieldName);
        if (signatureObject != null)
        {
            byte[] signedData;
            try
            {
                ContentOperator contents = signatureObject.GetValue(PdfNamedAction.b("", 19));
                if (contents is PdfNullObject)
                    signedData = null;
                else
                    signedData = PdfHashVerifier.Create(signatureObject).GetContents();
            }
            catch
            {
                return null;
            }
            return signedData;
        }
        else
            return null;
    }

    internal byte[] GetSignatureValue(string signaturedFieldName)
    {
        // Returns null only when no signature dictionary matches. A missing or mistyped entry
        // raises an ArgumentException that carries the field name.
        var signatureObject = FindSignatureDictionary(signaturedFieldName);
        if (signatureObject != null)
        {
            try
            {
                return (signatureObject.GetValue(PdfNamedAction.b("", 5)) as ByteArrayItem).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 5), signaturedFieldName));
            }
        }
        return null;
    }

    internal PdfDictionary FindSignatureDictionary(string SignaturedFieldName)
    {
        // A null or empty name throws before Form is read.
        if (SignaturedFieldName == null || SignaturedFieldName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 4));
        }
        else
        {
            PdfFormWidget formWidget = (PdfFormWidget)Form;
            if (formWidget != null)
            {
                if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
                    throw new ApplicationException(PdfNamedAction.b("", 4));
            }

            PdfSignatureFieldWidget signatureFieldWidget;
            // Unlike FindSignatureField, a field matches here only on its dictionary's text entry,
            // not on Signature.SignatureName. A referenced value is resolved before it is cast to
            // a dictionary.
            for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
            {
                signatureFieldWidget = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
                if (signatureFieldWidget == null)
                    continue;

                PdfDictionary fieldDictionary = signatureFieldWidget.Dictionary;
                if (fieldDictionary == null || fieldDictionary.GetValue(PdfNamedAction.b("", 4)) == null)
                    continue;

                if ((fieldDictionary.GetValue(PdfNamedAction.b("", 4)) as ByteArrayItem).GetText() == SignaturedFieldName)
                {
                    if (fieldDictionary.GetValue(PdfNamedAction.b("", 4)) is PdfReference)
                        return ((PdfReference)fieldDictionary.GetValue(PdfNamedAction.b("", 4))).Resolve() as PdfDictionary;
                    return fieldDictionary.GetValue(PdfNamedAction.b("", 4)) as PdfDictionary;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the byte ranges listed in the array.
    /// </summary>
    /// <param name="byteRange">Pairs of offset and length.</param>
    /// <returns></returns>
    private byte[] ReadRanges(ItemList2 byteRange)
    {
        // All pairs are checked before anything is allocated. A negative start or length, a range
        // that ends past the stream, or a total above int.MaxValue throws. Casting start to long
        // keeps start + length from overflowing int.
        long streamLength = sourceStream.Length;
        long rangesLength = 0;
        // Integer division ignores an odd trailing element. Example: [0, 100, 300, 500] on a
        // 1000-byte stream passes, and the total is 600.
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as IntegerItem).GetIntValue();
            int length = (byteRange.GetItem(2 * i + 1) as IntegerItem).GetIntValue();
            if (start < 0 || length < 0 || (long)start + length > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
            rangesLength += length;
            if (rangesLength > int.MaxValue)
                throw new ArgumentOutOfRangeException("byteRange");
        }

        byte[] newBytes = new byte[(int)rangesLength];

        int totalLength = 0;
        // The ranges are packed one after another. In the example above, bytes 0–99 fill indexes
        // 0–99 and bytes 300–799 fill indexes 100–599.
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int length = (byteRange.GetItem(2 * i + 1) as IntegerItem).GetIntValue();
            // The count that ReadBytes returns is not checked. The buffer is filled only as far as
            // each Read call delivers.
            this.ReadBytes(newBytes, (byteRange.GetItem(2 * i) as IntegerItem).GetIntValue(), totalLength, length);
            totalLength += length;
        }

        return newBytes;
    }

    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        // The caller's position is saved and restored, so reading the ranges does not move
        // sourceStream.
        long currentPosition = sourceStream.Position;
        sourceStream.Seek(position, SeekOrigin.Begin);
        int retValue = sourceStream.Read(buffer, offset, count);
        sourceStream.Seek(currentPosition, SeekOrigin.Begin);
        return retValue;
    }

    /// <summary>
    /// Creates a new <see cref="PdfAttachmentCollection"/> and stores it inside the document.
    /// </summary>
    /// <returns></returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        // EnsureNames must run first so that GetNames has a names tree to attach the embedded
        // files to.
        Catalog.EnsureNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Creates a new <see cref="PdfBookmarkCollection"/> and stores it inside the document.
    /// </summary>
    /// <returns></returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        // The catalog stores a reference to the new collection, so bookmarks added later are
        // written on save.
        Catalog.SetProperty(PdfNamedAction.b("", 10), new PdfReference((PdfReferenceHolder)bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter outputFileStream = new PdfWriter(stream))
        {
            // PrepareSave runs before either branch, so both write paths see the prepared state.
            PrepareSave();

            // Incremental save needs four things: the same encryption state as when loaded, an
            // unchanged encryptor if the file is secured, incremental update still on, and a
            // current version equal to the recorded one. The original bytes are then copied first
            // and the changes written after them.
            if (Security.Enabled == isSecured
                && (!isSecured || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && this.GetVersion(false) == FileStructure.Version)
            {
                this.WriteOriginalBytes(outputFileStream);
                hasSavedChanges = true;
                WriteDocument(outputFileStream);
            }
            else
            {
                PdfReferenceResolver fileStructure = CrossTable;
                // A full rewrite uses a fresh resolver over the same stream and document. Only
                // trailer entries whose lowercased key matches one fixed name are carried over.
                this.SetCrossTable(new PdfReferenceResolver(fileStructure.GetStream(), fileStructure.GetDocument()));
                CrossTable.SetDocument(this);

                if (fileStructure.GetTrailer() != null)
                {
                    foreach (KeyValuePair<NameToken, ContentOperator> entry in fileStructure.GetTrailer().GetItems())
                    {
                        if (entry.Key != null && entry.Key.GetValue().ToLower() == PdfNamedAction.b("", 9))
                            CrossTable.GetTrailer().GetItems().Add(entry.Key, entry.Value);
                    }
                }

                try
                {
                    WriteDocument(outputFileStream);
                }
                finally
                {
                    // The loaded resolver is restored in finally, so the document keeps its
                    // original cross-reference state even when writing throws.
                    this.SetCrossTable(fileStructure);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // An empty list leaves Form untouched. Otherwise a form is ensured before each field is
        // added with its page.
        if (fields.Count > 0 && Form == null)
            EnsureFormWidget();
        for (int i = 0; i < fields.Count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.AddField(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ItemList2> annotations)
    {
        return Pages.Add(document, page, annotations);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    internal override PdfForm GetForm()
    {
        // When the cached form is missing, reading Form may build one. Otherwise EnsureFormWidget
        // creates it, so the result is not null.
        if (Form is PdfFormWidget)
            return Form;
        if (Form == null)
            EnsureFormWidget();
        return Form;
    }

    /// <summary>
    /// Releases all resources used by the <see cref="PdfDocument"/>   instance.
    /// </summary>
    public override void Dispose3()
    {
        ReleaseResources(true);
        // Suppressing finalization after an explicit release keeps ReleaseResources from running
        // twice.
        GC.SuppressFinalize(this);
    }

    private void ReleaseResources(bool disposing)
    {
        if (!isDisposed)
        {
            // The flag is set first, so later calls from Dispose3, Close or the finalizer do
            // nothing.
            isDisposed = true;

            if (disposing)
            {
                // Page renderers are disposed only on an explicit dispose, never from the
                // finalizer.
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    PdfPageRenderer format = page.RenderPage;
                    if (format != null)
                        format.Dispose();
                }
            }

            // sourceStream is closed only when a public constructor set isLoaded. memoryBuffer is
            // closed in every case.
            if (isLoaded && sourceStream != null)
            {
                sourceStream.Close();
                sourceStream.Dispose();
            }

            if (memoryBuffer != null)
            {
                memoryBuffer.Close();
                memoryBuffer = null;
            }

            sourceStream = null;
            form = null;
            MPages = null;
            bookmarks = null;
        }
    }

    public override void Close(bool disposing)
    {
        // The sections are cleared before the base close runs, and disposal comes last.
        m_sections = null;

        base.Close(disposing);
        Dispose();
    }
    public override object Clone()
    {
        // This is a shallow copy, so the clone shares sourceStream, the catalog and the cached
        // collections. Disposing either copy closes the shared streams.
        return MemberwiseClone();
    }

    /// <summary>
    /// Writes the page labels of the document.
    /// </summary>
    internal void BuildPageTree()
    {
        // The page-label dictionary in the catalog is reused or created, and its number array is
        // replaced by a new one on every call.
        PdfDictionary labels = Catalog.GetValue(PdfNamedAction.b("", 0)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.b("", 0), labels);
        }
        ItemList2 arrayBase = new ItemList2();
        labels.SetValue(PdfNamedAction.b("", 0), arrayBase);
        ContentOperator pagesEntry = Catalog.GetValue(PdfNamedAction.b("", 0));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        ItemList2 array = pages.GetValue(PdfNamedAction.b("", 0)) as ItemList2;
        int pageOffset = 0;
        // For each child reference of the pages dictionary, an offset and a label are appended.
        // The offset grows by the size of that child's own array, so children holding 3 and 2
        // entries give [0, label0, 3, label1]. A null label becomes a default PdfPageNumber.
        for (int i = 0; i < array.GetCount(); i++)
        {
            PdfPageNumber navNumber = pageNumbers[i];
            if (navNumber == null)
                navNumber = new PdfPageNumber();
            arrayBase.Add(new IntegerItem(pageOffset));
            PdfReference reference = array.GetItem(i) as PdfReference;
            PdfDictionary page = CrossTable.GetObject(reference) as PdfDictionary;
            ItemList2 kids = page.GetValue(PdfNamedAction.b("", 0)) as ItemList2;
            pageOffset += kids.GetCount();
            arrayBase.Add(((PdfReferenceHolder)navNumber).GetElement());
        }
    }

    internal override bool CheckSecured
    {
        get { return isSecured; }
    }

    private void Load(Stream stream)
    {
        // The stream must be readable and seekable. TrimStream's MemoryStream always is.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));

        sourceStream = stream;
        PdfTrailer trailer = new PdfTrailer();
        this.SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfReferenceResolver crossTable = new PdfReferenceResolver(stream, this);
        // When the cross-reference table is incomplete, entries read from object streams are
        // merged into it before the resolver is installed.
        if (!crossTable.GetXrefTable().IsComplete)
        {
            PdfObjectStreamWriter objectStreams = new PdfObjectStreamWriter(stream, crossTable.GetXrefTable());
            Dictionary<long, PdfXrefTable.PdfXrefEntry> entries = objectStreams.ReadEntries();
            crossTable.GetXrefTable().Merge(entries, crossTable);
        }

        this.SetCrossTable(crossTable);
        // The encryption state is loaded before the catalog. The catalog is loaded before the
        // version, because GetVersion reads Catalog.
        isSecured = Security.LoadEncryption(ref openPassword);
        this.SetCatalog(LoadCatalog());
        ReadFileVersion();
        LoadTaggedFlag();
    }

    private void LoadTaggedFlag()
    {
        PdfDictionary dictionary = CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.b("", 3)) as PdfDictionary;
        // FileStructure.TaggedPdf is set only when the dictionary holds the flag. Otherwise its
        // earlier value stays.
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 3)))
        {
            PdfBoolean flag = dictionary.GetValue(PdfNamedAction.b("", 3)) as PdfBoolean;
            FileStructure.TaggedPdf = flag.GetValue();
        }
    }

    private void ReadFileVersion()
    {
        // LoadFile stays true only for the duration of the version read.
        FileStructure.LoadFile = true;
        FileStructure.Version = this.GetVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion GetVersion(bool isLoading)
    {
        // Version1_5 is the default. It is returned when the first token lacks the expected
        // prefix, when there is no second token, or when no known value matches.
        PdfVersion version = PdfVersion.Version1_5;
        PdfLexer lexer = new PdfLexer(sourceStream);
        lexer.SetPosition(0);
        string header = lexer.GetNextToken();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 4)))
        {
            ContentOperator entry = Catalog.GetValue(PdfNamedAction.b("", 4));
            if (entry is PdfReference)
                entry = ((PdfReference)entry).Resolve();
            catalogVersion = string.Concat(PdfNamedAction.b("", 4), (entry as NameToken).GetValue());
        }

        if (!header.StartsWith(PdfNamedAction.b("", 4)))
            return version;

        header = lexer.GetNextToken();
        if (header == null)
            return version;

        // A catalog version that sorts after the header token, by string comparison, replaces it.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;

        if (header == PdfNamedAction.b("", 4))
            version = PdfVersion.Version1_0;
        else if (header == PdfNamedAction.b("", 4))
            version = PdfVersion.Version1_1;
        else if (header == PdfNamedAction.b("", 4))
        {
            version = PdfVersion.Version1_2;
            // Only the initial load of such a file turns off incremental update. Save calls this
            // with false and leaves the setting as it is.
            if (isLoading)
                FileStructure.IncrementalUpdate = false;
        }
        else if (header == PdfNamedAction.b("", 4))
            version = PdfVersion.Version1_3;
        else if (header == PdfNamedAction.b("", 4))
            version = PdfVersion.Version1_4;
        else if (header == PdfNamedAction.b("", 4))
            version = PdfVersion.Version1_5;
        else if (header == PdfNamedAction.b("", 4))
            version = PdfVersion.Version1_6;
        else if (header == PdfNamedAction.b("", 4))
            version = PdfVersion.Version1_7;

        return version;
    }

    private PdfCatalog LoadCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        // Replacing the dictionary in PdfObjects with the wrapper makes later lookups of the
        // catalog object return the PdfCatalog.
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
            this.CheckEncryption(catalogDictionary);
        return catalog;
    }

    private void CheckEncryption(PdfDictionary catalog)
    {
        // First pass: an encryption-related entry marks the document encrypted when, as a
        // reference, its dictionary has one key, or, when it is inline, has either of two keys.
        if (catalog.ContainsKey(PdfNamedAction.b("", 18)))
        {
            if (catalog.GetValue(PdfNamedAction.b("", 18)) is PdfReference)
            {
                PdfDictionary dictionary = ((PdfReference)catalog.GetValue(PdfNamedAction.b("", 18))).Resolve() as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 18)))
                    SetEncrypted(true);
            }
            else if (catalog.GetValue(PdfNamedAction.b("", 18)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 18)) as PdfDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.b("", 18)) || dictionary.ContainsKey(PdfNamedAction.b("", 18)))
                    SetEncrypted(true);
            }
        }

        // Second pass: skipped once the document is marked encrypted or the entry is absent.
        // Otherwise both forms are tested against two keys.
        if (GetEncrypted() || !catalog.ContainsKey(PdfNamedAction.b("", 18)))
            return;

        if (catalog.GetValue(PdfNamedAction.b("", 18)) is PdfReference)
        {
            PdfDictionary dictionary = ((PdfReference)catalog.GetValue(PdfNamedAction.b("", 18))).Resolve() as PdfDictionary;
            if (dictionary != null && (dictionary.ContainsKey(PdfNamedAction.b("", 18)) || dictionary.ContainsKey(PdfNamedAction.b("", 18))))
                SetEncrypted(true);
        }
        else if (catalog.GetValue(PdfNamedAction.b("", 18)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 18)) as PdfDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.b("", 18)) || dictionary.ContainsKey(PdfNamedAction.b("", 18)))
                SetEncrypted(true);
        }
    }

    internal PdfDictionary FindPagesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Dereferences a catalog entry and reads an array from it. When that array is empty and
        // the catalog has the second entry, the dictionary is replaced by dereferencing that
        // entry.
        PdfDictionary dictionary = PdfReferenceResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 11))) as PdfDictionary;
        ItemList2 fields = new ItemList2();
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 11)))
            fields = dictionary.GetValue(PdfNamedAction.b("", 11)) as ItemList2;
        if (catalog.ContainsKey(PdfNamedAction.b("", 11)) && fields.GetCount() == 0)
            dictionary = PdfReferenceResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 11))) as PdfDictionary;
        return dictionary;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Null when the entry is missing or is not a dictionary. Attachments then creates a new
        // names tree.
        return PdfReferenceResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 15))) as PdfDictionary;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        // The page labels are rebuilt only after PageNumber was set, and before the cross table is
        // saved, so the new labels are written with it.
        if (pageNumbersModified)
            BuildPageTree();
        CrossTable.Save(writer);
        PdfCrossReferenceWriter xrefWriter = new PdfCrossReferenceWriter(writer);
        this.SetXrefWriter(xrefWriter);
    }

    private void WriteOriginalBytes(PdfWriter writer)
    {
        // The whole source is copied from position 0 as the base for an incremental save.
        long length = sourceStream.Length;
        byte[] data = new byte[length];
        sourceStream.Position = 0;
        sourceStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    private Stream TrimStream(Stream stream)
    {
        // The full stream is read from position 0, which requires a seekable stream. Trailing zero
        // bytes are then dropped, so a file ending in two zero bytes becomes two bytes shorter.
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(buffer, 0, buffer.Length);
        int last = buffer.Length - 1;
        while (buffer[last] == 0)
            last--;
        byte[] trimmed = new byte[last + 1];
        Array.Copy(buffer, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        // After Write, the returned MemoryStream's position is at its end.
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
