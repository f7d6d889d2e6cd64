/*
 * Loads an existing PDF from a file path, byte array or stream. It parses the cross-reference
 * table, encryption, catalog, document information and header version, then exposes lazily built
 * forms, bookmarks, attachments and signature lookups before the document is written out again.
 * Every constructor reaches Load, which sets fwf to the stream being read and then runs
 * InitializeSecurity, CreateCatalog, SyncInformationWithMetadata, ReadVersion and ReadMarkInfo in
 * that order. fwf remains the shared source afterwards: DetectVersion re-reads its header,
 * ReadByteRange pulls signed bytes from it, and CopyOriginal replays it during an incremental
 * save. Save either rewrites everything through a temporary cross table or appends changes after
 * the original bytes, and Dispose closes fwf only when a constructor set fwj.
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
    /// Backed by fwt. During loading, CheckCatalogEntries sets it to true when the catalog holds
    /// the entry it looks for. Otherwise it keeps its default until someone assigns it.
    /// </summary>
    internal bool IsBuilt
    {
        get
        {
            return fwt;
        }
        set
        {
            fwt = value;
        }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return fwq;
        }
        // The setter does not replace fwq. Each assignment appends another entry to fwr, so
        // repeated sets accumulate, while the getter keeps returning fwq.
        set
        {
            if (fwr == null)
            {
                // fwr is created on the first assignment only. BuildPageNumberArray later indexes
                // fwr once per page-tree kid.
                fwr = new PdfPageNumberCollection();
            }
            // fws tells WriteDocument that it must call BuildPageNumberArray before writing the
            // cross table.
            fws = true;
            fwr.Add(value);
        }
    }

    /// <summary>
    /// Backed by fwp and set by both password constructors. InitializeSecurity checks the password
    /// held in fwe, not this property.
    /// </summary>
    internal string Password
    {
        get
        {
            return fwp;
        }
        set
        {
            fwp = value;
        }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // The collection is built once and cached in fwo; later reads return the cached
            // instance.
            if (fwo == null)
            {
                // GetAttachmentDictionary resolves the catalog's "Pages" entry. It yields null
                // when that entry is missing or is not a dictionary.
                PdfDictionary attachmentsDict = GetAttachmentDictionary();

                if (attachmentsDict == null)
                {
                    // CreateAttachmentCollection assigns fwo itself, so the return below still
                    // yields the new empty collection.
                    CreateAttachmentCollection();
                }
                else
                {
                    fwo = new PdfAttachmentCollection(attachmentsDict, CrossTable);
                    Catalog.ᜀ(fwo);
                }
            }
            return fwo;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only GrayScale and CMYK are kept as stored. Any other value of fwn, including its
            // default, reads back as RGB.
            if (fwn == PdfColorSpace.GrayScale || fwn == PdfColorSpace.CMYK)
            {
                return fwn;
            }
            else
            {
                return PdfColorSpace.RGB;
            }
        }
        set
        {
            // The setter applies the same rule as the getter: any value other than GrayScale or
            // CMYK is stored as RGB.
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            {
                fwn = value;
            }
            else
            {
                fwn = PdfColorSpace.RGB;
            }
        }
    }

    /// <summary>
    /// Backed by fww. The Form getter checks it to decide whether to create an empty form when the
    /// file has none.
    /// </summary>
    public bool IsDirty
    {
        get
        {
            return fww;
        }
        set
        {
            fww = value;
        }
    }

    public override PdfForm Form
    {
        get
        {
            // Three outcomes are possible. An existing form dictionary is wrapped, a fresh form is
            // created only when IsDirty is set, or the result is null. A null result is not
            // cached, so the next read tries again.
            if (fwh == null)
            {
                PdfDictionary formDict = GetFormDictionary();

                if (formDict != null)
                {
                    fwh = new PdfFormWidget(formDict, CrossTable);
                    Catalog.ᜀ(fwh);

                    // When PdfPageBase.qsj is false, qua is called on every page of the owning
                    // document that is a PdfPageWidget, right after the form is built. The owning
                    // document is taken from the form's cross table.
                    if (!PdfPageBase.qsj)
                    {
                        PdfFileDocument document = fwh.CrossTable.ᜍ() as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                            {
                                ((PdfPageWidget)document.Pages[i]).qua();
                            }
                        }
                    }
                }
                else if (this.IsDirty)
                {
                    // The new form is stored in the catalog under "Fields" as a reference and then
                    // passed to Catalog.ᜀ, the same steps EnsureFormWidget performs.
                    fwh = new PdfFormWidget(CrossTable);

                    Catalog.ᜁ("Fields", new PdfReference(fwh));

                    Catalog.ᜀ(fwh);
                }
            }
            return fwh;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // With an "Outlines" entry present, the resolved dictionary is wrapped once and cached
            // in fwi, and fwi.ᜈ() runs only on that first build.
            if (Catalog.ᜆ("Outlines"))
            {
                if (fwi == null)
                {
                    PdfDictionary outLineDic = spr᯲.ᜂ(Catalog.ᜈ("Outlines")) as PdfDictionary;
                    fwi = new PdfBookmarkCollection(outLineDic, CrossTable);
                    fwi.ᜈ();
                }
            }
            else if (fwi == null)
            {
                // Without "Outlines", CreateBookmarks builds an empty collection and also writes a
                // reference to it into the catalog, so later reads take the branch above.
                fwi = CreateBookmarks();
            }
            return fwi;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level that is already known, whether computed earlier or assigned, is returned
            // without scanning. A value of None forces a rescan on every read.
            if (fwv != PdfConformanceLevel.None)
            {
                return fwv;
            }

            // Each dictionary in the catalog's "Metadata" array is checked by its "S" name. "XML"
            // marks Pdf_A1B. A second name, combined with a GTS_PDFXVersion of "PDF/X-1:2001" in
            // the Info dictionary, marks Pdf_X1A2001. The first match ends the loop.
            PdfArray metadataArray = Catalog.ᜈ("Metadata") as PdfArray;
            if (metadataArray != null)
            {
                for (int i = 0; i < metadataArray.ᜈ(); i++)
                {
                    PdfDictionary adata1 = metadataArray.ᜂ(i) as PdfDictionary;
                    if (adata1 == null)
                    {
                        continue;
                    }

                    sprằ subData = adata1.ᜈ("S") as sprằ;
                    if (subData.ᜅ() == "XML")
                    {
                        fwv = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subData.ᜅ() == PdfNamedAction.b("", 16)
                        && DocumentInformation.Dictionary.ᜆ("GTS_PDFXVersion"))
                    {
                        PdfString adata = DocumentInformation.Dictionary.ᜈ("GTS_PDFXVersion") as PdfString;
                        if (adata.ᜆ() == "PDF/X-1:2001")
                        {
                            fwv = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            if (metadataArray != null && fwv != PdfConformanceLevel.Pdf_A1B)
            {
                return fwv;
            }

            string attr1 = "pdfaid", attr2 = "conformance";
            bool valueA1b = false;
            XmlElement xmpMetadataRoot = DocumentInformation.XmpMetadata.Xmpmeta;
            // The XMP scan looks only at grandchildren of the xmpmeta root. Each one must carry
            // pdfaid "2005" and conformance "A", either as attributes or as child elements.
            foreach (XmlNode x in xmpMetadataRoot.ChildNodes)
            {
                foreach (XmlNode x1 in x.ChildNodes)
                {
                    XmlAttribute partAttribute = x1.Attributes[attr1];
                    XmlAttribute conformanceAttribute = x1.Attributes[attr2];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == "2005" && conformanceAttribute.Value == "A")
                    {
                        fwv = PdfConformanceLevel.Pdf_A1B;
                        valueA1b = true;
                        break;
                    }

                    // This second test reads pdfaid and conformance as child elements by name. The
                    // cheap InnerXml check runs first to skip nodes that hold no "A" at all.
                    if (x1.InnerXml.Contains("A")
                        && x1[attr1].InnerText == "2005"
                        && x1[attr2].InnerText == "A")
                    {
                        fwv = PdfConformanceLevel.Pdf_A1B;
                        valueA1b = true;
                        break;
                    }
                }

                if (valueA1b)
                {
                    break;
                }
            }

            if (!valueA1b)
            {
                fwv = PdfConformanceLevel.None;
            }
            return fwv;
        }
        set
        {
            // The setter stores the value as given, so assigning any level other than None
            // bypasses detection entirely.
            fwv = value;
        }
    }

    /// <summary>
    /// The file is opened, copied into a trimmed memory stream and closed again by the chained
    /// constructor. fwf is then an in-memory copy, and fwu keeps the path so WriteToFile can write
    /// back to it.
    /// </summary>
    public PdfFileDocument(string filename) : this(OpenFile(filename), true)
    {
        this.fwj = true;
        this.fwu = filename;
    }

    /// <summary>
    /// This route chains to the stream-and-password constructor, which loads the opened file stream
    /// directly without trimming. fwf is therefore the file handle itself, and setting fwj makes
    /// Dispose close it.
    /// </summary>
    public PdfFileDocument(String filename, String password)
          : this(OpenFile(filename), password)
    {
        this.fwj = true;
        this.Password = password;
        this.fwu = filename;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, copied through TrimTrailingZeros, and the wrapper is
    /// disposed by the chained constructor.
    /// </summary>
    public PdfFileDocument(byte[] bytes) : this(CreateStream(bytes), true)
    {
        this.fwj = true;
    }

    public PdfFileDocument(byte[] bytes, String password)
        : this(CreateStream(bytes), password)
    {
        this.Password = password;
        this.fwj = true;
    }

    private PdfFileDocument(Stream stream, bool closeSource)
    {
        // fwm is created before any validation; WriteToFile later uses it as a scratch target for
        // Save.
        fwm = new MemoryStream();

        if (null == stream)
            throw new
                ArgumentNullException(PdfNamedAction.b("", 3));

        // Trimming copies the content into a new MemoryStream, so the source can be disposed right
        // after when closeSource is true.
        Stream trimmed = this.TrimTrailingZeros(stream);
        if (closeSource)
            stream.Dispose();

        this.Load(trimmed);
    }

    /// <summary>
    /// The caller's stream is copied and not disposed. fwj is set, so Dispose closes only the
    /// internal copy and leaves the caller's stream open.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        fwm = new MemoryStream();

        if (null == stream)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));

        Stream trimmed = this.TrimTrailingZeros(stream);
        this.Load(trimmed);

        this.fwj = true;
    }

    public PdfFileDocument(Stream stream, String password)
    {
        fwm = new MemoryStream();

        if (null == stream)
            throw new
                ArgumentNullException(PdfNamedAction.b("", 18));

        // The password must not be null here, unlike the path and byte constructors, which accept
        // whatever they are given for Password.
        if (null == password)
            throw new
                ArgumentNullException(PdfNamedAction.b("", 18));

        // fwe is the password InitializeSecurity checks. The stream is loaded as given, without
        // trimming, and fwj stays false, so Dispose leaves the caller's stream open.
        fwe = password;
        this.Load(stream);
    }

    ~PdfFileDocument()
    {
        // Runs only if Dispose was never called. Page render objects are skipped, but fwf is still
        // closed when fwj is set.
        this.Dispose(false);
    }

    private static Stream OpenFile(string filename)
    {
        if (null == filename)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));

        // A file marked read-only is opened for reading. Otherwise a read-write handle is
        // attempted, with other processes allowed to read, and an IOException such as a sharing
        // conflict falls back to read-only. A path that does not exist throws ArgumentException.
        if (File.Exists(filename))
        {
            bool readOnly = false;
            FileInfo fileOnDisk = new FileInfo(filename);
            readOnly = (0 != (fileOnDisk.Attributes & FileAttributes.ReadOnly));

            if (readOnly)
            {
                return fileOnDisk.OpenRead();
            }
            else
            {
                try
                {
                    return fileOnDisk.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (System.IO.IOException)
                {
                    return fileOnDisk.OpenRead();
                }
            }
        }
        throw new ArgumentException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
    }

    private static Stream CreateStream(byte[] bytes)
    {
        // MemoryStream(byte[]) wraps the caller's array without copying it, and the chained
        // constructor then copies the content anyway.
        if (null == bytes)
            throw new
                ArgumentNullException(PdfNamedAction.b("", 2));

        return new MemoryStream(bytes);
    }

    public void WriteToFile()
    {
        // Save runs into the in-memory fwm first. Only afterwards is fwf checked for writability,
        // so a read-only source fails after that work has been done.
        this.Save(this.fwm);
        if (!fwf.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 19));
        }
        else
        {
            using (spr៝ writer = new spr៝(fwf))
            {
                // An incremental update writes the changed objects through WriteDocument on a
                // writer over fwf. Otherwise writer.ᜁ(0) runs and Save rewrites the whole document
                // into fwf.
                if (this.FileStructure.IncrementalUpdate)
                {
                    writer.ᜁ(writer.ᜅ());
                    this.WriteDocument(writer);
                }
                else
                {
                    writer.ᜁ(0);
                    this.Save(fwf);
                }
                // fwu is set only by the path constructors. For them, the full content of fwf is
                // copied from position 0 onto the file on disk.
                if (!(String.IsNullOrEmpty(fwu)))
                {
                    using (FileStream a = new FileStream(fwu, FileMode.Open, FileAccess.Write))
                    {
                        int fileByte = (int)fwf.Length;
                        fwf.Position = 0;
                        byte[] fileArray = new byte[fileByte];
                        fwf.Read(fileArray, 0, fileByte);
                        a.Write(fileArray, 0, fileByte);
                        a.Flush();
                    }
                }
            }
        }
    }

    public void EnsureFormWidget()
    {
        // The method is idempotent: an existing form is kept. A new empty form is registered in
        // the catalog under "Fields" exactly as the Form getter does when IsDirty is set.
        if (fwh == null)
        {
            fwh = new PdfFormWidget(CrossTable);

            Catalog.ᜁ("Fields", new PdfReference(fwh));

            Catalog.ᜀ(fwh);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        // Null and empty names are rejected separately, and both throw ArgumentException.
        if (signatureName == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 7));
        }

        if (signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 7));
        }

        PdfFormWidget formWidge = (PdfFormWidget)this.Form;
        // A form with a null or empty field list throws. When the document has no form at all,
        // these checks are skipped.
        if (formWidge != null)
        {
            if (formWidge.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", 7));
            }
            if (formWidge.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 7));
            }
        }

        // The first signature field whose signature name or dictionary entry equals signatureName
        // is used. No match throws ApplicationException with the name formatted into the message.
        PdfSignatureFieldWidget signField = FindSignatureField(formWidge, signatureName);

        if (signField == null)
        {
            throw new ApplicationException(String.Format(PdfNamedAction.b("", 7), signatureName));
        }

        PdfDictionary formDict = signField.Dictionary;

        try
        {
            PdfDictionary V = null;

            // The entry is read either inline or by resolving a PdfReference. If it does not yield
            // a dictionary, the method returns false instead of throwing.
            if (formDict.ᜈ(PdfNamedAction.b("", 7)) is PdfReference)
            {
                V = ((PdfReference)formDict.ᜈ(PdfNamedAction.b("", 7))).ᜅ() as PdfDictionary;
            }
            else
            {
                V = formDict.ᜈ(PdfNamedAction.b("", 7)) as PdfDictionary;
            }

            if (V == null)
            {
                return false;
            }

            PdfArray contents = V.ᜈ(PdfNamedAction.b("", 7)) as PdfArray;
            if (contents == null)
            {
                contents = V.ᜈ(PdfNamedAction.b("", 7)) as PdfArray;
            }
            // The array is read as start/length pairs, and those byte ranges are pulled from fwf.
            byte[] contentsByte = this.ReadByteRange(contents);
            PdfSignatureFieldWidget signatureField = this.FindNextSignatureField(formWidge, signatureName);

            PdfDictionary nextDict = signatureField == null ? null : signatureField.Dictionary;
            if (nextDict != null
                && nextDict.ᜈ(PdfNamedAction.b("", 7)) != null
                && (nextDict.ᜈ(PdfNamedAction.b("", 7)) as PdfString).ᜆ() != signatureName)
            {
                contents = nextDict.ᜈ(PdfNamedAction.b("", 7)) as PdfArray;
                if (contents == null)
                {
                    contents = nextDict.ᜈ(PdfNamedAction.b("", 7)) as PdfArray;
                }
                byte[] nextBytes = this.ReadByteRange(contents);
                return PdfSignatureCalculator.ᜀ(V).ᜀ(nextBytes);
            }

            // When the following field has no differing entry, the bytes named by this field's own
            // array are checked by the calculator built from its dictionary.
            bool isVerify = PdfSignatureCalculator.ᜀ(V).ᜀ(contentsByte);

            return isVerify;
        }
        catch (System.Exception)
        {
            throw new ArgumentException(String.Format(PdfNamedAction.b("", 7), signatureName));
        }
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, String signatureName)
    {
        // A linear scan where the first match wins, so a name used by several fields resolves to
        // the earliest one. Fields that are not PdfSignatureFieldWidget are skipped, and null is
        // returned when nothing matches.
        PdfSignatureFieldWidget signField = null;

        int i = 0;

        while (i < formWidget.FieldsWidget.Count)
        {
            signField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signField != null)
            {
                PdfDictionary fieldDict = signField.Dictionary;

                // The parsed Signature's SignatureName is tested before the string entry in the
                // raw dictionary.
                if (signField.Signature != null && signField.Signature.SignatureName == signatureName)
                {
                    return signField;
                }

                if (fieldDict != null
                    && fieldDict.ᜈ(PdfNamedAction.b("", 2)) != null
                    && (fieldDict.ᜈ(PdfNamedAction.b("", 2)) as PdfString).ᜆ() == signatureName)
                {
                    return signField;
                }
            }
            i++;
        }
        return null;
    }

    internal bool HasSignedFields()
    {
        // Both this method and RemoveSignatureField validate the form the same way VerifySignature
        // does.
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", 2));
            }
            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 2));
            }
        }

        int index = 0;

        while (index < formWidget.FieldsWidget.Count)
        {
            PdfSignatureFieldWidget signField2 = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signField2 != null)
            {
                PdfDictionary formDict3 = signField2.Dictionary;

                // A field counts when its "V" entry resolves to an array of dictionaries and one
                // of them holds a "V" string equal to "". The first such field returns true at
                // once.
                if (formDict3.ᜆ("V"))
                {
                    PdfArray compareBytes = spr᯲.ᜂ(formDict3.ᜈ("V")) as PdfArray;
                    foreach (PdfDictionary annotDict in compareBytes)
                    {
                        if (annotDict.ᜆ("V"))
                        {
                            if ((spr᯲.ᜂ(annotDict.ᜈ("V")) as PdfString).ᜆ() == "")
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            index++;
        }

        // With no matching field, an AcroForm dictionary containing "VXX" still makes the result
        // true.
        PdfDictionary nonSignFormDict = spr᯲.ᜂ(Catalog.ᜈ("AcroForm")) as PdfDictionary;
        if (nonSignFormDict != null)
        {
            if (nonSignFormDict.ᜆ("VXX"))
            {
                return true;
            }
        }

        return false;
    }

    internal void RemoveSignatureField()
    {
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;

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

        int index = 0;

        while (index < formWidget.FieldsWidget.Count)
        {
            // removed is reset for each slot, so the index advances only past fields that were
            // kept.
            bool removed = false;
            PdfSignatureFieldWidget signField2 = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signField2 != null)
            {
                PdfDictionary formDict2 = signField2.Dictionary;

                if (formDict2.ᜆ("V"))
                {
                    PdfArray compareBytes2 = spr᯲.ᜂ(formDict2.ᜈ("V")) as PdfArray;
                    foreach (PdfDictionary annotDict in compareBytes2)
                    {
                        if (annotDict.ᜆ("V"))
                        {
                            if ((spr᯲.ᜂ(annotDict.ᜈ("V")) as PdfString).ᜆ() == "")
                            {
                                // The field is removed from FieldsWidget while the loop walks the
                                // separate "V" array, so the array being enumerated is not
                                // modified.
                                formWidget.FieldsWidget.Remove(signField2);
                                removed = true;
                            }
                        }
                    }
                }
            }

            // After a removal, the next field shifts into the same slot. With fields [A, B, C] and
            // B removed at index 1, C moves to index 1 and is examined next.
            if (!removed)
            {
                index++;
            }
        }

        // The "VXX" key is deleted from the catalog's AcroForm dictionary when present. This
        // undoes the second condition HasSignedFields tests.
        PdfDictionary nonSignFormDict2 = spr᯲.ᜂ(Catalog.ᜈ("AcroForm")) as PdfDictionary;
        if (nonSignFormDict2.ᜆ("VXX"))
        {
            nonSignFormDict2.ᜇ("VXX");
        }
    }

    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, String signatureName)
    {
        PdfSignatureFieldWidget signField = null;
        int i = 0;

        while (i < formWidget.FieldsWidget.Count)
        {
            signField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signField != null)
            {
                PdfDictionary fieldDict = signField.Dictionary;
                // The order is the reverse of FindSignatureField: the raw dictionary string is
                // tested first, and the parsed Signature name only when that fails.
                bool found = fieldDict != null
                    && fieldDict.ᜈ(PdfNamedAction.b("", 2)) != null
                    && (fieldDict.ᜈ(PdfNamedAction.b("", 2)) as PdfString).ᜆ() == signatureName;

                if (!found && signField.Signature != null && signField.Signature.SignatureName == signatureName)
                {
                    found = true;
                }

                if (found)
                {
                    // The result is the field right after the match, cast to a signature field.
                    // With three fields and a match at index 0, index 1 comes back, or null if it
                    // is not a signature field. A match in the last slot returns itself.
                    if (i != formWidget.FieldsWidget.Count - 1)
                    {
                        return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                    }
                    return signField;
                }
            }
            i++;
        }
        // With no match, signField holds the last field's cast, which is null when that field is
        // not a signature field.
        return signField;
    }

    internal byte[] GetSignatureBytes(string signatureName)
    {
        if (signatureName == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 5));
        }

        if (signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 5));
        }

        PdfFormWidget formWidge = (PdfFormWidget)this.Form;
        if (formWidge != null)
        {
            if (formWidge.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", 5));
            }
            if (formWidge.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 5));
            }
        }

        PdfDictionary formDict = null;
        bool found = false;
        // The search matches on the dictionary string entry or the parsed Signature name, and the
        // first match wins. formDict keeps the dictionary of the matched field.
        for (int i = 0; i < formWidge.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signField = formWidge.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signField == null)
            {
                continue;
            }

            formDict = signField.Dictionary;
            if (formDict != null
                && formDict.ᜈ(PdfNamedAction.b("", 5)) != null
                && (formDict.ᜈ(PdfNamedAction.b("", 5)) as PdfString).ᜆ() == signatureName)
            {
                found = true;
                break;
            }

            if (signField.Signature != null && signField.Signature.SignatureName == signatureName)
            {
                found = true;
                break;
            }
        }

        if (!found)
        {
            // An unknown name returns null rather than throwing, unlike VerifySignature.
            return null;
        }

        byte[] contentsByte;
        try
        {
            PdfDictionary fieldDic;
            if (formDict.ᜈ(PdfNamedAction.b("", 5)) is PdfReference)
            {
                fieldDic = ((PdfReference)formDict.ᜈ(PdfNamedAction.b("", 5))).ᜅ() as PdfDictionary;
            }
            else
            {
                fieldDic = formDict.ᜈ(PdfNamedAction.b("", 5)) as PdfDictionary;
            }

            // A calculator is built from the resolved dictionary, and its ᜄ result is returned.
            // Any failure along the way becomes an ArgumentException naming the signature.
            contentsByte = PdfSignatureCalculator.ᜀ(fieldDic).ᜄ();
        }
        catch
        {
            throw new ArgumentException(String.Format(PdfNamedAction.b("", 5), signatureName));
        }

        return contentsByte;
    }

    internal byte[] GetSignatureData(string signatureName)
    {
        if (signatureName == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 8));
        }

        if (signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 8));
        }

        PdfFormWidget formWidge = (PdfFormWidget)this.Form;
        if (formWidge != null)
        {
            if (formWidge.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", 8));
            }
            if (formWidge.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 8));
            }
        }

        PdfDictionary formDict = null;
        bool found = false;
        // Unlike GetSignatureBytes, this search matches only on the dictionary string entry. A
        // field identified only by its parsed Signature name is not found, and null is returned.
        for (int i = 0; i < formWidge.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signField = formWidge.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signField == null)
            {
                continue;
            }

            formDict = signField.Dictionary;
            if (formDict != null
                && formDict.ᜈ(PdfNamedAction.b("", 8)) != null
                && (formDict.ᜈ(PdfNamedAction.b("", 8)) as PdfString).ᜆ() == signatureName)
            {
                found = true;
                break;
            }
        }

        if (!found)
        {
            return null;
        }

        try
        {
            PdfDictionary V;

            if (formDict.ᜈ(PdfNamedAction.b("", 8)) is PdfReference)
            {
                V = ((PdfReference)formDict.ᜈ(PdfNamedAction.b("", 8))).ᜅ() as PdfDictionary;
            }
            else
            {
                V = formDict.ᜈ(PdfNamedAction.b("", 8)) as PdfDictionary;
            }

            // The method returns the bytes (via ᜎ) of a string entry of the resolved dictionary. A
            // missing dictionary or entry ends in the catch below.
            return (V.ᜈ(PdfNamedAction.b("", 8)) as PdfString).ᜎ();
        }
        catch
        {
            throw new ArgumentException(String.Format(PdfNamedAction.b("", 8), signatureName));
        }
    }

    private byte[] ReadByteRange(PdfArray byteRange)
    {
        byte[] signData = null;
        int i, length = 0;
        long fileLength = this.fwf.Length;
        long total = 0;

        // First pass: every start/length pair must lie inside fwf, and their sum must not exceed
        // the file length. For [0, 100, 300, 50] on a 400-byte file the total is 150 bytes. An odd
        // trailing element is ignored because of the /2.
        for (i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            int start = ((PdfNumber)(byteRange.ᜂ(2 * i))).ᜀ();
            int count = ((PdfNumber)(byteRange.ᜂ(2 * i + 1))).ᜀ();
            if (start < 0 || count < 0 || (long)start + count > fileLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            total += count;
            if (total > fileLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }
        length = (int)total;
        signData = new byte[length];
        length = 0;

        for (i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            this.ReadFromFile(signData, ((PdfNumber)(byteRange.ᜂ(2 * i))).ᜀ(), length, ((PdfNumber)(byteRange.ᜂ(2 * i + 1))).ᜀ());
            length = ((PdfNumber)(byteRange.ᜂ(2 * i + 1))).ᜀ();
        }

        return signData;
    }

    private int ReadFromFile(byte[] buffer, int position, int offset, int count)
    {
        // The read seeks to an absolute position and then restores the previous position, so other
        // readers of fwf keep their place. The count actually read is returned.
        long originalPos = this.fwf.Position;
        this.fwf.Seek(position, SeekOrigin.Begin);
        int result = this.fwf.Read(buffer, offset, count);
        this.fwf.Seek(originalPos, SeekOrigin.Begin);
        return result;
    }

    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        // Any previously cached collection in fwo is replaced by a new empty one, which is then
        // handed to the catalog.
        fwo = new PdfAttachmentCollection();

        Catalog.ᜇ();

        Catalog.ᜁ().ᜀ(fwo);

        return fwo;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces fwi and writes a reference to the new empty collection into the catalog under
        // "Outlines".
        fwi = new PdfBookmarkCollection();

        Catalog.ᜁ("Outlines", new PdfReference(fwi));

        return fwi;
    }

    /// <summary>
    /// Saves the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public override void Save(Stream stream)
    {
        using (spr៝ s = new spr៝(stream))
        {
            // ᜥ runs before the choice of save strategy below.
            this.ᜥ();

            // A full rewrite is needed in four cases: encryption was turned on or off since
            // loading (fwg), the loaded encryptor's ofk() is true, incremental update is disabled,
            // or the header version no longer matches FileStructure.Version. For example, a 1.4
            // file set to Version1_7 is rewritten. Passing false keeps DetectVersion from changing
            // IncrementalUpdate here.
            if (this.Security.Enabled != fwg
                || (fwg && this.Security.Encryptor.ofk())
                || !this.FileStructure.IncrementalUpdate
                || this.DetectVersion(false) != this.FileStructure.Version)
            {
                spr᯲ b = CrossTable;

                // A fresh cross table is built from the old one and installed for the write. The
                // finally block restores the original even if writing throws, so the loaded
                // document stays usable.
                base.ᜀ(new spr᯲(b.ᜉ(), b.ᜇ()));
                this.CrossTable.ᜂ(this);

                try
                {
                    this.WriteDocument(s);
                }
                finally
                {
                    base.ᜀ(b);
                }
            }
            else
            {
                // Incremental path: the original bytes are copied unchanged, and the new objects
                // and cross table are appended after them.
                this.CopyOriginal(s);
                this.WriteDocument(s);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is at least one field to add, so an empty list leaves
        // the document without one.
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                EnsureFormWidget();
            }
        }

        for (int i = 0, n = fields.Count; i < n; i++)
        {
            PdfField fd = fields[i];
            // Each field is attached to the page it came with, in list order.
            Form.Fields.ᜀ(fd, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
    {
        return Pages.ᜀ(document, page, arrays);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // SyncInformationWithMetadata normally fills fwl during Load. This path handles a
            // trailer with no Info dictionary by falling back to the base implementation, and the
            // result is cached.
            if (fwl == null)
            {
                PdfDictionary infoDics = CrossTable.ᜋ();
                PdfDictionary infoDic = spr᯲.ᜂ(infoDics.ᜈ("Info")) as PdfDictionary;
                if (infoDic != null)
                {
                    fwl = new PdfDocumentInformation(infoDic, Catalog);
                }
                else
                {
                    fwl = base.DocumentInformation;
                }
            }

            return fwl;
        }
    }

    internal override PdfForm GetForm()
    {
        // Unlike the Form property, this method creates an empty form whenever Form yields no
        // PdfFormWidget, so callers get the form EnsureFormWidget registered.
        PdfFormWidget f = Form as PdfFormWidget;
        if (f == null)
        {
            EnsureFormWidget();
        }

        return Form;
    }

    /// <summary>
    /// Releases all resources used by this Component.
    /// </summary>
    public override void Dispose()
    {
        //  Prevent the finalizer from being called now
        //  that we have manually disposed of the object.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        // fwk makes repeated calls, including the finalizer after an explicit Dispose, do nothing.
        if (fwk)
        {
            return;
        }

        fwk = true;

        // Page render objects are managed resources, so they are released only on an explicit
        // Dispose and not from the finalizer.
        if (disposing && this.Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                sprἁ st = page.RenderPage;
                if (st != null)
                {
                    st.Dispose();
                }
                page = null;
            }
        }

        // fwf is closed only when a constructor set fwj. Streams passed with a password stay open
        // for their owner.
        if (fwj)
        {
            if (fwf != null)
            {
                fwf.Close();
                fwf.Dispose();
            }
        }

        fwf = null;
        fwh = null;

        this.m_sections = null;
        fwi = null;
    }

    public override void Close(bool disposing)
    {
        // The sections are cleared, base.Close runs, and then Dispose. InitializeSecurity calls
        // this method when a password is rejected.
        this.m_sections = null;
        base.Close(disposing);
        this.Dispose();
    }

    public override object Clone()
    {
        // This is a shallow copy: the clone shares fwf, the catalog, the cross table and every
        // cached collection. Disposing either copy closes the stream the other still reads when
        // fwj is set.
        return MemberwiseClone();
    }

    internal void BuildPageNumberArray()
    {
        PdfDictionary pagesDic = Catalog.ᜈ("Pages") as PdfDictionary;

        if (pagesDic == null)
        {
            pagesDic = new PdfDictionary();
            Catalog.ᜀ("Pages", pagesDic);
        }

        // A new Kids array replaces the one in the catalog's "Pages" dictionary. It is filled with
        // pairs: a running start count, then that kid's page-number object.
        PdfArray kids = new PdfArray();
        pagesDic.ᜀ("Kids", kids);

        PdfDictionary mappedPagesDic = CrossTable.ᜄ(Catalog.ᜈ("Pages")) as PdfDictionary;

        PdfArray mappedKids = mappedPagesDic.ᜈ("Kids") as PdfArray;

        int parentPageCount = 0;

        int i = 0;
        while (i < mappedKids.ᜈ())
        {
            // A kid without an entry in fwr gets a default PdfPageNumber.
            PdfPageNumber current = fwr[i];
            if (current == null)
            {
                current = new PdfPageNumber();
            }

            // The running count is written before it grows. With kids whose arrays hold 3 and 2
            // items, the result is [0, pn0, 3, pn1].
            kids.ᜃ(new PdfNumber(parentPageCount));
            PdfReference kidRef = mappedKids.ᜂ(i) as PdfReference;
            PdfDictionary kido = CrossTable.ᜄ(kidRef) as PdfDictionary;
            PdfArray kidPages = kido.ᜈ("Count") as PdfArray;
            parentPageCount += kidPages.ᜈ();

            kids.ᜃ(((sprῬ)current).ᜀ());

            i++;
        }
    }

    internal override bool IsSecured
    {
        get
        {
            // fwg is set once in Load from InitializeSecurity and reports whether the file carried
            // an encryption dictionary.
            return fwg;
        }
    }

    private void Load(Stream stream)
    {
        // The stream must be both readable and seekable, because the cross table, DetectVersion
        // and ReadByteRange all seek within fwf. Otherwise ArgumentException is thrown.
        if (stream.CanRead && stream.CanSeek)
        {
            fwf = stream;

            sprὡ objects = new sprὡ();

            base.ᜀ(objects);

            this.m_sections = new PdfSectionCollection(this);

            // The cross table must exist before InitializeSecurity, which reads the trailer and
            // the encryption dictionary from it.
            spr᯲ crossTable = new spr᯲(stream);
            crossTable.ᜂ(this);
            base.ᜀ(crossTable);

            // The security handler is installed on the cross table before CreateCatalog reads the
            // catalog. SyncInformationWithMetadata and ReadMarkInfo depend on that catalog, so the
            // order of these calls matters.
            this.fwg = this.InitializeSecurity();

            base.ᜀ(CreateCatalog());

            SyncInformationWithMetadata();

            this.ReadVersion();

            this.ReadMarkInfo();

            if (Catalog.ᜆ(PdfNamedAction.b("", 1)))
            {
                sprẓ flag = Catalog.ᜈ(PdfNamedAction.b("", 1));
                // ApplyCatalogFlag runs only when the catalog entry is a PdfBoolean that is true.
                if (flag is PdfBoolean && (flag as PdfBoolean).ᜃ())
                {
                    this.ApplyCatalogFlag();
                }
            }
        }
        else
        {
            throw new
                ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
        }
    }

    private void ApplyCatalogFlag()
    {
    }

    private void ReadMarkInfo()
    {
        // The dictionary is read from the catalog returned by CrossTable.ᜊ(). Only a "Marked"
        // entry in it sets FileStructure.TaggedPdf. Otherwise TaggedPdf is left as it was.
        PdfDictionary infoDics = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 5)) as PdfDictionary;
        if (infoDics != null)
        {
            if (infoDics.ᜆ("Marked"))
            {
                PdfBoolean markerObj = infoDics.ᜈ("Marked") as PdfBoolean;
                FileStructure.TaggedPdf = markerObj.ᜃ();
            }
        }
    }

    private void ReadVersion()
    {
        // Passing true lets a version 1.2 header also switch off incremental update.
        FileStructure.Version = this.DetectVersion(true);
    }

    #region PdfVersion Method

    private PdfVersion DetectVersion(bool detectFileStructure)
    {
        // Version1_5 is the result whenever the header tokens are missing, lack the expected
        // prefix or are not found in the lookup.
        PdfVersion pdfVersion = PdfVersion.Version1_5;
        string version = null;

        // The reader works directly on fwf, so the header is read again on every call, including
        // each time Save compares versions.
        PdfTokenReader tr = new PdfTokenReader(fwf);
        tr.ᜀ(0);

        version =
                    tr.ᜂ();

        if (version.StartsWith(PdfNamedAction.b("", 3)))
        {
            version = tr.ᜂ();

            if (null != version)
            {
                // The lookup table is built on the first call and kept in the static
                // PdfVersionLookup.pdn, so later calls and other documents reuse it.
                if (null == PdfVersionLookup.pdn)
                {
                    Dictionary<string, int> d =
                        new Dictionary<string, int>(8);

                    d.Add(PdfNamedAction.b("", 3), 0);
                    d.Add(PdfNamedAction.b("", 3), 1);
                    d.Add(PdfNamedAction.b("", 3), 2);
                    d.Add(PdfNamedAction.b("", 3), 3);
                    d.Add(PdfNamedAction.b("", 3), 4);
                    d.Add(PdfNamedAction.b("", 3), 5);
                    d.Add(PdfNamedAction.b("", 3), 6);
                    d.Add(PdfNamedAction.b("", 3), 7);

                    PdfVersionLookup.pdn = d;
                }
                int value;
                // The table maps the version token to 0 through 7, which the switch turns into
                // Version1_0 through Version1_7. For example, a value of 4 gives Version1_4.
                if (PdfVersionLookup.pdn.TryGetValue(version, out value))
                {
                    switch (value)
                    {
                        case 0:
                            pdfVersion = PdfVersion.Version1_0;
                            break;
                        case 1:
                            pdfVersion = PdfVersion.Version1_1;
                            break;
                        case 2:
                            pdfVersion = PdfVersion.Version1_2;
                            // Only 1.2 changes file structure, and only when detectFileStructure
                            // is true. Such documents are then saved as full rewrites.
                            if (detectFileStructure)
                                FileStructure.IncrementalUpdate = false;
                            break;
                        case 3:
                            pdfVersion = PdfVersion.Version1_3;
                            break;
                        case 4:
                            pdfVersion = PdfVersion.Version1_4;
                            break;
                        case 5:
                            pdfVersion = PdfVersion.Version1_5;
                            break;
                        case 6:
                            pdfVersion = PdfVersion.Version1_6;
                            break;
                        case 7:
                            pdfVersion = PdfVersion.Version1_7;
                            break;
                    }
                }
            }
        }

        return pdfVersion;
    }
    #endregion

    private sprᰪ CreateCatalog()
    {
        // The catalog dictionary from CrossTable.ᜊ() is wrapped in sprᰪ, and PdfObjects.ᜀ records
        // the pair, before the entries are checked.
        sprᰪ catalog =
            new sprᰪ(this,
                this.CrossTable.ᜊ());

        PdfObjects.ᜀ(this.CrossTable.ᜊ(), catalog);

        PdfDictionary catalogDict = catalog;
        if (catalogDict != null)
        {
            this.CheckCatalogEntries(catalogDict);
        }

        return catalog;
    }

    private void CheckCatalogEntries(PdfDictionary catalog)
    {
        // IsBuilt becomes true when the catalog entry, whether inline or reached through a
        // PdfReference, is a dictionary containing the inner key being tested. Otherwise IsBuilt
        // is left unchanged.
        if (catalog.ᜆ(PdfNamedAction.b("", 0)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("", 0)) is PdfReference)
            {
                PdfReference entryRef = catalog.ᜈ(PdfNamedAction.b("", 0)) as PdfReference;
                PdfDictionary entry = entryRef.ᜅ() as PdfDictionary;
                if (entry != null && entry.ᜆ(PdfNamedAction.b("", 0)))
                {
                    this.IsBuilt = true;
                }
                else if (entry != null && entry.ᜆ(PdfNamedAction.b("", 0)))
                {
                    this.IsBuilt = true;
                }
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", 0)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.ᜈ(PdfNamedAction.b("", 0)) as PdfDictionary;
                if (entry.ᜆ(PdfNamedAction.b("", 0)))
                {
                    this.IsBuilt = true;
                }
                else if (entry.ᜆ(PdfNamedAction.b("", 0)))
                {
                    this.IsBuilt = true;
                }
            }
        }

        if (IsBuilt)
        {
            return;
        }

        if (!catalog.ᜆ(PdfNamedAction.b("", 0)))
        {
            return;
        }

        if (catalog.ᜈ(PdfNamedAction.b("", 0)) is PdfReference)
        {
            PdfReference entryRef = catalog.ᜈ(PdfNamedAction.b("", 0)) as PdfReference;
            PdfDictionary entry = entryRef.ᜅ() as PdfDictionary;
            if (entry != null && entry.ᜆ(PdfNamedAction.b("", 0)))
            {
                this.IsBuilt = true;
            }
            else if (entry != null && entry.ᜆ(PdfNamedAction.b("", 0)))
            {
                this.IsBuilt = true;
            }
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", 0)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.ᜈ(PdfNamedAction.b("", 0)) as PdfDictionary;
            if (entry.ᜆ(PdfNamedAction.b("", 0)))
            {
                this.IsBuilt = true;
            }
            else if (entry.ᜆ(PdfNamedAction.b("", 0)))
            {
                this.IsBuilt = true;
            }
        }
    }

    private void SyncInformationWithMetadata()
    {
        PdfDictionary dic = null;
        // An Info entry given as a reference is resolved directly. An inline one is wrapped in a
        // new PdfReference and resolved through that.
        sprẓ infoObject = CrossTable.ᜋ().ᜈ("Info");

        if (infoObject != null)
        {
            if (infoObject is PdfReference)
            {
                dic = spr᯲.ᜂ(infoObject) as PdfDictionary;
            }
            else
            {
                PdfReference infoRef = new PdfReference(infoObject);
                dic = spr᯲.ᜂ(infoRef) as PdfDictionary;
            }
        }

        // Info values are overwritten from XMP only for encrypted documents whose catalog has XMP
        // metadata. Only keys already present in Info are updated, and only when the XMP value is
        // non-empty and differs.
        if (dic != null && fwg && Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = Catalog.ᜊ();

            if (dic.ᜆ("Trapped")
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (dic.ᜈ("Trapped") as PdfString).ᜆ())
            {
                dic.ᜀ("Trapped", new PdfString(metadata.PDFSchema.ᜅ()));
            }

            if (dic.ᜆ("Title")
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (dic.ᜈ("Title") as PdfString).ᜆ())
            {
                dic.ᜀ("Title", new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (dic.ᜆ("Producer")
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (dic.ᜈ("Producer") as PdfString).ᜆ())
            {
                dic.ᜀ("Producer", new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (dic.ᜆ("Author")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (dic.ᜈ("Author") as PdfString).ᜆ())
            {
                dic.ᜀ("Author", new PdfString(metadata.BasicSchema.ᜌ()));
            }

            if (dic.ᜆ("ModDate")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (dic.ᜈ("ModDate") as PdfString).ᜆ())
            {
                // Dates are written back with the fixed format yyyy-MM-ddTHH:mm:ss.
                dic.ᜀ("ModDate", new PdfString(metadata.BasicSchema.ᜅ().ToString("yyyy-MM-ddTHH:mm:ss")));
            }

            if (dic.ᜆ("CreationDate")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (dic.ᜈ("CreationDate") as PdfString).ᜆ())
            {
                dic.ᜀ("CreationDate", new PdfString(metadata.BasicSchema.ᜋ().ToString("yyyy-MM-ddTHH:mm:ss")));
            }
        }

        if (dic != null)
        {
            // fwl is built here, so the DocumentInformation getter finds it already cached. The
            // Info dictionary is registered with PdfObjects.ᜀ against the new object's dictionary.
            fwl = new PdfDocumentInformation(dic, Catalog);
            PdfObjects.ᜀ(dic, ((sprῬ)fwl).ᜀ());
        }
    }

    private bool InitializeSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.ᜋ();
        PdfDictionary encryptDic =
                CrossTable.ᜇ();

        if (encryptDic != null)
        {
            // A missing password is treated as an empty string, so a document can still open when
            // the check accepts no password.
            if (fwe == null)
            {
                fwe = string.Empty;
            }

            sprẓ idArray = trailer.ᜈ(PdfNamedAction.b("", 18));
            // An encrypted file must have the trailer entry read here, or opening fails with
            // PdfDocumentException. Its first element is passed to the password check as the
            // document ID.
            if (idArray == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 18));
            }

            PdfArray arr =
                idArray as PdfArray;

            PdfString id =
                arr.ᜂ(0) as PdfString;

            encrypted = true;

            PdfSecurityHandler handler = new PdfSecurityHandler();

            if (encryptDic.ᜆ(PdfNamedAction.b("", 18)))
            {
                handler.ᜁ((encryptDic.ᜈ(PdfNamedAction.b("", 18)) as PdfBoolean).ᜃ());
            }

            handler.ᜁ(encryptDic);

            // A rejected password closes the document before throwing. fwj is not yet set at that
            // point, so Dispose leaves fwf open.
            if (!handler.ᜀ(fwe, id))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 18));
            }

            encryptDic.ᜃ(false);

            PdfSecurity security =
                new PdfSecurity();

            // On success, the handler becomes the document's security encryptor and is also given
            // to the cross table.
            security.Encryptor = handler;

            base.ᜀ(security);
            this.CrossTable.ᜀ(handler);
        }
        return encrypted;
    }

    private PdfDictionary GetFormDictionary()
    {
        sprᰪ catalog =
            this.Catalog;

        PdfDictionary root =
            spr᯲.ᜂ(catalog.ᜈ("Pages")) as PdfDictionary;

        // An empty default means a missing "Kids" entry counts as zero kids.
        PdfArray kids = new PdfArray();
        if (root != null && root.ᜆ("Kids"))
        {
            kids = root.ᜈ("Kids") as PdfArray;
        }

        // When the "Pages" dictionary has no kids and the catalog holds the other entry, that
        // entry's resolved dictionary is returned instead.
        if (catalog.ᜆ(PdfNamedAction.b("", 1)) && kids.ᜈ() == 0)
        {
            root = spr᯲.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 1))) as PdfDictionary;
        }
        return root;
    }

    private PdfDictionary GetAttachmentDictionary()
    {
        sprᰪ catalog =
            Catalog;

        return spr᯲.ᜂ(catalog.ᜈ("Pages")) as PdfDictionary;
    }

    private void WriteDocument(spr៝ writer)
    {
        // The writer receives the document first. The page-number array must be rebuilt before the
        // cross table is written, so the new Kids array is included in the output.
        writer.ᜀ(this);

        if (this.fws)
        {
            this.BuildPageNumberArray();
        }

        this.CrossTable.ᜅ(writer);

        sprṂ x = new sprṂ(writer);

        // The sprṂ built over the writer is stored on the base class after the cross table has
        // been written.
        base.ᜀ(x);
    }

    private void CopyOriginal(spr៝ writer)
    {
        // The whole source is read from position 0 into memory and emitted first. The incremental
        // output therefore begins with the original file byte for byte, and fwf is left positioned
        // at its end.
        long originalPos = fwf.Length;
        byte[] bytes = new byte[originalPos];
        fwf.Position = 0;
        fwf.Read(bytes, 0, (int)originalPos);

        writer.ᜀ(bytes);
    }

    private Stream TrimTrailingZeros(Stream stream)
    {
        // The whole stream is read from position 0 into memory, and then the trailing zero bytes
        // are dropped.
        byte[] bytes = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(bytes, 0, bytes.Length);
        int lastIdx = bytes.Length - 1;

        // The loop walks back from the last byte. For a 10-byte input ending in three zeros,
        // lastIdx stops at 6 and 7 bytes are kept.
        while (bytes[lastIdx] == 0)
        {
            lastIdx--;
        }
        byte[] tbytes = new byte[lastIdx + 1];

        Array.Copy(bytes, tbytes, lastIdx + 1);
        // The result is always a new MemoryStream, and Load then uses it as fwf instead of the
        // source stream.
        Stream newStream = new MemoryStream();
        newStream.Write(tbytes, 0, tbytes.Length);
        bytes = null;
        tbytes = null;
        return newStream;
    }
}
