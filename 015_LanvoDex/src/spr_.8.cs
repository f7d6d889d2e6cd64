/*
 * Loads an existing PDF from a path, byte array or stream into an in-memory copy with trailing
 * zero bytes removed. Loading sets up, in a fixed order, the cross table, the encryption handler,
 * the catalog, the document information, the file version and the tagged flag. Form, attachments
 * and bookmarks are built from the catalog on first access and cached in fields. Saving either
 * appends to the original bytes, when the encryption state, the incremental-update flag and the
 * detected version allow it, or writes a full copy through a temporarily swapped cross table.
 * Signature helpers find signature fields in the form and read signed byte ranges back from the
 * loaded stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Fields;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class sprᫎ : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Returns hzw, which DetectIncrementalUpdate sets through ᜄ(true) while the catalog is
    /// created; once it is true, the second half of that method is skipped.
    /// </summary>
    internal bool ᜉ()
    {
        return this.hzw;
    }

    internal void ᜄ(bool value)
    {
        this.hzw = value;
    }

    public override PdfPageNumber __n844e20388dd97f9e974f1348()
    {
        return this.hzt;
    }

    /// <summary>
    /// The collection in hzu is created on first use, and hzv is set so that the next WriteDocument
    /// rebuilds the page labels through iah.
    /// </summary>
    public override void ᜀ(PdfPageNumber pageNumber)
    {
        if (this.hzu == null)
        {
            this.hzu = new PdfPageNumberCollection();
        }
        this.hzv = true;
        this.hzu.Add(pageNumber);
    }

    internal string ᜏ()
    {
        return this.hzs;
    }

    internal void ᜂ(string value)
    {
        this.hzs = value;
    }

    /// <summary>
    /// Built once and cached in hzr. If the catalog has an attachment entry, it is wrapped and
    /// registered with the catalog; otherwise iag stores a new empty collection in hzr. Either way,
    /// later calls return the cached value without reading the catalog again.
    /// </summary>
    public override PdfAttachmentCollection __n01485efd6a05ab365aec7ee8()
    {
        if (this.hzr == null)
        {
            fw attachmentDictionary = this.GetAttachmentDictionary();
            if (attachmentDictionary != null)
            {
                this.hzr = new PdfAttachmentCollection(attachmentDictionary, CrossTable);
                Catalog.ᜀ(this.hzr);
            }
            else
            {
                this.iag();
            }
        }
        return this.hzr;
    }

    public override LanvoDex.Graphics.PdfColorSpace __nf49f21b85715087a7275ff65()
    {
        // Only RGB, CMYK and GrayScale are reported; any other value stored in hzq reads back as
        // RGB.
        if (this.hzq == LanvoDex.Graphics.PdfColorSpace.RGB || this.hzq == LanvoDex.Graphics.PdfColorSpace.CMYK || this.hzq == LanvoDex.Graphics.PdfColorSpace.GrayScale)
        {
            return this.hzq;
        }
        return LanvoDex.Graphics.PdfColorSpace.RGB;
    }

    public override void ᜀ(LanvoDex.Graphics.PdfColorSpace colorSpace)
    {
        // The setter applies the same rule and stores RGB for any other color space, so a call
        // here always leaves hzq holding one of the three supported values.
        if (colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB || colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale || colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK)
        {
            this.hzq = colorSpace;
            return;
        }
        this.hzq = LanvoDex.Graphics.PdfColorSpace.RGB;
    }

    /// <summary>
    /// When this returns true, the form getter creates and registers an empty form for a document
    /// whose catalog has none, instead of leaving it null.
    /// </summary>
    public bool iac()
    {
        return this.iaa;
    }

    public void ᜃ(bool value)
    {
        this.iaa = value;
    }

    /// <summary>
    /// Cached in hzj. An existing form entry is wrapped and registered, and then each PdfPageWidget
    /// of the owning document gets cwx, unless PdfPageBase.cvq is set. With no entry and iac()
    /// true, a new empty form is created and placed in the catalog by reference. If hzj is still
    /// null, the page annotations are scanned once for fields.
    /// </summary>
    public override PdfForm __n9ba8e90e2376b82eff7294a5()
    {
        if (this.hzj == null)
        {
            fw formDictionary = this.GetFormDictionary();
            if (formDictionary != null)
            {
                this.hzj = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.ᜀ(this.hzj);
                if (!PdfPageBase.cvq)
                {
                    // The pages walked here belong to the document reached through the form's
                    // cross table, not directly through this.Pages.
                    for (int i = 0; i < (this.hzj.CrossTable.ᜍ() as sprᫎ).Pages.Count; i++)
                    {
                        if ((this.hzj.CrossTable.ᜍ() as sprᫎ).Pages[i] is PdfPageWidget)
                        {
                            ((this.hzj.CrossTable.ᜍ() as sprᫎ).Pages[i] as PdfPageWidget).cwx();
                        }
                    }
                }
            }
            else if (this.iac())
            {
                this.hzj = new PdfFormWidget(CrossTable);
                Catalog.ᜁ(PdfNamedAction.b("", 3), new sprᦉ(this.hzj));
                Catalog.ᜀ(this.hzj);
            }
            // hzk makes the annotation scan run at most once per document; without it, every
            // access on a form-less document would walk all pages again.
            if (this.hzj == null && !this.hzk)
            {
                this.hzk = true;
                this.CollectTerminalFields();
            }
        }
        return this.hzj;
    }

    /// <summary>
    /// A scratch form is used only to turn each terminal annotation into a field. The real form in
    /// hzj is created and registered with the catalog the first time an annotation yields a field,
    /// so a document with no convertible annotations leaves hzj null.
    /// </summary>
    private void CollectTerminalFields()
    {
        PdfFormWidget scratchForm = new PdfFormWidget(CrossTable);
        // When PdfPageBase.cvq is set, no pages are scanned, just as the page walk in the form
        // getter is skipped.
        if (PdfPageBase.cvq)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            if (Pages[i] is PdfPageWidget)
            {
                PdfPageWidget page = Pages[i] as PdfPageWidget;
                foreach (fw annotation in page.TerminalAnnotation)
                {
                    LanvoDex.Fields.PdfField field = scratchForm.FieldsWidget.ᜀ(annotation);
                    if (field != null)
                    {
                        // Created lazily inside the loop, so one form collects the fields of every
                        // page.
                        if (this.hzj == null)
                        {
                            this.hzj = new PdfFormWidget(CrossTable);
                            Catalog.ᜀ(this.hzj);
                        }
                        this.hzj.TerminalFields.Add(annotation);
                        this.hzj.FieldsWidget.ᜀ(field);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cached in hzl. An outline entry in the catalog is resolved through sprₕ.ᜂ, wrapped and then
    /// initialised with ᜈ; without the entry, ᜐ creates an empty collection and links it into the
    /// catalog.
    /// </summary>
    public override PdfBookmarkCollection ᜟ()
    {
        if (this.hzl == null)
        {
            if (Catalog.ᜆ(PdfNamedAction.b("", 7)))
            {
                fw outlines = sprₕ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 7))) as fw;
                this.hzl = new PdfBookmarkCollection(outlines, CrossTable);
                this.hzl.ᜈ();
            }
            else
            {
                this.hzl = this.ᜐ();
            }
        }
        return this.hzl;
    }

    /// <summary>
    /// Creates one azc bound to this document on first call and returns the same instance
    /// afterwards.
    /// </summary>
    internal azc iad()
    {
        if (this.iab == null)
        {
            this.iab = new azc(this);
        }
        return this.iab;
    }

    public override void ᜀ(PdfConformanceLevel level)
    {
        this.hzy = level;
    }

    /// <summary>
    /// A level that was set or already found is returned as is; a None result is not cached, so the
    /// detection runs again on each call. The catalog array is scanned first: one subtype match
    /// gives Pdf_A1B, and another subtype together with a matching document-information string
    /// gives Pdf_X1A2001. The XMP metadata can then confirm Pdf_A1B, set Pdf_A1A, or reset the
    /// level to None.
    /// </summary>
    public override PdfConformanceLevel ᜍ()
    {
        if (this.hzy != PdfConformanceLevel.None)
        {
            return this.hzy;
        }
        aza intents = Catalog.ᜈ(PdfNamedAction.b("", 8)) as aza;
        if (intents != null)
        {
            for (int index = 0; index < intents.ᜉ(); index++)
            {
                fw intent = intents.ᜂ(index) as fw;
                if (intent == null)
                {
                    // Array elements that do not resolve to the expected object are skipped rather
                    // than failing the scan.
                    continue;
                }
                aia subtype = intent.ᜈ(PdfNamedAction.b("", 8)) as aia;
                if (subtype.ᜅ() == PdfNamedAction.b("", 8))
                {
                    this.hzy = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.ᜅ() == PdfNamedAction.b("", 8) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 8)))
                {
                    spr᪲ value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 8)) as spr᪲;
                    if (value.ᜆ() == PdfNamedAction.b("", 8))
                    {
                        this.hzy = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }
        // The XMP search runs only when the array is missing or has produced Pdf_A1B. A
        // Pdf_X1A2001 result is therefore kept without looking at the metadata, and an array with
        // no match returns None directly.
        if (intents == null || this.hzy == PdfConformanceLevel.Pdf_A1B)
        {
            string firstName = PdfNamedAction.b("", 8);
            string secondName = PdfNamedAction.b("", 8);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    // Each child of each top-level XMP node is first tested for the pair of values
                    // held as attributes, then for the same pair held as child elements.
                    XmlAttribute firstAttribute = child.Attributes[firstName];
                    XmlAttribute secondAttribute = child.Attributes[secondName];
                    if (firstAttribute != null && secondAttribute != null && firstAttribute.Value == PdfNamedAction.b("", 8) && secondAttribute.Value == PdfNamedAction.b("", 8))
                    {
                        this.hzy = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    // Children whose inner XML lacks the marker text are skipped before the
                    // element lookups.
                    if (!child.InnerXml.Contains(PdfNamedAction.b("", 8)))
                    {
                        continue;
                    }
                    if (child[firstName] != null && child[firstName].InnerText == PdfNamedAction.b("", 8) && child[secondName] != null && child[secondName].InnerText == PdfNamedAction.b("", 8))
                    {
                        this.hzy = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    // Tested after the Pdf_A1B element check, so a child that passes that earlier
                    // test never reaches this one.
                    if (child[firstName] != null && child[firstName].InnerText == PdfNamedAction.b("", 8) && child[secondName] != null && child[secondName].InnerText == PdfNamedAction.b("", 8))
                    {
                        this.hzy = PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                }
                // Stops the outer loop as soon as an inner match has set the level.
                if (found)
                {
                    break;
                }
            }
            // With no XMP match the level becomes None, even when the intent array had suggested
            // Pdf_A1B.
            if (!found)
            {
                this.hzy = PdfConformanceLevel.None;
            }
        }
        return this.hzy;
    }

    /// <summary>
    /// OpenFile opens the file, and the chained constructor disposes that file stream after copying
    /// it. hzm marks the in-memory copy as owned, so ReleaseResources closes it. hzx keeps the path
    /// that iae writes back to.
    /// </summary>
    public sprᫎ(string filePath) :
        this(OpenFile(filePath), true)
    {
        this.hzm = true;
        this.hzx = filePath;
    }

    /// <summary>
    /// The password reaches hzg through the chained constructor before loading, and is also stored
    /// in hzs through ᜂ afterwards.
    /// </summary>
    public sprᫎ(string filePath, string password) : this(OpenFile(filePath), password)
    {
        this.hzm = true;
        this.ᜂ(password);
        this.hzx = filePath;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, which the chained constructor disposes once its
    /// contents have been copied.
    /// </summary>
    public sprᫎ(byte[] pdfData) : this(CreateStream(pdfData), true)
    {
        this.hzm = true;
    }

    public sprᫎ(byte[] pdfData, string password) : this(CreateStream(pdfData), password)
    {
        this.ᜂ(password);
        this.hzm = true;
    }

    /// <summary>
    /// hzp is created first, as the buffer that iae saves into when the incremental path is not
    /// taken. NormalizeStream returns an independent copy, so disposing the source before Load does
    /// not affect loading.
    /// </summary>
    internal sprᫎ(Stream stream, bool disposeSource)
    {
        this.hzp = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream content = this.NormalizeStream(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        this.Load(content);
    }

    internal sprᫎ(Stream stream, string password, bool disposeSource)
    {
        this.hzp = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream content = this.NormalizeStream(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        // hzg must be set before Load, because InitializeSecurity reads it while the cross table
        // is being set up.
        this.hzg = password;
        this.Load(content);
    }

    /// <summary>
    /// The caller keeps ownership of the given stream; only the copy is owned here, which is why
    /// hzm is set.
    /// </summary>
    public sprᫎ(Stream stream)
    {
        this.hzp = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream content = this.NormalizeStream(stream);
        this.Load(content);
        this.hzm = true;
    }

    public sprᫎ(Stream stream, string password)
    {
        this.hzp = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // A null password is rejected here, unlike the internal overload, where a null hzg becomes
        // an empty string in InitializeSecurity.
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        this.hzg = password;
        Stream content = this.NormalizeStream(stream);
        this.Load(content);
    }

    /// <summary>
    /// Releases with disposing false so page render objects are left alone. The base call sits in
    /// finally, so it runs even if the release throws.
    /// </summary>
    protected override void __n956e6de7a9f35b6174829277()
    {
        try
        {
            this.ReleaseResources(false);
        }
        finally
        {
            base.__n956e6de7a9f35b6174829277();
        }
    }

    private static Stream OpenFile(string filePath)
    {
        if (filePath == null)
        {
            throw new ArgumentNullException("filePath");
        }
        // A path that does not exist is rejected before FileInfo is used.
        if (!File.Exists(filePath))
        {
            throw new ArgumentException("The file does not exist.", PdfNamedAction.b("", 4));
        }
        FileInfo fileInfo = new FileInfo(filePath);
        // Read-only files are opened with OpenRead directly. Other files are opened with
        // FileShare.Read, and OpenRead is tried again when that open raises an IOException.
        bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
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
    /// Null data throws ArgumentNullException; otherwise the array backs a new MemoryStream.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        if (data != null)
        {
            MemoryStream stream = new MemoryStream(data);
            return stream;
        }
        throw new ArgumentNullException("data");
    }

    /// <summary>
    /// Saves the document back to its source. The stream position is reset and writability is
    /// checked before any writer is created.
    /// </summary>
    public void iae()
    {
        this.hzh.Position = 0L;
        if (!this.hzh.CanWrite)
        {
            throw new LanvoDex.Exceptions.PdfException("stream could not write");
        }
        sprᾱ writer = new sprᾱ(this.hzh);
        try
        {
            // This is the same incremental test as in Save, with writability in place of the
            // version check. The security state must match the load-time flag hzi, the encryptor's
            // rxi must be false when encrypted, and IncrementalUpdate must be on. The changes are
            // then saved into hzh itself.
            if (Security.Enabled == this.hzi && (!this.hzi || !Security.Encryptor.rxi()) && FileStructure.IncrementalUpdate && this.hzh.CanWrite)
            {
                writer.ᜁ(0L);
                this.Save(this.hzh);
                return;
            }
            this.Save(this.hzp);
            if (!string.IsNullOrEmpty(this.hzx))
            {
                using (FileStream file = new FileStream(this.hzx, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)this.hzh.Length;
                    this.hzh.Position = 0L;
                    byte[] buffer = new byte[length];
                    this.hzh.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
            }
        }
        finally
        {
            // The writer is disposed on every path, including the early return after the
            // incremental save.
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }

    /// <summary>
    /// Checks hzj directly rather than the Form getter. A new empty form is created only when none
    /// is cached, stored in the catalog by reference and registered.
    /// </summary>
    public void iaf()
    {
        if (this.hzj == null)
        {
            this.hzj = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 11), new sprᦉ(this.hzj));
            Catalog.ᜀ(this.hzj);
        }
    }

    /// <summary>
    /// Non-strict verification; ᜁ below is the strict variant, and both share ᜀ(string, bool).
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        return this.ᜀ(signatureName, false);
    }

    internal bool ᜁ(string signatureName)
    {
        return this.ᜀ(signatureName, true);
    }

    /// <summary>
    /// Rejects a null or empty name, and also rejects an existing form that has no fields. It then
    /// finds the field, resolves its signature value and reads the signed bytes through
    /// ReadByteRange. Any exception after the field lookup is rethrown as an ArgumentException
    /// naming the signature.
    /// </summary>
    internal bool ᜀ(string signatureName, bool strict)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 4));
        }
        // Reading Form may build the form through the lazy getter.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 4));
        }
        PdfSignatureFieldWidget field = this.FindSignatureField(form, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format("The field: {0} doesnot exist in form", signatureName));
        }
        fw fieldDictionary = field.Dictionary;
        try
        {
            fw signature;
            // The signature value may be an indirect reference, which ᜅ resolves; otherwise it is
            // taken directly.
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", 4)) is sprᦉ)
            {
                signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", 4)) as sprᦉ).ᜅ() as fw;
            }
            else
            {
                signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 4)) as fw;
            }
            if (signature == null)
            {
                return false;
            }
            // A second key is tried when the first lookup gives no array.
            aza byteRange = signature.ᜈ(PdfNamedAction.b("", 4)) as aza;
            if (byteRange == null)
            {
                byteRange = signature.ᜈ(PdfNamedAction.b("", 4)) as aza;
            }
            byte[] signedBytes = this.ReadByteRange(byteRange);
            // When the field after the match has a different name and a byte range, the bytes of
            // that range are passed to the object nv.ᜀ returns for this signature, instead of this
            // field's own range.
            PdfSignatureFieldWidget nextField = this.FindNextSignatureField(form, signatureName);
            fw nextDictionary = nextField != null ? nextField.Dictionary : null;
            if (nextDictionary != null && nextDictionary.ᜈ(PdfNamedAction.b("", 4)) != null && (nextDictionary.ᜈ(PdfNamedAction.b("", 4)) as spr᪲).ᜆ() != signatureName)
            {
                aza nextRange = nextDictionary.ᜈ(PdfNamedAction.b("", 4)) as aza;
                if (nextRange == null)
                {
                    nextRange = nextDictionary.ᜈ(PdfNamedAction.b("", 4)) as aza;
                }
                if (nextRange != null)
                {
                    byte[] nextBytes = this.ReadByteRange(nextRange);
                    return nv.ᜀ(signature, strict).ᜀ(nextBytes);
                }
            }
            return nv.ᜀ(signature, strict).ᜀ(signedBytes);
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("The file does not exist: {0}", signatureName));
        }
    }

    /// <summary>
    /// Matches the signature's SignatureName first, then a string entry in the field's dictionary.
    /// Fields that are not signature fields are skipped.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            fw dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 19)) == null)
            {
                continue;
            }
            if ((dictionary.ᜈ(PdfNamedAction.b("", 19)) as spr᪲).ᜆ() == signatureName)
            {
                return field;
            }
        }
        return field;
    }

    /// <summary>
    /// Returns true when any signature field's reference array holds an entry whose resolved string
    /// equals a given value, or when the catalog entry resolves to an object carrying a given key.
    /// It throws when an existing form has no fields.
    /// </summary>
    internal bool ᜎ()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 5));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            fw dictionary = field.Dictionary;
            if (!dictionary.ᜆ(PdfNamedAction.b("", 5)))
            {
                continue;
            }
            // The array and each reference's value are resolved through sprₕ.ᜂ before they are
            // compared.
            aza references = sprₕ.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 5))) as aza;
            foreach (fw reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 5)) && (sprₕ.ᜂ(reference.ᜈ(PdfNamedAction.b("", 5))) as spr᪲).ᜆ() == PdfNamedAction.b("", 5))
                {
                    return true;
                }
            }
        }
        fw permissions = sprₕ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 5))) as fw;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ᜆ(PdfNamedAction.b("", 5));
    }

    /// <summary>
    /// Removes each signature field whose reference array matches, as in ᜎ, and then deletes the
    /// key from the catalog entry when it is present.
    /// </summary>
    internal void ᜑ()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 17));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            fw dictionary = field.Dictionary;
            if (!dictionary.ᜆ(PdfNamedAction.b("", 17)))
            {
                continue;
            }
            aza references = sprₕ.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 17))) as aza;
            foreach (fw reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 17)) && (sprₕ.ᜂ(reference.ᜈ(PdfNamedAction.b("", 17))) as spr᪲).ᜆ() == PdfNamedAction.b("", 17))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        fw permissions = sprₕ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 17))) as fw;
        if (permissions.ᜆ(PdfNamedAction.b("", 17)))
        {
            permissions.ᜇ(PdfNamedAction.b("", 17));
        }
    }

    /// <summary>
    /// Returns the field after the matching one, or the match itself when it is last. For signature
    /// fields A, B and C, naming B gives C, and naming C gives C.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            fw dictionary = field.Dictionary;
            // The dictionary name is tested first; the signature object's SignatureName is the
            // fallback.
            bool matches = dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 18)) != null && (dictionary.ᜈ(PdfNamedAction.b("", 18)) as spr᪲).ᜆ() == signatureName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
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
        return field;
    }

    /// <summary>
    /// Accepts a field by its dictionary name or its signature's name. It returns null when the
    /// contents entry is an sprẰ or no field matches; otherwise it returns ᜄ() of the object nv.ᜀ
    /// builds from the signature.
    /// </summary>
    internal byte[] ᜅ(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 6));
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 6));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            fw dictionary = field.Dictionary;
            bool matches = dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 6)) != null && (dictionary.ᜈ(PdfNamedAction.b("", 6)) as spr᪲).ᜆ() == signatureName;
            if (!matches && !(field.Signature != null && field.Signature.SignatureName == signatureName))
            {
                continue;
            }
            try
            {
                fw signature;
                if (dictionary.ᜈ(PdfNamedAction.b("", 6)) is sprᦉ)
                {
                    signature = (dictionary.ᜈ(PdfNamedAction.b("", 6)) as sprᦉ).ᜅ() as fw;
                }
                else
                {
                    signature = dictionary.ᜈ(PdfNamedAction.b("", 6)) as fw;
                }
                fv contents = signature.ᜈ(PdfNamedAction.b("", 6));
                if (contents is sprẰ)
                {
                    return null;
                }
                return nv.ᜀ(signature).ᜄ();
            }
            catch
            {
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches only by the dictionary name, never by Signature.SignatureName. It returns the ᜎ
    /// bytes of a string entry of the resolved signature, or null when no field matches.
    /// </summary>
    internal byte[] ᜄ(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 14));
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 14));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            fw dictionary = field.Dictionary;
            if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 14)) == null)
            {
                continue;
            }
            if ((dictionary.ᜈ(PdfNamedAction.b("", 14)) as spr᪲).ᜆ() != signatureName)
            {
                continue;
            }
            try
            {
                fw signature;
                if (dictionary.ᜈ(PdfNamedAction.b("", 14)) is sprᦉ)
                {
                    signature = (dictionary.ᜈ(PdfNamedAction.b("", 14)) as sprᦉ).ᜅ() as fw;
                }
                else
                {
                    signature = dictionary.ᜈ(PdfNamedAction.b("", 14)) as fw;
                }
                return (signature.ᜈ(PdfNamedAction.b("", 14)) as spr᪲).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 14), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// The array holds start and length pairs, and a trailing odd element is ignored. Every pair
    /// must lie inside the loaded stream, and so must their sum. With a stream of 400 bytes, the
    /// pairs 0, 100 and 300, 50 pass and give a 150-byte buffer, while 300, 150 throws because 450
    /// exceeds 400.
    /// </summary>
    private byte[] ReadByteRange(aza range)
    {
        long streamLength = hzh.Length;
        long length = 0;
        for (int i = 0; i < range.ᜉ() / 2; i++)
        {
            int start = (range.ᜂ(2 * i) as sprᝂ).ᜀ();
            int count = (range.ᜂ(2 * i + 1) as sprᝂ).ᜀ();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new LanvoDex.Exceptions.PdfDocumentException("Invalid byte range.");
            }
            length += count;
        }
        if (length > streamLength)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException("Invalid byte range.");
        }
        byte[] buffer = new byte[(int)length];
        int offset = 0;
        for (int i = 0; i < range.ᜉ() / 2; i++)
        {
            this.ReadAt(buffer, (range.ᜂ(2 * i) as sprᝂ).ᜀ(), offset, (range.ᜂ(2 * i + 1) as sprᝂ).ᜀ());
            offset = (range.ᜂ(2 * i + 1) as sprᝂ).ᜀ();
        }
        return buffer;
    }

    /// <summary>
    /// The stream position is saved and restored, so callers reading hzh elsewhere are not
    /// disturbed. The return value is the count actually read, which may be less than requested.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long current = hzh.Position;
        hzh.Seek(position, SeekOrigin.Begin);
        int read = hzh.Read(buffer, offset, count);
        hzh.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached attachments with a new empty collection, calls ᜇ on the catalog, and
    /// registers the collection on the object that Catalog.ᜁ() returns.
    /// </summary>
    public PdfAttachmentCollection iag()
    {
        hzr = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(hzr);
        return hzr;
    }

    /// <summary>
    /// Replaces hzl with a new empty collection and stores it in the catalog by reference, so the
    /// bookmark getter finds it afterwards.
    /// </summary>
    public PdfBookmarkCollection ᜐ()
    {
        hzl = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 14), new sprᦉ(hzl));
        return hzl;
    }

    public override void Save(Stream stream)
    {
        sprᾱ writer = new sprᾱ(stream);
        sprₕ crossTable = null;
        try
        {
            // ᜩ runs before either branch.
            this.ᜩ();
            // DetectVersion(false) is used so this check never switches IncrementalUpdate off;
            // only the load-time call does that. The original bytes are written first and hzz is
            // set, so WriteDocument appends to them.
            if (Security.Enabled == hzi && (!hzi || !Security.Encryptor.rxi()) && FileStructure.IncrementalUpdate && this.DetectVersion(false) == FileStructure.Version)
            {
                this.WriteOriginalBytes(writer);
                this.hzz = true;
                this.WriteDocument(writer);
            }
            else
            {
                // A fresh sprₕ, built from the current table's ᜉ() and ᜇ(), is used for the full
                // write. The loaded table is restored in finally, so the document keeps it even if
                // writing throws.
                crossTable = CrossTable;
                base.ᜀ(new sprₕ(crossTable.ᜉ(), crossTable.ᜇ()));
                CrossTable.ᜂ(this);
                try
                {
                    this.WriteDocument(writer);
                }
                finally
                {
                    base.ᜀ(crossTable);
                }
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
    /// A form is created only when there are fields to add and none exists; each field is then
    /// added together with its page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            this.iaf();
        }
        for (int i = 0; i < fields.Count; i++)
        {
            LanvoDex.Fields.PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<aza> references)
    {
        return Pages.ᜀ(document, page, references);
    }

    /// <summary>
    /// Cached in hzo, which SyncDocumentInformation may already have set during Load. When the
    /// trailer has no such entry, base.DocumentInformation is used.
    /// </summary>
    public override PdfDocumentInformation __n7e6de8310002e8a3b1672ab1()
    {
        if (hzo == null)
        {
            fw trailer = CrossTable.ᜋ();
            fw information = sprₕ.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 11))) as fw;
            if (information != null)
            {
                hzo = new PdfDocumentInformation(information, Catalog);
            }
            else
            {
                hzo = base.DocumentInformation;
            }
        }
        return hzo;
    }

    /// <summary>
    /// The Form getter may build the form itself; iaf runs only when it is still null, and the
    /// getter is read again to return the result.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;

        if (form == null)
        {
            iaf();
        }
        return Form;
    }

    /// <summary>
    /// Finalization is suppressed because ReleaseResources has already run with disposing true.
    /// </summary>
    public override void Dispose()
    {
        this.ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    void System.IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// hzn limits the release to one pass. Page render objects are disposed only when disposing is
    /// true. The loaded stream is closed only when hzm shows it is owned, and the cached references
    /// are cleared in every case.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (this.hzn)
        {
            return;
        }
        this.hzn = true;
        if (disposing && base.Pages.Count > 0)
        {
            for (int i = 0; i < base.Pages.Count; i++)
            {
                PdfPageBase page = base.Pages[i];
                acg renderPage = page.RenderPage;
                if (renderPage != null)
                {
                    renderPage.Dispose();
                }
            }
        }
        if (this.hzm && this.hzh != null)
        {
            this.hzh.Close();
            this.hzh.Dispose();
        }
        this.hzh = null;
        this.hzj = null;
        this.MPages = null;
        this.hzl = null;
    }

    /// <summary>
    /// The sections are cleared before the base close, and Dispose runs last, so the stream is
    /// still open during the base close.
    /// </summary>
    public override void Close(bool disposing)
    {
        this.m_sections = null;
        base.Close(disposing);
        this.Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares hzh and every cached collection with this
    /// instance.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page-label number array from scratch: each kid of the pages object contributes
    /// its first page index, followed by the label object from hzu, or a default PdfPageNumber.
    /// Kids holding 3 and 2 pages give the indices 0 and 3.
    /// </summary>
    internal void iah()
    {
        fw pageLabels = Catalog.ᜈ(PdfNamedAction.b("", 15)) as fw;
        if (pageLabels == null)
        {
            pageLabels = new fw();
            Catalog.ᜀ(PdfNamedAction.b("", 15), pageLabels);
        }
        aza numbers = new aza();
        pageLabels.ᜀ(PdfNamedAction.b("", 15), numbers);
        fv pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 15));
        fw pagesDictionary = CrossTable.ᜄ(pagesEntry) as fw;
        aza kids = pagesDictionary.ᜈ(PdfNamedAction.b("", 15)) as aza;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜉ(); i++)
        {
            PdfPageNumber pageNumber = hzu[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.ᜃ(new sprᝂ(pageIndex));
            sprᦉ kidReference = kids.ᜂ(i) as sprᦉ;
            fw kid = CrossTable.ᜄ(kidReference) as fw;
            aza kidPages = kid.ᜈ(PdfNamedAction.b("", 15)) as aza;
            pageIndex += kidPages.ᜉ();
            numbers.ᜃ(((spr᠒)pageNumber).ᜀ());
        }
    }

    /// <summary>
    /// Returns hzi, the encryption flag that InitializeSecurity sets during Load.
    /// </summary>
    internal override bool __n6235e2d6b703075f237d6e78()
    {
        return this.hzi;
    }

    /// <summary>
    /// A readable, seekable stream is required because the cross table and DetectVersion seek
    /// within it. The order matters: the object collection and sections come first, then the cross
    /// table, security, the catalog, the document information, the version and the tagged flag.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException("The stream cannot be read.", "stream");
        }
        this.hzh = stream;
        sprᮈ objects = new sprᮈ();
        base.ᜀ(objects);
        base.m_sections = new PdfSectionCollection(this);
        sprₕ crossTable = new sprₕ(stream, this);
        // When the parsed table fails its ᜍ check, sprổ rebuilds the object offsets from the
        // stream, and they are loaded back into the table before it is installed.
        if (!crossTable.ᜌ().ᜍ)
        {
            sprổ rebuilder = new sprổ(stream, crossTable.ᜌ());
            Dictionary<long, ar.av> offsets = rebuilder.ᜀ();
            crossTable.ᜌ().ᜀ(offsets, crossTable);
        }
        base.ᜀ(crossTable);
        // InitializeSecurity registers the encryptor with the cross table, so it runs before the
        // catalog and document information are read through that table.
        hzi = this.InitializeSecurity();
        base.ᜀ(this.CreateCatalog());
        this.SyncDocumentInformation();
        this.ReadFileVersion();
        this.ReadTaggedFlag();
        if (Catalog.ᜆ(PdfNamedAction.b("", 11)))
        {
            fv entry = Catalog.ᜈ(PdfNamedAction.b("", 11));
            if (entry is sprᳱ && (entry as sprᳱ).ᜃ())
            {
                this.CompleteLoad();
            }
        }
    }

    private void CompleteLoad()
    {
    }

    /// <summary>
    /// Copies a boolean entry of a sub-entry of the root object into FileStructure.TaggedPdf; when
    /// the sub-entry or key is missing, the flag is left as it was.
    /// </summary>
    private void ReadTaggedFlag()
    {
        fw markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 16)) as fw;
        if (markInfo != null)
        {
            if (markInfo.ᜆ(PdfNamedAction.b("", 16)))
            {
                sprᳱ marked = markInfo.ᜈ(PdfNamedAction.b("", 16)) as sprᳱ;
                FileStructure.TaggedPdf = marked.ᜃ();
            }
        }
    }

    private void ReadFileVersion()
    {
        // LoadFile is true only during this detection, and the call with loading true is the one
        // that may switch off IncrementalUpdate.
        FileStructure.LoadFile = true;
        FileStructure.Version = this.DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion DetectVersion(bool loading)
    {
        // Version1_5 is returned when the header prefix is missing, when no version token follows
        // it, or when the token is not in the table.
        PdfVersion version = PdfVersion.Version1_5;
        sprᰣ reader = new sprᰣ(hzh);
        reader.ᜁ(0L);
        string token = reader.ᜂ();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("", 14)))
        {
            fv entry = Catalog.ᜈ(PdfNamedAction.b("", 14));
            if (entry is sprᦉ)
            {
                entry = (entry as sprᦉ).ᜅ();
            }
            catalogVersion = PdfNamedAction.b("", 14) + (entry as aia).ᜅ();
        }
        if (!token.StartsWith(PdfNamedAction.b("", 14)))
        {
            return version;
        }
        token = reader.ᜂ();
        if (token == null)
        {
            return version;
        }
        // A catalog version string that compares greater than the header token, by string.Compare,
        // replaces it.
        if (catalogVersion != string.Empty && string.Compare(token, catalogVersion) < 0)
        {
            token = catalogVersion;
        }
        // The token table is built on first use and kept in the static bfg.sxs, so all documents
        // share one instance.
        if (bfg.sxs == null)
        {
            Dictionary<string, int> versions = new Dictionary<string, int>(8);
            versions.Add(PdfNamedAction.b("", 14), 0);
            versions.Add(PdfNamedAction.b("", 14), 1);
            versions.Add(PdfNamedAction.b("", 14), 2);
            versions.Add(PdfNamedAction.b("", 14), 3);
            versions.Add(PdfNamedAction.b("", 14), 4);
            versions.Add(PdfNamedAction.b("", 14), 5);
            versions.Add(PdfNamedAction.b("", 14), 6);
            versions.Add(PdfNamedAction.b("", 14), 7);
            bfg.sxs = versions;
        }
        int index;
        if (bfg.sxs.TryGetValue(token, out index))
        {
            switch (index)
            {
                case 0:
                    version = PdfVersion.Version1_0;
                    break;
                case 1:
                    version = PdfVersion.Version1_1;
                    break;
                case 2:
                    version = PdfVersion.Version1_2;
                    // Only during loading does a header of Version1_2 turn IncrementalUpdate off
                    // for the document.
                    if (loading)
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
        }
        return version;
    }

    /// <summary>
    /// The catalog is created from the root object and registered with PdfObjects before
    /// DetectIncrementalUpdate inspects it.
    /// </summary>
    private azb CreateCatalog()
    {
        azb catalog = new azb(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        fw dictionary = catalog;
        if (dictionary != null)
        {
            this.DetectIncrementalUpdate(dictionary);
        }
        return catalog;
    }

    /// <summary>
    /// Sets hzw through ᜄ(true) when the catalog entry, whether an indirect reference resolved
    /// through ᜅ or a direct value, contains the tested keys. The second block runs only when the
    /// first has not set the flag.
    /// </summary>
    private void DetectIncrementalUpdate(fw catalog)
    {
        if (catalog.ᜆ(PdfNamedAction.b("", 13)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("", 13)) is sprᦉ)
            {
                sprᦉ reference = catalog.ᜈ(PdfNamedAction.b("", 13)) as sprᦉ;
                fw referenced = reference.ᜅ() as fw;
                if (referenced != null && referenced.ᜆ(PdfNamedAction.b("", 13)))
                {
                    this.ᜄ(true);
                }
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", 13)) is fw)
            {
                fw direct = catalog.ᜈ(PdfNamedAction.b("", 13)) as fw;
                if (direct.ᜆ(PdfNamedAction.b("", 13)) || direct.ᜆ(PdfNamedAction.b("", 13)))
                {
                    this.ᜄ(true);
                }
            }
        }
        if (this.ᜉ() || !catalog.ᜆ(PdfNamedAction.b("", 13)))
        {
            return;
        }
        if (catalog.ᜈ(PdfNamedAction.b("", 13)) is sprᦉ)
        {
            sprᦉ reference = catalog.ᜈ(PdfNamedAction.b("", 13)) as sprᦉ;
            fw referenced = reference.ᜅ() as fw;
            if (referenced != null && (referenced.ᜆ(PdfNamedAction.b("", 13)) || referenced.ᜆ(PdfNamedAction.b("", 13))))
            {
                this.ᜄ(true);
            }
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", 13)) is fw)
        {
            fw direct = catalog.ᜈ(PdfNamedAction.b("", 13)) as fw;
            if (direct.ᜆ(PdfNamedAction.b("", 13)) || direct.ᜆ(PdfNamedAction.b("", 13)))
            {
                this.ᜄ(true);
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's information entry. A direct value is wrapped in a new reference and
    /// registered through CrossTable.opk(). For an encrypted document with catalog metadata, each
    /// of six strings is replaced by its XMP value when that value is present, non-empty and
    /// different.
    /// </summary>
    private void SyncDocumentInformation()
    {
        fw information = null;
        fv entry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 5));
        if (entry != null)
        {
            if (entry is sprᦉ)
            {
                information = sprₕ.ᜂ(entry) as fw;
            }
            else
            {
                sprᦉ reference = new sprᦉ(entry);
                information = sprₕ.ᜂ(reference) as fw;
                CrossTable.opk().ᜃ(information);
            }
        }
        if (information != null && hzi && Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = Catalog.ᜊ();
            if (information.ᜆ(PdfNamedAction.b("", 5)) && metadata.PDFSchema != null && metadata.PDFSchema.ᜅ() != string.Empty && metadata.PDFSchema.ᜅ() != (information.ᜈ(PdfNamedAction.b("", 5)) as spr᪲).ᜆ())
            {
                information.ᜀ(PdfNamedAction.b("", 5), new spr᪲(metadata.PDFSchema.ᜅ()));
            }
            if (information.ᜆ(PdfNamedAction.b("", 5)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (information.ᜈ(PdfNamedAction.b("", 5)) as spr᪲).ᜆ())
            {
                information.ᜀ(PdfNamedAction.b("", 5), new spr᪲(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (information.ᜆ(PdfNamedAction.b("", 5)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty && metadata.DublinCoreSchema.ᜂ().ᜀ() != (information.ᜈ(PdfNamedAction.b("", 5)) as spr᪲).ᜆ())
            {
                information.ᜀ(PdfNamedAction.b("", 5), new spr᪲(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (information.ᜆ(PdfNamedAction.b("", 5)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜌ() != string.Empty && metadata.BasicSchema.ᜌ() != (information.ᜈ(PdfNamedAction.b("", 5)) as spr᪲).ᜆ())
            {
                information.ᜀ(PdfNamedAction.b("", 5), new spr᪲(metadata.BasicSchema.ᜌ()));
            }
            if (information.ᜆ(PdfNamedAction.b("", 5)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜅ().ToString() != string.Empty && metadata.BasicSchema.ᜅ().ToString() != (information.ᜈ(PdfNamedAction.b("", 5)) as spr᪲).ᜆ())
            {
                // Date values are written as strings formatted with the given pattern.
                information.ᜀ(PdfNamedAction.b("", 5), new spr᪲(metadata.BasicSchema.ᜅ().ToString(PdfNamedAction.b("", 5))));
            }
            if (information.ᜆ(PdfNamedAction.b("", 5)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜋ().ToString() != string.Empty && metadata.BasicSchema.ᜋ().ToString() != (information.ᜈ(PdfNamedAction.b("", 5)) as spr᪲).ᜆ())
            {
                information.ᜀ(PdfNamedAction.b("", 5), new spr᪲(metadata.BasicSchema.ᜋ().ToString(PdfNamedAction.b("", 5))));
            }
        }
        // hzo is built here, so the later information getter returns it without reading the
        // trailer again.
        if (information != null)
        {
            hzo = new PdfDocumentInformation(information, Catalog);
            PdfObjects.ᜀ(information, ((spr᠒)hzo).ᜀ());
        }
    }

    /// <summary>
    /// Returns false at once when there is no encrypt entry. A null password becomes an empty
    /// string, so a document opened without one is tried with the empty password. A missing
    /// identifier array or a rejected password throws PdfDocumentException.
    /// </summary>
    private bool InitializeSecurity()
    {
        bool encrypted = false;
        fw trailer = CrossTable.ᜋ();
        fw encryptDictionary = CrossTable.ᜇ();
        if (encryptDictionary == null)
        {
            return encrypted;
        }
        if (hzg == null)
        {
            hzg = string.Empty;
        }
        fv identifiers = trailer.ᜈ(PdfNamedAction.b("", 1));
        if (identifiers == null)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 1));
        }
        aza identifierArray = identifiers as aza;
        // Only the first element of the identifier array takes part in the password check.
        spr᪲ firstIdentifier = identifierArray.ᜂ(0) as spr᪲;
        encrypted = true;
        bbj encryptor = new bbj();
        // An optional boolean entry is passed to the encryptor before the encrypt entry itself.
        if (encryptDictionary.ᜆ(PdfNamedAction.b("", 1)))
        {
            encryptor.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 1)) as sprᳱ).ᜃ());
        }
        encryptor.ᜁ(encryptDictionary);
        if (!encryptor.ᜀ(hzg, firstIdentifier))
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 1));
        }
        // After a successful check, the security object and the cross table both hold the same
        // encryptor.
        encryptDictionary.ᜃ(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.ᜀ(security);
        CrossTable.ᜀ(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Resolves the catalog's form entry. If that entry has no fields array or an empty one, a
    /// second catalog lookup replaces it.
    /// </summary>
    private fw GetFormDictionary()
    {
        azb catalog = Catalog;
        fw form = sprₕ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 12))) as fw;
        aza fields = new aza();
        if (form != null && form.ᜆ(PdfNamedAction.b("", 12)))
        {
            fields = form.ᜈ(PdfNamedAction.b("", 12)) as aza;
        }
        if (catalog.ᜆ(PdfNamedAction.b("", 12)) && fields.ᜉ() == 0)
        {
            form = sprₕ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 12))) as fw;
        }
        return form;
    }

    private fw GetAttachmentDictionary()
    {
        azb catalog = Catalog;
        fw dictionary = sprₕ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 5))) as fw;
        return dictionary;
    }

    /// <summary>
    /// The document is written first, the page labels are rebuilt when hzv is set, and then the
    /// cross table and trailer are written; the trailer writer is handed to the base class.
    /// </summary>
    private void WriteDocument(sprᾱ writer)
    {
        writer.ᜀ(this);
        if (this.hzv)
        {
            this.iah();
        }
        CrossTable.ᜅ(writer);
        sprῺ trailerWriter = new sprῺ(writer);
        base.ᜀ(trailerWriter);
    }

    /// <summary>
    /// The whole loaded stream is copied unchanged, so an incremental save begins with the original
    /// file bytes. This moves hzh's position.
    /// </summary>
    private void WriteOriginalBytes(sprᾱ writer)
    {
        long length = hzh.Length;
        this.hzh.Seek(0, SeekOrigin.Begin);
        byte[] buffer = new byte[length];
        this.hzh.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Copies the whole stream from position 0 and drops trailing zero bytes. A 10-byte input
    /// ending in three zero bytes gives a 7-byte MemoryStream.
    /// </summary>
    private Stream NormalizeStream(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last -= 1;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }
}
