/*
 * Opens an existing PDF from a path, a byte array or a stream, reads its cross-reference data,
 * security, catalog, document information and header version, and then serves lazily built forms,
 * bookmarks, attachments and signature data from it. Changes are written back either as a full
 * rewrite or as an update appended to the original bytes. The path-only, array-only and plain
 * stream constructors load a MemoryStream copy with trailing zero bytes removed, while every
 * constructor taking a password loads the given stream as it is. Whichever stream Load receives
 * becomes fileStream, which version detection, CopyOriginal and the signature byte-range reads all
 * go back to. Load must run first and in its fixed order, since each step uses what the earlier
 * steps installed. Several getters cache their results in fields, and ReleaseResources clears some
 * of those fields.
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

/// <summary>
/// Represents a document loaded from existing pdf data.
/// </summary>
internal partial class PdfNorvoTor : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Reports the flag that CheckDirtyEntries raises while the catalog is read; nothing in this
    /// file lowers it again.
    /// </summary>
    internal bool GetDirtyFlag()
    {
        return dirtyFlag;
    }

    internal void SetDirtyFlag(bool value)
    {
        dirtyFlag = value;
    }

    /// <summary>
    /// Returns only the pageNumber field; values passed to SetPageNumber go into
    /// pageNumberCollection instead, so they never show up here.
    /// </summary>
    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// Each call appends another entry rather than replacing one, and BuildPageTree reads the
    /// entries by kid index. Setting pageNumbersModified makes WriteDocument rebuild the number
    /// tree on the next save or update.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        // The collection is created on the first call, so it is non-null whenever
        // pageNumbersModified is true, which BuildPageTree depends on.
        if (pageNumberCollection == null)
        {
            pageNumberCollection = new PdfPageNumberCollection();
        }
        pageNumbersModified = true;
        pageNumberCollection.Add(value);
    }

    /// <summary>
    /// Constructors only record this value after their chained constructor has already loaded the
    /// document; decryption during Load uses encryptionPassword, not this field.
    /// </summary>
    internal string GetOpenPassword()
    {
        return openPassword;
    }

    internal void SetOpenPassword(string value)
    {
        openPassword = value;
    }

    /// <summary>
    /// Built once and then cached. When the catalog has a names dictionary, that dictionary is
    /// wrapped; otherwise CreateAttachments makes and attaches an empty collection. Either way, the
    /// result is never null after the first call.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        if (attachments == null)
        {
            PdfDictionary names = GetNamesDictionary();
            if (names != null)
            {
                attachments = new PdfAttachmentCollection(names, CrossTable);
                Catalog.ᜀ(attachments);
            }
            else
            {
                CreateAttachments();
            }
        }
        return attachments;
    }

    public override LanvoDex.Graphics.PdfColorSpace GetColorSpace()
    {
        // Only GrayScale, RGB and CMYK are reported as stored; any other stored value reads back
        // as RGB.
        if (colorSpace != LanvoDex.Graphics.PdfColorSpace.GrayScale && colorSpace != LanvoDex.Graphics.PdfColorSpace.RGB && colorSpace != LanvoDex.Graphics.PdfColorSpace.CMYK)
        {
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        else
        {
            return colorSpace;
        }
    }

    public override void SetColorSpace(LanvoDex.Graphics.PdfColorSpace value)
    {
        // SetColorSpace follows the same rule: any value other than the three kept spaces is
        // stored as RGB, so a later get returns RGB.
        if (value != LanvoDex.Graphics.PdfColorSpace.GrayScale && value != LanvoDex.Graphics.PdfColorSpace.RGB && value != LanvoDex.Graphics.PdfColorSpace.CMYK)
        {
            colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        else
        {
            colorSpace = value;
        }
    }

    public bool GetFlattened()
    {
        return isFlattened;
    }

    public void SetFlattened(bool value)
    {
        isFlattened = value;
    }

    public override PdfForm GetFormWidget()
    {
        // The form is cached only once the result is non-null. With no form dictionary and the
        // document not flattened, formWidget stays null and null is returned, so each later call
        // looks again.
        if (formWidget == null)
        {
            PdfDictionary formDictionary = GetAcroFormDictionary();
            if (formDictionary != null)
            {
                formWidget = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.ᜀ(formWidget);
                // The page pass runs only while the static PdfPageBase.qfo is false. It walks the
                // pages of the document reached from the form's CrossTable and calls qgx on each
                // page that is a PdfPageWidget; other page types are left alone.
                if (!PdfPageBase.qfo)
                {
                    for (int i = 0; i < (formWidget.CrossTable.ᜍ() as PdfNorvoTor).Pages.Count; i++)
                    {
                        if ((formWidget.CrossTable.ᜍ() as PdfNorvoTor).Pages[i] is PdfPageWidget)
                        {
                            ((formWidget.CrossTable.ᜍ() as PdfNorvoTor).Pages[i] as PdfPageWidget).qgx();
                        }
                    }
                }
            }
            else if (GetFlattened())
            {
                // For a flattened document without a form dictionary, an empty form is created and
                // stored in the catalog under a key from PdfNamedAction.b. SetFlattened must
                // therefore be called before the first get for this branch to run.
                formWidget = new PdfFormWidget(CrossTable);
                Catalog.ᜁ(PdfNamedAction.b("", 15), new PdfReferenceHolder(formWidget));
                Catalog.ᜀ(formWidget);
            }
        }
        return formWidget;
    }

    public override PdfBookmarkCollection GetBookmarks()
    {
        // Cached on first use. An existing catalog entry is resolved to a dictionary and wrapped;
        // otherwise CreateBookmarks stores a new empty collection in the catalog.
        if (bookmarkCollection == null)
        {
            if (Catalog.ᜆ(PdfNamedAction.b("", 6)))
            {
                PdfDictionary outlines = PdfObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 6))) as PdfDictionary;
                bookmarkCollection = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarkCollection.ᜈ();
            }
            else
            {
                bookmarkCollection = CreateBookmarks();
            }
        }
        return bookmarkCollection;
    }

    /// <summary>
    /// Sets the conformance that the PDF file should stick to.
    /// </summary>
    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        // Setting None clears the stored level, so the next GetConformanceLevel call detects the
        // level from the file again; any other value is returned by the getter as it is.
        this.conformanceLevel = value;
    }

    public override PdfConformanceLevel GetConformanceLevel()
    {
        // A non-None level is returned without reading the file, whether it was set explicitly or
        // found by an earlier call.
        if (conformanceLevel != PdfConformanceLevel.None)
        {
            return conformanceLevel;
        }

        // The first source is an array entry of the catalog. Each dictionary in it is checked,
        // non-dictionary items are skipped, and the first match ends the loop. One match gives
        // Pdf_A1B; the other gives Pdf_X1A2001, but only when the document information dictionary
        // also holds the matching string.
        PdfArray outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 15)) as PdfArray;
        if (outputIntents != null)
        {
            for (int index = 0; index < outputIntents.ᜈ(); index++)
            {
                PdfDictionary intent = outputIntents.ᜂ(index) as PdfDictionary;
                if (intent == null)
                {
                    continue;
                }
                XmpSchemaNode subtype = intent.ᜈ(PdfNamedAction.b("", 15)) as XmpSchemaNode;
                if (subtype.ᜅ() == PdfNamedAction.b("", 15))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.ᜅ() == PdfNamedAction.b("", 15) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 15)))
                {
                    PdfStringValue version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfStringValue;
                    if (version.ᜆ() == PdfNamedAction.b("", 15))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // When the array exists, any result other than Pdf_A1B, None included, is final here. A
        // Pdf_A1B found in the array must still be confirmed by the XMP scan below; if that scan
        // finds nothing, the level is reset to None.
        if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
        {
            return conformanceLevel;
        }

        string partName = PdfNamedAction.b("", 15);
        string conformanceName = PdfNamedAction.b("", 15);
        // The second source is the XMP packet. The children of each child of the root element are
        // checked, first for the two attributes and then for child elements carrying the same
        // values. The first hit sets Pdf_A1B, and foundPdfaid ends both loops.
        XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;
        bool foundPdfaid = false;
        foreach (XmlNode nsNode in root.ChildNodes)
        {
            foreach (XmlNode propNode in nsNode.ChildNodes)
            {
                XmlAttribute abtPart = propNode.Attributes[partName];
                XmlAttribute abtConf = propNode.Attributes[conformanceName];

                if (abtPart != null && abtConf != null && abtPart.Value == PdfNamedAction.b("", 15) && abtConf.Value == PdfNamedAction.b("", 15))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    foundPdfaid = true;
                    break;
                }

                if (propNode.InnerXml.Contains(PdfNamedAction.b("", 15)) && propNode[partName].InnerText == PdfNamedAction.b("", 15) && propNode[conformanceName].InnerText == PdfNamedAction.b("", 15))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    foundPdfaid = true;
                    break;
                }
            }
            if (foundPdfaid)
            {
                break;
            }
        }

        // Without an XMP match the result is None, even when the array pass gave Pdf_A1B. None is
        // not treated as a cached answer, so the next call scans the file again.
        if (!foundPdfaid)
        {
            conformanceLevel = PdfConformanceLevel.None;
        }
        return conformanceLevel;
    }

    /// <summary>
    /// Creates a new instance of the document class.
    /// </summary>
    /// <param name="filename">Path to the stored pdf file</param>
    public PdfNorvoTor(string filename)
        : this(GetInputStream(filename), true)
    {
        // filePath is what lets Update copy the saved bytes back to this file. isOpened marks
        // fileStream, here the trimmed memory copy, as owned, so ReleaseResources closes it.
        isOpened = true;
        filePath = filename;
    }

    /// <summary>
    /// Creates a new instance of the document class.
    /// </summary>
    /// <param name="filename">Path to the stored pdf file</param>
    /// <param name="password">Password for pdf file</param>
    public PdfNorvoTor(string filename, string password)
        : this(GetInputStream(filename), password)
    {
        // This path skips trimming. The FileStream opened by GetInputStream itself becomes
        // fileStream and stays open for the life of the document; setting isOpened lets
        // ReleaseResources close it.
        isOpened = true;
        this.SetOpenPassword(password);
        this.filePath = filename;
    }

    /// <summary>
    /// Creates a new instance of the document class.
    /// </summary>
    /// <param name="data">Byte data of the pdf file</param>
    public PdfNorvoTor(byte[] data)
        : this(GetInputStream(data), true)
    {
        // The caller's array is wrapped, read in full by TrimTrailingZeros and then disposed, so
        // the document keeps only the trimmed copy.
        isOpened = true;
    }

    /// <summary>
    /// Creates a new instance of the document class.
    /// </summary>
    /// <param name="data">Byte data of the pdf file</param>
    /// <param name="password">Password for pdf file</param>
    public PdfNorvoTor(byte[] data, string password)
        : this(GetInputStream(data), password)
    {
        // Unlike the array-only constructor, this one keeps the MemoryStream over the caller's
        // array as fileStream, with no trimming and no copy.
        this.SetOpenPassword(password);
        isOpened = true;
    }

    /// <summary>
    /// closeStream lets the path and array constructors dispose the stream they opened once its
    /// bytes are copied. From then on the document holds only the trimmed MemoryStream, which Load
    /// takes as fileStream.
    /// </summary>
    private PdfNorvoTor(Stream stream, bool closeStream)
    {
        tempStream = new MemoryStream();
        Stream stream2;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        stream2 = this.TrimTrailingZeros(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        this.Load(stream2);
    }

    /// <summary>
    /// Creates a new instance of the document class.
    /// </summary>
    /// <param name="stream">Stream provides the pdf data file.</param>
    public PdfNorvoTor(Stream stream)
    {
        tempStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        // The caller's stream is read in full but never disposed here, so the caller keeps
        // ownership of it. Only the trimmed copy belongs to the document, which is why isOpened is
        // set after Load.
        Stream stream2 = this.TrimTrailingZeros(stream);

        this.Load(stream2);
        isOpened = true;
    }

    /// <summary>
    /// Creates a new instance of the document class.
    /// </summary>
    /// <param name="stream">Stream provides the pdf data file.</param>
    /// <param name="password">Password for the pdf file.</param>
    public PdfNorvoTor(Stream stream, string password)
    {
        tempStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        // A null password is rejected here. The constructors without a password leave
        // encryptionPassword null, and InitializeSecurity replaces null with string.Empty.
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        // No copy is made: Load takes the caller's stream as fileStream, so it must stay open and
        // seekable while the document is used. isOpened is never set on this path, so
        // ReleaseResources leaves the stream open. encryptionPassword has to be assigned before
        // Load, because InitializeSecurity reads it.
        encryptionPassword = password;
        this.Load(stream);
    }

    /// <summary>
    /// Finalizer for the document class
    /// </summary>
    ~PdfNorvoTor()
    {
        // Passes false, so the page renderer loop in ReleaseResources is skipped; the stream is
        // still closed when the document owns it.
        ReleaseResources(false);
    }

    /// <summary>
    /// A null path throws ArgumentNullException, and a path that does not exist throws
    /// ArgumentException.
    /// </summary>
    private static Stream GetInputStream(string filePath)
    {
        if (filePath == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        if (!File.Exists(filePath))
        {
            throw new ArgumentException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
        }
        System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
        // Read-only files are opened for reading only. Any other file is first opened read-write
        // with FileShare.Read, and an IOException from that open falls back to a read-only open;
        // any other exception type reaches the caller.
        bool flag = (fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
        if (flag)
        {
            FileStream result = fileInfo.OpenRead();
            return result;
        }
        else
        {
            FileStream stream;
            try
            {
                stream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                stream = fileInfo.OpenRead();
            }
            return stream;
        }
    }

    private static Stream GetInputStream(Byte[] data)
    {
        // A null array throws ArgumentNullException; otherwise its bytes are exposed through a
        // MemoryStream for the constructors.
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        MemoryStream result = new MemoryStream(data);

        return result;
    }

    public void Update()
    {
        // Save first runs into tempStream, whose bytes are not read again in this method.
        // fileStream must then be writable. This holds for the MemoryStream copies made by the
        // path-only, array-only and plain stream constructors, but not for a FileStream opened
        // read-only.
        Save(tempStream);
        if (!fileStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 13));
        }
        using (PdfFileWriter updater = new PdfFileWriter(fileStream))
        {
            // In incremental mode, WriteDocument writes through the updater after it has been
            // given the value of updater.ᜅ(). Otherwise the updater is given 0, and Save writes
            // the whole document into fileStream.
            if (FileStructure.IncrementalUpdate)
            {
                updater.ᜁ(updater.ᜅ());
                WriteDocument(updater);
            }
            else
            {
                updater.ᜁ(0L);
                Save(fileStream);
            }

            // With a known path, the full contents of fileStream are buffered in one array sized
            // by Length cast to int and written from the start of that file. This is how a
            // document loaded from a path reaches the disk.
            if (!String.IsNullOrEmpty(filePath))
            {
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    int len = (int)fileStream.Length;
                    fileStream.Position = 0;
                    byte[] buffer = new byte[len];
                    fileStream.Read(buffer, 0, len);
                    stream.Write(buffer, 0, len);
                    stream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Initiates pdf form.
    /// </summary>
    public void InitializeForm()
    {
        // Does nothing when formWidget is already set. Otherwise it puts an empty form into the
        // catalog under a key from PdfNamedAction.b. AddFields and GetForm call it so that fields
        // always have a form to go into.
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 3), new PdfReferenceHolder(formWidget));
            Catalog.ᜀ(formWidget);
        }
    }

    internal override bool VerifySignature(string name)
    {
        // A null or empty name throws before any lookup is made.
        if (name == null || name == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 10));
        }
        PdfFormWidget lform = (PdfFormWidget)this.Form;
        // A form with no fields throws ApplicationException. This check and the not-found check
        // below sit outside the try, so they are not turned into ArgumentException.
        if (lform != null && (lform.FieldsWidget == null || lform.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 10));
        }

        PdfSignatureFieldWidget sigField = FindSignatureField(lform, name);

        if (sigField == null)
        {
            throw new ApplicationException(String.Format(PdfNamedAction.b("", 10), name));
        }
        PdfDictionary fieldDictionary = sigField.Dictionary;
        try
        {
            PdfDictionary sigDict;
            // The signature entry may be an indirect reference or an inline dictionary, and both
            // are resolved into sigDict. A missing or non-dictionary entry returns false instead
            // of throwing.
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) is PdfReferenceHolder)
            {
                sigDict = (fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
            }
            else
            {
                sigDict = fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfDictionary;
            }
            if (sigDict == null)
            {
                return false;
            }

            // The byte-range array is read from sigDict, with a second lookup when the first does
            // not give an array.
            PdfArray byteRange = sigDict.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
            if (byteRange == null)
            {
                byteRange = sigDict.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
            }
            byte[] cont = ReadByteRange(byteRange);

            // If the field after this one in FieldsWidget has the entry compared below, and that
            // entry's string differs from name, the bytes come from a byte range read from the
            // next field's dictionary. The check itself still runs through this field's sigDict.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(lform, name);
            PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
            if (nextDictionary != null && nextDictionary.ᜈ(PdfNamedAction.b("", 10)) != null
                && (nextDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfStringValue).ᜆ() != name)
            {
                byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
                if (byteRange == null)
                {
                    byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
                }
                byte[] cont1 = ReadByteRange(byteRange);
                return PdfSignatureHelper.ᜀ(sigDict).ᜀ(cont1);
            }
            return PdfSignatureHelper.ᜀ(sigDict).ᜀ(cont);
        }
        catch (Exception)
        {
            throw new ArgumentException(String.Format(PdfNamedAction.b("", 10), name));
        }
    }

    /// <summary>
    /// Finds the signature field with the given name.
    /// </summary>
    /// <returns>The signature field, or null if none matches.</returns>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
    {
        // Scans FieldsWidget in order and returns the first signature field whose
        // Signature.SignatureName equals name or whose field-dictionary string entry equals it.
        // Other field types are skipped. form must be non-null for the loop to run.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget sigField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sigField == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = sigField.Dictionary;
            if (sigField.Signature != null && sigField.Signature.SignatureName == name)
            {
                return sigField;
            }
            if (fieldDictionary != null && fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfStringValue).ᜆ() == name)
            {
                return sigField;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as any signature field has an array entry holding a dictionary with the
    /// matching string value. Otherwise the answer depends only on whether the resolved catalog
    /// dictionary holds a certain key.
    /// </summary>
    internal bool ContainsSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)this.Form;
        // A form whose field list is missing or empty throws, rather than returning false.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 6));
        }
        for (int counter = 0; counter < form.FieldsWidget.Count; counter++)
        {
            PdfSignatureFieldWidget sigField = form.FieldsWidget[counter] as PdfSignatureFieldWidget;
            if (sigField == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = sigField.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", 6)))
            {
                continue;
            }
            PdfArray references = PdfObjectResolver.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", 6))) as PdfArray;
            // The foreach casts each element of the array to PdfDictionary, so every element must
            // be a dictionary.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 6))
                    && (PdfObjectResolver.ᜂ(reference.ᜈ(PdfNamedAction.b("", 6))) as PdfStringValue).ᜆ() == PdfNamedAction.b("", 6))
                {
                    return true;
                }
            }
        }

        PdfDictionary permissions = PdfObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 6))) as PdfDictionary;
        if (permissions == null || !permissions.ᜆ(PdfNamedAction.b("", 6)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Applies the same test as ContainsSignatures, but removes each matching signature field from
    /// FieldsWidget instead of returning. Afterwards, if the resolved catalog dictionary holds the
    /// key, it passes that key to ᜇ.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 13));
        }
        for (int counter = 0; counter < form.FieldsWidget.Count; counter++)
        {
            PdfSignatureFieldWidget sigField = form.FieldsWidget[counter] as PdfSignatureFieldWidget;
            if (sigField == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = sigField.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", 13)))
            {
                continue;
            }
            PdfArray references = PdfObjectResolver.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", 13))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 13))
                    && (PdfObjectResolver.ᜂ(reference.ᜈ(PdfNamedAction.b("", 13))) as PdfStringValue).ᜆ() == PdfNamedAction.b("", 13))
                {
                    form.FieldsWidget.Remove(sigField);
                }
            }
        }

        PdfDictionary permissions = PdfObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 13))) as PdfDictionary;
        if (permissions.ᜆ(PdfNamedAction.b("", 13)))
        {
            permissions.ᜇ(PdfNamedAction.b("", 13));
        }
    }

    /// <summary>
    /// Finds the signature field following the one with the given name.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string name)
    {
        // Matches by the dictionary string first and then by SignatureName. On a match it returns
        // the next entry cast to PdfSignatureFieldWidget, or the match itself when the match is
        // last. With fields [SigA, SigB, Text], name A gives SigB, and name B gives null because
        // Text is not a signature field. An unmatched name returns whatever the last loop step
        // cast, which here is also null.
        PdfSignatureFieldWidget sigField = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            sigField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sigField == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = sigField.Dictionary;
            bool matches = fieldDictionary != null && fieldDictionary.ᜈ(PdfNamedAction.b("", 1)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", 1)) as PdfStringValue).ᜆ() == name;
            if (!matches)
            {
                matches = sigField.Signature != null && sigField.Signature.SignatureName == name;
            }
            if (matches)
            {
                if (i == form.FieldsWidget.Count - 1)
                {
                    return sigField;
                }
                return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            }
        }
        return sigField;
    }

    /// <summary>
    /// Uses the same matching as FindNextSignatureField, and the first hit wins. The bytes come
    /// from the helper built on that field's signature dictionary. null means no field matched,
    /// while a failure for a matched field is reported as ArgumentException.
    /// </summary>
    internal byte[] GetSignatureBytes(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 15));
        }
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 15));
        }
        for (int counter = 0; counter < form.FieldsWidget.Count; counter++)
        {
            PdfSignatureFieldWidget sigField = form.FieldsWidget[counter] as PdfSignatureFieldWidget;
            if (sigField == null)
            {
                continue;
            }
            PdfDictionary obj = sigField.Dictionary;
            bool matches = obj != null && obj.ᜈ(PdfNamedAction.b("", 15)) != null
                && (obj.ᜈ(PdfNamedAction.b("", 15)) as PdfStringValue).ᜆ() == name;
            if (!matches)
            {
                matches = sigField.Signature != null && sigField.Signature.SignatureName == name;
            }
            if (!matches)
            {
                continue;
            }
            try
            {
                PdfDictionary sigDict;
                if (obj.ᜈ(PdfNamedAction.b("", 15)) is PdfReferenceHolder)
                {
                    sigDict = (obj.ᜈ(PdfNamedAction.b("", 15)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
                }
                else
                {
                    sigDict = obj.ᜈ(PdfNamedAction.b("", 15)) as PdfDictionary;
                }
                return PdfSignatureHelper.ᜀ(sigDict).ᜄ();
            }
            catch
            {
                throw new ArgumentException(String.Format(PdfNamedAction.b("", 15), name));
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetSignatureBytes, this method matches only through the field-dictionary string and
    /// never through Signature.SignatureName, so a field known only by SignatureName yields null
    /// here.
    /// </summary>
    internal byte[] GetSignedDataBytes(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 2));
        }
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 2));
        }
        for (int counter = 0; counter < form.FieldsWidget.Count; counter++)
        {
            PdfSignatureFieldWidget sigField = form.FieldsWidget[counter] as PdfSignatureFieldWidget;
            if (sigField == null)
            {
                continue;
            }
            PdfDictionary obj = sigField.Dictionary;
            if (obj == null || obj.ᜈ(PdfNamedAction.b("", 2)) == null
                || (obj.ᜈ(PdfNamedAction.b("", 2)) as PdfStringValue).ᜆ() != name)
            {
                continue;
            }
            try
            {
                PdfDictionary sigDict;
                if (obj.ᜈ(PdfNamedAction.b("", 2)) is PdfReferenceHolder)
                {
                    sigDict = (obj.ᜈ(PdfNamedAction.b("", 2)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
                }
                else
                {
                    sigDict = obj.ᜈ(PdfNamedAction.b("", 2)) as PdfDictionary;
                }
                // The result is whatever ᜎ returns for a string entry of the signature dictionary;
                // a signature reference that resolves to something other than a dictionary ends in
                // the catch.
                return (sigDict.ᜈ(PdfNamedAction.b("", 2)) as PdfStringValue).ᜎ();
            }
            catch
            {
                throw new ArgumentException(String.Format(PdfNamedAction.b("", 2), name));
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the array as pairs, entry 2j being a start offset and entry 2j+1 a byte count, and
    /// joins the pieces in order; an odd last entry is dropped by the integer division. Example:
    /// [0, 100, 300, 50] against a 400-byte fileStream gives a 150-byte buffer holding bytes 0 to
    /// 99 followed by bytes 300 to 349.
    /// </summary>
    private byte[] ReadByteRange(PdfArray objArray)
    {
        long Length = 0;
        long sourceLength = fileStream.Length;
        for (int j = 0; j < objArray.ᜈ() / 2; j++)
        {
            int start = ((objArray.ᜂ(2 * j) as PdfNumber)).ᜀ();
            int count = ((objArray.ᜂ(2 * j + 1) as PdfNumber)).ᜀ();
            // Every pair is checked before anything is allocated. A negative value, or a piece
            // ending past the stream, throws; the sum is taken in long, so start plus count cannot
            // overflow int.
            if (start < 0 || count < 0 || (long)start + count > sourceLength)
            {
                throw new ArgumentOutOfRangeException("objArray");
            }
            Length = Length + count;
        }
        // The total must also fit within the stream length, which bounds the size of the buffer.
        if (Length > sourceLength)
        {
            throw new ArgumentOutOfRangeException("objArray");
        }
        byte[] buf = new byte[(int)Length];
        int offset = 0;
        for (int i = 0; i < objArray.ᜈ() / 2; i++)
        {
            this.ReadFromSource(buf, ((objArray.ᜂ(2 * i) as PdfNumber)).ᜀ(), offset, ((objArray.ᜂ(2 * i + 1) as PdfNumber)).ᜀ());
            // offset advances by each count, so the pieces sit back to back in buf.
            offset += ((objArray.ᜂ(2 * i + 1) as PdfNumber)).ᜀ();
        }
        return buf;
    }

    private int ReadFromSource(byte[] buff, int start, int Offset, int total)
    {
        // Seeks to start, reads into buff at Offset and then restores the earlier position, so
        // other readers of fileStream keep their place. The number of bytes actually read is
        // returned.
        long pos = fileStream.Position;
        fileStream.Seek(start, System.IO.SeekOrigin.Begin);
        int read = fileStream.Read(buff, Offset, total);
        fileStream.Seek(pos, System.IO.SeekOrigin.Begin);
        return read;
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection with a new empty one and attaches it through the catalog,
        // so calling this directly drops the earlier collection from this object.
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Stores a new empty collection in the catalog under a key from PdfNamedAction.b and
        // caches it, replacing any earlier one.
        bookmarkCollection = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 14), new PdfReferenceHolder(bookmarkCollection));

        return bookmarkCollection;
    }

    public override void Save(Stream stream)
    {
        using (PdfFileWriter updater = new PdfFileWriter(stream))
        {
            ᜥ();
            // A full rewrite is needed when encryption was turned on or off since loading, when
            // the encrypted document's Encryptor.nri() is true, when incremental update is off, or
            // when the header version read again from fileStream differs from
            // FileStructure.Version. DetectVersion(false) leaves IncrementalUpdate unchanged.
            // Example: a header that maps to case 2 turned IncrementalUpdate off during Load, so
            // such a file is always rewritten.
            bool rewrite = Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.nri())
                || !FileStructure.IncrementalUpdate
                || DetectVersion(false) != FileStructure.Version;
            if (rewrite)
            {
                // The rewrite runs against a new PdfObjectResolver built from the current one. The
                // finally block puts the original back, so the loaded document can still be read
                // after the save, whether the save succeeds or throws.
                PdfObjectResolver crossTable = CrossTable;
                base.ᜀ(new PdfObjectResolver(crossTable.ᜉ(), crossTable.ᜇ()));
                CrossTable.ᜂ(this);
                try
                {
                    WriteDocument(updater);
                }
                finally
                {
                    base.ᜀ(crossTable);
                }
            }
            else
            {
                // Appending: the original bytes are written first, and WriteDocument adds the new
                // objects after them.
                this.CopyOriginal(updater);
                WriteDocument(updater);
            }
        }
    }

    /// <summary>
    /// Adds collection of the fields to the PDF document.
    /// </summary>
    /// <param name="doc">The Document to which fields should be added.</param>
    /// <param name="page">The Page on which fields should be added.</param>
    /// <param name="fields">List of the fields.</param>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        // An empty list changes nothing. Otherwise a form is created if none exists, and each
        // field is added in list order on the given page.
        if (fields.Count > 0 && this.Form == null)
        {
            InitializeForm();
        }
        for (int i = 0, count = fields.Count; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    /// <summary>
    /// Clones the given page.
    /// </summary>
    /// <param name="doc">The clone of the Document to be used.</param>
    /// <param name="page">The page to clone.</param>
    /// <param name="outlines">The outlines to be kept with the page.</param>
    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> outlines)
    {
        return Pages.ᜀ(doc, page, outlines);
    }

    public override PdfDocumentInformation GetDocumentInformation()
    {
        // Load usually fills documentInformation already, through SyncDocumentInformation. If it
        // did not, the trailer's entry is resolved, and when that is not a dictionary the base
        // implementation supplies the value. Either result is cached.
        if (documentInformation == null)
        {
            PdfDictionary trailer = CrossTable.ᜋ();
            PdfDictionary infoDictionary = PdfObjectResolver.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 16))) as PdfDictionary;
            if (infoDictionary != null)
            {
                documentInformation = new PdfDocumentInformation(infoDictionary, Catalog);
            }
            else
            {
                documentInformation = base.GetDocumentInformation();
            }
        }
        return documentInformation;
    }

    internal override PdfForm GetForm()
    {
        // Creates an empty form when Form is not a PdfFormWidget, then returns Form.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            InitializeForm();
        }
        return Form;
    }

    public override void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    private void ReleaseResources(bool disposing)
    {
        // isDisposed makes every call after the first do nothing.
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;
        // Page renderers are disposed only on the disposing path.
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
                page = null;
            }
        }
        // fileStream is closed only when isOpened marks it as owned, so a stream given to the
        // password stream constructor is left to its caller. The reference is dropped in either
        // case.
        if (isOpened && fileStream != null)
        {
            fileStream.Close();
            fileStream.Dispose();
        }
        fileStream = null;
        formWidget = null;
        MPages = null;
        bookmarkCollection = null;
    }

    public override void Close(bool disposing)
    {
        // Clears m_sections and runs the base close before Dispose. InitializeSecurity calls this
        // with true when the password is rejected.
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow: the copy shares fileStream, the cross table and every cached
        // collection with this object. Disposing either one therefore closes a stream that the
        // other one still reads, when that stream is owned.
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page label number tree from the page number collection.
    /// </summary>
    internal void BuildPageTree()
    {
        // Rebuilds the catalog number tree from scratch on every call: a fresh array replaces any
        // earlier one, and for each kid of the pages root it appends a starting value and then the
        // label.
        PdfDictionary numberTree = Catalog.ᜈ(PdfNamedAction.b("", 11)) as PdfDictionary;
        if (numberTree == null)
        {
            numberTree = new PdfDictionary();
            Catalog.ᜀ(PdfNamedAction.b("", 11), numberTree);
        }
        PdfArray Nums = new PdfArray();
        numberTree.ᜀ(PdfNamedAction.b("", 11), Nums);
        IPdfElement pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 11));
        PdfDictionary pages = CrossTable.ᜄ(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.ᜈ(PdfNamedAction.b("", 11)) as PdfArray;
        int count = 0;
        for (int it = 0; it < kids.ᜈ(); it++)
        {
            // A null label falls back to a default PdfPageNumber, so every kid still gets an entry
            // pair.
            PdfPageNumber number = pageNumberCollection[it];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            Nums.ᜃ(new PdfNumber(count));
            PdfReferenceHolder kidReference = kids.ᜂ(it) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.ᜄ(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.ᜈ(PdfNamedAction.b("", 11)) as PdfArray;
            // count grows only after its value has been added, so each starting value is the
            // running total from the kids before it. Example: if kidPages.ᜈ() gives 3 for the
            // first kid and 2 for the second, the starting values placed are 0 and then 3.
            count += kidPages.ᜈ();
            Nums.ᜃ(((IPdfWrapper)number).ᜀ());
        }
    }

    internal override bool IsEncrypted()
    {
        return isEncrypted;
    }

    private void Load(Stream stream)
    {
        // fileStream is read and sought later, so a stream that cannot do both is rejected up
        // front.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
        }
        // fileStream is set first, because version detection, CopyOriginal and the signature reads
        // all go back to it.
        fileStream = stream;
        {
            PdfTrailer objects = new PdfTrailer();
            base.ᜀ(objects);
        }
        m_sections = new PdfSectionCollection(this);
        {
            // The resolver is built on the stream and installed before InitializeSecurity, which
            // takes both the trailer and the encryption dictionary from CrossTable.
            PdfObjectResolver table = new PdfObjectResolver(stream);
            table.ᜂ(this);
            base.ᜀ(table);
        }
        // Security is settled before the catalog is read and before SyncDocumentInformation, which
        // checks both isEncrypted and Catalog. ReadVersion comes after these steps and can turn
        // incremental update off.
        isEncrypted = InitializeSecurity();
        base.ᜀ(ReadCatalog());
        SyncDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // Sets FileStructure.TaggedPdf from a boolean only when the dictionary reached through
        // CrossTable.ᜊ() and its key are both present; otherwise TaggedPdf keeps its earlier
        // value.
        PdfDictionary dictionary = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 14)) as PdfDictionary;

        if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", 14)))
        {
            PdfBooleanValue boolean = dictionary.ᜈ(PdfNamedAction.b("", 14)) as PdfBooleanValue;
            FileStructure.TaggedPdf = boolean.ᜃ();
        }
    }

    private void ReadVersion()
    {
        FileStructure.Version = this.DetectVersion(true);
    }

    private PdfVersion DetectVersion(bool checkStructureInconsistent)
    {
        // Defaults to Version1_5. That is also the result when the first line lacks the prefix,
        // when the second line is missing, or when its text is not in the table.
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(fileStream);
        reader.ᜀ(0L);
        string line = reader.ᜂ();
        if (line.StartsWith(PdfNamedAction.b("", 18)))
        {
            line = reader.ᜂ();
            if (line != null)
            {
                // The lookup table is built once into the static PdfVersionTable.opo and reused by
                // every document after that.
                if (PdfVersionTable.opo == null)
                {
                    Dictionary<string, int> dict = new Dictionary<string, int>(8);
                    dict.Add(PdfNamedAction.b("", 18), 0);
                    dict.Add(PdfNamedAction.b("", 18), 1);
                    dict.Add(PdfNamedAction.b("", 18), 2);
                    dict.Add(PdfNamedAction.b("", 18), 3);
                    dict.Add(PdfNamedAction.b("", 18), 4);
                    dict.Add(PdfNamedAction.b("", 18), 5);
                    dict.Add(PdfNamedAction.b("", 18), 6);
                    dict.Add(PdfNamedAction.b("", 18), 7);
                    PdfVersionTable.opo = dict;
                }
                int number;
                if (PdfVersionTable.opo.TryGetValue(line, out number))
                {
                    switch (number)
                    {
                        case 0:
                            version = PdfVersion.Version1_0;
                            break;
                        case 1:
                            version = PdfVersion.Version1_1;
                            break;
                        case 2:
                            version = PdfVersion.Version1_2;
                            // Only when checkStructureInconsistent is true does case 2 switch
                            // incremental update off, so Save can call this method without
                            // changing FileStructure.
                            if (checkStructureInconsistent)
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
            }
        }
        return version;
    }

    /// <summary>
    /// Gets catalog dictionary.
    /// </summary>
    /// <returns>Catalog dictionary.</returns>
    private PdfCatalog ReadCatalog()
    {
        // Wraps the dictionary from CrossTable.ᜊ() in a PdfCatalog, registers the pair with
        // PdfObjects and runs CheckDirtyEntries on the result.
        PdfCatalog result = new PdfCatalog(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), result);
        PdfDictionary catalogDictionary = result;
        if (catalogDictionary != null)
        {
            this.CheckDirtyEntries(catalogDictionary);
        }
        return result;
    }

    /// <summary>
    /// Marks the document dirty when the catalog entries hold the inspected keys.
    /// </summary>
    private void CheckDirtyEntries(PdfDictionary A_0)
    {
        // The two passes have the same shape, and each looks at one catalog entry. That entry may
        // be a reference, which is resolved first, or an inline dictionary, and the flag is raised
        // when that dictionary holds either key checked. A reference that does not resolve to a
        // dictionary raises nothing.
        if (A_0.ᜆ(PdfNamedAction.b("", 16)))
        {
            if (A_0.ᜈ(PdfNamedAction.b("", 16)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = A_0.ᜈ(PdfNamedAction.b("", 16)) as PdfReferenceHolder;
                PdfDictionary entry = holder.ᜅ() as PdfDictionary;
                if (entry != null && entry.ᜆ(PdfNamedAction.b("", 16)))
                {
                    SetDirtyFlag(true);
                }
                else if (entry != null && entry.ᜆ(PdfNamedAction.b("", 16)))
                {
                    SetDirtyFlag(true);
                }
            }
            else if (A_0.ᜈ(PdfNamedAction.b("", 16)) is PdfDictionary)
            {
                PdfDictionary entry = A_0.ᜈ(PdfNamedAction.b("", 16)) as PdfDictionary;
                if (entry.ᜆ(PdfNamedAction.b("", 16)))
                {
                    SetDirtyFlag(true);
                }
                else if (entry.ᜆ(PdfNamedAction.b("", 16)))
                {
                    SetDirtyFlag(true);
                }
            }
        }

        // The second pass runs only while the flag is still false.
        if (GetDirtyFlag() || !A_0.ᜆ(PdfNamedAction.b("", 16)))
        {
            return;
        }
        if (A_0.ᜈ(PdfNamedAction.b("", 16)) is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = A_0.ᜈ(PdfNamedAction.b("", 16)) as PdfReferenceHolder;
            PdfDictionary entry = holder.ᜅ() as PdfDictionary;
            if (entry != null && entry.ᜆ(PdfNamedAction.b("", 16)))
            {
                SetDirtyFlag(true);
            }
            else if (entry != null && entry.ᜆ(PdfNamedAction.b("", 16)))
            {
                SetDirtyFlag(true);
            }
        }
        else if (A_0.ᜈ(PdfNamedAction.b("", 16)) is PdfDictionary)
        {
            PdfDictionary entry = A_0.ᜈ(PdfNamedAction.b("", 16)) as PdfDictionary;
            if (entry.ᜆ(PdfNamedAction.b("", 16)))
            {
                SetDirtyFlag(true);
            }
            else if (entry.ᜆ(PdfNamedAction.b("", 16)))
            {
                SetDirtyFlag(true);
            }
        }
    }

    /// <summary>
    /// Initializes document metadata.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionary dictionary = null;
        IPdfElement infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 0));
        if (infoEntry != null)
        {
            // A reference is resolved directly, while an inline value is first wrapped in a
            // PdfReferenceHolder, so the same resolver call handles both forms.
            if (infoEntry is PdfReferenceHolder)
            {
                dictionary = PdfObjectResolver.ᜂ(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder indirect = new PdfReferenceHolder(infoEntry);
                dictionary = PdfObjectResolver.ᜂ(indirect) as PdfDictionary;
            }
        }

        // Only for an encrypted document with XMP metadata: each existing info entry is
        // overwritten with the matching XMP value when that value is non-empty and differs. Keys
        // absent from the dictionary are never added.
        if (dictionary != null && isEncrypted && Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = Catalog.ᜊ();
            if (dictionary.ᜆ(PdfNamedAction.b("", 0)) && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (dictionary.ᜈ(PdfNamedAction.b("", 0)) as PdfStringValue).ᜆ())
            {
                dictionary.ᜀ(PdfNamedAction.b("", 0), new PdfStringValue(metadata.PDFSchema.ᜅ()));
            }
            if (dictionary.ᜆ(PdfNamedAction.b("", 0)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (dictionary.ᜈ(PdfNamedAction.b("", 0)) as PdfStringValue).ᜆ())
            {
                dictionary.ᜀ(PdfNamedAction.b("", 0), new PdfStringValue(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (dictionary.ᜆ(PdfNamedAction.b("", 0)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (dictionary.ᜈ(PdfNamedAction.b("", 0)) as PdfStringValue).ᜆ())
            {
                dictionary.ᜀ(PdfNamedAction.b("", 0), new PdfStringValue(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (dictionary.ᜆ(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (dictionary.ᜈ(PdfNamedAction.b("", 0)) as PdfStringValue).ᜆ())
            {
                dictionary.ᜀ(PdfNamedAction.b("", 0), new PdfStringValue(metadata.BasicSchema.ᜌ()));
            }
            // Dates are compared using their default ToString text but stored using a format
            // string from PdfNamedAction.b.
            if (dictionary.ᜆ(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (dictionary.ᜈ(PdfNamedAction.b("", 0)) as PdfStringValue).ᜆ())
            {
                string key = PdfNamedAction.b("", 0);
                DateTime modifyDate = metadata.BasicSchema.ᜅ();
                dictionary.ᜀ(key, new PdfStringValue(modifyDate.ToString(PdfNamedAction.b("", 0))));
            }
            if (dictionary.ᜆ(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (dictionary.ᜈ(PdfNamedAction.b("", 0)) as PdfStringValue).ᜆ())
            {
                string key = PdfNamedAction.b("", 0);
                DateTime createDate = metadata.BasicSchema.ᜋ();
                dictionary.ᜀ(key, new PdfStringValue(createDate.ToString(PdfNamedAction.b("", 0))));
            }
        }

        // Without a dictionary, documentInformation stays unset, and GetDocumentInformation fills
        // it later.
        if (dictionary != null)
        {
            documentInformation = new PdfDocumentInformation(dictionary, Catalog);
            PdfObjects.ᜀ(dictionary, ((IPdfWrapper)documentInformation).ᜀ());
        }
    }

    /// <summary>
    /// Initializes document security.
    /// </summary>
    /// <returns>True, if the document is encrypted; else returns false.</returns>
    private bool InitializeSecurity()
    {
        bool retVal = false;
        PdfDictionary documentDictionary = CrossTable.ᜋ();
        PdfDictionary encryptDictionary = CrossTable.ᜇ();
        // Without an encryption dictionary the document counts as unencrypted, and no security
        // handler is installed.
        if (encryptDictionary == null)
        {
            return retVal;
        }

        if (encryptionPassword == null)
        {
            encryptionPassword = string.Empty;
        }

        // The entry read into idEntry is required; the first element of that array is passed to
        // the password check.
        IPdfElement idEntry = documentDictionary.ᜈ(PdfNamedAction.b("", 7));
        if (idEntry == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 7));
        }
        PdfArray ids = idEntry as PdfArray;
        PdfStringValue id = ids.ᜂ(0) as PdfStringValue;
        retVal = true;
        PdfEncryptionHandler security = new PdfEncryptionHandler();
        if (encryptDictionary.ᜆ(PdfNamedAction.b("", 7)))
        {
            security.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 7)) as PdfBooleanValue).ᜃ());
        }
        security.ᜁ(encryptDictionary);
        // A rejected password runs Close(true) before PdfDocumentException is thrown out of Load
        // and so out of the constructor.
        if (!security.ᜀ(encryptionPassword, id))
        {
            Close(true);
            throw new PdfDocumentException(PdfNamedAction.b("", 7));
        }

        // On success, the handler goes into a new PdfSecurity on the document and also into
        // CrossTable, which is why this step must precede ReadCatalog.
        encryptDictionary.ᜃ(false);
        PdfSecurity pdfSecurity = new PdfSecurity();
        pdfSecurity.Encryptor = security;
        base.ᜀ(pdfSecurity);
        CrossTable.ᜀ(security);

        return retVal;
    }

    /// <summary>
    /// Gets the form dictionary of the catalog.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        // Returns the resolved catalog entry, or null when the entry is missing or not a
        // dictionary. kids starts as an empty array so the check below also works when the
        // dictionary lacks that entry. When the catalog has the key and kids gives 0, the entry is
        // resolved once more.
        PdfCatalog catalog = Catalog;
        PdfDictionary dictionary = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 8))) as PdfDictionary;
        PdfArray kids = new PdfArray();
        if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", 8)))
        {
            kids = dictionary.ᜈ(PdfNamedAction.b("", 8)) as PdfArray;
        }
        if (catalog.ᜆ(PdfNamedAction.b("", 8)) && kids.ᜈ() == 0)
        {
            dictionary = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 8))) as PdfDictionary;
        }
        return dictionary;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Yields null when the catalog lacks the entry or the entry is not a dictionary;
        // GetAttachments then creates a new collection.
        PdfDictionary dictionary = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 2))) as PdfDictionary;
        return dictionary;
    }

    /// <summary>
    /// Writes the document objects and the trailer.
    /// </summary>
    private void WriteDocument(PdfFileWriter A_0)
    {
        A_0.ᜀ(this);
        // The page-label tree is rebuilt before CrossTable.ᜅ receives the writer, so the new tree
        // is already in the catalog at that point. The PdfObjectWriter is handed to the base last.
        if (pageNumbersModified)
        {
            BuildPageTree();
        }
        CrossTable.ᜅ(A_0);
        var trailer = new PdfObjectWriter(A_0);
        base.ᜀ(trailer);
    }

    /// <summary>
    /// Copies the original document to the writer.
    /// </summary>
    private void CopyOriginal(PdfFileWriter A_0)
    {
        // Rewinds fileStream and copies all of it through one buffer, so an appended update
        // follows the complete original bytes.
        long size = fileStream.Length;
        byte[] buff = new byte[size];
        fileStream.Position = 0;
        fileStream.Read(buff, 0, (int)size);
        A_0.ᜀ(buff);
    }

    private Stream TrimTrailingZeros(Stream A_0)
    {
        // Uses Length and Position, so A_0 must be seekable; it is read in full from position 0
        // and is not disposed here.
        byte[] array = new byte[A_0.Length];
        A_0.Position = 0;
        A_0.Read(array, 0, array.Length);
        int n = array.Length - 1;
        // Zero bytes at the end are dropped. For example, a stream ending in 'F', 0, 0 yields a
        // copy two bytes shorter.
        while (true)
        {
            if (array[n] == 0)
            {
                n--;
            }
            else
                break;
        }
        byte[] arrayCopy = new byte[n + 1];
        Array.Copy(array, arrayCopy, n + 1);
        // The copy goes into a new expandable MemoryStream, which is returned positioned at its
        // end and becomes fileStream through Load.
        MemoryStream stream = new MemoryStream();
        stream.Write(arrayCopy, 0, arrayCopy.Length);

        array = null;
        arrayCopy = null;
        return stream;
    }
}
