/*
 * Loads a PDF from a path, byte array or stream into an in-memory copy with trailing zero bytes
 * removed, then builds the cross-reference resolver, encryption state, catalog, document
 * information, file version and tagging flag in that order. Form, attachments, bookmarks, viewer
 * preferences and document information are created lazily from catalog and trailer entries on
 * first access. Saving either copies the loaded bytes and appends an incremental update, or writes
 * a full document through a temporary resolver that is restored afterwards. Signature helpers find
 * signature fields on the form, read the signed byte ranges from the loaded stream and pass them
 * to a verifier. Dispose releases page renderers, the owned stream and the save buffer.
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
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by CheckNames while the catalog is being created, when the Names or Dests
    /// dictionaries hold any of the keys it checks for.
    /// </summary>
    internal bool Dirty
    {
        get { return dirty; }
        set { dirty = value; }
    }

    /// <summary>
    /// The getter returns the single pageNumber field, while each assignment appends the value to
    /// the pageNumbers collection and raises pageNumbersChanged, which makes WriteDocument call
    /// WritePageNumbers on the next save.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        set
        {
            // The collection is created on the first assignment only; WritePageNumbers later reads
            // it by index.
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// The password-taking constructors store the password here as well as in the password field.
    /// </summary>
    internal string Description
    {
        get { return description; }
        set { description = value; }
    }

    /// <summary>
    /// Built once on first access. When GetAttachmentDictionary resolves the catalog's AcroForm
    /// entry to a dictionary, that dictionary is wrapped and registered with the catalog; otherwise
    /// CreateAttachments makes an empty collection and links it into the Names tree as embedded
    /// files.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary dictionary = GetAttachmentDictionary();
                if (dictionary != null)
                {
                    attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.Register(attachments);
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
    /// Only RGB, CMYK and GrayScale survive; any other stored or assigned value reads back as RGB,
    /// so assigning a fourth color space and reading it again yields RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
                return colorSpace;
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                colorSpace = value;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Read by Form to decide whether an empty form is created and linked as AcroForm when the
    /// catalog offers no form dictionary.
    /// </summary>
    public bool Compressed
    {
        get { return compressed; }
        set { compressed = value; }
    }

    /// <summary>
    /// Resolution order on first access: a dictionary from GetFormDictionary is wrapped; otherwise,
    /// if Compressed, a new empty form is linked as the catalog's AcroForm entry; otherwise the
    /// page annotations are scanned once. The result can still be null when no annotation yields a
    /// field.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (formWidget == null)
            {
                PdfDictionary dictionary = GetFormDictionary();
                if (dictionary != null)
                {
                    formWidget = new PdfFormWidget(dictionary, CrossTable);
                    Catalog.Register(formWidget);
                }
                else if (Compressed)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.SetEntry("AcroForm", new PdfReferenceHolder(formWidget));
                    Catalog.Register(formWidget);
                }
                // formsCreated keeps the annotation scan to a single run; if it finds no field,
                // later accesses return null without scanning again.
                if (formWidget == null && !formsCreated)
                {
                    formsCreated = true;
                    CreateFormFromAnnotations();
                }
            }
            return formWidget;
        }
    }

    /// <summary>
    /// The temporary fieldSource form serves only to turn annotation dictionaries into field
    /// objects. The real form is created on the first recognized field and registered with the
    /// catalog, so a document with no recognizable annotations leaves formWidget null.
    /// </summary>
    private void CreateFormFromAnnotations()
    {
        PdfFormWidget fieldSource = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // The static SkipFieldLoading switch disables the whole scan, leaving formWidget null.
        if (!PdfPageBase.SkipFieldLoading)
        {
            for (int i = 0;i < Pages.Count;i++)
            {
                // Pages of any other page type are passed over, so their annotations never become
                // fields.
                if (Pages[i] is PdfPageWidget)
                {
                    PdfPageWidget page = Pages[i] as PdfPageWidget;
                    foreach (PdfDictionary annotation in page.TerminalAnnotation)
                    {
                        field = fieldSource.FieldsWidget.GetField(annotation);
                        if (field != null)
                        {
                            if (formWidget == null)
                            {
                                formWidget = new PdfFormWidget(CrossTable);
                                Catalog.Register(formWidget);
                            }
                            // The raw annotation and its field object are added together, keeping
                            // TerminalFields and FieldsWidget filled in the same order.
                            formWidget.TerminalFields.Add(annotation);
                            formWidget.FieldsWidget.AddField(field);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// On first access an existing Outlines entry is dereferenced, wrapped and initialized; without
    /// one, CreateBookmarks makes an empty collection and stores it as the catalog's Outlines
    /// entry.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ContainsKey("Outlines"))
                {
                    PdfDictionary outlines = PdfObjectResolver.Dereference(Catalog.Get("Outlines")) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.Initialize();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Created on first use with this document as its owner and reused afterwards.
    /// </summary>
    internal PdfViewerPreferences ViewerPreferences
    {
        get
        {
            if (viewerPreferences == null)
            {
                viewerPreferences = new PdfViewerPreferences(this);
            }
            return viewerPreferences;
        }
    }

    /// <summary>
    /// A level other than None is cached and returned as is. Detection first scans the catalog's
    /// Metadata entry as an array of dictionaries, where a Type of XObject gives Pdf_A1B; then,
    /// when there is no such array or Pdf_A1B was found, the XMP metadata decides. A None result is
    /// not cached, so every later read repeats the detection.
    /// </summary>
    public override PdfConformanceLevel Conformance
    {
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            PdfArray intents = Catalog.Get("Metadata") as PdfArray;
            if (intents != null)
            {
                for (int index = 0;index < intents.GetCount();index++)
                {
                    PdfDictionary intent = intents.GetItem(index) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName type = intent.Get("Type") as PdfName;
                    if (type.GetValue() == "XObject")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (type.GetValue() == "XObject" && DocumentInformation.Dictionary.ContainsKey("Subtype"))
                    {
                        PdfString subtype = DocumentInformation.Dictionary.Get("Subtype") as PdfString;
                        if (subtype.GetValue() == "XML")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The XMP scan also runs after the array step chose Pdf_A1B, and when it finds no
            // match it resets the level to None.
            if (intents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = "pdfaid";
                string conformanceName = "amdp";
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Only children and grandchildren of the xmpmeta element are inspected; the inner
                // break leaves just the child loop, so the found flag is what ends the outer loop.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        // First form: the two names appear as attributes on the node, and both
                        // equal to "1" give Pdf_A1B.
                        XmlAttribute partAttribute = child.Attributes[partName];
                        XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                        if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == "1" && conformanceAttribute.Value == "1")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        // Nodes whose inner XML does not contain the text pdfaid:part are skipped
                        // before the element-based checks below.
                        if (!child.InnerXml.Contains("pdfaid:part"))
                        {
                            continue;
                        }
                        // Second form: the values are the texts of child elements looked up by
                        // name; part 1 with value 2 gives Pdf_A1B, and part 2 with value 3 gives
                        // Pdf_A1A.
                        if (child[partName] != null && child[partName].InnerText == "1" && child[conformanceName] != null && child[conformanceName].InnerText == "2")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (child[partName] != null && child[partName].InnerText == "2" && child[conformanceName] != null && child[conformanceName].InnerText == "3")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1A;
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

    /// <summary>
    /// OpenFile's stream is handed to the internal constructor with disposeSource true, which
    /// copies it into memory and disposes the file stream; ownsStream then applies to that copy,
    /// and filePath is kept so SaveChanges can write back to the file.
    /// </summary>
    public PdfFileDocument(string filename)
        : this(OpenFile(filename), true)
    {
        ownsStream = true;
        filePath = filename;
    }

    /// <summary>
    /// Chains to the public stream and password constructor, which does not dispose its source and
    /// throws ArgumentNullException for a null password.
    /// </summary>
    public PdfFileDocument(string filename, string password)
        : this(OpenFile(filename), password)
    {
        ownsStream = true;
        Description = password;
        filePath = filename;
    }

    /// <summary>
    /// CreateStream wraps the array, and the chained constructor copies it into a trimmed stream
    /// and disposes the wrapper.
    /// </summary>
    public PdfFileDocument(byte[] bytes)
        : this(CreateStream(bytes), true)
    {
        ownsStream = true;
    }

    /// <summary>
    /// Chains to the public stream and password constructor, so a null password throws before Load
    /// runs.
    /// </summary>
    public PdfFileDocument(byte[] bytes, string password)
        : this(CreateStream(bytes), password)
    {
        Description = password;
        ownsStream = true;
    }

    /// <summary>
    /// The source is fully copied into a trimmed in-memory stream before it is optionally disposed,
    /// so nothing after this point reads the caller's stream; a null source throws
    /// ArgumentNullException with the parameter name stream.
    /// </summary>
    internal PdfFileDocument(Stream source, bool disposeSource)
    {
        saveBuffer = new MemoryStream();
        if (source != null)
        {
            Stream trimmed = TrimTrailingZeros(source);
            if (disposeSource)
            {
                source.Dispose();
            }
            Load(trimmed);
        }
        else
        {
            throw new ArgumentNullException("stream");
        }
    }

    /// <summary>
    /// The password is stored before Load because Load passes it by reference to
    /// Security.LoadEncryption.
    /// </summary>
    internal PdfFileDocument(Stream source, string password, bool disposeSource)
    {
        saveBuffer = new MemoryStream();
        if (source != null)
        {
            Stream trimmed = TrimTrailingZeros(source);
            if (disposeSource)
            {
                source.Dispose();
            }
            this.password = password;
            Load(trimmed);
        }
        else
        {
            throw new ArgumentNullException("stream");
        }
    }

    /// <summary>
    /// The caller's stream is neither disposed nor kept. ownsStream is set only after Load succeeds
    /// and refers to the trimmed copy, which Dispose then closes.
    /// </summary>
    public PdfFileDocument(Stream source)
    {
        saveBuffer = new MemoryStream();
        if (source == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream trimmed = TrimTrailingZeros(source);
        Load(trimmed);
        ownsStream = true;
    }

    /// <summary>
    /// Both arguments are checked before any copying, and the password is stored before Load reads
    /// the encryption settings.
    /// </summary>
    public PdfFileDocument(Stream source, string password)
    {
        saveBuffer = new MemoryStream();
        if (source == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        this.password = password;
        Stream trimmed = TrimTrailingZeros(source);
        Load(trimmed);
    }

    /// <summary>
    /// Runs Dispose with disposing false, which skips the page renderers but still closes the owned
    /// stream and the save buffer.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException. A
    /// read-only file is opened with OpenRead; any other file is first opened for reading with
    /// FileShare.Read, and an IOException from that attempt makes it fall back to OpenRead.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException("path");
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException("Requested file is not present", "path");
        }
        FileInfo fileInfo = new FileInfo(path);
        bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        FileStream result;
        if (flag)
        {
            result = fileInfo.OpenRead();
        }
        else
        {
            try
            {
                result = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                result = fileInfo.OpenRead();
            }
        }
        return result;
    }

    /// <summary>
    /// A null array throws ArgumentNullException; otherwise the bytes are wrapped in a
    /// MemoryStream.
    /// </summary>
    private static Stream CreateStream(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException("bytes");
        }
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Writes the document back into the loaded stream. When the incremental-update conditions
    /// hold, Save appends to that stream. Otherwise the full document goes into saveBuffer, and
    /// when a file path is known the loaded stream's contents, read from position 0, are written
    /// over the file through a write-only FileStream opened with FileMode.Open.
    /// </summary>
    public void SaveChanges()
    {
        stream.Position = 0L;
        if (!stream.CanWrite)
        {
            throw new PdfException("Try to save into ReadOnly stream!");
        }
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // Same test as in Save: the security Enabled flag must match the loaded encryption
            // state, an encrypted document's encryptor must be unmodified, and incremental update
            // must be allowed.
            if (Security.Enabled == encrypted && !(encrypted && Security.Encryptor.IsModified()) && FileStructure.IncrementalUpdate && stream.CanWrite)
            {
                writer.SetPosition(0L);
                Save(stream);
                return;
            }
            Save(saveBuffer);
            if (!string.IsNullOrEmpty(filePath))
            {
                FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write);
                try
                {
                    int count = (int)stream.Length;
                    stream.Position = 0L;
                    byte[] buffer = new byte[count];
                    stream.Read(buffer, 0, count);
                    fileStream.Write(buffer, 0, count);
                    fileStream.Flush();
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Dispose();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks the field rather than the Form property, so it never triggers the annotation scan;
    /// when no form exists it creates an empty one, links it as the catalog's AcroForm entry and
    /// registers it.
    /// </summary>
    public void EnsureForm()
    {
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetEntry("AcroForm", new PdfReferenceHolder(formWidget));
            Catalog.Register(formWidget);
        }
    }

    /// <summary>
    /// After validating the name it gets the form through Form, which may load it, and finds the
    /// field with FindSignatureField. It resolves V to a dictionary, reads that dictionary's
    /// Contents entry as the byte-range array, gathers those bytes with ReadByteRange and verifies
    /// them. Any exception inside the try, including a PdfException for a range outside the
    /// document, is rethrown as ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string fieldName)
    {
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException("fieldName");
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException("There is no signature present in the document.");
        }
        PdfSignatureFieldWidget field = FindSignatureField(form, fieldName);
        if (field == null)
        {
            throw new ApplicationException(string.Format("No signature with fieldName: '{0}' is present", fieldName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            // V may be stored directly or as an indirect reference; both forms are resolved to a
            // dictionary, and anything else gives false.
            if (fieldDictionary.Get("V") is PdfReferenceHolder)
            {
                signature = ((PdfReferenceHolder)fieldDictionary.Get("V")).GetObject() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.Get("V") as PdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            PdfArray byteRange = signature.Get("Contents") as PdfArray;
            byte[] data = ReadByteRange(byteRange);
            bool result = PdfSignatureVerifier.Create(signature).Verify(data);
            // A valid signature must also cover the file to its end. For the ranges [0, 100, 200,
            // 50], length is 200 + 50 = 250, so the loaded (trimmed) stream must be exactly 250
            // bytes long, and bytes appended after signing make the result false.
            if (result)
            {
                int length = 0;
                // With fewer than two items length stays 0, so any non-empty stream makes the
                // result false.
                if (byteRange.GetCount() >= 2)
                {
                    int offset = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
                    int size = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                    length = offset + size;
                }
                if (stream.Length != length)
                {
                    result = false;
                }
            }
            return result;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("Unable to verify the signature: '{0}'", fieldName));
        }
    }

    /// <summary>
    /// Plain negation, so the exceptions VerifySignature throws for bad names or unreadable
    /// signatures reach the caller unchanged.
    /// </summary>
    internal bool HasInvalidSignature(string fieldName)
    {
        return !VerifySignature(fieldName);
    }

    /// <summary>
    /// Returns the first signature field, in form order, whose Signature.SignatureName equals the
    /// name or whose V entry read as a string equals it; fields of other types are skipped, and
    /// null means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string fieldName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0;i < form.FieldsWidget.Count;i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == fieldName)
            {
                return field;
            }
            if (dictionary != null && dictionary.Get("V") != null && (dictionary.Get("V") as PdfString).GetValue() == fieldName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Throws when the form has no fields. Returns true as soon as any signature field's Fields
    /// array holds a kid whose AP entry resolves to an empty string; otherwise the result depends
    /// only on whether the catalog's Fields entry is a dictionary containing DA.
    /// </summary>
    internal bool HasBlankSignatureAppearance()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException("There is no signature present in the document.");
        }
        for (int i = 0;i < form.FieldsWidget.Count;i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey("Fields"))
            {
                continue;
            }
            PdfArray kids = PdfObjectResolver.Dereference(dictionary.Get("Fields")) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey("AP") && (PdfObjectResolver.Dereference(kid.Get("AP")) as PdfString).GetValue() == "")
                {
                    return true;
                }
            }
        }
        PdfDictionary catalogEntry = PdfObjectResolver.Dereference(Catalog.Get("Fields")) as PdfDictionary;
        if (catalogEntry == null || !catalogEntry.ContainsKey("DA"))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses the same empty-AP test as HasBlankSignatureAppearance, removing each matching signature
    /// field from the form's field list, and then removes DA from the dictionary under the
    /// catalog's Fields entry.
    /// </summary>
    internal void RemoveBlankSignatureAppearances()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException("There is no signature present in the document.");
        }
        for (int i = 0;i < form.FieldsWidget.Count;i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey("Fields"))
            {
                continue;
            }
            PdfArray kids = PdfObjectResolver.Dereference(dictionary.Get("Fields")) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey("AP") && (PdfObjectResolver.Dereference(kid.Get("AP")) as PdfString).GetValue() == "")
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary catalogEntry = PdfObjectResolver.Dereference(Catalog.Get("Fields")) as PdfDictionary;
        if (catalogEntry.ContainsKey("DA"))
        {
            catalogEntry.Remove("DA");
        }
    }

    /// <summary>
    /// Returns null when no signature dictionary matches, when its Contents entry is a PDF null
    /// object, or when creating the verifier or reading its contents throws. Errors from
    /// GetSignatureDictionary itself, such as an empty name or a form without fields, happen
    /// outside the try and still propagate.
    /// </summary>
    internal byte[] GetSignatureContents(string fieldName)
    {
        PdfDictionary signature = GetSignatureDictionary(fieldName);
        byte[] result;
        if (signature != null)
        {
            try
            {
                if (signature.Get("Contents") is PdfNullObject)
                {
                    result = null;
                }
                else
                {
                    result = PdfSignatureVerifier.Create(signature).GetContents();
                }
            }
            catch
            {
                result = null;
            }
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Reads the ByteRange entry as a string's bytes; a missing or non-string entry fails inside
    /// the try and is rethrown as ArgumentException, while no matching signature dictionary gives
    /// null.
    /// </summary>
    internal byte[] GetSignatureBytes(string fieldName)
    {
        PdfDictionary signature = GetSignatureDictionary(fieldName);
        if (signature != null)
        {
            byte[] bytes;
            try
            {
                bytes = (signature.Get("ByteRange") as PdfString).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format("Unable to get the signed byte range from the signature: '{0}'", fieldName));
            }
            return bytes;
        }
        return null;
    }

    /// <summary>
    /// Throws for a null or empty name and for a form with no fields. Matches only on the V entry
    /// read as a string, then returns that same entry as a dictionary, following a reference holder
    /// first; null when no field matches.
    /// </summary>
    internal PdfDictionary GetSignatureDictionary(string fieldName)
    {
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException("fieldName");
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException("There is no signature present in the document.");
        }
        for (int i = 0;i < form.FieldsWidget.Count;i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.Get("V") == null || (dictionary.Get("V") as PdfString).GetValue() != fieldName)
            {
                continue;
            }
            if (dictionary.Get("V") is PdfReferenceHolder)
            {
                return ((PdfReferenceHolder)dictionary.Get("V")).GetObject() as PdfDictionary;
            }
            return dictionary.Get("V") as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// The array holds (start, length) pairs. A first pass checks that every pair lies inside the
    /// stream and that the summed length fits an int; a second pass copies the pieces back to back.
    /// For [0, 100, 200, 50] the result is 150 bytes, 0–99 followed by 200–249. An odd trailing
    /// item is ignored because the pair count is the item count divided by 2.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long available = stream.Length;
        long total = 0;
        for (int j = 0;j < byteRange.GetCount() / 2;j++)
        {
            int start = (byteRange.GetItem(2 * j) as PdfNumber).GetIntValue();
            int length = (byteRange.GetItem(2 * j + 1) as PdfNumber).GetIntValue();
            // Widening start to long before adding stops a large start plus length from
            // overflowing int and slipping past the bounds check.
            if (start < 0 || length < 0 || (long)start + length > available)
            {
                throw new PdfException("The signature byte range lies outside the document.");
            }
            total += length;
        }
        if (total > available || total > int.MaxValue)
        {
            throw new PdfException("The signature byte range lies outside the document.");
        }
        byte[] array = new byte[(int)total];
        int num = 0;
        for (int k = 0;k < byteRange.GetCount() / 2;k++)
        {
            ReadSourceBytes(array, (byteRange.GetItem(2 * k) as PdfNumber).GetIntValue(), num, (byteRange.GetItem(2 * k + 1) as PdfNumber).GetIntValue());
            num += (byteRange.GetItem(2 * k + 1) as PdfNumber).GetIntValue();
        }
        return array;
    }

    /// <summary>
    /// Seeks to the absolute position, reads, then restores the previous position so other readers
    /// of the shared stream see no change; ReadByteRange does not use the returned count.
    /// </summary>
    private int ReadSourceBytes(byte[] buffer, int position, int offset, int count)
    {
        long previous = stream.Position;
        stream.Seek((long)position, SeekOrigin.Begin);
        int result = stream.Read(buffer, offset, count);
        stream.Seek(previous, SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Always replaces any current collection; the catalog's Names dictionary is created if needed,
    /// and the new collection is set as its embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Always replaces the current collection and overwrites the catalog's Outlines entry with a
    /// reference to the new, empty one.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetEntry("Outlines", new PdfReferenceHolder(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// PrepareForSave runs first. The incremental path needs the same security conditions as
    /// SaveChanges plus an unchanged version; DetectVersion(false) is used so this check never
    /// changes the incremental-update setting. It copies the original bytes and appends the
    /// changes. The full path writes through a fresh resolver built from the same source stream and
    /// xref table.
    /// </summary>
    public override void Save(Stream output)
    {
        using (PdfWriter writer = new PdfWriter(output))
        {
            PrepareForSave();
            if (Security.Enabled == encrypted && !(encrypted && Security.Encryptor.IsModified()) && FileStructure.IncrementalUpdate && DetectVersion(false) == FileStructure.Version)
            {
                CopySource(writer);
                incrementalUpdate = true;
                WriteDocument(writer);
                return;
            }
            PdfObjectResolver crossTable = CrossTable;
            base.SetCrossTable(new PdfObjectResolver(crossTable.GetSourceStream(), crossTable.GetXrefTable()));
            CrossTable.SetDocument(this);
            if (crossTable.GetTrailer() != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> keyValuePair in crossTable.GetTrailer().GetItems())
                {
                    // Only trailer entries whose key, lower-cased, equals this one name are copied
                    // into the new resolver's trailer.
                    if (keyValuePair.Key != null && keyValuePair.Key.GetValue().ToLower() == "m_starterdocument")
                    {
                        CrossTable.GetTrailer().GetItems().Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }
            }
            // The finally block puts the original resolver back even if writing throws, so the
            // document stays usable after a failed save.
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                base.SetCrossTable(crossTable);
            }
        }
    }

    /// <summary>
    /// A form is created only when there are fields to add and none exists yet; each field is then
    /// added together with its page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            EnsureForm();
        }
        int count = fields.Count;
        for (int i = 0;i < count;i++)
        {
            PdfField field = fields[i];
            Form.Fields.AddField(field, page);
        }
    }

    /// <summary>
    /// Delegates the import, including destination handling, to the page collection.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
    {
        return Pages.ImportPage(document, page, destinations);
    }

    /// <summary>
    /// Load normally fills this through ReadInformation; otherwise the trailer's Info entry is
    /// resolved here, and when it is not a dictionary the base implementation supplies the value.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary info = PdfObjectResolver.Dereference(trailer.Get("Info")) as PdfDictionary;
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
    /// Unlike Form, this ends with a form in place, since EnsureForm creates an empty one when none
    /// resolves.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureForm();
        }
        return Form;
    }

    /// <summary>
    /// SuppressFinalize follows the full release so the finalizer does not run a second pass.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Routes the interface call through the base type so the virtual public Dispose override is
    /// what runs.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    /// <summary>
    /// The disposed flag turns repeat calls into no-ops. Page renderers are released only when
    /// disposing is true, that is, not from the finalizer. The loaded stream is closed only when
    /// this document owns it, while saveBuffer is closed in every case, and the cached references
    /// are cleared at the end.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        if (disposing)
        {
            for (int i = 0;i < Pages.Count;i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        if (ownsStream && stream != null)
        {
            stream.Close();
            stream.Dispose();
        }
        if (saveBuffer != null)
        {
            saveBuffer.Close();
            saveBuffer = null;
        }
        stream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Disposes the document whatever the dispose argument is, after clearing the sections and
    /// running the base close.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// A shallow copy: the clone shares the stream, catalog and cached collections, so disposing
    /// either one closes the stream the other still refers to.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Builds a Names array in the catalog's Dests dictionary, creating that dictionary if missing,
    /// as alternating start index and page-number element, one pair per kid of the catalog Names
    /// dictionary's Names array. Each start index is the running total of the previous kids' D
    /// array sizes: kids with D sizes 3 and 2 give [0, label0, 3, label1]. pageNumbers is read with
    /// the same index, so it must hold at least as many entries as there are kids.
    /// </summary>
    internal void WritePageNumbers()
    {
        PdfDictionary labels = Catalog.Get("Dests") as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetProperty("Dests", labels);
        }
        PdfArray numbers = new PdfArray();
        // Any earlier Names array in that dictionary is replaced rather than extended.
        labels.SetProperty("Names", numbers);
        PdfObject pagesEntry = Catalog.Get("Names");
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.Get("Names") as PdfArray;
        int pageIndex = 0;
        for (int i = 0;i < kids.GetCount();i++)
        {
            PdfPageNumber current = pageNumbers[i];
            // A null entry in the collection is written as a default page number instead of being
            // skipped, so the pairs stay aligned.
            if (current == null)
            {
                current = new PdfPageNumber();
            }
            numbers.Add(new PdfNumber(pageIndex));
            PdfReferenceHolder kidReference = kids.GetItem(i) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.Get("D") as PdfArray;
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfElement)current).GetElement());
        }
    }

    /// <summary>
    /// Fixed by Load from the result of Security.LoadEncryption.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return encrypted; }
    }

    /// <summary>
    /// The order matters. The stream must be readable and seekable. The resolver is set before
    /// LoadEncryption, which receives the password by reference; the catalog is built next;
    /// ReadInformation then uses the catalog's metadata; and ReadFileVersion and ReadMarkInfo read
    /// the catalog last.
    /// </summary>
    private void Load(Stream source)
    {
        if (!source.CanRead || !source.CanSeek)
        {
            throw new ArgumentException("The supplied data stream cannot be read.", "stream");
        }
        stream = source;
        PdfStreamBuffer buffer = new PdfStreamBuffer();
        base.SetStreamBuffer(buffer);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(source, this);
        // When the parser has not loaded the cross-reference data itself, the entries are rebuilt
        // by a separate xref reader over the same stream and handed back to the parser.
        if (!crossTable.GetParser().IsXrefLoaded)
        {
            PdfXrefReader xrefReader = new PdfXrefReader(source, crossTable.GetParser());
            Dictionary<long, PdfXrefEntry> entries = xrefReader.ReadEntries();
            crossTable.GetParser().SetEntries(entries, crossTable);
        }
        base.SetCrossTable(crossTable);
        encrypted = Security.LoadEncryption(ref password);
        base.SetCatalog(CreateCatalog());
        ReadInformation();
        ReadFileVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Copies the catalog's MarkInfo Marked flag into FileStructure.TaggedPdf; without MarkInfo or
    /// Marked the setting is left unchanged.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.GetDocumentCatalog().Get("MarkInfo") as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey("Marked"))
        {
            PdfBoolean marked = markInfo.Get("Marked") as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// LoadFile is true only while the version is detected, and DetectVersion(true) may also turn
    /// off incremental update.
    /// </summary>
    private void ReadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to version 1.5. The first line must start with %PDF-1., but the value looked up is
    /// the next line read, which is replaced by the catalog's Version with a leading slash when
    /// string.Compare ranks that higher. For a next line of /1.4 and a catalog Version of 1.6, the
    /// text becomes /1.6, giving Version1_6. Text that is not a map key keeps the default.
    /// </summary>
    private PdfVersion DetectVersion(bool loading)
    {
        PdfVersion result = PdfVersion.Version1_5;
        PdfTextReader reader = new PdfTextReader(stream);
        reader.SetPosition(0L);
        string text = reader.ReadLine();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey("Version"))
        {
            PdfObject item = Catalog.Get("Version");
            if (item is PdfReferenceHolder)
            {
                item = (item as PdfReferenceHolder).GetObject();
            }
            catalogVersion = "/" + (item as PdfName).GetValue();
        }
        if (!text.StartsWith("%PDF-1."))
        {
            return result;
        }
        text = reader.ReadLine();
        if (text == null)
        {
            return result;
        }
        if (catalogVersion != string.Empty && string.Compare(text, catalogVersion) < 0)
        {
            text = catalogVersion;
        }
        // The lookup table lives in the static PdfVersionMap.Versions and is built only on first
        // use, then shared by every document.
        if (PdfVersionMap.Versions == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8)
            {
                { "/1.0", 0 },
                { "/1.1", 1 },
                { "/1.2", 2 },
                { "/1.3", 3 },
                { "/1.4", 4 },
                { "/1.5", 5 },
                { "/1.6", 6 },
                { "/1.7", 7 }
            };
            PdfVersionMap.Versions = dictionary;
        }
        int num;
        if (!PdfVersionMap.Versions.TryGetValue(text, out num))
        {
            return result;
        }
        switch (num)
        {
            case 0:
                result = PdfVersion.Version1_0;
                break;
            case 1:
                result = PdfVersion.Version1_1;
                break;
            case 2:
                result = PdfVersion.Version1_2;
                // Only during loading does a 1.2 file turn off incremental update; the check Save
                // makes with loading false leaves the setting alone.
                if (loading)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3:
                result = PdfVersion.Version1_3;
                break;
            case 4:
                result = PdfVersion.Version1_4;
                break;
            case 5:
                result = PdfVersion.Version1_5;
                break;
            case 6:
                result = PdfVersion.Version1_6;
                break;
            case 7:
                result = PdfVersion.Version1_7;
                break;
        }
        return result;
    }

    /// <summary>
    /// The resolver's catalog dictionary is wrapped in a registry, and the registry replaces that
    /// dictionary in PdfObjects so later lookups of the catalog find it; CheckNames then decides
    /// whether the document is marked Dirty.
    /// </summary>
    private PdfObjectRegistry CreateCatalog()
    {
        PdfObjectRegistry catalog = new PdfObjectRegistry(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);
        CheckNames(catalog);
        return catalog;
    }

    /// <summary>
    /// An indirect Names dictionary marks the document Dirty only for JavaScript, while a direct
    /// one also does so for EmbeddedFiles. When still clean, a Dests dictionary, direct or
    /// indirect, holding IDS or EmbeddedFiles marks it Dirty too.
    /// </summary>
    private void CheckNames(PdfDictionary catalog)
    {
        if (catalog.ContainsKey("Names"))
        {
            if (catalog.Get("Names") is PdfReferenceHolder)
            {
                PdfDictionary names = (catalog.Get("Names") as PdfReferenceHolder).GetObject() as PdfDictionary;
                if (names != null && names.ContainsKey("JavaScript"))
                {
                    Dirty = true;
                }
            }
            else if (catalog.Get("Names") is PdfDictionary)
            {
                PdfDictionary names = catalog.Get("Names") as PdfDictionary;
                if (names.ContainsKey("JavaScript") || names.ContainsKey("EmbeddedFiles"))
                {
                    Dirty = true;
                }
            }
        }
        // The Dests check is skipped once Dirty is set or when the catalog has no Dests entry.
        if (Dirty || !catalog.ContainsKey("Dests"))
        {
            return;
        }
        PdfDictionary dests = null;
        if (catalog.Get("Dests") is PdfReferenceHolder)
        {
            dests = (catalog.Get("Dests") as PdfReferenceHolder).GetObject() as PdfDictionary;
        }
        else if (catalog.Get("Dests") is PdfDictionary)
        {
            dests = catalog.Get("Dests") as PdfDictionary;
        }
        if (dests != null && (dests.ContainsKey("IDS") || dests.ContainsKey("EmbeddedFiles")))
        {
            Dirty = true;
        }
    }

    /// <summary>
    /// An indirect Info entry is dereferenced directly. A direct one is wrapped in a reference
    /// holder before dereferencing and, when it is a dictionary, added to the resolver's pending
    /// objects. The resulting dictionary is wrapped in PdfDocumentInformation, which replaces it in
    /// PdfObjects.
    /// </summary>
    private void ReadInformation()
    {
        PdfDictionary information = null;
        PdfObject infoEntry = CrossTable.GetTrailer().Get("Info");
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceHolder)
            {
                information = PdfObjectResolver.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(infoEntry);
                information = PdfObjectResolver.Dereference(holder) as PdfDictionary;
                if (information != null)
                {
                    CrossTable.GetPendingObjects().Add(information);
                }
            }
        }
        // Only for encrypted documents with XMP metadata: each of Keywords, Subject, Title,
        // Author, ModDate and CreationDate already present in the info dictionary is overwritten
        // with the XMP value when that value is non-empty and differs; keys missing from the
        // dictionary are never added.
        if (information != null && encrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata xmpMetadata = Catalog.GetMetadata();
            if (information.ContainsKey("Keywords") && xmpMetadata.PDFSchema != null && xmpMetadata.PDFSchema.GetKeywords() != string.Empty && xmpMetadata.PDFSchema.GetKeywords() != (information.Get("Keywords") as PdfString).GetValue())
            {
                information.SetProperty("Keywords", new PdfString(xmpMetadata.PDFSchema.GetKeywords()));
            }
            if (information.ContainsKey("Subject") && xmpMetadata.DublinCoreSchema.GetDescription().GetItems() != null && xmpMetadata.DublinCoreSchema.GetDescription().GetItems()[0] != string.Empty && xmpMetadata.DublinCoreSchema.GetDescription().GetItems()[0] != (information.Get("Subject") as PdfString).GetValue())
            {
                information.SetProperty("Subject", new PdfString(xmpMetadata.DublinCoreSchema.GetDescription().GetItems()[0]));
            }
            if (information.ContainsKey("Title") && xmpMetadata.DublinCoreSchema != null && xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty && xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText() != (information.Get("Title") as PdfString).GetValue())
            {
                information.SetProperty("Title", new PdfString(xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }
            if (information.ContainsKey("Author") && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.GetCreator() != string.Empty && xmpMetadata.BasicSchema.GetCreator() != (information.Get("Author") as PdfString).GetValue())
            {
                information.SetProperty("Author", new PdfString(xmpMetadata.BasicSchema.GetCreator()));
            }
            if (information.ContainsKey("ModDate") && xmpMetadata.BasicSchema != null)
            {
                DateTime modifyDate = xmpMetadata.BasicSchema.GetModifyDate();
                if (modifyDate.ToString() != string.Empty && xmpMetadata.BasicSchema.GetModifyDate().ToString() != (information.Get("ModDate") as PdfString).GetValue())
                {
                    modifyDate = xmpMetadata.BasicSchema.GetModifyDate();
                    // The date is written back using this custom format string rather than copied
                    // from the XMP text.
                    information.SetProperty("ModDate", new PdfString(modifyDate.ToString("D:%Y%M%d%H%m%s")));
                }
            }
            if (information.ContainsKey("CreationDate") && xmpMetadata.BasicSchema != null)
            {
                DateTime createDate = xmpMetadata.BasicSchema.GetCreateDate();
                if (createDate.ToString() != string.Empty && xmpMetadata.BasicSchema.GetCreateDate().ToString() != (information.Get("CreationDate") as PdfString).GetValue())
                {
                    createDate = xmpMetadata.BasicSchema.GetCreateDate();
                    information.SetProperty("CreationDate", new PdfString(createDate.ToString("D:%Y%M%d%H%m%s")));
                }
            }
        }
        if (information != null)
        {
            documentInformation = new PdfDocumentInformation(information, Catalog);
            PdfObjects.Replace(information, ((IPdfElement)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Dereferences the catalog's Names entry; its Dests array decides only whether that same entry
    /// is resolved a second time, so the returned value is the Names dictionary or null, and Form
    /// wraps it as the form dictionary.
    /// </summary>
    internal PdfDictionary GetFormDictionary()
    {
        PdfObjectRegistry catalog = Catalog;
        PdfDictionary dictionary = PdfObjectResolver.Dereference(catalog.Get("Names")) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (dictionary != null && dictionary.ContainsKey("Dests"))
        {
            fields = dictionary.Get("Dests") as PdfArray;
        }
        if (catalog.ContainsKey("Names") && fields.GetCount() == 0)
        {
            dictionary = PdfObjectResolver.Dereference(catalog.Get("Names")) as PdfDictionary;
        }
        return dictionary;
    }

    /// <summary>
    /// Attachments wraps the catalog's AcroForm entry, dereferenced, when it is a dictionary; null
    /// makes Attachments create a new collection.
    /// </summary>
    private PdfDictionary GetAttachmentDictionary()
    {
        PdfObjectRegistry catalog = Catalog;
        return PdfObjectResolver.Dereference(catalog.Get("AcroForm")) as PdfDictionary;
    }

    /// <summary>
    /// Page labels are written before CrossTable.Save so their catalog changes are included in the
    /// output; the save context is created only after writing finishes.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (pageNumbersChanged)
        {
            WritePageNumbers();
        }
        CrossTable.Save(writer);
        PdfSaveContext context = new PdfSaveContext(writer);
        base.SetSaveContext(context);
    }

    /// <summary>
    /// Writes the whole loaded stream from position 0 into the writer, so on the incremental path
    /// the new objects follow the original bytes.
    /// </summary>
    private void CopySource(PdfWriter writer)
    {
        long length = stream.Length;
        byte[] bytes = new byte[length];
        stream.Position = 0L;
        stream.Read(bytes, 0, (int)length);
        writer.Write(bytes);
    }

    /// <summary>
    /// Reads the whole source from position 0 into memory and walks back past trailing 0x00 bytes,
    /// keeping everything before them. A file ending in %%EOF followed by three zero bytes loses
    /// those three bytes, while an empty or all-zero source gives an empty stream. The source must
    /// be seekable, and the returned MemoryStream is left positioned at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream source)
    {
        byte[] array = new byte[source.Length];
        source.Position = 0L;
        source.Read(array, 0, array.Length);
        int num = array.Length - 1;
        while (num >= 0 && array[num] == 0)
        {
            num--;
        }
        byte[] array2 = new byte[num + 1];
        Array.Copy(array, array2, num + 1);
        array = null;
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(array2, 0, array2.Length);
        array2 = null;
        return memoryStream;
    }
}
