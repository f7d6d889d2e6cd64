/*
 * Opens an existing PDF from a path, a byte array or a stream. Each constructor first copies the
 * input into a fresh MemoryStream with its trailing zero bytes dropped, and LoadDocument then
 * reads that copy in a fixed order: cross table, encryption, catalog, document information,
 * version and tagged flag. Form, attachments, bookmarks, document information and conformance
 * level are computed on first access and cached in fields, so later calls return the same objects.
 * The signature helpers find signature field widgets by name and read the byte ranges they cover
 * from the kept stream ixw. Save either appends to a copy of the original bytes or writes the
 * whole document again through a temporary cross table. ReleaseResources runs once, guarded by
 * iyc.
 */
using System;
using LanvoDex;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Exceptions;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using LanvoDex.Xmp;

internal partial class spr⃜ : PdfDocumentBase, IDisposable
{
    #region 重写
    /// <summary>
    /// Returns the flag iyl, which CheckCatalogFlags sets to true while the document loads when
    /// certain nested catalog entries are present.
    /// </summary>
    internal bool ᜈ()
    {
        return iyl;
    }

    internal void ᜄ(bool A_0)
    {
        iyl = A_0;
    }

    public override PdfPageNumber __n844e20388dd97f9e974f1348()
    {
        return iyi;
    }

    /// <summary>
    /// Creates the page number collection on first use and sets iyk. Once iyk is set, WriteDocument
    /// calls iyw on every later save to rebuild the page label entries from iyj.
    /// </summary>
    public override void ᜀ(PdfPageNumber A_0)
    {
        if (iyj == null)
        {
            iyj = new PdfPageNumberCollection();
        }
        iyk = true;
        iyj.Add(A_0);
    }

    internal string ᜏ()
    {
        return iyh;
    }

    internal void ᜃ(string A_0)
    {
        iyh = A_0;
    }

