/*
 * Loads a PDF from a path, a byte array or a stream, and writes it back either by appending a new
 * cross-reference table after the loaded bytes or by rebuilding the table in full. The public
 * path, array and plain stream constructors pass their input through PreHandleStream before
 * handing the copy to ᜁ. Save picks the append or rebuild path, and ewx writes the result into ewe
 * and then over the file at the stored path. Form, attachment and bookmark collections are created
 * on first use and registered with the Catalog, and ReleaseResources closes ewe only when ewi is
 * set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

/// <summary>
/// PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    internal bool ᜈ()
    {
        return ews;
    }

    internal void ᜄ(bool value)
    {
        ews = value;
    }

    public override PdfPageNumber __nf49f21b85715087a7275ff65()
    {
        return ewp;
    }

    /// <summary>
    /// The collection is created on the first call, and setting ewr makes SaveCrossRefTable call
    /// exa before it writes the table.
    /// </summary>
    public override void ᜀ(PdfPageNumber pageNumber)
    {
        if (ewq == null)
        {
            ewq = new PdfPageNumberCollection();
        }
        ewr = true;
        ewq.Add(pageNumber);
    }

    internal string ᜏ()
    {
        return ewo;
    }

    internal void ᜁ(string fileName)
    {
        ewo = fileName;
    }

    /// <summary>
    /// The result is cached in ewn; with no reference from ᜀ(), ewz builds and registers an empty
    /// collection instead of wrapping an existing one.
    /// </summary>
    public override PdfAttachmentCollection __n01485efd6a05ab365aec7ee8()
    {
        if (ewn == null)
        {
            PdfObjectRef reference = ᜀ();
            if (reference == null)
            {
                ewz();
            }
            else
            {
                ewn = new PdfAttachmentCollection(reference, CrossTable);
                Catalog.ᜀ(ewn);
            }
        }
        return ewn;
    }

    /// <summary>
    /// Only RGB, GrayScale and CMYK are returned as stored; any other value in ewm reads as RGB.
    /// </summary>
    public override PdfColorSpace ᜉ()
    {
        if (ewm == PdfColorSpace.RGB || ewm == PdfColorSpace.GrayScale || ewm == PdfColorSpace.CMYK)
        {
            return ewm;
        }
        return PdfColorSpace.RGB;
    }

    /// <summary>
    /// Mirrors the getter: any value other than RGB, GrayScale or CMYK is stored as RGB.
    /// </summary>
    public override void ᜀ(PdfColorSpace colorSpace)
    {
        if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.CMYK)
        {
            ewm = colorSpace;
        }
        else
        {
            ewm = PdfColorSpace.RGB;
        }
    }

    public bool eww()
    {
        return ewv;
    }

    public void ᜃ(bool value)
    {
        ewv = value;
    }

    /// <summary>
    /// An existing form reference is wrapped and registered. When PdfPageBase.plr is false, pnc is
    /// then called on each PdfPageWidget page of the document that owns the form's cross table.
    /// With no reference, a new empty form is created only if eww() is true; otherwise null is
    /// returned and ewg stays null, so the next call tries again.
    /// </summary>
    public override PdfForm __n9ba8e90e2376b82eff7294a5()
    {
        if (ewg == null)
        {
            PdfObjectRef reference = ᜁ();
            if (reference != null)
            {
                ewg = new PdfFormWidget(reference, CrossTable);
                if (ewg != null)
                {
                    Catalog.ᜀ(ewg);
                    if (!PdfPageBase.plr)
                    {
                        for (int i = 0; i < (ewg.CrossTable.ᜍ() as PdfFileDocument).Pages.Count; i++)
                        {
                            if ((ewg.CrossTable.ᜍ() as PdfFileDocument).Pages[i] is PdfPageWidget)
                            {
                                ((ewg.CrossTable.ᜍ() as PdfFileDocument).Pages[i] as PdfPageWidget).pnc();
                            }
                        }
                    }
                }
            }
            else if (eww())
            {
                ewg = new PdfFormWidget(CrossTable);
                Catalog.ᜁ(PdfNamedAction.b("Names", 1), new PdfActionHandle((PdfWidgetHandle)ewg));
                Catalog.ᜀ(ewg);
            }
        }
        return ewg;
    }

    public override void ᜀ(PdfConformanceLevel level)
    {
        ewu = level;
    }

    /// <summary>
    /// The file stream from CreateSourceStream is copied and then disposed by the private
    /// constructor, and ewt keeps the path so ewx can write the saved bytes back to it.
    /// </summary>
    public PdfFileDocument(string filePath)
        : this(CreateSourceStream(filePath), true)
    {
        ewi = true;
        ewt = filePath;
    }

    /// <summary>
    /// Chains to the stream and password constructor, then stores the password through ᜁ and keeps
    /// the path in ewt.
    /// </summary>
    public PdfFileDocument(string filePath, string password)
        : this(CreateSourceStream(filePath), password)
    {
        ewi = true;
        ᜁ(password);
        ewt = filePath;
    }

    public PdfFileDocument(byte[] data)
        : this(CreateSourceStream(data), true)
    {
        ewi = true;
    }

    public PdfFileDocument(byte[] data, string password)
        : this(CreateSourceStream(data), password)
    {
        ᜁ(password);
        ewi = true;
    }

    /// <summary>
    /// PreHandleStream copies the bytes before the source is disposed, so only the copy reaches ᜁ;
    /// a null source throws ArgumentNullException.
    /// </summary>
    private PdfFileDocument(Stream source, bool disposeSource)
    {
        ewl = new MemoryStream();
        if (source != null)
        {
            Stream stream = PreHandleStream(source);
            if (disposeSource)
            {
                source.Dispose();
            }
            ᜁ(stream);
            return;
        }
        throw new ArgumentNullException(PdfNamedAction.b("p", 6));
    }

    /// <summary>
    /// Constructor of PdfFileDocument class.
    /// </summary>
    /// <param name="stream">The source stream.</param>
    public PdfFileDocument(Stream stream)
    {
        ewl = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("_", 17));
        }
        Stream fs = PreHandleStream(stream);
        ᜁ(fs);
        ewi = true;
    }

    /// <summary>
    /// The stream goes to ᜁ as given, without the PreHandleStream copy, and ewi stays unset, so
    /// ReleaseResources does not close ewe for this instance.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        ewl = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("_", 17));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("_", 17));
        }
        ewd = password;
        ᜁ(stream);
    }

    /// <summary>
    /// Passes false so that render pages, which are other managed objects, are left alone during
    /// finalization.
    /// </summary>
    ~PdfFileDocument()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// Opens the source file, read-write where it is not marked read-only.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>the stream.</returns>
    private static Stream CreateSourceStream(string filePath)
    {
        // Null throws ArgumentNullException and a missing file throws ArgumentException.
        if (filePath == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("_", 1));
        }
        if (File.Exists(filePath))
        {
            FileInfo fileInfo = new FileInfo(filePath);
            bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
            // A writable file is opened read-write while others may still read it; if that open
            // throws IOException, or the file is marked read-only, it falls back to a read-only
            // stream.
            if (!flag)
            {
                try
                {
                    return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    Stream result = fileInfo.OpenRead();
                    return result;
                }
            }
            Stream result2 = fileInfo.OpenRead();
            return result2;
        }
        throw new ArgumentException(PdfNamedAction.b("6", 1), PdfNamedAction.b("6", 1));
    }

    private static Stream CreateSourceStream(byte[] data)
    {
        // The MemoryStream wraps the given array, and the bytes are copied later when
        // PreHandleStream builds a new stream.
        if (data != null)
        {
            MemoryStream memoryStream = new MemoryStream(data);
            return memoryStream;
        }
        throw new ArgumentNullException(PdfNamedAction.b("6I", 2));
    }

    /// <summary>
    /// Saves this instance.
    /// </summary>
    public void ewx()
    {
        // The full output is first written into ewl, and PdfException is thrown if ewe cannot be
        // written.
        Save(ewl);
        if (!ewe.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("6=", 15));
        }
        using (PdfStreamWriter crossRefTable = new PdfStreamWriter(ewe))
        {
            // With incremental update, the writer is positioned at ᜅ() and only a new table is
            // written; otherwise the writer starts at offset 0 and Save rewrites ewe completely.
            if (FileStructure.IncrementalUpdate)
            {
                crossRefTable.ᜁ(crossRefTable.ᜅ());
                SaveCrossRefTable(crossRefTable);
            }
            else
            {
                crossRefTable.ᜁ(0L);
                Save(ewe);
            }
            // When a path was given, all of ewe is read from its start and written from offset 0
            // of that file.
            if (!string.IsNullOrEmpty(ewt))
            {
                using (FileStream fileStream = new FileStream(ewt, FileMode.Open, FileAccess.Write))
                {
                    int num = (int)ewe.Length;
                    ewe.Position = 0L;
                    byte[] array = new byte[num];
                    ewe.Read(array, 0, num);
                    fileStream.Write(array, 0, num);
                    fileStream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates and registers an empty form only when ewg is null; AddFields and GetForm rely on it.
    /// </summary>
    public void ewy()
    {
        if (ewg == null)
        {
            ewg = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("Y", 18), new PdfActionHandle((PdfWidgetHandle)ewg));
            Catalog.ᜀ(ewg);
        }
    }

    /// <summary>
    /// Each call replaces ewn with a new empty collection and attaches it through the Catalog.
    /// </summary>
    public PdfAttachmentCollection ewz()
    {
        ewn = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(ewn);
        return ewn;
    }

    /// <summary>
    /// Each call replaces ewh with a new empty collection and registers it in the Catalog.
    /// </summary>
    public PdfBookmarkCollection ᜐ()
    {
        ewh = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("^", 17), new PdfActionHandle((PdfWidgetHandle)ewh));
        return ewh;
    }

    public override void Save(Stream stream)
    {
        using (PdfStreamWriter crossRefTable = new PdfStreamWriter(stream))
        {
            ᜧ();
            // A rebuild is needed when the security state differs from ewf, when the encryptor's
            // nbj() is true, when incremental update is off, or when the header version differs
            // from FileStructure.Version. For example, GetPdfVersion returning Version1_4 while
            // FileStructure.Version is Version1_7 forces a rebuild even with incremental update
            // on.
            bool rebuild = Security.Enabled != ewf
                || (ewf && Security.Encryptor.nbj())
                || !FileStructure.IncrementalUpdate
                || GetPdfVersion(false) != FileStructure.Version;
            if (rebuild)
            {
                // The cross table is swapped for a new one built from the current table's ᜉ() and
                // ᜇ() and written in full; the finally block restores the original table even if
                // writing throws.
                sprᵦ data = CrossTable;
                base.ᜀ(new sprᵦ(data.ᜉ(), data.ᜇ()));
                CrossTable.ᜂ(this);
                try
                {
                    SaveCrossRefTable(crossRefTable);
                }
                finally
                {
                    base.ᜀ(data);
                }
            }
            else
            {
                // Copies the loaded bytes unchanged, then appends the new table after them.
                SaveFile(crossRefTable);
                SaveCrossRefTable(crossRefTable);
            }
        }
    }

    /// <summary>
    /// Adds the fields.
    /// </summary>
    /// <param name="destination">The destination.</param>
    /// <param name="page">The page.</param>
    /// <param name="fields">The fields.</param>
    internal override void AddFields(PdfDocumentBase destination, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is at least one field, so an empty list leaves the
        // document unchanged.
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                ewy();
            }
        }
        int i = 0;
        for (int count = fields.Count; i < count; i++)
        {
            PdfField pdfField = fields[i];
            // Each field is added together with the target page.
            Form.Fields.ᜀ(pdfField, page);
        }
    }

    /// <summary>
    /// Clones the page.
    /// </summary>
    /// <param name="destination">The destination.</param>
    /// <param name="page">The page.</param>
    /// <param name="fieldsWidgetList">The fields widget list.</param>
    /// <returns>the page cloned.</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase destination, PdfPageBase page, List<sprἆ> fieldsWidgetList)
    {
        return Pages.ᜀ(destination, page, fieldsWidgetList);
    }

    internal override PdfForm GetForm()
    {
        // Calls ewy when Form is null or is not a PdfFormWidget; ewy itself creates a form only
        // when ewg is null.
        if (!(Form is PdfFormWidget))
        {
            ewy();
        }
        return Form;
    }

    /// <summary>
    /// Releases all resources used by this <see cref="T:PdfFileDocument" /> instance.
    /// </summary>
    public override void Dispose()
    {
        // Finalization is suppressed once resources are released, so the finalizer does not run a
        // second release.
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    private void ReleaseResources(bool disposing)
    {
        // ewj makes repeated calls do nothing after the first.
        if (!ewj)
        {
            ewj = true;
            // Render pages are disposed only on an explicit Dispose, never from the finalizer.
            if (disposing && Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase pdfPageBase = Pages[i];
                    sprᾳ renderPage = pdfPageBase.RenderPage;
                    if (renderPage != null)
                    {
                        renderPage.Dispose();
                    }
                }
            }
            if (ewi && ewe != null)
            {
                ewe.Close();
                ewe.Dispose();
            }
            ewe = null;
            ewg = null;
            MPages = null;
            ewh = null;
        }
    }

    /// <summary>
    /// Clears the sections, closes the base, then disposes, so the instance cannot be used
    /// afterwards.
    /// </summary>
    public override void Close(bool closeAll)
    {
        m_sections = null;
        base.Close(closeAll);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares ewe, the cross table and the collections
        // with this instance.
        return MemberwiseClone();
    }

    internal override bool __nb90eea43b1018d208bd0d121()
    {
        return ewf;
    }

    private PdfVersion GetPdfVersion(bool rebuild)
    {
        // Version1_5 is returned when the first line lacks the expected prefix, the second line is
        // missing, or the line has no entry in the table.
        PdfVersion result = PdfVersion.Version1_5;
        PdfStreamReader loader = new PdfStreamReader(ewe);
        loader.ᜁ(0L);
        string text = loader.ᜂ();
        if (!text.StartsWith(PdfNamedAction.b("ﭪﭚﮨﮊ", 4)))
        {
            return result;
        }
        text = loader.ᜂ();
        if (text == null)
        {
            return result;
        }
        // The lookup table is built once and cached in the static sprᩳ.nzg, then reused by later
        // calls.
        if (sprᩳ.nzg == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
            dictionary.Add(PdfNamedAction.b("ﭪﭚﮭﲳﲩﲳﲫﲳﲯﲳﲡﲪ", 4), 0);
            dictionary.Add(PdfNamedAction.b("ۥڥݨߢߤߤߦߤۛۤۤ", 4), 1);
            dictionary.Add(PdfNamedAction.b("ۥڥҩӧөөӫөӢөӠө۞״״", 4), 2);
            dictionary.Add(PdfNamedAction.b("ۥڥБГЕЕЗԙֹܽ", 4), 3);
            dictionary.Add(PdfNamedAction.b("ۥڥȴȲɵɷʹЕϻ", 4), 4);
            dictionary.Add(PdfNamedAction.b("ۥڥݳݲݶݶݲߙܾܿڽ", 4), 5);
            dictionary.Add(PdfNamedAction.b("ۥڥҩӧөөӫөӕܾܿڽ", 4), 6);
            dictionary.Add(PdfNamedAction.b("ۥڥБГЕЕЗԕֿܾڽ", 4), 7);
            sprᩳ.nzg = dictionary;
        }
        int value;
        if (!sprᩳ.nzg.TryGetValue(text, out value))
        {
            return result;
        }
        switch (value)
        {
            case 0:
                result = PdfVersion.Version1_0;
                break;
            case 1:
                result = PdfVersion.Version1_1;
                break;
            // Only this case has a side effect: with rebuild true it also turns off incremental
            // update. Save passes false, so it has no effect there.
            case 2:
                result = PdfVersion.Version1_2;
                if (rebuild)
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

    private void SaveCrossRefTable(PdfStreamWriter writer)
    {
        // exa runs only if page numbers were added through ᜀ(PdfPageNumber).
        writer.ᜀ(this);
        if (ewr)
        {
            exa();
        }
        CrossTable.ᜅ(writer);
        base.ᜀ(new sprᴫ(writer));
    }

    private void SaveFile(PdfStreamWriter writer)
    {
        // Reads all of ewe from offset 0 into one buffer and writes it through the writer before
        // the table is appended.
        long num = ewe.Length;
        byte[] data = new byte[num];
        ewe.Position = 0L;
        ewe.Read(data, 0, (int)num);
        writer.ᜀ(data);
    }

    private Stream PreHandleStream(Stream source)
    {
        // The source must be seekable, because its whole length is read from position 0.
        byte[] array = new byte[source.Length];
        source.Position = 0L;
        source.Read(array, 0, array.Length);
        // Scans back from the last byte past trailing zero bytes. For example, with 10 bytes whose
        // last 3 are zero, num stops at 6 and a 7-byte copy is kept.
        int num = array.Length - 1;
        while (array[num] == 0)
        {
            num--;
        }
        byte[] array2 = new byte[num + 1];
        Array.Copy(array, array2, num + 1);
        // After Write, the new stream's position is at its end.
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(array2, 0, array2.Length);
        array = null;
        array2 = null;
        return memoryStream;
    }
}
