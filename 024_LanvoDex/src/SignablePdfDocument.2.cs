/*
 * Loads a PDF from a file path, byte array or stream into a private in-memory copy with trailing
 * zero bytes removed, then reads its cross-reference data, security state, catalog, header version
 * and tagged flag. The copy is kept in iuv and is the single source for later work: signature
 * checks read byte ranges from it and compare its length with the signed span, version detection
 * rereads its header, and incremental saves copy it verbatim. The form, attachment, bookmark,
 * helper and conformance-level properties are built on first access and cached in fields until
 * ReleaseResources clears them. Save either appends new objects after the original bytes or writes
 * the whole document through a temporary cross-reference table that is put back afterwards.
 * Dispose, Close and the finalizer all go through ReleaseResources, which runs its body once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class SignablePdfDocument : LanvoDex.PdfDocumentBase, IDisposable
{
    /// <summary>
    /// The file stream goes to the internal constructor with disposeSource true, so the file handle
    /// is closed as soon as its bytes are copied into memory. ivl keeps the path because
    /// CommitToFile writes back to it when it is non-empty.
    /// </summary>
    public SignablePdfDocument(string filename) : this(OpenFile(filename), true)
    {
        iva = true;
        ivl = filename;
    }

    /// <summary>
    /// Chains to the public stream-and-password constructor, which throws on a null password and
    /// stores it in iuu before loading; Password receives the same value here.
    /// </summary>
    public SignablePdfDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        iva = true;
        Password = password;
        ivl = filename;
    }

    /// <summary>
    /// The array is wrapped by OpenBytes and then copied by TrimTrailingZeros, so later changes to
    /// the caller's array do not reach the loaded document.
    /// </summary>
    public SignablePdfDocument(byte[] data) : this(OpenBytes(data), true)
    {
        iva = true;
    }

    public SignablePdfDocument(byte[] data, string password) : this(OpenBytes(data), password)
    {
        Password = password;
        iva = true;
    }

    /// <summary>
    /// ivd is created before the null check and later serves as the target of the full save in
    /// CommitToFile. The caller's stream is copied by TrimTrailingZeros before it may be disposed,
    /// so the document never reads from it after this point.
    /// </summary>
    internal SignablePdfDocument(Stream stream, bool disposeSource)
    {
        ivd = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        // TrimTrailingZeros reads from position 0, so the caller's current stream position has no
        // effect on what is loaded.
        Stream content = TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        Load(content);
    }

    /// <summary>
    /// iuu must be set before Load, because Load passes it by reference to the security setup that
    /// decides iuw.
    /// </summary>
    internal SignablePdfDocument(Stream stream, string password, bool disposeSource)
    {
        ivd = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        Stream content = TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        iuu = password;
        Load(content);
    }

    /// <summary>
    /// The caller's stream is copied and left open; iva is set after Load, so ReleaseResources will
    /// close the internal copy held in iuv.
    /// </summary>
    public SignablePdfDocument(Stream stream)
    {
        ivd = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        Stream content = TrimTrailingZeros(stream);
        Load(content);
        iva = true;
    }

    /// <summary>
    /// Both arguments are checked before any bytes are copied, so a null password fails without
    /// reading the stream.
    /// </summary>
    public SignablePdfDocument(Stream stream, string password)
    {
        ivd = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        if (password == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        iuu = password;
        Stream content = TrimTrailingZeros(stream);
        Load(content);
    }

    /// <summary>
    /// Passes false so page renderers are not touched from the finalizer, while the streams held in
    /// iuv and ivd are still closed.
    /// </summary>
    ~SignablePdfDocument()
    {
        ReleaseResources(false);
    }

    internal bool IsLoaded
    {
        get { return ivk; }
        set { ivk = value; }
    }

    /// <summary>
    /// The setter appends to ivi instead of replacing, so the n-th assignment supplies the label
    /// for the n-th kid of the page tree when RebuildPageNumbers runs. Setting ivj is what makes
    /// WriteDocument call RebuildPageNumbers at all.
    /// </summary>
    public override LanvoDex.PdfPageNumber PageNumber
    {
        get { return ivh; }
        set
        {
            if (ivi == null)
            {
                ivi = new LanvoDex.PdfPageNumberCollection();
            }
            ivj = true;
            ivi.Add(value);
        }
    }

    internal string Password
    {
        get { return ivg; }
        set { ivg = value; }
    }

    /// <summary>
    /// Built once and cached in ivf. When GetNamesDictionary returns null, CreateAttachments makes
    /// an empty collection, which also sets ivf, so later reads return that same collection.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
    {
        get
        {
            if (ivf == null)
            {
                IPdfDictionary names = GetNamesDictionary();
                if (names == null)
                {
                    CreateAttachments();
                }
                else
                {
                    ivf = new LanvoDex.Attachments.PdfAttachmentCollection(names, CrossTable);
                    Catalog.ᜀ(ivf);
                }
            }
            return ivf;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept. Any other assigned value is stored as RGB, and the
    /// getter also maps any other stored value to RGB, so a read never returns anything outside
    /// those three.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        get
        {
            if (ive == LanvoDex.Graphics.PdfColorSpace.RGB
                || ive == LanvoDex.Graphics.PdfColorSpace.CMYK
                || ive == LanvoDex.Graphics.PdfColorSpace.GrayScale)
            {
                return ive;
            }
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        set
        {
            if (value == LanvoDex.Graphics.PdfColorSpace.RGB
                || value == LanvoDex.Graphics.PdfColorSpace.CMYK
                || value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
            {
                ive = value;
                return;
            }
            ive = LanvoDex.Graphics.PdfColorSpace.RGB;
        }
    }

    public bool IsDirty
    {
        get { return ivo; }
        set { ivo = value; }
    }

    /// <summary>
    /// Tried in order: a form built from GetRootDictionary, a new empty form registered in the
    /// catalog when IsDirty is set, and otherwise a single scan of page annotations. The result
    /// stays null when none of these finds or creates a form.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form
    {
        get
        {
            if (iux == null)
            {
                IPdfDictionary root = GetRootDictionary();
                if (root != null)
                {
                    iux = new LanvoDex.Widget.PdfFormWidget(root, CrossTable);
                    Catalog.ᜀ(iux);
                    // The form's flag comes from a boolean entry of the root dictionary; a missing
                    // or non-boolean entry gives false.
                    if (root.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 14))
                        && root.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) is PdfBoolean)
                    {
                        iux.ᜄ((root.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfBoolean).ᜃ());
                    }
                    else
                    {
                        iux.ᜄ(false);
                    }
                }
                else
                {
                    if (IsDirty)
                    {
                        iux = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 14), new sprᷕ(iux));
                        Catalog.ᜀ(iux);
                    }
                    // iuy makes the annotation scan run at most once, so a document with no fields
                    // does not rescan every page on each access to Form.
                    if (iux == null && !iuy)
                    {
                        iuy = true;
                        CollectPageFields();
                    }
                }
            }
            return iux;
        }
    }

    /// <summary>
    /// pageForm is only a scratch converter that turns each annotation into a field; annotations
    /// that give no field are skipped. iux is created on the first hit, so it stays null when no
    /// annotation yields a field. Only pages that are PdfPageWidget are scanned, and nothing is
    /// scanned when the static PdfPageBase.djz flag is set.
    /// </summary>
    private void CollectPageFields()
    {
        LanvoDex.Widget.PdfFormWidget pageForm = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        if (LanvoDex.PdfPageBase.djz)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            LanvoDex.PdfPageWidget page = Pages[i] as LanvoDex.PdfPageWidget;
            if (page == null)
            {
                continue;
            }
            foreach (IPdfDictionary annotation in page.TerminalAnnotation)
            {
                LanvoDex.Fields.PdfField field = pageForm.FieldsWidget.ᜀ(annotation);
                if (field == null)
                {
                    continue;
                }
                if (iux == null)
                {
                    iux = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.ᜀ(iux);
                }
                iux.TerminalFields.Add(annotation);
                iux.FieldsWidget.ᜀ(field);
            }
        }
    }

    /// <summary>
    /// An existing catalog entry is resolved and wrapped in a collection, on which ᜈ() is then
    /// called; otherwise CreateBookmarks makes an empty collection and registers it in the catalog.
    /// Either way the result is cached in iuz.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (iuz == null)
            {
                if (Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    IPdfDictionary outlines = ObjectResolver.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5))) as IPdfDictionary;
                    iuz = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
                    iuz.ᜈ();
                }
                else
                {
                    iuz = CreateBookmarks();
                }
            }
            return iuz;
        }
    }

    /// <summary>
    /// One DocumentCache per document, created on first access and handed this document.
    /// </summary>
    internal DocumentCache GetHelper
    {
        get
        {
            if (ivp == null)
            {
                ivp = new DocumentCache(this);
            }
            return ivp;
        }
    }

    /// <summary>
    /// A cached value other than None returns at once; None is not treated as cached, so a document
    /// with no match is re-examined on every read. The catalog array is checked first and the XMP
    /// metadata second.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (ivm != LanvoDex.PdfConformanceLevel.None)
            {
                return ivm;
            }
            sprᤢ intents = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 8)) as sprᤢ;
            if (intents != null)
            {
                // Array items may be direct dictionaries or references resolved through ᜅ(); items
                // that are neither are skipped, and the first match ends the loop.
                for (int index = 0; index < intents.ᜊ(); index++)
                {
                    IPdfDictionary intent = intents.ᜂ(index) as IPdfDictionary;
                    if (intent == null && intents.ᜂ(index) is sprᷕ)
                    {
                        intent = (intents.ᜂ(index) as sprᷕ).ᜅ() as IPdfDictionary;
                    }
                    if (intent == null)
                    {
                        continue;
                    }
                    sprῈ subtype = intent.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 8)) as sprῈ;
                    if (subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        ivm = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 8)
                        && DocumentInformation.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                    {
                        PdfHexString value = DocumentInformation.Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfHexString;
                        if (value.ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 8))
                        {
                            ivm = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When the array exists and gave anything other than Pdf_A1B, including None, that
            // result is final. A Pdf_A1B from the array, or no array at all, falls through to the
            // XMP search, whose outcome replaces ivm.
            if (intents != null && ivm != LanvoDex.PdfConformanceLevel.Pdf_A1B)
            {
                return ivm;
            }

            string partKey = LanvoDex.Actions.PdfNamedAction.b("", 8);
            string conformanceKey = LanvoDex.Actions.PdfNamedAction.b("", 8);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Descriptions are searched two levels below the xmpmeta element: the attribute form
            // is checked first, then the child-element forms, and the first match ends both loops.
            foreach (XmlNode node in xmpMeta.ChildNodes)
            {
                foreach (XmlNode description in node.ChildNodes)
                {
                    XmlAttribute part = description.Attributes[partKey];
                    XmlAttribute conformance = description.Attributes[conformanceKey];
                    if (part != null && conformance != null
                        && part.Value == LanvoDex.Actions.PdfNamedAction.b("", 8)
                        && conformance.Value == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        ivm = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    // Descriptions whose inner XML lacks the looked-up text are skipped before the
                    // child-element checks.
                    if (!description.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                    {
                        continue;
                    }
                    if (description[partKey] != null
                        && description[partKey].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 8)
                        && description[conformanceKey] != null
                        && description[conformanceKey].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        ivm = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (description[partKey] != null
                        && description[partKey].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 8)
                        && description[conformanceKey] != null
                        && description[conformanceKey].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        ivm = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            // When XMP gives no match, ivm is reset to None even if the catalog array had produced
            // Pdf_A1B.
            if (!found)
            {
                ivm = LanvoDex.PdfConformanceLevel.None;
            }
            return ivm;
        }
        set
        {
            ivm = value;
        }
    }

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException.
    /// Read-only files are opened with OpenRead directly; other files are opened for reading with
    /// read sharing, and OpenRead is retried if that open throws an IOException.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        if (!File.Exists(filename))
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17), LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        FileInfo info = new FileInfo(filename);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }
        FileStream stream;
        try
        {
            stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }
        return stream;
    }

    /// <summary>
    /// Wraps the array without validating its contents; null throws ArgumentNullException.
    /// </summary>
    private static Stream OpenBytes(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// Rewinds iuv and requires it to be writable. When the same conditions as Save's incremental
    /// path hold, the document is saved straight into iuv. Otherwise it is saved into ivd, and when
    /// ivl holds a path the full content of iuv is then written into that file.
    /// </summary>
    public void CommitToFile()
    {
        iuv.Position = 0L;
        if (!iuv.CanWrite)
        {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        using (PdfWriter writer = new PdfWriter(iuv))
        {
            // Incremental saving needs Security.Enabled to equal the encryption state found at
            // load, and either no encryption or a false Security.Encryptor.txo(), and
            // FileStructure.IncrementalUpdate enabled.
            if (Security.Enabled == iuw
                && (!iuw || !Security.Encryptor.txo())
                && FileStructure.IncrementalUpdate
                && iuv.CanWrite)
            {
                writer.ᜁ(0L);
                Save(iuv);
                return;
            }
            Save((Stream)ivd);
            if (string.IsNullOrEmpty(ivl))
            {
                return;
            }
            using (FileStream file = new FileStream(ivl, FileMode.Open, FileAccess.Write))
            {
                // The whole of iuv is copied through one buffer whose size is its length cast to
                // int.
                int length = (int)iuv.Length;
                iuv.Position = 0L;
                byte[] buffer = new byte[length];
                iuv.Read(buffer, 0, length);
                file.Write(buffer, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Checks iux directly rather than Form, so calling this does not trigger the lazy loading in
    /// Form; an existing form is left untouched.
    /// </summary>
    public void EnsureForm()
    {
        if (iux == null)
        {
            iux = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 14), new sprᷕ(iux));
            Catalog.ᜀ(iux);
        }
    }

    /// <summary>
    /// An empty name throws ArgumentException; a form with no fields, or no field with this name,
    /// throws ApplicationException before the try block, so those errors are not rewrapped. Inside
    /// the try, any exception, including one from the signature check, is rethrown as
    /// ArgumentException naming the signature.
    /// </summary>
    internal override bool VerifySignature(string signName)
    {
        if (signName == null || signName == "")
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(form, signName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 13), signName));
        }
        IPdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            IPdfDictionary signature;
            // The signature entry may be an indirect reference, resolved with ᜅ(), or a direct
            // dictionary; anything else makes the signature absent and the result false.
            if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13)) is sprᷕ)
            {
                signature = (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13)) as sprᷕ).ᜅ() as IPdfDictionary;
            }
            else
            {
                signature = fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13)) as IPdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            sprᤢ byteRange = signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13)) as sprᤢ;
            if (!IsByteRangeValid(byteRange))
            {
                return false;
            }
            byte[] signedBytes = ReadByteRange(byteRange);
            // The concatenated ranges are checked against the signature dictionary; a passing
            // check still has to cover the stream up to its last byte.
            bool valid = ou.ᜀ(signature).ᜀ(signedBytes);
            if (valid)
            {
                // Only the last offset and length pair counts. For a byte range of 0 840 960 5000
                // the covered length is 960 + 5000 = 5960, so a 5960-byte stream keeps valid true,
                // while a 6100-byte stream, for example one with bytes appended after signing,
                // makes it false.
                int coveredLength = 0;
                if (byteRange.ᜊ() >= 2)
                {
                    int offset = (byteRange.ᜂ(byteRange.ᜊ() - 2) as PdfNumber).ᜀ();
                    int length = (byteRange.ᜂ(byteRange.ᜊ() - 1) as PdfNumber).ᜀ();
                    coveredLength = offset + length;
                }
                if (iuv.Length != coveredLength)
                {
                    valid = false;
                }
            }
            return valid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 13), signName));
        }
    }

    /// <summary>
    /// Simple negation of VerifySignature, so its exceptions reach the caller unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string signName)
    {
        return !VerifySignature(signName);
    }

    /// <summary>
    /// Returns the first signature field whose Signature.SignatureName equals the name, or else
    /// whose dictionary holds a hex string equal to it; other field types are skipped, and null
    /// means no match.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string name)
    {
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            IPdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == name)
            {
                return field;
            }
            if (dictionary != null
                && dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) != null
                && (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfHexString).ᜆ() == name)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as any signature field has a reference array holding a dictionary whose
    /// resolved entry equals the looked-up string. Otherwise the result comes from the catalog
    /// dictionary: false when it does not resolve to a dictionary, true when it has the looked-up
    /// key.
    /// </summary>
    internal bool HasSignatures()
    {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            IPdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)))
            {
                continue;
            }
            sprᤢ references = ObjectResolver.ᜂ(dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19))) as sprᤢ;
            // Each item of the resolved array is cast to IPdfDictionary by the foreach loop.
            foreach (IPdfDictionary reference in references)
            {
                if (reference.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))
                    && (ObjectResolver.ᜂ(reference.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfHexString).ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 19))
                {
                    return true;
                }
            }
        }
        IPdfDictionary permissions = ObjectResolver.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19))) as IPdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// Uses the same reference test as HasSignatures, but removes each matching field from
    /// FieldsWidget instead of returning; afterwards the looked-up key is removed from the catalog
    /// dictionary when present.
    /// </summary>
    internal void RemoveSignatureField()
    {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            IPdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)))
            {
                continue;
            }
            sprᤢ references = ObjectResolver.ᜂ(dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16))) as sprᤢ;
            foreach (IPdfDictionary reference in references)
            {
                if (reference.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))
                    && (ObjectResolver.ᜂ(reference.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16))) as PdfHexString).ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 16))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        IPdfDictionary permissions = ObjectResolver.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16))) as IPdfDictionary;
        if (permissions.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)))
        {
            permissions.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
    }

    /// <summary>
    /// Matches first on the dictionary's hex string and then on Signature.SignatureName. For a
    /// match it returns the next item cast to PdfSignatureFieldWidget, which is null when that item
    /// is another field type, or the match itself when it is last. With no match it returns the
    /// last item's cast, which is null for an empty list or a last item of another type.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureFieldAfter(LanvoDex.Widget.PdfFormWidget form, string name)
    {
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            IPdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) != null
                && (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfHexString).ᜆ() == name;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == name;
            }
            if (!matches)
            {
                continue;
            }
            if (i != form.FieldsWidget.Count - 1)
            {
                return form.FieldsWidget[i + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            }
            return field;
        }
        return field;
    }

    /// <summary>
    /// Returns null when no field has this name; a missing or non-hex-string entry surfaces as
    /// ArgumentException naming the signature.
    /// </summary>
    internal byte[] GetSignatureContents(string signName)
    {
        IPdfDictionary signature = FindFieldDictionary(signName);
        if (signature == null)
        {
            return null;
        }
        byte[] contents;
        try
        {
            contents = (signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfHexString).ᜎ();
        }
        catch
        {
            throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 0), signName));
        }
        return contents;
    }

    /// <summary>
    /// Has the same argument and form checks as VerifySignature. The first signature field whose
    /// hex string name entry equals signName decides the result: its entry is resolved when it is a
    /// reference and returned directly when it is a dictionary, and null is returned otherwise or
    /// when nothing matches.
    /// </summary>
    internal IPdfDictionary FindFieldDictionary(string signName)
    {
        if (signName == null || signName == "")
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            IPdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5)) == null)
            {
                continue;
            }
            if ((dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfHexString).ᜆ() != signName)
            {
                continue;
            }
            if (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5)) is sprᷕ)
            {
                return (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5)) as sprᷕ).ᜅ() as IPdfDictionary;
            }
            return dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5)) as IPdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Requires an even count of at least two numbers. Each pair must be non-negative, the first
    /// offset must be 0, each later offset must not fall before the previous end, and every end
    /// must fit inside iuv. For a 200-byte stream, 0 100 150 50 passes (ends 100 and 200), while 0
    /// 100 90 10 fails because 90 is below 100.
    /// </summary>
    private bool IsByteRangeValid(sprᤢ byteRange)
    {
        if (byteRange == null || byteRange.ᜊ() < 2 || byteRange.ᜊ() % 2 != 0)
        {
            return false;
        }
        long end = 0L;
        for (int i = 0; i < byteRange.ᜊ() / 2; i++)
        {
            PdfNumber offsetNumber = byteRange.ᜂ(2 * i) as PdfNumber;
            PdfNumber lengthNumber = byteRange.ᜂ(2 * i + 1) as PdfNumber;
            if (offsetNumber == null || lengthNumber == null)
            {
                return false;
            }
            long offset = offsetNumber.ᜀ();
            long length = lengthNumber.ᜀ();
            if (offset < 0 || length < 0)
            {
                return false;
            }
            if (i == 0 ? offset != 0 : offset < end)
            {
                return false;
            }
            end = offset + length;
            if (end > iuv.Length)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sums the lengths first, then fills the buffer segment by segment in array order. For 0 100
    /// 150 50 it returns 150 bytes: stream bytes 0 to 99 followed by bytes 150 to 199, skipping the
    /// gap between them.
    /// </summary>
    private byte[] ReadByteRange(sprᤢ byteRange)
    {
        int total = 0;
        for (int i = 0; i < byteRange.ᜊ() / 2; i++)
        {
            total += (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
        }
        byte[] buffer = new byte[total];
        int position = 0;
        for (int i = 0; i < byteRange.ᜊ() / 2; i++)
        {
            ReadAt(buffer, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), position, (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ());
            position += (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
        }
        return buffer;
    }

    /// <summary>
    /// Saves and restores iuv.Position around the seek, so readers that depend on the stream
    /// position are unaffected; the return value is the count actually read.
    /// </summary>
    private int ReadAt(byte[] buffer, int sourceOffset, int bufferOffset, int count)
    {
        long position = iuv.Position;
        iuv.Seek(sourceOffset, SeekOrigin.Begin);
        int read = iuv.Read(buffer, bufferOffset, count);
        iuv.Seek(position, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Always builds a new empty collection and replaces ivf, so a previously returned collection
    /// is no longer the one Attachments hands out.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
    {
        ivf = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(ivf);
        return ivf;
    }

    /// <summary>
    /// Replaces iuz with a new empty collection and stores a reference to it in the catalog.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
    {
        iuz = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 10), new sprᷕ(iuz));
        return iuz;
    }

    /// <summary>
    /// On the incremental path the original bytes are written first and WriteDocument then runs,
    /// with ivn set to true. On the full path a fresh ObjectResolver is made from the current one,
    /// selected entries are copied into it, and the document is written through it. The finally
    /// block puts the original table back, so the loaded structure stays in use even when writing
    /// throws.
    /// </summary>
    public override void Save(Stream stream)
    {
        ObjectResolver previousTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            ᜣ();
            // DetectVersion(false) rereads the header without touching IncrementalUpdate, so this
            // branch needs FileStructure.Version to still equal the version in the loaded bytes.
            if (Security.Enabled == iuw
                && (!iuw || !Security.Encryptor.txo())
                && FileStructure.IncrementalUpdate
                && DetectVersion(false) == FileStructure.Version)
            {
                WriteOriginal(writer);
                ivn = true;
                WriteDocument(writer);
                return;
            }
            previousTable = CrossTable;
            base.ᜀ(new ObjectResolver(previousTable.ᜉ(), previousTable.ᜇ()));
            CrossTable.ᜂ(this);
            if (previousTable.ᜋ() != null)
            {
                foreach (KeyValuePair<sprῈ, IPdfPrimitive> entry in previousTable.ᜋ().gpt())
                {
                    // Keys are compared after ToLower, so only entries whose lowercased name
                    // equals the looked-up string move to the new table.
                    if (entry.Key != null && entry.Key.ᜅ().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 0))
                    {
                        CrossTable.ᜋ().gpt().Add(entry.Key, entry.Value);
                    }
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                base.ᜀ(previousTable);
            }
        }
    }

    /// <summary>
    /// Makes sure a form exists before any field is added, because Form would otherwise be null; an
    /// empty list changes nothing.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            EnsureForm();
        }
        for (int i = 0; i < fields.Count; i++)
        {
            LanvoDex.Fields.PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, List<sprᤢ> references)
    {
        return Pages.ᜀ(document, page, references);
    }

    public override LanvoDex.PdfDocumentInformation DocumentInformation
    {
        get { return base.DocumentInformation; }
    }

    /// <summary>
    /// When no form can be found or built, EnsureForm creates one, so the Form read afterwards
    /// returns that new form instead of null.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
        if (form == null)
        {
            EnsureForm();
        }
        return Form;
    }

    /// <summary>
    /// Suppressing finalization prevents ReleaseResources from running a second time on this
    /// instance from the finalizer.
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
    /// ivb makes every call after the first return at once. Page renderers are disposed only when
    /// disposing is true, since during finalization other managed objects may already be finalized.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (ivb)
        {
            return;
        }
        ivb = true;
        if (disposing)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                LanvoDex.PdfPageBase page = Pages[i];
                PageRender render = page.RenderPage;
                if (render != null)
                {
                    render.Dispose();
                }
            }
        }
        // iuv is closed only when iva is set; ivd is closed whenever it exists. The cached views
        // are cleared afterwards, so later access rebuilds or fails instead of using released
        // streams.
        if (iva && iuv != null)
        {
            iuv.Close();
            iuv.Dispose();
        }
        if (ivd != null)
        {
            ivd.Close();
            ivd = null;
        }
        iuv = null;
        iux = null;
        MPages = null;
        iuz = null;
    }

    /// <summary>
    /// Clears m_sections and runs the base close before Dispose, whose guard keeps repeated calls
    /// harmless.
    /// </summary>
    public override void Close(bool disposeDocument)
    {
        m_sections = null;
        base.Close(disposeDocument);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone copies field references, so the clone shares iuv, ivd and the cached form,
    /// bookmarks and pages with this document.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the label array from scratch on each save: for every kid of the page tree root it
    /// adds the running page index, then that kid's label from ivi, using a default label when the
    /// entry is null. For kids with 3 and 2 entries the array becomes 0, label0, 3, label1.
    /// </summary>
    internal void RebuildPageNumbers()
    {
        IPdfDictionary labels = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)) as IPdfDictionary;
        if (labels == null)
        {
            labels = new IPdfDictionary();
            Catalog.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 0), labels);
        }
        sprᤢ numbers = new sprᤢ();
        labels.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 0), numbers);
        IPdfPrimitive pagesReference = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0));
        IPdfDictionary pagesRoot = CrossTable.ᜄ(pagesReference) as IPdfDictionary;
        sprᤢ kids = pagesRoot.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)) as sprᤢ;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜊ(); i++)
        {
            LanvoDex.PdfPageNumber pageNumber = ivi[i];
            if (pageNumber == null)
            {
                pageNumber = new LanvoDex.PdfPageNumber();
            }
            numbers.ᜃ(new PdfNumber(pageIndex));
            sprᷕ kidReference = kids.ᜂ(i) as sprᷕ;
            IPdfDictionary kid = CrossTable.ᜄ(kidReference) as IPdfDictionary;
            sprᤢ kidPages = kid.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)) as sprᤢ;
            pageIndex += kidPages.ᜊ();
            numbers.ᜃ(((IPdfWrapper)pageNumber).ᜀ());
        }
    }

    /// <summary>
    /// Set once in Load from the security setup.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return iuw; }
    }

    /// <summary>
    /// The order matters: the resolver must be installed before CreateCatalog reads through
    /// CrossTable, and the catalog must exist before ReadVersion looks up its version entry. The
    /// stream must be readable and seekable, or ArgumentException is thrown.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        iuv = stream;
        FreeObjectTable freeObjects = new FreeObjectTable();
        base.ᜀ(freeObjects);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        ObjectResolver resolver = new ObjectResolver(stream, this);
        // When ᜍ on the resolver's ᜌ() object is false, the cross-reference entries are read with
        // CrossReferenceReader and handed to that object.
        if (!resolver.ᜌ().ᜍ)
        {
            CrossReferenceReader reader = new CrossReferenceReader(stream, resolver.ᜌ());
            Dictionary<long, ObjectEntry> entries = reader.ᜀ();
            resolver.ᜌ().ᜀ(entries, resolver);
        }
        base.ᜀ(resolver);
        iuw = Security.ᜀ(ref iuu);
        base.ᜀ(CreateCatalog());
        ReadVersion();
        ReadTaggedFlag();
        if (!Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 9)))
        {
            return;
        }
        IPdfPrimitive flag = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 9));
        if (flag is PdfBoolean && (flag as PdfBoolean).ᜃ())
        {
            HandleCatalogFlag();
        }
    }

    private void HandleCatalogFlag()
    {
    }

    /// <summary>
    /// The boolean value is applied to FileStructure.TaggedPdf only when the dictionary and its key
    /// are present; otherwise the setting is left as it is.
    /// </summary>
    private void ReadTaggedFlag()
    {
        IPdfDictionary markInfo = CrossTable.ᜊ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as IPdfDictionary;
        if (markInfo != null && markInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)))
        {
            PdfBoolean marked = markInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    /// <summary>
    /// LoadFile is on only while the version is read, and DetectVersion(true) may turn off
    /// IncrementalUpdate as part of that.
    /// </summary>
    private void ReadVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Starts from Version1_5, which is also returned when the first token has the wrong prefix,
    /// when there is no second token, or when the string is not in the lookup. A catalog version,
    /// formed by concatenating the looked-up string with the name's value, wins when the header
    /// string compares lower than it.
    /// </summary>
    private LanvoDex.PdfVersion DetectVersion(bool checkIncremental)
    {
        LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(iuv);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            IPdfPrimitive entry = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13));
            if (entry is sprᷕ)
            {
                entry = (entry as sprᷕ).ᜅ();
            }
            catalogVersion = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 13), (entry as sprῈ).ᜅ());
        }
        if (!header.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 13)))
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
        // The table of eight strings mapped to indices 0 to 7 is built once and kept in the static
        // VersionLookup.uzz, then reused for every document.
        if (VersionLookup.uzz == null)
        {
            Dictionary<string, int> lookup = new Dictionary<string, int>(8);
            lookup.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 0);
            lookup.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 1);
            lookup.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 2);
            lookup.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 3);
            lookup.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 4);
            lookup.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 5);
            lookup.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 6);
            lookup.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 7);
            VersionLookup.uzz = lookup;
        }
        int index;
        if (!VersionLookup.uzz.TryGetValue(header, out index))
        {
            return version;
        }
        switch (index)
        {
            case 0:
                version = LanvoDex.PdfVersion.Version1_0;
                break;
            case 1:
                version = LanvoDex.PdfVersion.Version1_1;
                break;
            case 2:
                version = LanvoDex.PdfVersion.Version1_2;
                // Only the load-time call passes true, so a 1.2 file turns off incremental updates
                // once, when it is loaded.
                if (checkIncremental)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3:
                version = LanvoDex.PdfVersion.Version1_3;
                break;
            case 4:
                version = LanvoDex.PdfVersion.Version1_4;
                break;
            case 5:
                version = LanvoDex.PdfVersion.Version1_5;
                break;
            case 6:
                version = LanvoDex.PdfVersion.Version1_6;
                break;
            case 7:
                version = LanvoDex.PdfVersion.Version1_7;
                break;
        }
        return version;
    }

    /// <summary>
    /// Wraps the dictionary from CrossTable.ᜊ() in spr᳔, registers it in PdfObjects and inspects it
    /// for IsLoaded before the caller installs it as Catalog.
    /// </summary>
    private spr᳔ CreateCatalog()
    {
        spr᳔ catalog = new spr᳔(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        IPdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            InspectCatalog(dictionary);
        }
        return catalog;
    }

    /// <summary>
    /// IsLoaded becomes true when the first entry, whether a reference or a direct dictionary, has
    /// one of the looked-up keys; the second entry is checked only when that test failed. Nothing
    /// here sets IsLoaded back to false.
    /// </summary>
    private void InspectCatalog(IPdfDictionary catalog)
    {
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 14)))
        {
            if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) is sprᷕ)
            {
                sprᷕ reference = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as sprᷕ;
                IPdfDictionary target = reference.ᜅ() as IPdfDictionary;
                if (target != null && target.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 14)))
                {
                    IsLoaded = true;
                }
            }
            else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) is IPdfDictionary)
            {
                IPdfDictionary target = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as IPdfDictionary;
                if (target.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 14)) || target.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 14)))
                {
                    IsLoaded = true;
                }
            }
        }
        if (IsLoaded || !catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 14)))
        {
            return;
        }
        IPdfDictionary entry = null;
        if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) is sprᷕ)
        {
            sprᷕ reference = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as sprᷕ;
            entry = reference.ᜅ() as IPdfDictionary;
        }
        else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) is IPdfDictionary)
        {
            entry = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as IPdfDictionary;
        }
        if (entry != null
            && (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 14)) || entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 14))))
        {
            IsLoaded = true;
        }
    }

    /// <summary>
    /// fields starts as an empty array, so a missing form dictionary or one without the entry
    /// counts as zero fields; with zero fields, the result is re-resolved from the catalog when it
    /// has the looked-up key.
    /// </summary>
    internal IPdfDictionary GetRootDictionary()
    {
        spr᳔ catalog = Catalog;
        IPdfDictionary form = ObjectResolver.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17))) as IPdfDictionary;
        sprᤢ fields = new sprᤢ();
        if (form != null && form.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 17)))
        {
            fields = form.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as sprᤢ;
        }
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 17)) && fields.ᜊ() == 0)
        {
            form = ObjectResolver.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17))) as IPdfDictionary;
        }
        return form;
    }

    /// <summary>
    /// Returns null whenever the resolved value is not a dictionary.
    /// </summary>
    private IPdfDictionary GetNamesDictionary()
    {
        spr᳔ catalog = Catalog;
        return ObjectResolver.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 9))) as IPdfDictionary;
    }

    /// <summary>
    /// Order of writing: the writer receives the document, page labels are rebuilt when any
    /// PageNumber was assigned, the cross-reference table writes itself, and the trailer created
    /// last is handed to the base class.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);
        if (ivj)
        {
            RebuildPageNumbers();
        }
        CrossTable.ᜅ(writer);
        sprὀ trailer = new sprὀ(writer);
        base.ᜀ(trailer);
    }

    /// <summary>
    /// Copies all of iuv from position 0 into one buffer, with the read length cast to int, and
    /// hands it to the writer as the first part of the output.
    /// </summary>
    private void WriteOriginal(PdfWriter writer)
    {
        long length = iuv.Length;
        byte[] buffer = new byte[length];
        iuv.Position = 0L;
        iuv.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Reads the whole source from position 0 and steps back over trailing zero bytes, so a 10-byte
    /// source ending in three zero bytes becomes a 7-byte stream. The returned MemoryStream is left
    /// positioned at its end, so readers used later must seek before reading.
    /// </summary>
    private Stream TrimTrailingZeros(Stream source)
    {
        byte[] buffer = new byte[source.Length];
        source.Position = 0L;
        source.Read(buffer, 0, buffer.Length);
        int last = buffer.Length - 1;
        while (buffer[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(buffer, trimmed, last + 1);
        buffer = null;
        MemoryStream stream = new MemoryStream();
        stream.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return stream;
    }
}