    /// <summary>
    /// Computes the attachments collection once and caches it in iyg. When the catalog has no
    /// attachments dictionary, iyv creates an empty collection and registers it, so even a document
    /// without attachments returns the same non-null object on later calls.
    /// </summary>
    public override PdfAttachmentCollection __n01485efd6a05ab365aec7ee8()
    {
        if (iyg == null)
        {
            sprᡪ attachNameTree = GetAttachmentsDictionary();
            if (attachNameTree == null)
            {
                // iyv assigns iyg itself, so its return value is not needed here.
                iyv();
            }
            else
            {
                iyg = new PdfAttachmentCollection(attachNameTree, CrossTable);
                if (iyg != null)
                {
                    Catalog.ᜀ(iyg);
                }
            }
        }
        return iyg;
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are passed through. Any other stored value is reported as RGB,
    /// so callers only ever see one of those three.
    /// </summary>
    public override PdfColorSpace __nf49f21b85715087a7275ff65()
    {
        if (iyf == PdfColorSpace.RGB || iyf == PdfColorSpace.CMYK || iyf == PdfColorSpace.GrayScale)
        {
            return iyf;
        }
        return PdfColorSpace.RGB;
    }

    /// <summary>
    /// Applies the same rule as the getter: a value outside the three supported spaces is stored as
    /// RGB instead of being rejected.
    /// </summary>
    public override void ᜀ(PdfColorSpace A_0)
    {
        if (A_0 == PdfColorSpace.RGB || A_0 == PdfColorSpace.CMYK || A_0 == PdfColorSpace.GrayScale)
        {
            iyf = A_0;
            return;
        }
        iyf = PdfColorSpace.RGB;
    }

    public bool iyr()
    {
        return iyp;
    }

    public void ᜃ(bool A_0)
    {
        iyp = A_0;
    }

    /// <summary>
    /// Builds the form in this order: the cached ixy; then the dictionary returned by ᜊ, wrapped in
    /// a PdfFormWidget; then, when iyr() is set, a new empty form registered in the catalog; and
    /// finally, as a last resort, a one-time scan of page annotations. ixz makes sure that scan
    /// runs at most once, even when it finds nothing and ixy stays null.
    /// </summary>
    public override PdfForm __n9ba8e90e2376b82eff7294a5()
    {
        if (ixy != null)
        {
            return ixy;
        }
        sprᡪ acroFormDictionary = ᜊ();
        if (acroFormDictionary != null)
        {
            ixy = new PdfFormWidget(acroFormDictionary, CrossTable);
            if (ixy != null)
            {
                Catalog.ᜀ(ixy);
                if (!PdfPageBase.drv)
                {
                    // Reaches the pages through the form's cross table rather than through
                    // this.Pages. dtn runs on every page that is a PdfPageWidget, unless the
                    // static PdfPageBase.drv is set.
                    for (int k = 0; k < (ixy.CrossTable.ᜍ() as spr⃜).Pages.Count; k++)
                    {
                        PdfPageWidget pageWidget = (ixy.CrossTable.ᜍ() as spr⃜).Pages[k] as PdfPageWidget;
                        if (pageWidget != null)
                        {
                            pageWidget.dtn();
                        }
                    }
                }
            }
        }
        else if (iyr())
        {
            ixy = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 10), new sprី(ixy));
            Catalog.ᜀ(ixy);
        }
        // Setting ixz before the scan means a document with no convertible annotations does not
        // rescan its pages on every Form access.
        if (ixy == null && !ixz)
        {
            ixz = true;
            CollectTerminalFields();
        }
        return ixy;
    }

    /// <summary>
    /// Collects fields from the terminal annotations of each page widget. The local formWidget only
    /// converts each annotation dictionary into a PdfField. The real form ixy is created and
    /// registered only when the first conversion succeeds, so ixy stays null if no annotation
    /// converts.
    /// </summary>
    private void CollectTerminalFields()
    {
        PdfFormWidget formWidget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // With drv set, nothing is scanned and ixy stays as it was.
        if (PdfPageBase.drv)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            PdfPageWidget pageWidget = Pages[i] as PdfPageWidget;
            if (pageWidget == null)
            {
                continue;
            }
            foreach (sprᡪ terminalField in pageWidget.TerminalAnnotation)
            {
                field = formWidget.FieldsWidget.ᜀ(terminalField);
                if (field == null)
                {
                    continue;
                }
                // This check makes the form get created lazily, once, no matter how many fields
                // are found later on the same or other pages.
                if (ixy == null)
                {
                    ixy = new PdfFormWidget(CrossTable);
                    Catalog.ᜀ(ixy);
                }
                ixy.TerminalFields.Add(terminalField);
                ixy.FieldsWidget.ᜀ(field);
            }
        }
    }

    /// <summary>
    /// Caches bookmarks in iya. When the catalog has the entry, its resolved dictionary is wrapped
    /// and ᜈ() is called on the collection. Otherwise ᜐ creates an empty collection and adds it to
    /// the catalog. Once cached, neither branch runs again.
    /// </summary>
    public override PdfBookmarkCollection ᜟ()
    {
        if (Catalog.ᜆ(PdfNamedAction.b("", 9)) && iya == null)
        {
            sprᡪ outlinesDictionary = sprᷛ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 9))) as sprᡪ;
            iya = new PdfBookmarkCollection(outlinesDictionary, CrossTable);
            iya.ᜈ();
        }
        else if (iya == null)
        {
            iya = ᜐ();
        }
        return iya;
    }

    /// <summary>
    /// Creates the sprḠ on first call, bound to this document, and returns that same instance
    /// afterwards.
    /// </summary>
    internal sprḠ iys()
    {
        if (iyq == null)
        {
            iyq = new sprḠ(this);
        }
        return iyq;
    }

    public override void ᜀ(PdfConformanceLevel A_0)
    {
        iyn = A_0;
    }

    /// <summary>
    /// A level stored earlier (by the setter or a previous detection) wins. Because None doubles as
    /// "not yet known", a document whose level comes out as None goes through detection again on
    /// every call.
    /// </summary>
    public override PdfConformanceLevel ᜍ()
    {
        if (iyn != PdfConformanceLevel.None)
        {
            return iyn;
        }
        // Goes through the catalog's output intent array in order and stops at the first entry
        // that sets a level. Entries that are not dictionaries are skipped.
        buc outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 0)) as buc;
        if (outputIntents != null)
        {
            for (int i = 0; i < outputIntents.ᜉ(); i++)
            {
                sprᡪ outputIntent = outputIntents.ᜂ(i) as sprᡪ;
                if (outputIntent == null)
                {
                    continue;
                }
                aut subtype = outputIntent.ᜈ(PdfNamedAction.b("", 0)) as aut;
                if (subtype.ᜅ() == PdfNamedAction.b("", 0))
                {
                    iyn = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.ᜅ() == PdfNamedAction.b("", 0) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 0)))
                {
                    sprᴓ infoEntry = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 0)) as sprᴓ;
                    if (infoEntry.ᜆ() == PdfNamedAction.b("", 0))
                    {
                        iyn = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }
        // The XMP scan runs when the catalog has no output intent array or when the intent scan
        // gave Pdf_A1B. If the scan finds no match, iyn is reset to None, which also overrides a
        // Pdf_A1B that came from the output intents.
        if (outputIntents == null || iyn == PdfConformanceLevel.Pdf_A1B)
        {
            string partName = PdfNamedAction.b("", 0);
            string conformanceName = PdfNamedAction.b("", 0);
            XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;
            bool xmpfound = false;
            // Looks only two levels below the xmpmeta root: its children and their children.
            // Attribute values are checked first, then, for nodes whose inner XML contains the
            // marker text, child elements with the same names. The first match ends both loops.
            foreach (XmlNode child in root.ChildNodes)
            {
                foreach (XmlNode cinestmetadataitem in child.ChildNodes)
                {
                    XmlAttribute pdfaidpart = cinestmetadataitem.Attributes[partName];
                    XmlAttribute pdfaidconformance = cinestmetadataitem.Attributes[conformanceName];
                    if (pdfaidpart != null && pdfaidconformance != null
                        && pdfaidpart.Value == PdfNamedAction.b("", 0)
                        && pdfaidconformance.Value == PdfNamedAction.b("", 0))
                    {
                        iyn = PdfConformanceLevel.Pdf_A1B;
                        xmpfound = true;
                        break;
                    }
                    if (!cinestmetadataitem.InnerXml.Contains(PdfNamedAction.b("", 0)))
                    {
                        continue;
                    }
                    if (cinestmetadataitem[partName] != null
                        && cinestmetadataitem[partName].InnerText == PdfNamedAction.b("", 0)
                        && cinestmetadataitem[conformanceName] != null
                        && cinestmetadataitem[conformanceName].InnerText == PdfNamedAction.b("", 0))
                    {
                        iyn = PdfConformanceLevel.Pdf_A1B;
                        xmpfound = true;
                        break;
                    }
                    if (cinestmetadataitem[partName] != null
                        && cinestmetadataitem[partName].InnerText == PdfNamedAction.b("", 0)
                        && cinestmetadataitem[conformanceName] != null
                        && cinestmetadataitem[conformanceName].InnerText == PdfNamedAction.b("", 0))
                    {
                        iyn = PdfConformanceLevel.Pdf_A1A;
                        xmpfound = true;
                        break;
                    }
                }
                if (xmpfound)
                {
                    break;
                }
            }
            // xmpfound distinguishes "found nothing" from a match, since iyn may already hold a
            // value from the intent scan.
            if (!xmpfound)
            {
                iyn = PdfConformanceLevel.None;
            }
        }
        return iyn;
    }
    #endregion

    /// <summary>
    /// Opens the file and hands ownership to the stream constructor, so the file handle is closed
    /// as soon as its bytes have been copied. iym keeps the path so that iyt can write back to it,
    /// and iyb lets ReleaseResources close ixw.
    /// </summary>
    public spr⃜(string A_0)
        : this(OpenFileStream(A_0), true)
    {
        this.iyb = true;
        this.iym = A_0;
    }

    /// <summary>
    /// Chains to the (Stream, string) constructor, which stores the password in ixv before loading.
    /// ᜃ then also copies it into iyh once loading has finished.
    /// </summary>
    public spr⃜(string A_0, string A_1)
        : this(OpenFileStream(A_0), A_1)
    {
        this.iyb = true;
        this.ᜃ(A_1);
        this.iym = A_0;
    }

    /// <summary>
    /// The byte array is wrapped, then copied again by TrimTrailingZeros, so later changes to the
    /// caller's array do not affect the loaded document.
    /// </summary>
    public spr⃜(byte[] A_0)
        : this(CreateMemoryStream(A_0), true)
    {
        this.iyb = true;
    }

    /// <summary>
    /// Same as the path and password form, except that there is no file path, so iyt saves without
    /// writing back to a file.
    /// </summary>
    public spr⃜(byte[] A_0, string A_1)
        : this(CreateMemoryStream(A_0), A_1)
    {
        this.ᜃ(A_1);
        this.iyb = true;
    }

    /// <summary>
    /// iye is created first because iyt uses it as the save target for a full save. When A_1 is
    /// true, the original stream is disposed right after TrimTrailingZeros has copied it, because
    /// from then on the document reads only from the copy.
    /// </summary>
    internal spr⃜(Stream A_0, bool A_1)
    {
        this.iye = new MemoryStream();
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        // TrimTrailingZeros needs a stream that supports Length and Position, so a non-seekable
        // input fails here, before LoadDocument's own check.
        Stream stream = this.TrimTrailingZeros(A_0);
        if (A_1)
        {
            A_0.Dispose();
        }
        this.LoadDocument(stream);
    }

    /// <summary>
    /// Like the constructor above, but it also stores the password in ixv. ReadEncryption reads ixv
    /// inside LoadDocument, so the assignment has to come before the load.
    /// </summary>
    internal spr⃜(Stream A_0, string A_1, bool A_2)
    {
        this.iye = new MemoryStream();
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        Stream stream = this.TrimTrailingZeros(A_0);
        if (A_2)
        {
            A_0.Dispose();
        }
        this.ixv = A_1;
        this.LoadDocument(stream);
    }

    /// <summary>
    /// Never disposes the caller's stream. The document works on its own trimmed copy, and iyb lets
    /// ReleaseResources close that copy.
    /// </summary>
    public spr⃜(Stream A_0)
    {
        this.iye = new MemoryStream();
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Stream stream = this.TrimTrailingZeros(A_0);
        this.LoadDocument(stream);
        this.iyb = true;
    }

    /// <summary>
    /// Unlike the other stream constructors, a null password is rejected here. ReadEncryption would
    /// otherwise have replaced a null password with an empty string.
    /// </summary>
    public spr⃜(Stream A_0, string A_1)
    {
        this.iye = new MemoryStream();
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        else if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        this.ixv = A_1;
        Stream stream = this.TrimTrailingZeros(A_0);
        this.LoadDocument(stream);
    }

    /// <summary>
    /// Passes false so that finalization does not touch the page render objects. ixw is still
    /// closed when iyb is set.
    /// </summary>
    ~spr⃜()
    {
        this.ReleaseResources(false);
    }

    /// <summary>
    /// A missing file raises ArgumentException before any open is tried. A read-only file is opened
    /// with OpenRead. Otherwise an open with shared read access is tried, and only an IOException
    /// falls back to OpenRead; any other exception propagates to the caller.
    /// </summary>
    private static Stream OpenFileStream(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        if (!File.Exists(A_0))
        {
            throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        }
        FileInfo fileInfo = new FileInfo(A_0);
        // Tests the ReadOnly bit by masking the file attributes.
        bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (flag)
        {
            return fileInfo.OpenRead();
        }
        FileStream result;
        try
        {
            result = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            result = fileInfo.OpenRead();
        }
        return result;
    }

    /// <summary>
    /// MemoryStream(byte[]) wraps the caller's array without copying it. The copy is made later in
    /// TrimTrailingZeros.
    /// </summary>
    private static Stream CreateMemoryStream(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        MemoryStream result = new MemoryStream(A_0);
        return result;
    }

    /// <summary>
    /// Saves the changes. The incremental path rewrites ixw in place; every other case saves into
    /// iye. Throws PdfException when ixw cannot be written.
    /// </summary>
    public void iyt()
    {
        this.ixw.Position = 0L;
        if (!this.ixw.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 5));
        }
        using (ayf writer = new ayf(this.ixw))
        {
            // The in-place path requires three things: the security setting still matches the
            // encryption state read at load time (ixx), the encryptor's swg() is false for
            // encrypted files, and IncrementalUpdate is on.
            if (Security.Enabled == this.ixx)
            {
                if (!this.ixx || !Security.Encryptor.swg())
                {
                    if (FileStructure.IncrementalUpdate && this.ixw.CanWrite)
                    {
                        writer.ᜁ(0L);
                        this.Save(this.ixw);
                        return;
                    }
                }
            }
            // Reached when any of the in-place conditions fails. Without a remembered file path,
            // the save ends here with the result only in iye.
            this.Save(this.iye);
            if (string.IsNullOrEmpty(this.iym))
            {
                return;
            }
            using (FileStream fileStream = new FileStream(this.iym, FileMode.Open, FileAccess.Write))
            {
                int length = (int)this.ixw.Length;
                this.ixw.Position = 0L;
                byte[] array = new byte[length];
                this.ixw.Read(array, 0, length);
                fileStream.Write(array, 0, length);
                fileStream.Flush();
            }
        }
    }

    /// <summary>
    /// Makes sure a form exists. When ixy is null, it creates an empty PdfFormWidget and adds a
    /// reference to it in the catalog, so the next Form access finds it cached.
    /// </summary>
    public void iyu()
    {
        if (this.ixy == null)
        {
            this.ixy = new PdfFormWidget(this.CrossTable);
            this.Catalog.ᜁ(PdfNamedAction.b("", 9), new sprី(this.ixy));
            this.Catalog.ᜀ(this.ixy);
        }
    }

    /// <summary>
    /// Throws ArgumentException for a null or empty name. When the form exists but has no fields,
    /// it throws ApplicationException, and it does the same when no signature field matches the
    /// name. Returns false when the field has no signature dictionary or when the call on the
    /// signed bytes returns false. Everything inside the try block that fails is turned into
    /// ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string A_0)
    {
        if (A_0 == null || A_0 == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 9));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", 9));
            }
            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 9));
            }
        }
        PdfSignatureFieldWidget signatureFormWidget = this.FindSignatureField(formWidget, A_0);
        if (signatureFormWidget == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 9), A_0));
        }
        sprᡪ dictionary = signatureFormWidget.Dictionary;
        try
        {
            sprᡪ signatureDictionary;
            // The field's entry may be an indirect reference or an inline dictionary. Both cases
            // are resolved to a dictionary.
            if (dictionary.ᜈ(PdfNamedAction.b("", 9)) is sprី)
            {
                signatureDictionary = (dictionary.ᜈ(PdfNamedAction.b("", 9)) as sprី).ᜅ() as sprᡪ;
            }
            else
            {
                signatureDictionary = dictionary.ᜈ(PdfNamedAction.b("", 9)) as sprᡪ;
            }
            if (signatureDictionary == null)
            {
                return false;
            }
            buc byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 9)) as buc;
            // Gathers every byte range listed in the signature dictionary into one buffer, then
            // passes it to the check built from that dictionary.
            byte[] file = this.ReadSignedBytes(byteRange);
            bool verifyResult = tk.ᜀ(signatureDictionary).ᜀ(file);
            if (!verifyResult)
            {
                return false;
            }
            // Requires the last byte range to end exactly at the end of the stream. For example,
            // with ByteRange [0, 840, 960, 240], 960 + 240 = 1200, so ixw must be exactly 1200
            // bytes long. Any bytes appended after signing make the result false.
            int fileLength = 0;
            if (byteRange.ᜉ() >= 2)
            {
                int start = (byteRange.ᜂ(byteRange.ᜉ() - 2) as sprỘ).ᜀ();
                int length = (byteRange.ᜂ(byteRange.ᜉ() - 1) as sprỘ).ᜀ();
                fileLength = start + length;
            }
            if (this.ixw.Length != fileLength)
            {
                verifyResult = false;
            }
            return verifyResult;
        }
        catch (Exception)
        {
            // Failures inside the try block, including out-of-range byte ranges from
            // ReadSignedBytes, come out as ArgumentException. The original exception is discarded.
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 9), A_0));
        }
    }

    /// <summary>
    /// Returns the negation of VerifySignature. Exceptions from the verification pass through
    /// unchanged.
    /// </summary>
    internal bool ᜆ(string A_0)
    {
        bool result = !this.VerifySignature(A_0);
        return result;
    }

    /// <summary>
    /// Checks fields in collection order. A field matches when its Signature object's SignatureName
    /// equals A_1 or when its dictionary's string entry equals A_1, and the first match is
    /// returned.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget A_0, string A_1)
    {
        PdfSignatureFieldWidget result = null;
        for (int i = 0; i < A_0.FieldsWidget.Count; i++)
        {
            result = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (result == null)
            {
                continue;
            }
            sprᡪ dictionary = result.Dictionary;
            if (result.Signature != null && result.Signature.SignatureName == A_1)
            {
                return result;
            }
            if (dictionary != null
                && dictionary.ᜈ(PdfNamedAction.b("", 14)) != null
                && (dictionary.ᜈ(PdfNamedAction.b("", 14)) as sprᴓ).ᜆ() == A_1)
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true as soon as any signature field's reference array holds a dictionary whose entry
    /// text equals the expected value. When no field matches, the answer depends on whether the
    /// catalog dictionary read at the end has the entry. If the catalog has no such dictionary, the
    /// result is false.
    /// </summary>
    internal bool ᜎ()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", 18));
            }
            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 18));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
            {
                continue;
            }
            sprᡪ dictionary = signatureWidget.Dictionary;
            if (!dictionary.ᜆ(PdfNamedAction.b("", 18)))
            {
                continue;
            }
            // The field's entry is resolved through the cross table before being read as an array,
            // so both direct and indirect arrays work.
            buc references = sprᷛ.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 18))) as buc;
            foreach (sprᡪ reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 18))
                    && (sprᷛ.ᜂ(reference.ᜈ(PdfNamedAction.b("", 18))) as sprᴓ).ᜆ() == PdfNamedAction.b("", 18))
                {
                    return true;
                }
            }
        }
        // The fallback check runs only after every signature field has been examined.
        sprᡪ permissions = sprᷛ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 18))) as sprᡪ;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ᜆ(PdfNamedAction.b("", 18));
    }

    /// <summary>
    /// Walks the same signature fields and reference arrays as ᜎ, but removes each field whose
    /// reference matches. Afterwards it deletes the entry from the catalog dictionary when present,
    /// so a later ᜎ on the same document no longer finds the catalog entry.
    /// </summary>
    internal void ᜑ()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", 9));
            }
            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 9));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
            {
                continue;
            }
            sprᡪ dictionary = signatureWidget.Dictionary;
            if (!dictionary.ᜆ(PdfNamedAction.b("", 9)))
            {
                continue;
            }
            buc references = sprᷛ.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 9))) as buc;
            foreach (sprᡪ reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 9))
                    && (sprᷛ.ᜂ(reference.ᜈ(PdfNamedAction.b("", 9))) as sprᴓ).ᜆ() == PdfNamedAction.b("", 9))
                {
                    formWidget.FieldsWidget.Remove(signatureWidget);
                }
            }
        }
        // The entry is removed only when both the dictionary and the entry exist. A missing
        // dictionary is not an error.
        sprᡪ permissions = sprᷛ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 9))) as sprᡪ;
        if (permissions != null && permissions.ᜆ(PdfNamedAction.b("", 9)))
        {
            permissions.ᜇ(PdfNamedAction.b("", 9));
        }
    }

    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget A_0, string A_1)
    {
        PdfSignatureFieldWidget result = null;
        for (int i = 0; i < A_0.FieldsWidget.Count; i++)
        {
            result = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (result == null)
            {
                continue;
            }
            sprᡪ dictionary = result.Dictionary;
            bool nameMatches = dictionary != null
                && dictionary.ᜈ(PdfNamedAction.b("", 9)) != null
                && (dictionary.ᜈ(PdfNamedAction.b("", 9)) as sprᴓ).ᜆ() == A_1;
            if (!nameMatches)
            {
                if (result.Signature == null || result.Signature.SignatureName != A_1)
                {
                    continue;
                }
            }
            if (i != A_0.FieldsWidget.Count - 1)
            {
                return A_0.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            }
            return result;
        }
        return result;
    }

    /// <summary>
    /// Returns null when no signature dictionary matches the name, when the entry is of type sprᜮ,
    /// or when reading throws, because the catch swallows every exception. Otherwise it returns the
    /// bytes produced from the signature dictionary.
    /// </summary>
    internal byte[] ᜁ(string A_0)
    {
        byte[] contents = null;
        sprᡪ signatureDictionary = this.ᜄ(A_0);
        if (signatureDictionary == null)
        {
            return null;
        }
        try
        {
            sprỶ entry = signatureDictionary.ᜈ(PdfNamedAction.b("", 17));
            if (entry is sprᜮ)
            {
                contents = null;
            }
            else
            {
                contents = tk.ᜀ(signatureDictionary).ᜄ();
            }
        }
        catch
        {
            return null;
        }
        return contents;
    }

    /// <summary>
    /// Unlike ᜁ, a failure here is not swallowed. A missing or non-string entry makes the cast
    /// yield null, the dereference throws, and the caller receives an ArgumentException naming A_0.
    /// Returns null only when no signature dictionary is found.
    /// </summary>
    internal byte[] ᜅ(string A_0)
    {
        sprᡪ signatureDictionary = this.ᜄ(A_0);
        if (signatureDictionary == null)
        {
            return null;
        }
        byte[] contents;
        try
        {
            contents = (signatureDictionary.ᜈ(PdfNamedAction.b("", 19)) as sprᴓ).ᜎ();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), A_0));
        }
        return contents;
    }

    /// <summary>
    /// Throws for an empty name and for a form without fields. It compares A_0 with the string
    /// entry of each signature widget's dictionary, in field order. The first match is resolved
    /// through an indirect reference when needed. Returns null when nothing matches.
    /// </summary>
    internal sprᡪ ᜄ(string A_0)
    {
        if (A_0 == null || A_0 == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 19));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", 19));
            }
            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 19));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
            {
                continue;
            }
            sprᡪ dictionary = signatureWidget.Dictionary;
            // Widgets without a dictionary or without the entry are skipped rather than treated as
            // errors.
            if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 19)) == null)
            {
                continue;
            }
            if ((dictionary.ᜈ(PdfNamedAction.b("", 19)) as sprᴓ).ᜆ() != A_0)
            {
                continue;
            }
            // The same entry may be stored as a reference or inline, so both cases are handled and
            // always yield a dictionary or null.
            if (dictionary.ᜈ(PdfNamedAction.b("", 19)) is sprី)
            {
                return (dictionary.ᜈ(PdfNamedAction.b("", 19)) as sprី).ᜅ() as sprᡪ;
            }
            return dictionary.ᜈ(PdfNamedAction.b("", 19)) as sprᡪ;
        }
        return null;
    }

    /// <summary>
    /// Works in two passes. The first checks that each (start, length) pair is non-negative and
    /// lies within ixw and that the sum fits in an int. The second copies the pairs, in order, into
    /// one buffer. For example, [0, 840, 960, 240] gives 1080 bytes: file bytes 0–839 followed by
    /// file bytes 960–1199. An odd trailing element is ignored because the loop runs to Count / 2.
    /// </summary>
    private byte[] ReadSignedBytes(buc A_0)
    {
        long streamLength = this.ixw.Length;
        long total = 0L;
        for (int i = 0; i < A_0.ᜉ() / 2; i++)
        {
            int start = (A_0.ᜂ(2 * i) as sprỘ).ᜀ();
            int length = (A_0.ᜂ(2 * i + 1) as sprỘ).ᜀ();
            // Adding as long keeps start + length from wrapping around for values near
            // int.MaxValue.
            if (start < 0 || length < 0 || (long)start + length > streamLength)
            {
                throw new InvalidDataException("Signature byte range is outside the document.");
            }
            total += length;
            if (total > int.MaxValue)
            {
                throw new InvalidDataException("Signature byte range is too large.");
            }
        }
        // offset tracks where in the buffer the next range is written, and it grows by each
        // range's length.
        int offset = 0;
        byte[] buffer = new byte[(int)total];
        offset = 0;
        for (int i = 0; i < A_0.ᜉ() / 2; i++)
        {
            this.ReadAt(buffer, (A_0.ᜂ(2 * i) as sprỘ).ᜀ(), offset, (A_0.ᜂ(2 * i + 1) as sprỘ).ᜀ());
            offset += (A_0.ᜂ(2 * i + 1) as sprỘ).ᜀ();
        }
        return buffer;
    }

    /// <summary>
    /// Saves the position of ixw and restores it afterwards, so reading signed ranges does not move
    /// the position that other readers of the shared stream depend on. Returns the count reported
    /// by Stream.Read.
    /// </summary>
    private int ReadAt(byte[] A_0, int A_1, int A_2, int A_3)
    {
        long originalStreamPosition = this.ixw.Position;
        this.ixw.Seek((long)A_1, SeekOrigin.Begin);
        int result = this.ixw.Read(A_0, A_2, A_3);
        this.ixw.Seek(originalStreamPosition, SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Replaces iyg with a new empty collection and attaches it to the catalog after calling
    /// Catalog.ᜇ(). The Attachments getter calls this when the catalog has no attachments
    /// dictionary.
    /// </summary>
    public PdfAttachmentCollection iyv()
    {
        iyg = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(iyg);
        return iyg;
    }

    /// <summary>
    /// Replaces iya with a new empty bookmark collection and adds a reference to it in the catalog.
    /// The Bookmarks getter calls this when the catalog lacks the entry.
    /// </summary>
    public PdfBookmarkCollection ᜐ()
    {
        iya = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 6), new sprី(iya));
        return iya;
    }

    #region save
    /// <summary>
    /// ᜩ() always runs before writing. The output is an incremental append only when encryption is
    /// unchanged, swg() is false for encrypted files, IncrementalUpdate is on, and the version read
    /// back from the stream equals FileStructure.Version. Changing the target version therefore
    /// forces a full rewrite.
    /// </summary>
    public override void Save(Stream A_0)
    {
        using (ayf save = new ayf(A_0))
        {
            ᜩ();
            bool incremental = false;
            if (Security.Enabled == this.ixx && (!this.ixx || !Security.Encryptor.swg()))
            {
                // Passes false so this check does not turn IncrementalUpdate off the way the
                // load-time detection can.
                if (FileStructure.IncrementalUpdate && this.DetectVersion(false) == FileStructure.Version)
                {
                    incremental = true;
                }
            }
            if (incremental)
            {
                this.CopyOriginalData(save);
                this.iyo = true;
                this.WriteDocument(save);
            }
            else
            {
                // A full save writes through a fresh cross table built from the old one's values.
                // The finally block puts the original back even when writing throws, so the loaded
                // document can still be used after the save.
                sprᷛ crossTable = this.CrossTable;
                base.ᜀ(new sprᷛ(crossTable.ᜉ(), crossTable.ᜇ()));
                this.CrossTable.ᜂ(this);
                try
                {
                    this.WriteDocument(save);
                }
                finally
                {
                    base.ᜀ(crossTable);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Creates the form only when there is at least one field to add. Each field is then added to
    /// Form.Fields together with the target page A_1, in list order.
    /// </summary>
    internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
    {
        if (A_2.Count > 0 && this.Form == null)
        {
            iyu();
        }
        int count = A_2.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = A_2[i];
            this.Form.Fields.ᜀ(field, A_1);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<buc> A_2)
    {
        return this.Pages.ᜀ(A_0, A_1, A_2);
    }

    /// <summary>
    /// Resolves the trailer's entry as a dictionary and wraps it. When the entry is missing, it
    /// falls back to the base class's information object. The result is cached in iyd, which
    /// SyncDocumentInformation may already have set during loading.
    /// </summary>
    public override PdfDocumentInformation __n7e6de8310002e8a3b1672ab1()
    {
        if (iyd == null)
        {
            sprᡪ trailer = CrossTable.ᜋ();
            sprᡪ dict = sprᷛ.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 17))) as sprᡪ;
            if (dict == null)
            {
                iyd = base.DocumentInformation;
            }
            else
            {
                iyd = new PdfDocumentInformation(dict, Catalog);
            }
        }
        return iyd;
    }

    /// <summary>
    /// Makes sure a form exists by calling iyu when Form yields no PdfFormWidget. The Form getter
    /// may itself have scanned the pages before this.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = this.Form as PdfFormWidget;
        if (formWidget == null)
        {
            iyu();
        }
        return Form;
    }

    /// <summary>
    /// Suppresses finalization after the managed cleanup, so the finalizer's cleanup pass does not
    /// run again.
    /// </summary>
    public override void Dispose()
    {
        this.ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// iyc turns repeated calls into no-ops, whether they come from Dispose, Close or the
    /// finalizer.
    /// </summary>
    private void ReleaseResources(bool A_0)
    {
        if (this.iyc)
        {
            return;
        }
        this.iyc = true;
        // Page render objects are disposed only on the explicit Dispose path (A_0 true), not from
        // the finalizer.
        if (A_0 && this.Pages.Count > 0)
        {
            for (int i = 0; i < this.Pages.Count; i++)
            {
                PdfPageBase pdfpagebase = this.Pages[i];
                ams renderPage = pdfpagebase.RenderPage;
                if (renderPage != null)
                {
                    renderPage.Dispose();
                }
            }
        }
        // ixw is closed only when iyb is set. The constructors that set it are the ones taking a
        // path, a byte array, or a single stream. The references are cleared in every case, so the
        // document cannot be used afterwards.
        if (this.iyb && this.ixw != null)
        {
            this.ixw.Close();
            this.ixw.Dispose();
        }
        this.ixw = null;
        this.ixy = null;
        this.MPages = null;
        this.iya = null;
    }

    /// <summary>
    /// Clears the sections, lets the base class close, and then releases this object's resources
    /// through Dispose.
    /// </summary>
    public override void Close(bool A_0)
    {
        m_sections = null;
        base.Close(A_0);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares ixw, the cross table and the
    /// cached form, bookmark and attachment objects with the original.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page label entry. It makes sure the catalog dictionary exists, replaces its
    /// number array, and then, for each kid of the pages dictionary, appends the running page index
    /// followed by the label object from iyj at that kid's position. For example, kids holding 3
    /// and 2 pages give [0, label0, 3, label1].
    /// </summary>
    internal void iyw()
    {
        sprᡪ pageLabels = Catalog.ᜈ(PdfNamedAction.b("", 12)) as sprᡪ;
        if (pageLabels == null)
        {
            pageLabels = new sprᡪ();
            Catalog.ᜀ(PdfNamedAction.b("", 12), pageLabels);
        }
        buc numbers = new buc();
        pageLabels.ᜀ(PdfNamedAction.b("", 12), numbers);
        sprỶ pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 12));
        sprᡪ pagesDictionary = CrossTable.ᜄ(pagesEntry) as sprᡪ;
        buc kids = pagesDictionary.ᜈ(PdfNamedAction.b("", 12)) as buc;
        int pageIndex = 0;
        // iyj is indexed by kid position, so it must hold at least as many entries as there are
        // kids. A null slot becomes a default PdfPageNumber.
        for (int i = 0; i < kids.ᜉ(); i++)
        {
            PdfPageNumber pageNumber = iyj[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.ᜃ(new sprỘ(pageIndex));
            sprី kidReference = kids.ᜂ(i) as sprី;
            sprᡪ kid = CrossTable.ᜄ(kidReference) as sprᡪ;
            buc kidPages = kid.ᜈ(PdfNamedAction.b("", 12)) as buc;
            pageIndex += kidPages.ᜉ();
            numbers.ᜃ(((sprᾎ)pageNumber).ᜀ());
        }
    }

    /// <summary>
    /// Reports the encryption state that ReadEncryption computed at load time.
    /// </summary>
    internal override bool __n6235e2d6b703075f237d6e78()
    {
        return ixx;
    }

    /// <summary>
    /// Rejects streams that cannot read or seek. ixw is kept for later signature reads and saves.
    /// The order of the steps matters: the cross table must be installed before ReadEncryption
    /// reads the trailer, the catalog must exist before document information, version and tagged
    /// flag are read, and ixx must be set before SyncDocumentInformation checks it.
    /// </summary>
    private void LoadDocument(Stream A_0)
    {
        if (!A_0.CanRead || !A_0.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
        }
        this.ixw = A_0;
        sprᾞ objects = new sprᾞ();
        base.ᜀ(objects);
        this.m_sections = new PdfSectionCollection(this);
        sprᷛ crossTable = new sprᷛ(A_0, this);
        // When the cross table reports the flag as false, the offsets that sprឿ produces from the
        // stream are handed back to it.
        if (!crossTable.ᜌ().ᜍ)
        {
            sprឿ parser = new sprឿ(A_0, crossTable.ᜌ());
            Dictionary<long, ar.av> offsets = parser.ᜀ();
            crossTable.ᜌ().ᜀ(offsets, crossTable);
        }
        base.ᜀ(crossTable);
        // Called after base.ᜀ(crossTable), because ReadEncryption takes the trailer and the
        // encryption dictionary from CrossTable.
        this.ixx = this.ReadEncryption();
        base.ᜀ(this.CreateCatalog());
        this.SyncDocumentInformation();
        this.ReadVersion();
        this.ReadTaggedFlag();
        if (Catalog.ᜆ(PdfNamedAction.b("", 3)))
        {
            sprỶ entry = Catalog.ᜈ(PdfNamedAction.b("", 3));
            if (entry is sprᴋ && (entry as sprᴋ).ᜃ())
            {
                this.ReadStructureTree();
            }
        }
    }

    private void ReadStructureTree()
    {
    }

    /// <summary>
    /// Sets FileStructure.TaggedPdf only when the dictionary and its entry are both present.
    /// Otherwise the previous value is kept.
    /// </summary>
    private void ReadTaggedFlag()
    {
        sprᡪ markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 7)) as sprᡪ;
        if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 7)))
        {
            sprᴋ marked = markInfo.ᜈ(PdfNamedAction.b("", 7)) as sprᴋ;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    /// <summary>
    /// LoadFile is true only while the version is read. Passing true lets detection turn off
    /// IncrementalUpdate.
    /// </summary>
    private void ReadVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = this.DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the first token of the file header. When it lacks the expected prefix, or the next
    /// token is missing, the result is Version1_5. Text that matches no known version also yields
    /// Version1_5.
    /// </summary>
    private PdfVersion DetectVersion(bool A_0)
    {
        PdfVersion version = PdfVersion.Version1_5;
        sprṨ reader = new sprṨ(this.ixw);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("", 6)))
        {
            sprỶ versionEntry = Catalog.ᜈ(PdfNamedAction.b("", 6));
            if (versionEntry is sprី)
            {
                versionEntry = (versionEntry as sprី).ᜅ();
            }
            catalogVersion = string.Concat(PdfNamedAction.b("", 6), (versionEntry as aut).ᜅ());
        }
        // The catalog's version text is built before the header check but only used after it.
        if (!header.StartsWith(PdfNamedAction.b("", 6)))
        {
            return version;
        }
        header = reader.ᜂ();
        if (header == null)
        {
            return version;
        }
        // When the catalog's version text sorts after the header's under string.Compare, which is
        // culture-aware, the catalog version takes over. This lets a catalog entry raise the
        // version reported by the header.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        if (header == PdfNamedAction.b("", 6))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", 6))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", 6))
        {
            version = PdfVersion.Version1_2;
            if (A_0)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.b("", 6))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", 6))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", 6))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", 6))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", 6))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    /// <summary>
    /// Wraps the cross table's root dictionary, registers the wrapper with PdfObjects against that
    /// dictionary, and then runs CheckCatalogFlags, which may set iyl.
    /// </summary>
    private bud CreateCatalog()
    {
        bud catalog = new bud(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        this.CheckCatalogFlags(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets iyl through ᜄ(true) when a nested dictionary, reached directly or through a reference,
    /// holds any of the checked entries. The second block is skipped once iyl is set or when the
    /// catalog lacks its entry.
    /// </summary>
    private void CheckCatalogFlags(sprᡪ A_0)
    {
        if (A_0.ᜆ(PdfNamedAction.b("", 14)))
        {
            if (A_0.ᜈ(PdfNamedAction.b("", 14)) is sprី)
            {
                sprᡪ entry = (A_0.ᜈ(PdfNamedAction.b("", 14)) as sprី).ᜅ() as sprᡪ;
                if (entry != null && entry.ᜆ(PdfNamedAction.b("", 14)))
                {
                    ᜄ(true);
                }
            }
            else if (A_0.ᜈ(PdfNamedAction.b("", 14)) is sprᡪ)
            {
                sprᡪ entry = A_0.ᜈ(PdfNamedAction.b("", 14)) as sprᡪ;
                if (entry.ᜆ(PdfNamedAction.b("", 14)))
                {
                    ᜄ(true);
                }
                else if (entry.ᜆ(PdfNamedAction.b("", 14)))
                {
                    ᜄ(true);
                }
            }
        }
        if (ᜈ() || !A_0.ᜆ(PdfNamedAction.b("", 14)))
        {
            return;
        }
        if (A_0.ᜈ(PdfNamedAction.b("", 14)) is sprី)
        {
            sprᡪ entry = (A_0.ᜈ(PdfNamedAction.b("", 14)) as sprី).ᜅ() as sprᡪ;
            if (entry != null)
            {
                if (entry.ᜆ(PdfNamedAction.b("", 14)))
                {
                    ᜄ(true);
                }
                else if (entry.ᜆ(PdfNamedAction.b("", 14)))
                {
                    ᜄ(true);
                }
            }
        }
        else if (A_0.ᜈ(PdfNamedAction.b("", 14)) is sprᡪ)
        {
            sprᡪ entry = A_0.ᜈ(PdfNamedAction.b("", 14)) as sprᡪ;
            if (entry.ᜆ(PdfNamedAction.b("", 14)))
            {
                ᜄ(true);
            }
            else if (entry.ᜆ(PdfNamedAction.b("", 14)))
            {
                ᜄ(true);
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's information entry. A non-reference value is wrapped in a reference,
    /// resolved, and, if that gives a dictionary, registered with the cross table's object list.
    /// </summary>
    private void SyncDocumentInformation()
    {
        sprᡪ info = null;
        sprỶ infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 4));
        if (infoEntry != null)
        {
            if (infoEntry is sprី)
            {
                info = sprᷛ.ᜂ(infoEntry) as sprᡪ;
            }
            else
            {
                sprី reference = new sprី(infoEntry);
                info = sprᷛ.ᜂ(reference) as sprᡪ;
                if (info != null)
                {
                    CrossTable.pny().ᜃ(info);
                }
            }
        }
        // The XMP values are copied only for encrypted documents (ixx) that have metadata. Each
        // field is overwritten only when the entry exists and the XMP value is non-empty and
        // differs from the current value. The two dates are written as formatted strings.
        if (info != null && this.ixx && Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = Catalog.ᜊ();
            if (info.ᜆ(PdfNamedAction.b("", 4))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 4)) as sprᴓ).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), new sprᴓ(metadata.PDFSchema.ᜅ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 4))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 4)) as sprᴓ).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), new sprᴓ(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (info.ᜆ(PdfNamedAction.b("", 4))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 4)) as sprᴓ).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), new sprᴓ(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 4))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 4)) as sprᴓ).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), new sprᴓ(metadata.BasicSchema.ᜌ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 4))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 4)) as sprᴓ).ᜆ())
            {
                DateTime createDate = metadata.BasicSchema.ᜅ();
                info.ᜀ(PdfNamedAction.b("", 4), new sprᴓ(createDate.ToString(PdfNamedAction.b("", 4))));
            }
            if (info.ᜆ(PdfNamedAction.b("", 4))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 4)) as sprᴓ).ᜆ())
            {
                DateTime modifyDate = metadata.BasicSchema.ᜋ();
                info.ᜀ(PdfNamedAction.b("", 4), new sprᴓ(modifyDate.ToString(PdfNamedAction.b("", 4))));
            }
        }
        // iyd is created here, so later calls to the DocumentInformation getter return this
        // wrapper instead of building one from the trailer.
        if (info != null)
        {
            iyd = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ(info, ((sprᾎ)iyd).ᜀ());
        }
    }

    /// <summary>
    /// Returns false and changes nothing when there is no encryption dictionary. Otherwise it
    /// installs a PdfSecurity with the encryptor and gives the encryptor to the cross table. Both a
    /// missing ID entry and a rejected password raise PdfDocumentException.
    /// </summary>
    private bool ReadEncryption()
    {
        bool encrypted = false;
        sprᡪ rootDictionary = CrossTable.ᜋ();
        sprᡪ encryptionDictionary = CrossTable.ᜇ();
        if (encryptionDictionary == null)
        {
            return encrypted;
        }
        // A null password is treated as empty, so files that open without a password still pass
        // through the same check.
        if (this.ixv == null)
        {
            this.ixv = string.Empty;
        }
        sprỶ idEntry = rootDictionary.ᜈ(PdfNamedAction.b("", 19));
        if (idEntry == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 19));
        }
        // The first element of the ID array is passed to the encryptor together with the password.
        buc ids = idEntry as buc;
        sprᴓ id = ids.ᜂ(0) as sprᴓ;
        encrypted = true;
        bxp encryptor = new bxp();
        if (encryptionDictionary.ᜆ(PdfNamedAction.b("", 19)))
        {
            encryptor.ᜁ((encryptionDictionary.ᜈ(PdfNamedAction.b("", 19)) as sprᴋ).ᜃ());
        }
        encryptor.ᜁ(encryptionDictionary);
        if (!encryptor.ᜀ(this.ixv, id))
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 19));
        }
        // Called only after the password check has succeeded, just before the security settings
        // are installed.
        encryptionDictionary.ᜃ(false);
        PdfSecurity pdfSecurity = new PdfSecurity();
        pdfSecurity.Encryptor = encryptor;
        base.ᜀ(pdfSecurity);
        CrossTable.ᜀ(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Returns the resolved dictionary, or null when the catalog lacks the entry or it does not
    /// resolve to a dictionary. fields starts as an empty array, so a missing dictionary counts as
    /// zero fields.
    /// </summary>
    internal sprᡪ ᜊ()
    {
        bud catalog = Catalog;
        sprᡪ acroFormDictionary = sprᷛ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 9))) as sprᡪ;
        buc fields = new buc();
        if (acroFormDictionary != null && acroFormDictionary.ᜆ(PdfNamedAction.b("", 9)))
        {
            fields = acroFormDictionary.ᜈ(PdfNamedAction.b("", 9)) as buc;
        }
        if (catalog.ᜆ(PdfNamedAction.b("", 9)) && fields.ᜉ() == 0)
        {
            acroFormDictionary = sprᷛ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 9))) as sprᡪ;
        }
        return acroFormDictionary;
    }

    /// <summary>
    /// Returns null when the catalog lacks the entry or it does not resolve to a dictionary. The
    /// Attachments getter then creates an empty collection.
    /// </summary>
    private sprᡪ GetAttachmentsDictionary()
    {
        bud catalog = Catalog;
        return sprᷛ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 2))) as sprᡪ;
    }

    /// <summary>
    /// The writer receives the document first. Page labels are rebuilt only when page numbers were
    /// added (iyk). The cross table is written next, and the trailer object created from the same
    /// writer is handed to the base class last.
    /// </summary>
    private void WriteDocument(ayf A_0)
    {
        A_0.ᜀ(this);
        if (this.iyk)
        {
            this.iyw();
        }
        CrossTable.ᜅ(A_0);
        arn pdfMainTrailer = new arn(A_0);
        base.ᜀ(pdfMainTrailer);
    }

    /// <summary>
    /// Copies all of ixw into the writer from position 0, so an incremental save keeps the original
    /// bytes as a prefix and writes the changes after them.
    /// </summary>
    private void CopyOriginalData(ayf A_0)
    {
        long streamLength = this.ixw.Length;
        byte[] originalData = new byte[streamLength];
        this.ixw.Position = 0L;
        this.ixw.Read(originalData, 0, (int)streamLength);
        A_0.ᜀ(originalData);
    }

    /// <summary>
    /// Reads the whole stream from position 0, steps back over trailing zero bytes, and copies the
    /// remaining prefix into a new MemoryStream, which is left positioned at its end. For example,
    /// a 10-byte input ending in three zeros stops at index 6 and keeps 7 bytes.
    /// </summary>
    private Stream TrimTrailingZeros(Stream A_0)
    {
        byte[] array = new byte[A_0.Length];
        A_0.Position = 0L;
        A_0.Read(array, 0, array.Length);
        // num starts at the last index and moves left while the byte there is zero. num + 1 is
        // then the length to keep.
        int num = array.Length - 1;
        while (array[num] == 0)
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
