/*
 * Loads an existing PDF from a path, byte array or stream and exposes its form, bookmarks,
 * attachments, document information, conformance level and signatures. Most constructors first
 * copy the input into a memory stream with trailing zero bytes removed; LoadDocument then installs
 * a parser and cross-table reader, checks encryption, builds the catalog and reads the information
 * dictionary, file version and mark info, in that order. Views over the catalog are created on
 * first access and cached in fields. Save either copies the original bytes and appends an update,
 * or writes the whole document through a temporary cross table. Signature checks read signed byte
 * ranges back from the loaded stream in fhb, so it must stay open until disposal.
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

internal partial class sprᩡ : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Returns the flag that CheckStructure sets; once it is true, CheckStructure skips its second
    /// catalog lookup.
    /// </summary>
    internal bool ᜈ()
    {
        return fhp;
    }

    /// <summary>
    /// Sets the flag read by ᜈ; CheckStructure calls this with true when it finds a matching
    /// structure entry.
    /// </summary>
    internal void ᜄ(bool value)
    {
        fhp = value;
    }

    /// <summary>
    /// Gets page number settings.
    /// </summary>
    public override PdfPageNumber __nf49f21b85715087a7275ff65()
    {
        // Reads fhm; values passed to the setter below go into the fhn collection instead.
        return fhm;
    }

    /// <summary>
    /// Sets page number settings.
    /// </summary>
    public override void ᜀ(PdfPageNumber value)
    {
        // The collection is created on the first set, and each call appends one entry, so two sets
        // leave two entries rather than one replaced value.
        if (fhn == null)
            fhn = new PdfPageNumberCollection();
        // fho tells WriteDocument to run fhx, which writes the collected page number entries into
        // the catalog during save.
        fho = true;
        fhn.Add(value);
    }

    /// <summary>
    /// Returns fhl, which the password constructors fill with the password they were given.
    /// </summary>
    internal string ᜏ()
    {
        return fhl;
    }

    /// <summary>
    /// Stores the string read by ᜏ; the password constructors pass their password here.
    /// </summary>
    internal void ᜁ(string value)
    {
        fhl = value;
    }

    /// <summary>
    /// Gets embedded attachment files
    /// </summary>
    public override PdfAttachmentCollection __n01485efd6a05ab365aec7ee8()
    {
        // Built once and cached in fhk; later calls return the same collection.
        if (fhk == null)
        {
            // Takes the embedded files dictionary from the catalog, or null when the catalog has
            // no such entry.
            sprᝐ container = GetEmbeddedFilesDictionary();
            if (container != null)
            {
                fhk = new PdfAttachmentCollection(container, CrossTable);
                // Passes the new collection to the catalog through Catalog.ᜀ.
                Catalog.ᜀ(fhk);
            }
            else
            {
                // With no dictionary, fhw creates an empty collection, stores it in fhk and
                // attaches it to the catalog, so the return below is not null.
                fhw();
            }
        }
        return fhk;
    }

    /// <summary>
    /// Gets default color space of the document.
    /// </summary>
    public override PdfColorSpace ᜉ()
    {
        // Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB.
        if (fhj == PdfColorSpace.RGB || fhj == PdfColorSpace.CMYK || fhj == PdfColorSpace.GrayScale)
        {
            return fhj;
        }
        else
        {
            return PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Sets default color space of the document.
    /// </summary>
    public override void ᜀ(PdfColorSpace value)
    {
        // Any other color space is stored as RGB, so the getter and setter both yield one of the
        // three supported values.
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
        {
            fhj = value;
        }
        else
        {
            fhj = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// When this flag is true, the Form getter creates a blank form if the document has none.
    /// </summary>
    public bool fht()
    {
        return fhs;
    }

    /// <summary>
    /// Set this before first reading Form; the form is cached on first access, so a later change
    /// has no effect on an already resolved null.
    /// </summary>
    public void ᜃ(bool value)
    {
        fhs = value;
    }

    /// <summary>
    /// Gets fillable form in the PDF document.
    /// </summary>
    public override PdfForm __n9ba8e90e2376b82eff7294a5()
    {
        // Resolved once and cached in fhd; while it stays null, each call looks again.
        if (fhd == null)
        {
            // Looks up the AcroForm dictionary, with the fallback described in
            // GetAcroFormDictionary.
            sprᝐ formContainer = GetAcroFormDictionary();
            if (formContainer != null)
            {
                fhd = new PdfFormWidget(formContainer, CrossTable);
                Catalog.ᜀ(fhd);
                // While the static flag pvh is false, every widget page of the document that owns
                // the cross table has pwu called once the form is loaded.
                if (!PdfPageBase.pvh)
                {
                    sprᩡ owner = fhd.CrossTable.ᜍ() as sprᩡ;
                    for (int i = 0; i < owner.Pages.Count; i++)
                    {
                        if (owner.Pages[i] is PdfPageWidget)
                            (owner.Pages[i] as PdfPageWidget).pwu();
                    }
                }
            }
            else if (fht())
            {
                fhd = new PdfFormWidget(CrossTable);
                Catalog.ᜁ("AcroForm", new spr᤺(fhd));
                Catalog.ᜀ(fhd);
            }
        }
        return fhd;
    }

    /// <summary>
    /// Gets bookmarks in document.
    /// </summary>
    public override PdfBookmarkCollection __n956e6de7a9f35b6174829277()
    {
        // Bookmarks are built once and cached in fhe.
        if (fhe == null)
        {
            // An existing Outlines entry is resolved through sprᾦ.ᜂ and wrapped with the cross
            // table, then ᜈ is called on the new collection.
            if (Catalog.ᜆ("Outlines"))
            {
                sprᝐ rootContainer = sprᾦ.ᜂ(Catalog.ᜈ("Outlines")) as sprᝐ;
                fhe = new PdfBookmarkCollection(rootContainer, CrossTable);
                fhe.ᜈ();
            }
            else
            {
                // With no Outlines entry, ᜐ creates an empty collection and stores it under
                // Outlines, so the result is not null.
                fhe = ᜐ();
            }
        }
        return fhe;
    }

    /// <summary>
    /// Sets the conformance level of the PDF document.
    /// </summary>
    public override void ᜀ(PdfConformanceLevel value)
    {
        // Stores the level as given; the getter only runs detection while the stored value is
        // None.
        fhr = value;
    }

    /// <summary>
    /// Gets the conformance level of the PDF document.
    /// </summary>
    public override PdfConformanceLevel ᜍ()
    {
        // Detection runs only while fhr is None, so a level set by the caller or found earlier is
        // returned unchanged.
        if (fhr == PdfConformanceLevel.None)
        {
            // Reads an array from the catalog; each entry that is a dictionary is tested by its
            // subtype name.
            adr outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 9)) as adr;
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.ᜈ(); index++)
                {
                    sprᝐ intent = outputIntents.ᜂ(index) as sprᝐ;
                    if (intent == null)
                        continue;
                    tz subtype = intent.ᜈ(PdfNamedAction.b("", 9)) as tz;
                    // The first subtype match gives Pdf_A1B and stops the scan.
                    if (subtype.ᜅ() == PdfNamedAction.b("", 9))
                    {
                        fhr = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // A second subtype, together with a matching text entry in the information
                    // dictionary, gives Pdf_X1A2001.
                    if (subtype.ᜅ() == PdfNamedAction.b("", 9)
                        && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 9)))
                    {
                        sprᩀ version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 9)) as sprᩀ;
                        if (version.ᜆ() == PdfNamedAction.b("", 9))
                        {
                            fhr = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // XMP metadata is examined when there is no array, or when the array gave Pdf_A1B; a
            // result of Pdf_X1A2001 skips this block.
            if (outputIntents == null || fhr == PdfConformanceLevel.Pdf_A1B)
            {
                string Namespace = "";
                string NamespaceURI = "";

                string PDFAIDNamespaceURI = "";
                bool PDFAIDNamespaceFound = false;

                XmlElement xMetaData = null;
                XmlAttribute XmlAttrNamespace = null;
                XmlAttribute XmlAttrNamespaceURI = null;

                xMetaData = DocumentInformation.XmpMetadata.Xmpmeta;

                // Walks the grandchildren of the XMP root; a match on a pair of attributes, or on
                // a pair of child elements whose text matches, marks Pdf_A1B.
                foreach (XmlNode nod in xMetaData.ChildNodes)
                {
                    foreach (XmlNode child in nod.ChildNodes)
                    {
                        XmlAttrNamespace = child.Attributes[Namespace];
                        XmlAttrNamespaceURI = child.Attributes[NamespaceURI];

                        if ((XmlAttrNamespace != null) && (XmlAttrNamespaceURI != null)
                            && (XmlAttrNamespace.Value == PdfNamedAction.b("", 9))
                            && (XmlAttrNamespaceURI.Value == PDFAIDNamespaceURI))
                        {
                            fhr = PdfConformanceLevel.Pdf_A1B;
                            PDFAIDNamespaceFound = true;
                            break;
                        }
                        if (child.InnerXml.Contains(PDFAIDNamespaceURI)
                            && child[Namespace].InnerText == PdfNamedAction.b("", 9)
                            && child[NamespaceURI].InnerText == PdfNamedAction.b("", 9))
                        {
                            fhr = PdfConformanceLevel.Pdf_A1B;
                            PDFAIDNamespaceFound = true;
                            break;
                        }
                    }
                    // Leaves the outer loop as soon as an inner loop has found a match.
                    if (PDFAIDNamespaceFound == true)
                    {
                        break;
                    }
                }

                // No XMP match resets the level to None, even when the output intents had set
                // Pdf_A1B.
                if (!PDFAIDNamespaceFound)
                {
                    fhr = PdfConformanceLevel.None;
                }
            }
        }
        return fhr;
    }

    #region Public constructors

    /// <summary>
    /// Creates a new instance of the <see cref="PdfDocument"/> with the specified file name.
    /// </summary>
    /// <param name="fileName">The specified file name.</param>
    public sprᩡ(string fileName)
        : this(OpenFile(fileName), true)
    {
        // Marks the loaded stream as owned, so ReleaseResources closes fhb.
        fhf = true;
        // fhq keeps the path; fhu writes the saved bytes back to this file.
        fhq = fileName;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfDocument"/> with the specified file name and permission password.
    /// </summary>
    /// <param name="fileName">The specified file name.</param>
    /// <param name="password">Permission password.</param>
    public sprᩡ(string fileName, string password)
        : this(OpenFile(fileName), password)
    {
        // Chains to the stream-and-password constructor, which loads the opened file stream
        // without trimming; setting fhf lets disposal close that file stream.
        fhf = true;
        // Keeps the password text in fhl as well as in fha.
        ᜁ(password);
        fhq = fileName;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfDocument"/> with the byte array.
    /// </summary>
    /// <param name="fileBytes">Byte array.</param>
    public sprᩡ(byte[] fileBytes)
        : this(OpenBytes(fileBytes), true)
    {
        // The byte stream from OpenBytes is disposed by the private constructor after trimming, so
        // fhb is the trimmed copy that this flag lets disposal close.
        fhf = true;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfDocument"/> with the byte array and permission password.
    /// </summary>
    /// <param name="fileBytes">Byte array.</param>
    /// <param name="password">Permission password.</param>
    public sprᩡ(byte[] fileBytes, string password)
        : this(OpenBytes(fileBytes), password)
    {
        // Stores the password in fhl; fha was set by the chained constructor before loading.
        ᜁ(password);
        fhf = true;
    }

    /// <summary>
    /// Trims the input into a new memory stream and loads that copy; disposeStream says whether the
    /// input stream may be disposed once copied.
    /// </summary>
    private sprᩡ(Stream fileStream, bool disposeStream)
    {
        // fhi is the scratch stream that fhu saves into before writing to fhb.
        this.fhi = new MemoryStream();
        if (fileStream != null)
        {
            // The copy holds all the bytes needed, so the input can be disposed right after.
            Stream tempStream = TrimStream(fileStream);
            if (disposeStream)
            {
                fileStream.Dispose();
            }
            this.LoadDocument(tempStream);
        }
        else
        {
            // A null stream is rejected after fhi is created but before anything is loaded.
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfDocument"/> with the specified stream.
    /// </summary>
    /// <param name="fileStream">Specified stream contains PDF file.</param>
    public sprᩡ(Stream fileStream)
    {
        // The caller's stream is copied and never disposed here; the caller keeps ownership of it.
        this.fhi = new MemoryStream();
        if (fileStream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        // Loading the trimmed copy means fhb is a memory stream that this instance owns, which is
        // why fhf is set below.
        Stream tempStream = TrimStream(fileStream);
        LoadDocument(tempStream);
        fhf = true;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfDocument"/> with the specified stream and permission password.
    /// </summary>
    /// <param name="fileStream">Specified stream contains PDF file.</param>
    /// <param name="password">Permission password.</param>
    public sprᩡ(Stream fileStream, string password)
    {
        this.fhi = new MemoryStream();
        // Both the stream and the password are required; a null password throws, as a null stream
        // does.
        if (fileStream != null && password != null)
        {
            // fha is the password that CheckEncryption tests against the encryption dictionary.
            this.fha = password;
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        // The caller's stream is loaded directly, without trimming, and fhf is not set here, so
        // ReleaseResources leaves this stream open.
        this.LoadDocument(fileStream);
    }

    /// <summary>
    /// Free unused resources.
    /// </summary>
    ~sprᩡ()
    {
        // The finalizer passes false, so page render content is not disposed, but an owned fhb is
        // still closed.
        this.ReleaseResources(false);
    }

    /// <summary>
    /// Opens the file for the path constructors; the caller of this method owns the returned
    /// stream.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        if (!File.Exists(fileName))
        {
            throw new ArgumentException(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
        }
        var info = new FileInfo(fileName);
        // Read-only files are opened for reading only; other files are first tried with read and
        // write access, sharing reads.
        bool isReadOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
        {
            return info.OpenRead();
        }
        FileStream fileStream;
        try
        {
            fileStream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            // When the read-write open fails with an IOException, for example because another
            // process holds the file, it falls back to a read-only open.
            fileStream = info.OpenRead();
        }
        return fileStream;
    }

    /// <summary>
    /// Wraps the array in a MemoryStream, which reads the caller's array without copying it.
    /// </summary>
    private static Stream OpenBytes(byte[] fileBytes)
    {
        if (fileBytes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        MemoryStream result = new MemoryStream(fileBytes);
        return result;
    }
    #endregion

    #region Sign

    /// <summary>
    /// Saves into the scratch stream fhi, then writes the document into the loaded stream fhb and,
    /// when a path is known, copies fhb into that file.
    /// </summary>
    public void fhu()
    {
        // This save into fhi runs before fhb is checked, so a non-writable fhb throws only after
        // that first save.
        Save(fhi);
        if (!fhb.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 9));
        }
        spr᮷ holder = new spr᮷(fhb);
        try
        {
            // With incremental update, the holder is given its own ᜅ() value before WriteDocument
            // appends; otherwise it is given 0 and the whole document is saved into fhb.
            if (FileStructure.IncrementalUpdate)
            {
                holder.ᜁ(holder.ᜅ());
                WriteDocument(holder);
            }
            else
            {
                holder.ᜁ(0L);
                Save(fhb);
            }
            if (!string.IsNullOrEmpty(fhq))
            {
                FileStream fs = new FileStream(fhq, FileMode.Open, FileAccess.Write);
                try
                {
                    // The whole of fhb is read into one buffer from position 0 and written to the
                    // file in one call.
                    int size = (int)fhb.Length;
                    fhb.Position = 0;
                    byte[] b = new byte[size];
                    fhb.Read(b, 0, size);
                    fs.Write(b, 0, size);
                    fs.Flush();
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Dispose();
                    }
                }
            }
        }
        finally
        {
            if (holder != null)
            {
                ((IDisposable)holder).Dispose();
            }
        }
    }

    /// <summary>
    /// Creates a blank form and stores it under AcroForm only when fhd is still null; it reads the
    /// field, not the Form getter, so it does not load an existing form first.
    /// </summary>
    public void fhv()
    {
        if (fhd == null)
        {
            fhd = new PdfFormWidget(CrossTable);
            Catalog.ᜁ("AcroForm", new spr᤺(fhd));
            Catalog.ᜀ(fhd);
        }
    }
    #endregion

    #region Verify signatures
    /// <summary>
    /// Verifies the signatures of specified name.
    /// </summary>
    /// <param name="fieldName">The field name.</param>
    /// <returns>If specified signature is valid, return true, otherwise return false.</returns>
    internal override bool VerifySignature(string fieldName)
    {
        // Finds the signature field, reads the bytes named by its byte range from fhb, and checks
        // them against the signature dictionary.
        PdfFormWidget form = null;
        PdfSignatureFieldWidget signatureField = null;
        sprᝐ signatureFieldDictionary = null;
        sprᝐ signatureDictionary = null;
        adr byteRange = null;
        byte[] signData = null;
        PdfSignatureFieldWidget referFlag = null;
        sprᝐ referDictionary = null;
        bool result = false;
        // An empty or null name is rejected before the form is touched.
        if (fieldName == null || fieldName == string.Empty)
            throw new ArgumentException(PdfNamedAction.b("", 0));
        form = (PdfFormWidget)Form;
        // A form with no fields throws here, before the field search.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 0));
        // Matches on the signature name first, then on the field dictionary's name entry; the
        // first field that matches is used.
        signatureField = FindSignatureFieldByName(form, fieldName);
        if (signatureField == null)
            throw new ApplicationException(string.Format("Field with name \"{0}\" can not be found.", fieldName));
        signatureFieldDictionary = signatureField.Dictionary;
        try
        {
            // The signature value may be a reference wrapper, whose ᜅ() yields the dictionary, or
            // the dictionary itself.
            if (signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 0)) is spr᤺)
                signatureDictionary = (signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 0)) as spr᤺).ᜅ() as sprᝐ;
            else
                signatureDictionary = signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 0)) as sprᝐ;
            // A field with no signature dictionary returns false instead of throwing.
            if (signatureDictionary == null)
            {
                result = false;
                return result;
            }
            // Takes the byte range from one key, and from a second key when the first gives no
            // array.
            byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 0)) as adr;
            if (byteRange == null)
                byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 0)) as adr;
            signData = ReadSignedRanges(byteRange);
            // FindSignatureField returns the field after the match, or the match itself when it is
            // last.
            referFlag = FindSignatureField(form, fieldName);
            referDictionary = referFlag != null ? referFlag.Dictionary : null;
            // When that field's entry text differs from fieldName, its byte range replaces the one
            // read above.
            if (referDictionary != null && referDictionary.ᜈ(PdfNamedAction.b("", 0)) != null
                && (referDictionary.ᜈ(PdfNamedAction.b("", 0)) as sprᩀ).ᜆ() != fieldName)
            {
                byteRange = referDictionary.ᜈ(PdfNamedAction.b("", 0)) as adr;
                if (byteRange == null)
                    byteRange = referDictionary.ᜈ(PdfNamedAction.b("", 0)) as adr;
                signData = ReadSignedRanges(byteRange);
            }
            // The boolean result comes from passing signData to the object that hy.ᜀ returns for
            // the signature dictionary.
            result = hy.ᜀ(signatureDictionary).ᜀ(signData);
        }
        catch (Exception)
        {
            // Any failure in the block, including a bad byte range from ReadSignedRanges, becomes
            // an ArgumentException naming the field; the original exception is not kept.
            throw new ArgumentException(string.Format("Verifying signature \"{0}\" failed.", fieldName));
        }
        return result;
    }

    /// <summary>
    /// Resolves specified field and return confirm signature.
    /// </summary>
    /// <param name="form">The interactive form.</param>
    /// <param name="name">Field name.</param>
    /// <returns>Confirm signature.</returns>
    private PdfSignatureFieldWidget FindSignatureFieldByName(PdfFormWidget form, string name)
    {
        sprᝐ signatureFieldDictionary;
        PdfSignatureFieldWidget signatureField = null;
        // Scans in order and returns the first signature field whose signature name, or whose
        // dictionary name entry, equals name; null when none matches.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            signatureFieldDictionary = signatureField.Dictionary;
            if (signatureField.Signature != null && signatureField.Signature.SignatureName == name)
            {
                return signatureField;
            }
            if (signatureFieldDictionary != null && signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 8)) != null
                && (signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 8)) as sprᩀ).ᜆ() == name)
            {
                return signatureField;
            }
        }
        return null;
    }

    /// <summary>
    /// Checks whether the document holds signed signature fields.
    /// </summary>
    internal bool ᜎ()
    {
        // Returns true as soon as any signature field's reference array holds a dictionary with
        // the tested entry; otherwise it falls back to a catalog entry.
        PdfSignatureFieldWidget signatureField = null;
        PdfFormWidget form = (PdfFormWidget)Form;
        // A form with no fields throws, as in VerifySignature.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("The value of it's key \"V\" (a dictionary) can not be found.");
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            sprᝐ signatureFieldDictionary = signatureField.Dictionary;
            if (!signatureFieldDictionary.ᜆ(PdfNamedAction.b("", 8)))
                continue;
            // The resolved array is enumerated with foreach, which casts each element to a
            // dictionary.
            adr references = sprᾦ.ᜂ(signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 8))) as adr;
            foreach (sprᝐ reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 8))
                    && (sprᾦ.ᜂ(reference.ᜈ(PdfNamedAction.b("", 8))) as sprᩀ).ᜆ() == PdfNamedAction.b("", 8))
                {
                    return true;
                }
            }
        }
        // With no field match, the answer is whether a dictionary resolved from the catalog holds
        // a given key; a missing dictionary gives false.
        var catalog = sprᾦ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 8))) as sprᝐ;
        if (catalog == null)
            return false;
        return catalog.ᜆ(PdfNamedAction.b("", 8));
    }

    /// <summary>
    /// Removes each signature field whose reference array holds a dictionary with the tested entry,
    /// then deletes a key from a dictionary taken from the catalog.
    /// </summary>
    internal void ᜑ()
    {
        PdfSignatureFieldWidget signatureField = null;
        PdfFormWidget form = (PdfFormWidget)Form;
        // A form with no fields throws, as in ᜎ.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("The value of it's key \"V\" (a dictionary) can not be found.");
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            sprᝐ signatureFieldDictionary = signatureField.Dictionary;
            if (!signatureFieldDictionary.ᜆ(PdfNamedAction.b("", 11)))
                continue;
            adr references = sprᾦ.ᜂ(signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 11))) as adr;
            foreach (sprᝐ reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 11))
                    && (sprᾦ.ᜂ(reference.ᜈ(PdfNamedAction.b("", 11))) as sprᩀ).ᜆ() == PdfNamedAction.b("", 11))
                {
                    form.FieldsWidget.Remove(signatureField);
                }
            }
        }
        // The catalog dictionary is resolved through sprᾦ.ᜂ, and the key is removed with ᜇ only
        // when present.
        var catalog = sprᾦ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 11))) as sprᝐ;
        if (catalog.ᜆ(PdfNamedAction.b("", 11)))
        {
            catalog.ᜇ(PdfNamedAction.b("", 11));
        }
    }

    /// <summary>
    ///  Resolves specified field and return confirm signature.
    /// </summary>
    /// <param name="form">The interactive form.</param>
    /// <param name="name">Field name.</param>
    /// <returns>Confirm signature.</returns>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
    {
        sprᝐ signatureFieldDictionary;
        PdfSignatureFieldWidget signatureField = null;
        // Returns the field after the first match, or the match itself when it is the last field;
        // the next item is cast with as, so a non-signature field there gives null.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            signatureFieldDictionary = signatureField.Dictionary;
            bool matched = signatureFieldDictionary != null
                && signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 19)) != null
                && (signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 19)) as sprᩀ).ᜆ() == name;
            if (!matched && (signatureField.Signature == null || signatureField.Signature.SignatureName != name))
                continue;
            if (i == form.FieldsWidget.Count - 1)
                return signatureField;
            return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
        }
        // Without a match this returns the last item cast in the loop: for fields A and B, both
        // signatures, an unknown name returns B.
        return signatureField;
    }

    /// <summary>
    /// Gets the signature data of the named field.
    /// </summary>
    /// <param name="fieldName">fieldName</param>
    /// <returns>new byte[]</returns>
    internal byte[] ᜄ(string fieldName)
    {
        // Finds the first signature field matching by dictionary name entry or by signature name,
        // and returns the bytes produced by hy.ᜀ for its signature dictionary.
        PdfFormWidget form = null;
        if (fieldName == null || fieldName == string.Empty)
            throw new ArgumentException("Field name can not be null.");
        form = (PdfFormWidget)Form;
        // A form with no fields throws before the search.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 16));
        PdfSignatureFieldWidget signatureField = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            sprᝐ signatureFieldDictionary = signatureField.Dictionary;
            bool matched = signatureFieldDictionary != null
                && signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 16)) != null
                && (signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 16)) as sprᩀ).ᜆ() == fieldName;
            if (!matched && (signatureField.Signature == null || signatureField.Signature.SignatureName != fieldName))
                continue;
            try
            {
                sprᝐ signatureDictionary = null;
                // The signature value is unwrapped when it is a reference wrapper, as in
                // VerifySignature.
                if (signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 16)) is spr᤺)
                {
                    signatureDictionary = (signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 16)) as spr᤺).ᜅ() as sprᝐ;
                }
                else
                {
                    signatureDictionary = signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 16)) as sprᝐ;
                }
                byte[] certificate = hy.ᜀ(signatureDictionary).ᜄ();
                return certificate;
            }
            catch
            {
                // Any failure while reading becomes an ArgumentException naming the field.
                throw new ArgumentException(string.Format("Get signature \"{0}\" content failed.", fieldName));
            }
        }
        // Returns null when no signature field matches.
        return null;
    }

    /// <summary>
    /// Gets the raw signature contents of the named field.
    /// </summary>
    /// <param name="fieldName">fieldName</param>
    /// <returns>new byte[]</returns>
    internal byte[] ᜃ(string fieldName)
    {
        // Returns the raw bytes, via ᜎ(), of a text entry in the signature dictionary of the first
        // field whose dictionary name entry equals fieldName.
        PdfFormWidget form = null;

        if (fieldName == null || fieldName == string.Empty)
            throw new ArgumentException("Field name can not be null.");
        form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 12));

        PdfSignatureFieldWidget signatureField = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            sprᝐ signatureFieldDictionary = signatureField.Dictionary;
            // Unlike ᜄ, only the dictionary name entry is matched here; the Signature name is not
            // checked.
            if (signatureFieldDictionary == null
                || signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 12)) == null
                || (signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 12)) as sprᩀ).ᜆ() != fieldName)
                continue;
            try
            {
                sprᝐ signatureDictionary = null;
                if (signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 12)) is spr᤺)
                {
                    signatureDictionary = (signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 12)) as spr᤺).ᜅ() as sprᝐ;
                }
                else
                {
                    signatureDictionary = signatureFieldDictionary.ᜈ(PdfNamedAction.b("", 12)) as sprᝐ;
                }
                var signatureData = (signatureDictionary.ᜈ(PdfNamedAction.b("", 12)) as sprᩀ).ᜎ();
                return signatureData;
            }
            catch
            {
                // Any failure, such as a missing entry, becomes an ArgumentException built from a
                // format string and the field name.
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 12), fieldName));
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the byte ranges covered by a signature.
    /// </summary>
    /// <param name="array">The byte range array.</param>
    /// <returns>new byte[]</returns>
    private byte[] ReadSignedRanges(adr array)
    {
        // The array holds pairs of start and length; a trailing odd element is ignored because the
        // pair count is the element count divided by 2.
        byte[] buffer = null;
        int bufferLength;
        int rangeCount;
        long streamLength = fhb.Length;
        long totalLength = 0;
        // The first pass checks every pair before the buffer is allocated, so a bad range throws
        // without any read.
        for (rangeCount = 0; rangeCount < array.ᜈ() / 2; rangeCount++)
        {
            int start = (array.ᜂ(2 * rangeCount) as spr᜴).ᜀ();
            int length = (array.ᜂ(2 * rangeCount + 1) as spr᜴).ᜀ();
            // Adding as long keeps start plus length from overflowing int before it is compared
            // with the stream length.
            if (start < 0 || length < 0 || (long)start + length > streamLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
            totalLength += length;
            // The sum of all lengths may not exceed the stream length either, so overlapping
            // ranges cannot add up past it.
            if (totalLength > streamLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
        }
        bufferLength = (int)totalLength;
        buffer = new byte[bufferLength];
        // Second pass: each range is copied in order, end to end. For [0, 100, 200, 50] over a
        // 250-byte stream, 100 bytes from 0 land at offset 0 and 50 bytes from 200 at offset 100,
        // giving 150 bytes.
        for (bufferLength = 0, rangeCount = 0; rangeCount < array.ᜈ() / 2; rangeCount++)
        {
            this.ReadRange(buffer, (array.ᜂ(2 * rangeCount) as spr᜴).ᜀ(), bufferLength, (array.ᜂ(2 * rangeCount + 1) as spr᜴).ᜀ());
            bufferLength += (array.ᜂ(2 * rangeCount + 1) as spr᜴).ᜀ();
        }
        return buffer;
    }

    /// <summary>
    /// The parameter named endPos is used as the byte count; the stream position is saved and
    /// restored so other readers of fhb are not moved.
    /// </summary>
    private int ReadRange(byte[] buffer, int start, int buffLength, int endPos)
    {
        long currentPosition = fhb.Position;
        fhb.Seek(start, SeekOrigin.Begin);
        int result = fhb.Read(buffer, buffLength, endPos);
        fhb.Seek(currentPosition, SeekOrigin.Begin);
        return result;
    }

    #endregion

    #region PdfDocument methods
    /// <summary>
    /// Attach file to document
    /// </summary>
    public PdfAttachmentCollection fhw()
    {
        // Replaces fhk with a new empty collection on each call and passes it to the object
        // returned by Catalog.ᜁ() after Catalog.ᜇ() runs.
        fhk = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(fhk);
        return fhk;
    }

    /// <summary>
    /// Init bookmarks for document.
    /// </summary>
    public PdfBookmarkCollection ᜐ()
    {
        // Replaces fhe with an empty collection and stores it under Outlines through a reference
        // wrapper, overwriting any existing entry.
        fhe = new PdfBookmarkCollection();
        Catalog.ᜁ("Outlines", new spr᤺(fhe));
        return fhe;
    }

    /// <summary>
    /// Saves the document to the stream.
    /// </summary>
    /// <param name="fileStream">The stream.</param>
    public override void Save(Stream fileStream)
    {
        sprᾦ ct = null;
        spr᮷ holdingStreamSource = new spr᮷(fileStream);
        try
        {
            // ᜧ runs before either write path.
            ᜧ();
            // The append path needs all four: the security state unchanged from load (fhc), no
            // encrypted case where Encryptor.nlp() is true, incremental update on, and the header
            // version still equal to FileStructure.Version. For example, an unencrypted file saved
            // unchanged is appended to, while a new Version forces a full write.
            if (Security.Enabled == fhc && !(fhc && Security.Encryptor.nlp())
                && FileStructure.IncrementalUpdate && ParseVersion(false) == FileStructure.Version)
            {
                // The original bytes go first, so the update written after them extends the file
                // as loaded.
                CopyOriginalBytes(holdingStreamSource);
                WriteDocument(holdingStreamSource);
            }
            else
            {
                // A full write uses a new cross table built from the current one's ᜉ() and ᜇ(),
                // with this document registered on it.
                ct = CrossTable;
                base.ᜀ(new sprᾦ(ct.ᜉ(), ct.ᜇ()));
                CrossTable.ᜂ(this);
                try
                {
                    WriteDocument(holdingStreamSource);
                }
                finally
                {
                    // The original cross table is put back in finally, so the loaded document
                    // keeps its table even if writing throws.
                    base.ᜀ(ct);
                }
            }
        }
        finally
        {
            if (holdingStreamSource != null)
                ((IDisposable)holdingStreamSource).Dispose();
        }
    }

    internal override void AddFields(PdfDocumentBase pdfDocument, PdfPageBase page, List<PdfField> fieldCollection)
    {
        // An empty list does nothing, and no form is created for it.
        if (fieldCollection.Count > 0)
        {
            int i = 0;
            int j;
            // Creates a blank form first when the document has none, so Form is not null in the
            // loop.
            if (Form == null)
                fhv();
            for (i = 0, j = fieldCollection.Count; i < j; i++)
            {
                PdfField pdfField = fieldCollection[i];
                // Each field is added to the form together with the page it belongs to.
                Form.Fields.ᜀ(pdfField, page);
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<adr> annots)
    {
        // Delegates the copy to the page collection, passing the source document and the
        // annotation arrays.
        PdfPageBase npage = Pages.ᜀ(doc, page, annots);
        return npage;
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    public override PdfDocumentInformation __n844e20388dd97f9e974f1348()
    {
        // Cached in fhh; ReadDocumentInformation has already set it when the trailer had an
        // information dictionary.
        if (fhh == null)
        {
            sprᝐ trailer = CrossTable.ᜋ();
            sprᝐ info = sprᾦ.ᜂ(trailer.ᜈ("Info")) as sprᝐ;
            if (info == null)
            {
                // Without an Info entry, the base class's information object is used.
                fhh = base.DocumentInformation;
            }
            else
            {
                fhh = new PdfDocumentInformation(info, Catalog);
            }
        }
        return fhh;
    }

    /// <summary>
    /// Gets the existed form in the document, if not exists, creates a new one.
    /// </summary>
    /// <returns></returns>
    internal override PdfForm GetForm()
    {
        // Reading Form loads an existing form; only when that gives no form widget is a blank one
        // created by fhv.
        if ((Form as PdfFormWidget) == null)
        {
            fhv();
        }
        return Form;
    }

    /// <summary>
    /// Release all resources used by this <see cref="PdfDocument"/>.
    /// </summary>
    override public void Dispose()
    {
        // SuppressFinalize stops the finalizer from calling ReleaseResources a second time.
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    private void ReleaseResources(bool disposing)
    {
        // fhg makes release happen once; later calls return at once.
        if (fhg)
        {
            return;
        }
        fhg = true;
        // Page render content is disposed only on an explicit Dispose, not from the finalizer.
        if (disposing && this.Pages.Count > 0)
        {
            for (int pageIndex = 0; pageIndex < Pages.Count; ++pageIndex)
            {
                var page = Pages[pageIndex];
                var content = page.RenderPage;
                if (content != null)
                {
                    content.Dispose();
                }
            }
        }

        // fhb is closed only when this instance owns it (fhf); the reference is cleared either
        // way.
        if (fhf && fhb != null)
        {
            fhb.Close();
            fhb.Dispose();
        }
        fhb = null;
        fhd = null;
        MPages = null;
        fhe = null;
    }

    /// <summary>
    /// Close documentbase or deriverd objects.
    /// </summary>
    /// <param name="closeStreams">Indicates whether all streams should be closed.</param>
    public override void Close(bool closeStreams)
    {
        // Clears the sections, closes the base, then disposes, so the document cannot be used
        // afterwards.
        m_sections = null;
        base.Close(closeStreams);
        Dispose();
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public override object Clone()
    {
        // MemberwiseClone is a shallow copy: the clone shares fhb and the cached form, bookmarks
        // and collections with this instance.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds a page number array in a catalog dictionary: for each entry of a page array it adds
    /// the running page count, then the entry of fhn at that position.
    /// </summary>
    internal void fhx()
    {
        adr pEvents = null;
        int bufferLength = 0, pNum = 0;
        PdfPageNumber page = null;
        sprᝐ pDict = Catalog.ᜈ(PdfNamedAction.b("", 9)) as sprᝐ;
        // Creates and stores the catalog dictionary when it is missing.
        if (pDict == null)
        {
            pDict = new sprᝐ();
            Catalog.ᜀ(PdfNamedAction.b("", 9), pDict);
        }

        // A new array replaces any previous one, so repeated saves do not add duplicate entries.
        pEvents = new adr();
        pDict.ᜀ(PdfNamedAction.b("", 9), pEvents);
        var c = Catalog.ᜈ(PdfNamedAction.b("", 9));
        var d = CrossTable.ᜄ(c) as sprᝐ;
        var e = d.ᜈ(PdfNamedAction.b("", 9)) as adr;

        // For two entries whose child arrays hold 3 and 2 items, the output is 0, the first page
        // number, 3, the second page number.
        while (pNum < e.ᜈ())
        {
            page = fhn[pNum];
            // A null entry in fhn is replaced by a default PdfPageNumber.
            if (page == null)
            {
                page = new PdfPageNumber();
            }
            pEvents.ᜃ(new spr᜴(bufferLength));
            var i = e.ᜂ(pNum) as spr᤺;
            var k = CrossTable.ᜄ(i) as sprᝐ;
            var j = k.ᜈ(PdfNamedAction.b("", 9)) as adr;
            // Adds the child count of this entry, so the next entry starts where this one ends.
            bufferLength += j.ᜈ();
            pEvents.ᜃ(((sprᶿ)page).ᜀ());
            pNum++;
        }
    }
    #endregion

    /// <summary>
    /// Returns whether the loaded document was encrypted, as found by CheckEncryption.
    /// </summary>
    internal override bool __nb90eea43b1018d208bd0d121()
    {
        return fhc;
    }

    /// <summary>
    /// The stream must be readable and seekable, because the reader, the version check and the
    /// signature code all seek in it.
    /// </summary>
    private void LoadDocument(Stream fileStream)
    {
        if (!fileStream.CanRead || !fileStream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
        }
        // fhb is set first because the reader and the later steps read from it.
        this.fhb = fileStream;
        sprᬡ parser = new sprᬡ();
        base.ᜀ(parser);
        m_sections = new PdfSectionCollection(this);
        sprᾦ reader = new sprᾦ(fileStream);
        reader.ᜂ(this);
        base.ᜀ(reader);
        // Runs before the catalog is built, so the security handler is already installed on the
        // cross table when catalog objects are read.
        fhc = this.CheckEncryption();
        base.ᜀ(CreateCatalog());
        // Needs the catalog and fhc, so it follows CreateCatalog and CheckEncryption.
        ReadDocumentInformation();
        ReadFileVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        sprᝐ markInfo = null;
        sprᱝ mark = null;
        // Looks up a dictionary in CrossTable.ᜊ(); when it holds the tested entry, its boolean
        // value becomes FileStructure.TaggedPdf.
        markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 16)) as sprᝐ;
        if (markInfo != null)
        {
            if (markInfo.ᜆ(PdfNamedAction.b("", 16)))
            {
                mark = markInfo.ᜈ(PdfNamedAction.b("", 16)) as sprᱝ;
                FileStructure.TaggedPdf = mark.ᜃ();
            }
        }
    }

    private void ReadFileVersion()
    {
        // Passing true lets ParseVersion also turn off incremental update for one version.
        FileStructure.Version = ParseVersion(true);
    }

    private PdfVersion ParseVersion(bool fillStructure)
    {
        // The default is Version1_5, returned when the header is not recognized.
        var result = PdfVersion.Version1_5;
        var fileContent = new sprᮞ(fhb);
        fileContent.ᜀ(0L);
        // Reads the first token from offset 0; only a header that starts with the expected prefix
        // is checked further.
        string data = fileContent.ᜂ();
        if (data.StartsWith(PdfNamedAction.b("", 11)))
        {
            string version = fileContent.ᜂ();
            if (version != null)
            {
                if (version == PdfNamedAction.b("", 11))
                {
                    result = PdfVersion.Version1_0;
                }
                else if (version == PdfNamedAction.b("", 11))
                {
                    result = PdfVersion.Version1_1;
                }
                else if (version == PdfNamedAction.b("", 11))
                {
                    result = PdfVersion.Version1_2;
                    // For this version, and only when fillStructure is true, incremental update is
                    // turned off; Save calls with false so its check leaves FileStructure alone.
                    if (fillStructure)
                    {
                        FileStructure.IncrementalUpdate = false;
                    }
                }
                else if (version == PdfNamedAction.b("", 11))
                {
                    result = PdfVersion.Version1_3;
                }
                else if (version == PdfNamedAction.b("", 11))
                {
                    result = PdfVersion.Version1_4;
                }
                else if (version == PdfNamedAction.b("", 11))
                {
                    result = PdfVersion.Version1_5;
                }
                else if (version == PdfNamedAction.b("", 11))
                {
                    result = PdfVersion.Version1_6;
                }
                else if (version == PdfNamedAction.b("", 11))
                {
                    result = PdfVersion.Version1_7;
                }
            }
        }
        return result;
    }

    private ads CreateCatalog()
    {
        // Wraps the dictionary from CrossTable.ᜊ() as the catalog and registers the pair with
        // PdfObjects before checking its structure.
        ads encrypt = new ads(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), encrypt);
        sprᝐ catalog = encrypt;
        if (catalog != null)
        {
            CheckStructure(catalog);
        }
        return encrypt;
    }

    private void CheckStructure(sprᝐ catalog)
    {
        // If the catalog entry, direct or through a reference wrapper, is a dictionary holding
        // either of two keys, the flag read by ᜈ is set.
        if (catalog.ᜆ(PdfNamedAction.b("", 17)))
        {
            sprᝐ structure = null;
            if (catalog.ᜈ(PdfNamedAction.b("", 17)) is spr᤺)
                structure = (catalog.ᜈ(PdfNamedAction.b("", 17)) as spr᤺).ᜅ() as sprᝐ;
            else
                structure = catalog.ᜈ(PdfNamedAction.b("", 17)) as sprᝐ;
            if (structure != null && (structure.ᜆ(PdfNamedAction.b("", 17)) || structure.ᜆ(PdfNamedAction.b("", 17))))
            {
                ᜄ(true);
            }
        }
        // Once the flag is set, the second check is skipped.
        if (ᜈ())
        {
            return;
        }
        // Same test on a second catalog entry, which can also set the flag.
        if (catalog.ᜆ(PdfNamedAction.b("", 17)))
        {
            sprᝐ childrenKids = null;
            if (catalog.ᜈ(PdfNamedAction.b("", 17)) is spr᤺)
                childrenKids = (catalog.ᜈ(PdfNamedAction.b("", 17)) as spr᤺).ᜅ() as sprᝐ;
            else
                childrenKids = catalog.ᜈ(PdfNamedAction.b("", 17)) as sprᝐ;
            if (childrenKids != null && (childrenKids.ᜆ(PdfNamedAction.b("", 17)) || childrenKids.ᜆ(PdfNamedAction.b("", 17))))
            {
                ᜄ(true);
            }
        }
    }

    private void ReadDocumentInformation()
    {
        sprᝐ pdfInfoDict = null;
        XmpMetadata xmpDict = null;
        DateTime date;
        // The trailer's information entry is resolved directly when it is a reference wrapper, and
        // is wrapped first otherwise.
        dk infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 18));
        if (infoEntry != null)
        {
            if (infoEntry is spr᤺)
                pdfInfoDict = sprᾦ.ᜂ(infoEntry) as sprᝐ;
            else
                pdfInfoDict = sprᾦ.ᜂ(new spr᤺(infoEntry)) as sprᝐ;
        }
        // XMP values are copied into the information dictionary only for an encrypted document
        // whose catalog has metadata.
        if (pdfInfoDict != null && fhc && Catalog.ᜊ() != null)
        {
            xmpDict = Catalog.ᜊ();

            // adding pdf schema metadata
            if (pdfInfoDict.ᜆ(PdfNamedAction.b("", 18)) && xmpDict.PDFSchema != null
                && xmpDict.PDFSchema.ᜅ() != string.Empty
                && xmpDict.PDFSchema.ᜅ() != (pdfInfoDict.ᜈ(PdfNamedAction.b("", 18)) as sprᩀ).ᜆ())
            {
                pdfInfoDict.ᜀ(PdfNamedAction.b("", 18), new sprᩀ(xmpDict.PDFSchema.ᜅ()));
            }

            // adding dublin core metadata
            if (pdfInfoDict.ᜆ(PdfNamedAction.b("", 18)) && xmpDict.DublinCoreSchema.ᜍ().ᜄ() != null
                && xmpDict.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && xmpDict.DublinCoreSchema.ᜍ().ᜄ()[0] != (pdfInfoDict.ᜈ(PdfNamedAction.b("", 18)) as sprᩀ).ᜆ())
            {
                pdfInfoDict.ᜀ(PdfNamedAction.b("", 18), new sprᩀ(xmpDict.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (pdfInfoDict.ᜆ(PdfNamedAction.b("", 18)) && xmpDict.DublinCoreSchema != null
                && xmpDict.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && xmpDict.DublinCoreSchema.ᜂ().ᜀ() != (pdfInfoDict.ᜈ(PdfNamedAction.b("", 18)) as sprᩀ).ᜆ())
            {
                pdfInfoDict.ᜀ(PdfNamedAction.b("", 18), new sprᩀ(xmpDict.DublinCoreSchema.ᜂ().ᜀ()));
            }

            // adding basic schema metadata
            if (pdfInfoDict.ᜆ(PdfNamedAction.b("", 18)) && xmpDict.BasicSchema != null
                && xmpDict.BasicSchema.ᜌ() != string.Empty
                && xmpDict.BasicSchema.ᜌ() != (pdfInfoDict.ᜈ(PdfNamedAction.b("", 18)) as sprᩀ).ᜆ())
            {
                pdfInfoDict.ᜀ(PdfNamedAction.b("", 18), new sprᩀ(xmpDict.BasicSchema.ᜌ()));
            }
            if (pdfInfoDict.ᜆ(PdfNamedAction.b("", 18)) && xmpDict.BasicSchema != null)
            {
                date = xmpDict.BasicSchema.ᜅ();
                if (date.ToString() != string.Empty)
                {
                    date = xmpDict.BasicSchema.ᜅ();
                    if (date.ToString() != (pdfInfoDict.ᜈ(PdfNamedAction.b("", 18)) as sprᩀ).ᜆ())
                    {
                        date = xmpDict.BasicSchema.ᜅ();
                        pdfInfoDict.ᜀ(PdfNamedAction.b("", 18), new sprᩀ(date.ToString("dd/mm/yyyy hh:mm:ss")));
                    }
                }
            }
            if (pdfInfoDict.ᜆ(PdfNamedAction.b("", 18)) && xmpDict.BasicSchema != null)
            {
                date = xmpDict.BasicSchema.ᜋ();
                if (date.ToString() != string.Empty)
                {
                    date = xmpDict.BasicSchema.ᜋ();
                    if (date.ToString() != (pdfInfoDict.ᜈ(PdfNamedAction.b("", 18)) as sprᩀ).ᜆ())
                    {
                        date = xmpDict.BasicSchema.ᜋ();
                        pdfInfoDict.ᜀ(PdfNamedAction.b("", 18), new sprᩀ(date.ToString("dd/mm/yyyy hh:mm:ss")));
                    }
                }
            }
        }
        // The dictionary, updated or not, becomes the document information, and the pair is
        // registered with PdfObjects.
        if (pdfInfoDict != null)
        {
            fhh = new PdfDocumentInformation(pdfInfoDict, Catalog);
            PdfObjects.ᜀ(pdfInfoDict, ((sprᶿ)fhh).ᜀ());
        }
    }

    /// <summary>
    /// Returns true for an encrypted document after the password is accepted; returns false when
    /// the cross table has no encryption dictionary.
    /// </summary>
    private bool CheckEncryption()
    {
        bool result = false;
        sprᝐ encrypt = null;
        var trailer = CrossTable.ᜋ();
        encrypt = CrossTable.ᜇ();
        if (encrypt != null)
        {
            if (fha == null)
            {
                // A missing password is tried as an empty string.
                fha = string.Empty;
            }
            dk id = trailer.ᜈ(PdfNamedAction.b("", 19));
            // An encrypted file without the trailer entry cannot be decrypted, so loading stops
            // here.
            if (id == null)
            {
                throw new PdfDocumentException("This document is encrypted and could not be decrypted");
            }
            adr tempAry = id as adr;
            // The first element of the trailer array is passed to the password check.
            sprᩀ firstId = tempAry.ᜂ(0) as sprᩀ;
            result = true;
            afc securityHandler = new afc();
            // An optional boolean entry of the encryption dictionary is handed to the handler
            // before the dictionary itself.
            if (encrypt.ᜆ(PdfNamedAction.b("", 19)))
            {
                securityHandler.ᜁ((encrypt.ᜈ(PdfNamedAction.b("", 19)) as sprᱝ).ᜃ());
            }
            securityHandler.ᜁ(encrypt);
            // A rejected password closes the document, which releases fhb when owned, and then
            // throws.
            if (!securityHandler.ᜀ(fha, firstId))
            {
                Close(true);
                throw new PdfDocumentException("Invalid password");
            }

            encrypt.ᜃ(false);

            PdfSecurity pdfSecurity = new PdfSecurity();
            pdfSecurity.Encryptor = securityHandler;

            // The handler is installed both in the document's security settings and on the cross
            // table used to read objects.
            base.ᜀ(pdfSecurity);
            CrossTable.ᜀ(securityHandler);
        }
        return result;
    }

    private sprᝐ GetAcroFormDictionary()
    {
        var catlogDictionary = Catalog;
        // A missing AcroForm entry gives null here, and fieldsCollection stays an empty array.
        var catalog = sprᾦ.ᜂ(catlogDictionary.ᜈ("AcroForm")) as sprᝐ;
        var fieldsCollection = new adr();
        if (catalog != null && catalog.ᜆ(PdfNamedAction.b("", 3)))
        {
            fieldsCollection = catalog.ᜈ(PdfNamedAction.b("", 3)) as adr;
        }
        // When the catalog has the second entry and the form's array is empty or absent, the
        // dictionary from that entry is used instead.
        if (catlogDictionary.ᜆ(PdfNamedAction.b("", 3)) && fieldsCollection.ᜈ() == 0)
        {
            catalog = sprᾦ.ᜂ(catlogDictionary.ᜈ(PdfNamedAction.b("", 3))) as sprᝐ;
        }
        return catalog;
    }

    private sprᝐ GetEmbeddedFilesDictionary()
    {
        // One lookup in the catalog; null when the entry is missing or is not a dictionary.
        var catalogDictionary = Catalog;
        var catalog = sprᾦ.ᜂ(catalogDictionary.ᜈ(PdfNamedAction.b("", 10))) as sprᝐ;

        return catalog;
    }

    private void WriteDocument(spr᮷ streamSource)
    {
        // The holder gets the document first; page numbers are then written if any were set, then
        // the cross table writes the objects.
        streamSource.ᜀ(this);
        if (fho)
        {
            fhx();
        }
        CrossTable.ᜅ(streamSource);
        // A new section object built on the holder is stored in the base after the write.
        sm section = new sm(streamSource);
        base.ᜀ(section);
    }

    private void CopyOriginalBytes(spr᮷ streamSource)
    {
        // Copies the whole loaded stream from position 0 in one read; Save's append path writes
        // these bytes first.
        long fileLength = fhb.Length;
        byte[] fileBytes = new byte[fileLength];
        fhb.Position = 0;
        fhb.Read(fileBytes, 0, (int)fileLength);
        streamSource.ᜀ(fileBytes);
    }

    /// <summary>
    /// Copies the whole stream from position 0 and drops trailing zero bytes: a 10-byte stream
    /// whose last nonzero byte is at index 7 yields 8 bytes.
    /// </summary>
    private Stream TrimStream(Stream streamSource)
    {
        byte[] streamBytes = new byte[streamSource.Length];
        streamSource.Position = 0;
        streamSource.Read(streamBytes, 0, streamBytes.Length);
        int lastPos = streamBytes.Length - 1;
        while (streamBytes[lastPos] == 0)
        {
            lastPos--;
        }
        var newByteDate = new byte[lastPos + 1];
        Array.Copy(streamBytes, newByteDate, lastPos + 1);
        // The returned stream's position is at its end after the write.
        MemoryStream newStream = new MemoryStream();
        newStream.Write(newByteDate, 0, newByteDate.Length);
        streamBytes = null;
        newByteDate = null;
        return newStream;
    }
}
