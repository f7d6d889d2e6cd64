/*
 * Opens an existing PDF from a file path, a byte array or a readable, seekable stream, and exposes
 * its form, bookmarks, attachments, document information and signatures for reading and editing
 * before it is saved again. Initialize sets up the file structure and object resolver,
 * authenticates any encryption, and only then wraps the catalog and reads the document
 * information, version and structure tree, because those reads go through the resolver and its
 * encryptor. The form, bookmark and attachment properties build their wrappers from the catalog on
 * first access and cache them in fields. Save either rewrites every object through a fresh
 * resolver or appends changes after the original bytes, and WriteToFile pushes the result back
 * into the loaded stream and file. The signature helpers find signature field widgets by name and
 * read signed byte ranges from the loaded stream.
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

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by CheckModifications while the catalog is wrapped during Initialize;
    /// CheckModifications also reads it to skip its second check.
    /// </summary>
    internal bool IsModified
    {
        get
        {
            return isModified;
        }

        set
        {
            isModified = value;
        }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }

        // Each assignment appends to pageNumbers rather than replacing a value, creating the
        // collection on first use; hasPageNumbers makes WriteDocument call WritePageNumbers on the
        // next save.
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }

            hasPageNumbers = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// The two constructors that take a password store that password here.
    /// </summary>
    internal string Label
    {
        get
        {
            return label;
        }

        set
        {
            label = value;
        }
    }

    /// <summary>
    /// Built on first access and cached. A Collection dictionary in the catalog is wrapped and
    /// registered with the catalog; without one, CreateAttachments makes an empty collection under
    /// the catalog's Names.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary catalogDictionary = GetCollectionDictionary();
                if (catalogDictionary != null)
                {
                    attachments = new PdfAttachmentCollection(catalogDictionary, CrossTable);
                    Catalog.SetAttachments(attachments);
                }
                else
                {
                    CreateAttachments();
                }
            }

            return attachments;
        }
    }

    /// <summary>
    /// Only CMYK and GrayScale are kept as given. Any other value, on set or on get, becomes RGB,
    /// so after setting some other value the getter reports RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace == PdfColorSpace.CMYK ||
        colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }

            return PdfColorSpace.RGB;
        }

        set
        {
            if (value == PdfColorSpace.CMYK ||
        value == PdfColorSpace.GrayScale)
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
    /// Read by the Form getter: when the catalog has no AcroForm dictionary, an empty form is
    /// created only while this flag is true.
    /// </summary>
    public bool IsLinearized
    {
        get
        {
            return isLinearized;
        }

        set
        {
            isLinearized = value;
        }
    }

    /// <summary>
    /// Built on first access and cached in form; it can stay null when there is no AcroForm
    /// dictionary and the document is not linearized, which is why AddFields and GetForm fall back
    /// to InitializeForm.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form == null)
            {
                PdfDictionary catalogDictionary = GetFormDictionary();
                if (catalogDictionary != null)
                {
                    // The form is registered with the catalog before any page loads widgets, so
                    // widgets loaded next find this form.
                    form = new PdfFormWidget(catalogDictionary, CrossTable);
                    Catalog.SetForm(form);
                    // Unless widget loading is switched off for all pages, every page that is a
                    // PdfPageWidget loads its widgets now, reaching the page list through the
                    // document owned by the form's cross table.
                    if (!PdfPageBase.SkipWidgetLoading)
                    {
                        for (int i = 0; i < (form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
                        {
                            if ((form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] is PdfPageWidget)
                            {
                                ((PdfPageWidget)(form.CrossTable.GetDocument() as PdfFileDocument).Pages[i]).LoadWidgets();
                            }
                        }
                    }
                }
                else if (IsLinearized)
                {
                    // A linearized file without an AcroForm gets a new empty form referenced from
                    // the catalog's Fields entry, the same way InitializeForm builds one.
                    form = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty("Fields", new PdfReferenceHolder((IPdfWrapper)form));
                    Catalog.SetForm(form);
                }
            }

            return form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // The Outlines entry is dereferenced and its bookmark tree loaded once; later calls
            // return the cached collection.
            if (Catalog.ContainsKey("Outlines") && bookmarks == null)
            {
                PdfDictionary bookmarkDictionary = PdfObjectResolver.Dereference(Catalog.GetValue("Outlines")) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(bookmarkDictionary, CrossTable);
                bookmarks.Load();
            }
            else if (bookmarks == null)
            {
                // Without an Outlines entry, an empty collection is created and linked into the
                // catalog so added bookmarks are saved.
                bookmarks = CreateBookmarks();
            }

            return bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Any level other than None, set through the setter or by an earlier get, is returned
            // without reading the metadata again.
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }

            // The catalog's Metadata entry is read as an array; each dictionary in it has its own
            // Metadata name compared against the fixed value, and other items are skipped.
            PdfArrayValue idArray = Catalog.GetValue("Metadata") as PdfArrayValue;
            if (idArray != null)
            {
                for (int i = 0; i < idArray.Count; i++)
                {
                    PdfDictionary catalogDictionary = idArray.GetItem(i) as PdfDictionary;
                    if (catalogDictionary == null)
                    {
                        continue;
                    }

                    PdfNameValue metadata = catalogDictionary.GetValue("Metadata") as PdfNameValue;
                    if (metadata.Value == "W5M0MpCehiHzreSzNTczkc9d")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    // Second test on the same item: it also needs a GTS_PDFXVersion string in the
                    // document information, and sets the X-1a level.
                    if (metadata.Value == "" && DocumentInformation.Dictionary.ContainsKey("GTS_PDFXVersion"))
                    {
                        PdfStringValue id = DocumentInformation.Dictionary.GetValue("GTS_PDFXVersion") as PdfStringValue;
                        if (id.Value == "")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP scan runs when no array was found, or when the array step gave A1B, so A1B
            // from the array survives only if the XMP scan matches as well.
            if (idArray == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string conformancePrefixString = "pdfaid:conformance";
                string id0 = "rdf:about";
                XmlElement xmlMetadataRoot = DocumentInformation.XmpMetadata.Xmpmeta;
                bool isConformant = false;
                // Walks two levels: the children of the xmpmeta root and each of their children,
                // checking the conformance and rdf:about attributes; isConformant stops the outer
                // loop after a match.
                foreach (XmlNode node in (xmlMetadataRoot.ChildNodes))
                {
                    if (isConformant)
                    {
                        break;
                    }

                    foreach (XmlNode node1 in (node.ChildNodes))
                    {
                        XmlAttribute xmlPart = node1.Attributes[conformancePrefixString];
                        XmlAttribute idPart = node1.Attributes[id0];
                        if (xmlPart != null && idPart != null &&
                            xmlPart.Value == "W5M0MpCehiHzreSzNTczkc9d" && idPart.Value == "")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            isConformant = true;
                            break;
                        }

                        if (node1.InnerXml.Contains("pdfaSchema:conformance"))       // Check if there is conformance info.
                        {
                            // This form keeps the values as child elements instead of attributes,
                            // so the element texts are compared.
                            if (node1[conformancePrefixString].InnerText == "W5M0MpCehiHzreSzNTczkc9d" &&
                                        node1[id0].InnerText == "W5M0MpCehiHzreSzNTczkc9d")
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                isConformant = true;
                                break;
                            }
                        }
                    }
                }

                // No XMP match sets the level back to None, even if the array step had chosen A1B.
                if (!isConformant)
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

    /// <summary>
    /// OpenFile supplies the file stream and ownsStream is true, so the file is closed once its
    /// bytes are copied; filePath is kept so WriteToFile can write the saved bytes back to the same
    /// file.
    /// </summary>
    public PdfFileDocument(string filename)
            : this(OpenFile(filename), true)
    {
        isInitialized = true;
        filePath = filename;
    }

    /// <summary>
    /// Goes through the stream-and-password constructor, which neither copies nor trims, so the
    /// opened file stream itself becomes the document stream.
    /// </summary>
    public PdfFileDocument(string filename, string password)
            : this(OpenFile(filename), password)
    {
        isInitialized = true;
        Label = password;
        filePath = filename;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, copied with trailing zeros trimmed, and the wrapper
    /// is then disposed because ownsStream is true.
    /// </summary>
    public PdfFileDocument(byte[] data)
            : this(CreateStream(data), true)
    {
        isInitialized = true;
    }

    /// <summary>
    /// The MemoryStream over the array is used directly as the document stream, without trimming.
    /// </summary>
    public PdfFileDocument(byte[] data, string password)
            : this(CreateStream(data), password)
    {
        Label = password;
        isInitialized = true;
    }

    /// <summary>
    /// memoryBuffer is created before the null check. The trimmed copy is a separate MemoryStream,
    /// so an owned input can be disposed right away while Initialize works on the copy.
    /// </summary>
    private PdfFileDocument(Stream input, bool ownsStream)
    {
        memoryBuffer = new MemoryStream();
        if (input == null)
        {
            throw new ArgumentNullException("stream");
        }

        Stream newStream = TrimTrailingZeros(input);
        if (ownsStream)
        {
            input.Dispose();
        }

        Initialize(newStream);
    }

    /// <summary>
    /// The caller's stream is copied and trimmed but not disposed; setting isInitialized lets
    /// Dispose close the internal copy.
    /// </summary>
    public PdfFileDocument(Stream input)
    {
        memoryBuffer = new MemoryStream();
        if (input == null)
        {
            throw new ArgumentNullException("stream");
        }

        Stream newStream = TrimTrailingZeros(input);
        Initialize(newStream);
        isInitialized = true;
    }

    /// <summary>
    /// The password is stored before Initialize because ReadEncryption reads it there. This
    /// constructor uses the input stream as it is, without copying or trimming, and does not set
    /// isInitialized, so Dispose leaves that stream open.
    /// </summary>
    public PdfFileDocument(Stream input, string password)
    {
        memoryBuffer = new MemoryStream();
        if (input == null)
        {
            throw new ArgumentNullException("stream");
        }

        if (password == null)
        {
            throw new ArgumentNullException("stream");
        }

        this.password = password;
        Initialize(input);
    }

    /// <summary>
    /// The finalizer passes false, so page renderers are not touched from the finalizer thread.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A writable file is opened for read and write with FileShare.Read so saved bytes can later go
    /// back through it. A file marked read-only, or one whose read-write open throws IOException,
    /// is opened for reading only.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException("filename");
        }

        if (!File.Exists(filename))
        {
            // A missing file is rejected here, before any FileInfo is created.
            throw new ArgumentException("", "");
        }

        FileInfo fileInfo = new FileInfo(filename);
        bool readOnly = ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0);
        if (!readOnly)
        {
            try
            {
                return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                return fileInfo.OpenRead();
            }
        }
        else
        {
            return fileInfo.OpenRead();
        }
    }

    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        return new MemoryStream(data);
    }

    /// <summary>
    /// The whole document is first saved into memoryBuffer; only after that is the loaded stream
    /// checked for write access, and a read-only stream throws.
    /// </summary>
    public void WriteToFile()
    {
        Save(memoryBuffer);
        if (!stream.CanWrite)
        {
            throw new PdfException("");
        }

        PdfWriter writer = new PdfWriter(stream);
        try
        {
            // An incremental update positions the writer at the current end and appends only the
            // document's objects. Otherwise the writer is set to 0 and Save rewrites the stream
            // from its start.
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                WriteDocument(writer);
            }
            else
            {
                writer.SetPosition(0);
                this.Save(stream);
            }

            // When the document was opened from a path, the whole stream is copied back into that
            // file, which is opened with FileMode.Open and written from its start.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream f = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    // The copy reads the stream into one buffer whose size comes from an int cast
                    // of the stream length.
                    int length = (int)stream.Length;
                    stream.Position = 0;
                    byte[] buffer = new byte[length];
                    stream.Read(buffer, 0, length);
                    f.Write(buffer, 0, length);
                    f.Flush();
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// Checks the form field and not the Form property, so calling this before Form is read creates
    /// an empty form, and Form then returns it without loading an existing AcroForm.
    /// </summary>
    public void InitializeForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("Fields", new PdfReferenceHolder((IPdfWrapper)form));
            Catalog.SetForm(form);
        }
    }

    /// <summary>
    /// Finds the named signature field, reads the bytes its byte range covers, and has a validator
    /// built from the signature dictionary verify them. An empty name throws ArgumentException, and
    /// a form with no fields throws ApplicationException.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("");
        }

        // Reading Form may build and cache the form and load page widgets as a side effect.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException("");
            }
        }

        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format("", signatureName));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        // Any exception in this block, including PdfException from ReadByteRange, becomes an
        // ArgumentException that names the signature.
        try
        {
            PdfDictionary signature;
            // The signature value may be stored as an indirect reference or as an inline
            // dictionary, and both forms are accepted.
            if (fieldDictionary.GetValue("") is PdfReferenceHolder)
            {
                signature = (fieldDictionary.GetValue("") as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.GetValue("") as PdfDictionary;
            }

            // A field without a signature dictionary reports false instead of throwing.
            if (signature == null)
            {
                return false;
            }

            PdfArrayValue byteRange = signature.GetValue("") as PdfArrayValue;
            if (byteRange == null)
            {
                byteRange = signature.GetValue("") as PdfArrayValue;
            }

            // Every byte the range names is read from the loaded stream into one array.
            byte[] signedData = ReadByteRange(byteRange);
            // When the field that FindNextSignatureField returns has a name different from
            // signatureName, the bytes covered by that field's byte range are verified against
            // this signature instead of the field's own bytes.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
            PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
            if (nextDictionary != null && nextDictionary.GetValue("") != null &&
                (nextDictionary.GetValue("") as PdfStringValue).Value != signatureName)
            {
                PdfArrayValue nextByteRange = nextDictionary.GetValue("") as PdfArrayValue;
                if (nextByteRange == null)
                {
                    nextByteRange = nextDictionary.GetValue("") as PdfArrayValue;
                }

                byte[] nextData = ReadByteRange(nextByteRange);
                return PdfSignatureValidator.Create(signature).Verify(nextData);
            }

            return PdfSignatureValidator.Create(signature).Verify(signedData);
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("", signatureName));
        }
    }

    /// <summary>
    /// Returns the first signature widget that matches signatureName, testing the parsed
    /// Signature's name before the dictionary's string entry. Fields of other types are skipped,
    /// and null means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }

            if (fieldDictionary != null && fieldDictionary.GetValue("") != null &&
                (fieldDictionary.GetValue("") as PdfStringValue).Value == signatureName)
            {
                return field;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true when any signature field's referenced array holds a dictionary whose string
    /// entry equals the tested value, or when the catalog's dictionary holds the tested key. A form
    /// with no fields throws ApplicationException.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException("");
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(""))
            {
                continue;
            }

            PdfArrayValue references = PdfObjectResolver.Dereference(fieldDictionary.GetValue("")) as PdfArrayValue;
            // The foreach casts every element of the array to PdfDictionary.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey("") &&
                    (PdfObjectResolver.Dereference(reference.GetValue("")) as PdfStringValue).Value == "")
                {
                    return true;
                }
            }
        }

        PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog.GetValue("")) as PdfDictionary;
        if (permissions == null || !permissions.ContainsKey(""))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the same match as HasSignatures, but removes each matching field from the form's field
    /// list and then drops the tested key from the catalog dictionary.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException("");
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(""))
            {
                continue;
            }

            PdfArrayValue references = PdfObjectResolver.Dereference(fieldDictionary.GetValue("")) as PdfArrayValue;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey("") &&
                    (PdfObjectResolver.Dereference(reference.GetValue("")) as PdfStringValue).Value == "")
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog.GetValue("")) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(""))
        {
            permissions.Remove("");
        }
    }

    /// <summary>
    /// Returns the widget right after the first match, cast to a signature widget, or the match
    /// itself when it is last. Example with fields [Sig A, Text, Sig B]: "A" gives null, because
    /// the Text field is not a signature widget, and "B" gives B. With no match, field still holds
    /// the cast of the last entry, so "C" also gives B.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null && fieldDictionary.GetValue("") != null &&
                (fieldDictionary.GetValue("") as PdfStringValue).Value == signatureName;
            if (!matches && field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                matches = true;
            }

            if (matches)
            {
                if (i != formWidget.FieldsWidget.Count - 1)
                {
                    return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }

                return field;
            }
        }

        return field;
    }

    /// <summary>
    /// Takes the first field matched by its dictionary string or its Signature name and returns the
    /// content the validator reports as signed. It returns null when nothing matches, and any
    /// failure is rethrown as an ArgumentException naming the signature.
    /// </summary>
    internal byte[] GetSignedData(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("");
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException("");
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null && fieldDictionary.GetValue("") != null &&
                (fieldDictionary.GetValue("") as PdfStringValue).Value == signatureName;
            if (!matches && field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                matches = true;
            }

            if (!matches)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (fieldDictionary.GetValue("") is PdfReferenceHolder)
                {
                    signature = (fieldDictionary.GetValue("") as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                else
                {
                    signature = fieldDictionary.GetValue("") as PdfDictionary;
                }

                return PdfSignatureValidator.Create(signature).GetSignedContent();
            }
            catch
            {
                throw new ArgumentException(string.Format("", signatureName));
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike GetSignedData, this matches only on the field dictionary's string entry, not on the
    /// Signature object, and returns the raw bytes of the signature dictionary's string value.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("");
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException("");
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.GetValue("") == null ||
                (fieldDictionary.GetValue("") as PdfStringValue).Value != signatureName)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (fieldDictionary.GetValue("") is PdfReferenceHolder)
                {
                    signature = (fieldDictionary.GetValue("") as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                else
                {
                    signature = fieldDictionary.GetValue("") as PdfDictionary;
                }

                return (signature.GetValue("") as PdfStringValue).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format("", signatureName));
            }
        }

        return null;
    }

    /// <summary>
    /// The array holds pairs of offset and length. A first pass rejects negative values, any pair
    /// that runs past the end of the stream, and any running total above the stream length, so the
    /// buffer size stays within bounds. A second pass reads each slice into the buffer one after
    /// another. Example: [0, 100, 300, 50] on a 350-byte stream gives a 150-byte buffer, with bytes
    /// 0–99 at offset 0 and bytes 300–349 at offset 100.
    /// </summary>
    private byte[] ReadByteRange(PdfArrayValue byteRange)
    {
        long streamLength = stream.Length;
        long length = 0;
        // Count / 2 truncates, so an odd final element is ignored.
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int position = (byteRange.GetItem(2 * i) as PdfNumberValue).IntValue;
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumberValue).IntValue;
            if (position < 0 || count < 0 || (long)position + count > streamLength)
            {
                throw new PdfException("");
            }

            length += count;
            if (length > streamLength)
            {
                throw new PdfException("");
            }
        }

        byte[] data = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumberValue).IntValue;
            ReadAt(data, (byteRange.GetItem(2 * i) as PdfNumberValue).IntValue, offset, count);
            offset += count;
        }

        return data;
    }

    /// <summary>
    /// The stream position is saved and restored around the read, so other readers of the shared
    /// stream keep their place. It returns the count that a single Read call reports.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long current = stream.Position;
        stream.Seek(position, SeekOrigin.Begin);
        int read = stream.Read(buffer, offset, count);
        stream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one, makes sure the catalog has a Names
    /// dictionary, and registers the collection there as the embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one referenced from the catalog's Outlines
    /// entry.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("Outlines", new PdfReferenceHolder((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    public override void Save(Stream output)
    {
        PdfObjectResolver catReader = null;
        PdfWriter writer = new PdfWriter(output);
        try
        {
            OnSaving();
            // A full rewrite happens when security was switched on or off compared with how the
            // file loaded, when the encryptor changed, when incremental update is off, or when the
            // header version differs from FileStructure.Version. For example, changing
            // FileStructure.Version to 1.7 on a 1.4 file forces a rewrite, and 1.2 files always
            // take this path because ReadVersion turned incremental update off.
            if ((Security.Enabled != isEncrypted) ||
                (isEncrypted && Security.Encryptor.IsChanged()) ||
                (!FileStructure.IncrementalUpdate) ||
                (this.GetVersion(false) != FileStructure.Version))
            {
                catReader = CrossTable;
                // A fresh resolver over the same stream and encrypt dictionary writes every object
                // out again. The loaded resolver is put back in the finally block, so the document
                // keeps working even if writing throws.
                base.SetCrossTable(new PdfObjectResolver(catReader.GetStream(), catReader.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.SetCrossTable(catReader);
                }
            }
            else
            {
                // The incremental path copies the original bytes first and then appends the
                // document's objects after them.
                WriteOriginalData(writer);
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

    /// <summary>
    /// A form is created only when there are fields to add and the Form getter returned null. Each
    /// field is then added to that form against the given page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        int jj;
        int j;
        PdfField pp;
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                InitializeForm();
            }
        }

        for (jj = 0, j = fields.Count; jj < j; jj++)
        {
            pp = fields[jj];
            Form.Fields.Add(pp, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayValue> references)
    {
        return Pages.ClonePage(document, page, references);
    }

    /// <summary>
    /// Built on first access. ReadDocumentInfo has already filled this field during Initialize when
    /// the trailer's Info entry resolved to a dictionary. With no Info dictionary, the base class's
    /// DocumentInformation is used.
    /// </summary>
    public override PdfDocumentInformation DocumentInfo
    {
        get
        {
            if (documentInfo == null)
            {
                PdfDictionary catalog = CrossTable.GetTrailer();
                PdfDictionary trailerInfo = PdfObjectResolver.Dereference(catalog.GetValue("Info")) as PdfDictionary;
                if (trailerInfo == null)
                {
                    documentInfo = base.DocumentInformation;
                }
                else
                {
                    documentInfo = new PdfDocumentInformation(trailerInfo, Catalog);
                }
            }

            return documentInfo;
        }
    }

    /// <summary>
    /// Makes sure a form exists: when the Form getter yields no PdfFormWidget, an empty one is
    /// created and registered before it is returned.
    /// </summary>
    internal override PdfForm GetForm()
    {
        if ((Form as PdfFormWidget) == null)
        {
            InitializeForm();
        }

        return Form;
    }

    /// <summary>
    /// SuppressFinalize is called because this call has already done the cleanup the finalizer
    /// would do.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// isDisposed makes repeated calls no-ops. Page renderers are disposed only on the explicit
    /// path. The stream is closed only when a constructor set isInitialized, and the cached stream,
    /// form, pages and bookmarks are dropped in every case.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }

        isDisposed = true;
        if (disposing)
        {
            PdfPageBase page;
            PdfPageRenderer renderer;
            if (Pages.Count > 0)
            {
                for (int index = 0; index < Pages.Count; index++)
                {
                    page = Pages[index];
                    renderer = page.RenderPage;
                    if (renderer != null)
                    {
                        renderer.Dispose();
                    }
                }
            }
        }

        if (isInitialized)
        {
            if (stream != null)
            {
                stream.Close();
                stream.Dispose();
            }
        }

        stream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the section collection, lets the base class close, and then disposes this document;
    /// ReadEncryption also calls this when authentication fails.
    /// </summary>
    public override void Close(bool disposing)
    {
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares the stream, cross table and cached wrappers,
    /// and disposing either one closes the stream for both.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Writes a page-number array into the catalog's PageNumberField dictionary. For each kid in
    /// the FieldNames array it appends the running start index and then that entry's page number
    /// element. Example: kids whose FieldNames hold 3 and 2 entries give [0, n0, 3, n1].
    /// </summary>
    internal void WritePageNumbers()
    {
        PdfDictionary metadata = Catalog.GetValue("PageNumberField") as PdfDictionary;
        if (metadata == null)
        {
            metadata = new PdfDictionary();
            Catalog.SetValue("PageNumberField", metadata);
        }

        PdfArrayValue kArray = new PdfArrayValue();
        metadata.SetValue("PageNumberField", kArray);
        IPdfPrimitive reference = Catalog.GetValue("PageNumberField");
        PdfDictionary dobj = CrossTable.GetObject(reference) as PdfDictionary;
        PdfArrayValue kids = dobj.GetValue("FieldNames") as PdfArrayValue;
        int totalLen = 0;
        for (int i = 0; i < kids.Count; i++)
        {
            // pageNumbers is indexed by kid position; a null entry is written as a default
            // PdfPageNumber.
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }

            kArray.Add(new PdfNumberValue(totalLen));
            PdfReferenceHolder holder = kids.GetItem(i) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(holder) as PdfDictionary;
            PdfArrayValue report = kid.GetValue("FieldNames") as PdfArrayValue;
            totalLen += report.Count;
            kArray.Add(((IPdfWrapper)number).Element);
        }
    }

    /// <summary>
    /// Set from ReadEncryption during Initialize; Save compares it with Security.Enabled to decide
    /// whether the whole file must be rewritten.
    /// </summary>
    internal override bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
    }

    /// <summary>
    /// The order matters. The resolver must exist before ReadEncryption, and its encryptor must be
    /// set before CreateCatalog and ReadDocumentInfo read objects that may be encrypted. A stream
    /// that cannot both read and seek is rejected.
    /// </summary>
    private void Initialize(Stream input)
    {
        PdfStructure trailer;
        PdfObjectResolver cReader;
        if (input.CanRead && input.CanSeek)
        {
            stream = input;
            trailer = new PdfStructure();
            base.SetFileStructure(trailer);
            m_sections = new PdfSectionCollection(this);
            cReader = new PdfObjectResolver(input);
            cReader.SetDocument(this);
            base.SetCrossTable(cReader);
            isEncrypted = this.ReadEncryption();
            base.SetCatalog(CreateCatalog());
            ReadDocumentInfo();
            ReadVersion();
            ReadStructTree();
        }
        else
        {
            throw new ArgumentException("Either stream does not support reading or does not support seeking", "Either stream does not support reading or does not support seeking");
        }

        // Only a boolean true under the Collection key triggers InitializeCollection.
        if (Catalog.ContainsKey("Collection"))
        {
            IPdfPrimitive collection = Catalog.GetValue("Collection");
            if (collection is PdfBooleanValue && ((PdfBooleanValue)collection).Value)
            {
                InitializeCollection();
            }
        }
    }

    private void InitializeCollection()
    {
    }

    /// <summary>
    /// When the catalog's StructTreeRoot dictionary has a K entry, that entry is read as a boolean
    /// into FileStructure.TaggedPdf.
    /// </summary>
    private void ReadStructTree()
    {
        PdfDictionary struRoot;
        PdfBooleanValue mark;
        struRoot = CrossTable.GetDocumentCatalog().GetValue("StructTreeRoot") as PdfDictionary;
        if (struRoot != null && struRoot.ContainsKey("K"))
        {
            mark = struRoot.GetValue("K") as PdfBooleanValue;
            FileStructure.TaggedPdf = mark.Value;
        }
    }

    private void ReadVersion()
    {
        // Passing true lets GetVersion turn incremental update off for version 1.2 files.
        FileStructure.Version = this.GetVersion(true);
    }

    /// <summary>
    /// Reads two tokens from the start of the stream: the first must begin with %PDF-, and the
    /// second is looked up in a version table. Any mismatch or missing token returns the default of
    /// 1.5.
    /// </summary>
    private PdfVersion GetVersion(bool update)
    {
        string content;
        int versionIndex;
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader objReader;
        objReader = new PdfReader(stream);
        objReader.Seek(0);
        content = objReader.GetNextToken();
        if (!content.StartsWith("%PDF-"))
        {
            return version;
        }

        content = objReader.GetNextToken();
        if (content == null)
        {
            return version;
        }

        // The lookup table is built on first use and then kept in VersionNames.Versions, shared by
        // every document.
        if (VersionNames.Versions == null)
        {
            Dictionary<string, int> stateValuePairs = new Dictionary<string, int>(8);
            stateValuePairs.Add("%PDF-1.0", 0);
            stateValuePairs.Add("%PDF-1.1", 1);
            stateValuePairs.Add("%PDF-1.2", 2);
            stateValuePairs.Add("%PDF-1.3", 3);
            stateValuePairs.Add("%PDF-1.4", 4);
            stateValuePairs.Add("%PDF-1.5", 5);
            stateValuePairs.Add("%PDF-1.6", 6);
            stateValuePairs.Add("%PDF-1.7", 7);
            VersionNames.Versions = stateValuePairs;
        }

        if (!VersionNames.Versions.TryGetValue(content, out versionIndex))
        {
            return version;
        }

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
                // Only with update true, as in ReadVersion, does a 1.2 header switch FileStructure
                // to full rewrites; Save's check passes false so it never changes this.
                if (update)
                {
                    FileStructure.IncrementalUpdate = false;
                }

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

    private PdfCrossReference CreateCatalog()
    {
        PdfCrossReference wrapper;
        PdfDictionary encryptNew;

        // The resolver's catalog dictionary is wrapped, and the wrapper replaces the raw
        // dictionary in the PdfObjects registry, so later lookups of that object get the wrapper.
        wrapper = new PdfCrossReference(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), wrapper);
        encryptNew = wrapper;
        if (encryptNew != null)
        {
            this.CheckModifications(encryptNew);
        }

        return wrapper;
    }

    /// <summary>
    /// Sets IsModified when Names, as an indirect reference or inline, holds Dests or
    /// EmbeddedFiles. The OCProperties check for a D entry runs only if the first check found
    /// nothing.
    /// </summary>
    private void CheckModifications(PdfDictionary catalog)
    {
        PdfDictionary objectRef, ocRef;
        PdfReferenceHolder catalogObjectsRef;
        PdfReferenceHolder ocsObjectsRef;

        if (catalog.ContainsKey("Names"))
        {
            if (catalog.GetValue("Names") is PdfReferenceHolder)
            {
                catalogObjectsRef = catalog.GetValue("Names") as PdfReferenceHolder;
                objectRef = catalogObjectsRef.GetObject() as PdfDictionary;
                if (objectRef != null && (objectRef.ContainsKey("Dests") || objectRef.ContainsKey("EmbeddedFiles")))
                {
                    IsModified = true;
                }
            }
            else if (catalog.GetValue("Names") is PdfDictionary)
            {
                objectRef = catalog.GetValue("Names") as PdfDictionary;
                if (objectRef.ContainsKey("Dests") || objectRef.ContainsKey("EmbeddedFiles"))
                {
                    IsModified = true;
                }
            }
        }

        if (IsModified)
        {
            return;
        }

        if (catalog.ContainsKey("OCProperties"))
        {
            if (catalog.GetValue("OCProperties") is PdfReferenceHolder)
            {
                ocsObjectsRef = catalog.GetValue("OCProperties") as PdfReferenceHolder;
                ocRef = ocsObjectsRef.GetObject() as PdfDictionary;
                if (ocRef != null && ocRef.ContainsKey("D"))
                {
                    IsModified = true;
                }
            }
            else if (catalog.GetValue("OCProperties") is PdfDictionary)
            {
                ocRef = catalog.GetValue("OCProperties") as PdfDictionary;
                if (ocRef.ContainsKey("D"))
                {
                    IsModified = true;
                }
            }
        }
    }

    private void ReadDocumentInfo()
    {
        PdfDictionary docInfo = null;
        // The Info value is dereferenced directly when it is a reference holder; any other value
        // is first wrapped in a holder and then dereferenced.
        IPdfPrimitive metadataObjectRef = CrossTable.GetTrailer().GetValue("Info");
        if (metadataObjectRef != null)
        {
            if (metadataObjectRef is PdfReferenceHolder)
            {
                docInfo = PdfObjectResolver.Dereference(metadataObjectRef) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(metadataObjectRef);
                docInfo = PdfObjectResolver.Dereference(holder) as PdfDictionary;
            }
        }

        // For encrypted documents that have XMP metadata, Info entries that already exist are
        // overwritten with non-empty XMP values that differ: keywords, first creator as Author,
        // description as Subject, title, and both dates.
        if (docInfo != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata xmlCatalog = Catalog.GetMetadata();
            if (docInfo.ContainsKey("Keywords") && xmlCatalog.PDFSchema != null &&
                xmlCatalog.PDFSchema.Keywords != string.Empty &&
                xmlCatalog.PDFSchema.Keywords != (docInfo.GetValue("Keywords") as PdfStringValue).Value)
            {
                docInfo.SetValue("Keywords", new PdfStringValue(xmlCatalog.PDFSchema.Keywords));
            }

            if (docInfo.ContainsKey("Author") && xmlCatalog.DublinCoreSchema.Creator.Items != null &&
                xmlCatalog.DublinCoreSchema.Creator.Items[0] != string.Empty &&
                xmlCatalog.DublinCoreSchema.Creator.Items[0] != (docInfo.GetValue("Author") as PdfStringValue).Value)
            {
                docInfo.SetValue("Author", new PdfStringValue(xmlCatalog.DublinCoreSchema.Creator.Items[0]));
            }

            if (docInfo.ContainsKey("Subject") && xmlCatalog.DublinCoreSchema != null &&
                xmlCatalog.DublinCoreSchema.Description.DefaultText != string.Empty &&
                xmlCatalog.DublinCoreSchema.Description.DefaultText != (docInfo.GetValue("Subject") as PdfStringValue).Value)
            {
                docInfo.SetValue("Subject", new PdfStringValue(xmlCatalog.DublinCoreSchema.Description.DefaultText));
            }

            if (docInfo.ContainsKey("Title") && xmlCatalog.BasicSchema != null &&
                xmlCatalog.BasicSchema.Title != string.Empty &&
                xmlCatalog.BasicSchema.Title != (docInfo.GetValue("Title") as PdfStringValue).Value)
            {
                docInfo.SetValue("Title", new PdfStringValue(xmlCatalog.BasicSchema.Title));
            }

            if (docInfo.ContainsKey("ModDate") && xmlCatalog.BasicSchema != null)
            {
                DateTime dateTime = xmlCatalog.BasicSchema.ModifyDate;
                // Each date is compared in its default ToString form but written back with the
                // format string given.
                if (dateTime.ToString() != string.Empty &&
                    dateTime.ToString() != (docInfo.GetValue("ModDate") as PdfStringValue).Value)
                {
                    docInfo.SetValue("ModDate", new PdfStringValue(xmlCatalog.BasicSchema.ModifyDate.ToString("D:yyyyMMddHHmmssZ00\'00\'")));
                }
            }

            if (docInfo.ContainsKey("CreationDate") && xmlCatalog.BasicSchema != null)
            {
                DateTime time = xmlCatalog.BasicSchema.CreateDate;
                if (time.ToString() != string.Empty &&
                    time.ToString() != (docInfo.GetValue("CreationDate") as PdfStringValue).Value)
                {
                    docInfo.SetValue("CreationDate", new PdfStringValue(xmlCatalog.BasicSchema.CreateDate.ToString("D:yyyyMMddHHmmssZ00\'00\'")));
                }
            }
        }

        if (docInfo != null)
        {
            // The wrapper's element replaces the raw Info dictionary in the PdfObjects registry,
            // so later lookups of that object get the wrapper's element.
            documentInfo = new PdfDocumentInformation(docInfo, Catalog);
            PdfObjects.Replace(docInfo, ((IPdfWrapper)documentInfo).Element);
        }
    }

    /// <summary>
    /// Runs only when the resolver found an encrypt dictionary. A null password is treated as
    /// empty. The trailer's ID array is required, and its first element is the document id used to
    /// authenticate. The return value is true only when an encrypt dictionary exists and
    /// authentication succeeded, since a failure throws.
    /// </summary>
    private bool ReadEncryption()
    {
        bool ownerPasswordExists = false;
        PdfDictionary catalog = CrossTable.GetTrailer();
        PdfDictionary encryptNew = CrossTable.GetEncryptDictionary();
        PdfArrayValue dictId;

        if (encryptNew != null)
        {
            if (password == null)
            {
                password = string.Empty;
            }

            IPdfPrimitive id = catalog.GetValue("ID");
            if (id == null)
            {
                throw new PdfDocumentException("Password");
            }

            dictId = id as PdfArrayValue;
            PdfStringValue documentId = dictId.GetItem(0) as PdfStringValue;

            ownerPasswordExists = true;
            PdfEncryptor rc4Encrypt = new PdfEncryptor();
            // EncryptMetadata is applied before ReadFrom reads the rest of the encrypt dictionary.
            if (encryptNew != null && encryptNew.ContainsKey("EncryptMetadata"))
            {
                rc4Encrypt.SetEncryptMetadata((encryptNew.GetValue("EncryptMetadata") as PdfBooleanValue).Value);
            }

            rc4Encrypt.ReadFrom(encryptNew);
            if (rc4Encrypt.Authenticate(password, documentId))
            {
                // On success the encrypt dictionary is marked not encrypted, and the encryptor is
                // installed both in a new security object and in the resolver, so objects read
                // afterwards are decrypted.
                encryptNew.SetEncrypted(false);

                PdfSecurity security = new PdfSecurity();
                security.Encryptor = rc4Encrypt;
                base.SetSecurity(security);

                CrossTable.SetEncryptor(rc4Encrypt);
            }
            else
            {
                // Constructors set isInitialized only after Initialize returns, so this Dispose
                // call does not close the input stream.
                Close(true);
                throw new PdfDocumentException("Password");
            }
        }

        return ownerPasswordExists;
    }

    /// <summary>
    /// Returns the dereferenced AcroForm dictionary, or null when it is missing or not a
    /// dictionary. An AcroForm whose Fields array is empty is still returned, so Form builds a
    /// widget for it.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfCrossReference catWrapper = Catalog;
        PdfDictionary catReader = PdfObjectResolver.Dereference(catWrapper.GetValue("AcroForm")) as PdfDictionary;
        PdfArrayValue idArray = new PdfArrayValue();
        if (catReader != null && catReader.ContainsKey("Fields"))
        {
            idArray = catReader.GetValue("Fields") as PdfArrayValue;
        }

        if (catWrapper.ContainsKey("AcroForm") && idArray.Count == 0)
        {
            catReader = PdfObjectResolver.Dereference(catWrapper.GetValue("AcroForm")) as PdfDictionary;
        }

        return catReader;
    }

    /// <summary>
    /// The Collection entry is accepted here only as a dictionary, while Initialize looks for the
    /// same key as a boolean.
    /// </summary>
    private PdfDictionary GetCollectionDictionary()
    {
        PdfCrossReference catWrapper = Catalog;
        PdfDictionary catReader = PdfObjectResolver.Dereference(catWrapper.GetValue("Collection")) as PdfDictionary;
        return catReader;
    }

    /// <summary>
    /// Page numbers go into the catalog before the cross table saves its objects, so they are
    /// written in the same pass; the trailer is then created from the writer and recorded on the
    /// base class.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (hasPageNumbers)
        {
            WritePageNumbers();
        }

        CrossTable.Save(writer);
        PdfDocumentTrailer trailer = new PdfDocumentTrailer(writer);
        base.SetTrailer(trailer);
    }

    /// <summary>
    /// Copies the whole loaded stream, from position 0, to the writer with one Read call sized by
    /// an int cast of its length, so appended objects follow the original bytes.
    /// </summary>
    private void WriteOriginalData(PdfWriter writer)
    {
        long length = stream.Length;
        byte[] data = new byte[length];
        stream.Position = 0;
        stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole input from position 0 and drops every trailing zero byte. Example: bytes
    /// [25, 50, 0, 0] give a 2-byte stream, and all-zero input gives an empty one. The input must
    /// report its Length and allow setting Position, and the returned MemoryStream is left
    /// positioned at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream input)
    {
        Stream newStream = null;
        byte[] b = new byte[input.Length];
        input.Position = 0;
        input.Read(b, 0, b.Length);
        int i = b.Length - 1;
        while (i >= 0 && b[i] == 0)
        {
            i--;
        }

        byte[] nb = new byte[i + 1];
        Array.Copy(b, nb, i + 1);
        newStream = new MemoryStream();
        newStream.Write(nb, 0, nb.Length);
        b = null;
        nb = null;
        return newStream;
    }
}
