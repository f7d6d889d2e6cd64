/*
 * Opens an existing PDF from a file path, byte array or stream, then exposes lazily built wrappers
 * for its form, bookmarks, attachments, conformance level and document information. Every
 * constructor ends in Load, which installs the cross table, checks encryption and the password,
 * and reads the catalog, information dictionary, file version and tagged flag, in that order. Most
 * constructors first copy the input into a memory stream with trailing zero bytes removed. Save
 * either copies the original bytes and appends an incremental update, or rewrites the file through
 * a temporary cross table. Signature helpers find signature fields by name and verify or extract
 * their data by reading byte ranges from sourceStream.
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
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Static table built once by ReadVersion and shared by all instances; it maps a header line to
    /// a PdfVersion.
    /// </summary>
    private static Dictionary<string, PdfVersion> versionHeaders;

    private PdfAttachmentCollection attachments;
    private PdfColorSpace colorSpace;
    private bool isLoaded;
    private PdfFormWidget formWidget;
    private PdfBookmarkCollection bookmarks;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Set by the password constructors after Load has run. Decryption itself uses openPassword.
    /// </summary>
    private string password;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; WriteDocument rebuilds the page label tree only while this is
    /// true.
    /// </summary>
    private bool hasPageNumbers;
    /// <summary>
    /// Set by CheckModified while the catalog is read.
    /// </summary>
    private bool isModified;
    private string fileName;
    /// <summary>
    /// When true, Dispose closes sourceStream. The constructors that take a path or byte array set
    /// it; the plain Stream constructors leave it false.
    /// </summary>
    private bool ownsStream;
    /// <summary>
    /// Written by SaveToFile before any check on sourceStream. Nothing in this class reads it back.
    /// </summary>
    private MemoryStream saveBuffer = new MemoryStream();
    /// <summary>
    /// Password passed to CheckEncryption. A null value is treated as the empty password when the
    /// file is encrypted.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// Stream everything is parsed from. Signature byte ranges and CopySource read it again at save
    /// or verify time, so it must stay open until Dispose.
    /// </summary>
    private Stream sourceStream;
    /// <summary>
    /// Result of CheckEncryption during Load. Save compares it with Security.Enabled to decide
    /// whether a full rewrite is needed.
    /// </summary>
    private bool isEncrypted;
    private bool isDisposed;
    private PdfDocumentInformation documentInformation;

    internal bool IsModified
    {
        get { return isModified; }
        set { isModified = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        // Each assignment appends the value to pageNumbers, so assigning twice adds two entries;
        // BuildPageNumberTree later pairs entry i with top-level page tree kid i.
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

    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        // Built only on first access, and only when the catalog holds the embedded-files
        // dictionary. Otherwise this returns null until CreateAttachments is called.
        get
        {
            if (attachments == null)
            {
                PdfDictionaryObject embeddedFiles = GetAttachmentsDictionary();
                if (embeddedFiles != null)
                {
                    attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                    // Registers the wrapper with the catalog so later saves write this collection
                    // instead of the raw dictionary.
                    Catalog.SetAttachments(attachments);
                }
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only the default value, CMYK and GrayScale are reported as stored; any other stored
            // value reads back as RGB.
            if (colorSpace == default(PdfColorSpace) || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            // Example: assigning any value other than default, CMYK or GrayScale stores RGB, so
            // the getter and setter agree.
            if (value == default(PdfColorSpace) || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
            }
            else
            {
                colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public bool IsLoaded
    {
        get { return isLoaded; }
        set { isLoaded = value; }
    }

    public override PdfForm Form
    {
        // Lazy. An existing form dictionary is wrapped and its widgets loaded. With no dictionary
        // and IsLoaded true, an empty form is created and linked into the catalog. Otherwise the
        // result stays null and the next access tries again.
        get
        {
            if (formWidget == null)
            {
                PdfDictionaryObject formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    formWidget = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(formWidget);
                    // Widget loading walks every page of the document that owns the form's cross
                    // table; a page that is not a PdfPageWidget is skipped.
                    if (!PdfPageBase.SuppressWidgetLoading)
                    {
                        for (int i = 0; i < (formWidget.CrossTable.Document as PdfFileDocument).Pages.Count; i++)
                        {
                            PdfPageWidget page = (formWidget.CrossTable.Document as PdfFileDocument).Pages[i] as PdfPageWidget;
                            if (page != null)
                            {
                                page.LoadWidgets();
                            }
                        }
                    }
                }
                else if (IsLoaded)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    // Links the new form into the catalog by reference before registering the
                    // wrapper, so it is written on save.
                    Catalog.SetProperty(PdfNamedAction.GetString("", 1), new PdfReferenceObject(formWidget));
                    Catalog.SetForm(formWidget);
                }
            }
            return formWidget;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // When the catalog has an outline entry, the collection is loaded once from it.
            // Otherwise CreateBookmarks makes an empty one that is also registered in the catalog,
            // so that branch is taken only once.
            if (Catalog.ContainsKey(PdfNamedAction.GetString("", 2)))
            {
                if (bookmarks == null)
                {
                    PdfDictionaryObject outlines = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.GetString("", 2))) as PdfDictionaryObject;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.Load();
                }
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
        // A non-default value, whether cached or assigned, is returned at once. Detection first
        // scans the output-intent array, then falls back to the XMP metadata.
        get
        {
            if (conformanceLevel != default(PdfConformanceLevel))
            {
                return conformanceLevel;
            }
            PdfArrayObject outputIntents = Catalog.GetValue(PdfNamedAction.GetString("", 14)) as PdfArrayObject;
            if (outputIntents != null)
            {
                // Non-dictionary items in the array are skipped. The first subtype match sets
                // Pdf_A1B; the second test also needs a matching version string in the information
                // dictionary to set Pdf_X1A2001.
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionaryObject intent = outputIntents.GetItem(i) as PdfDictionaryObject;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfNameObject subtype = intent.GetValue(PdfNamedAction.GetString("", 14)) as PdfNameObject;
                    if (subtype.Value == PdfNamedAction.GetString("", 14))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == PdfNamedAction.GetString("", 14)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.GetString("", 14)))
                    {
                        PdfStringObject version = DocumentInformation.Dictionary.GetValue(PdfNamedAction.GetString("", 14)) as PdfStringObject;
                        if (version.Value == PdfNamedAction.GetString("", 14))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When an output-intent array exists and did not give Pdf_A1B, its result, possibly
            // still the default, is returned without reading XMP.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return conformanceLevel;
            }
            string partName = PdfNamedAction.GetString("", 14);
            string conformanceName = PdfNamedAction.GetString("", 14);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Walks two levels below the xmpmeta element. Each child matches either through two
            // attributes or through two child elements with the same names, and the first match
            // stops both loops.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute part = child.Attributes[partName];
                    XmlAttribute conformance = child.Attributes[conformanceName];
                    if (part != null && conformance != null
                        && part.Value == PdfNamedAction.GetString("", 14)
                        && conformance.Value == PdfNamedAction.GetString("", 14))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child.InnerXml.Contains(PdfNamedAction.GetString("", 14))
                        && child[partName].InnerText == PdfNamedAction.GetString("", 14)
                        && child[conformanceName].InnerText == PdfNamedAction.GetString("", 14))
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
            // With no XMP match the level becomes None.
            if (!found)
            {
                conformanceLevel = PdfConformanceLevel.None;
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
            // Resolved once from the trailer's information entry. When that entry is missing or
            // not a dictionary, the base class's information object is used instead.
            if (documentInformation == null)
            {
                PdfDictionaryObject trailer = CrossTable.Trailer;
                PdfDictionaryObject info = PdfCrossTable.Dereference(trailer.GetValue(PdfNamedAction.GetString("", 17))) as PdfDictionaryObject;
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

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    /// <summary>
    /// OpenFile's stream goes through the private constructor, which copies it into a trimmed
    /// memory stream and disposes the file stream. The file is therefore not held open after
    /// construction, and ownsStream then refers to the memory copy.
    /// </summary>
    public PdfFileDocument(string filename) : this(OpenFile(filename), true)
    {
        ownsStream = true;
        fileName = filename;
    }

    /// <summary>
    /// Unlike the one-argument path constructor, this chains to the public stream-and-password
    /// constructor. The file stream is used directly as sourceStream, without trimming, and stays
    /// open until Dispose.
    /// </summary>
    public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        ownsStream = true;
        Password = password;
        fileName = filename;
    }

    /// <summary>
    /// The caller's array is wrapped by CreateStream and then copied again, with trailing zeros
    /// removed, before Load.
    /// </summary>
    public PdfFileDocument(byte[] data) : this(CreateStream(data), true)
    {
        ownsStream = true;
    }

    /// <summary>
    /// Chains to the stream-and-password constructor, so the wrapping memory stream becomes
    /// sourceStream untrimmed. ownsStream makes Dispose close it.
    /// </summary>
    public PdfFileDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        Password = password;
        ownsStream = true;
    }

    /// <summary>
    /// Shared by the path and byte-array constructors. The trimmed copy is taken before the source
    /// is disposed, so Load never touches the disposed stream.
    /// </summary>
    private PdfFileDocument(Stream stream, bool disposeSource)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 16));
        }
        Stream trimmed = TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        Load(trimmed);
    }

    /// <summary>
    /// The caller's stream is only read, into a trimmed copy. It is not disposed here, and since
    /// ownsStream stays false Dispose will not close the copy either.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 18));
        }
        Stream trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
    }

    /// <summary>
    /// Throws ArgumentNullException for a null stream or password. Unlike the other stream
    /// constructor, the stream is loaded as given, without a trimmed copy, so it must be readable
    /// and seekable.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 16));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 16));
        }
        openPassword = password;
        Load(stream);
    }

    /// <summary>
    /// The finalizer passes false, so page renderers are not touched during finalization. An owned
    /// stream is still closed.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Throws ArgumentNullException for null and ArgumentException when the file does not exist.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 14));
        }
        if (!File.Exists(filename))
        {
            throw new ArgumentException(PdfNamedAction.GetString("", 14), PdfNamedAction.GetString("", 14));
        }
        FileInfo info = new FileInfo(filename);
        // A file flagged read-only is opened for reading only. Otherwise read-write access is
        // tried with FileShare.Read.
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }
        try
        {
            return info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            // If the read-write open throws IOException, the file falls back to read-only access.
            // SaveToFile later checks CanWrite before writing to the source stream.
            return info.OpenRead();
        }
    }

    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 18));
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// Requires a writable sourceStream. An incremental save appends to its end; otherwise the
    /// whole document is rewritten from position 0. When the document came from a path, the full
    /// stream is then copied back into that file.
    /// </summary>
    public void SaveToFile()
    {
        Save(saveBuffer);
        if (!sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.GetString("", 5));
        }
        using (PdfStreamWriter writer = new PdfStreamWriter(sourceStream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                // Positioning at the current length keeps the original bytes, and the update is
                // written after them.
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0L;
                Save(sourceStream);
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Write))
                {
                    // The whole stream is read into one buffer and written at the start of the
                    // file opened with FileMode.Open.
                    int length = (int)sourceStream.Length;
                    sourceStream.Position = 0L;
                    byte[] buffer = new byte[length];
                    sourceStream.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists. Otherwise it creates an empty form, links it into
    /// the catalog by reference and registers the wrapper.
    /// </summary>
    public void CreateFormWidget()
    {
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.GetString("", 7), new PdfReferenceObject(formWidget));
            Catalog.SetForm(formWidget);
        }
    }

    /// <summary>
    /// Throws ArgumentException for a null or empty name and ApplicationException when the form has
    /// no fields or no field matches. Any exception raised while reading or verifying is rethrown
    /// as ArgumentException. Returns false when the field has no signature dictionary.
    /// </summary>
    internal override bool VerifySignature(string signName)
    {
        if (signName == null || signName == "")
        {
            throw new ArgumentException(PdfNamedAction.GetString("", 15));
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.GetString("", 15));
        }
        PdfSignatureFieldWidget field = FindSignatureField(form, signName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.GetString("", 15), signName));
        }
        PdfDictionaryObject fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            PdfDictionaryObject signature;
            // The signature value may be an indirect reference or a direct dictionary; both forms
            // are resolved to a dictionary.
            if (fieldDictionary.GetValue(PdfNamedAction.GetString("", 15)) is PdfReferenceObject)
            {
                signature = (fieldDictionary.GetValue(PdfNamedAction.GetString("", 15)) as PdfReferenceObject).Resolve() as PdfDictionaryObject;
            }
            else
            {
                signature = fieldDictionary.GetValue(PdfNamedAction.GetString("", 15)) as PdfDictionaryObject;
            }
            if (signature == null)
            {
                result = false;
            }
            else
            {
                PdfArrayObject byteRange = signature.GetValue(PdfNamedAction.GetString("", 15)) as PdfArrayObject;
                // When the first lookup gives no array, a second lookup is tried before the bytes
                // are read.
                if (byteRange == null)
                {
                    byteRange = signature.GetValue(PdfNamedAction.GetString("", 15)) as PdfArrayObject;
                }
                byte[] signedData = ReadByteRange(byteRange);
                // When the field after this one has a name entry that differs from signName, that
                // field's byte range is the data passed to the validator instead of this field's
                // own.
                PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signName);
                PdfDictionaryObject nextDictionary = nextField != null ? nextField.Dictionary : null;
                if (nextDictionary != null
                    && nextDictionary.GetValue(PdfNamedAction.GetString("", 15)) != null
                    && (nextDictionary.GetValue(PdfNamedAction.GetString("", 15)) as PdfStringObject).Value != signName)
                {
                    byteRange = nextDictionary.GetValue(PdfNamedAction.GetString("", 15)) as PdfArrayObject;
                    if (byteRange == null)
                    {
                        byteRange = nextDictionary.GetValue(PdfNamedAction.GetString("", 15)) as PdfArrayObject;
                    }
                    byte[] nextData = ReadByteRange(byteRange);
                    result = PdfSignatureValidator.Create(signature).Verify(nextData);
                }
                else
                {
                    result = PdfSignatureValidator.Create(signature).Verify(signedData);
                }
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.GetString("", 15), signName));
        }
        return result;
    }

    /// <summary>
    /// Scans the form's fields in order and returns the first signature field whose
    /// Signature.SignatureName or dictionary name string equals signName. Non-signature fields are
    /// skipped, and null means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signName)
            {
                return field;
            }
            if (dictionary != null
                && dictionary.GetValue(PdfNamedAction.GetString("", 14)) != null
                && (dictionary.GetValue(PdfNamedAction.GetString("", 14)) as PdfStringObject).Value == signName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true when a signature field holds an array of dictionaries in which one entry
    /// resolves to a specific string, or else when the catalog has a dictionary containing a given
    /// key. Throws ApplicationException when the form has no fields.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.GetString("", 15));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.GetString("", 15)))
            {
                continue;
            }
            PdfArrayObject references = PdfCrossTable.Dereference(dictionary.GetValue(PdfNamedAction.GetString("", 15))) as PdfArrayObject;
            // Each array element is cast to PdfDictionaryObject by the foreach, so a
            // non-dictionary element throws InvalidCastException.
            foreach (PdfDictionaryObject reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.GetString("", 15))
                    && (PdfCrossTable.Dereference(reference.GetValue(PdfNamedAction.GetString("", 15))) as PdfStringObject).Value == PdfNamedAction.GetString("", 15))
                {
                    return true;
                }
            }
        }
        PdfDictionaryObject permissions = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.GetString("", 15))) as PdfDictionaryObject;
        if (permissions == null || !permissions.ContainsKey(PdfNamedAction.GetString("", 15)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses the same test as HasSignatures to pick signature fields to remove from the form's field
    /// list, then deletes one key from a dictionary resolved from the catalog.
    /// </summary>
    internal void RemoveSignature()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.GetString("", 18));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.GetString("", 18)))
            {
                continue;
            }
            PdfArrayObject references = PdfCrossTable.Dereference(dictionary.GetValue(PdfNamedAction.GetString("", 18))) as PdfArrayObject;
            foreach (PdfDictionaryObject reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.GetString("", 18))
                    && (PdfCrossTable.Dereference(reference.GetValue(PdfNamedAction.GetString("", 18))) as PdfStringObject).Value == PdfNamedAction.GetString("", 18))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionaryObject permissions = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.GetString("", 18))) as PdfDictionaryObject;
        if (permissions.ContainsKey(PdfNamedAction.GetString("", 18)))
        {
            permissions.Remove(PdfNamedAction.GetString("", 18));
        }
    }

    /// <summary>
    /// Returns the field that follows the first field matching signName, cast to a signature field,
    /// so a non-signature neighbour gives null. A match at the end of the list returns the match
    /// itself. Example: fields A ("s1") and B ("s2") with signName "s1" return B.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.GetValue(PdfNamedAction.GetString("", 8)) != null
                && (dictionary.GetValue(PdfNamedAction.GetString("", 8)) as PdfStringObject).Value == signName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signName;
            }
            if (matches)
            {
                if (i != form.FieldsWidget.Count - 1)
                {
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }
                return field;
            }
        }
        // With no match, the value left from the last iteration is returned: the last field if it
        // is a signature field, otherwise null.
        return field;
    }

    /// <summary>
    /// A field matches by its dictionary name string or by Signature.SignatureName. The raw
    /// signature bytes come from PdfSignatureValidator. Returns null when no field matches; read
    /// failures become ArgumentException.
    /// </summary>
    internal byte[] GetSignatureBytes(string signName)
    {
        if (signName == null || signName == "")
        {
            throw new ArgumentException(PdfNamedAction.GetString("", 4));
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.GetString("", 4));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.GetValue(PdfNamedAction.GetString("", 4)) != null
                && (dictionary.GetValue(PdfNamedAction.GetString("", 4)) as PdfStringObject).Value == signName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signName;
            }
            if (!matches)
            {
                continue;
            }
            try
            {
                PdfDictionaryObject signature;
                if (dictionary.GetValue(PdfNamedAction.GetString("", 4)) is PdfReferenceObject)
                {
                    signature = (dictionary.GetValue(PdfNamedAction.GetString("", 4)) as PdfReferenceObject).Resolve() as PdfDictionaryObject;
                }
                else
                {
                    signature = dictionary.GetValue(PdfNamedAction.GetString("", 4)) as PdfDictionaryObject;
                }
                return PdfSignatureValidator.Create(signature).GetSignatureBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.GetString("", 4), signName));
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetSignatureBytes, a field matches here only through its dictionary name string. The
    /// result is the byte content of one string entry of the resolved signature dictionary.
    /// </summary>
    internal byte[] GetSignedData(string signName)
    {
        if (signName == null || signName == "")
        {
            throw new ArgumentException(PdfNamedAction.GetString("", 4));
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.GetString("", 4));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject dictionary = field.Dictionary;
            if (dictionary == null
                || dictionary.GetValue(PdfNamedAction.GetString("", 4)) == null
                || (dictionary.GetValue(PdfNamedAction.GetString("", 4)) as PdfStringObject).Value != signName)
            {
                continue;
            }
            try
            {
                PdfDictionaryObject signature;
                if (dictionary.GetValue(PdfNamedAction.GetString("", 4)) is PdfReferenceObject)
                {
                    signature = (dictionary.GetValue(PdfNamedAction.GetString("", 4)) as PdfReferenceObject).Resolve() as PdfDictionaryObject;
                }
                else
                {
                    signature = dictionary.GetValue(PdfNamedAction.GetString("", 4)) as PdfDictionaryObject;
                }
                return (signature.GetValue(PdfNamedAction.GetString("", 4)) as PdfStringObject).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.GetString("", 4), signName));
            }
        }
        return null;
    }

    /// <summary>
    /// Treats the array as (start, count) pairs; an odd trailing element is ignored. The first pass
    /// checks that each pair is non-negative and lies within sourceStream, and that the summed
    /// counts fit. Example: [0, 100, 200, 50] on a 300-byte stream gives a 150-byte buffer, with
    /// bytes 0-99 in data[0..100) and bytes 200-249 in data[100..150).
    /// </summary>
    private byte[] ReadByteRange(PdfArrayObject byteRange)
    {
        long streamLength = sourceStream.Length;
        long total = 0L;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumericObject).IntValue;
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumericObject).IntValue;
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            total += count;
            if (total > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }
        // The narrowing cast is within range because the first pass has already limited total to
        // the stream length.
        int length = (int)total;
        byte[] data = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            ReadAt(data, (byteRange.GetItem(2 * i) as PdfNumericObject).IntValue, offset, (byteRange.GetItem(2 * i + 1) as PdfNumericObject).IntValue);
            offset = (byteRange.GetItem(2 * i + 1) as PdfNumericObject).IntValue;
        }
        return data;
    }

    /// <summary>
    /// Saves and restores sourceStream.Position, so a caller's read position is unchanged. Returns
    /// what Stream.Read reports, which can be fewer bytes than count.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int index, int count)
    {
        long current = sourceStream.Position;
        sourceStream.Seek((long)position, SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, index, count);
        sourceStream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any existing attachment collection, making sure the catalog's names dictionary
    /// exists before the new collection is set as its embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.Names.SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces the cached collection and links it into the catalog by reference, so the Bookmarks
    /// getter's catalog check succeeds afterwards.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.GetString("", 15), new PdfReferenceObject(bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
        {
            PrepareForSave();
            // A full rewrite is needed when encryption was switched on or off, when an encrypted
            // file's encryptor changed, when incremental update is off, or when the header version
            // read without side effects differs from FileStructure.Version.
            bool rewrite = Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.IsChanged)
                || !FileStructure.IncrementalUpdate
                || ReadVersion(false) != FileStructure.Version;
            if (!rewrite)
            {
                // Incremental path: the original bytes are copied first, and WriteDocument appends
                // only the update after them.
                CopySource(writer);
                WriteDocument(writer);
                return;
            }
            PdfCrossTable original = CrossTable;
            // A fresh cross table over the same source stream and encryption dictionary writes
            // every object anew. The finally block restores the original table even if writing
            // throws, so the document stays usable.
            base.SetCrossTable(new PdfCrossTable(original.Stream, original.EncryptionDictionary));
            CrossTable.SetDocument(this);
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                base.SetCrossTable(original);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // The form is created only when at least one field must be added. The Form getter may
        // already create one itself when IsLoaded is true.
        if (fields.Count > 0 && Form == null)
        {
            CreateFormWidget();
        }
        for (int i = 0, count = fields.Count; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayObject> annotations)
    {
        return Pages.Import(document, page, annotations);
    }

    /// <summary>
    /// Ensures a form exists, creating an empty one if needed, and returns it through the Form
    /// getter.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            CreateFormWidget();
        }
        return Form;
    }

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
    /// Idempotent through isDisposed. Page renderers are disposed only on the explicit path,
    /// sourceStream is closed only when owned, and the cached wrappers and page collection are
    /// dropped either way.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        if (ownsStream && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }
        sourceStream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections before the base class closes, then runs the full Dispose path, which
    /// also suppresses finalization.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    public override object Clone()
    {
        // Shallow copy: the clone shares sourceStream, the cross table, the catalog and every
        // cached wrapper, so disposing either instance closes an owned stream for both.
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page-label number array from scratch, replacing any existing one. Each
    /// top-level kid of the page tree contributes its starting page index and a label, with a
    /// default PdfPageNumber when none was set. Example: kids holding 3 and 2 pages give [0,
    /// label0, 3, label1].
    /// </summary>
    internal void BuildPageNumberTree()
    {
        PdfDictionaryObject pageLabels = Catalog.GetValue(PdfNamedAction.GetString("", 15)) as PdfDictionaryObject;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionaryObject();
            Catalog.SetValue(PdfNamedAction.GetString("", 15), pageLabels);
        }
        PdfArrayObject nums = new PdfArrayObject();
        pageLabels.SetValue(PdfNamedAction.GetString("", 15), nums);
        PdfPrimitive pagesEntry = Catalog.GetValue(PdfNamedAction.GetString("", 15));
        PdfDictionaryObject pagesDictionary = CrossTable.GetObject(pagesEntry) as PdfDictionaryObject;
        PdfArrayObject kids = pagesDictionary.GetValue(PdfNamedAction.GetString("", 15)) as PdfArrayObject;
        int pageIndex = 0;
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            nums.Add(new PdfNumericObject(pageIndex));
            PdfReferenceObject kidReference = kids.GetItem(i) as PdfReferenceObject;
            PdfDictionaryObject kid = CrossTable.GetObject(kidReference) as PdfDictionaryObject;
            PdfArrayObject kidPages = kid.GetValue(PdfNamedAction.GetString("", 15)) as PdfArrayObject;
            // The running index advances by the size of each kid's own kids array, so each
            // top-level kid is read as an intermediate node.
            pageIndex += kidPages.Count;
            nums.Add(((IPdfWrapper)number).Element);
        }
    }

    /// <summary>
    /// The stream must support both reading and seeking, otherwise this throws ArgumentException.
    /// CheckEncryption needs the cross table's trailer, and ReadDocumentInformation uses both
    /// isEncrypted and Catalog, so these steps must keep this order.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.GetString("", 17), PdfNamedAction.GetString("", 17));
        }
        sourceStream = stream;
        PdfMainObjectCollection objects = new PdfMainObjectCollection();
        base.SetObjects(objects);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream);
        crossTable.SetDocument(this);
        base.SetCrossTable(crossTable);
        // The encryptor is installed on the cross table here, before ReadCatalog resolves the
        // catalog.
        isEncrypted = CheckEncryption();
        base.SetCatalog(ReadCatalog());
        ReadDocumentInformation();
        ReadFileVersion();
        ReadTaggedFlag();
    }

    private void ReadTaggedFlag()
    {
        // Copies a boolean from a catalog sub-dictionary into FileStructure.TaggedPdf; when the
        // dictionary or key is absent, the flag is left as it was.
        PdfDictionaryObject markInfo = CrossTable.DocumentCatalog.GetValue(PdfNamedAction.GetString("", 4)) as PdfDictionaryObject;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.GetString("", 4)))
        {
            PdfBooleanObject marked = markInfo.GetValue(PdfNamedAction.GetString("", 4)) as PdfBooleanObject;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadFileVersion()
    {
        FileStructure.Version = ReadVersion(true);
    }

    /// <summary>
    /// Defaults to Version1_5. The first line must start with a header prefix; the next line read
    /// is then looked up in versionHeaders. Only when updateStructure is true can a Version1_2
    /// match switch incremental update off, so Save's comparison call has no side effect.
    /// </summary>
    private PdfVersion ReadVersion(bool updateStructure)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfLineReader reader = new PdfLineReader(sourceStream);
        reader.Seek(0L);
        string line = reader.ReadLine();
        if (!line.StartsWith(PdfNamedAction.GetString("", 16)))
        {
            return version;
        }
        line = reader.ReadLine();
        if (line == null)
        {
            return version;
        }
        // Filled lazily on first use and then kept for the life of the process.
        if (versionHeaders == null)
        {
            Dictionary<string, PdfVersion> headers = new Dictionary<string, PdfVersion>(8);
            headers.Add(PdfNamedAction.GetString("", 16), PdfVersion.Version1_0);
            headers.Add(PdfNamedAction.GetString("", 16), PdfVersion.Version1_1);
            headers.Add(PdfNamedAction.GetString("", 16), PdfVersion.Version1_2);
            headers.Add(PdfNamedAction.GetString("", 16), PdfVersion.Version1_3);
            headers.Add(PdfNamedAction.GetString("", 16), PdfVersion.Version1_4);
            headers.Add(PdfNamedAction.GetString("", 16), PdfVersion.Version1_5);
            headers.Add(PdfNamedAction.GetString("", 16), PdfVersion.Version1_6);
            headers.Add(PdfNamedAction.GetString("", 16), PdfVersion.Version1_7);
            versionHeaders = headers;
        }
        PdfVersion found;
        if (versionHeaders.TryGetValue(line, out found))
        {
            version = found;
            if (found == PdfVersion.Version1_2 && updateStructure)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        return version;
    }

    /// <summary>
    /// Re-registering maps the raw catalog dictionary to its wrapper in the object collection, so
    /// later lookups of that object return the PdfCatalog.
    /// </summary>
    private PdfCatalog ReadCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.Reregister(CrossTable.DocumentCatalog, catalog);
        CheckModified(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets IsModified when a sub-entry of the catalog, direct or by reference, contains either of
    /// two keys. The second block runs only if the first did not already set the flag.
    /// </summary>
    private void CheckModified(PdfDictionaryObject dictionary)
    {
        if (dictionary.ContainsKey(PdfNamedAction.GetString("", 12)))
        {
            PdfDictionaryObject child = null;
            if (dictionary.GetValue(PdfNamedAction.GetString("", 12)) is PdfReferenceObject)
            {
                PdfReferenceObject reference = dictionary.GetValue(PdfNamedAction.GetString("", 12)) as PdfReferenceObject;
                child = reference.Resolve() as PdfDictionaryObject;
            }
            else if (dictionary.GetValue(PdfNamedAction.GetString("", 12)) is PdfDictionaryObject)
            {
                child = dictionary.GetValue(PdfNamedAction.GetString("", 12)) as PdfDictionaryObject;
            }
            if (child != null
                && (child.ContainsKey(PdfNamedAction.GetString("", 12)) || child.ContainsKey(PdfNamedAction.GetString("", 12))))
            {
                IsModified = true;
            }
        }
        if (IsModified)
        {
            return;
        }
        if (dictionary.ContainsKey(PdfNamedAction.GetString("", 12)))
        {
            PdfDictionaryObject child = null;
            if (dictionary.GetValue(PdfNamedAction.GetString("", 12)) is PdfReferenceObject)
            {
                PdfReferenceObject reference = dictionary.GetValue(PdfNamedAction.GetString("", 12)) as PdfReferenceObject;
                child = reference.Resolve() as PdfDictionaryObject;
            }
            else if (dictionary.GetValue(PdfNamedAction.GetString("", 12)) is PdfDictionaryObject)
            {
                child = dictionary.GetValue(PdfNamedAction.GetString("", 12)) as PdfDictionaryObject;
            }
            if (child != null
                && (child.ContainsKey(PdfNamedAction.GetString("", 12)) || child.ContainsKey(PdfNamedAction.GetString("", 12))))
            {
                IsModified = true;
            }
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionaryObject info = null;
        PdfPrimitive infoEntry = CrossTable.Trailer.GetValue(PdfNamedAction.GetString("", 9));
        if (infoEntry != null)
        {
            // A direct entry is wrapped in a reference first, so both forms are resolved through
            // Dereference.
            if (infoEntry is PdfReferenceObject)
            {
                info = PdfCrossTable.Dereference(infoEntry) as PdfDictionaryObject;
            }
            else
            {
                PdfReferenceObject reference = new PdfReferenceObject(infoEntry);
                info = PdfCrossTable.Dereference(reference) as PdfDictionaryObject;
            }
        }
        // For encrypted files with XMP metadata, each existing information string that differs
        // from a non-empty XMP value is overwritten with it: producer, title, description, creator
        // tool, creation date and modification date.
        if (info != null && isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;
            if (info.ContainsKey(PdfNamedAction.GetString("", 9))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.GetValue(PdfNamedAction.GetString("", 9)) as PdfStringObject).Value)
            {
                info.SetValue(PdfNamedAction.GetString("", 9), new PdfStringObject(metadata.PDFSchema.Producer));
            }
            if (info.ContainsKey(PdfNamedAction.GetString("", 9))
                && metadata.DublinCoreSchema.Title.Values != null
                && metadata.DublinCoreSchema.Title.Values[0] != string.Empty
                && metadata.DublinCoreSchema.Title.Values[0] != (info.GetValue(PdfNamedAction.GetString("", 9)) as PdfStringObject).Value)
            {
                info.SetValue(PdfNamedAction.GetString("", 9), new PdfStringObject(metadata.DublinCoreSchema.Title.Values[0]));
            }
            if (info.ContainsKey(PdfNamedAction.GetString("", 9))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Description.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Description.DefaultText != (info.GetValue(PdfNamedAction.GetString("", 9)) as PdfStringObject).Value)
            {
                info.SetValue(PdfNamedAction.GetString("", 9), new PdfStringObject(metadata.DublinCoreSchema.Description.DefaultText));
            }
            if (info.ContainsKey(PdfNamedAction.GetString("", 9))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info.GetValue(PdfNamedAction.GetString("", 9)) as PdfStringObject).Value)
            {
                info.SetValue(PdfNamedAction.GetString("", 9), new PdfStringObject(metadata.BasicSchema.CreatorTool));
            }
            if (info.ContainsKey(PdfNamedAction.GetString("", 9))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.GetValue(PdfNamedAction.GetString("", 9)) as PdfStringObject).Value)
            {
                DateTime createDate = metadata.BasicSchema.CreateDate;
                // Dates are formatted with a format string from PdfNamedAction before being stored
                // as strings.
                info.SetValue(PdfNamedAction.GetString("", 9), new PdfStringObject(createDate.ToString(PdfNamedAction.GetString("", 9))));
            }
            if (info.ContainsKey(PdfNamedAction.GetString("", 9))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.GetValue(PdfNamedAction.GetString("", 9)) as PdfStringObject).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.ModifyDate;
                info.SetValue(PdfNamedAction.GetString("", 9), new PdfStringObject(modifyDate.ToString(PdfNamedAction.GetString("", 9))));
            }
        }
        // Re-registering maps the raw dictionary to the wrapper's element, so object lookups and
        // the DocumentInformation getter use the same instance.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Reregister(info, ((IPdfWrapper)documentInformation).Element);
        }
    }

    /// <summary>
    /// Runs only when the cross table has an encryption dictionary. It throws when the trailer has
    /// no ID entry or when the password fails against the first ID string. On success it installs
    /// the encryptor on both the security object and the cross table.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionaryObject trailer = CrossTable.Trailer;
        PdfDictionaryObject encryptDictionary = CrossTable.EncryptionDictionary;
        if (encryptDictionary != null)
        {
            if (openPassword == null)
            {
                openPassword = string.Empty;
            }
            PdfPrimitive idEntry = trailer.GetValue(PdfNamedAction.GetString("", 4));
            if (idEntry == null)
            {
                throw new PdfDocumentException(PdfNamedAction.GetString("", 4));
            }
            PdfArrayObject ids = idEntry as PdfArrayObject;
            PdfStringObject firstId = ids.GetItem(0) as PdfStringObject;
            encrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            if (encryptDictionary.ContainsKey(PdfNamedAction.GetString("", 4)))
            {
                // The optional boolean is applied before ReadFromDictionary.
                encryptor.EncryptMetadata = (encryptDictionary.GetValue(PdfNamedAction.GetString("", 4)) as PdfBooleanObject).Value;
            }
            encryptor.ReadFromDictionary(encryptDictionary);
            if (!encryptor.CheckPassword(openPassword, firstId))
            {
                // A failed password closes the document before the exception is raised.
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.GetString("", 4));
            }
            // Clears the flag on the encryption dictionary itself.
            encryptDictionary.Encrypt = false;
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return encrypted;
    }

    /// <summary>
    /// Resolves the form dictionary from the catalog. A missing fields entry leaves an empty array,
    /// and when the catalog has the key but the fields count is zero the entry is resolved again.
    /// Returns null when the entry is absent or not a dictionary.
    /// </summary>
    private PdfDictionaryObject GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionaryObject form = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.GetString("", 7))) as PdfDictionaryObject;
        PdfArrayObject fields = new PdfArrayObject();
        if (form != null && form.ContainsKey(PdfNamedAction.GetString("", 7)))
        {
            fields = form.GetValue(PdfNamedAction.GetString("", 7)) as PdfArrayObject;
        }
        if (catalog.ContainsKey(PdfNamedAction.GetString("", 7)) && fields.Count == 0)
        {
            form = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.GetString("", 7))) as PdfDictionaryObject;
        }
        return form;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionaryObject GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionaryObject embeddedFiles = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.GetString("", 14))) as PdfDictionaryObject;
        return embeddedFiles;
    }

    /// <summary>
    /// Page labels must be built before the cross table is saved so they are written with it. The
    /// save context is set on the document only after the write.
    /// </summary>
    private void WriteDocument(PdfStreamWriter writer)
    {
        writer.SetDocument(this);
        if (hasPageNumbers)
        {
            BuildPageNumberTree();
        }
        CrossTable.Save(writer);
        PdfSaveContext context = new PdfSaveContext(writer);
        base.SetSaveContext(context);
    }

    /// <summary>
    /// Copies the entire source into the writer with one buffer and one Read call, starting from
    /// position 0.
    /// </summary>
    private void CopySource(PdfStreamWriter writer)
    {
        long length = sourceStream.Length;
        byte[] buffer = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    /// <summary>
    /// Reads the whole source into memory from position 0 and drops every trailing zero byte. It
    /// returns a new memory stream holding the rest, positioned at its end. Example: a buffer
    /// ending in 0x0A 0x00 0x00 loses its last two bytes.
    /// </summary>
    private Stream TrimTrailingZeros(Stream source)
    {
        byte[] data = new byte[source.Length];
        source.Position = 0L;
        source.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
