/*
 * Loads an existing PDF from a path, byte array or stream and exposes its form, bookmarks,
 * attachments, color space and conformance level, building each one lazily from the catalog the
 * first time it is read. Every constructor copies the input into a new MemoryStream with trailing
 * zero bytes removed and passes that copy to Load, which keeps it in io. Load then builds the
 * trailer, cross table, security state and catalog. Signature checks, version detection and saving
 * all seek within io. Save either appends an incremental update after the untouched original bytes
 * or rewrites everything through a temporary cross table. Dispose runs once, and it releases page
 * renderers and the streams.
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
using LanvoDex.Widget;

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region fields
    /// <summary>
    /// Set only by the password constructors and passed by reference to the security set-up in
    /// Load, so that call may change it.
    /// </summary>
    string password;
    /// <summary>
    /// The trimmed in-memory copy assigned in Load. Signature reading, version detection and saving
    /// all read through it, and Dispose sets it to null.
    /// </summary>
    Stream io;
    /// <summary>
    /// Result of the security set-up in Load. Both save paths compare it with Security.Enabled to
    /// decide whether an incremental update is allowed.
    /// </summary>
    bool is_encrypted_file;
    PdfFormWidget form;
    /// <summary>
    /// Makes the Form getter scan page annotations at most once, even when the scan finds no fields
    /// and form stays null.
    /// </summary>
    bool form_loaded;
    PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, Dispose closes io. The path, byte-array and single-stream constructors set it;
    /// the two password stream constructors leave it false.
    /// </summary>
    bool close_stream;
    bool is_disposed;
    /// <summary>
    /// Created before each constructor's null check and used as the target of a non-incremental
    /// SaveToFile; Dispose closes it.
    /// </summary>
    MemoryStream cache_stream;
    PdfColorSpace colorspace;
    PdfAttachmentCollection attachments;
    string title;
    PdfPageNumber page_number;
    /// <summary>
    /// Holds every value assigned to PageNumber, in assignment order. BuildPageTree reads it by
    /// top-level page-tree index.
    /// </summary>
    PdfPageNumberCollection pdf_page_number;
    /// <summary>
    /// Once any page number is assigned, WriteDocument calls BuildPageTree on every later save.
    /// </summary>
    bool has_page_number;
    bool is_dirty;
    string index_file;
    PdfConformanceLevel conformance;
    /// <summary>
    /// Set only on the incremental branch of Save.
    /// </summary>
    bool new_save;
    bool is_read_only;
    PdfPageTree page_tree;
    #endregion

    #region properties
    /// <summary>
    /// CheckModified sets this during catalog creation. The flag only rises there and is never
    /// cleared in this class.
    /// </summary>
    internal bool IsDirty
    {
        get
        {
            return is_dirty;
        }
        set
        {
            is_dirty = value;
        }
    }

    /// <summary>
    /// Assigning a value adds it to pdf_page_number rather than replacing it, so two assignments
    /// produce two entries, consumed in order by BuildPageTree.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return page_number;
        }
        set
        {
            if (pdf_page_number == null)
            {
                pdf_page_number = new PdfPageNumberCollection();
            }
            has_page_number = true;
            pdf_page_number.Add(value);
        }
    }

    internal string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    /// <summary>
    /// Built on first read and then cached. When the catalog yields no names dictionary,
    /// CreateAttachments starts an empty collection; otherwise the existing dictionary is wrapped
    /// together with the cross table.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                ObjectWriter names = GetNamesDictionary();
                if (names == null)
                {
                    CreateAttachments();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.ᜀ(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept, on both read and write. Any other enum value, such as
    /// a cast integer outside the defined members, is stored and reported as RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            switch (colorspace)
            {
                case PdfColorSpace.RGB:
                case PdfColorSpace.CMYK:
                case PdfColorSpace.GrayScale:
                    return colorspace;
                default:
                    return PdfColorSpace.RGB;
            }
        }
        set
        {
            switch (value)
            {
                case PdfColorSpace.RGB:
                case PdfColorSpace.CMYK:
                case PdfColorSpace.GrayScale:
                    colorspace = value;
                    break;
                default:
                    colorspace = PdfColorSpace.RGB;
                    break;
            }
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return is_read_only;
        }
        set
        {
            is_read_only = value;
        }
    }

    /// <summary>
    /// Resolution order: the cached form first; then the dictionary found by GetPagesDictionary;
    /// then, for read-only documents, a new empty form linked from a catalog entry; and last, a
    /// single scan of page annotations. The result can still be null.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form != null)
            {
                return form;
            }

            ObjectWriter form_dictionary = GetPagesDictionary();
            if (form_dictionary != null)
            {
                form = new PdfFormWidget(form_dictionary, CrossTable);
                Catalog.ᜀ(form);
            }
            else if (IsReadOnly)
            {
                form = new PdfFormWidget(CrossTable);
                Catalog.ᜁ(PdfNamedAction.b("", 1), (IPdfPrimitive)new PdfReference((IPdfWrapper)form));
                Catalog.ᜀ(form);
            }

            // Runs only when neither a dictionary nor read-only mode produced a form. After this
            // first attempt, later calls return null straight away without rescanning.
            if (form == null && !form_loaded)
            {
                form_loaded = true;
                ImportWidgetFields();
            }

            // Copies a boolean entry from the loaded form dictionary onto the form, defaulting to
            // false when it is absent or not a PdfBoolean. This step runs only while the form is
            // first being built, because cached calls return early.
            if (form_dictionary != null && form != null)
            {
                if (form_dictionary.ᜆ(PdfNamedAction.b("", 1)) && form_dictionary.ᜈ(PdfNamedAction.b("", 1)) is PdfBoolean)
                {
                    form.ᜄ((form_dictionary.ᜈ(PdfNamedAction.b("", 1)) as PdfBoolean).ᜃ());
                }
                else
                {
                    form.ᜄ(false);
                }
            }
            return form;
        }
    }

    /// <summary>
    /// Wraps the outline dictionary when the catalog has the entry, resolving it through the cross
    /// table; otherwise CreateBookmarks creates an empty collection linked from the catalog. Either
    /// result is cached.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ᜆ(PdfNamedAction.b("", 13)))
                {
                    ObjectWriter outlines = PdfCrossTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 13))) as ObjectWriter;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.ᜈ();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Created on first access, with this document as its owner.
    /// </summary>
    internal PdfPageTree PageTree
    {
        get
        {
            if (page_tree == null)
            {
                page_tree = new PdfPageTree(this);
            }
            return page_tree;
        }
    }

    /// <summary>
    /// A value other than None, whether set explicitly or found earlier, is returned without
    /// further work. A None result is not cached, so each read of an undetected document repeats
    /// the whole scan.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (conformance != PdfConformanceLevel.None)
            {
                return conformance;
            }

            IPdfPrimitive output_intents = Catalog.ᜈ(PdfNamedAction.b("", 3));
            if (output_intents is PdfReference)
            {
                output_intents = (output_intents as PdfReference).ᜅ();
            }

            // The output-intents entry may be a direct array or a reference to one. Each element
            // may likewise be a direct dictionary or a reference, and elements that resolve to
            // neither are skipped.
            PdfArray intents = output_intents as PdfArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.ᜊ(); i++)
                {
                    ObjectWriter intent = intents.ᜂ(i) as ObjectWriter;
                    if (intent == null && intents.ᜂ(i) is PdfReference)
                    {
                        intent = (intents.ᜂ(i) as PdfReference).ᜅ() as ObjectWriter;
                    }
                    if (intent == null)
                    {
                        continue;
                    }

                    NameObject subtype = intent.ᜈ(PdfNamedAction.b("", 3)) as NameObject;
                    if (subtype.ᜅ() == PdfNamedAction.b("", 3))
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    // Pdf_X1A2001 requires both a subtype match and a matching version string in
                    // the document information dictionary; the first match of either kind ends the
                    // loop.
                    if (subtype.ᜅ() == PdfNamedAction.b("", 3) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 3)))
                    {
                        PdfString version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 3)) as PdfString;
                        if (version.ᜆ() == PdfNamedAction.b("", 3))
                        {
                            conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // XMP metadata is consulted when there is no intents array, or when the intents
            // suggested A-1b. If the XMP has no matching entry, the result drops back to None, so
            // an intents-based A-1b survives only with XMP agreement.
            if (intents == null || conformance == PdfConformanceLevel.Pdf_A1B)
            {
                string part_name = PdfNamedAction.b("", 3);
                string level_name = PdfNamedAction.b("", 3);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                foreach (XmlNode description in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode node in description.ChildNodes)
                    {
                        XmlAttribute part = node.Attributes[part_name];
                        XmlAttribute level = node.Attributes[level_name];
                        // The attribute form is checked first, and only it can give Pdf_A1B. Nodes
                        // then proceed to the element form below only if their inner XML contains
                        // a marker string.
                        if (part != null && level != null && part.Value == PdfNamedAction.b("", 3) && level.Value == PdfNamedAction.b("", 3))
                        {
                            conformance = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }

                        if (!node.InnerXml.Contains(PdfNamedAction.b("", 3)))
                        {
                            continue;
                        }

                        // The child elements named by part_name and level_name decide among A1B,
                        // A1A and A2A, and the first branch that matches wins.
                        if (node[part_name] != null && node[part_name].InnerText == PdfNamedAction.b("", 3)
                            && node[level_name] != null && node[level_name].InnerText == PdfNamedAction.b("", 3))
                        {
                            conformance = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                        }
                        else if (node[part_name] != null && node[part_name].InnerText == PdfNamedAction.b("", 3)
                            && node[level_name] != null && node[level_name].InnerText == PdfNamedAction.b("", 3))
                        {
                            conformance = PdfConformanceLevel.Pdf_A1A;
                            found = true;
                        }
                        else if (node[part_name] != null && node[part_name].InnerText == PdfNamedAction.b("", 3)
                            && node[level_name] != null && node[level_name].InnerText == PdfNamedAction.b("", 3))
                        {
                            conformance = PdfConformanceLevel.Pdf_A2A;
                            found = true;
                        }

                        if (found)
                        {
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
                    conformance = PdfConformanceLevel.None;
                }
            }

            return conformance;
        }
        // Assigning None makes the next read rescan the intents and metadata.
        set
        {
            conformance = value;
        }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    /// <summary>
    /// Reflects the state found when the file was loaded, not any later change to Security.
    /// </summary>
    internal override bool IsSecurityEnabled
    {
        get
        {
            return is_encrypted_file;
        }
    }
    #endregion

    #region constructor
    /// <summary>
    /// The file stream from OpenStream is disposed once its bytes are copied, because keep is true.
    /// index_file is recorded so SaveToFile can write back to the path.
    /// </summary>
    public PdfFileDocument(string file) : this(OpenStream(file), true)
    {
        close_stream = true;
        index_file = file;
    }

    /// <summary>
    /// index_file lets SaveToFile write back to the original path.
    /// </summary>
    public PdfFileDocument(string file, string password) : this(OpenStream(file), password)
    {
        close_stream = true;
        Title = password;
        index_file = file;
    }

    /// <summary>
    /// The wrapping MemoryStream is disposed after its contents are copied; io is a separate
    /// trimmed copy.
    /// </summary>
    public PdfFileDocument(byte[] bytes) : this(OpenStream(bytes), true)
    {
        close_stream = true;
    }

    public PdfFileDocument(byte[] bytes, string password) : this(OpenStream(bytes), password)
    {
        Title = password;
        close_stream = true;
    }

    /// <summary>
    /// When keep is true, the caller's stream is disposed after copying. It is read from position 0
    /// whatever its current position.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool keep)
    {
        cache_stream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }

        Stream new_stream = TrimTrailingZeros(stream);
        if (keep)
        {
            stream.Dispose();
        }

        Load(new_stream);
    }

    /// <summary>
    /// The password is stored before Load so that the security set-up inside Load receives it.
    /// </summary>
    internal PdfFileDocument(Stream stream, string password, bool keep)
    {
        cache_stream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        Stream new_stream = TrimTrailingZeros(stream);
        if (keep)
        {
            stream.Dispose();
        }

        this.password = password;
        Load(new_stream);
    }

    /// <summary>
    /// The caller's stream is copied but not disposed. Setting close_stream afterwards refers to
    /// the internal copy held in io.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        cache_stream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        Stream new_stream = TrimTrailingZeros(stream);
        Load(new_stream);
        close_stream = true;
    }

    /// <summary>
    /// A null password is rejected here before anything is read.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        cache_stream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        this.password = password;
        Stream new_stream = TrimTrailingZeros(stream);
        Load(new_stream);
    }
    #endregion

    #region destructor
    /// <summary>
    /// Dispose(false) skips page renderers but still closes the streams and clears the references.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }
    #endregion

    #region methods
    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException.
    /// Read-only files are opened with OpenRead; other files are opened for shared reading, with a
    /// fallback to OpenRead if that throws IOException.
    /// </summary>
    static Stream OpenStream(string file)
    {
        if (file == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        if (!File.Exists(file))
        {
            throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        }

        FileInfo file_info = new FileInfo(file);
        bool read_only = (file_info.Attributes & FileAttributes.ReadOnly) != 0;
        if (read_only)
        {
            return file_info.OpenRead();
        }

        Stream result;
        try
        {
            result = file_info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            result = file_info.OpenRead();
        }

        return result;
    }

    static Stream OpenStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        return new MemoryStream(data);
    }

    /// <summary>
    /// Rewinds io and requires it to be writable. The incremental condition matches the one in
    /// Save: the security state is unchanged since load, the encryptor check passes when the file
    /// is encrypted, and the file structure allows incremental updates.
    /// </summary>
    public void SaveToFile()
    {
        io.Position = 0L;
        if (!io.CanWrite)
        {
            throw new PdfException("The file to save must be use for Read and Loady both!");
        }

        using (PdfWriter writer = new PdfWriter(io))
        {
            bool incremental = Security.Enabled == is_encrypted_file
                && (!is_encrypted_file || !Security.Encryptor.veh())
                && FileStructure.IncrementalUpdate
                && io.CanWrite;
            if (incremental)
            {
                writer.ᜁ(0L);
                Save(io);
                return;
            }

            // The non-incremental path renders into cache_stream, and the original path is written
            // only when the document came from a file.
            Save(cache_stream);
            // Only the path constructors set index_file, so documents from byte arrays or streams
            // return here.
            if (string.IsNullOrEmpty(index_file))
            {
                return;
            }

            using (FileStream writer_file = new FileStream(index_file, FileMode.Open, FileAccess.Write))
            {
                int count = (int)io.Length;
                io.Position = 0L;
                byte[] data = new byte[count];
                io.Read(data, 0, count);
                writer_file.Write(data, 0, count);
                writer_file.Flush();
            }
        }
    }

    /// <summary>
    /// Does nothing if a form already exists. Otherwise it creates an empty form and stores a
    /// reference to it in a catalog entry.
    /// </summary>
    public void CreateFormWidget()
    {
        if (form != null)
        {
            return;
        }

        form = new PdfFormWidget(CrossTable);
        Catalog.ᜁ(PdfNamedAction.b("", 3), (IPdfPrimitive)new PdfReference((IPdfWrapper)form));
        Catalog.ᜀ(form);
    }

    /// <summary>
    /// Returns without importing when the static PdfPageBase.efo flag is set. Only pages that are
    /// PdfPageWidget are scanned, and a temporary form decides which terminal annotations become
    /// fields.
    /// </summary>
    private void ImportWidgetFields()
    {
        PdfFormWidget widget_form = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.efo)
        {
            return;
        }

        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }

            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (ObjectWriter annotation in page.TerminalAnnotation)
            {
                field = widget_form.FieldsWidget.ᜀ(annotation);
                if (field == null)
                {
                    continue;
                }

                // The real form is created only at the first recognised field, so it stays null
                // when no page carries one.
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.ᜀ(form);
                }

                form.TerminalFields.Add(annotation);
                form.FieldsWidget.ᜀ(field);
            }
        }
    }

    /// <summary>
    /// An empty name throws ArgumentException, a form without fields throws ApplicationException,
    /// and an unknown signature name throws ApplicationException. A matching field with no
    /// signature dictionary returns false.
    /// </summary>
    internal override bool VerifySignature(string field_name)
    {
        if (field_name == null || field_name == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 13));
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 13));
        }

        PdfSignatureFieldWidget field = Find_Signature(form, field_name);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 13), field_name));
        }

        ObjectWriter field_dictionary = field.Dictionary;
        try
        {
            ObjectWriter signature;
            // The signature entry may be an indirect reference or a direct dictionary.
            if (field_dictionary.ᜈ(PdfNamedAction.b("", 13)) is PdfReference)
            {
                signature = (field_dictionary.ᜈ(PdfNamedAction.b("", 13)) as PdfReference).ᜅ() as ObjectWriter;
            }
            else
            {
                signature = field_dictionary.ᜈ(PdfNamedAction.b("", 13)) as ObjectWriter;
            }

            if (signature == null)
            {
                return false;
            }

            PdfArray byte_range = signature.ᜈ(PdfNamedAction.b("", 13)) as PdfArray;
            byte[] signed_bytes = Read_SignedBytes(byte_range);
            bool valid = PdfSignatureUtility.ᜀ(signature).ᜀ(signed_bytes);
            // A signature whose cryptographic check passes is still rejected unless its last
            // byte-range pair reaches exactly the end of io. For example, the range [0, 1000,
            // 3000, 500] is accepted for a 3500-byte file and rejected for a 4000-byte file with
            // data appended later.
            if (valid)
            {
                int covered = 0;
                if (byte_range.ᜊ() >= 2)
                {
                    int start = (byte_range.ᜂ(byte_range.ᜊ() - 2) as IntegerObject).ᜀ();
                    int length = (byte_range.ᜂ(byte_range.ᜊ() - 1) as IntegerObject).ᜀ();
                    covered = start + length;
                }

                if (io.Length != covered)
                {
                    valid = false;
                }
            }

            return valid;
        }
        catch (Exception)
        {
            // Any failure inside the try, including the "Invalid byte range." PdfException, is
            // rethrown as ArgumentException naming the field.
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 13), field_name));
        }
    }

    /// <summary>
    /// Exceptions from VerifySignature propagate unchanged rather than being turned into a result.
    /// </summary>
    internal bool IsSignatureInvalid(string field_name)
    {
        return !VerifySignature(field_name);
    }

    /// <summary>
    /// Returns the first signature field, in FieldsWidget order, whose Signature.SignatureName or
    /// dictionary name string equals field_name. Returns null when none match.
    /// </summary>
    PdfSignatureFieldWidget Find_Signature(PdfFormWidget form, string field_name)
    {
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signature = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signature == null)
            {
                continue;
            }

            ObjectWriter sdict = signature.Dictionary;
            if (signature.Signature != null && signature.Signature.SignatureName == field_name)
            {
                return signature;
            }

            if (sdict != null && sdict.ᜈ(PdfNamedAction.b("", 9)) != null
                && (sdict.ᜈ(PdfNamedAction.b("", 9)) as PdfString).ᜆ() == field_name)
            {
                return signature;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true as soon as any signature field's references array holds a dictionary with the
    /// expected string value. Otherwise the answer is whether a dictionary resolved from the
    /// catalog holds a given key, and false when that dictionary is absent.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("This pdf file doesn't contain any field.");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            ObjectWriter sdict = field.Dictionary;
            if (!sdict.ᜆ(PdfNamedAction.b("", 3)))
            {
                continue;
            }

            PdfArray references = PdfCrossTable.ᜂ(sdict.ᜈ(PdfNamedAction.b("", 3))) as PdfArray;
            foreach (ObjectWriter reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 3))
                    && (PdfCrossTable.ᜂ(reference.ᜈ(PdfNamedAction.b("", 3))) as PdfString).ᜆ() == PdfNamedAction.b("", 3))
                {
                    return true;
                }
            }
        }

        ObjectWriter permissions = PdfCrossTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 3))) as ObjectWriter;
        if (permissions == null)
        {
            return false;
        }

        return permissions.ᜆ(PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// Uses the same reference test as HasSignatures to find fields to remove from FieldsWidget,
    /// then deletes one key from the dictionary resolved from the catalog.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 19));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget sig_field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sig_field == null)
            {
                continue;
            }

            ObjectWriter sdict = sig_field.Dictionary;
            if (!sdict.ᜆ(PdfNamedAction.b("", 19)))
            {
                continue;
            }

            PdfArray references = PdfCrossTable.ᜂ(sdict.ᜈ(PdfNamedAction.b("", 19))) as PdfArray;
            foreach (ObjectWriter reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 19))
                    && (PdfCrossTable.ᜂ(reference.ᜈ(PdfNamedAction.b("", 19))) as PdfString).ᜆ() == PdfNamedAction.b("", 19))
                {
                    form.FieldsWidget.Remove(sig_field);
                }
            }
        }

        ObjectWriter permissions = PdfCrossTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 19))) as ObjectWriter;
        if (permissions.ᜆ(PdfNamedAction.b("", 19)))
        {
            permissions.ᜇ(PdfNamedAction.b("", 19));
        }
    }

    /// <summary>
    /// Returns null when no dictionary matches, when the contents entry is a PdfStream, or when the
    /// signature utility throws; otherwise it returns the bytes produced by the utility.
    /// </summary>
    internal byte[] GetSignatureBytes(string field_name)
    {
        ObjectWriter signature = FindSignatureDictionary(field_name);
        if (signature == null)
        {
            return null;
        }

        try
        {
            IPdfPrimitive contents = signature.ᜈ(PdfNamedAction.b("", 11));
            if (contents is PdfStream)
            {
                return null;
            }

            return PdfSignatureUtility.ᜀ(signature).ᜄ();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// A missing or non-string entry fails inside the try, through the null result of the as-cast,
    /// and is reported as ArgumentException naming the field.
    /// </summary>
    internal byte[] GetSignatureData(string field_name)
    {
        ObjectWriter signature = FindSignatureDictionary(field_name);
        if (signature == null)
        {
            return null;
        }

        byte[] data;
        try
        {
            data = (signature.ᜈ(PdfNamedAction.b("", 0)) as PdfString).ᜎ();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 0), field_name));
        }

        return data;
    }

    /// <summary>
    /// Matches signature fields by a name string in their dictionary and returns the related entry,
    /// resolved when it is a reference. An empty name or a form without fields throws, and no match
    /// returns null.
    /// </summary>
    internal ObjectWriter FindSignatureDictionary(string field_name)
    {
        if (field_name == null || field_name == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 9));
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 9));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            ObjectWriter sdict = field.Dictionary;
            if (sdict == null || sdict.ᜈ(PdfNamedAction.b("", 9)) == null)
            {
                continue;
            }

            if ((sdict.ᜈ(PdfNamedAction.b("", 9)) as PdfString).ᜆ() != field_name)
            {
                continue;
            }

            if (sdict.ᜈ(PdfNamedAction.b("", 9)) is PdfReference)
            {
                return (sdict.ᜈ(PdfNamedAction.b("", 9)) as PdfReference).ᜅ() as ObjectWriter;
            }

            return sdict.ᜈ(PdfNamedAction.b("", 9)) as ObjectWriter;
        }

        return null;
    }

    /// <summary>
    /// The array is read as (start, length) pairs, and integer division ignores any odd trailing
    /// element. Each pair must lie within io. The sum is checked as well: [0, 100, 50, 100] on a
    /// 150-byte file passes each pair, but the total of 200 exceeds 150 and throws.
    /// </summary>
    byte[] Read_SignedBytes(PdfArray byte_range)
    {
        long total = 0;
        for (int i = 0; i < byte_range.ᜊ() / 2; i++)
        {
            int start = (byte_range.ᜂ(2 * i) as IntegerObject).ᜀ();
            int length = (byte_range.ᜂ(2 * i + 1) as IntegerObject).ᜀ();
            if (start < 0 || length < 0 || (long)start + length > io.Length)
            {
                throw new PdfException("Invalid byte range.");
            }
            total += length;
        }

        if (total > io.Length)
        {
            throw new PdfException("Invalid byte range.");
        }

        byte[] data = new byte[total];
        int position = 0;
        for (int i = 0; i < byte_range.ᜊ() / 2; i++)
        {
            Read_PDF(data, (byte_range.ᜂ(2 * i) as IntegerObject).ᜀ(), position, (byte_range.ᜂ(2 * i + 1) as IntegerObject).ᜀ());
            position = (byte_range.ᜂ(2 * i + 1) as IntegerObject).ᜀ();
        }

        return data;
    }

    /// <summary>
    /// Seeks to the absolute offset, fills buffer from sequence_start, and then restores io's
    /// previous position so callers see no change.
    /// </summary>
    int Read_PDF(byte[] buffer, int offset, int sequence_start, int sequence_length)
    {
        long pos = io.Position;
        io.Seek(offset, SeekOrigin.Begin);
        int read_count = io.Read(buffer, sequence_start, sequence_length);
        io.Seek(pos, SeekOrigin.Begin);
        return read_count;
    }

    /// <summary>
    /// Public, so a direct call discards any collection previously returned by Attachments and
    /// replaces it with an empty one.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces the cached collection with an empty one and stores a reference to it in a catalog
    /// entry.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 3), (IPdfPrimitive)new PdfReference((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            ᜪ();
            // Incremental output is used only when the security state matches load time, the
            // encryptor check passes for encrypted files, incremental updates are allowed, and the
            // version read from io still equals FileStructure.Version. Changing Version therefore
            // forces a full rewrite.
            bool incremental = Security.Enabled == is_encrypted_file
                && (!is_encrypted_file || !Security.Encryptor.veh())
                && FileStructure.IncrementalUpdate
                && DetectVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // The untouched original bytes are written first, and the new objects and
                // cross-reference data follow them.
                CopySource(writer);
                new_save = true;
                WriteDocument(writer);
                return;
            }

            PdfCrossTable cross_table = CrossTable;
            // A full rewrite uses a fresh cross table built from two values of the current one.
            // Only the old dictionary entries whose lower-cased key matches one name are carried
            // over.
            base.ᜀ(new PdfCrossTable(cross_table.ᜉ(), cross_table.ᜇ()));
            CrossTable.ᜂ((PdfDocumentBase)this);
            if (cross_table.ᜋ() != null)
            {
                foreach (KeyValuePair<NameObject, IPdfPrimitive> primitive in cross_table.ᜋ().hml())
                {
                    if (primitive.Key != null && primitive.Key.ᜅ().ToLower() == PdfNamedAction.b("", 8))
                    {
                        CrossTable.ᜋ().hml().Add(primitive.Key, primitive.Value);
                    }
                }
            }

            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // Restored in finally, so the loaded document keeps its original cross table even
                // when writing throws.
                base.ᜀ(cross_table);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase pdfPage, List<PdfField> fields)
    {
        // A form is created only when there are fields to add. Each field is then attached to the
        // given page in list order.
        if (fields.Count > 0 && Form == null)
        {
            CreateFormWidget();
        }

        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.ᜀ(field, pdfPage);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> referenceholderCollection)
    {
        PdfPageBase pageBase = Pages.ᜀ(doc, page, referenceholderCollection);
        return pageBase;
    }

    /// <summary>
    /// Guarantees a non-null form by creating an empty one when the Form getter yields nothing.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form_dict = Form as PdfFormWidget;
        if (form_dict == null)
        {
            CreateFormWidget();
        }
        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Because Dispose is an override, the call through the base type dispatches back to the public
    /// Dispose above.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    /// <summary>
    /// is_disposed is set before any cleanup, so repeated or re-entrant calls return at once. Page
    /// renderers are disposed only on the explicit path, not from the finalizer.
    /// </summary>
    void Dispose(bool disposing)
    {
        if (is_disposed)
        {
            return;
        }

        is_disposed = true;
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

        // io is closed only when this instance is responsible for it. cache_stream is always
        // internal and is always closed.
        if (close_stream && io != null)
        {
            io.Close();
            io.Dispose();
        }

        if (cache_stream != null)
        {
            cache_stream.Close();
            cache_stream = null;
        }

        io = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections, lets the base class close, and then disposes, so the instance cannot be
    /// used afterwards.
    /// </summary>
    public override void Close(bool flag)
    {
        m_sections = null;
        base.Close(flag);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow: the clone shares io, cache_stream and the cached form, so
    /// disposing either copy closes the streams of both.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Gets or creates the page-labels dictionary and gives it a fresh nums array on every call.
    /// For each top-level kid it appends the starting page index and then the label. For example,
    /// kids holding 3 and 2 pages yield [0, label0, 3, label1].
    /// </summary>
    internal void BuildPageTree()
    {
        ObjectWriter page_labels = Catalog.ᜈ(PdfNamedAction.b("", 4)) as ObjectWriter;
        if (page_labels == null)
        {
            page_labels = new ObjectWriter();
            Catalog.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)page_labels);
        }

        PdfArray nums_array = new PdfArray();
        page_labels.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)nums_array);
        IPdfPrimitive pages_reference = Catalog.ᜈ(PdfNamedAction.b("", 4));
        ObjectWriter pages_dict = CrossTable.ᜄ(pages_reference) as ObjectWriter;
        PdfArray kids = pages_dict.ᜈ(PdfNamedAction.b("", 4)) as PdfArray;
        int page_index = 0;
        for (int i = 0; i < kids.ᜊ(); i++)
        {
            PdfPageNumber number = pdf_page_number[i];
            // Kids with no assigned page number get a default PdfPageNumber.
            if (number == null)
            {
                number = new PdfPageNumber();
            }

            nums_array.ᜃ((IPdfPrimitive)new IntegerObject(page_index));
            PdfReference kid = kids.ᜂ(i) as PdfReference;
            ObjectWriter kid_dict = CrossTable.ᜄ((IPdfPrimitive)kid) as ObjectWriter;
            // The index advances by each kid's own kids count, so this assumes that every
            // top-level kid is a node with a kids array.
            PdfArray kid_kids = kid_dict.ᜈ(PdfNamedAction.b("", 4)) as PdfArray;
            page_index += kid_kids.ᜊ();
            nums_array.ᜃ(((IPdfWrapper)number).ᜀ());
        }
    }

    void Load(Stream stream)
    {
        // The stream must be readable and seekable. The MemoryStream made by TrimTrailingZeros
        // always is.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        }

        io = stream;
        PdfTrailer trailer = new PdfTrailer();
        base.ᜀ(trailer);
        m_sections = new PdfSectionCollection(this);
        // The cross table is parsed from the stream. Unless the ᜍ flag on its ᜌ() object is set,
        // entries read by PdfObjectStreamReader are merged in before the table is installed.
        PdfCrossTable cross_table = new PdfCrossTable(stream, (PdfDocumentBase)this);
        if (!cross_table.ᜌ().ᜍ)
        {
            PdfObjectStreamReader reader = new PdfObjectStreamReader(stream, cross_table.ᜌ());
            Dictionary<long, XrefEntry> entries = reader.ᜀ();
            cross_table.ᜌ().ᜀ(entries, cross_table);
        }

        // The order matters: the cross table must be installed before the security, catalog,
        // version and tagging steps, because each reads through CrossTable or Catalog, and
        // DetectVersion needs the catalog to exist.
        base.ᜀ(cross_table);
        is_encrypted_file = Security.ᜀ(ref password);
        base.ᜀ(CreateCatalog());
        ReadFileVersion();
        ReadTaggedFlag();
        if (Catalog.ᜆ(PdfNamedAction.b("", 7)))
        {
            IPdfPrimitive flag = Catalog.ᜈ(PdfNamedAction.b("", 7));
            if (flag is PdfBoolean && (flag as PdfBoolean).ᜃ())
            {
                OnCatalogFlag();
            }
        }
    }

    void OnCatalogFlag()
    {
    }

    /// <summary>
    /// Leaves FileStructure.TaggedPdf unchanged when the dictionary or its key is absent.
    /// </summary>
    void ReadTaggedFlag()
    {
        ObjectWriter mark_info = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 6)) as ObjectWriter;
        if (mark_info == null || !mark_info.ᜆ(PdfNamedAction.b("", 6)))
        {
            return;
        }

        PdfBoolean marked = mark_info.ᜈ(PdfNamedAction.b("", 6)) as PdfBoolean;
        FileStructure.TaggedPdf = marked.ᜃ();
    }

    /// <summary>
    /// LoadFile is true only for the duration of DetectVersion(true).
    /// </summary>
    void ReadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to Version1_5, which is also returned when the first header token lacks the
    /// expected prefix, when there is no second token, or when the token matches no known version.
    /// </summary>
    PdfVersion DetectVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(io);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalog_version = string.Empty;
        if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("", 15)))
        {
            IPdfPrimitive entry = Catalog.ᜈ(PdfNamedAction.b("", 15));
            if (entry is PdfReference)
            {
                entry = (entry as PdfReference).ᜅ();
            }
            catalog_version = string.Concat(PdfNamedAction.b("", 15), (entry as NameObject).ᜅ());
        }

        if (!header.StartsWith(PdfNamedAction.b("", 15)))
        {
            return version;
        }

        header = reader.ᜂ();
        if (header == null)
        {
            return version;
        }

        // When the catalog declares a version that string.Compare orders after the header's, the
        // catalog version is used instead.
        if (catalog_version != string.Empty && string.Compare(header, catalog_version) < 0)
        {
            header = catalog_version;
        }

        if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_2;
            // A 1.2 file disables incremental updates, but only while loading, so later checks
            // from Save do not change the setting.
            if (loading)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_7;
        }

        return version;
    }

    /// <summary>
    /// Wraps the cross table's ᜊ() object as the catalog, registers the pair in PdfObjects, and
    /// checks it for entries that mark the document dirty.
    /// </summary>
    PdfObjectCollection CreateCatalog()
    {
        PdfObjectCollection catalog = new PdfObjectCollection(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
        ObjectWriter catalog_dict = catalog;
        if (catalog_dict != null)
        {
            CheckModified(catalog_dict);
        }
        return catalog;
    }

    /// <summary>
    /// Sets IsDirty when a catalog entry, direct or by reference, holds a dictionary containing
    /// certain keys. The second block runs only if the first did not already set the flag.
    /// </summary>
    void CheckModified(ObjectWriter catalog)
    {
        if (catalog.ᜆ(PdfNamedAction.b("", 11)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("", 11)) is PdfReference)
            {
                PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 11)) as PdfReference;
                ObjectWriter dictionary = reference.ᜅ() as ObjectWriter;
                if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", 11)))
                {
                    IsDirty = true;
                }
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", 11)) is ObjectWriter)
            {
                ObjectWriter dictionary = catalog.ᜈ(PdfNamedAction.b("", 11)) as ObjectWriter;
                if (dictionary.ᜆ(PdfNamedAction.b("", 11)))
                {
                    IsDirty = true;
                }
                else if (dictionary.ᜆ(PdfNamedAction.b("", 11)))
                {
                    IsDirty = true;
                }
            }
        }

        if (IsDirty || !catalog.ᜆ(PdfNamedAction.b("", 11)))
        {
            return;
        }

        if (catalog.ᜈ(PdfNamedAction.b("", 11)) is PdfReference)
        {
            PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 11)) as PdfReference;
            ObjectWriter dictionary = reference.ᜅ() as ObjectWriter;
            if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", 11)))
            {
                IsDirty = true;
            }
            else if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", 11)))
            {
                IsDirty = true;
            }
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", 11)) is ObjectWriter)
        {
            ObjectWriter dictionary = catalog.ᜈ(PdfNamedAction.b("", 11)) as ObjectWriter;
            if (dictionary.ᜆ(PdfNamedAction.b("", 11)))
            {
                IsDirty = true;
            }
            else if (dictionary.ᜆ(PdfNamedAction.b("", 11)))
            {
                IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Returns a dictionary resolved from a catalog entry. When the catalog has an alternative
    /// entry and the fields array is empty, which includes the case where no dictionary was found,
    /// that alternative is resolved instead. May return null.
    /// </summary>
    internal ObjectWriter GetPagesDictionary()
    {
        PdfObjectCollection catalog = Catalog;
        ObjectWriter form_dictionary = PdfCrossTable.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 0))) as ObjectWriter;
        PdfArray fields = new PdfArray();
        if (form_dictionary != null && form_dictionary.ᜆ(PdfNamedAction.b("", 0)))
        {
            fields = form_dictionary.ᜈ(PdfNamedAction.b("", 0)) as PdfArray;
        }

        if (catalog.ᜆ(PdfNamedAction.b("", 0)) && fields.ᜊ() == 0)
        {
            form_dictionary = PdfCrossTable.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 0))) as ObjectWriter;
        }

        return form_dictionary;
    }

    /// <summary>
    /// Returns null when the resolved catalog value is not an ObjectWriter.
    /// </summary>
    ObjectWriter GetNamesDictionary()
    {
        PdfObjectCollection catalog = Catalog;
        ObjectWriter names = PdfCrossTable.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 1))) as ObjectWriter;
        return names;
    }

    void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ((PdfDocumentBase)this);
        // Page labels are rebuilt before the cross table is written, so they are part of this
        // save.
        if (has_page_number)
        {
            BuildPageTree();
        }

        CrossTable.ᜅ(writer);
        PdfCrossReferenceWriter reference_writer = new PdfCrossReferenceWriter(writer);
        base.ᜀ(reference_writer);
    }

    /// <summary>
    /// Copies io in full from position 0 into the writer.
    /// </summary>
    void CopySource(PdfWriter writer)
    {
        long count = io.Length;
        byte[] data = new byte[count];
        io.Position = 0L;
        io.Read(data, 0, (int)count);
        writer.ᜀ(data);
    }

    /// <summary>
    /// Reads the whole source from position 0 and drops trailing 0x00 bytes. For example, a 10-byte
    /// input ending in three zeros becomes a 7-byte stream, left positioned after its last byte.
    /// </summary>
    Stream TrimTrailingZeros(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        MemoryStream new_stream = new MemoryStream();
        new_stream.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return new_stream;
    }
    #endregion
}
