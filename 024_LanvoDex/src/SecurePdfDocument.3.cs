/*
 * Opens a PDF from a path, a byte array or a stream and copies it into an in-memory stream with
 * trailing zero bytes removed. Load then reads the cross-reference data, encryption, catalog,
 * document information, version and tagged flag in a fixed order. Forms, bookmarks, attachments,
 * document information and conformance level are read from the catalog on first access and cached
 * in fields, with empty objects created when the catalog lacks them. Signature methods scan the
 * form's signature fields, gather the bytes named by a signature's (start, length) pairs from the
 * in-memory copy and pass them to SignatureHelper. Save either appends new output after the
 * original bytes or writes the whole document through a temporary cross-reference table.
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

/// <summary>
/// Follows the dispose pattern with a finalizer: Dispose3 is the explicit entry point, and
/// Dispose(bool) sets a flag so its work runs at most once.
/// </summary>
internal class SecurePdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Read by ReadEncryption during Load; every constructor that takes a password chains to the
    /// stream-and-password constructor, which stores it before loading.
    /// </summary>
    private string decryptionPassword;
    /// <summary>
    /// Holds the trimmed in-memory copy made by TrimStream, never the caller's stream; byte ranges,
    /// version detection, CopyOriginal and SaveToFile all read from it.
    /// </summary>
    private Stream documentStream;
    private bool isEncrypted;
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Decides whether Dispose closes documentStream; every constructor sets it except the
    /// stream-and-password one when that one is called directly.
    /// </summary>
    private bool closeStream;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Target of the full Save that SaveToFile performs before it writes into documentStream.
    /// </summary>
    private MemoryStream saveBuffer = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Separate from decryptionPassword; only the path and byte-array password constructors fill it
    /// through SetPassword, and Password() returns it.
    /// </summary>
    private string password;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Filled by the PageNumber setter and read by EnsurePageTree, one entry per kid index of the
    /// pages dictionary.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the first PageNumber assignment; it makes WriteDocument call EnsurePageTree.
    /// </summary>
    private bool hasPageNumbers;
    private bool linearized;
    /// <summary>
    /// Set only by the path constructors; when non-empty, SaveToFile copies the saved bytes back
    /// into this file.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Cache for the ConformanceLevel getter; a None value counts as not cached, so a None result
    /// is recomputed on every read.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// When true, the Form getter creates and registers an empty form if the catalog has none.
    /// </summary>
    private bool autoSaved;
    private ObjectContext objectContext;

    internal bool IsLinearized()
    {
        return linearized;
    }

    internal void SetLinearized(bool value)
    {
        linearized = value;
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            // Each assignment appends to the collection instead of replacing a value, and the
            // collection is created on first use.
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            hasPageNumbers = true;
            pageNumbers.Add(value);
        }
    }

    internal string Password()
    {
        return password;
    }

    internal void SetPassword(string value)
    {
        password = value;
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built only once: without a names dictionary CreateAttachments supplies an empty
            // collection, otherwise the existing dictionary is wrapped and registered with the
            // catalog through adls.
            if (attachments == null)
            {
                PdfDictionaryObject names = GetNamesDictionary();
                if (names == null)
                {
                    CreateAttachments();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    if (attachments != null)
                    {
                        Catalog.adls(attachments);
                    }
                }
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            // Any value other than the three supported spaces is stored as RGB, so the getter's
            // fallback and this one agree.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
                return;
            }
            colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool IsAutoSaved()
    {
        return autoSaved;
    }

    public void SetAutoSaved(bool value)
    {
        autoSaved = value;
    }

    public override PdfForm Form
    {
        get
        {
            // The first access has three outcomes: wrap the existing form dictionary, create an
            // empty form only when IsAutoSaved() is true, or leave form null so the next read
            // repeats the lookup.
            if (form == null)
            {
                PdfDictionaryObject acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    form = new PdfFormWidget(acroForm, CrossTable);
                    if (form != null)
                    {
                        Catalog.adls(form);
                        // Unless the static PdfPageBase.akre flag is set, akum is called on every
                        // page of the document reached through form.CrossTable.xsn() that is a
                        // PdfPageWidget; pages of other types are skipped.
                        if (!PdfPageBase.akre)
                        {
                            for (int i = 0; i < (form.CrossTable.xsn() as SecurePdfDocument).Pages.Count; i++)
                            {
                                PdfPageWidget pageWidget = (form.CrossTable.xsn() as SecurePdfDocument).Pages[i] as PdfPageWidget;
                                if (pageWidget != null)
                                {
                                    pageWidget.akum();
                                }
                            }
                        }
                    }
                }
                else if (IsAutoSaved())
                {
                    // The new form is passed by reference to Catalog.gin and registered through
                    // adls, the same two steps EnsureForm takes.
                    form = new PdfFormWidget(CrossTable);
                    Catalog.gin(PdfNamedAction.b("", 18), new PdfReferenceObject(form));
                    Catalog.adls(form);
                }
            }
            return form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // When Catalog.giq reports the entry and nothing is cached, the resolved dictionary is
            // wrapped and qe is called on the collection; later reads return the cached
            // collection.
            if (Catalog.giq(PdfNamedAction.b("", 13)) && bookmarks == null)
            {
                PdfDictionaryObject outlines = CrossTableReference.xso(Catalog.gif(PdfNamedAction.b("", 13))) as PdfDictionaryObject;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.qe();
            }
            else if (bookmarks == null)
            {
                // Without the catalog entry an empty collection from CreateBookmarks is cached,
                // and that call also adds it to the catalog.
                bookmarks = CreateBookmarks();
            }
            return bookmarks;
        }
    }

    internal ObjectContext GetObjectContext()
    {
        // Created once per document on demand and handed this document; later calls return the
        // same instance.
        if (objectContext == null)
        {
            objectContext = new ObjectContext(this);
        }
        return objectContext;
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level that is not None is returned at once, whether it came from an earlier read
            // or from the setter.
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            // Scans the output-intent array in order; entries that are not dictionaries are
            // skipped, and the first match ends the scan.
            PdfArrayObject outputIntents = Catalog.gif(PdfNamedAction.b("", 12)) as PdfArrayObject;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.adld(); i++)
                {
                    PdfDictionaryObject intent = outputIntents.adlc(i) as PdfDictionaryObject;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfNameObject subtype = intent.gif(PdfNamedAction.b("", 12)) as PdfNameObject;
                    if (subtype.uur() == PdfNamedAction.b("", 12))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // This branch also needs a matching string in the document information
                    // dictionary, and it is the only path that yields Pdf_X1A2001.
                    if (subtype.uur() == PdfNamedAction.b("", 12) && DocumentInformation.Dictionary.giq(PdfNamedAction.b("", 12)))
                    {
                        PdfStringObject trapped = DocumentInformation.Dictionary.gif(PdfNamedAction.b("", 12)) as PdfStringObject;
                        if (trapped.ift() == PdfNamedAction.b("", 12))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The XMP check runs when there is no intent array or an A1B match was found. An A1B
            // result from the intents is therefore confirmed against XMP and reset to None when
            // XMP has no match, while an X1A2001 result skips this block.
            if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = PdfNamedAction.b("", 12);
                string conformanceName = PdfNamedAction.b("", 12);
                XmlElement xmpRoot = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Walks two levels below the xmpmeta root, each child and then each grandchild. A
                // grandchild matches either through two attributes or through two child elements
                // whose inner text matches.
                foreach (XmlNode description in xmpRoot.ChildNodes)
                {
                    foreach (XmlNode node in description.ChildNodes)
                    {
                        XmlAttribute partAttribute = node.Attributes[partName];
                        XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
                        if (partAttribute != null && conformanceAttribute != null
                            && partAttribute.Value == PdfNamedAction.b("", 12)
                            && conformanceAttribute.Value == PdfNamedAction.b("", 12))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (node.InnerXml.Contains(PdfNamedAction.b("", 12))
                            && node[partName].InnerText == PdfNamedAction.b("", 12)
                            && node[conformanceName].InnerText == PdfNamedAction.b("", 12))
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

    /// <summary>
    /// The path is opened by OpenFile and passed to the private constructor with disposeSource
    /// true, so the file handle is released once TrimStream has copied it. closeStream and filePath
    /// are assigned only after Load has finished.
    /// </summary>
    public SecurePdfDocument(string filename) : this(OpenFile(filename), true)
    {
        closeStream = true;
        filePath = filename;
    }

    /// <summary>
    /// Chains to the stream-and-password constructor, so the password drives decryption during
    /// Load; SetPassword afterwards also records it for Password().
    /// </summary>
    public SecurePdfDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        closeStream = true;
        SetPassword(password);
        filePath = filename;
    }

    /// <summary>
    /// The array is wrapped by OpenBytes and copied by TrimStream; that wrapper is disposed right
    /// after the copy.
    /// </summary>
    public SecurePdfDocument(byte[] data) : this(OpenBytes(data), true)
    {
        closeStream = true;
    }

    public SecurePdfDocument(byte[] data, string password) : this(OpenBytes(data), password)
    {
        SetPassword(password);
        closeStream = true;
    }

    private SecurePdfDocument(Stream stream, bool disposeSource)
    {
        // A null stream throws before anything is copied or loaded.
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        // The copy is taken before the source is disposed, and documentStream is the copy, so
        // disposing the source cannot affect the loaded document.
        Stream content = TrimStream(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        Load(content);
    }

    public SecurePdfDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        // The caller's stream is copied but left open, so closeStream here applies only to the
        // in-memory copy.
        Stream content = TrimStream(stream);
        Load(content);
        closeStream = true;
    }

    public SecurePdfDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        // The password is required here, while the constructors without a password leave
        // decryptionPassword null for ReadEncryption to treat as empty.
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        // Stored before Load because ReadEncryption reads it while the document is parsed.
        decryptionPassword = password;
        Stream content = TrimStream(stream);
        Load(content);
    }

    ~SecurePdfDocument()
    {
        // Runs with disposing false, so page renderers are left alone and only documentStream is
        // closed, and only when closeStream is set.
        Dispose(false);
    }

    private static Stream OpenFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        // A missing file raises ArgumentException rather than a file-not-found exception.
        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        }
        FileInfo info = new FileInfo(path);
        // Files with the read-only attribute skip the shared-mode open and go straight to
        // OpenRead.
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }
        try
        {
            return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            // If the open with FileShare.Read throws an IOException, a plain OpenRead is tried
            // once and its own exceptions propagate.
            return info.OpenRead();
        }
    }

    private static Stream OpenBytes(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        // The caller's array becomes the stream's backing store; TrimStream then copies it, so
        // later changes to the array do not reach the document.
        return new MemoryStream(data);
    }

    public void SaveToFile()
    {
        // A complete Save into saveBuffer happens first, before the writability check, so that
        // work is done even when the check then throws.
        Save(saveBuffer);
        if (!documentStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 6));
        }
        using (PdfWriter writer = new PdfWriter(documentStream))
        {
            // With incremental update on, writer.vtb receives the value from
            // __n4b227777d4dd1fc61c6f884f and WriteDocument adds the new output. Otherwise vtb
            // gets 0 and a full Save is written into documentStream.
            if (FileStructure.IncrementalUpdate)
            {
                writer.vtb(writer.__n4b227777d4dd1fc61c6f884f());
                WriteDocument(writer);
            }
            else
            {
                writer.vtb(0L);
                Save(documentStream);
            }
            // Documents opened from a stream or byte array stop here, with only documentStream
            // updated.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            // FileMode.Open needs the file to exist still; the whole of documentStream is written
            // from position 0.
            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                int length = (int)documentStream.Length;
                documentStream.Position = 0L;
                byte[] buffer = new byte[length];
                documentStream.Read(buffer, 0, length);
                file.Write(buffer, 0, length);
                file.Flush();
            }
        }
    }

    public void EnsureForm()
    {
        // Checks the cached field, not the Form getter, so the catalog is never consulted; an
        // empty form is passed by reference to Catalog.gin and registered through adls.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.gin(PdfNamedAction.b("", 17), new PdfReferenceObject(form));
            Catalog.adls(form);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        // Differs from HasSignature only in the strictMode value that VerifySignatureCore passes
        // to SignatureHelper.ksx.
        return VerifySignatureCore(signatureName, false);
    }

    internal bool HasSignature(string signatureName)
    {
        return VerifySignatureCore(signatureName, true);
    }

    internal bool VerifySignatureCore(string signatureName, bool strictMode)
    {
        // A null or empty name throws ArgumentException before the form is touched.
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 14));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        // The guard fires only for an existing form with no fields, and it raises
        // ApplicationException.
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 14));
        }
        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 14), signatureName));
        }
        PdfDictionaryObject fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionaryObject signature;
            // The signature value may be an indirect reference, resolved through aawx, or an
            // inline dictionary; a missing or non-dictionary value returns false instead of
            // throwing.
            if (fieldDictionary.gif(PdfNamedAction.b("", 14)) is PdfReferenceObject)
            {
                signature = (fieldDictionary.gif(PdfNamedAction.b("", 14)) as PdfReferenceObject).aawx() as PdfDictionaryObject;
            }
            else
            {
                signature = fieldDictionary.gif(PdfNamedAction.b("", 14)) as PdfDictionaryObject;
            }
            if (signature == null)
            {
                return false;
            }
            // The second lookup is tried only when the first does not give an array.
            PdfArrayObject byteRange = signature.gif(PdfNamedAction.b("", 14)) as PdfArrayObject;
            if (byteRange == null)
            {
                byteRange = signature.gif(PdfNamedAction.b("", 14)) as PdfArrayObject;
            }
            byte[] signedBytes = ReadByteRanges(byteRange);
            // When the field after the named one carries a different string in its entry, that
            // field's byte ranges supply the bytes, while the original signature dictionary still
            // drives the check. For fields s1 then s2, verifying s1 reads s2's ranges; verifying
            // the last field gets that same field back from FindNextSignatureField.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
            PdfDictionaryObject nextDictionary = nextField == null ? null : nextField.Dictionary;
            if (nextDictionary != null
                && nextDictionary.gif(PdfNamedAction.b("", 14)) != null
                && (nextDictionary.gif(PdfNamedAction.b("", 14)) as PdfStringObject).ift() != signatureName)
            {
                byteRange = nextDictionary.gif(PdfNamedAction.b("", 14)) as PdfArrayObject;
                if (byteRange == null)
                {
                    byteRange = nextDictionary.gif(PdfNamedAction.b("", 14)) as PdfArrayObject;
                }
                byte[] nextBytes = ReadByteRanges(byteRange);
                return SignatureHelper.ksx(signature, strictMode).__nef2d127de37b942baad06145(nextBytes);
            }
            return SignatureHelper.ksx(signature, strictMode).__nef2d127de37b942baad06145(signedBytes);
        }
        catch (Exception)
        {
            // Any failure inside the try, out-of-range pairs from ReadByteRanges included, is
            // rethrown as ArgumentException with the signature name formatted in; the
            // ApplicationExceptions above are not wrapped.
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 14), signatureName));
        }
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        // Returns the first signature field whose Signature.SignatureName or dictionary entry
        // string equals the name; fields of other types are skipped, and null means no match.
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (fieldDictionary != null
                && fieldDictionary.gif(PdfNamedAction.b("", 12)) != null
                && (fieldDictionary.gif(PdfNamedAction.b("", 12)) as PdfStringObject).ift() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    internal bool HasSignatures()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        // Same empty-form guard as the other signature methods, raising ApplicationException for a
        // form with no fields.
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 10));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            // Only signature fields whose dictionary contains the key are examined; their resolved
            // array is walked as dictionaries.
            if (!fieldDictionary.giq(PdfNamedAction.b("", 10)))
            {
                continue;
            }
            PdfArrayObject kids = CrossTableReference.xso(fieldDictionary.gif(PdfNamedAction.b("", 10))) as PdfArrayObject;
            foreach (PdfDictionaryObject kid in kids)
            {
                // Returns true at the first entry whose resolved string value equals the expected
                // constant.
                if (kid.giq(PdfNamedAction.b("", 10))
                    && (CrossTableReference.xso(kid.gif(PdfNamedAction.b("", 10))) as PdfStringObject).ift() == PdfNamedAction.b("", 10))
                {
                    return true;
                }
            }
        }
        // When no entry matched, the result is whether the resolved catalog dictionary contains
        // one key; a missing dictionary gives false.
        PdfDictionaryObject acroForm = CrossTableReference.xso(Catalog.gif(PdfNamedAction.b("", 10))) as PdfDictionaryObject;
        if (acroForm == null)
        {
            return false;
        }
        return acroForm.giq(PdfNamedAction.b("", 10));
    }

    internal void RemoveSignatureFields()
    {
        // Walks the signature fields with the same entry test as HasSignatures, removing each
        // matching field from FieldsWidget.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 16));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (!fieldDictionary.giq(PdfNamedAction.b("", 16)))
            {
                continue;
            }
            PdfArrayObject kids = CrossTableReference.xso(fieldDictionary.gif(PdfNamedAction.b("", 16))) as PdfArrayObject;
            foreach (PdfDictionaryObject kid in kids)
            {
                if (kid.giq(PdfNamedAction.b("", 16))
                    && (CrossTableReference.xso(kid.gif(PdfNamedAction.b("", 16))) as PdfStringObject).ift() == PdfNamedAction.b("", 16))
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }
        // After the scan, one key is handed to gir on the resolved catalog dictionary, and only
        // when giq reports that key present.
        PdfDictionaryObject acroForm = CrossTableReference.xso(Catalog.gif(PdfNamedAction.b("", 16))) as PdfDictionaryObject;
        if (acroForm.giq(PdfNamedAction.b("", 16)))
        {
            acroForm.gir(PdfNamedAction.b("", 16));
        }
    }

    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        // Matches by dictionary entry string first and Signature.SignatureName second, the reverse
        // of FindSignatureField.
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null
                && fieldDictionary.gif(PdfNamedAction.b("", 11)) != null
                && (fieldDictionary.gif(PdfNamedAction.b("", 11)) as PdfStringObject).ift() == signatureName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
            }
            if (!matches)
            {
                continue;
            }
            // Returns the following entry cast to a signature field, which is null if that entry
            // is another kind of field; a match in the last slot returns the match itself.
            if (i != formWidget.FieldsWidget.Count - 1)
            {
                return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            }
            return field;
        }
        // With no match this is the cast result of the last entry, or null for an empty list.
        return field;
    }

    /// <summary>
    /// Returns the result of SignatureHelper.ksx(...).__n19581e27de7ced00ff1ce50b for the first
    /// matching signature field, or null when nothing matches.
    /// </summary>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 11));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 11));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null
                && fieldDictionary.gif(PdfNamedAction.b("", 11)) != null
                && (fieldDictionary.gif(PdfNamedAction.b("", 11)) as PdfStringObject).ift() == signatureName;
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
                PdfDictionaryObject signature;
                if (fieldDictionary.gif(PdfNamedAction.b("", 11)) is PdfReferenceObject)
                {
                    signature = (fieldDictionary.gif(PdfNamedAction.b("", 11)) as PdfReferenceObject).aawx() as PdfDictionaryObject;
                }
                else
                {
                    signature = fieldDictionary.gif(PdfNamedAction.b("", 11)) as PdfDictionaryObject;
                }
                IPdfPrimitive contents = signature.gif(PdfNamedAction.b("", 11));
                // An explicit PdfNullObject for that entry returns null without calling
                // SignatureHelper.
                if (contents is PdfNullObject)
                {
                    return null;
                }
                return SignatureHelper.ksx(signature).__n19581e27de7ced00ff1ce50b();
            }
            catch
            {
                // A failure on one matching field moves on to the next field instead of throwing,
                // so a field that cannot be read is passed over and the next match is tried.
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetSignatureBytes, matches only through the dictionary string entry, never
    /// Signature.SignatureName, and returns the bytes that ify gives for a string entry of the
    /// signature dictionary.
    /// </summary>
    internal byte[] GetSignatureContent(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 7));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 7));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (fieldDictionary == null
                || fieldDictionary.gif(PdfNamedAction.b("", 7)) == null
                || (fieldDictionary.gif(PdfNamedAction.b("", 7)) as PdfStringObject).ift() != signatureName)
            {
                continue;
            }
            try
            {
                PdfDictionaryObject signature;
                if (!(fieldDictionary.gif(PdfNamedAction.b("", 7)) is PdfReferenceObject))
                {
                    signature = fieldDictionary.gif(PdfNamedAction.b("", 7)) as PdfDictionaryObject;
                }
                else
                {
                    signature = (fieldDictionary.gif(PdfNamedAction.b("", 7)) as PdfReferenceObject).aawx() as PdfDictionaryObject;
                }
                return (signature.gif(PdfNamedAction.b("", 7)) as PdfStringObject).ify();
            }
            catch
            {
                // Here a failure is not skipped but rethrown as ArgumentException carrying the
                // name.
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 7), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Treats the array as consecutive (start, length) pairs over documentStream and joins those
    /// slices into one buffer.
    /// </summary>
    private byte[] ReadByteRanges(PdfArrayObject byteRange)
    {
        long streamLength = documentStream.Length;
        long total = 0;
        // Every pair is checked before the buffer is allocated, against both its own end and the
        // running total; the loop runs adld()/2 times, so an odd trailing element is ignored.
        for (int i = 0; i < byteRange.adld() / 2; i++)
        {
            int start = (byteRange.adlc(2 * i) as PdfNumberObject).uug();
            int length = (byteRange.adlc(2 * i + 1) as PdfNumberObject).uug();
            // For a 400-byte stream, the pair (300, 50) passes because 350 <= 400, while (380, 50)
            // throws because 430 > 400.
            if (start < 0 || length < 0 || (long)start + length > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            total += length;
            if (total > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }
        byte[] result = new byte[total];
        int offset = 0;
        // Slices are packed back to back: [0 100 300 50] yields 150 bytes, with bytes 0 to 99 at
        // offset 0 and bytes 300 to 349 at offset 100.
        for (int i = 0; i < byteRange.adld() / 2; i++)
        {
            ReadAt(result, (byteRange.adlc(2 * i) as PdfNumberObject).uug(), offset, (byteRange.adlc(2 * i + 1) as PdfNumberObject).uug());
            offset += (byteRange.adlc(2 * i + 1) as PdfNumberObject).uug();
        }
        return result;
    }

    /// <summary>
    /// Seeks, reads and then restores the previous position, so callers that share documentStream
    /// keep their place; the byte count is returned but ReadByteRanges ignores it.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long previous = documentStream.Position;
        documentStream.Seek(position, SeekOrigin.Begin);
        int read = documentStream.Read(buffer, offset, count);
        documentStream.Seek(previous, SeekOrigin.Begin);
        return read;
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection, then calls Catalog.admc and gives the collection to the
        // object returned by adlv through moc.
        attachments = new PdfAttachmentCollection();
        Catalog.admc();
        Catalog.adlv().moc(attachments);
        return attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached collection and passes it by reference to Catalog.gin.
        bookmarks = new PdfBookmarkCollection();
        Catalog.gin(PdfNamedAction.b("", 17), new PdfReferenceObject(bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // kzl runs before the append decision and before either write path.
            kzl();
            // Appending requires four things: the security state matches the loaded encryption, an
            // encrypted document's encryptor does not report aeqm, incremental update is on, and
            // the version read from the file equals FileStructure.Version. ReadVersion(false) is
            // used so this check cannot switch incremental update off.
            bool canAppend = Security.Enabled == isEncrypted
                && !(isEncrypted && Security.Encryptor.aeqm())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version;
            if (canAppend)
            {
                // The original bytes are written first and the new output follows them.
                CopyOriginal(writer);
                WriteDocument(writer);
            }
            else
            {
                // A fresh CrossTableReference built from the current table's xsm and xst replaces
                // it during the write, and the finally block restores the original even when
                // writing throws.
                CrossTableReference savedTable = CrossTable;
                kyz(new CrossTableReference(savedTable.xsm(), savedTable.xst()));
                CrossTable.xso(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    kyz(savedTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // An empty list creates no form; otherwise EnsureForm runs only when Form is null, so an
        // existing form is reused.
        if (fields.Count > 0 && Form == null)
        {
            EnsureForm();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            // Each field goes through Form.Fields.asv together with the target page.
            Form.Fields.asv(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayObject> annotations)
    {
        // Delegates to Pages.Add with the source document, page and annotation arrays.
        PdfPageBase clone = Pages.Add(document, page, annotations);
        return clone;
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Usually already filled by ReadDocumentInformation during Load; this path resolves
            // the trailer entry and uses the base implementation when the entry is missing or not
            // a dictionary.
            if (documentInformation == null)
            {
                PdfDictionaryObject trailer = CrossTable.xsq();
                PdfDictionaryObject info = CrossTableReference.xso(trailer.gif(PdfNamedAction.b("", 19))) as PdfDictionaryObject;
                if (info == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(info, Catalog);
                }
            }
            return documentInformation;
        }
    }

    internal override PdfForm GetForm()
    {
        // A null Form also fails the type test, so EnsureForm creates one, after which the getter
        // returns the cached field.
        if (!(Form is PdfFormWidget))
        {
            EnsureForm();
        }
        return Form;
    }

    public override void Dispose3()
    {
        // Finalization is suppressed only after the cleanup has run.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        // The flag is set before any cleanup, so a second call returns at once even if the first
        // threw partway.
        if (disposed)
        {
            return;
        }
        disposed = true;
        // Page renderers are managed objects, so they are disposed only on the Dispose3 path,
        // never from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        if (closeStream && documentStream != null)
        {
            documentStream.Close();
            documentStream.Dispose();
        }
        // References are dropped whether or not the stream was closed.
        documentStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool dispose)
    {
        // m_sections is cleared before base.Close runs, and Dispose follows it.
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares documentStream, the cached form,
        // bookmarks and every other referenced object with this document.
        return MemberwiseClone();
    }

    internal void EnsurePageTree()
    {
        // Gets or creates a catalog dictionary, then fills a new array with alternating start
        // index and page-number object pairs, one pair per kid of the pages dictionary.
        PdfDictionaryObject pageLabels = Catalog.gif(PdfNamedAction.b("", 9)) as PdfDictionaryObject;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionaryObject();
            Catalog.gie(PdfNamedAction.b("", 9), pageLabels);
        }
        // A fresh array replaces the previous one on every call, so repeated saves do not pile up
        // entries.
        PdfArrayObject nums = new PdfArrayObject();
        pageLabels.gie(PdfNamedAction.b("", 9), nums);
        IPdfPrimitive pagesEntry = Catalog.gif(PdfNamedAction.b("", 9));
        PdfDictionaryObject pagesDictionary = CrossTable.xsv(pagesEntry) as PdfDictionaryObject;
        PdfArrayObject kids = pagesDictionary.gif(PdfNamedAction.b("", 9)) as PdfArrayObject;
        int pageIndex = 0;
        for (int i = 0; i < kids.adld(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            // A null entry gets a default PdfPageNumber, so every kid still gets a pair.
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            nums.Add(new PdfNumberObject(pageIndex));
            PdfReferenceObject kidReference = kids.adlc(i) as PdfReferenceObject;
            PdfDictionaryObject kid = CrossTable.xsv(kidReference) as PdfDictionaryObject;
            PdfArrayObject kidPages = kid.gif(PdfNamedAction.b("", 9)) as PdfArrayObject;
            // The start index advances by the size of the kid's own array: kids holding 3 and 2
            // pages give [0, n0, 3, n1].
            pageIndex += kidPages.adld();
            nums.Add(((IPdfWrapper)number).__n6b86b273ff34fce19d6b804e());
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
    }

    private void Load(Stream stream)
    {
        // The stream must be readable and seekable, because later steps seek back to the start and
        // to byte-range offsets.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        }
        documentStream = stream;
        PdfFileTrailer trailer = new PdfFileTrailer();
        // The trailer, section collection and cross-reference table are set up before anything
        // reads objects.
        kyz(trailer);
        m_sections = new PdfSectionCollection(this);
        CrossTableReference table = new CrossTableReference(stream, this);
        // When table.xsl().ehw is false, the entries from PdfReader.eje are passed to eif before
        // the table is handed to kyz.
        if (!table.xsl().ehw)
        {
            PdfReader reader = new PdfReader(stream, table.xsl());
            Dictionary<long, XrefEntry> entries = reader.eje();
            table.xsl().eif(entries, table);
        }
        kyz(table);
        // ReadEncryption needs the table from the step above and runs before CreateCatalog, so the
        // encryptor has already gone to CrossTable.xsh when the catalog is built.
        isEncrypted = ReadEncryption();
        kyz(CreateCatalog());
        // Document information and version both read from the catalog, so they must follow
        // CreateCatalog.
        ReadDocumentInformation();
        ReadFileVersion();
        ReadTaggedFlag();
    }

    private void ReadTaggedFlag()
    {
        // TaggedPdf changes only when the dictionary and its key exist; otherwise its previous
        // value is kept.
        PdfDictionaryObject markInfo = CrossTable.xsi().gif(PdfNamedAction.b("", 8)) as PdfDictionaryObject;
        if (markInfo != null && markInfo.giq(PdfNamedAction.b("", 8)))
        {
            PdfBooleanObject marked = markInfo.gif(PdfNamedAction.b("", 8)) as PdfBooleanObject;
            FileStructure.TaggedPdf = marked.stn();
        }
    }

    private void ReadFileVersion()
    {
        // Passing true lets a detected older version switch incremental update off at load time.
        FileStructure.Version = ReadVersion(true);
    }

    private PdfVersion ReadVersion(bool updateIncremental)
    {
        // Version1_5 is the result whenever the header is missing, unrecognized or has the wrong
        // prefix.
        PdfVersion version = PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(documentStream);
        reader.vti(0L);
        string header = reader.vtk();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.giq(PdfNamedAction.b("", 2)))
        {
            IPdfPrimitive versionEntry = Catalog.gif(PdfNamedAction.b("", 2));
            if (versionEntry is PdfReferenceObject)
            {
                versionEntry = (versionEntry as PdfReferenceObject).aawx();
            }
            // The catalog's version entry may be indirect, so it is resolved and prefixed for
            // comparison with the header string.
            catalogVersion = string.Concat(PdfNamedAction.b("", 2), (versionEntry as PdfNameObject).uur());
        }
        if (!header.StartsWith(PdfNamedAction.b("", 2)))
        {
            return version;
        }
        header = reader.vtk();
        if (header == null)
        {
            return version;
        }
        // The catalog value wins when the header string sorts before it, so the later of the two
        // versions is used.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        if (header == null)
        {
            return version;
        }
        if (header == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_2;
            // This is the only version that changes FileStructure, and only when updateIncremental
            // is true, so Save's check leaves the setting alone.
            if (updateIncremental)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", 2))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private CrossReferenceWriter CreateCatalog()
    {
        // The catalog wrapper is built over the table's xsi dictionary and linked to it through
        // PdfObjects.gjf before linearization is checked.
        CrossReferenceWriter catalog = new CrossReferenceWriter(this, CrossTable.xsi());
        PdfObjects.gjf(CrossTable.xsi(), catalog);
        DetectLinearization(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets the linearized flag from two catalog entries, each either a reference resolved through
    /// aawx or an inline dictionary; the flag is only ever set to true, never cleared.
    /// </summary>
    private void DetectLinearization(PdfDictionaryObject catalog)
    {
        if (catalog.giq(PdfNamedAction.b("", 6)))
        {
            if (catalog.gif(PdfNamedAction.b("", 6)) is PdfReferenceObject)
            {
                PdfDictionaryObject target = (catalog.gif(PdfNamedAction.b("", 6)) as PdfReferenceObject).aawx() as PdfDictionaryObject;
                if (target != null && (target.giq(PdfNamedAction.b("", 6)) || target.giq(PdfNamedAction.b("", 6))))
                {
                    SetLinearized(true);
                }
            }
            else if (catalog.gif(PdfNamedAction.b("", 6)) is PdfDictionaryObject)
            {
                PdfDictionaryObject target = catalog.gif(PdfNamedAction.b("", 6)) as PdfDictionaryObject;
                if (target.giq(PdfNamedAction.b("", 6)) || target.giq(PdfNamedAction.b("", 6)))
                {
                    SetLinearized(true);
                }
            }
        }
        // The second check runs only when the first did not already set the flag and the catalog
        // has its entry.
        if (IsLinearized() || !catalog.giq(PdfNamedAction.b("", 6)))
        {
            return;
        }
        if (catalog.gif(PdfNamedAction.b("", 6)) is PdfReferenceObject)
        {
            PdfDictionaryObject entry = (catalog.gif(PdfNamedAction.b("", 6)) as PdfReferenceObject).aawx() as PdfDictionaryObject;
            if (entry != null && (entry.giq(PdfNamedAction.b("", 6)) || entry.giq(PdfNamedAction.b("", 6))))
            {
                SetLinearized(true);
            }
        }
        else if (catalog.gif(PdfNamedAction.b("", 6)) is PdfDictionaryObject)
        {
            PdfDictionaryObject entry = catalog.gif(PdfNamedAction.b("", 6)) as PdfDictionaryObject;
            if (entry.giq(PdfNamedAction.b("", 6)) || entry.giq(PdfNamedAction.b("", 6)))
            {
                SetLinearized(true);
            }
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionaryObject info = null;
        // The trailer entry may be an indirect reference or an inline object.
        IPdfPrimitive infoEntry = CrossTable.xsq().gif(PdfNamedAction.b("", 8));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceObject)
            {
                info = CrossTableReference.xso(infoEntry) as PdfDictionaryObject;
            }
            else
            {
                // An inline object is wrapped in a reference, resolved, and the dictionary is then
                // passed to CrossTable.xsp().gjg.
                PdfReferenceObject reference = new PdfReferenceObject(infoEntry);
                info = CrossTableReference.xso(reference) as PdfDictionaryObject;
                CrossTable.xsp().gjg(info);
            }
        }
        // For encrypted documents with XMP metadata, six checks each copy one XMP value over an
        // existing info string when the XMP value is present, non-empty and different; missing
        // keys are never added.
        if (info != null && isEncrypted && Catalog.admb() != null)
        {
            XmpMetadata xmp = Catalog.admb();
            if (info.giq(PdfNamedAction.b("", 8))
                && xmp.PDFSchema != null
                && xmp.PDFSchema.aawk() != string.Empty
                && xmp.PDFSchema.aawk() != (info.gif(PdfNamedAction.b("", 8)) as PdfStringObject).ift())
            {
                info.gie(PdfNamedAction.b("", 8), new PdfStringObject(xmp.PDFSchema.aawk()));
            }
            if (info.giq(PdfNamedAction.b("", 8))
                && xmp.DublinCoreSchema.ksn().zev() != null
                && xmp.DublinCoreSchema.ksn().zev()[0] != string.Empty
                && xmp.DublinCoreSchema.ksn().zev()[0] != (info.gif(PdfNamedAction.b("", 8)) as PdfStringObject).ift())
            {
                info.gie(PdfNamedAction.b("", 8), new PdfStringObject(xmp.DublinCoreSchema.ksn().zev()[0]));
            }
            if (info.giq(PdfNamedAction.b("", 8))
                && xmp.DublinCoreSchema != null
                && xmp.DublinCoreSchema.ksv().adix() != string.Empty
                && xmp.DublinCoreSchema.ksv().adix() != (info.gif(PdfNamedAction.b("", 8)) as PdfStringObject).ift())
            {
                info.gie(PdfNamedAction.b("", 8), new PdfStringObject(xmp.DublinCoreSchema.ksv().adix()));
            }
            if (info.giq(PdfNamedAction.b("", 8))
                && xmp.BasicSchema != null
                && xmp.BasicSchema.adiq() != string.Empty
                && xmp.BasicSchema.adiq() != (info.gif(PdfNamedAction.b("", 8)) as PdfStringObject).ift())
            {
                info.gie(PdfNamedAction.b("", 8), new PdfStringObject(xmp.BasicSchema.adiq()));
            }
            if (info.giq(PdfNamedAction.b("", 8))
                && xmp.BasicSchema != null
                && xmp.BasicSchema.adir().ToString() != string.Empty
                && xmp.BasicSchema.adir().ToString() != (info.gif(PdfNamedAction.b("", 8)) as PdfStringObject).ift())
            {
                DateTime createDate = xmp.BasicSchema.adir();
                // Dates are written with a format string rather than their default ToString text.
                info.gie(PdfNamedAction.b("", 8), new PdfStringObject(createDate.ToString(PdfNamedAction.b("", 8))));
            }
            if (info.giq(PdfNamedAction.b("", 8))
                && xmp.BasicSchema != null
                && xmp.BasicSchema.adit().ToString() != string.Empty
                && xmp.BasicSchema.adit().ToString() != (info.gif(PdfNamedAction.b("", 8)) as PdfStringObject).ift())
            {
                DateTime modifyDate = xmp.BasicSchema.adit();
                info.gie(PdfNamedAction.b("", 8), new PdfStringObject(modifyDate.ToString(PdfNamedAction.b("", 8))));
            }
        }
        if (info != null)
        {
            // The wrapper is linked back to the dictionary through PdfObjects.gjf so both refer to
            // the same object.
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.gjf(info, ((IPdfWrapper)documentInformation).__n6b86b273ff34fce19d6b804e());
        }
    }

    private bool ReadEncryption()
    {
        bool encrypted = false;
        PdfDictionaryObject trailer = CrossTable.xsq();
        PdfDictionaryObject encryptDictionary = CrossTable.xst();
        // Without an encryption dictionary the method returns false and any password is ignored.
        if (encryptDictionary != null)
        {
            if (decryptionPassword == null)
            {
                decryptionPassword = string.Empty;
            }
            IPdfPrimitive idEntry = trailer.gif(PdfNamedAction.b("", 7));
            // An encrypted file must carry the trailer array; without it PdfDocumentException is
            // thrown before any password check.
            if (idEntry == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 7));
            }
            PdfArrayObject ids = idEntry as PdfArrayObject;
            // Only the first element of the array is given to the encryptor together with the
            // password.
            PdfStringObject firstId = ids.adlc(0) as PdfStringObject;
            encrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            // The optional boolean entry is applied before the whole dictionary is handed to aeqo.
            if (encryptDictionary.giq(PdfNamedAction.b("", 7)))
            {
                encryptor.aeqo((encryptDictionary.gif(PdfNamedAction.b("", 7)) as PdfBooleanObject).stn());
            }
            encryptor.aeqo(encryptDictionary);
            // A password that aepu rejects throws PdfDocumentException, so a wrong password fails
            // the constructor.
            if (!encryptor.aepu(decryptionPassword, firstId))
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 7));
            }
            encryptDictionary.gil(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            // The security object wrapping the encryptor goes to kyz, and the encryptor is also
            // given to CrossTable.xsh.
            kyz(security);
            CrossTable.xsh(encryptor);
        }
        return encrypted;
    }

    private PdfDictionaryObject GetAcroFormDictionary()
    {
        CrossReferenceWriter catalog = Catalog;
        // Resolves the catalog entry and, when it has one, takes its field array; it falls back to
        // resolving a catalog entry again when that array is empty.
        PdfDictionaryObject acroForm = CrossTableReference.xso(catalog.gif(PdfNamedAction.b("", 19))) as PdfDictionaryObject;
        PdfArrayObject fields = new PdfArrayObject();
        if (acroForm != null && acroForm.giq(PdfNamedAction.b("", 19)))
        {
            fields = acroForm.gif(PdfNamedAction.b("", 19)) as PdfArrayObject;
        }
        if (catalog.giq(PdfNamedAction.b("", 19)) && fields.adld() == 0)
        {
            acroForm = CrossTableReference.xso(catalog.gif(PdfNamedAction.b("", 19))) as PdfDictionaryObject;
        }
        return acroForm;
    }

    private PdfDictionaryObject GetNamesDictionary()
    {
        CrossReferenceWriter catalog = Catalog;
        // Returns null when the catalog entry is missing or does not resolve to a dictionary.
        PdfDictionaryObject names = CrossTableReference.xso(catalog.gif(PdfNamedAction.b("", 2))) as PdfDictionaryObject;
        return names;
    }

    private void WriteDocument(PdfWriter writer)
    {
        // The writer receives the document first; page-number entries are rebuilt just before
        // CrossTable.xsr writes the table, and a new CrossReferenceTable over the writer is then
        // passed to kyz.
        writer.__n4e07408562bedb8b60ce05c1(this);
        if (hasPageNumbers)
        {
            EnsurePageTree();
        }
        CrossTable.xsr(writer);
        CrossReferenceTable table = new CrossReferenceTable(writer);
        kyz(table);
    }

    private void CopyOriginal(PdfWriter writer)
    {
        // Reads the whole of documentStream from position 0 and passes it to writer.vta, so
        // appended output follows the exact original bytes.
        long length = documentStream.Length;
        byte[] buffer = new byte[length];
        documentStream.Position = 0L;
        documentStream.Read(buffer, 0, (int)length);
        writer.vta(buffer);
    }

    /// <summary>
    /// Copies the whole source from position 0 and drops trailing zero bytes. For content
    /// "...%%EOF\n" followed by three zero bytes, the last index steps back three places and the
    /// copy ends at the newline; the returned MemoryStream is left positioned at its end.
    /// </summary>
    private Stream TrimStream(Stream source)
    {
        byte[] content = new byte[source.Length];
        source.Position = 0L;
        source.Read(content, 0, content.Length);
        int last = content.Length - 1;
        while (content[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(content, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
