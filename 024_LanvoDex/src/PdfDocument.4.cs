/*
 * Opens an existing PDF from a file path, a byte array or a readable, seekable stream, and writes
 * it back out either as a full rewrite or as an incremental update. Every constructor ends in
 * Load, which keeps the source stream and then builds the cross-reference table, checks the
 * password, creates the catalog and reads the document information, header version and tagged
 * state, in that order. Form, Attachments, Bookmarks, DocumentInformation and ConformanceLevel
 * read catalog or trailer entries on first use and cache what they find. The signature methods
 * find a signature field by name and read its signed byte ranges back out of the source stream.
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

internal class PdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Static and so shared by every instance; GetVersion fills it with eight header strings mapped
    /// to indexes 0 to 7 the first time it runs, and never rebuilds it.
    /// </summary>
    private static Dictionary<string, int> versionKeys;

    /// <summary>
    /// Set to true only by CheckPendingChanges during loading, and never reset by this class.
    /// </summary>
    private bool hasPendingChanges;
    /// <summary>
    /// The PageNumber getter returns this field, while the setter appends to pageNumbers instead of
    /// assigning it.
    /// </summary>
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// When true, WriteDocument calls BuildPageTree before saving, so page labels are rebuilt from
    /// pageNumbers.
    /// </summary>
    private bool hasPageNumbers;
    private string password;
    private PdfAttachmentCollection attachments;
    private PdfColorSpace colorSpace;
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// True only for the path and byte-array constructors, where the document opened the stream
    /// itself; Dispose then closes sourceStream, while a stream passed in by the caller is left
    /// open.
    /// </summary>
    private bool closeStream;
    /// <summary>
    /// Kept only by the path constructors; SaveChanges copies the saved bytes back into this file
    /// when it is set.
    /// </summary>
    private string fileName;
    /// <summary>
    /// SaveChanges saves the whole document into this buffer before it writes to the source stream.
    /// </summary>
    private MemoryStream saveBuffer = new MemoryStream();
    /// <summary>
    /// Checked by CheckEncryption against the encryption dictionary; it becomes the empty string
    /// when the file is encrypted and no password was given.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// The stream the document was loaded from, read again by GetVersion, ReadSignedBytes and
    /// CopyOriginalContent, and written by SaveChanges.
    /// </summary>
    private Stream sourceStream;
    /// <summary>
    /// Result of CheckEncryption at load time; Save compares it with Security.Enabled to decide
    /// whether an incremental update is still possible.
    /// </summary>
    private bool isEncrypted;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Makes Dispose(bool) run at most once, even when both Close and the finalizer reach it.
    /// </summary>
    private bool disposed;

    internal bool HasPendingChanges
    {
        get { return hasPendingChanges; }
        set { hasPendingChanges = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        set
        {
            // Each assignment appends to the collection, which is created on the first set;
            // setting the same value twice stores it twice, and BuildPageTree reads the entries by
            // the index of the page-tree kid.
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            hasPageNumbers = true;
            pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // The collection is built and cached only when the catalog holds an attachments
            // dictionary; otherwise the getter returns null and looks again on the next call.
            if (attachments == null)
            {
                PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
                if (attachmentsDictionary != null)
                {
                    attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    // Handing the collection to the catalog makes later changes to it part of what
                    // the catalog writes.
                    Catalog.Attachments = attachments;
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
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
            }
            else
            {
                // Setting any other color space stores RGB, so the getter and the setter agree.
                colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public override PdfForm Form
    {
        get
        {
            // The form is wrapped once, from whatever GetAcroFormDictionary returns; when the
            // document has no form dictionary this returns null, and CreateForm or GetForm must be
            // used to add one.
            if (form == null)
            {
                PdfDictionary formDictionary = GetAcroFormDictionary();
                if (formDictionary != null)
                {
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.Form = form;
                    // Unless widget loading is turned off globally, every page that is a
                    // PdfPageWidget loads its widget annotations here, so fields and page widgets
                    // are linked as soon as the form is first read.
                    if (!PdfPageBase.IgnoreWidgets)
                    {
                        for (int i = 0; i < (form.CrossTable.Document as PdfDocument).Pages.Count; i++)
                        {
                            PdfPageWidget page = (form.CrossTable.Document as PdfDocument).Pages[i] as PdfPageWidget;
                            if (page != null)
                            {
                                page.LoadWidgets();
                            }
                        }
                    }
                }
            }
            return form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            int key = 15;
            // An outline entry in the catalog is loaded only once, while nothing is cached yet;
            // LoadBookmarks walks the existing tree into the collection.
            if (Catalog.ContainsKey(PdfNamedAction.GetString("", key)) && bookmarks == null)
            {
                PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetItem(PdfNamedAction.GetString("", key))) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.LoadBookmarks();
            }
            // When the catalog has no outline entry, an empty collection is created and registered
            // in the catalog, so this getter never returns null.
            if (bookmarks == null)
            {
                bookmarks = CreateBookmarks();
            }
            return bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            int key = 1;
            // A level that was set or found earlier, other than None, is returned without scanning
            // the file again.
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            // First pass: each dictionary in the catalog's output-intent array is checked by its
            // subtype name, and entries that are not dictionaries are skipped; the first match
            // sets the level and stops the loop.
            PdfArray outputIntents = Catalog.GetItem(PdfNamedAction.GetString("", key)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.GetItem(PdfNamedAction.GetString("", key)) as PdfName;
                    if (subtype.Value == PdfNamedAction.GetString("", key))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The X-1a level needs both a matching subtype and a matching version string
                    // in the document information dictionary.
                    if (subtype.Value == PdfNamedAction.GetString("", key)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
                    {
                        PdfString version = DocumentInformation.Dictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfString;
                        if (version.Value == PdfNamedAction.GetString("", key))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The non-short-circuit | evaluates both sides; the method returns here only when an
            // output-intent array exists and the level found is not Pdf_A1B, so a missing array or
            // a Pdf_A1B result goes on to the XMP check below.
            if (!(outputIntents == null | conformanceLevel == PdfConformanceLevel.Pdf_A1B))
            {
                return conformanceLevel;
            }

            string partName = PdfNamedAction.GetString("", key);
            string conformanceName = PdfNamedAction.GetString("", key);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Second pass: walks two levels of the XMP metadata children and accepts a part and
            // conformance pair given either as attributes of a node or as the inner text of its
            // child elements; the found flag breaks out of both loops.
            foreach (XmlNode node in xmpMeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute partAttribute = child.Attributes[partName];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.GetString("", key)
                        && conformanceAttribute.Value == PdfNamedAction.GetString("", key))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child.InnerXml.Contains(PdfNamedAction.GetString("", key))
                        && child[partName].InnerText == PdfNamedAction.GetString("", key)
                        && child[conformanceName].InnerText == PdfNamedAction.GetString("", key))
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
            // With no XMP match the level is reset to None, even if the output intents gave
            // Pdf_A1B, so the next read scans again.
            if (!found)
            {
                conformanceLevel = PdfConformanceLevel.None;
            }
            return conformanceLevel;
        }
        // Any value is stored unchecked; a value other than None makes the getter skip detection
        // from then on.
        set { conformanceLevel = value; }
    }

    /// <summary>
    /// OpenFile's stream goes through the Stream constructor, which copies it into memory and
    /// disposes it, so sourceStream becomes an in-memory copy and SaveChanges writes back through
    /// fileName.
    /// </summary>
    public PdfDocument(string filename) : this(OpenFile(filename))
    {
        closeStream = true;
        fileName = filename;
    }

    /// <summary>
    /// The password constructor for streams does not trim the input, so here sourceStream stays the
    /// FileStream from OpenFile, open for read-write when the file allowed it.
    /// </summary>
    public PdfDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        closeStream = true;
        Password = password;
        fileName = filename;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream and then copied again by the trimming step of the
    /// Stream constructor.
    /// </summary>
    public PdfDocument(byte[] data) : this(CreateStream(data))
    {
        closeStream = true;
    }

    public PdfDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        Password = password;
        closeStream = true;
    }

    /// <summary>
    /// Copies the stream's bytes into a new MemoryStream without trailing zero bytes, disposes the
    /// stream it was given, and loads from the copy.
    /// </summary>
    public PdfDocument(Stream stream)
    {
        int key = 13;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", key));
        }
        Stream trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
    }

    /// <summary>
    /// Both arguments are required; the password is stored before Load because CheckEncryption
    /// reads it. The stream is used as given, so it must be readable and seekable.
    /// </summary>
    public PdfDocument(Stream stream, string password)
    {
        int key = 17;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", key));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", key));
        }
        openPassword = password;
        Load(stream);
    }

    /// <summary>
    /// The finalizer path skips page renderers but still closes an owned source stream.
    /// </summary>
    ~PdfDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Rejects a null path or a file that does not exist. Read-only files are opened for reading
    /// only; other files are opened read-write, shared for reading, so SaveChanges can write back,
    /// with a read-only open as fallback when that open raises IOException.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        int key = 9;
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", key));
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.GetString("", key), PdfNamedAction.GetString("", key));
        }
        FileInfo info = new FileInfo(path);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }
        Stream stream;
        try
        {
            stream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }
        return stream;
    }

    /// <summary>
    /// Throws on a null array; otherwise the MemoryStream reads straight from the given array.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        int key = 15;
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", key));
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves once into saveBuffer, then requires a writable source stream. With incremental update
    /// on, WriteDocument appends at the end of the stream; otherwise Save rewrites the whole
    /// document from position 0. When a file name is known, the entire source stream is then copied
    /// into that file.
    /// </summary>
    public void SaveChanges()
    {
        int key = 17;
        Save((Stream)saveBuffer);
        if (!sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.GetString("", key));
        }
        using (PdfWriter writer = new PdfWriter(sourceStream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0L;
                Save(sourceStream);
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Write))
                {
                    // The cast to int limits this copy to streams shorter than int.MaxValue bytes.
                    int length = (int)sourceStream.Length;
                    sourceStream.Position = 0L;
                    byte[] buffer = new byte[length];
                    sourceStream.Read(buffer, 0, length);
                    fileStream.Write(buffer, 0, length);
                    fileStream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached; otherwise it creates an empty form, points the
    /// catalog entry at it through a new reference and attaches it to the catalog.
    /// </summary>
    public void CreateForm()
    {
        int key = 14;
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.GetString("", key), new PdfReference((IPdfWrapper)form));
            Catalog.Form = form;
        }
    }

    /// <summary>
    /// Validates the name, finds the signature field whose name entry equals it, reads the
    /// signature dictionary (direct or indirect) and its byte-range array (from a second entry when
    /// the first is missing), and verifies the signature over the bytes read from the source
    /// stream. Any failure inside the try block, including a bad byte range, becomes an
    /// ArgumentException that carries the signature name.
    /// </summary>
    internal override bool VerifySignature(string signName)
    {
        int key = 11;
        if (signName == null)
        {
            throw new ArgumentException(PdfNamedAction.GetString("", key));
        }
        if (signName == "")
        {
            throw new ArgumentException(PdfNamedAction.GetString("", key));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            // A form that exists but has no fields raises ApplicationException before any search
            // is made.
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.GetString("", key));
            }
        }
        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.GetString("", key), signName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) is PdfReference)
            {
                signature = (fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfReference).Object as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfDictionary;
            }
            PdfArray byteRange = signature.GetItem(PdfNamedAction.GetString("", key)) as PdfArray;
            if (byteRange == null)
            {
                byteRange = signature.GetItem(PdfNamedAction.GetString("", key)) as PdfArray;
            }
            byte[] signedBytes = ReadSignedBytes(byteRange);
            // When the following signature field carries a different name, that field's byte range
            // is verified instead. For fields [A, B], verifying A checks A's signature over B's
            // range, while verifying B, the last field, uses B's own range.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signName);
            PdfDictionary nextDictionary = nextField.Dictionary;
            if (nextDictionary != null
                && nextDictionary.GetItem(PdfNamedAction.GetString("", key)) != null
                && (nextDictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value != signName)
            {
                PdfArray nextByteRange = nextDictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfArray;
                if (nextByteRange == null)
                {
                    nextByteRange = nextDictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfArray;
                }
                byte[] nextBytes = ReadSignedBytes(nextByteRange);
                return PdfSignatureHelper.FromDictionary(signature).Verify(nextBytes);
            }
            return PdfSignatureHelper.FromDictionary(signature).Verify(signedBytes);
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.GetString("", key), signName));
        }
    }

    /// <summary>
    /// Linear search that returns the first signature field whose name string equals signName;
    /// non-signature fields and dictionaries without the name entry are skipped, and null is
    /// returned when nothing matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signName)
    {
        int key = 2;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetItem(PdfNamedAction.GetString("", key)) == null)
            {
                continue;
            }
            if ((dictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value == signName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the field after the first match, cast to PdfSignatureFieldWidget and so null when
    /// that field is not a signature field, or the match itself when it is the last field. When
    /// nothing matches, it returns the cast of the last field, which is null when that field is not
    /// a signature field.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signName)
    {
        int key = 4;
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetItem(PdfNamedAction.GetString("", key)) == null)
            {
                continue;
            }
            if ((dictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value == signName)
            {
                if (i != formWidget.FieldsWidget.Count - 1)
                {
                    return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }
                return field;
            }
        }
        return field;
    }

    /// <summary>
    /// Performs the same name lookup as FindSignatureField, but inline, and returns the contents
    /// that PdfSignatureHelper extracts from the signature dictionary; returns null when no field
    /// has the name, and turns any extraction failure into an ArgumentException.
    /// </summary>
    internal byte[] GetSignatureContents(string signName)
    {
        int key = 18;
        if (signName == null)
        {
            throw new ArgumentException(PdfNamedAction.GetString("", key));
        }
        if (signName == "")
        {
            throw new ArgumentException(PdfNamedAction.GetString("", key));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.GetString("", key));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetItem(PdfNamedAction.GetString("", key)) == null)
            {
                continue;
            }
            if ((dictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value != signName)
            {
                continue;
            }
            try
            {
                PdfDictionary signature;
                if (dictionary.GetItem(PdfNamedAction.GetString("", key)) is PdfReference)
                {
                    signature = (dictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfReference).Object as PdfDictionary;
                }
                else
                {
                    signature = dictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfDictionary;
                }
                return PdfSignatureHelper.FromDictionary(signature).GetContents();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.GetString("", key), signName));
            }
        }
        return null;
    }

    /// <summary>
    /// Performs the same name lookup, but returns the raw bytes of a string entry of the signature
    /// dictionary instead of parsed contents; returns null when no field matches.
    /// </summary>
    internal byte[] GetSignedRangeBytes(string signName)
    {
        int key = 11;
        if (signName == null)
        {
            throw new ArgumentException(PdfNamedAction.GetString("", key));
        }
        if (signName == "")
        {
            throw new ArgumentException(PdfNamedAction.GetString("", key));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.GetString("", key));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetItem(PdfNamedAction.GetString("", key)) == null)
            {
                continue;
            }
            if ((dictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value != signName)
            {
                continue;
            }
            try
            {
                PdfDictionary signature;
                if (dictionary.GetItem(PdfNamedAction.GetString("", key)) is PdfReference)
                {
                    signature = (dictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfReference).Object as PdfDictionary;
                }
                else
                {
                    signature = dictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfDictionary;
                }
                return (signature.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Bytes;
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.GetString("", key), signName));
            }
        }
        return null;
    }

    /// <summary>
    /// The byte range is read as (start, count) pairs, and an odd trailing item is ignored because
    /// the loop runs Count / 2 times. The first pass checks that every pair lies inside the stream
    /// and sums the counts; the second copies the segments one after another. For [0, 100, 200, 50]
    /// the result is 150 bytes: offsets 0 to 99, then 200 to 249 placed at index 100.
    /// </summary>
    private byte[] ReadSignedBytes(PdfArray byteRange)
    {
        long streamLength = sourceStream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumber).IntValue;
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue;
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            length += count;
        }
        // The total is capped by the stream length and by int.MaxValue, because the result must
        // fit in one array.
        if (length > streamLength || length > int.MaxValue)
        {
            throw new ArgumentOutOfRangeException("byteRange");
        }
        byte[] buffer = new byte[(int)length];
        int offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue;
            ReadAt(buffer, (byteRange.GetItem(2 * i) as PdfNumber).IntValue, offset, count);
            offset += count;
        }
        return buffer;
    }

    /// <summary>
    /// Saves and restores the stream position around the read, so other code reading sourceStream
    /// is not moved; returns the count from this single Read call.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long originalPosition = sourceStream.Position;
        sourceStream.Seek((long)position, SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, offset, count);
        sourceStream.Seek(originalPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Always creates a new empty collection, replacing any cached one, and makes the catalog's
    /// names tree use it for embedded files, creating the names tree first when it is absent.
    /// </summary>
    public PdfAttachmentCollection GetOrCreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNamesIfNone();
        Catalog.Names.EmbeddedFiles = attachments;
        return attachments;
    }

    /// <summary>
    /// Always creates a new empty collection and points the catalog entry at it, so any outline
    /// loaded earlier is no longer referenced from the catalog.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        int key = 4;
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.GetString("", key), new PdfReference((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        PdfCrossTable originalCrossTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // PrepareSave runs before the choice below, whichever way the document is written.
            PrepareSave();
            // A full rewrite is needed when encryption was turned on or off, the encryptor
            // changed, incremental update is disabled, or the header version differs from
            // FileStructure.Version; GetVersion(false) re-reads the header without changing
            // IncrementalUpdate.
            if (Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.HasChanged)
                || !FileStructure.IncrementalUpdate
                || GetVersion(false) != FileStructure.Version)
            {
                // A fresh cross table with the same object count and encryption dictionary is used
                // only for this write; the finally block puts the original back even when writing
                // throws, so the document keeps its loaded objects.
                originalCrossTable = CrossTable;
                SetCrossTable(new PdfCrossTable(originalCrossTable.Count, originalCrossTable.EncryptionDictionary));
                CrossTable.Document = this;
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    SetCrossTable(originalCrossTable);
                }
            }
            else
            {
                // Incremental path: the original bytes are written out unchanged first, and the
                // update is appended after them.
                CopyOriginalContent(writer);
                WriteDocument(writer);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is at least one field to add and the document has none
        // yet.
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, which brings the page and its destinations into this
    /// document.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
    {
        PdfPageBase clonedPage = Pages.ImportPage(document, page, destinations);
        return clonedPage;
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Built on first use from the trailer's information entry; when that entry is absent,
            // the base class supplies the information object. ReadDocumentInformation usually
            // fills the field during loading already.
            int key = 7;
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary information = PdfCrossTable.Dereference(trailer.GetItem(PdfNamedAction.GetString("", key))) as PdfDictionary;
                if (information == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(information, Catalog);
                }
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Creates a form when none exists, so unlike Form this never returns null.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            CreateForm();
        }
        return Form;
    }

    /// <summary>
    /// Disposes managed resources and stops the finalizer, which would otherwise repeat the
    /// cleanup.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The cast only selects the base-typed Dispose, which is virtual, so the override above runs.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    /// <summary>
    /// Marks the document disposed before anything else, so a second call returns at once. Page
    /// renderers are disposed only when called from Dispose, the source stream is closed only when
    /// this object opened it, and the stream, form, pages and bookmarks references are cleared in
    /// every case.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        if (closeStream && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }
        sourceStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections and lets the base class close before disposing; CheckEncryption also
    /// uses this to release the document after a wrong password.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy: the clone shares the cross table, source stream and
    /// collections, so disposing either copy closes a stream that the other still uses.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Ensures the catalog has a page-label dictionary and gives it a fresh number array. For each
    /// kid of the root page-tree node it adds the index of that kid's first page, then the label
    /// element from pageNumbers at the same position, or a default PdfPageNumber. With kids of 3
    /// and 2 pages the array becomes 0, label 1, 3, label 2.
    /// </summary>
    internal void BuildPageTree()
    {
        int key = 19;
        PdfDictionary pageLabels = Catalog.GetItem(PdfNamedAction.GetString("", key)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetItem(PdfNamedAction.GetString("", key), pageLabels);
        }
        PdfArray numbers = new PdfArray();
        pageLabels.SetItem(PdfNamedAction.GetString("", key), numbers);
        IPdfPrimitive pagesEntry = Catalog.GetItem(PdfNamedAction.GetString("", key));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetItem(PdfNamedAction.GetString("", key)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            numbers.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.GetItem(i) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetItem(PdfNamedAction.GetString("", key)) as PdfArray;
            // The running index grows by the size of each kid's own array, so every kid is read as
            // an intermediate node and not as a single page.
            pageIndex += kidPages.Count;
            numbers.Add(((IPdfWrapper)number).Element);
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    /// <summary>
    /// The stream must be readable and seekable because the cross table, version check and
    /// signature reads all seek in it. The order matters: the cross table gives the trailer that
    /// CheckEncryption reads, CheckEncryption installs the encryptor before the catalog is built,
    /// and ReadDocumentInformation needs the catalog's metadata.
    /// </summary>
    private void Load(Stream stream)
    {
        int key = 6;
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.GetString("", key), PdfNamedAction.GetString("", key));
        }
        sourceStream = stream;
        PdfStreamState streamState = new PdfStreamState();
        SetStreamState(streamState);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream);
        crossTable.Document = this;
        SetCrossTable(crossTable);
        isEncrypted = CheckEncryption();
        SetCatalog(CreateCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadTaggedState();
    }

    /// <summary>
    /// Copies a boolean from a catalog dictionary into FileStructure.TaggedPdf when both the
    /// dictionary and the entry are present; otherwise the flag keeps its current value.
    /// </summary>
    private void ReadTaggedState()
    {
        int key = 13;
        PdfDictionary markInfo = CrossTable.DocumentCatalog.GetItem(PdfNamedAction.GetString("", key)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.GetString("", key)))
        {
            PdfBoolean marked = markInfo.GetItem(PdfNamedAction.GetString("", key)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    /// <summary>
    /// Loading passes true so that a 1.2 header turns off incremental update.
    /// </summary>
    private void ReadVersion()
    {
        FileStructure.Version = GetVersion(true);
    }

    /// <summary>
    /// Returns 1.5 when the first line lacks the expected prefix, when no second line follows, or
    /// when the second line is not one of the eight known strings. Only index 2, which maps to 1.2,
    /// can change FileStructure, and only when updateStructure is true.
    /// </summary>
    private PdfVersion GetVersion(bool updateStructure)
    {
        int key = 19;
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(sourceStream);
        reader.Position = 0L;
        string line = reader.ReadLine();
        if (!line.StartsWith(PdfNamedAction.GetString("", key)))
        {
            return version;
        }
        line = reader.ReadLine();
        if (line == null)
        {
            return version;
        }
        if (versionKeys == null)
        {
            Dictionary<string, int> keys = new Dictionary<string, int>(8);
            keys.Add(PdfNamedAction.GetString("", key), 0);
            keys.Add(PdfNamedAction.GetString("", key), 1);
            keys.Add(PdfNamedAction.GetString("", key), 2);
            keys.Add(PdfNamedAction.GetString("", key), 3);
            keys.Add(PdfNamedAction.GetString("", key), 4);
            keys.Add(PdfNamedAction.GetString("", key), 5);
            keys.Add(PdfNamedAction.GetString("", key), 6);
            keys.Add(PdfNamedAction.GetString("", key), 7);
            versionKeys = keys;
        }
        int index;
        if (!versionKeys.TryGetValue(line, out index))
        {
            return version;
        }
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
                if (updateStructure)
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
        return version;
    }

    /// <summary>
    /// Wraps the cross table's catalog dictionary and registers the wrapper for the existing
    /// reference, so lookups of that reference find the wrapper; then it checks for pending
    /// changes.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
        {
            CheckPendingChanges(catalogDictionary);
        }
        return catalog;
    }

    /// <summary>
    /// Looks at one catalog entry, indirect or direct, and sets HasPendingChanges when its
    /// dictionary holds either of two keys. The second entry is checked the same way only if the
    /// first did not already set the flag. Nothing here clears the flag.
    /// </summary>
    private void CheckPendingChanges(PdfDictionary catalog)
    {
        int key = 4;
        if (catalog.ContainsKey(PdfNamedAction.GetString("", key)))
        {
            if (catalog.GetItem(PdfNamedAction.GetString("", key)) is PdfReference)
            {
                PdfReference reference = catalog.GetItem(PdfNamedAction.GetString("", key)) as PdfReference;
                PdfDictionary dictionary = reference.Object as PdfDictionary;
                if (dictionary != null)
                {
                    if (dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
                    {
                        HasPendingChanges = true;
                    }
                    else if (dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
                    {
                        HasPendingChanges = true;
                    }
                }
            }
            else if (catalog.GetItem(PdfNamedAction.GetString("", key)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.GetItem(PdfNamedAction.GetString("", key)) as PdfDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
                {
                    HasPendingChanges = true;
                }
                else if (dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
                {
                    HasPendingChanges = true;
                }
            }
        }
        if (HasPendingChanges || !catalog.ContainsKey(PdfNamedAction.GetString("", key)))
        {
            return;
        }
        if (catalog.GetItem(PdfNamedAction.GetString("", key)) is PdfReference)
        {
            PdfReference reference = catalog.GetItem(PdfNamedAction.GetString("", key)) as PdfReference;
            PdfDictionary dictionary = reference.Object as PdfDictionary;
            if (dictionary != null)
            {
                if (dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
                {
                    HasPendingChanges = true;
                }
                else if (dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
                {
                    HasPendingChanges = true;
                }
            }
        }
        else if (catalog.GetItem(PdfNamedAction.GetString("", key)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.GetItem(PdfNamedAction.GetString("", key)) as PdfDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
            {
                HasPendingChanges = true;
            }
            else if (dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
            {
                HasPendingChanges = true;
            }
        }
    }

    /// <summary>
    /// Reads the trailer's information entry; a reference is dereferenced directly, and any other
    /// value is first wrapped in a new PdfReference.
    /// </summary>
    private void ReadDocumentInformation()
    {
        int key = 12;
        PdfDictionary information = null;
        IPdfPrimitive infoEntry = CrossTable.Trailer.GetItem(PdfNamedAction.GetString("", key));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                information = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                information = PdfCrossTable.Dereference(reference) as PdfDictionary;
            }
        }
        // Only for encrypted files with XMP metadata in the catalog: entries that already exist in
        // the information dictionary are overwritten with the non-empty XMP value when the two
        // differ, covering producer, first title value, creator, creator tool and the two dates.
        // Missing entries are not added.
        if (information != null && isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;
            if (information.ContainsKey(PdfNamedAction.GetString("", key))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (information.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value)
            {
                information.SetItem(PdfNamedAction.GetString("", key), new PdfString(metadata.PDFSchema.Producer));
            }
            if (information.ContainsKey(PdfNamedAction.GetString("", key))
                && metadata.DublinCoreSchema.Title.Values != null
                && metadata.DublinCoreSchema.Title.Values[0] != string.Empty
                && metadata.DublinCoreSchema.Title.Values[0] != (information.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value)
            {
                information.SetItem(PdfNamedAction.GetString("", key), new PdfString(metadata.DublinCoreSchema.Title.Values[0]));
            }
            if (information.ContainsKey(PdfNamedAction.GetString("", key))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Creator.Value != string.Empty
                && metadata.DublinCoreSchema.Creator.Value != (information.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value)
            {
                information.SetItem(PdfNamedAction.GetString("", key), new PdfString(metadata.DublinCoreSchema.Creator.Value));
            }
            if (information.ContainsKey(PdfNamedAction.GetString("", key))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (information.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value)
            {
                information.SetItem(PdfNamedAction.GetString("", key), new PdfString(metadata.BasicSchema.CreatorTool));
            }
            if (information.ContainsKey(PdfNamedAction.GetString("", key))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (information.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value)
            {
                DateTime createDate = metadata.BasicSchema.CreateDate;
                // The date is written back through a fixed format string, not through the
                // DateTime.ToString() text used in the comparison.
                information.SetItem(PdfNamedAction.GetString("", key), new PdfString(createDate.ToString(PdfNamedAction.GetString("", key))));
            }
            if (information.ContainsKey(PdfNamedAction.GetString("", key))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (information.GetItem(PdfNamedAction.GetString("", key)) as PdfString).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.ModifyDate;
                information.SetItem(PdfNamedAction.GetString("", key), new PdfString(modifyDate.ToString(PdfNamedAction.GetString("", key))));
            }
        }
        if (information != null)
        {
            // The wrapper is registered for the original dictionary, so references to it find the
            // wrapper when the document is saved.
            documentInformation = new PdfDocumentInformation(information, Catalog);
            PdfObjects.ReregisterReference(information, ((IPdfWrapper)documentInformation).Element);
        }
    }

    /// <summary>
    /// Returns false without touching security when the cross table has no encryption dictionary.
    /// Otherwise the trailer must carry an ID array, whose first string is used with the password
    /// check; a missing ID raises PdfDocumentException.
    /// </summary>
    private bool CheckEncryption()
    {
        int key = 9;
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptionDictionary;
        if (encryptDictionary != null)
        {
            if (openPassword == null)
            {
                openPassword = string.Empty;
            }
            IPdfPrimitive idEntry = trailer.GetItem(PdfNamedAction.GetString("", key));
            if (idEntry == null)
            {
                throw new PdfDocumentException(PdfNamedAction.GetString("", key));
            }
            PdfArray ids = idEntry as PdfArray;
            PdfString firstId = ids.GetItem(0) as PdfString;
            encrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            if (encryptDictionary.ContainsKey(PdfNamedAction.GetString("", key)))
            {
                encryptor.EncryptMetadata = (encryptDictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfBoolean).Value;
            }
            encryptor.ReadFromDictionary(encryptDictionary);
            // On a wrong password the document is closed, which releases an owned stream, before
            // the exception is thrown.
            if (!encryptor.CheckPassword(openPassword, firstId))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.GetString("", key));
            }
            // After a successful check the encryptor goes both into the document's security
            // settings and onto the cross table, which is then used to read the remaining objects.
            encryptDictionary.Encrypt = false;
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            SetSecurity(security);
            CrossTable.Encryptor = encryptor;
        }
        return encrypted;
    }

    /// <summary>
    /// Uses the dictionary of one catalog entry when it has a fields array; when that array is
    /// absent or empty and the catalog has a second entry, that entry's dictionary is returned
    /// instead, even if it is null.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        int key = 16;
        PdfCatalog catalog = Catalog;
        PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.GetString("", key))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.GetString("", key)))
        {
            fields = formDictionary.GetItem(PdfNamedAction.GetString("", key)) as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.GetString("", key)) && fields.Count == 0)
        {
            formDictionary = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.GetString("", key))) as PdfDictionary;
        }
        return formDictionary;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        int key = 4;
        PdfCatalog catalog = Catalog;
        PdfDictionary attachmentsDictionary = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.GetString("", key))) as PdfDictionary;
        return attachmentsDictionary;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.Document = this;
        // Page labels are rebuilt before the cross table is saved, so the new labels are written
        // with the other objects.
        if (hasPageNumbers)
        {
            BuildPageTree();
        }
        CrossTable.Save(writer);
        // A new cross-reference writer is registered on the document after each write.
        PdfCrossReferenceWriter crossReferenceWriter = new PdfCrossReferenceWriter(writer);
        SetCrossReferenceWriter(crossReferenceWriter);
    }

    /// <summary>
    /// Reads the whole source stream in one call and writes it out, so an incremental update starts
    /// after the complete original file; the cast to int limits this to sources below int.MaxValue
    /// bytes.
    /// </summary>
    private void CopyOriginalContent(PdfWriter writer)
    {
        long length = sourceStream.Length;
        byte[] data = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole stream, steps back from the last byte past every zero byte, and copies what
    /// remains into a new MemoryStream. For 10 bytes ending in three zeros, 7 bytes are kept. The
    /// input stream is disposed, so the caller's stream cannot be used afterwards.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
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
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        stream.Dispose();
        return result;
    }
}
