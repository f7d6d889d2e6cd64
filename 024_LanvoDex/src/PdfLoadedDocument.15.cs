/*
 * Opens an existing PDF from a path, a byte array or a stream, and reads its cross-reference data,
 * encryption, catalog, metadata, header version and tagged flag. It then exposes views of the
 * form, attachments, bookmarks, document information and conformance level, each built on first
 * access. Every constructor ends in Load, which must finish first because the getters read the
 * CrossTable and Catalog it installs. Saving either appends an update after the untouched original
 * bytes or rewrites everything through a temporary cross table. fhc writes the result back into
 * the loaded stream and, when a path was given, into that file.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Bookmarks;
using LanvoDex.Widget;
using LanvoDex.Attachments;
using LanvoDex.Xmp;
using LanvoDex.Security;
using LanvoDex.Fields;
using System.Windows.Forms;
using LanvoDex.Exceptions;
using LanvoDex.Tables;
using LanvoDex.Actions;
using System.IO;

internal partial class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Returns fgz, which ReadCatalogFlags sets to true when the catalog's ID entry holds an
    /// Encrypt key; nothing in this class clears it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal bool ᜎ()
    {
        {
            return fgz;
        }
    }

    /// <summary>
    /// Stores fgz; ReadCatalogFlags is the only caller here and always passes true.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal void ᜁ(bool value)
    {
        {
            fgz = value;
        }
    }

    /// <summary>
    /// Returns fgw; the setter below writes to other fields.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public override PdfPageNumber __ne22aa5195d3e052c35b9387e()
    {
        return this.fgw;
    }

    /// <summary>
    /// Creates fgx on first use and appends the value instead of replacing one. Setting fgy makes
    /// every later SaveDocument call run fhe.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public override void ᜀ(PdfPageNumber value)
    {
        if (this.fgx == null) this.fgx = new PdfPageNumberCollection();
        this.fgy = true;
        this.fgx.Add(value);
    }

    /// <summary>
    /// Returns fgv, which holds the password that the password-taking constructors pass in after
    /// Load has run.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal string ᜌ()
    {
        {
            return fgv;
        }
    }

    /// <summary>
    /// Only the password constructors call this, after Load has already authenticated with fgk.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal void ᜁ(string value)
    {
        {
            fgv = value;
        }
    }

    /// <summary>
    /// Built once and then cached in fgu. If the catalog has no dictionary for it, this returns
    /// null and tries again on the next call. The new collection is also passed to the catalog
    /// through ᜀ.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public override PdfAttachmentCollection ᜏ()
    {
        if (this.fgu == null)
        {
            Ử attachments = this.GetAttachmentsDictionary();
            if (attachments != null)
            {
                this.fgu = new PdfAttachmentCollection(attachments, this.CrossTable);
                if (this.fgu != null)
                    this.Catalog.ᜀ(this.fgu);
            }
        }
        return this.fgu;
    }

    /// <summary>
    /// Any stored value other than GrayScale or CMYK reads back as RGB, so callers only ever see
    /// these three values.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public override PdfColorSpace ᜇ()
    {
        return fgt==PdfColorSpace.GrayScale ? PdfColorSpace.GrayScale : fgt== PdfColorSpace.CMYK?
            PdfColorSpace.CMYK:
            PdfColorSpace.RGB;
    }

    /// <summary>
    /// Normalizes on the way in, the same as the getter. For example, any value that is neither
    /// GrayScale nor CMYK is stored as RGB.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public override void ᜀ(PdfColorSpace value)
    {
        fgt = value == PdfColorSpace.GrayScale ? PdfColorSpace.GrayScale : value == PdfColorSpace.CMYK ?
            PdfColorSpace.CMYK :
            PdfColorSpace.RGB;
    }

    /// <summary>
    /// The form is built once from the catalog's dictionary and cached in fgn. If there is no
    /// dictionary, the result is null and the next call retries.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public override PdfForm ᜑ()
    {
        if (this.fgn == null)
        {
            Ử formDictionary = this.GetFormDictionary();
            if (formDictionary != null)
            {
                this.fgn = new PdfFormWidget(formDictionary, this.CrossTable);
                if (this.fgn != null)
                {
                    this.Catalog.ᜀ(this.fgn);
                    // Unless the static PdfPageBase.oyd flag is set, ᜎ is called on every page of
                    // the document that owns the form's cross table. Pages that are not
                    // PdfPageWidget are skipped.
                    if (!PdfPageBase.oyd)
                    {
                        for (int index = 0; index < (this.fgn.CrossTable.ᜍ() as PdfLoadedDocument).Pages.Count; ++index)
                        {
                            PdfPageWidget page = (this.fgn.CrossTable.ᜍ() as PdfLoadedDocument).Pages[index] as PdfPageWidget;
                            if (page != null)
                                page.ᜎ();
                        }
                    }
                }
            }
        }
        return this.fgn;
    }

    /// <summary>
    /// Caches fgo. If the catalog has the entry, the resolved dictionary is wrapped and ᜇ is called
    /// on it. Otherwise ᜍ creates an empty collection and registers it in the catalog.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public override PdfBookmarkCollection __n72e339a6c48df2d7f70e5ceb()
    {
        if (this.Catalog.ᜆ(PdfNamedAction.b("", 0)) && this.fgo == null)
        {
            Ử outlines = ᩁ.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", 0))) as Ử;
            this.fgo = new PdfBookmarkCollection(outlines, this.CrossTable);
            this.fgo.ᜇ();
        }
        else if (this.fgo == null)
        {
            this.fgo = this.ᜍ();
        }
        return this.fgo;
    }

    /// <summary>
    /// A cached value other than None is returned at once. A None result is recomputed on every
    /// call.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public override PdfConformanceLevel ᜋ()
    {
        if (this.fhb != PdfConformanceLevel.None)
            return this.fhb;
        // Scans the output-intent array in order. The first dictionary whose subtype matches
        // either name stops the loop.
        agy outputIntents = this.Catalog.ᜈ(PdfNamedAction.b("", 0)) as agy;
        if (outputIntents != null)
        {
            for (int index = 0; index < outputIntents.ᜈ(); ++index)
            {
                Ử outputIntent = outputIntents.ᜂ(index) as Ử;
                if (outputIntent == null)
                    continue;
                ᰞ subtype = outputIntent.ᜈ(PdfNamedAction.b("", 0)) as ᰞ;
                // subtype is dereferenced without a null check, so every output intent must carry
                // that entry.
                if (subtype.ᜅ() == PdfNamedAction.b("", 0))
                {
                    this.fhb = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                // The PDF/X result also needs a GTS_PDFXVersion entry in the information
                // dictionary whose text matches.
                if (subtype.ᜅ() == PdfNamedAction.b("", 0) && this.DocumentInformation.Dictionary.ᜆ("GTS_PDFXVersion"))
                {
                    ᨶ version = this.DocumentInformation.Dictionary.ᜈ("GTS_PDFXVersion") as ᨶ;
                    if (version.ᜋ() == PdfNamedAction.b("", 0))
                    {
                        this.fhb = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }
        // When output intents exist but gave no Pdf_A1B result, that result (possibly None) is
        // final. Only a Pdf_A1B result goes on to be checked against the XMP packet.
        if (outputIntents != null && this.fhb != PdfConformanceLevel.Pdf_A1B)
            return this.fhb;
        string firstName = PdfNamedAction.b("", 0);
        string secondName = PdfNamedAction.b("", 0);
        XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
        bool flag = false;
        // Searches two levels under the xmpmeta element. A node matches either through two
        // attributes with the expected values or through GTS_PDFX content whose two child elements
        // match.
        foreach (XmlNode childNode1 in xmpmeta.ChildNodes)
        {
            foreach (XmlNode childNode2 in childNode1.ChildNodes)
            {
                XmlAttribute firstAttribute = childNode2.Attributes[firstName];
                XmlAttribute secondAttribute = childNode2.Attributes[secondName];
                if (firstAttribute != null && secondAttribute != null
                    && firstAttribute.Value == PdfNamedAction.b("", 0)
                    && secondAttribute.Value == PdfNamedAction.b("", 0))
                {
                    this.fhb = PdfConformanceLevel.Pdf_A1B;
                    flag = true;
                    break;
                }
                if (childNode2.InnerXml.Contains("GTS_PDFX")
                    && childNode2[firstName].InnerText == PdfNamedAction.b("", 0)
                    && childNode2[secondName].InnerText == PdfNamedAction.b("", 0))
                {
                    this.fhb = PdfConformanceLevel.Pdf_A1B;
                    flag = true;
                    break;
                }
            }
            if (flag)
                break;
        }
        // With no XMP match, the level falls back to None. This includes a Pdf_A1B found from
        // output intents alone.
        if (!flag)
            this.fhb = PdfConformanceLevel.None;
        return this.fhb;
    }

    /// <summary>
    /// The path is opened by OpenFileStream, then copied and trimmed by the stream constructor. fgp
    /// lets Dispose close fgl, and fha tells fhc which file to overwrite.
    /// </summary>
    public PdfLoadedDocument(string file) : this(OpenFileStream(file))
    {
        this.fgp = true;
        this.fha = file;
    }

    /// <summary>
    /// The password goes to Load through fgk in the stream constructor, and is stored again with ᜁ
    /// once loading succeeds.
    /// </summary>
    public PdfLoadedDocument(string file, string password) : this(OpenFileStream(file), password)
    {
        this.fgp = true;
        this.ᜁ(password);
        this.fha = file;
    }

    /// <summary>
    /// fgp is set because the memory stream was created here, so Dispose may close it.
    /// </summary>
    public PdfLoadedDocument(byte[] bytes) : this(CreateMemoryStream(bytes))
    {
        this.fgp = true;
    }

    public PdfLoadedDocument(byte[] bytes, string password) : this(CreateMemoryStream(bytes), password)
    {
        this.ᜁ(password);
        this.fgp = true;
    }

    /// <summary>
    /// fgs is created before the null check. The caller's stream is copied without trailing zero
    /// bytes and then disposed, so Load works on a private MemoryStream.
    /// </summary>
    public PdfLoadedDocument(Stream stream)
    {
        this.fgs = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream trimmedStream = this.TrimTrailingZeros(stream);
        this.Load(trimmedStream);
    }

    /// <summary>
    /// This path skips TrimTrailingZeros, so Load keeps the caller's stream itself as fgl. A null
    /// password throws here, whereas the one-argument path lets CheckSecurity substitute an empty
    /// string.
    /// </summary>
    public PdfLoadedDocument(Stream stream, string password)
    {
        this.fgs = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (password == null)
            throw new ArgumentNullException("password");
        this.fgk = password;
        this.Load(stream);
    }

    /// <summary>
    /// Runs Dispose(false) when the object is finalized without an explicit Dispose; the dispose
    /// pattern itself is described at the private Dispose below.
    /// </summary>
    ~PdfLoadedDocument()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// Tries read-write access with FileShare.Read so fhc can later write to the same stream. It
    /// falls back to read-only access when the file carries the ReadOnly attribute or the
    /// read-write open throws IOException.
    /// </summary>
    private static Stream OpenFileStream(string file)
    {
        if (file == null)
            throw new ArgumentNullException("name");
        bool flag;
        if (File.Exists(file))
        {
            FileInfo fileInfo = new FileInfo(file);
            flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
            if (!flag)
            {
                try
                {
                    return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    return fileInfo.OpenRead();
                }
            }
            else
                return fileInfo.OpenRead();
        }
        else
            throw new ArgumentException(PdfNamedAction.b("", 4), "name");
    }

    /// <summary>
    /// Wraps the caller's array without copying it. A null array throws ArgumentNullException.
    /// </summary>
    private static Stream CreateMemoryStream(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException("bytes");
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// First saves into fgs, then writes into the loaded stream fgl itself. fgl must therefore be
    /// writable, or a PdfException is thrown after the save into fgs.
    /// </summary>
    public void fhc()
    {
        this.Save((Stream)this.fgs);
        if (!this.fgl.CanWrite)
            throw new PdfException(PdfNamedAction.b("hnn|^ddgSYX<+v\b-u\u0001\n3n*8'p0\u001d5i+*8(p5z*87Sb5x-2q7\u0001\u001dahx->m;y\b)]\t\r\u0001\r/4!>,$~&s\u0011+2|#1+9n)+#d/>)2i#0l\u0019!&~)))&d-z\u001f !$-.$og(-$}ng0-i#0l\u0019!&~)))&djd50%udm0,yvb17i>b8.tV<+v", 7));
        ក writer = new ក(this.fgl);
        try
        {
            // With IncrementalUpdate, the writer is positioned at its ᜅ() value and only the
            // update part is written. Otherwise writing starts at offset 0 and the full document
            // is saved over fgl.
            if (this.FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                this.SaveDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                this.Save(this.fgl);
            }
            // When the document came from a path, the file is truncated and the whole of fgl, read
            // from position 0, is copied into it.
            if (!string.IsNullOrEmpty(this.fha))
            {
                FileStream fileStream = new FileStream(this.fha, FileMode.Truncate, FileAccess.Write);
                try
                {
                    int length = (int)this.fgl.Length;
                    this.fgl.Position = 0L;
                    byte[] buffer = new byte[length];
                    this.fgl.Read(buffer, 0, length);
                    fileStream.Write(buffer, 0, length);
                    fileStream.Flush();
                }
                finally
                {
                    if (fileStream != null)
                        ((IDisposable)fileStream).Dispose();
                }
            }
        }
        finally
        {
            if (writer != null)
                ((IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// Does nothing if a form already exists. Otherwise it creates an empty form widget, stores a
    /// reference to it under AcroForm in the catalog, and passes it to the catalog's ᜀ.
    /// </summary>
    public void ᜐ()
    {
        if (this.fgn != null)
            return;
        this.fgn = new PdfFormWidget(this.CrossTable);
        this.Catalog.ᜁ("AcroForm", (ᢉ)new ᦊ((ᳶ)this.fgn));
        this.Catalog.ᜀ(this.fgn);
    }

    /// <summary>
    /// Always replaces fgu with a new empty collection, so any attachments loaded before are
    /// dropped from this view.
    /// </summary>
    public PdfAttachmentCollection fhd()
    {
        this.fgu = new PdfAttachmentCollection();
        this.Catalog.ᜇ();
        this.Catalog.ᜁ().ᜀ(this.fgu);
        return this.fgu;
    }

    /// <summary>
    /// Always replaces fgo and stores a reference to the new empty collection under Outlines in the
    /// catalog.
    /// </summary>
    public PdfBookmarkCollection ᜍ()
    {
        this.fgo = new PdfBookmarkCollection();
        this.Catalog.ᜁ("Outlines", (ᢉ)new ᦊ((ᳶ)this.fgo));
        return this.fgo;
    }

    /// <summary>
    /// ᜠ runs before either save path.
    /// </summary>
    public override void Save(Stream stream)
    {
        ក writer = new ក(stream);
        try
        {
            this.ᜠ();
            // Appending is chosen only when the current security setting equals the encryption
            // found at load, and the loaded encryptor's mso() is not true for an encrypted file,
            // and IncrementalUpdate is on. Any other case rewrites the whole document.
            if (this.Security.Enabled == this.fgm
                && !(this.fgm && this.Security.Encryptor.mso())
                && this.FileStructure.IncrementalUpdate)
            {
                this.WriteOriginal(writer);
                this.SaveDocument(writer);
            }
            else
            {
                ᩁ crossTable = this.CrossTable;
                // A fresh cross table is built from the current one's ᜉ() and ᜇ() values and used
                // just for this save. The finally block restores the original, so the loaded
                // document stays usable even if writing throws.
                base.ᜀ(new ᩁ(crossTable.ᜉ(), crossTable.ᜇ()));
                this.CrossTable.ᜂ((PdfDocumentBase)this);
                try
                {
                    this.SaveDocument(writer);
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
                ((IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// The form is created only when there is at least one field to add. An empty list changes
    /// nothing, and each field is attached to the given page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && this.Form == null)
            this.ᜐ();
        for (int index = 0; index < fields.Count; ++index)
        {
            PdfField field = fields[index];
            this.Form.Fields.ᜀ(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, which receives the document, the page and the reference
    /// list.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<agy> references)
    {
        return this.Pages.ᜀ(document, page, references);
    }

    /// <summary>
    /// Cached in fgr, which ReadMetadata may already have filled during Load. If the trailer has no
    /// dictionary for the entry, the base class's DocumentInformation is used instead.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public override PdfDocumentInformation __nb90eea43b1018d208bd0d121()
    {
        if (this.fgr == null)
        {
            Ử trailer = this.CrossTable.ᜋ();
            Ử information = ᩁ.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 3))) as Ử;
            if (information == null)
                this.fgr = base.DocumentInformation;
            else
                this.fgr = new PdfDocumentInformation(information, this.Catalog);
        }
        return this.fgr;
    }

    /// <summary>
    /// If Form is anything other than a PdfFormWidget, including null, ᜐ is called before Form is
    /// returned.
    /// </summary>
    internal override PdfForm GetForm()
    {
        if (!(this.Form is PdfFormWidget))
            this.ᜐ();
        return this.Form;
    }

    /// <summary>
    /// The true argument lets the private Dispose release fgl. Suppressing finalization keeps the
    /// finalizer from running a second time.
    /// </summary>
    public override void Dispose()
    {
        this.Dispose(true);
        System.GC.SuppressFinalize((object)this);
    }

    void System.IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    /// <summary>
    /// fgq makes every call after the first a no-op. fgl is closed only when fgp was set by a path
    /// or byte-array constructor. The cached form, pages and bookmarks are also dropped.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (this.fgq)
            return;
        this.fgq = true;
        if (this.fgp)
            this.fgl.Close();
        this.fgl = null;
        this.fgn = null;
        this.MPages = null;
        this.fgo = null;
    }

    /// <summary>
    /// Clears the sections, closes the base, and then disposes, so the document cannot be used
    /// after Close.
    /// </summary>
    public override void Close(bool completely)
    {
        this.m_sections = (PdfSectionCollection)null;
        base.Close(completely);
        this.Dispose();
    }

    /// <summary>
    /// MemberwiseClone shares every reference field with the original, including fgl, the cross
    /// table and the cached collections.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Builds a number array under the catalog dictionary. For each child of the resolved node, it
    /// appends the running start index and then the matching fgx entry, using a default
    /// PdfPageNumber when that entry is null.
    /// </summary>
    internal void fhe()
    {
        Ử labels = this.Catalog.ᜈ("Version") as Ử;
        if (labels == null)
        {
            labels = new Ử();
            this.Catalog.ᜀ("Version", (ᢉ)labels);
        }
        agy numbers = new agy();
        labels.ᜀ(PdfNamedAction.b("", 5), (ᢉ)numbers);
        ᢉ pagesReference = this.Catalog.ᜈ("Version");
        Ử pages = this.CrossTable.ᜄ(pagesReference) as Ử;
        agy kids = pages.ᜈ("Count") as agy;
        int pageIndex = 0;
        for (int index = 0; index < kids.ᜈ(); ++index)
        {
            PdfPageNumber pdfPageNumber = this.fgx[index];
            if (pdfPageNumber == null)
                pdfPageNumber = new PdfPageNumber();
            numbers.ᜃ((ᢉ)new Ề(pageIndex));
            ᦊ kidReference = kids.ᜂ(index) as ᦊ;
            Ử kid = this.CrossTable.ᜄ((ᢉ)kidReference) as Ử;
            agy kidPages = kid.ᜈ("Count") as agy;
            // The start index grows by each child's count. For example, children holding 3 and 2
            // entries give start indices 0 and 3.
            pageIndex += kidPages.ᜈ();
            numbers.ᜃ(((ᳶ)pdfPageNumber).ᜀ());
        }
    }

    /// <summary>
    /// Returns fgm, which CheckSecurity sets during Load; it is true only when an encryption
    /// dictionary was processed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal override bool __n9ba8e90e2376b82eff7294a5()
    {
        {
            return this.fgm;
        }
    }

    /// <summary>
    /// The stream must be both readable and seekable, or ArgumentException is thrown before any
    /// state changes.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead)
            throw new ArgumentException(PdfNamedAction.b("cwes)v|gfu-~5x2w6htdmisCriity`k/p$+e!jo\"p!w\u00062s#kw", 5), PdfNamedAction.b("", 5));
        if (!stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("cwes)v|gfu-~5x2w6htdmisCriity`k/p$+e!jo\"p!w\u00062s#kw", 5), PdfNamedAction.b("", 5));
        this.fgl = stream;
        base.ᜀ(new ᠮ());
        this.m_sections = new PdfSectionCollection(this);
        // The cross table is built from the stream, linked to this document, run through ᜊ(), and
        // then installed on the base.
        ᩁ crossTable = new ᩁ(stream);
        crossTable.ᜂ((PdfDocumentBase)this);
        crossTable.ᜊ();
        base.ᜀ(crossTable);
        // CheckSecurity runs before CreateCatalog, so any encryptor it gives the cross table is in
        // place before catalog objects are read. ReadMetadata comes after, because it uses Catalog
        // and fgm.
        this.fgm = this.CheckSecurity();
        base.ᜀ(this.CreateCatalog());
        this.ReadMetadata();
        this.ReadVersion();
        this.ReadTaggedFlag();
    }

    /// <summary>
    /// Returns without change when there is no structure dictionary or it has no Marked entry.
    /// Otherwise TaggedPdf takes that entry's boolean value.
    /// </summary>
    private void ReadTaggedFlag()
    {
        Ử structure = this.CrossTable.ᜊ().ᜈ("StructTreeRoot") as Ử;
        if (structure == null)
            return;
        if (!structure.ᜆ("Marked"))
            return;
        uk marked = structure.ᜈ("Marked") as uk;
        this.FileStructure.TaggedPdf = marked.ᜃ();
    }

    /// <summary>
    /// Reads the first line from offset 0 and stops unless it starts with the expected prefix. The
    /// second line is then matched against the version strings.
    /// </summary>
    private void ReadVersion()
    {
        Ỡ reader = new Ỡ(this.fgl);
        reader.ᜀ(0L);
        string line = reader.ᜂ();
        if (!line.StartsWith(PdfNamedAction.b("", 8)))
            return;
        line = reader.ᜂ();
        // Unlisted strings leave FileStructure.Version unchanged. Only the 1.2 case also turns off
        // IncrementalUpdate, which makes Save and fhc rewrite the whole file.
        switch (line)
        {
            case "%PDF-1.4":
                this.FileStructure.Version = PdfVersion.Version1_4;
                break;
            case "%PDF-1.0":
                this.FileStructure.Version = PdfVersion.Version1_0;
                break;
            case "%PDF-1.1":
                this.FileStructure.Version = PdfVersion.Version1_1;
                break;
            case "%PDF-1.2":
                this.FileStructure.Version = PdfVersion.Version1_2;
                this.FileStructure.IncrementalUpdate = false;
                break;
            case "%PDF-1.3":
                this.FileStructure.Version = PdfVersion.Version1_3;
                break;
            case "%PDF-1.5":
                this.FileStructure.Version = PdfVersion.Version1_5;
                break;
            case "%PDF-1.6":
                this.FileStructure.Version = PdfVersion.Version1_6;
                break;
        }
    }

    /// <summary>
    /// Wraps the cross table's ᜊ() dictionary and registers the pair with PdfObjects before reading
    /// the flags.
    /// </summary>
    private ᮋ CreateCatalog()
    {
        ᮋ catalog = new ᮋ(this, this.CrossTable.ᜊ());
        PdfObjects.ᜀ((ᢉ)this.CrossTable.ᜊ(), (ᢉ)catalog);
        Ử dictionary = catalog;
        if (dictionary != null)
            this.ReadCatalogFlags(dictionary);
        return catalog;
    }

    /// <summary>
    /// The ID entry may be either a reference or a direct dictionary. Either way, an Encrypt key
    /// inside it sets the fgz flag through ᜁ(true).
    /// </summary>
    private void ReadCatalogFlags(Ử catalog)
    {
        if (!catalog.ᜆ("ID"))
            return;
        if (catalog.ᜈ("ID") is ᦊ)
        {
            ᦊ reference = catalog.ᜈ("ID") as ᦊ;
            Ử dictionary = reference.ᜅ() as Ử;
            if (dictionary != null && dictionary.ᜆ("Encrypt"))
            {
                this.ᜁ(true);
                return;
            }
            if (dictionary != null && dictionary.ᜆ("Encrypt"))
                this.ᜁ(true);
        }
        else if (catalog.ᜈ("ID") is Ử)
        {
            Ử dictionary = catalog.ᜈ("ID") as Ử;
            if (dictionary.ᜆ("Encrypt"))
            {
                this.ᜁ(true);
                return;
            }
            if (dictionary.ᜆ("Encrypt"))
                this.ᜁ(true);
        }
    }

    /// <summary>
    /// Resolves the trailer's Metadata entry into a dictionary. It becomes fgr and is registered
    /// with PdfObjects, so DocumentInformation later returns this instance.
    /// </summary>
    private void ReadMetadata()
    {
        Ử information = null;
        ᢉ reference = this.CrossTable.ᜋ().ᜈ("Metadata");
        if (reference != null)
        {
            ᦊ holder = new ᦊ(reference);
            information = ᩁ.ᜂ((ᢉ)holder) as Ử;
        }
        // Only for encrypted documents with catalog XMP: each existing entry is overwritten with
        // the XMP value when that value is non-empty and differs from the stored text.
        if (information != null && this.fgm && this.Catalog.ᜉ() != null)
        {
            XmpMetadata metadata = this.Catalog.ᜉ();
            if (information.ᜆ("Keywords") && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (information.ᜈ("Keywords") as ᨶ).ᜋ())
                information.ᜀ("Keywords", (ᢉ)new ᨶ(metadata.PDFSchema.ᜅ()));
            if (information.ᜆ("Producer") && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (information.ᜈ("Producer") as ᨶ).ᜋ())
                information.ᜀ("Producer", (ᢉ)new ᨶ(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            if (information.ᜆ("Title") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (information.ᜈ("Title") as ᨶ).ᜋ())
                information.ᜀ("Title", (ᢉ)new ᨶ(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            if (information.ᜆ("Creator") && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (information.ᜈ("Creator") as ᨶ).ᜋ())
                information.ᜀ("Creator", (ᢉ)new ᨶ(metadata.BasicSchema.ᜌ()));
            if (information.ᜆ("CreationDate") && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (information.ᜈ("CreationDate") as ᨶ).ᜋ())
            {
                DateTime date = metadata.BasicSchema.ᜅ();
                // The custom format writes the prefix D: followed by year, month, day, hours,
                // minutes, seconds and the UTC offset.
                information.ᜀ("CreationDate", (ᢉ)new ᨶ(date.ToString("D:yyyyMMddHHmmsszzz")));
            }
            // This second check reads ᜋ() and compares it with CreationDate as it stands after the
            // block above, writing that value in a day/month/year format.
            if (information.ᜆ("CreationDate") && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (information.ᜈ("CreationDate") as ᨶ).ᜋ())
            {
                DateTime date = metadata.BasicSchema.ᜋ();
                information.ᜀ("CreationDate", (ᢉ)new ᨶ(date.ToString("dd/MM/yyyy HH:mm:ss")));
            }
        }
        if (information != null)
        {
            this.fgr = new PdfDocumentInformation(information, this.Catalog);
            PdfObjects.ᜀ((ᢉ)information, ((ᳶ)this.fgr).ᜀ());
        }
    }

    /// <summary>
    /// Returns true only when an encryption dictionary exists and its boolean entry, true by
    /// default, is set. In every other case no authentication takes place.
    /// </summary>
    private bool CheckSecurity()
    {
        bool flag = false;
        Ử trailerDictionary = this.CrossTable.ᜋ();
        Ử encryptDictionary = this.CrossTable.ᜇ();
        bool encryptMetadata = true;
        if (encryptDictionary != null && encryptDictionary.ᜆ("Encrypt"))
            encryptMetadata = (encryptDictionary.ᜈ("Encrypt") as uk).ᜃ();
        if (encryptDictionary != null && encryptMetadata)
        {
            // A missing password is tried as an empty string, so documents that open without a
            // user password still load.
            if (this.fgk == null)
                this.fgk = string.Empty;
            // The trailer's ID array is required; its first element is used together with the
            // password to authenticate.
            ᢉ id = trailerDictionary.ᜈ(PdfNamedAction.b("", 12));
            if (id == null)
                throw new PdfDocumentException(PdfNamedAction.b("", 12));
            agy idArray = id as agy;
            ᨶ firstId = idArray.ᜂ(0) as ᨶ;
            flag = true;
            ᨷ encryptor = new ᨷ();
            encryptor.ᜁ(encryptDictionary);
            // On failed authentication the document is closed, which also disposes it, before
            // PdfDocumentException is thrown. The caller therefore never gets a half-loaded
            // object.
            if (!encryptor.ᜀ(this.fgk, firstId))
            {
                this.Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("~\u000B-r\u00011v\"\u00140\u0014w'8rw2:qg\u009489`YX=<>73/7l=|b/40/0us2!-?$\"8/(c*>=-9:6(", 12));
            }
            // After success the encryption dictionary gets ᜃ(false). The same encryptor is then
            // shared by the new PdfSecurity and the cross table.
            encryptDictionary.ᜃ(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.ᜀ(security);
            this.CrossTable.ᜀ(encryptor);
        }
        return flag;
    }

    /// <summary>
    /// Returns null when the catalog entry does not resolve to a dictionary, which leaves the form
    /// getter empty.
    /// </summary>
    private Ử GetFormDictionary()
    {
        ᮋ catalog = this.Catalog;
        return ᩁ.ᜂ(catalog.ᜈ("Root")) as Ử;
    }

    /// <summary>
    /// Returns null the same way, which leaves the attachments getter empty.
    /// </summary>
    private Ử GetAttachmentsDictionary()
    {
        ᮋ catalog = this.Catalog;
        return ᩁ.ᜂ(catalog.ᜈ("Info")) as Ử;
    }

    /// <summary>
    /// fhe runs only after the page-number setter has raised fgy. Afterwards a new ul wrapping this
    /// writer is installed on the base.
    /// </summary>
    private void SaveDocument(ក writer)
    {
        writer.ᜀ((PdfDocumentBase)this);
        if (this.fgy)
            this.fhe();
        this.CrossTable.ᜅ(writer);
        ul ul = new ul(writer);
        base.ᜀ(ul);
    }

    /// <summary>
    /// Copies all of fgl from offset 0 into the writer, so an incremental update follows the
    /// unchanged original bytes.
    /// </summary>
    private void WriteOriginal(ក writer)
    {
        long length = this.fgl.Length;
        byte[] buffer = new byte[length];
        this.fgl.Position = 0L;
        this.fgl.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Reads the whole stream from position 0 and walks back from the last byte past every zero
    /// byte. For example, 100 bytes ending in three zeros leave index1 at 96, so 97 bytes are kept.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] bytes = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(bytes, 0, bytes.Length);
        int index1 = bytes.Length - 1;
        while (bytes[index1] == 0)
            --index1;
        byte[] sourceArray = new byte[index1 + 1];
        Array.Copy((Array)bytes, (Array)sourceArray, index1 + 1);
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(sourceArray, 0, sourceArray.Length);
        // The caller's stream is disposed here, so only the returned copy remains readable.
        stream.Dispose();
        return (Stream)memoryStream;
    }
}
