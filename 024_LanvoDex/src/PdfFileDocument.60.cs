/*
 * Opens a PDF from a file path, a byte array or a stream, keeps the source stream for later reads,
 * and exposes lazily built views of its form, bookmarks, attachments, document information and
 * conformance level. Loading runs in a fixed order: the stream is checked, a cross-reference
 * resolver is built over it, security is applied, the catalog is created, and then metadata, the
 * header version and mark info are read. Saving either appends an incremental update after the
 * original bytes or rewrites the whole document through a fresh resolver. Signature checks read
 * the byte ranges named in a field's value dictionary straight from the source stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;
using LanvoDex.Exceptions;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Backed by fpx. While the catalog is created, DetectFlattenEntries in this file sets it to
    /// true and never back to false.
    /// </summary>
    internal bool GetFlattenFlag()
    {
        return fpx;
    }
    internal void SetFlattenFlag(bool value)
    {
        fpx = value;
    }
    /// <summary>
    /// Returns fpu. SetPageNumber does not write fpu; it appends to the fpv collection instead.
    /// </summary>
    public override PdfPageNumber GetPageNumber()
    {
        return fpu;
    }
    /// <summary>
    /// Each call appends one label rather than replacing one, and sets fpw so that WriteDocument
    /// rebuilds the page labels through BuildPageTree on every later save. BuildPageTree pairs fpv
    /// entries with page-tree kids by index, so labels must be added in kid order.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        if (fpv == null)
        {
            fpv = new PdfPageNumberCollection();
        }
        fpw = true;
        fpv.Add(value);
    }
    /// <summary>
    /// Holds the password given to the path and byte-array constructors that take one.
    /// </summary>
    internal string GetTitleText()
    {
        return fpt;
    }
    internal void SetTitleText(string value)
    {
        fpt = value;
    }
    /// <summary>
    /// Built once and cached in fps. When the catalog has no dictionary for it, the method returns
    /// null and tries again on the next call. GetOrCreateAttachments replaces whatever is cached
    /// here.
    /// </summary>
    public override PdfAttachmentCollection GetAttachmentCollection()
    {
        if (fps == null)
        {
            PdfDictionary attachmentDict = GetAttachmentDictionary();
            if (attachmentDict != null)
            {
                fps = new PdfAttachmentCollection(attachmentDict, this.CrossTable);
                if (fps != null)
                {
                    Catalog.ᜀ(fps);
                }
            }
        }
        return fps;
    }
    /// <summary>
    /// Any stored value other than RGB, GrayScale or CMYK reads back as RGB, so callers only ever
    /// see those three.
    /// </summary>
    public override PdfColorSpace GetColorSpace()
    {
        if (fpr != PdfColorSpace.RGB && fpr != PdfColorSpace.GrayScale && fpr != PdfColorSpace.CMYK)
        {
            return PdfColorSpace.RGB;
        }
        return fpr;
    }
    /// <summary>
    /// Uses the same rule as the getter: any value outside the three supported spaces is stored as
    /// RGB.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value != PdfColorSpace.RGB && value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
        {
            fpr = PdfColorSpace.RGB;
        }
        else
        {
            fpr = value;
        }
    }
    /// <summary>
    /// Built once from the form dictionary. On that first build, unless PdfPageBase.pze is set, the
    /// method walks the pages of the document reached through the form's cross table and calls qap
    /// on each page that is a PdfPageWidget. Later calls return the cached fpl without walking the
    /// pages again.
    /// </summary>
    public override PdfForm GetFormWidget()
    {
        if (fpl == null)
        {
            PdfDictionary formDict = GetFormDictionary();
            if (formDict != null)
            {
                fpl = new PdfFormWidget(formDict, CrossTable);
                if (fpl != null)
                {
                    Catalog.ᜀ(fpl);
                    if (!PdfPageBase.pze)
                    {
                        // The owning document and its page count are fetched through the cross
                        // table on every pass. Non-widget pages are skipped.
                        for (int i = 0; i < (fpl.CrossTable.ᜍ() as PdfFileDocument).Pages.Count; i++)
                        {
                            if ((fpl.CrossTable.ᜍ() as PdfFileDocument).Pages[i] is PdfPageWidget)
                            {
                                ((fpl.CrossTable.ᜍ() as PdfFileDocument).Pages[i] as PdfPageWidget).qap();
                            }
                        }
                    }
                }
            }
        }
        return fpl;
    }
    public override PdfBookmarkCollection GetBookmarkCollection()
    {
        // The collection is built from the catalog entry only while nothing is cached. If there is
        // no entry, GetOrCreateBookmarks supplies an empty collection, so this method never
        // returns null.
        if (Catalog.ᜆ(CatalogPage.DrawList) && fpm == null)
        {
            PdfDictionary dictionary = PdfObjectResolver.ᜂ(Catalog.ᜈ(CatalogPage.DrawList)) as PdfDictionary;
            fpm = new PdfBookmarkCollection(dictionary, this.CrossTable);
            fpm.ᜇ();
        }
        if (fpm == null)
        {
            fpm = GetOrCreateBookmarks();
        }
        return fpm;
    }
    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        // Any value other than None stops GetConformanceLevel from inspecting the file. Setting
        // None makes it detect the level again on the next read.
        fpz = value;
    }
    public override PdfConformanceLevel GetConformanceLevel()
    {
        spr⃙ outputIntents;
        PdfDictionary intentDict;
        PdfNameValue subtype;
        PdfStringValue versionValue;
        string a, b;
        bool flag;

        // Detection runs only while the stored level is None, so its result is cached in fpz. The
        // output-intent array is checked first, and the first dictionary entry whose subtype
        // matches ends that scan.
        if (fpz == PdfConformanceLevel.None)
        {
            outputIntents = Catalog.ᜈ(CatalogPage.DrawList) as spr⃙;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.ᜈ(); i++)
                {
                    intentDict = outputIntents.ᜂ(i) as PdfDictionary;
                    if (intentDict == null)
                    {
                        // Entries that do not resolve to a dictionary are ignored, not treated as
                        // an error.
                        continue;
                    }
                    subtype = intentDict.ᜈ(CatalogPage.DrawList) as PdfNameValue;
                    if (subtype.ᜅ() == CatalogPage.DrawList)
                    {
                        fpz = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.ᜅ() == CatalogPage.DrawList && DocumentInformation.Dictionary.ᜆ(CatalogPage.DrawList))
                    {
                        versionValue = DocumentInformation.Dictionary.ᜈ(CatalogPage.DrawList) as PdfStringValue;
                        if (versionValue.ᜆ() == CatalogPage.DrawList)
                        {
                            fpz = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The XMP scan runs when there are no output intents or when they gave Pdf_A1B. The
            // XMP packet must then confirm that level, otherwise fpz falls back to None. A
            // Pdf_X1A2001 result skips this scan and stands as found.
            if (outputIntents == null || fpz == PdfConformanceLevel.Pdf_A1B)
            {
                a = CatalogPage.DrawList;
                b = CatalogPage.DrawList;
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                flag = false;
                // The enumerators are handled by hand, with Dispose in finally, so that both can
                // be released even when the nested loops are left early.
                IEnumerator enumer = xmpmeta.ChildNodes.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        XmlNode xmlNode = (XmlNode)enumer.Current;
                        IEnumerator enum1 = xmlNode.ChildNodes.GetEnumerator();
                        try
                        {
                            while (enum1.MoveNext())
                            {
                                XmlNode node = (XmlNode)enum1.Current;
                                // A grandchild node matches either through two attributes or
                                // through two child elements holding the expected text. The first
                                // match sets the flag and ends both loops.
                                XmlAttribute p = node.Attributes[a];
                                XmlAttribute q = node.Attributes[b];
                                if (p != null && q != null && p.Value == CatalogPage.DrawList && q.Value == CatalogPage.DrawList)
                                {
                                    this.fpz = PdfConformanceLevel.Pdf_A1B;
                                    flag = true;
                                    break;
                                }
                                if (node.InnerXml.Contains(CatalogPage.DrawList) && node[a].InnerText == CatalogPage.DrawList && node[b].InnerText == CatalogPage.DrawList)
                                {
                                    this.fpz = PdfConformanceLevel.Pdf_A1B;
                                    flag = true;
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            IDisposable disposabl;
                            if ((disposabl = enum1 as IDisposable) != null)
                            {
                                disposabl.Dispose();
                            }
                        }
                        // The flag carries the inner break out to the outer loop.
                        if (flag)
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    IDisposable disposabl;
                    if ((disposabl = enumer as IDisposable) != null)
                    {
                        disposabl.Dispose();
                    }
                }
                if (!flag)
                {
                    this.fpz = PdfConformanceLevel.None;
                }
            }
        }
        return fpz;
    }

    public PdfFileDocument(string fileName)
        : this(PdfFileDocument.OpenStream(fileName))
    {
        // fpn records that this object opened the stream itself, so ReleaseAll closes it. fpy
        // keeps the path so that SaveToPath can copy the saved bytes back into the file.
        fpn = true;
        fpy = fileName;
    }

    public PdfFileDocument(string fileName, string password)
        : this(PdfFileDocument.OpenStream(fileName), password)
    {
        // This chains to the stream-and-password constructor, which stores the password in fpi and
        // loads the stream as given, without trimming trailing zeros.
        fpn = true;
        this.SetTitleText(password);
        fpy = fileName;
    }

    public PdfFileDocument(Byte[] data)
        : this(PdfFileDocument.OpenStream(data))
    {
        // No path is kept, so SaveToPath writes only into the held stream.
        fpn = true;
    }

    public PdfFileDocument(Byte[] data, string password)
        : this(PdfFileDocument.OpenStream(data), password)
    {
        this.SetTitleText(password);
        fpn = true;
    }

    public PdfFileDocument(Stream stream)
    {
        // fpq is a scratch stream that SaveToPath saves into first. The input is copied into a new
        // MemoryStream with its trailing zero bytes removed, and the stream passed in is disposed,
        // so callers cannot reuse it.
        fpq = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(nameof(stream));
        }
        Stream ditModifiedStream = this.TrimTrailingZeros(stream);
        LoadDocument(ditModifiedStream);
    }

    public PdfFileDocument(Stream stream, string password)
    {
        // Unlike the one-argument stream constructor, this one keeps the caller's stream as the
        // source. That stream must stay open and seekable for as long as the document is in use.
        fpq = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(nameof(stream));
        }
        // A null password is rejected here. For the other constructors, LoadSecurity turns an
        // unset password into an empty string.
        if (password == null)
        {
            throw new ArgumentNullException(nameof(password));
        }
        fpi = password;
        LoadDocument(stream);
    }

    protected override void ReleaseResources()
    {
        // Releases without disposing, so the render objects of the pages are not disposed on this
        // path.
        ReleaseAll(false);
    }

    private static Stream OpenStream(string fileName)
    {
        FileInfo fi;
        bool roOpen;
        if (fileName == null) throw new ArgumentNullException("fileName");
        if (!File.Exists(fileName)) throw new ArgumentException("file does not exist", "fileName");
        fi = new FileInfo(fileName);
        // A file that is not read-only is opened for read/write with read sharing, so that
        // SaveToPath can write through it. If that open throws an IOException, a read-only stream
        // is used instead.
        roOpen = (fi.Attributes & FileAttributes.ReadOnly) != 0;
        if (!roOpen)
        {
            try
            {
                return fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {//if can't open with Read/Write
                return fi.OpenRead();
            }
        }
        return fi.OpenRead();
    }

    private static Stream OpenStream(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("data");

        // The Stream constructor later copies these bytes into its own trimmed stream.
        return new MemoryStream(data);
    }

    #region Public Methods
    public void SaveToPath()
    {
        // The document is first saved into the scratch stream fpq, before the held stream is
        // checked. A held stream that cannot be written ends the call with a PdfException.
        Save(fpq);
        if (!fpj.CanWrite)
        {
            throw new PdfException("NotSupportedException");
        }
        using (PdfWriter saver = new PdfWriter(fpj))
        {
            // An incremental save appends the new objects through WriteDocument. A full save
            // positions the writer at 0 and rewrites the whole document into the held stream
            // through Save.
            if (FileStructure.IncrementalUpdate)
            {
                saver.ᜁ(saver.ᜅ());
                this.WriteDocument(saver);
            }
            else
            {
                saver.ᜁ(0L);
                Save(fpj);
            }

            if (!string.IsNullOrEmpty(fpy))
            {
                using (FileStream stream = new FileStream(fpy, FileMode.Open, FileAccess.Write))
                {
                    // The whole held stream, read from position 0, is copied into the file at the
                    // stored path. The buffer is sized from the stream length.
                    int num = (int)fpj.Length;
                    fpj.Position = 0L;
                    byte[] buffer = new byte[num];
                    fpj.Read(buffer, 0, num);
                    stream.Write(buffer, 0, num);
                    stream.Flush();
                }
            }
        }
    }

    public void CreateFormWidget()
    {
        // A new empty form is created only when none exists. It is put into the catalog by
        // reference under "AcroForm".
        if (fpl == null)
        {
            this.fpl = new PdfFormWidget(this.CrossTable);
            this.Catalog.ᜁ("AcroForm", new PdfReference(fpl));
            Catalog.ᜀ(fpl);
        }
    }

    internal override bool VerifySignature(string fieldName)
    {
        PdfFormWidget form;
        PdfSignatureFieldWidget field;
        PdfDictionary dic, valueContentDictionary;
        spr⃙ dataDy;
        byte[] checksum;
        PdfDictionary valueContentDictionarysig;
        bool isSig;
        // Flow: find the signed field whose T entry equals fieldName, resolve its V dictionary
        // (given inline or by reference), and gather the bytes named by the offset/length pairs of
        // its Contents array. Those bytes, or the next field's bytes, are then checked with
        // PdfCipher. Any exception inside the try block is rethrown as an ArgumentException.
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException("fieldName");
        }
        form = (PdfFormWidget)this.Form;

        // A form that exists but has no fields is reported as having no signature field.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) throw new System.ApplicationException("VerifySignature::No signature field in the document");
        field = FindSignatureField(form, fieldName);
        if (field == null)
        {
            throw new System.ApplicationException(string.Format("NoDataInField", fieldName));
        }
        dic = field.Dictionary;
        try
        {
            if (dic.ᜈ("V") is PdfReference)
            {
                valueContentDictionary = ((PdfReference)dic.ᜈ("V")).ᜅ() as PdfDictionary;
            }
            else
            {
                valueContentDictionary = dic.ᜈ("V") as PdfDictionary;
            }
            dataDy = valueContentDictionary.ᜈ("Contents") as spr⃙;
            if (dataDy == null)
            {
                dataDy = valueContentDictionary.ᜈ("Contents") as spr⃙;
            }
            checksum = this.ReadByteRange(dataDy);
            // If the following signature field carries an A2FContentLength entry whose text
            // differs from fieldName, the bytes of that field's ranges are checked against this
            // field's value dictionary. Otherwise this field's own bytes are used.
            PdfSignatureFieldWidget sigField = this.FindNextSignatureField(form, fieldName);
            valueContentDictionarysig = sigField.Dictionary;
            if (valueContentDictionarysig != null && valueContentDictionarysig.ᜈ("A2FContentLength") != null && ((PdfStringValue)valueContentDictionarysig.ᜈ("A2FContentLength")).ᜆ() != fieldName)
            {
                dataDy = valueContentDictionarysig.ᜈ("Contents") as spr⃙;
                if (dataDy == null)
                {
                    dataDy = valueContentDictionarysig.ᜈ("Contents") as spr⃙;
                }
                byte[] nextChecksum = this.ReadByteRange(dataDy);
                isSig = PdfCipher.ᜀ(valueContentDictionary).ᜀ(nextChecksum);
            }
            else
                isSig = PdfCipher.ᜀ(valueContentDictionary).ᜀ(checksum);
        }
        catch
        {
            throw new System.ArgumentException(string.Format("Argument_NotSigned", fieldName));
        }
        return isSig;
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string fieldName)
    {
        PdfDictionary dic;
        // Only signature widgets with a V entry are considered, and the first whose T text equals
        // fieldName wins. Returns null when none matches.
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget candidate = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (candidate == null)
            {
                continue;
            }
            dic = candidate.Dictionary;
            if (dic != null && dic.ᜈ("V") != null)
            {
                if (((PdfStringValue)(dic.ᜈ("T"))).ᜆ() == fieldName)
                {
                    field = candidate;
                    break;
                }
            }
        }
        return field;
    }
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string fieldName)
    {
        PdfDictionary dic;
        // On a match, returns the widget at the next index, which is null if that widget is not a
        // signature field. If the match is the last field, the matched widget itself is returned.
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            dic = field.Dictionary;
            if (dic != null && dic.ᜈ("V") != null)
            {
                if (((PdfStringValue)(dic.ᜈ("T"))).ᜆ() == fieldName)
                {
                    if (i != form.FieldsWidget.Count - 1)
                    { return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget; }
                    else
                    {
                        break;
                    }
                }
            }
        }
        return field;
    }

    internal byte[] GetSignatureContents(string fieldName)
    {
        PdfFormWidget form;
        PdfSignatureFieldWidget field;
        PdfDictionary Dictionary;
        byte[] contentHash;
        PdfDictionary obj;
        // The lookup is the same as in GetSignatureByteRange: the first signature widget whose
        // name entry equals fieldName. Its value dictionary is resolved and the bytes come from
        // PdfCipher.
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException("fieldName");
        }
        form = (PdfFormWidget)this.Form;

        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new System.ApplicationException("VerifySignature::No signature field in the document");
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            Dictionary = field.Dictionary;
            if (Dictionary != null && Dictionary.ᜈ(CatalogPage.DrawList) != null && ((PdfStringValue)Dictionary.ᜈ(CatalogPage.DrawList)).ᜆ() == fieldName)
            {
                try
                {
                    if (Dictionary.ᜈ(CatalogPage.DrawList) is PdfReference)
                    {
                        obj = ((PdfReference)Dictionary.ᜈ(CatalogPage.DrawList)).ᜅ() as PdfDictionary;
                    }
                    else
                    {
                        obj = Dictionary.ᜈ(CatalogPage.DrawList) as PdfDictionary;
                    }

                    contentHash = PdfCipher.ᜀ(obj).ᜄ();
                }
                catch
                {
                    // Any failure while resolving or reading is reported as an unsigned field.
                    throw new System.ArgumentException(string.Format("Argument_NotSigned", fieldName));
                }
                return contentHash;
            }
        }

        // Returns null when no signature widget matches the name.
        return null;
    }

    internal byte[] GetSignatureByteRange(string fieldName)
    {
        PdfFormWidget form;
        PdfSignatureFieldWidget field;
        PdfDictionary Dictionary;
        byte[] byteRange;
        PdfDictionary obj;
        // The field lookup matches GetSignatureContents. The result is the byte form of one string
        // entry of the field's value dictionary, and null when no field matches.
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException("fieldName");
        }
        form = (PdfFormWidget)this.Form;

        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new System.ApplicationException("VerifySignature::No signature field in the document");
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            Dictionary = field.Dictionary;
            if (Dictionary != null && Dictionary.ᜈ(CatalogPage.DrawList) != null && ((PdfStringValue)Dictionary.ᜈ(CatalogPage.DrawList)).ᜆ() == fieldName)
            {
                try
                {
                    if (Dictionary.ᜈ(CatalogPage.DrawList) is PdfReference)
                    {
                        obj = ((PdfReference)Dictionary.ᜈ(CatalogPage.DrawList)).ᜅ() as PdfDictionary;
                    }
                    else
                    {
                        obj = Dictionary.ᜈ(CatalogPage.DrawList) as PdfDictionary;
                    }
                    byteRange = (obj.ᜈ(CatalogPage.DrawList) as PdfStringValue).ᜎ();
                }
                catch
                {
                    throw new System.ArgumentException(string.Format("Argument_NotSigned", fieldName));
                }

                return byteRange;
            }
        }

        return null;
    }

    private int ReadAt(byte[] checksum, int offset, int position, int length)
    {
        // Restores the stream position afterwards, so reading a range does not disturb other reads
        // of fpj. Returns the count actually read, which ReadByteRange does not check.
        long origPos = fpj.Position;
        fpj.Seek(offset, SeekOrigin.Begin);
        int val = fpj.Read(checksum, position, length);
        fpj.Seek(origPos, SeekOrigin.Begin);
        return val;
    }
    private byte[] ReadByteRange(spr⃙ br)
    {
        // Treats the array as flat offset/length pairs at indexes 2k and 2k+1. A first pass checks
        // every pair before any buffer is allocated. Example: [0, 100, 200, 50] on a 300-byte
        // stream passes, because 0+100 and 200+50 are both at most 300 and the total is 150. The
        // result is 150 bytes: bytes 0–99 followed by bytes 200–249.
        long streamLength = fpj.Length;
        long sum = 0;
        for (int k = 0; k < br.ᜈ() / 2; k++)
        {
            int offset = ((PdfNumberValue)(br.ᜂ(2 * k))).ᜀ();
            int length = ((PdfNumberValue)(br.ᜂ(2 * k + 1))).ᜀ();
            // Rejects negative values and any range that runs past the end of the stream. The sum
            // is taken as a long so that adding large values cannot overflow.
            if (offset < 0 || length < 0 || (long)offset + length > streamLength)
            {
                throw new PdfException("Invalid byte range");
            }
            sum += length;
            // The running total is also capped at the stream length, which keeps the buffer size
            // below.
            if (sum > streamLength)
            {
                throw new PdfException("Invalid byte range");
            }
        }
        byte[] bt = new byte[(int)sum];
        int total = 0;
        for (int k = 0; k < br.ᜈ() / 2; k++)
        {
            int length = ((PdfNumberValue)(br.ᜂ(2 * k + 1))).ᜀ();
            ReadAt(bt, ((PdfNumberValue)(br.ᜂ(2 * k))).ᜀ(), (total), length);
            total += length;

        }
        return bt;
    }

    public LanvoDex.Attachments.PdfAttachmentCollection GetOrCreateAttachments()
    {
        // Despite its name, this method always replaces the cached attachments with a new empty
        // collection.
        this.fps = new LanvoDex.Attachments.PdfAttachmentCollection();
        this.Catalog.ᜇ();
        this.Catalog.ᜁ().ᜀ(this.fps);
        return this.fps;
    }

    public LanvoDex.Bookmarks.PdfBookmarkCollection GetOrCreateBookmarks()
    {
        // Always creates a new empty bookmark collection and puts it into the catalog under
        // "Outlines", replacing any cached one.
        this.fpm = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        this.Catalog.ᜁ("Outlines", new PdfReference(fpm));
        return this.fpm;
    }

    /// <inheritdoc />
    public override void Save(Stream stream)
    {
        PdfObjectResolver crossTable = null;
        using (PdfWriter bw = new PdfWriter(stream))
        {
            ᜢ();
            // Takes the incremental path only if all of these hold: encryption matches its state
            // at load, the encryptor's noy check is false for an encrypted file, incremental
            // update is on, and the header version still equals FileStructure.Version. Then the
            // original bytes are copied first and the new objects appended after them.
            if (this.Security.Enabled == fpk
                && (!fpk || !this.Security.Encryptor.noy())
                && this.FileStructure.IncrementalUpdate
                && this.ReadVersion(false) == this.FileStructure.Version)
            {
                this.WriteOriginal(bw);
                this.WriteDocument(bw);
            }
            else
            {
                // Otherwise the resolver is swapped for a fresh one built from parts of the
                // current one, and the whole document is written. The loaded resolver is put back
                // in finally, even if writing throws.
                crossTable = this.CrossTable;
                base.ᜀ(new PdfObjectResolver(crossTable.ᜉ(), crossTable.ᜇ()));
                this.CrossTable.ᜂ(this);
                try
                {
                    this.WriteDocument(bw);
                }
                finally
                {
                    base.ᜀ(crossTable);
                }
            }
        }
    }

    #endregion

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there are fields to add. The fields are then added in list
        // order, each one with the given page.
        if (fields.Count > 0 && this.Form == null)
            this.CreateFormWidget();
        int i = 0, iCount = 0;
        for (i = 0, iCount = fields.Count; i < iCount; i++)
        {
            this.Form.Fields.ᜀ(fields[i], page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<spr⃙> pageDependence)
    {
        // Page cloning is handed to the page collection.
        return this.Pages.ᜀ(doc, page, pageDependence);
    }

    /// <inheritdoc />
    public override PdfDocumentInformation GetDocumentInfo()
    {
        // Cached in fpp, which LoadMetadataInfo may already have set. Without an Info dictionary
        // in the trailer, the base class's information object is used.
        if (fpp == null)
        {
            PdfDictionary trailer = this.CrossTable.ᜋ();
            PdfDictionary info = PdfObjectResolver.ᜂ(trailer.ᜈ("Info")) as PdfDictionary;
            if (info == null)
            {
                fpp = base.DocumentInformation;
            }
            else
            {
                this.fpp = new PdfDocumentInformation(info, this.Catalog);
            }
        }
        return fpp;
    }

    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        // Creates an empty form first when none exists, so callers get a form back.
        PdfFormWidget form = this.Form as PdfFormWidget;
        if (form == null)
        {
            this.CreateFormWidget();
        }
        return this.Form;
    }
    #region IDisposable
    /// <summary>
    /// Dispose object
    /// </summary>
    public override void Dispose()
    {
        // Passes true so that page render objects are disposed too. SuppressFinalize follows
        // because the resources have already been released.
        this.ReleaseAll(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        // The explicit interface member forwards to the public Dispose, so both calls take the
        // same path.
        this.Dispose();
    }

    private void ReleaseAll(bool disposing)
    {
        // fpo makes release happen once: every later call returns here.
        if (fpo)
            return;
        fpo = true;
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase tempPage = Pages[i];
                var re = tempPage.RenderPage;
                if (re != null)
                {
                    re.Dispose();
                }
            }
        }
        // The source stream is closed only when fpn is set, which the path and byte-array
        // constructors do. The cached form, pages and bookmarks are dropped afterwards.
        if (fpn && fpj != null)
        {
            fpj.Close();
            fpj.Dispose();
        }
        fpj = null;
        fpl = null;
        MPages = null;
        fpm = null;
    }
    #endregion

    /// <inheritdoc />
    public override void Close(bool resetupdateflag)
    {
        // Sections are cleared and the base is closed before Dispose releases the stream.
        // LoadSecurity relies on this when a password is rejected.
        m_sections = null;
        base.Close(resetupdateflag);
        this.Dispose();
    }

    #region ICloneable
    /// <summary>
    /// Create a copy of this document
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
        // MemberwiseClone makes a shallow copy, so the clone shares the source stream, catalog and
        // caches with this document.
        return this.MemberwiseClone();
    }
    #endregion

    internal void BuildPageTree()
    {
        spr⃙ labels;
        PdfPageNumber label;
        IPdfPrimitive ind;
        PdfDictionary lab;
        spr⃙ kids;
        int position;
        // Rebuilds the label array from scratch on each save, one pair per top-level kid of the
        // page tree: a start index, then the label object. Example: if ᜈ() on the kids' arrays
        // returns 3 and then 2, the array becomes 0, label0, 3, label1.
        PdfDictionary pageLabelsDict = Catalog.ᜈ(CatalogPage.DrawList) as PdfDictionary;
        if (pageLabelsDict == null)
        {
            pageLabelsDict = new PdfDictionary();
            Catalog.ᜀ(CatalogPage.DrawList, pageLabelsDict);
        }
        labels = new spr⃙();
        pageLabelsDict.ᜀ(CatalogPage.DrawList, labels);
        ind = Catalog.ᜈ(CatalogPage.DrawList);
        lab = CrossTable.ᜄ(ind) as PdfDictionary;
        kids = lab.ᜈ(CatalogPage.DrawList) as spr⃙;
        position = 0;
        for (int num = 0; num < kids.ᜈ(); num++)
        {
            // fpv is indexed by kid position, so it needs an entry for each kid. A null entry
            // becomes a default PdfPageNumber.
            label = fpv[num];
            if (label == null)
            {
                label = new PdfPageNumber();
            }
            labels.ᜃ(new PdfNumberValue(position));
            PdfReference kidRef = kids.ᜂ(num) as PdfReference;
            PdfDictionary obj = CrossTable.ᜄ(kidRef) as PdfDictionary;
            spr⃙ labelarr = obj.ᜈ(CatalogPage.DrawList) as spr⃙;
            position += labelarr.ᜈ();
            labels.ᜃ(((IPdfWrapper)label).ᜀ());
        }
    }
    internal override bool GetIsEncrypted()
    {
        // fpk is set once, from LoadSecurity, while loading.
        return this.fpk;
    }
    private void LoadDocument(System.IO.Stream stream)
    {
        // The stream must be both readable and seekable, because later reads seek to byte ranges
        // and to the header.
        if (!stream.CanRead || !stream.CanSeek) throw new ArgumentException("Content stream must be readable and seekable", CatalogPage.DrawList);
        fpj = stream;
        PdfTrailer trailer = new PdfTrailer();
        base.ᜀ(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver xRefTable = new PdfObjectResolver(stream);
        xRefTable.ᜂ(this);
        base.ᜀ(xRefTable);
        // Security is loaded before the catalog is created, so the encryptor is already handed to
        // the resolver when catalog objects are read.
        fpk = LoadSecurity();
        base.ᜀ(CreateCatalog());

        // Metadata, version and mark info are read last, because they depend on the catalog and
        // the resolver set up above.
        LoadMetadataInfo();
        LoadVersion();
        LoadMarkInfo();
    }

    private void LoadMarkInfo()
    {
        PdfDictionary markinfo;

        // TaggedPdf changes only when the MarkInfo dictionary exists and has a Marked entry.
        // Otherwise it keeps its default.
        if ((markinfo = CrossTable.ᜊ().ᜈ("MarkInfo") as PdfDictionary) != null)
        {
            if (markinfo.ᜆ("Marked"))
            {
                PdfBooleanValue marked = (markinfo.ᜈ("Marked") as PdfBooleanValue);
                FileStructure.TaggedPdf = marked.ᜃ();
            }
        }
    }

    private void LoadVersion()
    {
        // Passes true, so a 1.2 header also turns off incremental update.
        this.FileStructure.Version = this.ReadVersion(true);
    }

    private PdfVersion ReadVersion(bool headerOnly)
    {
        // Anything unrecognised gives Version1_5. The switch tests the value read after the "%PDF"
        // check. Example: "%PDF-1.7" gives Version1_7, while "%PDF-2.0" matches no case and stays
        // Version1_5.
        PdfVersion ver = PdfVersion.Version1_5;
        PdfReader tr = new PdfReader(fpj);
        tr.ᜀ(0L);
        string str = tr.ᜂ();

        if (str.StartsWith("%PDF"))
        {
            str = tr.ᜂ();
            switch (str)
            {
                case "%PDF-1.0":
                    ver = PdfVersion.Version1_0;
                    break;
                case "%PDF-1.1":
                    ver = PdfVersion.Version1_1;
                    break;
                case "%PDF-1.2":
                    ver = PdfVersion.Version1_2;
                    // Only the header read at load disables incremental saves. The comparison made
                    // from Save passes false and leaves the flag alone.
                    if (headerOnly)
                        FileStructure.IncrementalUpdate = false;
                    break;
                case "%PDF-1.3":
                    ver = PdfVersion.Version1_3;
                    break;
                case "%PDF-1.4":
                    ver = PdfVersion.Version1_4;
                    break;
                case "%PDF-1.5":
                    ver = PdfVersion.Version1_5;
                    break;
                case "%PDF-1.6":
                    ver = PdfVersion.Version1_6;
                    break;
                case "%PDF-1.7":
                    ver = PdfVersion.Version1_7;
                    break;
            }
        }
        return ver;
    }

    private PdfCatalog CreateCatalog()
    {
        // The catalog wraps the resolver's ᜊ() dictionary, and the flatten flag is detected while
        // the catalog is built.
        PdfCatalog eac = new PdfCatalog(this, this.CrossTable.ᜊ());
        PdfObjects.ᜀ(this.CrossTable.ᜊ(), eac);
        PdfDictionary trailer = eac;
        if (trailer != null)
        {
            this.DetectFlattenEntries(trailer);
        }
        return eac;
    }

    private void DetectFlattenEntries(PdfDictionary trailer)
    {
        // Two rounds of checks, where each entry may be a reference or an inline dictionary. Any
        // hit sets the flag to true. Once it is set, the second round is skipped.
        if (trailer.ᜆ(CatalogPage.DrawList))
        {
            if (trailer.ᜈ(CatalogPage.DrawList) is PdfReference)
            {
                PdfReference entryRef = trailer.ᜈ(CatalogPage.DrawList) as PdfReference;
                PdfDictionary entryDict = entryRef.ᜅ() as PdfDictionary;
                if (entryDict != null && entryDict.ᜆ(CatalogPage.DrawList))
                {
                    SetFlattenFlag(true);
                }
                else if (entryDict != null && entryDict.ᜆ(CatalogPage.DrawList))
                {
                    SetFlattenFlag(true);
                }
            }
            else if (trailer.ᜈ(CatalogPage.DrawList) is PdfDictionary)
            {
                PdfDictionary entryDict = trailer.ᜈ(CatalogPage.DrawList) as PdfDictionary;
                if (entryDict.ᜆ(CatalogPage.DrawList))
                {
                    SetFlattenFlag(true);
                }
                else if (entryDict.ᜆ(CatalogPage.DrawList))
                {
                    SetFlattenFlag(true);
                }
            }
        }

        // Returns early when the first round already set the flag, or when the second entry is
        // absent.
        if (GetFlattenFlag() || !trailer.ᜆ(CatalogPage.DrawList))
        {
            return;
        }

        if (trailer.ᜈ(CatalogPage.DrawList) is PdfReference)
        {
            PdfReference entryRef = trailer.ᜈ(CatalogPage.DrawList) as PdfReference;
            PdfDictionary entryDict = entryRef.ᜅ() as PdfDictionary;
            if (entryDict != null && entryDict.ᜆ(CatalogPage.DrawList))
            {
                SetFlattenFlag(true);
                return;
            }
            if (entryDict != null && entryDict.ᜆ(CatalogPage.DrawList))
            {
                SetFlattenFlag(true);
                return;
            }
        }
        else if (trailer.ᜈ(CatalogPage.DrawList) is PdfDictionary)
        {
            PdfDictionary entryDict = trailer.ᜈ(CatalogPage.DrawList) as PdfDictionary;
            if (entryDict.ᜆ(CatalogPage.DrawList))
            {
                SetFlattenFlag(true);
                return;
            }
            if (entryDict.ᜆ(CatalogPage.DrawList))
            {
                SetFlattenFlag(true);
            }
        }
    }

    private void LoadMetadataInfo()
    {
        PdfDictionary info = null;
        // A direct Info entry is wrapped in a new PdfReference before resolving, so both forms
        // pass through the same resolver call.
        IPdfPrimitive infoEntry = CrossTable.ᜋ().ᜈ(CatalogPage.DrawList);
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = PdfObjectResolver.ᜂ(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference infoRef = new PdfReference(infoEntry);
                info = PdfObjectResolver.ᜂ(infoRef) as PdfDictionary;
            }
        }

        // Only for encrypted files whose catalog has XMP: each Info entry that exists is
        // overwritten with its XMP value when that value is non-empty and differs. Entries that
        // are absent are never added.
        if (info != null && fpk && Catalog.ᜉ() != null)
        {
            XmpMetadata metadata = Catalog.ᜉ();

            if (info.ᜆ(CatalogPage.DrawList) && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(CatalogPage.DrawList) as PdfStringValue).ᜆ())
            {
                info.ᜀ(CatalogPage.DrawList, new PdfStringValue(metadata.PDFSchema.ᜅ()));
            }

            if (info.ᜆ(CatalogPage.DrawList) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(CatalogPage.DrawList) as PdfStringValue).ᜆ())
            {
                info.ᜀ(CatalogPage.DrawList, new PdfStringValue(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (info.ᜆ(CatalogPage.DrawList) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(CatalogPage.DrawList) as PdfStringValue).ᜆ())
            {
                info.ᜀ(CatalogPage.DrawList, new PdfStringValue(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (info.ᜆ(CatalogPage.DrawList) && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(CatalogPage.DrawList) as PdfStringValue).ᜆ())
            {
                info.ᜀ(CatalogPage.DrawList, new PdfStringValue(metadata.BasicSchema.ᜌ()));
            }

            if (info.ᜆ(CatalogPage.DrawList) && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(CatalogPage.DrawList) as PdfStringValue).ᜆ())
            {
                // Dates are written back as strings through DateTime.ToString with a format
                // string.
                DateTime created = metadata.BasicSchema.ᜅ();
                info.ᜀ(CatalogPage.DrawList, new PdfStringValue(created.ToString(CatalogPage.DrawList)));
            }

            if (info.ᜆ(CatalogPage.DrawList) && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(CatalogPage.DrawList) as PdfStringValue).ᜆ())
            {
                DateTime modified = metadata.BasicSchema.ᜋ();
                info.ᜀ(CatalogPage.DrawList, new PdfStringValue(modified.ToString(CatalogPage.DrawList)));
            }
        }

        if (info != null)
        {
            // fpp is built here when an Info dictionary resolved, which lets GetDocumentInfo skip
            // its own lookup.
            fpp = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ(info, ((IPdfWrapper)fpp).ᜀ());
        }
    }

    private bool LoadSecurity()
    {
        // Without an encryption dictionary, nothing is changed and the document counts as not
        // encrypted.
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.ᜋ();
        PdfDictionary encryptDict = CrossTable.ᜇ();
        if (encryptDict != null)
        {
            if (fpi == null)
            {
                // An unset password is tried as an empty string.
                fpi = string.Empty;
            }
            IPdfPrimitive id = trailer.ᜈ(CatalogPage.DrawList);
            // The trailer entry is required, and its first element is passed to the encryptor
            // together with the password.
            if (id == null)
            {
                throw new PdfDocumentException(CatalogPage.DrawList);
            }
            spr⃙ idArray = id as spr⃙;
            PdfStringValue firstId = idArray.ᜂ(0) as PdfStringValue;
            encrypted = true;
            sprះ encryptor = new sprះ();
            if (encryptDict != null && encryptDict.ᜆ(CatalogPage.DrawList))
            {
                encryptor.ᜁ((encryptDict.ᜈ(CatalogPage.DrawList) as PdfBooleanValue).ᜃ());
            }
            encryptor.ᜁ(encryptDict);
            // A rejected password closes the document, releasing the stream, before the exception
            // is thrown.
            if (!encryptor.ᜀ(fpi, firstId))
            {
                Close(true);
                throw new PdfDocumentException(CatalogPage.DrawList);
            }
            encryptDict.ᜃ(false);
            // On success the same encryptor is given to both the document's security object and
            // the resolver.
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.ᜀ(security);
            CrossTable.ᜀ(encryptor);
        }
        return encrypted;
    }

    private PdfDictionary GetFormDictionary()
    {
        // Starts from the resolved "Info" entry of the catalog. When that gives no array under the
        // key, and the catalog has its own entry, the catalog entry is resolved and used instead.
        PdfCatalog reference = this.Catalog;
        PdfDictionary formDict = PdfObjectResolver.ᜂ(reference.ᜈ("Info")) as PdfDictionary;
        spr⃙ arr = new spr⃙();
        if (formDict != null && formDict.ᜆ(CatalogPage.DrawList))
        {
            arr = formDict.ᜈ(CatalogPage.DrawList) as spr⃙;
        }
        if (reference.ᜆ(CatalogPage.DrawList) && arr.ᜈ() == 0)
        {
            formDict = PdfObjectResolver.ᜂ(reference.ᜈ(CatalogPage.DrawList)) as PdfDictionary;
        }
        return formDict;
    }

    private PdfDictionary GetAttachmentDictionary()
    {
        // The attachment source is the resolved "Info" entry of the catalog. It is null when that
        // entry is absent or is not a dictionary.
        PdfCatalog trailer = this.Catalog;
        PdfDictionary info = PdfObjectResolver.ᜂ(trailer.ᜈ("Info")) as PdfDictionary;
        return info;
    }

    private void WriteDocument(PdfWriter bw)
    {
        // The writer is bound to the document, page labels are rebuilt when any were set, the
        // cross table writes its objects, and a new xref table over the writer is then handed to
        // the base. fpw is never reset, so every later save rebuilds the labels.
        bw.ᜀ(this);
        if (this.fpw)
            BuildPageTree();
        this.CrossTable.ᜅ(bw);
        PdfXrefTable xrefStream = new PdfXrefTable(bw);
        base.ᜀ(xrefStream);
    }

    private void WriteOriginal(PdfWriter bw)
    {
        // Copies the full source stream from position 0 in a single read, so an incremental save
        // starts with the original bytes.
        long length = fpj.Length;
        byte[] buffer = new byte[length];
        fpj.Position = 0;
        fpj.Read(buffer, 0, (int)length);
        bw.ᜀ(buffer);
    }
    private Stream TrimTrailingZeros(Stream Stream1)
    {
        // Reads the whole stream from position 0, scans back from its last byte to the last
        // non-zero byte, and keeps everything up to and including that byte. Example: a file
        // ending in "%%EOF" followed by three zero bytes loses those three bytes. The input is
        // disposed, and the returned stream is left positioned at its end.
        byte[] data = new byte[Stream1.Length];
        Stream1.Position = 0;
        Stream1.Read(data, 0, data.Length);
        int num0 = data.Length - 1;
        while (true)
        {
            if (data[num0] != 0)
            {
                break;
            }
            num0 -= 1;
        }
        byte[] bytes0 = new byte[(num0 + 1)];
        Array.Copy(data, bytes0, num0 + 1);
        MemoryStream ms = new MemoryStream();
        ms.Write(bytes0, 0, bytes0.Length);
        Stream1.Dispose();
        return ms;
    }
}
