/*
 * Opens an existing PDF from a file path, a byte array or a stream, and exposes its form,
 * bookmarks, attachments, document information and conformance level, building each one on first
 * use. Most constructors first copy the input into an in-memory proxy with trailing zero bytes
 * removed. CreateDocument then attaches an object reader, authenticates any encryption with the
 * stored password, wraps the catalog, reads the Info dictionary, and records the header version
 * and tagging. Saving either copies the loaded bytes and appends an incremental update, or
 * rewrites the whole document through a fresh object reader. Signature helpers find signature
 * fields by name, gather the bytes their ByteRange covers from the loaded stream, and detect
 * certification through DocMDP entries.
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

internal class PdfDocumentImpementation : PdfDocumentBase, IDisposable
{
    #region privatefield

    /// <summary>
    /// Password checked by CheckEncryption; constructors must set it before CreateDocument runs,
    /// and a null value becomes an empty string there.
    /// </summary>
    private string password;
    /// <summary>
    /// Stream handed to CreateDocument, which for most constructors is the in-memory proxy rather
    /// than the caller's stream; version detection, signature byte ranges and CopyOriginalStream
    /// all read from it.
    /// </summary>
    private Stream fileStream;
    /// <summary>
    /// Result of CheckEncryption; Save compares it with Security.Enabled to decide whether an
    /// incremental update is still possible.
    /// </summary>
    private bool encrypted;
    /// <summary>
    /// Cached form, set by the Form getter or by CreateForm and cleared on dispose.
    /// </summary>
    private PdfFormWidget formField;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, Dispose closes fileStream.
    /// </summary>
    private bool ownsStream;
    /// <summary>
    /// Makes Dispose(bool) run its cleanup at most once.
    /// </summary>
    private bool disposed;
    private PdfDocumentInformation documentInfo;
    /// <summary>
    /// Scratch stream created by every constructor; Save() writes the full document into it before
    /// writing to fileStream.
    /// </summary>
    private MemoryStream memoryStream;
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Backing value of the internal Password property.
    /// </summary>
    private string title;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Created on the first StrictPrintPages assignment; entry i supplies the label for the i-th
    /// top-level kid of the page tree in AddPrintPageNumbers.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the StrictPrintPages setter; WriteDocument rebuilds the PageLabels entry only when
    /// this is true.
    /// </summary>
    private bool pageNumbersChanged;
    /// <summary>
    /// Set during loading by CheckPermissions when the catalog carries signature permissions or the
    /// AcroForm has SigFlags or XFA.
    /// </summary>
    private bool modified;
    /// <summary>
    /// Set only by the path constructors; Save() copies the written stream back to this file when
    /// it is non-empty.
    /// </summary>
    private string filePath;
    /// <summary>
    /// None means not yet known, so the conformance getter runs detection; any other value is
    /// returned as cached.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Decides whether the Form getter builds a new empty form when the catalog has none.
    /// </summary>
    private bool linearized;

    internal bool Modified
    {
        get { return modified; }
        set { modified = value; }
    }

    /// <summary>
    /// Each assignment appends one label rather than replacing the previous one, so the order of
    /// assignments sets which top-level page group each label applies to.
    /// </summary>
    public override PdfPageNumber StrictPrintPages
    {
        get { return pageNumber; }
        set
        {
            if (null == pageNumbers)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { return title; }
        set { title = value; }
    }

    /// <summary>
    /// Wraps an existing EmbeddedFiles dictionary when the catalog has one; otherwise
    /// CreateEmbeddedFilesCollection builds an empty collection, stores it in the attachments field
    /// and registers it in the Names dictionary, so the return below sees it either way.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary embeddedFiles = GetEmbeddedFilesDictionary();
                if (embeddedFiles == null)
                {
                    CreateEmbeddedFilesCollection();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                    Catalog.Update(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Only GrayScale, CMYK and RGB are kept; any other value is stored and reported as RGB, so
    /// setting an unsupported space and reading it back yields RGB.
    /// </summary>
    public override PdfColorSpace GetDocumentColorSpace
    {
        get
        {
            if (colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.RGB)
                return colorSpace;
            else return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK || value == PdfColorSpace.RGB)
                colorSpace = value;
            else colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool IsLinearized
    {
        get { return linearized; }
        set { linearized = value; }
    }

    /// <summary>
    /// With no AcroForm in the catalog, a new empty form is created and linked into the catalog
    /// only when IsLinearized is true; otherwise the getter returns null. An existing AcroForm is
    /// wrapped and cached.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (formField != null)
                return formField;
            PdfDictionary acroForm = GetAcroFormDictionary();
            if (acroForm == null)
            {
                if (IsLinearized)
                {
                    formField = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty(PdfDictionary.DictionaryProperties.AcroForm, new PdfReferenceHolder(formField));
                    Catalog.Update(formField);
                }
                return formField;
            }
            formField = new PdfFormWidget(acroForm, CrossTable);
            Catalog.Update(formField);
            // While the static HasTabOrder flag is unset, every page of the owning document that
            // is a PdfPageWidget gets SetTabOrder applied once the form is loaded.
            if (!PdfPageBase.HasTabOrder)
            {
                for (int index = 0; index < (formField.CrossTable.Document as PdfDocumentImpementation).Pages.Count; index++)
                {
                    if ((formField.CrossTable.Document as PdfDocumentImpementation).Pages[index] is PdfPageWidget)
                    {
                        ((formField.CrossTable.Document as PdfDocumentImpementation).Pages[index] as PdfPageWidget).SetTabOrder();
                    }
                }
            }
            return formField;
        }
    }

    /// <summary>
    /// An existing Outlines entry is dereferenced, wrapped and rebuilt from the file; without one,
    /// CreateBookmarkCollection attaches a new empty collection to the catalog and stores it in the
    /// bookmarks field.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ContainsKey(PdfDictionary.DictionaryProperties.Outlines))
                {
                    PdfDictionary outlines = PdfObjectReader.Dereference(Catalog[PdfDictionary.DictionaryProperties.Outlines]) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.Rebuild();
                }
                else
                {
                    bookmarks = CreateBookmarkCollection();
                }
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Detection runs in three stages: a value set earlier or detected on a previous call, then the
    /// catalog's OutputIntents, then the XMP metadata.
    /// </summary>
    public override PdfConformanceLevel GetConformance
    {
        set
        {
            conformanceLevel = value;
        }
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;

            // An intent with subtype GTS_PDFA1 gives PDF/A-1b; a GTS_PDFX intent gives
            // PDF/X-1a:2001 only when the Info dictionary also has a matching GTS_PDFXVersion
            // entry.
            PdfArray outputIntents = Catalog[PdfDictionary.DictionaryProperties.OutputIntents] as PdfArray;
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.Count; index++)
                {
                    PdfDictionary intent = outputIntents[index] as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName subtype = intent[PdfDictionary.DictionaryProperties.S] as PdfName;
                    if (subtype.Value == PdfDictionary.DictionaryProperties.GTS_PDFA1)
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == PdfDictionary.DictionaryProperties.GTS_PDFX
                        && DocumentInformation.Dictionary.ContainsKey(PdfDictionary.DictionaryProperties.GTS_PDFXVersion))
                    {
                        FileSpecificationValue version = DocumentInformation.Dictionary[PdfDictionary.DictionaryProperties.GTS_PDFXVersion] as FileSpecificationValue;
                        if (version.Value == PdfDictionary.DictionaryProperties.Pdf_X1A2001)
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // With OutputIntents present, a PDF/X result or None is returned here without
            // consulting XMP, whereas a PDF/A-1b result still goes through the XMP check below and
            // is reset to None if XMP does not confirm it.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return conformanceLevel;

            string pdfa = PdfDictionary.DictionaryProperties.Pdfa;
            string part = PdfDictionary.DictionaryProperties.Part;
            string conformance = PdfDictionary.DictionaryProperties.Conformance;
            XmlElement rootElement = DocumentInformation.XmpMetadata.Xmpmeta;
            bool _IsPdfA1B = false;

            // Looks two levels below the xmpmeta root for the part and conformance values, given
            // either as attributes of a node or as child elements of a node whose inner XML
            // contains the pdfa marker.
            foreach (XmlNode schemaNode in rootElement.ChildNodes)
            {
                foreach (XmlNode node in schemaNode.ChildNodes)
                {
                    XmlAttribute partAttribute = node.Attributes[part];
                    XmlAttribute conformanceAttribute = node.Attributes[conformance];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfDictionary.DictionaryProperties.PartValue
                        && conformanceAttribute.Value == PdfDictionary.DictionaryProperties.ConformanceValue)
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        _IsPdfA1B = true;
                        break;
                    }

                    if (node.InnerXml.Contains(pdfa)
                        && node[part].InnerText == PdfDictionary.DictionaryProperties.PartValue
                        && node[conformance].InnerText == PdfDictionary.DictionaryProperties.ConformanceValue)
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        _IsPdfA1B = true;
                        break;
                    }
                }

                if (_IsPdfA1B)
                    break;
            }

            if (!_IsPdfA1B)
                conformanceLevel = PdfConformanceLevel.None;
            return conformanceLevel;
        }
    }

    /// <summary>
    /// Normally already filled by ReadDocumentInformation during loading; otherwise it is built
    /// from the trailer's Info entry, or taken from the base class when the trailer has none.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInfo == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary dictInfo = PdfObjectReader.Dereference(trailer[PdfDictionary.DictionaryProperties.Info]) as PdfDictionary;
                if (dictInfo == null)
                    documentInfo = base.DocumentInformation;
                else
                    documentInfo = new PdfDocumentInformation(dictInfo, Catalog);
            }
            return documentInfo;
        }
    }

    internal override bool IsEncrypted
    {
        get { return encrypted; }
    }
    #endregion

    #region constructor
    /// <summary>
    /// OpenFile opens the file, and the chained constructor copies it into the proxy and disposes
    /// the file stream; ownsStream then lets Dispose close the proxy.
    /// </summary>
    public PdfDocumentImpementation(string fileName)
        : this(OpenFile(fileName), true)
    {
        ownsStream = true;
        filePath = fileName;
    }

    /// <summary>
    /// The password goes to the chained constructor before CreateDocument, which needs it for
    /// authentication; the Password property is set only afterwards.
    /// </summary>
    public PdfDocumentImpementation(string fileName, string password)
        : this(OpenFile(fileName), password)
    {
        ownsStream = true;
        Password = password;
        filePath = fileName;
    }

    /// <summary>
    /// The byte array is wrapped in a MemoryStream, copied into the proxy, and the wrapper is
    /// disposed.
    /// </summary>
    public PdfDocumentImpementation(byte[] bytes)
        : this(OpenFile(bytes), true)
    {
        ownsStream = true;
    }

    public PdfDocumentImpementation(byte[] bytes, string password)
        : this(OpenFile(bytes), password)
    {
        ownsStream = true;
        Password = password;
    }

    /// <summary>
    /// The document reads only the proxy copy, so after this constructor returns the source stream
    /// is never read again and may be disposed here when autoClose is true.
    /// </summary>
    internal PdfDocumentImpementation(Stream stream, bool autoClose)
    {
        memoryStream = new MemoryStream();
        if (stream != null)
        {
            Stream proxy = CreateReadProxyStream(stream);
            if (autoClose)
                stream.Dispose();
            CreateDocument(proxy);
        }
        else
        {
            throw new ArgumentNullException(PdfDocument.Stream);
        }
    }

    /// <summary>
    /// The password is stored before CreateDocument because CheckEncryption reads it during
    /// loading.
    /// </summary>
    internal PdfDocumentImpementation(Stream stream, string password, bool autoClose)
    {
        memoryStream = new MemoryStream();
        if (stream != null)
        {
            Stream proxy = CreateReadProxyStream(stream);
            if (autoClose)
                stream.Dispose();
            this.password = password;
            CreateDocument(proxy);
        }
        else
        {
            throw new ArgumentNullException(PdfDocument.Stream);
        }
    }

    /// <summary>
    /// The caller's stream is copied but left open; ownsStream covers only the proxy held in
    /// fileStream.
    /// </summary>
    public PdfDocumentImpementation(Stream stream)
    {
        memoryStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfDocument.Stream);
        }
        else
        {
            Stream proxy = CreateReadProxyStream(stream);
            CreateDocument(proxy);
            ownsStream = true;
        }
    }

    /// <summary>
    /// No proxy is made here: the caller's stream itself becomes fileStream, so it must stay
    /// readable and seekable for the document's lifetime, and ownsStream stays false so Dispose
    /// leaves it open.
    /// </summary>
    public PdfDocumentImpementation(Stream stream, string password)
    {
        memoryStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfDocument.Stream);
        }
        else
        {
            if (password == null)
            {
                throw new ArgumentNullException(PdfDocument.Password);
            }
            else
            {
                this.password = password;
                CreateDocument(stream);
            }
        }
    }

    /// <summary>
    /// A finalizer run skips the page renderers but still closes an owned stream.
    /// </summary>
    ~PdfDocumentImpementation()
    {
        Dispose(false);
    }
    #endregion

    #region privatemethods
    /// <summary>
    /// Read-only files are opened for reading only; other files are opened read-write with
    /// FileShare.Read. A missing file raises ArgumentException and a null name raises
    /// ArgumentNullException.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException(PdfDocument.FileName);
        }
        if (File.Exists(fileName))
        {
            FileInfo fileInfo = new FileInfo(fileName);
            bool f = ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0);
            if (f)
            {
                return fileInfo.OpenRead();
            }
            else
            {
                try
                {
                    return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                //if opening with readwrite leads ioexception try to open with read only
                catch (IOException)
                {
                    return fileInfo.OpenRead();
                }
            }
        }
        else
        {
            throw new System.ArgumentException(PdfDocument.FileName, PdfDocument.FileName);
        }
    }

    private static Stream OpenFile(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException(PdfDocument.Data);
        return new MemoryStream(bytes);
    }
    #endregion

    /// <summary>
    /// Writes the document into memoryStream first, then into fileStream: an incremental update is
    /// appended after the existing bytes, while a full save rewrites from position 0. For documents
    /// opened from a path, the whole fileStream is then copied from its start into the file.
    /// </summary>
    public void Save()
    {
        Save(memoryStream);
        // The proxy MemoryStream is writable; only the stream-and-password constructor can leave a
        // read-only stream here.
        if (!fileStream.CanWrite)
            throw new PdfException("The document stream is not writable.");
        using (PdfStreamWriter writer = new PdfStreamWriter(fileStream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0;
                Save(fileStream);
            }
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream fileWriter = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    byte[] data = null;
                    // The whole stream is copied in one buffer, so its length must fit in an int.
                    int count = (int)this.fileStream.Length;
                    fileStream.Position = 0;
                    data = new byte[count];
                    fileStream.Read(data, 0, count);
                    fileWriter.Write(data, 0, count);
                    fileWriter.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached; otherwise creates an empty form and references
    /// it from the catalog's AcroForm entry.
    /// </summary>
    public void CreateForm()
    {
        if (formField == null)
        {
            formField = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfDictionary.DictionaryProperties.AcroForm, new PdfReferenceHolder(formField));
            Catalog.Update(formField);
        }
    }

    /// <summary>
    /// Finds the signature field by name, reads its signature value dictionary, collects the bytes
    /// named by its ByteRange, and has PdfSignatureData verify them. An empty name or a form
    /// without fields throws, and a field with no value dictionary returns false.
    /// </summary>
    internal override bool VerifySignature(String str)
    {
        if (str == null || str == "")
            throw new ArgumentException("The signature name is empty.");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("The document has no form fields.");

        PdfSignatureFieldWidget signatureField1 = findSignatureField(form, str);
        if (signatureField1 == null)
            throw new ApplicationException(string.Format("No signature dictionary with name «{0}» found!", str));

        PdfDictionary dict = signatureField1.Dictionary;
        bool verify;
        try
        {
            // The V entry may be an indirect reference or an inline dictionary; both forms are
            // resolved to the dictionary.
            PdfDictionary v = dict[PdfDictionary.DictionaryProperties.V] is PdfReferenceHolder
                ? (dict[PdfDictionary.DictionaryProperties.V] as PdfReferenceHolder).Object as PdfDictionary
                : dict[PdfDictionary.DictionaryProperties.V] as PdfDictionary;
            if (v == null)
                return false;

            PdfArray byteRange = v[PdfDictionary.DictionaryProperties.ByteRange] as PdfArray;
            byte[] coveredContent = getCoveredContent(byteRange);

            PdfSignatureFieldWidget nextField = findNextSignatureField(form, str);
            PdfDictionary nextDict = nextField == null ? null : nextField.Dictionary;
            // When the field after the named one carries a different T name, the ByteRange is
            // taken from that field's dictionary instead and those bytes are verified.
            if (nextDict != null
                && nextDict[PdfDictionary.DictionaryProperties.T] != null
                && (nextDict[PdfDictionary.DictionaryProperties.T] as FileSpecificationValue).Value != str)
            {
                byteRange = nextDict[PdfDictionary.DictionaryProperties.ByteRange] as PdfArray;
                verify = PdfSignatureData.FromDictionary(v).Verify(getCoveredContent(byteRange));
            }
            else
            {
                verify = PdfSignatureData.FromDictionary(v).Verify(coveredContent);
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("The signature «{0}» could not be verified.", str));
        }

        return verify;
    }

    /// <summary>
    /// Returns the first signature field whose signature name or T entry equals str, checking the
    /// signature name first, or null when none matches.
    /// </summary>
    private PdfSignatureFieldWidget findSignatureField(PdfFormWidget form, String str)
    {
        PdfSignatureFieldWidget retSig = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            retSig = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (retSig == null)
                continue;
            PdfDictionary sigDict = retSig.Dictionary;
            if (retSig.Signature != null && retSig.Signature.SignatureName == str)
                return retSig;
            if (sigDict != null
                && sigDict[PdfDictionary.DictionaryProperties.T] != null
                && (sigDict[PdfDictionary.DictionaryProperties.T] as FileSpecificationValue).Value == str)
                return retSig;
        }

        return null;
    }

    /// <summary>
    /// For the first match at index i it returns the field at i + 1, which is null when that field
    /// is not a signature field, or the match itself when it is the last field. With no match it
    /// returns the cast of the last field. Example with fields [sigA, text, sigB]: "sigA" gives
    /// null, "sigB" gives sigB, and an unknown name also gives sigB.
    /// </summary>
    private PdfSignatureFieldWidget findNextSignatureField(PdfFormWidget form, String str)
    {
        PdfSignatureFieldWidget retSig = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            retSig = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (retSig == null)
                continue;
            PdfDictionary sigDict = retSig.Dictionary;
            bool found = sigDict != null
                && sigDict[PdfDictionary.DictionaryProperties.T] != null
                && (sigDict[PdfDictionary.DictionaryProperties.T] as FileSpecificationValue).Value == str;
            if (!found && (retSig.Signature == null || retSig.Signature.SignatureName != str))
                continue;
            if (i == form.FieldsWidget.Count - 1)
                return retSig;
            return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
        }
        return retSig;
    }

    /// <summary>
    /// Returns true as soon as any signature field has a Reference entry whose TransformMethod is
    /// DocMDP; otherwise it falls back to checking for a DocMDP entry in the catalog's Perms
    /// dictionary.
    /// </summary>
    internal bool IsCertified()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("The document has no form fields.");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            PdfDictionary dict = signatureField.Dictionary;
            if (!dict.ContainsKey(PdfDictionary.DictionaryProperties.Reference))
                continue;
            PdfArray references = PdfObjectReader.Dereference(dict[PdfDictionary.DictionaryProperties.Reference]) as PdfArray;
            // Each element of the Reference array is cast to PdfDictionary by the foreach.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfDictionary.DictionaryProperties.TransformMethod)
                    && (PdfObjectReader.Dereference(reference[PdfDictionary.DictionaryProperties.TransformMethod]) as FileSpecificationValue).Value == PdfDictionary.DictionaryProperties.DocMDP)
                {
                    return true;
                }
            }
        }

        PdfDictionary perms = PdfObjectReader.Dereference(Catalog[PdfDictionary.DictionaryProperties.Perms]) as PdfDictionary;
        if (perms == null)
            return false;
        return perms.ContainsKey(PdfDictionary.DictionaryProperties.DocMDP);
    }

    /// <summary>
    /// Removes from the form each signature field that carries a DocMDP transform reference, then
    /// deletes the DocMDP entry from the catalog's Perms dictionary, using the same tests as
    /// IsCertified.
    /// </summary>
    internal void RemoveSignature()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("The document has no form fields.");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            PdfDictionary dict = signatureField.Dictionary;
            if (!dict.ContainsKey(PdfDictionary.DictionaryProperties.Reference))
                continue;
            PdfArray references = PdfObjectReader.Dereference(dict[PdfDictionary.DictionaryProperties.Reference]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfDictionary.DictionaryProperties.TransformMethod)
                    && (PdfObjectReader.Dereference(reference[PdfDictionary.DictionaryProperties.TransformMethod]) as FileSpecificationValue).Value == PdfDictionary.DictionaryProperties.DocMDP)
                {
                    form.FieldsWidget.Remove(signatureField);
                }
            }
        }

        PdfDictionary perms = PdfObjectReader.Dereference(Catalog[PdfDictionary.DictionaryProperties.Perms]) as PdfDictionary;
        if (perms != null && perms.ContainsKey(PdfDictionary.DictionaryProperties.DocMDP))
            perms.Remove(PdfDictionary.DictionaryProperties.DocMDP);
    }

    /// <summary>
    /// Matches a field by T entry or signature name and returns its raw Contents bytes. It returns
    /// null when Contents is PdfNull or no field matches, and any read failure becomes an
    /// ArgumentException.
    /// </summary>
    internal byte[] getSignatureData(String sigName)
    {
        if (sigName == null || sigName == "")
            throw new ArgumentException("The signature name is empty.");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("The document has no form fields.");

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget f = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (f == null)
                continue;
            PdfDictionary dict = f.Dictionary;
            bool found = dict != null
                && dict[PdfDictionary.DictionaryProperties.T] != null
                && (dict[PdfDictionary.DictionaryProperties.T] as FileSpecificationValue).Value == sigName;
            if (!found && (f.Signature == null || f.Signature.SignatureName != sigName))
                continue;
            try
            {
                PdfDictionary v = dict[PdfDictionary.DictionaryProperties.V] is PdfReferenceHolder
                    ? (dict[PdfDictionary.DictionaryProperties.V] as PdfReferenceHolder).Object as PdfDictionary
                    : dict[PdfDictionary.DictionaryProperties.V] as PdfDictionary;
                IPdfPrimitive contents = v[PdfDictionary.DictionaryProperties.Contents];
                if (contents is PdfNull)
                    return null;
                return PdfSignatureData.FromDictionary(v).GetContents();
            }
            catch
            {
                throw new ArgumentException(string.Format("The signature «{0}» could not be read.", sigName));
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike getSignatureData, this matches only on the field's T entry, not on the signature
    /// name, and returns the bytes of the SubFilter value.
    /// </summary>
    internal byte[] getSubFilter(String sigName)
    {
        if (sigName == null || sigName == "")
            throw new ArgumentException("The signature name is empty.");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("The document has no form fields.");

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget f = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (f == null)
                continue;
            PdfDictionary dict = f.Dictionary;
            if (dict == null || dict[PdfDictionary.DictionaryProperties.T] == null)
                continue;
            if ((dict[PdfDictionary.DictionaryProperties.T] as FileSpecificationValue).Value != sigName)
                continue;
            try
            {
                PdfDictionary v = dict[PdfDictionary.DictionaryProperties.V] is PdfReferenceHolder
                    ? (dict[PdfDictionary.DictionaryProperties.V] as PdfReferenceHolder).Object as PdfDictionary
                    : dict[PdfDictionary.DictionaryProperties.V] as PdfDictionary;
                byte[] subFilter = (v[PdfDictionary.DictionaryProperties.SubFilter] as FileSpecificationValue).Bytes;
                return subFilter;
            }
            catch
            {
                throw new ArgumentException(string.Format("The signature «{0}» could not be read.", sigName));
            }
        }

        return null;
    }

    /// <summary>
    /// ByteRange holds pairs of start and length. The first pass checks that every pair is
    /// non-negative and lies inside fileStream and adds up the lengths; the second pass reads each
    /// range into the buffer one after another. Example: [0, 100, 300, 50] on a 400-byte file
    /// yields 150 bytes, namely bytes 0 to 99 followed by bytes 300 to 349. An odd trailing element
    /// is ignored because Count / 2 rounds down.
    /// </summary>
    private byte[] getCoveredContent(PdfArray byteRange)
    {
        if (byteRange == null)
            throw new PdfException("The signature byte range is invalid.");
        long fileLength = fileStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            PdfNumber start = byteRange[2 * i] as PdfNumber;
            PdfNumber size = byteRange[2 * i + 1] as PdfNumber;
            if (start == null || size == null)
                throw new PdfException("The signature byte range is invalid.");
            long startValue = start.IntValue;
            long sizeValue = size.IntValue;
            if (startValue < 0 || sizeValue < 0 || startValue + sizeValue > fileLength)
                throw new PdfException("The signature byte range is invalid.");
            total += sizeValue;
        }
        // The total is checked separately because the per-pair checks do not bound the sum, and
        // the buffer size must fit in an int.
        if (total > fileLength || total > int.MaxValue)
            throw new PdfException("The signature byte range is invalid.");
        byte[] buf = new byte[(int)total];
        int length = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
            ReadFileStream(buf, (byteRange[2 * i] as PdfNumber).IntValue, length, count);
            length += count;
        }
        return buf;
    }

    /// <summary>
    /// Restores the stream's position after reading so that other readers of fileStream are
    /// unaffected. It performs a single Read and returns its count, which the caller does not
    /// check.
    /// </summary>
    private int ReadFileStream(byte[] buffer, int position, int offset, int count)
    {
        long current = fileStream.Position;
        fileStream.Seek(position, SeekOrigin.Begin);
        int read = fileStream.Read(buffer, offset, count);
        fileStream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached attachments, ensures the catalog has a Names dictionary, and registers
    /// the new collection as its EmbeddedFiles entry.
    /// </summary>
    public PdfAttachmentCollection CreateEmbeddedFilesCollection()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNamesDictionary();
        Catalog.Names.SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached bookmarks and points the catalog's Outlines entry at the new collection.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarkCollection()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfDictionary.DictionaryProperties.Outlines, new PdfReferenceHolder(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// BeforeSave runs first. An incremental update is used only when the security state matches
    /// how the document was loaded, an encryptor (if any) is unchanged, IncrementalUpdate is set,
    /// and the header version equals FileStructure.Version. Changing any of these forces a full
    /// rewrite, and PDF 1.2 files already had IncrementalUpdate cleared at load time.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
        {
            BeforeSave();
            if (Security.Enabled == encrypted
                && (!encrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && CheckVersion(false) == FileStructure.Version)
            {
                // The loaded bytes go out unchanged first, so the update written next is appended
                // after them.
                CopyOriginalStream(writer);
                WriteDocument(writer);
            }
            else
            {
                PdfObjectReader crossTable = CrossTable;
                // A full rewrite uses a fresh reader over the same stream and encryption
                // dictionary; the original reader is restored in finally even if writing throws,
                // so the document can still be used afterwards.
                CrossTable = new PdfObjectReader(crossTable.Stream, crossTable.EncryptDictionary);
                CrossTable.Document = this;
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    CrossTable = crossTable;
                }
            }
        }
    }

    /// <summary>
    /// Creates a form only when there are fields to add and none exists yet, then adds each field
    /// together with its page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }
        for (int index = 0, count = fields.Count; index < count; index++)
        {
            PdfField field = fields[index];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
    {
        PdfPageBase clone = Pages.Import(document, page, arrays);
        return clone;
    }

    /// <summary>
    /// CreateForm stores the new form in formField, so the second Form read returns it.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            CreateForm();
        }
        return Form;
    }

    #region override methods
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
    /// The disposed flag is set first, so repeated calls do nothing. Page renderers are released
    /// only on an explicit Dispose; the owned stream is closed in both cases, and the cached
    /// references are cleared.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
            return;
        disposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int index = 0; index < Pages.Count; index++)
            {
                PdfPageBase page = Pages[index];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }
        if (ownsStream && fileStream != null)
        {
            fileStream.Close();
            fileStream.Dispose();
        }
        fileStream = null;
        formField = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections, lets the base class close, then disposes; CheckEncryption also calls
    /// this on a failed password before throwing.
    /// </summary>
    public override void Close(bool complete)
    {
        m_sections = null;
        base.Close(complete);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone copies field references, so the clone shares the stream, catalog and
    /// cross-reference reader with the original.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }
    #endregion

    /// <summary>
    /// Replaces the PageLabels Nums array with one entry pair per top-level Kids node: the index of
    /// its first page, then its label, or a default label when none was given. Example: two kids
    /// holding 3 and 2 pages with labels A and B give [0, A, 3, B]. Each top-level kid is read as a
    /// Pages node with its own Kids array.
    /// </summary>
    internal void AddPrintPageNumbers()
    {
        PdfDictionary pageLabels = Catalog[PdfDictionary.DictionaryProperties.PageLabels] as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty(PdfDictionary.DictionaryProperties.PageLabels, pageLabels);
        }
        PdfArray numbers = new PdfArray();
        pageLabels.SetProperty(PdfDictionary.DictionaryProperties.Nums, numbers);
        IPdfPrimitive pagesReference = Catalog[PdfDictionary.DictionaryProperties.Pages];
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pages[PdfDictionary.DictionaryProperties.Kids] as PdfArray;
        int pageIndex = 0;
        for (int index = 0; index < kids.Count; index++)
        {
            PdfPageNumber number = pageNumbers[index];
            if (number == null)
                number = new PdfPageNumber();
            numbers.Add(new PdfNumber(pageIndex));
            PdfReferenceHolder kid = kids[index] as PdfReferenceHolder;
            PdfDictionary kidDictionary = CrossTable.GetObject(kid) as PdfDictionary;
            PdfArray kidPages = kidDictionary[PdfDictionary.DictionaryProperties.Kids] as PdfArray;
            pageIndex += kidPages.Count;
            numbers.Add(((IPdfWrapper)number).Element);
        }
    }

    /// <summary>
    /// The order matters: the reader must exist before CheckEncryption, the security handler is
    /// attached to the reader before the catalog is wrapped, ReadDocumentInformation needs both the
    /// encrypted flag and the catalog, and CheckVersion reads the header from fileStream, which is
    /// assigned first.
    /// </summary>
    private void CreateDocument(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfDocument.Stream, PdfDocument.Stream);
        fileStream = stream;
        ObjectCollection = new PdfMainObjectCollection();
        m_sections = new PdfSectionCollection(this);
        PdfObjectReader reader = new PdfObjectReader(stream);
        reader.Document = this;
        CrossTable = reader;
        encrypted = CheckEncryption();
        Catalog = CreateCatalog();
        ReadDocumentInformation();
        CheckVersion();
        CheckIsTagged();
    }

    /// <summary>
    /// Copies the catalog's MarkInfo Marked flag into FileStructure.TaggedPdf; without the entry
    /// the flag is left unchanged.
    /// </summary>
    private void CheckIsTagged()
    {
        PdfDictionary markInfo = CrossTable.DocumentCatalog[PdfDictionary.DictionaryProperties.MarkInfo] as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfDictionary.DictionaryProperties.Marked))
        {
            PdfBoolean marked = markInfo[PdfDictionary.DictionaryProperties.Marked] as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    /// <summary>
    /// The load-time call passes true, so a PDF 1.2 header also turns off IncrementalUpdate.
    /// </summary>
    private void CheckVersion()
    {
        FileStructure.Version = CheckVersion(true);
    }

    /// <summary>
    /// Reads the first token from the start of fileStream and, when it begins with the PDF header,
    /// reads the next token as the version number. A missing header or an unlisted version yields
    /// 1.5. Save passes false so that checking the version never changes IncrementalUpdate.
    /// </summary>
    private PdfVersion CheckVersion(bool incremental)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader textReader = new PdfReader(fileStream);
        textReader.Position = 0;
        string ver = textReader.ReadString();
        if (ver.StartsWith(PdfDictionary.DictionaryProperties.PdfHeader))
        {
            ver = textReader.ReadString();
            if (ver != null)
            {
                switch (ver)
                {
                    case PdfDictionary.DictionaryProperties.Pdf_1_0:
                        version = PdfVersion.Version1_0;
                        break;
                    case PdfDictionary.DictionaryProperties.Pdf_1_1:
                        version = PdfVersion.Version1_1;
                        break;
                    case PdfDictionary.DictionaryProperties.Pdf_1_2:
                        version = PdfVersion.Version1_2;
                        if (incremental)
                            FileStructure.IncrementalUpdate = false;
                        break;
                    case PdfDictionary.DictionaryProperties.Pdf_1_3:
                        version = PdfVersion.Version1_3;
                        break;
                    case PdfDictionary.DictionaryProperties.Pdf_1_4:
                        version = PdfVersion.Version1_4;
                        break;
                    case PdfDictionary.DictionaryProperties.Pdf_1_5:
                        version = PdfVersion.Version1_5;
                        break;
                    case PdfDictionary.DictionaryProperties.Pdf_1_6:
                        version = PdfVersion.Version1_6;
                        break;
                    case PdfDictionary.DictionaryProperties.Pdf_1_7:
                        version = PdfVersion.Version1_7;
                        break;
                }
            }
        }
        return version;
    }

    /// <summary>
    /// Registers the wrapper against the raw catalog dictionary so later lookups of that dictionary
    /// resolve to it, then flags signed or XFA documents through CheckPermissions.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.Register(CrossTable.DocumentCatalog, catalog);
        CheckPermissions(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets Modified when Perms contains DocMDP or UR3, or otherwise when the AcroForm has SigFlags
    /// or XFA. Either entry may be inline or an indirect reference.
    /// </summary>
    private void CheckPermissions(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfDictionary.DictionaryProperties.Perms))
        {
            PdfDictionary perms = catalog[PdfDictionary.DictionaryProperties.Perms] is PdfReferenceHolder
                ? (catalog[PdfDictionary.DictionaryProperties.Perms] as PdfReferenceHolder).Object as PdfDictionary
                : catalog[PdfDictionary.DictionaryProperties.Perms] as PdfDictionary;
            if (perms != null
                && (perms.ContainsKey(PdfDictionary.DictionaryProperties.DocMDP) || perms.ContainsKey(PdfDictionary.DictionaryProperties.UR3)))
            {
                Modified = true;
            }
        }

        if (!Modified && catalog.ContainsKey(PdfDictionary.DictionaryProperties.AcroForm))
        {
            PdfDictionary acroForm = catalog[PdfDictionary.DictionaryProperties.AcroForm] is PdfReferenceHolder
                ? (catalog[PdfDictionary.DictionaryProperties.AcroForm] as PdfReferenceHolder).Object as PdfDictionary
                : catalog[PdfDictionary.DictionaryProperties.AcroForm] as PdfDictionary;
            if (acroForm != null
                && (acroForm.ContainsKey(PdfDictionary.DictionaryProperties.SigFlags) || acroForm.ContainsKey(PdfDictionary.DictionaryProperties.XFA)))
            {
                Modified = true;
            }
        }
    }

    /// <summary>
    /// A direct Info value is wrapped in a reference holder so that both forms dereference the same
    /// way. For encrypted documents with XMP metadata, each Info entry that already exists is
    /// overwritten by a non-empty XMP value that differs from it; missing keys are not added. Dates
    /// are compared using their default string form but written in the Date format.
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionary dictInfo = null;
        IPdfPrimitive infoReference = CrossTable.Trailer[PdfDictionary.DictionaryProperties.Info];
        if (infoReference != null)
        {
            if (infoReference is PdfReferenceHolder)
            {
                dictInfo = PdfObjectReader.Dereference(infoReference) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(infoReference);
                dictInfo = PdfObjectReader.Dereference(holder) as PdfDictionary;
            }
        }

        if (dictInfo != null && encrypted && Catalog.Metadata != null)
        {
            XmpMetadata xmp = Catalog.Metadata;

            if (dictInfo.ContainsKey(PdfDictionary.DictionaryProperties.Producer)
                && xmp.PDFSchema != null
                && xmp.PDFSchema.Producer != string.Empty
                && xmp.PDFSchema.Producer != (dictInfo[PdfDictionary.DictionaryProperties.Producer] as FileSpecificationValue).Value)
            {
                dictInfo.SetProperty(PdfDictionary.DictionaryProperties.Producer, new FileSpecificationValue(xmp.PDFSchema.Producer));
            }

            if (dictInfo.ContainsKey(PdfDictionary.DictionaryProperties.Author)
                && xmp.DublinCoreSchema.Creator.Items != null
                && xmp.DublinCoreSchema.Creator.Items[0] != string.Empty
                && xmp.DublinCoreSchema.Creator.Items[0] != (dictInfo[PdfDictionary.DictionaryProperties.Author] as FileSpecificationValue).Value)
            {
                dictInfo.SetProperty(PdfDictionary.DictionaryProperties.Author, new FileSpecificationValue(xmp.DublinCoreSchema.Creator.Items[0]));
            }

            if (dictInfo.ContainsKey(PdfDictionary.DictionaryProperties.Title)
                && xmp.DublinCoreSchema != null
                && xmp.DublinCoreSchema.Title.Value != string.Empty
                && xmp.DublinCoreSchema.Title.Value != (dictInfo[PdfDictionary.DictionaryProperties.Title] as FileSpecificationValue).Value)
            {
                dictInfo.SetProperty(PdfDictionary.DictionaryProperties.Title, new FileSpecificationValue(xmp.DublinCoreSchema.Title.Value));
            }

            if (dictInfo.ContainsKey(PdfDictionary.DictionaryProperties.CreatorTool)
                && xmp.BasicSchema != null
                && xmp.BasicSchema.CreatorTool != string.Empty
                && xmp.BasicSchema.CreatorTool != (dictInfo[PdfDictionary.DictionaryProperties.CreatorTool] as FileSpecificationValue).Value)
            {
                dictInfo.SetProperty(PdfDictionary.DictionaryProperties.CreatorTool, new FileSpecificationValue(xmp.BasicSchema.CreatorTool));
            }

            if (dictInfo.ContainsKey(PdfDictionary.DictionaryProperties.CreationDate)
                && xmp.BasicSchema != null
                && xmp.BasicSchema.CreateDate.ToString() != string.Empty
                && xmp.BasicSchema.CreateDate.ToString() != (dictInfo[PdfDictionary.DictionaryProperties.CreationDate] as FileSpecificationValue).Value)
            {
                string curDate = xmp.BasicSchema.CreateDate.ToString(PdfDictionary.DictionaryProperties.Date);
                dictInfo.SetProperty(PdfDictionary.DictionaryProperties.CreationDate, new FileSpecificationValue(curDate));
            }

            if (dictInfo.ContainsKey(PdfDictionary.DictionaryProperties.ModificationDate)
                && xmp.BasicSchema != null
                && xmp.BasicSchema.ModifyDate.ToString() != string.Empty
                && xmp.BasicSchema.ModifyDate.ToString() != (dictInfo[PdfDictionary.DictionaryProperties.ModificationDate] as FileSpecificationValue).Value)
            {
                string curMod = xmp.BasicSchema.ModifyDate.ToString(PdfDictionary.DictionaryProperties.Date);
                dictInfo.SetProperty(PdfDictionary.DictionaryProperties.ModificationDate, new FileSpecificationValue(curMod));
            }
        }

        // The wrapper is registered against the raw dictionary so later lookups of the Info
        // dictionary resolve to this information object.
        if (dictInfo != null)
        {
            documentInfo = new PdfDocumentInformation(dictInfo, Catalog);
            PdfObjects.Register(dictInfo, ((IPdfWrapper)documentInfo).Element);
        }
    }

    /// <summary>
    /// Runs only when the reader found an Encrypt dictionary. The first element of the trailer ID
    /// is required for authentication, and a missing ID is reported as a password error. On
    /// success, the handler is stored both in Security, which Save consults, and on the reader for
    /// decrypting objects.
    /// </summary>
    private bool CheckEncryption()
    {
        bool isEncrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encrypt = CrossTable.EncryptDictionary;
        if (encrypt != null)
        {
            if (password == null)
            {
                password = String.Empty;
            }
            IPdfPrimitive id = trailer[PdfDictionary.DictionaryProperties.ID];
            if (id == null)
            {
                throw new PdfDocumentException(PdfDocument.Password);
            }
            PdfArray idArray = id as PdfArray;
            FileSpecificationValue documentId = idArray[0] as FileSpecificationValue;
            isEncrypted = true;
            PdfSecurityHandler handler = new PdfSecurityHandler();
            // EncryptMetadata is applied before ReadDictionary reads the rest of the encryption
            // settings.
            if (encrypt.ContainsKey(PdfDictionary.DictionaryProperties.EncryptMetadata))
            {
                handler.EncryptMetadata = (encrypt[PdfDictionary.DictionaryProperties.EncryptMetadata] as PdfBoolean).Value;
            }
            handler.ReadDictionary(encrypt);
            if (!handler.Authenticate(password, documentId))
            {
                // The document is closed before the exception is thrown, so a failed password
                // leaves no open document behind.
                Close(true);
                throw new PdfDocumentException(PdfDocument.Password);
            }
            encrypt.Encrypt = false;
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = handler;
            Security = security;
            CrossTable.SecurityHandler = handler;
        }
        return isEncrypted;
    }

    /// <summary>
    /// Returns the catalog's AcroForm as a dictionary, or null when the entry is absent or is not a
    /// dictionary.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary acroForm = PdfObjectReader.Dereference(catalog[PdfDictionary.DictionaryProperties.AcroForm]) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (acroForm != null && acroForm.ContainsKey(PdfDictionary.DictionaryProperties.Fields))
        {
            fields = acroForm[PdfDictionary.DictionaryProperties.Fields] as PdfArray;
        }
        if (catalog.ContainsKey(PdfDictionary.DictionaryProperties.AcroForm) && fields.Count == 0)
        {
            acroForm = PdfObjectReader.Dereference(catalog[PdfDictionary.DictionaryProperties.AcroForm]) as PdfDictionary;
        }
        return acroForm;
    }

    /// <summary>
    /// The EmbeddedFiles entry is looked up directly on the catalog, not under the Names
    /// dictionary.
    /// </summary>
    private PdfDictionary GetEmbeddedFilesDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary embeddedFiles = PdfObjectReader.Dereference(catalog[PdfDictionary.DictionaryProperties.EmbeddedFiles]) as PdfDictionary;
        return embeddedFiles;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross-reference table is written so the new Nums array is
    /// part of the output.
    /// </summary>
    private void WriteDocument(PdfStreamWriter writer)
    {
        writer.Document = this;
        if (pageNumbersChanged)
        {
            AddPrintPageNumbers();
        }
        CrossTable.Save(writer);
        DocumentSaver = new PdfDocumentSaver(writer);
    }

    /// <summary>
    /// Copies the whole loaded stream from its start, so its length must fit in an int.
    /// </summary>
    private void CopyOriginalStream(PdfStreamWriter writer)
    {
        long length = fileStream.Length;
        byte[] data = new byte[length];
        fileStream.Position = 0;
        fileStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the entire source from position 0, drops trailing zero bytes, and returns a new
    /// writable MemoryStream holding the rest. Example: a file ending in "%%EOF" followed by two
    /// zero bytes loses those two bytes.
    /// </summary>
    private Stream CreateReadProxyStream(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream proxy = new MemoryStream();
        proxy.Write(trimmed, 0, trimmed.Length);
        return proxy;
    }
}
