/*
 * Loads an existing PDF from a file path, a byte array or a seekable stream, exposes its form,
 * attachments, bookmarks, document information, conformance level and signatures, and writes it
 * back either appended to the original bytes or rewritten in full. Every constructor ends in Load.
 * Load copies the input into a memory stream without its trailing zero bytes and keeps that copy
 * in enz. It then parses the cross table, checks encryption with the password held in eny, and
 * builds the catalog, document information, version and tag flag in that order. Form, Attachments,
 * Bookmarks and DocumentInformation are resolved on first access and cached in fields. The
 * signature methods read byte ranges back from enz, so they need the document to be open, because
 * ReleaseResources clears enz and the cached objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Annotations;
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
    /// Backed by eop. During loading, CheckBusyEntries sets it to true when a checked catalog
    /// dictionary has one of the looked-up keys, and nothing in this class sets it back to false.
    /// </summary>
    internal bool IsBusy
    {
        get { return eop; }
        set { eop = value; }
    }

    /// <summary>
    /// Returns eom unchanged; numbers added through AddPageNumber go into the separate collection
    /// eon instead.
    /// </summary>
    public override PdfPageNumber GetPageNumber()
    {
        return eom;
    }

    /// <summary>
    /// Creates eon on first use and sets eoo, which makes the next WriteDocument call
    /// RebuildPageTree before the cross table is written.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber pageNumber)
    {
        if (eon == null)
        {
            eon = new PdfPageNumberCollection();
        }

        eoo = true;
        eon.Add(pageNumber);
    }

    /// <summary>
    /// Plain accessor over eok; the constructors that take a password store that password here
    /// after loading.
    /// </summary>
    internal string Title
    {
        get { return eok; }
        set { eok = value; }
    }

    /// <summary>
    /// Built once and cached in eoj. When GetEmbeddedFiles yields no dictionary, CreateAttachments
    /// makes an empty collection and hands it to the catalog; otherwise the collection wraps the
    /// existing dictionary.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (eoj == null)
            {
                PdfDictionary container = GetEmbeddedFiles();
                if (container == null)
                {
                    CreateAttachments();
                }
                else
                {
                    // The new wrapper is passed to Catalog.ᜀ, as the newly created form and the
                    // cached form are in the Form getter.
                    eoj = new PdfAttachmentCollection(container, CrossTable);
                    Catalog.ᜀ(eoj);
                }
            }

            return eoj;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale survive. Any other stored value reads back as RGB, and setting
    /// any other value stores RGB, so the getter and setter agree on the fallback.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (eoi == PdfColorSpace.RGB || eoi == PdfColorSpace.CMYK || eoi == PdfColorSpace.GrayScale)
            {
                return eoi;
            }

            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                eoi = value;
                return;
            }

            eoi = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// When true, the Form getter creates a new form and stores a reference to it in the catalog if
    /// the catalog has no form dictionary.
    /// </summary>
    public bool IsIncremental
    {
        get { return eos; }
        set { eos = value; }
    }

    /// <summary>
    /// Resolved once into eob. An existing form dictionary is wrapped, and unless PdfPageBase.pye
    /// is set, pzn is called on every page that is a PdfPageWidget. With no dictionary and
    /// IsIncremental set, a new empty form is created and referenced from the catalog. If eob is
    /// still null, the fields are looked for among page annotations.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (eob == null)
            {
                PdfDictionary dictionary = GetAcroForm();
                if (dictionary != null)
                {
                    eob = new PdfFormWidget(dictionary, CrossTable);
                    Catalog.ᜀ(eob);
                    if (!PdfPageBase.pye)
                    {
                        // The pages are reached through the document that owns the form's cross
                        // table, cast to PdfFileDocument, and the count is read again on each
                        // iteration.
                        for (int pageIndex = 0; pageIndex < (eob.CrossTable.ᜍ() as PdfFileDocument).Pages.Count; pageIndex++)
                        {
                            PdfPageWidget pageWidget = (eob.CrossTable.ᜍ() as PdfFileDocument).Pages[pageIndex] as PdfPageWidget;
                            if (pageWidget != null)
                            {
                                pageWidget.pzn();
                            }
                        }
                    }
                }
                else if (IsIncremental)
                {
                    eob = new PdfFormWidget(CrossTable);
                    Catalog.ᜁ(Pdf3DAnnotation.b("", 5), new PdfReference((IPdfWrapper)eob));
                    Catalog.ᜀ(eob);
                }

                // eoc is set before the scan, so a document whose annotations produce no fields is
                // scanned only once even though eob stays null.
                if (eob == null && !eoc)
                {
                    eoc = true;
                    LoadFieldsFromAnnotations();
                }
            }

            return eob;
        }
    }

    /// <summary>
    /// Builds a form from page annotations when the catalog has none, and returns at once when
    /// PdfPageBase.pye is set. For each PdfPageWidget page, each terminal annotation is turned into
    /// a field by a local form's FieldsWidget.ᜀ, and annotations that give null are skipped. The
    /// real form eob is created and registered only when the first field appears, so a document
    /// without such annotations keeps eob null.
    /// </summary>
    private void LoadFieldsFromAnnotations()
    {
        // Used only to build fields; this local form is never registered or returned.
        PdfFormWidget form = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.pye)
        {
            return;
        }

        for (int pageIndex = 0; pageIndex < Pages.Count; pageIndex++)
        {
            if (!(Pages[pageIndex] is PdfPageWidget))
            {
                continue;
            }

            PdfPageWidget pageWidget = Pages[pageIndex] as PdfPageWidget;
            foreach (PdfDictionary annotation in pageWidget.TerminalAnnotation)
            {
                field = form.FieldsWidget.ᜀ(annotation);
                if (field == null)
                {
                    continue;
                }

                if (eob == null)
                {
                    eob = new PdfFormWidget(CrossTable);
                    Catalog.ᜀ(eob);
                }

                // Each accepted annotation adds one entry to TerminalFields and one field to
                // FieldsWidget.
                eob.TerminalFields.Add(annotation);
                eob.FieldsWidget.ᜀ(field);
            }
        }
    }

    /// <summary>
    /// When the catalog has the looked-up entry and nothing is cached, the entry is passed through
    /// iq.ᜂ, wrapped in a collection, and ᜈ is called on that collection. If eod is still null
    /// afterwards, CreateBookmarks makes an empty collection and references it from the catalog, so
    /// merely reading this property on a document without that entry adds one.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (Catalog.ᜆ(Pdf3DAnnotation.b("", 16)) && eod == null)
            {
                PdfDictionary container = iq.ᜂ(Catalog.ᜈ(Pdf3DAnnotation.b("", 16))) as PdfDictionary;
                eod = new PdfBookmarkCollection(container, CrossTable);
                eod.ᜈ();
            }

            if (eod == null)
            {
                eod = CreateBookmarks();
            }

            return eod;
        }
    }

    /// <summary>
    /// Creates the sprᠩ helper for this document on the first call and returns the same instance on
    /// every later call.
    /// </summary>
    internal sprᠩ GetDocumentHelper()
    {
        if (eot == null)
        {
            eot = new sprᠩ(this);
        }

        return eot;
    }

    /// <summary>
    /// A level set through the setter, or found by an earlier read, is returned without another
    /// search. Otherwise the catalog entry is scanned as a list of dictionaries: one subtype match
    /// gives Pdf_A1B, and a second match that also needs a document-information string of a fixed
    /// value gives Pdf_X1A2001. A None result is not cached, so every read of a document with no
    /// level repeats the search.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (eor != PdfConformanceLevel.None)
            {
                return eor;
            }

            sprẩ outputIntents = Catalog.ᜈ(Pdf3DAnnotation.b("", 16)) as sprẩ;
            if (outputIntents != null)
            {
                // Elements that are not dictionaries are skipped, and the loop stops at the first
                // element that sets a level.
                for (int i = 0; i < outputIntents.ᜈ(); i++)
                {
                    PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }

                    cb subtype = intent.ᜈ(Pdf3DAnnotation.b("", 16)) as cb;
                    if (subtype.ᜅ() == Pdf3DAnnotation.b("", 16))
                    {
                        eor = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.ᜅ() == Pdf3DAnnotation.b("", 16) && DocumentInformation.Dictionary.ᜆ(Pdf3DAnnotation.b("", 16)))
                    {
                        PdfString version = DocumentInformation.Dictionary.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfString;
                        if (version.ᜆ() == Pdf3DAnnotation.b("", 16))
                        {
                            eor = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP search runs when there is no list or when the list gave Pdf_A1B. A
            // Pdf_X1A2001 found in the list is returned without it.
            if (outputIntents == null || eor == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = Pdf3DAnnotation.b("", 16);
                string conformanceName = Pdf3DAnnotation.b("", 16);
                XmlElement xmlMetadata = DocumentInformation.XmpMetadata.Xmpmeta;
                bool findLevelAndVersion = false;
                // Walks two levels, each child of the XMP root and then each of that child's
                // children. A node matches through two attributes with the expected part and
                // conformance values, or through child elements of those names whose inner text
                // has those values. The first match ends both loops through findLevelAndVersion.
                foreach (XmlNode node in xmlMetadata.ChildNodes)
                {
                    foreach (XmlNode propertyNode in node.ChildNodes)
                    {
                        XmlAttribute partAttribute = propertyNode.Attributes[partName];
                        XmlAttribute conformanceAttribute = propertyNode.Attributes[conformanceName];
                        if (partAttribute != null && conformanceAttribute != null
                            && partAttribute.Value == Pdf3DAnnotation.b("", 16)
                            && conformanceAttribute.Value == Pdf3DAnnotation.b("", 16))
                        {
                            eor = PdfConformanceLevel.Pdf_A1B;
                            findLevelAndVersion = true;
                            break;
                        }

                        if (propertyNode.InnerXml.Contains(Pdf3DAnnotation.b("", 16))
                            && propertyNode[partName] != null
                            && propertyNode[partName].InnerText == Pdf3DAnnotation.b("", 16)
                            && propertyNode[conformanceName] != null
                            && propertyNode[conformanceName].InnerText == Pdf3DAnnotation.b("", 16))
                        {
                            eor = PdfConformanceLevel.Pdf_A1B;
                            findLevelAndVersion = true;
                            break;
                        }
                    }

                    if (findLevelAndVersion)
                    {
                        break;
                    }
                }

                // Resetting to None here means that a Pdf_A1B found in the list above is dropped
                // when the metadata does not confirm it.
                if (!findLevelAndVersion)
                {
                    eor = PdfConformanceLevel.None;
                }
            }

            return eor;
        }
        set
        {
            eor = value;
        }
    }

    /// <summary>
    /// OpenFile opens the file, and the private constructor copies it into memory and then disposes
    /// the file stream. eoe makes ReleaseResources close the in-memory copy, and eoq keeps the path
    /// for WriteToFile.
    /// </summary>
    public PdfFileDocument(string filename)
        : this(OpenFile(filename), true)
    {
        eoe = true;
        eoq = filename;
    }

    /// <summary>
    /// Goes through the stream-and-password constructor, which puts the password in eny before Load
    /// checks encryption; Title receives the same password afterwards.
    /// </summary>
    public PdfFileDocument(string filename, string password)
        : this(OpenFile(filename), password)
    {
        eoe = true;
        Title = password;
        eoq = filename;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, which the private constructor copies, trimmed, and
    /// then disposes.
    /// </summary>
    public PdfFileDocument(byte[] data)
        : this(CreateStream(data), true)
    {
        eoe = true;
    }

    public PdfFileDocument(byte[] data, string password)
        : this(CreateStream(data), password)
    {
        Title = password;
        eoe = true;
    }

    /// <summary>
    /// Shared path for path and byte-array input. Trimming copies the data first, so the source can
    /// be disposed before Load parses the copy. A null stream throws ArgumentNullException.
    /// </summary>
    private PdfFileDocument(Stream stream, bool disposeSource)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 8));
        }

        Stream trimmed = TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }

        Load(trimmed);
    }

    /// <summary>
    /// The caller's stream is read but not disposed. Load works on the trimmed copy, and eoe lets
    /// disposal close that copy.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 6));
        }

        Stream trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
        eoe = true;
    }

    /// <summary>
    /// A null password throws here instead of being treated as empty. CheckEncryption substitutes
    /// an empty string only when eny is still null, which is the case for the overloads without a
    /// password.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 3));
        }

        if (password == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 3));
        }

        // eny has to be set before Load, because CheckEncryption runs inside Load and reads it.
        eny = password;
        Stream trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
    }

    /// <summary>
    /// Finalizer path. It passes false, so page renderers are left alone, but enz is still closed
    /// when eoe is set.
    /// </summary>
    ~PdfFileDocument()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException.
    /// Read-only files are opened with OpenRead. Other files are opened for reading with
    /// FileShare.Read, and OpenRead is tried instead if that open raises IOException.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 12));
        }

        if (!File.Exists(filename))
        {
            throw new ArgumentException(Pdf3DAnnotation.b("", 12), Pdf3DAnnotation.b("", 12));
        }

        FileInfo fileInfo = new FileInfo(filename);
        bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
        {
            return fileInfo.OpenRead();
        }

        try
        {
            return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return fileInfo.OpenRead();
        }
    }

    /// <summary>
    /// A null array throws. MemoryStream(byte[]) wraps the array as given rather than copying it.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 0));
        }

        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves into eoh first, then requires enz to be writable and writes into enz. For an
    /// incremental update it passes writer.ᜅ() to writer.ᜁ and appends through WriteDocument; for a
    /// full rewrite it passes 0 and calls Save on enz. When a path was kept in eoq, all of enz is
    /// then copied into that file.
    /// </summary>
    public void WriteToFile()
    {
        Save(eoh);
        if (!enz.CanWrite)
        {
            throw new PdfException(Pdf3DAnnotation.b("", 6));
        }

        using (PdfWriter writer = new PdfWriter(enz))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                Save(enz);
            }

            // Documents loaded from a stream or a byte array have no path, so the output stays
            // only in enz.
            if (string.IsNullOrEmpty(eoq))
            {
                return;
            }

            // FileMode.Open requires the file to exist, and its bytes are overwritten from the
            // start. The length is cast to int for the single buffer.
            using (FileStream file = new FileStream(eoq, FileMode.Open, FileAccess.Write))
            {
                int length = (int)enz.Length;
                enz.Position = 0L;
                byte[] data = new byte[length];
                enz.Read(data, 0, length);
                file.Write(data, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached. Otherwise it creates an empty form, references
    /// it from the catalog and registers it with Catalog.ᜀ. It tests the field eob rather than the
    /// Form getter, so it never starts a form or annotation lookup.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (eob != null)
        {
            return;
        }

        eob = new PdfFormWidget(CrossTable);
        Catalog.ᜁ(Pdf3DAnnotation.b("", 0), new PdfReference((IPdfWrapper)eob));
        Catalog.ᜀ(eob);
    }

    /// <summary>
    /// The same check as ValidateSignature, with validate set to false.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        return CheckSignature(signatureName, false);
    }

    internal bool ValidateSignature(string signatureName)
    {
        return CheckSignature(signatureName, true);
    }

    /// <summary>
    /// Finds the named signature field, reads the bytes its byte range covers from enz, and checks
    /// them with the object sprᨵ.ᜀ builds from the signature dictionary. If FindNextSignatureField
    /// returns a field whose name entry differs from signatureName, the data read from that field's
    /// byte ranges is checked against this field's signature instead. A null or empty name throws
    /// ArgumentException, and a form without fields or an unknown name throws ApplicationException.
    /// </summary>
    internal bool CheckSignature(string signatureName, bool validate)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(Pdf3DAnnotation.b("", 9));
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(Pdf3DAnnotation.b("", 9));
        }

        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(Pdf3DAnnotation.b("", 9), signatureName));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            PdfDictionary signature;
            // The signature entry may be an indirect reference or a direct dictionary, so both
            // forms are resolved.
            if (fieldDictionary.ᜈ(Pdf3DAnnotation.b("", 9)) is PdfReference)
            {
                signature = (fieldDictionary.ᜈ(Pdf3DAnnotation.b("", 9)) as PdfReference).ᜅ() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.ᜈ(Pdf3DAnnotation.b("", 9)) as PdfDictionary;
            }

            // A field without a signature dictionary gives false rather than an exception.
            if (signature == null)
            {
                result = false;
            }
            else
            {
                sprẩ byteRange = signature.ᜈ(Pdf3DAnnotation.b("", 9)) as sprẩ;
                if (byteRange == null)
                {
                    byteRange = signature.ᜈ(Pdf3DAnnotation.b("", 9)) as sprẩ;
                }

                byte[] signedData = ReadByteRanges(byteRange);
                PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
                PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
                if (nextDictionary != null
                    && nextDictionary.ᜈ(Pdf3DAnnotation.b("", 9)) != null
                    && (nextDictionary.ᜈ(Pdf3DAnnotation.b("", 9)) as PdfString).ᜆ() != signatureName)
                {
                    sprẩ nextByteRange = nextDictionary.ᜈ(Pdf3DAnnotation.b("", 9)) as sprẩ;
                    if (nextByteRange == null)
                    {
                        nextByteRange = nextDictionary.ᜈ(Pdf3DAnnotation.b("", 9)) as sprẩ;
                    }

                    byte[] nextData = ReadByteRanges(nextByteRange);
                    result = sprᨵ.ᜀ(signature, validate).ᜀ(nextData);
                }
                else
                {
                    result = sprᨵ.ᜀ(signature, validate).ᜀ(signedData);
                }
            }
        }
        catch (Exception)
        {
            // Any failure while resolving, reading or checking, including an out-of-range byte
            // range, is rethrown as ArgumentException that carries the signature name.
            throw new ArgumentException(string.Format(Pdf3DAnnotation.b("", 9), signatureName));
        }

        return result;
    }

    /// <summary>
    /// Returns the first signature field whose loaded Signature has the given name, or whose
    /// dictionary's name string equals it. Fields of other types are skipped, and null means no
    /// match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }

            if (dictionary != null
                && dictionary.ᜈ(Pdf3DAnnotation.b("", 3)) != null
                && (dictionary.ᜈ(Pdf3DAnnotation.b("", 3)) as PdfString).ᜆ() == signatureName)
            {
                return field;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true at the first signature field whose list holds a dictionary with an entry equal
    /// to a fixed name. Failing that, it returns whether the catalog dictionary read into
    /// permissions has a key, and false when there is no such dictionary. A form with no fields
    /// throws ApplicationException instead of returning false.
    /// </summary>
    internal bool HasAnySignature()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(Pdf3DAnnotation.b("", 13));
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            // Signature fields without the list entry cannot match and are skipped.
            if (!dictionary.ᜆ(Pdf3DAnnotation.b("", 13)))
            {
                continue;
            }

            sprẩ references = iq.ᜂ(dictionary.ᜈ(Pdf3DAnnotation.b("", 13))) as sprẩ;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ(Pdf3DAnnotation.b("", 13))
                    && (iq.ᜂ(reference.ᜈ(Pdf3DAnnotation.b("", 13))) as PdfString).ᜆ() == Pdf3DAnnotation.b("", 13))
                {
                    return true;
                }
            }
        }

        PdfDictionary permissions = iq.ᜂ(Catalog.ᜈ(Pdf3DAnnotation.b("", 13))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }

        return permissions.ᜆ(Pdf3DAnnotation.b("", 13));
    }

    /// <summary>
    /// Removes from the form's field list each signature field whose list holds a dictionary that
    /// passes the same test HasAnySignature uses. It then removes the key from the catalog
    /// dictionary read into permissions when that key is present.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(Pdf3DAnnotation.b("", 2));
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ᜆ(Pdf3DAnnotation.b("", 2)))
            {
                continue;
            }

            sprẩ references = iq.ᜂ(dictionary.ᜈ(Pdf3DAnnotation.b("", 2))) as sprẩ;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ(Pdf3DAnnotation.b("", 2))
                    && (iq.ᜂ(reference.ᜈ(Pdf3DAnnotation.b("", 2))) as PdfString).ᜆ() == Pdf3DAnnotation.b("", 2))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary permissions = iq.ᜂ(Catalog.ᜈ(Pdf3DAnnotation.b("", 2))) as PdfDictionary;
        if (permissions.ᜆ(Pdf3DAnnotation.b("", 2)))
        {
            permissions.ᜇ(Pdf3DAnnotation.b("", 2));
        }
    }

    /// <summary>
    /// Finds the first signature field that matches by dictionary name or by loaded signature name,
    /// and returns the field after it cast to PdfSignatureFieldWidget, which is null when that
    /// neighbour is another kind of field. For fields A, B and C, the name of A gives B and the
    /// name of C gives C itself. With no match, the result is the last field's cast, and an empty
    /// list gives null.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.ᜈ(Pdf3DAnnotation.b("", 13)) != null
                && (dictionary.ᜈ(Pdf3DAnnotation.b("", 13)) as PdfString).ᜆ() == signatureName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
            }

            if (!matches)
            {
                continue;
            }

            if (index != form.FieldsWidget.Count - 1)
            {
                return form.FieldsWidget[index + 1] as PdfSignatureFieldWidget;
            }

            return field;
        }

        return field;
    }

    /// <summary>
    /// Returns the bytes from sprᨵ.ᜀ(signature).ᜄ() for the first signature field that matches by
    /// dictionary name or loaded signature name. It returns null when no field matches or when the
    /// contents entry is a sprᵡ. An exception for one matching field is swallowed, and the search
    /// continues with later fields.
    /// </summary>
    internal byte[] GetSignatureValue(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(Pdf3DAnnotation.b("", 13));
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(Pdf3DAnnotation.b("", 13));
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.ᜈ(Pdf3DAnnotation.b("", 13)) != null
                && (dictionary.ᜈ(Pdf3DAnnotation.b("", 13)) as PdfString).ᜆ() == signatureName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
            }

            if (!matches)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (dictionary.ᜈ(Pdf3DAnnotation.b("", 13)) is PdfReference)
                {
                    signature = (dictionary.ᜈ(Pdf3DAnnotation.b("", 13)) as PdfReference).ᜅ() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.ᜈ(Pdf3DAnnotation.b("", 13)) as PdfDictionary;
                }

                IPdfPrimitive contents = signature.ᜈ(Pdf3DAnnotation.b("", 13));
                if (contents is sprᵡ)
                {
                    return null;
                }

                return sprᨵ.ᜀ(signature).ᜄ();
            }
            catch
            {
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike GetSignatureValue, it matches only on the dictionary's name string, not on the loaded
    /// Signature, and a failure while reading the matching field throws ArgumentException instead
    /// of moving on. It returns the ᜎ() bytes of a string entry of the signature dictionary, or
    /// null when no field matches.
    /// </summary>
    internal byte[] GetSignatureDigest(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(Pdf3DAnnotation.b("", 16));
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(Pdf3DAnnotation.b("", 16));
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null
                || dictionary.ᜈ(Pdf3DAnnotation.b("", 16)) == null
                || (dictionary.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfString).ᜆ() != signatureName)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (dictionary.ᜈ(Pdf3DAnnotation.b("", 16)) is PdfReference)
                {
                    signature = (dictionary.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfReference).ᜅ() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfDictionary;
                }

                return (signature.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfString).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DAnnotation.b("", 16), signatureName));
            }
        }

        return null;
    }

    /// <summary>
    /// Element 2i is a start offset and element 2i+1 a length, for i below ᜈ()/2 with integer
    /// division, so an odd trailing element is ignored. Every pair is checked against enz.Length
    /// before anything is allocated. For elements 0, 100, 200, 50 in a 300-byte stream the total is
    /// 150 and the buffer holds 150 bytes, while a pair 280, 30 throws because 310 exceeds 300.
    /// </summary>
    private byte[] ReadByteRanges(sprẩ byteRange)
    {
        long streamLength = enz.Length;
        long total = 0L;
        for (int i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            int start = (byteRange.ᜂ(2 * i) as sprῑ).ᜀ();
            int length = (byteRange.ᜂ(2 * i + 1) as sprῑ).ᜀ();
            // The sum is taken in long, so a start and a length near int.MaxValue cannot wrap
            // around and pass the check.
            if (start < 0 || length < 0 || (long)start + length > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }

            total += length;
            // The running total is bounded too, so pairs that each fit but together exceed the
            // stream are rejected.
            if (total > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }

        byte[] data = new byte[(int)total];
        int offset = 0;
        // Each pair is read through ReadAt, which puts enz back at its earlier position
        // afterwards.
        for (int i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            ReadAt(data, (byteRange.ᜂ(2 * i) as sprῑ).ᜀ(), offset, (byteRange.ᜂ(2 * i + 1) as sprῑ).ᜀ());
            offset = (byteRange.ᜂ(2 * i + 1) as sprῑ).ᜀ();
        }

        return data;
    }

    /// <summary>
    /// Seeks to position, reads up to count bytes into buffer at offset, and seeks back to where
    /// enz was. It returns the byte count from Stream.Read, which can be smaller than count.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long currentPosition = enz.Position;
        enz.Seek(position, SeekOrigin.Begin);
        int read = enz.Read(buffer, offset, count);
        enz.Seek(currentPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces eoj with a new empty collection, calls Catalog.ᜇ(), and passes the collection to
    /// the object that Catalog.ᜁ() returns. Any collection cached before is dropped.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        eoj = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(eoj);
        return eoj;
    }

    /// <summary>
    /// Replaces eod with an empty collection and stores an indirect reference to it in the catalog.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        eod = new PdfBookmarkCollection();
        Catalog.ᜁ(Pdf3DAnnotation.b("", 8), new PdfReference((IPdfWrapper)eod));
        return eod;
    }

    /// <summary>
    /// Chooses between appending and rewriting. The original bytes are copied and WriteDocument
    /// appends after them only when the encryption state matches eoa, an encrypted file's encryptor
    /// reports false from ihk(), incremental update is on and the file's version is unchanged.
    /// Otherwise a new iq built from the current one's ᜉ() and ᜇ() is installed while WriteDocument
    /// runs, and the original is put back in finally, even if writing throws.
    /// </summary>
    public override void Save(Stream stream)
    {
        iq crossTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            ᜨ();
            // GetVersion(false) reads the header again without turning incremental update off, so
            // this comparison leaves FileStructure unchanged.
            bool rewrite = Security.Enabled != eoa
                || (eoa && Security.Encryptor.ihk())
                || !FileStructure.IncrementalUpdate
                || GetVersion(false) != FileStructure.Version;
            if (!rewrite)
            {
                WriteOriginalData(writer);
                WriteDocument(writer);
                return;
            }

            crossTable = CrossTable;
            base.ᜀ(new iq(crossTable.ᜉ(), crossTable.ᜇ()));
            CrossTable.ᜂ(this);
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                base.ᜀ(crossTable);
            }
        }
    }

    /// <summary>
    /// Creates a form first when there are fields to add and none exists. It then adds each field
    /// through Form.Fields.ᜀ with the target page, and an empty list adds nothing and creates no
    /// form.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            EnsureFormWidget();
        }

        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    /// <summary>
    /// Passes the target document, the page and the reference lists unchanged to Pages.ᜀ.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<sprẩ> references)
    {
        return Pages.ᜀ(document, page, references);
    }

    /// <summary>
    /// Cached in eog, which LoadDocumentInformation normally fills during Load. If it is still
    /// null, the trailer entry is looked up again, and the base class's information object is used
    /// when no dictionary is found.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (eog == null)
            {
                PdfDictionary trailer = CrossTable.ᜋ();
                PdfDictionary info = iq.ᜂ(trailer.ᜈ(Pdf3DAnnotation.b("", 15))) as PdfDictionary;
                if (info == null)
                {
                    eog = base.DocumentInformation;
                }
                else
                {
                    eog = new PdfDocumentInformation(info, Catalog);
                }
            }

            return eog;
        }
    }

    /// <summary>
    /// Unlike Form, this never returns null. EnsureFormWidget creates a form when none was found,
    /// and Form then returns the cached eob.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureFormWidget();
        }

        return Form;
    }

    /// <summary>
    /// Suppresses finalization because ReleaseResources has already run with disposing set to true.
    /// </summary>
    public override void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Runs only once, guarded by eof. Only the call from Dispose disposes each page's renderer,
    /// while both paths close enz when eoe is set. Clearing enz, eob, MPages and eod afterwards
    /// means later signature reads or saves have no stream to use.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (eof)
        {
            return;
        }

        eof = true;
        if (disposing)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                sprᤡ renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }

        if (eoe && enz != null)
        {
            enz.Close();
            enz.Dispose();
        }

        enz = null;
        eob = null;
        MPages = null;
        eod = null;
    }

    /// <summary>
    /// Clears m_sections, lets the base class close, and then disposes whatever closeCompletely is.
    /// </summary>
    public override void Close(bool closeCompletely)
    {
        m_sections = null;
        base.Close(closeCompletely);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow: the copy shares enz, the cross table and every cached object, so
    /// disposing either instance closes the shared stream when eoe is set.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Replaces the number list in the catalog dictionary read into pageLabels, creating that
    /// dictionary if it is missing. For each element of kids, it appends the running page index and
    /// then the wrapped PdfPageNumber from eon[i], or a default one when that slot is null, and
    /// adds the kid's own kidPages.ᜈ() to the index. Kids with 3 and 2 entries give 0, first
    /// number, 3, second number.
    /// </summary>
    internal void RebuildPageTree()
    {
        PdfDictionary pageLabels = Catalog.ᜈ(Pdf3DAnnotation.b("", 3)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.ᜀ(Pdf3DAnnotation.b("", 3), pageLabels);
        }

        sprẩ nums = new sprẩ();
        pageLabels.ᜀ(Pdf3DAnnotation.b("", 3), nums);
        IPdfPrimitive pagesEntry = Catalog.ᜈ(Pdf3DAnnotation.b("", 3));
        PdfDictionary pages = CrossTable.ᜄ(pagesEntry) as PdfDictionary;
        sprẩ kids = pages.ᜈ(Pdf3DAnnotation.b("", 3)) as sprẩ;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜈ(); i++)
        {
            PdfPageNumber pageNumber = eon[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }

            nums.ᜃ(new sprῑ(pageIndex));
            PdfReference reference = kids.ᜂ(i) as PdfReference;
            PdfDictionary kid = CrossTable.ᜄ(reference) as PdfDictionary;
            sprẩ kidPages = kid.ᜈ(Pdf3DAnnotation.b("", 3)) as sprẩ;
            pageIndex += kidPages.ᜈ();
            nums.ᜃ(((IPdfWrapper)pageNumber).ᜀ());
        }
    }

    internal override bool IsEncrypted
    {
        get { return eoa; }
    }

    /// <summary>
    /// Needs a readable, seekable stream and keeps it in enz for later version reads, signature
    /// reads and saves. When ᜌ().ᜍ of the new cross table is false, a ta parser produces entries
    /// that are fed back into it before the table is installed. Encryption is checked before the
    /// catalog is created, so the encryptor is already in the cross table, and the catalog exists
    /// before document information and the version are read, because both use Catalog.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(Pdf3DAnnotation.b("", 5), Pdf3DAnnotation.b("", 5));
        }

        enz = stream;
        sprឡ objects = new sprឡ();
        base.ᜀ(objects);
        m_sections = new PdfSectionCollection(this);
        iq crossTable = new iq(stream, this);
        if (!crossTable.ᜌ().ᜍ)
        {
            ta parser = new ta(stream, crossTable.ᜌ());
            Dictionary<long, sprផ.sy> entries = parser.ᜀ();
            crossTable.ᜌ().ᜀ(entries, crossTable);
        }

        base.ᜀ(crossTable);
        eoa = CheckEncryption();
        base.ᜀ(CreateCatalog());
        LoadDocumentInformation();
        ReadVersion();
        ReadTaggedFlag();
    }

    /// <summary>
    /// Sets FileStructure.TaggedPdf from a boolean entry of a dictionary under CrossTable.ᜊ(), and
    /// keeps the default when either is missing.
    /// </summary>
    private void ReadTaggedFlag()
    {
        PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(Pdf3DAnnotation.b("", 7)) as PdfDictionary;
        if (markInfo != null && markInfo.ᜆ(Pdf3DAnnotation.b("", 7)))
        {
            PdfBoolean marked = markInfo.ᜈ(Pdf3DAnnotation.b("", 7)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    /// <summary>
    /// Passes true, so a header that matches the Version1_2 case also switches incremental update
    /// off.
    /// </summary>
    private void ReadVersion()
    {
        FileStructure.Version = GetVersion(true);
    }

    /// <summary>
    /// Rewinds through sprΌ to offset 0 and reads from enz. If the first token lacks the expected
    /// prefix, or nothing follows it, Version1_5 is returned. A prefixed catalog version replaces
    /// the header string when the header sorts before it by string.Compare, so the catalog can
    /// raise the version but never lower it. A string that matches no branch also leaves
    /// Version1_5.
    /// </summary>
    private PdfVersion GetVersion(bool disableIncrementalUpdate)
    {
        PdfVersion version = PdfVersion.Version1_5;
        sprΌ reader = new sprΌ(enz);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ᜆ(Pdf3DAnnotation.b("", 7)))
        {
            IPdfPrimitive versionEntry = Catalog.ᜈ(Pdf3DAnnotation.b("", 7));
            if (versionEntry is PdfReference)
            {
                versionEntry = (versionEntry as PdfReference).ᜅ();
            }

            catalogVersion = string.Concat(Pdf3DAnnotation.b("", 7), (versionEntry as cb).ᜅ());
        }

        if (!header.StartsWith(Pdf3DAnnotation.b("", 7)))
        {
            return version;
        }

        header = reader.ᜂ();
        if (header == null)
        {
            return version;
        }

        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }

        if (header == Pdf3DAnnotation.b("", 7))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == Pdf3DAnnotation.b("", 7))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == Pdf3DAnnotation.b("", 7))
        {
            version = PdfVersion.Version1_2;
            if (disableIncrementalUpdate)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == Pdf3DAnnotation.b("", 7))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == Pdf3DAnnotation.b("", 7))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == Pdf3DAnnotation.b("", 7))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == Pdf3DAnnotation.b("", 7))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == Pdf3DAnnotation.b("", 7))
        {
            version = PdfVersion.Version1_7;
        }

        return version;
    }

    /// <summary>
    /// Wraps the cross table's ᜊ() dictionary in sprᰥ, records the pair in PdfObjects, and runs
    /// CheckBusyEntries before the catalog is returned.
    /// </summary>
    private sprᰥ CreateCatalog()
    {
        sprᰥ catalog = new sprᰥ(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
        CheckBusyEntries(catalog);
        return catalog;
    }

    /// <summary>
    /// Resolves a catalog entry that may be a reference or a direct dictionary and sets IsBusy when
    /// the result has either of two keys; entries of any other type count as absent. The second
    /// lookup is skipped once IsBusy is already true.
    /// </summary>
    private void CheckBusyEntries(PdfDictionary catalog)
    {
        if (catalog.ᜆ(Pdf3DAnnotation.b("", 5)))
        {
            PdfDictionary entry = null;
            if (catalog.ᜈ(Pdf3DAnnotation.b("", 5)) is PdfReference)
            {
                entry = (catalog.ᜈ(Pdf3DAnnotation.b("", 5)) as PdfReference).ᜅ() as PdfDictionary;
            }
            else if (catalog.ᜈ(Pdf3DAnnotation.b("", 5)) is PdfDictionary)
            {
                entry = catalog.ᜈ(Pdf3DAnnotation.b("", 5)) as PdfDictionary;
            }

            if (entry != null && (entry.ᜆ(Pdf3DAnnotation.b("", 5)) || entry.ᜆ(Pdf3DAnnotation.b("", 5))))
            {
                IsBusy = true;
            }
        }

        if (IsBusy || !catalog.ᜆ(Pdf3DAnnotation.b("", 5)))
        {
            return;
        }

        PdfDictionary secondEntry = null;
        if (catalog.ᜈ(Pdf3DAnnotation.b("", 5)) is PdfReference)
        {
            secondEntry = (catalog.ᜈ(Pdf3DAnnotation.b("", 5)) as PdfReference).ᜅ() as PdfDictionary;
        }
        else if (catalog.ᜈ(Pdf3DAnnotation.b("", 5)) is PdfDictionary)
        {
            secondEntry = catalog.ᜈ(Pdf3DAnnotation.b("", 5)) as PdfDictionary;
        }

        if (secondEntry != null && (secondEntry.ᜆ(Pdf3DAnnotation.b("", 5)) || secondEntry.ᜆ(Pdf3DAnnotation.b("", 5))))
        {
            IsBusy = true;
        }
    }

    /// <summary>
    /// Resolves the trailer's entry. A direct dictionary is wrapped in a new PdfReference and
    /// passed to CrossTable.gbc().ᜃ. For encrypted files with XMP metadata, six entries that
    /// already exist in the dictionary are each overwritten with the metadata's value when that
    /// value is non-empty and differs, and the two dates are formatted with a fixed pattern. Any
    /// dictionary that is found becomes eog.
    /// </summary>
    private void LoadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.ᜋ().ᜈ(Pdf3DAnnotation.b("", 16));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = iq.ᜂ(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                info = iq.ᜂ(reference) as PdfDictionary;
                CrossTable.gbc().ᜃ(info);
            }
        }

        if (info != null && eoa && Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = Catalog.ᜊ();

            if (info.ᜆ(Pdf3DAnnotation.b("", 16))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfString).ᜆ())
            {
                info.ᜀ(Pdf3DAnnotation.b("", 16), new PdfString(metadata.PDFSchema.ᜅ()));
            }

            if (info.ᜆ(Pdf3DAnnotation.b("", 16))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfString).ᜆ())
            {
                info.ᜀ(Pdf3DAnnotation.b("", 16), new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (info.ᜆ(Pdf3DAnnotation.b("", 16))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfString).ᜆ())
            {
                info.ᜀ(Pdf3DAnnotation.b("", 16), new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (info.ᜆ(Pdf3DAnnotation.b("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfString).ᜆ())
            {
                info.ᜀ(Pdf3DAnnotation.b("", 16), new PdfString(metadata.BasicSchema.ᜌ()));
            }

            // DateTime.ToString() never returns an empty string, so for both date entries only the
            // difference test decides.
            if (info.ᜆ(Pdf3DAnnotation.b("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfString).ᜆ())
            {
                DateTime createDate = metadata.BasicSchema.ᜅ();
                info.ᜀ(Pdf3DAnnotation.b("", 16), new PdfString(createDate.ToString(Pdf3DAnnotation.b("", 16))));
            }

            if (info.ᜆ(Pdf3DAnnotation.b("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(Pdf3DAnnotation.b("", 16)) as PdfString).ᜆ())
            {
                DateTime modifyDate = metadata.BasicSchema.ᜋ();
                info.ᜀ(Pdf3DAnnotation.b("", 16), new PdfString(modifyDate.ToString(Pdf3DAnnotation.b("", 16))));
            }
        }

        if (info != null)
        {
            eog = new PdfDocumentInformation(info, Catalog);
            // Records the resolved dictionary against the wrapper's primitive in PdfObjects, in
            // the same way CreateCatalog records the catalog.
            PdfObjects.ᜀ(info, ((IPdfWrapper)eog).ᜀ());
        }
    }

    /// <summary>
    /// Returns false when the cross table has no encryption dictionary. Otherwise the trailer value
    /// read into idEntry must exist, or PdfDocumentException is thrown. Its first element and eny,
    /// which is empty when no password was given, must then make encryptor.ᜀ return true, or
    /// PdfDocumentException is thrown. On success, a PdfSecurity holding the encryptor is set on
    /// the document, and the encryptor is also passed to the cross table.
    /// </summary>
    private bool CheckEncryption()
    {
        bool isEncrypted = false;
        PdfDictionary trailer = CrossTable.ᜋ();
        PdfDictionary encrypt = CrossTable.ᜇ();
        if (encrypt == null)
        {
            return isEncrypted;
        }

        if (eny == null)
        {
            eny = string.Empty;
        }

        IPdfPrimitive idEntry = trailer.ᜈ(Pdf3DAnnotation.b("", 4));
        if (idEntry == null)
        {
            throw new PdfDocumentException(Pdf3DAnnotation.b("", 4));
        }

        sprẩ ids = idEntry as sprẩ;
        PdfString id = ids.ᜂ(0) as PdfString;
        isEncrypted = true;
        ma encryptor = new ma();
        if (encrypt.ᜆ(Pdf3DAnnotation.b("", 4)))
        {
            encryptor.ᜁ((encrypt.ᜈ(Pdf3DAnnotation.b("", 4)) as PdfBoolean).ᜃ());
        }

        encryptor.ᜁ(encrypt);
        if (!encryptor.ᜀ(eny, id))
        {
            throw new PdfDocumentException(Pdf3DAnnotation.b("", 4));
        }

        encrypt.ᜃ(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.ᜀ(security);
        CrossTable.ᜀ(encryptor);
        return isEncrypted;
    }

    /// <summary>
    /// Resolves a catalog entry to a dictionary and reads its list under a key, using an empty list
    /// when that key is absent. When the catalog has the entry but the list is empty, the entry is
    /// resolved a second time and that result is returned.
    /// </summary>
    private PdfDictionary GetAcroForm()
    {
        sprᰥ catalog = Catalog;
        PdfDictionary acroForm = iq.ᜂ(catalog.ᜈ(Pdf3DAnnotation.b("", 12))) as PdfDictionary;
        sprẩ fields = new sprẩ();
        if (acroForm != null && acroForm.ᜆ(Pdf3DAnnotation.b("", 12)))
        {
            fields = acroForm.ᜈ(Pdf3DAnnotation.b("", 12)) as sprẩ;
        }

        if (catalog.ᜆ(Pdf3DAnnotation.b("", 12)) && fields.ᜈ() == 0)
        {
            acroForm = iq.ᜂ(catalog.ᜈ(Pdf3DAnnotation.b("", 12))) as PdfDictionary;
        }

        return acroForm;
    }

    /// <summary>
    /// Returns null when the resolved catalog entry is not a dictionary, and Attachments then
    /// creates a new collection.
    /// </summary>
    private PdfDictionary GetEmbeddedFiles()
    {
        sprᰥ catalog = Catalog;
        return iq.ᜂ(catalog.ᜈ(Pdf3DAnnotation.b("", 4))) as PdfDictionary;
    }

    /// <summary>
    /// Hands the document to the writer and, when AddPageNumber was called, rebuilds the page
    /// labels before CrossTable.ᜅ writes, so the new number list is included. A new sprᡃ bound to
    /// this writer is then set on the base class.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);
        if (eoo)
        {
            RebuildPageTree();
        }

        CrossTable.ᜅ(writer);
        sprᡃ annotationCollection = new sprᡃ(writer);
        base.ᜀ(annotationCollection);
    }

    /// <summary>
    /// Copies all of enz from position 0 into the writer, so an incremental save starts from the
    /// original bytes unchanged.
    /// </summary>
    private void WriteOriginalData(PdfWriter writer)
    {
        long length = enz.Length;
        byte[] data = new byte[length];
        enz.Position = 0L;
        enz.Read(data, 0, (int)length);
        writer.ᜀ(data);
    }

    /// <summary>
    /// Reads the whole source from position 0, drops trailing zero bytes and returns the rest in a
    /// new MemoryStream. For example, a 10-byte source whose last three bytes are zero gives a
    /// 7-byte copy, while zero bytes elsewhere are kept.
    /// </summary>
    private Stream TrimTrailingZeros(Stream source)
    {
        byte[] buffer = new byte[source.Length];
        source.Position = 0L;
        source.Read(buffer, 0, buffer.Length);
        int length = buffer.Length - 1;
        while (buffer[length] == 0)
        {
            length--;
        }

        byte[] lastBuffer = new byte[length + 1];
        Array.Copy(buffer, lastBuffer, length + 1);
        MemoryStream stream = new MemoryStream();
        stream.Write(lastBuffer, 0, lastBuffer.Length);
        return stream;
    }
}
