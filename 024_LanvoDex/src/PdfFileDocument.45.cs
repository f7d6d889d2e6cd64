/*
 * Loads an existing PDF from a path, a byte array or a stream and copies it into a new
 * MemoryStream, which becomes the `file` that every later read and write uses. Load parses the
 * cross-reference table, checks the password against any encrypt dictionary, wraps the catalog and
 * reads document information, version and tagging, in that order. Attachments, Form, Bookmarks and
 * ConformanceLevel are built from the parsed catalog on first read and cached in fields. The
 * signature helpers find signature fields on the form and read signed byte ranges back from `file`
 * for PdfSignatureHandler. Save either appends changes after a copy of the source bytes or
 * rewrites the whole document through a temporary cross table; Dispose clears the cached state
 * once.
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

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by CheckModified while Load builds the catalog, when particular catalog entries
    /// are found; nothing in this class resets it to false.
    /// </summary>
    internal bool IsDirty
    {
        get
        {
            return isDirty;
        }
        set
        {
            isDirty = value;
        }
    }

    /// <summary>
    /// Assigning appends the value to pdfPageNumberCollection, which is created on first use, and
    /// sets hasPageNumbers so that WriteDocument calls BuildPageIndex before saving.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            if (pdfPageNumberCollection == null)
            {
                pdfPageNumberCollection = new PdfPageNumberCollection();
            }
            // Each assignment adds one more entry, and BuildPageIndex reads entry i for the i-th
            // kid it processes, so the order of assignments matters.
            hasPageNumbers = true;
            pdfPageNumberCollection.Add(value);
        }
    }

    /// <summary>
    /// The two password constructors that take a path or bytes store the supplied password in this
    /// property.
    /// </summary>
    internal string DocumentName
    {
        get
        {
            return documentName;
        }
        set
        {
            documentName = value;
        }
    }

    /// <summary>
    /// Gets embedded files.
    /// </summary>
    /// <value>Document embedded files.</value>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // The collection is built once and cached in attachments, so later reads skip the
            // catalog lookup.
            if (attachments == null)
            {
                PdfDictionary namesDict = GetNamesDictionary();
                if (namesDict == null)
                {
                    // With no Names dictionary, CreateAttachments builds an empty collection and
                    // registers it in a Names entry that it creates, so this getter can add that
                    // entry to the catalog.
                    CreateAttachments();
                }
                else
                {
                    // An existing Names dictionary is wrapped together with CrossTable and handed
                    // back to the catalog, so the catalog writes this instance on save.
                    attachments = new PdfAttachmentCollection(namesDict, CrossTable);
                    Catalog.SetAttachments(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Predefined names of the specified color spaces.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value other than CMYK or GrayScale is reported as RGB, so the getter only
            // ever returns one of those three.
            if (colorSpace != PdfColorSpace.CMYK && colorSpace != PdfColorSpace.GrayScale)
                return PdfColorSpace.RGB;

            return colorSpace;
        }

        set
        {
            // The setter applies the same mapping, so an unsupported colour space is stored as
            // RGB.
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
                colorSpace = value;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// When true, reading Form on a document without a form dictionary creates an empty form and
    /// links it from the catalog's AcroForm entry.
    /// </summary>
    public bool HasForm
    {
        get
        {
            return hasForm;
        }
        set
        {
            hasForm = value;
        }
    }

    public override PdfForm Form
    {
        get
        {
            // The form is built once and cached in form; while it stays null, each read runs
            // GetFormDictionary again.
            if (form == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    // Wrapping the existing dictionary with CrossTable keeps the loaded field
                    // objects, and SetForm lets the catalog write this wrapper on save.
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(form);
                    // Unless PdfPageBase.SuppressWidgetLoading is set, every page that is a
                    // PdfPageWidget loads its annotation widgets here, so page widgets exist as
                    // soon as the form is first read.
                    if (!PdfPageBase.SuppressWidgetLoading)
                    {
                        // The pages come from the document that owns the form's cross table, cast
                        // to PdfFileDocument.
                        PdfFileDocument document = form.CrossTable.Document as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            PdfPageWidget pageWidget = document.Pages[i] as PdfPageWidget;
                            if (pageWidget != null)
                            {
                                pageWidget.LoadAnnotationWidgets();
                            }
                        }
                    }
                }
                else if (HasForm)
                {
                    // Reached only when the catalog has no usable form dictionary and HasForm is
                    // true; otherwise form stays null and Form returns null.
                    form = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty("AcroForm", new PdfReferenceHolder((IPdfWrapper)form));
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
            // An existing Outlines entry is dereferenced and wrapped only while outlines is still
            // null, and EndInit is called on the loaded collection.
            if (Catalog.ContainsKey("Outlines") && outlines == null)
            {
                PdfDictionary dic = PdfCrossTable.Dereference(Catalog.Get("Outlines")) as PdfDictionary;
                outlines = new PdfBookmarkCollection(dic, CrossTable);
                outlines.EndInit();
            }
            if (outlines == null)
            {
                // With no Outlines entry, CreateBookmarks makes an empty collection and adds it to
                // the catalog, so this property never returns null but may add an entry to the
                // document.
                outlines = CreateBookmarks();
            }
            return outlines;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level that was set explicitly or found on an earlier read is returned without
            // looking at the document again.
            if (conformance != PdfConformanceLevel.None)
            {
                return conformance;
            }
            PdfArray outputIntents = Catalog.Get(PdfNamedAction.DecryptString("", 5)) as PdfArray;
            if (outputIntents != null)
            {
                // Each output intent that is a dictionary is checked in array order; elements of
                // other types are skipped, and the first match ends the scan.
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents.GetElement(i) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.Get(PdfNamedAction.DecryptString("", 5)) as PdfName;
                    if (subtype.Value == PdfNamedAction.DecryptString("", 5))
                    {
                        // A Pdf_A1B result from the output intents is not final: it still has to
                        // be confirmed by the XMP check below.
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // Pdf_X1A2001 needs both a matching subtype and a string entry in the document
                    // information dictionary with the expected value.
                    if (subtype.Value == PdfNamedAction.DecryptString("", 5)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 5))
                        && (DocumentInformation.Dictionary.Get(PdfNamedAction.DecryptString("", 5)) as PdfString).Value == PdfNamedAction.DecryptString("", 5))
                    {
                        conformance = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
            // With output intents present, a result of None or Pdf_X1A2001 is returned here; only
            // Pdf_A1B goes on to the XMP check.
            if (outputIntents != null && conformance != PdfConformanceLevel.Pdf_A1B)
            {
                return conformance;
            }

            string partName = PdfNamedAction.DecryptString("", 5);
            string conformanceName = PdfNamedAction.DecryptString("", 5);
            XmlElement metadataStream = DocumentInformation.XmpMetadata.Xmpmeta;
            bool idFound = false;
            // The XMP packet is searched two levels deep: each child of the root element and each
            // of that child's children.
            foreach (XmlNode rdf in metadataStream.ChildNodes)
            {
                foreach (XmlNode prefix in rdf.ChildNodes)
                {
                    // The indexers return null when an attribute is absent, which the null checks
                    // below rely on.
                    XmlAttribute partAttribute = prefix.Attributes[partName];
                    XmlAttribute conformanceAttribute = prefix.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.DecryptString("", 5)
                        && conformanceAttribute.Value == PdfNamedAction.DecryptString("", 5))
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        idFound = true;
                        break;
                    }
                    // The second form matches nodes that carry the same two values as child
                    // elements instead of attributes, tried only when the node's inner XML
                    // contains a marker string.
                    if (prefix.InnerXml.Contains(PdfNamedAction.DecryptString("", 5))
                        && prefix[partName].InnerText == PdfNamedAction.DecryptString("", 5)
                        && prefix[conformanceName].InnerText == PdfNamedAction.DecryptString("", 5))
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        idFound = true;
                        break;
                    }
                }
                if (idFound)
                    break;
            }
            // Without an XMP match the level becomes None, which also discards a Pdf_A1B found
            // from output intents. For example, an intent that gives Pdf_A1B together with XMP
            // lacking these values returns None, and the next read scans again.
            if (idFound == false)
                conformance = PdfConformanceLevel.None;

            return conformance;
        }
        set
        {
            // A value other than None set here is then returned as it stands by the getter,
            // without checking the file.
            conformance = value;
        }
    }

    /// <summary>
    /// OpenFile's stream is copied into memory and disposed by the private constructor, so this
    /// overload keeps no handle to the file, and fileName is kept for SaveToFile to write back to.
    /// </summary>
    public PdfFileDocument(string fileName)
        : this(OpenFile(fileName), true)
    {
        isString = true;
        this.fileName = fileName;
    }
    /// <summary>
    /// Delegates to the stream and password constructor with the opened file, then records the
    /// password in DocumentName and the path in fileName.
    /// </summary>
    public PdfFileDocument(string fileName, string password)
        : this(OpenFile(fileName), password)
    {
        isString = true;
        DocumentName = password;
        this.fileName = fileName;
    }
    /// <summary>
    /// The array is wrapped in a MemoryStream, which the private constructor copies again and then
    /// disposes.
    /// </summary>
    public PdfFileDocument(Byte[] bytes)
        : this(GetSectionBuffered(bytes), true)
    {
        isString = true;
    }
    public PdfFileDocument(Byte[] bytes, string password)
        : this(GetSectionBuffered(bytes), password)
    {
        DocumentName = password;
        isString = true;
    }
    private PdfFileDocument(Stream Input, bool dispose)
    {
        // buffer is a separate scratch stream that SaveToFile saves into before writing to file.
        buffer = new MemoryStream();
        if (Input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
        }
        else
        {
            // The copy is taken before the source is disposed, and Load only ever sees the copy.
            Stream Buffer = GetSectionBuffered(Input);
            if (dispose)
            {
                Input.Dispose();
            }
            Load(Buffer);
        }
    }
    /// <summary>
    /// The caller's stream is copied and left open; it is not disposed here.
    /// </summary>
    public PdfFileDocument(Stream Input)
    {
        buffer = new MemoryStream();
        if (Input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
        }
        else
        {
            Stream Buffer = GetSectionBuffered(Input);
            Load(Buffer);
        }
        isString = true;
    }
    public PdfFileDocument(Stream Input, string password)
    {
        buffer = new MemoryStream();
        if (Input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
        }
        else if (password == null)
        {
            // A null password is rejected here, while the other constructors leave userPassword
            // null, which CheckEncryption treats as an empty password.
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
        }
        else
        {
            // userPassword must be set before Load, because CheckEncryption reads it while the
            // document is parsed.
            userPassword = password;
            Stream Buffer = GetSectionBuffered(Input);
            Load(Buffer);
        }
    }

    ~PdfFileDocument()
    {
        // Dispose(false) skips the page renderers but still clears the fields and closes the
        // loaded stream when isString is set.
        Dispose(false);
    }

    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
        }
        else if (File.Exists(fileName))
        {
            FileInfo fileInfo = new FileInfo(fileName);
            // Read-only files go straight to OpenRead, because a read-write open of such a file
            // throws UnauthorizedAccessException, which the catch below does not handle.
            bool isReadonly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
            if (!isReadonly)
            {
                try
                {
                    // FileShare.Read lets other readers open the file while this stream is open.
                    return (Stream)fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (System.IO.IOException)
                {
                    // An IOException from the read-write open, such as a file another process
                    // holds for writing, falls back to a read-only stream.
                    return (Stream)fileInfo.OpenRead();
                }
            }
            else
            {
                return fileInfo.OpenRead();
            }
        }
        else
        {
            // A path that does not exist raises ArgumentException, not FileNotFoundException.
            throw new ArgumentException(PdfNamedAction.DecryptString("", 1),
                       PdfNamedAction.DecryptString("", 1));
        }
    }
    /// <summary>
    /// The stream wraps the array itself, so it cannot grow and writes to it would change the
    /// caller's bytes; the private constructor only reads it.
    /// </summary>
    private static Stream GetSectionBuffered(Byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
        }
        MemoryStream memoryStream = new MemoryStream(bytes);
        return (Stream)memoryStream;
    }

    public void SaveToFile()
    {
        // Saving into the scratch buffer first runs the before-save event and WriteDocument once
        // before the write to file.
        Save((Stream)buffer);
        // The write target is the in-memory copy in file, not the path, and a stream that cannot
        // be written raises PdfException.
        if (!file.CanWrite)
        {
            throw new PdfException(PdfNamedAction.DecryptString("", 14));
        }
        using (PdfWriter writer = new PdfWriter(file))
        {
            if (FileStructure.IncrementalUpdate)
            {
                // Appending at the end of the stream leaves the original bytes untouched,
                // including any byte ranges that existing signatures cover.
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                // Without incremental update, Save rewrites the whole document into file, opening
                // its own writer on it.
                writer.Position = 0L;
                Save(file);
            }
            // Only instances built from a path have fileName set; for those, the full contents of
            // file are copied back to that path.
            if (!string.IsNullOrEmpty(fileName))
            {
                // FileMode.Open requires the file to still exist, and FileAccess.Write without
                // truncation overwrites the file from its start.
                using (FileStream output = new FileStream(fileName, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)file.Length;
                    file.Position = 0L;
                    byte[] data = new byte[length];
                    file.Read(data, 0, length);
                    output.Write(data, 0, length);
                    output.Flush();
                }
            }
        }
    }

    public void EnsureFormWidget()
    {
        // Does nothing when a form is already cached and never reads the form dictionary, so
        // callers that want to keep an existing form read Form first, as AddFields and GetForm do.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            // The new form is referenced from the catalog so it is written on save.
            Catalog.SetProperty(PdfNamedAction.DecryptString("", 17), new PdfReferenceHolder((IPdfWrapper)form));
            Catalog.SetForm(form);
        }
    }

    internal override bool VerifySignature(string signName)
    {
        // Null and empty names are rejected before the form is loaded.
        if (signName == null || signName == "")
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", 4));
        }
        // Reading Form loads and caches the form and its page widgets on first use.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        // A form whose field list is null or empty is rejected before any lookup.
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.DecryptString("", 4));
        }
        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.DecryptString("", 4), signName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            // The signature entry may be a reference or an inline dictionary, and both forms are
            // resolved here.
            if (fieldDictionary.Get(PdfNamedAction.DecryptString("", 4)) is PdfReferenceHolder)
            {
                signature = (fieldDictionary.Get(PdfNamedAction.DecryptString("", 4)) as PdfReferenceHolder).Object as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.Get(PdfNamedAction.DecryptString("", 4)) as PdfDictionary;
            }
            if (signature == null)
            {
                // A field without a signature dictionary reports false instead of throwing.
                return false;
            }
            PdfArray byteRange = signature.Get(PdfNamedAction.DecryptString("", 4)) as PdfArray;
            if (byteRange == null)
            {
                byteRange = signature.Get(PdfNamedAction.DecryptString("", 4)) as PdfArray;
            }
            // ReadByteRange checks every offset and length against the loaded stream before it
            // reads anything.
            byte[] signedBytes = ReadByteRange(byteRange);
            // For fields [A (signature), B (text), C (signature)] with signName matching A,
            // FindNextSignatureField casts B to null, so A's own bytes are verified below.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signName);
            PdfDictionary nextDictionary = nextField == null ? null : nextField.Dictionary;
            if (nextDictionary != null
                && nextDictionary.Get(PdfNamedAction.DecryptString("", 4)) != null
                && (nextDictionary.Get(PdfNamedAction.DecryptString("", 4)) as PdfString).Value != signName)
            {
                PdfArray nextByteRange = nextDictionary.Get(PdfNamedAction.DecryptString("", 4)) as PdfArray;
                if (nextByteRange == null)
                {
                    nextByteRange = nextDictionary.Get(PdfNamedAction.DecryptString("", 4)) as PdfArray;
                }
                byte[] nextBytes = ReadByteRange(nextByteRange);
                // When the next signature field has a value under this key that differs from
                // signName, that field's byte range is read and passed to the current signature's
                // handler instead of signedBytes.
                return PdfSignatureHandler.Create(signature).Verify(nextBytes);
            }
            return PdfSignatureHandler.Create(signature).Verify(signedBytes);
        }
        catch (Exception)
        {
            // Any failure after the field is found, including ArgumentOutOfRangeException from
            // ReadByteRange, is rethrown as ArgumentException formatted with signName.
            throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 4), signName));
        }
    }

    /// <summary>
    /// Returns the first signature field whose Signature has the given name or whose dictionary
    /// holds that name as a string under a fixed key; non-signature fields are skipped, and null
    /// means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signName)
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
            // The Signature object is checked first, and the dictionary string is used for fields
            // whose Signature name does not match.
            if (field.Signature != null && field.Signature.SignatureName == signName)
            {
                return field;
            }
            if (fieldDictionary != null
                && fieldDictionary.Get(PdfNamedAction.DecryptString("", 0)) != null
                && (fieldDictionary.Get(PdfNamedAction.DecryptString("", 0)) as PdfString).Value == signName)
            {
                return field;
            }
        }
        return null;
    }

    internal bool HasSignature()
    {
        // Throws ApplicationException when the form has no fields, so a document with an empty
        // form never reports false from this method.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.DecryptString("", 14));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            // Signature fields without a kids entry are skipped.
            if (!fieldDictionary.ContainsKey(PdfNamedAction.DecryptString("", 14)))
            {
                continue;
            }
            PdfArray kids = PdfCrossTable.Dereference(fieldDictionary.Get(PdfNamedAction.DecryptString("", 14))) as PdfArray;
            // foreach casts each element of kids to PdfDictionary, so every kid must resolve to a
            // dictionary object.
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.DecryptString("", 14))
                    && (PdfCrossTable.Dereference(kid.Get(PdfNamedAction.DecryptString("", 14))) as PdfString).Value == PdfNamedAction.DecryptString("", 14))
                {
                    // A signature field whose kid holds the expected string value is enough to
                    // return true.
                    return true;
                }
            }
        }
        // Reached when no kid matched; the result then depends only on whether the catalog's form
        // dictionary exists and contains one key.
        PdfDictionary formDictionary = PdfCrossTable.Dereference(Catalog.Get(PdfNamedAction.DecryptString("", 14))) as PdfDictionary;
        if (formDictionary == null || !formDictionary.ContainsKey(PdfNamedAction.DecryptString("", 14)))
        {
            return false;
        }
        return true;
    }

    internal void RemoveSignatureFields()
    {
        // Throws on a form without fields, in the same way as HasSignature.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.DecryptString("", 0));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.DecryptString("", 0)))
            {
                continue;
            }
            PdfArray kids = PdfCrossTable.Dereference(fieldDictionary.Get(PdfNamedAction.DecryptString("", 0))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.DecryptString("", 0))
                    && (PdfCrossTable.Dereference(kid.Get(PdfNamedAction.DecryptString("", 0))) as PdfString).Value == PdfNamedAction.DecryptString("", 0))
                {
                    // Every signature field that has a kid with the expected string value is
                    // removed from FieldsWidget.
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }
        // Unlike HasSignature, the dereferenced form dictionary is used without a null check, so
        // the catalog must hold that entry here.
        PdfDictionary formDictionary = PdfCrossTable.Dereference(Catalog.Get(PdfNamedAction.DecryptString("", 0))) as PdfDictionary;
        if (formDictionary.ContainsKey(PdfNamedAction.DecryptString("", 0)))
        {
            formDictionary.Remove(PdfNamedAction.DecryptString("", 0));
        }
    }

    /// <summary>
    /// Finds the first signature field that matches signName, by dictionary string or by Signature
    /// name, and returns the widget at the next index cast to PdfSignatureFieldWidget.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signName)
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
            bool matches = fieldDictionary != null
                && fieldDictionary.Get(PdfNamedAction.DecryptString("", 7)) != null
                && (fieldDictionary.Get(PdfNamedAction.DecryptString("", 7)) as PdfString).Value == signName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signName;
            }
            if (matches)
            {
                // The next widget may be of another field type, in which case the cast gives null.
                if (i != formWidget.FieldsWidget.Count - 1)
                {
                    return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }
                // A match at the last index returns the matched field itself.
                return field;
            }
        }
        // Without a match, field is whatever the loop left, which is the last widget cast to
        // PdfSignatureFieldWidget.
        return field;
    }

    /// <summary>
    /// Matches fields the way FindNextSignatureField does, then returns the raw signature bytes
    /// produced by PdfSignatureHandler for the first matching field that can be read.
    /// </summary>
    internal byte[] GetSignatureValue(string signName)
    {
        if (signName == null || signName == "")
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", 5));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        // Throws on a form without fields, like the other signature helpers.
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.DecryptString("", 5));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null
                && fieldDictionary.Get(PdfNamedAction.DecryptString("", 5)) != null
                && (fieldDictionary.Get(PdfNamedAction.DecryptString("", 5)) as PdfString).Value == signName;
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
                PdfDictionary signature;
                if (fieldDictionary.Get(PdfNamedAction.DecryptString("", 5)) is PdfReferenceHolder)
                {
                    signature = (fieldDictionary.Get(PdfNamedAction.DecryptString("", 5)) as PdfReferenceHolder).Object as PdfDictionary;
                }
                else
                {
                    signature = fieldDictionary.Get(PdfNamedAction.DecryptString("", 5)) as PdfDictionary;
                }
                IPdfPrimitive contents = signature.Get(PdfNamedAction.DecryptString("", 5));
                // A PdfNull entry returns null at once, without checking later fields.
                if (contents is PdfNull)
                {
                    return null;
                }
                return PdfSignatureHandler.Create(signature).GetSignatureBytes();
            }
            catch
            {
                // An exception for one matching field is swallowed and the search goes on, so null
                // can mean no match, a null entry or only failing matches.
                continue;
            }
        }
        return null;
    }

    internal byte[] GetSignatureDigest(string signName)
    {
        if (signName == null || signName == "")
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", 12));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.DecryptString("", 12));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            // Only the dictionary string entry is compared, not Signature.SignatureName, so a
            // field known only through its Signature object is not found here.
            if (fieldDictionary == null
                || fieldDictionary.Get(PdfNamedAction.DecryptString("", 12)) == null
                || (fieldDictionary.Get(PdfNamedAction.DecryptString("", 12)) as PdfString).Value != signName)
            {
                continue;
            }
            try
            {
                PdfDictionary signature;
                if (fieldDictionary.Get(PdfNamedAction.DecryptString("", 12)) is PdfReferenceHolder)
                {
                    signature = (fieldDictionary.Get(PdfNamedAction.DecryptString("", 12)) as PdfReferenceHolder).Object as PdfDictionary;
                }
                else
                {
                    signature = fieldDictionary.Get(PdfNamedAction.DecryptString("", 12)) as PdfDictionary;
                }
                // Returns the bytes of a string entry of the signature dictionary.
                return (signature.Get(PdfNamedAction.DecryptString("", 12)) as PdfString).GetBytes();
            }
            catch
            {
                // Unlike GetSignatureValue, a failure here raises ArgumentException instead of
                // moving on to the next field.
                throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 12), signName));
            }
        }
        return null;
    }

    /// <summary>
    /// Byte ranges are pairs of start and length. For example, [0 100 300 50] on a 400-byte stream
    /// gives 150 bytes: 100 from offset 0, then 50 from offset 300, stored one after the other. A
    /// trailing odd element is ignored by the integer division.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long sourceLength = file.Length;
        long length = 0;
        // The first pass only validates and totals the ranges, so nothing is allocated for bad
        // input.
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            long start = (byteRange.GetElement(2 * i) as PdfNumber).IntValue;
            long count = (byteRange.GetElement(2 * i + 1) as PdfNumber).IntValue;
            // start and count are held as long, so their sum cannot overflow, and each range must
            // lie within the loaded stream.
            if (start < 0 || count < 0 || start + count > sourceLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            length += count;
            // The total is checked against the stream length and int.MaxValue after each pair, so
            // the int cast of length below cannot overflow.
            if (length > sourceLength || length > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }
        byte[] data = new byte[(int)length];
        int offset = 0;
        // The second pass reads each range into data at the running offset, in array order.
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int count = (byteRange.GetElement(2 * i + 1) as PdfNumber).IntValue;
            ReadFromSource(data, (byteRange.GetElement(2 * i) as PdfNumber).IntValue, offset, count);
            offset += count;
        }
        return data;
    }

    private int ReadFromSource(byte[] data, int position, int offset, int count)
    {
        long current = file.Position;
        // Seeks absolutely to the range start, reads up to count bytes into data at offset, then
        // restores the previous position so other readers of file keep their place.
        file.Seek((long)position, SeekOrigin.Begin);
        int read = file.Read(data, offset, count);
        file.Seek(current, SeekOrigin.Begin);
        return read;
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection with an empty one and registers it as the embedded files
        // of the catalog's Names dictionary, which is created first when absent.
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNamesIfNone();
        Catalog.Names.SetEmbeddedFiles(attachments);
        return attachments;
    }
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces the cached outlines with an empty collection and points the catalog's Outlines
        // entry at it, overwriting any existing entry.
        outlines = new PdfBookmarkCollection();
        Catalog.SetProperty("Outlines", new PdfReferenceHolder((IPdfWrapper)outlines));
        return outlines;
    }

    /// <summary>
    /// Saves PDF document to the specified stream as PDF
    /// </summary>
    /// <param name="stream">The PDF stream.</param>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // The event runs before the save path is chosen, so handlers that change security or
            // file structure affect that choice.
            RaiseBeforePdfSaveEvent();
            // The incremental path is taken only when the encryption state matches how the file
            // was loaded, the encryptor is unmodified, incremental update is on, and the file
            // header still maps to FileStructure.Version.
            if (Security.Enabled == encrypted
                && (!encrypted || !Security.Encryptor.IsModified())
                && FileStructure.IncrementalUpdate
                && this.GetVersion(false) == FileStructure.Version)
            {
                // The source bytes are copied first, and WriteDocument then appends the new
                // objects after them.
                CopySource(writer);
                WriteDocument(writer);
            }
            else
            {
                PdfCrossTable oldCrossTable = CrossTable;
                // A full rewrite goes through a new PdfCrossTable built over the same objects and
                // encrypt dictionary, which must be bound to this document before WriteDocument.
                base.SetCrossTable(new PdfCrossTable(oldCrossTable.Objects, oldCrossTable.EncryptDictionary));
                CrossTable.SetDocument((PdfDocumentBase)this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // The original table is restored even when writing throws, so the in-memory
                    // document keeps the table it was loaded with.
                    base.SetCrossTable(oldCrossTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> formFields)
    {
        // Reading Form first loads any existing form, and an empty one is created only when there
        // are fields to add and none exists.
        if (formFields.Count > 0 && this.Form == null)
        {
            EnsureFormWidget();
        }
        int i = 0;
        int fieldscount = formFields.Count;
        while (i < fieldscount)
        {
            PdfField field = formFields[i];
            // Fields are inserted against page in list order.
            Form.Fields.InsertField(field, page);
            i++;
        }
    }
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> widgetAnnotations)
    {
        // Delegates to Pages.ImportPage, passing along the widget annotation arrays for the
        // imported page.
        PdfPageBase importPage = Pages.ImportPage(document, page, widgetAnnotations);
        return importPage;
    }

    public override PdfDocumentInformation DocumentInfo
    {
        get
        {
            // Cached after the first read, and ReadDocumentInformation may already have filled it
            // during Load, in which case the trailer is not read here.
            if (_documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary infoDictionary = PdfCrossTable.Dereference(trailer.Get(PdfNamedAction.DecryptString("", 10))) as PdfDictionary;
                if (infoDictionary != null)
                {
                    _documentInformation = new PdfDocumentInformation(infoDictionary, Catalog);
                }
                else
                {
                    // Without an information dictionary in the trailer, the base class's
                    // DocumentInformation is used.
                    _documentInformation = base.DocumentInformation;
                }
            }
            return _documentInformation;
        }
    }

    internal override PdfForm GetForm()
    {
        // Unlike Form, this never returns null: when no form could be loaded or created,
        // EnsureFormWidget adds an empty one.
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureFormWidget();
        }
        return Form;
    }
    #region
    public override void Dispose()
    {
        this.Dispose(true);
        // Finalization is suppressed after cleanup, so the finalizer's Dispose(false) never runs a
        // second time.
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        // Forwards to the public override, so both entry points share the isDispose guard.
        this.Dispose();
    }

    private void Dispose(bool isDisposing)
    {
        // The isDispose flag turns every later call into a no-op.
        if (isDispose == false)
        {
            this.isDispose = true;
            if (isDisposing)
            {
                // Page renderers are disposed only on the explicit path, following the dispose
                // pattern, which keeps the finalizer away from other managed objects.
                if (Pages.Count > 0)
                {
                    for (int i = 0; i < Pages.Count; i++)
                    {
                        PdfPageBase page = Pages[i];
                        PdfPageRenderer content = page.RenderPage;
                        if (content != null)
                        {
                            content.Dispose();
                        }
                    }

                }
            }
            // The loaded stream is closed only when isString is set, which the stream and password
            // constructor does not do when it is called directly.
            if (isString && file != null)
            {
                file.Close();
                file.Dispose();
            }
            // These references are cleared on both paths, whether or not the stream was closed.
            file = null;
            form = null;
            MPages = null;
            outlines = null;
        }
    }

    public override void Close(bool isDisposing)
    {
        // m_sections is cleared before the base close runs, and Dispose then clears the rest;
        // CheckEncryption calls this before it throws on a wrong password.
        this.m_sections = null;
        base.Close(isDisposing);
        this.Dispose();
    }
    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>Cloned object.</returns>
    public override object Clone()
    {
        // MemberwiseClone is shallow: the clone shares file, the cross table, the catalog and the
        // cached collections, so disposing either one closes the shared stream when isString is
        // set.
        return this.MemberwiseClone();
    }
    #endregion

    internal void BuildPageIndex()
    {
        // A dictionary under a catalog key is reused or created, and its array is replaced on each
        // call, so repeated saves do not stack entries.
        PdfDictionary indexDictionary = Catalog.Get(PdfNamedAction.DecryptString("", 7)) as PdfDictionary;
        if (indexDictionary == null)
        {
            indexDictionary = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.DecryptString("", 7), indexDictionary);
        }
        PdfArray indexArray = new PdfArray();
        indexDictionary.SetValue(PdfNamedAction.DecryptString("", 7), indexArray);
        IPdfPrimitive pagesReference = Catalog.Get(PdfNamedAction.DecryptString("", 7));
        PdfDictionary pagesDictionary = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pagesDictionary.Get(PdfNamedAction.DecryptString("", 7)) as PdfArray;
        int pageIndex = 0;
        // For each kid, the array receives a starting page index and then a page number element.
        // For example, kids whose arrays hold 3 and 2 entries give [0, first element, 3, second
        // element].
        for (int i = 0; i < kids.Count; i++)
        {
            // The page number for index i comes from pdfPageNumberCollection, and a null entry is
            // replaced by a default PdfPageNumber.
            PdfPageNumber kidPageNumber = pdfPageNumberCollection[i];
            if (kidPageNumber == null)
            {
                kidPageNumber = new PdfPageNumber();
            }
            indexArray.Add(new PdfNumber(pageIndex));
            PdfReferenceHolder kidReference = kids.GetElement(i) as PdfReferenceHolder;
            PdfDictionary kidDictionary = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kidDictionary.Get(PdfNamedAction.DecryptString("", 7)) as PdfArray;
            // The starting index grows by the number of entries in each kid's array.
            pageIndex += kidPages.Count;
            indexArray.Add(((IPdfWrapper)kidPageNumber).Element);
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return encrypted;
        }
    }

    private void Load(Stream streamValue)
    {
        // Readable, seekable streams are required because the parsers and ReadFromSource move
        // around in file; the constructors always pass a MemoryStream.
        if (!streamValue.CanRead || !streamValue.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", 3), PdfNamedAction.DecryptString("", 3));
        }
        file = streamValue;
        PdfMainObjectCollection mainObjects = new PdfMainObjectCollection();
        base.SetMainObjectCollection(mainObjects);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable xTable = new PdfCrossTable(streamValue, (PdfDocumentBase)this);
        // When PdfCrossTable could not parse the cross-reference data itself,
        // PdfCrossReferenceParser builds the object table straight from the stream.
        if (!xTable.CrossReference.IsParsed)
        {
            PdfCrossReferenceParser parser = new PdfCrossReferenceParser(streamValue, xTable.CrossReference);
            Dictionary<long, PdfCrossReference.ObjectInformation> objCollection = parser.Parse();
            xTable.CrossReference.SetObjects(objCollection, xTable);
        }
        base.SetCrossTable(xTable);
        // The steps run in dependency order: CheckEncryption reads the trailer and installs the
        // encryptor on the cross table before CreateCatalog and ReadDocumentInformation read
        // objects, and ReadDocumentInformation uses Catalog.
        encrypted = this.CheckEncryption();
        base.SetCatalog(CreateCatalog());
        ReadDocumentInformation();
        CheckVersion();
        CheckTagged();
    }

    /// <summary>
    /// check tagged document.
    /// </summary>
    private void CheckTagged()
    {
        // Copies a boolean from a catalog dictionary into FileStructure.TaggedPdf; a missing
        // dictionary or key leaves the setting unchanged.
        PdfDictionary markInfo = CrossTable.DocumentCatalog.Get(PdfNamedAction.DecryptString("", 7)) as PdfDictionary;
        if ((markInfo != null) && (markInfo.ContainsKey(PdfNamedAction.DecryptString("", 7))))
        {
            PdfBoolean booleanValue = markInfo.Get(PdfNamedAction.DecryptString("", 7)) as PdfBoolean;
            FileStructure.TaggedPdf = booleanValue.Value;
        }
    }

    /// <summary>
    /// check Version of pdf document.
    /// </summary>
    private void CheckVersion()
    {
        // CheckVersion passes true, so a header that maps to Version1_2 also turns off incremental
        // update at load time, while Save passes false.
        FileStructure.Version = this.GetVersion(true);
    }

    /// <summary>
    /// get version of pdf document.
    /// </summary>
    /// <param name="isSave">is Save</param>
    /// <returns>return value</returns>
    private PdfVersion GetVersion(bool isSave)
    {
        // Version1_5 is the result when the first token lacks the expected prefix or the version
        // token is missing or not recognised.
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(file);
        reader.Position = 0L;
        string header = reader.GetNextToken();
        if (header.StartsWith(PdfNamedAction.DecryptString("", 11)))
        {
            // The version is the token that follows the header prefix, compared against a fixed
            // list in ascending order.
            header = reader.GetNextToken();
            if (header != null)
            {
                if (header == PdfNamedAction.DecryptString("", 11))
                {
                    version = PdfVersion.Version1_0;
                }
                else if (header == PdfNamedAction.DecryptString("", 11))
                {
                    version = PdfVersion.Version1_1;
                }
                else if (header == PdfNamedAction.DecryptString("", 11))
                {
                    version = PdfVersion.Version1_2;
                    if (isSave)
                    {
                        // Only this branch touches FileStructure, and only when isSave is true.
                        FileStructure.IncrementalUpdate = false;
                    }
                }
                else if (header == PdfNamedAction.DecryptString("", 11))
                {
                    version = PdfVersion.Version1_3;
                }
                else if (header == PdfNamedAction.DecryptString("", 11))
                {
                    version = PdfVersion.Version1_4;
                }
                else if (header == PdfNamedAction.DecryptString("", 11))
                {
                    version = PdfVersion.Version1_5;
                }
                else if (header == PdfNamedAction.DecryptString("", 11))
                {
                    version = PdfVersion.Version1_6;
                }
                else if (header == PdfNamedAction.DecryptString("", 11))
                {
                    version = PdfVersion.Version1_7;
                }
            }
        }
        return version;
    }

    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.ReregisterReference((IPdfPrimitive)CrossTable.DocumentCatalog, (IPdfPrimitive)catalog);
        // CheckModified runs on the new wrapper before SetCatalog stores it, so IsDirty is settled
        // when Load finishes.
        CheckModified(catalog);
        return catalog;
    }

    private void CheckModified(PdfDictionary catalog)
    {
        // Each of two catalog entries may be a reference to a dictionary or an inline dictionary,
        // and both forms are checked for either of two keys.
        if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 2)))
        {
            if (catalog.Get(PdfNamedAction.DecryptString("", 2)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog.Get(PdfNamedAction.DecryptString("", 2)) as PdfReferenceHolder;
                PdfDictionary entry = holder.Object as PdfDictionary;
                if (entry != null
                    && (entry.ContainsKey(PdfNamedAction.DecryptString("", 2)) || entry.ContainsKey(PdfNamedAction.DecryptString("", 2))))
                {
                    IsDirty = true;
                }
            }
            else if (catalog.Get(PdfNamedAction.DecryptString("", 2)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.Get(PdfNamedAction.DecryptString("", 2)) as PdfDictionary;
                if (entry.ContainsKey(PdfNamedAction.DecryptString("", 2)) || entry.ContainsKey(PdfNamedAction.DecryptString("", 2)))
                {
                    IsDirty = true;
                }
            }
        }
        // The second check is skipped once IsDirty is already true.
        if (IsDirty)
        {
            return;
        }
        if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 2)))
        {
            if (catalog.Get(PdfNamedAction.DecryptString("", 2)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog.Get(PdfNamedAction.DecryptString("", 2)) as PdfReferenceHolder;
                PdfDictionary entry = holder.Object as PdfDictionary;
                if (entry != null
                    && (entry.ContainsKey(PdfNamedAction.DecryptString("", 2)) || entry.ContainsKey(PdfNamedAction.DecryptString("", 2))))
                {
                    IsDirty = true;
                }
            }
            else if (catalog.Get(PdfNamedAction.DecryptString("", 2)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.Get(PdfNamedAction.DecryptString("", 2)) as PdfDictionary;
                if (entry.ContainsKey(PdfNamedAction.DecryptString("", 2)) || entry.ContainsKey(PdfNamedAction.DecryptString("", 2)))
                {
                    IsDirty = true;
                }
            }
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        // The trailer entry may be a reference or a direct object.
        IPdfPrimitive infoEntry = CrossTable.Trailer.Get(PdfNamedAction.DecryptString("", 17));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceHolder)
            {
                info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                // A direct object is wrapped in a PdfReferenceHolder, so both forms go through
                // PdfCrossTable.Dereference.
                PdfReferenceHolder holder = new PdfReferenceHolder(infoEntry);
                info = PdfCrossTable.Dereference((IPdfPrimitive)holder) as PdfDictionary;
            }
        }
        // XMP values are copied into the dictionary only for encrypted documents that have catalog
        // metadata.
        if (info != null && encrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;
            // Each update runs only when the dictionary already contains the checked key and the
            // XMP value is non-empty and different, so entries the dictionary lacks are not added.
            if (info.ContainsKey(PdfNamedAction.DecryptString("", 17))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.Get(PdfNamedAction.DecryptString("", 17)) as PdfString).Value)
            {
                info.SetValue(PdfNamedAction.DecryptString("", 17), new PdfString(metadata.PDFSchema.GetProducer()));
            }
            if (info.ContainsKey(PdfNamedAction.DecryptString("", 17))
                && metadata.DublinCoreSchema.GetTitle().GetItems() != null
                && metadata.DublinCoreSchema.GetTitle().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetItems()[0] != (info.Get(PdfNamedAction.DecryptString("", 17)) as PdfString).Value)
            {
                info.SetValue(PdfNamedAction.DecryptString("", 17), new PdfString(metadata.DublinCoreSchema.GetTitle().GetItems()[0]));
            }
            if (info.ContainsKey(PdfNamedAction.DecryptString("", 17))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetValue() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetValue() != (info.Get(PdfNamedAction.DecryptString("", 17)) as PdfString).Value)
            {
                info.SetValue(PdfNamedAction.DecryptString("", 17), new PdfString(metadata.DublinCoreSchema.GetCreator().GetValue()));
            }
            if (info.ContainsKey(PdfNamedAction.DecryptString("", 17))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.Get(PdfNamedAction.DecryptString("", 17)) as PdfString).Value)
            {
                info.SetValue(PdfNamedAction.DecryptString("", 17), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }
            if (info.ContainsKey(PdfNamedAction.DecryptString("", 17))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.Get(PdfNamedAction.DecryptString("", 17)) as PdfString).Value)
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                // Dates are written as strings with a fixed format rather than with DateTime's
                // default format.
                info.SetValue(PdfNamedAction.DecryptString("", 17), new PdfString(createDate.ToString(PdfNamedAction.DecryptString("", 17))));
            }
            if (info.ContainsKey(PdfNamedAction.DecryptString("", 17))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.Get(PdfNamedAction.DecryptString("", 17)) as PdfString).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetValue(PdfNamedAction.DecryptString("", 17), new PdfString(modifyDate.ToString(PdfNamedAction.DecryptString("", 17))));
            }
        }
        if (info != null)
        {
            // The wrapper is cached in _documentInformation and replaces info in the PdfObjects
            // registrations, and DocumentInfo later returns it.
            _documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReregisterReference((IPdfPrimitive)info, ((IPdfWrapper)_documentInformation).Element);
        }
    }

    private bool CheckEncryption()
    {
        bool isEncrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptionDict = CrossTable.EncryptDictionary;
        // The checks below run only when the cross table found an encrypt dictionary; otherwise
        // the document counts as unencrypted.
        if (encryptionDict != null)
        {
            if (userPassword == null)
            {
                userPassword = string.Empty;
            }
            IPdfPrimitive ids = trailer.Get(PdfNamedAction.DecryptString("", 9));
            if (ids == null)
            {
                // A missing ID entry in the trailer raises PdfDocumentException, because the
                // password check needs the ID.
                throw new PdfDocumentException(PdfNamedAction.DecryptString("", 9));
            }
            PdfArray idArray = ids as PdfArray;
            // Only the first element of the ID array is passed to CheckPassword.
            PdfString id = idArray.GetElement(0) as PdfString;
            isEncrypted = true;
            PdfSecurityHandler encryptor = new PdfSecurityHandler();
            if (encryptionDict.ContainsKey(PdfNamedAction.DecryptString("", 9)))
            {
                // The boolean given to SetEncryptMetadata is applied before ReadFromDictionary
                // reads the rest of the encrypt dictionary.
                encryptor.SetEncryptMetadata((encryptionDict.Get(PdfNamedAction.DecryptString("", 9)) as PdfBoolean).Value);
            }
            encryptor.ReadFromDictionary(encryptionDict);
            if (!encryptor.CheckPassword(userPassword, id))
            {
                // A wrong password closes the document before PdfDocumentException is thrown.
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.DecryptString("", 9));
            }
            // On success the encrypt dictionary is marked as not encrypted, and the same handler
            // is installed in both Security and the cross table.
            encryptionDict.SetEncrypted(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return isEncrypted;
    }

    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.DecryptString("", 9))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        // The field array is read only when the form dictionary exists and contains the key;
        // otherwise fields stays an empty array.
        if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.DecryptString("", 9)))
        {
            fields = formDictionary.Get(PdfNamedAction.DecryptString("", 9)) as PdfArray;
        }
        // When the catalog has the entry but no fields were found, the dictionary is looked up
        // from the catalog a second time.
        if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 9)) && fields.Count == 0)
        {
            formDictionary = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.DecryptString("", 9))) as PdfDictionary;
        }
        // A null result makes Form create a form only when HasForm is set.
        return formDictionary;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Returns null when the catalog has no Names entry or it does not resolve to a dictionary,
        // and Attachments then creates one.
        PdfDictionary namesDict = PdfCrossTable.Dereference(catalog.Get("Names")) as PdfDictionary;
        return namesDict;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument((PdfDocumentBase)this);
        // BuildPageIndex runs before CrossTable.Save, so the index it writes into the catalog is
        // included in the output.
        if (hasPageNumbers)
        {
            BuildPageIndex();
        }
        CrossTable.Save(writer);
        // The writer state is captured after the cross table has been written and is stored on the
        // base document.
        PdfWriterState state = new PdfWriterState(writer);
        base.SetWriterState(state);
    }

    private void CopySource(PdfWriter writer)
    {
        // Copies the whole loaded stream, starting from position 0, so the incremental save in
        // Save appends after the original bytes.
        long length = file.Length;
        byte[] data = new byte[length];
        file.Position = 0L;
        file.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole input from position 0, drops trailing zero bytes and writes the rest into a
    /// new expandable MemoryStream, leaving its position at the end. For example, a file ending in
    /// %%EOF followed by three zero bytes gives a stream three bytes shorter.
    /// </summary>
    private Stream GetSectionBuffered(Stream Input)
    {
        byte[] data = new byte[Input.Length];
        Input.Position = 0L;
        Input.Read(data, 0, data.Length);
        int last = data.Length - 1;
        // Scans backward past trailing zero bytes, so last ends on the final non-zero byte.
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(trimmed, 0, trimmed.Length);
        return memoryStream;
    }
}
